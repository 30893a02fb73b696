// Stand-in for Revit 2024's API (Autodesk.Revit.DB host objects: Wall, Floor, Ceiling, RoofBase, their types, CompoundStructure): in-memory, only the members this project calls. See README.
// Geometry: a wall is its location line offset by half its width each side, extruded by its height; floors, ceilings
// and roofs are their boundary extruded by the type's thickness. Quantities come from those solids.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

/// <summary>
/// Revit's enum also has None, Substrate, Insulation, Membrane and StructuralDeck; this stub keeps
/// only these three members, so layers with those other functions cannot be expressed.
/// </summary>
public enum MaterialFunctionAssignment { Structure = 1, Finish1 = 4, Finish2 = 5 }
public enum ShellLayerType { Exterior = 0, Interior = 1 }
public enum WallKind { Basic = 0, Curtain = 1, Stacked = 2 }
/// <summary>
/// Revit also defines WallCenterline = 0, which this enum lacks. Wall.BuildSolid still reads a
/// locationLine of 0 as the wall's centre line, because the first entry of its offset table gives w
/// - w = 0.
/// </summary>
public enum WallLocationLine { CoreCenterline = 1, FinishFaceExterior = 2, FinishFaceInterior = 3, CoreExterior = 4, CoreInterior = 5 }

public partial class CompoundStructureLayer
{
    public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId) { Width = width; Function = function; MaterialId = materialId; }
    internal CompoundStructureLayer(CompoundStructureLayer other) : this(other.Width, other.Function, other.MaterialId) { }
    public double Width { get; set; }
    public MaterialFunctionAssignment Function { get; set; }
    public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
}

/// <summary>Layers from the exterior to the interior; the core lies between the shell layers.</summary>
public partial class CompoundStructure : IDisposable
{
    internal List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
    int exteriorShell, interiorShell;
    CompoundStructure() { }
    internal CompoundStructure Copy() => new CompoundStructure
    {
        layers = layers.Select(l => new CompoundStructureLayer(l)).ToList(), exteriorShell = exteriorShell, interiorShell = interiorShell,
        VariableLayerIndex = VariableLayerIndex,
    };
    public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers)
    {
        var cs = new CompoundStructure();
        cs.SetLayers(layers);
        return cs;
    }

    public int VariableLayerIndex { get; set; } = -1;
    public IList<CompoundStructureLayer> GetLayers() => layers.Select(l => new CompoundStructureLayer(l)).ToList();
    public void SetLayers(IList<CompoundStructureLayer> layers)
    {
        this.layers = layers.Select(l => new CompoundStructureLayer(l)).ToList();
        exteriorShell = interiorShell = 0;
        if (VariableLayerIndex >= this.layers.Count) VariableLayerIndex = -1;
    }
    public double GetWidth() => layers.Sum(l => l.Width);
    public void SetMaterialId(int layerIdx, ElementId materialId) => Layer(layerIdx).MaterialId = materialId;
    public int GetFirstCoreLayerIndex() => exteriorShell;
    public int GetLastCoreLayerIndex() => layers.Count - 1 - interiorShell;
    public int GetNumberOfShellLayers(ShellLayerType shellLayerType) => shellLayerType == ShellLayerType.Exterior ? exteriorShell : interiorShell;
    public void SetNumberOfShellLayers(ShellLayerType shellLayerType, int numLayers)
    {
        if (numLayers < 0 || numLayers + GetNumberOfShellLayers(shellLayerType == ShellLayerType.Exterior ? ShellLayerType.Interior : ShellLayerType.Exterior) > layers.Count)
            throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("numLayers is out of range.");
        if (shellLayerType == ShellLayerType.Exterior) exteriorShell = numLayers; else interiorShell = numLayers;
    }
    CompoundStructureLayer Layer(int i)
    {
        if (i < 0 || i >= layers.Count) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The layer index is out of range.");
        return layers[i];
    }
    /// <summary>
    /// Does nothing here. In Revit, Dispose releases the native structure, after which it is no
    /// longer a valid object.
    /// </summary>
    public void Dispose() { }
}


