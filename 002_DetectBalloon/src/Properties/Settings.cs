namespace DetectBalloon.Properties
{
    /// <summary>
    /// User settings: the language the program starts in.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("en-US")]
        public global::System.Globalization.CultureInfo DefaultCulture
        {
            get { return ((global::System.Globalization.CultureInfo)(this["DefaultCulture"])); }
            set { this["DefaultCulture"] = value; }
        }
    }
}
