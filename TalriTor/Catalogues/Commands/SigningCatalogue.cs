/*
 * Describes the ribbon button for the signing tool: it maps to the SigningTool command and
 * supplies a localized title and tooltip, an icon from the resources and no separator before it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TalriTor.Common;
using MelroBex.Addon;
using TalriTor.Properties;

namespace TalriTor.Catalogues.Commands
{
    /// <summary>
    /// Signing catalogue
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SigningCatalogue : BaseCatalogue
    {
        public override AddonCommand Command { get { return AddonCommand.SigningTool; } }

        public override string ButtonName { get { return "btnSigning"; } }
        public override string ButtonTitle { get { return Solveria.LocalizedStrings.STR_MENU_SIGNING; } }
        public override string ButtonTooltip { get { return Solveria.LocalizedStrings.STR_MENU_SIGNING_TOOLTIP; } }
        /// <summary>
        /// No help file is offered for this button.
        /// </summary>
        public override string ButtonHelpFile { get { return null; } }
        public override System.Drawing.Bitmap ButtonIcon { get { return Resources.signing; } }
        public override bool HasSeparatorBefore { get { return false; } }
    }
}
