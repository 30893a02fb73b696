/*
 * Four element kinds, stored in XML as "1" to "4" instead of their names.
 */
using System.Xml.Serialization;

namespace Solveria.Common.Objects
{
    public enum SandwichType
    {
        [XmlEnum("1")]
        Wall,

        [XmlEnum("2")]
        Floor,

        [XmlEnum("3")]
        Roof,

        [XmlEnum("4")]
        Ceiling,
    }
}
