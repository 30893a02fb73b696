using System.Configuration;

namespace TalriTor.Properties
{
    /// <summary>
    /// User settings: the door tag texts of left and right doors.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("L")]
        public string LeftOrientation
        {
            get { return (string)this["LeftOrientation"]; }
            set { this["LeftOrientation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("P")]
        public string RightOrientation
        {
            get { return (string)this["RightOrientation"]; }
            set { this["RightOrientation"] = value; }
        }
    }
}
