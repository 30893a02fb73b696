using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace TalriTor.Common
{
    /// <summary>
    /// Enables a button only when a project document is active.
    /// </summary>
    public class CmdAvailableProject : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            UIDocument uidoc = applicationData.ActiveUIDocument;
            return uidoc != null && !uidoc.Document.IsFamilyDocument;
        }
    }

    /// <summary>
    /// Enables a button only when a family document is active.
    /// </summary>
    public class CmdAvailableFamily : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            UIDocument uidoc = applicationData.ActiveUIDocument;
            return uidoc != null && uidoc.Document.IsFamilyDocument;
        }
    }
}
