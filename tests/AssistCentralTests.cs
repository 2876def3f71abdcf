using System;
using System.IO;
using System.IO.Compression;
using AssistCentral;
using Xunit;

namespace DorteRo.Tests
{
    /// <summary>
    /// The rules the device and task lists rest on, through DeviceControl with the catalogue
    /// stand-in (its shipped catalogue: OS ids 1-7, categories 10-90).
    /// </summary>
    public class AssistCentralTests
    {
        private static DeviceControl NewDeviceControl()
        {
            return new DeviceControl { controller = new DorteRoProductApi.Controller() };
        }

        [Fact]
        public void SoftwareIsKeptOnlyForTheRunningWindowsAndBitness()
        {
            var control = NewDeviceControl();
            Assert.True(control.CheckOsSupport(OS_ENUM.Windows_10_64, "5,6,7"));
            Assert.False(control.CheckOsSupport(OS_ENUM.Windows_10_64, "5,7"));
            Assert.True(control.CheckOsSupport(OS_ENUM.Windows_10_32, "5"));
            Assert.True(control.CheckOsSupport(OS_ENUM.Windows_11, "7"));
            Assert.True(control.CheckOsSupport(OS_ENUM.Windows_8_64, "4"));
            Assert.False(control.CheckOsSupport(OS_ENUM.Windows_7_64, "5,6,7"));
            Assert.False(control.CheckOsSupport(OS_ENUM.Windows_XP_Professional, "1,2,3,4,5,6,7"));
            Assert.False(control.CheckOsSupport(OS_ENUM.Windows_10_64, null));
        }

        [Fact]
        public void OsIdsAndCategoriesBecomeNames()
        {
            var control = NewDeviceControl();
            Assert.Equal("Win10x64,Win11", control.ReplaceIdToOsName("6,7"));
            Assert.Equal("", control.ReplaceIdToOsName("99"));
            Assert.Equal("Streaming Engine", control.GetProductName(new System.Collections.Generic.List<int> { 70 }));
            Assert.Equal("Gaming Utility", control.GetProductName(new System.Collections.Generic.List<int> { 57 }));
            Assert.Equal(" DriverFirmware", control.GetProductName(new System.Collections.Generic.List<int> { 10, 20 }));
            Assert.Equal("", control.GetProductName(new System.Collections.Generic.List<int> { 44 }));
        }

        [Fact]
        public void ShortPnpIdPrefersTheLongestKnownForm()
        {
            var control = NewDeviceControl();
            Assert.Equal("VEN_1461&DEV_0054&SUBSYS_00541461", control.GetShortPnpid(@"PCI\VEN_1461&DEV_0054&SUBSYS_00541461&REV_00\4&2F1B3C&0&00E0"));
            Assert.Equal("VID_07CA&PID_0553", control.GetShortPnpid(@"USB\VID_07CA&PID_0553&MI_00\7&1A2B3C4D&0&0000"));
            Assert.Equal("", control.GetShortPnpid(null));
        }

        [Fact]
        public void InstallerIsChosenForTheRunningWindows()
        {
            const string installers = "setup_win10x64.exe,setup_Windows 10 x86.exe,setup_win7x64.exe";
            Assert.Equal("setup_win10x64.exe", Tool.GetOsSupportVersion(OS_ENUM.Windows_10_64, installers));
            Assert.Equal("setup_Windows 10 x86.exe", Tool.GetOsSupportVersion(OS_ENUM.Windows_10_32, installers));
            Assert.Equal("setup_win7x64.exe", Tool.GetOsSupportVersion(OS_ENUM.Windows_7_64, installers));
            // No match gives "", so the caller falls back to the package's own name.
            Assert.Equal("", Tool.GetOsSupportVersion(OS_ENUM.Windows_11, installers));
            Assert.Equal("", Tool.GetOsSupportVersion(OS_ENUM.Windows_10_64, "setup.exe"));
        }

