/*
 * Reads a device's driver version and driver provider name from the Windows registry by PnP
 * instance ID, and leaves the firmware version to each subclass. Both lookups take the same two
 * hops. The device's key under Enum holds a "Driver" value, and that value names a key under
 * Control\Class that holds "DriverVersion" or "ProviderName". A missing key, a missing value or
 * any exception gives an empty string.
 */
using System;
using Microsoft.Win32;
namespace PortalInatallerdll.DeviceInfo
{
    public abstract class DeviceInfo
    {
        /// <summary>
        /// A subclass supplies its own firmware query, while the driver lookups below are shared by
        /// every subclass.
        /// </summary>
        public abstract string GetFirmwareVersion(string PnPID);

        /// <summary>
        /// The public wrapper passes the ID through unchanged to the static registry lookup.
        /// </summary>
        public string GetDeviceDR(string PnPID)
        {
            return GetDriverVerEx(PnPID);
        }

        static string GetDriverVerEx(string strDisplayName)
        {
            return GetDriverVer(strDisplayName);
        }

        /// <summary>
        /// Returns "" for a null or empty ID, when the Enum key or either value is absent, or when
        /// anything throws, because the empty catch swallows it.
        /// </summary>
        static string GetDriverVer(string strPnpID)
        {
            string strDriverVer = "";
            try
            {
                if (string.IsNullOrEmpty(strPnpID)) { return strDriverVer; }

                string strHwPath = @"SYSTEM\CurrentControlSet\Enum\";
                string strSwPath = @"SYSTEM\CurrentControlSet\Control\Class\";
                // Turns '#' separators into registry path separators, so "A#B#C" is looked up as
                // Enum\A\B\C.
                string strTemp = strPnpID.Replace("#", @"\");
                strHwPath += strTemp;

                RegistryKey newKey = Registry.LocalMachine.OpenSubKey(strHwPath);
                if (newKey != null)
                {
                    // The "Driver" value is a path relative to Control\Class. The key is closed
                    // before the second key is opened, so only one handle is open at a time.
                    object val = newKey.GetValue("Driver");
                    newKey.Close();
                    if (val != null)
                    {
                        strTemp = val.ToString();
                        strSwPath += strTemp;
                        newKey = Registry.LocalMachine.OpenSubKey(strSwPath);
                        if (newKey != null)
                        {
                            object val2 = newKey.GetValue("DriverVersion");
                            newKey.Close();
                            if (val2 != null)
                            {
                                strDriverVer = val2.ToString();
                            }
                        }
                    }
                }
            }
            catch
            { }

            return strDriverVer;
        }


        public string GetDeviceProviderName(string PnPID)
        {
            return GetDriverProviderNameEx(PnPID);
        }

        static string GetDriverProviderNameEx(string strDisplayName)
        {
            return GetDriverProviderName(strDisplayName);
        }

        /// <summary>
        /// Uses the same two-hop lookup and empty-string fallbacks as GetDriverVer, but reads
        /// "ProviderName" from the class key.
        /// </summary>
        static string GetDriverProviderName(string strPnpID)
        {
            string strProviderName = "";
            try
            {
                if (string.IsNullOrEmpty(strPnpID)) { return strProviderName; }

                string strHwPath = @"SYSTEM\CurrentControlSet\Enum\";
                string strSwPath = @"SYSTEM\CurrentControlSet\Control\Class\";
                string strTemp = strPnpID.Replace("#", @"\");
                strHwPath += strTemp;

                RegistryKey newKey = Registry.LocalMachine.OpenSubKey(strHwPath);
                if (newKey != null)
                {
                    object val = newKey.GetValue("Driver");
                    newKey.Close();
                    if (val != null)
                    {
                        strTemp = val.ToString();
                        strSwPath += strTemp;
                        newKey = Registry.LocalMachine.OpenSubKey(strSwPath);
                        if (newKey != null)
                        {
                            object val2 = newKey.GetValue("ProviderName");
                            newKey.Close();
                            if (val2 != null)
                            {
                                strProviderName = val2.ToString();
                            }
                        }
                    }
                }
            }
            catch
            { }

            return strProviderName;
        }
    }
}
