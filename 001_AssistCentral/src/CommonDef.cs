/*
 * Declares plain data structs: download settings for a package, a combined item with its package
 * type, version and supported-device list, and an installed application's display name and
 * version.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.ServiceProcess;
using DeviceStatus;
using System.Management;
using System.Runtime.Remoting.Messaging;
using DorteRoProductApi;

namespace AssistCentral
{
    /// <summary>
    /// All fields are public and start null or zero in a default value, and nothing here checks
    /// them.
    /// </summary>
    public struct regInfo
    {
        public string strDownloadUrl;
        public string strDownloadUrlBackUp;
        public double dDownloadSize;
        public string strShowDownload;
        public string zip_name;
        public string strIsNeedRestart;
    }
    /// <summary>
    /// SupportDeviceList is null in a default value until it is assigned.
    /// </summary>
    public struct CombineItemInfo
    {
        public CombineItemInerface.ICombineItemInfo Info;
        public int nPackageType;
        public string strPackageVersion;
        public List<string> SupportDeviceList;
    }
    public struct InstalledApplicationInfo
    {
        public string strDisplayName;
        public string strVersion;
    }
  
}
