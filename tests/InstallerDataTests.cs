using System.IO;
using RECentral4_Installer;
using Xunit;

namespace DorteRo.Tests
{
    /// <summary>The space the installer asks for, read from the data file Burn writes beside it.</summary>
    public class InstallerDataTests
    {
        [Fact]
        public void InstalledSizeIsTheSumOverPackagesAndZeroWithoutTheFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Assert.Equal(0, BootstrapperApplicationModel.GetInstalledSize(folder));

            File.WriteAllText(Path.Combine(folder, "BootstrapperApplicationData.xml"),
                "<BootstrapperApplicationData xmlns=\"http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData\">" +
                "<WixBundleProperties DisplayName=\"Setup\" />" +
                "<WixPackageProperties Package=\"Driver\" InstalledSize=\"3000\" />" +
                "<WixPackageProperties Package=\"MainAP\" InstalledSize=\"5000000000\" />" +
                "</BootstrapperApplicationData>");
            Assert.Equal(5000003000, BootstrapperApplicationModel.GetInstalledSize(folder));
            Directory.Delete(folder, true);
        }
    }
}