public partial class HostObjAttributes : ElementType
{
    internal CompoundStructure structure;
    internal HostObjAttributes(Document document) : base(document) { }
    public CompoundStructure GetCompoundStructure() => structure?.Copy();
    public void SetCompoundStructure(CompoundStructure structure)
    {
        Changing();
        this.structure = structure?.Copy();
    }
    internal double Thickness => structure?.GetWidth() ?? 0;
    internal override void DuplicateState() { structure = structure?.Copy(); }
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.SYMBOL_NAME_PARAM || bip == BuiltInParameter.ALL_MODEL_TYPE_NAME ? P(bip, () => Name) :
        bip == BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM ? P(bip, () => FamilyName) : base.BuiltInParam(bip);
}

public partial class WallType : HostObjAttributes
{
    internal WallType(Document document) : base(document) { category = BuiltInCategory.OST_Walls; }
    public WallKind Kind { get; internal set; } = WallKind.Basic;
    public override string FamilyName => Kind == WallKind.Curtain ? "Curtain Wall" : Kind == WallKind.Stacked ? "Stacked Wall" : "Basic Wall";
}
public partial class FloorType : HostObjAttributes
{
    internal FloorType(Document document) : base(document) { category = BuiltInCategory.OST_Floors; }
    public override string FamilyName => "Floor";
}
public partial class RoofType : HostObjAttributes
{
    internal RoofType(Document document) : base(document) { category = BuiltInCategory.OST_Roofs; }
    public override string FamilyName => "Basic Roof";
}
public partial class CeilingType : HostObjAttributes
{
    internal CeilingType(Document document) : base(document) { category = BuiltInCategory.OST_Ceilings; }
    public override string FamilyName => "Compound Ceiling";
}

/// <summary>Walls, floors, roofs, ceilings: a solid of their type's thickness.</summary>
public abstract partial class HostObject : Element
{
    internal HostObject(Document document) : base(document) { }
    internal HostObjAttributes HostType => Document.GetElement(typeId) as HostObjAttributes;
    internal abstract Solid BuildSolid();
    /// <summary>Area of one face of the layers (walls: side; floors/roofs: plan), without openings.</summary>
    internal abstract double GrossArea { get; }
    internal virtual double OpeningArea => 0;
    internal double NetVolume => (BuildSolid()?.Volume ?? 0) - OpeningArea * (HostType?.Thickness ?? 0);

    /// <summary>
    /// Only addRectOpenings is used, and only to drop Opening elements when it is false.
    /// includeShadows, includeEmbeddedWalls and includeSharedEmbeddedInserts are ignored here,
    /// whereas Revit uses them to add shadows, embedded walls and shared embedded inserts to the
    /// result.
    /// </summary>
    public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
        Inserts().Where(e => addRectOpenings || !(e is Opening)).Select(e => e.Id).ToList();
    internal IEnumerable<Element> Inserts() =>
        Document.AllElements.Where(e => (e as FamilyInstance)?.hostId == Id || (e as Opening)?.hostId == Id).ToList();

    internal override GeometryElement BuildGeometry(Options options)
    {
        var s = BuildSolid();
        if (s == null) return null;
        s.owner = this;
        return new GeometryElement(new[] { s });
    }

    public override ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
    {
        var cs = HostType?.structure;
        // Paint is not modelled here: returnPaintMaterials true gives an empty list, while Revit
        // returns the materials painted onto the element's faces.
        if (returnPaintMaterials || cs == null) return new List<ElementId>();
        return cs.layers.Select(l => l.MaterialId == ElementId.InvalidElementId ? Category?.Material?.Id ?? l.MaterialId : l.MaterialId)
                 .Where(m => m != ElementId.InvalidElementId).Distinct().ToList();
    }
    /// <summary>Volume of the layers of this material: their share of the width times the net volume.</summary>
    public override double GetMaterialVolume(ElementId materialId)
    {
        var cs = HostType?.structure;
        if (cs == null || cs.GetWidth() <= 0) return 0;
        return NetVolume * LayersOf(cs, materialId).Sum(l => l.Width) / cs.GetWidth();
    }
    public override double GetMaterialArea(ElementId materialId, bool usePaintMaterial)
    {
        var cs = HostType?.structure;
        // In the same way, usePaintMaterial true always gives 0 here, while Revit returns the
        // painted area of that material.
        if (usePaintMaterial || cs == null) return 0;
        return LayersOf(cs, materialId).Any() ? GrossArea - OpeningArea : 0;
    }
    IEnumerable<CompoundStructureLayer> LayersOf(CompoundStructure cs, ElementId materialId) =>
        cs.layers.Where(l => (l.MaterialId == ElementId.InvalidElementId ? Category?.Material?.Id ?? l.MaterialId : l.MaterialId) == materialId);

