using System.IO;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelroBex.Addon;
using TalriTor.Common;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// A catalogue button: clicking it opens the catalogue page of Command.
    /// </summary>
    public abstract class BaseCatalogue : IExternalCommand
    {
        private PushButton button;

        public abstract AddonCommand Command { get; }
        public abstract string ButtonName { get; }
        public abstract string ButtonTitle { get; }
        public abstract string ButtonTooltip { get; }
        public abstract string ButtonHelpFile { get; }
        public abstract System.Drawing.Bitmap ButtonIcon { get; }
        public abstract bool HasSeparatorBefore { get; }

        /// <summary>
        /// The button runs the concrete catalogue class, which Revit creates anew for each click.
        /// </summary>
        public void CreateButton(RibbonPanel panel)
        {
            button = panel.AddItem(new PushButtonData(ButtonName, ButtonTitle, Assembly.GetExecutingAssembly().Location, GetType().FullName)) as PushButton;
            button.LargeImage = Solveria.Common.Utils.ConvertFromImage(ButtonIcon);
            button.ToolTip = ButtonTooltip;
            // Catalogue content is imported into the open project.
            button.AvailabilityClassName = typeof(CmdAvailableProject).FullName;
            if (File.Exists(ButtonHelpFile))
            {
                button.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ButtonHelpFile));
            }
        }

        public void UpdateLocalizations()
        {
            if (button != null)
            {
                button.ItemText = ButtonTitle;
                button.ToolTip = ButtonTooltip;
            }
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            App.mainApp.OpenCatalogue(Command);
            return Result.Succeeded;
        }
    }
}
