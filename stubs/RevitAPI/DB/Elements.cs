// Stand-in for Revit 2024's API (Autodesk.Revit.DB elements: levels, views, sketch planes, text, lines, groups, images, imports, tags, openings, project info/location): in-memory, only the members this project calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Level : Element
{
    internal double elevation;
    internal Level(Document document) : base(document) { category = BuiltInCategory.OST_Levels; }
    public double Elevation => elevation;
    /// <summary>
    /// Elevation and ProjectElevation give the same stored value here; in Revit, ProjectElevation
    /// is measured from the project base point and Elevation from the level's elevation base, so
    /// the two can differ.
    /// </summary>
    public double ProjectElevation => elevation;
    public static Level Create(Document document, double elevation)
    {
        var n = new FilteredElementCollector(document).OfClass(typeof(Level)).GetElementCount() + 1;
        while (document.AllElements.Any(e => e is Level && e.name == "Level " + n)) n++;
        return (Level)document.AddElement(new Level(document) { elevation = elevation, name = "Level " + n });
    }
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.LEVEL_ELEV ? P(bip, () => elevation, v => elevation = (double)v) :
        bip == BuiltInParameter.DATUM_TEXT ? P(bip, () => name, v => name = (string)v) : base.BuiltInParam(bip);
    internal override bool DependsOn(ElementId id) => false;
}

public enum ViewType { FloorPlan = 1, CeilingPlan = 2, DrawingSheet = 6, DraftingView = 10, AreaPlan = 116 }
public enum ViewFamily { ThreeDimensional = 102, FloorPlan = 117, CeilingPlan = 118, AreaPlan = 119, Drafting = 120, Sheet = 121 }

public partial class ViewFamilyType : ElementType
{
    internal ViewFamilyType(Document document) : base(document) { }
    public ViewFamily ViewFamily { get; internal set; }
}

public partial class View : Element
{
    internal ViewType viewType;
    internal View(Document document, ViewType viewType) : base(document) { this.viewType = viewType; category = BuiltInCategory.OST_Views; }
    public ViewType ViewType => viewType;
    public int Scale { get => Get("Scale", 100); set => Set("Scale", value); }
    public ElementId ViewTemplateId { get => Get("ViewTemplateId", ElementId.InvalidElementId); set => Set("ViewTemplateId", value); }
    public Level GenLevel => Document.GetElement(levelId) as Level;
    /// <summary>null until one is set, for a view made by the API (as in Revit); views read from a model file have one at their level.</summary>
    public SketchPlane SketchPlane
    {
        get => Document.GetElement(Get("SketchPlane", ElementId.InvalidElementId)) as SketchPlane;
        set => Set("SketchPlane", (value ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("value")).Id);
    }
    public void SetCategoryHidden(ElementId categoryId, bool hide)
    {
        var h = Get("Hidden", new long[0]).Where(c => c != categoryId.Value);
        Set("Hidden", (hide ? h.Concat(new[] { categoryId.Value }) : h).ToArray());
    }
    internal override Parameter BuiltInParam(BuiltInParameter bip)
    {
        switch (bip)
        {
            case BuiltInParameter.VIEW_NAME: return P(bip, () => name, v => name = (string)v);
            case BuiltInParameter.VIEW_SCALE: case BuiltInParameter.VIEW_SCALE_PULLDOWN_METRIC: return P(bip, () => Scale, v => props["Scale"] = v);
            case BuiltInParameter.VIEWER_CROP_REGION: return Prop(bip, "CropBoxActive", 0);
            case BuiltInParameter.VIEWER_CROP_REGION_VISIBLE: return Prop(bip, "CropBoxVisible", 0);
            case BuiltInParameter.VIEW_TEMPLATE: return P(bip, () => ViewTemplateId, v => props["ViewTemplateId"] = v);
            default: return base.BuiltInParam(bip);
        }
    }
    /// <summary>Makes a view of a kind, named after baseName; it has no sketch plane yet.</summary>
    internal static T Make<T>(Document doc, T v, ElementId typeId, string baseName) where T : View
    {
        v.typeId = typeId;
        var n = 1;
        while (doc.AllElements.Any(e => e is View && e.name == baseName + (n == 1 ? "" : " " + n))) n++;
        v.name = baseName + (n == 1 ? "" : " " + n);
        doc.AddElement(v);
        return v;
    }
    internal override bool DependsOn(ElementId id) => levelId == id;
}

