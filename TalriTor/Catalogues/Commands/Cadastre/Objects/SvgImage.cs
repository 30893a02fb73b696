/*
 * Maps an image element's position, size and linked file name from XML, then resolves that file
 * name against a directory so the file can be checked on disk.
 */
using TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract;

namespace TalriTor.Catalogues.Commands.Cadastre.Objects
{
    public class SvgImage : Transformable
    {
        [System.Xml.Serialization.XmlAttribute("x")]
        public override double X { get; set; }

        [System.Xml.Serialization.XmlAttribute("y")]
        public override double Y { get; set; }

        [System.Xml.Serialization.XmlAttribute("width")]
        public double Width { get; set; }

        [System.Xml.Serialization.XmlAttribute("height")]
        public double Height { get; set; }

        [System.Xml.Serialization.XmlAttribute("href", Namespace = "http://www.w3.org/1999/xlink")]
        public string ImageFile { get; set; }

        /// <summary>
        /// Expected Image filepath
        /// </summary>
        public string ImageFilePath
        {
            get
            {
                // The file name is appended to RvtDir with no separator inserted, so RvtDir must
                // end with one for the path to resolve.
                return Solveria.Addon.RevitAddon.Instance.RvtDir + ImageFile;
            }
        }

        /// <summary>
        /// Does image file path Exists?
        /// </summary>
        public bool ImageFilePathExists
        {
            get
            {
                // Rebuilds the path and checks the disk again on every read.
                return System.IO.File.Exists(ImageFilePath);
            }
        }
    }
}
