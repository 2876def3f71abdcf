/*
 * Maps enum members to their DescriptionAttribute text, and finds connected capture devices and an
 * installed application's version. DeviceHelper holds one CDeviceFeatureParser and treats a device
 * as supported when that parser returns both a product name and a device name for its ID.
 * Enumeration gathers devices by vendor prefix and keeps supported ones that also appear in the
 * video/audio list, reducing each to one PnP ID prefix. It then queries again and returns the
 * fresh entries whose IDs contain one of those prefixes.
 */
using DeviceStatus;
using Microsoft.Win32;
using PortalInatallerdll;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PortalInatallerdll
{
    #region Description
    /// <summary>
    /// 輔助的類別
    /// </summary>
    public sealed class EnumHelper
    {
        /// <summary>
        /// 取得列舉類別的描述內容 (Description)
        /// </summary>
        /// <param name="value">列舉類別</param>
        /// <returns>經過 DescriptionAttribute 修飾的列舉類別內容 (Description)，若沒有則傳回其 Enum.ToString()</returns>
        public static string GetDescription(Enum value)
        {
            // GetField needs the name of a single defined member; a value without its own member
            // has ToString text that matches no field, so GetField yields null and this line
            // throws.
            System.ComponentModel.DescriptionAttribute[] arrDesc = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            return ((arrDesc != null) && (arrDesc.Length > 0)) ? arrDesc[0].Description : value.ToString();
        }

        /// <summary>
        /// Gives the same text as GetDescription but scans the type's public fields by name, so a
        /// value with no matching member falls back to ToString instead of throwing; the first
        /// DescriptionAttribute found wins.
        /// </summary>
        public static string GetEnumDescription(object enumSubitem)
        {
            System.Reflection.FieldInfo[] fieldinfos = enumSubitem.GetType().GetFields();

            foreach (System.Reflection.FieldInfo field in fieldinfos)
            {
                if (field.Name == enumSubitem.ToString())
                {
                    object[] objs = field.GetCustomAttributes(true);
                    foreach (object obj in objs)
                    {
                        System.ComponentModel.DescriptionAttribute da = obj as System.ComponentModel.DescriptionAttribute;
                        if (da != null)
                        {
                            return da.Description;
                        }
                    }
                }
            }
            return enumSubitem.ToString();
        }
    }
    #endregion

    public class DeviceHelper
    {
        /// <summary>
        /// Returns null, not an empty string, when the name is missing, because
        /// GetDeviceInfo&lt;T&gt; has no default for this feature and falls back to
        /// default(string); DeviceName behaves the same.
        /// </summary>
        public string DeviceNickName(string PnPID)
        {
            return FeatureParser.GetDeviceInfo<string>(PnPID, CDeviceFeatureParser.DeviceFeature.PRODUCT_NAME);
        }
        public string DeviceName(string PnPID)
        {
            return FeatureParser.GetDeviceInfo<string>(PnPID, CDeviceFeatureParser.DeviceFeature.DEVICE_NAME);
        }
        /// <summary>
        /// False both for non-UVC devices and when the lookup fails or no native instance exists.
        /// </summary>
        public bool IsUVC(string PnPID)
        {
            return FeatureParser.GetDeviceInfo<bool>(PnPID, CDeviceFeatureParser.DeviceFeature.IS_UVC_DEVICE);
        }
        /// <summary>
        /// A device counts as supported only when both names are non-blank; the null returned by a
        /// failed lookup also counts as blank.
        /// </summary>
        public bool IsRECentral4SupportDevice(string PnPID)
        {
            string strNickName = FeatureParser.GetDeviceInfo<string>(PnPID, CDeviceFeatureParser.DeviceFeature.PRODUCT_NAME);
            string strDeviceName = FeatureParser.GetDeviceInfo<string>(PnPID, CDeviceFeatureParser.DeviceFeature.DEVICE_NAME);
            if (string.IsNullOrWhiteSpace(strNickName) || string.IsNullOrWhiteSpace(strDeviceName))
                return false;

            return true;
        }

        /// <summary>
        /// Strips backslashes, then takes 17 characters from the first "vid_", or else "ven_",
        /// found case-insensitively but copied in its original case. Example:
        /// USB\VID_ABCD&amp;PID_1234&amp;MI_00\6&amp;1 gives "VID_ABCD&amp;PID_1234". Too few
        /// remaining characters, a null input or neither prefix yields "".
        /// </summary>
        public string GetID(string strDisplayName)
        {
            string ID = "";

            try
            {
                string strPnPID = strDisplayName.Replace("\\", "");
                int nStart = strPnPID.ToLower().IndexOf("vid_", 0);
                if (nStart >= 0)
                {
                    ID = strPnPID.Substring(nStart, 17);
                }
                else
                {
                    nStart = -1;
                    if (string.IsNullOrWhiteSpace(ID))
                    {
                        if ((nStart = strPnPID.ToLower().IndexOf("ven_", 0)) >= 0)
                        {
                            ID = strPnPID.Substring(nStart, 17);
                        }
                    }
                }
            }
            catch (Exception)
            { }

            if (ID == null)
            {
                ID = "";
            }
            return ID;
        }

        /// <summary>
        /// Builds the list in passes; the entries returned come from a second, fresh query, so the
        /// PnP ID rewrites made in the first pass do not appear in the result.
        /// </summary>
        public List<DeviceStatusStruct> EnumDorteroDevice()
        {
            List<DeviceStatusStruct> list = new List<DeviceStatusStruct>();

            // The later vendor queries are conditional: ven_1912 is added only if no collected ID
            // contains "_1570", and ven_1b6f only if none contains "_0570", tested on GetID's
            // lowercased ID.
            List<DeviceStatusStruct> RECDeviceList = DeviceStatusHelper.CheckDeviceStatus("vid_07ca");
            RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1461"));
            //Gaming capture card, Thunder 3 ThunderBolt Hypervisor Product ID = "1570"
            if (RECDeviceList.Exists(x => x != null && !string.IsNullOrWhiteSpace(x.PnPID) && GetID(x.PnPID).ToLower().Contains("_1570")) == false)
            {
                RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1912"));
            }
            //Gaming Capture Box
            if (RECDeviceList.Exists(x => x != null && !string.IsNullOrWhiteSpace(x.PnPID) && GetID(x.PnPID).ToLower().Contains("_0570")) == false)
            {
                RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1b6f"));
            }
            RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1af2"));

            List<DeviceStatusStruct> ALLVideoAudioList = DeviceStatusHelper.CheckVideoAudioDeviceStatus();

            //先處理有存在video device + audio device的ven/vid裝置，其中以video device為主
            for (int i = 0; i < RECDeviceList.Count; i++)
            {
                if (IsRECentral4SupportDevice(RECDeviceList[i].PnPID) == true)
                {
                    for (int j = 0; j < ALLVideoAudioList.Count; j++)
                    {
                        if (RECDeviceList[i].PnPID == ALLVideoAudioList[j].PnPID)
                        {
                            // The entry itself is rewritten: its interface number becomes MI_00,
                            // then everything from two characters before its last '&' is dropped.
                            // Example: USB\VID_ABCD&PID_1234&MI_02\7&1A2B&0&0002 becomes
                            // USB\VID_ABCD&PID_1234&MI_00\7&1A2B. The entry is added once per
                            // matching video/audio entry.
                            if (RECDeviceList[i].PnPID.Contains("MI_"))
                            {
                                int nStartPos = RECDeviceList[i].PnPID.IndexOf("MI_");
                                string strMin = RECDeviceList[i].PnPID.Substring(nStartPos + "MI_".Length, 2);
                                RECDeviceList[i].PnPID = RECDeviceList[i].PnPID.Replace("MI_" + strMin, "MI_00");

                                //20150423 add:多顯卡會把video分兩個部分，用MI_02去搜尋會找不到，應該是因為中間字串會不一樣，只比對到第二個&.
                                int nEndPos = RECDeviceList[i].PnPID.LastIndexOf(@"&");
                                RECDeviceList[i].PnPID = RECDeviceList[i].PnPID.Substring(0, nEndPos - 2);
                            }
                            list.Add(RECDeviceList[i]);
                        }
                    }
                }
            }

            //再來處理只有video device的裝置
            for (int i = 0; i < RECDeviceList.Count; i++)
            {
                // Adds supported devices whose GetID value is not yet in the list, so devices
                // missing from the video/audio list still get one entry.
                if (IsRECentral4SupportDevice(RECDeviceList[i].PnPID) == true)
                    if (RECDeviceList[i] != null && list.Exists(x => x != null && GetID(x.PnPID).Equals(GetID(RECDeviceList[i].PnPID))) == false)
                        list.Add(RECDeviceList[i]);
            }

            //去掉audio device的array
            List<DeviceStatusStruct> OnlyVideoList = new List<DeviceStatusStruct>();
            // Keeps the first entry of each exact PnP ID, removing the repeats the first pass adds
            // when several video/audio entries match one device.
            bool bFlagFindVideoAudio = false;
            for (int m = 0; m < list.Count; m++)
            {
                bFlagFindVideoAudio = false;
                for (int k = 0; k < OnlyVideoList.Count; k++)
                {
                    if (list[m].PnPID == OnlyVideoList[k].PnPID)
                    {
                        bFlagFindVideoAudio = true;
                    }
                }
                if (bFlagFindVideoAudio == false)
                {
                    OnlyVideoList.Add(list[m]);
                }
            }
            list = OnlyVideoList;

            //Search other devices
            RECDeviceList = DeviceStatusHelper.CheckDeviceStatus("vid_07ca");
            // The vendor queries run again so the returned entries carry their original,
            // unmodified PnP IDs.
            RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1461"));
            //Gaming capture card, Thunder 3 ThunderBolt Hypervisor Product ID = "1570"
            if (RECDeviceList.Exists(x => x != null && !string.IsNullOrWhiteSpace(x.PnPID) && GetID(x.PnPID).ToLower().Contains("_1570")) == false)
            {
                RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1912"));
            }
            //Gaming Capture Box
            if (RECDeviceList.Exists(x => x != null && !string.IsNullOrWhiteSpace(x.PnPID) && GetID(x.PnPID).ToLower().Contains("_0570")) == false)
            {
                RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1b6f"));
            }
            RECDeviceList.AddRange(DeviceStatusHelper.CheckDeviceStatus("ven_1af2"));
            list = new List<DeviceStatusStruct>();
            for (int i = 0; i < RECDeviceList.Count; i++)
            {
                for (int k = 0; k < OnlyVideoList.Count; k++)
                {
                    // Substring match against each kept ID prefix, so every entry sharing a
                    // reduced prefix qualifies; an entry containing several kept IDs is added once
                    // per match.
                    if (RECDeviceList[i].PnPID.Contains(OnlyVideoList[k].PnPID))
                    {
                        list.Add(RECDeviceList[i]);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Reads the install folder from a current-user registry value and returns the
        /// ProductVersion of the executable found there; any exception yields an empty string.
        /// </summary>
        public static string GetRECentral4Ver()
        {
            string strRECPath = string.Empty;

            try
            {
                // Opened read-only; a missing key leaves the path empty rather than throwing.
                RegistryKey rk_REC = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\RECentral 4", false);

                if (rk_REC != null)
                {
                    strRECPath = rk_REC.GetValue("Application Path") as string;
                    rk_REC.Close();

                    if (strRECPath == null)
                        strRECPath = string.Empty;
                }

                // With no registry entry the path is empty, so the file looked up is "\RECentral
                // 4.exe"; a missing file throws, and the catch gives an empty version.
                return FileVersionInfo.GetVersionInfo(strRECPath + @"\RECentral 4.exe").ProductVersion;
            }
            catch (Exception)
            { }
            return string.Empty;
        }

        /// <summary>
        /// Device Feature 解析器
        /// </summary>
        public CDeviceFeatureParser FeatureParser
        {
            // Created when the DeviceHelper is constructed, so each DeviceHelper owns its own
            // native instance, which that parser's finalizer releases.
            get;
        } = new CDeviceFeatureParser();

    }

    
}
