using PortalInatallerdll;
using System.Windows;
using System.Windows.Controls;

namespace AssistCentral
{
    /// <summary>
    /// ComputerInfoPage.xaml 的互動邏輯
    /// </summary>
    public partial class ComputerInfoPage : Page
    {
        /// <summary>
        /// The DataContext is the shared view model from Singleton, so every ComputerInfoPage
        /// instance shows the same state.
        /// </summary>
        public ComputerInfoPage()
        {
            InitializeComponent();

            this.DataContext = Singleton.vmComputerInfoPage;
        }
    }
}
