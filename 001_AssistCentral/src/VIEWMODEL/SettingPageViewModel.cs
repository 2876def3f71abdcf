using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace AssistCentral.VIEWMODEL
{
    /// <summary>
    /// The settings page: the language list and choice, and whether DetectBalloon checks for
    /// updates at logon.
    /// </summary>
    public class SettingPageViewModel : BasicViewModel
    {
        private List<ComboBoxItemData> m_oLanguageList;
        /// <summary>The supported languages: Content is the shown name, Tag the CultureInfo.</summary>
        public List<ComboBoxItemData> oLanguageList
        {
            get
            {
                if (m_oLanguageList == null)
                {
                    m_oLanguageList = CulturesHelper.GetSupportCulture().Select(x => new ComboBoxItemData { Content = x.strName, Tag = x.oCultureInfo }).ToList();
                }
                return m_oLanguageList;
            }
        }

        /// <summary>
        /// The current language; choosing one applies it and stores it as the Language value that
        /// Assist Central and DetectBalloon read at start.
        /// </summary>
        public ComboBoxItemData oSelectedLanguage
        {
            get { return oLanguageList.FirstOrDefault(x => ((CultureInfo)x.Tag).Name == Singleton.strCurrentLanguage); }
            set
            {
                if (value == null)
                    return;
                CultureInfo culture = (CultureInfo)value.Tag;
                CulturesHelper.settingCulture(culture);
                Singleton.strCurrentLanguage = culture.Name;
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\WebInstaller"))
                {
                    key.SetValue("Language", culture.Name);
                }
                OnPropertyChanged("oSelectedLanguage");
            }
        }

        public bool bIsAllowAutoDetect
        {
            get { return Singleton.bIsAllowAutoDetect; }
            set
            {
                Singleton.bIsAllowAutoDetect = value;
                OnPropertyChanged("bIsAllowAutoDetect");
            }
        }
    }
}
