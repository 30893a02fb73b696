using System.Xml.Serialization;
using Solveria.Common.Objects;

namespace Solveria.Catalogues.Objects
{
    /// <summary>
    /// A catalogue CAD detail: the drafting view's name and its DWG/DXF drawing.
    /// </summary>
    [XmlRoot("Detail")]
    public class Detail : CatalogueObject
    {
        public string Name { get; set; }
        public string File { get; set; }
    }
}
