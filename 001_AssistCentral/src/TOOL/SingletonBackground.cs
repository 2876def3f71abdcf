/*
 * Holds process-wide static state: a device helper, lists of supported products, OS types,
 * installed applications, target install items, and the current device list. Every list except
 * currentDeviceList starts empty.
 */
using System.Collections.Generic;
using PortalInatallerdll;
using DeviceStatus;
using AverSystemInformation;
using AssistCentral.VIEWMODEL;

namespace AssistCentral.TOOL
{
    public class SingletonBackground
    {
        #region Variables
        #region Variables - Public
        public static DeviceHelper oDeviceHelper = new DeviceHelper();
        public static List<DorteRoProductApi.cSupportProduct> oSupportProductList = new List<DorteRoProductApi.cSupportProduct>();
        public static List<DorteRoProductApi.cSupportOsType> oOsList = new List<DorteRoProductApi.cSupportOsType>();
        public static List<InstalledApplicationInfo> allCurrentInstallList = new List<InstalledApplicationInfo>();
        public static List<VersionItemViewModel> targetInstallList = new List<VersionItemViewModel>();
        /// <summary>
        /// Unlike the other lists, this one starts as null and stays null until some code assigns
        /// it.
        /// </summary>
        public static List<DeviceStatusStruct> currentDeviceList;
        #endregion
        #endregion
    }
}