    internal override Parameter BuiltInParam(BuiltInParameter bip)
    {
        switch (bip)
        {
            case BuiltInParameter.HOST_AREA_COMPUTED: return P(bip, () => GrossArea - OpeningArea);
            case BuiltInParameter.HOST_VOLUME_COMPUTED: return P(bip, () => NetVolume);
            case BuiltInParameter.ELEM_TYPE_PARAM: return P(bip, () => typeId, v => typeId = (ElementId)v);
            case BuiltInParameter.SYMBOL_NAME_PARAM: case BuiltInParameter.ALL_MODEL_TYPE_NAME: return P(bip, () => HostType?.Name);
            default: return base.BuiltInParam(bip);
        }
    }
    internal double LevelElevation => (Document.GetElement(levelId) as Level)?.elevation ?? 0;
}

public partial class Wall : HostObject
{
    internal bool flipped, structural;
    internal double height = 10, baseOffset, topOffset;
    internal int locationLine;
    internal ElementId topLevelId = ElementId.InvalidElementId;
    internal Wall(Document document) : base(document) { category = BuiltInCategory.OST_Walls; }

    public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
    {
        if (!(document.GetElement(wallTypeId) is WallType)) throw new Autodesk.Revit.Exceptions.ArgumentException("wallTypeId is not a wall type.");
        if (!(document.GetElement(levelId) is Level)) throw new Autodesk.Revit.Exceptions.ArgumentException("levelId is not a level.");
        if (height <= 0) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("height must be positive.");
        var w = new Wall(document) { typeId = wallTypeId, levelId = levelId, height = height, baseOffset = offset, flipped = flip, structural = structural, locCurve = curve };
        return (Wall)document.AddElement(w);
    }

    public WallType WallType => Document.GetElement(typeId) as WallType;
    public double Width => HostType?.Thickness ?? 0;
    public bool Flipped => flipped;
    public override Location Location => new LocationCurve(this);
    /// <summary>Exterior normal: left of the location line's direction (right when flipped).</summary>
    public XYZ Orientation
    {
        get
        {
            var d = locCurve is Line l ? l.Direction : (locCurve.GetEndPoint(1) - locCurve.GetEndPoint(0)).Normalize();
            var n = XYZ.BasisZ.CrossProduct(d).Normalize();
            return flipped ? n.Negate() : n;
        }
    }
    internal double Height
    {
        get
        {
            var top = Document.GetElement(topLevelId) as Level;
            return top != null ? top.elevation + topOffset - LevelElevation - baseOffset : height;
        }
    }
    internal override double GrossArea => locCurve.Length * Height;
    internal override double OpeningArea => Inserts().Sum(e => e is FamilyInstance fi ? fi.OpeningWidth * fi.OpeningHeight : ((Opening)e).OpeningArea);

