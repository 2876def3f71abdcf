/*
 * Static state and helpers shared by the balloon: the view model it binds to, the entry-assembly
 * folder, the current language, a check for another running instance, and a process launcher.
 * UpdateLanguage keeps a per-user registry value, the merged resource dictionaries through
 * LanguageSetting, and strCurrentLanguage in step.
 */
using AssistCentral;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace DetectBalloon
{
    public static class SingletonBalloon
    {
        public static BALLOON.BalloonViewModel balloonVM = new BALLOON.BalloonViewModel();
        private static string m_strCurrentLocation = null;
        public static string strCurrentLocation
        {
            get
            {
                // Cached after the first success, and tried again on every get while still null.
                // GetEntryAssembly can return null, and the exception that follows is swallowed,
                // so callers may get null.
                if (string.IsNullOrWhiteSpace(m_strCurrentLocation))
                {
                    try
                    {
                        System.IO.FileInfo sEntryFileInfo = new System.IO.FileInfo(Assembly.GetEntryAssembly().Location);
                        if (sEntryFileInfo != null && !string.IsNullOrWhiteSpace(sEntryFileInfo.DirectoryName))
                        {
                            m_strCurrentLocation = sEntryFileInfo.DirectoryName;
                        }
                    }
                    catch
                    {
                    }
                }
                return m_strCurrentLocation;
            }
        }

        public static string strCurrentLanguage = "en-US";

        public static void UpdateLanguage()
        {
            try
            {
                string sLang = "en-US";
                // Opened writable because the chosen language is written back below.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);
                if (key == null)
                {
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\WebInstaller").Close();
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);

                    // With no stored setting yet, the language comes from
                    // LanguageSetting instead of the registry.
                    sLang = LanguageSetting.Singleton.getCulture().IetfLanguageTag;
                }
                else
                {
                    sLang = key.GetValue("Language") as string;
                    if (!string.IsNullOrWhiteSpace(sLang))
                    {
                        // The previous language is merged first and the stored one second, so the
                        // stored one ends up last and its keys win.
                        LanguageSetting.Singleton.settingCulture(new System.Globalization.CultureInfo(strCurrentLanguage));
                        LanguageSetting.Singleton.settingCulture(new System.Globalization.CultureInfo(sLang));
                    }
                }

                // Name gives the canonical form, so a stored "EN-us" is written back as "en-US". A
                // null registry value makes this constructor throw, and the catch then skips the
                // write-back.
                CultureInfo c = new CultureInfo(sLang);
                if (c != null)
                {
                    strCurrentLanguage = c.Name;
                    // The catalogue is asked in the language 001's DeviceControl reads.
                    Singleton.strCurrentLanguage = c.Name;
                    key.SetValue("Language", c.Name);
                    key.Close();
                }
            }
            catch
            {
            }
            finally
            {
                // An empty stored value gives the invariant culture, whose Name is blank, and this
                // resets it to en-US.
                if (string.IsNullOrWhiteSpace(strCurrentLanguage))
                {
                    strCurrentLanguage = "en-US";
                }
            }
        }

        public static Mutex AssistCentralMutex;
        public static bool CheckAssistCentralExist()
        {
            bool bOwnershipCentralUI = false;
            // The out value is true only when this call created the mutex. The handle is closed at
            // once, so this only detects a holder elsewhere and keeps nothing alive. The Global\
            // prefix makes the name visible across sessions.
            AssistCentralMutex = new Mutex(true, @"Global\DorteRoWebInstallerBalloon", out bOwnershipCentralUI);
            if (AssistCentralMutex != null) AssistCentralMutex.Close();
            return !bOwnershipCentralUI;
        }

        public static bool ExecuteFile(string strPath, bool bIsWaitExit = false, string command = "")
        {
            try
            {
                if (!File.Exists(strPath))
                {
                    return false;
                }
                FileInfo sInfo = new FileInfo(strPath);
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = strPath;
                info.Arguments = command;
                info.UseShellExecute = true;
                // With UseShellExecute, the runas verb asks for elevation; declining the prompt
                // makes Start throw, which ends in a false return.
                info.Verb = "runas";
                info.CreateNoWindow = true;
                info.WorkingDirectory = sInfo.DirectoryName;
                Process p = new Process();
                p.StartInfo = info;
                p.EnableRaisingEvents = true;
                p.Start();
                // Waiting blocks the calling thread until the process exits; true means the
                // process started, not that it succeeded.
                if (bIsWaitExit)
                {
                    p.WaitForExit();
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
