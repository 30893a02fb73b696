// The start program (host example): stands in for Revit 2024 starting the add-in. See README.
// Usage: mono RevitHost.exe [model.rvt]   then type commands (help lists them).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitStandIn;

namespace RevitHost
{
    /// <summary>
    /// Console loop that stands in for a Revit session. It starts the add-in from its manifest,
    /// then opens the model named on the command line or a new project. Typed commands replace
    /// ribbon clicks and mouse picks, and queued external events run every 20 ms and after each
    /// command, where Revit would run them when it is idle.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // The add-in manifest ships beside the add-in; Host.StartAddin also makes sure the host's Revit.ini exists.
            var app = Host.StartAddin(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TalriTor.addin"));

            var doc = args.Length > 0 ? Host.OpenDocument(args[0]) : Host.NewProject();
            if (args.Length > 0) Host.RaiseDocumentOpened(doc); else Host.RaiseDocumentCreated(doc);
            Console.WriteLine("Document: " + doc.Title);
            Console.Write(Host.DescribeRibbon());

            // stdin is read on a background thread; this (STA) thread runs external events and window messages meanwhile.
            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            Console.Write("> ");
            while (!lines.IsCompleted)
            {
                Host.RunPendingEvents();
                System.Windows.Forms.Application.DoEvents();
                if (!lines.TryTake(out var line, 20)) continue;
                try { if (!Run(line.Trim())) break; }
                catch (Exception ex) { Console.WriteLine("Error: " + (ex.InnerException ?? ex).Message); }
                Host.RunPendingEvents();
                Console.Write("> ");
            }
            Console.WriteLine("OnShutdown: " + app.OnShutdown(Host.ControlledApplication));
            return 0;
        }

        static bool Run(string line)
        {
            var doc = Host.ActiveUIDocument?.Document;
            var cmd = line.Split(new[] { ' ' }, 2);
            var arg = cmd.Length > 1 ? cmd[1].Trim() : "";
            switch (cmd[0])
            {
                case "": break;
                case "quit": return false;
                case "ribbon": Console.Write(Host.DescribeRibbon()); break;
                case "click": Console.WriteLine("Result: " + Host.ClickButton(arg)); break;
                case "pick":
                    if (arg == "cancel") Host.QueuePickCancel(); else Host.QueuePick(new ElementId(long.Parse(arg)));
                    break;
                case "select":
                    // Selects as a Revit user does before a command; "select" alone clears the selection.
                    Host.ActiveUIDocument.Selection.SetElementIds(arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => new ElementId(long.Parse(s))).ToList());
                    Console.WriteLine("Selected: " + Host.ActiveUIDocument.Selection.GetElementIds().Count);
                    break;
                case "list":
                    foreach (var e in new FilteredElementCollector(doc))
                        if (arg == "" || TypeNames(e).Contains(arg, StringComparer.OrdinalIgnoreCase))
                            Console.WriteLine(e.Id + "\t" + e.GetType().Name + "\t" + e.Name);
                    break;
                case "params":
                    var el = doc.GetElement(new ElementId(long.Parse(arg)));
                    if (el == null) { Console.WriteLine("No element " + arg); break; }
                    foreach (Parameter p in el.Parameters)
                        Console.WriteLine(p.Definition.Name + " = " + (p.StorageType == StorageType.String ? p.AsString() : p.AsValueString()));
                    break;
                default:
                    Console.WriteLine("Commands: ribbon | click <button name> | pick <element id> | pick cancel | select [<element id> ...] | list [class] | params <element id> | help | quit");
                    break;
            }
            return true;
        }

        static string[] TypeNames(Element e)
        {
            var names = new System.Collections.Generic.List<string>();
            for (var t = e.GetType(); t != typeof(object); t = t.BaseType) names.Add(t.Name);
            return names.ToArray();
        }
    }
}
