// Stand-in for the maker's DeviceStatus library, which lists the devices Windows has present.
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
            }
            return devices.Where(d => d.PnPID != "").ToList();
        }
    }
}
