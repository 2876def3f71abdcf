using System;
using System.Collections.Generic;
using System.Management;
using AssistCentral;
using Microsoft.Win32;

namespace AverSystemInformation
{
    public class ProcessorInfo
    {
        public string strName;
    }

    public class DisplayCardInfo
    {
        public string strName;
    }

    public class BaseBoardInfo
    {
        public string strManufacturer = "";
        public string strProductName = "";
    }

    /// <summary>
    /// Collects what the program reports of this computer: the OS (registry and Environment),
    /// physical memory in GiB, processors, graphics cards and the board (WMI; a failure leaves
    /// them empty).
    /// </summary>
    public class SystemInfo
    {
        public OsInfo oOsInfo;
        public double dPhysicalMemory;
        public List<ProcessorInfo> oProcessorInfoList = new List<ProcessorInfo>();
        public List<DisplayCardInfo> oDisplayCardInfoList = new List<DisplayCardInfo>();
        public BaseBoardInfo oBaseBoardInfo = new BaseBoardInfo();

        public SystemInfo()
        {
            oOsInfo.eTag = OS_ENUM.Init;
            oOsInfo.bIsX64 = Environment.Is64BitOperatingSystem;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    oOsInfo.strOsProductName = key?.GetValue("ProductName") as string;
                    oOsInfo.strOsFormatName = oOsInfo.strOsProductName;
                    oOsInfo.strBuild = key?.GetValue("CurrentBuild") as string;
                    oOsInfo.strReleaseId = key?.GetValue("ReleaseId") as string;
                    oOsInfo.strCsdVersion = key?.GetValue("CSDVersion") as string;
                }
                Version version = Environment.OSVersion.Version;
                int nBuild;
                int.TryParse(oOsInfo.strBuild, out nBuild);
                if (version.Major == 10 || nBuild >= 10240)
                    oOsInfo.eTag = nBuild >= 22000 ? OS_ENUM.Windows_11 : (oOsInfo.bIsX64 ? OS_ENUM.Windows_10_64 : OS_ENUM.Windows_10_32);
                else if (version.Major == 6 && version.Minor >= 2)
                    oOsInfo.eTag = oOsInfo.bIsX64 ? OS_ENUM.Windows_8_64 : OS_ENUM.Windows_8_32;
                else if (version.Major == 6 && version.Minor == 1)
                    oOsInfo.eTag = oOsInfo.bIsX64 ? OS_ENUM.Windows_7_64 : OS_ENUM.Windows_7_32;
            }
            catch (Exception ex)
            {
                oOsInfo.strException = ex.Message;
            }
            try
            {
                dPhysicalMemory = new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / 1024d / 1024d / 1024d;
            }
            catch { }
            try
            {
                foreach (ManagementObject o in new ManagementObjectSearcher("SELECT Name FROM Win32_Processor").Get())
                    oProcessorInfoList.Add(new ProcessorInfo { strName = o["Name"] as string });
                foreach (ManagementObject o in new ManagementObjectSearcher("SELECT Name FROM Win32_VideoController").Get())
                    oDisplayCardInfoList.Add(new DisplayCardInfo { strName = o["Name"] as string });
                foreach (ManagementObject o in new ManagementObjectSearcher("SELECT Manufacturer, Product FROM Win32_BaseBoard").Get())
                {
                    oBaseBoardInfo.strManufacturer = o["Manufacturer"] as string ?? "";
                    oBaseBoardInfo.strProductName = o["Product"] as string ?? "";
                }
            }
            catch { }
        }
    }
}
