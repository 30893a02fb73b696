/*
 * Drives the add-in's print, unit and window sill tools through their dialogs and checks what they
 * report. T.OnNextForm callbacks are registered before the button click that opens the form, and
 * values they capture are asserted after ClickButton returns. Boxes collects the message boxes an
 * action raises. A WinForms timer ticks on the message loop that a modal box runs, so it can read
 * each box and close it while the action is still blocked.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitStandIn;
using TalriTor.SetPrinter;
using Xunit;

namespace Calralia.Tests
{
    [Collection("addin")]
    public class ToolTests
    {
        readonly AddinFixture f;
        public ToolTests(AddinFixture f) { this.f = f; }

        /// <summary>
        /// Searches child controls recursively; Single throws unless exactly one control has that
        /// name.
        /// </summary>
        static Control C(Form f, string name) => f.Controls.Find(name, true).Single();

        /// <summary>Runs the action, closing every MessageBox (under Mono a MessageBoxForm) it opens; returns their texts.</summary>
        static List<string> Boxes(Action act)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The list is copied before closing, because Close changes OpenForms while it is
                // being enumerated.
                foreach (var b in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)b.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(b));
                    b.Close();
                }
            };
            timer.Start();
            // The timer is stopped even when the action throws, so no stray tick closes boxes from
            // later code.
            try { act(); } finally { timer.Stop(); timer.Dispose(); }
            return texts;
        }

        [Fact]
        public void PrintDialogPairsASetWithPrinterAndSettingPrintsItAndRemovesASet()
        {
            Assert.Contains("PDF", PrinterSettings.InstalledPrinters.Cast<string>());   // the CUPS queue of .ci/run
            T.Open("tools/tools.rvt");
            // Earlier jobs are cleared so the assertion below sees only this run's output.
            Host.PrintJobs.Clear();
            List<string> listed = null, msgs = null, back = null;
            T.OnNextForm<PrintForm>(p =>
            {
                // This handler is registered before btnAdd is clicked, because that click opens
                // the EditForm.
                T.OnNextForm<EditForm>(e =>
                {
                    var lb = (ListBox)C(e, "lbSheetSet");
                    listed = lb.Items.Cast<string>().ToList();
                    // Selects the first two sheet sets, which the assertion below expects to be
                    // Plans and Details.
                    lb.SelectedIndices.Add(0); lb.SelectedIndices.Add(1);
                    ((Button)C(e, "btnAdd")).PerformClick();
                });
                ((Button)C(p, "btnAdd")).PerformClick();
                var g = p.DataView;
                var plans = g.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Plans");
                // Column 1 takes the printer and column 2 the print setting; Details is given
                // neither.
                plans.Cells[1].Value = "PDF";
                plans.Cells[2].Value = "A3 Landscape";
                // PerformClick is passed as the action, so the summary box it shows is captured
                // and closed.
                msgs = Boxes(((Button)C(p, "btnPrint")).PerformClick);
                // The current cell marks the Plans row as the one btnRemove takes out, after which
                // ItemList holds just Plans.
                g.CurrentCell = plans.Cells[0];
                ((Button)C(p, "btnRemove")).PerformClick();
                back = p.ItemList.ToList();
                p.Close();
            });
            Assert.Equal(Result.Succeeded, Host.ClickButton("btnSetPrinter"));
            Assert.Equal(new[] { "Plans", "Details" }, listed);
            // The Plans set prints one job per sheet, A101 and A102, each with the chosen printer
            // and setting.
            Assert.Equal(new[] { "A101 Plan -> PDF (A3 Landscape)", "A102 Sections -> PDF (A3 Landscape)" }, Host.PrintJobs.Select(j => j.ToString()));
            // The summary counts one printed set and names Details as not printed.
            Assert.Equal("Sheet sets printed: 1\n\nNot printed: Details", msgs.Single());
            Assert.Equal(new[] { "Plans" }, back);
        }

        [Fact]
        public void PrintDialogWarnsAndClosesOnAProjectWithoutSheetSets()
        {
            T.NewProject();
            Assert.Equal(new[] { "The project has no sheet sets." }, Boxes(() => Assert.Equal(Result.Succeeded, Host.ClickButton("btnSetPrinter"))));
            // After the warning, no print dialog is left open.
            Assert.Empty(Application.OpenForms.OfType<PrintForm>());
        }

        [Fact]
        public void UnitSwitcherTakesAMetricFamilyToImperialAndBack()
        {
            var doc = T.Open("tools/tools.rfa");
            // Each click toggles the family's units, so two clicks bring it back to metric.
            Assert.Equal(new[] { "The document now uses imperial units." }, Boxes(() => Assert.Equal(Result.Succeeded, Host.ClickButton("btnUnitConverter"))));
            Assert.Equal(DisplayUnit.IMPERIAL, doc.DisplayUnitSystem);
            Assert.Equal(new[] { "The document now uses metric units." }, Boxes(() => Assert.Equal(Result.Succeeded, Host.ClickButton("btnUnitConverter"))));
            Assert.Equal(DisplayUnit.METRIC, doc.DisplayUnitSystem);
        }

        [Fact]
        public void WindowSillListsTheWindowsWithTheirSillsInCzech()
        {
            try
            {
                Assert.Equal(200, T.Http("POST", "/language/cs").Code);
                // A restart follows the language change because the English ribbon has no
                // btnWindowSill.
                f.App.OnShutdown(Host.ControlledApplication);
                f.Restart();
                T.Open("tools/tools.rvt");
                var text = T.Output(() => Assert.Equal(Result.Succeeded, Host.ClickButton("btnWindowSill")));
                Assert.Contains("Window Fixed: 900 x 1200 (ID 301): výška parapetu 900 mm", text);
                Assert.Contains("Window Fixed: 900 x 1200 (ID 302): výška parapetu 1500 mm", text);
            }
            finally
            {
                // English is restored and the add-in restarted, so later tests get the English
                // ribbon again.
                T.Http("POST", "/language/en");
                f.App.OnShutdown(Host.ControlledApplication);
                f.Restart();
            }
        }
    }
}
