/*
 * Reports whether the machine's .NET Framework 4 registry entry under HKLM has a Release value at
 * or above the fixed threshold 378389. Nothing is cached, so each call reads the registry again.
 */
using System;
using Microsoft.Win32;

namespace RECentral4_Installer.TOOL
{
    public static class CheckDotNetVersion
    {
        /// <summary>
        /// 偵測 .net framework 4.5 or not     
        /// </summary>
        public static Boolean IsDotNet45()
        {
            return IsDotNet45ByReleaseKey();
        }

        /// <summary>
        /// 針對.net framework 4.5 以後的版本偵測使用，不區分32/64位元
        /// </summary>
        private static Boolean IsDotNet45ByReleaseKey()
        {
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
            {
                // A missing key or a missing Release value gives false. The cast below assumes
                // Release is stored as an integer.
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    if ((int)ndpKey.GetValue("Release") >= 378389)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                return false;
            }
        }
    }
}
