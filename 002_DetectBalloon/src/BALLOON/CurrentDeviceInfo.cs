namespace DetectBalloon.BALLOON
{
    /// <summary>
    /// The mode a device runs in, as the balloon reports a switch.
    /// </summary>
    public enum DeviceMode
    {
        PC_MODE,
        PC_FREE_MODE,
        CARD_READER_MODE
    }

    /// <summary>
    /// What the balloon shows of one device.
    /// </summary>
    public struct CurrentDeviceInfo
    {
        public string strDeviceName;
        public string strDevicePNPID;
        public bool bDeviceOn;
        public DeviceMode eDeviceMode;
        public bool bNewVersionDriver;
        public bool bNewVersionFW;
        public string FW_URL;
    }
}
