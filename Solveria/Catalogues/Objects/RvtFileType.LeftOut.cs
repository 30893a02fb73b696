/*
 * Three file kinds, written to and read from XML as "1", "2" and "3".
 */
using MelroBex.Handlers.Element;
using System.Xml.Serialization;

namespace Solveria.Catalogues.Objects
{
    public enum RvtFileType
    {
        [XmlEnum("1")]
        Appearance,

        [XmlEnum("2")]
        CutFill,

        [XmlEnum("3")]
        SurfaceFill,
    }
}
