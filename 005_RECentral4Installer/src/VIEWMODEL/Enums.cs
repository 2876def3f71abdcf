namespace RECentral4_Installer.VIEWMODEL
{
    public enum InstallModeState
    {
        UpdateUninstall,
        CustomUninstall,
        AddRemove,
        ApOnlyUninstall,
        CompleteUninstall
    }

    /// <summary>
    /// The wizard pages, in the order the view model's nCurrentPageNumber names them.
    /// </summary>
    public enum PageNumber
    {
        Welcome = 0,
        ReviewTerm = 1,
        InstallOption = 2,
        CustomInstallLoaciton = 3,
        Installing = 4,
        InstallComplete = 5,
        UninstallMode = 6,
        UninstallItems = 7,
        UninstallInstalling = 8,
        UninstallComplete = 9,
        UninstallXMLItems = 10,
        UninstallLocation = 11,
        UninstallReboot = 12
    }
}

namespace RECentral4_Installer.TOOL
{
    public enum InstallerState
    {
        None,
        Install,
        Update
    }
}
