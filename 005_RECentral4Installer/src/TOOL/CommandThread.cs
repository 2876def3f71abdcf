using System.Threading;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using RECentral4_Installer.View;
using RECentral4_Installer.VIEWMODEL;

namespace RECentral4_Installer.TOOL
{
    /// <summary>
    /// The installer's background work: each runs on its own thread so the window keeps
    /// responding, except the wait for detection, which blocks its caller.
    /// </summary>
    public static class CommandThread
    {
        private static void Start(ThreadStart work, string strName)
        {
            new Thread(work) { IsBackground = true, Name = strName }.Start();
        }

        /// <summary>Checks that the framework the installer's UI needs is there.</summary>
        public static void tCheckFileIsEnableThread()
        {
            Start(() =>
            {
                Singleton.bIsCheckFinished = CheckDotNetVersion.IsDotNet45();
                Tool.DebugView("tCheckFileIsEnableThread, .NET 4.5 or later = " + Singleton.bIsCheckFinished);
            }, "CheckFile");
        }

        /// <summary>Blocks until Burn has reported DetectComplete.</summary>
        public static void tWaitDetectFinishedThread()
        {
            while (!Singleton.bIsDetectFinished)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>Starts the update or the install that Singleton.eState names.</summary>
        public static void tUpdateAndInstallThread()
        {
            Start(() =>
            {
                if (Singleton.eState == InstallerState.Update)
                    Singleton.View.UpdateMode();
                else if (Singleton.eState == InstallerState.Install)
                    Singleton.View.OnInstallClick();
            }, "UpdateAndInstall");
        }

        public static void tCommandThread(ICommand command, MainWindow view)
        {
            Start(() => command.Execute(view), "Command");
        }

        /// <summary>
        /// Waits for Burn to finish applying. A silent run or the old version's removal during an
        /// upgrade (install number 2) then ends; otherwise the window shows the complete page.
        /// </summary>
        public static void tCheckCompleteThread(MainWindow view, int nInstallNumber)
        {
            InstallViewModel vm = Singleton.InstallViewModel;
            vm.bIsApplyComplete = false;
            Start(() =>
            {
                while (!vm.bIsApplyComplete)
                {
                    Thread.Sleep(200);
                }
                Tool.DebugView("tCheckCompleteThread, FinalResult = " + Singleton.BootModel.FinalResult);
                if (Singleton.bSilentInstall || nInstallNumber == 2)
                {
                    if (nInstallNumber != 2)
                        Tool.SettingAfterFinished(vm.ePlannedAction != LaunchAction.Uninstall, true);
                    Singleton.Dispatcher.InvokeShutdown();
                    return;
                }
                vm.nCurrentPageNumber = vm.ePlannedAction == LaunchAction.Uninstall ? (int)PageNumber.UninstallComplete : (int)PageNumber.InstallComplete;
            }, "CheckComplete");
        }
    }
}
