/*
 * Copies data from Revit elements into exchange records. For host objects, the geometry step turns
 * solids into faces with an outline and holes and sets an outline normal, and the placement step
 * adds a JoinedTo relation for each neighbour that shaped the wall's faces. The common step for
 * any element fills header fields, loads stored user data and gives it a "guid" property, and
 * splits material volume and area across compound layers. Each step runs only when its DetailsType
 * flag is set. DoorHandler passes the door category to its opening base and forwards door calls to
 * the shared element routines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Autodesk.Revit.DB;

using MelroBex.Handlers.Element;
using MelroBex.Handlers;
using MelroBex.Handlers.Element.Definitions;
using MelroBex.UserData;
using MelroBex.SolveriaGeometry;

using Color = System.Drawing.Color;
using Solveria.Common;
using RevitBuiltInCat = Autodesk.Revit.DB.BuiltInCategory;
using Autodesk.Revit.UI;

namespace Solveria.Addon.Element
{
    /// <summary>
    /// Holds the dump routines used by the type-specific handlers; it keeps no per-element state,
    /// so one instance can serve many elements.
    /// </summary>
    internal class BaseTypeHandler
    {
        protected readonly ElementHandler baseHandler;
        protected readonly AttributeHandler attributeHandler;

        public BaseTypeHandler(ElementHandler baseHandler, AttributeHandler attributeHandler)
        {
            this.baseHandler = baseHandler;
            this.attributeHandler = attributeHandler;
        }

        /// <summary>
        /// Geometry and placement apply only to host objects; the common header, user data and
        /// quantity steps then run for every call regardless of flags.
        /// </summary>
        public void DumpHostElementsCommon(DetailsType details, HostObject ho, TElementInfo info)
        {
            if (details.HasFlag(DetailsType.Geometry))
                DumpGeometry(ho, info.Geometry);

            if (details.HasFlag(DetailsType.Placement))
                DumpPlacementCommon(ho, info.ElementPlacement.Value);

            DumpElementsCommon(details, ho, info);
        }

        public void DumpElementsCommon(DetailsType details, Autodesk.Revit.DB.Element ho, TElementInfo info)
        {
            // The level id's integer value is stored as the floor index as-is, so elements without
            // a level get -1 (InvalidElementId).
            info.Header.FloorIndex = ho.LevelId.IntegerValue;

            // -1 is InvalidElementId, meaning the element is not in a group, so GroupId keeps
            // whatever value it already had.
            if (ho.GroupId.IntegerValue != -1)
                info.Header.GroupId = ho.GroupId.IntegerValue;

            // A valid demolished phase marks the element for demolition, and the phase id doubles
            // as the renovation filter id.
            if (ho.DemolishedPhaseId.IntegerValue != -1)
            {
                info.Header.RenovationStatus = TRenovationStatus.RENOVATION_DEMOLISH;
                info.Header.RenovationFilterId = ho.DemolishedPhaseId.IntegerValue;
            }

            if (details.HasFlag(DetailsType.UserData))
            {
                // User data is read from storage attached to the active document, not from the
                // element's own document.
                var userStorage = new UserDataStorage(baseHandler.App.ActiveUIDocument.Document);
                info.UserData.Set(userStorage.ReadData(ho));

                using (SolveriaXMLProperties properties = info.UserData.GetProperties())
                {
                    // An existing guid is kept, and a new one is created only when none is stored,
                    // so an element that already has one keeps the same identifier.
                    if (!properties.HasUniquePropertyValue("guid"))
                        properties.SetUniquePropertyValue("guid", Guid.NewGuid().ToString());
                }
            }

            if (details.HasFlag(DetailsType.CompositeQuantities))
            {
                using (var cs = GetCompoundStructure(ho))
                {
                    if (cs != null)
                    {
                        // The first pass totals layer widths per material, so a material that
                        // appears in several layers can have its element-wide volume split among
                        // them; layers without a material fall back to the category material.
                        var mws = new Dictionary<ElementId, double>();
                        foreach (var layer in cs.GetLayers())
                        {
                            var mid = layer.MaterialId;
                            if (mid == ElementId.InvalidElementId)
                                mid = ho.Category.Material?.Id ?? ElementId.InvalidElementId;

                            if (mws.TryGetValue(mid, out double v))
                                mws[mid] = v + layer.BT_WidthInMeters();
                            else
                                mws.Add(mid, layer.BT_WidthInMeters());
                        }

                        foreach (var layer in cs.GetLayers())
                        {
                            var mid = layer.MaterialId;
                            if (mid == ElementId.InvalidElementId)
                                mid = ho.Category.Material?.Id ?? ElementId.InvalidElementId;

                            if (mid != ElementId.InvalidElementId)
                            {
                                double part = 0;
                                // Each layer's share is its width over its material's total, e.g.
                                // two layers of one material at 0.1 m and 0.2 m give 0.1/0.3 and
                                // 0.2/0.3 of that material's volume and area. Zero-width layers
                                // get share 0, which also avoids dividing by a zero total.
                                if (layer.BT_WidthInMeters() > 0) 
                                    part = layer.BT_WidthInMeters() / mws[mid];

                                // With CompositeQuantities null, nothing is recorded, but the loop
                                // still runs.
                                info.CompositeQuantities?.AddLayer(new TLayerQuantity()
                                {
                                    BuildingMaterialId = mid.ToString(),
                                    Volume = part * ho.GetMaterialVolume(mid).ConvertToM3(),
                                    Surface = part * ho.GetMaterialArea(mid, false).ConvertToM2()
                                }); 
                            }
                            else
                            {
                                // A layer whose material cannot be resolved still gets an entry
                                // with id "-1" and zero quantities, so the layer list keeps one
                                // entry per structure layer.
                                info.CompositeQuantities?.AddLayer(new TLayerQuantity()
                                {
                                    BuildingMaterialId = "-1",
                                    Volume = 0,
                                    Surface = 0
                                });
                            }   
                        }
                    }
                    else
                    {
                        // Without a compound structure, one entry per non-paint material carries
                        // that material's full volume and area.
                        var materialIds = ho.GetMaterialIds(returnPaintMaterials: false);

                        foreach (var vMaterialId in materialIds)
                        {
                            info.CompositeQuantities?.AddLayer(new TLayerQuantity()
                            {
                                Volume = ho.GetMaterialVolume(vMaterialId).ConvertToM3(),
                                Surface = ho.GetMaterialArea(vMaterialId, false).ConvertToM2(),
                                BuildingMaterialId = vMaterialId.ToString()
                            }); 
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns compound structure of walls, floors or roofs
        /// </summary>
        protected CompoundStructure GetCompoundStructure(Autodesk.Revit.DB.Element element)
        {
            // Other element types return null, which sends the caller to the per-material branch;
            // the returned structure is disposed by the caller.
            if (element is Wall wall)
                return wall.WallType.GetCompoundStructure();
            else if (element is Floor floor)
                return floor.FloorType.GetCompoundStructure();
            else if (element is RoofBase roof)
                return roof.RoofType.GetCompoundStructure();

            return null;
        }

        /// <summary>
        /// Only walls report joins: each face of each solid is asked which elements generated it,
        /// and other host objects yield an empty list.
        /// </summary>
        private IEnumerable<ElementId> JoinedElements(HostObject ho)
        {
            var joinedElements = new List<ElementId>();

            if (ho is Wall wall)
            {
                foreach (var geometryObject in wall.get_Geometry(new Options()))
                {
                    if (geometryObject is Solid solid)
                    {
                        foreach (Face face in solid.Faces)
                        {
                            var generatedElements = wall.GetGeneratingElementIds(face);
                            // The wall generates its own faces, so its id is removed to leave only
                            // neighbouring elements that joined or cut it.
                            generatedElements.Remove(wall.Id);

                            foreach (var id in generatedElements)
                            {
                                // The Contains check removes duplicates, since one neighbour
                                // usually shapes several faces.
                                if (!joinedElements.Contains(id))
                                    joinedElements.Add(id);
                            }
                        }
                    }
                }
            }

            return joinedElements;
        }

        /// <summary>
        /// Adds one JoinedTo relation per distinct joined element found by JoinedElements.
        /// </summary>
        public void DumpPlacementCommon(HostObject ho, TElementPlacement placement)
        {
            var joinedElements = JoinedElements(ho);
            foreach (var id in joinedElements)
            {
                placement.AppendRelation(new TRelation()
                {
                    SiblingId = id.IntegerValue,
                    Type = TRelationType.JoinedTo
                });
            }
        }

        /// <summary>
        /// Sets the outline normal, then appends the element's faces through the GeometryElement
        /// overload.
        /// </summary>
        public void DumpGeometry(HostObject hostObject, TGeometry target)
        {
            GeometryElement geometry = hostObject.get_Geometry(new Options());

            if (hostObject is Wall wall) // use wall orientation
            {
                target.OutlineNormal = wall.Orientation.ToPoint3D();
            }
            else // use side face and calculate normal
            {
                // For floors, roofs and other hosts, the normal comes from the first exterior side
                // face, sampled at parameter (0,0).
                var sideFaces = HostObjectUtils.GetSideFaces(hostObject, ShellLayerType.Exterior);

                // get the faces
                var sideFace = sideFaces.Count > 0 ? hostObject.GetGeometryObjectFromReference(sideFaces[0]) as Face : null;

                // With no side face, or a reference that does not resolve to a Face,
                // OutlineNormal is left unset.
                if (sideFace != null)
                    target.OutlineNormal = sideFace.ComputeNormal(new UV(0, 0)).ToPoint3D();
            }

            DumpGeometry(geometry, target);
        }

        /// <summary>
        /// Copies every readable parameter into the target by name, as a string or a double
        /// depending on how the value is stored.
        /// </summary>
        public void DumpParameters(ParameterSet parameters, TObjectParameters target)
        {
            foreach (Parameter parameter in parameters)
            {
                string paramName = parameter.Definition.Name;
                // A built-in parameter is keyed by its enum name rather than its display name,
                // which changes with the UI language.
                if (parameter.Definition is InternalDefinition def && def.BuiltInParameter != BuiltInParameter.INVALID)
                    paramName = def.BuiltInParameter.ToString();

                // A failure on one parameter only skips that parameter, and storage types other
                // than these four add nothing.
                try
                {
                    if (parameter.StorageType == StorageType.String)
                        target.AddParameter(paramName, parameter.AsString());
                    else if (parameter.StorageType == StorageType.ElementId)
                        target.AddParameter(paramName, parameter.AsElementId().ToString());
                    else if (parameter.StorageType == StorageType.Double)
                        target.AddParameter(paramName, parameter.BT_AsDouble());
                    else if (parameter.StorageType == StorageType.Integer)
                        target.AddParameter(paramName, (double)parameter.AsInteger());
                }
                catch (Exception)
                {

                }

            }

        }

        /// <summary>
        /// Only solids and instances contribute; curves, meshes and other geometry objects are
        /// ignored.
        /// </summary>
        public void DumpGeometry(GeometryElement geometry, TGeometry target)
        {
            foreach (var geometryObject in geometry)
            {
                if (geometryObject is GeometryInstance gi)
                {
                    // Instance geometry is taken in model coordinates (GetInstanceGeometry already
                    // applies the instance transform), then walked recursively so nested instances
                    // flatten into the same target.
                    GeometryElement instanceGeometryElement = gi.GetInstanceGeometry();

                    DumpGeometry(instanceGeometryElement, target);
                }
                else if (geometryObject is Solid s)
                {
                    using (var shape = new Shape3D())
                    {
                        foreach (Face f in s.Faces)
                        {
                            // The face normal is sampled at one point, so on a curved face it is
                            // only the normal at that spot.
                            XYZ normalVector = f.ComputeNormal(new UV(0, 0));
                            // SortCurveLoops groups each face's loops into sets of an outer
                            // boundary plus its inner loops, and each set becomes one polygon.
                            var curveLoops = Autodesk.Revit.DB.IFC.ExporterIFCUtils.SortCurveLoops(f.GetEdgesAsCurveLoops());
                            foreach (var loopGroup in curveLoops)
                            {
                                using (var polygon = new Poly3D())
                                {
                                    polygon.NormalVector = normalVector.ToPoint3D();

                                    foreach (var curveLoop in loopGroup)
                                    {
                                        using (var path = new Path3D())
                                        {
                                            foreach (var curve in curveLoop)
                                            {
                                                // Loops are closed, so taking each curve's end point
                                                // lists every vertex once; curved edges are reduced
                                                // to their end points.
                                                path.Append(curve.GetEndPoint(1).ToMetricPoint3D());
                                            }

                                            // A loop counterclockwise about the face normal is the
                                            // outline, and any other loop becomes a hole.
                                            if (!curveLoop.IsCounterclockwise(normalVector))
                                                polygon.AppendHole(path);
                                            else
                                                polygon.Outline = path;
                                        }
                                    }

                                    shape.AddFace(polygon);
                                }
                            }
                        }

                        // One shape is added per solid, even when the solid has no faces.
                        target.AddShape(shape);
                    }
                }
            }
        }
    }
    /// <summary>
    /// internal class for door management
    /// </summary>
    internal class DoorHandler : OpeningHandlerBase, IDoorHandler
    {
        /// <summary>
        /// Binding the base handler to OST_Doors makes the shared list, delete and info routines
        /// act on doors only.
        /// </summary>
        public DoorHandler(ElementHandler baseHandler, AttributeHandler attributeHandler)
            : base(baseHandler, attributeHandler, RevitBuiltInCat.OST_Doors)
        {

        }

        public void DeleteDoors(IEnumerable<string> ids)
        {
            DeleteElements(ids);
        }

        public void GetDoorInfo(DetailsType details, ref TDoorInfo info)
        {
            // The door record is passed together with references to its attribute, placement and
            // quantity parts, so the shared routine can fill each of them.
            GetElementInfo(details, info, ref info.Attributes, ref info.Placement, ref info.Quantities);
        }

        /// <summary>
        /// Returns the ids gathered by the base handler's listing for the door category.
        /// </summary>
        public IEnumerable<string> ListDoors()
        {
            return ListElements();
        }
    }
}
