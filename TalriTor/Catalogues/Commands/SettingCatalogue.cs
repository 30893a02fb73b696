using Autodesk.Revit.Attributes;
using MelroBex.Addon;
using TalriTor.Properties;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// Catalogue settings page
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SettingCatalogue : BaseCatalogue
    {
        /// <summary>
        /// AddonCommand.Settings is also what CmdSettingTool passes to ExecuteCustomAddon, so this
        /// catalogue page and the settings ribbon button lead to the same command.
        /// </summary>
        public override AddonCommand Command { get { return AddonCommand.Settings; } }
        public override string ButtonName { get { return "btnCatalogueSettings"; } }
        public override string ButtonTitle { get { return Solveria.LocalizedStrings.STR_MENU_SETTINGS; } }
        public override string ButtonTooltip { get { return Solveria.LocalizedStrings.STR_MENU_SETTINGS_TOOLTIP; } }
        public override string ButtonHelpFile { get { return null; } }
        public override System.Drawing.Bitmap ButtonIcon { get { return Resources.settings; } }
        public override bool HasSeparatorBefore { get { return true; } }
    }
}
