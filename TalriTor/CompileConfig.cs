namespace TalriTor
{
    /// <summary>
    /// Compile-time switches. BT_TAB names the ribbon tab; BRAND_GUID is the brand given to the addon.
    /// </summary>
    class CompileConfig
    {
        //Development Settings
        public const string BT_TAB = "Calralia";
        public const string BRAND_GUID = "48a12c81";

        //versions
        public const int VersionMajor = 2;
        /// <summary>
        /// Together these give version 2.6.5028.
        /// </summary>
        public const int VersionMinor = 6;
        public const int VersionBuild = 5028;

        //Assisted tools
        public const bool HasMaterial = true;
        public const bool HasSandwiches = true;
        public const bool HasObjects = false;
        public const bool HasPalette = true;
        public const bool HasDetail = false;


        //Other Panel tools
        public const bool HasReport = false;
        public const bool HasDataVerification = false;
        public const bool HasCadastre = false;
        public const bool HasWindload = true;
        public const bool HasHeluz = false;

        //Extended Tools
        public const bool HasSettings = true;
        public const bool HasKiReal = false;
        public const bool HasSigning = false;

        //Studyproject
        public const bool HasTeamSystem = false;

    }
}
