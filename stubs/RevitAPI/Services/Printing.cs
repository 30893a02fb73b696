// Stand-in for Revit 2024's API (Autodesk.Revit.DB printing: PrintManager, PrintSetup, PrintSetting, ViewSheetSet, ViewSet): only the members this project calls. See README.
// Nothing is printed: SubmitPrint records the job (printer, print setting, view) in RevitStandIn.Host.PrintJobs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum PrintRange { Current = 0, Select = 2 }

    public interface IPrintSetting { }

    /// <summary>A named print setting of the document.</summary>
    public partial class PrintSetting : Element, IPrintSetting
    {
        internal PrintSetting(Document document, string name) : base(document) { this.name = name; }
    }

    public partial class ViewSet : IEnumerable
    {
        readonly List<View> list = new List<View>();
        public bool Insert(View item) { if (list.Contains(item)) return false; list.Add(item); return true; }
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>A named set of views and sheets to print.</summary>
    public partial class ViewSheetSet : Element
    {
        internal List<ElementId> viewIds = new List<ElementId>();
        internal ViewSheetSet(Document document, string name, IEnumerable<ElementId> views) : base(document) { this.name = name; viewIds.AddRange(views); }
        public ViewSet Views { get { var s = new ViewSet(); foreach (var v in viewIds.Select(Document.GetElement).OfType<View>()) s.Insert(v); return s; } }
    }

    public partial class PrintSetup
    {
        internal PrintSetup() { }
        public IPrintSetting CurrentPrintSetting { get; set; }
    }

    public partial class PrintManager
    {
        internal PrintManager()
        {
            try { PrinterName = new System.Drawing.Printing.PrinterSettings().PrinterName ?? ""; } catch { PrinterName = ""; }
        }
        public PrintRange PrintRange { get; set; } = PrintRange.Current;
        public string PrinterName { get; private set; }
        public PrintSetup PrintSetup { get; } = new PrintSetup();
        public void SelectNewPrintDriver(string printerName) { PrinterName = printerName; }

        /// <summary>Records the job of one view or sheet.</summary>
        public bool SubmitPrint(View view)
        {
            RevitStandIn.Host.PrintJobs.Add(new RevitStandIn.PrintJob(PrinterName, (PrintSetup.CurrentPrintSetting as Element)?.Name ?? "<In-Session>", view.Name));
            Console.WriteLine("Print: '" + view.Name + "' to '" + PrinterName + "'");
            return true;
        }
    }

    public partial class Document
    {
        PrintManager printManager;
        public PrintManager PrintManager => printManager ?? (printManager = new PrintManager());
        public ICollection<ElementId> GetPrintSettingIds() => AllElements.OfType<PrintSetting>().Select(e => e.Id).ToList();
    }
}
