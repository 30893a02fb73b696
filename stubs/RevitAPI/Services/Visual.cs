// Stand-in for Revit 2024's API (Autodesk.Revit.DB.Visual and AppearanceAssetElement): only the members this project calls. See README.
// An asset is a tree of named properties; a property may have connected assets (e.g. generic_diffuse -> UnifiedBitmapSchema).
// In a model file an AppearanceAssetElement holds one <Asset name="…">, whose children are <String|Double|Distance|Property name="…">value</…>;
// a property's child <Asset> elements are its connected assets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB.Visual;

namespace Autodesk.Revit.DB.Visual
{
    public partial class AssetProperty : IDisposable
    {
        internal List<Asset> connected = new List<Asset>();
        internal AppearanceAssetEditScope scope;
        internal AssetProperty(string name) { Name = name; }
        public string Name { get; }
        public bool IsReadOnly => scope == null || !scope.IsActive;
        public int NumberOfConnectedProperties => connected.Count;
        public AssetProperty GetConnectedProperty(int index) => connected[index];
        public IList<AssetProperty> GetAllConnectedProperties() => connected.Cast<AssetProperty>().ToList();
        /// <summary>
        /// A no-op in this stub; in Revit, Dispose releases the native object behind the property.
        /// </summary>
        public void Dispose() { }

        internal void CheckEditable()
        {
            if (IsReadOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The asset property is not editable.");
        }
        internal virtual AssetProperty Clone(AppearanceAssetEditScope s)
        {
            var c = (AssetProperty)MemberwiseClone();
            c.connected = connected.Select(a => (Asset)a.Clone(s)).ToList();
            c.scope = s;
            return c;
        }
        internal static AssetProperty Read(XElement x)
        {
            var name = (string)x.Attribute("name");
            AssetProperty p;
            switch (x.Name.LocalName)
            {
                case "Asset": return Asset.ReadAsset(x);
                case "String": p = new AssetPropertyString(name) { value = x.Nodes().OfType<XText>().FirstOrDefault()?.Value.Trim() ?? "" }; break;
                case "Double": p = new AssetPropertyDouble(name) { value = Num(x) }; break;
                case "Distance": p = new AssetPropertyDistance(name) { value = Num(x) }; break;
                default: p = new AssetProperty(name); break;
            }
            p.connected.AddRange(x.Elements("Asset").Select(Asset.ReadAsset));
            return p;
        }
        static double Num(XElement x) => double.Parse(x.Nodes().OfType<XText>().FirstOrDefault()?.Value.Trim() ?? "0", CultureInfo.InvariantCulture);

        /// <summary>Ranges Revit enforces on the texture properties this project sets.</summary>
        internal bool InRange(double v) =>
            !double.IsNaN(v) && !double.IsInfinity(v)
            && (Name != UnifiedBitmap.TextureWAngle || (v >= 0 && v <= 360))
            && (Name != UnifiedBitmap.TextureRealWorldScaleX && Name != UnifiedBitmap.TextureRealWorldScaleY || v > 0);
    }

    public partial class AssetProperties : AssetProperty
    {
        internal List<AssetProperty> props = new List<AssetProperty>();
        internal AssetProperties(string name) : base(name) { }
        public int Size => props.Count;
        public AssetProperty this[int index] => props[index];
        public AssetProperty FindByName(string name) => props.FirstOrDefault(p => p.Name == name);
        internal override AssetProperty Clone(AppearanceAssetEditScope s)
        {
            var c = (AssetProperties)base.Clone(s);
            c.props = props.Select(p => p.Clone(s)).ToList();
            return c;
        }
    }

    public partial class Asset : AssetProperties
    {
        internal Asset(string name) : base(name) { }
        internal static Asset ReadAsset(XElement x)
        {
            var a = new Asset((string)x.Attribute("name"));
            a.props.AddRange(x.Elements().Select(Read));
            return a;
        }
    }

