// Stand-in for Revit 2024's API (Autodesk.Revit.DB updater infos): only the members this project calls. See README.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class UpdaterInfo
    {
        internal UpdaterInfo() { }
    }

    public static partial class UpdaterRegistry
    {
        public static IList<UpdaterInfo> GetRegisteredUpdaterInfos() =>
            registrations.Select(r => new UpdaterInfo()).ToList();
    }
}
