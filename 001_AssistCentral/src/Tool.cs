/*
 * Serves a desktop download-and-install assistant. It estimates the recording time left on a disk,
 * downloads files over HTTP or FTP while writing size and progress into ref arguments, and reads
 * installed programs from the uninstall registry to compare versions. It loads combine.dll plugin
 * packages and unpacks and launches downloaded installers. A downloaded file is named by the last
 * segment of its URL and stored in Singleton.vmMainWindow.strPath, and CheckFileSizeIsCorrect
 * decides whether the main or the backup copy is complete before ExecuteUnzip extracts or runs it.
 * SetCurrentInstallList saves a pending task in the current user's registry, and
 * GetCurrentInstallList plus ExecuteUnzip(regInfo) can replay it later. Nearly every method
 * swallows its exceptions and reports only through its return value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Net;
using Microsoft.Win32;
using System.Linq;
using System.Diagnostics;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Windows.Controls;
using CombineItemInerface;
using AssistCentral.VIEWMODEL;

namespace AssistCentral
{
    /// <summary>
    /// Holds no instance state: every member is static, and the methods share state only through
    /// the Singleton main-window download folder, its OS info and its update helper, plus the
    /// registry and a log file in the temp folder.
    /// </summary>
    public class Tool
    {



        #region Vid_Pid_RexExp
        /// <summary>
        /// Pulls the hex vendor and product IDs out of a device ID string; for
        /// "USB\VID_1A2B&amp;PID_3C4D\5" groups 1 and 2 are "1A2B" and "3C4D". Matching ignores
        /// case, and the pattern is not anchored, so the pair is found anywhere in the string.
        /// </summary>
        public static Regex rxVidPid = new Regex(@"vid_([0-9a-f]+)&pid_([0-9a-f]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Same idea for ven_ and dev_ pairs. Because it is unanchored and stops after the dev
        /// digits, it also matches an ID that carries a subsys part, so when the subsys value
        /// matters, rxVenDevSubsys has to be tried first.
        /// </summary>
        public static Regex rxVenDev = new Regex(@"ven_([0-9a-f]+)&dev_([0-9a-f]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Adds a third group for the subsys hex digits; it matches only when subsys directly
        /// follows the dev part, as in "ven_10AB&amp;dev_1234&amp;subsys_5678".
        /// </summary>
        public static Regex rxVenDevSubsys = new Regex(@"ven_([0-9a-f]+)&dev_([0-9a-f]+)&subsys_([0-9a-f]+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Subsys variant of rxVidPid, with the same three-group layout as rxVenDevSubsys.
        /// </summary>
        public static Regex rxVidPidSubsys = new Regex(@"vid_([0-9a-f]+)&pid_([0-9a-f]+)&subsys_([0-9a-f]+)", RegexOptions.IgnoreCase);
        #endregion Vid_Pid_RexExp
        /// <summary>
        /// Native call that fills three byte counts for the volume holding the given directory: the
        /// free bytes open to the caller, the total size and the total free bytes. It returns false
        /// on failure. GetFreeSecAccordingH264 uses only the last of these counts.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool GetDiskFreeSpaceEx(string strDirectoryName, ref ulong nFreeBytesAvailable,
                   ref ulong nTotalNumberOfBytes, ref ulong nTotalNumberOfFreeBytes);

        /// <summary>
        /// Estimates how many seconds of recording fit on the volume of strRecordPath. It takes the
        /// free megabytes above a 500 MB reserve, turns them into kilobytes and divides them by the
        /// combined rate over 8. It returns -1 for a missing directory, a failed disk query or a
        /// rate sum of zero or less, and 0 when the reserve is not exceeded. Errors never escape;
        /// their message goes to the debug output.
        /// </summary>
        public static int GetFreeSecAccordingH264(string strRecordPath, int nVideoBitRate, int nAudioBitRate)
        {
            int nFreeSec = 0;
            try
            {
                ulong fFreeyBytesAvail = 0;
                ulong fTotalNumberOfBytes = 0;
                ulong fTotalNumberOfFreeBytes = 0;
                string strDir = strRecordPath;
                // nFreeSec is set to -1 before each throw in this method, so the catch below
                // leaves -1 as the value returned.
                if (Directory.Exists(strRecordPath) == false)
                {
                    nFreeSec = -1;
                    throw new Exception("Directory not exists");
                }
                try
                {
                    // The free-space query goes to the drive root, so "D:\Rec\Cam1" becomes "D:\".
                    // If getting the root fails or gives nothing, the original path is used
                    // instead.
                    strDir = System.IO.Directory.GetDirectoryRoot(strRecordPath);
                    if (string.IsNullOrEmpty(strDir))
                    {
                        strDir = strRecordPath;
                    }
                }
                catch
                {

                }
                if (GetDiskFreeSpaceEx(strDir, ref fFreeyBytesAvail,
                                       ref fTotalNumberOfBytes,
                                       ref fTotalNumberOfFreeBytes) == false)
                {
                    nFreeSec = -1;
                    throw new Exception("Get GetDiskFreeSpaceEx Fail");
                }

                // Integer division by 1048576 truncates to whole megabytes, so 10,000.9 MB of free
                // space counts as 10,000.
                ulong nTotalNumberOfFreeMByte = fTotalNumberOfFreeBytes / 1048576;                

                float fBitRatePerSec = 0;
                // Dividing by 8 goes from bits to bytes. When both rates are in kilobits per
                // second, the result is in kilobytes per second, which matches the kilobytes
                // computed below. Example: 4000 + 128 gives 516.
                fBitRatePerSec = ((nVideoBitRate + nAudioBitRate) / 8.0f);

                // Worked case: 10,000 MB free at 516 KB/s gives (10,000 - 500) * 1024 = 9,728,000
                // KB. Divided by 516, that is about 18,852 seconds once the cast to int truncates
                // the fraction.
                if (fBitRatePerSec > 0)
                {
                    // 500 MB are kept free, so a disk with less gives no recording time.
                    nFreeSec = nTotalNumberOfFreeMByte > 500 ? (int)((float)((nTotalNumberOfFreeMByte - 500) * 1024) / fBitRatePerSec) : 0;
                }
                else
                {
                    nFreeSec = -1;
                    throw new Exception("fBitRatePerSec<0");
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            return nFreeSec;
        }

        /// <summary>
        /// Returns the text of the first DescriptionAttribute on the enum member, or the member
        /// name when it has none. Example: a member tagged Description("Full HD") yields "Full HD",
        /// and an untagged member Hd720 yields "Hd720".
        /// </summary>
        public static string GetDescription(System.Enum value)
        {
            DescriptionAttribute[] arr =
                (DescriptionAttribute[])value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (arr != null && arr.Length > 0)
                return arr[0].Description;
            else
                return value.ToString();
        }

        /// <summary>
        /// Starts an existing file with no console window, using its own folder as the working
        /// directory, and returns at once with the result of Process.Start. It never waits for the
        /// process; a missing file or any start failure returns false.
        /// </summary>
        public static bool ExecuteWithoutAnything(string fullPath,string command="")
        {
            try
            {
                FileInfo file = new FileInfo(fullPath);
                if (file != null && file.Exists)
                {
                    ProcessStartInfo info = new ProcessStartInfo()
                    {
                        UseShellExecute = false,
                        // Output is not redirected: nothing reads it, and a full pipe would block
                        // the program.
                        RedirectStandardOutput = false,
                        RedirectStandardError = false,
                        CreateNoWindow = true,
                        FileName = fullPath,
                        Arguments = command,
                        WorkingDirectory = file.Directory.FullName,
                    };
                    Process process = new System.Diagnostics.Process()
                    {
                        StartInfo = info,
                    };                    
                    return process.Start();
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Runs a program or an .msi package and can wait for it. It returns true only when the
        /// process started and was waited on. With nTimeMilliseconds at -1 it waits without limit
        /// and returns true; with a positive value it returns whether the process exited within
        /// that time. Starting without waiting, or with 0 or another negative time, returns false
        /// even though the process runs, and so does a missing file or a failed start.
        /// </summary>
        public static bool Execute(string fullPath, string command, bool bIsNeedWait = true, int nTimeMilliseconds = -1,bool bIsCreateNoWindow =true)
        {
            try
            {
                FileInfo file = new FileInfo(fullPath);
                if (file != null && file.Exists)
                {
                    ProcessStartInfo info = new ProcessStartInfo();
                    info.FileName = fullPath;
                    // Files with an .msi extension, in any letter case, are handed to msiexec with
                    // /i and the quoted path; command is ignored for them.
                    if (file.Extension.Equals(".msi", StringComparison.InvariantCultureIgnoreCase))
                    {
                        info.FileName = "msiexec";
                        info.WorkingDirectory = file.Directory.FullName;
                        // The quotes keep a path with spaces as one argument, as in /i "C:\Down
                        // Loads\setup.msi".
                        info.Arguments = "/i \""+ fullPath+ "\"";
                        info.Verb = "runas";
                    }
                    else
                    {
                        // Other files start directly, get command as their arguments and run in
                        // their own folder; bIsCreateNoWindow decides whether a console window
                        // appears.
                        info.Arguments = command;
                        info.UseShellExecute = false;
                        info.Verb = "runas";
                        info.CreateNoWindow = bIsCreateNoWindow;
                        info.WorkingDirectory = file.Directory.FullName;
                    }                    
                    Process process = new System.Diagnostics.Process()
                    {
                        StartInfo = info
                    };                    
                    // Lets the Process raise its Exited event when the child ends; no handler is
                    // attached in this method.
                    process.EnableRaisingEvents = true;
                    bool result= process.Start();
                    
                    // Example: Execute(path, "", true, 30000) returns false if the program is
                    // still running after 30 seconds, and the program keeps running.
                    if (result&& bIsNeedWait && nTimeMilliseconds == -1)
                    {
                        process.WaitForExit();
                        return true;
                    }
                    else if (result && bIsNeedWait && nTimeMilliseconds > 0)
                    {
                        return process.WaitForExit(nTimeMilliseconds);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Reached after a failed start, a missing file, a caught exception, or a start without
            // waiting.
            return false;
        }

        /// <summary>
        /// True when strUrl answers, with any HTTP status. DORTERO_SITE_URL, when set, is asked
        /// instead of the given address.
        /// </summary>
        public static bool CheckInternetConnection(string strUrl = "http://www.microsoft.com")
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Environment.GetEnvironmentVariable("DORTERO_SITE_URL") ?? strUrl);
                // A HEAD request asks only for headers, so no page body is transferred. The
                // 5-second timeout bounds the wait on a host that does not respond.
                request.Method = "HEAD";
                request.Timeout = 5000;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                // An error status such as 404 or 500 arrives as a WebException that carries a
                // response, which still proves the host answered. Timeouts and name-resolution
                // failures carry no response and give false.
                return ex.Response != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads url over HTTP into FullFileName and reports through the ref arguments:
        /// dTotalFileSize gets the server's Content-Length, and dFilePercent rises in whole
        /// percents as data arrives. If a file with exactly that non-zero length already exists, it
        /// is kept and counts as success without downloading. When any step throws, the method logs
        /// the exception and returns false; a partly written file may then remain on disk.
        /// </summary>
        public static bool DownLoadBinFile(string url, string FullFileName, ref double dFilePercent, ref double dTotalFileSize)
        {
            var method = System.Reflection.MethodInfo.GetCurrentMethod();
            try
            {
                // These are process-wide settings: they affect every later request made through
                // ServicePointManager in this process, not only this download. TLS 1.2 is forced
                // and the 100-Continue handshake is turned off. A failure here is ignored and the
                // download still goes ahead.
                System.Net.ServicePointManager.Expect100Continue = false;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }
            catch
            { 
            }
            try
            {
                WriteLog(method.ReflectedType.Name, method.Name, " Url = "+ url);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // With Proxy set to null, the request goes straight to the server and no system
                // proxy is used.
                request.Proxy = null;
                using (var webResponse = (HttpWebResponse)request.GetResponse())
                {
                    // ContentLength is -1 when the server sends no length. The size check below
                    // then cannot succeed, and the percent values come out negative.
                    var totalBytes = webResponse.ContentLength;
                    dTotalFileSize = totalBytes;                    
                    double readStreamCount = 0;
                    // Skips the download when the target already exists with exactly the announced
                    // length, for example 52,428,800 bytes on disk against a Content-Length of
                    // 52,428,800.
                    if (CheckFileSizeIsCorrect(dTotalFileSize, FullFileName))
                    {
                        dFilePercent = 100;                        
                        WriteLog(method.ReflectedType.Name, method.Name, " already exist.");
                        return true;
                    }                    

                    using (var input = webResponse.GetResponseStream())
                    {
                        // A 64 MB read buffer; each Read returns at most what the network has
                        // delivered so far, which is often far less.
                        byte[] buffer = new byte[1024 * 1024 * 64];
                        // A single Read that waits more than 20 seconds throws, which ends the
                        // download through the catch below.
                        input.ReadTimeout = 20000;
                        using (var output = new FileStream(FullFileName, FileMode.Create, FileAccess.ReadWrite))
                        {
                            int readLength = 0;
                            do
                            {
                                readLength = input.Read(buffer, 0, buffer.Length);
                                if (readLength > 0)
                                {
                                    output.Write(buffer, 0, readLength);
                                    readStreamCount += readLength;
                                    // Truncated to whole percents before being stored as a double:
                                    // 30 MB read of 120 MB gives 25.
                                    dFilePercent = (int)((readStreamCount / (double)totalBytes) * 100.0);
                                    // Adds 12 ms per chunk, so many small reads add up: 1,000
                                    // chunks cost 12 seconds of sleeping.
                                    System.Threading.Thread.Sleep(12);
                                }

                            } while (readLength > 0);
                        }
                    }
                    WriteLog(method.ReflectedType.Name, method.Name, " download success.");
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception's full text, stack trace included, goes to the log.
                WriteLog(method.ReflectedType.Name, method.Name, " download fail, exception = "+ ex);
            }
            return false;
        }

        /// <summary>
        /// Appends one line of the form "[local time][class][method]message" to a fixed log file in
        /// the user's temp folder, creating the file on first use. Any failure, such as the file
        /// being locked, is swallowed, so logging never breaks the caller.
        /// </summary>
        public static void WriteLog(string strClassName, string strFunctionName, string strMsg)
        {
            try
            {
                string strFileName = Path.GetTempPath() + "\\DorteRoAssistCentral.log";
                
                // Both branches write the same line; the first creates the file and the second
                // adds to its end.
                if (!System.IO.File.Exists(strFileName))
                {
                    using (StreamWriter w = File.CreateText(strFileName))
                    {
                        w.WriteLine("[" + DateTime.Now.ToLocalTime().ToString() + "][" + strClassName + "][" + strFunctionName + "]" + strMsg);
                    }
                    
                }
                else
                {
                    using (StreamWriter w = File.AppendText(strFileName))
                    {
                        w.WriteLine("[" + DateTime.Now.ToLocalTime().ToString() + "][" + strClassName + "][" + strFunctionName + "]" + strMsg);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// FTP counterpart of DownLoadBinFile, with the same ref reporting, size check and success
        /// rule. It differs in using a 4 MB buffer, a 5-second read timeout and a 50 ms pause per
        /// chunk. It writes no log and does not change the process-wide network settings.
        /// </summary>
        public static bool DownLoadFtpBinFile(string url ,string FullFileName, ref double dFilePercent,ref double dTotalFileSize)
        {
            
            try
            {
                var listRequest = (FtpWebRequest)WebRequest.Create(url);
                // DownloadFile fetches the file content; ContentLength is read from the response
                // before the stream is opened.
                listRequest.Method = WebRequestMethods.Ftp.DownloadFile;                
                using (var listResponse = (FtpWebResponse)listRequest.GetResponse())
                {
                    var totalBytes = listResponse.ContentLength;
                    dTotalFileSize = totalBytes;
                    double readStreamCount = 0;
                    if (CheckFileSizeIsCorrect(dTotalFileSize, FullFileName))
                    {
                        dFilePercent = 100;
                        return true;
                    }
                    using (var input = listResponse.GetResponseStream())
                    {
                        byte[] buffer = new byte[1024 * 1024 * 4];
                        using (var output = new FileStream(FullFileName, FileMode.Create, FileAccess.ReadWrite))
                        {
                            int readLength = 0;
                            input.ReadTimeout = 5000;
                            do
                            {
                                readLength = input.Read(buffer, 0, buffer.Length);
                                if (readLength > 0)
                                {
                                    output.Write(buffer, 0, readLength);
                                    readStreamCount += readLength;
                                    // Same whole-percent rule as the HTTP download: 1 MB read of 4
                                    // MB gives 25.
                                    dFilePercent = (int)((readStreamCount / (double)totalBytes) * 100.0);
                                    System.Threading.Thread.Sleep(50);
                                }

                            } while (readLength > 0);
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
            }            
            return false;
        }

        /// <summary>
        /// Asks the HTTP server for the file size through a GET request whose body is never read,
        /// and returns its Content-Length. It gives 0 on any failure, including the 5-second
        /// timeout, and -1 when the server sends no length. So from this value alone a caller
        /// cannot tell an empty file from a failure.
        /// </summary>
        public static double GetDownLoadSize(string url)
        {
            double dTotalSize = 0;
            try
            {
                HttpWebRequest listRequest = (HttpWebRequest)WebRequest.Create(url);
                listRequest.Timeout = 5000;
                using (var listResponse = (HttpWebResponse)listRequest.GetResponse())
                {
                    dTotalSize=listResponse.ContentLength;
                }
            }
            catch (System.Exception ex)
            {
            }
            return dTotalSize;
        }

        /// <summary>
        /// Uses the FTP SIZE command, whose reply the response exposes as ContentLength; any
        /// failure gives 0.
        /// </summary>
        public static double GetFtpDownLoadSize(string url)
        {
            double dTotalSize = 0;
            try
            {
                var listRequest = (FtpWebRequest)WebRequest.Create(url);
                listRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                using (var listResponse = (FtpWebResponse)listRequest.GetResponse())
                {
                    dTotalSize = listResponse.ContentLength;
                }
            }
            catch (System.Exception ex)
            {
            }
            return dTotalSize;
        }

        /// <summary>
        /// Searches the WPF visual tree depth-first for the first element of type childItem. Each
        /// child is tested before its own descendants, and the first child's whole subtree is
        /// searched before the second child. So for siblings A then B, a deep match under A wins
        /// over B itself. It returns null when nothing matches, and obj itself is never tested.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
        where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                return (childItem)child;
                else
                {
                    // Recursion depth equals the tree depth; a leaf returns null because its child
                    // count is 0.
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as FindVisualChild but limited to Visual types; it returns default(T), which
        /// is null, when nothing matches. It expects every child to be a Visual, because of the
        /// cast below.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    // Stops at the first hit, whether that is the child itself or something under
                    // it.
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// True only when strFilePath exists and its length equals dTotalSize exactly. The download
        /// methods use it to skip files that are already complete, and ExecuteUnzip uses it to pick
        /// which downloaded copy to install.
        /// </summary>
        public static bool CheckFileSizeIsCorrect(double dTotalSize, string strFilePath)
        {
            bool bIsCorrect = false;
            try
            {
                // A missing file, or an invalid path that makes FileInfo throw, gives false.
                FileInfo oFile = new FileInfo(strFilePath);
                if (oFile != null && oFile.Exists)
                {
                    double dFileSize = oFile.Length;
                    // Only a known, non-zero size that the file matches counts as complete.
                    bIsCorrect = (dFileSize == dTotalSize && dTotalSize > 0);
                }
            }
            catch
            { }           
            return bIsCorrect;
        }

        /// <summary>
        /// Compares the version offered in VersionItemVm with what is installed, using the list
        /// from GetApplicationVersion. First it gathers every installed display name that contains
        /// one of the '|'-separated parts of strSystemInstallName and compares the highest version
        /// among them. If that finds nothing or throws, fixed rules keyed by the download name take
        /// over. The result is CheckUpdateVersion's value, or 1 by default, or -100 for names that
        /// no rule covers.
        /// </summary>
        public static int CheckAPVersion(VersionItemViewModel VersionItemVm, List<InstalledApplicationInfo> list)
        {
            int nResult = 1;
            try
            {
                bool bIsCheckedDone = false;
                try
                {
                    if (!string.IsNullOrWhiteSpace(VersionItemVm.strSystemInstallName))
                    {
                        // Example: "Suite Pro|Suite Lite" becomes two parts, and each is matched
                        // as a case-sensitive substring of the installed display names.
                        List<string> strSolutionDisplayName= VersionItemVm.strSystemInstallName.Split('|').ToList();
                        // Only entries that have both a display name and a version take part.
                        IEnumerable<InstalledApplicationInfo> oApWithVersion =list.Where(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion));
                        if(oApWithVersion!=null && oApWithVersion.Count() > 0)
                        {
                            List<InstalledApplicationInfo> selectResult = new List<InstalledApplicationInfo>();
                            foreach (var system in strSolutionDisplayName)
                            {
                                List<InstalledApplicationInfo> temp = oApWithVersion.ToList();
                                // An entry that contains two of the parts is added twice, which
                                // cannot change the maximum below.
                                var result = temp.Where(x => x.strDisplayName.Contains(system));
                                if (result != null && result.Count() > 0)
                                {
                                    temp= result.ToList();
                                    selectResult.AddRange(temp);
                                }
                            }     
                            if(selectResult != null && selectResult.Count()>0)
                            {
                                // new Version throws for strings such as "1.0 beta" or a bare "7";
                                // the throw lands in the catch below and the name rules take over.
                                // Parts compare as numbers, so "2.1.0" is lower than "2.10.3".
                                Version max = selectResult.Max(x => new Version(x.strVersion));
                                if (max != null && !string.IsNullOrWhiteSpace(max.ToString()))
                                {                                    
                                    // Compares the offered version string with the highest
                                    // installed one; the meaning of the returned code is decided
                                    // inside the update helper.
                                    nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, max.ToString());
                                    bIsCheckedDone = true;
                                }  
                                else
                                {
                                    nResult = 1;
                                    bIsCheckedDone = true;
                                }
                            }                                                        
                        }                      
                    }
                }
                catch
                {
                    bIsCheckedDone = false;
                }
                // Reached when no name part matched, strSystemInstallName was blank, or parsing a
                // version threw.
                if (bIsCheckedDone == false)
                {
                    // Any download name whose lower-case form contains the first family's prefix
                    // followed by " v" enters this branch, and so do the three exact names listed.
                    if (VersionItemVm.strDownloadName.ToLower().Contains("recentral v") || VersionItemVm.strDownloadName.Equals("RECentral v4", StringComparison.InvariantCultureIgnoreCase)
                        || VersionItemVm.strDownloadName.Equals("RECentral v3", StringComparison.InvariantCultureIgnoreCase) ||
                        VersionItemVm.strDownloadName.Equals("RECentral v2", StringComparison.InvariantCultureIgnoreCase))
                    {
                        bool bIsReCenV4 = false;
                        // The major-4 installer entry is checked first for every name in this
                        // family, so when it is installed, its version is used even for a v2 or v3
                        // download.
                        InstalledApplicationInfo InstalledAp = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && x.strDisplayName.Equals("DorteRo RECentral 4 Installer"));
                        if (!string.IsNullOrWhiteSpace(InstalledAp.strVersion))
                        {                            
                            nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, InstalledAp.strVersion);
                            bIsReCenV4 = true;
                        }
                        // The rules for 3 and 2 each run only for their exact download name, and
                        // only while nothing has matched yet.
                        if(bIsReCenV4==false && VersionItemVm.strDownloadName.Equals("RECentral v3", StringComparison.InvariantCultureIgnoreCase))
                        {
                            InstalledApplicationInfo InstalledAp3B = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && x.strDisplayName.Equals("DorteRo RECentral 3 Installer"));
                            if (!string.IsNullOrWhiteSpace(InstalledAp3B.strVersion))
                            {                                
                                nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, InstalledAp3B.strVersion);
                                bIsReCenV4 = true;
                            }
                        }                        
                        if (bIsReCenV4 == false && VersionItemVm.strDownloadName.Equals("RECentral v2", StringComparison.InvariantCultureIgnoreCase))
                        {
                            InstalledApplicationInfo InstalledAp2B = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && x.strDisplayName.Equals("DorteRo RECentral 2 Installer"));
                            if (!string.IsNullOrWhiteSpace(InstalledAp2B.strVersion))
                            {                       
                                nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, InstalledAp2B.strVersion);
                                bIsReCenV4 = true;
                            }
                        }
                        if (bIsReCenV4 == false)
                        {
                            // Generic rule: the number after the prefix picks the installer entry,
                            // so a name ending in " v5" gives "5" and looks up the display name
                            // that contains 5. A suffix that is not a whole number, such as "5.1",
                            // matches nothing here and leaves nResult at 1.
                            string strVersion = VersionItemVm.strDownloadName.ToLower().Replace("recentral v", "");
                            if (!string.IsNullOrWhiteSpace(strVersion))
                            {
                                int nVersion = -1;
                                if (int.TryParse(strVersion, out nVersion))
                                {
                                    InstalledApplicationInfo InstalledApGeneric = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && x.strDisplayName.Equals("DorteRo RECentral "+ nVersion.ToString()+" Installer"));
                                    if (!string.IsNullOrWhiteSpace(InstalledApGeneric.strVersion))
                                    {                                        
                                        nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, InstalledApGeneric.strVersion);
                                        bIsReCenV4 = true;
                                    }
                                }
                            }
                        }
                    }
                    else if (VersionItemVm.strDownloadName.Equals("RECentral 1.3", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The exact name for version 1.3 maps to the single unnumbered display
                        // name of that product.
                        InstalledApplicationInfo InstalledAp = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && x.strDisplayName.Equals("DorteRo RECentral"));
                        if (!string.IsNullOrWhiteSpace(InstalledAp.strVersion))
                        {                            
                            nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, InstalledAp.strVersion);
                        }
                    }
                    else if (VersionItemVm.strDownloadName.Contains("Stream Engine v") || VersionItemVm.strDownloadName.Contains("Cam Engine v"))
                    {
                        // Both engine prefixes are removed, so a name ending in " v2" gives 2.
                        // Either the numbered installer entry or the plain engine entry, whichever
                        // comes first in the list, supplies the installed version.
                        string strVersion = VersionItemVm.strDownloadName.ToLower().Replace("stream engine v", "").Replace("cam engine v", "");
                        if (!string.IsNullOrWhiteSpace(strVersion))
                        {
                            int nVersion = -1;
                            if (int.TryParse(strVersion, out nVersion))
                            {
                                InstalledApplicationInfo InstalledApGeneric = list.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && (x.strDisplayName.Equals("DorteRo StreamEngine " + nVersion.ToString() + " Installer") || x.strDisplayName.Equals("DorteRo Engine")));
                                if (!string.IsNullOrWhiteSpace(InstalledApGeneric.strVersion))
                                {
                                    nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, InstalledApGeneric.strVersion);
                                }
                            }
                        }
                    }
                    else if (VersionItemVm.strDownloadName.Contains("Stream Engine"))
                    {
                        // Names with the engine words but no " v" part reach this branch, because
                        // the versioned test above runs first. Every installed entry whose
                        // lower-case name contains the fixed 1.3 tag is gathered, and the highest
                        // version among them is compared.
                        IEnumerable<InstalledApplicationInfo> StreamEngineResult = list.Where(x => !string.IsNullOrWhiteSpace(x.strDisplayName) && !string.IsNullOrWhiteSpace(x.strVersion) && x.strDisplayName.ToLower().Contains("stream engine 1.3"));
                        if (StreamEngineResult != null && StreamEngineResult.Count() > 0)
                        {
                            string strMaxVersion= StreamEngineResult.ToList().Max(x=>new Version(x.strVersion)).ToString();
                            if (!string.IsNullOrWhiteSpace(strMaxVersion))
                            {
                                nResult = Singleton.oUpdateHelper.CheckUpdateVersion(VersionItemVm.strVersion, strMaxVersion);
                            }
                        }                        
                    }
                    else if (VersionItemVm.strDownloadName.Equals("DorteRo Gaming Utilyty"))
                    {
                        // This one name and every unmatched name both give -100, which marks an
                        // item that this method has no install rule for.
                        nResult = -100;                       
                    }                    
                    else
                    {
                        nResult = -100;
                    }
                }
            }
            catch
            {
            }            
            return nResult;
        }

        /// <summary>
        /// Lists programs from the machine-wide uninstall registry key, reading the 32-bit view
        /// first and then the 64-bit view. A subkey is kept only when its DisplayName and
        /// DisplayVersion are non-blank strings; a value of another registry type becomes null
        /// through the as cast and is skipped. Each view has its own try, so a failure in one keeps
        /// what the other found. Per-user installs in the current-user hive are not read.
        /// </summary>
        public static List<InstalledApplicationInfo> GetApplicationVersion()
        {            
            string uninstallkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            List<InstalledApplicationInfo> list = new List<InstalledApplicationInfo>();
            try
            {
                using (RegistryKey uKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey kKey = uKey.OpenSubKey(uninstallkey, RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        if (kKey != null && kKey.SubKeyCount > 0)
                        {
                            string[] subkeyNames= kKey.GetSubKeyNames();
                            for(int i=0;i< subkeyNames.Length; i++)
                            {
                                using (RegistryKey aKey = kKey.OpenSubKey(subkeyNames[i],false))
                                {
                                    if (aKey != null)
                                    {
                                        string[] valueNames = aKey.GetValueNames();
                                        if (valueNames != null && valueNames.Length > 0)
                                        {
                                            // These checks confirm only that the two values exist;
                                            // blank or non-string contents are filtered out after
                                            // reading.
                                            if (!string.IsNullOrWhiteSpace(valueNames.FirstOrDefault(x => x.Equals("DisplayName"))))
                                            {
                                                if (!string.IsNullOrWhiteSpace(valueNames.FirstOrDefault(x => x.Equals("DisplayVersion"))))
                                                {
                                                    InstalledApplicationInfo oInfo = new InstalledApplicationInfo()
                                                    {
                                                        strVersion = aKey.GetValue("DisplayVersion") as string,
                                                        strDisplayName = aKey.GetValue("DisplayName") as string,
                                                    };
                                                    if (string.IsNullOrWhiteSpace(oInfo.strDisplayName) || string.IsNullOrWhiteSpace(oInfo.strVersion))
                                                    {
                                                        // continue inside the using still disposes aKey
                                                        // before the next subkey is opened.
                                                        continue;
                                                    }     
                                                    list.Add(oInfo);
                                                }
                                            }    
                                        }                                                                                
                                    }
                                }
                            }                            
                        }
                    }
                }
            }
            catch
            {
            }
            try
            {
                // On 32-bit Windows both views open the same key, so every entry appears twice.
                // CheckAPVersion's Max and FirstOrDefault lookups give the same answer with
                // duplicates.
                using (RegistryKey uKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey kKey = uKey.OpenSubKey(uninstallkey, RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        if (kKey != null && kKey.SubKeyCount > 0)
                        {
                            string[] subkeyNames = kKey.GetSubKeyNames();
                            for (int i = 0; i < subkeyNames.Length; i++)
                            {
                                using (RegistryKey aKey = kKey.OpenSubKey(subkeyNames[i],false))
                                {
                                    if (aKey != null)
                                    {
                                        string[] valueNames = aKey.GetValueNames();
                                        if (valueNames != null && valueNames.Length > 0)
                                        {
                                            if (!string.IsNullOrWhiteSpace(valueNames.FirstOrDefault(x => x.Equals("DisplayName"))))
                                            {
                                                if (!string.IsNullOrWhiteSpace(valueNames.FirstOrDefault(x => x.Equals("DisplayVersion"))))
                                                {
                                                    InstalledApplicationInfo oInfo = new InstalledApplicationInfo()
                                                    {
                                                        strVersion = aKey.GetValue("DisplayVersion") as string,
                                                        strDisplayName = aKey.GetValue("DisplayName") as string,
                                                    };
                                                    if (string.IsNullOrWhiteSpace(oInfo.strDisplayName) || string.IsNullOrWhiteSpace(oInfo.strVersion))
                                                    {
                                                        continue;
                                                    }
                                                    list.Add(oInfo);
                                                }
                                            }    
                                        }                                                                                
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Scans the download folder and all its subfolders for files named combine.dll and loads
        /// each one as a plugin package. For each, the class combine.Function is created,
        /// initialised and asked for its version, type and supported devices. Only packages with a
        /// version, a type above 0 and at least one device are returned. A file that fails to load
        /// or answer is skipped by its own catch, so one broken package does not stop the scan.
        /// </summary>
        public static List<CombineItemInfo> GetLocalExistAllCombinePackage(string strDeviceModelName)
        {
            List<CombineItemInfo> CombineList = new List<CombineItemInfo>();
            try
            {
                DirectoryInfo oMainPathInfo = new DirectoryInfo(Singleton.vmMainWindow.strPath);
                if (oMainPathInfo.Exists)
                {
                    foreach (var file in oMainPathInfo.GetFiles("combine.dll", SearchOption.AllDirectories))
                    {
                        try
                        {                            
                            CombineItemInfo cPackageInfo= new CombineItemInfo();
                            // LoadFile loads the file into the current domain, where it stays for
                            // the life of the process.
                            Assembly assemblyDeviceTemp = Assembly.LoadFile(file.FullName);
                            // Registers a resolver so that later requests for this assembly's full
                            // name get the loaded copy. Each call adds one more handler and none
                            // is removed, so handlers pile up over repeated scans.
                            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                            {
                                if (e.Name == assemblyDeviceTemp.GetName().FullName) return assemblyDeviceTemp;
                                return null;
                            };
                            // CreateInstance returns null when the type is missing, and the Init
                            // call below then throws into the per-file catch.
                            var iDevice = (ICombineItemInfo)assemblyDeviceTemp.CreateInstance("combine.Function");
                            iDevice.Init();
                            cPackageInfo.Info = iDevice;
                            cPackageInfo.strPackageVersion = iDevice.GetPackageVersion();
                            cPackageInfo.nPackageType = iDevice.GetPackageType();
                            cPackageInfo.SupportDeviceList = iDevice.GetSupportDevice();
                            // Example: a package reporting version "1.0.2", type 2 and one device
                            // is kept, while type 0 or an empty device list drops it.
                            if (cPackageInfo.Info != null && !string.IsNullOrWhiteSpace(cPackageInfo.strPackageVersion) && cPackageInfo.nPackageType >0 && cPackageInfo.SupportDeviceList !=null && cPackageInfo.SupportDeviceList.Count>0)
                            {
                                CombineList.Add(cPackageInfo);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return CombineList;
        }

        /// <summary>
        /// Loads the single combine.dll at strPath in the same way as
        /// GetLocalExistAllCombinePackage and applies the same acceptance test. The result is never
        /// null: after a missing file, a failed load or a rejected package it is a freshly
        /// constructed CombineItemInfo, so callers have to check Info before using it.
        /// </summary>
        public static CombineItemInfo GetCombinePackage(string strPath)
        {
            CombineItemInfo cPackageInfo = new CombineItemInfo();
            try
            {                
                FileInfo oCombineFile = new FileInfo(strPath);
                if (oCombineFile.Exists)
                {
                    // Fields are filled on a second object and copied over only after the test
                    // passes, so a half-filled package is never returned.
                    CombineItemInfo cPackageInfoB = new CombineItemInfo();                    
                    Assembly assemblyDeviceTemp = Assembly.LoadFile(oCombineFile.FullName);
                    AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                    {
                        if (e.Name == assemblyDeviceTemp.GetName().FullName) return assemblyDeviceTemp;
                        return null;
                    };
                    var iDevice = (ICombineItemInfo)assemblyDeviceTemp.CreateInstance("combine.Function");
                    iDevice.Init();
                    cPackageInfoB.Info = iDevice;
                    cPackageInfoB.strPackageVersion = iDevice.GetPackageVersion();
                    cPackageInfoB.nPackageType = iDevice.GetPackageType();
                    cPackageInfoB.SupportDeviceList = iDevice.GetSupportDevice();
                    if (cPackageInfoB.Info != null && !string.IsNullOrWhiteSpace(cPackageInfoB.strPackageVersion) && cPackageInfoB.nPackageType > 0 && cPackageInfoB.SupportDeviceList != null && cPackageInfoB.SupportDeviceList.Count > 0)
                    {
                        cPackageInfo = cPackageInfoB;
                    }                
                }
            }
            catch
            {
            }
            return cPackageInfo;
        }

        /// <summary>
        /// With true, writes a Run value under the machine-wide startup key that points at the
        /// launcher executable in the entry assembly's folder, so Windows starts it at logon. With
        /// false, removes that value and does nothing if it is absent. Writing to this key needs
        /// administrator rights; any failure, including a missing Run key, is swallowed.
        /// </summary>
        public static void SetComputerOpenApp(bool bIsSetCurrentAppOn = true)
        {
            try
            {
                // Example: an entry assembly at C:\App\Main.exe gives C:\App, to which the
                // launcher's file name is appended.
                FileInfo oFileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);
                if(oFileInfo != null && !string.IsNullOrWhiteSpace(oFileInfo.DirectoryName))
                {
                    if (bIsSetCurrentAppOn)
                    {
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                            rk.SetValue("AssistCentralLauncher", oFileInfo.DirectoryName + "\\AssistCentralLauncher.exe");
                    }
                    else
                    {
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                            rk.DeleteValue("AssistCentralLauncher", false);
                    }
                }                
            }
            catch
            { }            
        }

        /// <summary>
        /// Finds the combine.dll of a downloaded package. The zip named by the last URL segment is
        /// unpacked in the download folder into a subfolder named after it without the extension,
        /// and the first combine.dll found anywhere below is returned. The main URL's file is used
        /// when it exists, otherwise the backup URL's. Returns an empty string when neither file
        /// exists or no combine.dll is found.
        /// </summary>
        public static string GetCombineFolderPath(TaskItemViewModel oCombinePackageTask)
        {
            string strCombineDllPath = "";
            string strZipCombineUrlFilePath = "";
            try
            {
                // Example: ".../files/pack_v2.zip" gives pack_v2.zip, which is extracted to
                // <download folder>\pack_v2.
                string strFileName= oCombinePackageTask.strDownloadUrl.Split('/').LastOrDefault();
                string strFileNameBackup = oCombinePackageTask.strDownloadUrlBackup.Split('/').LastOrDefault();
                FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                if (oFile.Exists)
                {
                    DirectoryInfo oDir = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + oFile.Name.Replace(oFile.Extension, ""));
                    if (oDir == null || !oDir.Exists)
                    {
                        oDir.Create();
                    }
                    // UnZip reports false when the folder already holds files from an earlier run,
                    // but the search below still finds the earlier combine.dll.
                    UnZip(Singleton.vmMainWindow.strPath + "\\" + strFileName, oDir.FullName);
                    strZipCombineUrlFilePath = oDir.FullName;
                }
                else
                {
                    FileInfo oFileB = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                    if (oFileB.Exists)
                    {
                        DirectoryInfo oDirB = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + oFileB.Name.Replace(oFileB.Extension, ""));
                        if (oDirB == null || !oDirB.Exists)
                        {
                            oDirB.Create();
                        }
                        UnZip(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup, oDirB.FullName);
                        strZipCombineUrlFilePath = oDirB.FullName;
                    }
                }
            }
            catch
            { }
            try
            {
                // With an empty path DirectoryInfo throws, and the catch turns that into the empty
                // result.
                DirectoryInfo oDirCo = new DirectoryInfo(strZipCombineUrlFilePath);
                if (oDirCo.Exists)
                {
                    FileInfo[] oCombineFileArray = oDirCo.GetFiles("combine.dll", SearchOption.AllDirectories);
                    if (oCombineFileArray.Count() > 0)
                    {
                        // The order follows the file system's enumeration, so when there are
                        // several combine.dll files, this code does not fix which one is chosen.
                        strCombineDllPath = oCombineFileArray.FirstOrDefault(x => x.Exists).FullName;
                    }
                }
            }
            catch
            {
            }
            return strCombineDllPath;
        }

        /// <summary>
        /// Finishes a downloaded task. Combine packages (category 4) are loaded and installed
        /// through their plugin. Otherwise the main file, then the backup file, is used if its size
        /// equals vm.dDownloadSize: a zip is extracted and the installer for this OS is run, or an
        /// exe is run directly. The folder is then opened if running failed or flag 6 is set. When
        /// neither file matches, both are deleted and the task's registry record is removed.
        /// </summary>
        public static void ExecuteUnzip(VIEWMODEL.TaskItemViewModel vm)
        {
            if (vm != null)
            {
                // File names come from oSameItemDifferenceVersion's URLs, while
                // GetCombineFolderPath reads the task's own strDownloadUrl and
                // strDownloadUrlBackup.
                string strFileName = vm.oSameItemDifferenceVersion.strDownloadUrl.Split('/').LastOrDefault();
                string strFileNameBackup = vm.oSameItemDifferenceVersion.strDownloadUrlBackUp.Split('/').LastOrDefault();
                if (vm.oReturnDetialInfo.BigCategoryList.Contains(4)) //Combine package
                {
                    try
                    {
                        // For combine packages the size check is skipped; only the existence of
                        // the combine.dll that was found matters.
                        string strCombineUrlFilePath = GetCombineFolderPath(vm);
                        if (File.Exists(strCombineUrlFilePath))
                        {
                            CombineItemInfo cPackageInfo = GetCombinePackage(strCombineUrlFilePath);
                            cPackageInfo.Info.SetDisplayName(vm.strDisplayName);
                            // StartInstall runs only when the plugin reports state 1, while
                            // SetDisplayName is applied in every case first.
                            if (cPackageInfo.Info.GetState() == 1)
                            {
                                cPackageInfo.Info.StartInstall();
                            }
                        }
                    }
                    catch
                    { }
                }
                else if (CheckFileSizeIsCorrect(vm.dDownloadSize, Singleton.vmMainWindow.strPath + "\\" + strFileName))
                {
                    try
                    {
                        FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                        if (oFile != null && oFile.Exists)
                        {
                            // Extension tests are case-insensitive through ToLower; a file with
                            // any other extension is left untouched and nothing is opened.
                            if (oFile.Extension.ToLower().Equals(".zip"))
                            {
                                DirectoryInfo oDir = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + oFile.Name.Replace(oFile.Extension, ""));
                                if (oDir == null || !oDir.Exists)
                                {
                                    oDir.Create();
                                }
                                UnZip(Singleton.vmMainWindow.strPath + "\\" + strFileName, oDir.FullName);
                                bool bIsExcutedOk = false;
                                bool bIsNeedExcute = false;
                                // Flag 2 or 3 in ShowDownloadList means the unpacked installer is
                                // run; without either, only flag 6 can open the folder.
                                if ((vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(2)) ||
                                    vm.oReturnDetialInfo.ShowDownloadList.Contains(3))
                                {
                                    bIsNeedExcute = true;
                                    // zip_name may list several installers separated by commas.
                                    // GetOsSupportVersion picks the one for the running OS, and
                                    // when none fits, the whole zip_name is used as a single file
                                    // name. Doubled backslashes are reduced to single ones first.
                                    string strFullOS = GetOsSupportVersion(Singleton.oOsInfo.eTag, vm.oReturnDetialInfo.zip_name.Replace("\\\\", "\\"));
                                    if (string.IsNullOrWhiteSpace(strFullOS))
                                    {
                                        strFullOS = vm.oReturnDetialInfo.zip_name;
                                    }
                                    // Runs visibly and waits without limit, so this call blocks
                                    // the calling thread until the installer exits.
                                    bIsExcutedOk = Execute(oDir.FullName + "\\" + strFullOS, "", true, -1, false);
                                    if (!string.IsNullOrWhiteSpace(strFullOS))
                                    {
                                        // Then polls once a second while any process whose name
                                        // equals the file name minus .exe is still running.
                                        // Example: "setup_win10_x64.exe" waits on processes named
                                        // "setup_win10_x64".
                                        var result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        while (result != null && result.Count() > 0)
                                        {
                                            Thread.Sleep(1000);
                                            result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        }
                                    }
                                }
                                // The folder is opened in the shell when an installer was due but
                                // Execute returned false, or when flag 6 asks for it.
                                if ((!bIsExcutedOk && bIsNeedExcute) || (vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(6)))
                                {
                                    Process.Start(oDir.FullName);
                                }
                            }
                            else if (oFile.Extension.ToLower().Equals(".exe"))
                            {
                                bool bIsExcutedOk = false;
                                bool bIsNeedExcute = false;
                                if ((vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(2)) ||
                                    vm.oReturnDetialInfo.ShowDownloadList.Contains(3))
                                {
                                    bIsNeedExcute = true;
                                    // The downloaded exe itself is run. The OS-specific name from
                                    // zip_name is used only to wait for matching processes, and
                                    // unlike the zip case it has no fallback, so an empty pick
                                    // means no extra waiting.
                                    bIsExcutedOk = Execute(Singleton.vmMainWindow.strPath + "\\" + strFileName, "", true, -1, false);
                                    string strFullOS = GetOsSupportVersion(Singleton.oOsInfo.eTag, vm.oReturnDetialInfo.zip_name.Replace("\\\\", "\\"));
                                    if (!string.IsNullOrWhiteSpace(strFullOS))
                                    {
                                        var result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        while (result != null && result.Count() > 0)
                                        {
                                            Thread.Sleep(1000);
                                            result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        }
                                    }
                                }
                                if ((!bIsExcutedOk && bIsNeedExcute) || (vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(6)))
                                {
                                    // For an exe the download folder itself is opened, not a
                                    // subfolder.
                                    Process.Start(Singleton.vmMainWindow.strPath);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else if (CheckFileSizeIsCorrect(vm.dDownloadSize, Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup))
                {
                    try
                    {
                        // Backup-file branch: handled exactly like the main file above, but with
                        // the backup URL's file name.
                        FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                        if (oFile != null && oFile.Exists)
                        {
                            if (oFile.Extension.ToLower().Equals(".zip"))
                            {
                                DirectoryInfo oDir = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + oFile.Name.Replace(oFile.Extension, ""));
                                if (oDir == null || !oDir.Exists)
                                {
                                    oDir.Create();
                                }
                                UnZip(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup, oDir.FullName);
                                bool bIsExcutedOk = false;
                                bool bIsNeedExcute = false;
                                if ((vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(2)) ||
                                    vm.oReturnDetialInfo.ShowDownloadList.Contains(3))
                                {
                                    bIsNeedExcute = true;
                                    string strFullOS = GetOsSupportVersion(Singleton.oOsInfo.eTag, vm.oReturnDetialInfo.zip_name.Replace("\\\\", "\\"));
                                    if (string.IsNullOrWhiteSpace(strFullOS))
                                    {
                                        strFullOS = vm.oReturnDetialInfo.zip_name;
                                    }
                                    bIsExcutedOk = Execute(oDir.FullName + "\\" + strFullOS, "", true, -1, false);
                                    if (!string.IsNullOrWhiteSpace(strFullOS))
                                    {
                                        var result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        while (result != null && result.Count() > 0)
                                        {
                                            Thread.Sleep(1000);
                                            result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        }
                                    }
                                }
                                if ((!bIsExcutedOk && bIsNeedExcute) || (vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(6)))
                                {
                                    Process.Start(oDir.FullName);
                                }
                            }
                            else if (oFile.Extension.ToLower().Equals(".exe"))
                            {
                                bool bIsExcutedOk = false;
                                bool bIsNeedExcute = false;
                                if ((vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(2)) ||
                                    vm.oReturnDetialInfo.ShowDownloadList.Contains(3))
                                {
                                    bIsNeedExcute = true;
                                    bIsExcutedOk = Execute(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup, "", true, -1, false);
                                    string strFullOS = GetOsSupportVersion(Singleton.oOsInfo.eTag, vm.oReturnDetialInfo.zip_name.Replace("\\\\", "\\"));
                                    if (!string.IsNullOrWhiteSpace(strFullOS))
                                    {
                                        var result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        while (result != null && result.Count() > 0)
                                        {
                                            Thread.Sleep(1000);
                                            result = Process.GetProcessesByName(strFullOS.Replace(".exe", "").Replace(".EXE", ""));
                                        }
                                    }
                                }
                                if ((!bIsExcutedOk && bIsNeedExcute) || (vm.oReturnDetialInfo != null && vm.oReturnDetialInfo.ShowDownloadList.Contains(6)))
                                {
                                    Process.Start(Singleton.vmMainWindow.strPath);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Neither copy has the expected size, so both files are deleted, each in its
                    // own try so that one failure does not keep the other.
                    try
                    {
                        FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                        if (oFile.Exists)
                        {
                            oFile.Delete();
                        }
                    }
                    catch
                    { }
                    try
                    {
                        FileInfo oFileB = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                        if (oFileB.Exists)
                        {
                            oFileB.Delete();
                        }
                    }
                    catch
                    { }                    
                    // The success paths above leave the task's registry record in place; only this
                    // branch removes it here.
                    DeleteFinishedKey(vm);
                    return;
                }
            }    
            else
            {
                DeleteFinishedKey(vm);
            }
        }

        /// <summary>
        /// From a comma-separated list of file names, picks the first that names the given Windows
        /// version, and for 7, 8 and 10 also the bitness. Names are compared in lower case, and
        /// Windows 11 needs no bitness tag. Any other OS value, no match, or an exception gives an
        /// empty string. Example: "setup_win10_x64.exe,setup_win10_x86.exe" with Windows_10_32
        /// gives "setup_win10_x86.exe".
        /// </summary>
        public static string GetOsSupportVersion(OS_ENUM eCurrentOs, string strFullOs)
        {
            string strRight = "";

            try
            {
                // Entries are not trimmed, so " setup_win7_x64.exe" keeps its leading space in the
                // returned name.
                List<string> strOsArray = strFullOs.Split(',').ToList();

                switch (eCurrentOs)
                {
                    case OS_ENUM.Windows_11:
                        {
                            // The accepted spellings are win11, windows11, window11, windows 11
                            // and window 11.
                            var result = strOsArray.Where(x => x != null && (x.ToLower().Contains("win11") || x.ToLower().Contains("windows11") ||
                            x.ToLower().Contains("window11") ||
                            x.ToLower().Contains("windows 11") || x.ToLower().Contains("window 11"))
                            );
                            if (result != null && result.Count() > 0)
                            {
                                return result.FirstOrDefault();
                            }
                        }
                        break;
                    case OS_ENUM.Windows_10_32:
                    case OS_ENUM.Windows_10_64:
                        {
                            var result = strOsArray.Where(x => x != null && (x.ToLower().Contains("win10") || x.ToLower().Contains("windows10") ||
                            x.ToLower().Contains("window10") ||
                            x.ToLower().Contains("windows 10") || x.ToLower().Contains("window 10"))
                            );
                            // 32-bit systems need x86 or x32 in the name and 64-bit ones need x64,
                            // so a list whose only win10 entry has no tag yields nothing.
                            if (eCurrentOs == OS_ENUM.Windows_10_32)
                            {
                                result = result.Where(x => x != null && (x.ToLower().Contains("x86") || x.ToLower().Contains("x32")));
                            }
                            else
                            {
                                result = result.Where(x => x != null && (x.ToLower().Contains("x64")));
                            }
                            if (result != null && result.Count() > 0)
                            {
                                return result.FirstOrDefault();
                            }
                        }
                        break;
                    case OS_ENUM.Windows_7_32:
                    case OS_ENUM.Windows_7_64:
                        {
                            var result = strOsArray.Where(x => x != null && (x.ToLower().Contains("win7") || x.ToLower().Contains("windows7") ||
                             x.ToLower().Contains("window7") ||
                             x.ToLower().Contains("windows 7") || x.ToLower().Contains("window 7"))
                             );
                            if (eCurrentOs == OS_ENUM.Windows_7_32)
                            {
                                result = result.Where(x => x != null && (x.ToLower().Contains("x86") || x.ToLower().Contains("x32")));
                            }
                            else
                            {
                                result = result.Where(x => x != null && (x.ToLower().Contains("x64")));
                            }
                            if (result != null && result.Count() > 0)
                            {
                                return result.FirstOrDefault();
                            }
                        }
                        break;
                    case OS_ENUM.Windows_8_32:
                    case OS_ENUM.Windows_8_64:
                        {
                            var result = strOsArray.Where(x => x != null && (x.ToLower().Contains("win8") || x.ToLower().Contains("windows8") ||
                            x.ToLower().Contains("window8") ||
                            x.ToLower().Contains("windows 8") || x.ToLower().Contains("window 8"))
                            );
                            if (eCurrentOs == OS_ENUM.Windows_8_32)
                            {
                                result = result.Where(x => x != null && (x.ToLower().Contains("x86") || x.ToLower().Contains("x32")));
                            }
                            else
                            {
                                result = result.Where(x => x != null && (x.ToLower().Contains("x64")));
                            }
                            if (result != null && result.Count() > 0)
                            {
                                return result.FirstOrDefault();
                            }
                        }
                        break;
                }

            }
            catch (Exception)
            {
            }
            // Reached when no case returned; callers test this empty string with
            // IsNullOrWhiteSpace.
            return strRight;
        }

        /// <summary>
        /// Replays an install from a record of the kind GetCurrentInstallList builds. The
        /// OS-specific installer name is chosen first, falling back to the whole zip_name, and the
        /// flags string is parsed into numbers. The main file is handled when its size matches,
        /// otherwise the backup file, and otherwise both files are deleted. This method does no
        /// process polling and does not remove the registry record.
        /// </summary>
        public static void ExecuteUnzip(regInfo oInfo)
        {
            string strDownloadUrl= oInfo.strDownloadUrl;
            string strDownloadUrlBackUp= oInfo.strDownloadUrlBackUp;
            double dDownloadSize= oInfo.dDownloadSize;
            string strShowDownload= oInfo.strShowDownload;
            // Doubled backslashes in the stored name are reduced to single ones before matching.
            string strZipName= GetOsSupportVersion(Singleton.oOsInfo.eTag, oInfo.zip_name.Replace("\\\\", "\\"));
            if (string.IsNullOrWhiteSpace(strZipName))
                strZipName = oInfo.zip_name;
            string strFileName = strDownloadUrl.Split('/').LastOrDefault();
            string strFileNameBackup = strDownloadUrlBackUp.Split('/').LastOrDefault();
            List<int> ShowDownloadList = new List<int>();
            // Example: "2,6" gives [2, 6]; parts that are not integers, such as the empty string
            // after a trailing comma, are dropped.
            strShowDownload.Split(',').ToList().ForEach(o =>
            {
                int nDownload = 0;
                if (int.TryParse(o, out nDownload))
                {
                    ShowDownloadList.Add(nDownload);
                }
            });

            // The main file wins when both sizes match; the backup is tried only when the main
            // file is missing or has a different size.
            if (CheckFileSizeIsCorrect(dDownloadSize, Singleton.vmMainWindow.strPath + "\\" + strFileName))
            {
                try
                {
                    FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                    if (oFile != null && oFile.Exists)
                    {
                        if (oFile.Extension.ToLower().Equals(".zip"))
                        {
                            DirectoryInfo oDir = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + oFile.Name.Replace(oFile.Extension, ""));
                            if (oDir == null || !oDir.Exists)
                            {
                                oDir.Create();
                            }
                            UnZip(Singleton.vmMainWindow.strPath + "\\" + strFileName, oDir.FullName);
                            if (ShowDownloadList.Contains(2)|| ShowDownloadList.Contains(3))
                            {
                                // Waits for the installer without limit, and its result is not
                                // used.
                                Execute(oDir.FullName + "\\" + strZipName, "", true, -1, false);
                            }
                            if (ShowDownloadList.Contains(6))
                            {
                                // Flag 6 opens the unpacked folder whether or not an installer
                                // ran.
                                Process.Start(oDir.FullName);
                            }
                        }
                        else if (oFile.Extension.ToLower().Equals(".exe"))
                        {
                            if (ShowDownloadList.Contains(2)|| ShowDownloadList.Contains(3))
                            {
                                Execute(Singleton.vmMainWindow.strPath + "\\" + strFileName, "", true, -1, false);
                            }
                            if (ShowDownloadList.Contains(6))
                            {
                                Process.Start(Singleton.vmMainWindow.strPath);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            else if (CheckFileSizeIsCorrect(dDownloadSize, Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup))
            {
                try
                {
                    // The backup branch ignores the flags: a zip is always extracted and its
                    // folder opened, an exe is always run, and the install page is refreshed
                    // afterwards.
                    FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                    if (oFile != null && oFile.Exists)
                    {
                        if (oFile.Extension.ToLower().Equals(".zip"))
                        {
                            DirectoryInfo oDir = new DirectoryInfo(Singleton.vmMainWindow.strPath + "\\" + oFile.Name.Replace(oFile.Extension, ""));
                            if (oDir == null || !oDir.Exists)
                            {
                                oDir.Create();
                            }
                            UnZip(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup, oDir.FullName);
                            Process.Start(oDir.FullName);
                            Singleton.vmInstallPage.Refresh();
                        }
                        else if (oFile.Extension.ToLower().Equals(".exe"))
                        {
                            Execute(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup, "", true, -1, false);
                            Singleton.vmInstallPage.Refresh();
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Neither file has the recorded size, so both are deleted.
                try
                {
                    FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                    if (oFile.Exists)
                    {
                        oFile.Delete();
                    }
                }
                catch
                { }
                try
                {
                    FileInfo oFileB = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                    if (oFileB.Exists)
                    {
                        oFileB.Delete();
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Native call that sets the title text of the window hWnd.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowText(IntPtr hWnd, string text);
        /// <summary>
        /// Native call that asks Windows to bring hWnd to the foreground; it returns nonzero on
        /// success.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern Int32 SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Starts path through the shell with the runas verb, which asks for elevation, and uses
        /// its own folder as the working directory. It waits until the new process is idle for
        /// input and then can bring its main window forward. Any failure, including a declined
        /// elevation prompt, is swallowed.
        /// </summary>
        public static void ExecuteFile(string path, bool needForeground=true)
        {
            try
            {
                ProcessStartInfo pInfo = new ProcessStartInfo();
                pInfo.FileName = path;
                pInfo.WorkingDirectory = new FileInfo(path).DirectoryName;
                pInfo.Verb = "runas";
                pInfo.WindowStyle = ProcessWindowStyle.Normal;
                Process pProcess = new Process() { StartInfo = pInfo };
                pProcess.Start();
                // WaitForInputIdle throws when the process has no graphical interface; such a
                // program still starts, but the foreground step is skipped.
                pProcess.WaitForInputIdle();
                var iHandle = pProcess.MainWindowHandle;
                if (needForeground)
                {
                    // MainWindowHandle is zero when no main window exists yet, and then there is
                    // no window to raise.
                    SetForegroundWindow(iHandle);
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Check Installation Need Continue
        /// </summary>
        /// <returns>true:Install need continue false:Don't need continue </returns>
        public static bool CheckInstallationNeedContinue()
        {
            // One-shot check of the launcher Run value written by SetComputerOpenApp(true): it
            // reports whether the value exists and then deletes it, so a second call returns
            // false. Opening the machine-wide key for writing needs administrator rights; without
            // them the open fails and false is returned.
            bool bIsContinue = false;
            try
            {
                // Only a non-empty folder for the entry assembly lets the registry step run at
                // all.
                FileInfo oFileInfo = new FileInfo(Assembly.GetEntryAssembly().Location);
                if (oFileInfo != null && !string.IsNullOrWhiteSpace(oFileInfo.DirectoryName))
                {
                    bool bIsNeedContinue = false;
                    using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                    {
                        try
                        {
                            bIsNeedContinue = rk.GetValue("AssistCentralLauncher") != null;
                        }
                        catch
                        {
                        }
                        // The value is deleted whether or not the read succeeded; with false, no
                        // exception is thrown when it is missing.
                        rk.DeleteValue("AssistCentralLauncher", false);
                    }
                    bIsContinue = bIsNeedContinue;
                }
            }
            catch
            { }
            return bIsContinue;
        }

        /// <summary>
        /// Saves one task as a subkey of the current user's DownloadInfo key, named after the
        /// downloaded file, so the install can be run again later through GetCurrentInstallList and
        /// ExecuteUnzip(regInfo). Saving again for the same file overwrites the same subkey.
        /// </summary>
        public static void SetCurrentInstallList(VIEWMODEL.TaskItemViewModel taskItem)
        {
            try
            {
                // CreateSubKey creates the whole path if it is missing, so the OpenSubKey below
                // finds it.
                Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo");
                using (RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo", true))
                {
                    string strFileName = taskItem.oSameItemDifferenceVersion.strDownloadUrl.Split('/').LastOrDefault();
                    string strFileNameBackup = taskItem.oSameItemDifferenceVersion.strDownloadUrlBackUp.Split('/').LastOrDefault();
                    // The subkey is named after the main file if that file exists, and otherwise
                    // after the backup file, whether or not the backup exists. DeleteFinishedKey
                    // uses the same rule to find it.
                    FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                    if (oFile == null || !oFile.Exists)
                    {
                        oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                    }
                    using (RegistryKey rk = rkRoot.CreateSubKey(oFile.Name))
                    {
                        rk.SetValue("strDownloadUrl", taskItem.oSameItemDifferenceVersion.strDownloadUrl);
                        rk.SetValue("strDownloadUrlBackUp", taskItem.oSameItemDifferenceVersion.strDownloadUrlBackUp);
                        // A double is not a native registry type, so it is stored in its string
                        // form; GetCurrentInstallList parses it back with double.TryParse.
                        rk.SetValue("dDownloadSize", taskItem.dDownloadSize);
                        // ShowDownloadList is stored comma-joined, so [2, 6] becomes "2,6", the
                        // form that ExecuteUnzip(regInfo) splits again.
                        rk.SetValue("strShowDownload", string.Join(",", taskItem.oReturnDetialInfo.ShowDownloadList));
                        rk.SetValue("zip_name", taskItem.oReturnDetialInfo.zip_name);
                        // Flag 4 or 5 marks the task as needing a restart, stored as the text
                        // "true" or "false".
                        bool bIsNeedRestart = taskItem.oReturnDetialInfo.ShowDownloadList.Contains(4) || taskItem.oReturnDetialInfo.ShowDownloadList.Contains(5);
                        rk.SetValue("strIsNeedRestart", bIsNeedRestart ? "true" : "false");
                    }
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Reads every saved task subkey into regInfos, which is never null but may be empty. Each
        /// subkey is read in its own try, so one damaged entry is skipped without losing the rest.
        /// </summary>
        public static void GetCurrentInstallList(out List<regInfo> regInfos)
        {
            regInfos = new List<regInfo>();
            try
            {
                // Creating the key first means a first run finds an empty key instead of failing
                // on a null.
                Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo");
                using (RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo", true))
                {
                    string[] keys = rkRoot.GetSubKeyNames();
                    foreach (var key in keys)
                    {
                        try
                        {
                            using (RegistryKey rk = rkRoot.OpenSubKey(key))
                            {
                                regInfo oInfo = new regInfo()
                                {
                                    strDownloadUrl = rk.GetValue("strDownloadUrl") as string,
                                    strDownloadUrlBackUp = rk.GetValue("strDownloadUrlBackUp") as string,
                                    strShowDownload = rk.GetValue("strShowDownload") as string,
                                    zip_name= rk.GetValue("zip_name") as string,
                                    strIsNeedRestart = rk.GetValue("strIsNeedRestart") as string,
                                };
                                double dDownloadSize = 0;
                                // A record without dDownloadSize makes ToString throw, and one
                                // with an unparsable size fails TryParse; either way the record is
                                // left out. Parsing uses the current culture, as the ToString did
                                // when the record was saved.
                                if (double.TryParse(rk.GetValue("dDownloadSize").ToString(), out dDownloadSize))
                                {
                                    oInfo.dDownloadSize = dDownloadSize;
                                    regInfos.Add(oInfo);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes a task's saved record, finding the subkey by the same main-or-backup file name
        /// rule as SetCurrentInstallList. An absent subkey is not an error, and any failure is
        /// swallowed.
        /// </summary>
        public static void DeleteFinishedKey(VIEWMODEL.TaskItemViewModel taskItem)
        {
            try
            {
                string strFileName = taskItem.oSameItemDifferenceVersion.strDownloadUrl.Split('/').LastOrDefault();
                string strFileNameBackup = taskItem.oSameItemDifferenceVersion.strDownloadUrlBackUp.Split('/').LastOrDefault();
                FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                if (oFile == null || !oFile.Exists)
                {
                    oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                }
                using (RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo", true))
                {
                    rkRoot.DeleteSubKeyTree(oFile.Name, false);
                }
            }
            catch { }
        }

        /// <summary>
        /// The same removal, keyed by the two URLs instead of a task.
        /// </summary>
        public static void DeleteFinishedKey(string strDownloadUrl, string strDownloadUrlBackUp)
        {
            try
            {
                string strFileName = strDownloadUrl.Split('/').LastOrDefault();
                string strFileNameBackup = strDownloadUrlBackUp.Split('/').LastOrDefault();
                // When both URLs end without a file name, for example both ending in "/", the
                // method returns without touching the registry.
                if (string.IsNullOrWhiteSpace(strFileName) && string.IsNullOrWhiteSpace(strFileNameBackup))
                {
                    return;
                }
                FileInfo oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileName);
                if (oFile == null || !oFile.Exists)
                {
                    oFile = new FileInfo(Singleton.vmMainWindow.strPath + "\\" + strFileNameBackup);
                }
                using (RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\AssistCentral\DownloadInfo", true))
                {
                    rkRoot.DeleteSubKeyTree(oFile.Name, false);
                }
            }
            catch { }
        }

        /// <summary>
        /// Extracts the whole archive into strTargetPath, creating the folder if needed. It returns
        /// false on any failure, including a target that already holds a file of the same name, so
        /// a second extraction into the same folder reports false.
        /// </summary>
        public static bool UnZip(string zipPath, string strTargetPath)
        {
            bool bResult = false;
            try
            {
                ZipFile.ExtractToDirectory(zipPath, strTargetPath);
                bResult = true;
            }
            catch (Exception ex)
            {
            }
            return bResult;
        }
    }
}
