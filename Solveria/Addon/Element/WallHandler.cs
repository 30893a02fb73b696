/*
 * Exposes the walls of the active Revit document through the wall interface: it lists their
 * element ids as strings, deletes walls by those strings, and fills a TWallInfo with the sections
 * that the DetailsType flags ask for. Each method reads the document through
 * baseHandler.App.ActiveUIDocument at call time, so all calls act on whichever document is active
 * then. GetWallInfo finds the wall from info.Header.Id and fills the common host fields first. It
 * then fills the extended attributes, placement and quantities in that order.
 */
using Autodesk.Revit.DB;
using MelroBex.SolveriaGeometry;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solveria.Addon.Element
{
    internal partial class WallHandler : BaseTypeHandler, IWallHandler
    {
        public WallHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler)
        {
        }
        #region IWallHandler
        /// <summary>
        /// Only ids that name a Wall in the active document are deleted, and other or unknown ids
        /// are ignored. The match compares ElementId.ToString() text, and ids is searched once for
        /// each wall in the document. Document.Delete changes the model, so Revit needs the caller
        /// to have a transaction open.
        /// </summary>
        public void DeleteWalls(IEnumerable<string> ids)
        {
            var eIds = new List<ElementId>();
            using (var col = new FilteredElementCollector(this.baseHandler.App.ActiveUIDocument.Document))
            {
                foreach (var w in col.OfClass(typeof(Wall)).Where(x => ids.Contains(x.Id.ToString())))
                    eIds.Add(w.Id);
            }
            this.baseHandler.App.ActiveUIDocument.Document.Delete(eIds);
        }

        /// <summary>
        /// The same three operations are reported whatever aType is passed.
        /// </summary>
        public TElementOperation GetFeatures(TElementType aType)
        {
            return TElementOperation.Attributes | TElementOperation.Placement | TElementOperation.Quantity;
        }
        /// <summary>
        /// Throws ArgumentException when the header id does not resolve to a Wall, before any part
        /// of info is written.
        /// </summary>
        public void GetWallInfo(DetailsType details, ref TWallInfo info)
        {
            using (Wall wall = this.baseHandler.App.ActiveUIDocument.Document.GetElement(info.Header.Id.ElementId()) as Wall)
            {
                if (wall == null)
                    throw new ArgumentException(@"Wall not found: " + info.Header.Id);
                DumpHostElementsCommon(details, wall, info);
                if (details.HasFlag(DetailsType.ExtendedInfo))
                {
                    // wall category
                    info.Attributes.Structure.StructureId = wall.WallType.Id.ToString();
                    info.Attributes.Structure.StructureType = TStructureType.Manual;
                    info.Attributes.WallType = TWallType.Normal;
                    //inserts
                    foreach (var eId in wall.FindInserts(true, false, false, false))
                    {
                        // Scanning stops once both flags are set. Neither flag is reset here, so a
                        // true value already in info on entry stays true.
                        if (info.Attributes.HasWindow == true && info.Attributes.HasDoor == true)
                            break;
                        var e = this.baseHandler.App.ActiveUIDocument.Document.GetElement(eId);
                        // Inserts in any category other than windows or doors, such as rectangular
                        // openings, change neither flag.
                        if (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)
                            info.Attributes.HasWindow = true;
                        else if (e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                            info.Attributes.HasDoor = true;
                    }
                }
                if (details.HasFlag(DetailsType.Placement))
                {
                    // The wall's location curve gives the start at end parameter 0 and the end at
                    // 1. Only the plan X and Y are kept, and Z is dropped.
                    var wallLocation = wall.Location as LocationCurve;
                    Point3D p1 = wallLocation.Curve.GetEndPoint(0).ToMetricPoint3D();
                    Point3D p2 = wallLocation.Curve.GetEndPoint(1).ToMetricPoint3D();
                    info.Placement.BegX = p1.X;
                    info.Placement.BegY = p1.Y;
                    info.Placement.EndX = p2.X;
                    info.Placement.EndY = p2.Y;
                    info.Placement.Height = wall.BT_Height();
                    info.Placement.OffsetFromOutside = wall.BT_OutsideDistance();
                    // Offset and both slant angles are fixed at 0, because the wall is treated as
                    // straight and upright.
                    info.Placement.Offset = 0;
                    info.Placement.BottomOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).BT_AsDouble();
                    info.Placement.TopOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).BT_AsDouble();
                    info.Placement.SlantAlpha = 0;
                    info.Placement.SlantBeta = 0;
                    info.Placement.Thickness = wall.BT_Thickness();
                    // A single thickness is used, so the second thickness mirrors the first.
                    info.Placement.Thickness2 = info.Placement.Thickness;
                    info.Placement.Mirrored = wall.Flipped;
                }
                if (details.HasFlag(DetailsType.Quantities))
                {
                    // One net area is reported for both faces, so the exterior and interior
                    // surfaces are always equal.
                    info.Quantities.ExteriorSurface.Net = wall.BT_NetArea();
                    info.Quantities.InteriorSurface.Net = info.Quantities.ExteriorSurface.Net;
                    // The returned array holds the gross area at index 0 and the gross volume at
                    // index 1.
                    double[] grs = wall.BT_GrossAreaVolume();
                    info.Quantities.ExteriorSurface.Gross = grs[0];
                    info.Quantities.InteriorSurface.Gross = info.Quantities.ExteriorSurface.Gross;
                    // Area is the footprint, found as length times thickness. For example, a 5 m
                    // long and 0.2 m thick wall gives 1.0.
                    info.Quantities.Area = wall.BT_Length() * wall.BT_Thickness();
                    info.Quantities.Thickness.Min = wall.BT_Thickness();
                    info.Quantities.Thickness.Max = wall.BT_Thickness();
                    info.Quantities.Volume.Net = wall.BT_NetVolume();
                    info.Quantities.Volume.Gross = grs[1];
                    info.Quantities.Length.Min = wall.BT_Length();
                    info.Quantities.Length.Max = wall.BT_Length();
                    info.Quantities.Height.Max = wall.BT_Height();
                    info.Quantities.Height.Min = info.Quantities.Height.Max;
                    // Perimeter is fixed at 0, so the edge surface computed from it is always 0
                    // whatever the height.
                    info.Quantities.Perimeter = 0;
                    info.Quantities.EdgeSurface = info.Quantities.Perimeter * wall.BT_Height();
                }
            }
        }
        /// <summary>
        /// This is a lazy iterator, so the collector query runs on the first MoveNext and the
        /// collector is disposed when enumeration ends. WhereElementIsNotElementType keeps WallType
        /// definitions out of the list.
        /// </summary>
        public IEnumerable<string> ListWalls()
        {
            using (var col = new FilteredElementCollector(this.baseHandler.App.ActiveUIDocument.Document))
            {
                var elementIds = col.WhereElementIsNotElementType().OfClass(typeof(Wall)).ToElementIds();
                foreach (var eId in elementIds)
                {
                    yield return eId.ToString();
                }
            }
        }
        #endregion
    }
}
