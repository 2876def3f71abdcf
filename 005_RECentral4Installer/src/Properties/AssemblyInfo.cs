using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

// Burn finds the bootstrapper application by this attribute.
[assembly: BootstrapperApplication(typeof(RECentral4_Installer.CustomBootstrapperApplication))]
// The controls' default styles are in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
