// Stand-in for Revit 2024's API (Autodesk.Revit.DB.Architecture: Room, TopographySurface; DB: SpatialElement, BoundarySegment): in-memory, only the members this project calls. See README.
// A room's boundary is found from the walls standing on its level: their location lines are split where they meet,
// the smallest enclosed face holding the room point is taken, and its edges are moved in by half the wall width
// (Revit's default "wall finish" boundary).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    /// <summary>Stand-in: boundaries are always at the wall finish (Revit's default).</summary>
    public partial class SpatialElementBoundaryOptions { }

    public partial class BoundarySegment
    {
        readonly Curve curve;
        internal BoundarySegment(Curve curve, ElementId elementId) { this.curve = curve; ElementId = elementId; }
        public ElementId ElementId { get; }
        public Curve GetCurve() => curve;
    }

    public abstract partial class SpatialElement : Element
    {
        internal SpatialElement(Document document) : base(document) { }
        public string Number => Get("Number", "");
        public Level Level => Document.GetElement(levelId) as Level;
        public override Location Location => locPoint == null ? null : new LocationPoint(this);
        public double Area => Boundary() is var b && b.Count > 0 ? Math.Abs(Geom.SignedArea(b.Select(s => s.GetCurve().GetEndPoint(0)).ToList(), XYZ.BasisZ)) : 0;
        public double Perimeter => Boundary().Sum(s => s.GetCurve().Length);
        /// <summary>
        /// options is ignored in this stub, which always bounds at the wall finish. Revit honours
        /// the boundary location set in the options.
        /// </summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            var b = Boundary();
            // At most one loop is returned. Revit also returns inner loops, such as those around
            // columns or islands inside the room.
            return b.Count == 0 ? new List<IList<BoundarySegment>>() : new List<IList<BoundarySegment>> { b };
        }

        /// <summary>The enclosing loop of wall segments (counterclockwise), or empty when the point is not enclosed.</summary>
        internal List<BoundarySegment> Boundary()
        {
            var result = new List<BoundarySegment>();
            var level = Level;
            if (locPoint == null || level == null) return result;
            double z = level.elevation;
            // 1. wall location lines (arcs tessellated) standing at this level, in plan
            var segs = new List<(XYZ a, XYZ b, Wall w)>();
            // Every wall is used here. Revit skips walls whose Room Bounding parameter is off.
            foreach (var w in Document.AllElements.OfType<Wall>())
            {
                double bz = w.LevelElevation + w.baseOffset;
                if (bz > z + 1e-6 || bz + w.Height <= z + 1e-6) continue;
                var pts = w.locCurve.Tessellate().Select(p => new XYZ(p.X, p.Y, z)).ToList();
                for (int i = 0; i + 1 < pts.Count; i++) segs.Add((pts[i], pts[i + 1], w));
            }
            // 2. split where segments meet
            var pieces = new List<(XYZ a, XYZ b, Wall w)>();
            foreach (var s in segs)
            {
                var ts = new List<double> { 0, 1 };
                var d = s.b - s.a;
                foreach (var o in segs)
                {
                    if (o.Equals(s)) continue;
                    foreach (var p in new[] { o.a, o.b }) { var t = (p - s.a).DotProduct(d) / d.DotProduct(d); if (t > 1e-9 && t < 1 - 1e-9 && (s.a + d * t).DistanceTo(p) < 1e-6) ts.Add(t); }
                    var e = o.b - o.a; var den = d.X * e.Y - d.Y * e.X;
                    if (Math.Abs(den) < 1e-12) continue;
                    var f = o.a - s.a;
                    double t1 = (f.X * e.Y - f.Y * e.X) / den, t2 = (f.X * d.Y - f.Y * d.X) / den;
                    if (t1 > 1e-9 && t1 < 1 - 1e-9 && t2 >= -1e-9 && t2 <= 1 + 1e-9) ts.Add(t1);
                }
                ts = ts.Distinct().OrderBy(t => t).ToList();
                for (int i = 0; i + 1 < ts.Count; i++) if (ts[i + 1] - ts[i] > 1e-9) pieces.Add((s.a + d * ts[i], s.a + d * ts[i + 1], s.w));
            }
            // 3. planar graph; trace the faces keeping them on the left (take the leftmost turn)
            var verts = new List<XYZ>();
            int V(XYZ p) { var i = verts.FindIndex(q => q.DistanceTo(p) < 1e-6); if (i >= 0) return i; verts.Add(p); return verts.Count - 1; }
            var edges = new List<(int a, int b, Wall w)>();
            foreach (var p in pieces) { int a = V(p.a), b = V(p.b); if (a != b) { edges.Add((a, b, p.w)); edges.Add((b, a, p.w)); } }
            var used = new bool[edges.Count];
            List<int> best = null; double bestArea = double.MaxValue;
            for (int e0 = 0; e0 < edges.Count; e0++)
            {
                if (used[e0]) continue;
                var face = new List<int>();
                int e = e0;
                while (!used[e] && face.Count <= edges.Count)
                {
                    used[e] = true; face.Add(e);
                    var din = verts[edges[e].b] - verts[edges[e].a];
                    int next = -1; double bestTurn = double.MinValue;
                    for (int k = 0; k < edges.Count; k++)
                    {
                        if (edges[k].a != edges[e].b) continue;
                        var dout = verts[edges[k].b] - verts[edges[k].a];
                        double turn = edges[k].b == edges[e].a ? -Math.PI : Math.Atan2(din.X * dout.Y - din.Y * dout.X, din.X * dout.X + din.Y * dout.Y);
                        if (turn > bestTurn) { bestTurn = turn; next = k; }
                    }
                    if (next < 0) break;
                    e = next;
                }
                if (e != e0) continue;
                var poly = face.Select(i => verts[edges[i].a]).ToList();
                var area = Geom.SignedArea(poly, XYZ.BasisZ);
                if (area > 1e-9 && area < bestArea && Geom.Inside(poly, locPoint)) { best = face; bestArea = area; }
            }
            if (best == null) return result;
            // 4. merge collinear pieces of one wall, then move each edge in by the boundary offset
            var loop = new List<(XYZ a, XYZ b, Wall w)>();
            foreach (var i in best)
            {
                var (a, b, w) = (verts[edges[i].a], verts[edges[i].b], edges[i].w);
                if (loop.Count > 0 && loop[loop.Count - 1].w == w && (loop[loop.Count - 1].b - loop[loop.Count - 1].a).Normalize().IsAlmostEqualTo((b - a).Normalize(), 1e-9))
                    loop[loop.Count - 1] = (loop[loop.Count - 1].a, b, w);
                else loop.Add((a, b, w));
            }
            if (loop.Count > 1 && loop[0].w == loop[loop.Count - 1].w && (loop[0].b - loop[0].a).Normalize().IsAlmostEqualTo((loop[loop.Count - 1].b - loop[loop.Count - 1].a).Normalize(), 1e-9))
            { loop[0] = (loop[loop.Count - 1].a, loop[0].b, loop[0].w); loop.RemoveAt(loop.Count - 1); }
            var lines = loop.Select(s => { var d = (s.b - s.a).Normalize(); var n = new XYZ(-d.Y, d.X, 0) * (s.w.Width / 2); return (a: s.a + n, d, s.w); }).ToList();
            XYZ Meet(int i, int j)
            {
                var (p, d) = (lines[i].a, lines[i].d); var (q, e) = (lines[j].a, lines[j].d);
                var den = d.X * e.Y - d.Y * e.X;
                if (Math.Abs(den) < 1e-12) return q;
                var t = ((q.X - p.X) * e.Y - (q.Y - p.Y) * e.X) / den;
                return p + d * t;
            }
            for (int i = 0; i < lines.Count; i++)
            {
                var a = Meet((i + lines.Count - 1) % lines.Count, i); var b = Meet(i, (i + 1) % lines.Count);
                if (a.DistanceTo(b) > 1e-6) result.Add(new BoundarySegment(Line.CreateBound(a, b), lines[i].w.Id));
            }
            return result;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : SpatialElement
    {
        internal Room(Document document) : base(document) { category = BuiltInCategory.OST_Rooms; }
        public override string Name { get => Get("RoomName", "Room") + " " + Number; set => Set("RoomName", value); }
        public Level UpperLimit => Document.GetElement(Get("UpperLimit", levelId)) as Level;
        public double LimitOffset => Get("LimitOffset", 8.0);
        public double BaseOffset => Get("BaseOffset", 0.0);
        double Bottom => (Level?.elevation ?? 0) + BaseOffset;
        double Top => (UpperLimit?.elevation ?? Level?.elevation ?? 0) + LimitOffset;
        public double UnboundedHeight => Top - Bottom;
        public double Volume => Area * UnboundedHeight;
        public bool IsPointInRoom(XYZ point)
        {
            var b = Boundary();
            return b.Count > 0 && point.Z >= Bottom - 1e-9 && point.Z <= Top + 1e-9 && Geom.Inside(b.Select(s => s.GetCurve().GetEndPoint(0)).ToList(), point);
        }
        internal override Parameter BuiltInParam(BuiltInParameter bip)
        {
            switch (bip)
            {
                case BuiltInParameter.ROOM_NAME: return Prop(bip, "RoomName", "Room");
                case BuiltInParameter.ROOM_NUMBER: return Prop(bip, "Number", "");
                case BuiltInParameter.ROOM_AREA: return P(bip, () => Area);
                case BuiltInParameter.ROOM_PERIMETER: return P(bip, () => Perimeter);
                case BuiltInParameter.ROOM_VOLUME: return P(bip, () => Volume);
                case BuiltInParameter.ROOM_LEVEL_ID: return P(bip, () => levelId);
                case BuiltInParameter.ROOM_UPPER_LEVEL: return P(bip, () => UpperLimit?.Id ?? ElementId.InvalidElementId, v => props["UpperLimit"] = v);
                case BuiltInParameter.ROOM_UPPER_OFFSET: return Prop(bip, "LimitOffset", 8.0);
                case BuiltInParameter.ROOM_LOWER_OFFSET: return Prop(bip, "BaseOffset", 0.0);
                default: return base.BuiltInParam(bip);
            }
        }
    }

    public partial class TopographySurface : Element
    {
        internal List<XYZ> points = new List<XYZ>();
        internal TopographySurface(Document document) : base(document) { category = BuiltInCategory.OST_Topography; }
        public static TopographySurface Create(Document document, IList<XYZ> points)
        {
            if (points == null || points.Count < 3) throw new Autodesk.Revit.Exceptions.ArgumentException("At least three points are needed.");
            return (TopographySurface)document.AddElement(new TopographySurface(document) { points = points.ToList() });
        }
        public IList<XYZ> GetPoints() => points.ToList();
        public ElementId MaterialId => Get("Material", ElementId.InvalidElementId);
        internal override Parameter BuiltInParam(BuiltInParameter bip) =>
            bip == BuiltInParameter.MATERIAL_ID_PARAM ? Prop(bip, "Material", ElementId.InvalidElementId) : base.BuiltInParam(bip);
        /// <summary>
        /// This stub gives no geometry for a topography surface. Revit returns its triangulated
        /// mesh.
        /// </summary>
        internal override GeometryElement BuildGeometry(Options options) => null;
        public override ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) =>
            MaterialId == ElementId.InvalidElementId || returnPaintMaterials ? new List<ElementId>() : new List<ElementId> { MaterialId };
    }
}
