/*
 * Builds the view model for one connected device from a DeviceStatusStruct. The constructor
 * matches the PnP ID against the controller's supported-product list to get the display name,
 * product name and web-server id, and falls back to the device helper's names when that fails. It
 * then downloads the product image into a DeviceImage folder and reads driver and firmware
 * versions. For Japanese it may swap in a replacement display name. The order of these steps
 * matters, because the image download, the device-info class choice, the id lookup and the
 * Japanese rename all key on the name resolved first. Setters raise change notifications for bound
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.IO;
using System.Net;
using AverSystemInformation;
using Microsoft.Win32;
using System.Security.Principal;
using System.Windows;
using DeviceStatus;
using PortalInatallerdll.DeviceInfo;
using AssistCentral.VIEWMODEL;
using PortalInatallerdll;
using AssistCentral.TOOL;
using System.Security.Cryptography;
using System.Windows.Threading;

namespace AssistCentral.VIEWMODEL
{
    public class DeviceItemViewModel: BasicViewModel ,ICloneable
    {

        #region Constructors
        /// <summary>
        /// This is read from the process's current directory when each instance is constructed. It
        /// is both the download target for product images and the first place the icon properties
        /// look.
        /// </summary>
        public string ImagePath = Directory.GetCurrentDirectory() + @"\DeviceImage";
        private DeviceStatusStruct m_DeviceStatusInfo = new DeviceStatusStruct();
        public DeviceStatusStruct DeviceStatusInfo
        { get { return m_DeviceStatusInfo; } }
        private String m_strDriverProviderName = "";
        private String m_strDriverVersion = "";
        private String m_strFwVersion = "";
        /// <summary>
        /// Starts at 1, so an item whose count is never set shows "x1".
        /// </summary>
        private int m_nDeviceCount = 1;
        private String m_strPnpid = "";
        private String m_strDeviceNameJp = "";
        private String m_strDeviceName = "";
        private String m_strProductName = "";
        /// <summary>
        /// Stays -1 when no supported product matches or the matched product's id is not an
        /// integer.
        /// </summary>
        private int m_nIdOnWebServer = -1;
        /// <summary>
        /// Items start selected. Changing selection through bIsSelected also refreshes the install
        /// page's task list.
        /// </summary>
        private bool m_bIsSelected = true;
        private bool m_bCurrentLanguageJp = false;
        private String m_strDeviceImagePath = "";

        /// <summary>
        /// A null _controller skips every web lookup, leaving only the device-helper fallback names
        /// and the locally read versions.
        /// </summary>
        public DeviceItemViewModel(DeviceStatusStruct _DeviceInfo, DorteRoProductApi.Controller _controller,string strLanguage)
        {
            m_DeviceStatusInfo = _DeviceInfo;
            m_strPnpid = m_DeviceStatusInfo.PnPID;

            // A non-blank Singleton.strTestPnpid replaces the PnP ID used for matching and for the
            // driver and firmware queries. The fallback naming below still reads the real
            // m_DeviceStatusInfo.PnPID.
            if (!String.IsNullOrWhiteSpace(Singleton.strTestPnpid))
            {
                m_strPnpid = Singleton.strTestPnpid;
            }


            #region Get Device Name

            // All four patterns run against the same ID, but the if-chain below uses only the
            // first one that succeeds in this order. Only the matched substring, not the whole ID,
            // is passed to GetName.
            Match rxVenDevSubsys = Tool.rxVenDevSubsys.Match(m_strPnpid);
            Match rxVenDev = Tool.rxVenDev.Match(m_strPnpid);
            Match rxVidPidSubsys = Tool.rxVidPidSubsys.Match(m_strPnpid);
            Match rxVidPid = Tool.rxVidPid.Match(m_strPnpid);

            if (rxVenDevSubsys.Success)
            {
                string strDeviceName = "";
                string strProductName = "";
                int nId = -1;
                // GetName clears its outputs first, so a fragment with no product match leaves
                // both names blank. That triggers the fallback block below, while the image
                // download here simply finds nothing for an empty name.
                GetName(rxVenDevSubsys.Value, _controller, ref strDeviceName, ref strProductName, ref nId);
                DownloadDeviceImage(strDeviceName, _controller, strLanguage);
                this.strDeviceName = strDeviceName;
                this.strProductName = strProductName;
                this.nIdOnWebServer = nId;
            }
            else if (rxVenDev.Success)
            {
                string strDeviceName = "";
                string strProductName = "";
                int nId = -1;
                GetName(rxVenDev.Value, _controller, ref strDeviceName, ref strProductName, ref nId);
                DownloadDeviceImage(strDeviceName, _controller, strLanguage);
                this.strDeviceName = strDeviceName;
                this.strProductName = strProductName;
                this.nIdOnWebServer = nId;
            }
            else if (rxVidPidSubsys.Success)
            {
                string strDeviceName = "";
                string strProductName = "";
                int nId = -1;
                GetName(rxVidPidSubsys.Value, _controller, ref strDeviceName, ref strProductName, ref nId);
                DownloadDeviceImage(strDeviceName, _controller, strLanguage);
                this.strDeviceName = strDeviceName;
                this.strProductName = strProductName;
                this.nIdOnWebServer = nId;
            }
            else if (rxVidPid.Success)
            {
                string strDeviceName = "";
                string strProductName = "";
                int nId = -1;
                GetName(rxVidPid.Value, _controller, ref strDeviceName, ref strProductName, ref nId);
                DownloadDeviceImage(strDeviceName, _controller, strLanguage);
                this.strDeviceName = strDeviceName;
                this.strProductName = strProductName;
                this.nIdOnWebServer = nId;
            }

            // Runs when no pattern matched or the product list gave no usable names. The
            // strDeviceName setter ignores null, so a null from DeviceName keeps the earlier
            // value.
            if (String.IsNullOrWhiteSpace(strDeviceName) || String.IsNullOrWhiteSpace(strProductName))
            {
                int nId =-1;
                String strDeviceNameTemp = Singleton.oDeviceHelper.DeviceName(m_DeviceStatusInfo.PnPID);
                DownloadDeviceImage(strDeviceNameTemp, _controller, strLanguage);

                this.strDeviceName = strDeviceNameTemp;
                this.strProductName = Singleton.oDeviceHelper.DeviceNickName(m_DeviceStatusInfo.PnPID);

                // This reads the name just assigned. bCurrentLanguageJp is still false at this
                // point, so the property returns the underlying name.
                GetId(strDeviceName, _controller, ref nId);
                this.nIdOnWebServer = nId;
            }
            #endregion

            PortalInatallerdll.DeviceInfo.DeviceInfo _DeviceInfoVer = null;

            // The comparison is case-sensitive, so "gc573" selects the UVCDeviceInfo path.
            if (!String.IsNullOrWhiteSpace(strDeviceName) && strDeviceName.Equals("GC573"))
            {
                _DeviceInfoVer = new GC573DeviceInfo();
            }
            else
            {
                _DeviceInfoVer = new UVCDeviceInfo();
            }
            if (_DeviceInfoVer != null)
            {
                m_strDriverProviderName = _DeviceInfoVer.GetDeviceProviderName(m_strPnpid);
                m_strDriverVersion = _DeviceInfoVer.GetDeviceDR(m_strPnpid);
                if (string.IsNullOrWhiteSpace(m_strDriverVersion))
                {
                    m_strDriverVersion = "0.0.0.0";
                }

                // Only IDs matching the vendor/product pattern try the direct webcam firmware
                // query first. Its result is used through the out string, and the bool it returns
                // is ignored.
                if (rxVidPid.Success)
                {
                    if (m_strFwVersion == "error" || string.IsNullOrWhiteSpace(m_strFwVersion))
                    {

                        ushort vid = 0;
                        ushort pid = 0;

                        // For example, "VID_1234&PID_ABCD" gives vid 0x1234 (4660) and pid 0xABCD
                        // (43981). An unparsable fragment returns false and skips the webcam
                        // query.
                        if (TranslateVidPidToShort(rxVidPid.Value, out vid, out pid))
                        {
                            GetWebcamFw(vid, pid, out m_strFwVersion);
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(m_strFwVersion))
                {
                    // Makes up to 20 calls and stops at the first result that is neither "error"
                    // nor blank. If every attempt fails, the last value is kept.
                    for (int i = 0; i < 20; i++)
                    {
                        m_strFwVersion = _DeviceInfoVer.GetFirmwareVersion(m_strPnpid);


                        if (m_strFwVersion != "error" && !string.IsNullOrWhiteSpace(m_strFwVersion))
                        {
                            break;
                        }
                        
                    }
                }

                if (m_strFwVersion == "error" || string.IsNullOrWhiteSpace(m_strFwVersion))
                {
                    m_strFwVersion = "0.0.0.0";
                }

            }
            try
            {
                if (_controller != null && !String.IsNullOrWhiteSpace(strLanguage))
                {
                    // The first country entry whose abbreviation appears, case-insensitively,
                    // anywhere in the language string wins, so the list order decides ties. For
                    // example, if the list holds "jp", a language of "ja-JP" lowercases to
                    // "ja-jp", which contains it.
                    var data = _controller.strCountryList.FirstOrDefault(x => strLanguage.ToLower().Contains(x.country_abb.ToLower()));
                    if (data != null && data.country_abb.Equals("jp",StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Replacing the whole name with itself as the search string yields
                        // strNewName for any non-empty name. Setting bCurrentLanguageJp afterwards
                        // makes strDeviceName return the replacement, while getOriginalName still
                        // gives the original. Exceptions here are swallowed and the original name
                        // is kept.
                        if (_controller.JpOldVersionDeviceNeedTransferNameByNameDictionary.ContainsKey(this.strDeviceName))
                        {
                            var strNewName = _controller.JpOldVersionDeviceNeedTransferNameByNameDictionary[this.strDeviceName];
                            if (!String.IsNullOrWhiteSpace(strNewName))
                            {
                                var strReplaceFrom =this.strDeviceName;
                                this.m_strDeviceNameJp = this.strDeviceName.Replace(strReplaceFrom, strNewName);
                                bCurrentLanguageJp = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                 
            }
        }

        

        /// <summary>
        /// Expects exactly two '&amp;'-separated parts, the first containing "vid" and the second
        /// "pid". It strips those words and underscores, then parses each remainder as hexadecimal.
        /// Any other shape returns false with both outputs 0.
        /// </summary>
        bool TranslateVidPidToShort(String strVidPid,  out ushort vid, out ushort pid)
        {
            bool bRet = false;
            vid = 0;
            pid = 0;
            try
            {
                string[] tb = strVidPid.ToLower().Split('&');
                if (tb.Count() == 2)
                {
                    if (tb[0].Contains("vid_") || tb[0].Contains("vid"))
                    {
                        if (tb[1].Contains("pid_") || tb[1].Contains("pid"))
                        {
                            string sVid = tb[0].Replace("vid", "").Replace("_", "");
                            string sPid = tb[1].Replace("pid", "").Replace("_", "");
                            // If vid parses but pid fails (non-hex or above 0xFFFF), the exception
                            // is caught. The method returns false with vid still holding its
                            // parsed value and pid left at 0.
                            vid = ushort.Parse(sVid, System.Globalization.NumberStyles.HexNumber);
                            pid = ushort.Parse(sPid, System.Globalization.NumberStyles.HexNumber);
                            bRet = true;
                        }
                    }
                }
            }
            catch (Exception ex) { }

            return bRet;
        }

        /// <summary>
        /// Returns true only when the library reports success and the text is non-blank. strVersion
        /// may still carry blank text when the method returns false. Exceptions from the library
        /// give false.
        /// </summary>
        bool GetWebcamFw(ushort vid, ushort pid,out String strVersion)
        {
            bool Ret = false;
            strVersion = "";
            try
            {
                // The count is not used, but this call runs before openDevice on every query.
                DorteRoFwVersionLib.DorteRoFwVersion.getDeviceCount();

                if (DorteRoFwVersionLib.DorteRoFwVersion.openDevice(vid, pid))
                {
                    // The library writes into this buffer, which is allocated with a capacity of
                    // 100 characters.
                    System.Text.StringBuilder fwVersion = new System.Text.StringBuilder(100);

                    if (DorteRoFwVersionLib.DorteRoFwVersion.getDeviceFwVer((fwVersion)))
                    {
                        strVersion = fwVersion.ToString();
                        Ret = !string.IsNullOrWhiteSpace(strVersion);
                        Console.WriteLine( strVersion);
                    }

                    // The device is closed only after a successful open.
                    DorteRoFwVersionLib.DorteRoFwVersion.closeDevice();

                }
            }
            catch (Exception ex)
            { }
            return Ret;
        }


        /// <summary>
        /// Matches products whose d_pnpid contains the fragment case-insensitively, and takes the
        /// first match's name, model and id. The outputs are reset first, so a null controller, a
        /// blank fragment or no match gives "", "" and -1.
        /// </summary>
        public void GetName(string strPnpid,DorteRoProductApi.Controller _controller, ref string _strDeviceName, ref string _strProductName, ref int _nId)
        {
            _strDeviceName = "";
            _strProductName = "";
            _nId = -1;
            if (_controller == null)
            {
                return;
            
            }
            if (!String.IsNullOrWhiteSpace(strPnpid))
            {
                // This is a substring test, so a short fragment can match several products. List
                // order then decides which one is used.
                var list = _controller.strSupportProductList.Where(x => x != null && x.d_pnpid != null && x.d_pnpid.ToLower().Contains(strPnpid.ToLower()));
                if (list != null && list.Count() > 0)
                {
                    _strProductName = list.FirstOrDefault().p_name;
                    _strDeviceName = list.FirstOrDefault().p_model;
                    int nId = -1;
                    // A non-numeric id leaves _nId at -1 even though both names were filled.
                    if(int.TryParse(list.FirstOrDefault().id,out nId)){
                        _nId = nId;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetName, this needs an exact case-insensitive match on p_model. Any miss or
        /// non-numeric id leaves -1.
        /// </summary>
        public void GetId(string strDeviceName, DorteRoProductApi.Controller _controller, ref int _nId)
        {
            _nId = -1;
            if (_controller == null)
            {
                return;

            }
            if (!String.IsNullOrWhiteSpace(strDeviceName))
            {
                var list = _controller.strSupportProductList.Where(x => x != null && x.p_model != null && x.p_model.Equals(strDeviceName, StringComparison.InvariantCultureIgnoreCase));
                if (list != null && list.Count() > 0)
                {
                    int nId = -1;
                    if (int.TryParse(list.FirstOrDefault().id, out nId))
                    { 
                        _nId = nId;
                    }
                }
            }
        }

        #endregion

        #region Download image
        /// <summary>
        /// Finds the first product whose model equals the name case-insensitively and stores its
        /// image under ImagePath. The file name comes from the last '/' segment of the img URL.
        /// Every failure is swallowed, so a missing image never stops construction.
        /// </summary>
        public void DownloadDeviceImage(string strDeviceName,DorteRoProductApi.Controller _controller,string strLanguage)
        {
            if (_controller == null)
            {
                return;

            }
            if (!String.IsNullOrWhiteSpace(strDeviceName))
            {
                var list = _controller.strSupportProductList.Where(x => x != null && x.p_model != null && x.p_model.Equals(strDeviceName, StringComparison.InvariantCultureIgnoreCase));
                if (list != null && list.Count() > 0)
                {
                    var item = list.FirstOrDefault();
                    if (item != null)
                    {
                        try
                        {
                            Directory.CreateDirectory(ImagePath);
                            #region Download image

                            using (WebClient webClient= new WebClient())
                            {
                                // The same file name is used when downloading img_cn, so both
                                // language variants share one local file.
                                var filename = item.img.Split('/').LastOrDefault();

                                try
                                {
                                    // Only "zh-CN" uses img_cn. A null strLanguage throws here,
                                    // and the catch below then downloads img_cn.
                                    if (!strLanguage.Equals("zh-CN", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        var downloadRequest = (HttpWebRequest)WebRequest.Create(new Uri(item.img));
                                        // The proxy is disabled only for this size probe. The
                                        // WebClient downloads keep their default proxy.
                                        downloadRequest.Proxy = null;
                                        if (File.Exists(ImagePath + "\\" + filename))
                                        {
                                            // An existing file is downloaded again only when
                                            // Tool.CheckFileSizeIsCorrect reports a mismatch with
                                            // the server's Content-Length. A missing file is
                                            // always downloaded.
                                            using (HttpWebResponse response = (HttpWebResponse)downloadRequest.GetResponse())
                                            {
                                                //檢查檔案大小是否符合server端的檔案
                                                if (!Tool.CheckFileSizeIsCorrect(response.ContentLength, ImagePath + "\\" + filename))
                                                {
                                                    webClient.DownloadFile((new Uri(item.img)), ImagePath + "\\" + filename);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            webClient.DownloadFile((new Uri(item.img)), ImagePath + "\\" + filename);
                                        }
                                    }
                                    else
                                    {
                                        var downloadRequest = (HttpWebRequest)WebRequest.Create(new Uri(item.img_cn));
                                        downloadRequest.Proxy = null;
                                        if (File.Exists(ImagePath + "\\" + filename))
                                        {
                                            using (HttpWebResponse response = (HttpWebResponse)downloadRequest.GetResponse())
                                            {
                                                //檢查檔案大小是否符合server端的檔案
                                                if (!Tool.CheckFileSizeIsCorrect(response.ContentLength, ImagePath + "\\" + filename))
                                                {
                                                    webClient.DownloadFile((new Uri(item.img_cn)), ImagePath + "\\" + filename);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            webClient.DownloadFile((new Uri(item.img_cn)), ImagePath + "\\" + filename);
                                        }
                                    }

                                }
                                catch {
                                    // Any failure in the chosen branch, including a failed img
                                    // download, falls back to the img_cn URL. If that download
                                    // also throws, the outer catch swallows it.
                                    webClient.DownloadFile((new Uri(item.img_cn)), ImagePath + "\\" + filename);
                                }
    

                            }

                            #endregion

                        }
                        catch { 
                        }
                    }
                }
            }

        }

        #endregion

        #region Properties

        public String strDriverProviderName
        {
            get { return (m_strDriverProviderName); }
            set
            {
                m_strDriverProviderName = value;
                OnPropertyChanged("strDriverProviderName");
            }
        }
        public String strDriverVersion
        {
            get { return (m_strDriverVersion); }
            set
            {
                m_strDriverVersion = value;
                OnPropertyChanged("strDriverVersion");
            }
        }
        public String strFwVersion
        {
            get { return (m_strFwVersion); }
            set
            {
                m_strFwVersion = value;
                OnPropertyChanged("strFwVersion");
            }
        }
        /// <summary>
        /// For a "pw313d" device with a count of 2 or more, the reported count is halved by integer
        /// division. For example, 4 gives 2 and 3 gives 1.
        /// </summary>
        public int nDeviceCount
        {
            get
            {
                if (m_nDeviceCount >= 2 && strDeviceName.Equals("pw313d",StringComparison.InvariantCultureIgnoreCase))
                {
                    return m_nDeviceCount / 2;
                }
                return (m_nDeviceCount); 
            }
            set
            {
                m_nDeviceCount = value;
                OnPropertyChanged("nDeviceCount");
                // strDeviceCount is derived from nDeviceCount, so it is notified too. For example,
                // a count of 2 displays "x2".
                OnPropertyChanged("strDeviceCount");
            }
        }
        public String strDeviceCount
        {
            get { return ("x" + (nDeviceCount.ToString())); }
        }


        public String strPnpid
        {
            get { return (m_strPnpid); }
        }

        public bool bCurrentLanguageJp
        {
            get { return (m_bCurrentLanguageJp); }
            // The title size depends on this flag, so changing it also notifies
            // nDeviceTitleTextSize.
            private set
            {
                m_bCurrentLanguageJp = value;
                OnPropertyChanged("bCurrentLanguageJp");
                OnPropertyChanged("nDeviceTitleTextSize");
            }
        }
        
        /// <summary>
        /// Returns the stored name, bypassing the Japanese replacement that strDeviceName may
        /// return.
        /// </summary>
        public String getOriginalName()
        {
            return this.m_strDeviceName;
        }

        public String strDeviceName
        {
            get
            {
                // Once a Japanese replacement is set, the getter returns it while the underlying
                // name is kept unchanged.
                if (bCurrentLanguageJp)
                {
                    return (m_strDeviceNameJp); 
                }
                return (m_strDeviceName);
            }
            private set
            {
                // Null is ignored, which keeps m_strDeviceName non-null. The icon getters
                // lowercase it without a null check.
                if (value == null)
                {
                    return;
                }

                m_strDeviceName = value;
                OnPropertyChanged("strDeviceName");
                // Both icon paths are built from the stored name, so they are notified with it.
                OnPropertyChanged("strEnableIconImage");
                OnPropertyChanged("strDisableIconImage");
            }
        }

        public int nDeviceTitleTextSize
        {
            get {
                var nRet = 12;
                // The name currently displayed is measured. Longer than 11 characters gives size
                // 10, otherwise 12, so a 12-character name gets 10 and an 11-character one gets
                // 12.
                if ((bCurrentLanguageJp && m_strDeviceNameJp !=null && m_strDeviceNameJp.Length > 11) || (!bCurrentLanguageJp && m_strDeviceName != null && m_strDeviceName.Length > 11))
                {
                    nRet = 10;
                }
                return (nRet);
            }
        }
       
        public String strProductName
        {
            get { return (m_strProductName); }
            private set
            {
                m_strProductName = value;
                OnPropertyChanged("strProductName");
            }
        }

        public int nIdOnWebServer
        {
            get { return (m_nIdOnWebServer); }
            private set
            {
                m_nIdOnWebServer = value;
                OnPropertyChanged("nIdOnWebServer");
            }
        }

        public bool bIsSelected
        {
            get { return (m_bIsSelected); }
            set
            {
                m_bIsSelected = value;
                OnPropertyChanged("bIsSelected");
                // Every set, even to the same value, makes the install page rebuild its task list.
                Singleton.vmInstallPage.UpdateListInTask(true);
            }
        }

        /// <summary>
        /// Changes selection without a change notification and without the install-page update that
        /// bIsSelected triggers.
        /// </summary>
        public void UpdateSelectInfoWithoutUpdateGUI(bool value)
        {
            m_bIsSelected =  value;
        }

        public String strDeviceImagePath
        {
            get { return (m_strDeviceImagePath); }
            set
            {
                // Raises no change notification, so bound views do not see later changes.
                m_strDeviceImagePath = value;
            }
        }

        public String strEnableIconImage
        {
            get {
                // A downloaded file is used only if its URL file name is exactly
                // slide_img_<lowercased name>_n.png. Otherwise a packaged resource path is
                // returned, and a blank name falls back to the gc573 icon.
                if (File.Exists(ImagePath + "\\" + "slide_img_" + m_strDeviceName.ToLower() + "_n.png"))
                {
                    return ImagePath + "\\" + "slide_img_" + m_strDeviceName.ToLower() + "_n.png";
                }
                if (String.IsNullOrWhiteSpace(m_strDeviceName))
                {
                    return "/RESOURCE/IMAGE/DEVICE_ICON/slide_img_gc573_n.png";
                }
                else
                {
                    return "/RESOURCE/IMAGE/DEVICE_ICON/slide_img_" + m_strDeviceName.ToLower() + "_n.png";
                }
            }
        }

        public String strDisableIconImage
        {
            get {
                // Resolves exactly the same paths as strEnableIconImage, including the "_n" file
                // name.
                if (File.Exists(ImagePath + "\\" + "slide_img_" + m_strDeviceName.ToLower() + "_n.png"))
                {
                    return ImagePath + "\\" + "slide_img_" + m_strDeviceName.ToLower() + "_n.png";
                }
                if (String.IsNullOrWhiteSpace(m_strDeviceName))
                {
                    return "/RESOURCE/IMAGE/DEVICE_ICON/slide_img_gc573_n.png";
                }
                else
                {
                    return "/RESOURCE/IMAGE/DEVICE_ICON/slide_img_" + m_strDeviceName.ToLower() + "_n.png";
                }
            }
        }


        private List<TaskItemViewModel> m_DeviceTaskList;
        public List<TaskItemViewModel> DeviceTaskList
        {
            get
            {
                // The list is created on first access, so DeviceTaskList is never null.
                if (m_DeviceTaskList == null)
                {
                    m_DeviceTaskList = new List<TaskItemViewModel>();
                }
                return m_DeviceTaskList;
            }
        }
        #endregion

        #region Method

        /// <summary>
        /// Shallow-copies every field, then gives the copy its own list of cloned task items so the
        /// two items do not share tasks. Any exception returns null.
        /// </summary>
        public DeviceItemViewModel CloneDeviceItemVm()
        {
            try
            {
                var newDeviceItemVm = this.MemberwiseClone() as DeviceItemViewModel;
                List<TaskItemViewModel> list = new List<TaskItemViewModel>();
                foreach (var item in this.DeviceTaskList)
                {
                    list.Add(item.CloneTaskItemVm());
                }
                newDeviceItemVm.m_DeviceTaskList = list;
                return newDeviceItemVm;
            }
            catch {
            }
            return null;
        }

        #endregion
        /// <summary>
        /// A plain shallow copy: the clone shares m_DeviceTaskList and every other reference with
        /// the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
