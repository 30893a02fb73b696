using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace TalriTor.Cadastre.Objects
{
    /// <summary>The map file: an svg element holding groups (g).</summary>
    [XmlRoot("svg", Namespace = "http://www.w3.org/2000/svg")]
    public class Svg
    {
        ///<example>viewBox="-742100 -1043600 250 180" (metres)</example>
        [XmlAttribute("viewBox")]
        public string ViewBox { get; set; }

        [XmlElement("g")]
        public List<Group> Groups { get; set; } = new List<Group>();

        /// <summary>Origin of the map: min-x and min-y of the viewBox, else 0,0.</summary>
        public Point GetOrigin()
        {
            string[] values = (ViewBox ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length < 2)
                return new Point(0, 0);
            return new Point(double.Parse(values[0], CultureInfo.InvariantCulture), double.Parse(values[1], CultureInfo.InvariantCulture));
        }
    }
}
