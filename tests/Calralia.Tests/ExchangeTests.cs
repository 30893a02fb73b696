/*
 * Exercises the add-in's HTTP interface over a fixed sample model: listing and reading elements
 * and attributes, storing material user data and project data, and deleting a wall. It also covers
 * the IFC export decoration and the Forge spec code table. The constructor reopens
 * exchange/model.rvt, and xUnit builds a new instance for each test, so every test starts from the
 * unchanged model even after another one deletes a wall. Get, Ids and Vals turn JSON answers into
 * joined strings so one assertion can check many fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using RevitStandIn;
using Solveria.Common;
using Xunit;

namespace Calralia.Tests
{
    /// <summary>Issue 4 (DESIGN jobs 5 and 6): model exchange with the catalogue through the native core, IFC decoration.</summary>
    [Collection("addin")]
    public class ExchangeTests
    {
        readonly AddinFixture f;
        public ExchangeTests(AddinFixture f) { this.f = f; T.Open("exchange/model.rvt"); }

        static JToken Get(string path)
        {
            // Any answer other than 200 fails the test with the path, code and body in the
            // message.
            var (code, body) = T.Http("GET", path);
            Assert.True(code == 200, path + ": " + code + " " + body);
            return JToken.Parse(body);
        }
        /// <summary>
        /// Ids are sorted as strings, so "100" comes before "2".
        /// </summary>
        static string Ids(string kind) => string.Join(",", Get("/elements/" + kind).Select(t => (string)t).OrderBy(s => s));
        /// <summary>
        /// Doubles are rounded to 4 places and printed with the current culture; other tokens are
        /// cast to string, and a missing path gives null, which Join writes as empty. An area of
        /// 17.38999 prints as 17.39.
        /// </summary>
        static string Vals(JToken t, params string[] paths) => string.Join("|", paths.Select(p => t.SelectToken(p) is JValue v && v.Value is double d ? Math.Round(d, 4).ToString() : (string)t.SelectToken(p)));

        [Fact]
        public void ElementsAreListedAndRead()
        {
            // The kinds come in this order: wall, slab, roof, object, door, window, opening, zone.
            // Only the wall kind lists several ids.
            Assert.Equal("100,101,102,103|110|120|320|300|310|330|400", string.Join("|", new[] { "wall", "slab", "roof", "object", "door", "window", "opening", "zone" }.Select(Ids)));
            var wall = Get("/elements/wall/100");
            Assert.Equal("0|0|5|0|3|0.3|5|1.5|True|20", Vals(wall, "Placement.BegX", "Placement.BegY", "Placement.EndX", "Placement.EndY", "Placement.Height",
                "Placement.Thickness", "Quantities.Length.Max", "Quantities.Area", "Attributes.HasDoor", "Attributes.Structure.StructureId"));
            Assert.Equal("0.2|0|21", Vals(Get("/elements/slab/110"), "Placement.Thickness", "Placement.Level", "Attributes.Structure.StructureId"));
            Assert.Equal("3|22", Vals(Get("/elements/roof/120"), "Placement.Level", "Attributes.Structure.StructureId"));
            Assert.Equal("220|1|3", Vals(Get("/elements/object/320"), "Attributes.ObjectId", "Placement.PosX", "Placement.PosY"));
            var door = Get("/elements/door/300");
            Assert.Equal("100|2.5|0.9|2.1", Vals(door, "Attributes.HostId", "Placement.PosX", "Quantities.Width", "Quantities.Height"));
            // the instance transform is applied once: the door's solid stays around x = 2.5 m
            var xs = door.SelectTokens("Geometry.Shapes[*].Faces[*].Outline.Points[*].X").Select(x => (double)x).ToList();
            Assert.NotEmpty(xs);
            Assert.All(xs, x => Assert.InRange(x, 2.0, 3.0));
            Assert.Equal("101|0.9|90|1.2", Vals(Get("/elements/window/310"), "Attributes.HostId", "Placement.SillHeight", "Placement.Angle", "Quantities.Width"));
            Assert.Equal("103|1|1", Vals(Get("/elements/opening/330"), "Attributes.HostId", "Placement.SillHeight", "Quantities.Area"));
            var zone = Get("/elements/zone/400");
            Assert.Equal("101|17.39|4", Vals(zone, "Attributes.RoomNr", "Quantities.Area", "Quantities.Corners"));
            // Zone 400 is bounded by all four walls and lists door 300 and window 310.
            Assert.Equal("100,101,102,103", string.Join(",", zone.SelectTokens("Placement.RelatedWallParts[*].Wall").Select(t => (string)t).OrderBy(s => s)));
            Assert.Equal("300|310", string.Join(",", zone["Placement"]["RelatedDoors"]) + "|" + string.Join(",", zone["Placement"]["RelatedWindows"]));
        }

        [Fact]
        public void ZoneListsEachOpeningOnceAndBareLayerIsQuantified()
        {
            // Wall 104 stands 1.5 m into the room from wall 100 at x = 1 m, so wall 100 bounds the room in two segments;
            // the exterior layer of Brick 300 has no material, nor has the wall category.
            var model = File.ReadAllText(T.Data("exchange/model.rvt"))
                .Replace("<Layer function=\"Finish1\" width=\"0.328083989501312\" material=\"31\"/>", "<Layer function=\"Finish1\" width=\"0.328083989501312\"/>")
                .Replace("<Element class=\"Floor\"", "<Element class=\"Wall\" id=\"104\" type=\"20\" level=\"10\" height=\"9.84251968503937\"><Curve kind=\"Line\" start=\"3.28083989501312,0,0\" end=\"3.28083989501312,4.92125984251969,0\"/></Element>\n  <Element class=\"Floor\"");
            // The model is stored in feet: 0.328083989501312 ft is 0.1 m, 3.28083989501312 ft is 1
            // m, 4.92125984251969 ft is 1.5 m and 9.84251968503937 ft is 3 m. Wall 104 is inserted
            // ahead of the first Floor element.
            var path = Path.Combine(Path.GetTempPath(), "calralia_split.rvt");
            File.WriteAllText(path, model);
            // Opening the edited copy and raising the opened event makes the requests below answer
            // from this copy.
            Host.RaiseDocumentOpened(Host.OpenDocument(path));
            var zone = Get("/elements/zone/400");
            // Wall 104 splits wall 100's room edge in two, so wall 100 appears twice while the
            // door and the window are still listed once.
            Assert.Equal(2, zone.SelectTokens("Placement.RelatedWallParts[?(@.Wall == '100')]").Count());
            Assert.Equal("300|310", string.Join(",", zone["Placement"]["RelatedDoors"]) + "|" + string.Join(",", zone["Placement"]["RelatedWindows"]));
            var layers = Get("/elements/wall/100?details=32")["CompositeQuantities"]["Layers"];
            Assert.Equal(new[] { "-1", "30" }, layers.Select(l => (string)l["BuildingMaterialId"]));   // the bare layer: "-1", no quantities
            // The layer without a material is still listed, with zero volume.
            Assert.Equal(0.0, (double)layers[0]["Volume"]);
        }

        [Fact]
        public void AttributesAreListedAndRead()
        {
            string Names(string type) => string.Join(",", Get("/attributes/" + type)["attributes"].Select(a => (string)a["Name"]));
            // Names of materials, objects, sandwiches and stories, in that order.
            Assert.Equal("Brick,Plaster|Door,Window,Chair|Brick 300,Slab 200,Roof 200,Ceiling 50|Level 1,Level 2", string.Join("|", new[] { "material", "object", "sandwich", "story" }.Select(Names)));
            var layers = Get("/attributes/sandwich/20")["attributes"]["Layers"];
            // 0.1 m matches the 0.328 ft Finish1 layer; material 30 forms the 0.2 m core.
            Assert.Equal("31 0.1 Variable,30 0.2 Core", string.Join(",", layers.Select(l => l["BuildingMaterial"] + " " + l["Thickness"] + " " + l["Flags"])));
            Assert.Equal("Level 2|3", Vals(Get("/attributes/story/11"), "Name", "Level"));
        }

        [Fact]
        public void MaterialUserDataIsStoredAndItsPropertiesImported()
        {
            Assert.Equal(200, T.Http("PUT", "/attributes/material/30/userdata", SdkTests.Xml).Code);
            // XNode.DeepEquals compares structure and values, so the stored XML must come back
            // unchanged.
            Assert.True(XNode.DeepEquals(XElement.Parse(SdkTests.Xml), XElement.Parse(Get("/attributes/material/30")["userData"].ToString())));
            var m = T.Doc.GetElement(new ElementId(30L));
            // The property name keeps the leading space, so the parameter is found under " Width".
            Assert.Equal(" 0.25", m.LookupParameter(" Width")?.AsString());                                  // named with the leading space
            Assert.Equal(0.5, m.get_Parameter(new Guid("5a1e0000-0000-4000-8000-000000000002")).AsDouble());  // a Double stored as it is
        }

        [Fact]
        public void WallIsDeleted()
        {
            var (code, body) = T.Http("DELETE", "/elements/wall/100");
            Assert.Equal(200, code);
            Assert.Null(T.Doc.GetElement(new ElementId(100L)));
            // Only the deleted id disappears from the wall list.
            Assert.Equal("101,102,103", Ids("wall"));
        }

        [Fact]
        public void ProjectDataIsStoredAndRead()
        {
            Assert.Equal(200, T.Http("PUT", "/projectdata/sync/walls", "{\"a\":1}").Code);
            Assert.Equal("{\"a\":1}", T.Http("GET", "/projectdata/sync/walls").Body);
            // A key that was never written still answers 200, with an empty body.
            Assert.Equal((200, ""), T.Http("GET", "/projectdata/sync/doors"));
        }

        [Fact]
        public void IfcExportIsDecorated()
        {
            var path = Path.Combine(Path.GetTempPath(), "calralia_export.ifc");
            File.WriteAllText(path, "ISO-10303-21;\nHEADER;\n");
            // DecorateIfcExport is called by reflection on the add-in object the fixture holds,
            // passing the UI application, the file path, a format name and true.
            var result = (string)f.App.GetType().GetMethod("DecorateIfcExport").Invoke(f.App, new object[] { Host.UIApplication, path, "IFC", true });
            Assert.Equal(Path.Combine(Path.GetTempPath(), "calralia_export_decorated.ifc"), result);
            // The decorated copy replaces the source: the original path no longer exists.
            Assert.False(File.Exists(path));
            // The marker comment goes right after the first line of the file.
            Assert.Equal(new[] { "ISO-10303-21;", "/* decorated by Calralia */", "HEADER;" }, File.ReadAllLines(result));
            File.Delete(result);
        }

        [Fact]
        public void ForgeParameterCodesAreNotRepeats()
        {
            // Codes 15, 201 and 154 each map to a different spec type.
            Assert.Equal(SpecTypeId.Int.NumberOfPoles, ImportCommon.GetForgeParameter(15));
            Assert.Equal(SpecTypeId.SurfaceAreaPerUnitLength, ImportCommon.GetForgeParameter(201));
            Assert.Equal(SpecTypeId.AreaSpringCoefficient, ImportCommon.GetForgeParameter(154));
        }
    }
}
