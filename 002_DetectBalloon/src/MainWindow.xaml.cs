/*
 * Runs a hidden window that checks connected devices for available updates and shows a tray
 * balloon when any are found. A check starts in one of two ways. A periodic timer fires every
 * seven days by default, or at an interval set in the registry. A WMI device-arrival event also
 * starts one when the set of enumerated device IDs gains a new member. Each check first resets the
 * timer, then, unless it is skipped, builds and reduces the device download list and derives
 * driver, firmware and software flags. PopUPMessage hands those flags to the shared balloon view
 * model on the UI thread. The tray menu is driven by NotifyIconViewModel through DelegateCommand
 * objects.
 */
using H.NotifyIcon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using AssistCentral.VIEWMODEL;
using System.Management;
using Microsoft.Win32;
using System.Windows.Controls;
using AssistCentral;
using AverSystemInformation;
using System.Net.NetworkInformation;
using System.IO.Pipes;

namespace DetectBalloon
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Data context for the tray icon's menu headers and commands.
        /// </summary>
        public NotifyIconViewModel Icon_vm = new NotifyIconViewModel();
        public TaskbarIcon TBI;
        /// <summary>
        /// Periodic check timer; every detect call reschedules it.
        /// </summary>
        public Timer timer;
        public Timer timerForCheckPlugInOut;

        public MainWindow()
        {
            try
            {
                InitializeComponent();

                // The tray icon is a window resource. It starts collapsed with the window
                // minimized, and ShowCustomBalloon later uses it as the host for the balloon.
                TBI = TryFindResource("NotifyIcon") as TaskbarIcon;
                TBI.DataContext = Icon_vm;
                TBI.Visibility = Visibility.Collapsed;
                this.WindowState = WindowState.Minimized;

                // A positive registry value is used as the period in milliseconds, which is how
                // the long overload of Timer reads it, and is clamped into the range the timer
                // accepts. For example, 500 becomes 1000, and 0 falls back to seven days.
                long nTimer = this.GetTestTimer();

                if (nTimer > 0)
                {
                    // System.Threading.Timer rejects periods above 4294967294 milliseconds.
                    if (nTimer > 4294967294)
                    {
                        nTimer = 4294967293;
                    }

                    if (nTimer < 1000)
                    {
                        nTimer = 1000;
                    }

                    this.timer = new Timer(this.OneWeekTimer, null, nTimer, nTimer);
                }
                else
                {
                    this.timer = new Timer(this.OneWeekTimer, null, this.timeSpan, this.timeSpan);
                }
                   
                //add wmi event to listen if device plug in
                ManagementEventWatcher watcher = new ManagementEventWatcher();
                // EventType 2 is device arrival, so removals do not fire this handler.
                WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                watcher.EventArrived += new EventArrivedEventHandler(PlugInEventOccur);
                watcher.Query = query;
                watcher.Start();
                // This direct call seeds pnpidList with the devices already attached. Because the
                // list starts empty, any attached device makes it run a first check.
                PlugInEventOccur(null, null);
                
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the test interval from the current user's registry key, creating the key if
        /// absent. When the value is missing or 0, it writes 0 so the entry exists to be edited. A
        /// value that is not a number makes the conversion throw, and 0 is returned.
        /// </summary>
        private long GetTestTimer()
        {
            long WaitSecond = 0;

            try
            {
                using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo"))
                {
                    WaitSecond = Convert.ToInt64(oKey.GetValue(@"API_BALLOON_TIMER", 0));

                    if (WaitSecond == 0)
                    {
                        oKey.SetValue(@"API_BALLOON_TIMER", 0);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return WaitSecond;
        }

        /// <summary>
        /// IDs seen at the last handled event, compared against the next enumeration.
        /// </summary>
        List<string> pnpidList = new List<string>();
        /// <summary>
        /// Reduced list built by UpdateListInTask; its item selections can be copied onto the next
        /// list.
        /// </summary>
        List<DeviceItemViewModel> vmTempList = new List<DeviceItemViewModel>();   

        /// <summary>
        /// Runs a check only when the list of enumerated devices grows or brings in an ID not seen
        /// before. A list that shrinks to removals alone just refreshes pnpidList.
        /// </summary>
        private void PlugInEventOccur(object sender, EventArrivedEventArgs e)
        {
            try
            { 
                List<DeviceStatus.DeviceStatusStruct> lst = Singleton.oDeviceHelper.EnumDorteroDevice();
                // Equal counts go on only when an ID is new, as when one device was swapped for
                // another between two events.
                if (pnpidList.Count != lst.Count || lst.Select(x => x.PnPID).Except(pnpidList).Any())
                {
                    // A larger list runs a check without comparing IDs, then stores the new IDs.
                    if (pnpidList.Count < lst.Count)
                    {  
                        detect();
                        
                        var newlst = lst.Select(x => x.PnPID);
                        if (newlst != null && newlst.Count() > 0)
                            pnpidList = newlst.ToList();
                    }
                    else
                    {                          
                        var newlst = lst.Select(x => x.PnPID);
                        // An empty enumeration leaves pnpidList holding its previous IDs.
                        if (newlst != null && newlst.Count() > 0)
                        {
                            if (newlst.ToList().Except(pnpidList).Count() != 0)
                                detect();
                            pnpidList = newlst.ToList();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Default check period when no positive test interval is set.
        /// </summary>
        TimeSpan timeSpan = TimeSpan.FromDays(7);

        private void OneWeekTimer(object state)
        {
            this.detect();
        }
 
        /// <summary>
        /// Can be called from timer or WMI threads; the dispatcher call moves the balloon onto the
        /// UI thread. The three flags pick which parts the balloon text names; the product name
        /// sets its title and picture.
        /// </summary>
        public void PopUPMessage(bool bIsDriverNew, bool bIsFwNew, bool bIsApNew, string strProductName)
        {
            try
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        PopUpBalloon p = new PopUpBalloon();

                        SingletonBalloon.UpdateLanguage();

                        // The balloon view model is shared, so each popup overwrites the previous
                        // flags and name.
                        SingletonBalloon.balloonVM.bDriverNeedUpdate = bIsDriverNew;

                        SingletonBalloon.balloonVM.bFwNeedUpdate = bIsFwNew;

                        SingletonBalloon.balloonVM.bSoftwareNeedUpdate = bIsApNew;

                        SingletonBalloon.balloonVM.strDeviceName = strProductName;
                        
                        // Shows the balloon with a scrolling animation for 20000 ms, that is 20
                        // seconds.
                        this.TBI.ShowCustomBalloon(p, System.Windows.Controls.Primitives.PopupAnimation.Scroll, 20000);
                    }
                    catch (Exception ex)
                    {
                       
                    }
                });
            }
            catch (Exception ex)
            {
            }
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void detect()
        {
            // The timer is reset on every call, so a check started by a device arrival pushes the
            // next periodic check a full period away. The interval is re-read and clamped as in
            // the constructor.
            long nTimer = this.GetTestTimer();

            if (nTimer > 0)
            {
                if (nTimer > 4294967294)
                {
                    nTimer = 4294967293;
                }

                if (nTimer < 1000)
                {
                    nTimer = 1000;
                }

                this.timer.Change(nTimer, nTimer);             
            }
            else
            {
                this.timer.Change(this.timeSpan, this.timeSpan);
            }

            // The check is skipped when CheckAssistCentralExist returns true or auto-detect is
            // off; the timer has already been reset either way.
            if (SingletonBalloon.CheckAssistCentralExist() || !Singleton.bIsAllowAutoDetect)
                return;
  
            try
            { 
                List<DeviceItemViewModel> currentDownloadList = new List<DeviceItemViewModel>();

                // A new controller is created for every check before the list is built.
                Singleton.DeviceControl.controller = new DorteRoProductApi.Controller();

                currentDownloadList = Singleton.DeviceControl.UpdateCurrentDeviceList(SingletonBalloon.strCurrentLanguage);
                Singleton.DeviceControl.UpdateDownloadList(ref currentDownloadList);
               
                // Replaces currentDownloadList with the reduced list, and the flags below are
                // computed from that reduced list.
                this.UpdateListInTask(ref currentDownloadList);

                // A flag is set when any device has any uninstalled task of that kind. Drivers and
                // firmware count whether or not they can be downloaded.
                bool bIsDriverNew = currentDownloadList.Exists(x => x.DeviceTaskList.Where(y => !y.bIsInstalled && y.eInstallType == InstallType.DRIVER).Count() > 0);
                bool bIsFwNew = currentDownloadList.Exists(x => x.DeviceTaskList.Where(y => !y.bIsInstalled && y.eInstallType == InstallType.FIRMWARE).Count() > 0);
                // Software counts only if it can be or already is downloaded. Software whose name
                // contains "DorteRo Diagnosis Tool" never raises the software flag.
                bool bIsApNew = currentDownloadList.Exists(x => x.DeviceTaskList.Where(y => !y.bIsInstalled && (y.bIsEnableDownload || y.bIsDownload) && (y.eInstallType == InstallType.SOFTWARE || y.eInstallType == InstallType.UTILITY || y.eInstallType == InstallType.STREAM_ENGINE || y.eInstallType == InstallType.GAMING_UTILITY) && !y.strSoftwareName.Contains("DorteRo Diagnosis Tool")).Count() > 0);

                if (bIsDriverNew || bIsFwNew || bIsApNew)
                {
                    // The balloon names the first device, in list order, that has any uninstalled
                    // task.
                    var oNewDevice = currentDownloadList.First(x => x.DeviceTaskList.Exists(y => !y.bIsInstalled));
                    this.PopUPMessage(bIsDriverNew, bIsFwNew, bIsApNew, oNewDevice.strProductName);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Copies the list into vmTempList, merges and removes repeated software entries, and hands
        /// vmTempList back through the ref parameter. After the call, the caller's variable and the
        /// field refer to the same list object.
        /// </summary>
        public void UpdateListInTask(ref List<DeviceItemViewModel> CurrentDownloadList, bool bIsNeedRemainSelectedValue = false)
        {
            try
            {
                // With bIsNeedRemainSelectedValue set, selections from the previous reduced list
                // are copied onto items with the same device name before the field is overwritten;
                // detect leaves this false.
                if (bIsNeedRemainSelectedValue && vmTempList != null && vmTempList.Count > 0 && CurrentDownloadList != null && CurrentDownloadList.Count > 0)
                {
                    foreach (var tempItem in vmTempList)
                    {
                        var nowItem = CurrentDownloadList.FirstOrDefault(d => d.strDeviceName == tempItem.strDeviceName);
                        if (nowItem != null)
                            nowItem.UpdateSelectInfoWithoutUpdateGUI(tempItem.bIsSelected);
                    }
                }

                if (vmTempList == null)
                    vmTempList = new List<DeviceItemViewModel>();

                vmTempList.Clear();
                foreach (var item in CurrentDownloadList)
                {
                    vmTempList.Add(item.CloneDeviceItemVm());
                }

                Singleton.DeviceControl.CombineSameSoftWareName(ref vmTempList);
                Singleton.DeviceControl.RemoveSameSoftWare(ref vmTempList);

                CurrentDownloadList = vmTempList;
            }
            catch
            {
            }
        }
    }

    public class NotifyIconViewModel:VIEWMODEL.ViewModel
    {
        string m_HeaderShowWindow = "Show Window";
        string m_HeaderExitWindow = "Exit";
      
        /// <summary>
        /// A new command object is returned on every read. Executing it builds a new MainWindow,
        /// whose constructor starts its own timer and WMI watcher, and makes it the application's
        /// main window.
        /// </summary>
        public ICommand ShowWindowCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    CanExecuteFunc = () => Application.Current.MainWindow == null || Application.Current.MainWindow.Visibility == Visibility.Hidden,
                    CommandAction = () =>
                    {
                        try
                        {
                            Application.Current.MainWindow = new MainWindow();
                            Application.Current.MainWindow.Show();
                        }
                        catch
                        {
                        }
                    }
                };
            }
        }
        /// <summary>
        /// Closes the current main window; enabled only when one exists.
        /// </summary>
        public ICommand HideWindowCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    CommandAction = () => Application.Current.MainWindow.Close(),
                    CanExecuteFunc = () => Application.Current.MainWindow != null
                };
            }
        }

        public ICommand ExitApplicationCommand
        {
            get
            {
                return new DelegateCommand { CommandAction = () => Application.Current.Shutdown() };
            }
        }

        public string HeaderShowWindow
        {
            get { return m_HeaderShowWindow; }
            set 
            {
                m_HeaderShowWindow = value;

                OnPropertyChanged("HeaderShowWindow");
            }
        }

        public string HeaderExitWindow
        {
            get { return m_HeaderExitWindow; }
            set
            {
                m_HeaderExitWindow = value;

                OnPropertyChanged("HeaderExitWindow");
            }
        }
    }


    /// <summary>
    /// Wraps delegates as an ICommand for the tray menu bindings. CommandAction must be set before
    /// Execute is called.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            CommandAction();
        }

        public bool CanExecute(object parameter)
        {
            // With no CanExecuteFunc, the command is always enabled.
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so WPF re-asks CanExecute on its own input
        /// events and this class never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
