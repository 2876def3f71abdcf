/*
 * Starts the application: reads command-line arguments that can force a test OS and set
 * Singleton.strTestPnpid, prepares a registry key, the language and the install list, and enforces
 * a single running instance. It then works out the OS description and shows the main window
 * modally from inside the Startup handler. OS data is first copied from Singleton.oSystemInfo into
 * Singleton.oOsInfo and then replaced by GetOsInfo_CorrectVersion, which reads WMI and the
 * registry and falls back to GetWindowsVersion. It is put back to the argument values when a test
 * OS was named. Application_Exit closes the two mutexes that CheckApplicationExist creates.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace AssistCentral
{
    public partial class App : Application
    {
        /// <summary>
        /// Both try blocks swallow every exception, so a bad argument or a failing startup step
        /// ends silently, and a failure before ShowDialog means no main window appears.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    if (e.Args != null && e.Args.Length > 0)
                    {
                        // Only the last argument containing '&' is kept; for example, args 'a&b'
                        // then 'c&d' leave 'c&d'.
                        string strUrlContent = "";
                        foreach (string strParam in e.Args)
                        {
                            if (!string.IsNullOrWhiteSpace(strParam))
                            {
                                if (strParam.Contains("&"))
                                {
                                    strUrlContent = strParam;
                                }
                                // Any argument containing 'win' in any case replaces
                                // Singleton.oSystemInfo, even one that names none of the systems
                                // below; such an argument leaves eTag unchanged.
                                if (strParam.ToLower().Contains("win"))
                                {
                                    Singleton.oSystemInfo = new AverSystemInformation.SystemInfo();
                                    // Names must match exactly, ignoring case: 'win11' matches,
                                    // while 'Win11x64' matches none of them.
                                    if (strParam.Equals("Win11",StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_11;
                                        Singleton.oOsInfo.bIsX64 = true;
                                        Singleton.oOsInfo.strOsProductName = "Win11x64";

                                    }
                                    else if (strParam.Equals("Win10x64", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_10_64;
                                        Singleton.oOsInfo.bIsX64 = true;
                                        Singleton.oOsInfo.strOsProductName = "Win10x64";

                                    }
                                    else if (strParam.Equals("Win10x86", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_10_32;
                                        Singleton.oOsInfo.bIsX64 = false;
                                        Singleton.oOsInfo.strOsProductName = "Win10x86";
                                    }
                                    else if (strParam.Equals("Win8x64", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_8_64;
                                        Singleton.oOsInfo.bIsX64 = true;
                                        Singleton.oOsInfo.strOsProductName = "Win8x64";

                                    }
                                    else if (strParam.Equals("Win8x86", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_8_32;
                                        Singleton.oOsInfo.bIsX64 = false;
                                        Singleton.oOsInfo.strOsProductName = "Win8x86";
                                    }
                                    else if (strParam.Equals("Win7x64", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_7_64;
                                        Singleton.oOsInfo.bIsX64 = true;
                                        Singleton.oOsInfo.strOsProductName = "Win7x64";

                                    }
                                    else if (strParam.Equals("Win7x86", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        Singleton.oOsInfo.eTag = OS_ENUM.Windows_7_32;
                                        Singleton.oOsInfo.bIsX64 = false;
                                        Singleton.oOsInfo.strOsProductName = "Win7x86";
                                    }
                                    // A named test OS (eTag set above) wins over detection at startup.
                                    if (Singleton.oOsInfo.eTag != 0)
                                        Singleton.eTestOs = Singleton.oOsInfo.eTag;
                                }
                            }
                        }
                        // Set only when an '&' argument was seen; otherwise Singleton.strTestPnpid
                        // keeps its earlier value.
                        if (!string.IsNullOrWhiteSpace(strUrlContent))
                        {
                            Singleton.strTestPnpid = strUrlContent;
                        }
                    }
                }
            }
            catch { }
            try
            {
                // CreateSubKey opens the key if it exists or creates it, and the returned handle
                // is closed at once.
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo").Close();
                Singleton.LoadInitLang();
                Tool.GetCurrentInstallList(out Singleton.LastRemainInstallList);

                // Runs before OS detection and before the main window, so a second instance shows
                // its message and exits without doing that work.
                CheckApplicationExist();

                // oTestOsInfo is read before the fields below are overwritten, and it is assigned
                // back when an argument set Singleton.eTestOs.
                OsInfo oTestOsInfo = Singleton.oOsInfo;
                Singleton.oOsInfo.bIsX64 = Singleton.oSystemInfo.oOsInfo.bIsX64;
                Singleton.oOsInfo.eTag = Singleton.oSystemInfo.oOsInfo.eTag;
                Singleton.oOsInfo.strBuild = Singleton.oSystemInfo.oOsInfo.strBuild;
                Singleton.oOsInfo.strCsdVersion = Singleton.oSystemInfo.oOsInfo.strCsdVersion;
                Singleton.oOsInfo.strException = Singleton.oSystemInfo.oOsInfo.strException;
                Singleton.oOsInfo.strOsFormatName = Singleton.oSystemInfo.oOsInfo.strOsFormatName;
                Singleton.oOsInfo.strOsProductName = Singleton.oSystemInfo.oOsInfo.strOsProductName;
                Singleton.oOsInfo.strReleaseId = Singleton.oSystemInfo.oOsInfo.strReleaseId;


                Singleton.oOsInfo = GetOsInfo_CorrectVersion();
                // eTestOs stays Init unless an argument named a test OS, so normally the detected
                // info is kept.
                if (Singleton.eTestOs != OS_ENUM.Init)
                    Singleton.oOsInfo = oTestOsInfo;
                Singleton.oGAControll.GoogleAnalyzeHeaderInit();
                MainWindow mainWindow = new MainWindow();
                Application.Current.MainWindow = mainWindow;
                Tool.SetComputerOpenApp(false);
                // ShowDialog blocks until the main window closes, so the Startup handler returns
                // only at that point.
                mainWindow.ShowDialog();
            }
            catch { }
        }

        /// <summary>
        /// Returns the Caption of the first Win32_OperatingSystem row from WMI. It returns an empty
        /// string when there is no row or the query throws.
        /// </summary>
        public string GetOSFriendlyName()
        {
            try
            {
                string result = string.Empty;
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
                foreach (System.Management.ManagementObject os in searcher.Get())
                {
                    result = os["Caption"].ToString();
                    break;
                }
                return result;
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Finds the enum member by name and returns its DescriptionAttribute text, or the member
        /// name when it has none. A value that no member uses, such as an unnamed number cast to
        /// the enum, prints as digits, so GetField returns null and the result is empty. That empty
        /// name sends GetOsInfo_CorrectVersion into its fallback.
        /// </summary>
        private string GetDescription(Enum value)
        {
            try
            {
                System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
                if (fi == null)
                {
                    return "";
                }
                System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if ((attributes != null) && (attributes.Length > 0))
                {
                    return attributes[0].Description;
                }
                else
                {
                    return value.ToString();
                }
            }
            catch (Exception) { }
            return "";
        }

        /// <summary>
        /// Builds a new OsInfo in three passes. First a Windows 11 check by build or name, then a
        /// numeric tag made from CurrentVersion plus edition, service pack and bitness offsets,
        /// then a fallback through GetWindowsVersion when no tag or readable name came out.
        /// Exceptions go into strException instead of being thrown.
        /// </summary>
        private OsInfo GetOsInfo_CorrectVersion()
        {
            OsInfo oOSInfo = new OsInfo();
            oOSInfo.eTag = OS_ENUM.Init;
            // The WMI caption is preferred as the product name; the registry ProductName fills it
            // only when WMI gave nothing.
            oOSInfo.strOsProductName = GetOSFriendlyName();
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
                String strProductName = rk.GetValue("ProductName") as string;
                String strBuild = rk.GetValue("CurrentBuild") as String;
                String strCurrentVersion = rk.GetValue("CurrentVersion") as string;
                String strReleaseId = rk.GetValue("ReleaseId") as string; // "ReleaseId"
                String strCSDVersion = rk.GetValue("CSDVersion") as string; //"Service Pack 1"

                // These values may be absent, so they are read as objects and absent ones become
                // empty strings below.
                object objCurrentMajorVersionNumer = rk.GetValue("CurrentMajorVersionNumber");
                object objCurrentMinorVersionNumer = rk.GetValue("CurrentMinorVersionNumber");
                rk.Close();
                string strCurrentMajorVersionNumer = objCurrentMajorVersionNumer != null ? objCurrentMajorVersionNumer.ToString() : "";
                string strCurrentMinorVersionNumer = objCurrentMinorVersionNumer != null ? objCurrentMinorVersionNumer.ToString() : "";

                oOSInfo.strOsFormatName = strProductName;
                if (string.IsNullOrWhiteSpace(oOSInfo.strOsProductName))
                {
                    oOSInfo.strOsProductName = strProductName;
                }
                oOSInfo.bIsX64 = Environment.Is64BitOperatingSystem;

                if (!string.IsNullOrEmpty(strReleaseId))
                {
                    oOSInfo.strReleaseId = strReleaseId;
                }
                if (!string.IsNullOrEmpty(strBuild))
                {
                    oOSInfo.strBuild = strBuild;
                }
                if (!string.IsNullOrEmpty(strCSDVersion))
                {
                    oOSInfo.strCsdVersion = strCSDVersion;
                }
                // Without CurrentVersion the method returns here with eTag still Init, skipping
                // the fallback at the end.
                if (string.IsNullOrEmpty(strCurrentVersion))
                {
                    return oOSInfo;
                }
                int nBuild = 0;
                double dVersion = 0.0;
                // Build 22000 or higher, or a product name containing '11', sets Windows_11; for
                // example, build '22631' gives Windows_11 whatever CurrentVersion says.
                if (int.TryParse(oOSInfo.strBuild, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nBuild))
                {
                    if ((nBuild >= 22000) ||
                        (!string.IsNullOrWhiteSpace(oOSInfo.strOsProductName) &&
                        oOSInfo.strOsProductName.Contains("11")))
                    {
                        oOSInfo.eTag = OS_ENUM.Windows_11;
                        oOSInfo.strOsFormatName = GetDescription(OS_ENUM.Windows_11);
                    }
                }
                // Runs only when the Windows 11 check set no tag. The version is scaled by 10000,
                // offsets are added and the sum is cast to OS_ENUM. A sum with no matching member
                // gets an empty description, so the fallback runs.
                if ((oOSInfo.eTag == OS_ENUM.Init) && double.TryParse(strCurrentVersion, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dVersion))
                {
                    dVersion = dVersion * 10000;
                    // Example for this branch: CurrentVersion '5.0', a 'Home' product name and
                    // CSDVersion 'Service Pack 2' on a 64-bit OS give 50000 + 10 + 2 + 100 =
                    // 50112.
                    if (dVersion < 60000)
                    {
                        if (!string.IsNullOrEmpty(strProductName))
                        {
                            if (strProductName.Contains("Home"))
                            {
                                dVersion += 10;
                            }
                            else if (strProductName.Contains("Professional"))
                            {
                                dVersion += 20;
                            }
                            else if (strProductName.Contains("Enterprise"))
                            {
                                dVersion += 30;
                            }
                        }
                        if (!string.IsNullOrEmpty(strCSDVersion))
                        {
                            // Takes the first run of digits, so 'Service Pack 1' adds 1. With no
                            // digits the match is empty, TryParse fails and nothing is added.
                            var matches = System.Text.RegularExpressions.Regex.Match(strCSDVersion, @"\d+").Value;
                            int nServicePackNumer = 0;
                            if (int.TryParse(matches, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nServicePackNumer))
                            {
                                dVersion += nServicePackNumer;
                            }
                        }
                        if (oOSInfo.bIsX64)
                        {
                            dVersion += 100;
                        }
                    }
                    else
                    {
                        // Example: CurrentVersion '6.3' gives 63000. With a product name
                        // containing '10' it becomes 100000, and a 64-bit OS makes it 100100.
                        // Values from 60000 up to 63000 get only the bitness offset.
                        if (dVersion >= 63000)
                        {
                            if (!string.IsNullOrEmpty(strProductName) && strProductName.Contains("10"))
                            {
                                dVersion = 100000;
                            }
                            else if ((objCurrentMajorVersionNumer != null) && strCurrentMajorVersionNumer.Equals("10"))
                            {
                                dVersion = 100000;
                            }
                        }

                        if (oOSInfo.bIsX64)
                        {
                            dVersion += 100;
                        }
                    }
                    // The cast drops any fraction and accepts values that no member names.
                    oOSInfo.eTag = (OS_ENUM)dVersion;
                    oOSInfo.strOsFormatName = GetDescription(oOSInfo.eTag);
                }
            }
            catch (Exception ex)
            {
                // A registry or parse exception stops the passes above. Its message is kept, and
                // the fallback below still runs if no usable tag or name was set.
                oOSInfo.strException = ex.Message;
            }
            // Fallback used when no tag or name was found. Bitness comes from the OS, as above, and
            // Windows 11 has a single tag. Versions that GetWindowsVersion cannot name get a
            // Windows 10 tag.
            if ((oOSInfo.eTag == OS_ENUM.Init) || string.IsNullOrWhiteSpace(oOSInfo.strOsFormatName))
            {
                oOSInfo.eTag = OS_ENUM.Other;
                oOSInfo.strOsFormatName = oOSInfo.strOsProductName;
                switch (GetWindowsVersion())
                {
                    case GATOOL.GAControll.WindowsVersion.VISTA:
                        if (Environment.Is64BitOperatingSystem)
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_Vista64;
                        }
                        else
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_Vista32;
                        }
                        break;
                    case GATOOL.GAControll.WindowsVersion.WIN_7:
                        if (Environment.Is64BitOperatingSystem)
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_7_64;
                        }
                        else
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_7_32;
                        }
                        break;
                    case GATOOL.GAControll.WindowsVersion.WIN_8:
                        if (Environment.Is64BitOperatingSystem)
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_8_64;
                        }
                        else
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_8_32;
                        }
                        break;
                    case GATOOL.GAControll.WindowsVersion.WIN_10:
                        if (Environment.Is64BitOperatingSystem)
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_10_64;
                        }
                        else
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_10_32;
                        }
                        break;
                    case GATOOL.GAControll.WindowsVersion.WIN_11:
                        oOSInfo.eTag = OS_ENUM.Windows_11;
                        break;
                    default:
                        if (Environment.Is64BitOperatingSystem)
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_10_64;
                        }
                        else
                        {
                            oOSInfo.eTag = OS_ENUM.Windows_10_32;
                        }
                        break;
                }
                oOSInfo.strOsFormatName = GetDescription(oOSInfo.eTag);
            }
            return oOSInfo;
        }

        /// <summary>
        /// Joins the major and minor version numbers as text and parses the result, so 6.1 gives 61
        /// and 10.0 gives 100. An unparsable or unlisted number yields None.
        /// </summary>
        public GATOOL.GAControll.WindowsVersion GetWindowsVersion()
        {
            GATOOL.GAControll.WindowsVersion nWinVesion = GATOOL.GAControll.WindowsVersion.None;
            string strTemp = Environment.OSVersion.Version.Major.ToString() + Environment.OSVersion.Version.Minor.ToString();
            int nTemp = 0;
            if (!int.TryParse(strTemp, out nTemp))
            {
                return nWinVesion;
            }
            switch (nTemp)
            {
                case 60:
                    nWinVesion = GATOOL.GAControll.WindowsVersion.VISTA;
                    break;
                case 61:
                    nWinVesion = GATOOL.GAControll.WindowsVersion.WIN_7;
                    break;
                // For 62 and 63 the registry ProductName decides: a name starting 'Windows 10'
                // gives WIN_10, and any other name casts the number straight to WindowsVersion. A
                // missing key or value throws and gives WIN_8.
                case 62:
                case 63:
                    try
                    {
                        if (((string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductName")).StartsWith("Windows 10"))
                        {
                            nWinVesion = GATOOL.GAControll.WindowsVersion.WIN_10;
                        }
                        else
                        {
                            nWinVesion = (GATOOL.GAControll.WindowsVersion)nTemp;
                        }
                    }
                    catch
                    {
                        nWinVesion = GATOOL.GAControll.WindowsVersion.WIN_8;
                    }
                    break;
                case 100:
                    nWinVesion = GATOOL.GAControll.WindowsVersion.WIN_10;
                    break;
                case 200:
                    nWinVesion = GATOOL.GAControll.WindowsVersion.WIN_11;
                    break;
                default:
                    nWinVesion = GATOOL.GAControll.WindowsVersion.None;
                    break;
            }
            return nWinVesion;
        }

        /// <summary>
        /// Each mutex is closed only when it is not null; CheckApplicationExist nulls appMutex
        /// before it exits.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                if (Singleton.appMutex != null)
                {
                    Singleton.appMutex.Close();
                }
                if (Singleton.letBalloonKnowMutex != null)
                {
                    Singleton.letBalloonKnowMutex.Close();
                }
            }
            catch { }
        }
        /// <summary>
        /// Creates two named global mutexes and asks for initial ownership of each. bMutex is
        /// overwritten by the second constructor, so only the second mutex's createdNew result is
        /// tested. When that mutex already existed, a topmost message is shown and the process ends
        /// with exit code 0 through Environment.Exit.
        /// </summary>
        private void CheckApplicationExist()
        {

            bool bMutex;
            Singleton.appMutex = new Mutex(true, "Global\\DorteRoWebInstaller", out bMutex);
            Singleton.letBalloonKnowMutex = new Mutex(true, "Global\\DorteRoWebInstallerBalloon", out bMutex);
            if (!bMutex)
            {
                // Only the right button is shown. The message comes from a resource with
                // Singleton.AppName formatted into it.
                MessageBoxWindow _msgboxWindow = new MessageBoxWindow(new VIEWMODEL.MessageBoxWindowViewModel
                {
                    nTypeNumber = "3",
                    strTitle = Singleton.AppName,
                    strText = string.Format(Application.Current.TryFindResource("LAB_TEXT_ALLOW_ONE_AP") as string, Singleton.AppName),
                    bShowLeft = false,
                    bShowRight = true,
                    strLeftBtnText = "",
                    strRightBtnText = Application.Current.TryFindResource("LAB_TEXT_CLOSE") as string
                });
                _msgboxWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _msgboxWindow.Topmost = true;
                _msgboxWindow.ShowDialog();
                Singleton.appMutex.Close();
                Singleton.appMutex = null;
                Environment.Exit(0);
            }
        }
    }
}
