/*
 * Runs the cadastral map import on data folders and checks what lands in a fresh project: the
 * named group of parcel lines and labels on the layout view, one placed image, decimals read the
 * same under any culture, and the textured terrain. Every test goes through Import, which first
 * puts the ortho image into the add-in's texture folder and then hands over the folder. The
 * "addin" collection makes xUnit run these tests one after another, sharing AddinFixture with the
 * other classes. That matters because the tests change shared folders and the process culture.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Visual;
using RevitStandIn;
using Solveria.Common;
using Xunit;

namespace Calralia.Tests
{
    [Collection("addin")]
    public class CadastreTests
    {
        public CadastreTests(AddinFixture f) { }

        /// <summary>Hands data/cadastre (or another folder) to the add-in (the map's image sits in the texture folder, as the catalogue leaves it); returns the console output.</summary>
        static string Import(string folder = null)
        {
            T.NewProject();
            // The true flag overwrites a copy left by an earlier test, so repeated imports don't
            // fail on an existing file.
            File.Copy(T.Data("cadastre/ortho.png"), Solveria.Addon.RevitAddon.Instance.TextureDir + "ortho.png", true);
            return T.Output(() => T.Download(folder ?? T.Data("cadastre")));
        }

        /// <summary>
        /// Collects every element of class E in the active document into an array; callers use
        /// Single on it to assert there is exactly one.
        /// </summary>
        static E[] All<E>() => new FilteredElementCollector(T.Doc).OfClass(typeof(E)).Cast<E>().ToArray();

        [Fact]
        public void MapComesInAsNamedGroupOnLayoutView()
        {
            string output = Import();
            // The map refers to a tree symbol that no loaded family supplies; the import reports
            // it in the output and still completes.
            Assert.Contains("MissingSymbol:BT_Tree", output);
            Assert.Equal("BT_Layout", Host.ActiveUIDocument.ActiveView.Name);
            var group = All<Group>().Single();
            Assert.StartsWith("Map_", group.GroupType.Name);
            var members = group.GetMemberIds().Select(T.Doc.GetElement).ToList();
            var lines = members.OfType<ModelLine>().ToList();
            Assert.Equal(9, lines.Count); // 2 + closed ring of 4 + closed subpath of 3
            Assert.All(lines, l => Assert.Equal("BT_Parcel", l.LineStyle.Name));
            // (1010,2010) less the viewBox origin, shifted by the .transform (5,5): (15,15) m
            Assert.Contains(lines, l => ((LocationCurve)l.Location).Curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(Utils.ConvertMetersToFeet(15), Utils.ConvertMetersToFeet(15), 0)));
            var notes = members.OfType<TextNote>().ToList();
            Assert.Equal(new[] { "© CUZK", "123/4" }, notes.Select(n => n.Text));
            Assert.All(notes, n => Assert.StartsWith("BT_Copyright", T.Doc.GetElement(n.GetTypeId()).Name));
            Assert.Equal(3, notes[0].Width);
            var image = All<ImageInstance>().Single();
            // Width is compared in feet to 6 decimals: 100 m is about 328.083990 ft.
            Assert.Equal(Utils.ConvertMetersToFeet(100), image.Width, 6);
        }

        [Fact]
        public void ImageInBothFoldersComesInOnceAndSymbolFileWithoutItsTypeIsMissing()
        {
            string rvtCopy = Solveria.Addon.RevitAddon.Instance.RvtDir + "ortho.png";
            // Location is the assembly's file path, so the first ".." drops the file name and the
            // second climbs one folder: C:\a\bin\x.dll gives C:\a\Resources\MapSymbols.
            string symbols = Path.GetFullPath(Path.Combine(typeof(TalriTor.Common.LayerSelectionForm).Assembly.Location, "../../Resources/MapSymbols"));
            Directory.CreateDirectory(symbols);
            // The family defines BT_Tree with only an Oak type, so the symbol the map asks for is
            // still reported missing.
            File.WriteAllText(Path.Combine(symbols, "BT_Tree.rfa"), "<RevitModel kind=\"family\" name=\"BT_Tree\" category=\"OST_DetailComponents\"><Element class=\"FamilySymbol\" id=\"10\" name=\"Oak\"/></RevitModel>");
            // The same image now sits in both the project folder and the texture folder; the
            // import must still place it only once.
            File.Copy(T.Data("cadastre/ortho.png"), rvtCopy, true);
            try
            {
                Assert.Contains("MissingSymbol:BT_Tree", Import());
                Assert.Single(All<ImageInstance>());
            }
            finally { File.Delete(rvtCopy); Directory.Delete(symbols, true); }
        }

        [Fact]
        public void DecimalsAreReadWhateverTheCulture()
        {
            // A copy of the map: a shift of 5.5 m, a label turned by 12.5 degrees, an image placed at (3, 4).
            var dir = Path.Combine(Path.GetTempPath(), "calralia_map");
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(T.Data("cadastre"))) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            // Under de-DE the comma is the decimal separator, so "5.5" would be misread if the
            // import parsed with the current culture.
            File.WriteAllText(Path.Combine(dir, "map.transform"), "5.5,5.5");
            File.WriteAllText(Path.Combine(dir, "map.svg"), File.ReadAllText(T.Data("cadastre/map.svg")).Replace("rotate(90)", "rotate(12.5)").Replace("<image ", "<image x=\"3\" y=\"4\" "));
            var culture = CultureInfo.CurrentCulture;
            // Setting DefaultThreadCurrentCulture as well covers threads started during the
            // import; both are reset in finally so later tests in the collection run under the old
            // culture.
            CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try { Import(dir); }
            finally { CultureInfo.CurrentCulture = culture; CultureInfo.DefaultThreadCurrentCulture = null; }
            // The 10 m from the map plus the 5.5 m shift gives the endpoint (15.5, 15.5) m.
            Assert.Contains(All<ModelLine>(), l => ((LocationCurve)l.Location).Curve.GetEndPoint(1).IsAlmostEqualTo(new XYZ(Utils.ConvertMetersToFeet(15.5), Utils.ConvertMetersToFeet(15.5), 0)));
            var note = All<TextNote>().Single(n => n.Text == "123/4");
            // 12.5 degrees is about 0.218166 rad; the label's rotation is compared to 6 decimals.
            Assert.Equal(12.5 * System.Math.PI / 180, ((LocationPoint)note.Location).Rotation, 6);
            var image = XmlParser.DeserializeElement<TalriTor.Cadastre.Objects.Svg>(Path.Combine(dir, "map.svg")).Groups.SelectMany(g => g.Images).Single();
            // The position is read back from the written SVG file, not from the project, to check
            // that the x and y attributes parse as 3 and 4.
            Assert.Equal("3 4", image.GetPosition().X + " " + image.GetPosition().Y);
        }

        [Fact]
        public void TerrainCarriesTextureFollowingTheImage()
        {
            Import();
            var topo = All<TopographySurface>().Single();
            Assert.Equal(5, topo.GetPoints().Count);
            // The terrain's material is found through its material parameter and must be named
            // after the image file.
            var material = (Material)T.Doc.GetElement(topo.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).AsElementId());
            Assert.Equal("ortho", material.Name);
            // AppearanceAssetEditScope needs an open transaction, and the transaction is rolled
            // back at the end, so reading the asset leaves the document unchanged.
            using (var t = new Transaction(T.Doc, "read"))
            using (var scope = new AppearanceAssetEditScope(T.Doc))
            {
                t.Start();
                // The first asset connected to the diffuse property is the bitmap whose path,
                // scale and offsets follow the image.
                var bitmap = (Asset)scope.Start(material.AppearanceAssetId).FindByName("generic_diffuse").GetConnectedProperty(0);
                double Distance(string name) => ((AssetPropertyDistance)bitmap.FindByName(name)).Value;
                Assert.Equal(T.Data("cadastre/ortho.png"), ((AssetPropertyString)bitmap.FindByName(UnifiedBitmap.UnifiedbitmapBitmap)).Value);
                Assert.Equal(10000, Distance(UnifiedBitmap.TextureRealWorldScaleX), 6);
                Assert.Equal(8000, Distance(UnifiedBitmap.TextureRealWorldScaleY), 6);
                // image corner (5,5) m, terrain corner (10,10) m: -5 m in inches
                Assert.Equal(-500 / 2.54, Distance(UnifiedBitmap.TextureRealWorldOffsetX), 6);
                // The same -5 m along Y: -500 cm / 2.54 ≈ -196.85 in.
                Assert.Equal(-500 / 2.54, Distance(UnifiedBitmap.TextureRealWorldOffsetY), 6);
                t.RollBack();
            }
        }
    }
}
