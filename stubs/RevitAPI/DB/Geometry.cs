// Stand-in for Revit 2024's API (Autodesk.Revit.DB geometry: XYZ, UV, Transform, BoundingBoxXYZ, curves, solids): in-memory, only the members this project calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class XYZ
{
    public static readonly XYZ Zero = new XYZ(0, 0, 0), BasisX = new XYZ(1, 0, 0), BasisY = new XYZ(0, 1, 0), BasisZ = new XYZ(0, 0, 1);
    public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
    public double X { get; }
    public double Y { get; }
    public double Z { get; }
    public XYZ Add(XYZ s) => new XYZ(X + s.X, Y + s.Y, Z + s.Z);
    public XYZ Subtract(XYZ s) => new XYZ(X - s.X, Y - s.Y, Z - s.Z);
    public XYZ Multiply(double v) => new XYZ(X * v, Y * v, Z * v);
    public XYZ Divide(double v) => new XYZ(X / v, Y / v, Z / v);
    public XYZ Negate() => new XYZ(-X, -Y, -Z);
    public double DotProduct(XYZ s) => X * s.X + Y * s.Y + Z * s.Z;
    public XYZ CrossProduct(XYZ s) => new XYZ(Y * s.Z - Z * s.Y, Z * s.X - X * s.Z, X * s.Y - Y * s.X);
    public double GetLength() => Math.Sqrt(DotProduct(this));
    public double DistanceTo(XYZ s) => Subtract(s).GetLength();
    public XYZ Normalize() { var l = GetLength(); return l < 1e-12 ? Zero : Divide(l); }
    public bool IsZeroLength() => GetLength() < 1e-9;
    public bool IsAlmostEqualTo(XYZ s) => IsAlmostEqualTo(s, 1e-9);
    public bool IsAlmostEqualTo(XYZ s, double tolerance) => Subtract(s).GetLength() <= tolerance;
    public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
    public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
    public static XYZ operator *(XYZ a, double v) => a.Multiply(v);
    public static XYZ operator /(XYZ a, double v) => a.Divide(v);
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000}, {2:0.000000000})", X, Y, Z);
}

public partial class UV
{
    public UV(double u, double v) { U = u; V = v; }
    public double U { get; }
    public double V { get; }
    public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000})", U, V);
}

/// <summary>Affine transform: BasisX/Y/Z columns and Origin.</summary>
public partial class Transform
{
    Transform() { }
    public static Transform Identity => new Transform();
    public XYZ Origin { get; set; } = XYZ.Zero;
    public XYZ BasisX { get; set; } = XYZ.BasisX;
    public XYZ BasisY { get; set; } = XYZ.BasisY;
    public XYZ BasisZ { get; set; } = XYZ.BasisZ;
    public bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
    public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
    public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
    public Transform Multiply(Transform right) =>
        new Transform { Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ) };
    public static Transform CreateTranslation(XYZ vector) => new Transform { Origin = vector };
    public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);
    public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
    {
        var a = axis.Normalize();
        XYZ R(XYZ v) => v * Math.Cos(angle) + a.CrossProduct(v) * Math.Sin(angle) + a * (a.DotProduct(v) * (1 - Math.Cos(angle)));
        var t = new Transform { BasisX = R(XYZ.BasisX), BasisY = R(XYZ.BasisY), BasisZ = R(XYZ.BasisZ) };
        t.Origin = origin - t.OfVector(origin);
        return t;
    }
}

public partial class BoundingBoxXYZ
{
    public BoundingBoxXYZ() { }
    public XYZ Min { get; set; } = XYZ.Zero;
    public XYZ Max { get; set; } = XYZ.Zero;
    internal static BoundingBoxXYZ Of(IEnumerable<XYZ> points)
    {
        var p = points.ToList();
        if (p.Count == 0) return null;
        return new BoundingBoxXYZ
        {
            Min = new XYZ(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)),
            Max = new XYZ(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z)),
        };
    }
}

public partial class Plane : GeometryObject
{
    Plane(XYZ origin, XYZ normal) { Origin = origin; Normal = normal; }
    public XYZ Origin { get; }
    public XYZ Normal { get; }
    public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(origin, normal.Normalize());
}

public abstract partial class GeometryObject
{
    internal virtual GeometryObject Transformed(Transform t) => this;
}

// ---------------------------------------------------------------- curves
public abstract partial class Curve : GeometryObject
{
    internal double p0, p1;
    /// <summary>Point at raw parameter t.</summary>
    internal abstract XYZ At(double t);
    public double GetEndParameter(int index) => index == 0 ? p0 : p1;
    public XYZ GetEndPoint(int index) => At(index == 0 ? p0 : p1);
    public abstract double Length { get; }
    public abstract Curve CreateTransformed(Transform transform);
    public IList<XYZ> Tessellate() => new List<XYZ> { At(p0), At(p1) };
    public double Distance(XYZ point) => At(Math.Max(p0, Math.Min(p1, Closest(point)))).DistanceTo(point);
    /// <summary>Raw parameter of the nearest point on the unbounded curve.</summary>
    internal abstract double Closest(XYZ point);
    internal override GeometryObject Transformed(Transform t) => CreateTransformed(t);
}

