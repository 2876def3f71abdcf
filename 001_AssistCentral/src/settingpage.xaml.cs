using GATOOL;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AssistCentral
{
    /// <summary>
    /// SettingPage.xaml 的互動邏輯
    /// </summary>
    public partial class SettingPage : Page
    {
        /// <summary>
        /// Binds to the single SettingPageViewModel from Singleton, so settings edited here are the
        /// same instance the rest of the app reads.
        /// </summary>
        public SettingPage()
        {
            InitializeComponent();

            this.DataContext = Singleton.vmSettingPage;
        }

        /// <summary>
        /// Hyperlink 的 Click 事件處理常式。
        /// </summary>
        /// <param name="sender">事件來源。</param>
        /// <param name="e">事件資料。</param>
        private void OntbLearnMoreClick(object sender, RoutedEventArgs e)
        {
            // The handler swallows every exception, so a bad or unopenable link never takes down
            // the settings page.
            try
            {
                
                Hyperlink hLink = sender as Hyperlink;
                if (hLink != null)
                {
                    // Tag must be a non-blank string. It is passed to the shell as is, so a URL
                    // opens in the user's default handler.
                    if (hLink.Tag != null && hLink.Tag is string && !string.IsNullOrWhiteSpace(hLink.Tag.ToString()))
                    {
                        try
                        {
                            System.Diagnostics.Process.Start(hLink.Tag.ToString());
                        }
                        catch (Exception ex1)
                        {

                        }
                    }
                }

            }
            catch (Exception ex)
            {

            }
            
            
            
        }
    }
}
