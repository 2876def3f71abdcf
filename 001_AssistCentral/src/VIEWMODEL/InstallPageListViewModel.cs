/*
 * Builds the install page's state: a list of detected devices and an ordered list of install tasks
 * gathered from the selected devices. Refresh starts a background thread that clears the device
 * list on the dispatcher, asks the device control for the current devices and their downloads into
 * CurrentDownloadList, then has UpdateListInTask rebuild both lists on the dispatcher. Meanwhile a
 * loading window is queued to show on the UI thread, and the thread hides it when it ends.
 * UpdateListInTask clones CurrentDownloadList into vmTempList, merges and deduplicates it, and can
 * carry earlier selections over by device name. IsLeftEnable and IsRightEnable read false whenever
 * the device list is empty, so replacing or changing the list, the selected item or the index
 * raises both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using AssistCentral;
namespace AssistCentral.VIEWMODEL
{ 
  public class InstallPageListViewModel: BasicViewModel
  {
    private ObservableCollection<TaskItemViewModel> m_oInstallItemList = new ObservableCollection<TaskItemViewModel>();

    /// <summary>
    /// Stored flags; the getters below override them with false while the device list is null or
    /// empty.
    /// </summary>
    private bool m_IsRightEnable = true;
    private bool m_IsLeftEnable = true;

    public ObservableCollection<DeviceItemViewModel> oDeviceItemList
    {
        get
        {
            // On first read the getter goes through the setter, so even this default list gets the
            // change handler and raises both enable flags.
            if(m_oDeviceItemList == null)
            {
                oDeviceItemList = new ObservableCollection<DeviceItemViewModel>();
            }

            return m_oDeviceItemList;
        }
        set
        {
            // The handler moves from the old collection to the new one, so a replaced list no
            // longer raises the enable flags when it changes.
            if(m_oDeviceItemList != null)
            {
                m_oDeviceItemList.CollectionChanged -= OnoDeviceCollectionChanged;
            }

            m_oDeviceItemList = value;
            if(m_oDeviceItemList != null)
            {
                m_oDeviceItemList.CollectionChanged += OnoDeviceCollectionChanged;
            }
            
            OnPropertyChanged("oDeviceItemList");
            // Both enable flags depend on the list's count, so they are raised along with the list
            // itself.
            OnPropertyChanged("IsLeftEnable");
            OnPropertyChanged("IsRightEnable");
        }
    }
    /// <summary>
    /// Adding or removing devices can move the count between zero and non-zero, which decides
    /// IsLeftEnable and IsRightEnable.
    /// </summary>
    private void OnoDeviceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged("IsLeftEnable");
        OnPropertyChanged("IsRightEnable");
    }
    public DeviceItemViewModel oDeviceItem
    {
        get
        {
            return m_oDeviceItem;
        }
        set
        {
            m_oDeviceItem = value;
            OnPropertyChanged("oDeviceItem");
            OnPropertyChanged("IsLeftEnable");
            OnPropertyChanged("IsRightEnable");
        }
    }

    public ObservableCollection<TaskItemViewModel> oInstallItemList
    {
        get
        {
            return m_oInstallItemList;
        }
        set
        {
            m_oInstallItemList = value;
            OnPropertyChanged("oInstallItemList");
        }
    }

    public TaskItemViewModel oInstallItem
    {
        get
        {
            return m_oInstallItem;
        }
        set
        {
            m_oInstallItem = value;
            OnPropertyChanged("oInstallItem");
        }
    }
    
    private DeviceItemViewModel m_oDeviceItem;

    /// <summary>
    /// The setter raises only the two enable flags, not the index's own name.
    /// </summary>
    public int nDeviceItemIndex
    {
        get
        {
            return m_nDeviceItemIndex;
        }
        set
        {
            m_nDeviceItemIndex = value;
            OnPropertyChanged("IsLeftEnable");
            OnPropertyChanged("IsRightEnable");
        }
    }

    /// <summary>
    /// The stored flag counts only when devices exist; for example, a stored true with an empty
    /// list reads as false.
    /// </summary>
    public bool IsRightEnable
    {
        get
        {
            if (oDeviceItemList == null || oDeviceItemList.Count == 0)
            {
                return false;
            }


            return m_IsRightEnable;
        }
        set
        {
            m_IsRightEnable = value;
            OnPropertyChanged("IsRightEnable");
        }
    }
    private TaskItemViewModel m_oInstallItem;
    private int m_nDeviceItemIndex;
    
    private bool m_bShowNoDevice;
    private bool m_bShowNoTask;

    public bool bShowNoDevice
    {
        get
        {
            return m_bShowNoDevice;
        }
        set
        {
            m_bShowNoDevice = value;
            OnPropertyChanged("bShowNoDevice");
        }
    }

    public bool bShowNoTask
    {
        get
        {
            return m_bShowNoTask;
        }
        set
        {
            m_bShowNoTask = value;
            OnPropertyChanged("bShowNoTask");
        }
    }
    
    /// <summary>
    /// Same rule as IsRightEnable: false with no devices, else the stored flag.
    /// </summary>
    public bool IsLeftEnable
    {
        get
        {
            if (oDeviceItemList==null|| oDeviceItemList.Count == 0)
            {
                return false;
            }

            return m_IsLeftEnable;
        }
        set
        {
            m_IsLeftEnable = value;
            OnPropertyChanged("IsLeftEnable");
        }
    }

    public bool bIsSet = false;

    private ObservableCollection<DeviceItemViewModel> m_oDeviceItemList;
    /// <summary>
    /// Kept so the next Refresh can stop a detection that is still running before it starts
    /// another.
    /// </summary>
    private Thread thDetectThread;

    /// <summary>
    /// Filled by the Refresh thread from the device control; UpdateListInTask reads it as its
    /// source of devices.
    /// </summary>
    public List<DeviceItemViewModel> CurrentDownloadList = new List<DeviceItemViewModel>();

    /// <summary>
    /// Clones from the last rebuild; the next rebuild reads their bIsSelected values before
    /// replacing them.
    /// </summary>
    private List<DeviceItemViewModel> vmTempList = new List<DeviceItemViewModel>();

    /// <summary>
    /// One loading window reused across refreshes; it is hidden when done, not closed, so it can be
    /// shown again.
    /// </summary>
    private LoadingWindow loadingWindow = new LoadingWindow();

    /// <summary>
    /// Rebuilds the device list and the task list from CurrentDownloadList. Only selected devices
    /// contribute tasks, and detection events are sent only when selections are not being kept and
    /// sending is allowed. Any exception is caught and ignored.
    /// </summary>
    public void UpdateListInTask(bool bIsNeedRemainSelectedValue = false)
    {
        try
        {
            // Selection carry-over: if the clone for device A was deselected, the fresh A in
            // CurrentDownloadList is marked deselected without a GUI update before new clones are
            // taken, so the choice survives. Devices with no matching name keep their own state.
            if(bIsNeedRemainSelectedValue && vmTempList != null && vmTempList.Count > 0 && CurrentDownloadList != null && CurrentDownloadList.Count > 0)
            {
                foreach (var tempItem in vmTempList)
                {
                    var vmItem = CurrentDownloadList.FirstOrDefault(d => d.strDeviceName== tempItem.strDeviceName);
                    if(vmItem != null)
                    {
                        vmItem.UpdateSelectInfoWithoutUpdateGUI(tempItem.bIsSelected);
                    }
                }
            }


            if (vmTempList == null)
            {
                vmTempList = new List<DeviceItemViewModel>();
            }

            // Cleared only after the carry-over above, which reads the old clones.
            vmTempList.Clear();

            foreach (var Item in CurrentDownloadList)
            {
                // The merge and removal steps below get clones, not the items held in
                // CurrentDownloadList.
                vmTempList.Add(Item.CloneDeviceItemVm());
            }

            // Passed by ref, so either call may replace the list instance; vmTempList is read
            // again afterwards rather than through a saved reference.
            Singleton.DeviceControl.CombineSameSoftWareName(ref vmTempList);
            Singleton.DeviceControl.RemoveSameSoftWare(ref vmTempList);

            // Assigning a new collection goes through the setter, which moves the change handler
            // and raises the enable flags.
            Singleton.vmInstallPage.oDeviceItemList = new ObservableCollection<DeviceItemViewModel>(vmTempList);

            // The task list is rebuilt while holding this lock on the device collection.
            lock (oDeviceItemList)
            {
                if(oInstallItemList == null)
                {
                    oInstallItemList = new ObservableCollection<TaskItemViewModel>();
                }

                // Cleared rather than replaced before gathering; the sort below swaps in a new
                // collection.
                oInstallItemList.Clear();

                if(oDeviceItemList == null)
                {
                    oDeviceItemList = new ObservableCollection<DeviceItemViewModel>();
                }


                // Devices that are unselected or have no tasks add nothing.
                foreach (var o in oDeviceItemList)
                {
                    if (o != null && o.bIsSelected && o.DeviceTaskList != null && o.DeviceTaskList.Count > 0)
                    {
                        // Each device's task list is locked while it is enumerated.
                        lock (o.DeviceTaskList)
                        {
                            try
                            {
                                foreach (var oTask in o.DeviceTaskList)
                                {
                                    if (oTask != null)
                                    {
                                        // Software-like tasks can be shared by several devices, so
                                        // one is skipped when an existing entry has the same
                                        // non-blank primary URL, the same non-blank backup URL, or
                                        // the same version name together with the same non-blank
                                        // software name.
                                        // Driver and firmware tasks are always added.
                                        if (oTask.eInstallType == InstallType.SOFTWARE ||
                                             oTask.eInstallType == InstallType.GAMING_UTILITY ||
                                               oTask.eInstallType == InstallType.STREAM_ENGINE)
                                        {
                                            if(oInstallItemList.FirstOrDefault(
                                              x => (!string.IsNullOrWhiteSpace(oTask.strDownloadUrl) && x.strDownloadUrl.Equals(oTask.strDownloadUrl))
                                              || (!string.IsNullOrWhiteSpace(oTask.strDownloadUrlBackup) && x.strDownloadUrlBackup.Equals(oTask.strDownloadUrlBackup))
                                              || (x.strSingleVersionName.Equals(oTask.strSingleVersionName)
                                              && !string.IsNullOrWhiteSpace(x.strSoftwareName)
                                              && !string.IsNullOrWhiteSpace(oTask.strSoftwareName)
                                              && x.strSoftwareName.Equals(oTask.strSoftwareName))) == null)
                                            {
                                                oInstallItemList.Add(oTask);
                                            }
                                        }
                                        else
                                        {
                                            oInstallItemList.Add(oTask);
                                        }
                                    }
                                }

                                // Re-sorted after each device's tasks are added: by nOrderLevel,
                                // then by install type's underlying value. For example, levels 2,
                                // 0, 99 become 0, 2, 99. Each replacement goes through the setter
                                // and raises oInstallItemList.
                                oInstallItemList = new ObservableCollection<TaskItemViewModel>(
                                    oInstallItemList.OrderBy(x => x.nOrderLevel)
                                    .ThenBy(y => y.eInstallType).ToList()
                                    );
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }

            // Recomputes the selected download total from the rebuilt task list, which also
            // refreshes the download button's enabled state.
            Singleton.vmMainWindow.UpdateTotalSize();
            //Sending Detect Device
            if (!bIsNeedRemainSelectedValue && Singleton.bIsGaAllowToSend)
            {
                try
                {
                    // One detect event per merged device, with its driver and firmware versions.
                    foreach (DeviceItemViewModel oItem in vmTempList)
                    {
                        Singleton.oGAControll.SendDetectDevice(oItem.strDeviceName, oItem.strDriverVersion, oItem.strFwVersion);
                    }
                }
                catch
                {

                }
                try
                {
            
                    // The combination report is sent after its device list is set here as a copy
                    // of vmTempList.
                    Singleton.oGAControll.GaDeviceItemList = new List<DeviceItemViewModel>(vmTempList);

                    Singleton.oGAControll.SendDetectDeviceCombination();
                }
                catch
                {

                }
            }
        }
        catch
        {

        }
    }

    /// <summary>
    /// Hides both messages and any active loading window, stops a detection thread that is still
    /// running, then starts a new background detection thread and queues the loading window to
    /// show. Exceptions raised on the calling thread are caught and ignored.
    /// </summary>
    public void Refresh()
    {
        try
        {
            // Both messages stay hidden while detection runs; the thread sets them again at the
            // end.
            bShowNoDevice = false;
            bShowNoTask = false;
            // Only one detection thread runs at a time; a live one is aborted before a new one is
            // created.
            if (thDetectThread != null && thDetectThread.IsAlive)
            {
                thDetectThread.Abort();
            }
            if(loadingWindow != null && loadingWindow.IsActive)
            {
                loadingWindow.Visibility = System.Windows.Visibility.Hidden;
            }
            thDetectThread = new Thread((o) =>
            {
                try
                {
                    if (Application.Current != null)
                    {
                        // Invoke blocks until the UI thread has cleared the list, so detection
                        // starts only after the old devices are gone.
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            try
                            {
                                Singleton.vmInstallPage.oDeviceItemList.Clear();
                            }
                            catch (Exception ee)
                            {

                            }

                        }));
                    }


                    // A new controller is created for each refresh before the device list is
                    // fetched in the current language.
                    Singleton.DeviceControl.controller = new DorteRoProductApi.Controller();
                    CurrentDownloadList = Singleton.DeviceControl.UpdateCurrentDeviceList(Singleton.strCurrentLanguage);
                    // Passed by ref, so the download details are filled into, or swapped for, the
                    // list just fetched.
                    Singleton.DeviceControl.UpdateDownloadList(ref CurrentDownloadList);
                    if (Application.Current != null)
                    {
                        Application.Current.Dispatcher.Invoke(new System.Action(() =>
                        {
                            try
                            {
                                // The rebuild runs on the UI thread because it replaces bound
                                // collections; false drops the saved selections and allows
                                // detection events.
                                Singleton.vmInstallPage.UpdateListInTask(false);
                            }
                            catch (Exception ee)
                            {

                            }
                        }));
                    }

                    try
                    {
                        // Runs after the synchronous rebuild above. No devices: only the no-device
                        // message. Some device with at least one task: neither message. Devices
                        // but no tasks: the no-task message when the install list is empty.
                        bShowNoDevice = oDeviceItemList == null || oDeviceItemList.Count <= 0;
                        if(bShowNoDevice)
                        {
                            bShowNoTask = false;
                        }
                        else if (oDeviceItemList.FirstOrDefault(x => x.DeviceTaskList != null && x.DeviceTaskList.Count() > 0) != null)
                        {
                            bShowNoTask = false;
                        }
                        else
                        {
                            bShowNoTask = oInstallItemList == null || oInstallItemList.Count <= 0;
                        }
                    }
                    catch(Exception ee)
                    {

                    }
                }
                catch (Exception ee)
                {
                    // Detection failed and the cleared list stays empty, so the no-device
                    // message shows.
                    bShowNoDevice = true;
                }
                try
                {
                    // Runs even when detection failed: after a half-second pause the loading
                    // window is hidden and the main window is activated again.
                    Thread.Sleep(500);
                    Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        if (this.loadingWindow != null)
                        {
                            this.loadingWindow.Visibility = System.Windows.Visibility.Hidden;
                        }

                        // Focus goes back to the main window only while it is visible.
                        if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                        {
                            Application.Current.MainWindow.Activate();
                        }
                    }));
                }
                catch (Exception ee)
                {
                }

            });
            // A background thread does not keep the process alive when the application exits.
            thDetectThread.IsBackground = true;
            thDetectThread.Name = "Refresh";
            thDetectThread.Start();

            if (Application.Current != null)
            {
                // Device scale of the main window, 1.0 at 96 DPI and 1.5 at 144 DPI; both stay 1
                // when the window has no presentation source.
                double dpiX = 1;
                double dpiY = 1;

                try
                {
                    var source = PresentationSource.FromVisual(Application.Current.MainWindow);
                    if (source != null)
                    {
                        dpiX = source.CompositionTarget.TransformToDevice.M11;
                        dpiY = source.CompositionTarget.TransformToDevice.M22;
                    }
                }
                catch
                {

                }

                // BeginInvoke queues the show, so Refresh returns without waiting for the window.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (this.loadingWindow != null)
                    {

                        loadingWindow.dpiX = dpiX;
                        loadingWindow.dpiY = dpiY;


                        // Centered on the main window when it is visible, otherwise on the screen.
                        if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                        {
                            loadingWindow.Owner = Application.Current.MainWindow;
                            loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        }
                        else
                        {
                            loadingWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                        }

                        loadingWindow.ResetWindowLocation();

                        loadingWindow.Activate();
                        // When Activate returns false the window is shown modally, and ShowDialog
                        // holds this dispatcher callback until the window closes.
                        if (loadingWindow != null && !loadingWindow.Activate())
                        {
                            loadingWindow.ShowDialog();
                        }
                        else if (this.loadingWindow != null)
                        {
                            // Otherwise the window, already shown once, is made visible again
                            // after an earlier hide.
                            this.loadingWindow.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                }));
            }
        }
        catch
        {

        }
    }
  }
}
