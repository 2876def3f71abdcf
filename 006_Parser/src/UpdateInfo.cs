/*
 * Declares update kinds as separate bit values, choices for how an update is listed, and a plain
 * record holding one update's version, notes, links, platform and listing choice.
 */
using System;

namespace Parser
{   
    public enum UpdateType
    {
        /// <summary>
        /// Each nonzero value is its own bit, so several kinds can be OR-combined into one mask,
        /// with zero meaning none.
        /// </summary>
        NONE = 0x0,
        AP_CHECK = 0x1,
        FW_CHECK = 0x2,
        DR_CHECK = 0x4,
        AP_ONLY_CHECK = 0x8,
        STREAM_ENGINE = 0x10,
        GAMING_UTILITY = 0x20
    }

    public enum UpdateShowType
    {
        NOT_SHOW = 0x0,
        SHOW_AND_SELECT = 0x1,
        SHOW_NOT_SELECT = 0x2
    }

    public class UpdateInfo
    {
        public string Type;
        public string Version;
        public string DownloadName;
        public string ReleaseNote;
        public string Link;
        public bool IsBeta = false;
        public bool ShowDownload = false;
        public string DownloadLinkGlobal;
        public string DownloadLinkFtp;
        public string Platform;
        public UpdateShowType ShowType = UpdateShowType.NOT_SHOW;
    }
}
