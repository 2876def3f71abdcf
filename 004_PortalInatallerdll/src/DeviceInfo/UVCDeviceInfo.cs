/*
 * Gets a device's firmware version through the native UVCDeviceControl.dll. GetFirmwareVersion
 * creates a native instance, enumerates device display names, and compares each name, ignoring
 * case, against the last backslash segment of the PnP ID. The version string of the first match is
 * read as ANSI text and returned. The instance is disposed on both the match and no-match paths,
 * and "error" is returned when nothing matches.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
namespace PortalInatallerdll.DeviceInfo
{
    public class UVCDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// This native handle lives only within one GetFirmwareVersion call: it is created at the
        /// start and disposed before either return.
        /// </summary>
        IntPtr m_pUVCDeviceControl;
        [DllImport("UVCDeviceControl.dll", EntryPoint = "CreateInstance", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr CreateInstance();
        [DllImport("UVCDeviceControl.dll", EntryPoint = "DisposeInstance", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DisposeInstance(IntPtr pInstance);
        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetDeviceCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetDeviceCount(IntPtr pInstance, ref int nCount);
        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetDeviceDisplayName", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetDeviceDisplayName(IntPtr pInstance, int nIndex, StringBuilder strDisplayname);
        [DllImport("UVCDeviceControl.dll", EntryPoint = "SetExtensionUnit", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool SetExtensionUnit(IntPtr pInstance, StringBuilder strDisplayname, int nID, byte[] ArrayContent, int nSize);
        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetExtensionUnit", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool GetExtensionUnit(IntPtr pInstance, StringBuilder strDisplayname, int nID, byte[] ArrayContent, ref int nSize);
        [DllImport("UVCDeviceControl.dll", EntryPoint = "GetUVCFWVersion", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GetUVCFWVersion(IntPtr pInstance, StringBuilder strDisplayname);

        public override string GetFirmwareVersion(string PnPID)
        {
            m_pUVCDeviceControl = CreateInstance();
            int nNums = 0;
            // The bool result is ignored. If the count is never set, nNums stays 0, the loop is
            // skipped and the method returns "error".
            GetDeviceCount(m_pUVCDeviceControl, ref nNums);

            StringBuilder sName = new StringBuilder(1024);
            for (int i = 0; i < nNums; i++)
            {

                sName = new StringBuilder(1024);
                GetDeviceDisplayName(m_pUVCDeviceControl, i, sName);
                string strPNP = PnPID;
                // Keeps only the text after the last backslash, so "A\B\C" gives "C". With no
                // backslash, LastIndexOf gives -1 and the whole ID is kept.
                int nPos = strPNP.LastIndexOf("\\");
                strPNP = strPNP.Substring(nPos + 1);
                // This is a substring test, so the first name that contains the segment wins, even
                // if a later name matches it more closely.
                if (sName.ToString().ToLower().Contains(strPNP.ToLower()))
                {
                    // A fresh builder holding the matched display name is passed to the native
                    // version call, and the returned pointer is copied into a managed string.
                    string strversioninfo = Marshal.PtrToStringAnsi(GetUVCFWVersion(m_pUVCDeviceControl, new StringBuilder(sName.ToString())));
                    Console.WriteLine(strversioninfo);
                    DisposeInstance(m_pUVCDeviceControl);
                    return strversioninfo;
                }
            }
            // Reached only when no display name contained the ID segment.
            DisposeInstance(m_pUVCDeviceControl);
            return "error";
        }
    }
}