    public partial class AssetPropertyString : AssetProperty
    {
        internal string value;
        internal AssetPropertyString(string name) : base(name) { }
        public string Value
        {
            get => value;
            set { CheckEditable(); if (!IsValidValue(value)) throw new Autodesk.Revit.Exceptions.ArgumentException("The input value is invalid for this AssetPropertyString property."); this.value = value; }
        }
        public bool IsValidValue(string value) { CheckEditable(); return value != null; }
    }

    public partial class AssetPropertyDouble : AssetProperty
    {
        internal double value;
        internal AssetPropertyDouble(string name) : base(name) { }
        public double Value
        {
            get => value;
            set { CheckEditable(); if (!IsValidValue(value)) throw new Autodesk.Revit.Exceptions.ArgumentException("The input value is invalid for this AssetPropertyDouble property."); this.value = value; }
        }
        public bool IsValidValue(double value) { CheckEditable(); return InRange(value); }
    }

    public partial class AssetPropertyDistance : AssetProperty
    {
        internal double value;
        internal AssetPropertyDistance(string name) : base(name) { }
        public double Value
        {
            get => value;
            set { CheckEditable(); if (!IsValidValue(value)) throw new Autodesk.Revit.Exceptions.ArgumentException("The input value is invalid for this AssetPropertyDistance property."); this.value = value; }
        }
        public bool IsValidValue(double value) { CheckEditable(); return InRange(value); }
    }

    public static partial class UnifiedBitmap
    {
        public static string UnifiedbitmapBitmap => "unifiedbitmap_Bitmap";
        public static string TextureWAngle => "texture_WAngle";
        public static string TextureRealWorldScaleX => "texture_RealWorldScaleX";
        public static string TextureRealWorldScaleY => "texture_RealWorldScaleY";
        public static string TextureRealWorldOffsetX => "texture_RealWorldOffsetX";
        public static string TextureRealWorldOffsetY => "texture_RealWorldOffsetY";
    }
}

namespace Autodesk.Revit.DB
{
    public partial class AppearanceAssetElement : Element
    {
        internal Asset asset;
        internal AppearanceAssetElement(Document document, string name, Asset asset) : base(document) { this.name = name; this.asset = asset; }
        /// <summary>Stand-in (model reader): an &lt;AppearanceAssetElement name="…"&gt; holding one &lt;Asset&gt;.</summary>
        internal static AppearanceAssetElement Read(Document document, XElement x) =>
            new AppearanceAssetElement(document, (string)x.Attribute("name"), Asset.ReadAsset(x.Element("Asset") ?? new XElement("Asset")));

        public static AppearanceAssetElement GetAppearanceAssetElementByName(Document doc, string name) =>
            doc.AllElements.OfType<AppearanceAssetElement>().FirstOrDefault(e => e.Name == name);
        public AppearanceAssetElement Duplicate(string name)
        {
            if (GetAppearanceAssetElementByName(Document, name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
            return (AppearanceAssetElement)Document.AddElement(new AppearanceAssetElement(Document, name, asset));
        }
    }
}

namespace Autodesk.Revit.DB.Visual
{
    /// <summary>Start gives an editable copy of the element's asset; Commit (in an open transaction) stores it.</summary>
    public partial class AppearanceAssetEditScope : IDisposable
    {
        readonly Document doc;
        AppearanceAssetElement element;
        Asset editing;
        public AppearanceAssetEditScope(Document document) { doc = document; }
        public bool IsActive => editing != null;
        public Asset Start(ElementId assetElemId)
        {
            if (IsActive) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The edit scope has already been started.");
            element = doc.GetElement(assetElemId) as AppearanceAssetElement ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not an AppearanceAssetElement.");
            return editing = (Asset)element.asset.Clone(this);
        }
        /// <summary>
        /// updateMaterials is ignored here; in Revit it chooses whether materials that use the
        /// asset are updated.
        /// </summary>
        public void Commit(bool updateMaterials)
        {
            if (!IsActive) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The edit scope is not active.");
            element.Changing();
            element.asset = editing;
            editing = null;
        }
        public void Dispose() { editing = null; }
    }
}
