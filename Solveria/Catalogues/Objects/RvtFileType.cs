/*
 * Three Revit file uses, each serialized to XML as the numeric strings "1" to "3" instead of
 * names.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Solveria.Common.Objects;

#pragma warning disable 1591

namespace Solveria.Catalogues.Objects
{
    public enum RvtFileType
    {
        [XmlEnum("1")]
        Appearance,
        [XmlEnum("2")]
        CutFill,
        [XmlEnum("3")]
        SurfaceFill
    }
}
