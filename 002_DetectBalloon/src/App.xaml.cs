using DetectBalloon;
using System;
using System.Diagnostics;
using System.Windows;


namespace DetectBalloon {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        
        private int nFirstIndex;
        
        private void TrayIconStartup(object sender, System.Windows.StartupEventArgs e)
        {
            try
            {
                //偵測是否有同名的執行中的process並關掉
                System.Diagnostics.Process objOwn_Process = System.Diagnostics.Process.GetCurrentProcess();

                System.Diagnostics.Process[] processes =
                System.Diagnostics.Process.GetProcessesByName("DetectBalloon");

                if (processes.Length != 0)
                {
                    // Get rid of any other instances of the same process which are currently running,
                    // perhaps not responding.
                    foreach (System.Diagnostics.Process other in processes)
                    {
                        try
                        {
                            // Make sure we're not trying to kill ourself
                            if (other.Id != objOwn_Process.Id)
                            {
                                other.Kill();
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }

                AssistCentral.Singleton.oOsInfo.bIsX64 = AssistCentral.Singleton.oSystemInfo.oOsInfo.bIsX64;
                AssistCentral.Singleton.oOsInfo.eTag = AssistCentral.Singleton.oSystemInfo.oOsInfo.eTag;
                AssistCentral.Singleton.oOsInfo.strBuild = AssistCentral.Singleton.oSystemInfo.oOsInfo.strBuild;
                AssistCentral.Singleton.oOsInfo.strCsdVersion = AssistCentral.Singleton.oSystemInfo.oOsInfo.strCsdVersion;
                AssistCentral.Singleton.oOsInfo.strException = AssistCentral.Singleton.oSystemInfo.oOsInfo.strException;
                AssistCentral.Singleton.oOsInfo.strOsFormatName = AssistCentral.Singleton.oSystemInfo.oOsInfo.strOsFormatName;
                AssistCentral.Singleton.oOsInfo.strOsProductName = AssistCentral.Singleton.oSystemInfo.oOsInfo.strOsProductName;
                AssistCentral.Singleton.oOsInfo.strReleaseId = AssistCentral.Singleton.oSystemInfo.oOsInfo.strReleaseId;


                //  更新語系 (LanguageSetting reads RESOURCE\LANG under the working folder, which a
                // start from the logon Run entry doesn't set)
                System.IO.Directory.SetCurrentDirectory(SingletonBalloon.strCurrentLocation);
                SingletonBalloon.UpdateLanguage();
                new MainWindow();

            }
            catch (System.Exception ex)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