public partial class Line : Curve
{
    Line(XYZ origin, XYZ direction, double t0, double t1) { Origin = origin; Direction = direction.Normalize(); p0 = t0; p1 = t1; }
    public XYZ Origin { get; }
    public XYZ Direction { get; }
    internal override XYZ At(double t) => Origin + Direction * t;
    internal override double Closest(XYZ point) => (point - Origin).DotProduct(Direction);
    public override double Length => p1 - p0;
    public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
    {
        var len = endpoint1.DistanceTo(endpoint2);
        // Lines down to 1e-9 long pass here, while Revit rejects any curve shorter than its
        // short-curve tolerance, which is far larger, so very short segments that work in this
        // stub throw in Revit.
        if (len < 1e-9) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
        return new Line(endpoint1, endpoint2 - endpoint1, 0, len);
    }
    public override Curve CreateTransformed(Transform transform) =>
        new Line(transform.OfPoint(Origin), transform.OfVector(Direction), p0, p1);
}

public partial class CurveLoop : IEnumerable<Curve>
{
    internal readonly List<Curve> curves = new List<Curve>();
    public CurveLoop() { }
    public static CurveLoop Create(IList<Curve> curves) { var l = new CurveLoop(); foreach (var c in curves) l.Append(c); return l; }
    public static CurveLoop CreateViaCopy(CurveLoop original) => Create(original.curves);
    public void Append(Curve curve)
    {
        if (curves.Count > 0 && !curves[curves.Count - 1].GetEndPoint(1).IsAlmostEqualTo(curve.GetEndPoint(0), 1e-6))
            throw new Autodesk.Revit.Exceptions.ArgumentException("The curve is not contiguous with the curve loop.");
        curves.Add(curve);
    }
    public double GetExactLength() => curves.Sum(c => c.Length);
    public bool IsCounterclockwise(XYZ normal) => Geom.SignedArea(Points(), normal) > 0;
    public void Transform(Transform transform) { for (int i = 0; i < curves.Count; i++) curves[i] = curves[i].CreateTransformed(transform); }
    /// <summary>Vertices of the loop, without repeating the first.</summary>
    internal List<XYZ> Points() => curves.Select(c => c.GetEndPoint(0)).ToList();
    public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public partial class CurveArray : IEnumerable
{
    internal readonly List<Curve> list = new List<Curve>();
    public CurveArray() { }
    public void Append(Curve item) => list.Add(item);
    public IEnumerator GetEnumerator() => list.GetEnumerator();
}

// ---------------------------------------------------------------- solids and faces
public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
{
    internal readonly List<GeometryObject> items = new List<GeometryObject>();
    internal GeometryElement(IEnumerable<GeometryObject> items) { this.items.AddRange(items); }
    public GeometryElement GetTransformed(Transform transform) => new GeometryElement(items.Select(i => i.Transformed(transform)));
    internal override GeometryObject Transformed(Transform t) => GetTransformed(t);
    public IEnumerator<GeometryObject> GetEnumerator() => items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public partial class GeometryInstance : GeometryObject
{
    readonly GeometryElement symbolGeometry;
    internal GeometryInstance(GeometryElement symbolGeometry, Transform transform) { this.symbolGeometry = symbolGeometry; Transform = transform; }
    public Transform Transform { get; }
    public GeometryElement GetInstanceGeometry() => symbolGeometry.GetTransformed(Transform);
    internal override GeometryObject Transformed(Transform t) => new GeometryInstance(symbolGeometry, t.Multiply(Transform));
}

/// <summary>A closed polyhedral solid: planar faces, each an outer loop (counterclockwise about the outward normal) and holes.</summary>
public partial class Solid : GeometryObject
{
    internal Element owner;
    internal Solid(IEnumerable<PlanarFace> faces)
    {
        Faces = new FaceArray();
        foreach (var f in faces) { f.solid = this; Faces.list.Add(f); }
    }
    public FaceArray Faces { get; }
    /// <summary>Volume by the divergence theorem over the (triangulated) faces.</summary>
    public double Volume => Faces.list.Cast<PlanarFace>().Sum(f => f.Origin.DotProduct(f.FaceNormal) * f.Area) / 3;
    public double SurfaceArea => Faces.list.Sum(f => f.Area);
    internal IEnumerable<XYZ> Vertices => Faces.list.Cast<PlanarFace>().SelectMany(f => f.loops.SelectMany(l => l));
    internal override GeometryObject Transformed(Transform t) =>
        new Solid(Faces.list.Cast<PlanarFace>().Select(f => new PlanarFace(f.loops.Select(l => l.Select(t.OfPoint).ToList()).ToList()))) { owner = owner };
}

public partial class FaceArray : IEnumerable
{
    internal readonly List<Face> list = new List<Face>();
    public IEnumerator GetEnumerator() => list.GetEnumerator();
}



public abstract partial class Face : GeometryObject
{
    internal Solid solid;
    public abstract double Area { get; }
    public abstract XYZ ComputeNormal(UV point);
    public abstract IList<CurveLoop> GetEdgesAsCurveLoops();
    public Reference Reference => solid?.owner == null ? null : new Reference(solid.owner) { geometry = this };
}

public partial class PlanarFace : Face
{
    internal readonly List<List<XYZ>> loops;
    internal PlanarFace(List<List<XYZ>> loops)
    {
        this.loops = loops;
        FaceNormal = Geom.Normal(loops[0]);
        Origin = loops[0][0];
    }
    public XYZ FaceNormal { get; }
    public XYZ Origin { get; }
    public override double Area => Geom.SignedArea(loops[0], FaceNormal) + loops.Skip(1).Sum(l => Geom.SignedArea(l, FaceNormal));
    public override XYZ ComputeNormal(UV point) => FaceNormal;
    public override IList<CurveLoop> GetEdgesAsCurveLoops() =>
        loops.Select(l => CurveLoop.Create(l.Select((p, i) => (Curve)Line.CreateBound(p, l[(i + 1) % l.Count])).ToList())).ToList();
}


public partial class Options
{
}

public static partial class GeometryCreationUtilities
{
    /// <summary>Extrudes planar profile loops (first outer, others holes) along a direction.</summary>
    public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
    {
        var dir = extrusionDir.Normalize();
        var d = dir * extrusionDist;
        // outer counterclockwise about dir, holes clockwise
        var loops = profileLoops.Select((l, i) => { var p = l.Points(); return (Geom.SignedArea(p, dir) > 0) == (i == 0) ? p : Enumerable.Reverse(p).ToList(); }).ToList();
        if (extrusionDist < 0) { loops = loops.Select(l => Enumerable.Reverse(l).ToList()).ToList(); }
        var faces = new List<PlanarFace>
        {
            new PlanarFace(loops.Select(l => Enumerable.Reverse(l).ToList()).ToList()),
            new PlanarFace(loops.Select(l => l.Select(p => p + d).ToList()).ToList()),
        };
        foreach (var l in loops)
            for (int i = 0; i < l.Count; i++)
            {
                XYZ a = l[i], b = l[(i + 1) % l.Count];
                faces.Add(new PlanarFace(new List<List<XYZ>> { new List<XYZ> { a, b, b + d, a + d } }));
            }
        return new Solid(faces);
    }
}

/// <summary>Stand-in helpers for polygon math.</summary>
internal static partial class Geom
{
    /// <summary>Signed area of a closed polygon about a normal (positive = counterclockwise).</summary>
    internal static double SignedArea(IList<XYZ> p, XYZ normal)
    {
        var s = XYZ.Zero;
        for (int i = 0; i < p.Count; i++) s += p[i].CrossProduct(p[(i + 1) % p.Count]);
        return s.DotProduct(normal.Normalize()) / 2;
    }
    internal static XYZ Normal(IList<XYZ> p)
    {
        var s = XYZ.Zero;
        for (int i = 0; i < p.Count; i++) s += p[i].CrossProduct(p[(i + 1) % p.Count]);
        return s.Normalize();
    }
    /// <summary>Point-in-polygon test in plan (XY).</summary>
    internal static bool Inside(IList<XYZ> poly, XYZ pt)
    {
        bool c = false;
        for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            if ((poly[i].Y > pt.Y) != (poly[j].Y > pt.Y) && pt.X < (poly[j].X - poly[i].X) * (pt.Y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X) c = !c;
        return c;
    }
    /// <summary>A box solid between two corners, in a local frame.</summary>
    internal static Solid Box(XYZ min, XYZ max, Transform t)
    {
        var loop = new List<XYZ> { min, new XYZ(max.X, min.Y, min.Z), new XYZ(max.X, max.Y, min.Z), new XYZ(min.X, max.Y, min.Z) }.Select(t.OfPoint).ToList();
        var cl = CurveLoop.Create(loop.Select((p, i) => (Curve)Line.CreateBound(p, loop[(i + 1) % 4])).ToList());
        return GeometryCreationUtilities.CreateExtrusionGeometry(new[] { cl }, t.BasisZ, max.Z - min.Z);
    }
}
