/*
 * Adds a ribbon button whose command switches the active Revit document between metric and
 * imperial units. AddCmdButton creates the button, points it at CmdUnitConverter in this assembly,
 * sets its image and availability class, then applies localized text. The command reads the
 * document's display unit system, builds Units for the other system, applies them in a transaction
 * and reports the result.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Solveria.Common;

using TalriTor.Common;
#endregion

namespace TalriTor.UnitConverter
{
    public class AppUnitConverter : IApp
    {
        /// <summary>
        /// Kept so UpdateLocalization can relabel the button after it is created.
        /// </summary>
        PushButton mainButton;
        readonly string btnName = "btnUnitConverter";
        readonly string btnHelpFile = "";

        public void AddCmdButton(RibbonPanel panel)
        {
            // The internal name also serves as placeholder text until UpdateLocalization
            // overwrites it below.
            mainButton = panel.AddItem(new PushButtonData(btnName, btnName, Assembly.GetExecutingAssembly().Location, typeof(CmdUnitConverter).FullName)) as PushButton;
            mainButton.LargeImage = Utils.ConvertFromImage(Properties.Resources.unitConverter);
            mainButton.AvailabilityClassName = typeof(CmdAvailableFamily).FullName;
            if (File.Exists(btnHelpFile))
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.Url, btnHelpFile);
                mainButton.SetContextualHelp(ch);
            }
            UpdateLocalization();
        }

        public void RegisterApp(UIControlledApplication a)
        {
        }

        public void UnregisterApp(UIControlledApplication a)
        {
        }
        public void UpdateLocalization()
        {
            // Skips relabelling when this is called before AddCmdButton has created the button.
            if (mainButton != null)
            {
                mainButton.ItemText = Solveria.LocalizedStrings.BtnUnitSwitcher;
                mainButton.ToolTip = Solveria.LocalizedStrings.BtnUnitSwitcherTooltip;
            }
        }
    }


    [Transaction(TransactionMode.Manual)]
    public class CmdUnitConverter : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;

            DisplayUnit displayUnit = doc.DisplayUnitSystem;

            Units units;
            string typeText = "";
            // Only METRIC switches to imperial; any other display unit value switches to metric.
            if (displayUnit == DisplayUnit.METRIC)
            {
                // A new Units built from a UnitSystem carries that system's default settings, and
                // these replace the document's current Units as a whole.
                units = new Units(UnitSystem.Imperial);
                typeText = Solveria.LocalizedStrings.MsgUnitImperial;

            }
            else
            {
                units = new Units(UnitSystem.Metric);
                typeText = Solveria.LocalizedStrings.MsgUnitMetric;
            }

            using (var trans = new Transaction(doc))
            {
                // Manual transaction mode means this command must open its own transaction before
                // SetUnits can modify the document.
                trans.Start("SolveRia Unit Switcher");
                doc.SetUnits(units);
                trans.Commit();
            }

            // The message names the system just applied, not the one it replaced.
            MessageBox.Show(typeText, Solveria.LocalizedStrings.Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return Result.Succeeded;
        }
    }
}
