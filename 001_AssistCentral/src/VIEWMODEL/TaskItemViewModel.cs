/*
 * Represents one install task in the list, such as a driver, firmware, software or utility entry
 * for a device. Download details such as URLs, size, descriptions and version name come from the
 * chosen version, oSameItemDifferenceVersion, and read as empty or zero while none is chosen.
 * Changes to selection, download and install state, or to the chosen version, make the main window
 * recompute its total. The name and type setters raise strTitle so the formatted title refreshes.
 */
using AssistCentral;
using DorteRoProductApi;
using System.Collections.ObjectModel;
using System.Windows;

namespace AssistCentral.VIEWMODEL
{
    public class TaskItemViewModel : BasicViewModel,System.ICloneable
    {
        private InstallType m_eInstallType;
        #region Properties

        public TaskItemViewModel()
        {

        }

        /// <summary>
        /// The display name can only be set here, because its setter is private.
        /// </summary>
        public TaskItemViewModel(string _strDisplayName)
        {
            strDisplayName = _strDisplayName;
        }
        //For GUI
        private string m_strDisplayName = "";
        public string strDisplayName
        {
            get { return m_strDisplayName; }
            private set
            {
                m_strDisplayName = value;
                OnPropertyChanged("strDisplayName");
            }
        }

        /// <summary>
        /// A new task starts selected, enabled for download, downloaded and installed.
        /// </summary>
        private bool m_bIsSelected = true;
        public bool bIsSelected
        {
            get { return m_bIsSelected; }
            set
            {
                m_bIsSelected = value;
                OnPropertyChanged("bIsSelected");
                // Selecting or clearing a task changes the download total, so the main window
                // recomputes it.
                Singleton.vmMainWindow.UpdateTotalSize();
            }
        }

        private bool m_bIsEnableDownload = true;
        public bool bIsEnableDownload
        {
            get { return m_bIsEnableDownload; }
            set
            {
                m_bIsEnableDownload = value;
                OnPropertyChanged("bIsEnableDownload");
                Singleton.vmMainWindow.UpdateTotalSize();
            }
        }

        private bool m_bIsInstalled = true;
        public bool bIsInstalled
        {
            get { return m_bIsInstalled; }
            set
            {
                m_bIsInstalled = value;
                OnPropertyChanged("bIsInstalled");
                Singleton.vmMainWindow.UpdateTotalSize();
            }
        }
        private bool m_bIsDownload = true;
        public bool bIsDownload
        {
            get { return m_bIsDownload; }
            set
            {
                m_bIsDownload = value;
                OnPropertyChanged("bIsDownload");
                Singleton.vmMainWindow.UpdateTotalSize();
            }
        }

        /// <summary>
        /// Sort key for the install list, lowest first: 0 when downloaded but not installed, 99
        /// when installed or not downloadable, 1 when selected, 2 otherwise. For example, a
        /// selected task that is neither downloaded nor installed and can be downloaded gets 1,
        /// while the default state gets 99.
        /// </summary>
        public int nOrderLevel
        {
            get
            {
                if(bIsDownload && !bIsInstalled)
                {
                    return 0;
                }
                else if(bIsInstalled || !bIsEnableDownload)
                {
                    return 99;
                }
                else if(bIsSelected)
                {
                    return 1;
                }
                else if(!bIsSelected)
                {
                    return 2;
                }

                return 99;
            }
        }

        /// <summary>
        /// Like the other version-backed properties below, falls back to an empty string, which the
        /// install list's duplicate check treats as blank.
        /// </summary>
        public string strDownloadUrl
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strDownloadUrl;
                }

