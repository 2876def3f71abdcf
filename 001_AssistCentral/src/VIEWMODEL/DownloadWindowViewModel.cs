namespace AssistCentral.VIEWMODEL
{
    /// <summary>
    /// DownloadControle's state: the overall progress (0-100) and the current step.
    /// </summary>
    public class DownloadWindowViewModel : BasicViewModel
    {
        private int m_nProgressValue;
        public int ProgressValue
        {
            get { return m_nProgressValue; }
            set
            {
                m_nProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        private eDownloadState m_eCurrentDownloadState = eDownloadState.UNKNOWN;
        public eDownloadState eCurrentDownloadState
        {
            get { return m_eCurrentDownloadState; }
            set
            {
                m_eCurrentDownloadState = value;
                OnPropertyChanged("eCurrentDownloadState");
            }
        }
    }
}
