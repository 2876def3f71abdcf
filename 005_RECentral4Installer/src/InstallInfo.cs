namespace RECentral4_Installer
{
    /// <summary>
    /// Where this install puts the program.
    /// </summary>
    public class InstallInfo
    {
        public string InstallLocation;
    }

    /// <summary>
    /// One installed driver of the maker, as the Uninstall keys list it.
    /// </summary>
    public class DriverInfo
    {
        public string DisplayName;
        public string UninstallString;
    }
}
