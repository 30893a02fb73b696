using Autodesk.Revit.Attributes;
using MelroBex.Addon;
using TalriTor.Properties;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// Material catalogue
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class MaterialCatalogue : BaseCatalogue
    {
        /// <summary>
        /// Selects what the shared catalogue code does for this button.
        /// </summary>
        public override AddonCommand Command { get { return AddonCommand.Materials; } }
        /// <summary>
        /// A fixed name, not localized; the title and tooltip come from LocalizedStrings.
        /// </summary>
        public override string ButtonName { get { return "btnMaterials"; } }
        public override string ButtonTitle { get { return Solveria.LocalizedStrings.STR_MENU_MATERIALS; } }
        public override string ButtonTooltip { get { return Solveria.LocalizedStrings.STR_MENU_MATERIALS_TOOLTIP; } }
        /// <summary>
        /// No help file for this button.
        /// </summary>
        public override string ButtonHelpFile { get { return null; } }
        public override System.Drawing.Bitmap ButtonIcon { get { return Resources.materials; } }
        public override bool HasSeparatorBefore { get { return false; } }
    }
}
