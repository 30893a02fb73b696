// Stand-in for Revit 2024's API (Autodesk.Revit.UI: applications, commands, external events, ribbon, TaskDialog): only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Imitates the Revit UI API for a console host. Ribbon calls only record tabs, panels and
    /// buttons in lists, which RevitStandIn.Host reads to describe and click them. External events
    /// wait in a static queue until the host drains it rather than running when Revit is idle, and
    /// task dialogs print to the console instead of showing a window.
    /// </summary>
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public partial class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication app) { Application = app; }
        public UIApplication Application { get; set; }
    }

    public partial class UIApplication
    {
        public UIApplication(Application application) { Application = application; }
        public Application Application { get; }
        /// <summary>The document the host made active (RevitStandIn.Host).</summary>
        public UIDocument ActiveUIDocument => RevitStandIn.Host.ActiveUIDocument;
    }

    public partial class UIControlledApplication
    {
        internal readonly List<KeyValuePair<string, List<RibbonPanel>>> tabs = new List<KeyValuePair<string, List<RibbonPanel>>>();
        internal UIControlledApplication(ControlledApplication app, AddInId addInId) { ControlledApplication = app; ActiveAddInId = addInId; }
        public ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId { get; }

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("tabName is empty.");
            if (tabs.Any(t => t.Key == tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("Tab \"" + tabName + "\" already exists.");
            tabs.Add(new KeyValuePair<string, List<RibbonPanel>>(tabName, new List<RibbonPanel>()));
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var tab = tabs.FirstOrDefault(t => t.Key == tabName).Value;
            if (tab == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Tab \"" + tabName + "\" can't be found.");
            if (tab.Any(p => p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("Panel \"" + panelName + "\" already exists.");
            var panel = new RibbonPanel(panelName);
            tab.Add(panel);
            return panel;
        }
    }

    public partial class UIDocument
    {
        public UIDocument(Document document) { Document = document; Selection = new Selection.Selection(this); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
    }

    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2 }

    /// <summary>Raise queues the handler; the host runs the queue (RevitStandIn.Host.RunPendingEvents) on its main thread.</summary>
    public partial class ExternalEvent : IDisposable
    {
        static readonly Queue<ExternalEvent> queue = new Queue<ExternalEvent>();
        readonly IExternalEventHandler handler;
        bool disposed;
        ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }
        public static ExternalEvent Create(IExternalEventHandler handler) =>
            new ExternalEvent(handler ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("handler"));
        bool pending;
        public ExternalEventRequest Raise()
        {
            lock (queue)
            {
                if (disposed) return ExternalEventRequest.Denied;
                if (pending) return ExternalEventRequest.Pending;
                pending = true;
                queue.Enqueue(this);
                return ExternalEventRequest.Accepted;
            }
        }
        public void Dispose() { lock (queue) disposed = true; }

        internal static int RunPending(UIApplication app)
        {
            int count;
            lock (queue) count = queue.Count;
            for (int i = 0; i < count; i++)
            {
                ExternalEvent e;
                lock (queue) { e = queue.Dequeue(); e.pending = false; if (e.disposed) continue; }
                try { e.handler.Execute(app); }
                catch (Exception ex) { Console.WriteLine("External event '" + e.handler.GetName() + "' failed: " + ex.Message); }
            }
            return count;
        }
    }

    // --- ribbon ---
    public enum ContextualHelpType { Url = 2, ChmFile = 3 }

    /// <summary>Stand-in: there is no help viewer, so the help is not kept.</summary>
    public partial class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { }
    }

    public abstract partial class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
    }

    public abstract partial class ButtonData : RibbonItemData
    {
        internal ButtonData(string name, string text) : base(name) { Text = text; }
    }

    public partial class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public partial class RibbonItem
    {
        internal RibbonItem(RibbonItemData data) { Name = data.Name; ItemText = data.Text; }
        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        /// <summary>
        /// The body is empty here, whereas Revit attaches the help to the item so that pressing F1
        /// over it opens the given URL or help file.
        /// </summary>
        public void SetContextualHelp(ContextualHelp contextualHelp) { }
    }

    public partial class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data) : base(data) { }
        /// <summary>Stand-in: a System.Drawing image (Revit takes a WPF ImageSource).</summary>
        public System.Drawing.Image LargeImage { get; set; }
    }

    public partial class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data) { AssemblyName = data.AssemblyName; ClassName = data.ClassName; }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public partial class RibbonPanel
    {
        /// <summary>Items in order; null stands for a separator.</summary>
        internal readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; Title = name; }
        public string Name { get; }
        public string Title { get; set; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (items.Any(i => i != null && i.Name == itemData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named \"" + itemData.Name + "\" already exists in the panel.");
            // Only push buttons are supported; other item data throws here, although Revit's
            // AddItem also accepts pulldown buttons, split buttons, radio button groups, combo
            // boxes and text boxes.
            var item = itemData is PushButtonData pb ? new PushButton(pb) : throw new Autodesk.Revit.Exceptions.ArgumentException("Unsupported item data.");
            items.Add(item);
            return item;
        }
        public void AddSeparator() => items.Add(null);
    }

    // --- TaskDialog: written to the console ---
    public enum TaskDialogIcon { TaskDialogIconWarning = 4 }
    public enum TaskDialogResult { Close = 8 }

    public partial class TaskDialog
    {
        public TaskDialog(string title) { Title = title; }
        public string Title { get; }
        public string MainInstruction { get; set; }
        public TaskDialogIcon MainIcon { get; set; }

        /// <summary>Stand-in: prints the dialog, which has only its Close button.</summary>
        public TaskDialogResult Show()
        {
            Console.WriteLine("TaskDialog [" + Title + "] " + MainInstruction);
            return TaskDialogResult.Close;
        }
        public static TaskDialogResult Show(string title, string mainInstruction) => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
    }
}
