/*
 * Tests the SDK layer the add-in builds on: configuration values and language switching in the
 * native core, the user data model for properties and property sets, and HTTP routing to the
 * registered handlers with 404 and 400 answers. Xml is also the user data sample that
 * ExchangeTests sends and checks.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using MelroBex.Addon;
using MelroBex.UserData;
using Newtonsoft.Json.Linq;
using Solveria.Addon;
using Xunit;

namespace Calralia.Tests
{
    /// <summary>Issue 3: the MelroBex SDK through the add-in base and its native core.</summary>
    [Collection("addin")]
    public class SdkTests
    {
        public SdkTests(AddinFixture f) { }

        /// <summary>
        /// Two properties in one set, and Density has an empty description; ExchangeTests looks the
        /// Density value up by its GUID as a parameter.
        /// </summary>
        internal const string Xml = "<UserData><Properties><guid>g-1</guid><name>Brick</name></Properties><PropertySets>"
            + "<PropertySet name=\"Pset_Example\"><Property guid=\"5a1e0000-0000-4000-8000-000000000001\" name=\"Width\" description=\"Layer width\">0.25</Property>"
            + "<Property guid=\"5a1e0000-0000-4000-8000-000000000002\" name=\"Density\" description=\"\">0.5</Property></PropertySet></PropertySets></UserData>";

        [Fact]
        public void ConfigAndLanguageComeFromTheNativeCore()
        {
            var a = RevitAddon.Instance;
            // A non-ASCII value must round-trip unchanged.
            a.SetConfigProperty("SdkTest", "Žluťoučký kůň");
            Assert.Equal("Žluťoučký kůň", a.GetConfigProperty("SdkTest"));
            a.SetConfigProperty("SdkTest", "yes");
            Assert.True(a.GetConfigBoolProperty("SdkTest", false));   // the name reaches native as UTF-16 (LPWStr)
            a.SetConfigProperty("SdkTest", "");
            // An empty value falls back to the default passed in, here true.
            Assert.True(a.GetConfigBoolProperty("SdkTest", true));
            // The core starts in English; the finally block switches back so later tests see
            // English texts.
            Assert.Equal("en", a.Lang);
            Assert.Equal("Cancel", Localization.Get("BtnCancel"));
            int raised = 0;
            EventHandler h = (s, e) => raised++;
            a.OnLocalizationChanged += h;
            try
            {
                // Switching to cs over HTTP must raise OnLocalizationChanged exactly once and
                // change both Lang and the looked-up texts.
                Assert.Equal(200, T.Http("POST", "/language/cs").Code);
                Assert.Equal((1, "cs", "Zrušit"), (raised, a.Lang, Localization.Get("BtnCancel")));
            }
            finally { a.OnLocalizationChanged -= h; T.Http("POST", "/language/en"); }
        }

        [Fact]
        public void UserDataReadsIntoPropertiesAndSetsAndWritesBackUnchanged()
        {
            using (var ud = new SolveriaUserData())
            {
                ud.Set(Xml);
                using (var p = ud.GetProperties())
                {
                    // "name" has one value; "colour" does not appear in Xml, so it is not unique.
                    Assert.True(p.HasUniquePropertyValue("name"));
                    Assert.False(p.HasUniquePropertyValue("colour"));
                }
                var set = Assert.Single(ud.GetPropertySets());
                Assert.Equal("Pset_Example", set.Name);
                Assert.Equal("5a1e0000-0000-4000-8000-000000000001|Width|Layer width|0.25", string.Join("|", set[0].Guid, set[0].Name, set[0].Description, set[0].Value));
                Assert.Equal(2, set.Count);
                // The text written back must match the input structurally.
                Assert.True(XNode.DeepEquals(XElement.Parse(Xml), XElement.Parse(ud.ToString())), ud.ToString());
                // A document cut off mid-element throws FormatException.
                Assert.Throws<FormatException>(() => ud.Set("<UserData><Properties>"));
            }
        }

        [Fact]
        public void ServerRequestsAreAnsweredByTheRegisteredHandlers()
        {
            T.NewProject();
            var (code, body) = T.Http("GET", "/attributes/material?properties=1");
            Assert.Equal(200, code);
            // A new project holds one material: 30, Default.
            Assert.Equal("30 Default", string.Join(",", JObject.Parse(body)["attributes"].Select(m => m["Id"] + " " + m["Name"])));
            Assert.Equal(404, T.Http("GET", "/attributes/colour").Code);
            Assert.Equal(404, T.Http("GET", "/elements/wall/999999").Code);
            // Malformed user data in the body answers 400, while an unknown type or id answers
            // 404.
            Assert.Equal(400, T.Http("PUT", "/attributes/material/30/userdata", "<UserData><Properties>").Code);
        }
    }
}
