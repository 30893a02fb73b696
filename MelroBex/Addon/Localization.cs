namespace MelroBex.Addon
{
    /// <summary>Texts of the current language (config property "Language") from the native string files.</summary>
    public static class Localization
    {
        /// <summary>The text of key, in English when the language lacks it, else the key itself.</summary>
        public static string Get(string key) => SolveriaCommon.LocalizationManager_GetCode(key);

        /// <summary>Short code of the current language, e.g. "cs".</summary>
        public static string Language
        {
            get
            {
                var info = new SolveriaCommon.LangInfo();
                SolveriaCommon.LocalizationManager_GetLang(ref info);
                return info.iShortCode;
            }
        }
    }
}
