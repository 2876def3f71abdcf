/*
 * Builds the list of offered cultures from the XAML file names under RESOURCE\LANG in the working
 * directory and merges one culture's dictionary into the application resources. The constructor
 * picks a start culture, en-US unless a file's culture name appears in the OS language tag, and
 * stores it in the application settings, where getCulture reads it back. ChangeCulture does the
 * actual merge and is reused by settingCulture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

namespace DetectBalloon
{
    /// <summary>
    /// Scans the bundled culture dictionaries and merges the one for the chosen culture into the
    /// application resources. Singleton holds the shared instance.
    /// </summary>
    public class LanguageSetting
    {
        /// <summary>
        /// Static and declared above m_langRes: static initializers run in text order, so this list
        /// exists before the shared instance's constructor fills it. Each further instance appends
        /// its cultures here again.
        /// </summary>
        private static List<CultureInfo> _supportedCultures = new List<CultureInfo>();
        private string m_strCultureFolder = @"RESOURCE\CULTURES";
        private string _culturesFolder = "LANG";
        private static LanguageSetting m_langRes = new LanguageSetting();
        public static LanguageSetting Singleton
        {
            get { return m_langRes; }
        }

        private bool m_bisFoundInstalledCultures;
        private List<CultureInfo> m_listSupportCultures = new List<CultureInfo>();
        public List<CultureInfo> SupportCultures
        {
            get { return m_listSupportCultures; }
        }

        public LanguageSetting()
        {
            if (m_bisFoundInstalledCultures == false)
            {
                CultureInfo tempCulture = new CultureInfo("");
                var filenames = Directory.GetFiles(string.Format(@"{0}\RESOURCE\{1}", Directory.GetCurrentDirectory(), _culturesFolder)).Where(s => s.ToLower().EndsWith("xaml")).ToList();
                string strOSLanguage = CultureInfo.CurrentCulture.IetfLanguageTag;
                string strOldUserSettingCulture = "";
                if (DetectBalloon.Properties.Settings.Default.DefaultCulture != null)
                    strOldUserSettingCulture = DetectBalloon.Properties.Settings.Default.DefaultCulture.Name;

                DetectBalloon.Properties.Settings.Default.DefaultCulture = new CultureInfo("en-US");

                foreach (string file in filenames)
                {
                    try
                    {
                        // A name that is no known culture throws CultureNotFoundException, an
                        // ArgumentException, so the catch below skips that file.
                        tempCulture = CultureInfo.GetCultureInfo(new DirectoryInfo(file).Name.Replace(".xaml", ""));
                        if (tempCulture != null)
                        {
                            _supportedCultures.Add(tempCulture);
                            m_listSupportCultures.Add(tempCulture);
                            // Substring test on lower-cased text: the OS tag "zh-tw" matches a
                            // file "zh-TW.xaml", and a file "zh" would match it too. Later hits
                            // overwrite earlier ones, so the last match in file order wins; with
                            // no match the en-US default stays.
                            if (strOSLanguage.ToLower().Contains(tempCulture.ToString().ToLower()))
                            {
                                DetectBalloon.Properties.Settings.Default.DefaultCulture = new CultureInfo(tempCulture.ToString());
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                // When the chosen culture has no file, for example en-US without an en-US.xaml,
                // ChangeCulture returns false and nothing is merged.
                if (_supportedCultures.Count > 0 && DetectBalloon.Properties.Settings.Default.DefaultCulture != null)
                    ChangeCulture((DetectBalloon.Properties.Settings.Default.DefaultCulture));
                m_bisFoundInstalledCultures = true;
            }
        }

        /// <summary>
        /// Set Default User Language
        /// </summary>
        public bool ChangeCulture(CultureInfo culture)
        {
            if (_supportedCultures.Contains(culture))
            {
                string resourcePath = String.Format(@"{0}\RESOURCE\{1}\{2}.xaml", Directory.GetCurrentDirectory(), _culturesFolder, culture.Name);
                string localXamlPath = @"\RESOURCE\" + _culturesFolder + "\\" + culture.Name + ".xaml";
                // LoadComponent reads the dictionary compiled into the application; the files on
                // disk only decide which cultures are offered.
                ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri(localXamlPath, UriKind.Relative)) as ResourceDictionary;
                resourceDictionary.Source = new Uri(culture.Name + ".xaml", UriKind.Relative);
                // Replacing rather than stacking keeps one dictionary per culture, and adding it
                // last lets its keys win over another culture's dictionary still merged, because
                // WPF searches merged dictionaries from the end.
                var oldDict = ((App)Application.Current).Resources.MergedDictionaries.Where(item => item.Source.OriginalString.Equals(resourceDictionary.Source.ToString(), StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (oldDict != null)
                    ((App)Application.Current).Resources.MergedDictionaries.Remove(oldDict);
                ((App)Application.Current).Resources.MergedDictionaries.Add(resourceDictionary);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Apply User Setting
        /// </summary>
        public void settingCulture(CultureInfo culture)
        {
            ChangeCulture(culture);
        }

        /// <summary>
        /// Get User Setting
        /// </summary>
        public CultureInfo getCulture()
        {
            return Properties.Settings.Default.DefaultCulture;
        }
    }

}
