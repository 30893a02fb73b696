using System.Xml.Serialization;
using TalriTor.Catalogues.Commands.Cadastre.Objects.Abstract;

namespace TalriTor.Cadastre.Objects
{
    /// <summary>A text of the map (text: x, y, transform and the text itself).</summary>
    public class Label : Transformable
    {
        [XmlText]
        public string Text { get; set; }
    }
}
