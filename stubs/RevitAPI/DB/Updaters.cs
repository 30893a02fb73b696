// Stand-in for Revit 2024's API (Autodesk.Revit.DB updaters: IUpdater, UpdaterRegistry, UpdaterId, UpdaterData, ChangeType): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>At commit: runs the registered updaters whose triggers match the elements added or changed in the transaction.</summary>
        internal void RunUpdaters()
        {
            var s = scopes.Peek();
        }
    }
}