public partial class ViewPlan : View
{
    internal ViewPlan(Document document, ViewType viewType) : base(document, viewType) { }
    public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
    {
        var t = document.GetElement(viewFamilyTypeId) as ViewFamilyType;
        var level = document.GetElement(levelId) as Level;
        if (t == null || level == null) throw new Autodesk.Revit.Exceptions.ArgumentException("viewFamilyTypeId or levelId is not valid for a plan view.");
        // Any other view family, drafting or sheet included, becomes a floor plan here; Revit
        // rejects a view family type that is not a plan type.
        var vt = t.ViewFamily == ViewFamily.CeilingPlan ? ViewType.CeilingPlan : t.ViewFamily == ViewFamily.AreaPlan ? ViewType.AreaPlan : ViewType.FloorPlan;
        return Make(document, new ViewPlan(document, vt) { levelId = levelId }, viewFamilyTypeId, level.Name);
    }
}

public partial class ViewDrafting : View
{
    internal ViewDrafting(Document document) : base(document, ViewType.DraftingView) { }
    public static ViewDrafting Create(Document document, ElementId viewFamilyTypeId)
    {
        if ((document.GetElement(viewFamilyTypeId) as ViewFamilyType)?.ViewFamily != ViewFamily.Drafting) throw new Autodesk.Revit.Exceptions.ArgumentException("viewFamilyTypeId is not a drafting view type.");
        return Make(document, new ViewDrafting(document), viewFamilyTypeId, "Drafting 1");
    }
}

public partial class ViewSheet : View
{
    internal ViewSheet(Document document) : base(document, ViewType.DrawingSheet) { category = BuiltInCategory.OST_Sheets; }
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.SHEET_NUMBER ? Prop(bip, "SheetNumber", "") :
        bip == BuiltInParameter.SHEET_NAME ? P(bip, () => name, v => name = (string)v) : base.BuiltInParam(bip);
}

public partial class SketchPlane : Element
{
    internal Plane plane;
    internal SketchPlane(Document document) : base(document) { }
    public Plane GetPlane() => plane;
    public static SketchPlane Create(Document document, Plane plane) => (SketchPlane)document.AddElement(new SketchPlane(document) { plane = plane });
    /// <summary>The horizontal plane of a level (the stand-in's datums are levels only).</summary>
    public static SketchPlane Create(Document document, ElementId datumId) =>
        document.GetElement(datumId) is Level l ? Create(document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, l.elevation)))
        : throw new Autodesk.Revit.Exceptions.ArgumentException("ElementId must correspond to a grid, reference plane, or level.");
}

public partial class ProjectInfo : Element
{
    internal ProjectInfo(Document document) : base(document) { category = BuiltInCategory.OST_ProjectInformation; name = "Project Information"; }
}

public partial class ProjectPosition
{
    internal ProjectPosition(double angle) { Angle = angle; }
    public double Angle { get; }
}

/// <summary>The shared coordinates: the stand-in's projects keep Revit's default, the internal origin with no rotation (angle to true north 0).</summary>
public partial class ProjectLocation : Element
{
    internal ProjectLocation(Document document) : base(document) { name = "Internal"; }
    /// <summary>
    /// The point is ignored and only an angle of 0 is given; Revit's ProjectPosition for a point
    /// also carries its east-west, north-south and elevation offsets.
    /// </summary>
    public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(0);
}

// ---------------------------------------------------------------- annotation: text
public enum HorizontalTextAlignment { Left = 0 }
/// <summary>
/// Only Top and Middle are defined here; Revit's enum also has Bottom.
/// </summary>
public enum VerticalTextAlignment { Top = 0, Middle = 1 }
public enum ElementTypeGroup
{
    WallType = 0, FloorType = 1, RoofType = 2, CeilingType = 3, TextNoteType = 4, ViewTypeFloorPlan = 30,
    ViewTypeCeilingPlan = 31, ViewTypeDrafting = 40, ViewTypeSheet = 41, ViewType3D = 37, ModelGroupType = 61,
}

