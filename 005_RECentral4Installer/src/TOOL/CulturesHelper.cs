/*
 * Finds which UI languages the main window ships as merged resource dictionaries, picks one that
 * matches the logged-on user's locale, and strips every other language dictionary from the window.
 * The constructor does this work until it completes once per process; a static flag, set at the
 * end of the scan, guards it. The scan fills the static SupportedCultures list and writes the
 * choice to the settings' DefaultCulture. The locale comes from TryGetCurrentUserCulture, which
 * tries the user's registry hive, then HKCU, then DefaultCulture, and checks the result through
 * TryGetCultureInfo. ChangeCulture then removes the dictionaries that do not match.
 */
using RECentral4_Installer.View;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;

namespace RECentral4_Installer.TOOL
{
    public class CulturesHelper
    {
        private static List<CultureInfo> _supportedCultures = new List<CultureInfo>();
        /// <summary>
        /// The flag is static, so after one constructor finishes, later CulturesHelper instances
        /// neither rescan nor reapply cultures, and they do not add to the shared list.
        /// </summary>
        private static bool _isFoundInstalledCultures = false;
        private static string _culturesFolder = @"Culture";
        public static List<CultureInfo> SupportedCultures
        {
            get
            {
                return _supportedCultures;
            }
        }
        public CulturesHelper(MainWindow obj)
        {
            if (!_isFoundInstalledCultures)
            {
                Tool.DebugView("[CultureDebug][CulturesHelper+]");
                CultureInfo ci = new CultureInfo("");
                List<String> allCulturesXaml = new List<String>();
                List<ResourceDictionary> existsRD = obj.Resources.MergedDictionaries.ToList();
                foreach (ResourceDictionary rd in existsRD)
                {
                    // Any dictionary whose Source contains "Culture" counts as a language file,
                    // and the last segment of its URI is kept, such as "en-US.xaml".
                    if (rd.Source.ToString().Contains("Culture"))
                    {
                        String[] tmp = rd.Source.ToString().Split('/');
                        allCulturesXaml.Add(tmp[tmp.Length - 1]);
                    }
                }
                Tool.DebugView("[CultureDebug][CulturesHelper][existsRD.count]" + existsRD.Count);
                // DefaultCulture is seeded with en-US before the locale lookup. It is the value
                // TryGetCurrentUserCulture falls back to when the registry gives nothing, and the
                // result when no shipped culture matches.
                RECentral4_Installer.Properties.Settings.Default.DefaultCulture = new CultureInfo(@"en-US");
                {
                    String strCurrentLanguage = "";
                    Tool.DebugView("[CultureDebug][CulturesHelper][strCurrentLanguage init]");
                    if (!TryGetCurrentUserCulture(out strCurrentLanguage) || String.IsNullOrWhiteSpace(strCurrentLanguage))
                    {
                        Tool.DebugView("[CultureDebug][CulturesHelper][strCurrentLanguage] TryGetCurrentUserCulture fail");
                        strCurrentLanguage = CultureInfo.CurrentCulture.IetfLanguageTag;
                    }
                    Tool.DebugView("[CultureDebug][CulturesHelper][strCurrentLanguage]" + strCurrentLanguage);
                    foreach (String tmpCulture in allCulturesXaml)
                    {
                        try
                        {
                            // The file name minus ".xaml" is taken as the culture name, so
                            // "zh-TW.xaml" becomes "zh-TW". A name GetCultureInfo rejects raises
                            // CultureNotFoundException, which is an ArgumentException, so that
                            // file is skipped.
                            String strCulture = new DirectoryInfo(tmpCulture).Name.Replace(".xaml", "");
                            {
                                ci = CultureInfo.GetCultureInfo(strCulture);
                                if (ci != null)
                                {
                                    _supportedCultures.Add(ci);
                                    // This is a case-insensitive substring test, so a shipped "zh"
                                    // would also match a user locale of "zh-TW". When several
                                    // cultures match, the last one in dictionary order wins.
                                    // Example: with dictionaries en-US and zh-TW, a user locale of
                                    // "zh-TW" sets DefaultCulture to zh-TW, while "fr-FR" leaves
                                    // it at en-US.
                                    if (strCurrentLanguage.ToLower().Contains(ci.ToString().ToLower()))
                                    {
                                        RECentral4_Installer.Properties.Settings.Default.DefaultCulture = new CultureInfo(ci.ToString());
                                    }
                                }
                            }
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                    if (_supportedCultures.Count > 0 && RECentral4_Installer.Properties.Settings.Default.DefaultCulture != null)
                    {
                        ChangeCulture(RECentral4_Installer.Properties.Settings.Default.DefaultCulture, obj);
                    }
                    _isFoundInstalledCultures = true;
                }
            }
        }

        /// <summary>
        /// Keeps only the language dictionary whose Source contains the culture name plus ".xaml",
        /// compared case-insensitively, and removes every other one. A culture missing from
        /// SupportedCultures changes nothing. Removal is permanent for the window, so after one
        /// call the other languages are no longer in MergedDictionaries.
        /// </summary>
        public void ChangeCulture(CultureInfo culture, MainWindow obj)
        {
            Tool.DebugView("[CultureDebug][ChangeCulture]+");
            if (_supportedCultures.Contains(culture))
            {
                Tool.DebugView("[CultureDebug][ChangeCulture][Support] culture = " + culture.Name);
                // The loop walks a copy, so removing entries from the live MergedDictionaries does
                // not disturb the enumeration.
                List<ResourceDictionary> existsRD = obj.Resources.MergedDictionaries.ToList();
                foreach (ResourceDictionary rd in existsRD)
                {
                    if ((rd.Source.ToString().Contains("Culture")) && (!rd.Source.ToString().ToLower().Contains(culture.ToString().ToLower() + ".xaml")))
                    {
                        obj.Resources.MergedDictionaries.Remove(rd);
                    }
                }
            }
            Tool.DebugView("[CultureDebug][ChangeCulture]-");
        }

        public void settingCulture(CultureInfo culture)
        {
        }

        public CultureInfo getCulture()
        {
            return RECentral4_Installer.Properties.Settings.Default.DefaultCulture;
        }

        /// <summary>
        /// Returns true when a non-blank culture name was produced. TryGetCultureInfo's own result
        /// is ignored, so an unrecognised LocaleName still yields true, carrying the fallback
        /// culture's name. Any exception is logged and gives false with strLangs left empty.
        /// </summary>
        public bool TryGetCurrentUserCulture(out String strLangs)
        {
            strLangs = "";
            Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture] +");
            try
            {
                {
                    RegistryKey key = null;
                    try
                    {
                        // Reads the hive of the user that Tool.GetLoggedOnUserSID reports, so the
                        // answer follows that user rather than the account this process runs as.
                        // HKCU is tried only if this call throws or the key is absent.
                        key = Microsoft.Win32.Registry.Users.OpenSubKey(Tool.GetLoggedOnUserSID() + "\\Control Panel\\International", false);
                    }
                    catch (Exception ex)
                    {
                        Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture] Call GetLoggedOnUserSID Fail " + ex.Message);
                    }
                    Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture][A] " + (key != null));

                    if (key == null)
                    {
                        try
                        {
                            key = Registry.CurrentUser.OpenSubKey("Control Panel\\International", false);
                        }
                        catch (Exception ex)
                        {
                            Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture] Call CurrentUser Fail " + ex.Message);
                        }
                    }
                    Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture][B] " + (key != null));
                    String langs = "";

