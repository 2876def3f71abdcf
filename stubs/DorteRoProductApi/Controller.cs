// Stand-in for the maker's web catalogue client (DorteRoProductApi). It answers from a catalogue
// of JSON files in the folder named by DORTERO_CATALOG, else the "catalog" folder beside this
// assembly: SupportList.txt (supported products), os.txt (OS ids), InstallList.txt (every
// product's software), AssistCentral.txt (the program's own releases), categories.txt,
// countries.txt and jpnames.txt. A subfolder named after a language (e.g. zh-CN) overrides a
// file for that language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace DorteRoProductApi
{
    public class ReturnDetialInfo
    {
        public string p_id;
        public string p_model;
        public string status;
        public string version;
        public string os;
        public string show_date;
        public string show_beta;
        public string description;
        public string download_global;
        public string download_ftp;
        public string system_install_name;
        public string zip_name;
        public List<int> BigCategoryList = new List<int>();
        public List<int> SmallCategoryList = new List<int>();
        public List<int> ShowDownloadList = new List<int>();
    }

    public class cSupportProduct
    {
        public string id;
        public string p_model;
        public string p_name;
        /// <summary>Comma-separated short PnP IDs (VID_xxxx&amp;PID_xxxx, VEN_xxxx&amp;DEV_xxxx, ...).</summary>
        public string d_pnpid;
        public string img;
        public string img_cn;
    }

    public class cSupportOsType
    {
        public string id;
        public string os;
    }

    public class cSmallClass
    {
        public string id;
        public string category_s;
    }

    public class cCountry
    {
        public string country_abb;
    }

    public class Controller
    {
        public List<cSupportProduct> strSupportProductList = new List<cSupportProduct>();
        public List<cSupportOsType> strOsList;
        public List<cSmallClass> strSmallClassList;
        public List<cCountry> strCountryList;
        public Dictionary<string, string> JpOldVersionDeviceNeedTransferNameByNameDictionary;

        private static string Folder
        {
            get
            {
                return Environment.GetEnvironmentVariable("DORTERO_CATALOG")
                    ?? Path.Combine(Path.GetDirectoryName(typeof(Controller).Assembly.Location), "catalog");
            }
        }

        public Controller()
        {
            strOsList = Read<List<cSupportOsType>>("os.txt", null) ?? new List<cSupportOsType>();
            strSmallClassList = Read<List<cSmallClass>>("categories.txt", null) ?? new List<cSmallClass>();
            strCountryList = Read<List<cCountry>>("countries.txt", null) ?? new List<cCountry>();
            JpOldVersionDeviceNeedTransferNameByNameDictionary = Read<Dictionary<string, string>>("jpnames.txt", null) ?? new Dictionary<string, string>();
        }

        private static T Read<T>(string name, string language) where T : class
        {
            string path = Path.Combine(Folder, language ?? "", name);
            if (language != null && !File.Exists(path))
            {
                path = Path.Combine(Folder, name);
            }
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : null;
        }

        /// <summary>Keeps the supported products that one of the given short PnP IDs names.</summary>
        public void initSupportDeviceList(List<string> strPnpidList)
        {
            var all = Read<List<cSupportProduct>>("SupportList.txt", null) ?? new List<cSupportProduct>();
            strSupportProductList = all.Where(p => p != null && p.d_pnpid != null &&
                strPnpidList.Exists(id => p.d_pnpid.IndexOf(id, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }

        /// <summary>The software of the product with the given web id: 0, or -1 when the catalogue can't be read.</summary>
        public int GetDeviceAllSupportSoftware(out List<ReturnDetialInfo> list, string strWebId, string strDeviceName, string strLanguage)
        {
            var all = Read<List<ReturnDetialInfo>>("InstallList.txt", strLanguage);
            list = all == null ? new List<ReturnDetialInfo>() : all.Where(x => x != null && x.p_id == strWebId).ToList();
            return all == null ? -1 : 0;
        }

        /// <summary>The releases of Assist Central itself: 0, or -1 when the catalogue can't be read.</summary>
        public int GetAssistCentralNewestFileInfo(out List<ReturnDetialInfo> list)
        {
            list = Read<List<ReturnDetialInfo>>("AssistCentral.txt", null);
            return list == null ? -1 : 0;
        }
    }
}
