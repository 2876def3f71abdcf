// Stand-in for the maker's DeviceStatus library, which lists the devices Windows has present,
// and for its webcam firmware reader DorteRoFwVersionLib (at the end of this file).
// Here the attached devices are the [device] sections of a data file: DORTERO_DEVICES, else
// devices.ini beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DeviceStatus
{
    public class DeviceStatusStruct
    {
        public string PnPID { get; set; }
        public string DeviceName { get; set; }
        internal string Class;
        internal string Firmware;
    }

    public static class DeviceStatusHelper
    {
        private static readonly string[] VideoAudioClasses = { "Media", "Camera", "Image" };

        /// <summary>Present devices whose PnP instance ID contains idPart, ignoring case.</summary>
        public static List<DeviceStatusStruct> CheckDeviceStatus(string idPart)
        {
            return ReadDevices().Where(d => d.PnPID.IndexOf(idPart, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        /// <summary>Present devices of the media, camera and image classes.</summary>
        public static List<DeviceStatusStruct> CheckVideoAudioDeviceStatus()
        {
            return ReadDevices().Where(d => VideoAudioClasses.Contains(d.Class, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        private static string DataFile()
        {
            return Environment.GetEnvironmentVariable("DORTERO_DEVICES")
                ?? Path.Combine(Path.GetDirectoryName(typeof(DeviceStatusHelper).Assembly.Location), "devices.ini");
        }

        // Fresh objects on every call: callers rewrite PnPID in place.
        private static List<DeviceStatusStruct> ReadDevices()
        {
            var devices = new List<DeviceStatusStruct>();
            DeviceStatusStruct current = null;
            foreach (string raw in File.Exists(DataFile()) ? File.ReadAllLines(DataFile()) : new string[0])
            {
                string line = raw.Trim();
                if (line.StartsWith("["))
                {
                    current = line == "[device]" ? new DeviceStatusStruct { PnPID = "", DeviceName = "", Class = "" } : null;
                    if (current != null) devices.Add(current);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (current == null || line.StartsWith(";") || eq < 0) continue;
                string key = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
                if (key == "PnPID") current.PnPID = value;
                else if (key == "Name") current.DeviceName = value;
                else if (key == "Class") current.Class = value;
                else if (key == "Firmware") current.Firmware = value;
            }
            return devices.Where(d => d.PnPID != "").ToList();
        }
    }
}

namespace DorteRoFwVersionLib
{
    /// <summary>
    /// Stand-in for the maker's webcam firmware reader: the opened device is the first attached
    /// device of the data file whose PnP ID holds VID_vvvv&amp;PID_pppp; its firmware is its
    /// Firmware value.
    /// </summary>
    public static class DorteRoFwVersion
    {
        private static DeviceStatus.DeviceStatusStruct opened;

        public static int getDeviceCount()
        {
            return DeviceStatus.DeviceStatusHelper.CheckVideoAudioDeviceStatus().Count;
        }

        public static bool openDevice(ushort vid, ushort pid)
        {
            string id = string.Format("VID_{0:X4}&PID_{1:X4}", vid, pid);
            opened = DeviceStatus.DeviceStatusHelper.CheckDeviceStatus(id).Find(d => !string.IsNullOrEmpty(d.Firmware));
            return opened != null;
        }

        public static bool getDeviceFwVer(System.Text.StringBuilder version)
        {
            if (opened == null) return false;
            version.Clear().Append(opened.Firmware);
            return true;
        }

        public static void closeDevice()
        {
            opened = null;
        }
    }
}
