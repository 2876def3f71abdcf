using AssistCentral.VIEWMODEL;
using GATOOL;
using BrineRen;
using Microsoft.Win32;
using PortalInatallerdll;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
namespace AssistCentral
{
   /// <summary>
   /// Process-wide holder of lazily created view models, pages, helpers and registry-backed
   /// settings. Each accessor builds its object on first read and returns that same instance
   /// afterwards. Nothing here locks, so first reads are expected from a single thread, and the
   /// pages need the UI thread.
   /// </summary>
   public class Singleton
    {
        public static string strTestPnpid = "";
        public static OS_ENUM eTestOs = OS_ENUM.Init;
        public Singleton()
        {

        }
        /// <summary>
        /// True only while the list holds at least one entry; a null list also reads as false
        /// instead of throwing.
        /// </summary>
        public static bool bIsContinueInstall
        {
            get
            {
                return (null != LastRemainInstallList && LastRemainInstallList.Count > 0);
            }
        }
        public static List<regInfo> LastRemainInstallList = new List<regInfo>();
        public static string AppName = "DorteRo Assist Central";
        public static Mutex appMutex = null;
        public static Mutex letBalloonKnowMutex = null;

        static string m_strCurrentLocation = null;
        /// <summary>
        /// Folder of the entry assembly, cached after the first successful lookup. If the lookup
        /// fails, null is returned and the lookup is tried again on the next read.
        /// </summary>
        public static string strCurrentLocation
        {
            get
            {
                if (string.IsNullOrWhiteSpace(m_strCurrentLocation))
                {
                    try
                    {
                        FileInfo fFile = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
                        if (fFile != null && !string.IsNullOrWhiteSpace(fFile.DirectoryName))
                            m_strCurrentLocation = fFile.DirectoryName;
                    }
                    catch
                    { }
                }
                return m_strCurrentLocation;
            }
        }
        #region viewmodel
        static ComputerInfoPageViewModel m_vmComputerInfoPage = null;
        public static ComputerInfoPageViewModel vmComputerInfoPage
        {
            get
            {
                if (null == m_vmComputerInfoPage)
                    m_vmComputerInfoPage = new ComputerInfoPageViewModel();
                return m_vmComputerInfoPage;
            }
        }
        static InstallPageListViewModel m_vmInstallPage = null;
        public static InstallPageListViewModel vmInstallPage
        {
            get
            {
                if (null == m_vmInstallPage)
                    m_vmInstallPage = new InstallPageListViewModel();
                return m_vmInstallPage;
            }
        }
        static SettingPageViewModel m_vmSettingPage = null;
        public static SettingPageViewModel vmSettingPage
        {
            get
            {
                if (null == m_vmSettingPage)
                    m_vmSettingPage = new SettingPageViewModel();
                return m_vmSettingPage;
            }
        }
        static MainWindowViewModel m_vmMainWindow = null;
        public static MainWindowViewModel vmMainWindow
        {
            get
            {
                if (null == m_vmMainWindow)
                    m_vmMainWindow = new MainWindowViewModel();
                return m_vmMainWindow;
            }
        }
        #endregion


        #region page
        static InstallPageList m_InstallPage = null;
        public static InstallPageList InstallPage
        {
            get
            {
                if (null == m_InstallPage)
                    m_InstallPage = new InstallPageList();
                return m_InstallPage;
            }
        }
        static ComputerInfoPage m_InfoPage = null;
        public static ComputerInfoPage InfoPage
        {
            get
            {
                if (null == m_InfoPage)
                    m_InfoPage = new ComputerInfoPage();
                return m_InfoPage;
            }
        }
        static SettingPage m_ApSettingPage = null;

        public static SettingPage ApSettingPage
        {
            get
            {
                if (null == m_ApSettingPage)
                    m_ApSettingPage = new SettingPage();
                return m_ApSettingPage;
            }
        }
        public static DeviceControl m_DeviceControl = null;
        public static DeviceControl DeviceControl
        {
            get
            {
                if (null == m_DeviceControl)
                    m_DeviceControl = new DeviceControl();
                return m_DeviceControl;
            }
        }
        #endregion

        #region control dll
        static DeviceHelper m_oDeviceHelper = null;
        public static DeviceHelper oDeviceHelper
        {
            get
            {
                if (null == m_oDeviceHelper)
                    m_oDeviceHelper = new DeviceHelper();
                return m_oDeviceHelper;
            }
        }
        static UpdateHelper m_oUpdateHelper = null;
        public static UpdateHelper oUpdateHelper
        {
            get
            {
                if (null == m_oUpdateHelper)
                    m_oUpdateHelper = new UpdateHelper();
                return m_oUpdateHelper;
            }
        }
        static AssistCentral.VIEWMODEL.DownloadWindowViewModel m_vmDownload = null;
        public static AssistCentral.VIEWMODEL.DownloadWindowViewModel vmDownload
        {
            get
            {
                if (null == m_vmDownload)
                    m_vmDownload = new VIEWMODEL.DownloadWindowViewModel();
                return m_vmDownload;
            }
        }
        static GAControll m_oGAControll = null;

