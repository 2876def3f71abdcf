/*
 * Shows a dialog built from the passed view model and records in nResult which button closed it: 1
 * for left, 0 for right, and -1 for cancel or any other close. ShowCustom resets nResult, shows
 * the dialog modally and returns the value; if ShowDialog throws, -1 is returned.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace AssistCentral
{
    /// <summary>
    /// MessageBoxWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public int nResult = -1;
        public MessageBoxWindow(VIEWMODEL.MessageBoxWindowViewModel _vm)
        {
            InitializeComponent();
            this.DataContext = _vm;
        }

        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            nResult = -1;
            this.Close();
        }
        private void OnLeftBtnClick(object sender, RoutedEventArgs e)
        {
            nResult = 1;
            this.Close();
        }
        private void OnRightBtnClick(object sender, RoutedEventArgs e)
        {
            nResult = 0;
            this.Close();
        }
        /// <summary>
        /// DragMove throws unless the left mouse button is down, and that exception is ignored.
        /// </summary>
        private void OnDragMoveEvent(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    this.DragMove();
                }
            }
            catch { }
        }
        
        public int ShowCustom()
        {
            nResult = -1;
            try
            {
                this.ShowDialog();
            }
            catch { }
            return nResult;
        }
    }
}