    internal override Solid BuildSolid()
    {
        double w = Width / 2, z = LevelElevation + baseOffset;
        if (w <= 0 || Height <= 0) return null;
        // the body's centre lies (exterior face distance - w) from the location line towards the exterior
        var cs = HostType.structure;
        double ext = cs.layers.Take(cs.GetFirstCoreLayerIndex()).Sum(l => l.Width), core = cs.layers.Skip(cs.GetFirstCoreLayerIndex()).Take(cs.GetLastCoreLayerIndex() - cs.GetFirstCoreLayerIndex() + 1).Sum(l => l.Width);
        var toExt = new[] { w, ext + core / 2, 0, 2 * w, ext, ext + core }[Math.Max(0, Math.Min(5, locationLine))] - w;
        var pts = locCurve.Tessellate().Select(p => new XYZ(p.X, p.Y, z)).ToList();
        var left = new List<XYZ>(); var right = new List<XYZ>();
        for (int i = 0; i < pts.Count; i++)
        {
            var d = (pts[Math.Min(i + 1, pts.Count - 1)] - pts[Math.Max(i - 1, 0)]).Normalize();
            var n = XYZ.BasisZ.CrossProduct(d);
            var c = pts[i] + n * (flipped ? -toExt : toExt);
            left.Add(c + n * w); right.Add(c - n * w);
        }
        var ring = right.Concat(Enumerable.Reverse(left)).ToList();
        var loop = CurveLoop.Create(ring.Select((p, i) => (Curve)Line.CreateBound(p, ring[(i + 1) % ring.Count])).ToList());
        return GeometryCreationUtilities.CreateExtrusionGeometry(new[] { loop }, XYZ.BasisZ, Height);
    }

    internal override Parameter BuiltInParam(BuiltInParameter bip)
    {
        switch (bip)
        {
            case BuiltInParameter.WALL_BASE_OFFSET: return P(bip, () => baseOffset, v => baseOffset = (double)v);
            case BuiltInParameter.WALL_TOP_OFFSET: return P(bip, () => topOffset, v => topOffset = (double)v);
            case BuiltInParameter.WALL_USER_HEIGHT_PARAM: return P(bip, () => Height, topLevelId == ElementId.InvalidElementId ? v => height = (double)v : (Action<object>)null);
            case BuiltInParameter.WALL_BASE_CONSTRAINT: return P(bip, () => levelId, v => levelId = (ElementId)v);
            case BuiltInParameter.WALL_HEIGHT_TYPE: return P(bip, () => topLevelId, v => topLevelId = (ElementId)v);
            case BuiltInParameter.CURVE_ELEM_LENGTH: return P(bip, () => locCurve.Length);
            case BuiltInParameter.WALL_KEY_REF_PARAM: return P(bip, () => locationLine, v => locationLine = (int)v);
            case BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT: return P(bip, () => structural ? 1 : 0, v => structural = (int)v != 0);
            default: return base.BuiltInParam(bip);
        }
    }
    internal override bool DependsOn(ElementId id) => base.DependsOn(id) || topLevelId == id;
}

/// <summary>Floors and ceilings: a sketched boundary extruded by the type's thickness.</summary>
public abstract partial class CeilingAndFloor : HostObject
{
    internal List<CurveLoop> profile = new List<CurveLoop>();
    internal double heightOffset;
    internal CeilingAndFloor(Document document) : base(document) { }
    internal double PlanArea => profile.Count == 0 ? 0 : Math.Abs(Geom.SignedArea(profile[0].Points(), XYZ.BasisZ)) - profile.Skip(1).Sum(l => Math.Abs(Geom.SignedArea(l.Points(), XYZ.BasisZ)));
    internal override double GrossArea => PlanArea;
    internal override double OpeningArea => Inserts().OfType<Opening>().Sum(o => o.OpeningArea);
    /// <summary>Floors hang below their level (+offset); ceilings stand on it.</summary>
    internal abstract bool Downward { get; }
    internal override Solid BuildSolid()
    {
        var t = HostType?.Thickness ?? 0;
        if (profile.Count == 0 || t <= 0) return null;
        var z = LevelElevation + heightOffset;
        var loops = profile.Select(l => { var c = CurveLoop.CreateViaCopy(l); c.Transform(Transform.CreateTranslation(new XYZ(0, 0, z - l.First().GetEndPoint(0).Z))); return c; }).ToList();
        return GeometryCreationUtilities.CreateExtrusionGeometry(loops, Downward ? XYZ.BasisZ.Negate() : XYZ.BasisZ, t);
    }
    internal override Parameter BuiltInParam(BuiltInParameter bip)
    {
        switch (bip)
        {
            case BuiltInParameter.HOST_PERIMETER_COMPUTED: return P(bip, () => profile.Sum(l => l.GetExactLength()));
            case BuiltInParameter.LEVEL_PARAM: return P(bip, () => levelId, v => levelId = (ElementId)v);
            default: return base.BuiltInParam(bip);
        }
    }
}

