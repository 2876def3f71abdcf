/*
 * Builds the list of connected devices and the download tasks attached to each one.
 * UpdateCurrentDeviceList enumerates hardware through Singleton.oDeviceHelper, registers the short
 * PnP ids with the controller and merges devices that share a display name. UpdateDownloadList
 * then fetches each device's packages through GetDownloadItemVm, which filters them with
 * CheckOsSupport and keeps the newest per category decade. It turns those packages into driver,
 * firmware, software and audio tasks, with flags taken from installed versions and from files
 * already on disk. CombineSameSoftWareName and RemoveSameSoftWare then rename or prune software
 * that several selected devices share. The controller field must be set before any of this runs,
 * and most methods catch their own exceptions and keep whatever they had built so far.
 */
using DeviceStatus;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Text.RegularExpressions;

namespace AssistCentral
{
    /// <summary>
    /// Holds no state of its own apart from the controller reference; every result is either
    /// returned or written into the DeviceItemViewModel and TaskItemViewModel objects passed in.
    /// </summary>
    public class DeviceControl
    {
        /// <summary>
        /// Must be assigned before any method runs. It supplies the supported-device registration,
        /// the small-category names, the OS id table and the per-device package query. If it is
        /// null, each method throws inside its try, so UpdateCurrentDeviceList, for example,
        /// returns an empty list.
        /// </summary>
        public DorteRoProductApi.Controller controller;

