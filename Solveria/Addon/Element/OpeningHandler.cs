using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using RevitElement = Autodesk.Revit.DB.Element;

namespace Solveria.Addon.Element
{
    /// <summary>
    /// Openings cut into walls, floors and roofs (Revit's Opening elements).
    /// </summary>
    internal class OpeningHandler : OpeningHandlerBase, IOpeningHandler
    {
        public OpeningHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler, BuiltInCategory.OST_SWallRectOpening)
        {
        }

        protected override IEnumerable<RevitElement> Collect(FilteredElementCollector collector) => collector.OfClass(typeof(Opening));

        protected override bool IsOfKind(RevitElement element) => element is Opening;

        public IEnumerable<string> ListOpenings() => ListElements();

        public void DeleteOpenings(IEnumerable<string> ids) => DeleteElements(ids);

        public void GetOpeningInfo(DetailsType details, ref TOpeningInfo info)
        {
            GetElementInfo(details, info, ref info.Attributes, ref info.Placement, ref info.Quantities);
        }

        /// <summary>
        /// Lowest corner, width and height (feet) of an opening and its area (ft²): a rectangle in a wall is as wide
        /// as its corners lie apart in plan; a sketched opening (in a floor or roof) is measured in plan.
        /// </summary>
        internal static double Measure(Opening opening, out XYZ min, out double width, out double height)
        {
            if (opening.IsRectBoundary)
            {
                XYZ a = opening.BoundaryRect[0], b = opening.BoundaryRect[1];
                min = new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
                width = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                height = Math.Abs(b.Z - a.Z);
                return width * height;
            }
            List<XYZ> points = opening.BoundaryCurves.Cast<Curve>().Select(c => c.GetEndPoint(0)).ToList();
            min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z));
            width = points.Max(p => p.X) - min.X;
            height = points.Max(p => p.Y) - min.Y;
            // Plan area of the boundary polygon (shoelace).
            return Math.Abs(points.Select((p, i) => p.X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * p.Y).Sum()) / 2;
        }
    }
}
