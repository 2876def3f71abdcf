/*
 * Holds the main window's page-tab flags, the download folder and the total size of the selected
 * downloads for binding. UpdateTotalSize sums the selected tasks not yet downloaded from the
 * install page's list, in bytes and in megabytes, and then raises the download button's enabled
 * state, which is recomputed from the same list on each read. Task and version items call
 * UpdateTotalSize whenever a value that affects the total changes.
 */
using AssistCentral;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace AssistCentral.VIEWMODEL
{
    public class MainWindowViewModel : BasicViewModel
    {
        #region Properties
        private bool m_bMainPageCheck = true;

        public bool bMainPageCheck
        {
            get { return m_bMainPageCheck; }
            set
            {
                m_bMainPageCheck = value;
                OnPropertyChanged("bMainPageCheck");
            }
        }

        private bool m_bInfoPageCheck;
        public bool bInfoPageCheck
        {
            get { return m_bInfoPageCheck; }
            set
            {
                m_bInfoPageCheck = value;
                OnPropertyChanged("bInfoPageCheck");
            }
        }

        private bool m_bSettingPageCheck;
        public bool bSettingPageCheck
        {
            get { return m_bSettingPageCheck; }
            set
            {
                m_bSettingPageCheck = value;
                OnPropertyChanged("bSettingPageCheck");
            }
        }


        /// <summary>
        /// Stored in megabytes; the getter truncates to two decimals, so 12.3456 reads as 12.34,
        /// and the int cast rounds toward zero, so nothing is rounded up.
        /// </summary>
        private double m_dTotalDownloadSize = 0;
        public double dTotalDownloadSize
        {
            get
            {
                //GUI show 2 digital
                return ((int)(m_dTotalDownloadSize * 100.0)) / 100.0;
            }
            set
            {
                m_dTotalDownloadSize = value;
                OnPropertyChanged("dTotalDownloadSize");
            }
        }

        /// <summary>
        /// Enabled only when at least one task is selected and every selected task's version has
        /// finished its size check; one selected task still being sized disables it.
        /// </summary>
        public bool bIsEnableToClickDownLoadBtn
        {
            get
            {
                if (Singleton.vmInstallPage.oInstallItemList == null || Singleton.vmInstallPage.oInstallItemList.Count <= 0)
                {
                    return false;
                }

                var oSelectedItem = Singleton.vmInstallPage.oInstallItemList.FirstOrDefault(x => x.bIsSelected);

                var oNotInitFinished = Singleton.vmInstallPage.oInstallItemList.Where(x=>
                        x.bIsSelected
                        && !x.bIsInitFinished
                );

                bool bIsNotInitFinishedExist = oNotInitFinished != null
                    && oNotInitFinished.Count() > 0;

                return oSelectedItem != null && !bIsNotInitFinishedExist;
            }
        }

        /// <summary>
        /// With no path set, returns the common documents folder plus the app name without creating
        /// it; with a path set, creates that folder when missing and returns it.
        /// </summary>
        public string strPath
        {
            get
            {
                if(string.IsNullOrWhiteSpace(Singleton.TempPathForDownload))
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\" + Singleton.AppName;
                }

                try
                {
                    DirectoryInfo oDWTempDic = new DirectoryInfo(Singleton.TempPathForDownload);
                    if (oDWTempDic != null && !oDWTempDic.Exists)
                    {
                        oDWTempDic.Create();
                    }
                }
                catch
                {

                }
                return Singleton.TempPathForDownload;
            }
            // Appends the app name unless the last folder already has that name, so D:\Downloads
            // becomes D:\Downloads\ followed by the app name. A path that DirectoryInfo rejects
            // leaves the stored path unchanged, but the change is still raised.
            set
            {
                try
                {
                    DirectoryInfo oDWTempDic = new DirectoryInfo(value);
                    if(oDWTempDic != null)
                    {
                        if(!oDWTempDic.Name.Equals(Singleton.AppName))
                        {
                            value += @"\" + Singleton.AppName;
                        }

                        Singleton.TempPathForDownload = value;
                    }
                }
                catch
                {

                }
                OnPropertyChanged("strPath");
            }
        }

        #endregion

        /// <summary>
        /// Byte total of the same tasks that dTotalDownloadSize counts in megabytes.
        /// </summary>
        public double dTotalSize_FullVersion = 0;
        public void UpdateTotalSize()
        {
            dTotalSize_FullVersion = 0;
            double dTotalMByte = 0;
            try
            {
                foreach (var oTask in Singleton.vmInstallPage.oInstallItemList)
                {
                    if (oTask != null && oTask.bIsSelected && !oTask.bIsDownload)
                    {
                        dTotalSize_FullVersion += oTask.dDownloadSize;
                        // 1048576 bytes to the megabyte, so a task of 5242880 adds 5.0.
                        dTotalMByte += oTask.dDownloadSize / 1048576.0;
                    }
                }
            }
            catch(Exception)
            {
            }
            // Set through the property so the bound total refreshes.
            dTotalDownloadSize = dTotalMByte;
            OnPropertyChanged("bIsEnableToClickDownLoadBtn");
        }
    }
}
