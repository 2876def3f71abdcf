/*
 * Hosts the Burn bootstrapper user interface. OnStartup reads the launch action and command-line
 * arguments to set the shared silent flag. Run builds the view model, window and Burn model,
 * stores them in the static Singleton holder, and asks Burn to detect. It then checks a global
 * named mutex, the version flag and the update flags. A silent install either prompts through
 * message windows or starts the install or update directly, and an interactive one shows the
 * window. Each path that reaches Engine.Quit first runs a WPF dispatcher loop and passes
 * BootModel.FinalResult once that loop ends.
 */
using System;
using System.Threading;
using System.Windows.Controls;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using RECentral4_Installer.View.WINDOWS;

namespace RECentral4_Installer
{
    public class CustomBootstrapperApplication : BootstrapperApplication
    {
        /// <summary>
        /// This field is combined with Singleton.bSilentInstall in every silent check below.
        /// </summary>
        private bool m_bSilent = false;

        protected override void Run()
        {
            String strProductName = "Assist Central";
            TOOL.Tool.DebugView("Run +");
            Singleton.Model = new Models.DiaViewModel(this);
            // Captures the dispatcher of the thread running Run, which is the queue that the later
            // Dispatcher.Run calls pump on this same thread.
            Singleton.Dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            Singleton.BootModel = new BootstrapperApplicationModel(this);

            // The view model takes BootModel, so BootModel must exist first, and the window in
            // turn takes the view model.
            Singleton.InstallViewModel = new VIEWMODEL.InstallViewModel(Singleton.BootModel);

            Singleton.View = new RECentral4_Installer.View.MainWindow(Singleton.InstallViewModel);
            // Burn's target folder starts from the view model's install path, and the silent
            // install branch sets it again later.
            Singleton.BootModel.SetTargetFolderPath(Singleton.InstallViewModel.strInstallPath);
            Singleton.BootModel.SetWindowHandle(Singleton.View);

            // Later checks treat a negative value as the lower-version case and 0 as part of the
            // nothing-to-do case, while 1 matches neither.
            Singleton.InstallViewModel.nIsLatestVersion = 1;

            //get current version
            Singleton.strCurrentInstallVersion = Singleton.BootModel.GetBurnVariable("CurrentVersion");

            TOOL.Tool.DebugView("Run, CurrentInstallVersion = " + Singleton.strCurrentInstallVersion);

            // An uninstall launch gets the uninstall title and jumps to the uninstall page, and
            // every other action gets the install title. strProductName is the format argument in
            // both cases.
            if (Command.Action == LaunchAction.Uninstall)
            {
                Singleton.InstallViewModel.InstallerTitleString = string.Format((Singleton.View.TryFindResource("LAB_UNINSTALLATION_WELCOME") as string), strProductName);
                Singleton.InstallViewModel.nCurrentPageNumber = (int)VIEWMODEL.PageNumber.UninstallMode;
            }
            else
            {
                Singleton.InstallViewModel.InstallerTitleString = string.Format((Singleton.View.TryFindResource("LAB_INSTALL_WELCOME") as string), strProductName);
            }

            TOOL.CommandThread.tCheckFileIsEnableThread();
            TOOL.Tool.CheckIfREC3ThenClose();

            TOOL.Tool.DebugView("Run, Detect +");
            // Detection is requested before GetInstallState and CheckSameVersionIsExist run, and
            // the next call waits on a helper thread before those checks.
            Engine.Detect();
            TOOL.CommandThread.tWaitDetectFinishedThread();
            TOOL.Tool.DebugView("Run, Detect -");

            //detected this is second install
            bool bIsSecondInstallForRemove = TOOL.Tool.GetInstallState();
            TOOL.Tool.DebugView("Run() bIsSecondInstallForRemove :" + bIsSecondInstallForRemove);

            TOOL.Tool.CheckSameVersionIsExist();

            bool bCreateAppSuccessfully = false;
            // Because initiallyOwned is true, bCreateAppSuccessfully is true only when this
            // process created the mutex, and false if the name already exists. The Global\\ prefix
            // makes the name visible across sessions. Keeping the mutex in Singleton keeps it
            // referenced.
            Singleton.appMutex = new Mutex(true, "Global\\AssistCentralWixInstaller", out bCreateAppSuccessfully);

            TOOL.Tool.DebugView("Run() Global\\AssistCentralWixInstaller :" + bCreateAppSuccessfully);

            // Another instance holds the mutex. Without a second-install state, this instance
            // records 1, quits Burn and cancels. With that state, it records 2, switches to
            // update-uninstall mode and drives the uninstall through the window.
            if (!bCreateAppSuccessfully) //already have this program for installing
            {
                if (!bIsSecondInstallForRemove)
                {
                    Singleton.nCurrentInstallNumber = 1;
                    Engine.Quit(Singleton.BootModel.FinalResult);
                    TOOL.Tool.DebugView("Run -");
                    TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                    return;
                }
                else
                {
                    Singleton.nCurrentInstallNumber = 2;
                    Singleton.InstallViewModel.eUninstallModeState = VIEWMODEL.InstallModeState.UpdateUninstall;
                    Singleton.View.OnUninstallClick();

                    // This blocks until the dispatcher shuts down, so Engine.Quit only runs after
                    // the uninstall UI has finished.
                    System.Windows.Threading.Dispatcher.Run();

                    TOOL.Tool.DebugView("Run -");

                    Engine.Quit(Singleton.BootModel.FinalResult);

                    return;
                }
            }

            // A negative nIsLatestVersion shows the lower-version message and then cancels the
            // installer. Both calls receive the combined silent flag.
            if (Singleton.InstallViewModel.nIsLatestVersion < 0)  // strCurrentVersion > strInstallVersion
            {
                TOOL.Tool.DebugView("Lower Version Pop Message");
                TOOL.Tool.DebugView("IsLatestVersion, ending installer");

                TOOL.Tool.LowerVersionPopMessage(m_bSilent || Singleton.bSilentInstall, false);

                TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);

                TOOL.Tool.DebugView("Run -");
            }

