using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Solveria.Catalogues.Objects;

namespace Solveria.Common.Objects
{
    /// <summary>
    /// Base of the downloaded catalogue objects: knows the folder its XML came from.
    /// </summary>
    public abstract class CatalogueObject : IDisposable
    {
        [XmlIgnore]
        public string Folder { get; set; }

        public string GetPath(string file) => Path.Combine(Folder ?? "", file);

        public void Dispose() { }
    }

    /// <summary>
    /// A catalogue material; a RAL palette is a material with its Colors.
    /// </summary>
    [XmlRoot("Material")]
    public class Material : CatalogueObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Manufacturer { get; set; }
        public MaterialColor Color { get; set; }
        [XmlArrayItem("Color")]
        public List<MaterialColor> Colors { get; set; } = new List<MaterialColor>();
        [XmlArrayItem("File")]
        public List<RvtFile> Files { get; set; } = new List<RvtFile>();
        /// <summary>User data in the native core's format (UserData with Properties and PropertySets).</summary>
        [XmlAnyElement("UserData")]
        public XmlElement UserData { get; set; }
    }

    public class MaterialColor
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public byte R { get; set; }
        [XmlAttribute]
        public byte G { get; set; }
        [XmlAttribute]
        public byte B { get; set; }
    }

    /// <summary>
    /// A .rvt file that holds the material's appearance asset or fill pattern.
    /// </summary>
    public class RvtFile
    {
        [XmlAttribute]
        public RvtFileType Type { get; set; }
        [XmlText]
        public string Path { get; set; }
    }
}
