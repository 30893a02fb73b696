using System.Linq;
using System.Reflection;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Solveria;
using TalriTor.Common;
using TalriTor.Properties;

namespace TalriTor.Tools.Project.WindowSill
{
    /// <summary>
    /// Window sill tool (Czech and Slovak only). It needs no registration work and only
    /// contributes a ribbon button.
    /// </summary>
    public class AppWindowSill : IApp
    {
        private PushButton mainButton;
        private readonly string btnName = "btnWindowSill";

        public void RegisterApp(UIControlledApplication a)
        {
        }

        public void UnregisterApp(UIControlledApplication a)
        {
        }

        public void AddCmdButton(RibbonPanel panel)
        {
            mainButton = panel.AddItem(new PushButtonData(btnName, btnName, Assembly.GetExecutingAssembly().Location, typeof(CmdWindowSill).FullName)) as PushButton;
            mainButton.LargeImage = Solveria.Common.Utils.ConvertFromImage(Resources.windowSill);
            mainButton.AvailabilityClassName = typeof(CmdAvailableProject).FullName;
            UpdateLocalization();
        }

        public void UpdateLocalization()
        {
            if (mainButton != null)
            {
                mainButton.ItemText = LocalizedStrings.BtnWindowSill;
                mainButton.ToolTip = LocalizedStrings.BtnWindowSillTooltip;
            }
        }
    }

    /// <summary>
    /// Lists the project's windows with their sill heights in millimetres.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class CmdWindowSill : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            // Ordering by element id keeps the list in a stable order between runs.
            var windows = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows).Cast<FamilyInstance>().OrderBy(x => x.Id.IntegerValue);

            StringBuilder text = new StringBuilder();
            foreach (FamilyInstance window in windows)
            {
                // A window without the sill parameter is listed with "-" for its height.
                Parameter sill = window.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                // AsDouble gives Revit's internal units. The "0" format rounds the converted
                // height to a whole number.
                string height = sill == null ? "-" : Solveria.Common.Utils.ConvertToMillimeters(sill.AsDouble()).ToString("0");
                // The format receives family and type name, element id and height, in that order.
                text.AppendLine(string.Format(LocalizedStrings.WindowSillHeight, window.Symbol.FamilyName + ": " + window.Symbol.Name, window.Id.IntegerValue, height));
            }

            // With no windows the builder stays empty, and a fixed message is shown instead of an
            // empty dialog.
            TaskDialog.Show(LocalizedStrings.BtnWindowSill, text.Length == 0 ? LocalizedStrings.NoWindowsInProject : text.ToString());
            return Result.Succeeded;
        }
    }
}
