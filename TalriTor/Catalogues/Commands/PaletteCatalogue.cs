using Autodesk.Revit.Attributes;
using MelroBex.Addon;
using TalriTor.Properties;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// RAL palette catalogue; its downloads are imported as RAL colours (AddonCommand.RALs).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class PaletteCatalogue : BaseCatalogue
    {
        /// <summary>
        /// The command is RALs, while the button name and texts say palettes.
        /// </summary>
        public override AddonCommand Command { get { return AddonCommand.RALs; } }
        /// <summary>
        /// A fixed name, not localized, unlike the title and tooltip.
        /// </summary>
        public override string ButtonName { get { return "btnPalettes"; } }
        public override string ButtonTitle { get { return Solveria.LocalizedStrings.STR_MENU_PALETTES; } }
        public override string ButtonTooltip { get { return Solveria.LocalizedStrings.STR_MENU_PALETTES_TOOLTIP; } }
        /// <summary>
        /// No help file for this button.
        /// </summary>
        public override string ButtonHelpFile { get { return null; } }
        public override System.Drawing.Bitmap ButtonIcon { get { return Resources.palettes; } }
        public override bool HasSeparatorBefore { get { return false; } }
    }
}
