/*
 * Serves the wall elements of the active Revit document through the handler interface. It lists
 * wall instance ids as strings, deletes walls by those same strings, and fills a TWallInfo for one
 * wall. GetWallInfo fills only the sections named by the DetailsType flags, so the caller sets the
 * header id and the flags before calling. Every method goes through
 * baseHandler.App.ActiveUIDocument.Document, so each result follows whichever document is active
 * at the time of the call.
 */
using Solveria.Catalogues;
using MelroBex.SolveriaGeometry;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TWallInfo = MelroBex.Handlers.Element.TWallInfo;
using TWindowInfo = MelroBex.Handlers.Element.TWindowInfo;

namespace Solveria.Addon.Element
{
    using Autodesk.Revit.DB;
    using MelroBex.Handlers.Element.Definitions;
    using Common;
    using System.Collections;

    internal class WallHandler : BaseTypeHandler, IWallHandler
    {
        public WallHandler(ElementHandler baseHandler, AttributeHandler attributeHandler)
           : base(baseHandler, attributeHandler)
        {
        }

        /// <summary>
        /// Ids are compared with ElementId.ToString(), the form ListWalls yields, and ids that name
        /// no wall are ignored. Matches are gathered first and deleted in one call after the
        /// collector is disposed, so the model is not changed while it is being iterated;
        /// Document.Delete needs an open Revit transaction.
        /// </summary>
        public void DeleteWalls(IEnumerable<string> ids)
        {
            ICollection<ElementId> elemIds = new List<ElementId>();
            using (FilteredElementCollector collector = new FilteredElementCollector(baseHandler.App.ActiveUIDocument.Document))
            {
                var walls = collector.OfClass(typeof(Wall)).Where(x => ids.Contains(x.Id.ToString()));
                foreach (var wall in walls)
                {
                    elemIds.Add(wall.Id);
                }
            }
            baseHandler.App.ActiveUIDocument.Document.Delete(elemIds);
        }

        /// <summary>
        /// Returns the same flags for every aType.
        /// </summary>
        public TElementOperation GetFeatures(TElementType aType)
        {
            return TElementOperation.eelRead | TElementOperation.eelUpdate | TElementOperation.eelIsExportable;
        }

        /// <summary>
        /// Throws ArgumentException when the header id names no element or a non-wall.
        /// DumpHostElementsCommon runs before the sections chosen by the flags.
        /// </summary>
        public void GetWallInfo(DetailsType details, ref TWallInfo info)
        {
            using (Wall wall = baseHandler.App.ActiveUIDocument.Document.GetElement(info.Header.Id.ElementId()) as Wall)
            {
                if (wall == null) throw new ArgumentException("Wall not found: " + info.Header.Id);

                DumpHostElementsCommon(details, wall, info);

                if (details.HasFlag(DetailsType.detAttribute))
                {
                    info.Attributes.Structure.StructureId = wall.WallType.Id.ToString();
                    info.Attributes.Structure.StructureType = TStructureType.stWall;
                    info.Attributes.WallType = TWallType.wtExternal;

                    // The arguments ask for inserts and rectangular openings, but leave out
                    // shadows, embedded walls and shared embedded inserts.
                    IList<ElementId> ids = wall.FindInserts(true, false, false, false);

                    // The loop only ever sets the two flags to true, and it stops early once both
                    // are true.
                    foreach (ElementId id in ids)
                    {
                        if ((bool)info.Attributes.HasWindow && (bool)info.Attributes.HasDoor)
                        {
                            break;
                        }

                        Autodesk.Revit.DB.Element element = baseHandler.App.ActiveUIDocument.Document.GetElement(id);

                        if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)
                        {
                            info.Attributes.HasWindow = (TBool3)true;
                        }
                        else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                        {
                            info.Attributes.HasDoor = (TBool3)true;
                        }
                        else
                        {
                            // do nothing
                        }
                    }
                }

                if (details.HasFlag(DetailsType.detPlacement))
                {
                    // Only X and Y of the two curve ends are kept; a wall from (0,0) to (5,0)
                    // gives BegX 0 and EndX 5.
                    LocationCurve locationCurve = wall.Location as LocationCurve;
                    Point3D endPoint1 = locationCurve.Curve.GetEndPoint(0).ToMetricPoint3D();
                    Point3D endPoint2 = locationCurve.Curve.GetEndPoint(1).ToMetricPoint3D();

                    info.Placement.BegX = endPoint1.X;
                    info.Placement.BegY = endPoint1.Y;
                    info.Placement.EndX = endPoint2.X;
                    info.Placement.EndY = endPoint2.Y;

                    info.Placement.Height = wall.BT_Height();
                    info.Placement.OffsetFromOutside = wall.BT_OutsideDistance();
                    info.Placement.Offset = 0;

                    info.Placement.BottomOffset = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).BT_AsDouble();
                    info.Placement.TopOffset = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).BT_AsDouble();

                    info.Placement.SlantAlpha = 0;
                    info.Placement.SlantBeta = 0;

                    info.Placement.Thickness = wall.BT_Thickness();
                    // Thickness2 copies Thickness, so both sides report one value.
                    info.Placement.Thickness2 = info.Placement.Thickness;

                    info.Placement.Mirrored = wall.Flipped;
                }

                if (details.HasFlag(DetailsType.detQuantity))
                {
                    info.Quantities.ExteriorSurface.Net = wall.BT_NetArea();
                    // Interior figures copy the exterior ones, so both faces report the same net
                    // and gross surface.
                    info.Quantities.InteriorSurface.Net = info.Quantities.ExteriorSurface.Net;

                    // Index 0 is read as the gross area and index 1 as the gross volume.
                    double[] GrossAreaVolume = wall.BT_GrossAreaVolume();

                    info.Quantities.ExteriorSurface.Gross = GrossAreaVolume[0];
                    info.Quantities.InteriorSurface.Gross = info.Quantities.ExteriorSurface.Gross;

                    // Area is the footprint, length times thickness; for example, a length of 5
                    // and a thickness of 0.3 give 1.5.
                    info.Quantities.Area = wall.BT_Length() * wall.BT_Thickness();

                    info.Quantities.Thickness.Min = wall.BT_Thickness();
                    info.Quantities.Thickness.Max = wall.BT_Thickness();

                    info.Quantities.Volume.Net = wall.BT_NetVolume();
                    info.Quantities.Volume.Gross = GrossAreaVolume[1];

                    info.Quantities.Length.Min = wall.BT_Length();
                    info.Quantities.Length.Max = wall.BT_Length();

                    info.Quantities.Height.Max = wall.BT_Height();
                    info.Quantities.Height.Min = info.Quantities.Height.Max;

                    // Perimeter is set to 0, so EdgeSurface (perimeter times height) is always 0
                    // here.
                    info.Quantities.Perimeter = 0;
                    info.Quantities.EdgeSurface = info.Quantities.Perimeter * wall.BT_Height();
                }
            }
        }

        /// <summary>
        /// Runs lazily: the ids are gathered on the first MoveNext, and the collector is disposed
        /// when enumeration ends or the enumerator is disposed. WhereElementIsNotElementType keeps
        /// wall instances and drops wall types.
        /// </summary>
        public IEnumerable<string> ListWalls()
        {
            using (var col = new FilteredElementCollector(baseHandler.App.ActiveUIDocument.Document))
            {
                ICollection<ElementId> collectorIds = col.WhereElementIsNotElementType().OfClass(typeof(Wall)).ToElementIds();
                foreach (var id in collectorIds)
                {
                    yield return id.ToString();
                }
            }
        }
    }
}
