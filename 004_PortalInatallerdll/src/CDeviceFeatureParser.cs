/*
 * Wraps a native device-information library called through P/Invoke and turns the text it stores
 * for each device into typed C# values. The constructor creates one native instance, each query
 * passes it back, and the finalizer releases it. When the library file is absent, the handle stays
 * zero and each query returns an empty result without calling out. GetAllDeviceList lists the
 * device IDs the library knows. The generic GetDeviceInfo maps a DeviceFeature to its key string
 * through its Description attribute, fetches the raw text, then parses or defaults it per feature,
 * so callers get a bool, int, uint or string.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace PortalInatallerdll
{
    /// <summary>
    /// This class is providing an interface to the DeviceInfoParser for retrieving device supported features.
    /// </summary>
    public class CDeviceFeatureParser
    {
        /// <summary>
        /// Bit flags in which GENERAL_SETTING 0x0E has no bit of its own; it is the union
        /// HDCP_SETTING | BUTTON_SETTING | LED_SETTING (0x02 | 0x04 | 0x08), so a mask test against
        /// it involves all three of those bits.
        /// </summary>
        [Flags]
        public enum UISetting
        {
            NONE				= 0x00,
            COVER_CREATOR		= 0x01,
            HDCP_SETTING		= 0x02,
            BUTTON_SETTING		= 0x04,
            LED_SETTING			= 0x08,
            GENERAL_SETTING		= 0x0E,
            PCFREE_MODE			= 0x10,
            LED_LIGHT_SETTING   = 0x20,       
            COLOR_SETTING		= 0x40,
            SPEED_TEST			= 0x80,
        }

        /// <summary>
        /// NON_GENERAL 0x06 is BALANCED | ILLUSTRATED (0x02 | 0x04), i.e. every defined bit except
        /// GENERAL.
        /// </summary>
        [Flags]
        public enum AudioSetting
        {
            NONE        = 0,
            GENERAL     = 0x01,
            BALANCED    = 0x02,
            ILLUSTRATED = 0x04,
            NON_GENERAL = 0x06,
        }

        /// <summary>
        /// Two 2-bit groups: the low pair covers HDMI range and control, with HDMI_COLOR_BOTH 0x03
        /// setting both; the next pair does the same for the LR entries, with LR_COLOR_BOTH 0x0C
        /// being 0x04 | 0x08.
        /// </summary>
        [Flags]
        public enum ColorSetting
        {
            NONE		    = 0,
            HDMI_COLOR_RANGE	= 0x01,
            HDMI_COLOR_CTRL		= 0x02,
            HDMI_COLOR_BOTH     = 0x03,
            LR_COLOR_RANGE			= 0x04,
            LR_COLOR_CTRL		= 0x08,
            LR_COLOR_BOTH       = 0x0C,
        }

        /// <summary>
        /// Each member's Description text, not its name, is the key string sent to the native
        /// library through EnumHelper.GetDescription, so changing a Description changes which
        /// stored value is looked up while renaming a member does not.
        /// </summary>
        public enum DeviceFeature
        {
            /// <summary>
            /// Key and member name differ here: the stored text is a type string, and
            /// GetDeviceInfo&lt;T&gt; turns it into true only when it equals "UVC" exactly.
            /// </summary>
            [Description("DeviceType")]
            IS_UVC_DEVICE,
            [Description("IsU3Device")]
            IS_U3_DEVICE,
            [Description("HasScaler")]
            HAS_SCALER,
            [Description("RebuildDueTime")]
            REBUILD_DUETIME,
            [Description("SupportVideoFormat")]
            SUPPORT_VIDEO_FORMAT,
            [Description("SupportUISetting")]
            SUPPORT_UI_SETTING,
            [Description("SupportColorSetting")]
            SUPPORT_COLOR_SETTING,
            [Description("SupportAudioSetting")]
            SUPPORT_AUDIO_SETTING,
            [Description("DeviceName")]
            DEVICE_NAME,
            [Description("ProductName")]
            PRODUCT_NAME,
            [Description("AudioCaptureFilterName")]
            AUDIO_FILTER_NAME,
            [Description("FaqUrl_Jp")]
            FAQ_URL_JP,
            [Description("FaqUrl")]
            FAQ_URL,
            [Description("FormatMessageCategory")]
            FORMAT_MESSAGE_CATEGORY,
            [Description("DefaultTabIndex")]
            DEFAULT_TAB_INDEX,
            [Description("DecoderDescription")]
            DECODER_DESCRIPTION,
            [Description("IsWebCam")]
            IS_WEBCAM,
            [Description("OpenBufferSwitch")]
            OPEN_BUFFER_SWITCH,
            [Description("NotSupportSingle")]
            NOT_SUPPORT_SINGLE,
            [Description("UseOriginalProp")]
            USE_ORIGINAL_PROP,
            [Description("SupportHdcpVersion")]
            SUPPORT_HDCP_VERSION,
            [Description("DefaultResolution")]
            DEFAULT_RESOLUTION,
            [Description("DefaultFPS")]
            DEFAULT_FPS,
            [Description("SDIType")]
            SDI_TYPE,
            [Description("AutoResetAudioMixer")]
            RESET_AUDIO_MIXER,
            [Description("HideHdmiAudio")]
            HIDE_HDMI_AUDIO,
            [Description("FixAudioPtsJump")]
            FIX_AUDIO_PTS_JUMP,
            [Description("ReduceFpsWithInterlace")]
            REDUCE_FPS_WITH_INTERLACE,
            [Description("NoAddInAudioMixer")]
            NO_ADD_IN_AUDIO_MIXER,
            [Description("NoUpdate")]
            NO_UPDATE,
            [Description("HW_TEPMERATURE")]
            HW_TEPMERATURE,
            [Description("NotSupportUpScaler")]
            NOT_SUPPORT_UP_SCALER,
            [Description("NotListInAudioMixer")]
            NOT_LIST_IN_AUDIO_MIXER,
            [Description("HasSpeedTest")]
            HAS_SPEED_TEST,
            [Description("SpeedTestBit")]
            SPEED_TEST_BIT,
            [Description("SpeedTestDefaultDecoder")]
            SPEED_TEST_DEFAULT_DECODER,
            [Description("IsSupportHdrRecord")]
            IS_SUPPORT_HDR_RECORD,
            [Description("Decoder2HDR")]
            DECODER2HDR,
            [Description("Decoder2SDR")]
            DECODER2SDR,
            [Description("ScalingUpperLimitation")]
            SCALING_UPPER_LIMITATION,
            [Description("LedColorSetting")]
            LED_COLOR_SETTING,
            [Description("StableScalerDecoder")]
            STABLE_SCALER_DECODER,
            [Description("IsSupport4KRecord")]
            IS_SUPPORT_4K_RECORD,
            [Description("IsContainPcFreeFunction")]
            IS_CONTAIN_PCFREE_FUNCTION,
            [Description("SupportAutoColorRange")]
            IS_SUPPORT_AUTO_COLOR_RANGE,
            [Description("CompatibilityType")]
            COMPATIBILITY_TYPE,
            [Description("HasComponentInput")]
            HAS_COMPONENT_INPUT,
            [Description("DriverType")]
            DRIVER_TYPE,
            [Description("FirmwareType")]
            FIRMWARE_TYPE,
            [Description("AutoColorRangeByDevice")]
            AUTO_COLOR_RANGE_BY_DEVICE,
        }

        /// CompatibilityType in Key : "CompatibilityType"
        public enum CompatibilityType : int
        {            
            /// <summary>
            /// 無特別定義
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// USB Ver10
            /// </summary>
            USB10 = 1100,

            /// <summary>
            /// USB Ver11
            /// </summary>
            USB11 = 1110,

            /// <summary>
            /// USB Ver20
            /// </summary>
            USB20 = 1200,

            /// <summary>
            /// USB Ver30
            /// </summary>
            USB30 = 1300,

            /// <summary>
            /// USB Ver31
            /// </summary>
            USB31 = 1310,

            /// <summary>
            /// USB Ver32
            /// </summary>
            USB32 = 1320,

            /// <summary>
            /// PCI Ver.1
            /// </summary>
            PCIVer1 = 2100,

            /// <summary>
            /// PCI Ver.2
            /// </summary>
            PCIVer2 = 2200,

            /// <summary>
            /// PCI Ver.3
            /// </summary>
            PCIVer3 = 2300,
            
            /// <summary>
            /// PCI Ver.4
            /// </summary>
            PCIVer4 = 2400,

            /// <summary>
            /// PCI Ver.5
            /// </summary>
            PCIVer5 = 2500,
        };

        #region DeviceInfoParser Exported API
        /// <summary>
        /// Returns an opaque handle that every other export takes as its first argument; a zero
        /// handle, from here or from a skipped call, is what the wrapper treats as having no
        /// library.
        /// </summary>
        [DllImport("DeviceInfoParser.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateInstance();

        [DllImport("DeviceInfoParser.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DisposeInstance(IntPtr pInstance);

        /// <summary>
        /// Looks up one key for one device display name and writes the text into strValue, which
        /// must have room for nMaxSize characters; by the DllImport defaults the bool result
        /// marshals as a 4-byte Win32 BOOL and the StringBuilder text as ANSI.
        /// </summary>
        [DllImport("DeviceInfoParser.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetDeviceInfo(IntPtr pInstance, StringBuilder strDisplayName, StringBuilder strKey, StringBuilder strValue, int nMaxSize);

        /// <summary>
        /// Writes every known device ID into strValue as one comma-separated string, bounded by
        /// nMaxSize.
        /// </summary>
        [DllImport("DeviceInfoParser.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAllDevicePnpId(IntPtr pInstance, StringBuilder strValue, int nMaxSize);
        #endregion

        /// <summary>
        /// Native handle shared by all queries; IntPtr.Zero means no instance, and each public
        /// method checks it before any native call.
        /// </summary>
        private IntPtr m_pInstance = IntPtr.Zero;


        /// <summary>
        /// Constructor for initializing supported device features.
        /// </summary>
        public CDeviceFeatureParser()
        {
            // The check looks in the process's current working directory, not the assembly's
            // folder, so starting the process from a different directory leaves the handle at
            // zero.
            if (!File.Exists(Directory.GetCurrentDirectory() + "\\" + "DeviceInfoParser.dll"))
            {
                // Returning early means no P/Invoke call is made here, so a missing DLL cannot
                // raise DllNotFoundException; every later query just returns an empty result.
                return;
            }

            if (IntPtr.Zero == m_pInstance)
            {
                m_pInstance = CreateInstance();
            }
        }

        /// <summary>
        /// The native instance is released only when the garbage collector finalizes this object;
        /// the class offers no earlier way to free it.
        /// </summary>
        ~CDeviceFeatureParser()
        {
            if (IntPtr.Zero != m_pInstance)
            {
                DisposeInstance(m_pInstance);
            }
        }

        #region Public Function
        /// <summary>
        /// Returns the native ID list split on commas with blank pieces dropped, e.g. "A,,B, "
        /// gives ["A", "B"]; with no instance, a false result or an all-blank string the list is
        /// empty, never null.
        /// </summary>
        public List<string> GetAllDeviceList()
        {
            List<string> Devicelist = new List<string>();

            if (IntPtr.Zero == m_pInstance)
            {
                return Devicelist;
            }
            // Fixed 1024-character buffer; the same number goes to the native call as the size
            // limit.
            StringBuilder strValue = new StringBuilder(1024);
            
            if (GetAllDevicePnpId(m_pInstance, strValue,1024) == true && strValue != null && !string.IsNullOrWhiteSpace(strValue.ToString()))
            {
                string[] lists = strValue.ToString().Split(',');
                foreach (string list in lists)
                {
                    if (string.IsNullOrWhiteSpace(list)==false)
                        Devicelist.Add(list);
                }
            }
            return Devicelist;
        }

        /// <summary>
        /// Raw string lookup: empty when there is no instance or the native call reports failure,
        /// otherwise the text the library wrote, at most 1024 characters.
        /// </summary>
        public string GetDeviceInfo(string strDisplayName, string strKey)
        {
            if (IntPtr.Zero == m_pInstance)
            {
                return string.Empty;
            }

            StringBuilder display = new StringBuilder(strDisplayName);
            StringBuilder key = new StringBuilder(strKey);
            StringBuilder value = new StringBuilder(1024);
            bool bRet = GetDeviceInfo(m_pInstance, display, key, value, 1024);

            if (bRet)
            {
                return value.ToString();
            }
            return string.Empty;
        }


        /// <summary>
        /// Fetches the raw text for the feature's Description key and converts it per feature. An
        /// empty result takes a per-feature default, and features without one throw. Any exception,
        /// including a bad parse or a (T) unboxing to the wrong type, is caught and gives
        /// default(T). Example: SUPPORT_UI_SETTING stored as "1F" with T = uint gives 31, but
        /// asking for int makes the unboxing cast fail and returns 0.
        /// </summary>
        public T GetDeviceInfo<T>(string strDisplayName, CDeviceFeatureParser.DeviceFeature eFeatureKey)
        {
            object objVal = null;

            try
            {
                // The string overload returns an empty string on every failure, so the test below
                // is in effect an emptiness check that selects the default branch.
                objVal = this.GetDeviceInfo(strDisplayName, EnumHelper.GetDescription(eFeatureKey));

                if (objVal == null || string.IsNullOrEmpty(objVal.ToString()))
                {
                    // Each default below has the same type the parse branch yields for that
                    // feature (int -1, uint 0x04, bool, int 1 or 0), so the (T) cast behaves alike
                    // whether the value was stored or defaulted.
                    if (eFeatureKey == DeviceFeature.DEFAULT_TAB_INDEX)
                    {
                        objVal = -1;
                    }

                    else if (eFeatureKey == DeviceFeature.COMPATIBILITY_TYPE)
                    {
                        // A plain int 0, the same type the decimal parse below produces for a
                        // stored value.
                        objVal = (int)CompatibilityType.Unknown;
                    }
                    
                    else if (eFeatureKey == DeviceFeature.SUPPORT_VIDEO_FORMAT)
                    {
                        // The video format mask defaults to bit 2 alone.
                        objVal = 0x04u;
                    }

                    else if (eFeatureKey == DeviceFeature.STABLE_SCALER_DECODER)
                    {
                        // For the int features defaulting to -1, note that a stored "FFFFFFFF"
                        // also parses to -1 in base 16, so the two cases give the same result.
                        objVal = -1;
                    }

                    else if (eFeatureKey == DeviceFeature.DEFAULT_FPS)
                    {
                        objVal = -1;
                    }

                    else if (eFeatureKey == DeviceFeature.SPEED_TEST_BIT)
                    {
                        objVal = -1;
                    }

                    else if (eFeatureKey == DeviceFeature.USE_ORIGINAL_PROP)
                    {
                        // The only bool feature here that defaults to true; every other bool
                        // default is false.
                        objVal = true;
                    }

                    else if (eFeatureKey == DeviceFeature.NO_ADD_IN_AUDIO_MIXER)
                    {
                        objVal = false;
                    }

                    else if (eFeatureKey == DeviceFeature.NOT_LIST_IN_AUDIO_MIXER)
                    {
                        objVal = false;
                    }

                    else if (eFeatureKey == DeviceFeature.RESET_AUDIO_MIXER || eFeatureKey == DeviceFeature.HIDE_HDMI_AUDIO)
                    {
                        objVal = false;
                    }

                    else if (eFeatureKey == DeviceFeature.FIX_AUDIO_PTS_JUMP)
                    {
                        // Int 1 here and int 0 for REDUCE_FPS_WITH_INTERLACE below, matching the
                        // hex int parse these features get when stored.
                        objVal = 1;
                    }

                    else if (eFeatureKey == DeviceFeature.REDUCE_FPS_WITH_INTERLACE)
                    {
                        objVal = 0;
                    }

                    else if (eFeatureKey == DeviceFeature.NO_UPDATE)
                    {
                        objVal = false;
                    }

                    else if (eFeatureKey == DeviceFeature.HAS_COMPONENT_INPUT)
                    {
                        objVal = false;
                    }

                    else if (eFeatureKey == DeviceFeature.HW_TEPMERATURE)
                    {
                        objVal = false;
                    }

                    else if (eFeatureKey == DeviceFeature.AUTO_COLOR_RANGE_BY_DEVICE)
                    {
                        objVal = false;
                    }

                    else
                        throw new Exception(string.Format("The feature: {0} is null", eFeatureKey.ToString()));

                    // Reached only when a default was set; features without one, such as
                    // DEVICE_NAME or PRODUCT_NAME, throw above, and the catch turns that into
                    // default(T), which is null for string.
                    return (T)objVal;
                }
                else
                    switch (eFeatureKey)
                    {
                        // Case-sensitive exact match against the stored type string: "UVC" gives
                        // true, while "uvc" or any other text gives false.
                        case DeviceFeature.IS_UVC_DEVICE:
                            {
                                if (objVal.Equals("UVC") == true)
                                    objVal = true;
                                else
                                    objVal = false;
                            }
                            break;
                        case DeviceFeature.IS_U3_DEVICE:
                        case DeviceFeature.HAS_SCALER:
                        case DeviceFeature.IS_WEBCAM:
                        case DeviceFeature.NOT_SUPPORT_SINGLE:
                        case DeviceFeature.SDI_TYPE:
                        case DeviceFeature.HIDE_HDMI_AUDIO:
                        case DeviceFeature.NO_ADD_IN_AUDIO_MIXER:
                        case DeviceFeature.NO_UPDATE:
                        case DeviceFeature.HW_TEPMERATURE:
                        case DeviceFeature.NOT_SUPPORT_UP_SCALER:
                        case DeviceFeature.NOT_LIST_IN_AUDIO_MIXER:
                        case DeviceFeature.HAS_SPEED_TEST:
                        case DeviceFeature.IS_SUPPORT_HDR_RECORD:
                        case DeviceFeature.LED_COLOR_SETTING:
                        case DeviceFeature.IS_SUPPORT_4K_RECORD:
                        case DeviceFeature.IS_CONTAIN_PCFREE_FUNCTION:
                        case DeviceFeature.IS_SUPPORT_AUTO_COLOR_RANGE:
                        case DeviceFeature.HAS_COMPONENT_INPUT:
                        case DeviceFeature.AUTO_COLOR_RANGE_BY_DEVICE:
                            {
                                // Convert.ToBoolean accepts only "True" or "False", ignoring case
                                // and surrounding white space; text such as "1" throws
                                // FormatException, which ends in default(T).
                                objVal = Convert.ToBoolean(objVal.ToString());
                            }
                            break;

                        case DeviceFeature.REBUILD_DUETIME:
                            {
                                // Decimal parse, unlike the hex branches: "10" gives 10u, and a
                                // negative or non-numeric string throws and ends in default(T).
                                objVal = Convert.ToUInt32(objVal);
                            }
                            break;

                        case DeviceFeature.COMPATIBILITY_TYPE:
                            {
                                // Also decimal, matching the CompatibilityType values: "1300"
                                // gives 1300, which equals CompatibilityType.USB30.
                                objVal = Convert.ToInt32(objVal);
                            }
                            break;

                        case DeviceFeature.SUPPORT_VIDEO_FORMAT:
                        case DeviceFeature.SUPPORT_UI_SETTING:
                        case DeviceFeature.SUPPORT_COLOR_SETTING:
                        case DeviceFeature.SUPPORT_AUDIO_SETTING:
                        case DeviceFeature.FORMAT_MESSAGE_CATEGORY:
                            {
                                // Base-16 masks: "1F" gives 31u, and "0x1F" parses too, because
                                // Convert accepts that prefix for base 16.
                                objVal = Convert.ToUInt32((string)objVal, 16);
                            }
                            break;

                        case DeviceFeature.USE_ORIGINAL_PROP:
                        case DeviceFeature.RESET_AUDIO_MIXER:
                            {
                                // Hex flags read as bool, the same type as their defaults above:
                                // "0" gives false, any other number true.
                                objVal = Convert.ToInt32((string)objVal, 16) != 0;
                            }
                            break;

                        case DeviceFeature.DEFAULT_TAB_INDEX:
                        case DeviceFeature.DECODER_DESCRIPTION:
                        case DeviceFeature.OPEN_BUFFER_SWITCH:
                        case DeviceFeature.DEFAULT_FPS:
                        case DeviceFeature.FIX_AUDIO_PTS_JUMP:
                        case DeviceFeature.REDUCE_FPS_WITH_INTERLACE:
                        case DeviceFeature.SPEED_TEST_BIT:
                        case DeviceFeature.STABLE_SCALER_DECODER:
                            {
                                // Hex parse to int: "1E" gives 30, and values with the top bit set
                                // come out negative, e.g. "FFFFFFFF" gives -1.
                                objVal = Convert.ToInt32((string)objVal, 16);
                            }
                            break;

                        case DeviceFeature.SUPPORT_HDCP_VERSION:
                        case DeviceFeature.DEFAULT_RESOLUTION:
                        case DeviceFeature.SPEED_TEST_DEFAULT_DECODER:
                        case DeviceFeature.DECODER2HDR:
                        case DeviceFeature.DECODER2SDR:
                        case DeviceFeature.SCALING_UPPER_LIMITATION:
                        case DeviceFeature.DRIVER_TYPE:
                        case DeviceFeature.FIRMWARE_TYPE:
                            {
                                // These keep the raw text, so T must be string for them.
                                objVal = objVal.ToString();
                            }
                            break;

                        // Features with no case, such as DEVICE_NAME, PRODUCT_NAME,
                        // AUDIO_FILTER_NAME and the FAQ URLs, pass through as the raw string.
                        default:
                            break;
                    }
                return (T)objVal;
            }
            catch (Exception)
            {
                // Any failure above ends here, so a caller cannot tell a failed lookup from a
                // stored value equal to default(T).
                objVal = default(T);
            }

            return (T)objVal;
        }
        #endregion
    }
}
