/*
 * Runs the main window. It binds the window to Singleton.vmMainWindow and swaps the frame between
 * the install, info and setting pages held in Singleton according to the view model's page flags.
 * It keeps the resolution text in Singleton.vmComputerInfoPage current on construction, on display
 * changes and after dragging. It also lets the user pick a download folder and, after a free space
 * check, opens the download window.
 */
using AssistCentral.TOOL;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace AssistCentral
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {

        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = Singleton.vmMainWindow;
            // DisplaySettingsChanged is raised when display settings change, and the handler
            // refreshes the resolution text.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += OnDisplaySettingsChanged;
            UpdateScreenInfo();
        }
        private void OnDisplaySettingsChanged(object sender, EventArgs e)
        {
            UpdateScreenInfo();
        }
        
        /// <summary>
        /// Back, forward and refresh navigation is cancelled, so the frame shows only pages
        /// assigned by ChangePage or OnLoaded.
        /// </summary>
        private void OnFrameNavigating(object sender, NavigatingCancelEventArgs e)
        {
            switch (e.NavigationMode)
            {
                case NavigationMode.Forward:
                case NavigationMode.Back:
                case NavigationMode.Refresh:
                    e.Cancel = true;
                    break;
            }
        }
        /// <summary>
        /// On load the install page is set only when bMainPageCheck is already true; otherwise the
        /// frame stays empty until ChangePage runs.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Singleton.vmMainWindow.bMainPageCheck)
            {
                this.frame.Content = Singleton.InstallPage;
            }
            
        }
        private void OnDragMoveEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns only after the mouse button is released, so UpdateScreenInfo
                // then reads the screen where the window was dropped.
                Application.Current.MainWindow.DragMove();
            }
            UpdateScreenInfo();
        }


        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Application.Current.Shutdown();
            }
            catch { }
        }

        private void OnMinimumBtnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            catch { }
        }

        /// <summary>
        /// The flags are tested in the order main, info, setting, and the first true one wins. With
        /// all of them false, the frame keeps its current page.
        /// </summary>
        public void ChangePage()
        {
            if (Singleton.vmMainWindow.bMainPageCheck)
            {
                this.frame.Content = Singleton.InstallPage;
            }
            else if (Singleton.vmMainWindow.bInfoPageCheck)
            {
                this.frame.Content = Singleton.InfoPage;
            }
            else if (Singleton.vmMainWindow.bSettingPageCheck)
            {
                this.frame.Content = Singleton.ApSettingPage;
            }
        }

        private void OnPageChangeClick(object sender, RoutedEventArgs e)
        {
            ChangePage();
        }

        private void OnSelectPathClick(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The current path seeds the dialog. The path changes only on OK or Yes, so
                // cancelling keeps the old one.
                folderBrowserDialog.SelectedPath = Singleton.vmMainWindow.strPath;
                System.Windows.Forms.DialogResult dialogResult = folderBrowserDialog.ShowDialog();
                if (dialogResult == System.Windows.Forms.DialogResult.OK || dialogResult == System.Windows.Forms.DialogResult.Yes)
                {
                    Singleton.vmMainWindow.strPath = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private void UpdateScreenInfo()
        {
            try
            {
                TOOL.ScreenInfoTool current = TOOL.ScreenInfoTool.GetScreenFrom(this);
                // Width and height are joined with 'x', so 1920 and 1080 give '1920x1080'. On an
                // exception the previous text stays.
                Singleton.vmComputerInfoPage.strCurrentScreenResolution = current.DeviceBounds.Width.ToString() + "x" + current.DeviceBounds.Height.ToString();
            }
            catch { }
        }

        /// <summary>
        /// Creates the folder if it is missing, then requires free space on its drive of at least
        /// 1.2 times the full download size. For example, a size of 1,000,000 bytes needs 1,200,000
        /// bytes free. A folder on a network path is not checked. Failures, such as an invalid path,
        /// are ignored.
        /// </summary>
        private void OnClickDownload(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!Directory.Exists(Singleton.vmMainWindow.strPath))
                {
                    Directory.CreateDirectory(Singleton.vmMainWindow.strPath);
                }
                DirectoryInfo rootDir = new DirectoryInfo(Singleton.vmMainWindow.strPath);
                var drive = System.IO.DriveInfo.GetDrives().FirstOrDefault(x => x.RootDirectory.Name.Equals(rootDir.Root.Name, StringComparison.OrdinalIgnoreCase));
                // A network path has no drive in the list, so its free space is not checked.
                if (drive != null && drive.TotalFreeSpace < Singleton.vmMainWindow.dTotalSize_FullVersion * 1.2)
                {
                    MessageBoxWindow _msgboxWindow = new MessageBoxWindow(new VIEWMODEL.MessageBoxWindowViewModel
                    {
                        nTypeNumber = "3",
                        strTitle = Application.Current.TryFindResource("LAB_ERROR_TITLE03") as string,
                        strText = Application.Current.TryFindResource("LAB_ERROR_DES03") as string,
                        bShowLeft = false,
                        bShowRight = true,
                        strLeftBtnText = "",
                        strRightBtnText = Application.Current.TryFindResource("LAB_OK") as string
                    });
                    _msgboxWindow.Owner = this;
                    _msgboxWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    _msgboxWindow.ShowDialog();
                }
                else
                {
                    DownloadControle oDownload = new DownloadControle();
                    oDownload.Owner = this;
                    oDownload.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    oDownload.ShowDownloadWindow();
                    // The install page view model is refreshed once the download window call
                    // returns.
                    Singleton.vmInstallPage.Refresh();
                }
                // Turning Topmost on and then off around Activate brings this window to the front
                // without leaving it always on top.
                this.Topmost = true;
                Activate();
                this.Topmost = false;
            }
            catch (Exception) {
            }
        }
    }
}
