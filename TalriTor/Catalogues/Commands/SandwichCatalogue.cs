using Autodesk.Revit.Attributes;
using MelroBex.Addon;
using TalriTor.Properties;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// Layered type (sandwich) catalogue
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SandwichCatalogue : BaseCatalogue
    {
        /// <summary>
        /// Selects what the shared catalogue code does for this button.
        /// </summary>
        public override AddonCommand Command { get { return AddonCommand.Sandwiches; } }
        /// <summary>
        /// A fixed name, not localized; the title and tooltip come from LocalizedStrings.
        /// </summary>
        public override string ButtonName { get { return "btnSandwiches"; } }
        public override string ButtonTitle { get { return Solveria.LocalizedStrings.STR_MENU_SANDWICHES; } }
        public override string ButtonTooltip { get { return Solveria.LocalizedStrings.STR_MENU_SANDWICHES_TOOLTIP; } }
        /// <summary>
        /// No help file for this button.
        /// </summary>
        public override string ButtonHelpFile { get { return null; } }
        public override System.Drawing.Bitmap ButtonIcon { get { return Resources.sandwiches; } }
        public override bool HasSeparatorBefore { get { return false; } }
    }
}
