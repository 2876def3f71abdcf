/*
 * Reads update descriptions and turns them into UpdateInfo objects, either from a local XML file
 * narrowed by region and language or from a product download service reached by HTTP POST. On the
 * XML path, ParseUpdateInfoElements picks a Region child, then a Language child beneath it, then
 * collects that node's UpdateInfo elements, falling back to the root's own UpdateInfo children;
 * TransformUpdateInfo then maps each element's attributes. On the HTTP path, form fields are built
 * from a country code and one or more tab codes, one POST is sent per tab, and each response is
 * cut at its first {"version" object and handed to ParseHTML. ParseHTML splits the text into
 * per-version JSON chunks, decodes each one and cleans its description. Static helpers compare
 * dotted version strings, and most failures are logged to the console and become null or an empty
 * or partial list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Web;
using System.Net;

namespace Parser
{
    /// <summary>
    /// Holds no instance state; each method works only on its arguments, files, the network, the
    /// environment and the process-wide ServicePointManager setting.
    /// </summary>
    public class CUpdateInfoParser
    {
        /// <summary>
        /// Returns the first Region child whose location attribute is non-empty and occurs inside
        /// region, for example location "US" inside region "en-US". Matching is a case-sensitive
        /// substring test. With an empty region or no match, the given node is returned unchanged,
        /// so the search stays at the current level.
        /// </summary>
        private XmlNode GetRegionNode(XmlNode node, string region)
        {
            if (!string.IsNullOrEmpty(region))
            {
                foreach (XmlNode child in node.SelectNodes("Region"))
                {
                    string locationRegion = ((XmlElement)child).GetAttribute("location");
                    // The emptiness test matters because every string contains the empty string,
                    // so a Region with no location attribute would otherwise match any region.
                    if (string.IsNullOrEmpty(locationRegion) == false && region.Contains(locationRegion))
                    {
                        node = child;
                        break;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Returns the first Language child whose language attribute equals language, ignoring
        /// case; otherwise returns the given node. A missing attribute reads as "" and never equals
        /// a non-empty language.
        /// </summary>
        private XmlNode GetLanguageNode(XmlNode node, string language)
        {
            if (string.IsNullOrEmpty(language) == false)
            {
                foreach (XmlNode child in node.SelectNodes("Language"))
                {
                    string locationLanguage = ((XmlElement)child).GetAttribute("language");
                    if (language.Equals(locationLanguage, StringComparison.OrdinalIgnoreCase))
                    {
                        node = child;
                        break;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Only direct UpdateInfo children are collected, in document order, because the XPath is
        /// relative; the result is empty rather than null when there are none.
        /// </summary>
        private List<XmlElement> GetUpdateInfoElements(XmlNode node)
        {
            List<XmlElement> updateInfoElements = new List<XmlElement>();

            // add all update info
            foreach (XmlNode child in node.SelectNodes("UpdateInfo"))
            {
                updateInfoElements.Add((XmlElement)child);
            }

            return updateInfoElements;
        }

        /// <summary>
        /// Returns null for an empty path, a document without a first child, or any exception;
        /// otherwise returns a list that can still be empty when neither the narrowed node nor the
        /// root has UpdateInfo children.
        /// </summary>
        public List<XmlElement> ParseUpdateInfoElements(string strXmlFilePath, string strCurRegion, string strCurLanguage)
        {
            try
            {
                if (string.IsNullOrEmpty(strXmlFilePath))
                {
                    return null;
                }

                // Comments, processing instructions and whitespace are dropped while loading, so
                // none of them can become the document's first child in place of the root element.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreProcessingInstructions = true;
                settings.IgnoreWhitespace = true;

                XmlDocument doc = new XmlDocument();
                XmlNode node = null;
                List<XmlElement> updateInfoElements = null;
                using (XmlReader reader = XmlReader.Create(strXmlFilePath, settings))
                {
                    // MoveToContent skips the XML declaration and leading non-content nodes, so
                    // after Load the document's first child is the root element, as the next lines
                    // expect.
                    reader.MoveToContent();
                    doc.Load(reader);
                    node = doc.FirstChild;	// it is xml-root node
                    if (node == null)
                    {
                        return null;
                    }

                    // Region is narrowed first and Language is then searched beneath whichever
                    // node was chosen, so a Language element is found only under the matched
                    // Region, or under the root when no region matched.
                    node = GetRegionNode(node, strCurRegion);
                    node = GetLanguageNode(node, strCurLanguage);

                    updateInfoElements = GetUpdateInfoElements(node);

                    if (node == null)
                    {
                        return null;
                    }

                    // Example: a Region matches but holds only Language children and none matches;
                    // node is then the Region, it has no UpdateInfo children, and the root's
                    // entries are returned instead.
                    if (updateInfoElements == null || updateInfoElements.Count == 0)
                    {
                        // global update info
                        updateInfoElements = GetUpdateInfoElements(doc.FirstChild);
                    }
                }

                return updateInfoElements;
            }
            catch (Exception e)
            {
                // A missing file, malformed XML or any other exception is logged here, and the
                // method falls through to return null.
                Console.WriteLine("ParseUpdateInfoElement is failed. ({0})", e.ToString());
            }

            return null;
        }
        /// <summary>
        /// xml is 0 and http is 1; ParseUpdateInfos compares them as ints, and http is its default.
        /// </summary>
        enum Version {xml, http };
        /// <summary>
        /// With nVersionNumber 0, reads the XML file; with 1, the default, treats the path as a
        /// local name or URL and goes through GetPostResult, where region plays no part. Any other
        /// number returns an empty list. The XML branch returns null when no elements are found,
        /// while the other branch returns a list that may be empty.
        /// </summary>
        [Obsolete("Method1 is deprecated", false)]
        public List<UpdateInfo> ParseUpdateInfos(string strXmlFilePath, string strCurRegion = null, string strCurLanguage = null, int nVersionNumber = (int)Version.http)
        {
            List<UpdateInfo> updateInfos = new List<UpdateInfo>();
        
           if(nVersionNumber == (int)Version.xml)
            {
                List<XmlElement>  updateInfoElements = ParseUpdateInfoElements(strXmlFilePath, strCurRegion, strCurLanguage);
                if (updateInfoElements == null || updateInfoElements.Count == 0)
                {
                    return null;
                }

                // transform xml element to updateinfo
                foreach (XmlElement element in updateInfoElements)
                {
                    UpdateInfo updateInfo = TransformUpdateInfo(element);
                    // TransformUpdateInfo yields null only when it throws, and such an element is
                    // skipped so that the remaining ones are still returned.
                    if (updateInfo != null)
                    {
                        updateInfos.Add(updateInfo);
                    }
                    
                }
            }
            else if((int)Version.http == nVersionNumber)
            {
                updateInfos = GetPostResult(strXmlFilePath, strCurLanguage);
            }
            

            return updateInfos;
        }

        /// <summary>
        /// Passes straight to the POST overload, which derives the tab codes from type and Beta
        /// instead of from a file name.
        /// </summary>
        public List<UpdateInfo> ParseUpdateInfos(string strDeviceName, UpdateType type, bool Beta = false, string strCurRegion = null, string strCurLanguage = null)
        {
            return GetPostResult(strDeviceName, type, Beta, strCurRegion , strCurLanguage);
        }

        /// <summary>
        /// Returns only the first UpdateInfo element in document order, or null when the list is
        /// null or empty.
        /// </summary>
        public XmlElement ParseUpdateInfoElement(string strXmlFilePath, string strCurRegion, string strCurLanguage)
        {
            List<XmlElement> updateInfoElements = ParseUpdateInfoElements(strXmlFilePath, strCurRegion, strCurLanguage);

            if (updateInfoElements != null && updateInfoElements.Count > 0)
            {
                return updateInfoElements[0];
            }

            return null;
        }

        /// <summary>
        /// Returns null for an empty path, for no matching element, or when the transform fails;
        /// otherwise converts the first selected element.
        /// </summary>
        public UpdateInfo ParseUpdateInfo(string strXmlFilePath, string strCurRegion = null, string strCurLanguage = null)
        {
            if (String.IsNullOrEmpty(strXmlFilePath))
            {
                return null;
            }

            XmlElement element = ParseUpdateInfoElement(strXmlFilePath, strCurRegion, strCurLanguage);
            if (element == null)
            {
                return null;
            }

            return TransformUpdateInfo(element);
        }
        #region redefined function belows

        /// <summary>
        /// Missing attributes read as "" from GetAttribute, so the string fields are empty rather
        /// than null. IsBeta becomes true only for the exact, case-sensitive value "Y". Any
        /// exception is logged and yields null.
        /// </summary>
        private UpdateInfo TransformUpdateInfo(XmlElement element)
        {
            try
            {
                UpdateInfo updateInfo = new UpdateInfo
                {
                    Type = element.GetAttribute("Type"),
                    Version = element.GetAttribute("NewestVersion"),
                    ReleaseNote = element.GetAttribute("ReleaseNote"),
                    Link = element.GetAttribute("Link")
                };

                string strBeta = element.GetAttribute("Beta");
                updateInfo.IsBeta = (string.IsNullOrEmpty(strBeta) == false && strBeta.Equals("Y"));

                return updateInfo;
            }
            catch (Exception e)
            {
                Console.WriteLine("TransformUpdateInfo is failed. ({0})", e.ToString());
            }

            return null;
        }

        public static bool CheckUpdateVersion(string strNewVersion, string strOldVersion)
        {
            if (string.IsNullOrEmpty(strNewVersion) || string.IsNullOrEmpty(strOldVersion))
            {
                return false;
            }
            

            string[] strNewVersionNumbers = strNewVersion.Split('.');
            int[] newVersionNumbers = new int[4];
            
            // Up to four parts are compared; a part that is not a number counts as 0.
            for (int i = 0; i < strNewVersionNumbers.Length && i < newVersionNumbers.Length; ++i)
            {
                int.TryParse(strNewVersionNumbers[i], out newVersionNumbers[i]);
            }

            string[] strOldVersionNumbers = strOldVersion.Split('.');
            int[] oldVersionNumbers = new int[4];
            for (int j = 0; j < strOldVersionNumbers.Length && j < oldVersionNumbers.Length; ++j)
            {
                int.TryParse(strOldVersionNumbers[j], out oldVersionNumbers[j]);
            }
            // check version number
            for (int i = 0; i < oldVersionNumbers.Length; ++i)
            {
                if (oldVersionNumbers[i] > newVersionNumbers[i])
                {
                    return false;
                }
                else if (oldVersionNumbers[i] < newVersionNumbers[i])
                {
                    return true;
                }
            }

            return false;
        }

        public static bool CheckIsNormalVersion(string strNewVersion, string strOldVersion)
        {
            if (string.IsNullOrEmpty(strNewVersion) || string.IsNullOrEmpty(strOldVersion))
            {
                return false;
            }


            string[] strNewVersionNumbers = strNewVersion.Split('.');
            int[] newVersionNumbers = new int[4];

            // Up to four parts are compared; a part that is not a number counts as 0.
            for (int i = 0; i < strNewVersionNumbers.Length && i < newVersionNumbers.Length; ++i)
            {
                int.TryParse(strNewVersionNumbers[i], out newVersionNumbers[i]);
            }

            string[] strOldVersionNumbers = strOldVersion.Split('.');
            int[] oldVersionNumbers = new int[4];
            for (int j = 0; j < strOldVersionNumbers.Length && j < oldVersionNumbers.Length; ++j)
            {
                int.TryParse(strOldVersionNumbers[j], out oldVersionNumbers[j]);
            }
            // check version number
            for (int i = 0; i < oldVersionNumbers.Length; ++i)
            {
                if(oldVersionNumbers[i] != newVersionNumbers[i])
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Maps an exact, case-sensitive culture name to the country_get form value; "ro" is
        /// accepted as well as "ro-RO". Any other input, null included, returns "", and that empty
        /// value is still posted.
        /// </summary>
        private string LanguageConverter(string input)
        {
            string text = "";
            if (input == "cs-CZ")
            {
                text = "tocofficial_cz";

            }
            else if (input == "de-DE")
            {
                text = "tocofficial_de";

            }
            else if (input == "en-US")
            {
                text = "tocofficial_en";

            }
            else if (input == "hu-HU")
            {
                text = "tocofficial_hu";

            }
            else if (input == "fr-FR")
            {
                text = "tocofficial_fr";

            }
            else if (input == "it-IT")
            {
                text = "tocofficial_it";

            }
            else if (input == "zh-TW")
            {
                text = "tocofficial_tw";

            }
            else if (input == "zh-CN")
            {
                text = "tocofficial_cn";

            }
            else if (input == "ro-RO" || input == "ro")
            {
                text = "tocofficial_ro";

            }
            else if (input == "ko-KR")
            {
                text = "tocofficial_kr";

            }
            else if (input == "es-ES")
            {
                text = "tocofficial_sp";

            }
            else if (input == "ru-RU")
            {
                text = "tocofficial_ru";

            }
            else if (input == "pt-PT")
            {
                text = "tocofficial_pt";

            }
            else if (input == "pl-PL")
            {
                text = "tocofficial_pl";

            }
            else if (input == "ja-JP")
            {
                text = "recentral_jp";

            }
            else if (input == "nl-NL")
            {
                text = "tocofficial_nl";
            }
            return text;
        }

        /// <summary>
        /// Tests for the substring "_beta"; ParseHTML calls it with the source name, which is
        /// either the device name or the file name.
        /// </summary>
        private bool IsBeta(string input)
        {
            if (input.Contains("_beta"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gives one tab code per known UpdateType. For AP_CHECK, AP_ONLY_CHECK, DR_CHECK and
        /// STREAM_ENGINE, beta chooses the alternate code; FW_CHECK and GAMING_UTILITY ignore beta.
        /// Any other type gives an empty list, and GetPostResult then sends no request and returns
        /// an empty list.
        /// </summary>
        private List<string> GetDriverTab(UpdateType type, bool beta)
        {
            List<string> resultTabs = new List<string>();

            if (type == UpdateType.AP_CHECK)
            {
                if (beta)
                {
                    resultTabs.Add("2");
                }
                else
                {
                    resultTabs.Add("1");
                }
            }
            else if (type == UpdateType.DR_CHECK)
            {
                if (beta)
                {
                    resultTabs.Add("7");
                }
                else
                {
                    resultTabs.Add("6");
                }
            }
            else if (type == UpdateType.FW_CHECK)
            {
                resultTabs.Add("3");
            }
            else if(type == UpdateType.AP_ONLY_CHECK)
            {
                if (beta)
                {
                    resultTabs.Add("2");
                }
                else
                {
                    resultTabs.Add("1");
                }
            }
            else if(type == UpdateType.STREAM_ENGINE)
            {
                if (beta)
                {
                    resultTabs.Add("9");
                }
                else
                {
                    resultTabs.Add("8");
                }            
            }
            else if(type == UpdateType.GAMING_UTILITY)
            {
                resultTabs.Add("10");
            }
            
            return resultTabs;
        }
        /// <summary>
        /// Chooses tab codes from a name, testing the patterns in order, so a name that contains
        /// "recentral_v4" is never tested for "_DR_". The "recentral_v4" case yields two codes and
        /// therefore two requests. Beta is detected here by "beta" without the underscore that
        /// IsBeta needs. A name that matches nothing yields no codes.
        /// </summary>
        private List<string> GetDriverTab(string input)
        {
            List<string> resultTabs = new List<string>();

            if (input.Contains("recentral_v4"))
            {
                if (input.Contains("beta"))
                {
                    resultTabs.Add("2");
                    resultTabs.Add("5");
                }
                else
                {
                    resultTabs.Add("1");
                    resultTabs.Add("4");
                }
            }
            else if (input.Contains("_DR_") )
            {
                if ( input.Contains("beta"))
                {
                    resultTabs.Add("7");
                }
                else
                {
                    resultTabs.Add("6");
                }
            }
            else if (input.Contains("FW"))
            {
                resultTabs.Add("3");
            }

            return resultTabs;
        }
        /// <summary>
        /// Removes up to length characters, clamped at the end of the string, and then inserts the
        /// replacement. Example: ("abc", 1, 5, "X") removes min(5, 2) = 2 characters to leave "a",
        /// then gives "aX".
        /// </summary>
        private string ReplaceAt(string str, int index, int length, string replace)
        {
            return str.Remove(index, Math.Min(length, str.Length - index))
                    .Insert(index, replace);
        }
        
        /// <summary>
        /// Counts the double quotes between the end of the "description" key and the "url" key.
        /// More than two means the value holds inner quotes, and quotes found inside the located
        /// range are then replaced with spaces, one character at a time so that offsets stay valid.
        /// Any exception, such as a key that is not found, is logged and the partly processed
        /// string is returned.
        /// </summary>
        private string RemoveDescriptionQuote(string input)
        {
            string str = input;
            int descriptionPos = str.IndexOf("\"description\"");
            int downloadPos = str.IndexOf("\"url\"");
            int quotecount = 0;
            try
            {
                for (int i = descriptionPos + "\"description\"".Length; i < downloadPos; i++)
                {
                    if (str[i] == '"')
                    {
                        quotecount = quotecount + 1;
                    }
                }

                if (quotecount > 2)
                {
                    int StartquotePos = str.IndexOf('"', descriptionPos + "\"description\"".Length, downloadPos - (descriptionPos + "\"description\"".Length));
                    int FirstquotePos = str.IndexOf('"', StartquotePos + "\"description\"".Length);
                    int EndquotePos = str.IndexOf("\"", FirstquotePos + 1);

                    for (int i = StartquotePos + 1; i < EndquotePos - 1; i++)
                    {
                        if (str[i] == '"')
                        {
                            str = ReplaceAt(str, i, 1, " ");
                        }
                    }
                }
            }catch(Exception e)
            {
                
                Console.WriteLine(e.Message);
            }
            return str;
        }

        /// <summary>
        /// Takes text that begins at a {"version" object and returns one UpdateInfo per decodable
        /// chunk. It first strips paragraph and span markup, in both plain and JSON-escaped forms,
        /// and squeezes out whatever lies between consecutive objects. It then records where each
        /// object starts and where the last one ends, and decodes each slice separately, so a bad
        /// entry loses only itself.
        /// </summary>
        private List<UpdateInfo> ParseHTML(string html, string srcstring)
        {
            List<UpdateInfo> updateInfos = new List<UpdateInfo>();
            string str = html;
            try
            {
                str = str.Replace("<p>", "");
                str = str.Replace("</p>", "");
                str = str.Replace("<\\/p>", "");
                str = str.Replace("<p\\/>", "");
                str = str.Replace("<p/>", "");
                // Example: `"}, {"` becomes `"}{"`. The lazy match stops at the first following
                // `{"`, and because . does not match newlines here, a separator that contains a
                // line break is left in place.
                str = Regex.Replace(str, "\"}(.*?){\"", "\"}{\"");
                str = Regex.Replace(str, "</?span( [^>]*|/)?>", "");

            }catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
            List<int> versionList = new List<int>();
            int index = 0;
            try
            {
                // Without any {"version" object there is nothing to split, and an empty list is
                // returned.
                index = str.IndexOf("{\"version\"");

                int indexend = -1;

                if (index >= 0)
                {
                    versionList.Add(index);
                }
                else
                {
                    Console.WriteLine("Not Found In GetDriverTab");
                    return updateInfos;
                }
                index = 0;
                // The loop bound only caps the work; the break ends it once no further object is
                // found. Each search starts past the previous match's key, so the same match is
                // never found twice.
                for (int i = 0; i < str.Length - 1; i++)
                {
                    indexend = str.IndexOf("{\"version\"", index + "{\"version\"".Length);
                    if (indexend == -1)
                    {

                        break;
                    }
                    versionList.Add(indexend);
                    index = indexend;
                }

                // Adding 2 places the final boundary just after the last `"}`, so the last chunk
                // keeps its closing brace.
                int versionLast = str.LastIndexOf("\"}");
                versionList.Add(versionLast + 2);
                if(versionList.Count <= 1)
                {
                    Console.WriteLine("Not Found In GetDriverTab");
                    return updateInfos;
                }
            }catch(Exception e)
            {
                Console.WriteLine(e.Message);
                return updateInfos;
            }
            index = 0;
            for(int j = 1; j < versionList.Count; j++)
            { 
                try
                {
            
                    string strDescription = "";
                    string strButtonInfo = "";

                    // Both callers cut the text so that it starts at {"version", which makes the
                    // first offset 0. Since index also starts at 0, each length equals the
                    // distance from one offset to the next.
                    string gstring = str.Substring(versionList[j-1], versionList[j] - index);
                    index = versionList[j];


                    strDescription = GetDescription(gstring);
                    // The raw description is removed before decoding so that quotes or markup
                    // inside it cannot break Json.Decode. It is cleaned separately below; an empty
                    // one has nothing to remove.
                    string newBuffer = strDescription == "" ? gstring : gstring.Replace(strDescription, "");

                    dynamic jsonData = System.Web.Helpers.Json.Decode(newBuffer);
                    string newVersion = jsonData.version_s;
                    // Spaces are dropped from version_s, so "4. 1.0" becomes "4.1.0". A missing or
                    // empty value throws in this or the next step, and the per-chunk catch skips
                    // that entry.
                    newVersion = newVersion.Replace(" ", "");
                    

                    // For a recentral_v4 source, only entries whose version starts with '4' are
                    // kept.
                    if (srcstring.Contains("recentral_v4") == true)
                    {
                        if (newVersion[0] != '4')
                            continue;
                    }
                    if (newBuffer == "")
                    {
                        continue;
                    }
                    // The comparison is against the literal text "null", so entries whose version
                    // field holds that text are skipped.
                    if (jsonData.version != "null")
                    {
                        strButtonInfo = jsonData.show_download;

                        // Line-break tags, in plain and escaped forms, become CRLF before entity
                        // decoding. Tags that appear only after HtmlDecode are removed by
                        // StripHTML without a line break, for example "A&lt;br&gt;B" becomes
                        // "A<br>B" and then "AB".
                        strDescription = strDescription.Replace("</br>", "\r\n");
                        strDescription = strDescription.Replace("<br>", "\r\n");
                        strDescription = strDescription.Replace("<br/>", "\r\n");
                        strDescription = strDescription.Replace("<br \\>", "\r\n");
                        strDescription = strDescription.Replace("<br />", "\r\n");
                        strDescription = strDescription.Replace("<\\/br>", "\r\n");
                        strDescription = strDescription.Replace("<br\\/>", "\r\n");
                        strDescription = strDescription.Replace("</span>", "");
                        strDescription = strDescription.Replace("<span>", "");
                        strDescription = strDescription.Replace("<\\/span>", "");
                        strDescription = strDescription.Replace("<\\/li>", "");
                        strDescription = strDescription.Replace("<\\li>", "");
                        strDescription = strDescription.Replace("</li>", "");
                        strDescription = strDescription.Replace("<li>", "");
                        strDescription = strDescription.Replace("</ol>", "");
                        strDescription = strDescription.Replace("<ol>", "");
                        strDescription = System.Net.WebUtility.HtmlDecode(strDescription);
                        strDescription = StripHTML(strDescription);
                        Console.WriteLine(jsonData.version);
                        Console.WriteLine(newVersion);
                        Console.WriteLine(strDescription);
                        Console.WriteLine(jsonData.url);
                        // Version comes from version_s, DownloadName from version, and Type from
                        // show_date.
                        UpdateInfo updateInfo = new UpdateInfo();
                        updateInfo.IsBeta = IsBeta(srcstring);
                        updateInfo.ReleaseNote = strDescription;
                        updateInfo.Version = newVersion;
                        updateInfo.DownloadName = jsonData.version;
                        updateInfo.Link = jsonData.url;
                        updateInfo.Type = jsonData.show_date;
                        updateInfo.DownloadLinkGlobal = jsonData.download_global;
                        updateInfo.DownloadLinkFtp = jsonData.download_ftp;
                        updateInfo.Platform = jsonData.os;

                        try
                        {
                            // A numeric show_download is cast straight to UpdateShowType; a C#
                            // cast from int accepts any value, named or not. Text that is not
                            // numeric falls back to SHOW_AND_SELECT.
                            int value = 1;

                            if (int.TryParse(strButtonInfo, out value))
                            {
                                try
                                {
                                    updateInfo.ShowType = (UpdateShowType)value;
                                }
                                catch
                                {
                                    updateInfo.ShowType = UpdateShowType.SHOW_AND_SELECT;
                                }
                            }
                            else
                                updateInfo.ShowType = UpdateShowType.SHOW_AND_SELECT;
                        }
                        catch
                        {
                            updateInfo.ShowType = UpdateShowType.SHOW_AND_SELECT;
                        }
                        // This is a substring test, so values such as "12" or "21" also turn
                        // ShowDownload on.
                        if (strButtonInfo.Contains("1") || strButtonInfo.Contains("2"))
                            updateInfo.ShowDownload = true;
                        else updateInfo.ShowDownload = false;
                        updateInfos.Add(updateInfo);
                    }
                    
                }
                catch(Exception e)
                {
                    // An error in one chunk is logged, and the loop moves on to the next chunk.
                    Console.WriteLine(e.Message);
                }
            }

            return updateInfos;
        }
        /// <summary>
        /// Returns the raw text between "description":" and the next "," followed by
        /// "download_global":"; for example, `"description":"Fix A","download_global":"x"` gives
        /// `Fix A`. JSON escapes such as \/ are left as they are. When either marker is missing,
        /// the whole input is returned unchanged.
        /// </summary>
        public string GetDescription(string strOriginalText)
        {
            string description = strOriginalText;
            try
            {
                // Look for the starting pattern
                int ixStartDescription = description.IndexOf("\"description\":\"");


                if (ixStartDescription != -1)
                {
                    int ixEndDescription = description.IndexOf("\",\"download_global\":\"", ixStartDescription);

                    if (ixEndDescription != -1)
                    {
                        // Get the start position of the content 
                        int start = ixStartDescription + "\"description\":\"".Length;

                        // calculate the length of the content
                        // this is used to obtain the content
                        int length = ixEndDescription - start;

                        // extract the content
                        description = description.Substring(start, length);
                    }
                }
            }
            catch
            {
            }

            return description;
        }
        /// <summary>
        /// Removes each shortest run from '&lt;' to the next '&gt;', so "a&lt;b&gt;c&lt;/b&gt;"
        /// becomes "ac". Because . does not match newlines, a tag split across lines stays.
        /// </summary>
        public static string StripHTML(string input)
        {
            return Regex.Replace(input, "<.*?>", String.Empty);
        }
        /// <summary>
        /// Sends one POST per tab code from GetDriverTab(type, Beta) and appends the parsed results
        /// in tab order. A response without {"version" adds nothing. Any exception ends the
        /// remaining requests but keeps the entries already gathered.
        /// </summary>
        private List<UpdateInfo> GetPostResult(string strDeviceName, UpdateType type, bool Beta = false, string strCurRegion = null, string strCurLanguage = null)
        {
            List<UpdateInfo> updateInfos = new List<UpdateInfo>();

            string url = "https://www.dortero.example/RECentral/recentral_product_downloads.php";
            // This is a process-wide setting: it stops the Expect: 100-continue handshake so that
            // the form body goes out with the request, and it applies to every later request in
            // the process.
            ServicePointManager.Expect100Continue = false;
            if (string.Equals(strCurLanguage, "zh-CN", StringComparison.InvariantCultureIgnoreCase))
            {
                url = "https://cn.dortero.example/RECentral/recentral_product_downloads.php";
            }
            // DORTERO_DOWNLOAD_URL, when set, points both hosts at another download server.
            url = Environment.GetEnvironmentVariable("DORTERO_DOWNLOAD_URL") ?? url;

            try
            {
                
                // The tab list is rebuilt for each check and index; it depends only on type and
                // Beta, so it is the same list each time.
                for ( int i = 0; i < GetDriverTab(type, Beta).Count; i++)
                {
                    bool bresults = false;
                    string str;
                    using (WebClient wc = new WebClient())
                    {
                        NameValueCollection parameters = new NameValueCollection();
                        parameters["country_get"] = LanguageConverter(strCurLanguage);
                        parameters["Drivertab"] = GetDriverTab(type, Beta)[i];
                        parameters["ProductID"] = strDeviceName;
                        parameters["ok"] = "送出表單";

                        // UploadValues posts the fields form-encoded and throws on an error
                        // status, which the outer catch handles. The body is decoded as UTF-8
                        // whatever the response declares.
                        byte[] response = wc.UploadValues(url, "POST", parameters);
                        //获得返回值  
                        str = Encoding.UTF8.GetString(response);

                        int index = str.IndexOf("{\"version\"");
                        if (index >= 0)
                        {
                            str = str.Substring(index, str.Length - index);
                            bresults = true;
                        }
                        else
                            bresults = false;
                    }

                    if (bresults)
                    {
                        updateInfos.AddRange(ParseHTML(str, strDeviceName));
                    }

                }
            }catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return updateInfos;
        }
        /// <summary>
        /// A name without "http" is read as a local file; otherwise the fixed base address is
        /// stripped and the product ID is taken from the text before the first underscore. Example:
        /// "recentral_v4_beta.xml" gives product ID "recentral", renamed to "RECentral 4", with
        /// tabs "2" and "5". That makes two POSTs, and IsBeta marks the results as beta.
        /// </summary>
        private List<UpdateInfo> GetPostResult(string filePath, string Language)
        {
            List<UpdateInfo> updateInfos = new List<UpdateInfo>();

            // The test is a case-sensitive substring check, so any local path that contains "http"
            // takes the network branch.
            if (filePath.Contains("http") == false)
            {
                int index = -1;
                string html = "";
                try
                {
                    if (filePath.Contains("_"))
                    {
                        // The local data file is derived from the name, so "x_update.xml" reads
                        // "x_test.html". A name without an underscore leaves html empty. The
                        // Substring below then throws, and an empty list is returned.
                        html = System.IO.File.ReadAllText(filePath.Replace(".xml", ".html").Replace("_update","_test"));
                    }
                    // When the file holds no {"version", index is -1 and Substring throws; the
                    // catch then logs the error and an empty list is returned.
                    index = html.IndexOf("{\"version\"");
                    html = html.Substring(index, html.Length - index);

                    updateInfos.AddRange(ParseHTML(html, filePath));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
            else
            {
                // Only an exact match of the base prefix is removed. Any other URL keeps its full
                // text, and everything before its first underscore becomes the product ID.
                if (filePath.Contains("https") == true)
                {
                    filePath = filePath.Replace("https://www.dortero.example/RECentral/", "");
                }
                else
                    filePath = filePath.Replace("http://www.dortero.example/RECentral/", "");

                //ㄧ般資料下載
                string url = "https://www.dortero.example/RECentral/recentral_product_downloads.php";
                ServicePointManager.Expect100Continue = false;
                if (string.Equals(Language, "zh-CN", StringComparison.InvariantCultureIgnoreCase))
                {
                    url = "https://cn.dortero.example/RECentral/recentral_product_downloads.php";
                }
                url = Environment.GetEnvironmentVariable("DORTERO_DOWNLOAD_URL") ?? url;

                string productId = "";
                try
                {

                    if (filePath.Contains("_"))
                    {
                        int ixUnderline = filePath.IndexOf("_");

                        productId = filePath.Substring(0, ixUnderline);
                    }
                    else
                    {
                        return updateInfos;
                    }

                    if (productId == "recentral")
                    {
                        productId = "RECentral 4";
                    }
                    // A name that begins with an underscore leaves an empty product ID, and no
                    // request is made.
                    if(string.IsNullOrWhiteSpace(productId))
                    {
                        return updateInfos;
                    }
                    // Tab codes come from the stripped name, so a name that matches no pattern
                    // sends no request and returns an empty list.
                    for (int i = 0; i < GetDriverTab(filePath).Count; i++)
                    {
                        bool bresults = false;
                        string str;
                        using (WebClient wc = new WebClient())
                        {
                            NameValueCollection parameters = new NameValueCollection();
                            parameters["country_get"] = LanguageConverter(Language);
                            parameters["Drivertab"] = GetDriverTab(filePath)[i];
                            parameters["ProductID"] = productId;
                            parameters["ok"] = "送出表單";

                            byte[] response = wc.UploadValues(url, "POST", parameters);
                            //获得返回值  
                            str = Encoding.UTF8.GetString(response);

                            int index = str.IndexOf("{\"version\"");
                            if (index >= 0)
                            {
                                str = str.Substring(index, str.Length - index);
                                bresults = true;
                            }
                            else
                                bresults = false;
                        }

                        if (bresults)
                        {
                            // The stripped name is passed on so that IsBeta and the recentral_v4
                            // version filter in ParseHTML can read it.
                            updateInfos.AddRange(ParseHTML(str, filePath));
                        }


                    }
                }
                catch (Exception e)
                {
                    // A failed request or parse ends the remaining tabs; entries added by earlier
                    // tabs are still returned.
                    Console.WriteLine(e.Message);
                }
            }
            return updateInfos;
        }

        #endregion
    }
}
