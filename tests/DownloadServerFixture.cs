using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace DorteRo.Tests
{
    /// <summary>
    /// Starts the download-server stand-in on a free loopback port with the test catalogue and
    /// points DORTERO_DOWNLOAD_URL at it.
    /// </summary>
    public class DownloadServerFixture : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dortero-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string BaseUrl;
        private readonly DownloadServer.Server server;

        public DownloadServerFixture()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "files"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "catalog.json"), Path.Combine(Folder, "catalog.json"));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            server = new DownloadServer.Server(port, Path.Combine(Folder, "catalog.json"), Path.Combine(Folder, "files"));
            server.Start();
            Environment.SetEnvironmentVariable("DORTERO_DOWNLOAD_URL", BaseUrl + "RECentral/recentral_product_downloads.php");
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>
    /// Points the device-layer stand-ins at the test device data and runs from the output folder,
    /// where CDeviceFeatureParser looks for DeviceInfoParser.dll.
    /// </summary>
    public class DeviceDataFixture
    {
        public DeviceDataFixture()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Environment.SetEnvironmentVariable("DORTERO_DEVICES", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "devices.ini"));
        }
    }

    [CollectionDefinition("stand-ins")]
    public class StandInsCollection : ICollectionFixture<DownloadServerFixture>, ICollectionFixture<DeviceDataFixture>
    {
    }
}
