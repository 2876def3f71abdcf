/*
 * Describes one downloadable version: its primary and backup URLs, display texts and download
 * size. The constructor stores the URLs, derives a readable name from the primary URL's file name
 * and, when asked, starts a background thread that fetches the size, trying the backup URL when
 * the primary gives none, and then sets bIsInitFinished. Task items and the download button read
 * bIsInitFinished to know the size is ready, and CloneVersionItemVm waits for it.
 */
using AssistCentral;
using DorteRoProductApi;
using System.Linq;
using System.Threading;

namespace AssistCentral.VIEWMODEL
{
    public class VersionItemViewModel : BasicViewModel,System.ICloneable
    {
        private double m_dDownloadSize = 0;

        public bool bIsBeta = false;

        /// <summary>
        /// With bIsNeedCheckSize false the size stays 0 and the item is marked finished at once.
        /// </summary>
        public VersionItemViewModel(string _strDownloadUrl, string _strBackUpUrl = "", bool bIsNeedCheckSize = true)
        {
            strDownloadUrl = _strDownloadUrl;
            strDownloadUrlBackUp = _strBackUpUrl;

            if (bIsNeedCheckSize)
            {
                try
                {
                    // The size lookup runs on its own background thread, so the constructor
                    // returns before the size is known and dDownloadSize reads 0 until then.
                    Thread oGetDonloadSizeThread = new Thread((o) =>
                    {
                        try
                        {
                            dDownloadSize = Tool.GetDownLoadSize(strDownloadUrl);

                            // A primary size of 0 or less falls back to the backup URL, when one
                            // is given.
                            if (dDownloadSize <= 0 && !string.IsNullOrWhiteSpace(strDownloadUrlBackUp))
                            {
                                dDownloadSize = Tool.GetDownLoadSize(strDownloadUrlBackUp);
                            }
                        }
                        catch
                        {

                        }
                        finally
                        {
                            // Set in finally so code waiting on this flag is released even when a
                            // lookup throws.
                            bIsInitFinished = true;
                        }
                        
                    });
                    oGetDonloadSizeThread.IsBackground = true;
                    oGetDonloadSizeThread.Start();
                }
                catch(System.Exception eee)
                {
                }
            }
            else
            {
                bIsInitFinished = true;
            }

            try
            {
                //Init strDownloadName
                if (!string.IsNullOrWhiteSpace(strDownloadUrl))
                {

                    // The name is the last URL segment without its extension, with underscores as
                    // spaces: .../Setup_Tool_2.exe gives Setup Tool 2. A file name with no dot
                    // stays whole, since the replace then finds nothing to remove.
                    var strFileName = strDownloadUrl.Split('/').LastOrDefault();
                    if(strFileName != null)
                    {

                        strFileName = strFileName.Replace("." + strFileName.Split('.').LastOrDefault(),"");
                    }

                    strDownloadName = strFileName;

                    if(!string.IsNullOrWhiteSpace(strDownloadName))
                    {
                        strDownloadName = strDownloadName.Replace("_"," ");
                    }
                }
            }
            catch (System.Exception eee)
            {
            }
        }

        private ReturnDetialInfo m_oReturnDetialInfo = new ReturnDetialInfo();
        public ReturnDetialInfo oReturnDetialInfo
        {
            get { return m_oReturnDetialInfo; }
            set
            {
                m_oReturnDetialInfo = value;
            }
        }

        //for download
        private string m_strDownloadUrl = "";
        public string strDownloadUrl
        {
            get { return m_strDownloadUrl; }
            private set
            {
                m_strDownloadUrl = value;
                OnPropertyChanged("strDownloadUrl");
            }
        }
        private string m_strDownloadUrlBackUp = "";
        public string strDownloadUrlBackUp
        {
            get { return m_strDownloadUrlBackUp; }
            private set
            {
                m_strDownloadUrlBackUp = value;
                OnPropertyChanged("strDownloadUrlBackUp");
            }
        }

        /// <summary>
        /// Set only by the size thread; each set makes the main window recompute its total.
        /// </summary>
        public double dDownloadSize
        {
            get { return m_dDownloadSize; }
            private set
            {
                m_dDownloadSize = value;
                OnPropertyChanged("dDownloadSize");
                Singleton.vmMainWindow.UpdateTotalSize();
            }
        }

        private string m_strSystemInstallName = "";
        public string strSystemInstallName
        {
            get { return m_strSystemInstallName; }
            set
            {
                m_strSystemInstallName = value;
                OnPropertyChanged("strSystemInstallName");
            }
        }

        private string m_strDownloadName = "";
        public string strDownloadName
        {
            get { return m_strDownloadName; }
            set
            {
                m_strDownloadName = value;
                OnPropertyChanged("strDownloadName");
            }
        }

        private string m_strProgramDescription = "";
        public string strProgramDescription
        {
            get { return m_strProgramDescription; }
            set
            {
                m_strProgramDescription = value;
                OnPropertyChanged("strProgramDescription");
            }
        }

        private string m_strOriginalName = "";
        public string strOriginalName
        {
            get { return m_strOriginalName; }
            set
            {
                m_strOriginalName = value;
                OnPropertyChanged("strOriginalName");
            }
        }

        private string m_strVersionDescription = "";
        public string strVersionDescription
        {
            get { return m_strVersionDescription; }
            set
            {
                m_strVersionDescription = value;
                OnPropertyChanged("strVersionDescription");
            }
        }

        private string m_strRecommendedOperatingSystem = "";
        public string strRecommendedOperatingSystem
        {
            get { return m_strRecommendedOperatingSystem; }
            set
            {
                m_strRecommendedOperatingSystem = value;
                OnPropertyChanged("strRecommendedOperatingSystem");
            }
        }

        private string m_strDate = "";
        public string strDate
        {
            get { return m_strDate; }
            set
            {
                m_strDate = value;
                OnPropertyChanged("strDate");
            }
        }

        private string m_strName = "";
        public string strName
        {
            get { return m_strName; }
            set
            {
                m_strName = value;
                OnPropertyChanged("strName");
            }
        }
        public string strVersion = "";

        private bool m_bIsInitFinished;
        public bool bIsInitFinished
        {
            get { return m_bIsInitFinished; }
            set
            {
                m_bIsInitFinished = value;
                OnPropertyChanged("bIsInitFinished");
            }
        }
        private bool m_bIsInitToSelected = true;
        public bool bIsInitToSelected
        {
            get { return m_bIsInitToSelected; }
            set
            {
                m_bIsInitToSelected = value;
                OnPropertyChanged("bIsInitToSelected");
            }
        }
        /// <summary>
        /// Polls every 500 ms on the calling thread, blocking it until the size check ends; items
        /// built without the check return at once.
        /// </summary>
        public VersionItemViewModel CloneVersionItemVm()
        {
            // The size check updates only this item, so the clone is taken once it has finished.
            while (!bIsInitFinished)
            {
                Thread.Sleep(500);
            }
            return Clone() as VersionItemViewModel;
        }

        /// <summary>
        /// Shallow copy: the clone shares the detail object and takes the current URLs, names and
        /// size.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
