/*
 * Exposes the document's placed Floor elements as slabs. Listing and deleting go through the
 * shared base, which is restricted here to the Floor class. GetSlabInfo looks up one floor by the
 * info's id and lets DumpLayered fill geometry, placement and common parts and compute the layered
 * values. It then copies those values into the slab's attributes, placement and quantities.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using RevitElement = Autodesk.Revit.DB.Element;

namespace Solveria.Addon.Element
{
    /// <summary>
    /// Floors as the catalogue's slabs.
    /// </summary>
    internal class FloorHandler : ModelHandlerBase, ISlabHandler
    {
        public FloorHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler)
        {
        }

        protected override IEnumerable<RevitElement> Collect(FilteredElementCollector collector) => collector.OfClass(typeof(Floor));

        protected override bool IsOfKind(RevitElement element) => element is Floor;

        public IEnumerable<string> ListSlabs() => ListElements();

        public void DeleteSlabs(IEnumerable<string> ids) => DeleteElements(ids);

        public void GetSlabInfo(DetailsType details, ref TSlabInfo info)
        {
            // Throws ArgumentException when the id names no element or one that is not a Floor.
            Floor floor = GetElement<Floor>(info);
            LayeredValues v = DumpLayered(details, floor, floor.FloorType, info);
            info.Attributes.Structure = v.Structure;
            info.Placement = new TSlabPlacement
            {
                Level = v.Level,
                Offset = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).BT_AsDouble(),
                Thickness = v.Thickness
            };
            // Top and bottom get the same net/gross pair, because DumpLayered measures only one
            // surface.
            info.Quantities = new TSlabQuantities { TopSurface = v.Surface, BottomSurface = v.Surface, Volume = v.Volume, Perimeter = v.Perimeter, Thickness = v.Thickness };
        }
    }
}
