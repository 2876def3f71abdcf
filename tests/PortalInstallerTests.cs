using System.Linq;
using PortalInatallerdll;
using PortalInatallerdll.DeviceInfo;
using Xunit;

namespace DorteRo.Tests
{
    [Collection("stand-ins")]
    public class PortalInstallerTests
    {
        private const string Camera = @"USB\VID_07CA&PID_0553&MI_00\7&1A2B3C4D&0&0000";
        private const string Card = @"PCI\VEN_1461&DEV_0054&SUBSYS_00541461&REV_00\4&2F1B3C&0&00E0";

        [Fact]
        public void EnumDorteroDeviceKeepsOneEntryPerSupportedDevice()
        {
            var helper = new DeviceHelper();

            var devices = helper.EnumDorteroDevice().Select(d => d.PnPID).ToList();

            Assert.Equal(new[] { Camera, Card }, devices);
            Assert.Equal("PW553", helper.DeviceName(Camera));
            Assert.Equal("Camera 553", helper.DeviceNickName(Camera));
            Assert.True(helper.IsUVC(Camera));
            Assert.False(helper.IsUVC(Card));
            Assert.False(helper.IsRECentral4SupportDevice(@"USB\VID_07CA&PID_9999\5&1234&0&1"));
        }

        [Fact]
        public void UvcFirmwareIsReadFromTheMatchingDevice()
        {
            Assert.Equal("1.0.2.3", new UVCDeviceInfo().GetFirmwareVersion(Camera));
            Assert.Equal("error", new UVCDeviceInfo().GetFirmwareVersion(@"USB\VID_07CA&PID_0001\1&2"));
        }

        [Fact]
        public void UpdateListsAreTaggedFilteredAndSortedNewestFirst()
        {
            var helper = new UpdateHelper();

            var program = helper.EnumRECentralVersion("PW553", "US", "en-US", false, false);
            Assert.Equal(new[] { "4.3.0.0", "4.2.0.0", "4.1.0.0" }, program.Select(i => i.NewVersion));
            Assert.All(program, i => Assert.Equal(UpdateType.AP_CHECK, i.InfoType));
            Assert.Equal(Parser.UpdateShowType.SHOW_NOT_SELECT, program[1].eShowType);
            Assert.Equal("PW553_AP_4.2", program[1].DownloadName);

            Assert.Equal(new[] { "4.2.0.0", "4.1.0.0" }, helper.EnumRECentralApOnlyVersion("PW553", "US", "en-US", false, true).Select(i => i.NewVersion));
            Assert.Equal(UpdateType.DR_CHECK, helper.EnumDeviceDRVersion("PW553", "US", "en-US", false, true).Single().InfoType);
            Assert.Equal(UpdateType.FW_CHECK, helper.EnumDeviceFWVersion("PW553", "US", "en-US", false, true).Single().InfoType);
            Assert.Equal(UpdateType.STREAM_ENGINE, helper.EnumStreamEngineVersion("PW553", "US", "en-US", false, true).Single().InfoType);
            Assert.Equal(UpdateType.GAMING_UTILITY, helper.EnumGamingUtilityVersion("PW553", "US", "en-US", false, true).Single().InfoType);
        }

        [Fact]
        public void CheckUpdateVersionComparesPartByPart()
        {
            var helper = new UpdateHelper();
            Assert.Equal(1, helper.CheckUpdateVersion("1.2.10", "1.2.9"));
            Assert.Equal(0, helper.CheckUpdateVersion("1.2.3", "1.2.3"));
            Assert.Equal(-1, helper.CheckUpdateVersion("1.2.3", "1.3.0"));
            Assert.Equal(0, helper.CheckUpdateVersion("1.x.5", "1.9.5"));
            Assert.Equal(-1, helper.CheckUpdateVersion("1.2", "1.2.9"));
            Assert.Equal(1, helper.CheckUpdateVersion("1.2.3", "1.2"));
            Assert.Equal(0, helper.CheckUpdateVersion("1.2", "1.2.0"));
            Assert.Equal(-1, helper.CheckUpdateVersion("1.a", "1.2"));
            Assert.Equal(-1, helper.CheckUpdateVersion(null, "1.2"));

            var list = new[] { "4.9.0.0", "4.10.0.0", "4.9.1.0" }.Select(v => new AVerUpdateInfoEx { NewVersion = v }).ToList();
            helper.Sort(list);
            Assert.Equal(new[] { "4.10.0.0", "4.9.1.0", "4.9.0.0" }, list.Select(i => i.NewVersion));
        }

        [Fact]
        public void InstalledApplicationVersionIsEmptyWhenNotInstalled()
        {
            Assert.Equal("", DeviceHelper.GetRECentral4Ver());
        }

        [Fact]
        public void FeatureValuesAreConvertedOrDefaulted()
        {
            var parser = new CDeviceFeatureParser();
            Assert.Equal(14u, parser.GetDeviceInfo<uint>(Camera, CDeviceFeatureParser.DeviceFeature.SUPPORT_UI_SETTING));
            Assert.Equal(30, parser.GetDeviceInfo<int>(Camera, CDeviceFeatureParser.DeviceFeature.DEFAULT_FPS));
            Assert.True(parser.GetDeviceInfo<bool>(Camera, CDeviceFeatureParser.DeviceFeature.IS_U3_DEVICE));
            Assert.False(parser.GetDeviceInfo<bool>(Camera, CDeviceFeatureParser.DeviceFeature.HAS_SCALER));
            Assert.False(parser.GetDeviceInfo<bool>(Card, CDeviceFeatureParser.DeviceFeature.IS_U3_DEVICE));
            Assert.Equal(-1, parser.GetDeviceInfo<int>(Card, CDeviceFeatureParser.DeviceFeature.DEFAULT_FPS));
            Assert.Equal(4u, parser.GetDeviceInfo<uint>(Card, CDeviceFeatureParser.DeviceFeature.SUPPORT_VIDEO_FORMAT));
            Assert.True(parser.GetDeviceInfo<bool>(Card, CDeviceFeatureParser.DeviceFeature.USE_ORIGINAL_PROP));
            Assert.False(parser.GetDeviceInfo<bool>(Camera, CDeviceFeatureParser.DeviceFeature.USE_ORIGINAL_PROP));
            // A present value asked for as the wrong type gives the default, not an exception.
            Assert.Equal(0, parser.GetDeviceInfo<int>(Camera, CDeviceFeatureParser.DeviceFeature.IS_U3_DEVICE));
            Assert.Null(parser.GetDeviceInfo<string>(Card, CDeviceFeatureParser.DeviceFeature.FAQ_URL));
            Assert.Equal(new[] { "VID_07CA&PID_0553", "VEN_1461&DEV_0054" }, parser.GetAllDeviceList());
        }

        [Fact]
        public void GetIdCutsTheVidPidOrVenDevPart()
        {
            var helper = new DeviceHelper();
            Assert.Equal("VID_07CA&PID_0553", helper.GetID(Camera));
            Assert.Equal("VEN_1461&DEV_0054", helper.GetID(Card));
            Assert.Equal("", helper.GetID(@"USB\VID_07CA&PID"));
            Assert.Equal("", helper.GetID("ROOT\\MEDIA\\0000"));
        }
    }
}
