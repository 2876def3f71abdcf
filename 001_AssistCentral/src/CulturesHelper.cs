/*
 * Finds the language dictionaries kept as XAML files in the RESOURCE\LANG folder beside the
 * application and swaps the matching compiled ResourceDictionary into the WPF application's merged
 * resources. InitCulturesHelper has to run first. It scans the folder for a fixed set of fourteen
 * culture tags, fills the shared _supportedCultures list, picks a default culture from the OS
 * culture with en-US as fallback, and applies that default. ChangeCulture and settingCulture act
 * only on cultures already in that list, so nothing switches before initialization.
 * GetSupportCulture rescans the folder on its own and pairs each culture it finds with a display
 * label taken from the resources currently loaded, while getCulture reports the DefaultCulture
 * setting that initialization writes.
 */
namespace AssistCentral
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using AssistCentral.VIEWMODEL;

    /// <summary>
    /// used to manage culture in application
    /// </summary>
    public class CulturesHelper
    {
        /// <summary>
        /// determines if program found all other instaled cultures;
        /// </summary>
        private static bool _isFoundInstalledCultures = false;

        /// <summary>
        /// culture folder name
        /// </summary>
        private static string _culturesFolder = "LANG";

        /// <summary>
        /// This list contains all supported cultures
        /// </summary>
        private static List<CultureInfo> _supportedCultures = new List<CultureInfo>();

        /// <summary>
        /// Gets list of all supported cultures that user can choose
        /// </summary>
        public static List<CultureInfo> SupportedCultures
        {
            get
            {
                // Returns the live list rather than a copy, so anything a caller adds or removes
                // also changes which cultures ChangeCulture accepts.
                return _supportedCultures;
            }
        }

        /// <summary>
        /// this should be done at the beginig of app start
        /// </summary>
        public static void InitCulturesHelper()
        {
            // find all available cultures
            var xamlList = Directory.GetFiles($@"{Singleton.strCurrentLocation}\RESOURCE\{_culturesFolder}").Where((s) => s.ToLower().EndsWith("xaml")).ToList();

            // find currentCulture ISO codes
            string currentCultureLang = CultureInfo.CurrentCulture.IetfLanguageTag;

            // Set to en-US before the scan so that en-US is the fallback when no file found
            // matches the OS culture. For example, an OS tag of de-AT matches none of the fixed
            // tags and leaves en-US. This overwrites whatever value the setting held before. If
            // the folder is missing, the GetFiles call above throws, and this method does not
            // catch the exception.
            Properties.Settings.Default.DefaultCulture = new CultureInfo("en-US");

            //add EN xaml File whatever is OS language
            var resultENxaml = xamlList.Where(x => x.Contains("en-US.xaml"));
            // The tags are checked in this fixed order, which also becomes the order of
            // _supportedCultures. Contains is case-sensitive here although the extension filter
            // above is not, so a file named EN-US.xaml passes the filter but is not picked up. If
            // several files contain the tag, only the first one that GetFiles returns is used.
            if (resultENxaml.Count() > 0)
            {
                setCulture(resultENxaml.FirstOrDefault(), currentCultureLang);
            }

            //add CN xaml File whatever is OS language
            var resultCNxaml = xamlList.Where(x => x.Contains("zh-CN.xaml"));
            if (resultCNxaml.Count() > 0)
            {
                setCulture(resultCNxaml.FirstOrDefault(), currentCultureLang);
            }

            //add Czech xaml File whatever is OS language
            var resultCZxaml = xamlList.Where(x => x.Contains("cs-CZ.xaml"));
            if (resultCZxaml.Count() > 0)
            {
                setCulture(resultCZxaml.FirstOrDefault(), currentCultureLang);
            }

            //add France xaml File whatever is OS language
            var resultFRxaml = xamlList.Where(x => x.Contains("fr-FR.xaml"));
            if (resultFRxaml.Count() > 0)
            {
                setCulture(resultFRxaml.FirstOrDefault(), currentCultureLang);
            }
            //add GR xaml File whatever is OS language
            var resultGRxaml = xamlList.Where(x => x.Contains("de-DE.xaml"));
            if (resultGRxaml.Count() > 0)
            {
                setCulture(resultGRxaml.FirstOrDefault(), currentCultureLang);
            }

            //add ITxaml File whatever is OS language
            var resultITxaml = xamlList.Where(x => x.Contains("it-IT.xaml"));
            if (resultITxaml.Count() > 0)
            {
                setCulture(resultITxaml.FirstOrDefault(), currentCultureLang);
            }

            //add JP xaml File whatever is OS language
            var resultJPxaml = xamlList.Where(x => x.Contains("ja-JP.xaml"));
            if (resultJPxaml.Count() > 0)
            {
                setCulture(resultJPxaml.FirstOrDefault(), currentCultureLang);
            }

            //add Netherland xaml File whatever is OS language
            var resultNLxaml = xamlList.Where(x => x.Contains("nl-NL.xaml"));
            if (resultNLxaml.Count() > 0)
            {
                setCulture(resultNLxaml.FirstOrDefault(), currentCultureLang);
            }

            //add Polish xaml File whatever is OS language
            var resultPLxaml = xamlList.Where(x => x.Contains("pl-PL.xaml"));
            if (resultPLxaml.Count() > 0)
            {
                setCulture(resultPLxaml.FirstOrDefault(), currentCultureLang);
            }

            //add Russia xaml File whatever is OS language
            var resultRUxaml = xamlList.Where(x => x.Contains("ru-RU.xaml"));
            if (resultRUxaml.Count() > 0)
            {
                setCulture(resultRUxaml.FirstOrDefault(), currentCultureLang);
            }

            //add ko-KR xaml File whatever is OS language
            var resultKOxaml = xamlList.Where(x => x.Contains("ko-KR.xaml"));
            if (resultKOxaml.Count() > 0)
            {
                setCulture(resultKOxaml.FirstOrDefault(), currentCultureLang);
            }

            //add Spanish xaml File whatever is OS language
            var resultESxaml = xamlList.Where(x => x.Contains("es-ES.xaml"));
            if (resultESxaml.Count() > 0)
            {
                setCulture(resultESxaml.FirstOrDefault(), currentCultureLang);
            }

            //add zh-TW xaml File whatever is OS language
            var resultTWxaml = xamlList.Where(x => x.Contains("zh-TW.xaml"));
            if (resultTWxaml.Count() > 0)
            {
                setCulture(resultTWxaml.FirstOrDefault(), currentCultureLang);
            }

            //add th-TH xaml File whatever is OS language
            var resultTHxaml = xamlList.Where(x => x.Contains("th-TH.xaml"));
            if (resultTHxaml.Count() > 0)
            {
                setCulture(resultTHxaml.FirstOrDefault(), currentCultureLang);
            }
            // select culture by default
            if (_supportedCultures.Count > 0 && Properties.Settings.Default.DefaultCulture != null)
            {
                // ChangeCulture loads only a culture that is in _supportedCultures. When the en-US
                // fallback is kept but no en-US.xaml was found, nothing is loaded and the
                // application keeps its existing resources.
                ChangeCulture(Properties.Settings.Default.DefaultCulture);
            }
        }


        /// <summary>
        /// get all culture from support location
        /// </summary>
        /// <param name="path">culture path</param>
        private static void setCulture(string path, string strCurrentLanguage )
        {
            if (!string.IsNullOrWhiteSpace(path))
            {
                // The culture is taken from the file name. GetCultureName throws for a name that
                // is not a known culture, and InitCulturesHelper does not catch this, so one badly
                // named matching file stops initialization.
                var cultureName = GetCultureName(path);

                if (cultureName != null)
                {
                    // The culture is added before the default check, so it enters the list whether
                    // or not it matches the OS. The list is never cleared, so each call of
                    // InitCulturesHelper appends again.
                    _supportedCultures.Add(cultureName);

                    // ToString of a CultureInfo yields its name, so this tests whether the
                    // lowercase tag appears inside the lowercase OS tag. Example: an OS tag of
                    // zh-TW gives zh-tw, which contains zh-tw but not zh-cn or en-us, so only the
                    // zh-TW file sets the default. If more than one file matched, the last one
                    // checked would win, because each match overwrites the setting.
                    if (strCurrentLanguage.ToLower().Contains(cultureName.ToString().ToLower()))
                    {
                        // A new CultureInfo is stored rather than the cached read-only one that
                        // went into the list. ChangeCulture's Contains check still finds it,
                        // because CultureInfo equality compares the name and CompareInfo, not the
                        // instance.
                        Properties.Settings.Default.DefaultCulture = new CultureInfo(cultureName.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// gets a culture name according to file name
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static CultureInfo GetCultureName(string path)
        {
            // DirectoryInfo.Name gives the last path segment, so ...\LANG\fr-FR.xaml yields
            // fr-FR.xaml, and removing .xaml leaves fr-FR. GetCultureInfo returns a cached
            // read-only instance and throws CultureNotFoundException for an unknown name.
            return CultureInfo.GetCultureInfo(new DirectoryInfo(path).Name.Replace(".xaml", ""));
        }

        /// <summary>
        /// switch culture in aplication
        /// </summary>
        /// <param name="culture"></param>
        public static void ChangeCulture(CultureInfo culture)
        {
            // Cultures not in the list are ignored without any error, and this includes every call
            // made before InitCulturesHelper has filled the list.
            if (_supportedCultures.Contains(culture))
            {
                // This relative URI is resolved by Application.LoadComponent as a component
                // compiled into the application, not the file on disk that the scan found. The
                // dictionary must therefore also be built into the application under the same
                // RESOURCE\LANG path.
                string partialPath = $@"\RESOURCE\{_culturesFolder}\{culture.Name}.xaml";

                ResourceDictionary resource = Application.LoadComponent(new Uri(partialPath, UriKind.Relative)) as ResourceDictionary;
                // The Source set here is only the file name, for example fr-FR.xaml, and it is
                // what the lookup below compares with the Source of dictionaries already merged.
                resource.Source = new Uri($"{culture.Name}.xaml", UriKind.Relative);

                // Finds a dictionary merged earlier for the same culture by comparing the Source
                // strings without regard to case.
                ResourceDictionary dict = ((App)Application.Current).Resources.MergedDictionaries
        .Where(item => item.Source.OriginalString.Equals(resource.Source.ToString(),
                                                         StringComparison.CurrentCultureIgnoreCase))
        .FirstOrDefault();

                // Removing the old copy and then adding the new one at the end keeps a single
                // dictionary per culture and makes it the last one merged. WPF searches merged
                // dictionaries from the last added backwards, so its keys win over those of
                // dictionaries merged earlier, including other cultures loaded by previous calls,
                // which stay merged.
                if (dict != null)
                {
                    ((App)Application.Current).Resources.MergedDictionaries.Remove(dict);
                }

                ((App)Application.Current).Resources.MergedDictionaries.Add(resource);
            }
        }

        /// <summary>
        /// Get Support Culture to View Model
        /// </summary>
        /// <returns></returns>
        public static List<CultureName> GetSupportCulture()
        {
            // Built without reading _supportedCultures, by rescanning the folder, and filled in
            // the same fixed tag order as initialization.
            List<CultureName> xSupportedCultures = new List<CultureName>();

            // Any exception is swallowed and the list built so far is returned. A missing folder
            // in the outer block yields an empty list, while an unknown culture name from
            // GetCultureName in the inner block returns only the cultures added before it.
            try
            {
                // Same scan as in InitCulturesHelper: the top-level files of the folder whose name
                // ends in xaml, in any letter case.
                var xamlList = Directory.GetFiles($@"{Singleton.strCurrentLocation}\RESOURCE\{_culturesFolder}").Where((s) => s.ToLower().EndsWith("xaml")).ToList();

                try
                {
                    //add EN xaml File whatever is OS language
                    var resultENxaml = xamlList.Where(x => x.Contains("en-US.xaml"));
                    if (resultENxaml.Count() > 0)
                    {
                        var item = resultENxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        // The display label is looked up as a resource key in the dictionaries
                        // currently loaded, so the names follow whatever ChangeCulture has merged.
                        // TryFindResource returns null when the key is absent, and the check below
                        // then leaves the culture out. Every tag below repeats this pattern with
                        // its own label key.
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_Global") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName ))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add CN xaml File whatever is OS language
                    var resultCNxaml = xamlList.Where(x => x.Contains("zh-CN.xaml"));
                    if (resultCNxaml.Count() > 0)
                    {
                        var item = resultCNxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_CHINA") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add Czech xaml File whatever is OS language
                    var resultCZxaml = xamlList.Where(x => x.Contains("cs-CZ.xaml"));
                    if (resultCZxaml.Count() > 0)
                    {
                        var item = resultCZxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_CZECH") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add France xaml File whatever is OS language
                    var resultFRxaml = xamlList.Where(x => x.Contains("fr-FR.xaml"));
                    if (resultFRxaml.Count() > 0)
                    {
                        var item = resultFRxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_FRANCE") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }
                    //add GR xaml File whatever is OS language
                    var resultGRxaml = xamlList.Where(x => x.Contains("de-DE.xaml"));
                    if (resultGRxaml.Count() > 0)
                    {
                        var item = resultGRxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_GERMANY") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add ITxaml File whatever is OS language
                    var resultITxaml = xamlList.Where(x => x.Contains("it-IT.xaml"));
                    if (resultITxaml.Count() > 0)
                    {
                        var item = resultITxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_ITALY") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add JP xaml File whatever is OS language
                    var resultJPxaml = xamlList.Where(x => x.Contains("ja-JP.xaml"));
                    if (resultJPxaml.Count() > 0)
                    {
                        var item = resultJPxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_JAPAN") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add Netherland xaml File whatever is OS language
                    var resultNLxaml = xamlList.Where(x => x.Contains("nl-NL.xaml"));
                    if (resultNLxaml.Count() > 0)
                    {
                        var item = resultNLxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_NETHERLANDS") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add Polish xaml File whatever is OS language
                    var resultPLxaml = xamlList.Where(x => x.Contains("pl-PL.xaml"));
                    if (resultPLxaml.Count() > 0)
                    {
                        var item = resultPLxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_POLAND") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add Russia xaml File whatever is OS language
                    var resultRUxaml = xamlList.Where(x => x.Contains("ru-RU.xaml"));
                    if (resultRUxaml.Count() > 0)
                    {
                        var item = resultRUxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_RUSSIA") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add ko-KR xaml File whatever is OS language
                    var resultKOxaml = xamlList.Where(x => x.Contains("ko-KR.xaml"));
                    if (resultKOxaml.Count() > 0)
                    {
                        var item = resultKOxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_SOUTH") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add Spanish xaml File whatever is OS language
                    var resultESxaml = xamlList.Where(x => x.Contains("es-ES.xaml"));
                    if (resultESxaml.Count() > 0)
                    {
                        var item = resultESxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_SPAIN") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                    //add zh-TW xaml File whatever is OS language
                    var resultTWxaml = xamlList.Where(x => x.Contains("zh-TW.xaml"));
                    if (resultTWxaml.Count() > 0)
                    {
                        var item = resultTWxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_TAIWAN") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }
                    //add th-TH xaml File whatever is OS language
                    var resultTHxaml = xamlList.Where(x => x.Contains("th-TH.xaml"));
                    if (resultTHxaml.Count() > 0)
                    {
                        var item = resultTHxaml.FirstOrDefault();
                        CultureName xCultureName = new CultureName();
                        xCultureName.oCultureInfo = GetCultureName(item);
                        xCultureName.strName = Application.Current.TryFindResource(@"LAB_THAILAND") as String;
                        if (!string.IsNullOrWhiteSpace(xCultureName.strName))
                        {
                            xSupportedCultures.Add(xCultureName);
                        }
                    }

                }
                catch
                {
                    //do nothing
                }
            }
            catch
            {
                //do nothing
            }

            // Never null. It is empty when the folder cannot be read or when no tag has both a
            // file and a non-blank label.
            return xSupportedCultures;
        }

        /// <summary>
        /// Setting project Culture
        /// </summary>
        public static void settingCulture(CultureInfo culture)
        {
            // Only swaps the resources and does not write the DefaultCulture setting, so in this
            // class getCulture keeps returning what initialization chose.
            ChangeCulture(culture);
        }

        /// <summary>
        /// Get culture info by selecet
        /// </summary>
        /// <returns></returns>
        public static CultureInfo getCulture()
        {
            // Returns the setting as InitCulturesHelper left it: either the OS-matched culture or
            // the en-US fallback, even when that fallback has no dictionary file.
            return Properties.Settings.Default.DefaultCulture;
        }
    }
}
