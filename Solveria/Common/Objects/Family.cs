using System.Xml;
using System.Xml.Serialization;

namespace Solveria.Common.Objects
{
    /// <summary>
    /// A catalogue object: its .rfa file and user data.
    /// </summary>
    [XmlRoot("Family")]
    public class Family : CatalogueObject
    {
        public string File { get; set; }
        [XmlAnyElement("UserData")]
        public XmlElement UserData { get; set; }
    }
}