        /// <summary>
        /// 整合Device & Item資訊
        /// </summary>
        public List<VIEWMODEL.DeviceItemViewModel> UpdateCurrentDeviceList(string strLanguage)
        {
            // The list is created outside the try, so the caller always gets a non-null list, even
            // when enumeration itself throws.
            List<VIEWMODEL.DeviceItemViewModel> updatedList = new List<VIEWMODEL.DeviceItemViewModel>();
            try
            {
                // From here on the list is read twice: once to collect short ids and once to build
                // the view models.
                List<DeviceStatusStruct> devices = Singleton.oDeviceHelper.EnumDorteroDevice();
                var convertedPnpid = new List<string>();
                // 先移除相同的device
                foreach (var device in devices)
                {
                    // GetShortPnpid returns an empty string when no pattern matches, and such
                    // devices are left out of the registration. Two devices with the same
                    // vendor/product part produce one entry, so the controller receives each short
                    // id only once.
                    var temp = GetShortPnpid(device.PnPID);
                    if (!string.IsNullOrWhiteSpace(temp) && !convertedPnpid.Contains(temp))
                    { convertedPnpid.Add(temp); }
                }
                // Runs before any DeviceItemViewModel is built, because each of those view models
                // is constructed with this same controller.
                controller.initSupportDeviceList(convertedPnpid);

                // 整理info資訊
                foreach (var device in devices)
                {

                    // A per-device try means a failure in one view model skips only that device;
                    // the loop carries on with the rest.
                    try
                    {
                        if (device == null ||
                        string.IsNullOrWhiteSpace(device.PnPID) ||
                        string.IsNullOrWhiteSpace(device.DeviceName))
                        {
                            continue;
                        }

                        // strLanguage is passed straight through to the view model; this method
                        // does not use it otherwise.
                        VIEWMODEL.DeviceItemViewModel info = new VIEWMODEL.DeviceItemViewModel(device,controller, strLanguage);
                        if (info == null || string.IsNullOrWhiteSpace(info.strDeviceName))
                        {
                            continue;
                        }
                        // Devices with the same display name are merged into one entry.
                        // nDeviceCount counts the copies. Driver and firmware versions are
                        // replaced only when CheckUpdateVersion(new, kept) returns 1, so the
                        // higher version is kept.
                        if (updatedList != null && updatedList.Exists(x => x != null && !string.IsNullOrWhiteSpace(x.strDeviceName) && x.strDeviceName.Equals(info.strDeviceName)))
                        {
                            // Worked case: two devices both named as one product, with driver
                            // versions 1.2 and 1.5. The first becomes the entry with count 1. The
                            // second raises the count to 2, and CheckUpdateVersion("1.5","1.2")
                            // returns 1, so the entry's driver version becomes 1.5.
                            var temp = updatedList.FirstOrDefault(x => x != null && !string.IsNullOrWhiteSpace(x.strDeviceName) && x.strDeviceName.Equals(info.strDeviceName));
                            temp.nDeviceCount++;
                            if (1 == Singleton.oUpdateHelper.CheckUpdateVersion(info.strDriverVersion, temp.strDriverVersion))
                            {
                                temp.strDriverVersion = info.strDriverVersion;
                            }
                            if (1 == Singleton.oUpdateHelper.CheckUpdateVersion(info.strFwVersion, temp.strFwVersion))
                            {
                                temp.strFwVersion = info.strFwVersion;
                            }
                        }
                        else
                        {
                            // The first device with a given name starts the count at 1; later
                            // duplicates only increment it.
                            info.nDeviceCount = 1;
                            updatedList.Add(info);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch
            {

            }
            // Returns the merged list. If the outer try fails, the list holds whatever was added
            // before the failure, possibly nothing.
            return updatedList;
        }

        /// <summary>
        /// 拆解Item資訊到Device
        /// </summary>
        public void UpdateDownloadList(ref List<VIEWMODEL.DeviceItemViewModel> inputList)
        {
            // A single try covers all devices, so an exception for one device stops the tasks for
            // every device after it, while the tasks already added stay in place.
            try
            {
                // Read once here and reused for every software item; Tool.CheckAPVersion compares
                // each item against this snapshot.
                List<InstalledApplicationInfo> installedInfoList = Tool.GetApplicationVersion();
                foreach (VIEWMODEL.DeviceItemViewModel info in inputList)
                {
                    // Runs before item lookup so the device's original name is set when
                    // GetDownloadItemVm uses it.
                    info.getOriginalName();

                    // Each device gets its own query. Tasks are appended to info.DeviceTaskList,
                    // which this method does not clear beforehand.
                    List<VIEWMODEL.VersionItemViewModel> itemList = GetDownloadItemVm(info);
                    // 驅動加入DeviceTaskList
                    foreach (var item in itemList.Where(x => (x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() >= 10 && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() <= 19 && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() != 4)))
                    {
                        if (item != null)
                        {
                            // A fresh task is built for each item; its bIsInitFinished flag is
                            // polled below before the on-disk check.
                            VIEWMODEL.TaskItemViewModel TaskVm = new VIEWMODEL.TaskItemViewModel();
                            TaskVm.oSameItemDifferenceVersionList.Add(item);
                            TaskVm.oSameItemDifferenceVersion = item;
                            // When the device's driver provider name contains the tested text
                            // (compared in lower case), the driver counts as needed only if the
                            // server version is newer than the installed one. For any other
                            // provider, or a null provider, it always counts as needed. For
                            // example, installed 2.0.1 against server 2.0.3 gives a result above
                            // 0, so the download branch runs.
                            if (info?.strDriverProviderName?.ToLower().Contains("dortero") == true ? Singleton.oUpdateHelper.CheckUpdateVersion(item.strVersion, info.strDriverVersion) > 0 : true)
                            {
                                // Blocks the calling thread in 500 ms steps until the task reports
                                // that initialisation has finished; this loop has no timeout.
                                while (!TaskVm.bIsInitFinished)
                                {

                                    System.Threading.Thread.Sleep(500);
                                }
                                // A file of the expected size already in the download folder marks
                                // the task as downloaded: it is not selectable and not offered for
                                // download again.
                                if (CheckFileIsExist(TaskVm))
                                {
                                    TaskVm.bIsSelected = false;
                                    TaskVm.bIsEnableDownload = false;
                                    TaskVm.bIsInstalled = false;
                                    TaskVm.bIsDownload = true;
                                }
                                else
                                {
                                    // Otherwise the task starts selected unless the package's
                                    // ShowDownloadList contains 13 (see GetDownloadItemVm), and it
                                    // is offered for download.
                                    TaskVm.bIsSelected = item.bIsInitToSelected;
                                    TaskVm.bIsEnableDownload = true;
                                    TaskVm.bIsInstalled = false;
                                    TaskVm.bIsDownload = false;
                                }
                            }
                            else
                            {
                                // Reached when the provider test applies and the server version is
                                // not newer, so the driver is shown as installed.
                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = true;
                                TaskVm.bIsDownload = false;
                            }

                            TaskVm.oReturnDetialInfo = item.oReturnDetialInfo;
                            TaskVm.eInstallType = VIEWMODEL.InstallType.DRIVER;
                            TaskVm.strDeviceName = info.strDeviceName;
                            TaskVm.strProductName = info.strProductName;
                            // Driver tasks are named after the device, e.g. "<device name>
                            // Driver", not after the package.
                            TaskVm.strSoftwareName = TaskVm.strDeviceName + " Driver";
                            info.DeviceTaskList.Add(TaskVm);
                        }
                    }
                    // 韌體加入DeviceTaskList
                    foreach (var item in itemList.Where(x => x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() >= 20 && x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() <= 29 && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() != 4))
                    {
                        if (item != null)
                        {
                            VIEWMODEL.TaskItemViewModel TaskVm = new VIEWMODEL.TaskItemViewModel();
                            TaskVm.oSameItemDifferenceVersionList.Add(item);
                            TaskVm.oSameItemDifferenceVersion = item;
                            // This value is overwritten in every branch below.
                            TaskVm.bIsSelected = true;
                            // Unlike drivers, firmware is always compared with the device's
                            // reported firmware version, with no provider condition. A server
                            // version equal to or older than that version marks the task as
                            // installed.
                            if (Singleton.oUpdateHelper.CheckUpdateVersion(item.strVersion, info.strFwVersion) > 0)
                            {
                                while (!TaskVm.bIsInitFinished)
                                {

                                    System.Threading.Thread.Sleep(500);
                                }
                                if (CheckFileIsExist(TaskVm))
                                {
                                    TaskVm.bIsSelected = false;
                                    TaskVm.bIsEnableDownload = false;
                                    TaskVm.bIsInstalled = false;
                                    TaskVm.bIsDownload = true;
                                }
                                else
                                {
                                    TaskVm.bIsSelected = item.bIsInitToSelected;
                                    TaskVm.bIsEnableDownload = true;
                                    TaskVm.bIsInstalled = false;
                                    TaskVm.bIsDownload = false;
                                }
                            }
                            else
                            {
                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = true;
                                TaskVm.bIsDownload = false;
                            }
                            TaskVm.eInstallType = VIEWMODEL.InstallType.FIRMWARE;
                            TaskVm.strDeviceName = info.strDeviceName;
                            TaskVm.strProductName = info.strProductName;
                            // For example, a package with version 1.08 produces the name "Firmware
                            // 1.08".
                            TaskVm.strSoftwareName = "Firmware " + item.strVersion;
                            TaskVm.oReturnDetialInfo = item.oReturnDetialInfo;
                            info.DeviceTaskList.Add(TaskVm);
                        }
                    }
                    // 軟件加入DeviceTaskList
                    foreach (var item in itemList.Where(x => x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() >= 30 && x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() != 4))
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        VIEWMODEL.TaskItemViewModel TaskVm = new VIEWMODEL.TaskItemViewModel();
                        TaskVm.oSameItemDifferenceVersionList.Add(item);
                        TaskVm.oSameItemDifferenceVersion = item;
                        TaskVm.bIsSelected = true;

                        // Tool.CheckAPVersion classifies the item against the installed
                        // applications. -1 disables every flag, 0 marks the task installed, and 1
                        // or any other value goes through the same file-on-disk check.
                        int nApState = Tool.CheckAPVersion(item, installedInfoList);
                        if (nApState == -1)
                        {
                            TaskVm.bIsSelected = false;
                            TaskVm.bIsEnableDownload = false;
                            TaskVm.bIsInstalled = false;
                            TaskVm.bIsDownload = false;
                        }
                        else if (nApState == 0)
                        {
                            TaskVm.bIsSelected = false;
                            TaskVm.bIsEnableDownload = false;
                            TaskVm.bIsInstalled = true;
                            TaskVm.bIsDownload = false;
                        }
                        else if (nApState == 1)
                        {
                            while (!TaskVm.bIsInitFinished)
                            {

                                System.Threading.Thread.Sleep(500);
                            }
                            if (CheckFileIsExist(TaskVm))
                            {
                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = false;
                                TaskVm.bIsDownload = true;
                            }
                            else
                            {
                                TaskVm.bIsSelected = item.bIsInitToSelected;
                                TaskVm.bIsEnableDownload = true;
                                TaskVm.bIsInstalled = false;
                                TaskVm.bIsDownload = false;
                            }
                        }
                        else
                        {
                            // Handles every result other than -1, 0 and 1 exactly like result 1.
                            while (!TaskVm.bIsInitFinished)
                            {

                                System.Threading.Thread.Sleep(500);
                            }
                            if (CheckFileIsExist(TaskVm))
                            {
                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = false;
                                TaskVm.bIsDownload = true;
                            }
                            else
                            {
                                TaskVm.bIsSelected = item.bIsInitToSelected;
                                TaskVm.bIsEnableDownload = true;
                                TaskVm.bIsInstalled = false;
                                TaskVm.bIsDownload = false;
                            }
                        }

                        // The install type is checked in priority order across all small
                        // categories, not only the first. Any 70–79 category wins; next come
                        // ShowDownloadList containing 2 or any 90–99 category; then any 50–59
                        // category; anything else is a utility. For example, [31, 72] gives
                        // STREAM_ENGINE, and [31, 55] with ShowDownloadList [2] gives SOFTWARE.
                        if (item.oReturnDetialInfo.SmallCategoryList.Exists(x => x >= 70 && x <= 79))
                        {
                            TaskVm.eInstallType = VIEWMODEL.InstallType.STREAM_ENGINE;
                        }
                        else
                        {
                            if (item.oReturnDetialInfo.ShowDownloadList.Contains(2) || item.oReturnDetialInfo.SmallCategoryList.Exists(x => x >= 90 && x <= 99))
                            {
                                TaskVm.eInstallType = VIEWMODEL.InstallType.SOFTWARE;
                            }
                            else if (item.oReturnDetialInfo.SmallCategoryList.Exists(x => x >= 50 && x <= 59))
                            {
                                TaskVm.eInstallType = VIEWMODEL.InstallType.GAMING_UTILITY;
                            }
                            else
                            {
                                TaskVm.eInstallType = VIEWMODEL.InstallType.UTILITY;
                            }

                        }

                        TaskVm.strProductName = info.strProductName;
                        TaskVm.strDeviceName = info.strDeviceName;
                        // strDownloadName comes from GetDownloadItemVm, e.g. the category name
                        // plus " v3" for version 3.x.
                        TaskVm.strSoftwareName = item.strDownloadName;
                        TaskVm.oReturnDetialInfo = item.oReturnDetialInfo;
                        info.DeviceTaskList.Add(TaskVm);
                    }
                    // auido加入DeviceTaskList
                    foreach (var item in itemList.Where(x => x.oReturnDetialInfo.BigCategoryList.FirstOrDefault() == 4))
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        // This task is built with the device's PnP id, unlike the tasks above.
                        VIEWMODEL.TaskItemViewModel TaskVm = new VIEWMODEL.TaskItemViewModel(info.strPnpid);
                        TaskVm.oSameItemDifferenceVersionList.Add(item);
                        TaskVm.oSameItemDifferenceVersion = item;
                        TaskVm.bIsSelected = true;

                        // CheckFileIsExist relies on dDownloadSize, so the task must finish
                        // initialising first.
                        while (!TaskVm.bIsInitFinished)
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                        // For audio, a file present on disk is not enough by itself: the combined
                        // package in that folder is opened, given the device's PnP id as its
                        // display name and then asked for its state.
                        if (CheckFileIsExist(TaskVm))
                        {
                            CombineItemInfo cout = Tool.GetCombinePackage(Tool.GetCombineFolderPath(TaskVm));
                            cout.Info.SetDisplayName(info.strPnpid); 
                            int state = cout.Info.GetState();
                            // State -1 disables every flag, and 0 marks the task installed. A
                            // state above 1 matches no branch, which leaves bIsSelected true and
                            // the other flags as the constructor set them.
                            if (state == -1)
                            {
                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = false;
                                TaskVm.bIsDownload = false;
                            }
                            else if (state == 0)
                            {
                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = true;
                                TaskVm.bIsDownload = false;
                            }
                            else if (state == 1 || state < -1)
                            {
                                // Repeats the wait from before the file check before the task is
                                // marked as downloaded.
                                while (!TaskVm.bIsInitFinished)
                                {
                                    System.Threading.Thread.Sleep(500);
                                }

                                TaskVm.bIsSelected = false;
                                TaskVm.bIsEnableDownload = false;
                                TaskVm.bIsInstalled = false;
                                TaskVm.bIsDownload = true;
                            }
                        }
                        else
                        {
                            // When no matching file exists, the package state is not consulted,
                            // and the task is offered for download no matter what is installed.
                            TaskVm.bIsSelected = item.bIsInitToSelected;
                            TaskVm.bIsEnableDownload = true;
                            TaskVm.bIsInstalled = false;
                            TaskVm.bIsDownload = false;
                        }

                        // Audio tasks are typed as SOFTWARE, so CombineSameSoftWareName and
                        // RemoveSameSoftWare also group them.
                        TaskVm.eInstallType = VIEWMODEL.InstallType.SOFTWARE;
                        TaskVm.strDeviceName = info.strDeviceName;
                        TaskVm.strProductName = info.strProductName;
                        // For big category 4, strDownloadName carries no version suffix (see
                        // GetDownloadItemVm).
                        TaskVm.strSoftwareName = item.strDownloadName;
                        TaskVm.oReturnDetialInfo = item.oReturnDetialInfo;
                        info.DeviceTaskList.Add(TaskVm);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns the substring matched by the first of four Tool patterns that succeeds, tried
        /// from most to least specific: vendor/device/subsystem, vendor/device, VID/PID/subsystem,
        /// then VID/PID. All four matches are computed before one is chosen.
        /// </summary>
        public string GetShortPnpid(string strPnpid)
        {
            // Stays empty when nothing matches; a null input makes Regex.Match throw, which the
            // catch turns into the same empty result.
            string OutputStr = "";
            try
            {
                Match MatchVenDevSubsys = Tool.rxVenDevSubsys.Match(strPnpid);
                Match MatchVenDev = Tool.rxVenDev.Match(strPnpid);
                Match MatchVidPidSubsys = Tool.rxVidPidSubsys.Match(strPnpid);
                Match MatchVidPid = Tool.rxVidPid.Match(strPnpid);
                if (MatchVenDevSubsys.Success) { OutputStr = MatchVenDevSubsys.Value; }
                else if (MatchVenDev.Success) { OutputStr = MatchVenDev.Value; }
                else if (MatchVidPidSubsys.Success) { OutputStr = MatchVidPidSubsys.Value; }
                else if (MatchVidPid.Success) { OutputStr = MatchVidPid.Value; }
            }
            catch
            {

            }
            return OutputStr;
        }

        /// <summary>
        /// 指定SmallCategory 組合 ProductName & SoftwareName
        /// </summary>
        public string GetProductName(List<int> nList)
        {
            string strOutput = "";
            try
            {
                if (nList != null && nList.Count > 0)
                {
                    foreach (var nSmall in nList)
                    {
                        // A single space is added only while the output is still blank and the
                        // current id differs from the list's last value. For [31, 72], where both
                        // ids resolve, the result is a leading space followed by the two
                        // category_s texts with nothing between them.
                        if (string.IsNullOrWhiteSpace(strOutput) && nSmall != nList.LastOrDefault())
                        {
                            strOutput += " ";
                        }
                        if (controller.strSmallClassList.Exists(x => x.id == (nSmall.ToString() ?? "")))
                        {
                            strOutput += controller.strSmallClassList.FirstOrDefault(x => x.id == (nSmall.ToString() ?? "")).category_s;
                        }
                        else
                        {
                            // Rounds down to the decade id: 37 - 37 % 10 = 30.
                            int nTemp = nSmall - (nSmall % 10);
                            if (controller.strSmallClassList.Exists(x => x.id == (nTemp.ToString() ?? "")))
                            {
                                strOutput += controller.strSmallClassList.FirstOrDefault(x => x.id == (nTemp.ToString() ?? "")).category_s;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
            return strOutput;
        }

        /// <summary>
        /// Checks the download folder (Singleton.vmMainWindow.strPath) for the package file, taking
        /// the text after the last '/' of the primary URL first and of the backup URL second. For
        /// ".../pkg/setup.exe" it checks "&lt;strPath&gt;\setup.exe". The file counts only when
        /// Tool.CheckFileSizeIsCorrect accepts it against dDownloadSize. With no try here, any
        /// exception reaches the caller's catch.
        /// </summary>
        private bool CheckFileIsExist(VIEWMODEL.TaskItemViewModel oTask)
        {
            bool boOutput = false;
            string strFTP = (oTask.oSameItemDifferenceVersion.strDownloadUrl.Split(new string[] { "/" }, StringSplitOptions.None)).LastOrDefault();
            string strGlobal = (oTask.oSameItemDifferenceVersion.strDownloadUrlBackUp.Split(new string[] { "/" }, StringSplitOptions.None)).LastOrDefault();
            if (Tool.CheckFileSizeIsCorrect(oTask.dDownloadSize, (Singleton.vmMainWindow.strPath + "\\" + strFTP)))
            {
                boOutput = true;
            }
            else if (Tool.CheckFileSizeIsCorrect(oTask.dDownloadSize, (Singleton.vmMainWindow.strPath + "\\" + strGlobal)))
            {
                boOutput = true;
            }
            return boOutput;
        }

        /// <summary>
        /// Fetches every package the server lists for one device, drops disabled packages and those
        /// for other OSes, and wraps the rest as VersionItemViewModel. It keeps one entry per
        /// category decade or name, favouring newer versions. On failure it returns the items
        /// gathered so far.
        /// </summary>
        private List<VIEWMODEL.VersionItemViewModel> GetDownloadItemVm(VIEWMODEL.DeviceItemViewModel deviceVm)
        {
            List<VIEWMODEL.VersionItemViewModel> device_list = new List<VIEWMODEL.VersionItemViewModel>();
            try
            {
                List<DorteRoProductApi.ReturnDetialInfo> ItemList;
                // The query is keyed by the device's server id, its display name and the current
                // language; a negative return leaves the list empty.
                if (controller.GetDeviceAllSupportSoftware(out ItemList, deviceVm.nIdOnWebServer.ToString() ?? "", deviceVm.strDeviceName , Singleton.strCurrentLanguage) >= 0)
                {
                    if (ItemList != null && ItemList.Count() > 0)
                    {
                        foreach (var iteminfo in ItemList)
                        {
                            
                            // A status of "0" marks a package to skip.
                            if (iteminfo == null ||
                                iteminfo.status == "0")
                            {
                                continue;
                            }
                            VIEWMODEL.VersionItemViewModel versionItem;

                            // The OS filter runs only when Singleton.oSystemInfo is set. It then
                            // tests Singleton.oOsInfo's tag against the package's comma-separated
                            // OS ids.
                            if (Singleton.oSystemInfo != null && !CheckOsSupport(Singleton.oOsInfo.eTag, iteminfo.os))
                            {
                                continue;
                            }
                            versionItem = new VIEWMODEL.VersionItemViewModel(iteminfo.download_global ,iteminfo.download_ftp , true);

                            versionItem.oReturnDetialInfo = iteminfo;
                            versionItem.strDate = iteminfo.show_date;
                            // Six spellings of the HTML line break become CRLF; other tags are
                            // left as they are.
                            versionItem.strVersionDescription = iteminfo.description.Replace("<br>", "\r\n").Replace("<br/>", "\r\n").Replace("<br />", "\r\n").Replace("<BR>", "\r\n").Replace("<BR/>", "\r\n").Replace("<BR />", "\r\n");
                            versionItem.strProgramDescription = iteminfo.p_model;
                            versionItem.strName = iteminfo.version;
                            versionItem.strVersion = iteminfo.version;
                            versionItem.strSystemInstallName = iteminfo.system_install_name;
                            // Only a show_beta of exactly "2" counts as a release; any other
                            // value, null included, marks the package as beta.
                            versionItem.bIsBeta = iteminfo.show_beta != "2";
                            versionItem.strRecommendedOperatingSystem = ReplaceIdToOsName(iteminfo.os);
                            string strVersion = "";
                            if (iteminfo.version != null)
                            {
                                strVersion = iteminfo.version;
                            }
                            versionItem.strOriginalName = GetProductName(iteminfo.SmallCategoryList);
                            // Audio (big category 4) keeps the bare category name. Other packages
                            // get " v" plus the major version unless that part is empty or "1".
                            // For example, "3.2.1" gives " v3", while "1.0.5" or a null version
                            // gives no suffix.
                            if (iteminfo.BigCategoryList != null && iteminfo.BigCategoryList.Count > 0 && iteminfo.BigCategoryList.FirstOrDefault() == 4)
                            {
                                versionItem.strDownloadName = versionItem.strOriginalName;
                            }
                            else
                            {
                                string strTemp = strVersion.Split(new string[] { "." }, StringSplitOptions.None)[0];
                                versionItem.strDownloadName = versionItem.strOriginalName + (string.IsNullOrWhiteSpace(strTemp) || strTemp == "1" ? "" : " v" + strTemp);
                            }
                            // A ShowDownloadList containing 13 makes the package start unselected
                            // when its task is created.
                            versionItem.bIsInitToSelected = !iteminfo.ShowDownloadList.Contains(13);

                            // The name match ignores case, but the query below compares
                            // names case-sensitively. An item whose name differs only in case can
                            // therefore reach the query and find no match.
                            bool boIsSameName = device_list.Exists(x => x.strOriginalName.Equals(versionItem.strOriginalName, StringComparison.InvariantCultureIgnoreCase));
                            // An item collides with earlier entries from the same decade of its
                            // first small category (31 and 35 both map to 30), or with entries
                            // that carry the same name.
                            if (device_list.Exists(x =>
                                ((x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() - (x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() % 10)) ==
                                (versionItem.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() - (versionItem.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() % 10)))) ||
                                boIsSameName)
                            {
                                var temp = from n in device_list
                                           where ((n.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() - (n.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() % 10)) ==
                                           (versionItem.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() - (versionItem.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() % 10)))
                                           || n.strOriginalName.Equals(versionItem.strOriginalName)
                                           select n;
                                // An empty result adds the item as its own entry.
                                if (temp == null || temp.Count() == 0)
                                {
                                    if (!device_list.Exists(x => x == versionItem))
                                    {
                                        device_list.Add(versionItem);
                                    }
                                    continue;
                                }
                                else
                                {
                                    List<VIEWMODEL.VersionItemViewModel> oRemove = new List<VIEWMODEL.VersionItemViewModel>();
                                    List<VIEWMODEL.VersionItemViewModel> oAdd = new List<VIEWMODEL.VersionItemViewModel>();
                                    // Worked case: an entry in category 31 at version 2.0 and a
                                    // new item in category 35 at 2.1.
                                    // CheckUpdateVersion("2.1","2.0") returns 1, so the old entry
                                    // is removed and the new one added. Had the new item been 1.9,
                                    // nothing would change and the new item would be dropped.
                                    // Entries the new item does not beat stay alongside it.
                                    foreach (VIEWMODEL.VersionItemViewModel item in temp)
                                    {
                                        if (1 == Singleton.oUpdateHelper.CheckUpdateVersion(versionItem.strVersion, item.strVersion))
                                        {
                                            oRemove.Add(item);
                                            oAdd.Add(versionItem);
                                        }
                                    }
                                    // Removal and addition happen after the loop, because temp is
                                    // a deferred query over device_list and changing the list
                                    // while enumerating it would throw.
                                    foreach (VIEWMODEL.VersionItemViewModel item in oRemove)
                                    {
                                        device_list.Remove(item);
                                    }
                                    foreach (VIEWMODEL.VersionItemViewModel item in oAdd)
                                    {
                                        // oAdd holds the same versionItem once per entry it beat,
                                        // so this check lets it be added only once.
                                        if (!device_list.Exists(x => x == versionItem))
                                        {
                                            device_list.Add(item);
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // No decade or name collision, so the item becomes a new entry.
                                if (!device_list.Exists(x => x == versionItem))
                                {
                                    device_list.Add(versionItem);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }




            return device_list;
        }

        /// <summary>
        /// Returns true when any of the package's OS ids, looked up in controller.strOsList, names
        /// the current Windows version and, where one applies, its bitness. Ids are compared as
        /// exact strings after splitting on ','. A null strSupportId throws inside the try and
        /// yields false.
        /// </summary>
        public bool CheckOsSupport(OS_ENUM eCurrentOs, string strSupportId)
        {
            bool boOutput = false;
            try
            {
                List<string> strSupportList = strSupportId.Split(new char[] { ',' }).ToList();
                string strCurrentWindowsVersion = "";
                // 64-bit is assumed unless a 32-bit tag below changes it.
                string strCurrentBits = "x64";
                switch (eCurrentOs)
                {
                    case OS_ENUM.Windows_10_32:
                    case OS_ENUM.Windows_10_64:
                        strCurrentWindowsVersion = "Win10";
                        if (eCurrentOs == OS_ENUM.Windows_10_32)
                        {
                            strCurrentBits = "x86";
                        }
                        break;
                    // For Windows 11 the bitness is cleared, so only the version token has to
                    // match.
                    case OS_ENUM.Windows_11:
                        strCurrentWindowsVersion = "Win11";
                        strCurrentBits = "";
                        break;
                    case OS_ENUM.Windows_7_32:
                    case OS_ENUM.Windows_7_64:
                        strCurrentWindowsVersion = "Win7";
                        if (eCurrentOs == OS_ENUM.Windows_7_32)
                        {
                            strCurrentBits = "x86";
                        }
                        break;
                    case OS_ENUM.Windows_8_32:
                    case OS_ENUM.Windows_8_64:
                        // The token "Win8.1" requires the OS name to contain "win8.1"; a name that
                        // reads only "Win8" does not match.
                        strCurrentWindowsVersion = "Win8.1";
                        if (eCurrentOs == OS_ENUM.Windows_8_32)
                        {
                            strCurrentBits = "x86";
                        }
                        break;
                }
                // Example: strSupportId "3,5", where the table maps "5" to "Win10 x64". On
                // Windows_10_64, both "win10" and "x64" are contained, so the result is true. Any
                // OS tag not listed above leaves the version empty, and the result is false.
                var OsList = (from os in controller.strOsList
                              join id in strSupportList on os.id equals id
                              select new { id = os.id, os = os.os }).ToList();
                boOutput = !string.IsNullOrWhiteSpace(strCurrentWindowsVersion) && OsList != null && OsList.Count > 0 && OsList.Exists(x => x != null &&
                x.os.ToLower().Contains(strCurrentWindowsVersion.ToLower()) &&
                (string.IsNullOrWhiteSpace(strCurrentBits) || x.os.ToLower().Contains(strCurrentBits.ToLower())));
            }
            catch (Exception)
            {
            }
            
            return boOutput;
        }

        /// <summary>
        /// Turns comma-separated OS ids into their names with spaces removed, joined by commas and
        /// in strOsList order. For example, ids mapped to "Win 10 x64" and "Win 11" give
        /// "Win10x64,Win11". When no id matches, Last throws on the empty string, and the catch
        /// returns "". A null strId also returns "".
        /// </summary>
        public string ReplaceIdToOsName(string strId)
        {
            string strOutput = "";
            try
            {
                string[] strTemp = strId.Split(new char[] { ',' });
                var OsList = (from os in controller.strOsList
                              join id in strTemp on os.id equals id
                              select new { id = os.id, os = os.os }).ToList();
                if (OsList != null)
                {
                    foreach (var item in OsList)
                    {
                        strOutput += item.os.Replace(" ", "") + ",";
                    }
                    if (strOutput.Last<char>().Equals(','))
                    {
                        strOutput = strOutput.Substring(0, strOutput.Length - 1);
                    }

                }
            }
            catch
            {

            }
            return strOutput;
        }

        /// <summary>
        /// Gives every software or stream-engine task that shares a category decade with another
        /// one a single combined name, drawn only from selected devices. The name joins the newest
        /// version of each individual category in that decade. Tasks are renamed in place; no task
        /// is removed.
        /// </summary>
        public void CombineSameSoftWareName(ref List<VIEWMODEL.DeviceItemViewModel> inputList)
        {
            try
            {
                List<string> oRemoveString = new List<string>();
                // Starts empty and grows by concatenation, one selected device at a time.
                VIEWMODEL.TaskItemViewModel[] softwareList = new VIEWMODEL.TaskItemViewModel[] { };
                foreach (VIEWMODEL.DeviceItemViewModel device in inputList)
                {
                    if (device == null || !device.bIsSelected || device.DeviceTaskList == null || device.DeviceTaskList.Count <= 0)
                    {
                        continue;
                    }
                    try
                    {
                        softwareList = softwareList.Concat(device.DeviceTaskList.Where(x => x.eInstallType == VIEWMODEL.InstallType.SOFTWARE || x.eInstallType == VIEWMODEL.InstallType.STREAM_ENGINE).ToArray()).ToArray();

                    }
                    catch
                    {

                    }

                }
                if (softwareList != null && softwareList.Count() > 0)
                {
                    try
                    {
                        
                        // The grouping key is the decade of each task's first small category; a
                        // task with an empty list falls into decade 0.
                        var Temp = from n in softwareList.ToList()
                                   group n by (n.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() - n.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() % 10) into cnt
                                   select cnt;
                        var temp2 = (from n in Temp
                                   where n.Count() > 1
                                   select new
                                   {
                                       Key = n.Key,
                                       List = n.ToList()
                                   });

                        foreach (var wareList in temp2)
                        {
                            if (wareList == null || wareList.List == null || wareList.List.Count() <= 0)
                            {
                                continue;
                            }
                            string combineName = "";
                            // The scan runs from the group's lowest first category up to, but not
                            // including, the next multiple of ten. For example, 31 gives 41 - 1 =
                            // 40, so i runs from 31 to 39, and 30 also stops at 40.
                            int count = wareList.List.Min(x => x.oReturnDetialInfo.SmallCategoryList.FirstOrDefault());
                            for (int i = count; i < (count + 10 - ((count + 10) % 10)); i++)
                            {
                                
                                System.Version forTest = new System.Version();
                                // Only tasks whose version string parses as System.Version take
                                // part; forTest just receives the parse output.
                                var temp3 = wareList.List.Where(x => x != null && x.oReturnDetialInfo != null && x.oReturnDetialInfo.SmallCategoryList.Contains(i) && x.oReturnDetialInfo.version != null && System.Version.TryParse(x.oReturnDetialInfo.version , out forTest));
                                if (temp3 != null && temp3.Count() > 0)
                                {
                                    System.Version maxVersion = temp3.Max(x => new System.Version(x.oReturnDetialInfo.version));
                                    // The match compares against maxVersion.ToString(), which is
                                    // normalised. A version written as "2.01" parses as 2.1 and so
                                    // does not match its own string here.
                                    var newestTask = temp3.FirstOrDefault(x => x.oReturnDetialInfo.SmallCategoryList.Contains(i) && x.oReturnDetialInfo.version.Equals(maxVersion.ToString()));
                                    if (newestTask != null)
                                    {
                                        string strVersion = "";
                                        if (newestTask.oReturnDetialInfo.version != null)
                                        {
                                            strVersion = newestTask.oReturnDetialInfo.version;
                                        }

                                        string strSubtitle = GetProductName(newestTask.oReturnDetialInfo.SmallCategoryList);
                                        
                                        string strTemp = strVersion.Split(new string[] { "." }, StringSplitOptions.None)[0];
                                        // Worked case: a group with [31] at "2.0" and [33] at
                                        // "3.1.0" yields "<name of 31> v2 / <name of 33> v3". A
                                        // part whose major version is 1 gets no suffix.
                                        string strName = strSubtitle + (string.IsNullOrWhiteSpace(strTemp) || strTemp == "1" ? "" : " v" + strTemp); 
                                        // The test is a substring check, so a part already
                                        // contained in a longer part is not added again.
                                        if (!combineName.Contains(strName))
                                        {
                                            if (string.IsNullOrWhiteSpace(combineName))
                                            { combineName+= strName; }
                                            else
                                            { combineName += " / " + strName; }
                                        }
                                        
                                    }
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(combineName))
                            {
                                foreach (VIEWMODEL.TaskItemViewModel item in wareList.List)
                                {
                                    // Every task in the group gets the same name, even when its
                                    // category contributed nothing to the combined name.
                                    item.strSoftwareName = combineName;
                                }
                            }
                        }

                    }
                    catch
                    {

                    }
                }

            }
            catch { }
        }
    
        /// <summary>
        /// For each category decade that holds several software or stream-engine tasks from
        /// selected devices, keeps one task and removes the others. When one of the tasks suits the
        /// current OS, the newest survives and its name and decade matches are removed from every
        /// device. Otherwise, every task that does not name the current OS is removed.
        /// </summary>
        public void RemoveSameSoftWare(ref List<VIEWMODEL.DeviceItemViewModel> inputList)
        {
            List<string> oRemoveString = new List<string>();
            VIEWMODEL.TaskItemViewModel[] softwareList = new VIEWMODEL.TaskItemViewModel[] { };

            foreach (VIEWMODEL.DeviceItemViewModel device in inputList)
            {
                if (device == null || !device.bIsSelected || device.DeviceTaskList == null || device.DeviceTaskList.Count <= 0)
                {
                    continue;
                }
                try
                {
                    softwareList = softwareList.Concat(device.DeviceTaskList.Where(x => x.eInstallType == VIEWMODEL.InstallType.SOFTWARE || x.eInstallType == VIEWMODEL.InstallType.STREAM_ENGINE).ToArray()).ToArray();
                    
                }
                catch
                {

                }

            }
            if (softwareList != null && softwareList.Count() > 0)
            {
                try
                {
                    var Temp = from n in softwareList.ToList()
                               group n by (n.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() - n.oReturnDetialInfo.SmallCategoryList.FirstOrDefault() % 10) into cnt
                               select cnt;
                    var temp2 = (from n in Temp
                                 where n.Count() > 1
                                 select new
                                 {
                                     Key = n.Key,
                                     List = n.ToList()
                                 });
                    // The OS family flags come from the tag. For OS_ENUM.Other, the product name
                    // is searched for "7", "8", "10" and "11" in that order, and only the first
                    // hit sets a flag.
                    bool boIsWin7 = Singleton.oOsInfo.eTag == OS_ENUM.Windows_7_64 || Singleton.oOsInfo.eTag == OS_ENUM.Windows_7_32;
                    bool boIsWin81 = Singleton.oOsInfo.eTag == OS_ENUM.Windows_8_64 || Singleton.oOsInfo.eTag == OS_ENUM.Windows_8_32;
                    bool boIsWin10 = Singleton.oOsInfo.eTag == OS_ENUM.Windows_10_64 || Singleton.oOsInfo.eTag == OS_ENUM.Windows_10_32;
                    bool boIsWin11 = Singleton.oOsInfo.eTag == OS_ENUM.Windows_11;
                    if (Singleton.oOsInfo.eTag == OS_ENUM.Other)
                    {
                        if (Singleton.oOsInfo.strOsProductName.Contains("7"))
                        {
                            boIsWin7 = true;
                        }
                        else if (Singleton.oOsInfo.strOsProductName.Contains("8"))
                        {
                            boIsWin81 = true;
                        }
                        else if (Singleton.oOsInfo.strOsProductName.Contains("10"))
                        {
                            boIsWin10 = true;
                        }
                        else if (Singleton.oOsInfo.strOsProductName.Contains("11"))
                        {
                            boIsWin11 = true;
                        }
                    }
                    foreach (var wareList in temp2)
                    {
                        // strRecommendedOperatingSystem is compared in lower case with spaces
                        // removed; for example, "Win10 x64,Win 11" becomes "win10x64,win11" and
                        // matches the Win10 and Win11 flags.
                        if ((boIsWin7 && wareList.List.Exists(x => x.strRecommendedOperatingSystem.ToLower().Replace(" ", "").Contains("win7"))) ||
                            (boIsWin81 && wareList.List.Exists(x => x.strRecommendedOperatingSystem.ToLower().Replace(" ", "").Contains("win8") || x.strRecommendedOperatingSystem.ToLower().Replace(" ", "").Contains("win8.1"))) ||
                            (boIsWin10 && wareList.List.Exists(x => x.strRecommendedOperatingSystem.ToLower().Replace(" ", "").Contains("win10"))) ||
                            (boIsWin11 && wareList.List.Exists(x => x.strRecommendedOperatingSystem.ToLower().Replace(" ", "").Contains("win11"))))
                        {
                            // The first non-null task is taken as the starting choice and replaced
                            // only when CheckUpdateVersion reports another task as strictly newer,
                            // so among equal versions the earliest task wins.
                            VIEWMODEL.TaskItemViewModel temp = null;
                            foreach (VIEWMODEL.TaskItemViewModel item in wareList.List)
                            {
                                if (item == null)
                                {
                                    continue;
                                }
                                if (temp == null)
                                {
                                    temp = item;
                                }
                                else
                                {
                                    if (temp.oSameItemDifferenceVersion != null && item.oSameItemDifferenceVersion != null && 1 == Singleton.oUpdateHelper.CheckUpdateVersion(item.oSameItemDifferenceVersion.strVersion, temp.oSameItemDifferenceVersion.strVersion))
                                    {
                                        temp = item;
                                    }
                                }
                            }
                            if (temp != null)
                            {
                                // This pass walks every non-null device, including unselected
                                // ones, and every task type, not only software.
                                foreach (VIEWMODEL.DeviceItemViewModel item in inputList)
                                {
                                    if (item == null || item.DeviceTaskList == null || item.DeviceTaskList.Count <= 0)
                                    {
                                        continue;
                                    }
                                    
                                    try
                                    {

                                        for (int i = 0; i < item.DeviceTaskList.Count; i++)
                                        {
                                            // A task is removed when it shares the chosen task's
                                            // download name or its category decade, unless it is
                                            // that task itself.
                                            bool boSameName = item.DeviceTaskList[i].oSameItemDifferenceVersion.strDownloadName.Equals(temp.oSameItemDifferenceVersion.strDownloadName);
                                            int nTempCategory = item.DeviceTaskList[i].oSameItemDifferenceVersion.oReturnDetialInfo.SmallCategoryList.FirstOrDefault();
                                            int tempCategory2 = temp.oSameItemDifferenceVersion.oReturnDetialInfo.SmallCategoryList.FirstOrDefault();
                                            bool boSameCategory = ((nTempCategory - (nTempCategory % 10)) == (tempCategory2 - (tempCategory2 % 10)));
                                            if ((boSameName || boSameCategory) && item.DeviceTaskList[i] != temp)
                                            {
                                                item.DeviceTaskList.Remove(item.DeviceTaskList[i]);
                                                // Stepping back keeps the index on the element that
                                                // slid into the removed slot, so that element is not
                                                // skipped.
                                                i--;
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // No task in this group names the current OS. In that case, every
                                // device loses each task whose recommended OS names none of the
                                // flagged families, whatever its type or group.
                                foreach (VIEWMODEL.DeviceItemViewModel item in inputList)
                                {
                                    if (item == null || item.DeviceTaskList == null || item.DeviceTaskList.Count <= 0)
                                    {
                                        continue;
                                    }
                                    try
                                    {

                                        for (int i = 0; i < item.DeviceTaskList.Count; i++)
                                        {
                                            // With every OS flag false, the condition is always
                                            // true, so every task on every device is removed.
                                            string strTemp = item.DeviceTaskList[i].strRecommendedOperatingSystem.ToLower().Replace(" ", "");
                                            if (!((strTemp.Contains("win7") && boIsWin7) || (strTemp.Contains("win8") && boIsWin81) || (strTemp.Contains("win10") && boIsWin10) || (strTemp.Contains("win11") && boIsWin11)))
                                            {
                                                item.DeviceTaskList.Remove(item.DeviceTaskList[i]);
                                                // The index steps back after removal for the same
                                                // reason as in the loop above.
                                                i--;
                                            }
                                        }

                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            catch { }
                        }
                    }



                }
                catch
                {

                }
            }

        }
    }
}
