// Stand-in for Revit 2024's API (Autodesk.Revit.DB core: ElementId, Element, ElementType, Category): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class ElementId : IEquatable<ElementId>
{
    public static readonly ElementId InvalidElementId = new ElementId(-1L);
    public ElementId(long id) { Value = id; }
    public ElementId(int id) { Value = id; }
    public ElementId(BuiltInCategory category) { Value = (long)category; }
    public long Value { get; }
    public int IntegerValue => (int)Value;
    public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
    public override bool Equals(object obj) => Equals(obj as ElementId);
    public override int GetHashCode() => Value.GetHashCode();
    public override string ToString() => Value.ToString();
    public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(ElementId a, ElementId b) => !(a == b);
}

/// <summary>Base of all model elements. Setters of model state call Changing() first.</summary>
public partial class Element : IDisposable
{
    internal Dictionary<string, ParamValue> ParamValues = new Dictionary<string, ParamValue>();
    internal string name = "";
    internal ElementId typeId = ElementId.InvalidElementId;
    internal ElementId levelId = ElementId.InvalidElementId;
    internal BuiltInCategory category = BuiltInCategory.INVALID;
    internal ElementId ownerViewId = ElementId.InvalidElementId;
    internal XYZ locPoint;
    internal double locRotation;
    internal Curve locCurve;

    /// <summary>Stand-in: elements are made by the creation methods (or the model reader), then added with Document.AddElement.</summary>
    internal Element(Document document) { Document = document; Id = ElementId.InvalidElementId; }

    public Document Document { get; internal set; }
    public ElementId Id { get; internal set; }
    public virtual string Name
    {
        get => name;
        set
        {
            if ((this is ElementType || this is Family || this is Material || this is View || this is Level) && Document != null &&
                Document.AllElements.Any(e => e != this && e.GetType() == GetType() && e.name == value && (!(this is FamilySymbol s) || ((FamilySymbol)e).familyId == s.familyId)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + value + "\" is already in use.");
            Changing();
            name = value;
        }
    }
    public Category Category => Category.Get(Document, category);
    public virtual ElementId LevelId => levelId;
    public virtual Location Location => null;
    public virtual ElementId GetTypeId() => typeId;
    public void Dispose() { }

    /// <summary>Marks the element as changed in the open transaction (throws outside one).</summary>
    internal void Changing() => Document?.Changing(this);

    /// <summary>Simple stored properties (read/written by the model file as they are).</summary>
    internal Dictionary<string, object> props = new Dictionary<string, object>();
    internal T Get<T>(string key, T def = default(T))
    {
        if (!props.TryGetValue(key, out var v) || v == null) return def;
        if (v is T t) return t;
        return v is IConvertible ? (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture) : def;
    }
    internal void Set(string key, object value) { Changing(); props[key] = value; }

    internal ElementId groupId = ElementId.InvalidElementId;
    public ElementId GroupId => groupId;
    public ElementId CreatedPhaseId => Get("CreatedPhaseId", ElementId.InvalidElementId);
    public ElementId DemolishedPhaseId => Get("DemolishedPhaseId", ElementId.InvalidElementId);

    public GeometryElement get_Geometry(Options options) => BuildGeometry(options);
    internal virtual GeometryElement BuildGeometry(Options options) => null;
    /// <summary>
    /// The view argument is ignored in this stub, while Revit gives the box of the element as shown
    /// in that view when a view is passed, and the model box when it is null.
    /// </summary>
    public BoundingBoxXYZ get_BoundingBox(View view)
    {
        var g = BuildGeometry(new Options());
        var pts = g == null ? new List<XYZ>() : Vertices(g).ToList();
        if (pts.Count == 0 && locPoint != null) pts.Add(locPoint);
        if (pts.Count == 0 && locCurve != null) pts.AddRange(locCurve.Tessellate());
        return BoundingBoxXYZ.Of(pts);
    }
    static IEnumerable<XYZ> Vertices(GeometryElement g) => g.SelectMany(o =>
        o is Solid s ? s.Vertices : o is GeometryInstance gi ? Vertices(gi.GetInstanceGeometry()) : o is Curve c ? c.Tessellate() : Enumerable.Empty<XYZ>());
    public GeometryObject GetGeometryObjectFromReference(Reference reference) => reference?.geometry;
    /// <summary>The element itself and the elements joined to it (walls meeting its ends).</summary>
    public ICollection<ElementId> GetGeneratingElementIds(GeometryObject geometryObject)
    {
        // The geometryObject argument is ignored here, so every geometry object of an element
        // gives the same list, while Revit answers for the geometry object passed.
        var ids = new List<ElementId> { Id };
        if (locCurve != null)
            ids.AddRange(Document.AllElements.Where(e => e != this && e is Wall && e.levelId == levelId && e.locCurve != null &&
                (locCurve.Distance(e.locCurve.GetEndPoint(0)) < 1e-3 || locCurve.Distance(e.locCurve.GetEndPoint(1)) < 1e-3 ||
                 e.locCurve.Distance(locCurve.GetEndPoint(0)) < 1e-3 || e.locCurve.Distance(locCurve.GetEndPoint(1)) < 1e-3)).Select(e => e.Id));
        return ids;
    }
    /// <summary>
    /// In this base class no element has materials, and every volume and area is 0 unless a
    /// subclass overrides them, while Revit reports these from the element's geometry.
    /// </summary>
    public virtual ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) => new List<ElementId>();
    public virtual double GetMaterialVolume(ElementId materialId) => 0;
    public virtual double GetMaterialArea(ElementId materialId, bool usePaintMaterial) => 0;

