using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace RECentral4_Installer.Models
{
    /// <summary>
    /// Gives the view access to the Burn engine.
    /// </summary>
    public class DiaViewModel
    {
        public DiaViewModel(BootstrapperApplication bootstrapper)
        {
            Bootstrapper = bootstrapper;
        }

        public BootstrapperApplication Bootstrapper { get; private set; }

        public Engine Engine
        {
            get { return Bootstrapper.Engine; }
        }
    }
}