        [Fact]
        public void DownloadedFileChecks()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dortero-001-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "content"));
            string file = Path.Combine(folder, "content", "setup.exe");
            File.WriteAllText(file, "12345");
            Assert.True(Tool.CheckFileSizeIsCorrect(5, file));
            // An unknown size (a failed size query gives 0) or an empty file is not complete.
            Assert.False(Tool.CheckFileSizeIsCorrect(0, file));
            Assert.False(Tool.CheckFileSizeIsCorrect(6, file));
            Assert.False(Tool.CheckFileSizeIsCorrect(5, file + ".missing"));
            File.WriteAllText(file + ".empty", "");
            Assert.False(Tool.CheckFileSizeIsCorrect(5, file + ".empty"));

            string zip = Path.Combine(folder, "package.zip");
            ZipFile.CreateFromDirectory(Path.Combine(folder, "content"), zip);
            Assert.True(Tool.UnZip(zip, Path.Combine(folder, "out")));
            Assert.Equal("12345", File.ReadAllText(Path.Combine(folder, "out", "setup.exe")));
            Assert.False(Tool.UnZip(zip, Path.Combine(folder, "out")));
        }

        [Fact]
        public void StartedProgramIsNotBlockedByItsOwnOutput()
        {
            string marker = Path.Combine(Path.GetTempPath(), "dortero-001-" + Guid.NewGuid().ToString("N"));
            // More output than a pipe holds, then a mark that the program got to its end.
            Assert.True(Tool.ExecuteWithoutAnything("/bin/sh", "-c \"head -c 300000 /dev/zero | tr '\\0' ' ' >&2; touch " + marker + "\""));
            for (int i = 0; i < 100 && !File.Exists(marker); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
            File.Delete(marker);
        }

        [Fact]
        public void AnalyticsQueueRunsAgainAfterShutdownAndStart()
        {
            var dispatcher = new GATOOL.GaDelaySendingDispatcher { nSleepTime = 0 };
            dispatcher.Start();
            System.Threading.Thread.Sleep(200);
            dispatcher.Shutdown();
            dispatcher.Start();
            var ran = new System.Threading.ManualResetEventSlim();
            dispatcher.PostTask(() => ran.Set());
            Assert.True(ran.Wait(5000));
            dispatcher.Shutdown();
        }

        [Fact]
        public void ModifiedFlagOnAnItemWithoutContent()
        {
            var item = new ComboBoxItemData();
            item.bModified = true;
            Assert.Null(item.Content);
        }

        [Fact]
        public void WindowsBuildNumberDecidesWindows10And11()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                key.SetValue("CurrentBuild", "19045");
                OS_ENUM eWindows10 = new AverSystemInformation.SystemInfo().oOsInfo.eTag;
                Assert.Equal(Environment.Is64BitOperatingSystem ? OS_ENUM.Windows_10_64 : OS_ENUM.Windows_10_32, eWindows10);
                key.SetValue("CurrentBuild", "22631");
                Assert.Equal(OS_ENUM.Windows_11, new AverSystemInformation.SystemInfo().oOsInfo.eTag);
                key.DeleteValue("CurrentBuild");
            }
        }
    }
}

namespace DorteRo.Tests
{
    [Xunit.Collection("stand-ins")]
    public class AssistCentralNetworkTests
    {
        private readonly DownloadServerFixture server;

        public AssistCentralNetworkTests(DownloadServerFixture server)
        {
            this.server = server;
        }

        [Xunit.Fact]
        public void ConnectionCheckNeedsAnAnswer()
        {
            Xunit.Assert.True(AssistCentral.Tool.CheckInternetConnection(server.BaseUrl));
            Xunit.Assert.True(AssistCentral.Tool.CheckInternetConnection(server.BaseUrl + "missing.zip"));
            Xunit.Assert.False(AssistCentral.Tool.CheckInternetConnection("http://127.0.0.1:1/"));
        }
    }
}