            // bIsCanUpdate is true only when a major or minor update is enabled and bCanUpdate
            // returns true. It later selects the silent update path and suppresses the silent
            // install prompt.
            Boolean  bIsCanUpdate = false;
            if (Singleton.InstallViewModel.UpdateEnabled_Major || Singleton.InstallViewModel.UpdateEnabled_Minor)
            {
                if (TOOL.Tool.bCanUpdate() == false)
                {
                    TOOL.Tool.DebugView("Cancel update");
                    TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                    TOOL.Tool.DebugView("Run -");
                }
                else
                {
                    bIsCanUpdate = true;
                }
            }

            //if nothing to do, quit run
            if (Command.Action == LaunchAction.Install && (Singleton.InstallViewModel.nIsLatestVersion == 0 && Singleton.InstallViewModel.UninstallEnabled == true && Singleton.InstallViewModel.UpdateEnabled_Major == false && Singleton.InstallViewModel.UpdateEnabled_Minor == false))
            {
                // This covers an install launch where nIsLatestVersion is 0, uninstall is enabled
                // and neither update is enabled, so there is nothing to change.
                TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
            }

            //Silent install show message
            if (Singleton.bSilentInstall == true && (Command.Action == LaunchAction.Install) && bIsCanUpdate == false)
            {
                // The loop first asks whether to install, and any result other than No or NONE
                // accepts it. Otherwise a second window confirms the cancel. There, No or NONE
                // ends the loop without acceptance, and any other result shows the install
                // question again.
                MessageWindow messageWindow = null;
                bool bInstallAccepted = false;

                while(true)
                {
                    messageWindow = new MessageWindow(MessageWindow.MessageType.NONE);

                     String strBtn1 = Singleton.View.TryFindResource("LAB_INSTALL") as string;
                     String strBtn2 = Singleton.View.TryFindResource("LAB_IGNORE") as string;

                     String strTitle = string.Format((Singleton.View.TryFindResource("LAB_INSTALL_TITLE") as string), strProductName);
                     String strContent = string.Format((Singleton.View.TryFindResource("LAB_INSTALL_CONTENT") as string), strProductName) + "\r\n" + string.Format((Singleton.View.TryFindResource("LAB_INSTALL_CONTENT_1") as string), strProductName);

                    messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, strBtn2, strBtn1);
                    messageWindow.SetTitle(strTitle);
                    messageWindow.SetMessageContent(strContent);

                    // A window is given an owner only when the main window is active.
                    if (Singleton.View != null && Singleton.View.IsActive)
                    {
                        messageWindow.Owner = Singleton.View;
                    }

                     MessageWindow.Button eMessageResult = messageWindow.ShowDialogEx();
                     if (eMessageResult != MessageWindow.Button.No && eMessageResult != MessageWindow.Button.NONE)
                     {
                         bInstallAccepted = true;
                         break;
                     }

                    //not install 
                     MessageWindow messageWindow2 = new MessageWindow(MessageWindow.MessageType.NONE);

                     {
                         String strBackBtn = Singleton.View.TryFindResource("LAB_BACK") as string;
                         String strCancelBtn = Singleton.View.TryFindResource("LAB_INSTALL_CANCEL") as String;

                         String strCancelTitle = string.Format((Singleton.View.TryFindResource("LAB_CANCEL_INSTALL_TITLE") as string), strProductName);
                         String strCancelContent = string.Format((Singleton.View.TryFindResource("LAB_CANCEL_INSTALL_CONTENT") as string), strProductName) + "\r\n" + string.Format((Singleton.View.TryFindResource("LAB_CANCEL_INSTALL_CONTENT_1") as string), strProductName);

                         messageWindow2.SetBtn(MessageWindow.ButtonNum.TWO, strCancelBtn, strBackBtn);
                         messageWindow2.SetTitle(strCancelTitle);
                         messageWindow2.SetMessageContent(strCancelContent);
                         messageWindow2.SetUrlInfo("DorteRo", "https://www.dortero.com/support/download", true);

                         if (Singleton.View != null && Singleton.View.IsActive)
                         {
                             messageWindow2.Owner = Singleton.View;
                         }
                     }

                     MessageWindow.Button eMessageResult2 = messageWindow2.ShowDialogEx();
                     if (eMessageResult2 == MessageWindow.Button.No || eMessageResult2 == MessageWindow.Button.NONE)
                     {
                         break;
                     }
                }

