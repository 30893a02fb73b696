using System.Runtime.CompilerServices;

namespace Solveria
{
    /// <summary>
    /// The add-in's texts in the current language, read through the MelroBex localization (lang/&lt;code&gt;.txt beside
    /// the add-in). One property per key; the property name is the key.
    /// </summary>
    public static class LocalizedStrings
    {
        /// <summary>The text of key, formatted with args when any are given.</summary>
        public static string Get(string key, params object[] args)
        {
            // Each read calls this anew; nothing is kept here.
            string text = MelroBex.Addon.Localization.Get(key);
            // Without args the text is returned as is, so braces in it are never parsed. With
            // args, a text whose braces do not match them throws FormatException.
            return args != null && args.Length > 0 ? string.Format(text, args) : text;
        }

        /// <summary>
        /// The compiler fills key with the calling property's name, so BtnAdd reads the key
        /// "BtnAdd". Renaming a property changes its key, and the language files must match.
        /// </summary>
        private static string Text([CallerMemberName] string key = null) => Get(key);

        /// <summary>
        /// Each property below is a key in the language files, spelled exactly as the property
        /// name.
        /// </summary>
        public static string BtnAdd => Text();
        public static string BtnCancel => Text();
        public static string BtnDoorOrientation => Text();
        public static string BtnDoorOrientationTooltip => Text();
        public static string BtnLayerTag => Text();
        public static string BtnLayerTagTooltip => Text();
        public static string BtnPrint => Text();
        public static string BtnRemove => Text();
        public static string BtnSaveSettings => Text();
        public static string BtnSelect => Text();
        public static string BtnSetPrinter => Text();
        public static string BtnSetPrinterTooltip => Text();
        public static string BtnSettings => Text();
        public static string BtnSettingsTooltip => Text();
        public static string BtnUnitSwitcher => Text();
        public static string BtnUnitSwitcherTooltip => Text();
        public static string BtnWindowSill => Text();
        public static string BtnWindowSillTooltip => Text();
        public static string Caution => Text();
        public static string DoorCreated => Text();
        public static string DoorOrientationExceptions => Text();
        public static string DoorOrientationParamVal => Text();
        public static string ErrLevelCreated => Text();
        public static string ErrMaterialNotFound => Text();
        public static string ErrParamNotFound => Text();
        public static string ErrProjectNotFound => Text();
        public static string ErrTxtParamNotFound => Text();
        public static string Error => Text();
        public static string Info => Text();
        public static string LayerTagNotFound => Text();
        public static string Layout => Text();
        public static string LeftDoor => Text();
        public static string Map => Text();
        public static string MsgMapZoneCreating => Text();
        public static string MsgSaveDoorSettings => Text();
        public static string MsgUnitImperial => Text();
        public static string MsgUnitMetric => Text();
        public static string Name => Text();
        public static string NoPrintSetting => Text();
        public static string NoSetInProject => Text();
        public static string NoWindowsInProject => Text();
        public static string NotPrinted => Text();
        public static string NothingToPrint => Text();
        public static string PanelCatalogues => Text();
        public static string PanelFamilyTools => Text();
        public static string PanelProjectTools => Text();
        public static string PanelSettings => Text();
        public static string PrintSetAdd => Text();
        public static string PrintSettings => Text();
        public static string Printer => Text();
        public static string PromptSelectCompoundStructure => Text();
        public static string Question => Text();
        public static string RightDoor => Text();
        /// <summary>
        /// These names keep the key spelling as it is in the language files.
        /// </summary>
        public static string STR_MENU_MATERIALS => Text();
        public static string STR_MENU_MATERIALS_TOOLTIP => Text();
        public static string STR_MENU_PALETTES => Text();
        public static string STR_MENU_PALETTES_TOOLTIP => Text();
        public static string STR_MENU_SANDWICHES => Text();
        public static string STR_MENU_SANDWICHES_TOOLTIP => Text();
        public static string STR_MENU_SETTINGS => Text();
        public static string STR_MENU_SETTINGS_TOOLTIP => Text();
        public static string STR_MENU_SIGNING => Text();
        public static string STR_MENU_SIGNING_TOOLTIP => Text();
        public static string STR_MENU_WINDLOAD => Text();
        public static string STR_MENU_WINDLOAD_TOOLTIP => Text();
        public static string SetPrinterName => Text();
        public static string TitleDoorFamilySelect => Text();
        public static string TitleDoorSettings => Text();
        /// <summary>
        /// Read the keys "Var1" and "Var2".
        /// </summary>
        public static string Var1 => Text();
        public static string Var2 => Text();
        public static string WindowSillHeight => Text();
    }
}
