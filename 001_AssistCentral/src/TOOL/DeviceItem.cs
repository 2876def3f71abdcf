using DorteRoProductApi;
using DeviceStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AssistCentral.TOOL
{
    public class DeviceItem
    {
        /// <summary>
        /// All four patterns ignore case and capture hex digits; the shorter ven/dev and vid/pid
        /// patterns also match inside the longer subsys forms.
        /// </summary>
        public static Regex rxVidPid = new Regex("vid_([0-9a-f]+)&pid_([0-9a-f]+)", RegexOptions.IgnoreCase);
        public static Regex rxVenDev = new Regex("ven_([0-9a-f]+)&dev_([0-9a-f]+)", RegexOptions.IgnoreCase);
        public static Regex rxVenDevSubsys = new Regex("ven_([0-9a-f]+)&dev_([0-9a-f]+)&subsys_([0-9a-f]+)", RegexOptions.IgnoreCase);
        public static Regex rxVidPidSubsys = new Regex("vid_([0-9a-f]+)&pid_([0-9a-f]+)&subsys_([0-9a-f]+)", RegexOptions.IgnoreCase);

        public DeviceStatus.DeviceStatusStruct mDeviceStatusInfo;
        public string strDeviceName = "";
        public string strProductName = "";
        public string strDriverProviderName = "";
        public string strDriverVersion = "";
        public string strFwVersion = "";
        /// <summary>
        /// Set to -1 when a pattern matches but no product does; left as it is when no pattern
        /// matches.
        /// </summary>
        public int nDeviceWebId = -1;

        public DeviceItem()
        {

        }

        /// <summary>
        /// Takes names from the first pattern that matches, in the order ven/dev/subsys, ven/dev,
        /// vid/pid/subsys, vid/pid, and looks them up in SingletonBackground.oSupportProductList.
        /// Any exception, such as from a null PnP ID or an unconvertible product id, is swallowed
        /// and gives false, possibly after some fields were already set.
        /// </summary>
        public bool init(DeviceStatus.DeviceStatusStruct _DeviceInfo, List<cSupportProduct> strSupportProductList)
        {
            bool result = false;
            try
            {
                mDeviceStatusInfo = _DeviceInfo;
                var rxVenDevSubsysMatch = rxVenDevSubsys.Match(mDeviceStatusInfo.PnPID);
                var rxVenDevMatch = rxVenDev.Match(mDeviceStatusInfo.PnPID);
                var rxVidSubsysMatch = rxVidPidSubsys.Match(mDeviceStatusInfo.PnPID);
                var rxVidMatch = rxVidPid.Match(mDeviceStatusInfo.PnPID);
                if (rxVenDevSubsysMatch.Success)
                {
                    string strDeviceName = "";
                    string strProductName = "";
                    int deviceId = -1;
                    // Value is only the matched key, such as "VEN_1A2B&DEV_3C4D" taken from a
                    // longer PnP ID, and it is searched for inside product IDs.
                    GetDeviceInfo(rxVenDevSubsysMatch.Value, SingletonBackground.oSupportProductList, ref deviceId, ref strDeviceName, ref strProductName);
                    this.strDeviceName = strDeviceName;
                    this.strProductName = strProductName;
                    this.nDeviceWebId = deviceId;
                }
                else if (rxVenDevMatch.Success)
                {
                    string strDeviceName = "";
                    string strProductName = "";
                    int deviceId = -1;
                    GetDeviceInfo(rxVenDevMatch.Value, SingletonBackground.oSupportProductList, ref deviceId, ref strDeviceName, ref strProductName);
                    this.strDeviceName = strDeviceName;
                    this.strProductName = strProductName;
                    this.nDeviceWebId = deviceId;
                }
                else if (rxVidSubsysMatch.Success)
                {
                    string strDeviceName = "";
                    string strProductName = "";
                    int deviceId = -1;
                    GetDeviceInfo(rxVidSubsysMatch.Value, SingletonBackground.oSupportProductList, ref deviceId, ref strDeviceName, ref strProductName);
                    this.strDeviceName = strDeviceName;
                    this.strProductName = strProductName;
                    this.nDeviceWebId = deviceId;
                }
                else if (rxVidMatch.Success)
                {
                    string strDeviceName = "";
                    string strProductName = "";
                    int deviceId = -1;
                    GetDeviceInfo(rxVidMatch.Value, SingletonBackground.oSupportProductList, ref deviceId, ref strDeviceName, ref strProductName);
                    this.strDeviceName = strDeviceName;
                    this.strProductName = strProductName;
                    this.nDeviceWebId = deviceId;
                }

                // Driver and firmware reading runs only when both the model and product name were
                // found; otherwise result stays false.
                if (!string.IsNullOrWhiteSpace(this.strDeviceName) && !string.IsNullOrWhiteSpace(this.strProductName))
                {

                    PortalInatallerdll.DeviceInfo.DeviceInfo oDeviceInfo = null;
                    //設備Driver Version取得--
                    if (!string.IsNullOrWhiteSpace(this.strDeviceName) && strDeviceName.Equals("GC573"))
                    {
                        oDeviceInfo = new PortalInatallerdll.DeviceInfo.GC573DeviceInfo();
                    }
                    else
                    {
                        oDeviceInfo = new PortalInatallerdll.DeviceInfo.UVCDeviceInfo();
                    }

                    if (oDeviceInfo != null)
                    {
                        this.strDriverProviderName = oDeviceInfo.GetDeviceProviderName(this.mDeviceStatusInfo.PnPID);
                        this.strDriverVersion = oDeviceInfo.GetDeviceDR(this.mDeviceStatusInfo.PnPID);
                        if (string.IsNullOrWhiteSpace(this.strDriverVersion))
                        {
                            strDriverVersion = "0.0.0.0";
                        }
                        // Runs whenever the PnP ID holds a vid/pid pair, even if a subsys pattern
                        // chose the names, and is skipped when strFwVersion already holds a value
                        // other than "error", as on a repeated init.
                        if (rxVidMatch.Success)
                        {
                            if (this.strFwVersion == "error" || string.IsNullOrWhiteSpace(this.strFwVersion))
                            {
                                // rxVidMatch.Value contains exactly one '&', which
                                // TranslateVidPidToShort requires; the return of GetWebcamFw is
                                // ignored, and its out text (empty on failure) decides the
                                // fallback below.
                                if (TranslateVidPidToShort(rxVidMatch.Value, out ushort Vid, out ushort Pid))
                                {
                                    GetWebcamFw(Vid, Pid, out this.strFwVersion);
                                }
                            }
                        }
                        
                        if (string.IsNullOrWhiteSpace(this.strFwVersion))
                        {
                            this.strFwVersion = oDeviceInfo.GetFirmwareVersion(this.mDeviceStatusInfo.PnPID);
                        }
                        if (strFwVersion == "error" || string.IsNullOrWhiteSpace(this.strFwVersion))
                        {
                            strFwVersion = "0.0.0.0";
                        }
                    }
                    //--設備Driver Version取得
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Parses a key such as "VID_1A2B&amp;PID_3C4D": lower-casing and splitting on '&amp;'
        /// gives "vid_1a2b" and "pid_3c4d", stripping the prefixes leaves "1a2b" and "3c4d", and
        /// hex parsing yields vid 6699 and pid 15437. More than four hex digits overflow ushort;
        /// the caught exception gives false, and vid may already be set.
        /// </summary>
        bool TranslateVidPidToShort(string strVidPid, out ushort vid, out ushort pid)
        {
            bool bSuccess = false;
            vid = 0;
            pid = 0;
            try
            {
                //"vid_1234&pid_5678"
                var pidPlaceHoldAry = strVidPid.ToLower().Split('&');
                if (pidPlaceHoldAry.Count() == 2)
                {
                    if (pidPlaceHoldAry[0].Contains("vid_") ||
                        pidPlaceHoldAry[0].Contains("vid"))
                    {
                        if (pidPlaceHoldAry[1].Contains("pid_") ||
                            pidPlaceHoldAry[1].Contains("pid"))
                        {
                            string strVid = pidPlaceHoldAry[0].Replace("vid", "").Replace("_", "");
                            string strPid = pidPlaceHoldAry[1].Replace("pid", "").Replace("_", "");
                            vid = ushort.Parse(strVid, System.Globalization.NumberStyles.HexNumber);
                            pid = ushort.Parse(strPid, System.Globalization.NumberStyles.HexNumber);
                            bSuccess = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads the firmware text through DorteRoFwVersion's open, read and close calls. Returns
        /// true only for non-blank text; an exception gives false.
        /// </summary>
        bool GetWebcamFw(ushort vid, ushort pid, out string strVersion)
        {
            bool bSuccess = false;
            strVersion = "";
            try
            {
                DorteRoFwVersionLib.DorteRoFwVersion.getDeviceCount();
                if (DorteRoFwVersionLib.DorteRoFwVersion.openDevice(vid, pid))
                {
                    StringBuilder sbVersion = new StringBuilder(100);
                    if (DorteRoFwVersionLib.DorteRoFwVersion.getDeviceFwVer(sbVersion))
                    {
                        strVersion = sbVersion.ToString();
                        bSuccess = !string.IsNullOrWhiteSpace(strVersion);
                        Console.WriteLine(strVersion);
                    }
                    // Reached after a successful open whether or not the version read returned
                    // true.
                    DorteRoFwVersionLib.DorteRoFwVersion.closeDevice();
                }
            }
            catch (Exception)
            {

            }
            return bSuccess;
        }

        /// <summary>
        /// Returns the first supported product whose d_pnpid contains the key, ignoring case, and
        /// skips null entries and entries without d_pnpid. Names are cleared at entry, but
        /// _nDeviceId is untouched on a miss or a blank key, so init pre-sets it to -1.
        /// </summary>
        bool GetDeviceInfo(string strPnpid, List<cSupportProduct> strSupportProductList, ref int _nDeviceId, ref string _strDeviceName, ref string _strProductName)
        {
            bool bSuccess = false;
            _strDeviceName = "";
            _strProductName = "";
            if (!string.IsNullOrWhiteSpace(strPnpid))
            {
                var Items = strSupportProductList.Where(x => { return x != null && x.d_pnpid != null && x.d_pnpid.ToLower().Contains(strPnpid.ToLower()); });
                if (Items != null && Items.Count() > 0)
                {
                    _strProductName = Items.FirstOrDefault().p_name;
                    _strDeviceName = Items.FirstOrDefault().p_model;
                    // Convert.ToInt32 throws on an id it cannot convert, and the exception
                    // propagates to the caller.
                    _nDeviceId = Convert.ToInt32(Items.FirstOrDefault().id);
                    bSuccess = true;
                }
            }
            return bSuccess;
        }
    }
}
