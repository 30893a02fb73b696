/*
 * Exposes placed family instances as catalogue objects. Collect narrows a collector with IsOfKind,
 * and listing and deleting go through the base class helpers. GetObjectInfo fills the info handed
 * in with geometry, common data, family and type ids, placement and quantities summed over the
 * instance's solids.
 */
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
    /// Placed family instances other than doors and windows, as the catalogue's objects.
    /// </summary>
    internal class FamilyHandler : ModelHandlerBase, IObjectHandler
    {
        public FamilyHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler)
        {
        }

        protected override IEnumerable<RevitElement> Collect(FilteredElementCollector collector) => collector.OfClass(typeof(FamilyInstance)).Where(IsOfKind);

        /// <summary>
        /// An instance with no category passes: null compared with either category id is unequal,
        /// so it counts as an object.
        /// </summary>
        protected override bool IsOfKind(RevitElement element) => element is FamilyInstance
            && element.Category?.Id.IntegerValue != (int)BuiltInCategory.OST_Doors && element.Category?.Id.IntegerValue != (int)BuiltInCategory.OST_Windows;

        public IEnumerable<string> ListObjects() => ListElements();

        public void DeleteObjects(IEnumerable<string> ids) => DeleteElements(ids);

        public void GetObjectInfo(DetailsType details, ref TObjectInfo info)
        {
            FamilyInstance fi = GetElement<FamilyInstance>(info);
            // Read once and reused for the geometry dump and the quantities; may be null.
            GeometryElement geometry = fi.get_Geometry(new Options());
            if (details.HasFlag(DetailsType.Geometry) && geometry != null)
                DumpGeometry(geometry, info.Geometry);
            DumpElementsCommon(details, fi, info);

            info.Attributes = new TObjectAttributes { ObjectId = fi.Symbol.Family.Id.ToString(), TypeId = fi.Symbol.Id.ToString() };
            // Only point-located instances get a placement; others keep the default struct with
            // all zeros and Mirrored false.
            if (fi.Location is LocationPoint lp)
            {
                XYZ p = lp.Point;
                // Lengths go from Revit internal units to metres, and the rotation goes through
                // Degrees.
                info.Placement = new TObjectPlacement { PosX = p.X.ConvertToMeters(), PosY = p.Y.ConvertToMeters(), PosZ = p.Z.ConvertToMeters(), Angle = Degrees(lp.Rotation), Mirrored = fi.Mirrored };
            }
            // Quantities are computed whatever details asks; ToJson drops them unless Quantities
            // is set.
            List<Solid> solids = geometry == null ? new List<Solid>() : Solids(geometry).ToList();
            info.Quantities = new TObjectQuantities { Volume = solids.Sum(s => s.Volume).ConvertToM3(), Surface = solids.Sum(s => s.SurfaceArea).ConvertToM2() };
        }

        /// <summary>The solids of a geometry, those of nested instances in model coordinates.</summary>
        private static IEnumerable<Solid> Solids(GeometryElement geometry)
        {
            // Solids come back directly, nested instances are recursed into through
            // GetInstanceGeometry, and other geometry objects such as curves are skipped.
            foreach (GeometryObject g in geometry)
            {
                if (g is Solid s)
                    yield return s;
                else if (g is GeometryInstance gi)
                    foreach (Solid n in Solids(gi.GetInstanceGeometry()))
                        yield return n;
            }
        }
    }
}