public partial class TextNoteType : ElementType
{
    internal TextNoteType(Document document) : base(document) { category = BuiltInCategory.OST_TextNotes; }
    public override string FamilyName => "Text";
    /// <summary>Stand-in: a text type with Revit's default text parameters.</summary>
    internal void SeedParameters()
    {
        foreach (var p in new (BuiltInParameter, object)[] {
            (BuiltInParameter.LINE_COLOR, 0), (BuiltInParameter.LINE_PEN, 1), (BuiltInParameter.TEXT_BACKGROUND, 1), (BuiltInParameter.TEXT_BOX_VISIBILITY, 0),
            (BuiltInParameter.TEXT_FONT, "Arial"), (BuiltInParameter.TEXT_SIZE, 2.5 / 304.8), (BuiltInParameter.TEXT_TAB_SIZE, 12.7 / 304.8),
            (BuiltInParameter.TEXT_STYLE_BOLD, 0), (BuiltInParameter.TEXT_STYLE_ITALIC, 0), (BuiltInParameter.TEXT_STYLE_UNDERLINE, 0),
            (BuiltInParameter.TEXT_WIDTH_SCALE, 1.0), (BuiltInParameter.LEADER_ARROWHEAD, ElementId.InvalidElementId), (BuiltInParameter.LEADER_OFFSET_SHEET, 2.0 / 304.8) })
            if (!ParamValues.ContainsKey(p.Item1.ToString())) SetParamValue(p.Item1, p.Item2);
    }
}

public partial class TextNoteOptions
{
    public TextNoteOptions() { }
    public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
    public HorizontalTextAlignment HorizontalAlignment { get; set; }
    public double Rotation { get; set; }
}

public abstract partial class TextElement : Element
{
    internal TextElement(Document document) : base(document) { category = BuiltInCategory.OST_TextNotes; }
    public string Text => Get("Text", "");
    /// <summary>
    /// The setter stores any width; Revit rejects one outside the range given by
    /// GetMinimumAllowedWidth and GetMaximumAllowedWidth.
    /// </summary>
    public double Width { get => Get("Width", 0.0); set => Set("Width", value); }
    public HorizontalTextAlignment HorizontalAlignment { get => Get("HorizontalAlignment", HorizontalTextAlignment.Left); set => Set("HorizontalAlignment", value); }
    public VerticalTextAlignment VerticalAlignment { get => Get("VerticalAlignment", VerticalTextAlignment.Top); set => Set("VerticalAlignment", value); }
    public override Location Location => new LocationPoint(this);
}

public partial class TextNote : TextElement
{
    internal TextNote(Document document) : base(document) { }
    public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options)
    {
        if (!(document.GetElement(options.TypeId) is TextNoteType)) throw new Autodesk.Revit.Exceptions.ArgumentException("The type of the text note is not a TextNoteType.");
        if (!(document.GetElement(viewId) is View)) throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.");
        var n = new TextNote(document) { typeId = options.TypeId, ownerViewId = viewId, locPoint = position, locRotation = options.Rotation };
        n.props["Text"] = text; n.props["HorizontalAlignment"] = options.HorizontalAlignment;
        return (TextNote)document.AddElement(n);
    }
}

// ---------------------------------------------------------------- lines and styles
public enum GraphicsStyleType { Projection = 1 }

public partial class GraphicsStyle : Element
{
    internal Category styleCategory;
    internal GraphicsStyle(Document document) : base(document) { }
    public GraphicsStyleType GraphicsStyleType { get; internal set; }
}

public abstract partial class CurveElement : Element
{
    internal CurveElement(Document document) : base(document) { category = BuiltInCategory.OST_Lines; }
    public Element LineStyle
    {
        get => Document.GetElement(Get("LineStyle", ElementId.InvalidElementId));
        set { if (!(value is GraphicsStyle)) throw new Autodesk.Revit.Exceptions.ArgumentException("The line style is not a graphics style."); Set("LineStyle", value.Id); }
    }
    public override Location Location => new LocationCurve(this);
    internal override GeometryElement BuildGeometry(Options options) => new GeometryElement(new[] { locCurve });
}
public partial class ModelCurve : CurveElement { internal ModelCurve(Document document) : base(document) { } }
public partial class ModelLine : ModelCurve { internal ModelLine(Document document) : base(document) { } }

