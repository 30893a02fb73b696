/*
 * Serves Revit spatial elements (rooms, spaces, areas) as zones. Ids are listed and deleted in the
 * same string form, and GetZoneInfo fills a TZoneInfo section by section according to the
 * DetailsType flags. For rooms only, it walks the boundary to record each bounding wall part and
 * the windows and doors hosted in those walls that lie in the room. It also counts the wall edges
 * and uses that count as the number of corners. Other spatial elements get attributes, position
 * and area figures, but no wall relations and zero corners.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Solveria.Catalogues;
using Solveria.Common;
using Solveria.Common.Objects;
using MelroBex;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solveria.Addon.Element
{
    internal class ZoneHandler : BaseTypeHandler, IZoneHandler
    {
        public ZoneHandler(ElementHandler baseHandler, AttributeHandler attributeHandler)
            : base(baseHandler, attributeHandler)
        {
        }

        /// <summary>
        /// Matches ids as for walls: compared with ElementId.ToString(), unknown ids ignored, and
        /// all matches deleted together after collection.
        /// </summary>
        public void DeleteZones(IEnumerable<string> ids)
        {
            ICollection<Autodesk.Revit.DB.ElementId> elemIds = new List<Autodesk.Revit.DB.ElementId>();
            using (Autodesk.Revit.DB.FilteredElementCollector collector = new Autodesk.Revit.DB.FilteredElementCollector(baseHandler.App.ActiveUIDocument.Document))
            {
                var zones = collector.OfClass(typeof(Autodesk.Revit.DB.SpatialElement)).Where(x => ids.Contains(x.Id.ToString()));
                foreach (var zone in zones)
                {
                    elemIds.Add(zone.Id);
                }
            }

            baseHandler.App.ActiveUIDocument.Document.Delete(elemIds);
        }

        /// <summary>
        /// Returns the same flags whatever aType is.
        /// </summary>
        public MelroBex.Handlers.Element.Definitions.TElementOperation GetFeatures(MelroBex.Handlers.Element.Definitions.TElementType aType)
        {
            return MelroBex.Handlers.Element.Definitions.TElementOperation.eelRead
               | MelroBex.Handlers.Element.Definitions.TElementOperation.eelUpdate
               | MelroBex.Handlers.Element.Definitions.TElementOperation.eelIsExportable;
        }

        /// <summary>
        /// Throws ArgumentException when the header id names no spatial element. DumpElementsCommon
        /// runs before the sections chosen by the flags.
        /// </summary>
        public void GetZoneInfo(DetailsType details, ref TZoneInfo info)
        {
            var document = baseHandler.App.ActiveUIDocument.Document;
            using (Autodesk.Revit.DB.SpatialElement space = document.GetElement(info.Header.Id.ElementId()) as Autodesk.Revit.DB.SpatialElement)
            {
                if (space == null)
                {
                    throw new ArgumentException("Instance not found: " + info.Header.Id);
                }

                DumpElementsCommon(details, space, info);

                if (details.HasFlag(DetailsType.detAttribute))
                {
                    info.Attributes.RoomNr = space.Number;
                    info.Attributes.Name = space.Name;
                    // The level elevation is converted from Revit's internal feet to meters, and
                    // the SpatialElementType value is passed on as its number through TStringId.
                    info.Attributes.RoomBaseLevel = space.Level.Elevation.ConvertToMeters();
                    info.Attributes.ZoneCategory = (TStringId)(int)space.SpatialElementType;
                }

                if (details.HasFlag(DetailsType.detPlacement) || details.HasFlag(DetailsType.detQuantity))
                {
                    // Counts wall boundary segments across all loops; it stays 0 for elements that
                    // are not rooms and becomes the corner count.
                    int wallsEdgeValue = 0;
                    Autodesk.Revit.DB.LocationPoint locationPointForPosition = space.Location as Autodesk.Revit.DB.LocationPoint;

                    if (details.HasFlag(DetailsType.detPlacement))
                    {
                        // An element without a point location keeps whatever PosX and PosY it
                        // already had.
                        if (locationPointForPosition != null)
                        {
                            info.Placement.PosX = locationPointForPosition.Point.X.ConvertToMeters();
                            info.Placement.PosY = locationPointForPosition.Point.Y.ConvertToMeters();
                        }
                    }

                    Room room = space as Room;

                    if (room != null)
                    {
                        // The boundary is walked even when only quantities are requested, because
                        // the corner count needs the wall segments.
                        SpatialElementBoundaryOptions soptions = new SpatialElementBoundaryOptions();
                        IList<IList<BoundarySegment>> allBoundarySegments = space.GetBoundarySegments(soptions);
                        int edgeNumber = 0;
                        var relatedInserts = new HashSet<Autodesk.Revit.DB.ElementId>();

                        foreach (IList<BoundarySegment> boundarySegmentsInLoop in allBoundarySegments)
                        {
                            foreach (BoundarySegment boundarySegment in boundarySegmentsInLoop)
                            {
                                Autodesk.Revit.DB.Element boundaryElement = document.GetElement(boundarySegment.ElementId);

                                // Segments bounded by anything other than a wall, such as room
                                // separation lines, are skipped and are neither counted nor
                                // numbered.
                                if (boundaryElement is Wall wall && wall != null)
                                {
                                    wallsEdgeValue++;

                                    if (details.HasFlag(DetailsType.detPlacement))
                                    {
                                        // PolygonEdge numbers the wall segments one after another
                                        // over all loops and skips non-wall segments. For example,
                                        // wall, separation line, wall gives edges 0 and 1.
                                        // WallParamA and WallParamB are the end parameters of the
                                        // segment's own curve, converted to meters.
                                        TZoneWallPart part;
                                        part.Wall = wall.Id.ToString();
                                        part.WallParamA = boundarySegment.GetCurve().GetEndParameter(0).ConvertToMeters();
                                        part.WallParamB = boundarySegment.GetCurve().GetEndParameter(1).ConvertToMeters();
                                        part.PolygonEdge = edgeNumber++;

                                        info.Placement.AddRelatedWallPart(part);

                                        // Each wall segment rescans every family instance in the
                                        // document for those hosted by this wall. A wall that
                                        // bounds the room in several segments therefore yields its
                                        // inserts again, and relatedInserts drops the repeats.
                                        var insertedElements = new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance))
                                     .WhereElementIsNotElementType()
                                     .Where(w => ((Autodesk.Revit.DB.FamilyInstance)w).Host != null && ((Autodesk.Revit.DB.FamilyInstance)w).Host.Id == wall.Id);

                                        foreach (Autodesk.Revit.DB.FamilyInstance insertedElement in insertedElements)
                                        {
                                            Autodesk.Revit.DB.BoundingBoxXYZ insertedElementBoundingBox = insertedElement.get_BoundingBox(null);

                                            // checking is element in room
                                            if ((!room.IsPointInRoom(insertedElementBoundingBox.Min) && !room.IsPointInRoom(insertedElementBoundingBox.Max))
                                                || !relatedInserts.Add(insertedElement.Id))
                                            {
                                                // An insert counts if either bounding box corner
                                                // lies inside the room; one with neither corner
                                                // inside, or one already listed from another
                                                // segment of its wall, is skipped.
                                                continue;
                                            }

                                            // The category is read from the family, not the
                                            // instance, and inserts of any other category are
                                            // ignored.
                                            if (insertedElement.Symbol.Family.FamilyCategoryId.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_Windows)
                                            {
                                                info.Placement.AddRelatedWindow(insertedElement.Id.ToString());
                                            }
                                            else if (insertedElement.Symbol.Family.FamilyCategoryId.IntegerValue == (int)Autodesk.Revit.DB.BuiltInCategory.OST_Doors)
                                            {
                                                info.Placement.AddRelatedDoor(insertedElement.Id.ToString());
                                            }
                                            else
                                            {
                                                // do nothing
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (details.HasFlag(DetailsType.detQuantity))
                    {
                        // Area and perimeter are converted from Revit internal units, and each
                        // pair of net and plain values gets the same figure. Corners is the wall
                        // segment count: four walls around a rectangle give 4, and one side closed
                        // by a separation line gives 3.
                        info.Quantities.NetArea = info.Quantities.Area = space.Area.ConvertToM2();
                        info.Quantities.Perimeter = space.Perimeter.ConvertToMeters();
                        info.Quantities.NetPerimeter = space.Perimeter.ConvertToMeters();
                        info.Quantities.Corners = wallsEdgeValue;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy like ListWalls, but without WhereElementIsNotElementType, so every SpatialElement
        /// the collector finds is listed.
        /// </summary>
        public IEnumerable<string> ListZones()
        {
            using (var col = new Autodesk.Revit.DB.FilteredElementCollector(baseHandler.App.ActiveUIDocument.Document))
            {
                ICollection<Autodesk.Revit.DB.ElementId> collectorIds = col.OfClass(typeof(Autodesk.Revit.DB.SpatialElement)).ToElementIds();
                foreach (var el in collectorIds)
                {
                    yield return el.ToString();
                }
            }
        }
    }
}
