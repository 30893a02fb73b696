/*
 * Exposes RoofBase elements of the Roofs category as roofs, with listing and deleting going
 * through the shared base. GetRoofInfo looks up the roof by id and lets DumpLayered fill geometry,
 * placement and common parts and return the layered values. It then derives a slope from the
 * roof's top face and copies everything into attributes, placement and quantities.
 */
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
    /// Roofs (footprint and extrusion roofs) for the catalogue.
    /// </summary>
    internal class RoofHandler : ModelHandlerBase, IRoofHandler
    {
        public RoofHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler)
        {
        }

        /// <summary>
        /// OfType is the LINQ filter applied after the category filter, keeping only RoofBase
        /// elements.
        /// </summary>
        protected override IEnumerable<RevitElement> Collect(FilteredElementCollector collector) => collector.OfCategory(BuiltInCategory.OST_Roofs).OfType<RoofBase>();

        protected override bool IsOfKind(RevitElement element) => element is RoofBase;

        public IEnumerable<string> ListRoofs() => ListElements();

        public void DeleteRoofs(IEnumerable<string> ids) => DeleteElements(ids);

        public void GetRoofInfo(DetailsType details, ref TRoofInfo info)
        {
            RoofBase roof = GetElement<RoofBase>(info);
            LayeredValues v = DumpLayered(details, roof, roof.RoofType, info);
            // The top face is looked up again because DumpLayered does not return it; when it is
            // null, the slope is 0.
            Face top = TopFace(roof);
            info.Attributes.Structure = v.Structure;
            // The slope is the arccos of the normal's absolute Z, clamped to 1 against rounding.
            // For example, Z = 0.866 gives 30°, a flat top gives 0°, and a downward normal counts
            // the same as an upward one.
            info.Placement = new TRoofPlacement
            {
                Level = v.Level,
                Offset = roof.get_Parameter(BuiltInParameter.ROOF_LEVEL_OFFSET_PARAM).BT_AsDouble(),
                Thickness = v.Thickness,
                // The pitch of the top face against the horizontal.
                Slope = top == null ? 0 : Degrees(Math.Acos(Math.Min(1, Math.Abs(top.ComputeNormal(new UV(0, 0)).Z))))
            };
            // Top and bottom share one net/gross pair, as for floors.
            info.Quantities = new TRoofQuantities { TopSurface = v.Surface, BottomSurface = v.Surface, Volume = v.Volume, Perimeter = v.Perimeter, Thickness = v.Thickness };
        }
    }
}
