/*
 * Wall, floor, roof and ceiling kinds, each written to XML as the numeric strings "1" to "4"
 * instead of the member name.
 */
namespace Solveria.Common.Objects
{
    using System.Xml.Serialization;

    public enum SandwichType {

        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Wall,

        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Floor,

        [System.Xml.Serialization.XmlEnumAttribute("3")]
        Roof,

        [System.Xml.Serialization.XmlEnumAttribute("4")]
        Ceiling,
    }
}
