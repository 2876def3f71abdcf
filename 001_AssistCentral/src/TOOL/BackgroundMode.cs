/*
 * Builds the background update plan for connected devices and runs it. RefreshDeviceItemList
 * enumerates devices and loads SupportList.txt and os.txt into static fields on
 * SingletonBackground. UpdateInstallList then reads InstallList.txt and turns the entries for
 * those devices into version items, using the OS table loaded in the first step, so the two must
 * run in that order. exchangeToTaskItem compares those items with each device's driver and
 * firmware versions, the installed applications and combined-package state to produce install
 * tasks, and ExecuteInstall runs them. All four public methods swallow exceptions, and the three
 * that return lists return whatever was built before the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStatus;
namespace AssistCentral.TOOL
{
    /// <summary>
    /// Declares no fields of its own; the shared data lives in static fields of SingletonBackground
    /// and Singleton, so any instance sees the same state.
    /// </summary>
    public class BackgroundMode
    {
        /// <summary>
        /// Returns one DeviceItem per distinct device name, in order of first appearance. As a side
        /// effect it replaces SingletonBackground.currentDeviceList, oSupportProductList and
        /// oOsList, which the other methods read.
        /// </summary>
        public List<DeviceItem> RefreshDeviceItemList() {
            List<DeviceItem> result = new List<DeviceItem>();
            try {
                SingletonBackground.currentDeviceList = SingletonBackground.oDeviceHelper.EnumDorteroDevice();
                string strExMessage = "";
                // The bool results and strExMessage of both loaders are ignored, so a missing or
                // unreadable file leaves an empty list in the static field rather than stopping
                // the refresh.
                GetSupportDeviceList(out SingletonBackground.oSupportProductList, out strExMessage);
                UpdateOsText(out SingletonBackground.oOsList, out strExMessage);

                foreach (DeviceStatusStruct tmp in SingletonBackground.currentDeviceList) {
                    DeviceItem tmpDeviceItem = new DeviceItem();
                    // A device is dropped when init returns false, which it decides from the
                    // device status and the support product list loaded above.
                    if (tmpDeviceItem.init(tmp, SingletonBackground.oSupportProductList)) {
                        // When two connected devices share a name, only the first DeviceItem is
                        // kept. Its driver and firmware version strings are raised to the higher
                        // of the two: CheckUpdateVersion returns 1 when its first argument is newer.
                        if (result != null && result.Exists(x => x != null && !string.IsNullOrWhiteSpace(x.strDeviceName) && x.strDeviceName.Equals(tmpDeviceItem.strDeviceName))) {
                            DeviceItem oOriginalItem = result.FirstOrDefault(x => x != null && !string.IsNullOrWhiteSpace(x.strDeviceName) && x.strDeviceName.Equals(tmpDeviceItem.strDeviceName));
                            if (Singleton.oUpdateHelper.CheckUpdateVersion(tmpDeviceItem.strDriverVersion, oOriginalItem.strDriverVersion) == 1) {
                                oOriginalItem.strDriverVersion = tmpDeviceItem.strDriverVersion;
                            }
                            if (Singleton.oUpdateHelper.CheckUpdateVersion(tmpDeviceItem.strFwVersion, oOriginalItem.strFwVersion) == 1) {
                                oOriginalItem.strFwVersion = tmpDeviceItem.strFwVersion;
                            }
                        } else {
                            result.Add(tmpDeviceItem);
                        }
                    }
                }
            } catch {
            }
            // If enumeration or any later step throws, the catch returns the items gathered so
            // far, possibly none.
            return result;
        }

        /// <summary>
        /// Maps InstallList.txt entries to version items for the given devices. An entry is kept
        /// only when its p_id equals some device's nDeviceWebId as a string, its status is not "0",
        /// and its os ids include the current OS according to CheckOsSupport.
        /// </summary>
        public List<VIEWMODEL.VersionItemViewModel> UpdateInstallList(List<DeviceItem> inputList) {
            List<VIEWMODEL.VersionItemViewModel> result = new List<VIEWMODEL.VersionItemViewModel>();
            try {
                // A relative path, so the file is looked up in the process's current directory;
                // when it is absent the result is an empty list.
                string strInstallListPath = "InstallList.txt";
                if (System.IO.File.Exists(strInstallListPath)) {
                    // Line breaks are stripped before JSON parsing. Where is lazy, so the p_id
                    // filter actually runs during Count and ToList below.
                    IEnumerable<DorteRoProductApi.ReturnDetialInfo> oTemp = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DorteRoProductApi.ReturnDetialInfo>>(System.IO.File.ReadAllText(strInstallListPath).Replace("\r\n", "").Replace("\n", "")).Where(x => inputList.Exists(y => (y.nDeviceWebId.ToString() ?? "") == x.p_id));
                    if (oTemp != null && oTemp.Count() > 0) {
                        foreach (DorteRoProductApi.ReturnDetialInfo tmp in oTemp.ToList()) {
                            if (tmp != null && tmp.status != "0") {
                                // When Singleton.oSystemInfo is null the OS check is skipped and
                                // every entry passes.
                                if (Singleton.oSystemInfo == null || CheckOsSupport(Singleton.oOsInfo.eTag, tmp.os)) {
                                    VIEWMODEL.VersionItemViewModel oVersionItem = new VIEWMODEL.VersionItemViewModel(tmp.download_global, tmp.download_ftp, true);
                                    oVersionItem.oReturnDetialInfo = tmp;
                                    oVersionItem.strDate = tmp.show_date;
                                    // The six listed spellings of the HTML break tag become CRLF,
                                    // so the description shows as plain multi-line text.
                                    oVersionItem.strVersionDescription = tmp.description.Replace("<br>", "\r\n").Replace("<br/>", "\r\n").Replace("<br />", "\r\n").Replace("<BR>", "\r\n").Replace("<BR/>", "\r\n").Replace("<BR />", "\r\n");
                                    oVersionItem.strProgramDescription = tmp.p_model;
                                    oVersionItem.strName = tmp.version;
                                    oVersionItem.strVersion = tmp.version;
                                    oVersionItem.strSystemInstallName = tmp.system_install_name;
                                    // Beta unless show_beta is exactly "2"; null or any other
                                    // value counts as beta.
                                    oVersionItem.bIsBeta = tmp.show_beta != "2";
                                    oVersionItem.strRecommendedOperatingSystem = ReplaceIdToOsName(tmp.os);
                                    string strTempVersion = "";
                                    if (tmp.version != null) {
                                        strTempVersion = tmp.version;
                                    }
                                    // Download list code 13 makes the item start unselected.
                                    oVersionItem.bIsInitToSelected = !tmp.ShowDownloadList.Contains(13);
                                    // When the first big category is 4 the plain name is kept;
                                    // otherwise the major version is appended. Example: version
                                    // "2.3.1" gives major "2" and the name strOriginalName + "
                                    // v2"; "1.0.5" or a null version adds nothing.
                                    if (tmp.BigCategoryList != null && tmp.BigCategoryList.Count > 0 && tmp.BigCategoryList.FirstOrDefault() == 4) {
                                        oVersionItem.strDownloadName = oVersionItem.strOriginalName;
                                    } else {
                                        string tmpDownloadVersion = strTempVersion.Split('.')[0];
                                        oVersionItem.strDownloadName = oVersionItem.strOriginalName + ((string.IsNullOrWhiteSpace(tmpDownloadVersion) || tmpDownloadVersion == "1") ? "" : " v" + tmpDownloadVersion);
                                    }
                                    if (!result.Exists(x => x == oVersionItem)) {
                                        result.Add(oVersionItem);
                                    }
                                }
                            }
                        }
                    }
                }
            } catch {
            }
            return result;
        }

        /// <summary>
        /// Builds install tasks per device in four passes over installTargetList, each limited to
        /// items whose p_id matches the device's nDeviceWebId. For items whose first
        /// BigCategoryList entry is not 4, the first SmallCategoryList entry picks the pass: 10-19
        /// driver, 20-29 firmware, 30 and above other software. The fourth pass takes items whose
        /// first big category is 4. Each task wraps exactly one version item. An exception ends the
        /// remaining devices as well, and the tasks made so far are returned.
        /// </summary>
        public List<VIEWMODEL.TaskItemViewModel> exchangeToTaskItem(List<DeviceItem> inputList, List<VIEWMODEL.VersionItemViewModel> installTargetList, List<InstalledApplicationInfo> installedApplicationList) {
            List<VIEWMODEL.TaskItemViewModel> result = new List<VIEWMODEL.TaskItemViewModel>();
            try {
                foreach (DeviceItem deviceVm in inputList) {
                    // FirstOrDefault on an empty SmallCategoryList gives 0, which lies in none of
                    // the three ranges, so such an item never becomes a driver, firmware or
                    // software task.
                    foreach (VIEWMODEL.VersionItemViewModel tmpDriverVersionVm in installTargetList.Where(x => x.oReturnDetialInfo.p_id == deviceVm.nDeviceWebId.ToString() && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() >= 10 && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() <= 19 && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() != 4)) {
                        if (tmpDriverVersionVm != null) {
                            VIEWMODEL.TaskItemViewModel tmpItem = new VIEWMODEL.TaskItemViewModel();
                            tmpItem.oSameItemDifferenceVersionList.Add(tmpDriverVersionVm);
                            tmpItem.oSameItemDifferenceVersion = tmpDriverVersionVm;
                            // Driver versions are compared only when the installed driver's
                            // provider name contains "dortero", case-insensitively. For any
                            // other provider, or an empty provider name, the comparison is forced
                            // to 1, so every matching package becomes a driver task.
                            if ((deviceVm != null && !string.IsNullOrWhiteSpace(deviceVm.strDriverProviderName) && deviceVm.strDriverProviderName.ToLower().Contains("dortero") ? Singleton.oUpdateHelper.CheckUpdateVersion(tmpDriverVersionVm.strVersion, deviceVm.strDriverVersion) : 1) > 0) {
                                tmpItem.oReturnDetialInfo = tmpDriverVersionVm.oReturnDetialInfo;
                                // Unlike the other three passes, driver tasks leave bIsSelected
                                // unset.
                                tmpItem.eInstallType = VIEWMODEL.InstallType.DRIVER;
                                tmpItem.strDeviceName = deviceVm.strDeviceName;
                                tmpItem.strProductName = deviceVm.strProductName;
                                tmpItem.strSoftwareName = tmpItem.strDeviceName + " Driver";
                                result.Add(tmpItem);
                            }
                        }
                    }
                    foreach (VIEWMODEL.VersionItemViewModel tmpFwVersionVm in installTargetList.Where(x => x.oReturnDetialInfo.p_id == deviceVm.nDeviceWebId.ToString() && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() >= 20 && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() <= 29 && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() != 4)) {
                        if (tmpFwVersionVm != null) {
                            VIEWMODEL.TaskItemViewModel tmpItem = new VIEWMODEL.TaskItemViewModel();
                            tmpItem.oSameItemDifferenceVersionList.Add(tmpFwVersionVm);
                            tmpItem.oSameItemDifferenceVersion = tmpFwVersionVm;
                            tmpItem.bIsSelected = true;
                            // Firmware is offered only when CheckUpdateVersion reports the package
                            // as newer than the device's firmware; equal or older versions give no
                            // task. Version "1.2.0" yields the name "Firmware 1.2.0".
                            if (Singleton.oUpdateHelper.CheckUpdateVersion(tmpFwVersionVm.strVersion, deviceVm.strFwVersion) > 0) {
                                tmpItem.eInstallType = VIEWMODEL.InstallType.FIRMWARE;
                                tmpItem.strDeviceName = deviceVm.strDeviceName;
                                tmpItem.strProductName = deviceVm.strProductName;
                                tmpItem.strSoftwareName = "Firmware " + tmpFwVersionVm.strVersion;
                                tmpItem.oReturnDetialInfo = tmpFwVersionVm.oReturnDetialInfo;
                                result.Add(tmpItem);
                            }
                        }
                    }
                    
                    foreach (VIEWMODEL.VersionItemViewModel tmpBoxVersionVm in installTargetList.Where(x => x.oReturnDetialInfo.p_id == deviceVm.nDeviceWebId.ToString() && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() >= 30 && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() != 4)) {
                        if (tmpBoxVersionVm != null) {
                            VIEWMODEL.TaskItemViewModel tmpItem = new VIEWMODEL.TaskItemViewModel();
                            tmpItem.oSameItemDifferenceVersionList.Add(tmpBoxVersionVm);
                            tmpItem.oSameItemDifferenceVersion = tmpBoxVersionVm;
                            tmpItem.bIsSelected = true;
                            // CheckAPVersion compares the package with the installed applications;
                            // results -1 and 0 create no task, and any other value does.
                            int tmpCheckCode = Tool.CheckAPVersion(tmpBoxVersionVm, installedApplicationList);
                            if (tmpCheckCode != -1 && tmpCheckCode != 0) {
                                // The type comes from the first rule that matches, and each rule
                                // tests every SmallCategoryList entry, not only the first.
                                // Example: [35, 72] passes the 30-and-above filter and becomes
                                // STREAM_ENGINE; [95, 55] becomes SOFTWARE because 90-99 is tested
                                // before 50-59.
                                if (tmpBoxVersionVm.oReturnDetialInfo.SmallCategoryList.Exists(x => x >= 70 && x <= 79)) {
                                    tmpItem.eInstallType = VIEWMODEL.InstallType.STREAM_ENGINE;
                                } else if (tmpBoxVersionVm.oReturnDetialInfo.ShowDownloadList.Contains(2) || tmpBoxVersionVm.oReturnDetialInfo.SmallCategoryList.Exists(x => x >= 90 && x <= 99)) {
                                    tmpItem.eInstallType = VIEWMODEL.InstallType.SOFTWARE;
                                } else if (tmpBoxVersionVm.oReturnDetialInfo.SmallCategoryList.Exists(x => x >= 50 && x <= 59)) {
                                    tmpItem.eInstallType = VIEWMODEL.InstallType.GAMING_UTILITY;
                                } else {
                                    tmpItem.eInstallType = VIEWMODEL.InstallType.UTILITY;
                                }
                                tmpItem.strProductName = deviceVm.strProductName;
                                tmpItem.strDeviceName = deviceVm.strDeviceName;
                                tmpItem.strSoftwareName = tmpBoxVersionVm.strDownloadName;
                                tmpItem.oReturnDetialInfo = tmpBoxVersionVm.oReturnDetialInfo;
                                result.Add(tmpItem);
                            }
                        }
                    }
                    
                    foreach (VIEWMODEL.VersionItemViewModel tmpVersionVm in installTargetList.Where(x => x.oReturnDetialInfo.p_id == deviceVm.nDeviceWebId.ToString() && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() == 4)) {
                        if (tmpVersionVm != null) {
                            // This constructor takes the device's PnPID, and the same PnPID is set
                            // as the package's display name before its state is read.
                            VIEWMODEL.TaskItemViewModel tmpItem = new VIEWMODEL.TaskItemViewModel(deviceVm.mDeviceStatusInfo.PnPID);
                            tmpItem.oSameItemDifferenceVersionList.Add(tmpVersionVm);
                            tmpItem.oSameItemDifferenceVersion = tmpVersionVm;
                            tmpItem.bIsSelected = true;
                            string tmpCombineFolderPath = Tool.GetCombineFolderPath(tmpItem);
                            CombineItemInfo oNowCombinePackage = Tool.GetCombinePackage(tmpCombineFolderPath);
                            oNowCombinePackage.Info.SetDisplayName(deviceVm.mDeviceStatusInfo.PnPID);
                            int tmpCheckCode = oNowCombinePackage.Info.GetState();
                            // States -1 and 0 are skipped; of the rest only 1 and values below -1
                            // become tasks, so a state of 2 or more is dropped.
                            if (tmpCheckCode != -1 && tmpCheckCode != 0) {
                                if (tmpCheckCode == 1 || tmpCheckCode < -1) {
                                    tmpItem.eInstallType = VIEWMODEL.InstallType.SOFTWARE;
                                    tmpItem.strDeviceName = deviceVm.strDeviceName;
                                    tmpItem.strProductName = deviceVm.strProductName;
                                    tmpItem.strSoftwareName = tmpVersionVm.strDownloadName;
                                    tmpItem.oReturnDetialInfo = tmpVersionVm.oReturnDetialInfo;
                                    result.Add(tmpItem);
                                }
                            }
                        }
                    }
                }
            } catch {
            }
            return result;
        }

        /// <summary>
        /// Runs tasks in list order. Combined packages, whose BigCategoryList contains 4 at any
        /// position while exchangeToTaskItem tests only the first entry, install through their
        /// package info; all other tasks go to Tool.ExecuteUnzip. A throw inside either branch
        /// skips just that task.
        /// </summary>
        public void ExecuteInstall(List<VIEWMODEL.TaskItemViewModel> taskList) {
            try {
                foreach (VIEWMODEL.TaskItemViewModel oTaskItem in taskList) {
                    VIEWMODEL.TaskItemViewModel curTaskItem = oTaskItem;
                    if (curTaskItem != null) {
                        // These lines sit outside the inner try blocks, so an exception here, such
                        // as a null download URL, reaches the outer catch and stops all remaining
                        // tasks.
                        string tmpExtName = curTaskItem.oSameItemDifferenceVersion.strDownloadUrl.Split('/').LastOrDefault();
                        string tmpExtNameBackUp = curTaskItem.oSameItemDifferenceVersion.strDownloadUrlBackUp.Split('/').LastOrDefault();
                        if (curTaskItem.oReturnDetialInfo.BigCategoryList.Contains(4)) {
                            try {
                                string tmpCombineFolderPath = Tool.GetCombineFolderPath(curTaskItem);
                                // When no file exists at the combined package path, the task is
                                // skipped silently.
                                if (System.IO.File.Exists(tmpCombineFolderPath)) {
                                    CombineItemInfo oNowCombinePackage = Tool.GetCombinePackage(tmpCombineFolderPath);
                                    oNowCombinePackage.Info.SetDisplayName(curTaskItem.strDisplayName);
                                    // The state is read again here, so a task created for a state
                                    // below -1 installs nothing unless the package has reached
                                    // state 1 by now.
                                    if (oNowCombinePackage.Info.GetState() == 1) {
                                        oNowCombinePackage.Info.StartInstall();
                                    }
                                }
                            } catch {
                                continue;
                            }
                        } else {
                            try {
                                Tool.ExecuteUnzip(oTaskItem);
                            } catch (Exception) {
                                continue;
                            }
                        }
                    }
                }
            } catch {
            }
        }
        #region InitSetting
        /// <summary>
        /// Loads the OS id-to-name table from os.txt in the current directory. The out list is set
        /// to an empty list first, so a missing file or a parse error still gives callers an empty
        /// list. It returns true only after deserialization succeeds, and on failure the exception
        /// message goes to strExMessage.
        /// </summary>
        private bool UpdateOsText(out List<DorteRoProductApi.cSupportOsType> strResultList, out string strExMessage) {
            bool bResult = false;
            strExMessage = "";
            strResultList = new List<DorteRoProductApi.cSupportOsType>();
            try {
                string strFilePath = "os.txt";
                if (System.IO.File.Exists(strFilePath)) {
                    string strStream = System.IO.File.ReadAllText(strFilePath);
                    strStream = strStream.Replace("\r\n", "").Replace("\n", "");
                    strResultList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DorteRoProductApi.cSupportOsType>>(strStream);
                    bResult = true;
                }
            } catch (Exception ex) {
                strExMessage = ex.Message;
            }
            return bResult;
        }
        /// <summary>
        /// Follows the same pattern as UpdateOsText for SupportList.txt, producing the product list
        /// that DeviceItem.init checks devices against.
        /// </summary>
        private bool GetSupportDeviceList(out List<DorteRoProductApi.cSupportProduct> strResultList, out string strExMessage) {
            bool bResult = false;
            strExMessage = "";
            strResultList = new List<DorteRoProductApi.cSupportProduct>();
            try {
                string strFilePath = "SupportList.txt";
                if (System.IO.File.Exists(strFilePath)) {
                    string strStream = System.IO.File.ReadAllText(strFilePath);
                    strStream = strStream.Replace("\r\n", "").Replace("\n", "");
                    strResultList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DorteRoProductApi.cSupportProduct>>(strStream);
                    bResult = true;
                }
            } catch (Exception ex) {
                strExMessage = ex.Message;
            }
            return bResult;
        }
        #endregion

        #region InitVersionListSetting
        /// <summary>
        /// Turns a comma-separated id string into comma-separated OS names with spaces removed. Ids
        /// must equal the table's id exactly, so " 2" with a space does not match "2". Join yields
        /// results in oOsList order, not strId order. Example: table [{"1","Windows 10
        /// x64"},{"2","Windows 11"}] and strId "2,1" give "Windows10x64,Windows11".
        /// </summary>
        private string ReplaceIdToOsName(string strId) {
            string result = "";
            try {
                string[] strIdArray = strId.Split(',');
                IEnumerable<string> strTempList = strIdArray;
                var oData = SingletonBackground.oOsList.Join(strTempList, x => x.id, y => y, (x, y) => new { key = x.id, value = x.os }).ToList();
                if (oData != null) {
                    foreach (var tmp in oData) {
                        result += tmp.value.Replace(" ", "") + ",";
                    }
                    // When no id matches, result is empty and Last() throws; the catch then
                    // returns the empty string, as it also does for a null strId.
                    if (result.Last().Equals(',')) {
                        result = result.Substring(0, result.Length - 1);
                    }
                }
            } catch (Exception) {
            }
            return result;
        }
        #endregion

        #region CheckCurrentOSIsSupported
        /// <summary>
        /// Maps the current OS to a version token and a bitness token, then reports whether any OS
        /// name for the ids in strSupportId contains both, case-insensitively. Bitness defaults to
        /// "x64". The 32-bit values use "x86", Windows 11 uses no bitness token so any name
        /// containing "Win11" matches, and both Windows 8 values use "Win8.1". Any other OS value
        /// leaves the version token empty and the result false.
        /// </summary>
        private bool CheckOsSupport(OS_ENUM eCurrentOs, string strSupportId) {
            bool result = false;
            try {
                List<string> strIdArray = strSupportId.Split(',').ToList();
                string strCurrentWindowsVersion = "";
                string strCurrentBits = "x64";
                switch (eCurrentOs) {
                    case OS_ENUM.Windows_10_32:
                    case OS_ENUM.Windows_10_64:
                        strCurrentWindowsVersion = "Win10";
                        if (eCurrentOs == OS_ENUM.Windows_10_32) {
                            strCurrentBits = "x86";
                        }
                        break;
                    case OS_ENUM.Windows_11:
                        strCurrentWindowsVersion = "Win11";
                        strCurrentBits = "";
                        break;
                    case OS_ENUM.Windows_7_32:
                    case OS_ENUM.Windows_7_64:
                        strCurrentWindowsVersion = "Win7";
                        if (eCurrentOs == OS_ENUM.Windows_7_32) {
                            strCurrentBits = "x86";
                        }
                        break;
                    case OS_ENUM.Windows_8_32:
                    case OS_ENUM.Windows_8_64:
                        strCurrentWindowsVersion = "Win8.1";
                        if (eCurrentOs == OS_ENUM.Windows_8_32) {
                            strCurrentBits = "x86";
                        }
                        break;
                }
                IEnumerable<string> strTempList = strIdArray;
                var oData = SingletonBackground.oOsList.Join(strTempList, x => x.id, y => y, (x, y) => new { key = x.id, value = x.os }).ToList();
                // Names are matched as stored, spaces included: Windows_10_64 matches "Win10 x64"
                // but not "Windows 10 x64", because "win10" is not a substring of the latter.
                // Windows_10_32 would need "x86" in the same name.
                result = !string.IsNullOrWhiteSpace(strCurrentWindowsVersion) && oData != null && oData.Count > 0 && oData.Exists(x => x != null && x.value.ToLower().Contains(strCurrentWindowsVersion.ToLower()) && (string.IsNullOrWhiteSpace(strCurrentBits) || x.value.ToLower().Contains(strCurrentBits.ToLower())));

            } catch (Exception) {
            }
            return result;
        }
        #endregion
    }
}
