/*
 * Adds the ribbon button for the printer-set tool and defines the command it runs. AppSetPrinter
 * creates the button, binds it by class name to CmdSetPrinter in this assembly and gates its
 * availability through CmdAvailableProject. Its text and tooltip come from localized strings and
 * are set again on each language change. CmdSetPrinter opens a modal PrintForm for the active
 * document and always returns Succeeded.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Solveria;
using TalriTor.Common;
using System.Reflection;
using System.Windows;
namespace TalriTor.SetPrinter
{
    public class AppSetPrinter : IApp
    {
        private PushButton mainButton;
        private readonly string btnName = "btnSetPrinter";
        private readonly string btnHelpFile = "";

        public void RegisterApp(UIControlledApplication a)
        {
        }

        public void UnregisterApp(UIControlledApplication a)
        {
        }

        public void AddCmdButton(RibbonPanel panel)
        {
            // btnName serves as both the internal name and a temporary label; UpdateLocalization
            // replaces the label at the end of this method. Revit finds the command from this
            // assembly's path and the full type name.
            mainButton = panel.AddItem(new PushButtonData(btnName, btnName, Assembly.GetExecutingAssembly().Location, typeof(CmdSetPrinter).FullName)) as PushButton;
            mainButton.LargeImage = Solveria.Common.Utils.ConvertFromImage(TalriTor.Properties.Resources.setPrinter);
            mainButton.AvailabilityClassName = typeof(CmdAvailableProject).FullName;
            if (System.IO.File.Exists(btnHelpFile))
            {
                ContextualHelp contextHelp = new ContextualHelp(ContextualHelpType.Url, btnHelpFile);
                mainButton.SetContextualHelp(contextHelp);
            }

            UpdateLocalization();
        }

        public void UpdateLocalization()
        {
            // mainButton is null before AddCmdButton runs, so an early language change does
            // nothing here.
            if (mainButton != null)
            {
                mainButton.ItemText = LocalizedStrings.BtnSetPrinter; 
                mainButton.ToolTip = LocalizedStrings.BtnSetPrinterTooltip;
            }
        }
    }
    [Transaction(TransactionMode.Manual)]
    public class CmdSetPrinter : IExternalCommand
    {
        /// <summary>
        /// With TransactionMode.Manual Revit opens no transaction, so any changes PrintForm makes
        /// to doc need their own.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;

            PrintForm dataForm = new PrintForm(doc);
            // ShowDialog blocks until the form closes. A form shown modally is not disposed when
            // it closes, hence the explicit Dispose.
            dataForm.ShowDialog();
            dataForm.Dispose();

               

                return Result.Succeeded;
        }

    }
}
