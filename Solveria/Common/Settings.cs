using System;
using System.IO;

namespace Solveria.Common
{
    /// <summary>
    /// Paths of the data files that ship with the add-in (relative to the folder of Solveria.dll) and fixed ids.
    /// </summary>
    public static class Settings
    {
        /// <summary>Folder of the add-in, ending with a separator.</summary>
        public static readonly string CurrentAssemblyPath = Path.GetDirectoryName(typeof(Settings).Assembly.Location) + Path.DirectorySeparatorChar;

        public static string LayerTagFamily => Path.Combine(CurrentAssemblyPath, "families", "LayerTag.rfa");

        /// <summary>Name the layer tag family gets once loaded into a project.</summary>
        public const string RealLayerTagFamilyName = "Calralia Layer Tag";

        public static string SharedParamTxt => CurrentAssemblyPath + "SharedParameters.txt";

        public static string OrthoDefaultAppearence => Path.Combine(CurrentAssemblyPath, "rvt", "OrthoAppearance.rvt");

        /// <summary>Extensible-storage schema of the project data.</summary>
        public static readonly Guid SettingsGuid = new Guid("5b3c7a10-2f4e-4c8a-9d61-7e0a1c93b2f5");
    }
}