// ---------------------------------------------------------------- groups
public partial class GroupType : ElementType
{
    internal GroupType(Document document) : base(document) { }
    public override string FamilyName => "Model Group";
}

public partial class Group : Element
{
    internal List<ElementId> members = new List<ElementId>();
    internal Group(Document document) : base(document) { }
    public GroupType GroupType => Document.GetElement(typeId) as GroupType;
    public IList<ElementId> GetMemberIds() => members.ToList();
    public override Location Location => new LocationPoint(this);
}

// ---------------------------------------------------------------- raster images
public enum ImageTypeSource { Import = 0 }

public partial class ImageTypeOptions
{
    /// <summary>
    /// useRelativePath and sourceType are ignored here; Revit keeps them as the options'
    /// UseRelativePath and SourceType.
    /// </summary>
    public ImageTypeOptions(string path, bool useRelativePath, ImageTypeSource sourceType) { Path = path; }
    public string Path { get; set; }
}

public partial class ImageType : ElementType
{
    internal ImageType(Document document) : base(document) { category = BuiltInCategory.OST_RasterImages; }
    public int WidthInPixels => Get("WidthInPixels", 0);
    public int HeightInPixels => Get("HeightInPixels", 0);
    public static ImageType Create(Document document, ImageTypeOptions options)
    {
        if (!System.IO.File.Exists(options.Path)) throw new Autodesk.Revit.Exceptions.ArgumentException("The image file does not exist: " + options.Path);
        var t = new ImageType(document) { name = System.IO.Path.GetFileName(options.Path) };
        try { using (var b = System.Drawing.Image.FromFile(options.Path)) { t.props["WidthInPixels"] = b.Width; t.props["HeightInPixels"] = b.Height; } }
        catch (Exception) { throw new Autodesk.Revit.Exceptions.InvalidOperationException("The image file can't be read: " + options.Path); }
        return (ImageType)document.AddElement(t);
    }
}

public partial class ImagePlacementOptions
{
    public ImagePlacementOptions() { }
    public XYZ Location { get; set; } = XYZ.Zero;
}

/// <summary>A placed raster image; its width/height are sheet sizes (RASTER_SHEETWIDTH/HEIGHT), 72 dpi by default.</summary>
public partial class ImageInstance : Element
{
    internal ImageInstance(Document document) : base(document) { category = BuiltInCategory.OST_RasterImages; }
    public static ImageInstance Create(Document document, View view, ElementId imageTypeId, ImagePlacementOptions placementOptions)
    {
        var t = document.GetElement(imageTypeId) as ImageType ?? throw new Autodesk.Revit.Exceptions.ArgumentException("imageTypeId is not an image type.");
        var i = new ImageInstance(document) { typeId = imageTypeId, ownerViewId = view.Id, locPoint = placementOptions.Location };
        i.props["Width"] = t.WidthInPixels / 72.0 / 12; i.props["Height"] = t.HeightInPixels / 72.0 / 12;
        return (ImageInstance)document.AddElement(i);
    }
    public double Width => Get("Width", 0.0);
    public override Location Location => new LocationPoint(this);
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.RASTER_SHEETWIDTH ? Prop(bip, "Width", 0.0) :
        bip == BuiltInParameter.RASTER_SHEETHEIGHT ? Prop(bip, "Height", 0.0) : base.BuiltInParam(bip);
}

// ---------------------------------------------------------------- CAD import

public abstract partial class BaseImportOptions : IDisposable
{
    public bool ThisViewOnly { get; set; }
    /// <summary>
    /// Does nothing here; Revit's Dispose releases the options' native object.
    /// </summary>
    public void Dispose() { }
}
public partial class DWGImportOptions : BaseImportOptions { public DWGImportOptions() { } }

public partial class ImportInstance : Instance
{
    internal ImportInstance(Document document) : base(document) { }
    internal override GeometryElement BuildGeometry(Options options) => new GeometryElement(new GeometryObject[0]);
}

