using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Windows;
using Microsoft.Win32;
using RECentral4_Installer.View.WINDOWS;

namespace RECentral4_Installer.TOOL
{
    /// <summary>
    /// The installer's helpers: logging, registry values, processes, messages and the end of the
    /// installer.
    /// </summary>
    public static class Tool
    {
        private const string PRODUCT_NAME = "Assist Central";
        private const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string INSTALL_STATE_KEY = @"SOFTWARE\DorteRo\AssistCentralInstall";

        /// <summary>Traces to the debugger output and, once the engine is there, to Burn's log.</summary>
        public static void DebugView(string strMessage)
        {
            Trace.WriteLine("[RECentral4_Installer] " + strMessage);
            try
            {
                Singleton.BootModel?.LogMessage(strMessage);
            }
            catch { }
        }

        /// <summary>The SID of the user logged on to the console; throws when there is none.</summary>
        public static string GetLoggedOnUserSID()
        {
            using (var searcher = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem"))
            {
                foreach (ManagementObject o in searcher.Get())
                {
                    string strUser = o["UserName"] as string;
                    if (!string.IsNullOrWhiteSpace(strUser))
                        return new NTAccount(strUser).Translate(typeof(SecurityIdentifier)).Value;
                }
            }
            throw new InvalidOperationException("No user is logged on.");
        }

        /// <summary>Writes a string value under HKEY_LOCAL_MACHINE.</summary>
        public static void SettingValue(string strPath, string strName, string strValue)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strPath))
                {
                    key.SetValue(strName, strValue);
                }
            }
            catch (Exception ex)
            {
                DebugView("[SettingValue] " + ex.Message);
            }
        }

        private static string GetSettingValue(string strPath, string strName)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strPath))
                {
                    return key?.GetValue(strName) as string ?? "";
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// True when another installer is installing right now: this instance is the old version's
        /// removal that the new bundle runs during an upgrade.
        /// </summary>
        public static bool GetInstallState()
        {
            return GetSettingValue(INSTALL_STATE_KEY, "CheckIsInstallNow") == "true";
        }

        /// <summary>An update may start unless another installer is installing.</summary>
        public static bool bCanUpdate()
        {
            return !GetInstallState();
        }

        /// <summary>Silent runs ask nothing: no user clicks are expected.</summary>
        public static void SafeModeInit(bool bSilent)
        {
            Singleton.bUserClick = !bSilent;
            DebugView("SafeModeInit, silent = " + bSilent);
        }

        /// <summary>The older capture program locks shared files: close it before installing.</summary>
        public static void CheckIfREC3ThenClose()
        {
            KillProcessesByName("RECentral");
        }

        /// <summary>The installed program's Uninstall entry (both registry views), or null.</summary>
        private static RegistryKey FindInstalledEntry()
        {
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey uninstall = baseKey.OpenSubKey(UNINSTALL_KEY))
                {
                    if (uninstall == null)
                        continue;
                    foreach (string name in uninstall.GetSubKeyNames())
                    {
                        RegistryKey entry = uninstall.OpenSubKey(name);
                        if (entry != null && (entry.GetValue("DisplayName") as string ?? "").Contains(PRODUCT_NAME) && entry.GetValue("BundleVersion") != null)
                            return entry;
                        entry?.Close();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the installed version into Singleton.strAlreadyExistInstallVersion; true when it
        /// is this installer's version.
        /// </summary>
        public static bool CheckSameVersionIsExist()
        {
            try
            {
                using (RegistryKey entry = FindInstalledEntry())
                {
                    Singleton.strAlreadyExistInstallVersion = entry?.GetValue("BundleVersion") as string ?? "";
                }
            }
            catch
            {
                Singleton.strAlreadyExistInstallVersion = "";
            }
            DebugView("CheckSameVersionIsExist, installed = " + Singleton.strAlreadyExistInstallVersion);
            return Singleton.strAlreadyExistInstallVersion == Singleton.strCurrentInstallVersion;
        }

        /// <summary>The folder of the existing install, else the default folder.</summary>
        public static string GetOriginalPath()
        {
            try
            {
                using (RegistryKey entry = FindInstalledEntry())
                {
                    string strPath = entry?.GetValue("InstallLocation") as string;
                    if (!string.IsNullOrWhiteSpace(strPath))
                        return strPath;
                }
            }
            catch { }
            if (!string.IsNullOrWhiteSpace(Singleton.cInstallInfo.InstallLocation))
                return Singleton.cInstallInfo.InstallLocation;
            return Environment.Is64BitOperatingSystem ? "C:\\Program Files (x86)\\DorteRo" : "C:\\Program Files\\DorteRo";
        }

        /// <summary>Ends every process of that name (".exe" optional); false if one is left running.</summary>
        public static bool KillProcessesByName(string strName)
        {
            bool bAllEnded = true;
            string strProcess = strName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? strName.Substring(0, strName.Length - 4) : strName;
            foreach (Process process in Process.GetProcessesByName(strProcess))
            {
                try
                {
                    process.Kill();
                    bAllEnded &= process.WaitForExit(10000);
                }
                catch (Exception ex)
                {
                    DebugView("[KillProcessesByName] " + strName + " " + ex.Message);
                    bAllEnded = false;
                }
            }
            return bAllEnded;
        }

        /// <summary>Ends the processes started from the install folder, except this installer.</summary>
        public static void KillRECentralHandleProcess(string strInstallPath, string strInstallerPath)
        {
            if (string.IsNullOrWhiteSpace(strInstallPath))
                return;
            string strFolder = Path.GetFullPath(strInstallPath).TrimEnd('\\') + "\\";
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string strFile = process.MainModule.FileName;
                    if (strFile.StartsWith(strFolder, StringComparison.OrdinalIgnoreCase) &&
                        !strFile.StartsWith(strInstallerPath, StringComparison.OrdinalIgnoreCase))
                    {
                        process.Kill();
                    }
                }
                catch { }
            }
        }

        /// <summary>Free bytes on the drive of the path; 0 when it can't be read.</summary>
        public static long GetRemainSize(string strPath)
        {
            try
            {
                return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(strPath))).AvailableFreeSpace;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>The maker's drivers from the Uninstall keys of both registry views.</summary>
        public static void GetDorteRoDriverInfo(ref List<DriverInfo> driverList)
        {
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                try
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey uninstall = baseKey.OpenSubKey(UNINSTALL_KEY))
                    {
                        foreach (string name in uninstall?.GetSubKeyNames() ?? new string[0])
                        {
                            using (RegistryKey entry = uninstall.OpenSubKey(name))
                            {
                                string strName = entry?.GetValue("DisplayName") as string ?? "";
                                string strPublisher = entry?.GetValue("Publisher") as string ?? "";
                                string strUninstall = entry?.GetValue("UninstallString") as string;
                                if (strPublisher.Contains("DorteRo") && strName.IndexOf("Driver", StringComparison.OrdinalIgnoreCase) >= 0 &&
                                    !string.IsNullOrWhiteSpace(strUninstall) && !driverList.Exists(x => x.DisplayName == strName))
                                {
                                    driverList.Add(new DriverInfo { DisplayName = strName, UninstallString = strUninstall });
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugView("[GetDorteRoDriverInfo] " + ex.Message);
                }
            }
        }

        private static string Text(string strKey)
        {
            return string.Format(Singleton.View?.TryFindResource(strKey) as string ?? strKey, PRODUCT_NAME);
        }

        private static MessageWindow.Button ShowMessage(string strTitleKey, string strContentKey, MessageWindow.ButtonNum eButtons, string strNoKey, string strYesKey, Window owner = null)
        {
            MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
            messageWindow.SetBtn(eButtons, Text(strNoKey), strYesKey == null ? null : Text(strYesKey));
            messageWindow.SetTitle(Text(strTitleKey));
            messageWindow.SetMessageContent(Text(strContentKey));
            owner = owner ?? Singleton.View;
            if (owner != null && owner.IsActive)
                messageWindow.Owner = owner;
            return messageWindow.ShowDialogEx();
        }

        /// <summary>A newer version is installed: said unless silent.</summary>
        public static void LowerVersionPopMessage(bool bSilent, bool bIsUpdate)
        {
            if (!bSilent)
                ShowMessage("LAB_INSTALL_TITLE", "LAB_MSG_NEWER_INSTALLED", MessageWindow.ButtonNum.ONE, "LAB_OK", null);
        }

        public static void InstallWarningMessage()
        {
            if (!Singleton.bSilentInstall)
                ShowMessage("LAB_INSTALL_TITLE", "LAB_MSG_CLOSE_PROGRAM", MessageWindow.ButtonNum.ONE, "LAB_OK", null);
        }

        public static void UninstallWarningMessage()
        {
            if (!Singleton.bSilentInstall)
                ShowMessage("LAB_INSTALL_TITLE", "LAB_MSG_CLOSE_PROGRAM_UNINSTALL", MessageWindow.ButtonNum.ONE, "LAB_OK", null);
        }

        public static void WarningMessage(string strTitle, string strMessage, Window owner)
        {
            MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
            messageWindow.SetBtn(MessageWindow.ButtonNum.ONE, Text("LAB_OK"), null);
            messageWindow.SetTitle(strTitle);
            messageWindow.SetMessageContent(strMessage);
            if (owner != null && owner.IsActive)
                messageWindow.Owner = owner;
            messageWindow.ShowDialogEx();
        }

        /// <summary>Asks whether to cancel; true when the user confirms.</summary>
        public static bool CancelMessage()
        {
            return ShowMessage("LAB_CANCEL_INSTALL_TITLE", "LAB_CANCEL_INSTALL_CONTENT", MessageWindow.ButtonNum.TWO, "LAB_BACK", "LAB_INSTALL_CANCEL") == MessageWindow.Button.Yes;
        }

        /// <summary>
        /// Ends the installer as cancelled (1602). The process ends here, so callers never go on
        /// after it.
        /// </summary>
        public static void CancelInstaller(bool bSilent)
        {
            DebugView("CancelInstaller, silent = " + bSilent);
            SettingValue(INSTALL_STATE_KEY, "CheckIsInstallNow", "false");
            try
            {
                Singleton.BootModel.FinalResult = 1602;
                Singleton.Model.Engine.Quit(1602);
            }
            catch { }
            Environment.Exit(1602);
        }

        /// <summary>
        /// After the user presses Finish: an install restores the settings kept by an update and
        /// may start the program; an uninstall clears what Windows Installer leaves behind.
        /// </summary>
        public static void SettingAfterFinished(bool bIsInstall, bool bIsFinished)
        {
            SettingValue(INSTALL_STATE_KEY, "CheckIsInstallNow", "false");
            if (!bIsFinished)
                return;
            if (bIsInstall)
            {
                RegistryTool.CopyAllSetting(false, 0);
                LaunchProgram();
            }
            else
            {
                RegistryTool.TryToDeleteRegAfterUninstall();
            }
        }

        private static void LaunchProgram()
        {
            var vm = Singleton.InstallViewModel;
            if (vm == null || !vm.bIsLaunchAp || vm.vStartApVisibility != Visibility.Visible || !Hresult.Succeeded(Singleton.BootModel.FinalResult))
                return;
            try
            {
                Process.Start(new ProcessStartInfo(Path.Combine(vm.strInstallPath, "AssistCentral.exe")) { WorkingDirectory = vm.strInstallPath });
            }
            catch (Exception ex)
            {
                DebugView("[SettingAfterFinished] " + ex.Message);
            }
        }
    }
}
