/*
 * Declares the OS_ENUM tag set and the OsInfo struct, which carries one operating-system
 * description: name strings, build, release and service-pack text, a 64-bit flag and an exception
 * message, plus one OS_ENUM tag.
 */
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices.WindowsRuntime;
using DorteRoProductApi;

namespace AssistCentral
{
    public enum OS_ENUM
    {
        Init = -1,
        Windows_2000 = 50000,
        Windows_2000_SP1 = 50001,
        Windows_2000_SP2 = 50002,
        Windows_2000_SP3 = 50003,
        Windows_2000_SP4 = 50004,

        Windows_XP_Home = 51010,
        Windows_XP_Home_SP1 = 51011,
        Windows_XP_Home_SP2 = 51012,

        Windows_XP_Professional = 51020,
        Windows_XP_Professional_SP1 = 51021,
        Windows_XP_Professional_SP2 = 51022,
        Windows_XP_Professional_SP3 = 51023,

        Windows_Vista32 = 60000,
        Windows_Vista64 = 60100,


        Windows_7_32 = 61000,
        Windows_7_64 = 61100,

        Windows_8_32 = 62000,
        Windows_8_64 = 62100,

        Windows_10_32 = 100000,
        Windows_10_64 = 100100,

        Windows_11 = 200100,

        /// <summary>
        /// Other (100101) sorts above Windows_10_64 and below Windows_11, so numeric range
        /// comparisons on a tag place it between them.
        /// </summary>
        Other = 100101
    }
    public struct OsInfo
    {
        public string strException;
        public bool bIsX64;
        public string strOsFormatName;
        public string strOsProductName;
        public string strBuild;
        public string strReleaseId ;
        public string strCsdVersion;
        /// <summary>
        /// A default OsInfo has eTag 0, which is no named member and is not Init.
        /// </summary>
        public OS_ENUM eTag;
    }
}