                // This is reached only by leaving the loop from the cancel confirmation.
                if (!bInstallAccepted)
                {
                    TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                }
            }

            TOOL.Tool.SettingValue(@"SOFTWARE\DorteRo\AssistCentralInstall", "CheckIsInstallNow", "false");
            TOOL.Tool.SettingValue(@"SOFTWARE\DorteRo\AssistCentralInstall", "NumberInstallerOpen", "many");

            if (base.Command.Action == LaunchAction.Install &&
                (m_bSilent || Singleton.bSilentInstall)
                )
            {
                // A silent install ignores the path held by the view and uses GetOriginalPath. The
                // target folder is set again so Burn gets the new value.
                Singleton.InstallViewModel.strInstallPath = TOOL.Tool.GetOriginalPath();
                Singleton.BootModel.SetTargetFolderPath(Singleton.InstallViewModel.strInstallPath);

                // With an update available, settings are copied, the app and launcher processes
                // are ended, the state becomes Update and the update thread starts. Otherwise the
                // same handler as the install button runs.
                Singleton.InstallViewModel.nCurrentPageNumber = (int)VIEWMODEL.PageNumber.Installing;

                if (bIsCanUpdate == true)
                {
                    TOOL.RegistryTool.CopyAllSetting(true, 0);

                    // Each process name is tried both with and without the .exe suffix. Any failed
                    // kill shows a warning and calls CancelInstaller.
                    if (!TOOL.Tool.KillProcessesByName("AssistCentral.exe"))
                    {
                        TOOL.Tool.InstallWarningMessage();
                        TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                    }

                    if (!TOOL.Tool.KillProcessesByName("AssistCentral"))
                    {
                        TOOL.Tool.InstallWarningMessage();
                        TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                    }

                    if (!TOOL.Tool.KillProcessesByName("AssistCentralLauncher.exe"))
                    {
                        TOOL.Tool.InstallWarningMessage();
                        TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                    }

                    if (!TOOL.Tool.KillProcessesByName("AssistCentralLauncher"))
                    {
                        TOOL.Tool.InstallWarningMessage();
                        TOOL.Tool.CancelInstaller(m_bSilent || Singleton.bSilentInstall);
                    }

                    Singleton.eState = TOOL.InstallerState.Update;

                    TOOL.CommandThread.tUpdateAndInstallThread();
                }
                else
                {
                    TOOL.Tool.DebugView("[Run][OnInstallClick] +");
                    Singleton.View.OnInstallClick();
                    TOOL.Tool.DebugView("[Run][OnInstallClick] -");
                }

                // This blocks until the dispatcher shuts down. Engine.Quit then hands Burn the
                // final result.
                System.Windows.Threading.Dispatcher.Run();

                Thread.Sleep(2000);
                TOOL.Tool.DebugView("[Run]after Run()");
                Engine.Quit(Singleton.BootModel.FinalResult);
                TOOL.Tool.DebugView("Run -");
                TOOL.Tool.DebugView("Run -");
                return;
            }


