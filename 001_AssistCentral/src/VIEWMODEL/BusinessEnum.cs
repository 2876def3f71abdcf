/*
 * Declares install categories, each with a display format string, and download progress states.
 */
using System.ComponentModel;

namespace AssistCentral.VIEWMODEL
{
    public enum InstallType
    {
        /// <summary>
        /// UNKNOW has no Description and, as value 0, is the default; UTILITY's format takes two
        /// placeholders, the other categories one.
        /// </summary>
        UNKNOW,
        [System.ComponentModel.Description("{0} Utility - {1}")]
        UTILITY,
        [System.ComponentModel.Description("Driver - {0}")]
        DRIVER,
        [System.ComponentModel.Description("Firmware - {0}")]
        FIRMWARE,
        [System.ComponentModel.Description("Software - {0}")]
        SOFTWARE,
        [System.ComponentModel.Description("Software - {0}")]
        STREAM_ENGINE,
        [System.ComponentModel.Description("Software - {0}")]
        GAMING_UTILITY
    }
    

    public enum eDownloadState
    {
        /// <summary>
        /// NETWORK_PROBLEM is the only negative state, and a default value is UNKNOWN.
        /// </summary>
        NETWORK_PROBLEM = -1,
        UNKNOWN = 0,
        DOWNLOADING = 1,
        INSTALLING = 2,
        FINISHED = 3
    }
}
