// Stand-in for Revit 2024 itself (not its API): RevitStandIn.Host plays Revit's part for the start program and the tests. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitStandIn
{
    /// <summary>The session: application, ribbon, active document, queued external events and picks, print jobs.</summary>
    public static partial class Host
    {
        public static Application Application { get; } = new Application();
        public static UIApplication UIApplication { get; } = new UIApplication(Application);
        /// <summary>The one handed to the add-in's OnStartup/OnShutdown (holds the ribbon).</summary>
        public static UIControlledApplication ControlledApplication { get; private set; }
        public static UIDocument ActiveUIDocument { get; private set; }
        public static List<PrintJob> PrintJobs { get; } = new List<PrintJob>();
        /// <summary>Queued picks: an element id, or null for a cancel.</summary>
        internal static readonly Queue<ElementId> picks = new Queue<ElementId>();

        /// <summary>A fresh UIControlledApplication (empty ribbon) for an add-in with this id (the manifest's ClientId).</summary>
        public static UIControlledApplication CreateControlledApplication(Guid addInId = default(Guid)) =>
            ControlledApplication = new UIControlledApplication(new ControlledApplication(Application), new AddInId(addInId));

        /// <summary>Opens a model file (the stand-in's format) and makes it the active document.</summary>
        public static Document OpenDocument(string path) => Activate(Application.OpenDocumentFile(path));
        public static Document NewProject() => Activate(Application.NewProjectDocument(UnitSystem.Metric));
        public static Document Activate(Document doc) { ActiveUIDocument = doc == null ? null : new UIDocument(doc); return doc; }
        public static void RaiseDocumentOpened(Document doc) => ControlledApplication?.ControlledApplication.RaiseDocumentOpened(doc);
        public static void RaiseDocumentCreated(Document doc) => ControlledApplication?.ControlledApplication.RaiseDocumentCreated(doc);

        /// <summary>Runs the external events raised so far; returns how many ran.</summary>
        public static int RunPendingEvents() => ExternalEvent.RunPending(UIApplication);

        public static void QueuePick(ElementId id) => picks.Enqueue(id);
        public static void QueuePickCancel() => picks.Enqueue(null);

        /// <summary>Tabs, panels (titles) and buttons (name: text | tooltip), one a line.</summary>
        public static string DescribeRibbon()
        {
            var sb = new StringBuilder();
            foreach (var tab in ControlledApplication?.tabs ?? Enumerable.Empty<KeyValuePair<string, List<RibbonPanel>>>())
            {
                sb.AppendLine("Tab " + tab.Key);
                foreach (var panel in tab.Value)
                {
                    sb.AppendLine("  Panel " + panel.Title);
                    foreach (var i in panel.items)
                        sb.AppendLine(i == null ? "    ---" : "    " + i.Name + ": " + i.ItemText + " | " + i.ToolTip);
                }
            }
            return sb.ToString();
        }

        public static PushButton FindButton(string name) =>
            ControlledApplication?.tabs.SelectMany(t => t.Value).SelectMany(p => p.items).OfType<PushButton>().FirstOrDefault(b => b.Name == name);

        /// <summary>Clicks a button as Revit does: asks its availability class (with the categories of the selection),
        /// then runs its command on the active document. Failed when the button is missing or unavailable.</summary>
        public static Result ClickButton(string name)
        {
            var b = FindButton(name);
            var uidoc = ActiveUIDocument;
            bool available = b != null;
            if (available && string.IsNullOrEmpty(b.AvailabilityClassName)) available = uidoc != null;
            else if (available)
            {
                var cats = new CategorySet();
                if (uidoc != null) foreach (var id in uidoc.Selection.GetElementIds()) cats.Insert(uidoc.Document.GetElement(id)?.Category);
                available = ((IExternalCommandAvailability)Create(b, b.AvailabilityClassName)).IsCommandAvailable(UIApplication, cats);
            }
            if (!available) { Console.WriteLine("Button '" + name + "' is " + (b == null ? "not on the ribbon." : "not available now.")); return Result.Failed; }
            string message = "";
            var r = ((IExternalCommand)Create(b, b.ClassName)).Execute(new ExternalCommandData(UIApplication), ref message, new ElementSet());
            if (!string.IsNullOrEmpty(message)) Console.WriteLine(name + ": " + message);
            return r;
        }

        static object Create(PushButton b, string className) =>
            System.Reflection.Assembly.LoadFrom(b.AssemblyName).CreateInstance(className) ?? throw new TypeLoadException("Class " + className + " not found in " + b.AssemblyName);
    }

    /// <summary>One PrintManager.SubmitPrint: which view went to which printer with which print setting.</summary>
    public sealed partial class PrintJob
    {
        internal PrintJob(string printer, string printSetting, string view) { Printer = printer; PrintSetting = printSetting; View = view; }
        public string Printer { get; }
        public string PrintSetting { get; }
        public string View { get; }
        public override string ToString() => View + " -> " + Printer + " (" + PrintSetting + ")";
    }
}
