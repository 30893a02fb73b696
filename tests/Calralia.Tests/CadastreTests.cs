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

        /// <summary>Hands data/cadastre to the add-in (the map's image sits in the texture folder, as the catalogue leaves it); returns the console output.</summary>
        static string Import()
        {
            T.NewProject();
            File.Copy(T.Data("cadastre/ortho.png"), Solveria.Addon.RevitAddon.Instance.TextureDir + "ortho.png", true);
            return T.Output(() => T.Download(T.Data("cadastre")));
        }

        static E[] All<E>() => new FilteredElementCollector(T.Doc).OfClass(typeof(E)).Cast<E>().ToArray();

        [Fact]
        public void MapComesInAsNamedGroupOnLayoutView()
        {
            string output = Import();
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
            Assert.Equal(Utils.ConvertMetersToFeet(100), image.Width, 6);
        }

        [Fact]
        public void TerrainCarriesTextureFollowingTheImage()
        {
            Import();
            var topo = All<TopographySurface>().Single();
            Assert.Equal(5, topo.GetPoints().Count);
            var material = (Material)T.Doc.GetElement(topo.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).AsElementId());
            Assert.Equal("ortho", material.Name);
            using (var t = new Transaction(T.Doc, "read"))
            using (var scope = new AppearanceAssetEditScope(T.Doc))
            {
                t.Start();
                var bitmap = (Asset)scope.Start(material.AppearanceAssetId).FindByName("generic_diffuse").GetConnectedProperty(0);
                double Distance(string name) => ((AssetPropertyDistance)bitmap.FindByName(name)).Value;
                Assert.Equal(T.Data("cadastre/ortho.png"), ((AssetPropertyString)bitmap.FindByName(UnifiedBitmap.UnifiedbitmapBitmap)).Value);
                Assert.Equal(10000, Distance(UnifiedBitmap.TextureRealWorldScaleX), 6);
                Assert.Equal(8000, Distance(UnifiedBitmap.TextureRealWorldScaleY), 6);
                // image corner (5,5) m, terrain corner (10,10) m: -5 m in inches
                Assert.Equal(-500 / 2.54, Distance(UnifiedBitmap.TextureRealWorldOffsetX), 6);
                Assert.Equal(-500 / 2.54, Distance(UnifiedBitmap.TextureRealWorldOffsetY), 6);
                t.RollBack();
            }
        }
    }
}
