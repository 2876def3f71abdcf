/*
 * Downloads and then installs every item selected on the install page, and reports progress
 * through the shared download view model. DownloadStart runs a coordinating background thread. It
 * builds one DownloadInfo per selected item, runs each item's own download thread one at a time
 * over up to two passes, and then hands the list to InstallStart, which runs silent installers
 * before GUI installers. ProgressValueUpdate polls the same DownloadInfo objects on a third thread
 * and averages their percentages every half second. NetworkChecking runs before each download;
 * when no probe host answers, it shows one error dialog, closes the window and aborts the window's
 * threads.
 */
using AssistCentral.VIEWMODEL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AssistCentral
{
    public partial class DownloadControle : Window
    {
        /// <summary>
        /// Set only inside NetworkChecking under objLock; once non-null, later failed checks show
        /// no second dialog and skip the shutdown steps.
        /// </summary>
        private MessageBoxWindow messageBoxWindow;
        /// <summary>
        /// The coordinating thread created by DownloadStart, distinct from the per-item thDownload
        /// field of each DownloadInfo.
        /// </summary>
        private System.Threading.Thread thDownload;
        private System.Threading.Thread thInstall;
        /// <summary>
        /// Replaced on every ProgressValueUpdate call after the old instance is aborted, so one
        /// polling loop runs at a time.
        /// </summary>
        private System.Threading.Thread thProgressValueUpdate;
        private System.Threading.Thread thNetworkChecking;

        /// <summary>
        /// Binds to the shared Singleton.vmDownload and resets its progress and state, so a window
        /// opened after an earlier run starts at 0 in DOWNLOADING; vmNetworkError already exists
        /// here because field initializers run before the constructor body.
        /// </summary>
        public DownloadControle()
        {
            this.InitializeComponent();
            this.DataContext = Singleton.vmDownload;
            Singleton.vmDownload.ProgressValue = 0;
            Singleton.vmDownload.eCurrentDownloadState = eDownloadState.DOWNLOADING;
            vmNetworkError.nTypeNumber = "3";
            this.vmNetworkError.strTitle = Application.Current.TryFindResource("LAB_ERROR_TITLE01") as string;
            this.vmNetworkError.strText = Application.Current.TryFindResource("LAB_ERROR_DES01") as string;
            this.vmNetworkError.strLeftBtnText = "";
            this.vmNetworkError.bShowLeft = false;
            this.vmNetworkError.bShowRight = true;	
            this.vmNetworkError.strRightBtnText = Application.Current.TryFindResource("LAB_TEXT_CLOSE") as string;	
        }
        /// <summary>
        /// Aborts any threads left from an earlier load before starting a new run; exceptions from
        /// Abort are swallowed so DownloadStart is always reached.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) {
            try
            {
                if (this.thProgressValueUpdate != null && this.thProgressValueUpdate.IsAlive == true)
                {
                    this.thProgressValueUpdate.Abort();
                }
                if (this.thInstall != null && this.thInstall.IsAlive == true)
                {
                    this.thInstall.Abort();
                }
                if (this.thDownload != null && this.thDownload.IsAlive == true)
                {
                    this.thDownload.Abort();
                }
			}
            catch { }
			this.DownloadStart();
		}
        private void DownloadStart()
        {
            if (this.thDownload != null && this.thDownload.IsAlive == true)
            {
                this.thDownload.Abort();
            }
            // The whole download phase runs here, off the UI thread; every window operation below
            // goes through Application.Current.Dispatcher.
            this.thDownload = new System.Threading.Thread(delegate (object o)
            {
                try
                {
				// The result is not tested here; on failure NetworkChecking itself closes the
				// window and aborts this thread.
				NetworkChecking();
                System.Threading.Thread.Sleep(500);
                Singleton.vmDownload.ProgressValue = 0;
                Singleton.vmDownload.eCurrentDownloadState = eDownloadState.DOWNLOADING;

                // Snapshot of the selected items at start; later changes to the selection do not
                // affect this run.
                List<TaskItemViewModel> TaskList = Singleton.vmInstallPage.oInstallItemList.Where(x => x.bIsSelected == true).ToList();
                List<DownloadInfo> DownloadInfoList = new List<DownloadInfo>();
                foreach (var task in TaskList)
                {
                    if (task.bIsSelected == true)
                    {
                        // The constructor prepares but does not start the item's thread; if it
                        // threw, bInitFinished stays false and the item is skipped by the loop
                        // below and by the progress average.
                        DownloadInfo oInfo = new DownloadInfo(task);
                        DownloadInfoList.Add(oInfo);
                    }
                }
                // Polling starts before any download so the bar follows the first item from the
                // start.
                this.ProgressValueUpdate(Singleton.vmDownload.eCurrentDownloadState, DownloadInfoList);
                // Two passes: pass 0 tries every initialized item, pass 1 retries only those with
                // bIsSuccess still false. Example: with three items where only the second fails in
                // pass 0, pass 1 reruns just the second.
                for (int i = 0; i <= 1; i++)
                {
                    foreach (var t in DownloadInfoList)
                    {
                        if (t.bInitFinished == true && t.bIsSuccess == false)
                        {
                            try
                            {
                                if (t.thDownload != null && t.thDownload.IsAlive == true)
                                {
                                    t.thDownload.Abort();
                                }
                                // A thread runs once: the retry gets a new one doing the same work.
                                if (t.thDownload.ThreadState != System.Threading.ThreadState.Unstarted)
                                {
                                    // Reuses the stored downloadWork delegate, so the retry
                                    // repeats the same main-then-backup attempts into the same
                                    // file.
                                    t.thDownload = new System.Threading.Thread(t.downloadWork) { IsBackground = true, Name = t.strFileName };
                                }
							
								NetworkChecking();
                                t.thDownload.Start();
                                // Waits up to 1,800,000 ms (30 minutes), which keeps downloads
                                // sequential; after a timeout the next item starts even if this
                                // thread is still running.
                                t.thDownload.Join(1800000);

                            }
                            catch { }
                        }
                    }
                    // When every item has succeeded, the second pass and the error handling are
                    // skipped.
                    if (DownloadInfoList.Exists(x => x.bIsSuccess == false) == false) { break; }
				try
				{
				// Reached only after the second pass with failures left. If the network answers,
				// the failure is reported with its own dialog; if not, NetworkChecking has already
				// shown the network dialog; either way the loop ends.
				if (i > 0)
				{
				
				if (NetworkChecking()){
				
						// Invoke blocks this worker until the modal dialog is dismissed, because
						// the window has to be built on the UI thread.
						Application.Current.Dispatcher.Invoke(() =>
					   {
					   try{
						var oMyMessageBoxWindow = new MessageBoxWindow(new MessageBoxWindowViewModel{ nTypeNumber = "3", strTitle = Application.Current.TryFindResource("LAB_ERROR_TITLE03") as string , strText = Application.Current.TryFindResource("LAB_ERROR_DES02") as string , strLeftBtnText = "", bShowLeft = false , bShowRight = true , strRightBtnText = Application.Current.TryFindResource("LAB_TEXT_CLOSE") as string });
					   
						oMyMessageBoxWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        oMyMessageBoxWindow.Owner = this;
                        oMyMessageBoxWindow.ShowDialog();
					   }catch{}
					   });
					}
					break;
				}
				}
				catch
				{
					break;
				}
                }
                // One success is enough to go on to install; failed items are left out there by
                // their bIsSuccess check. The 4-second sleep keeps the FINISHED state visible
                // before the switch.
                if (DownloadInfoList.Exists(x => x.bIsSuccess == true) == true)
                {
                    Singleton.vmDownload.eCurrentDownloadState = eDownloadState.FINISHED;
                    System.Threading.Thread.Sleep(4000);
                }
                else
                {
                    // No item succeeded: polling stops, the window closes and nothing is
                    // installed.
                    if (this.thProgressValueUpdate != null && this.thProgressValueUpdate.IsAlive == true)
                    {
                        this.thProgressValueUpdate.Abort();
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        try { this.Close(); }
                        catch { }
                    });
                    return;
                }

                // Progress is reset and the poller is restarted in INSTALLING mode over the same
                // list before installing starts.
                Singleton.vmDownload.ProgressValue = 0;
                Singleton.vmDownload.eCurrentDownloadState = eDownloadState.INSTALLING;
                this.ProgressValueUpdate(Singleton.vmDownload.eCurrentDownloadState, DownloadInfoList);
                // InstallStart starts its own thread and returns, so this coordinating thread ends
                // right after.
                this.InstallStart(DownloadInfoList);
                }
                catch (Exception e)
                {
                    try
                    {
                        // Any exception that escapes the download flow is shown with its message;
                        // Close runs only after the user dismisses the modal dialog.
                        Application.Current.Dispatcher.Invoke(() =>
					    {
							try{
						    var oMyMessageBoxWindow = new MessageBoxWindow(new MessageBoxWindowViewModel{ nTypeNumber = "3", strTitle = Application.Current.TryFindResource("LAB_UNABLE_UPDATE") as string , strText = e.Message , strLeftBtnText = "", bShowLeft = false , bShowRight = true , strRightBtnText = Application.Current.TryFindResource("LAB_TEXT_CLOSE") as string });
						    
							oMyMessageBoxWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            oMyMessageBoxWindow.Owner = this;
                            oMyMessageBoxWindow.ShowDialog();
							}catch{}

                            try { this.Close(); }
                            catch { }
                        });
                    }
                    catch { }
                }
            });
            this.thDownload.IsBackground = true;
            this.thDownload.Name = "Downloading";
            this.thDownload.Start();
        }

        /// <summary>
        /// Installs the successfully downloaded items on a background thread and closes the window
        /// when done; any earlier install thread is aborted first.
        /// </summary>
        private void InstallStart(List<DownloadInfo> TaskList)
        {
            if (this.thInstall != null && this.thInstall.IsAlive == true)
            {
                this.thInstall.Abort();
            }
            this.thInstall = new System.Threading.Thread(delegate (object o)
            {
                try
                {
                    Singleton.vmDownload.ProgressValue = 0;
                    Singleton.vmDownload.eCurrentDownloadState = eDownloadState.INSTALLING;
                    // Items whose ShowDownloadList contains 4 or 5 go to GuiList and all others go
                    // to SilentList; an item with a null anywhere in that chain is in neither list
                    // and is not installed.
                    var GuiList = TaskList.Where(x => x != null && x.oViewModel != null && x.oViewModel.oReturnDetialInfo != null && x.oViewModel.oReturnDetialInfo.ShowDownloadList != null && (x.oViewModel.oReturnDetialInfo.ShowDownloadList.Contains(4) == true || x.oViewModel.oReturnDetialInfo.ShowDownloadList.Contains(5) == true));
                    var SilentList = TaskList.Where(x => x != null && x.oViewModel != null && x.oViewModel.oReturnDetialInfo != null && x.oViewModel.oReturnDetialInfo.ShowDownloadList != null && (x.oViewModel.oReturnDetialInfo.ShowDownloadList.Contains(4) == false && x.oViewModel.oReturnDetialInfo.ShowDownloadList.Contains(5) == false));

                    // Registers every item that has a view model, including items whose download
                    // failed.
                    TaskList.ForEach(obj =>
                    {
                        if (obj.oViewModel != null)
                        {
                            Tool.SetCurrentInstallList(obj.oViewModel);
                        }
                    });
                    // Called with true before both install loops and with false after them.
                    Tool.SetComputerOpenApp(true);
                    // Only items whose download succeeded are installed; a failed one has no
                    // complete file to run.
                    foreach (var item in SilentList)
                    {
                        try
                        {
                            if (item.bInitFinished == true && item.bIsSuccess == true)
                            {
                                try
                                {
                                    // StartInstall starts thInstall and Join waits up to 30
                                    // minutes, so silent installs run one after another;
                                    // DeleteFinishedKey runs after the install here but before it
                                    // in the GUI loop.
                                    item.StartInstall();
                                    item.thInstall.Join(1800000);
									Tool.DeleteFinishedKey(item.oViewModel);
									System.Threading.Thread.Sleep(1000);									
                                }
                                catch { }
                            }
                        }
                        catch {}
                    }
                    foreach (var item in GuiList)
                    {
                        if (item.bInitFinished == true && item.bIsSuccess == true)
                        {
                            try
                            {
							  Tool.DeleteFinishedKey(item.oViewModel);
                              item.StartInstall();
							  item.thInstall.Join(1800000);
                              // On the normal path there is a 6-second gap between GUI installs,
                              // and a 3-second gap if StartInstall throws before this sleep.
                              System.Threading.Thread.Sleep(3000);

                            }
                            catch { }
                            System.Threading.Thread.Sleep(3000);
                        }
                    }
                    Tool.SetComputerOpenApp(false);
                    // Skips the dispatch when the application object is already gone, since
                    // Dispatcher would be null.
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            try { this.Close(); }
                            catch { }
                        });
                    }
                }
                catch
                {
                }
            });
            this.thInstall.IsBackground = true;
            this.thInstall.Name = "Installing";
            this.thInstall.Start();
        }

        /// <summary>
        /// Returns at once for a null or empty list. Each 500 ms tick averages dCurrentPercent over
        /// a filtered subset and adds 0.5 before truncating, which rounds to the nearest whole
        /// number. Example: 20, 50 and 81 give 50.33 + 0.5 = 50.83, shown as 50. An empty subset
        /// makes Average throw, which is caught, so the value stays unchanged.
        /// </summary>
        private void ProgressValueUpdate(eDownloadState eState, List<DownloadInfo> TaskList)
        {
            if (TaskList == null || TaskList.Count <= 0) { return; }
            try
            {
                if (this.thProgressValueUpdate != null && this.thProgressValueUpdate.IsAlive == true)
                {
                    this.thProgressValueUpdate.Abort();
                }
                this.thProgressValueUpdate = new System.Threading.Thread(delegate (object o)
                {
                    Singleton.vmDownload.ProgressValue = 0;
                    if (eState == eDownloadState.DOWNLOADING)
                    {
                        // Download mode runs until every item has set bIsFinished, which each
                        // download thread does whatever its outcome.
                        while (TaskList.Exists(x => x.bIsFinished == false) == true)
                        {
                            try
                            {
                                System.Threading.Thread.Sleep(500);
                                Singleton.vmDownload.ProgressValue = (int)(TaskList.Where(x => x.bInitFinished == true).Average(x => x.dCurrentPercent) + 0.5);
                            }
                            catch { }
                        }
                    }
                    else if (eState == eDownloadState.INSTALLING)
                    {
                        while (TaskList.Exists(x => x.bIsInstallFinished == false) == true)
                        {
                            try
                            {
                                System.Threading.Thread.Sleep(500);
                                // Install mode averages only items whose download finished.
                                // StartInstall resets an item to 0 and its thread sets 100 when it
                                // ends, so two items with one installed show (100 + 0) / 2 = 50.
                                Singleton.vmDownload.ProgressValue = (int)(TaskList.Where(x => x.bIsFinished == true).Average(x => x.dCurrentPercent) + 0.5);
                            }
                            catch { }
                        }
                    }
                    // Forces the bar to 100 once the loop ends, whatever the last average was.
                    Singleton.vmDownload.ProgressValue = 100;
                });
                this.thProgressValueUpdate.IsBackground = true;
                this.thProgressValueUpdate.Name = "ProgressValueUpdate";
                this.thProgressValueUpdate.Start();
            }
            catch
            {
            }
        }
		/// <summary>
		/// The single dialog model shown by NetworkChecking, filled in by the constructor.
		/// </summary>
		private AssistCentral.VIEWMODEL.MessageBoxWindowViewModel vmNetworkError = new AssistCentral.VIEWMODEL.MessageBoxWindowViewModel();
        /// <summary>
        /// Serializes the failure branch of NetworkChecking, so concurrent callers create at most
        /// one dialog.
        /// </summary>
        private object objLock = new object();
		/// <summary>
		/// Returns true as soon as one probe host answers; the probes are chained with &amp;&amp;
		/// and short-circuit, so a later host is probed only when the earlier ones fail. On failure
		/// the first caller shows the dialog modally, then closes the window and aborts the
		/// window's threads.
		/// </summary>
		public bool NetworkChecking()
        {
            if (Tool.CheckInternetConnection("https://www.dortero.com") == false && Tool.CheckInternetConnection("http://www.dortero.cn/") == false && Tool.CheckInternetConnection("http://www.microsoft.com") == false)
            {
				try{
					lock (this.objLock)
                        {
                            if (this.messageBoxWindow == null)
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    this.messageBoxWindow = new MessageBoxWindow(vmNetworkError);
                                    this.messageBoxWindow.Owner = this;
                                    this.messageBoxWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                    this.messageBoxWindow.ShowDialog();
                                });
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    try {this.Close(); }
                                    catch { }
                                });
                                if (this.thProgressValueUpdate != null && this.thProgressValueUpdate.IsAlive == true)
                                {
                                    this.thProgressValueUpdate.Abort();
                                }
                                if (this.thInstall != null && this.thInstall.IsAlive == true)
                                {
                                    this.thInstall.Abort();
                                }
                                if (this.thDownload != null && this.thDownload.IsAlive == true)
                                {
                                    this.thDownload.Abort();
                                }
                            }
                        }
				}catch{}
            }
            else
            {
                return true;				
            }
			return false;
        }
		/// <summary>
		/// ShowDialog blocks until the window closes, whether the flow or the user closes it;
		/// afterwards any window thread still alive is aborted. Per-item threads held by
		/// DownloadInfo objects are not touched here.
		/// </summary>
		public void ShowDownloadWindow()
		{
		   try{
			   this.ShowDialog();
		   }catch{}
		   try{
			if (this.thProgressValueUpdate != null && this.thProgressValueUpdate.IsAlive == true)
			{
				this.thProgressValueUpdate.Abort();
			}
			if (this.thInstall != null && this.thInstall.IsAlive == true)
			{
				this.thInstall.Abort();
			}
			if (this.thDownload != null && this.thDownload.IsAlive == true)
			{
				this.thDownload.Abort();
			}
			if (this.thNetworkChecking != null && this.thNetworkChecking.IsAlive == true)
			{
				this.thNetworkChecking.Abort();
			}
		   }catch{}		   	
		}

    }

    /// <summary>
    /// Per-item state read and written through plain fields, without locks, by the coordinating
    /// threads, the item's own download and install threads, and the progress poller.
    /// </summary>
    public class DownloadInfo
    {
        public AssistCentral.VIEWMODEL.TaskItemViewModel oViewModel;
        public string strMainUrl = "";
        public string strBackupUrl = "";
        public string strFileName = "";
        public System.Threading.Thread thDownload;
        /// <summary>
        /// Holds the download delegate so a retry can wrap the same work in a new Thread, since a
        /// finished Thread cannot be restarted.
        /// </summary>
        public System.Threading.ParameterizedThreadStart downloadWork;
        public System.Threading.Thread thInstall;
        public double dCurrentPercent;
        public bool bIsFinished;
        public bool bIsSuccess;
        public double totalSize;
        public bool bInitFinished;
        public bool bIsInstallFinished;
        public bool bIsInstallSuccess;

        public DownloadInfo(TaskItemViewModel _task)
        {
            try
            {
                this.oViewModel = _task;
                this.strMainUrl = _task.strDownloadUrl;
                if (_task.strDownloadUrlBackup.ToLower().Contains("http://") == false && _task.strDownloadUrlBackup.ToLower().Contains("https://") == false)
                {
                    this.strBackupUrl = "http://" + _task.strDownloadUrlBackup;
                }
                else
                {
                    this.strBackupUrl = _task.strDownloadUrlBackup;
                }
                this.totalSize = _task.dDownloadSize;
                this.strFileName = _task.strDownloadUrl.Split('/').LastOrDefault();
                if (this.thDownload != null && this.thDownload.IsAlive == true)
                {
                    this.thDownload.Abort();
                }
                this.thDownload = new System.Threading.Thread(this.downloadWork = delegate (object o)
                {
                    try
                    {
                        // Each pass tries the main URL and then the backup. If both calls fail, it
                        // gives up at once with no second pass. A size mismatch after a successful
                        // call retries in pass 0 and fails in pass 1. Example: the main URL
                        // succeeds with the wrong size, then in pass 1 the main URL fails and the
                        // backup succeeds with the right size, so the item succeeds.
                        for (int i = 0; i <= 1; i++)
                        {
                            this.dCurrentPercent = 0;
                            // Passing dCurrentPercent and totalSize by ref lets the Tool methods
                            // update the fields the poller reads and the size the check uses;
                            // every attempt writes to the same path under strPath.
                            if (Tool.DownLoadBinFile(this.strMainUrl, Singleton.vmMainWindow.strPath + "\\" + this.strFileName, ref this.dCurrentPercent, ref this.totalSize) == true)
                            {
                                if (Tool.CheckFileSizeIsCorrect(this.totalSize, Singleton.vmMainWindow.strPath + "\\" + this.strFileName) == true)
                                { this.bIsSuccess = true; break; }
                                else { if (i <= 0) { continue; } else { this.bIsSuccess = false; break; } }
                            }
                            else
                            {
                                if (Tool.DownLoadBinFile(this.strBackupUrl, Singleton.vmMainWindow.strPath + "\\" + this.strFileName, ref this.dCurrentPercent, ref this.totalSize) == true)
                                {
                                    if (Tool.CheckFileSizeIsCorrect(this.totalSize, Singleton.vmMainWindow.strPath + "\\" + this.strFileName) == true)
                                    { this.bIsSuccess = true; break; }
                                    else { if (i <= 0) { continue; } else { this.bIsSuccess = false; break; } }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Set after success, failure or exception alike, so the download-mode poll
                    // loop can end; bIsSuccess tells the outcome apart.
                    this.bIsFinished = true;
                });
                this.thDownload.IsBackground = true;
                this.thDownload.Name = this.strFileName;
                this.bInitFinished = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets dCurrentPercent to 0 so the install-mode poller counts this item at 0 until its
        /// thread ends. With no view model it opens the download folder through Process.Start
        /// instead of unzipping. Any earlier install thread is aborted first.
        /// </summary>
        public void StartInstall()
        {
            try
            {
                this.dCurrentPercent = 0;
                if (this.thInstall != null && this.thInstall.IsAlive == true)
                {
                    this.thInstall.Abort();
                }
                this.thInstall = new System.Threading.Thread(delegate (object o)
                {
                    try
                    {
                        if (this.oViewModel != null)
                        {
                            Tool.ExecuteUnzip(this.oViewModel);
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(Singleton.vmMainWindow.strPath);
                        }
                    }
                    catch
                    {
                    }
                    // Set whether or not the unzip threw, so the install-mode poll loop can end.
                    this.bIsInstallFinished = true;
                    this.dCurrentPercent = 100;
                });
                this.thInstall.IsBackground = true;
                this.thInstall.Name = this.strFileName;
                this.thInstall.Start();
            }
            catch
            {
            }
        }

    }
}
