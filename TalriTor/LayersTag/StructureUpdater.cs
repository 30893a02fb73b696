using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace TalriTor.LayersTag
{
    /// <summary>
    /// Keeps the type parameters "Layer 1", "Layer 2", … (group "Layers" of the shared parameter file)
    /// of walls, floors, roofs and ceilings in step with the layers of their compound structure.
    /// </summary>
    public class StructureUpdater : IUpdater, IDisposable
    {
        private readonly UpdaterId updaterId;

        public StructureUpdater(AddInId id)
        {
            updaterId = new UpdaterId(id, new Guid("c4e1b2a7-5d3f-4f86-9a0e-2b7d6c1f8e53"));
        }

        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            foreach (ElementId id in data.GetAddedElementIds().Concat(data.GetModifiedElementIds()))
                FillLayers(doc.GetElement(id));
        }

        /// <summary>
        /// Writes "material thickness" of each layer, exterior/top first as the tag shows them, into the
        /// type's Layer parameters; those past the last layer are emptied. Types without the parameters
        /// (not bound yet) or without layers are left as they are.
        /// </summary>
        internal static void FillLayers(Element elem)
        {
            HostObjAttributes type = elem as HostObjAttributes ?? elem?.Document.GetElement(elem.GetTypeId()) as HostObjAttributes;
            CompoundStructure cs = type?.GetCompoundStructure();
            if (cs == null) return;
            IList<CompoundStructureLayer> layers = cs.GetLayers();
            Parameter p;
            for (int i = 0; (p = type.LookupParameter("Layer " + (i + 1))) != null; i++)
            {
                string text = "";
                if (i < layers.Count)
                {
                    Material m = type.Document.GetElement(layers[i].MaterialId) as Material;
                    text = string.Format("{0} {1:0.#} mm", m?.Name, UnitUtils.ConvertFromInternalUnits(layers[i].Width, UnitTypeId.Millimeters)).Trim();
                }
                if (p.AsString() != text) p.Set(text);
            }
        }

        public string GetAdditionalInformation() => "Fills the layer parameters of walls, floors, roofs and ceilings for the layer tag.";
        public ChangePriority GetChangePriority() => ChangePriority.FloorsRoofsStructuralWalls;
        public UpdaterId GetUpdaterId() => updaterId;
        public string GetUpdaterName() => "Calralia layers";
        public void Dispose() { }
    }
}