        public static GAControll oGAControll
        {
            get
            {
                if (null == m_oGAControll)
                    m_oGAControll = new GAControll();
                return m_oGAControll;
            }
        }

        #endregion

        #region static var
        /// <summary>
        /// Startup value only. LoadInitLang replaces it, and falls back to en-US if it ends up
        /// blank.
        /// </summary>
        public static string strCurrentLanguage = "zh-TW";
        public static AverSystemInformation.SystemInfo oSystemInfo = new AverSystemInformation.SystemInfo();
        public static OsInfo oOsInfo = default(OsInfo);
        public static bool bIsGaAllowToSend
        {
            set
            {
                try
                {
                    RegistryKey keySetting = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\", true);
                    if (null == keySetting)
                    {
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\");
                        keySetting = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\", true);
                        keySetting.SetValue("bIsGaAllowToSend", "true");
                    }
                    keySetting.SetValue("bIsGaAllowToSend", value.ToString());
                }
                catch { }
            }
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Mirrors the HKLM Run entry that starts DetectBalloon.exe with Windows. GetDetectOpenApp
        /// already returns false on any failure, so the default of true is seen only if something
        /// unexpected escapes it.
        /// </summary>
        public static bool bIsAllowAutoDetect
        {
            get
            {
                bool bRV = true;
                try
                {
                    bRV = GetDetectOpenApp();
                }
                catch
                { }
                return bRV;
            }
            set
            {
                try
                {

                    SetDetectOpenApp(value);
                
                    // Turning detection on also launches the helper right away without waiting, so
                    // it runs before the next sign-in.
                    if (value)
                    {
                       
                        try
                        {
                            FileInfo fFile = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
                            Execute($"{fFile.DirectoryName}\\DetectBalloon.exe", "", false);
                        }
                        catch
                        {

                        }

                    }


                }
                catch
                { }
            }
        }
        /// <summary>
        /// Starts fullPath elevated through the shell, from the executable's own folder. It returns
        /// true only when the process started and a wait was asked for and finished in time. A
        /// timeout of -1 waits without limit, and a positive value waits up to that many
        /// milliseconds. A missing file, a declined elevation prompt, no wait, or a timeout of zero
        /// or another negative value all give false.
        /// </summary>
        public static bool Execute(string fullPath, string command, bool bIsNeedWait = true, int nTimeMilliseconds = -1, bool bIsCreateNoWindow = true)
        {
            try
            {
                FileInfo fFile = new FileInfo(fullPath);
                if (null != fFile && fFile.Exists)
                {
                    ProcessStartInfo fStarInfo = new ProcessStartInfo();
                    fStarInfo.FileName = fullPath;
                    fStarInfo.Arguments = command;
                    // The runas verb takes effect only under shell execute, and with shell execute
                    // on, CreateNoWindow is not applied.
                    fStarInfo.UseShellExecute = true;
                    fStarInfo.Verb = "runas";
                    fStarInfo.CreateNoWindow = bIsCreateNoWindow;

                    // Uses the executable's own folder as the working directory, so the child
                    // finds files placed beside it.
                    fStarInfo.WorkingDirectory = fFile.Directory.FullName;

                    Process oProcess = new Process();
                    oProcess.StartInfo = fStarInfo;
                    oProcess.EnableRaisingEvents = true;

                    bool bStar = oProcess.Start();
                    if (bStar && bIsNeedWait && -1 == nTimeMilliseconds)
                    {
                        oProcess.WaitForExit();
                        return true;
                    }
                    else
                    if (bStar && bIsNeedWait && nTimeMilliseconds > 0)
                    {
                        return oProcess.WaitForExit(nTimeMilliseconds);
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return false;

        }


        /// <summary>
        /// Writes or removes the AssistCentralDetect value under HKLM Run. Writing there needs
        /// administrator rights; without them the exception is swallowed and nothing changes.
        /// Deleting passes false so an already absent value is not an error.
        /// </summary>
        static void SetDetectOpenApp(bool bIsSetCurrentAppOn = true)
        {
            
            try
            {
                FileInfo fileApp = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
                if (null != fileApp && !string.IsNullOrWhiteSpace(fileApp.DirectoryName))
                {
                    if (bIsSetCurrentAppOn)
                        Registry.LocalMachine
                            .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true).SetValue("AssistCentralDetect", $"{fileApp.DirectoryName}\\DetectBalloon.exe");
                    else
                        Registry.LocalMachine
                            .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true).DeleteValue("AssistCentralDetect",false);

                }
            }
            catch { }
        }
        /// <summary>
        /// True only when the Run value exists and is not blank; a missing key or a missing value
        /// gives false. The key is opened read-only, so an unelevated DetectBalloon can read it.
        /// </summary>
        static bool GetDetectOpenApp()
        {
            try
            {
                using (RegistryKey fKey = Registry.LocalMachine
                            .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", false))
                {
                    return !string.IsNullOrWhiteSpace(fKey.GetValue("AssistCentralDetect", "")?.ToString() ?? "");
                }
            }
            catch
            { }
            return false;
        }
        [DllImport("advapi32.dll", EntryPoint = "GetTokenInformation", SetLastError = true)]
        static extern bool GetTokenInformation(IntPtr tokenHandle, TokenInformationClass tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int ReturnLength);

        [DllImport("kernel32.dll")]
        static extern uint WTSGetActiveConsoleSessionId();
        [DllImport("wtsapi32.dll", SetLastError = true)]
        static extern bool WTSQueryUserToken(uint sessionId, out IntPtr Token);

        /// <summary>
        /// Only TokenOwner is declared. Its value 4 is the TokenOwner member of the Windows token
        /// information class.
        /// </summary>
        private enum TokenInformationClass
        {
            TokenOwner = 4
        }

        /// <summary>
        /// Same layout as the native TOKEN_OWNER: one pointer to the owner SID. That pointer refers
        /// into the buffer GetTokenInformation filled, so it is valid only until that buffer is
        /// freed.
        /// </summary>
        struct TokenOwner
        {
            public IntPtr Owner;
        }

        /// <summary>
        /// Chooses the UI culture at startup from the registry or the user's locale, with the
        /// CulturesHelper default as the last resort. The chosen name is written back to the
        /// Language value and applied through CulturesHelper. Whatever fails, finally leaves
        /// strCurrentLanguage non-blank.
        /// </summary>
        public static void LoadInitLang()
        {
            try
            {
                CulturesHelper.InitCulturesHelper();

                string strLanguage = "";
                RegistryKey keyLanguage = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);


                try
                {
                    GetLoggedOnUserSID();
                    keyLanguage = null;
                }
                catch
                { }

                if (keyLanguage == null)
                {
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\WebInstaller");
                    keyLanguage = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);


                    TryGetCurrentUserCulture(out strLanguage);
                }
                else
                {
                    strLanguage = keyLanguage.GetValue("Language") as string;
                }


                if (string.IsNullOrWhiteSpace(strLanguage))
                {
                    // Used when neither the registry nor the locale lookup produced a tag.
                    strLanguage = CulturesHelper.getCulture().IetfLanguageTag;
                }
                // An unknown tag throws here, which skips both the write-back and settingCulture;
                // finally then supplies en-US only if the field is blank.
                CultureInfo currentCult = new CultureInfo(strLanguage);
                if (currentCult != null && !string.IsNullOrWhiteSpace(currentCult.Name))
                {
                    strCurrentLanguage = currentCult.Name;
                    keyLanguage.SetValue("Language", currentCult.Name);
                    CulturesHelper.settingCulture(currentCult);

                }


            }
            catch
            {
            }
            finally
            {
                if (string.IsNullOrWhiteSpace(strCurrentLanguage))
                {
                    strCurrentLanguage = "en-US";
                }
            }
        }

        /// <summary>
        /// Download folder, stored as TempPath under the WebInstaller key in HKCU. The default is
        /// Common Documents plus AppName, for example C:\Users\Public\Documents\DorteRo Assist
        /// Central. The getter creates the key and stores the default when the value is missing or
        /// blank. If a registry call fails partway, the getter still returns whatever path it had
        /// reached by then.
        /// </summary>
        static public string TempPathForDownload
        {
            get
            {
                string strTempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\" + AppName;
                try
                {
                    RegistryKey keyWebInstaller = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);

                    if (keyWebInstaller == null)
                    {
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\WebInstaller");
                        keyWebInstaller = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);
                        keyWebInstaller.SetValue("TempPath", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\" + AppName);
                    }

                    strTempPath = keyWebInstaller.GetValue("TempPath") as string;


                    if (null != keyWebInstaller && string.IsNullOrWhiteSpace(strTempPath))
                    {
                        keyWebInstaller.SetValue("TempPath", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\" + AppName);
                        strTempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\" + AppName;
                    }
                }
                catch
                { }
                return strTempPath;
            }
            // Writes only when the new path differs from the stored one, and creates the folder
            // first, so a saved path existed at the moment it was saved. An invalid path or a
            // denied creation throws, is swallowed, and leaves the old value in place.
            set
            {
                try
                {

                    RegistryKey keyWebInstaller = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);
                    if (keyWebInstaller == null)
                    {
                        Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\WebInstaller");
                        keyWebInstaller = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller", true);
                        keyWebInstaller.SetValue("TempPath", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + "\\" + AppName);
                    }

                    if (!string.Equals(keyWebInstaller.GetValue("TempPath") as string, value))
                    {
                        DirectoryInfo fDi = new DirectoryInfo(value);
                        if (null != fDi && !fDi.Exists)
                        {
                            fDi.Create();
                        }
                        if (null != fDi)
                        {
                            keyWebInstaller.SetValue("TempPath", value);
                        }
                    }

                    keyWebInstaller.Close();

                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reads LocaleName from the console user's hive under HKEY_USERS, then from the current
        /// user's hive, then takes the CulturesHelper default. A name that is not a known culture
        /// falls back to the current culture's tag through TryGetCultureInfo.
        /// </summary>
        public static bool TryGetCurrentUserCulture(out string strLangs)
        {
            strLangs = "";
            try
            {
                RegistryKey keyCurrentUserRegion = null;
                try
                {
                    keyCurrentUserRegion = Registry.Users.OpenSubKey(Singleton.GetLoggedOnUserSID() + @"\Control Panel\International", false);
                }
                catch
                { }

                if (keyCurrentUserRegion == null)
                {
                    try
                    {
                        keyCurrentUserRegion = Registry.CurrentUser.OpenSubKey(@"Control Panel\International", false);
                    }
                    catch (Exception ex1)
                    {

                    }
                }


                string stLocalName = "";
                try
                {
                    if (keyCurrentUserRegion != null)
                        stLocalName = keyCurrentUserRegion.GetValue("LocaleName") as string;
                }
                catch
                { }

                if (string.IsNullOrWhiteSpace(stLocalName))
                {
                    stLocalName = CulturesHelper.getCulture().IetfLanguageTag;
                }

                CultureInfo culture = null;

                TryGetCultureInfo(stLocalName, CultureInfo.CurrentCulture.IetfLanguageTag, out culture);

                strLangs = culture.Name;
            }
            catch
            {
            }
            return string.IsNullOrWhiteSpace(strLangs);

        }

        /// <summary>
        /// Returns the string SID of the owner of the token for the user at the active console
        /// session, which is not always the user running this process. The Win32 return values are
        /// not checked here.
        /// </summary>
        public static string GetLoggedOnUserSID()
        {
            IntPtr logonUserToken;
            WTSQueryUserToken(WTSGetActiveConsoleSessionId(), out logonUserToken); //讀取有logon到windows的user token

            int dwReturnLength;
            // This first call passes no buffer and only asks for the required size in
            // dwReturnLength.
            GetTokenInformation(logonUserToken, TokenInformationClass.TokenOwner, IntPtr.Zero, 0, out dwReturnLength);
            IntPtr OutPutInfo = Marshal.AllocHGlobal(dwReturnLength);
            // The second call fills a buffer of exactly the reported size.
            GetTokenInformation(logonUserToken, TokenInformationClass.TokenOwner, OutPutInfo, dwReturnLength, out dwReturnLength);

            TokenOwner tu = (TokenOwner)Marshal.PtrToStructure(OutPutInfo, typeof(TokenOwner));
            string strSid = "";
            // Must run before FreeHGlobal, because tu.Owner points into OutPutInfo.
            ConvertSidToStringSid(tu.Owner, ref strSid);

            Marshal.FreeHGlobal(OutPutInfo);
            return strSid;
        }

        /// <summary>
        /// Returns true only when cultureCode itself names a known culture. For an unknown code,
        /// culture becomes DefaultCultureCode, or CurrentCulture if that is null or also unknown,
        /// so culture is set on every normal return.
        /// </summary>
        private static bool TryGetCultureInfo(string cultureCode, string DefaultCultureCode, out CultureInfo culture)
        {
            try
            {
                culture = CultureInfo.GetCultureInfo(cultureCode);
                return true;
            }
            catch (CultureNotFoundException)
            {
                if (DefaultCultureCode == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                else
                {
                    try
                    {
                        culture = CultureInfo.GetCultureInfo(DefaultCultureCode);
                    }
                    catch (CultureNotFoundException)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                }
            }
            return false;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertSidToStringSid(
           IntPtr sid,
           [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref String pStringSid);

        #endregion
    }

}
