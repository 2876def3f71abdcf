using System.Runtime.InteropServices;

namespace GATOOL
{
    /// <summary>
    /// The header of every analytics hit (application, client, OS and hardware), passed to
    /// LibUserCollect.dll.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class GoogleAnalyzeHeader
    {
        public string strApplicationVersion;
        public string strApplicationName;
        public string strClientID;
        public string strDataSource;
        public int nWindowNT_OS;
        public int nOS_x86x64;
        public string strProtocolVersion;
        public string strTrackingID;
        public string strGeographical;
        public string strMemoryCapacity;
        public string strCpuVender;
        public string strDisplayCardVender;
        public string strMotherBoardVendorModel;

        public void SetApplicationVersion(string value) { strApplicationVersion = value; }
        public void SetApplicationName(string value) { strApplicationName = value; }
        public void SetClientID(string value) { strClientID = value; }
        public void SetDataSource(string value) { strDataSource = value; }
        public void SetdWindowNT_OS(int nOs, eOS_x86x64 eBits) { nWindowNT_OS = nOs; nOS_x86x64 = (int)eBits; }
        public void SetProtocolVersion(string value) { strProtocolVersion = value; }
        public void SetTrackingID(string value) { strTrackingID = value; }
        public void SetGeographical(string value) { strGeographical = value; }
        public void SetMemoryCapacity(string value) { strMemoryCapacity = value; }
        public void SetCpuVender(string value) { strCpuVender = value; }
        public void SetDisplayCardVender(string value) { strDisplayCardVender = value; }
        public void SetMotherBoardVendorModel(string value) { strMotherBoardVendorModel = value; }
    }

    /// <summary>
    /// One analytics event: category, action, label and index.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class EventTracking
    {
        public string strCategory;
        public string strAction;
        public string strLabel;
        public int nIndex;

        public void SetEventValue(string category, string action, string label, int index)
        {
            strCategory = category;
            strAction = action;
            strLabel = label;
            nIndex = index;
        }
    }

    /// <summary>
    /// An exception report for SendExceptionEvent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ExceptionsInfo
    {
        public string strDescription;
        public int nIsFatal;
    }
}
