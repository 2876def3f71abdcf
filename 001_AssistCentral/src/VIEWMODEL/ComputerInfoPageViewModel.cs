using System.Linq;

namespace AssistCentral.VIEWMODEL
{
    /// <summary>
    /// The computer-info page: what Singleton.oSystemInfo and Singleton.oOsInfo hold, and the
    /// resolution of the screen MainWindow is on.
    /// </summary>
    public class ComputerInfoPageViewModel : BasicViewModel
    {
        private string m_strCurrentScreenResolution = "";
        public string strCurrentScreenResolution
        {
            get { return m_strCurrentScreenResolution; }
            set
            {
                m_strCurrentScreenResolution = value;
                OnPropertyChanged("strCurrentScreenResolution");
            }
        }

        public string strOsName { get { return Singleton.oOsInfo.strOsProductName + (Singleton.oOsInfo.bIsX64 ? " (64-bit)" : " (32-bit)"); } }

        public string strProcessor { get { return string.Join("\r\n", Singleton.oSystemInfo.oProcessorInfoList.Select(x => x.strName)); } }

        public string strMemory { get { return string.Format("{0:0.#} GB", Singleton.oSystemInfo.dPhysicalMemory); } }

        public string strDisplayCard { get { return string.Join("\r\n", Singleton.oSystemInfo.oDisplayCardInfoList.Select(x => x.strName)); } }

        public string strBaseBoard { get { return Singleton.oSystemInfo.oBaseBoardInfo.strManufacturer + " " + Singleton.oSystemInfo.oBaseBoardInfo.strProductName; } }
    }
}