                    try
                    {
                        if (key != null)
                        {
                            langs = key.GetValue("LocaleName") as String;
                            key.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture] Get LocaleName Fail " + ex.Message);
                    }

                    Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture][C] langs =" + langs);
                    // An absent or non-string LocaleName arrives here as null or empty and is
                    // replaced by DefaultCulture, which the constructor seeded with en-US.
                    if (String.IsNullOrWhiteSpace(langs))
                    {
                        langs = RECentral4_Installer.Properties.Settings.Default.DefaultCulture.IetfLanguageTag;
                    }
                    Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture][D] langs =" + langs);
                    CultureInfo culture;
                    // A LocaleName that GetCultureInfo rejects falls back to the tag of
                    // CultureInfo.CurrentCulture, and strLangs becomes that culture's name.
                    TryGetCultureInfo(langs, CultureInfo.CurrentCulture.IetfLanguageTag, out culture);
                    Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture][E] culture.Name =" + culture.Name);
                    strLangs = culture.Name;
                }
            }
            catch (Exception ex)
            {
                Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture] exception : " + ex.Message);
            }
            Tool.DebugView("[CultureDebug][TryGetCurrentUserCulture] -");
            return (!String.IsNullOrWhiteSpace(strLangs));
        }

        /// <summary>
        /// Always assigns culture. It uses the requested code if that resolves and returns true;
        /// otherwise it tries DefaultCultureCode, then CultureInfo.CurrentCulture when the default
        /// is null or also unknown, and returns false. Only CultureNotFoundException is caught, so
        /// a null cultureCode throws ArgumentNullException to the caller.
        /// </summary>
        public bool TryGetCultureInfo(string cultureCode, string DefaultCultureCode, out CultureInfo culture)
        {
            try
            {
                culture = CultureInfo.GetCultureInfo(cultureCode);
                return true;
            }
            catch (CultureNotFoundException)
            {
                if (DefaultCultureCode == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                else
                {
                    try
                    {
                        culture = CultureInfo.GetCultureInfo(DefaultCultureCode);
                    }
                    catch (CultureNotFoundException)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                }
            }
            return false;
        }
    }
}
