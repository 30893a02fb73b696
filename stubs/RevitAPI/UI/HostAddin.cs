// Stand-in for Revit 2024 itself (not its API): loading an add-in from its manifest, as Revit does at start. See README.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Autodesk.Revit.UI;

namespace RevitStandIn
{
    public static partial class Host
    {
        /// <summary>Makes sure the host's Revit.ini exists (App.SetTexturesPath edits it), loads the application
        /// named by the manifest (Revit's .addin format) and calls its OnStartup.</summary>
        public static IExternalApplication StartAddin(string manifestPath)
        {
            var ini = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Autodesk\Revit\" + Application.VersionName + @"\Revit.ini";
            if (!File.Exists(ini))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ini)));
                File.WriteAllText(ini, "[Directories]\r\nProjectPath=\r\n", Encoding.Unicode);
            }
            var addIn = XDocument.Load(manifestPath).Root.Elements("AddIn").First(a => (string)a.Attribute("Type") == "Application");
            var assembly = System.Reflection.Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), (string)addIn.Element("Assembly")));
            var app = (IExternalApplication)Activator.CreateInstance(assembly.GetType((string)addIn.Element("FullClassName"), true));
            Console.WriteLine("OnStartup: " + app.OnStartup(CreateControlledApplication(Guid.Parse((string)addIn.Element("ClientId")))));
            return app;
        }
    }
}
