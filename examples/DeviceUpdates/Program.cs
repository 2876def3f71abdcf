// Lists the attached supported devices and, for a device name given on the command line, its
// application, driver, firmware, stream-engine and gaming-utility updates.
using System;
using System.Collections.Generic;
using PortalInatallerdll;
using PortalInatallerdll.DeviceInfo;

public static class Program
{
    public static void Main(string[] args)
    {
        var devices = new DeviceHelper();
        foreach (var device in devices.EnumDorteroDevice())
        {
            string firmware = devices.IsUVC(device.PnPID) ? new UVCDeviceInfo().GetFirmwareVersion(device.PnPID) : "-";
            Console.WriteLine("{0} ({1}) UVC={2} firmware={3} {4}", devices.DeviceName(device.PnPID),
                devices.DeviceNickName(device.PnPID), devices.IsUVC(device.PnPID), firmware, device.PnPID);
        }
        if (args.Length == 0)
        {
            return;
        }
        var updates = new UpdateHelper();
        var lists = new Dictionary<string, List<AVerUpdateInfoEx>>
        {
            { "Application", updates.EnumRECentralVersion(args[0], "US", "en-US", false, false) },
            { "Driver", updates.EnumDeviceDRVersion(args[0], "US", "en-US", false, false) },
            { "Firmware", updates.EnumDeviceFWVersion(args[0], "US", "en-US", false, false) },
            { "Stream engine", updates.EnumStreamEngineVersion(args[0], "US", "en-US", false, false) },
            { "Gaming utility", updates.EnumGamingUtilityVersion(args[0], "US", "en-US", false, false) },
        };
        foreach (var list in lists)
        {
            foreach (var info in list.Value)
            {
                Console.WriteLine("{0}: {1} {2} {3}", list.Key, info.NewVersion, info.ReleaseDate, info.DownloadLinkGlobal);
            }
        }
    }
}