public partial class Floor : CeilingAndFloor
{
    internal Floor(Document document) : base(document) { category = BuiltInCategory.OST_Floors; }
    internal override bool Downward => true;
    public FloorType FloorType => Document.GetElement(typeId) as FloorType;
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM ? P(bip, () => heightOffset, v => heightOffset = (double)v) :
        bip == BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM ? P(bip, () => HostType?.Thickness ?? 0) : base.BuiltInParam(bip);
}

public partial class Ceiling : CeilingAndFloor
{
    internal Ceiling(Document document) : base(document) { category = BuiltInCategory.OST_Ceilings; heightOffset = 8; }
    internal override bool Downward => false;
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.CEILING_HEIGHTABOVELEVEL_PARAM ? P(bip, () => heightOffset, v => heightOffset = (double)v) : base.BuiltInParam(bip);
}

public abstract partial class RoofBase : HostObject
{
    internal List<CurveLoop> profile = new List<CurveLoop>();
    internal double baseOffset;
    internal RoofBase(Document document) : base(document) { category = BuiltInCategory.OST_Roofs; }
    public RoofType RoofType => Document.GetElement(typeId) as RoofType;
    internal override double GrossArea => profile.Count == 0 ? 0 : Math.Abs(Geom.SignedArea(profile[0].Points(), XYZ.BasisZ)) - profile.Skip(1).Sum(l => Math.Abs(Geom.SignedArea(l.Points(), XYZ.BasisZ)));
    internal override double OpeningArea => Inserts().OfType<Opening>().Sum(o => o.OpeningArea);
    internal override Solid BuildSolid()
    {
        var t = HostType?.Thickness ?? 0;
        if (profile.Count == 0 || t <= 0) return null;
        var z = LevelElevation + baseOffset;
        var loops = profile.Select(l => { var c = CurveLoop.CreateViaCopy(l); c.Transform(Transform.CreateTranslation(new XYZ(0, 0, z - l.First().GetEndPoint(0).Z))); return c; }).ToList();
        return GeometryCreationUtilities.CreateExtrusionGeometry(loops, XYZ.BasisZ, t);
    }
    internal override Parameter BuiltInParam(BuiltInParameter bip)
    {
        switch (bip)
        {
            case BuiltInParameter.ROOF_LEVEL_OFFSET_PARAM: return P(bip, () => baseOffset, v => baseOffset = (double)v);
            case BuiltInParameter.ROOF_BASE_LEVEL_PARAM: return P(bip, () => levelId, v => levelId = (ElementId)v);
            case BuiltInParameter.ROOF_ATTR_THICKNESS_PARAM: return P(bip, () => HostType?.Thickness ?? 0);
            case BuiltInParameter.HOST_PERIMETER_COMPUTED: return P(bip, () => profile.Sum(l => l.GetExactLength()));
            default: return base.BuiltInParam(bip);
        }
    }
}

public partial class FootPrintRoof : RoofBase
{
    internal FootPrintRoof(Document document) : base(document) { }
}

public static partial class HostObjectUtils
{
    static IList<Reference> Faces(HostObject host, Func<PlanarFace, bool> pick)
    {
        var s = host.BuildSolid();
        if (s == null) return new List<Reference>();
        s.owner = host;
        return s.Faces.list.Cast<PlanarFace>().Where(pick).Select(f => f.Reference).ToList();
    }
    public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType side)
    {
        if (!(hostObject is Wall w)) throw new Autodesk.Revit.Exceptions.ArgumentException("This host object does not support access to side faces.");
        var o = side == ShellLayerType.Exterior ? w.Orientation : w.Orientation.Negate();
        return Faces(w, f => f.FaceNormal.DotProduct(o) > 0.5 && Math.Abs(f.FaceNormal.Z) < 1e-9 &&
            (f.Origin - w.locCurve.GetEndPoint(0)).DotProduct(o) > 0);
    }
    public static IList<Reference> GetTopFaces(HostObject hostObject) => Faces(hostObject, f => f.FaceNormal.Z > 0.5);
}
