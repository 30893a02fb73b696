// Stand-in for Revit 2024's API (Autodesk.Revit.DB updater infos): only the members this project calls. See README.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class UpdaterInfo
    {
        public string UpdaterName { get; internal set; }
        public string AdditionalInformation { get; internal set; }
    }

    public static partial class UpdaterRegistry
    {
        public static IList<UpdaterInfo> GetRegisteredUpdaterInfos() =>
            registrations.Select(r => new UpdaterInfo { UpdaterName = r.Updater.GetUpdaterName(), AdditionalInformation = r.Updater.GetAdditionalInformation() }).ToList();
    }
}
