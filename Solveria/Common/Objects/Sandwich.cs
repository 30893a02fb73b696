using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.Revit.DB;

namespace Solveria.Common.Objects
{
    /// <summary>
    /// A catalogue layered type (wall, floor, roof or ceiling); layers run from exterior (top) to interior (bottom).
    /// </summary>
    [XmlRoot("Sandwich")]
    public class Sandwich : CatalogueObject
    {
        public string Name { get; set; }
        public SandwichType SandwichType { get; set; }
        public string Description { get; set; }
        public string Manufacturer { get; set; }
        [XmlArrayItem("Layer")]
        public List<SandwichLayer> Layers { get; set; } = new List<SandwichLayer>();
        [XmlAnyElement("UserData")]
        public XmlElement UserData { get; set; }
    }

    public class SandwichLayer
    {
        /// <summary>Thickness in meters.</summary>
        [XmlAttribute]
        public double Thickness { get; set; }
        [XmlAttribute]
        public MaterialFunctionAssignment Function { get; set; } = MaterialFunctionAssignment.Structure;
        [XmlAttribute]
        public bool Core { get; set; }
        public Material Material { get; set; }
    }
}
