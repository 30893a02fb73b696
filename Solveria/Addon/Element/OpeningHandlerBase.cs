/*
 * Reads, lists and deletes family instances of the category given at construction. OpeningHandler
 * reuses this class for Revit Opening elements by overriding collection and the kind check.
 * GetElementInfo looks the element up by the info's id and dumps its geometry and common parts. It
 * then fills attributes, placement and quantities through ref parameters. A family instance is
 * read from its point location and size parameters, and an Opening from OpeningHandler.Measure.
 * All sizes stay in feet until the final conversion.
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
    /// Doors, windows (family instances of one category) and openings: reads, lists and deletes them.
    /// </summary>
    internal class OpeningHandlerBase : ModelHandlerBase
    {
        /// <summary>
        /// The category that Collect filters on and that IsOfKind compares against.
        /// </summary>
        private readonly BuiltInCategory category;

        public OpeningHandlerBase(ElementHandler baseHandler, AttributeHandler attributeHandler, BuiltInCategory category) : base(baseHandler, attributeHandler)
        {
            this.category = category;
        }

        protected override IEnumerable<RevitElement> Collect(FilteredElementCollector collector) => collector.OfClass(typeof(FamilyInstance)).OfCategory(category);

        /// <summary>
        /// Category ids are compared as integers, so an element without a category never counts as
        /// this kind.
        /// </summary>
        protected override bool IsOfKind(RevitElement element) => element is FamilyInstance && element.Category?.Id.IntegerValue == (int)category;

        /// <summary>Fills the opening parts of info (lengths in metres, angles in degrees) and the common ones.</summary>
        public void GetElementInfo(DetailsType details, TElementInfo info, ref TOpeningAttributes attributes, ref TOpeningPlacement placement, ref TOpeningQuantities quantities)
        {
            RevitElement element = GetElement<RevitElement>(info);
            GeometryElement geometry = element.get_Geometry(new Options());
            // Skipped when Revit returns no geometry for the element.
            if (details.HasFlag(DetailsType.Geometry) && geometry != null)
                DumpGeometry(geometry, info.Geometry);
            DumpElementsCommon(details, element, info);

            double width, height, area;
            // GetElement has already applied IsOfKind, so the element is either a family instance
            // of the category or, in OpeningHandler, an Opening.
            if (element is FamilyInstance fi)
            {
                // HostId stays null for an instance without a host.
                attributes = new TOpeningAttributes { ObjectId = fi.Symbol.Family.Id.ToString(), TypeId = fi.Symbol.Id.ToString(), HostId = fi.Host?.Id.ToString() };
                // The instance must have a point location, because the placement below reads lp
                // without a check.
                var lp = fi.Location as LocationPoint;
                placement = new TOpeningPlacement
                {
                    PosX = lp.Point.X.ConvertToMeters(),
                    PosY = lp.Point.Y.ConvertToMeters(),
                    PosZ = lp.Point.Z.ConvertToMeters(),
                    SillHeight = fi.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM).BT_AsDouble(),
                    Angle = Degrees(lp.Rotation),
                    Mirrored = fi.Mirrored
                };
                // Each parameter is tried on the instance and then on its type before the next one
                // is tried; the size is 0 when none exists.
                width = Size(fi, BuiltInParameter.DOOR_WIDTH, BuiltInParameter.WINDOW_WIDTH, BuiltInParameter.FAMILY_WIDTH_PARAM);
                height = Size(fi, BuiltInParameter.DOOR_HEIGHT, BuiltInParameter.WINDOW_HEIGHT, BuiltInParameter.FAMILY_HEIGHT_PARAM);
                // Computed in feet: for example, 3 ft by 7 ft gives 21 ft², which is converted
                // only at the end.
                area = width * height;
            }
            else
            {
                var opening = (Opening)element;
                area = OpeningHandler.Measure(opening, out XYZ min, out width, out height);
                attributes = new TOpeningAttributes { HostId = opening.Host?.Id.ToString() };
                // The sill is the lowest corner's height above the host's level. For example, a
                // corner at Z 12 ft over a level at 10 ft gives 2 ft. Without a host or level, the
                // elevation counts as 0 and the absolute Z is used.
                placement = new TOpeningPlacement
                {
                    PosX = min.X.ConvertToMeters(),
                    PosY = min.Y.ConvertToMeters(),
                    PosZ = min.Z.ConvertToMeters(),
                    SillHeight = (min.Z - ((Doc.GetElement(opening.Host?.LevelId ?? ElementId.InvalidElementId) as Level)?.Elevation ?? 0)).ConvertToMeters()
                };
            }
            // The single point where the feet values become metres and m².
            quantities = new TOpeningQuantities { Width = width.ConvertToMeters(), Height = height.ConvertToMeters(), Area = area.ConvertToM2() };
        }

        /// <summary>A size (feet) of the instance or, when the instance lacks the parameter, of its type.</summary>
        private static double Size(FamilyInstance fi, params BuiltInParameter[] parameters) =>
            parameters.Select(p => fi.get_Parameter(p) ?? fi.Symbol.get_Parameter(p)).FirstOrDefault(p => p != null)?.AsDouble() ?? 0;
    }
}
