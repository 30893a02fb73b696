/*
 * Checks, through the shared "addin" fixture, what the add-in does at startup and shutdown. At
 * startup it builds four ribbon panels with the expected buttons, loads its anchor assembly,
 * writes its texture folder into Revit.ini and registers updaters. Catalogue buttons open pages
 * that GET /status reports as JSON fragments, and a language switch retitles the ribbon. Tests
 * that call OnShutdown end with f.Restart so later tests in the collection get a running add-in
 * again.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using RevitStandIn;
using Xunit;

namespace Calralia.Tests
{
    /// <summary>
    /// xUnit shares one AddinFixture across this collection and runs its tests one at a time, which
    /// matters because they change the same ini file and language.
    /// </summary>
    [Collection("addin")]
    public class StartTests
    {
        readonly AddinFixture f;
        public StartTests(AddinFixture f) { this.f = f; }

        static string Page() => T.Http("GET", "/status").Body;

        [Fact]
        public void StartupBuildsTheTabLoadsTheLibraryAndRegistersTheTextureFolder()
        {
            var ribbon = Host.DescribeRibbon();
            // Panel lines in the ribbon description are indented by two spaces, so only those
            // lines are counted.
            Assert.Equal(4, ribbon.Split('\n').Count(l => l.StartsWith("  Panel ")));
            foreach (var b in new[] { "btnMaterials", "btnSandwiches", "btnPalettes", "btnWindLoad", "btnCatalogueSettings",
                                      "btnDoorOrientation", "btnLayers", "btnSetPrinter", "btnUnitConverter", "btnSettings" })
                Assert.NotNull(Host.FindButton(b));
            Assert.Null(Host.FindButton("btnWindowSill"));   // English: no window sill tool
            Assert.Contains(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "solveria-revit-anchor-2024");
            // The ini path is the roaming AppData folder plus
            // Autodesk\Revit\<VersionName>\Revit.ini.
            var ini = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Autodesk\Revit\" + Host.Application.VersionName + @"\Revit.ini";
            Assert.Contains(Solveria.Addon.RevitAddon.Instance.TextureDir, File.ReadAllText(ini));
            Assert.NotEmpty(UpdaterRegistry.GetRegisteredUpdaterInfos());
        }

        [Fact]
        public void TextureFolderGoesInFrontOfTheKeysValueAlone()
        {
            var ini = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Autodesk\Revit\" + Host.Application.VersionName + @"\Revit.ini";
            // The add-in is shut down before the ini is overwritten, so the Restart below runs
            // startup again against the hand-written UTF-16 file.
            f.App.OnShutdown(Host.ControlledApplication);
            File.WriteAllText(ini, "[Directories]\r\nAdditionalRenderAppearancePaths=C:\\Tex\r\nDataLibraryLocations=C:\\Tex\r\n", System.Text.Encoding.Unicode);
            f.Restart();
            // Only AdditionalRenderAppearancePaths changes, so C:\Tex becomes <TextureDir>|C:\Tex,
            // while DataLibraryLocations keeps the same C:\Tex value and line order and CRLF
            // endings are kept.
            Assert.Equal("[Directories]\r\nAdditionalRenderAppearancePaths=" + Solveria.Addon.RevitAddon.Instance.TextureDir + "|C:\\Tex\r\nDataLibraryLocations=C:\\Tex\r\n", File.ReadAllText(ini));
        }

        [Theory]
        [InlineData("btnMaterials", "materials")]
        [InlineData("btnSandwiches", "sandwiches")]
        [InlineData("btnPalettes", "rals")]
        [InlineData("btnWindLoad", "windload")]
        [InlineData("btnCatalogueSettings", "settings")]
        public void CatalogueButtonsOpenTheirPage(string button, string page)
        {
            Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, Host.ClickButton(button));
            // The page change is only checked after queued host events are run.
            Host.RunPendingEvents();
            Assert.Contains("\"page\":\"" + page + "\"", Page());
            Assert.Contains("\"window\":\"shown\"", Page());
        }

        [Fact]
        public void SettingsToolOpensTheSettingsPage()
        {
            Host.ClickButton("btnMaterials");
            // Settings is clicked after Materials, so the test shows it switches an already open
            // page.
            Host.ClickButton("btnSettings");
            Host.RunPendingEvents();
            Assert.Contains("\"page\":\"settings\"", Page());
        }

        [Fact]
        public void LanguageChangeRetitlesPanelsAndButtons()
        {
            try
            {
                // The finally block restores English even if an assertion fails, since the shared
                // fixture would otherwise keep Czech titles for later tests.
                Assert.Equal(200, T.Http("POST", "/language/cs").Code);
                var ribbon = Host.DescribeRibbon();
                Assert.Contains("Panel Katalogy", ribbon);
                Assert.Contains("btnMaterials: Materiály", ribbon);
            }
            finally { T.Http("POST", "/language/en"); }
            Assert.Contains("btnMaterials: Materials", Host.DescribeRibbon());
        }

        [Fact]
        public void ShutdownUnregistersTheTools()
        {
            // A tool is opened first, so unregistering is checked with the add-in in use.
            Host.ClickButton("btnMaterials");
            f.App.OnShutdown(Host.ControlledApplication);
            try { Assert.Empty(UpdaterRegistry.GetRegisteredUpdaterInfos()); }
            finally { f.Restart(); }
        }
    }
}
