// Stand-in for Revit 2024's API (Autodesk.Revit.Creation.Document and Application): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation;

/// <summary>doc.Create: element factory of a document.</summary>
public partial class Document
{
    readonly Autodesk.Revit.DB.Document doc;
    internal Document(Autodesk.Revit.DB.Document doc) { this.doc = doc; }

    /// <summary>A view-specific instance (detail component, annotation symbol).</summary>
    public FamilyInstance NewFamilyInstance(XYZ origin, FamilySymbol symbol, View specView)
    {
        if (specView == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("specView");
        if (symbol == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("symbol");
        if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
        return (FamilyInstance)doc.AddElement(new FamilyInstance(doc) { typeId = symbol.Id, category = symbol.category, locPoint = origin, ownerViewId = specView.Id });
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
        var pl = (sketchPlane ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("sketchPlane")).GetPlane();
        // A null geometryCurve fails here with a .NET NullReferenceException when Tessellate is
        // called, whereas Revit raises its own ArgumentNullException for a null argument.
        foreach (var p in geometryCurve.Tessellate())
            if (Math.Abs((p - pl.Origin).DotProduct(pl.Normal)) > 1e-6) throw new Autodesk.Revit.Exceptions.ArgumentException("Curve must be in the plane.");
        var mc = new ModelLine(doc) { locCurve = geometryCurve };
        mc.props["LineStyle"] = Category.Get(doc, BuiltInCategory.OST_Lines).GetGraphicsStyle(GraphicsStyleType.Projection).Id;
        return (ModelCurve)doc.AddElement(mc);
    }
}

/// <summary>app.Create: factory of application-wide objects.</summary>
public partial class Application
{
    internal Application() { }
    public CategorySet NewCategorySet() => new CategorySet();
    public TypeBinding NewTypeBinding(CategorySet categorySet) => new TypeBinding(categorySet);
    public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
}
