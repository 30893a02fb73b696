/*
 * Imports catalogue folders for materials, colour palettes, layered types, families and detail
 * drawings into fresh projects, then checks the resulting elements, parameters and stored user
 * data. Most tests first click a ribbon button or open the catalogue for a command and then hand
 * over the folder, so the chosen command decides how the files are read. The batch test instead
 * calls the private DoProcessFiles with an empty command.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using MelroBex.Addon;
using RevitStandIn;
using Solveria.Common;
using TalriTor.Common;
using Xunit;

namespace Calralia.Tests
{
    [Collection("addin")]
    public class ImportTests
    {
        public ImportTests(AddinFixture f) { }

        static string Dir(string d) => T.Data("imports/" + d);
        /// <summary>
        /// Single fails when the name is missing or repeated, so every lookup is also a uniqueness
        /// check.
        /// </summary>
        static E Named<E>(string name) where E : Element => new FilteredElementCollector(T.Doc).OfClass(typeof(E)).Cast<E>().Single(x => x.Name == name);
        static string Param(Element e, BuiltInParameter p) => e.get_Parameter(p).AsString();
        static string Names(CompoundStructure cs) => string.Join("|", cs.GetLayers().Select(l => T.Doc.GetElement(l.MaterialId).Name));

        [Fact]
        public void MaterialTakesValuesUserDataPsetsAndRvtFiles()
        {
            T.NewProject();
            Host.ClickButton("btnMaterials");
            T.Download(Dir("material"));
            // Importing the same folder twice must not create a second Calralia Brick, or Named's
            // Single throws.
            T.Download(Dir("material"));
            var m = Named<Material>("Calralia Brick");
            Assert.Equal(new Color(178, 84, 52), m.Color);
            Assert.Equal("Calralia Bricks", Param(m, BuiltInParameter.ALL_MODEL_MANUFACTURER));
            Assert.Equal("Clay brick 290 mm", Param(m, BuiltInParameter.ALL_MODEL_DESCRIPTION));
            Assert.Equal("Calralia Brick", T.Doc.GetElement(m.AppearanceAssetId).Name);
            Assert.Equal("Calralia Brick Hatch", T.Doc.GetElement(m.CutForegroundPatternId).Name);
            Assert.Equal("Calralia Brick Hatch", T.Doc.GetElement(m.SurfaceForegroundPatternId).Name);
            // The user data stored on the material includes its property set by name.
            Assert.Contains("Pset_MaterialCommon", new UserDataStorage(T.Doc).ReadData(m));
            // The value is read through its shared parameter GUID and trimmed before comparing.
            Assert.Equal("0.25", m.get_Parameter(new Guid("0c8f3f4e-5b1a-4f27-8d2c-6a9e1b7d4c21")).AsString().Trim());
        }

        [Fact]
        public void PaletteMakesMaterialPerColour()
        {
            T.NewProject();
            Host.ClickButton("btnPalettes");
            T.Download(Dir("palette"));
            // Each palette colour becomes a material named after it and takes over its RGB values.
            Assert.Equal(new Color(175, 43, 30), Named<Material>("RAL 3000").Color);
            Assert.Equal("RAL", Param(Named<Material>("RAL 5015"), BuiltInParameter.ALL_MODEL_MANUFACTURER));
        }

        [Fact]
        public void LayeredTypeOfEachKind()
        {
            T.NewProject();
            Host.ClickButton("btnSandwiches");
            T.Download(Dir("sandwich"));
            // The same layer set is expected on all four host kinds.
            foreach (var type in new HostObjAttributes[] { Named<WallType>("Calralia Wall"), Named<FloorType>("Calralia Floor"), Named<RoofType>("Calralia Roof"), Named<CeilingType>("Calralia Ceiling") })
            {
                var cs = type.GetCompoundStructure();
                Assert.Equal("Calralia Plaster|Calralia Concrete|Calralia Plaster", Names(cs));
                // There is one core layer: the first and last core index are both 1, between two
                // plaster finishes.
                Assert.Equal(new[] { 1, 1 }, new[] { cs.GetFirstCoreLayerIndex(), cs.GetLastCoreLayerIndex() });
                // Width is held internally in feet and must be 15 once converted to mm.
                Assert.Equal(15, UnitUtils.ConvertFromInternalUnits(cs.GetLayers()[0].Width, UnitTypeId.Millimeters), 6);
                Assert.Equal(MaterialFunctionAssignment.Finish2, cs.GetLayers()[2].Function);
                Assert.Equal("Calralia", Param(type, BuiltInParameter.ALL_MODEL_MANUFACTURER));
                // Each type's stored user data carries its own name.
                Assert.Contains("<name>" + type.Name + "</name>", new UserDataStorage(T.Doc).ReadData(type));
            }
            Assert.Equal(new Color(160, 160, 160), Named<Material>("Calralia Concrete").Color);
        }

        [Fact]
        public void FamilyLoadsItsRfaWithUserData()
        {
            T.NewProject();
            Solveria.Addon.RevitAddon.Instance.OpenCatalogue(AddonCommand.Objects);
            T.Download(Dir("family"));
            var family = Named<Family>("Calralia Door");
            // The family brings exactly one type.
            Assert.Equal("900 x 2100", T.Doc.GetElement(family.GetFamilySymbolIds().Single()).Name);
            Assert.Contains("<name>Calralia Door</name>", new UserDataStorage(T.Doc).ReadData(family));
        }

        [Fact]
        public void DetailDrawingGoesIntoDraftingView()
        {
            T.NewProject();
            Solveria.Addon.RevitAddon.Instance.OpenCatalogue(AddonCommand.CADDetails);
            // The drawing holds a face of no area: DetailFailure dismisses the warning Revit posts for it.
            Assert.DoesNotContain("Revit warning", T.Output(() => T.Download(Dir("detail"))));
            var view = Named<ViewDrafting>("Calralia Detail");
            // The collector is limited to the view's id, so this asserts the DXF instance sits in
            // the drafting view.
            Assert.Equal("detail.dxf", new FilteredElementCollector(T.Doc, view.Id).OfClass(typeof(ImportInstance)).Single().Name);
        }

        [Fact]
        public void BatchWithoutCommandTypesEachFileByItsRoot()
        {
            T.NewProject();
            var addon = Solveria.Addon.RevitAddon.Instance;
            // DoProcessFiles is private, so it is reached by reflection. The empty string stands
            // for no command, and each file's XML root decides whether it becomes a material or a
            // wall type.
            addon.GetType().GetMethod("DoProcessFiles", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(addon, new object[] { Host.UIApplication, new[] { Dir("material/material.xml"), Dir("sandwich/wall.xml") }, "" });
            // Called only for its Single check that the material exists.
            Named<Material>("Calralia Brick");
            Assert.Equal("Calralia Plaster|Calralia Concrete|Calralia Plaster", Names(Named<WallType>("Calralia Wall").GetCompoundStructure()));
        }

        [Fact]
        public void MaterialWithWallSelectedGoesOnChosenLayer()
        {
            var doc = T.NewProject();
            var type = (WallType)doc.GetElement(new ElementId(50));
            Wall wall;
            using (var t = new Transaction(doc, "wall"))
            {
                t.Start();
                // an interior finish without a material, as a layer may be
                var cs = type.GetCompoundStructure();
                // Appends an interior finish 0.05 ft thick with InvalidElementId as its material;
                // marking one interior shell layer keeps it outside the core.
                cs.SetLayers(cs.GetLayers().Concat(new[] { new CompoundStructureLayer(0.05, MaterialFunctionAssignment.Finish2, ElementId.InvalidElementId) }).ToList());
                cs.SetNumberOfShellLayers(ShellLayerType.Interior, 1);
                type.SetCompoundStructure(cs);
                wall = Wall.Create(doc, Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)), type.Id, new ElementId(10), 10, 0, false, false);
                t.Commit();
            }
            Host.ActiveUIDocument.Selection.SetElementIds(new[] { wall.Id });
            string[] rows = null;
            // Registered before the download, whose layer dialog it handles: it records the rows,
            // picks row 2, applies the material and closes the form.
            T.OnNextForm<LayerSelectionForm>(f =>
            {
                var list = (ListView)f.Controls["lvLayers"];
                rows = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                list.Items[2].Selected = true;
                ((Button)f.Controls["btnApplyMaterial"]).PerformClick();
                f.Close();
            });
            Host.ClickButton("btnMaterials");
            T.Download(Dir("material"));
            // The rows start with the added interior layer, shown with an empty name; row 2,
            // Default, is layer 0, which the next line expects to hold the brick.
            Assert.Equal(new[] { "", "Vnitřní hranice nosné části", "Default", "Vnější hranice nosné části" }, rows);
            Assert.Equal("Calralia Brick", T.Doc.GetElement(type.GetCompoundStructure().GetLayers()[0].MaterialId).Name);
        }
    }
}
