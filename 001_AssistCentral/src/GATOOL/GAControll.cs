/*
 * Builds the shared analytics header and sends usage events for device detection, downloads and
 * button clicks through a queued native sender. GoogleAnalyzeHeaderInit loads or creates a client
 * ID kept in two registry keys and sets the fixed header fields. It also starts at most one
 * background thread at a time, which copies memory, processor, display-card and board details from
 * the application's system-info singleton into the header and then starts the send dispatcher.
 * Each Send* method returns early when the application's permission flag is off, builds an
 * EventTracking from enum Description texts and its arguments, and posts it through Send. The
 * Send* methods catch and drop every exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Security;
using Microsoft.Win32;
using System.Reflection;
using System.ComponentModel;
using System.Windows;
using Microsoft.VisualBasic.Devices;

namespace GATOOL
{
    public class GAControll
    {
        /// <summary>
        /// 裝置對應目錄資訊
        /// </summary>
        public enum CatologType
        {
            /// <summary>
            /// GetEnumDescription returns these texts; SendDownloadFileInfo fills the {0} slot of
            /// this first one with the device name.
            /// </summary>
            [Description("[Download - {0}]")]
            DOWNLOAD_CATOLOG_FORMAT = 0,
            [Description("[Detected device]")]
            DETECTED_DEVICE = 1,
            [Description("[Detected device combination]")]
            DETECTED_DEVICE_COMBINATION = 2,
            [Description("[Button Click]")]
            BUTTON_CLICK = 3,
        }

        /// <summary>
        /// 事件資訊
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// Only this first member is a format string; SendButtonClick sends the other members'
            /// texts as they stand.
            /// </summary>
            [Description("[{0}] {1}")]
            DOWNLOAD_EVENT_FORMAT = 0,
            [Description("Program Description")]
            CLICK_EVENT_PROGRAM_DESCRIPTION_FORMAT = 1,
            [Description("Version Description")]
            CLICK_EVENT_VERSION_DESCRIPTION_FORMAT = 2,
            [Description("Execution Zip/Exe")]
            CLICK_EVENT_EXECUTION_ZIP_EXE_FORMAT = 3,
            [Description("Refresh Button")]
            REFRESH_BUTTON = 4,
            [Description("Learn More Button")]
            LEARN_MORE_BUTTON = 5,
        }

        /// <summary>
        /// SendDetectDeviceCombination reads the names and counts in this list; when the list is
        /// null or empty, that method sends nothing.
        /// </summary>
        public List<AssistCentral.VIEWMODEL.DeviceItemViewModel> GaDeviceItemList = new List<AssistCentral.VIEWMODEL.DeviceItemViewModel>();

        

           /// <summary>
           /// Bios工具結構
           /// </summary>
        public struct BiosInfo
        {
            /// <summary>
            /// GetSysBiosInfo fills these from same-named registry values; any value that is absent
            /// or not a string stays null.
            /// </summary>
            public string BaseBoardManufacturer;
            public string BaseBoardProduct;
            public string BaseBoardVersion; //主機板
            public string SystemManufacturer;
            public string SystemProductName;
            public string SystemVersion;    //系統
        }

        /// <summary>
        /// Each read passes through GALibrary.bIsAccesstoUse to the application's permission flag,
        /// so a change takes effect on the next send.
        /// </summary>
        public bool bAllow2Send { get { return GALibrary.bIsAccesstoUse; } }

        /// <summary>
        /// 作業系統枚舉
        /// </summary>
        public enum WindowsVersion
        {
            None = -1,
            /// <summary>
            /// Members after VISTA number on from it, so WIN_7 is 61, WIN_8 is 62 and WIN_81 is 63;
            /// these match the joined major and minor digits that GetWindowsVersion builds, which
            /// lets it cast 62 or 63 straight to the enum.
            /// </summary>
            VISTA = 60,
            WIN_7 ,
            WIN_8 ,
            WIN_81 ,
            WIN_10 = 100,
            WIN_11 = 200,
        }

        /// <summary>
        /// Google分析頭部訊息建立
        /// </summary>
        public void GoogleAnalyzeHeaderInit()
        {
            string strWindowAppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Stays empty if the primary key is missing or unreadable. GetValue returns this empty
            // default when the value is absent, and the as cast turns a non-string value into
            // null, so both cases go to CreateNewClientID.
            string strClientID = "";

            #region Get_Client_ID

            try
            {
                using (RegistryKey hKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\AVerMedia\RECentral 3"))
                {
                    if (hKey != null)
                    {
                        strClientID = hKey.GetValue("CLIENTID", strClientID) as String;
                    }
                }
            }
            catch (Exception exp)
            {
            }

            if (String.IsNullOrWhiteSpace(strClientID))
            {
                CreateNewClientID(ref strClientID);
            }
            else
            {
                // An existing ID is copied into the backup key, so CreateNewClientID can recover
                // it if the primary key is later cleared.
                try
                {
                    using (RegistryKey hKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\AVerMediaBackup\"))
                    {
                        if (hKey != null)
                        {
                            hKey.SetValue("CLIENTID", strClientID, RegistryValueKind.String);
                        }
                    }
                }
                catch (Exception exp)
                {
                }
            }
            #endregion

            //請勿修改***********************************************************
            GALibrary.GAHeader.SetApplicationVersion(strWindowAppVersion);
            // These header fields are set again on every call, before the lock, whereas the
            // hardware fields below are filled only until one fill succeeds.
            GALibrary.GAHeader.SetApplicationName("Assist Central");
            GALibrary.GAHeader.SetClientID(strClientID);
            GALibrary.GAHeader.SetDataSource("app");
            // Passes the enum's number, for example 61 for WIN_7 or 100 for WIN_10, together with
            // the OS bitness.
            GALibrary.GAHeader.SetdWindowNT_OS((int)GetWindowsVersion(), Environment.Is64BitOperatingSystem ? eOS_x86x64.x64 : eOS_x86x64.x86);
            GALibrary.GAHeader.SetProtocolVersion("1");
            GALibrary.GAHeader.SetTrackingID("UA-00000000-0");
            GALibrary.GAHeader.SetGeographical("AUTO");
            //***********************************************************
            lock(oLock)
            {
                if (!bIsAlreadySetInfo && (ThreadToFillExtension == null || !ThreadToFillExtension.IsAlive))
                {
                    // The hardware fields are filled on a background thread. A new thread starts
                    // only while bIsAlreadySetInfo is false and no earlier fill is still running,
                    // and only the worker sets that flag.
                    ThreadToFillExtension = new Thread(o =>
                    {
                        try
                        {
                            double AvailablePhysicalMemory = 0;
                            try
                            {
                                // Memory is measured again only when the stored value is not
                                // positive or is 120 or more; a value in between is kept as is.
                                if (AssistCentral.Singleton.oSystemInfo.dPhysicalMemory <= 0 || AssistCentral.Singleton.oSystemInfo.dPhysicalMemory >= 120)
                                {
                                    var ramInfo = new ComputerInfo();
                                    AvailablePhysicalMemory = ramInfo.TotalPhysicalMemory;
                                    if (AvailablePhysicalMemory > 0)
                                    {
                                        // Converts bytes to GiB, for example 8,589,934,592 /
                                        // 1,048,576 / 1,024 = 8.0; the extra division below
                                        // applies when the result is still above 1024.
                                        AvailablePhysicalMemory = AvailablePhysicalMemory / (1024 * 1024) / 1024;
                                        AssistCentral.Singleton.oSystemInfo.dPhysicalMemory = AvailablePhysicalMemory;
                                        if (AssistCentral.Singleton.oSystemInfo.dPhysicalMemory > 1024)
                                        {
                                            AssistCentral.Singleton.oSystemInfo.dPhysicalMemory = AssistCentral.Singleton.oSystemInfo.dPhysicalMemory / 1024;
                                        }
                                    }
                                    else
                                    {
                                        // A total that is not positive is stored as 0, and so is
                                        // any exception from the measurement.
                                        AssistCentral.Singleton.oSystemInfo.dPhysicalMemory = 0d;
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                AssistCentral.Singleton.oSystemInfo.dPhysicalMemory = 0d;
                            }

                            // Truncates to one decimal: 15.87 becomes (int)158.7 = 158, then 15.8.
                            // The Replace turns a comma decimal separator from the current culture
                            // into a dot.
                            GALibrary.GAHeader.SetMemoryCapacity(((int)(AssistCentral.Singleton.oSystemInfo.dPhysicalMemory * 10) / 10.0).ToString().Replace(@",", @"."));
                            // Takes the first processor's name. An empty processor list throws
                            // here into the outer catch, which leaves bIsAlreadySetInfo false, so
                            // a later call can start a new fill.
                            GALibrary.GAHeader.SetCpuVender((AssistCentral.Singleton.oSystemInfo.oProcessorInfoList[0].strName));
                            
                            // Name matching is case-insensitive through ToLower and tries three
                            // vendor substrings in a fixed order of preference. Only when none
                            // matches is the first card with a non-blank name used; with no cards,
                            // the field is not set.
                            if(AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Exists(x => !String.IsNullOrWhiteSpace(x.strName) && x.strName.ToLower().Contains("nvidia")))
                            {
                                GALibrary.GAHeader.SetDisplayCardVender(AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Find(x => !String.IsNullOrWhiteSpace(x.strName) && x.strName.ToLower().Contains("nvidia")).strName);
                            }
                            else if (AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Exists(x => !String.IsNullOrWhiteSpace(x.strName) && x.strName.ToLower().Contains("amd")))
                            {
                                GALibrary.GAHeader.SetDisplayCardVender(AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Find(x => !String.IsNullOrWhiteSpace(x.strName) && x.strName.ToLower().Contains("amd")).strName);
                            }
                            else if (AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Exists(x => !String.IsNullOrWhiteSpace(x.strName) && x.strName.ToLower().Contains("intel")))
                            {
                                GALibrary.GAHeader.SetDisplayCardVender(AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Find(x => !String.IsNullOrWhiteSpace(x.strName) && x.strName.ToLower().Contains("intel")).strName);
                            }
                            else if(AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Count>0)
                            {
                                GALibrary.GAHeader.SetDisplayCardVender(AssistCentral.Singleton.oSystemInfo.oDisplayCardInfoList.Find(x => !String.IsNullOrWhiteSpace(x.strName)).strName);
                            }

                            // Example: manufacturer "ABCD" and product "X1" give "[ABCD][X1]",
                            // which is 10 UTF-8 bytes and is kept. Above 20 bytes, only the
                            // product is sent, as "[ X1 ]", with no further length check.
                            string strMotherBoardVendorModel = "["+AssistCentral.Singleton.oSystemInfo.oBaseBoardInfo.strManufacturer+"]" + "[" + AssistCentral.Singleton.oSystemInfo.oBaseBoardInfo.strProductName+"]";

                            {

                                if (System.Text.Encoding.UTF8.GetBytes(strMotherBoardVendorModel).Length > 20)
                                    strMotherBoardVendorModel = "[ " + AssistCentral.Singleton.oSystemInfo.oBaseBoardInfo.strProductName + " ]";
                                GALibrary.GAHeader.SetMotherBoardVendorModel(strMotherBoardVendorModel);
                            }
                            // Reached only after every field above is set; this stops later calls
                            // from starting another fill.
                            bIsAlreadySetInfo = true;

                        }
                        catch (Exception exp)
                        {
                            bIsAlreadySetInfo = false;
                        }
                        // Runs after success or failure, so the send dispatcher starts when the
                        // worker finishes its attempt, not when GoogleAnalyzeHeaderInit returns.
                        GALibrary.GaDispatcher.Start();

                    })
                    {
                        Name = "GoogleAnalyzeHeaderInit",
                        IsBackground = true
                    };
                    ThreadToFillExtension.Start();
                }
            }
        }

        /// <summary>
        /// Guards the check-and-start of the fill thread in GoogleAnalyzeHeaderInit.
        /// </summary>
        object oLock = new object();
        /// <summary>
        /// The fill thread sets this true after a full fill and false after a failed one;
        /// GoogleAnalyzeHeaderInit checks it under oLock before starting a new thread.
        /// </summary>
        bool bIsAlreadySetInfo = false;

        Thread ThreadToFillExtension;

        /// <summary>
        /// 回傳客戶端目錄資訊
        /// </summary>
        /// <param name="DeviceName">裝置名稱</param>
        public void SendDetectDevice(String DeviceName,String strDriverVersion,String strFwVersion)
        {
            try
            {
                if (!this.bAllow2Send)
                    return;
                EventTracking myEventInfo = new EventTracking();
                String d_catolog = GetEnumDescription(CatologType.DETECTED_DEVICE);
                String d_event = DeviceName;

                // Example: driver "1.2" and firmware "3.4" give the value "[Dr:1.2][Fw:3.4]". A
                // blank part is left out, and with both parts blank the value is empty.
                String strDrFormat = strDriverVersion;
                if (string.IsNullOrWhiteSpace(strDriverVersion))
                    strDrFormat = "";
                else
                    strDrFormat = "[Dr:"+strDriverVersion+"]";


                String strFwFormat = strFwVersion;
                if (string.IsNullOrWhiteSpace(strFwVersion))
                    strFwFormat = "";
                else
                    strFwFormat = "[Fw:" + strFwVersion + "]";


                String d_value = strDrFormat + strFwFormat;
                // Only SendDetectDeviceCombination passes an index other than 0, namely its total
                // device count.
                int iIndex = 0;

                myEventInfo.SetEventValue(d_catolog, d_event, d_value, iIndex);
                Send(myEventInfo);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 根據下載類型回傳目錄和事件
        /// </summary>
        /// <param name="DeviceName">設備名稱</param>
        /// <param name="strType">下載類型</param>
        /// <param name="strInstallName">下載安裝名稱</param>
        /// <param name="strVersion">下載版本</param>
        public void SendDownloadFileInfo(String DeviceName, String strType, String strInstallName, String strVersion)
        {
            try
            {
                if (!this.bAllow2Send)
                    return;

                EventTracking myEventInfo = new EventTracking();
                // With device "Cam", type "Driver" and install name "Setup", the category is
                // "[Download - Cam]" and the event is "[Driver] Setup"; the version is sent as the
                // value.
                String d_catolog = String.Format(GetEnumDescription(CatologType.DOWNLOAD_CATOLOG_FORMAT), DeviceName);
                string d_event = String.Format(GetEnumDescription(EventType.DOWNLOAD_EVENT_FORMAT), strType, strInstallName);

                string d_value = strVersion;
                int iIndex = 0;

                myEventInfo.SetEventValue(d_catolog, d_event, d_value, iIndex);

                Send(myEventInfo);
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// 根據點擊查看按鈕回傳目錄和事件
        /// </summary>
        /// <param name="eventType">點擊類型</param>
        /// <param name="strValue">點擊數值</param>
        public void SendButtonClick(EventType eventType, String strValue)
        {
            try
            {
                if (!this.bAllow2Send)
                    return;

                EventTracking myEventInfo = new EventTracking();
                String d_catolog = GetEnumDescription(CatologType.BUTTON_CLICK);
                // The event text is the chosen member's Description, or the member name if it has
                // none.
                String d_event = GetEnumDescription(eventType);
                String d_value = strValue;
                int iIndex = 0;

                myEventInfo.SetEventValue(d_catolog, d_event, d_value, iIndex);
                Send(myEventInfo);
            }
            catch (Exception exp)
            {
                
            }
        }

        public void SendDetectDeviceCombination()
        {
            try
            {
                if (!this.bAllow2Send || GaDeviceItemList == null || GaDeviceItemList.Count<=0)
                    return;
                // Sorting by name makes the same set of devices give the same text whatever the
                // list order.
                var DevicesList_Sorted = GaDeviceItemList.OrderBy(x => x.strDeviceName).ToList();
                int totalCount = DevicesList_Sorted.Sum(x => x.nDeviceCount);
                String d_value = "";
                foreach (var item in DevicesList_Sorted)
                {
                    // Example: B with count 1 and A with count 2 give "A x2 + B x1 + ", keeping
                    // the trailing separator; their total of 3 becomes the index.
                    d_value += item.strDeviceName + " x" + item.nDeviceCount.ToString() + " + ";
                }
                EventTracking myEventInfo = new EventTracking();
                String d_catolog = GetEnumDescription(CatologType.DETECTED_DEVICE_COMBINATION);
                // The joined list becomes the event text, and the value is then cleared.
                String d_event = d_value;
                d_value = "";
                int iIndex = totalCount;

                myEventInfo.SetEventValue(d_catolog, d_event, d_value, iIndex);
                Send(myEventInfo);
            }
            catch (Exception exp)
            {
                
            }
        }

        #region Extension

        public struct GaHeaderInfo
        {
            public String strDeviceDisplayName;
            public String strClientID;
            public String strCulture;
            public String strApVersion;

            public List<String> strDeviceList;
            public Boolean bIsInternetConnect;
            public Boolean bIsAccesstoUse;
            public int? nIsGATest;
        };

        

        public String strHotKeyValue = "";
        
        public struct CompatibilityInfo
        {
            public String DeviceID;
            public String PortName;
            public String strDriver;
            public String strResolution_Fps;
            public double dResult;
            public bool bIsNeedSend;
        }
        #endregion

        #region Local_Function

     
        /// <summary>
        /// Reads the board and system strings from the BIOS registry key, opened read-only; a
        /// missing key or an exception gives a struct with null fields.
        /// </summary>
        private BiosInfo GetSysBiosInfo()
        {
            BiosInfo biosInfo = new BiosInfo();
            try
            {
                using (RegistryKey hkey = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\BIOS", false))
                {
                    if (hkey != null)
                    {
                        biosInfo.BaseBoardManufacturer = hkey.GetValue(@"BaseBoardManufacturer") as string;
                        biosInfo.BaseBoardProduct = hkey.GetValue(@"BaseBoardProduct") as string;
                        biosInfo.BaseBoardVersion = hkey.GetValue(@"BaseBoardVersion") as string;
                        biosInfo.SystemManufacturer = hkey.GetValue(@"SystemManufacturer") as string;
                        biosInfo.SystemProductName = hkey.GetValue(@"SystemProductName") as string;
                        biosInfo.SystemVersion = hkey.GetValue(@"SystemVersion") as string;
                    }
                }

            }
            catch (Exception exp)
            {

            }
            return biosInfo;
        }

        /// <summary>
        /// Posts the native call to the send dispatcher; it does nothing if that dispatcher is
        /// null. With no header given, the shared GALibrary.GAHeader is read when the task runs,
        /// not when it is posted.
        /// </summary>
        private void Send(EventTracking EventInfo, GoogleAnalyzeHeader _GAHeader=null)
        {
            
            if (GALibrary.GaDispatcher == null)
                return;
            GALibrary.GaDispatcher.PostTask(() =>
            {
                if (_GAHeader == null)
                {
                    GALibrary.SendAnalyzeEvent(GALibrary.GAHeader, EventInfo);
                }
                else
                    GALibrary.SendAnalyzeEvent(_GAHeader, EventInfo);
            });
        }

        /// <summary>
        /// Posts to the delay dispatcher, which waits and drops an event when newer ones are queued
        /// behind it; an event that is kept then goes through Send onto the normal dispatcher. Both
        /// dispatchers must exist, or nothing is posted.
        /// </summary>
        private void SendDelay(EventTracking EventInfo)
        {
            if (GALibrary.GaDispatcher == null || GALibrary.GaDelayDispatcher == null)
                return;
            GALibrary.GaDelayDispatcher.PostTask(() =>
            {
                Send(EventInfo);
            });
        }

        /// <summary>
        /// Finds the enum field whose name equals the value's name and returns its
        /// DescriptionAttribute text. If the member has no attribute, matches no field or causes an
        /// exception, the method returns ToString().
        /// </summary>
        private String GetEnumDescription(Object e)
        {
            try
            {
                FieldInfo[] fields = e.GetType().GetFields();
                foreach (FieldInfo field in fields)
                {
                    if (field.Name != e.ToString())
                        continue;
                    object[] objs = field.GetCustomAttributes(true);
                    foreach (object obj in objs)
                    {
                        DescriptionAttribute da = obj as DescriptionAttribute;
                        if (da != null)
                        {
                            return da.Description;
                        }
                    }
                }
            }
            catch
            {
            }
            return e.ToString();
        }

        /// <summary>
        /// 取得作業系統
        /// </summary>
        /// <returns></returns>
        public WindowsVersion GetWindowsVersion()
        {
            Version ver = Environment.OSVersion.Version;
            WindowsVersion version = WindowsVersion.None;
            // Major and minor are joined as digits, so 6.1 gives "61" and 10.0 gives "100". Any
            // pair not listed below maps to None, and no case returns WIN_11.
            String numVer = ver.Major.ToString() + ver.Minor.ToString();
            int iVer = 0;
            if(!int.TryParse(numVer,out iVer))
                return version;
            switch (iVer)
            {
                case 60:
                    version = WindowsVersion.VISTA;
                    break;
                case 61:
                    version = WindowsVersion.WIN_7;
                    break;
                case 62:
                case 63:
                    try
                    {


                        // For 6.2 and 6.3, a product name starting with "Windows 10" gives WIN_10,
                        // and any other name gives 62 or 63 cast to WIN_8 or WIN_81. A missing key
                        // or value throws here, and the catch returns WIN_8.
                        String value = (String)Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion").GetValue("ProductName");
                        if (value.StartsWith("Windows 10"))
                            version = WindowsVersion.WIN_10;
                        else
                            version = (WindowsVersion)iVer;
                    }
                    catch
                    {
                        version = WindowsVersion.WIN_8;
                    }
                    break;
                case 100:
                    version = WindowsVersion.WIN_10;
                    break;
                default:
                    version = WindowsVersion.None;
                    break;
            }
            return version;

        }

          private void CreateNewClientID(ref String strClientID)
        {
            // The new GUID is only a default; an ID stored in the backup key replaces it.
            Guid newGuid = Guid.NewGuid();
            strClientID = newGuid.ToString();

            //如果GUID註冊表還存在，則用以前的註冊表內的ID
            try
            {
                using (RegistryKey hKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\AVerMediaBackup\"))
                {
                    if (hKey != null)
                    {
                        // If the backup key exists but has no CLIENTID value, GetValue returns the
                        // new GUID; a non-string value becomes null and reaches the check below.
                        strClientID = hKey.GetValue("CLIENTID", strClientID) as String;
                    }
                }
            }
            catch (Exception exp)
            {
            }

            if (String.IsNullOrEmpty(strClientID))
            {
                strClientID = "00000000-0000-0000-0000-00000000";
            }

            try
            {
                // The chosen ID is written to both the primary and the backup key, so later calls
                // read it from the primary key directly.
                using (RegistryKey hKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\AVerMedia\RECentral 3"))
                {
                    if (hKey != null)
                    {
                        hKey.SetValue("CLIENTID", strClientID, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception exp)
            {
            }

            try
            {
                using (RegistryKey hKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\AVerMediaBackup\"))
                {
                    if (hKey != null)
                    {
                        hKey.SetValue("CLIENTID", strClientID, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception exp)
            {
            }
        }

        #endregion
    }
}
