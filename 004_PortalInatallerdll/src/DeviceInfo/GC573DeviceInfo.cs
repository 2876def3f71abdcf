/*
 * Device info whose firmware query returns the fixed text "not implement".
 */
namespace PortalInatallerdll.DeviceInfo
{
    public class GC573DeviceInfo : DeviceInfo
    {
        public override string GetFirmwareVersion(string PnPID)
        {
            return "not implement";
        }
    }
}
