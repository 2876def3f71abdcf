using System.Diagnostics;
using System.IO;

namespace AssistCentralLauncher
{
    /// <summary>
    /// Started at logon by the Run entry Assist Central writes before installing: starts
    /// AssistCentral.exe from this folder, elevated, so the recorded installs resume.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Process.Start(new ProcessStartInfo(Path.Combine(folder, "AssistCentral.exe"))
            {
                UseShellExecute = true,
                Verb = "runas",
                WorkingDirectory = folder
            });
        }
    }
}
