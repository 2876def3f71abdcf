using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace RECentral4_Installer.View.WINDOWS
{
    /// <summary>
    /// The installer's message box: a title, a text, an optional link and one or two buttons.
    /// ShowDialogEx tells which button closed it (NONE when it was dismissed).
    /// </summary>
    public partial class MessageWindow : Window
    {
        public enum MessageType
        {
            NONE,
            WARNING
        }

        public enum ButtonNum
        {
            ONE,
            TWO
        }

        public enum Button
        {
            NONE,
            No,
            Yes
        }

        private Button eResult = Button.NONE;

        public MessageWindow(MessageType eType)
        {
            InitializeComponent();
            Title = eType == MessageType.WARNING ? "Assist Central" : "";
        }

        /// <summary>ONE shows a single button with the first text; TWO a declining and an accepting button.</summary>
        public void SetBtn(ButtonNum eNum, string strNoText, string strYesText)
        {
            if (eNum == ButtonNum.ONE)
            {
                YesButton.Content = strNoText;
                NoButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                YesButton.Content = strYesText;
                NoButton.Content = strNoText;
            }
        }

        public void SetTitle(string strTitle)
        {
            TitleText.Text = strTitle;
        }

        public void SetMessageContent(string strContent)
        {
            ContentText.Text = strContent;
        }

        public void SetUrlInfo(string strText, string strUrl, bool bVisible)
        {
            UrlRun.Text = strText;
            UrlLink.NavigateUri = new Uri(strUrl);
            UrlText.Visibility = bVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public Button ShowDialogEx()
        {
            ShowDialog();
            return eResult;
        }

        private void OnYesClick(object sender, RoutedEventArgs e)
        {
            eResult = Button.Yes;
            Close();
        }

        private void OnNoClick(object sender, RoutedEventArgs e)
        {
            eResult = Button.No;
            Close();
        }

        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
