// Stand-in for Revit 2024's API (Autodesk.Revit.DB: Reference, Location, ElementSet, AddInId): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public partial class Reference
{
    internal GeometryObject geometry;
    public Reference(Element element) { ElementId = element.Id; }
    public ElementId ElementId { get; }
    /// <summary>The picked point (set by Selection.PickObject), or null.</summary>
    public XYZ GlobalPoint { get; internal set; }
}

/// <summary>Where an element is: a point or a curve; changes go through the owning element (transaction check).</summary>
public partial class Location
{
    internal readonly Element owner;
    internal Location(Element owner) { this.owner = owner; }
    public virtual bool Rotate(Line axis, double angle) => Apply(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
    internal virtual bool Apply(Transform t) => false;
}

public partial class LocationPoint : Location
{
    internal LocationPoint(Element owner) : base(owner) { }
    public XYZ Point => owner.locPoint;
    public double Rotation => owner.locRotation;
    internal override bool Apply(Transform t)
    {
        owner.Changing();
        owner.locPoint = t.OfPoint(owner.locPoint);
        var x = t.OfVector(XYZ.BasisX);
        owner.locRotation += Math.Atan2(x.Y, x.X);
        return true;
    }
}

public partial class LocationCurve : Location
{
    internal LocationCurve(Element owner) : base(owner) { }
    public Curve Curve => owner.locCurve;
    internal override bool Apply(Transform t) { owner.Changing(); owner.locCurve = owner.locCurve.CreateTransformed(t); return true; }
}

public partial class ElementSet : System.Collections.IEnumerable
{
    readonly List<Element> list = new List<Element>();
    public System.Collections.IEnumerator GetEnumerator() => list.GetEnumerator();
}

public partial class AddInId
{
    public AddInId(Guid val) { }
}
