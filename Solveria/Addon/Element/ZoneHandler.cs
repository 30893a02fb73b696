/*
 * Exposes the active document's spatial elements as zones: it lists and deletes them by id string
 * and fills a TZoneInfo according to the DetailsType flags. GetZoneInfo fills the common fields,
 * then the name, number and level attributes. For a Room, when placement or quantities are asked
 * for, it walks the boundary segments. The walk records each bounding wall with its segment
 * parameters, plus doors and windows that those walls host inside the room. The same walk counts
 * corners for the quantities section, so spatial elements that are not rooms report zero corners
 * and no wall parts.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Solveria.Common;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solveria.Addon.Element
{
    internal partial class ZoneHandler : BaseTypeHandler, IZoneHandler
    {
        public ZoneHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler)
        {
        }

        #region IZoneHandler
        /// <summary>
        /// Only ids of SpatialElement instances are matched, and other ids are ignored. Deletion
        /// needs an open transaction, as it does for walls.
        /// </summary>
        public void DeleteZones(IEnumerable<string> ids)
        {
            var eIds = new List<ElementId>();
            using (var col = new FilteredElementCollector(this.baseHandler.App.ActiveUIDocument.Document))
            {
                foreach (var zone in col.OfClass(typeof(SpatialElement)).Where(x => ids.Contains(x.Id.ToString())))
                    eIds.Add(zone.Id);
            }
            this.baseHandler.App.ActiveUIDocument.Document.Delete(eIds);
        }

        public TElementOperation GetFeatures(TElementType aType)
        {
            return TElementOperation.Attributes | TElementOperation.Placement | TElementOperation.Quantity;
        }
        public void GetZoneInfo(DetailsType details, ref TZoneInfo info)
        {
            var currentDocument = this.baseHandler.App.ActiveUIDocument.Document;
            // Throws ArgumentException when the header id does not resolve to a SpatialElement.
            using (SpatialElement zone = currentDocument.GetElement(info.Header.Id.ElementId()) as SpatialElement)
            {
                if (zone == null)
                    throw new ArgumentException(@"Instance not found: " + info.Header.Id);
                DumpElementsCommon(details, zone, info);
                if (details.HasFlag(DetailsType.ExtendedInfo))
                {
                    info.Attributes.RoomNr = zone.Number;
                    info.Attributes.Name = zone.Name;
                    info.Attributes.RoomBaseLevel = zone.Level.Elevation.ConvertToMeters();
                    // The zone category is always written as "1".
                    info.Attributes.ZoneCategory = "1";
                }
                if (details.HasFlag(DetailsType.Placement) || details.HasFlag(DetailsType.Quantities))
                {
                    // Counts wall-bounded segments while the boundary is walked. It stays 0 unless
                    // the zone is a Room.
                    int corners = 0;
                    if (details.HasFlag(DetailsType.Placement))
                    {
                        // LocationPoint
                        var locPnt = zone.Location as LocationPoint;
                        // A zone with no point location leaves PosX and PosY as they were on
                        // entry.
                        if (locPnt != null)
                        {
                            info.Placement.PosX = locPnt.Point.X.ConvertToMeters();
                            info.Placement.PosY = locPnt.Point.Y.ConvertToMeters();
                        }
                    }
                    // Only Room instances get boundary processing. Other spatial element types
                    // skip it, which leaves corners at 0.
                    var room = zone as Room;
                    if (room != null)
                    {
                        SpatialElementBoundaryOptions spOptions = new SpatialElementBoundaryOptions();
                        // Returns one segment list per boundary loop, covering the outer loop and
                        // any inner loops.
                        IList<IList<BoundarySegment>> segmentsArray = zone.GetBoundarySegments(spOptions);
                        // Wall parts are numbered in a row across all loops, and only wall
                        // segments take a number. For example, the segments wall, separation line,
                        // wall give edges 0 and 1.
                        int edgeId = 0;
                        var relatedOpenings = new HashSet<ElementId>();
                        foreach (IList<BoundarySegment> segments in segmentsArray)
                        {
                            foreach (var segment in segments)
                            {
                                // Segments bounded by something other than a wall, or by no
                                // element, fail the Wall test and are skipped.
                                var wall = currentDocument.GetElement(segment.ElementId);
                                if (wall is Wall)
                                {
                                    // This counts wall segments rather than geometric corners. A
                                    // room closed by four walls gives 4, and a wall that bounds
                                    // two segments counts twice.
                                    corners++;
                                    if (details.HasFlag(DetailsType.Placement))
                                    {
                                        TZoneWallPart rwp;
                                        rwp.Wall = wall.Id.ToString();
                                        // The parameters belong to the segment's own boundary
                                        // curve, not to the wall's location curve.
                                        rwp.WallParamA = segment.GetCurve().GetEndParameter(0).ConvertToMeters();
                                        rwp.WallParamB = segment.GetCurve().GetEndParameter(1).ConvertToMeters();
                                        rwp.PolygonEdge = edgeId++;
                                        info.Placement.AddRelatedWallPart(rwp);
                                        // related windows and door
                                        foreach (var w in new FilteredElementCollector(currentDocument).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType().Where(w => ((FamilyInstance)w).Host != null && ((FamilyInstance)w).Host.Id == wall.Id))
                                        {
                                            // The FamilyInstance collector runs again for every
                                            // wall segment and keeps only instances hosted by this
                                            // wall. Each instance's model bounding box is then
                                            // tested against the room.
                                            BoundingBoxXYZ bBox = w.get_BoundingBox(null);
                                            // An opening counts as related when either corner of
                                            // its bounding box lies inside the room; it is listed
                                            // once, however many segments its wall bounds.
                                            if ((room.IsPointInRoom(bBox.Min) || room.IsPointInRoom(bBox.Max)) && relatedOpenings.Add(w.Id))
                                            {
                                                // The family category decides the list, so instances
                                                // that are neither windows nor doors are marked as
                                                // seen but are recorded nowhere.
                                                var fi = w as FamilyInstance;
                                                if (fi.Symbol.Family.FamilyCategoryId.IntegerValue == (int)BuiltInCategory.OST_Windows)
                                                {
                                                    info.Placement.AddRelatedWindow(w.Id.ToString());
                                                }
                                                else if (fi.Symbol.Family.FamilyCategoryId.IntegerValue == (int)BuiltInCategory.OST_Doors)
                                                {
                                                    info.Placement.AddRelatedDoor(w.Id.ToString());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (details.HasFlag(DetailsType.Quantities))
                    {
                        // The gross and net area both take the room area converted to square
                        // meters.
                        info.Quantities.NetArea = info.Quantities.Area = zone.Area.ConvertToM2();
                        info.Quantities.Perimeter = zone.Perimeter.ConvertToMeters();
                        // The net perimeter is the same value as the perimeter.
                        info.Quantities.NetPerimeter = zone.Perimeter.ConvertToMeters();
                        // This is the wall-segment count from the boundary walk, which is 0 for a
                        // zone that is not a Room.
                        info.Quantities.Corners = corners;
                    }
                }
            }
        }
        /// <summary>
        /// This is a lazy iterator, like ListWalls. Without an element-type filter it yields every
        /// SpatialElement, Room or not.
        /// </summary>
        public IEnumerable<string> ListZones()
        {
            using (var col = new FilteredElementCollector(this.baseHandler.App.ActiveUIDocument.Document))
            {
                var elementIds = col.OfClass(typeof(SpatialElement)).ToElementIds();
                foreach (var eId in elementIds)
                {
                    yield return eId.ToString();
                }
            }
        }
        #endregion
    }
}
