using System.Linq;
using Autodesk.Revit.DB;

namespace TalriTor.LayersTag
{
    /// <summary>
    /// Places the layer tag (the loaded family named Settings.RealLayerTagFamilyName) on a picked
    /// element; the default multi-category tag type is not touched.
    /// </summary>
    public class TagHandler
    {
        /// <summary>
        /// Fills the element's layer parameters and tags it at the point in the active view, in a
        /// transaction of its own. Null when the tag family is not loaded.
        /// </summary>
        public IndependentTag CreateIndependentTag(Document doc, Reference reference, XYZ point)
        {
            Family family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>()
                .FirstOrDefault(f => f.Name == Solveria.Common.Settings.RealLayerTagFamilyName);
            if (family == null) return null;
            using (Transaction t = new Transaction(doc))
            {
                t.Start("SolveRia - Layers tag");
                StructureUpdater.FillLayers(doc.GetElement(reference));
                IndependentTag tag = IndependentTag.Create(doc, family.GetFamilySymbolIds().First(), doc.ActiveView.Id, reference, false, TagOrientation.Horizontal, point);
                t.Commit();
                return tag;
            }
        }
    }
}