            // On the interactive path the window drives every choice, and Burn quits with
            // FinalResult once the dispatcher loop ends.
            Singleton.View.Show();

            System.Windows.Threading.Dispatcher.Run();

            Engine.Quit(Singleton.BootModel.FinalResult);

            TOOL.Tool.DebugView("Run -");
        }

        /// <summary>
        /// Silent mode is checked only for Install actions. An argument equal to s or Silent,
        /// ignoring case, sets bSilentInstall and calls SafeModeInit(true). For example, SILENT
        /// with Install sets the flag, while with Uninstall it is only logged. Every argument is
        /// logged either way.
        /// </summary>
        protected override void OnStartup(StartupEventArgs args)
        {
            Singleton.bSilentInstall = false;

            base.Engine.Log(LogLevel.Standard, "OnStartup");

            LaunchAction eInstallAction = base.Command.Action;

            base.Engine.Log(LogLevel.Standard, "GetCommandAction => " + eInstallAction);

            foreach (var commandLineArg in base.Command.GetCommandLineArgs())
            {
                if (eInstallAction == LaunchAction.Install)
                {
                    if (commandLineArg.Equals("s", StringComparison.InvariantCultureIgnoreCase) ||
                        commandLineArg.Equals("Silent", StringComparison.InvariantCultureIgnoreCase))
                    {
                        Singleton.bSilentInstall = true;
                        TOOL.Tool.SafeModeInit(true);
                    } 
                }

                base.Engine.Log(LogLevel.Standard, "GetCommandLineArgs => " + commandLineArg);
            }

            base.OnStartup(args);
        }

    }

    /// <summary>
    /// Static state shared across the installer. Run assigns Model, Dispatcher, BootModel,
    /// InstallViewModel and View in that order, so code that reads them depends on Run having
    /// reached those assignments.
    /// </summary>
    public static class Singleton
    {
        /// <summary>
        /// Holds the mutex created in Run, and the static field keeps that object reachable.
        /// </summary>
        public static Mutex appMutex = null;
        public static Mutex appMutex4Up = null;
        public static Mutex selfcheck = null;
        /// <summary>
        /// Run sets this to 1 when another instance runs and this is not a second install, and to 2
        /// when it is.
        /// </summary>
        public static int nCurrentInstallNumber = 0;
        public static string strCurrentInstallVersion = "";

        public static string strAlreadyExistInstallVersion = "";

        public static RECentral4_Installer.VIEWMODEL.InstallViewModel InstallViewModel { get; set; }
        public static bool bIsDetectFinished = false;
        public static System.Windows.Threading.Dispatcher Dispatcher { get; set; }
        public static RECentral4_Installer.Models.DiaViewModel Model { get; set; }
        public static RECentral4_Installer.View.MainWindow View { get; set; }
        public static int nCurrentPageNumber { get; set; }
        public static BootstrapperApplicationModel BootModel { get; set; }

        public static InstallInfo cInstallInfo = new InstallInfo();
        public static DriverInfo cDriverInfo = new DriverInfo();

        public static Boolean bIsCheckFinished = false;
     
        public static RECentral4_Installer.TOOL.InstallerState eState = RECentral4_Installer.TOOL.InstallerState.None;

        public static bool bSilentInstall = false;

        public static bool bUserClick = true;

    }

    class Hresult
    {
        /// <summary>
        /// Follows the HRESULT sign rule: 0 and positive codes succeed, and any negative value,
        /// such as -1, fails.
        /// </summary>
        public static bool Succeeded(Int32 status)
        {
            return (status >= 0);
        }
    }
}
