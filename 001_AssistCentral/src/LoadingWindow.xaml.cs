using System.Windows;
using System.Windows.Controls;

namespace AssistCentral
{
    public partial class LoadingWindow : Window
    {
        public double dpiX = 1;
        public double dpiY = 1;

        public LoadingWindow()
        {
            InitializeComponent();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
        
        /// <summary>
        /// Centres over the main window. DPI factors of zero or below become 1 so the divisions
        /// stay valid, and any failure leaves the window where it is.
        /// </summary>
        public void ResetWindowLocation()
        {
            try
            {
                if (this.dpiX <= 0)
                {
                    this.dpiX = 1;
                }
                if (this.dpiY <= 0)
                {
                    this.dpiY = 1;
                }
                Point p = Application.Current.MainWindow.PointToScreen(new Point(0, 0));
                // PointToScreen gives device pixels, so only that point is divided by the DPI; the
                // actual sizes are already device-independent. Example with dpiX 1: main window at
                // x 200 and 800 wide, this window 400 wide. Left = 200 + 200 = 400.
                this.Left = p.X / this.dpiX + (Application.Current.MainWindow.ActualWidth - this.ActualWidth) / 2;
                this.Top = p.Y / this.dpiY + (Application.Current.MainWindow.ActualHeight - this.ActualHeight) / 2;
            }
            catch { }
        }
        
    }
}
