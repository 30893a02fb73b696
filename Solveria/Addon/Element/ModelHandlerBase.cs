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
    /// Shared work of the slab, roof, object and opening handlers: the elements of one kind in the active document,
    /// listed, found by an info's id, deleted.
    /// </summary>
    internal abstract class ModelHandlerBase : BaseTypeHandler
    {
        protected ModelHandlerBase(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler)
        {
        }

        protected Document Doc => baseHandler.App.ActiveUIDocument.Document;

        /// <summary>The placed elements of this kind among those of the collector.</summary>
        protected abstract IEnumerable<RevitElement> Collect(FilteredElementCollector collector);

        protected abstract bool IsOfKind(RevitElement element);

        public TElementOperation GetFeatures(TElementType aType)
        {
            return TElementOperation.Attributes | TElementOperation.Placement | TElementOperation.Quantity;
        }

        public IEnumerable<string> ListElements()
        {
            using (var col = new FilteredElementCollector(Doc))
                return Collect(col.WhereElementIsNotElementType()).Select(e => e.Id.ToString()).ToList();
        }

        /// <summary>Deletes the elements of this kind whose ids are listed; other ids are ignored.</summary>
        public void DeleteElements(IEnumerable<string> ids)
        {
            List<ElementId> eIds;
            using (var col = new FilteredElementCollector(Doc))
                eIds = Collect(col.WhereElementIsNotElementType()).Where(e => ids.Contains(e.Id.ToString())).Select(e => e.Id).ToList();
            Doc.Delete(eIds);
        }

        protected T GetElement<T>(TElementInfo info) where T : RevitElement
        {
            var element = Doc.GetElement(info.Header.Id.ElementId()) as T;
            if (element == null || !IsOfKind(element))
                throw new ArgumentException("Instance not found: " + info.Header.Id);
            return element;
        }

        protected static double Degrees(double radians) => radians * 180 / Math.PI;

        /// <summary>The first face on top of a floor or roof (side faces exist for walls only).</summary>
        protected static Face TopFace(HostObject ho) =>
            HostObjectUtils.GetTopFaces(ho).Select(r => ho.GetGeometryObjectFromReference(r) as Face).FirstOrDefault(f => f != null);

        /// <summary>Values floors and roofs share, in metres, m² and m³.</summary>
        protected struct LayeredValues
        {
            public TStructure Structure;
            public double Level, Thickness, Perimeter;
            public TNetGross Surface, Volume;
        }

        /// <summary>Geometry, relations and common parts of a floor or roof, and the values both report.</summary>
        protected LayeredValues DumpLayered(DetailsType details, HostObject ho, HostObjAttributes type, TElementInfo info)
        {
            if (details.HasFlag(DetailsType.Geometry))
            {
                Face top = TopFace(ho);
                if (top != null)
                    info.Geometry.OutlineNormal = top.ComputeNormal(new UV(0, 0)).ToPoint3D();
                DumpGeometry(ho.get_Geometry(new Options()), info.Geometry);
            }
            if (details.HasFlag(DetailsType.Placement))
                DumpPlacementCommon(ho, info.ElementPlacement.Value);
            DumpElementsCommon(details, ho, info);

            double thickness = (type.GetCompoundStructure()?.GetWidth() ?? 0).ConvertToMeters();
            double net = ho.BT_NetArea();
            // Gross: the openings cut into the element added back.
            double gross = net + ho.FindInserts(true, false, false, false).Select(id => Doc.GetElement(id)).OfType<Opening>()
                .Sum(o => OpeningHandler.Measure(o, out _, out _, out _)).ConvertToM2();
            return new LayeredValues
            {
                Structure = new TStructure { StructureId = type.Id.ToString(), StructureType = TStructureType.Manual },
                Level = ((Doc.GetElement(ho.LevelId) as Level)?.Elevation ?? 0).ConvertToMeters(),
                Thickness = thickness,
                Perimeter = ho.get_Parameter(BuiltInParameter.HOST_PERIMETER_COMPUTED).BT_AsDouble(),
                Surface = new TNetGross { Net = net, Gross = gross },
                Volume = new TNetGross { Net = ho.BT_NetVolume(), Gross = gross * thickness }
            };
        }
    }
}
