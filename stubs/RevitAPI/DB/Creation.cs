// Stand-in for Revit 2024's API (Autodesk.Revit.Creation.Document, Document-level settings, ElementTransformUtils): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation;

/// <summary>doc.Create: element factory of a document.</summary>
public partial class Document
{
    readonly Autodesk.Revit.DB.Document doc;
    internal Document(Autodesk.Revit.DB.Document doc) { this.doc = doc; }

    public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType) => FamilyInstance.Place(doc, location, symbol, null, null, null, structuralType);
    public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) => FamilyInstance.Place(doc, location, symbol, null, level, null, structuralType);
    public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) => FamilyInstance.Place(doc, location, symbol, host, null, null, structuralType);
    public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType) => FamilyInstance.Place(doc, location, symbol, host, level, null, structuralType);
    /// <summary>A view-specific instance (detail component, annotation symbol).</summary>
    public FamilyInstance NewFamilyInstance(XYZ origin, FamilySymbol symbol, View specView)
    {
        if (specView == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("specView");
        return FamilyInstance.Place(doc, origin, symbol, null, null, specView, StructuralType.NonStructural);
    }

    public Room NewRoom(Level level, UV point)
    {
        if (level == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("level");
        var n = doc.AllElements.OfType<Room>().Select(r => int.TryParse(r.Number, out var i) ? i : 0).DefaultIfEmpty(0).Max() + 1;
        var room = new Room(doc) { levelId = level.Id, locPoint = new XYZ(point.U, point.V, level.elevation) };
        room.props["Number"] = n.ToString();
        return (Room)doc.AddElement(room);
    }

    public FootPrintRoof NewFootPrintRoof(CurveArray footPrint, Level level, RoofType roofType, out ModelCurveArray footPrintToModelCurvesMapping)
    {
        if (level == null || roofType == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException(level == null ? "level" : "roofType");
        var loop = CurveLoop.Create(footPrint.list);
        if (loop.IsOpen()) throw new Autodesk.Revit.Exceptions.ArgumentException("The footprint is not a closed loop.");
        var roof = (FootPrintRoof)doc.AddElement(new FootPrintRoof(doc) { typeId = roofType.Id, levelId = level.Id, profile = new List<CurveLoop> { loop } });
        footPrintToModelCurvesMapping = new ModelCurveArray();
        var sp = SketchPlane.Create(doc, level.Id);
        foreach (var c in footPrint.list)
        {
            var mc = (ModelCurve)NewModelCurve(c.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, level.elevation - c.GetEndPoint(0).Z))), sp);
            footPrintToModelCurvesMapping.list.Add(mc);
        }
        return roof;
    }

    public Group NewGroup(ICollection<ElementId> elementIds)
    {
        var members = elementIds.Select(doc.GetElement).Where(e => e != null).ToList();
        if (members.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentException("No elements to group.");
        int n = 1;
        while (doc.AllElements.Any(e => e is GroupType && e.name == "Group " + n)) n++;
        var type = (GroupType)doc.AddElement(new GroupType(doc) { name = "Group " + n });
        var pts = members.Select(e => e.locPoint ?? e.locCurve?.GetEndPoint(0)).Where(p => p != null).ToList();
        var g = new Group(doc) { typeId = type.Id, members = members.Select(e => e.Id).ToList(), locPoint = pts.Count == 0 ? XYZ.Zero : pts.Aggregate(XYZ.Zero, (a, b) => a + b) / pts.Count };
        if (members.All(e => e.ownerViewId != ElementId.InvalidElementId)) g.ownerViewId = members[0].ownerViewId;
        doc.AddElement(g);
        foreach (var e in members) { e.Changing(); e.groupId = g.Id; }
        return g;
    }

    public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
    {
        var pl = sketchPlane.GetPlane();
        foreach (var p in geometryCurve.Tessellate())
            if (Math.Abs((p - pl.Origin).DotProduct(pl.Normal)) > 1e-6) throw new Autodesk.Revit.Exceptions.ArgumentException("Curve must be in the plane.");
        var mc = geometryCurve is Arc ? (ModelCurve)new ModelArc(doc) : new ModelLine(doc);
        mc.locCurve = geometryCurve;
        mc.props["SketchPlane"] = sketchPlane.Id;
        mc.props["LineStyle"] = Category.Get(doc, BuiltInCategory.OST_Lines).GetGraphicsStyle(GraphicsStyleType.Projection).Id;
        return (ModelCurve)doc.AddElement(mc);
    }

    /// <summary>A rectangular opening in a straight wall between two diagonal corner points.</summary>
    public Opening NewOpening(Wall wall, XYZ pntStart, XYZ pntEnd)
    {
        var o = new Opening(doc) { hostId = wall.Id, levelId = wall.levelId };
        o.props["Rect"] = true; o.props["Min"] = pntStart; o.props["Max"] = pntEnd;
        return (Opening)doc.AddElement(o);
    }
    public Opening NewOpening(Element hostElement, CurveArray profile, bool bPerpendicularFace)
    {
        var o = new Opening(doc) { hostId = hostElement.Id, levelId = hostElement.levelId };
        o.props["Curves"] = profile.list.ToList();
        return (Opening)doc.AddElement(o);
    }
}

/// <summary>app.Create: factory of application-wide objects.</summary>
public partial class Application
{
    public CategorySet NewCategorySet() => new CategorySet();
    public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
    public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
}
