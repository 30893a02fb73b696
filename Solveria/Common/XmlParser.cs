using System.IO;
using System.Xml.Serialization;
using Solveria.Common.Objects;

namespace Solveria.Common
{
    /// <summary>
    /// Reads downloaded catalogue files (and SVG maps) with XmlSerializer.
    /// </summary>
    public static class XmlParser
    {
        public static T DeserializeElement<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var element = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                // Catalogue objects name their files relative to the folder of their XML.
                if (element is CatalogueObject catalogueObject)
                    catalogueObject.Folder = Path.GetDirectoryName(Path.GetFullPath(path));
                return element;
            }
        }
    }
}
