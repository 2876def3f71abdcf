/*
 * Defines update outcomes and update kinds. The UpdateType values are powers of two, so several
 * kinds can be OR-ed into one value.
 */
namespace PortalInatallerdll
{
    public enum UpdateError
    {
        UpdateNotification = 0,
        UpdateNeedless = 1,
        NetworkUnresponsive = 2,
    }

    public enum UpdateType
    {
        NONE = 0,          //Initial
        AP_CHECK = 1,      //AP/Utility
        FW_CHECK = 2,      //Firmware
        DR_CHECK = 4,      //Driver
        STREAM_ENGINE = 8, //StreamEngine
        GAMING_UTILITY = 16//1UP Gaming Utility
    }
}
