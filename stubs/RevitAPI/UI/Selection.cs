// Stand-in for Revit 2024's API (Autodesk.Revit.UI.Selection): only the members this project calls. See README.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element = 1 }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        readonly UIDocument uidoc;
        ICollection<ElementId> ids = new List<ElementId>();
        internal Selection(UIDocument uidoc) { this.uidoc = uidoc; }

        public ICollection<ElementId> GetElementIds() => new List<ElementId>(ids);
        public void SetElementIds(ICollection<ElementId> elementIds) { ids = new List<ElementId>(elementIds); }

        /// <summary>Stand-in: takes the next pick the host queued (RevitStandIn.Host.QueuePick); picks the filter refuses are
        /// skipped; a queued cancel or an empty queue ends the pick as Esc does.</summary>
        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            if (!string.IsNullOrEmpty(statusPrompt)) Console.WriteLine("Pick: " + statusPrompt);
            while (RevitStandIn.Host.picks.Count > 0)
            {
                var id = RevitStandIn.Host.picks.Dequeue();
                if (id == null) break;
                var e = uidoc.Document.GetElement(id);
                if (e == null) continue;
                if (selectionFilter == null || selectionFilter.AllowElement(e)) return new Reference(e) { GlobalPoint = PointOf(e) };
                Console.WriteLine("Pick: element " + e.Id + " is not allowed here.");
            }
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
        }

        static XYZ PointOf(Element e)
        {
            if (e.Location is LocationPoint lp) return lp.Point;
            if (e.Location is LocationCurve lc) return (lc.Curve.GetEndPoint(0) + lc.Curve.GetEndPoint(1)) / 2;
            return XYZ.Zero;
        }
    }
}
