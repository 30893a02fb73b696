// Stand-in for Revit 2024's API (Autodesk.Revit.DB.IFC): only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.IFC
{
    public static partial class ExporterIFCUtils
    {
        /// <summary>Groups planar loops: each group is an outer loop followed by the loops directly inside it (its holes).</summary>
        public static IList<IList<CurveLoop>> SortCurveLoops(IList<CurveLoop> loops)
        {
            if (loops.Count == 0) return new List<IList<CurveLoop>>();
            var pts = loops.Select(l => l.Points()).ToList();
            var n = Geom.Normal(pts.OrderByDescending(p => Math.Abs(Geom.SignedArea(p, Geom.Normal(p)))).First());
            var u = (Math.Abs(n.Z) < 0.9 ? XYZ.BasisZ : XYZ.BasisX).CrossProduct(n).Normalize();
            var v = n.CrossProduct(u);
            // Loops in the plane's 2D coordinates, largest first.
            var flat = pts.Select(l => l.Select(p => new XYZ(p.DotProduct(u), p.DotProduct(v), 0)).ToList())
                .Select((p, i) => new { Loop = loops[i], P = p, Area = Math.Abs(Geom.SignedArea(p, XYZ.BasisZ)) })
                .OrderByDescending(x => x.Area).ToList();
            var groups = new List<IList<CurveLoop>>();
            var groupOf = new Dictionary<CurveLoop, IList<CurveLoop>>();
            foreach (var l in flat)
            {
                var around = flat.Where(o => o != l && o.Area > l.Area && Geom.Inside(o.P, l.P[0])).ToList();
                if (around.Count % 2 == 0) groups.Add(groupOf[l.Loop] = new List<CurveLoop> { l.Loop });
                else groupOf[around.OrderBy(o => o.Area).First().Loop].Add(l.Loop);
            }
            return groups;
        }
    }
}
