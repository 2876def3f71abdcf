/*
 * Drives the installer's wizard window. The constructor localizes the labels, loads the license
 * text, binds the InstallViewModel and picks a default install path. The button handlers then move
 * vm.nCurrentPageNumber between pages. At an installing page the work goes to background threads
 * from CommandThread: tUpdateAndInstallThread for install and update, or a completion watcher
 * followed by the uninstall command. State is shared through the view model and static Singleton
 * fields such as eState, BootModel and nCurrentInstallNumber, which each branch sets before its
 * thread starts. Update mode runs detection again and waits for it before installing, and closing
 * the window by any route runs the cancel command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RECentral4_Installer.TOOL;
using RECentral4_Installer.VIEWMODEL;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Documents;
using BrineRen;
using ListView = System.Windows.Controls.ListView;
using ListViewItem = System.Windows.Controls.ListViewItem;
using MessageBox = System.Windows.MessageBox;

namespace RECentral4_Installer.View
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The same object is the window's DataContext, so setting its properties here reaches the
        /// bound XAML.
        /// </summary>
        private InstallViewModel vm;

        /// <summary>
        /// InitializeComponent must run first, because LoadNewLanguage and LoadLicense write to
        /// named XAML elements that exist only after it. The CulturesHelper is given the window
        /// before the localized strings are read.
        /// </summary>
        public MainWindow(InstallViewModel viewModel)
        {
            InitializeComponent();
            new CulturesHelper(this);
            LoadNewLanguage();
            LoadLicense();
            // The view model is stored only after labels and license are loaded; those two methods
            // never touch vm, so this order is harmless.
            vm = viewModel;
            DataContext = viewModel;
            // The splash screen stays up until the window has raised Loaded, so there is no gap
            // with neither visible.
            this.Loaded += (sender, e) => Singleton.Model.Engine.CloseSplashScreen();

            // Finish, Cancel, the close button and a system close all end here, so CancelCommand
            // runs once the window closes, whichever route closed it.
            Closed += (sender, e) => viewModel.CancelCommand.Execute(this);

            // On 64-bit Windows the default goes under the 32-bit "Program Files (x86)" folder; on
            // 32-bit Windows only "Program Files" exists. Both paths are fixed to drive C and can
            // later be replaced by Browse or, in update mode, by Tool.GetOriginalPath.
            if (Environment.Is64BitOperatingSystem) 
                vm.strInstallPath = "C:\\Program Files (x86)\\DorteRo";
            else
                vm.strInstallPath = "C:\\Program Files\\DorteRo";

            // Collapsed removes the driver check from layout entirely, while Hidden keeps the
            // GC510 element's space reserved.
            vm.vDriverCheckVisibility = Visibility.Collapsed;
            vm.vGC510Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts an install or update. The registry flag is set, the completion watcher is
        /// started, and then the install command is started on a thread. If anything in this block
        /// throws, the flag is set back to "false" and the error is logged.
        /// </summary>
        public void OnInstallClick()
        {


            try

            {

                Tool.DebugView("OnInstallClick click, it start to install.");

                Tool.DebugView("Is not Pc or setting CState fail");

                // The finished page will offer launching the app rather than a restart.
                vm.vStartApVisibility = Visibility.Visible;
                vm.vRestartPcVisibility = Visibility.Collapsed;

                // The flag under the installer's key marks an install as in progress. This method
                // resets it to "false" only in its catch block.
                Tool.SettingValue("SOFTWARE\\DorteRo\\AssistCentralInstall", "CheckIsInstallNow", "true");
                Tool.DebugView("UpdateEnabled_Major = " + vm.UpdateEnabled_Major + "     CheckIsInstallNow = true");

                Tool.SettingValue("SOFTWARE\\DorteRo\\AssistCentralInstall", "CheckIsInstallNow", "true");

                // The watcher is started before the command thread, so it is already running when
                // the command begins. It is given the current install number.
                CommandThread.tCheckCompleteThread(this, Singleton.nCurrentInstallNumber);

                // Only a major update runs UpdateInstallCommand; a minor update and a fresh
                // install both run InstallCommand.
                if (vm.UpdateEnabled_Major == true)
                    CommandThread.tCommandThread(vm.UpdateInstallCommand, this);
                else
                    CommandThread.tCommandThread(vm.InstallCommand, this);
            }
            catch (Exception ex)
            {
                Tool.SettingValue("SOFTWARE\\DorteRo\\AssistCentralInstall", "CheckIsInstallNow", "false");
                Tool.DebugView("CheckIsInstallNow = false");
                Tool.DebugView("[OnInstallClick][ERROR] = " + ex.Message);

            }



        }

        /// <summary>
        /// Custom uninstall runs the uninstall string of each driver selected in the list; the
        /// add/remove mode takes no action here.
        /// </summary>
        public void UninstallDriver()
        {
            // Each selected item's Tag is the uninstall string that SetDriverList stored. It is
            // quoted and passed to "cmd.exe /c".
            if (vm.eUninstallModeState == InstallModeState.CustomUninstall)
            {
                foreach (ListViewItem item in DriverListView.SelectedItems)
                {
                    try
                    {
                        // No console window is shown. WaitForExit blocks the calling thread, so
                        // drivers are removed one at a time in selection order before
                        // OnUninstallClick starts.
                        Process.Start(new ProcessStartInfo("cmd.exe", "/c \"" + item.Tag + "\"") { CreateNoWindow = true, UseShellExecute = false }).WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        // A failing driver is only logged, and the loop goes on with the next
                        // selected item.
                        Tool.DebugView("[UninstallDriver] " + ex.Message);
                    }
                }
            }


            if ((vm.eUninstallModeState == InstallModeState.AddRemove))
            { 




            }

        }

        /// <summary>
        /// Stops running processes first, then starts the uninstall. The directory of the running
        /// installer executable is passed along with the install path to
        /// Tool.KillRECentralHandleProcess, and any exception from that step is discarded. The HID
        /// process is then killed by name; if that fails, a warning is shown and the installer is
        /// cancelled, respecting the silent-install flag.
        /// </summary>
        public void OnUninstallClick()
        {
            try
            {
                Tool.DebugView("OnUninstallClick, start uninstall.");

                // The installer's own folder comes from the executing assembly's file location.
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                var fileInfo = new FileInfo(assembly.Location);

                Tool.KillRECentralHandleProcess(Singleton.InstallViewModel.strInstallPath, fileInfo.DirectoryName);
            }
            catch
            {



            }

            try
            {
                // A false result means the HID process could not be stopped, so the user is warned
                // before cancelling.
                if (Tool.KillProcessesByName("DorteRoHid") == false)
                {
                    Tool.UninstallWarningMessage();
                    Tool.CancelInstaller(Singleton.bSilentInstall);
                }
            }
            catch
            {
            }

            // As in OnInstallClick, the completion watcher starts before the uninstall command
            // runs.
            CommandThread.tCheckCompleteThread(this, Singleton.nCurrentInstallNumber);
            CommandThread.tCommandThread(vm.UninstallCommand, this);
        }

        /// <summary>
        /// Closes the window only after the user confirms through Tool.CancelMessage. Close then
        /// fires the Closed handler set in the constructor.
        /// </summary>
        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            if (Tool.CancelMessage() == true)
            {
                Singleton.InstallViewModel.CancelCommand.CanExecute(this);
                this.Close();
            }
        }

        /// <summary>
        /// Maps each page to the page before it. Pages with no case here, such as Welcome,
        /// Installing and UninstallMode, ignore Back.
        /// </summary>
        void OnBackClick(object sender, RoutedEventArgs e)
        {
            switch (vm.nCurrentPageNumber)
            {

                case (int)PageNumber.ReviewTerm:
                    vm.nCurrentPageNumber = (int)PageNumber.Welcome;
                    break;

                case (int)PageNumber.InstallOption:
                    vm.nCurrentPageNumber = (int)PageNumber.ReviewTerm;
                    break;

                // Leaving the custom location page restores both the main app and driver
                // selections to checked.
                case (int)PageNumber.CustomInstallLoaciton:
                    vm.bIsMainAPCheck = true;
                    vm.bIsDriverCheck = true;
                    vm.nCurrentPageNumber = (int)PageNumber.InstallOption;
                    break;

                // Both the driver selection page and the uninstall progress page return to the
                // uninstall mode choice.
                case (int)PageNumber.UninstallItems:
                case (int)PageNumber.UninstallInstalling:
                    vm.nCurrentPageNumber = (int)PageNumber.UninstallMode;
                    break;
            }
        }

        /// <summary>
        /// Same confirm-then-close behaviour as the title-bar close button.
        /// </summary>
        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            if (Tool.CancelMessage() == true)
            {
                Singleton.InstallViewModel.CancelCommand.CanExecute(this);
                this.Close();
            }
        }

        public void UpdateMode()
        {
            // Detection is run again and waited on before installing, so UpdateEnabled_Major
            // reflects the fresh detect result when OnInstallClick reads it.
            vm.bIsReDetectUpdate = true;
            // Cleared before Detect is called, so this detection run starts with the flag false.
            Singleton.bIsDetectFinished = false;
            Singleton.Model.Engine.Detect();
            CommandThread.tWaitDetectFinishedThread();
            OnInstallClick();
        }

        /// <summary>
        /// Moves the wizard forward from the current page. Pages that start work set
        /// Singleton.eState and the target folder before starting a thread.
        /// </summary>
        void OnNextClick(object sender, RoutedEventArgs e)
        {
            switch (vm.nCurrentPageNumber)
            {

                case (int)PageNumber.Welcome:
                    vm.nCurrentPageNumber = (int)PageNumber.ReviewTerm;
                    break;

                // After the license page, an existing installation that can be updated, either
                // major or minor, skips the option pages and goes straight to Installing.
                case (int)PageNumber.ReviewTerm:

                    if ((vm.UpdateEnabled_Major || vm.UpdateEnabled_Minor))
                    {
                        vm.nCurrentPageNumber = (int)PageNumber.Installing;
                        vm.bIsMainAPCheck = true;
                        vm.bIsDriverCheck = true;
                        // An update reuses the path of the existing installation rather than the
                        // default set in the constructor.
                        vm.strInstallPath = Tool.GetOriginalPath();
                        Singleton.BootModel.SetTargetFolderPath(vm.strInstallPath);
                        // When an installed version was recorded, a temporary current-user
                        // registry subtree is deleted, ignoring any failure, and the settings are
                        // then copied with CopyAllSetting(true, 0).
                        if (string.IsNullOrWhiteSpace(Singleton.strAlreadyExistInstallVersion) == false)
                        {
                            try
                            {
                                RegistryTool.DeleteLocalCurrentUserSubKeyTree("SOFTWARE\\DorteRo\\WebInstallertmp");
                            }
                            catch (Exception)
                            {
                            }
                            RegistryTool.CopyAllSetting(true, 0);
                        }

                        // The HID process is killed before updating. If it cannot be stopped, the
                        // user is warned and the installer is cancelled.
                        if (Tool.KillProcessesByName("DorteRoHid") == false)
                        {
                            Tool.InstallWarningMessage();
                            Tool.CancelInstaller(Singleton.bSilentInstall);
                        }
                        // eState is set before the thread starts, so the thread sees Update mode.
                        Singleton.eState = InstallerState.Update;
                        CommandThread.tUpdateAndInstallThread();

                    }
                    else
                        vm.nCurrentPageNumber = (int)PageNumber.InstallOption;
                    break;

                // A complete install uses the current path, either the default or one chosen with
                // Browse, and also records it as cInstallInfo.InstallLocation. A custom install
                // first shows the location page.
                case (int)PageNumber.InstallOption:
                    if (vm.bIsCompleteInstallCheck == true)
                    {
                        vm.nCurrentPageNumber = (int)PageNumber.Installing;
                        vm.bIsMainAPCheck = true;
                        vm.bIsDriverCheck = true;
                        // The boot model gets the target folder before the install thread reads
                        // it.
                        Singleton.BootModel.SetTargetFolderPath(vm.strInstallPath);
                        Singleton.cInstallInfo.InstallLocation = vm.strInstallPath;
                        
                        Singleton.eState = InstallerState.Install;

                        CommandThread.tUpdateAndInstallThread();

                    }
                    else
                    {
                        vm.nCurrentPageNumber = (int)PageNumber.CustomInstallLoaciton;
                    }
                    break;

                // From the custom location page, installing starts with the path chosen there.
                case (int)PageNumber.CustomInstallLoaciton:
                    vm.nCurrentPageNumber = (int)PageNumber.Installing;
                    Singleton.BootModel.SetTargetFolderPath(vm.strInstallPath);
                    Singleton.eState = InstallerState.Install;
                    CommandThread.tUpdateAndInstallThread();
                    break;

                // AP-only and complete uninstall start right away. Custom uninstall first shows
                // the driver selection page.
                case (int)PageNumber.UninstallMode:
                    if (vm.eUninstallModeState == InstallModeState.ApOnlyUninstall)
                    {
                        vm.nCurrentPageNumber = (int)PageNumber.UninstallInstalling;
                        // When this option is set, the settings are copied with
                        // CopyAllSetting(true, 0) before the app is removed.
                        if (vm.bUnInstallAPOnlyWithoutSetting)
                            RegistryTool.CopyAllSetting(true, 0);
                        OnUninstallClick();
                    }
                    else if (vm.eUninstallModeState == InstallModeState.CompleteUninstall)
                    {
                        vm.nCurrentPageNumber = (int)PageNumber.UninstallInstalling;
                        OnUninstallClick();
                    }
                    else if (vm.eUninstallModeState == InstallModeState.CustomUninstall)
                    {
                        vm.nCurrentPageNumber = (int)PageNumber.UninstallItems;
                    }
                    break;

                // The selected drivers are uninstalled synchronously first; only then are the
                // app's uninstall threads started.
                case (int)PageNumber.UninstallItems:
                    vm.nCurrentPageNumber = (int)PageNumber.UninstallInstalling;
                    UninstallDriver();
                    OnUninstallClick();
                    break;

                // These pages take no action on Next.
                case (int)PageNumber.UninstallXMLItems:
                case (int)PageNumber.UninstallLocation:
                case (int)PageNumber.UninstallReboot:
                case (int)PageNumber.UninstallInstalling:
                    break;


            }
        }

       
        /// <summary>
        /// Ends the wizard. bIsComplete is set before the sender check, so it becomes true even if
        /// the sender is not an HCToggleButton, although the window then stays open. The button's
        /// Tag chooses the first argument of Tool.SettingAfterFinished: true for "Install", false
        /// for "Uninstall". Any other tag only closes the window.
        /// </summary>
        void OnFinishedClick(object sender, RoutedEventArgs e)
        {

            vm.bIsComplete = true;
            var toggleBtn = sender as HCToggleButton;

            if (toggleBtn == null)
                return;

            switch (toggleBtn.Tag.ToString())
            {
                case "Install":
                    Tool.SettingAfterFinished(true, true);
                    break;


                case "Uninstall":
                    Tool.SettingAfterFinished(false, true);
                    break;

                    
            }

            this.Close();
        }

        /// <summary>
        /// Records the install type chosen by the radio buttons. Tags are compared ignoring case,
        /// so "complete" and "Complete" both match. Any other tag leaves bIsCompleteInstallCheck
        /// unchanged. OnNextClick reads the flag on the InstallOption page.
        /// </summary>
        void OnInstallModeCheck(object sender, RoutedEventArgs e)
        {
            var radioBtn = sender as HCRadioButton;

            if (radioBtn == null)
                return;

            if (radioBtn.Tag.ToString().Equals("Complete", StringComparison.InvariantCultureIgnoreCase))
            {

                vm.bIsCompleteInstallCheck = true;

            }
            else if (radioBtn.Tag.ToString().Equals("Custom", StringComparison.InvariantCultureIgnoreCase))
            {

                vm.bIsCompleteInstallCheck = false;

            }

        }

        /// <summary>
        /// Lets the user choose the install folder with a Windows Forms folder dialog. A folder
        /// that does not exist is ignored and the path is left as it was.
        /// </summary>
        void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                FolderBrowserDialog folder = new FolderBrowserDialog();
                var result = folder.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    if (!System.IO.Directory.Exists(folder.SelectedPath))
                        return;

                    // The path is stored before the space check, so a too-small drive only
                    // triggers a warning and the path stays selected. For example, if
                    // lInstallFileSize is 500 and GetRemainSize returns 300 in the same unit, the
                    // warning appears but strInstallPath keeps the new folder.
                    vm.strInstallPath = folder.SelectedPath;
                    var size = Tool.GetRemainSize(vm.strInstallPath);
                    if (vm.lInstallFileSize > size)
                    {
                        // The warning title reuses the complete-install label resource.
                        var title = this.TryFindResource("LAB_INSTALL_TYPE_COMPLETE") as string;
                        var message = this.TryFindResource("LAB_MSG_PATH_FAIL") as string;
                        Tool.WarningMessage(title, message, Singleton.View);
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Opens a hyperlink's target by passing its absolute URI to Process.Start. Setting Handled
        /// stops the RequestNavigate event from being handled any further.
        /// </summary>
        void OpenWebsiteInBrowser(object sender, RequestNavigateEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            var uri = hyperlink.NavigateUri;
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Fills the driver list from Tool's driver-info query. Each item shows the display name
        /// and keeps the uninstall string in Tag for UninstallDriver. With no drivers found, the
        /// method returns and the list stays unfilled.
        /// </summary>
        void SetDriverList()
        {
            var cvItemList = new List<ListViewItem>();
            var driverList = new List<DriverInfo>();
            Tool.GetDorteRoDriverInfo(ref driverList);
            if (driverList.Count == 0)
                return;

            foreach (var info in driverList)
            {
                var item = new ListViewItem();
                // The item template is looked up in MainGrid's resources, so it must be defined
                // there or in a resource dictionary above it.
                item.ContentTemplate = (DataTemplate)this.MainGrid.FindResource("ListViewTemplate");
                item.Content = info.DisplayName;
                item.Tag = info.UninstallString;
                cvItemList.Add(item);
            }

            this.DriverListView.ItemsSource = cvItemList;
            // All drivers start selected, so a custom uninstall removes every listed driver unless
            // the user deselects some.
            this.DriverListView.SelectAll();
        }

        /// <summary>
        /// Moves the window while the mouse button is held on the element that raises this event.
        /// </summary>
        void WindowDragging(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// The driver list is built once when the window loads, and the uninstall mode defaults to
        /// removing the app only.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            SetDriverList();
            vm.bUnInstallAPOnly = true;
        }

        /// <summary>
        /// The license text is fixed in code and is not localized the way the labels are. Its
        /// paragraphs are separated by "\n\r", a line feed followed by a carriage return.
        /// </summary>
        void LoadLicense()
        {
            string LICENSE = "End User License Agreement" + "\n\r" +
            "This agreement is a legal agreement between you, the End User or Qualified End User, and DorteRo Technologies, " +
            "Inc. (\"DorteRo\").Do not install or use the Files until you have read and accepted all of the license terms." +
            " By installing or using this Software and/or Files, you accept the terms and conditions of this license agreement\n\r" +
            "*End User" + "\n\r" +
            "End User means the person who purchases DorteRo products distributed with a diskette containing the Software.\n\r" +
            "*Qualified End User" + "\n\r" +
            "For the purpose of update or upgrade, End User who purchases DorteRo product which includes hardware and Software can download and use the Files provided in DorteRo Website." + "\n\r" +
            "*Files" + "\n\r" +
            "Any File including without limitation AP, drivers and documentations as well as any future versions, improvements, " +
            "developments, programming fixes, updates and upgrades thereof, provided in the DorteRo Website for Qualified End User." + "\n\r" +
            "* GRANT OF LICENSE" + "\n\r" +
            "DorteRo, as licensor, grants to you the licensee, a non-exclusive right to install and use the Software and/or Files in accordance with the " +
            "terms contained in this license. You may not rent, lease, sublicense, modify, alter, reverse engineer, disassemble, de-complie, or create any " +
            "derivative work of the Software and/or Files, or remove any copyright notice or proprietary legend contained in the Software and/or Files. " +
            "You may also not reproduce the Software and/or Files unless for backup purpose. " + "\n\r" +
            "* OWNERSHIP OF SOFTWARE/ FILES" + "\n\r" +
            "DorteRo retains the copyright, title and ownership of the Software and/or Files. Use of the Software and/or Files is subject to the copyright laws " +
            "of Taiwan and the competent laws. Use of any of the Software and/or Files in any manner that would violate the copyright laws of Taiwan and the country " +
            "in which you are using the Software and/or Files is expressly forbidden. Further preproduction or redistribution of any Software and/or Files is " +
            "expressly prohibited, unless such preproduction or redistribution is expressly permitted by the license agreement accompanying or included with such " +
            "Files." + "\n\r" +
            "* TERM" + "\n\r" +
            "This License shall continue for as long as you use the Software and Files, except that it will terminate if you fail to comply with any term or condition " +
            "of this Agreement. " + "\n\r" +
            "* LIMITED WARRANTY" + "\n\r" +
            "DorteRo warrants the media on which the Software is furnished to be free of defects in material and workmanship, under normal use, for a period of " +
            "ninety (90) days following the date of delivery to you. If there is defect in the media, it will be replaced free of charge." + "\n\r" +
            "DorteRo's entire and exclusive liability and remedy shall be limited to either, at DorteRo's option, repair or replacement of the Software that does " +
            "not meet DorteRo's limited warranty or refund of the fee you paid for the product with a dated proof of purchase." + "\n\r" +
            "DorteRo and its suppliers do not and can not warrant the performance or results you may obtain by using the Software or the accompanying items. The " +
            "foregoing states the sole and exclusive remedy for DorteRo's and its suppliers' breach of warranty. Except for the expressed warranty set forth " +
            "above, DorteRo grants no other warranties as to non-infringement or third party rights, merchantability, or fitness for any particular purpose. " +
            "No oral or written information or advice given by DorteRo, its resellers, agents, or employees shall create a warranty." + "\n\r" +
            "DorteRo dose not warrant the Files provided in the DorteRo Website. " +
            "All Files available for download from the website are provided “AS IS” in connection with the Files, " +
            "DorteRo makes no warranties of merchantability, fitness for a particular purpose, of title or of non-infringement of third party rights. " +
            "Use of the Files is deeded acceptance of these terms." + "\n\r" +
            "* LIMITATION OF LIABILITY" + "\n\r" +
            "In no event will DorteRo be liable for any damages, including any loss of profits, or other incidental or consequential damages, arising out of your " +
            "use or inability to use the Software or written material, even if DorteRo has been advised of the possibility of such damages." + "\n\r" +
            "*Export Compliance " + "\n\r" +
            "You agree not to use or otherwise export or reexport, directly or indirectly, the Software and/or Files except as authorized by Taiwan law and the " +
            "competent laws of the jurisdiction that Software and/or Files was obtained. The Software and/or Files may not be exported or reexported (i) to any U.S. " +
            "embargoed country (currently Cuba, Iran, Libya, North Korea, Sudan and Syria) or (ii) to an end-user or end-use prohibited by Taiwan law or the laws of " +
            "the jurisdiction that the Files was obtained. " +
            "By downloading or using the Software and/or Files, you represent and warrant that you are not located in, under the control of, or a national or resident of " +
            "any such country and are not a prohibited end-user or engaged in a prohibited end-use. " + "\n\r";

            // UpdateLayout forces a layout pass so the text box is measured with the full license.
            LicenseText.Text = LICENSE;
            this.UpdateLayout();
        }

        /// <summary>
        /// Substituted for the {0} placeholder in the localized format strings below.
        /// </summary>
        static string PROJECT_NAME = "Assist Central";

        /// <summary>
        /// Copies localized strings into the named labels and buttons, reusing the same resource
        /// keys for the repeated Back, Next and Cancel buttons on each page. TryFindResource
        /// returns null for a missing key. string.Format with a null format throws, and the catch
        /// below swallows it, so every label after that point keeps its XAML text.
        /// </summary>
        void LoadNewLanguage()
        {
            try
            {
                INSTALL_LAB_MSG_INSTALL_WELCOME.Text = string.Format(this.TryFindResource("LAB_MSG_INSTALL_WELCOME") as string, PROJECT_NAME);
                INSTALL_LAB_NEXT1.Content = this.TryFindResource("LAB_NEXT") as string;
                INSTALL_LAB_CANCEL1.Content = this.TryFindResource("LAB_CANCEL") as string;

                INSTALL_LAB_REVIEW_LICENSE.Text = string.Format(this.TryFindResource("LAB_REVIEW_LICENSE") as string, PROJECT_NAME);
                INSTALL_LAB_ACCEPT_LICENSE.Text = this.TryFindResource("LAB_ACCEPT_LICENSE") as string;
                INSTALL_LAB_AGREE_IMPROVEMENT.Text = string.Format(this.TryFindResource("LAB_AGREE_IMPROVEMENT") as string, PROJECT_NAME);
                INSTALL_LAB_LEARN_MORE.Text = this.TryFindResource("LAB_LEARN_MORE") as string;

                INSTALL_LAB_TYPE.Text = this.TryFindResource("LAB_INSTALL_TYPE") as string;
                INSTALL_LAB_TYPE_COMPLETE.Content = this.TryFindResource("LAB_INSTALL_TYPE_COMPLETE") as string;
                INSTALL_LAB_MSG_TYPE_COMPLETE.Text = this.TryFindResource("LAB_MSG_TYPE_COMPLETE") as string;
                INSTALL_LAB_BROWSE.Content = this.TryFindResource("LAB_BROWSER") as string;
                INSTALL_LAB_SPACE_REQUIRED.Text = this.TryFindResource("LAB_SPACE_REQUIRED") as string;
                INSTALL_LAB_SPACE_AVAILABLE.Text = this.TryFindResource("LAB_SPACE_AVAILABLE") as string;

                INSTALL_LAB_BACK2.Content = this.TryFindResource("LAB_BACK") as string;
                INSTALL_LAB_NEXT3.Content = this.TryFindResource("LAB_NEXT") as string;
                INSTALL_LAB_CANCEL3.Content = this.TryFindResource("LAB_CANCEL") as string;

                INSTALL_LAB_DESTINATION.Text = this.TryFindResource("LAB_DESTINATION") as string;
                INSTALL_LAB_BROWSE2.Content = this.TryFindResource("LAB_BROWSER") as string;
                INSTALL_LAB_SPACE_REQUIRED2.Text = this.TryFindResource("LAB_SPACE_REQUIRED") as string;
                INSTALL_LAB_SPACE_AVAILABLE2.Text = this.TryFindResource("LAB_SPACE_AVAILABLE") as string;
                INSTALL_LAB_DIR.Text = this.TryFindResource("LAB_DESTINATION") as string;

                INSTALL_LAB_BACK1.Content = this.TryFindResource("LAB_BACK") as string;
                INSTALL_LAB_NEXT2.Content = this.TryFindResource("LAB_NEXT") as string;
                INSTALL_LAB_CANCEL2.Content = this.TryFindResource("LAB_CANCEL") as string;

                INSTALL_LAB_BACK3.Content = this.TryFindResource("LAB_BACK") as string;
                INSTALL_LAB_NEXT4.Content = this.TryFindResource("LAB_NEXT") as string;
                INSTALL_LAB_CANCEL4.Content = this.TryFindResource("LAB_CANCEL") as string;

                INSTALL_LAB_MSG_INSTALLING.Text = string.Format(this.TryFindResource("LAB_MSG_INSTALLING") as string, PROJECT_NAME);
                INSTALL_LAB_MSG_INSTALL_COMPLETE.Text = string.Format(this.TryFindResource("LAB_MSG_INSTALL_COMPLETE") as string, PROJECT_NAME);
                INSTALL_LAB_LAUNCH_AP.Content = string.Format(this.TryFindResource("LAB_LAUNCH_AP") as string, PROJECT_NAME);
                INSTALL_LAB_FINISH1.Content = this.TryFindResource("LAB_FINISH") as string;

                INSTALL_LAB_UNINSTALL_TYPE.Text = this.TryFindResource("LAB_UNINSTALL_TYPE") as string;
                INSTALL_LAB_UNINSTALL_TYPE_ONLY_AP.Content = this.TryFindResource("LAB_REMOVE_AP_ONLY") as string;
                INSTALL_LAB_NEXT5.Content = this.TryFindResource("LAB_NEXT") as string;
                INSTALL_LAB_CANCEL6.Content = this.TryFindResource("LAB_CANCEL") as string;

                INSTALL_LAB_MSG_UNINSTALLING.Text = string.Format(this.TryFindResource("LAB_MSG_UNINSTALLING") as string, PROJECT_NAME);

                INSTALL_LAB_DRIVER_SELECTION.Text = this.TryFindResource("LAB_DRIVER_SELECTION") as string;
                INSTALL_LAB_BACK4.Content = this.TryFindResource("LAB_BACK") as string;
                INSTALL_LAB_NEXT6.Content = this.TryFindResource("LAB_NEXT") as string;
                INSTALL_LAB_CANCEL7.Content = this.TryFindResource("LAB_CANCEL") as string;

                INSTALL_LAB_MSG_UNINSTALL_COMPLETE.Text = string.Format(this.TryFindResource("LAB_MSG_UNINSTALL_COMPLETE_FINISH") as string, PROJECT_NAME);
                INSTALL_LAB_FINISH2.Content = this.TryFindResource("LAB_FINISH") as string;

                TITLE_SELECT_INSTALL_ITEM.Text = this.TryFindResource("LAB_INSTALL_ITEMS") as string;

                // Forces a layout pass so the new text lengths are measured right away.
                this.UpdateLayout();





            }
            catch (Exception ex)
            {
            }


        }
    }
}
