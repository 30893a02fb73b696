/*
 * Wraps the document's Revit PrintManager to list installed printers, print settings and
 * view/sheet sets by name, and to print one set. Each list property builds a new list on every
 * read and returns null instead of an empty list; PrintForm uses this null to detect a project
 * without sets or settings. Print selects the driver, passes the setting name to SetPrintSetting
 * and then submits each view of the matching set one at a time.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace TalriTor.SetPrinter
{
    public partial class PrintMgr
    {
        private Document doc;
        private PrintManager printManager;
        private string defaultPrinter;

        public PrintMgr(Document doc)
        {
            this.doc = doc;
            printManager = doc.PrintManager;
            // The range is set once for the manager's lifetime, so each SubmitPrint in Print uses
            // the Select range.
            printManager.PrintRange = Autodesk.Revit.DB.PrintRange.Select;
            // Captures the printer that was active when the manager was created, before Print
            // switches drivers.
            defaultPrinter = printManager.PrinterName;
        }

        private string DefaultPrinter
        {
            get { return defaultPrinter; }
        }

        public List<string> InstalledPrinterNames
        {
            get
            {
                PrinterSettings.StringCollection col = PrinterSettings.InstalledPrinters;

                string[] names = new string[col.Count];
                // Through ICollection: Mono does not implement StringCollection.CopyTo(string[], int).
                ((System.Collections.ICollection)col).CopyTo(names, 0);

                List<string> list = new List<string>();
                foreach (string name in names)
                {
                    list.Add(name);
                }

                // Null when no printers are installed.
                return list.Count == 0 ? null : list;
            }
        }

        public List<string> PrintSettingNames
        {
            get
            {
                ICollection<ElementId> settingIds = doc.GetPrintSettingIds();

                ElementId[] ids = new ElementId[settingIds.Count];
                settingIds.CopyTo(ids, 0);

                List<string> list = new List<string>();
                foreach (ElementId id in ids)
                {
                    // Each id is resolved to its element to read the setting's name.
                    list.Add(doc.GetElement(id).Name);
                }

                return list.Count == 0 ? null : list;
            }
        }

        public List<string> ViewSheetSetNames
        {
            get
            {
                IEnumerable<ViewSheetSet> setList = new FilteredElementCollector(doc).OfClass(typeof(ViewSheetSet)).Cast<ViewSheetSet>();

                List<string> list = new List<string>();
                foreach (var set in setList)
                {
                    list.Add(set.Name);
                }

                return list.Count == 0 ? null : list;
            }
        }

        private void SelectPrinter(string name)
        {
            printManager.SelectNewPrintDriver(name);
        }

        public void Print(string printerName, string viewSheetSetName, string printSettingName)
        {
            // The printer is chosen before the setting is applied, and both happen before any view
            // is submitted.
            SelectPrinter(printerName);
            SetPrintSetting(printSettingName);

            IEnumerable<ViewSheetSet> setList = new FilteredElementCollector(doc).OfClass(typeof(ViewSheetSet)).Cast<ViewSheetSet>();

            foreach (var set in setList)
            {
                // This is an exact, case-sensitive match. Every set with that name is printed,
                // because the loop continues after the first match.
                if (set.Name.Equals(viewSheetSetName))
                {
                    foreach (View view in set.Views)
                    {
                        printManager.SubmitPrint(view);
                    }
                }
            }
        }
    }
}
