/*
 * Maps an SVG image element's position, size, transform and linked file name from XML. It resolves
 * that file name against RevitAddon.Instance.RvtDir to locate the image on disk and test whether
 * it exists.
 */
using System.Xml.Serialization;
using Solveria.Addon;
using System.IO;
using TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract;

namespace TalriTor.Catalogues.Commands.Cadastre.Objects
{
    public class SvgImage : Transformable
    {
        [XmlAttribute("x")]
        public override double X { get; set; }

        [XmlAttribute("y")]
        public override double Y { get; set; }

        [XmlAttribute("width")]
        public double Width { get; set; }

        [XmlAttribute("height")]
        public double Height { get; set; }

        [XmlAttribute("href", Namespace = "http://www.w3.org/1999/xlink")]
        public string ImageFile { get; set; }

        public string ImageFilePath
        {
            get
            {
                // Joins the strings with plain concatenation and adds no separator, so RvtDir must
                // end with one for "img/a.png" to form a full path. A null ImageFile yields RvtDir
                // alone.
                return RevitAddon.Instance.RvtDir + ImageFile;
            }
        }

        public bool ImageFilePathExists
        {
            get
            {
                return File.Exists(ImageFilePath);
            }
        }
    }
}
