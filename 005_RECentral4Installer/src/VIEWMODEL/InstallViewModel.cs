using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace RECentral4_Installer.VIEWMODEL
{
    /// <summary>
    /// The wizard's state. It follows Burn's detect, plan, progress and apply events and turns
    /// the user's choices into bundle variables and engine actions.
    /// </summary>
    public class InstallViewModel : PropertyNotifyBase
    {
        private readonly BootstrapperApplicationModel model;
        private LaunchAction plannedAction = LaunchAction.Unknown;
        private bool bIsApplying = false;
        private bool bIsCancelRequested = false;

        public InstallViewModel(BootstrapperApplicationModel _model)
        {
            model = _model;
            lInstallFileSize = BootstrapperApplicationModel.GetInstalledSize(Path.GetDirectoryName(typeof(BootstrapperApplicationModel).Assembly.Location));
            BootstrapperApplication ba = model.BootstrapperApplication;
            ba.DetectRelatedBundle += (sender, e) =>
            {
                if (e.Operation == RelatedOperation.MajorUpgrade)
                    UpdateEnabled_Major = true;
                else if (e.Operation == RelatedOperation.MinorUpdate)
                    UpdateEnabled_Minor = true;
                else if (e.Operation == RelatedOperation.Downgrade)
                    nIsLatestVersion = -1;
            };
            // Burn tells whether this bundle itself is installed; a package of the chain that is
            // already on the machine does not make it so.
            ba.DetectBegin += (sender, e) =>
            {
                if (e.Installed)
                {
                    UninstallEnabled = true;
                    if (nIsLatestVersion > 0)
                        nIsLatestVersion = 0;
                }
            };
            ba.DetectComplete += (sender, e) => Singleton.bIsDetectFinished = true;
            ba.PlanComplete += (sender, e) =>
            {
                if (Hresult.Succeeded(e.Status))
                {
                    bIsApplying = true;
                    model.ApplyAction();
                }
                else
                {
                    model.FinalResult = e.Status;
                    bIsApplyComplete = true;
                }
            };
            ba.CacheAcquireProgress += (sender, e) => { nCacheProgress = e.OverallPercentage; e.Result = CancelResult(); };
            ba.ExecuteProgress += (sender, e) => { nExecuteProgress = e.OverallPercentage; e.Result = CancelResult(); };
            ba.ApplyComplete += (sender, e) =>
            {
                model.FinalResult = e.Status;
                bIsApplying = false;
                if (e.Restart == ApplyRestart.RestartRequired)
                {
                    vRestartPcVisibility = Visibility.Visible;
                    vStartApVisibility = Visibility.Collapsed;
                }
                bIsApplyComplete = true;
                // The window was closed to cancel: nothing is left to show, so the installer ends.
                if (bIsCancelRequested)
                    Singleton.Dispatcher.InvokeShutdown();
            };
        }

        private Result CancelResult()
        {
            return bIsCancelRequested ? Result.Cancel : Result.Ok;
        }

        private void Plan(LaunchAction action)
        {
            plannedAction = action;
            bIsApplyComplete = false;
            // The user's choices reach the bundle as variables.
            model.SetTargetFolderPath(strInstallPath);
            model.SetBurnVariable("InstallMainAP", bIsMainAPCheck ? "1" : "0");
            model.SetBurnVariable("InstallDriver", bIsDriverCheck ? "1" : "0");
            model.SetBurnVariable("KeepSetting", bUnInstallAPOnlyWithoutSetting ? "1" : "0");
            model.PlanAction(action);
        }

        /// <summary>The action last planned: install (also for updates) or uninstall.</summary>
        public LaunchAction ePlannedAction
        {
            get { return plannedAction; }
        }

        public ICommand InstallCommand
        {
            get { return new DelegateCommand { CommandAction = () => Plan(LaunchAction.Install) }; }
        }

        public ICommand UpdateInstallCommand
        {
            get { return new DelegateCommand { CommandAction = () => Plan(LaunchAction.Install) }; }
        }

        public ICommand UninstallCommand
        {
            get { return new DelegateCommand { CommandAction = () => Plan(LaunchAction.Uninstall) }; }
        }

        /// <summary>
        /// While Burn applies, the next progress callback cancels it; otherwise the installer ends
        /// (as cancelled unless an apply has completed).
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand
                {
                    CommandAction = () =>
                    {
                        if (bIsApplying)
                        {
                            bIsCancelRequested = true;
                            return;
                        }
                        if (!bIsApplyComplete)
                            model.FinalResult = 1602; // ERROR_INSTALL_USEREXIT
                        Singleton.Dispatcher.InvokeShutdown();
                    }
                };
            }
        }

        private string m_strInstallPath = "";
        public string strInstallPath
        {
            get { return m_strInstallPath; }
            set
            {
                m_strInstallPath = value;
                OnPropertyChanged("strInstallPath");
                OnPropertyChanged("lRemainSize");
            }
        }

        /// <summary>Free bytes on the drive of the install folder.</summary>
        public long lRemainSize
        {
            get { return TOOL.Tool.GetRemainSize(strInstallPath); }
        }

        private long m_lInstallFileSize;
        public long lInstallFileSize
        {
            get { return m_lInstallFileSize; }
            set { m_lInstallFileSize = value; OnPropertyChanged("lInstallFileSize"); }
        }

        private int m_nIsLatestVersion = 1;
        /// <summary>1: newer or fresh install, 0: the same version is installed, -1: the installed one is newer.</summary>
        public int nIsLatestVersion
        {
            get { return m_nIsLatestVersion; }
            set { m_nIsLatestVersion = value; OnPropertyChanged("nIsLatestVersion"); }
        }

        private string m_InstallerTitleString = "";
        public string InstallerTitleString
        {
            get { return m_InstallerTitleString; }
            set { m_InstallerTitleString = value; OnPropertyChanged("InstallerTitleString"); }
        }

        private InstallModeState m_eUninstallModeState = InstallModeState.ApOnlyUninstall;
        public InstallModeState eUninstallModeState
        {
            get { return m_eUninstallModeState; }
            set
            {
                m_eUninstallModeState = value;
                OnPropertyChanged("eUninstallModeState");
                OnPropertyChanged("bUnInstallAPOnly");
                OnPropertyChanged("bUnInstallAPOnlyWithoutSetting");
            }
        }

        private bool m_UpdateEnabled_Major;
        public bool UpdateEnabled_Major
        {
            get { return m_UpdateEnabled_Major; }
            set { m_UpdateEnabled_Major = value; OnPropertyChanged("UpdateEnabled_Major"); }
        }

        private bool m_UpdateEnabled_Minor;
        public bool UpdateEnabled_Minor
        {
            get { return m_UpdateEnabled_Minor; }
            set { m_UpdateEnabled_Minor = value; OnPropertyChanged("UpdateEnabled_Minor"); }
        }

        private bool m_UninstallEnabled;
        public bool UninstallEnabled
        {
            get { return m_UninstallEnabled; }
            set { m_UninstallEnabled = value; OnPropertyChanged("UninstallEnabled"); }
        }

        private bool m_bIsComplete;
        /// <summary>The user pressed Finish.</summary>
        public bool bIsComplete
        {
            get { return m_bIsComplete; }
            set { m_bIsComplete = value; OnPropertyChanged("bIsComplete"); }
        }

        private bool m_bIsApplyComplete;
        /// <summary>Burn finished applying (or planning failed); FinalResult holds its status.</summary>
        public bool bIsApplyComplete
        {
            get { return m_bIsApplyComplete; }
            set { m_bIsApplyComplete = value; OnPropertyChanged("bIsApplyComplete"); }
        }

        private bool m_bIsCompleteInstallCheck = true;
        public bool bIsCompleteInstallCheck
        {
            get { return m_bIsCompleteInstallCheck; }
            set { m_bIsCompleteInstallCheck = value; OnPropertyChanged("bIsCompleteInstallCheck"); }
        }

        private bool m_bIsMainAPCheck = true;
        public bool bIsMainAPCheck
        {
            get { return m_bIsMainAPCheck; }
            set { m_bIsMainAPCheck = value; OnPropertyChanged("bIsMainAPCheck"); }
        }

        private bool m_bIsDriverCheck = true;
        public bool bIsDriverCheck
        {
            get { return m_bIsDriverCheck; }
            set { m_bIsDriverCheck = value; OnPropertyChanged("bIsDriverCheck"); }
        }

        private bool m_bIsReDetectUpdate;
        public bool bIsReDetectUpdate
        {
            get { return m_bIsReDetectUpdate; }
            set { m_bIsReDetectUpdate = value; OnPropertyChanged("bIsReDetectUpdate"); }
        }

        /// <summary>The "program only" uninstall choice: it selects ApOnlyUninstall, else CompleteUninstall.</summary>
        public bool bUnInstallAPOnly
        {
            get { return eUninstallModeState == InstallModeState.ApOnlyUninstall; }
            set
            {
                eUninstallModeState = value ? InstallModeState.ApOnlyUninstall : InstallModeState.CompleteUninstall;
            }
        }

        private bool m_bUnInstallAPOnlyWithoutSetting = true;
        /// <summary>Keep the user's settings: chosen with program-only uninstall, never with remove all.</summary>
        public bool bUnInstallAPOnlyWithoutSetting
        {
            get { return m_bUnInstallAPOnlyWithoutSetting && eUninstallModeState != InstallModeState.CompleteUninstall; }
            set { m_bUnInstallAPOnlyWithoutSetting = value; OnPropertyChanged("bUnInstallAPOnlyWithoutSetting"); }
        }

        private bool m_bIsLaunchAp = true;
        /// <summary>Start the program when the install finishes.</summary>
        public bool bIsLaunchAp
        {
            get { return m_bIsLaunchAp; }
            set { m_bIsLaunchAp = value; OnPropertyChanged("bIsLaunchAp"); }
        }

        private int m_nCurrentPageNumber = (int)PageNumber.Welcome;
        public int nCurrentPageNumber
        {
            get { return m_nCurrentPageNumber; }
            set { m_nCurrentPageNumber = value; OnPropertyChanged("nCurrentPageNumber"); }
        }

        private int m_nCacheProgress;
        public int nCacheProgress
        {
            get { return m_nCacheProgress; }
            set { m_nCacheProgress = value; OnPropertyChanged("nCacheProgress"); OnPropertyChanged("nProgress"); }
        }

        private int m_nExecuteProgress;
        public int nExecuteProgress
        {
            get { return m_nExecuteProgress; }
            set { m_nExecuteProgress = value; OnPropertyChanged("nExecuteProgress"); OnPropertyChanged("nProgress"); }
        }

        /// <summary>Overall progress: caching and executing each count half.</summary>
        public int nProgress
        {
            get { return (nCacheProgress + nExecuteProgress) / 2; }
        }

        private Visibility m_vDriverCheckVisibility = Visibility.Visible;
        public Visibility vDriverCheckVisibility
        {
            get { return m_vDriverCheckVisibility; }
            set { m_vDriverCheckVisibility = value; OnPropertyChanged("vDriverCheckVisibility"); }
        }

        private Visibility m_vGC510Visibility = Visibility.Hidden;
        public Visibility vGC510Visibility
        {
            get { return m_vGC510Visibility; }
            set { m_vGC510Visibility = value; OnPropertyChanged("vGC510Visibility"); }
        }

        private Visibility m_vStartApVisibility = Visibility.Visible;
        public Visibility vStartApVisibility
        {
            get { return m_vStartApVisibility; }
            set { m_vStartApVisibility = value; OnPropertyChanged("vStartApVisibility"); }
        }

        private Visibility m_vRestartPcVisibility = Visibility.Collapsed;
        public Visibility vRestartPcVisibility
        {
            get { return m_vRestartPcVisibility; }
            set { m_vRestartPcVisibility = value; OnPropertyChanged("vRestartPcVisibility"); }
        }
    }
}
