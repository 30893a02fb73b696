using Autodesk.Revit.Attributes;
using MelroBex.Addon;
using TalriTor.Properties;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// Wind load catalogue
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class WindLoadCatalogue : BaseCatalogue
    {
        /// <summary>
        /// This class differs from SettingCatalogue only in its command, button name, strings and
        /// icon; the separator flag is also true here.
        /// </summary>
        public override AddonCommand Command { get { return AddonCommand.WindLoad; } }
        public override string ButtonName { get { return "btnWindLoad"; } }
        public override string ButtonTitle { get { return Solveria.LocalizedStrings.STR_MENU_WINDLOAD; } }
        public override string ButtonTooltip { get { return Solveria.LocalizedStrings.STR_MENU_WINDLOAD_TOOLTIP; } }
        public override string ButtonHelpFile { get { return null; } }
        public override System.Drawing.Bitmap ButtonIcon { get { return Resources.windLoad; } }
        public override bool HasSeparatorBefore { get { return true; } }
    }
}
