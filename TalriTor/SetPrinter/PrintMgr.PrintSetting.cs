using Autodesk.Revit.DB;

namespace TalriTor.SetPrinter
{
    public partial class PrintMgr
    {
        /// <summary>
        /// Makes the document's print setting of that name the current one; an unknown name
        /// leaves the current setting as it is.
        /// </summary>
        private void SetPrintSetting(string name)
        {
            foreach (ElementId id in doc.GetPrintSettingIds())
            {
                if (doc.GetElement(id) is PrintSetting setting && setting.Name == name)
                {
                    printManager.PrintSetup.CurrentPrintSetting = setting;
                    return;
                }
            }
        }
    }
}
