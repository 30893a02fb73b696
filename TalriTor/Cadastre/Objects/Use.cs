using System.Xml.Serialization;
using TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract;

namespace TalriTor.Cadastre.Objects
{
    /// <summary>A placed symbol (use xlink:href="#id").</summary>
    public class Use : Placeable
    {
        [XmlAttribute("href", Namespace = "http://www.w3.org/1999/xlink")]
        public string SymbolId { get; set; }

        public string GetSymbolId()
        {
            // "#tree" gives "tree"; null stays null.
            return SymbolId?.TrimStart('#');
        }
    }
}
