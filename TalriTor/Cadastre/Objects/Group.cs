using System.Collections.Generic;
using System.Xml.Serialization;
using TalriTor.Catalogues.Commands.Cadastre.Objects;
using TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract;

namespace TalriTor.Cadastre.Objects
{
    /// <summary>A layer of the map (g) with its line and text style.</summary>
    public class Group : Transformable
    {
        /// <summary>
        /// Written as the group's id attribute.
        /// </summary>
        [XmlAttribute("id")]
        public string Name { get; set; }

        [XmlAttribute("layer")]
        public string Layer { get; set; }

        [XmlAttribute("line-style")]
        public string LineStyle { get; set; }

        [XmlAttribute("text-style")]
        public string TextStyle { get; set; }

        ///<example>color="255,0,0"</example>
        [XmlAttribute("color")]
        public string Color { get; set; } = "0,0,0";

        /// <summary>
        /// Default values such as this pen number, the font size and the font family are used when
        /// the attribute is absent on reading.
        /// </summary>
        [XmlAttribute("pen")]
        public int Pen { get; set; } = 1;

        /// <summary>Text size in millimetres.</summary>
        [XmlAttribute("font-size")]
        public double FontSize { get; set; } = 2.5;

        [XmlAttribute("font-family")]
        public string FontName { get; set; } = "Arial";

        /// <summary>
        /// XmlSerializer writes and reads these as "true" and "false".
        /// </summary>
        [XmlAttribute("bold")]
        public bool IsBold { get; set; }

        [XmlAttribute("italic")]
        public bool IsItalic { get; set; }

        /// <summary>
        /// XmlElement on a list writes each item as a repeated child with no wrapper element, so
        /// paths, texts, images and uses sit directly inside the group.
        /// </summary>
        [XmlElement("path")]
        public List<Path> Paths { get; set; } = new List<Path>();

        [XmlElement("text")]
        public List<Label> Labels { get; set; } = new List<Label>();

        [XmlElement("image")]
        public List<SvgImage> Images { get; set; } = new List<SvgImage>();

        [XmlElement("use")]
        public List<Use> Uses { get; set; } = new List<Use>();
    }
}
