using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace RECentral4_Installer
{
    /// <summary>
    /// Drives Burn for the view model: bundle variables, plan then apply, and the exit code
    /// handed to Engine.Quit.
    /// </summary>
    public class BootstrapperApplicationModel
    {
        /// <summary>The bundle variable that holds the install folder.</summary>
        public const string InstallFolderVariable = "InstallFolder";

        private IntPtr hwnd = IntPtr.Zero;

        public BootstrapperApplicationModel(BootstrapperApplication bootstrapperApplication)
        {
            BootstrapperApplication = bootstrapperApplication;
        }

        public BootstrapperApplication BootstrapperApplication { get; private set; }

        public int FinalResult { get; set; }

        public string GetBurnVariable(string name)
        {
            return BootstrapperApplication.Engine.StringVariables.Contains(name) ? BootstrapperApplication.Engine.StringVariables[name] : "";
        }

        public void SetBurnVariable(string name, string value)
        {
            BootstrapperApplication.Engine.StringVariables[name] = value;
        }

        public void SetTargetFolderPath(string path)
        {
            SetBurnVariable(InstallFolderVariable, path);
        }

        /// <summary>The window is not shown yet, so its handle is created here for Apply.</summary>
        public void SetWindowHandle(Window view)
        {
            hwnd = new WindowInteropHelper(view).EnsureHandle();
        }

        /// <summary>Plans the action; the view model applies it when planning completes.</summary>
        public void PlanAction(LaunchAction action)
        {
            BootstrapperApplication.Engine.Plan(action);
        }

        public void ApplyAction()
        {
            BootstrapperApplication.Engine.Apply(hwnd);
        }

        /// <summary>
        /// The packages' installed size in bytes, summed from the BootstrapperApplicationData.xml
        /// that Burn puts in the given folder; 0 when the file is not there.
        /// </summary>
        public static long GetInstalledSize(string folder)
        {
            string file = Path.Combine(folder, "BootstrapperApplicationData.xml");
            if (!File.Exists(file))
                return 0;
            XNamespace ns = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
            return XDocument.Load(file).Root.Elements(ns + "WixPackageProperties").Sum(p => (long?)p.Attribute("InstalledSize") ?? 0);
        }

        public void LogMessage(string message)
        {
            BootstrapperApplication.Engine.Log(LogLevel.Standard, message);
        }
    }
}
