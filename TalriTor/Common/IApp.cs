using Autodesk.Revit.UI;

namespace TalriTor.Common
{
    /// <summary>
    /// A ribbon tool: registers its own work with Revit and adds its button.
    /// </summary>
    public interface IApp
    {
        void RegisterApp(UIControlledApplication a);
        void UnregisterApp(UIControlledApplication a);
        void AddCmdButton(RibbonPanel panel);
        void UpdateLocalization();
    }
}
