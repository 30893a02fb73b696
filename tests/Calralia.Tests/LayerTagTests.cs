/*
 * Checks the wall layer tagging command and the updater that writes a wall type's layers into its
 * "Layer 1", "Layer 2" and further text parameters. Change wraps each model edit in a committed
 * transaction, and the assertions read the type's parameters after each commit.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitStandIn;
using Xunit;

namespace Calralia.Tests
{
    [Collection("addin")]
    public class LayerTagTests
    {
        public LayerTagTests(AddinFixture f) { }

        /// <summary>
        /// Reads "Layer 1" to "Layer n" as text and joins them with bars; a layer slot with no text
        /// leaves an empty place after the last bar.
        /// </summary>
        static string Layers(Element type, int n) => string.Join("|", Enumerable.Range(1, n).Select(i => type.LookupParameter("Layer " + i).AsString()));
        static void Change(Document doc, System.Action act) { using (var t = new Transaction(doc)) { t.Start("change"); act(); t.Commit(); } }

        [Fact]
        public void TagsPickedWallWithItsLayers()
        {
            var doc = T.Open("layers/layers.rvt");
            var multi = new ElementId(BuiltInCategory.OST_MultiCategoryTags);
            var type = (WallType)doc.GetElement(new ElementId(20));
            // A cancelled pick must end the command as Cancelled; the single tag found later comes
            // from the second click.
            Host.QueuePickCancel();
            Assert.Equal(Result.Cancelled, Host.ClickButton("btnLayers"));
            Host.QueuePick(new ElementId(100));
            Assert.Equal(Result.Succeeded, Host.ClickButton("btnLayers"));
            // Type 20 gets one text per layer, material and width in mm, and its third slot stays
            // empty.
            Assert.Equal("Plaster 15 mm|Brick 300 mm|", Layers(type, 3));
            var tag = new FilteredElementCollector(doc).OfClass(typeof(IndependentTag)).Cast<IndependentTag>().Single();
            Assert.Equal(Solveria.Common.Settings.RealLayerTagFamilyName, ((FamilySymbol)doc.GetElement(tag.GetTypeId())).FamilyName);
            Assert.Equal(100, tag.GetTaggedLocalElementIds().Single().Value);
            Assert.True(tag.TagHeadPosition.IsAlmostEqualTo(new XYZ(5, 0, 0)));
            Assert.Equal(71, doc.GetDefaultFamilyTypeId(multi).Value);
        }

        [Fact]
        public void UpdaterFillsTypeOfNewWallAndFollowsItsLayers()
        {
            var doc = T.NewProject();
            var type = (WallType)doc.GetElement(new ElementId(50));
            doc.Application.SharedParametersFilename = Solveria.Common.Settings.SharedParamTxt;
            var cats = new CategorySet();
            cats.Insert(Category.GetCategory(doc, BuiltInCategory.OST_Walls));
            // The parameter bindings and the new wall share one transaction; after the commit the
            // wall's type must have its layers filled.
            Change(doc, () =>
            {
                // Binds every definition in the shared file's "Layers" group to walls as type
                // parameters.
                foreach (var d in doc.Application.OpenSharedParameterFile().Groups.get_Item("Layers").Definitions) doc.ParameterBindings.Insert(d, new TypeBinding(cats));
                Wall.Create(doc, Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)), type.Id, new ElementId(10), 10, 0, false, false);
            });
            Assert.Equal("Default 200 mm|", Layers(type, 2));
            // "one" is kept to put back later; "two" gets a 50 mm finish with no material in front
            // of the original layer.
            var one = type.GetCompoundStructure();
            var two = type.GetCompoundStructure();
            two.SetLayers(new[] { new CompoundStructureLayer(UnitUtils.ConvertToInternalUnits(50, UnitTypeId.Millimeters), MaterialFunctionAssignment.Finish1, ElementId.InvalidElementId), one.GetLayers()[0] });
            Change(doc, () => type.SetCompoundStructure(two));
            // A layer without a material shows only its width.
            Assert.Equal("50 mm|Default 200 mm", Layers(type, 2));
            Change(doc, () => type.SetCompoundStructure(one));
            // Putting back the single layer empties "Layer 2" again.
            Assert.Equal("Default 200 mm|", Layers(type, 2));
        }
    }
}
