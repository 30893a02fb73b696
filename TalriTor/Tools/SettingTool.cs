using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelroBex.Addon;
using Solveria;
using TalriTor.Common;
using TalriTor.Properties;

namespace TalriTor.Tools
{
    /// <summary>
    /// Settings tool: its button opens the add-in's settings page.
    /// </summary>
    public class SettingTool : IApp
    {
        private PushButton mainButton;
        private readonly string btnName = "btnSettings";

        public void RegisterApp(UIControlledApplication a)
        {
        }

        public void UnregisterApp(UIControlledApplication a)
        {
        }

        public void AddCmdButton(RibbonPanel panel)
        {
            // No AvailabilityClassName is set here, unlike the door and window sill tools, so
            // Revit's default availability applies.
            mainButton = panel.AddItem(new PushButtonData(btnName, btnName, Assembly.GetExecutingAssembly().Location, typeof(CmdSettingTool).FullName)) as PushButton;
            mainButton.LargeImage = Solveria.Common.Utils.ConvertFromImage(Resources.settings);
            UpdateLocalization();
        }

        public void UpdateLocalization()
        {
            if (mainButton != null)
            {
                mainButton.ItemText = LocalizedStrings.BtnSettings;
                mainButton.ToolTip = LocalizedStrings.BtnSettingsTooltip;
            }
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CmdSettingTool : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This goes through the shared App.mainApp instance. Success is always reported to
            // Revit.
            App.mainApp.ExecuteCustomAddon(AddonCommand.Settings);
            return Result.Succeeded;
        }
    }
}