    internal Element ShallowCopy()
    {
        var c = (Element)MemberwiseClone();
        c.ParamValues = ParamValues.ToDictionary(p => p.Key, p => p.Value.Clone());
        c.props = new Dictionary<string, object>(props);
        return c;
    }
    internal void CopyFrom(Element src)
    {
        for (var t = GetType(); t != null && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                f.SetValue(this, f.GetValue(src));
    }
}

public partial class ElementType : Element
{
    internal ElementType(Document document) : base(document) { }
    public virtual string FamilyName => "";
    public virtual ElementType Duplicate(string name)
    {
        if (Document.ElementTypeNameUsed(GetType(), name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
        var copy = (ElementType)ShallowCopy();
        copy.Id = ElementId.InvalidElementId; copy.name = name;
        copy.DuplicateState();
        return (ElementType)Document.AddElement(copy);
    }
    /// <summary>Deep-copies mutable state of a duplicate.</summary>
    internal virtual void DuplicateState() { }
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.SYMBOL_NAME_PARAM || bip == BuiltInParameter.ALL_MODEL_TYPE_NAME ? P(bip, () => Name) : base.BuiltInParam(bip);
}

/// <summary>Categories live in their document (built-in ones made on first use, subcategories by NewSubcategory).</summary>
public partial class Category
{
    internal readonly Document doc;
    internal string name;
    internal Category(Document doc, BuiltInCategory bic, ElementId id, string name, Category parent)
    { this.doc = doc; BuiltInCategory = bic; Id = id; this.name = name; Parent = parent; }
    public ElementId Id { get; }
    public BuiltInCategory BuiltInCategory { get; }
    public Category Parent { get; }
    public string Name => name;
    public CategoryType CategoryType => Parent?.CategoryType ?? (CategoryTypes.TryGetValue(BuiltInCategory, out var t) ? t : CategoryType.Model);
    public CategoryNameMap SubCategories => new CategoryNameMap(doc.categoryTable.Values.Where(c => c.Parent == this));
    public Color LineColor
    {
        get => lineColor;
        set { doc.CheckModifiable(); var old = lineColor; doc.Record(() => lineColor = old); lineColor = value; }
    }
    Color lineColor = new Color(0, 0, 0);
    /// <summary>Stand-in: no category has a material (nothing here sets one).</summary>
    public Material Material => null;
    /// <summary>The projection graphics style element of this category (made on first use, as Revit has them built in).</summary>
    public GraphicsStyle GetGraphicsStyle(GraphicsStyleType graphicsStyleType)
    {
        var g = doc.AllElements.OfType<GraphicsStyle>().FirstOrDefault(x => x.styleCategory == this && x.GraphicsStyleType == graphicsStyleType);
        if (g != null) return g;
        var loading = doc.loading;
        doc.loading = true;
        g = (GraphicsStyle)doc.AddElement(new GraphicsStyle(doc) { styleCategory = this, GraphicsStyleType = graphicsStyleType, name = Name });
        doc.loading = loading;
        return g;
    }
    public override bool Equals(object obj) => obj is Category c && c.Id == Id;
    public override int GetHashCode() => Id.GetHashCode();

    public static Category GetCategory(Document document, BuiltInCategory categoryId) => Get(document, categoryId);
    internal static Category Get(Document doc, BuiltInCategory bic)
    {
        if (doc == null || !Enum.IsDefined(typeof(BuiltInCategory), bic) || bic == BuiltInCategory.INVALID) return null;
        // A built-in category missing from CategoryNames is named by its enum name with the first
        // four characters cut off, dropping the OST_ prefix, while Revit gives each built-in
        // category its own display name.
        if (!doc.categoryTable.TryGetValue((long)bic, out var c))
            doc.categoryTable[(long)bic] = c = new Category(doc, bic, new ElementId(bic), CategoryNames.TryGetValue(bic, out var n) ? n : bic.ToString().Substring(4), null);
        return c;
    }

    internal static readonly Dictionary<BuiltInCategory, string> CategoryNames = new Dictionary<BuiltInCategory, string>
    {
        [BuiltInCategory.OST_Walls] = "Walls", [BuiltInCategory.OST_Doors] = "Doors", [BuiltInCategory.OST_Windows] = "Windows",
        [BuiltInCategory.OST_Floors] = "Floors", [BuiltInCategory.OST_Roofs] = "Roofs", [BuiltInCategory.OST_Ceilings] = "Ceilings",
        [BuiltInCategory.OST_Lines] = "Lines", [BuiltInCategory.OST_DetailComponents] = "Detail Items", [BuiltInCategory.OST_MultiCategoryTags] = "Multi-Category Tags",
        [BuiltInCategory.OST_StructuralFraming] = "Structural Framing", [BuiltInCategory.OST_Cameras] = "Cameras", [BuiltInCategory.OST_Viewers] = "Views",
        [BuiltInCategory.OST_Levels] = "Levels", [BuiltInCategory.OST_Rooms] = "Rooms", [BuiltInCategory.OST_Materials] = "Materials",
        [BuiltInCategory.OST_GenericModel] = "Generic Models", [BuiltInCategory.OST_Furniture] = "Furniture", [BuiltInCategory.OST_Views] = "Views",
        [BuiltInCategory.OST_Sheets] = "Sheets", [BuiltInCategory.OST_TextNotes] = "Text Notes", [BuiltInCategory.OST_Topography] = "Topography",
        [BuiltInCategory.OST_ProjectInformation] = "Project Information", [BuiltInCategory.OST_RasterImages] = "Raster Images",
        [BuiltInCategory.OST_WallTags] = "Wall Tags", [BuiltInCategory.OST_DoorTags] = "Door Tags", [BuiltInCategory.OST_WindowTags] = "Window Tags",
        [BuiltInCategory.OST_RoomTags] = "Room Tags", [BuiltInCategory.OST_MaterialTags] = "Material Tags", [BuiltInCategory.OST_SWallRectOpening] = "Rectangular Straight Wall Opening",
    };
    static readonly Dictionary<BuiltInCategory, CategoryType> CategoryTypes = new Dictionary<BuiltInCategory, CategoryType>
    {
        [BuiltInCategory.OST_Lines] = CategoryType.Model, [BuiltInCategory.OST_MultiCategoryTags] = CategoryType.Annotation,
        [BuiltInCategory.OST_TextNotes] = CategoryType.Annotation, [BuiltInCategory.OST_Views] = CategoryType.Annotation,
        [BuiltInCategory.OST_Viewers] = CategoryType.Annotation, [BuiltInCategory.OST_Cameras] = CategoryType.Annotation,
        [BuiltInCategory.OST_Materials] = CategoryType.Internal, [BuiltInCategory.OST_DetailComponents] = CategoryType.Model,
        [BuiltInCategory.OST_WallTags] = CategoryType.Annotation, [BuiltInCategory.OST_DoorTags] = CategoryType.Annotation,
        [BuiltInCategory.OST_WindowTags] = CategoryType.Annotation, [BuiltInCategory.OST_RoomTags] = CategoryType.Annotation,
        [BuiltInCategory.OST_MaterialTags] = CategoryType.Annotation, [BuiltInCategory.OST_Sheets] = CategoryType.Annotation,
        [BuiltInCategory.OST_Levels] = CategoryType.Annotation, [BuiltInCategory.OST_ProjectInformation] = CategoryType.Model,
    };
}

public partial class CategoryNameMap : System.Collections.IEnumerable
{
    readonly List<Category> list;
    internal CategoryNameMap(IEnumerable<Category> categories) { list = categories.ToList(); }
    public bool Contains(string key) => list.Any(c => c.Name == key);
    public System.Collections.IEnumerator GetEnumerator() => list.GetEnumerator();
}

/// <summary>
/// Revit's CategoryType also has Invalid and AnalyticalModel members, which this stub lacks.
/// </summary>
public enum CategoryType { Model = 1, Annotation = 2, Internal = 4 }

/// <summary>
/// Revit's BuiltInCategory has many more members than the few defined here.
/// </summary>
public enum BuiltInCategory
{
    INVALID = -1,
    OST_Walls = -2000011, OST_Windows = -2000014, OST_Doors = -2000023, OST_Floors = -2000032, OST_Roofs = -2000035,
    OST_Ceilings = -2000038, OST_Furniture = -2000080, OST_GenericModel = -2000151, OST_Levels = -2000240,
    OST_Rooms = -2000160, OST_Lines = -2000051, OST_TextNotes = -2000300, OST_Views = -2000279, OST_Sheets = -2003100,
    OST_Cameras = -2000500, OST_Viewers = -2000510, OST_DetailComponents = -2002000, OST_MultiCategoryTags = -2008179,
    OST_StructuralFraming = -2001320, OST_Materials = -2000700, OST_Topography = -2001340, OST_ProjectInformation = -2003101,
    OST_RasterImages = -2000560, OST_WallTags = -2005301, OST_DoorTags = -2000460, OST_WindowTags = -2000610, OST_RoomTags = -2000480,
    OST_MaterialTags = -2005027, OST_SWallRectOpening = -2000999,
}