                return "";
            }
        }

        public string strDownloadUrlBackup
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strDownloadUrlBackUp;
                }

                return "";
            }
        }

        /// <summary>
        /// True when no version is chosen, so such a task never holds back the download button.
        /// </summary>
        public bool bIsInitFinished
        {
            get
            {
                return oSameItemDifferenceVersion == null || oSameItemDifferenceVersion.bIsInitFinished;
            }
        }

        /// <summary>
        /// Summed by UpdateTotalSize, which divides it by 1048576 for the megabyte total.
        /// </summary>
        public double dDownloadSize
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.dDownloadSize;
                }

                return 0;
            }
        }

        public string strProgramDescription
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strProgramDescription;
                }

                return "";
            }
        }

        public string strVersionDescription
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strVersionDescription;
                }

                return "";
            }
        }

        public string strRecommendedOperatingSystem
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strRecommendedOperatingSystem;
                }

                return "";
            }
        }

        public string strDate
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strDate;
                }

                return "";
            }
        }

        /// <summary>
        /// The chosen version's name, compared together with strSoftwareName in the install list's
        /// duplicate check.
        /// </summary>
        public string strSingleVersionName
        {
            get
            {
                if (oSameItemDifferenceVersion != null)
                {
                    return oSameItemDifferenceVersion.strName;
                }

                return "";
            }
        }

        private string m_strDeviceName = "";
        /// <summary>
        /// Raises strTitle, since the utility title includes the device name.
        /// </summary>
        public string strDeviceName
        {
            get { return m_strDeviceName; }
            set
            {
                m_strDeviceName = value;
                OnPropertyChanged("strTitle");
            }
        }
        private string m_strProductName = "";
        /// <summary>
        /// Used by the driver and firmware titles.
        /// </summary>
        public string strProductName
        {
            get { return m_strProductName; }
            set
            {
                m_strProductName = value;
                OnPropertyChanged("strTitle");
            }
        }


        private ReturnDetialInfo m_oReturnDetialInfo = new ReturnDetialInfo();
        public ReturnDetialInfo oReturnDetialInfo
        {
            get { return m_oReturnDetialInfo; }
            set
            {
                m_oReturnDetialInfo = value;
            }
        }

        private string m_strSoftwareName = "";
        /// <summary>
        /// Used by the software, stream engine, gaming utility and utility titles.
        /// </summary>
        public string strSoftwareName
        {
            get { return m_strSoftwareName; }
            set
            {
                m_strSoftwareName = value;
                OnPropertyChanged("strTitle");
            }
        }

        public InstallType eInstallType
        {
            get { return m_eInstallType; }
            set
            {
                m_eInstallType = value;
                OnPropertyChanged("strTitle");
            }
        }


        /// <summary>
        /// Each type's description from Tool.GetDescription is used as a format string. Driver and
        /// firmware fill it with the product name, the software types with the software name, and
        /// utility with the device name and then the software name. Any other type, or a failed
        /// format, gives an empty title.
        /// </summary>
        public string strTitle
        {
            get
            {
                try
                {
                    switch (eInstallType)
                    {
                        case InstallType.DRIVER:
                            return string.Format(Tool.GetDescription(InstallType.DRIVER), strProductName);
                        case InstallType.FIRMWARE:
                            return string.Format(Tool.GetDescription(InstallType.FIRMWARE), strProductName);
                        case InstallType.SOFTWARE:
                            return string.Format(Tool.GetDescription(InstallType.SOFTWARE), strSoftwareName);
                        case InstallType.STREAM_ENGINE:
                            return string.Format(Tool.GetDescription(InstallType.STREAM_ENGINE), strSoftwareName);
                        case InstallType.GAMING_UTILITY:
                            return string.Format(Tool.GetDescription(InstallType.GAMING_UTILITY), strSoftwareName);
                        case InstallType.UTILITY:
                            return string.Format(Tool.GetDescription(InstallType.UTILITY), strDeviceName, strSoftwareName);
                    }
                }
                catch
                {

                }
                return "";

            }
        }
        
        /// <summary>
        /// The versions available for this task; oSameItemDifferenceVersion holds the chosen one.
        /// </summary>
        private ObservableCollection<VersionItemViewModel> m_oSameItemDifferenceVersionList =
            new ObservableCollection<VersionItemViewModel>();

        public ObservableCollection<VersionItemViewModel> oSameItemDifferenceVersionList
        {
            get { return m_oSameItemDifferenceVersionList; }
            set
            {
                m_oSameItemDifferenceVersionList = value;
                OnPropertyChanged("oSameItemDifferenceVersionList");
            }
        }

        /// <summary>
        /// Choosing another version changes the size, so the main window recomputes its total.
        /// </summary>
        private VersionItemViewModel m_oSameItemDifferenceVersion = null;
        public VersionItemViewModel oSameItemDifferenceVersion
        {
            get { return m_oSameItemDifferenceVersion; }
            set
            {
                m_oSameItemDifferenceVersion = value;
                OnPropertyChanged("oSameItemDifferenceVersion");
                Singleton.vmMainWindow.UpdateTotalSize();
            }
        }

        #endregion

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone shares the version list, the
        /// chosen version and the detail object with the original.
        /// </summary>
        public TaskItemViewModel CloneTaskItemVm()
        {
            return Clone() as TaskItemViewModel;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
