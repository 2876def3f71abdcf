using Microsoft.Win32;
using RECentral4_Installer.TOOL;
using Xunit;

namespace DorteRo.Tests
{
    /// <summary>
    /// The installer's registry work against Mono's registry (no logged-on user is found here, so
    /// the current user's hive is used).
    /// </summary>
    public class InstallerRegistryTests
    {
        [Fact]
        public void SettingsMoveToTheTemporaryKeyAndBack()
        {
            using (RegistryKey settings = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\WebInstaller"))
            {
                settings.SetValue("Language", "zh-TW");
                using (RegistryKey sub = settings.CreateSubKey("Device"))
                    sub.SetValue("Count", 2, RegistryValueKind.DWord);
            }

            Assert.True(RegistryTool.CopyAllSetting(true, 0));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller"));
            using (RegistryKey kept = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstallertmp\Device"))
                Assert.Equal(2, kept.GetValue("Count"));

            Assert.True(RegistryTool.CopyAllSetting(false, 0));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstallertmp"));
            using (RegistryKey restored = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller"))
                Assert.Equal("zh-TW", restored.GetValue("Language"));

            Assert.True(RegistryTool.DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\WebInstaller"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\WebInstaller"));
        }
    }
}
