using AssistCentral.TOOL;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace AssistCentral
{
    public partial class ApCheckingWindow : Window
    {
        public double dpiX = 1;
        public double dpiY = 1;

        public ApCheckingWindow()
        {
            InitializeComponent();
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
        
        /// <summary>
        /// Centres this window over the application's main window. DPI factors of zero or below are
        /// reset to 1, so the division below never divides by zero or flips sign. Any failure, such
        /// as there being no main window yet, leaves the position unchanged.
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
                // actual sizes are already device-independent. Example: main window at screen x 200
                // and 800 wide, this window 400 wide, dpiX 2. Left = 200/2 + (800-400)/2 = 300.
                this.Left = p.X / this.dpiX + (Application.Current.MainWindow.ActualWidth - this.ActualWidth) / 2;
                this.Top = p.Y / this.dpiY + (Application.Current.MainWindow.ActualHeight - this.ActualHeight) / 2;
            }
            catch { }
        }

    }
}