public partial class CADLinkType : ElementType
{
    internal CADLinkType(Document document) : base(document) { }
}

// ---------------------------------------------------------------- tags
public enum TagOrientation { Horizontal = 0 }

public partial class IndependentTag : Element
{
    internal ElementId taggedId = ElementId.InvalidElementId;
    internal IndependentTag(Document document) : base(document) { }
    public static IndependentTag Create(Document document, ElementId symbolId, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagOrientation tagOrientation, XYZ pnt)
    {
        var s = document.GetElement(symbolId) as FamilySymbol ?? throw new Autodesk.Revit.Exceptions.ArgumentException("symbolId is not a tag type.");
        if (!(document.GetElement(ownerDBViewId) is View)) throw new Autodesk.Revit.Exceptions.ArgumentException("ownerDBViewId is not a view.");
        var target = document.GetElement(referenceToTag) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The reference can't be tagged.");
        // addLeader and tagOrientation are ignored here, so the tag gets no leader or orientation
        // of its own; Revit applies both to the new tag.
        var t = new IndependentTag(document) { typeId = symbolId, ownerViewId = ownerDBViewId, taggedId = target.Id, locPoint = pnt, category = s.category };
        return (IndependentTag)document.AddElement(t);
    }
    public XYZ TagHeadPosition => locPoint;
    public ICollection<ElementId> GetTaggedLocalElementIds() => new List<ElementId> { taggedId };
    internal override bool DependsOn(ElementId id) => base.DependsOn(id) || taggedId == id;
}

// ---------------------------------------------------------------- openings
public partial class Opening : Element
{
    internal ElementId hostId = ElementId.InvalidElementId;
    internal Opening(Document document) : base(document) { category = BuiltInCategory.OST_SWallRectOpening; }
    public Element Host => Document.GetElement(hostId);
    public bool IsRectBoundary => Get("Rect", false);
    public IList<XYZ> BoundaryRect => new List<XYZ> { Get<XYZ>("Min"), Get<XYZ>("Max") };
    public CurveArray BoundaryCurves { get { var a = new CurveArray(); foreach (var c in Get("Curves", new List<Curve>())) a.Append(c); return a; } }
    /// <summary>Area of the hole in the host's face.</summary>
    internal double OpeningArea
    {
        get
        {
            if (IsRectBoundary) { var d = Get<XYZ>("Max") - Get<XYZ>("Min"); return Math.Sqrt(d.X * d.X + d.Y * d.Y) * Math.Abs(d.Z); }
            var pts = Get("Curves", new List<Curve>()).SelectMany(c => c.Tessellate().Skip(1)).ToList();
            return pts.Count < 3 ? 0 : Math.Abs(Geom.SignedArea(pts, Geom.Normal(pts)));
        }
    }
    internal override bool DependsOn(ElementId id) => base.DependsOn(id) || hostId == id;
}

// ---------------------------------------------------------------- misc settings elements
public partial class ElementType
{
    internal static ElementTypeGroup? GroupOf(ElementType t) =>
        t is WallType ? ElementTypeGroup.WallType : t is FloorType ? ElementTypeGroup.FloorType : t is RoofType ? ElementTypeGroup.RoofType :
        t is CeilingType ? ElementTypeGroup.CeilingType : t is TextNoteType ? ElementTypeGroup.TextNoteType :
        t is ViewFamilyType v ? (v.ViewFamily == ViewFamily.FloorPlan ? ElementTypeGroup.ViewTypeFloorPlan : v.ViewFamily == ViewFamily.CeilingPlan ? ElementTypeGroup.ViewTypeCeilingPlan :
            v.ViewFamily == ViewFamily.Drafting ? ElementTypeGroup.ViewTypeDrafting : v.ViewFamily == ViewFamily.Sheet ? ElementTypeGroup.ViewTypeSheet : v.ViewFamily == ViewFamily.ThreeDimensional ? ElementTypeGroup.ViewType3D : (ElementTypeGroup?)null) :
        t is GroupType ? ElementTypeGroup.ModelGroupType : (ElementTypeGroup?)null;
}
