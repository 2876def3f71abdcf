/*
 * Turns update listings from the Parser library into AVerUpdateInfoEx lists ordered by version.
 * Each Enum method asks a new CUpdateInfoParser for one update kind: application,
 * application-only, stream engine, gaming utility, driver or firmware. It copies each entry's
 * fields, and when ShowDownloadOnly is set it keeps only entries whose ShowDownload flag is true.
 * It then calls Sort, which orders the list newest first using CheckUpdateVersion's numeric,
 * part-by-part comparison. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;

using Parser;
namespace PortalInatallerdll
{
    public class UpdateHelper
    {

        /// <summary>
        /// Lists application updates for deviceName. Region, language and the beta flag go to the
        /// parser unchanged, and the result is sorted newest first.
        /// </summary>
        public List<AVerUpdateInfoEx> EnumRECentralVersion(string deviceName, string region, string language, bool IsBeta, bool ShowDownloadOnly)
        {
            CUpdateInfoParser parser = new CUpdateInfoParser();
            // A new parser is built on every call, so results are never cached between calls.
            List<Parser.UpdateInfo> lUpdateInfo = parser.ParseUpdateInfos(deviceName, Parser.UpdateType.AP_CHECK, IsBeta, region, language);
            List<AVerUpdateInfoEx> listVersion = new List<AVerUpdateInfoEx>();
            AVerUpdateInfoEx info;
            foreach (var item in lUpdateInfo)
            {
                info = new AVerUpdateInfoEx();
                // Entries are tagged with this library's UpdateType, not with the parser's enum of
                // the same name.
                info.InfoType = UpdateType.AP_CHECK;
                info.InfoName = deviceName;
                info.NewVersion = item.Version;
                info.ReleaseNote = item.ReleaseNote;
                info.UpdateLink = item.Link;
                info.IsBeta = item.IsBeta;
                info.IsNotify = item.ShowDownload;
                

                // ReleaseDate takes the entry's Type value as is.
                info.ReleaseDate = item.Type;
                info.DownloadLinkFtp = item.DownloadLinkFtp;
                info.DownloadLinkGlobal = item.DownloadLinkGlobal;
                info.Platform = item.Platform;
                info.DownloadName = item.DownloadName;
                info.eShowType = item.ShowType;


                // With ShowDownloadOnly set, entries with ShowDownload false are dropped, and each
                // kept version is also written to the console.
                if (ShowDownloadOnly)
                {
                    if (info.IsNotify)
                    {
                        Console.WriteLine(info.NewVersion);
                        listVersion.Add(info);
                    }
                }
                else
                {
                    listVersion.Add(info);
                }
            }
            // Sort reorders the list in place, so the same list object comes back ordered newest
            // first.
            Sort(listVersion);
            return listVersion;
        }

        /// <summary>
        /// Same as EnumRECentralVersion but queries AP_ONLY_CHECK; the entries are still tagged
        /// AP_CHECK, so callers cannot tell the two sources apart by InfoType.
        /// </summary>
        public List<AVerUpdateInfoEx> EnumRECentralApOnlyVersion(string deviceName, string region, string language, bool IsBeta, bool ShowDownloadOnly)
        {
            CUpdateInfoParser parser = new CUpdateInfoParser();
            List<Parser.UpdateInfo> lUpdateInfo = parser.ParseUpdateInfos(deviceName, Parser.UpdateType.AP_ONLY_CHECK, IsBeta, region, language);
            List<AVerUpdateInfoEx> listVersion = new List<AVerUpdateInfoEx>();
            AVerUpdateInfoEx info;
            foreach (var item in lUpdateInfo)
            {
                info = new AVerUpdateInfoEx();
                info.InfoType = UpdateType.AP_CHECK;
                info.InfoName = deviceName;
                info.NewVersion = item.Version;
                info.ReleaseNote = item.ReleaseNote;
                info.UpdateLink = item.Link;
                info.IsBeta = item.IsBeta;
                info.IsNotify = item.ShowDownload;

                info.ReleaseDate = item.Type;
                info.DownloadLinkFtp = item.DownloadLinkFtp;
                info.DownloadLinkGlobal = item.DownloadLinkGlobal;
                info.Platform = item.Platform;
                info.DownloadName = item.DownloadName;
                info.eShowType = item.ShowType;

                if (ShowDownloadOnly)
                {
                    if (info.IsNotify)
                    {
                        Console.WriteLine(info.NewVersion);
                        listVersion.Add(info);
                    }
                }
                else
                {
                    listVersion.Add(info);
                }
            }
            Sort(listVersion);
            return listVersion;
        }

        /// <summary>
        /// Lists stream engine updates tagged STREAM_ENGINE. Mapping, filtering and sorting match
        /// the application listing.
        /// </summary>
        public List<AVerUpdateInfoEx> EnumStreamEngineVersion(string deviceName, string region, string language, bool IsBeta, bool ShowDownloadOnly)
        {
            CUpdateInfoParser parser = new CUpdateInfoParser();
            List<Parser.UpdateInfo> lUpdateInfo = parser.ParseUpdateInfos(deviceName, Parser.UpdateType.STREAM_ENGINE, IsBeta, region, language);
            List<AVerUpdateInfoEx> listVersion = new List<AVerUpdateInfoEx>();
            AVerUpdateInfoEx info;
            foreach (var item in lUpdateInfo)
            {
                info = new AVerUpdateInfoEx();
                info.InfoType = UpdateType.STREAM_ENGINE;
                info.InfoName = deviceName;
                info.NewVersion = item.Version;
                info.ReleaseNote = item.ReleaseNote;
                info.UpdateLink = item.Link;
                info.IsBeta = item.IsBeta;
                info.IsNotify = item.ShowDownload;

                info.ReleaseDate = item.Type;
                info.DownloadLinkFtp = item.DownloadLinkFtp;
                info.DownloadLinkGlobal = item.DownloadLinkGlobal;
                info.Platform = item.Platform;
                info.DownloadName = item.DownloadName;
                info.eShowType = item.ShowType;


                // The same download-only filter as above, including the console echo of each kept
                // version.
                if (ShowDownloadOnly)
                {
                    if (info.IsNotify)
                    {
                        Console.WriteLine(info.NewVersion);
                        listVersion.Add(info);
                    }
                }
                else
                {
                    listVersion.Add(info);
                }
            }
            Sort(listVersion);
            return listVersion;
        }

        /// <summary>
        /// Lists gaming utility updates tagged GAMING_UTILITY. Mapping, filtering and sorting match
        /// the application listing.
        /// </summary>
        public List<AVerUpdateInfoEx> EnumGamingUtilityVersion(string deviceName, string region, string language, bool IsBeta, bool ShowDownloadOnly)
        {
            CUpdateInfoParser parser = new CUpdateInfoParser();
            List<Parser.UpdateInfo> lUpdateInfo = parser.ParseUpdateInfos(deviceName, Parser.UpdateType.GAMING_UTILITY, IsBeta, region, language);
            List<AVerUpdateInfoEx> listVersion = new List<AVerUpdateInfoEx>();
            AVerUpdateInfoEx info;
            foreach (var item in lUpdateInfo)
            {
                info = new AVerUpdateInfoEx();
                info.InfoType = UpdateType.GAMING_UTILITY;
                info.InfoName = deviceName;
                info.NewVersion = item.Version;
                info.ReleaseNote = item.ReleaseNote;
                info.UpdateLink = item.Link;
                info.IsBeta = item.IsBeta;
                info.IsNotify = item.ShowDownload;

                info.ReleaseDate = item.Type;
                info.DownloadLinkFtp = item.DownloadLinkFtp;
                info.DownloadLinkGlobal = item.DownloadLinkGlobal;
                info.Platform = item.Platform;
                info.DownloadName = item.DownloadName;
                info.eShowType = item.ShowType;


                if (ShowDownloadOnly)
                {
                    if (info.IsNotify)
                    {
                        Console.WriteLine(info.NewVersion);
                        listVersion.Add(info);
                    }
                }
                else
                {
                    listVersion.Add(info);
                }
            }
            Sort(listVersion);
            return listVersion;
        }


        /// <summary>
        /// Compares two dotted version strings. It returns 1 when the first is higher, -1 when it
        /// is lower, and 0 when they are equal. A null or empty input, a non-numeric part or an
        /// exception also gives -1, so -1 does not by itself mean "older".
        /// </summary>
        public int CheckUpdateVersion(string strNewVersion, string strOldVersion)
        {
            if (string.IsNullOrEmpty(strNewVersion) || string.IsNullOrEmpty(strOldVersion))
            {
                return -1;
            }

            string[] strNewList = strNewVersion.Split('.');
            string[] strOldList = strOldVersion.Split('.');

            try
            {
                // The longer version's part count drives the loop, and a part missing from the
                // shorter one counts as 0, e.g. "1.2.3" against "1.2" gives 1.
                for (int k = 0; k < Math.Max(strNewList.Length, strOldList.Length); k++)
                {
                    string strNewPart = k < strNewList.Length ? strNewList[k] : "0";
                    string strOldPart = k < strOldList.Length ? strOldList[k] : "0";
                    // A part containing 'x' or 'X' on either side is skipped, so "1.x.5" against
                    // "1.3.4" skips the second part and gives 1 from 5 > 4.
                    if ((!strNewPart.ToLower().Contains("x")) && (!strOldPart.ToLower().Contains("x")))
                    {
                        int nNew = -1;
                        int nOld = -1;
                        // Both parts must parse as int. "1.2b" against "1.3" passes the first part
                        // and then returns -1 at "2b", before any numbers are compared.
                        if (int.TryParse(strNewPart, out nNew) && int.TryParse(strOldPart, out nOld))
                        {

                            if (nNew > nOld)
                            {
                                return 1;
                            }
                            else if (nNew < nOld)
                            {
                                return -1;

                            }
                        }
                        else
                        {
                            return -1;
                        }

                    }
                }
                // Reached when every compared part is equal or skipped, so "1.2" against "1.2.0"
                // gives 0.
                return 0;
            }
            catch (Exception)
            {
            }
            // Reached only when the try block throws.
            return -1;
        }

        /// <summary>
        /// Sorts in place, newest NewVersion first, comparing the versions part by part.
        /// </summary>
        public bool Sort(List<AVerUpdateInfoEx> list)
        {
            if (list.Count >= 0)
            {
                // The arguments are swapped so that a newer y gives 1 and goes ahead of x. With x
                // "1.2" and y "1.10", CheckUpdateVersion("1.10", "1.2") is 1, so "1.10" comes
                // first. List.Sort is not stable, so entries with equal versions may change order.
                list.Sort((AVerUpdateInfoEx x, AVerUpdateInfoEx y) =>
                {
                    // Numbers, not text: "4.10" sorts before "4.9". Equal versions give 0.
                    return x.NewVersion == y.NewVersion ? 0 : CheckUpdateVersion(y.NewVersion, x.NewVersion);
                });

                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists driver updates tagged DR_CHECK. Unlike the application, stream engine and gaming
        /// utility listings, it does not write kept versions to the console.
        /// </summary>
        public List<AVerUpdateInfoEx> EnumDeviceDRVersion(string deviceName, string region, string language, bool IsBeta, bool ShowDownloadOnly)
        {
            CUpdateInfoParser parser = new CUpdateInfoParser();
            List<Parser.UpdateInfo> lUpdateInfo = parser.ParseUpdateInfos(deviceName, Parser.UpdateType.DR_CHECK, IsBeta, region, language);
            List<AVerUpdateInfoEx> listVersion = new List<AVerUpdateInfoEx>();
            AVerUpdateInfoEx info;
            foreach (var item in lUpdateInfo)
            {
                info = new AVerUpdateInfoEx();
                info.InfoType = UpdateType.DR_CHECK;
                info.InfoName = deviceName;
                info.NewVersion = item.Version;
                info.ReleaseNote = item.ReleaseNote;
                info.UpdateLink = item.Link;
                info.IsBeta = item.IsBeta;
                info.IsNotify = item.ShowDownload;
     

                info.ReleaseDate = item.Type;
                info.DownloadLinkFtp = item.DownloadLinkFtp;
                info.DownloadLinkGlobal = item.DownloadLinkGlobal;
                info.Platform = item.Platform;
                info.DownloadName = item.DownloadName;
                info.eShowType = item.ShowType;


                // Download-only filtering works as above, but without the console output.
                if (ShowDownloadOnly)
                {
                    if (info.IsNotify)
                    {
                        listVersion.Add(info);
                    }
                }
                else
                {
                    listVersion.Add(info);
                }
   
            }
            Sort(listVersion);
            return listVersion;
        }

        /// <summary>
        /// Lists firmware updates tagged FW_CHECK. Mapping, filtering and sorting match the driver
        /// listing, also without console output.
        /// </summary>
        public List<AVerUpdateInfoEx> EnumDeviceFWVersion(string deviceName, string region, string language, bool IsBeta, bool ShowDownloadOnly)
        {
            CUpdateInfoParser parser = new CUpdateInfoParser();
            List<Parser.UpdateInfo> lUpdateInfo = parser.ParseUpdateInfos(deviceName, Parser.UpdateType.FW_CHECK, IsBeta, region, language);
            List<AVerUpdateInfoEx> listVersion = new List<AVerUpdateInfoEx>();
            AVerUpdateInfoEx info;
            foreach (var item in lUpdateInfo)
            {
                info = new AVerUpdateInfoEx();
                info.InfoType = UpdateType.FW_CHECK;
                info.InfoName = deviceName;
                info.NewVersion = item.Version;
                info.ReleaseNote = item.ReleaseNote;
                info.UpdateLink = item.Link;
                info.IsBeta = item.IsBeta;
                info.IsNotify = item.ShowDownload;
           

                info.ReleaseDate = item.Type;
                info.DownloadLinkFtp = item.DownloadLinkFtp;
                info.DownloadLinkGlobal = item.DownloadLinkGlobal;
                info.Platform = item.Platform;
                info.DownloadName = item.DownloadName;
                info.eShowType = item.ShowType;

                // Download-only filtering works as above, with no console output.
                if (ShowDownloadOnly)
                {
                    if (info.IsNotify)
                    {
                        listVersion.Add(info);
                    }
                }
                else
                {
                    listVersion.Add(info);
                }
           
            }
            Sort(listVersion);
            return listVersion;
        }

        /// <summary>
        /// Returns a new empty list on every call, and nothing is added to it.
        /// </summary>
        public List<string> GenerateDownloadlist()
        {
            List<string> listDownload = new List<string>();
            return listDownload;
        }

    }
}
