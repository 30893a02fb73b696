using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Solveria;
using TalriTor.Common;
using TalriTor.Properties;

namespace TalriTor.DoorOrientation
{
    /// <summary>
    /// Door orientation tool: its button opens the settings, whose saving writes every door's orientation.
    /// </summary>
    public class AppDoorOrientation : IApp
    {
        private PushButton mainButton;
        private readonly string btnName = "btnDoorOrientation";

        public void RegisterApp(UIControlledApplication a)
        {
        }

        public void UnregisterApp(UIControlledApplication a)
        {
        }

        public void AddCmdButton(RibbonPanel panel)
        {
            // The button starts with its internal name as text. UpdateLocalization then replaces
            // the text with the localized string.
            mainButton = panel.AddItem(new PushButtonData(btnName, btnName, Assembly.GetExecutingAssembly().Location, typeof(CmdDoorOrientationSetting).FullName)) as PushButton;
            // The door icon resource is an Icon, so it is turned into a Bitmap before conversion.
            mainButton.LargeImage = Solveria.Common.Utils.ConvertFromImage(Resources._doorTag.ToBitmap());
            mainButton.AvailabilityClassName = typeof(CmdAvailableProject).FullName;
            UpdateLocalization();
        }

        public void UpdateLocalization()
        {
            // The guard covers a call before AddCmdButton has created the button.
            if (mainButton != null)
            {
                mainButton.ItemText = LocalizedStrings.BtnDoorOrientation;
                mainButton.ToolTip = LocalizedStrings.BtnDoorOrientationTooltip;
            }
        }
    }

    /// <summary>
    /// Opens the door settings on the active document; the dialog opens its own transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdDoorOrientationSetting : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The form is disposed once the modal dialog closes. The command reports success
            // whatever the dialog did.
            using (DoorForm form = new DoorForm(commandData.Application.ActiveUIDocument.Document))
            {
                form.ShowDialog();
            }
            return Result.Succeeded;
        }
    }
}
