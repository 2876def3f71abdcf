using System;
using Parser;
namespace PortalInatallerdll
{
    /// <summary>
    /// Define various Version information
    /// </summary>
    public class AVerUpdateInfoEx
    {
        /// <summary>
        /// Strings start empty and IsNotify starts true, so an entry notifies unless told not to.
        /// DownloadLinkGlobal, DownloadLinkFtp and DownloadName are not set here and stay null.
        /// </summary>
        public AVerUpdateInfoEx()
        {
            InfoType = UpdateType.NONE;
            InfoName = "";
            NewVersion = "";
            ReleaseNote = "";
            UpdateLink = "";
            IsBeta = false;
            ReleaseDate = "";
            IsNotify = true;
            Platform = "";
        }

        /// <summary>
        /// Application, Driver, Firmware, or App (use on Mac)
        /// </summary>
        public UpdateType InfoType { get; set; }

        /// <summary>
        /// Product Name, present in both upgrade and download scenarios
        /// </summary>
        public string InfoName { get; set; }

        /// <summary>
        /// Application version value
        /// </summary>
        public string NewVersion { get; set; }
        
        /// <summary>
        /// Auto-updte tool can present this to end user
        /// </summary>
        public string ReleaseNote { get; set; }
        
        /// <summary>
        /// Link to download the Upgrade Package
        /// </summary>
        public string UpdateLink { get; set; }
        
        /// <summary>
        /// Beta Flag
        /// </summary>
        public bool IsBeta { get; set; }
        
        /// <summary>
        /// The release date, format: YYYY/MM/DD
        /// </summary>
        public string ReleaseDate { get; set; }

        /// <summary>
        /// Show flag to user, e.g. pup-up value.
        /// True mean user will get hint, False otherwize.
        /// User can get current infomation if they want.
        /// </summary>
        public bool IsNotify { get; set; }

        /// <summary>
        /// Global link to download complete file name
        /// </summary>
        public string DownloadLinkGlobal { get; set; }
 
        /// <summary>
        /// FTP Link to download complete file name
        /// </summary>
        public string DownloadLinkFtp { get; set; }

        /// <summary>
        /// Platform
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// Complete file name
        /// </summary>
        public string DownloadName { get; set; }

        /// <summary>
        /// Update Show Type, refer to definition in Parser.UpdateShowType
        /// </summary>
        public Parser.UpdateShowType eShowType { get; set; }
    }
}
