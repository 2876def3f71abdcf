/*
 * Holds the text, icon and flags that a notification balloon binds to, and raises a change
 * notification for each property it sets. Several setters cascade into others. Setting the device
 * name also sets the title and picks an icon. The on/off, mode and new-version setters replace the
 * description, and the new-version setters also toggle the flag behind visCheckWait. The three
 * need-update flags feed DesText, which is rebuilt from application resources on every read, so
 * each flag setter raises a DesText change too. Resource lookups go through Application.Current,
 * so the properties that use them need a running WPF application.
 */
using AssistCentral;
using AssistCentral.VIEWMODEL;
using DeviceStatus;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows;

namespace DetectBalloon.BALLOON
{
    public class BalloonViewModel:VIEWMODEL.ViewModel
    {
        /// <summary>
        /// Title, description and icon keep these defaults until a setter replaces them.
        /// </summary>
        private string m_strTitle = "Live Gamer Portable 2";
        private string m_strDescription = "有新版韌體可供下載";
        private string m_strDeviceIcon = "/Image/TrayImage/gc510_notification_icon.png";

        /// <summary>
        /// Backs the device name, ID, on/off state, mode, new-version flags and firmware URL; those
        /// properties read and write its fields directly and have no field of their own.
        /// </summary>
        CurrentDeviceInfo m_sDeviceInfo;
        /// <summary>
        /// Backing fields for the three need-update flags that DesText combines.
        /// </summary>
        bool mSoftwareNeedUpdate;
        bool mFwNeedUpdate;
        bool mDriverNeedUpdate;

        private bool m_bIsWait = false;

        /// <summary>
        /// Backing field for bIsUpdate, which visCheckWait reads.
        /// </summary>
        private bool m_bIsUpdate = false;
        /// <summary>
        /// Setting the name also copies it to strTitle and chooses strDeviceIcon. The name must not
        /// be null, because ToLower is called on it.
        /// </summary>
        public string strDeviceName
        {
            get
            {
                return m_sDeviceInfo.strDeviceName;
            }
            set
            {
                m_sDeviceInfo.strDeviceName = value;

                OnPropertyChanged("strDeviceName");

                strTitle = m_sDeviceInfo.strDeviceName;

                // Matching is a case-insensitive substring test tried from top to bottom, and the
                // first hit wins, so a name that contains two listed texts gets the icon of the
                // earlier branch.
                if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer extreme"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc550_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer bolt"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc555_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer portable 2 plus"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc510_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer portable 2"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc510_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("extremecap uvc"))
                {
                    strDeviceIcon = "/Image/TrayImage/bu110_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("extremecap sdi uvc"))
                {
                    strDeviceIcon = "/Image/TrayImage/bu110_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("hd webcam 310"))
                {
                    strDeviceIcon = "/Image/TrayImage/pw310_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("4k uhd webcam 510"))
                {
                    strDeviceIcon = "/Image/TrayImage/pw510_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer ultra"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc553_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer 4k"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc573_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer mini"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc311_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer hd 2"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc570_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live streamer cam 313"))
                {
                    strDeviceIcon = "/Image/TrayImage/pw313_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live streamer cam 513"))
                {
                    strDeviceIcon = "/Image/TrayImage/pw513_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer extreme 2"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc550_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live gamer duo"))
                {
                    strDeviceIcon = "/Image/TrayImage/gc570d_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("live streamer cam 315"))
                {
                    strDeviceIcon = "/Image/TrayImage/pw315_notification_icon.png";
                }
                else if (m_sDeviceInfo.strDeviceName.ToLower().Contains("pw310p webcam")) { 
                    strDeviceIcon = "/Image/TrayImage/pw310p_notification_icon.png";
                }
                else
                {
                    // A name that matches none of the texts, for example "ABC Camera", gets this
                    // fallback icon.
                    strDeviceIcon = "/Image/TrayImage/pw313_notification_icon.png";
                }

            }
        }

        public string strDevicePNPID
        {
            get
            {
                return m_sDeviceInfo.strDevicePNPID;
            }
            set
            {
                m_sDeviceInfo.strDevicePNPID = value;

                OnPropertyChanged("strDevicePNPID");
            }
        }

        public bool bDeviceOn
        {
            get
            {
                return m_sDeviceInfo.bDeviceOn;
            }
            set
            {
                m_sDeviceInfo.bDeviceOn = value;

                OnPropertyChanged("bDeviceOn");

                {
                    // Only a removal changes the description; setting true leaves the current text
                    // as it is.
                    if (!bDeviceOn)
                    {
                        strDescription = Application.Current.TryFindResource("LAB_DEV_REMOVED") as string;

                    }
                }
            }
        }


        public void updateBeforeShow()
        {
        }

        /// <summary>
        /// Each flag setter also raises DesText, because that text is computed from all three flags
        /// and has no setter of its own to notify.
        /// </summary>
        public bool bSoftwareNeedUpdate
        {
            get
            {
                return mSoftwareNeedUpdate;

            }
            set
            {
                mSoftwareNeedUpdate = value;

                OnPropertyChanged("bSoftwareNeedUpdate");
                OnPropertyChanged("DesText");
            }
        }

        public bool bFwNeedUpdate
        {
            get { return mFwNeedUpdate; }
            set
            {
                mFwNeedUpdate = value;
                OnPropertyChanged("bFwNeedUpdate");
                OnPropertyChanged("DesText");
            }
        }

        public bool bDriverNeedUpdate
        {
            get { return mDriverNeedUpdate; }
            set
            {
                mDriverNeedUpdate = value;
                OnPropertyChanged("bDriverNeedUpdate");
                OnPropertyChanged("DesText");
            }
        }

        /// <summary>
        /// Builds the list of parts that need updating and inserts it into the
        /// LAB_NEW_VERSION_CONTENT resource. That resource must exist, because string.Format throws
        /// on a null format.
        /// </summary>
        public string DesText
        {
            get
            {
                string strSW = bSoftwareNeedUpdate == true ? Application.Current.TryFindResource("LAB_SOFTWARE") as string : "";
                string strFW = bFwNeedUpdate == true ? Application.Current.TryFindResource("LAB_FIRMWARE") as string : "";
                string strDriver = bDriverNeedUpdate == true ? Application.Current.TryFindResource("LAB_DRIVER") as string : "";
                // Slashes join only the parts that are present. All three flags give
                // "software/firmware/driver", firmware and driver give "firmware/driver", and
                // software alone gives "software" with no slash. The second slash is added when
                // driver is set and either earlier part is set. With no flag set, the inserted
                // text is empty.
                string strDes = strSW + (bSoftwareNeedUpdate && bFwNeedUpdate ? "/" : "") + strFW + ((bSoftwareNeedUpdate || bFwNeedUpdate) && bDriverNeedUpdate ? "/" : "") + strDriver;
                return string.Format(Application.Current.TryFindResource("LAB_NEW_VERSION_CONTENT") as string, strDes);
            }
        }


        public DeviceMode eDeviceMode
        {
            get
            {
                return m_sDeviceInfo.eDeviceMode;
            }
            set
            {
                m_sDeviceInfo.eDeviceMode = value;

                OnPropertyChanged("eDeviceMode");

                {
                    // Only the three listed modes change the description; any other mode leaves it
                    // unchanged.
                    switch (value)
                    {
                        case DeviceMode.PC_MODE:
                            strDescription = Application.Current.TryFindResource("LAB_SWITCHTO_PC_MODE") as string;
                            break;
                        case DeviceMode.PC_FREE_MODE:
                            strDescription = Application.Current.TryFindResource("LAB_SWITCHTO_PCFREE_MODE") as string;
                            break;
                        case DeviceMode.CARD_READER_MODE:
                            strDescription = Application.Current.TryFindResource("LAB_SWITCHTO_READER_MODE") as string;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the date the user chose to stop reminders in the machine-wide registry, or
        /// deletes it when the flag is cleared. The field and its notification change only after
        /// the registry write succeeds, so on any failure the property keeps its old value and
        /// raises no notice.
        /// </summary>
        public bool bIsWait
        {
            get { return m_bIsWait; }
            set
            {
                RegistryKey key;
                // Opening the key for writing throws without administrator rights, so it is done
                // inside the try.
                try
                {
                    using (key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DorteRo\RECentral 3\", true))
                    {
                        // A missing key is created here. The created key is not the one the using
                        // block disposes, which is why Close is called explicitly below.
                        if (key == null)
                            key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DorteRo\RECentral 3\");                  

                        if (value)
                        {
                            // The date is written in the current culture's short format, so
                            // reading it back needs the same culture to parse it.
                            string date = DateTime.Today.ToShortDateString();

                            key.SetValue("UpdateDontRemindStartTime", date);
                        }
                        else
                        {
                            // DeleteValue throws when the value is absent; that case is ignored so
                            // that clearing an already-clear flag still updates the field.
                            try
                            {
                                key.DeleteValue("UpdateDontRemindStartTime");

                            }
                            catch (Exception ex)
                            {
                            }                           
                        }

                        key.Close();

                        m_bIsWait = value;

                        OnPropertyChanged("bIsWait");
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        public bool bIsUpdate
        {
            get { return m_bIsUpdate; }
            // Only visCheckWait is notified, because that is the binding that depends on this
            // flag.
            set
            {
                m_bIsUpdate = value;

                OnPropertyChanged("visCheckWait");

            }
        }

        public Visibility visCheckWait
        {
            get
            {
                if (this.bIsUpdate)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public bool bNewVersionDriver
        {
            get
            {
                return m_sDeviceInfo.bNewVersionDriver;
            }
            // A new driver sets the update description and turns bIsUpdate on; false turns it off
            // without touching the description. Whichever of this setter and bNewVersionFW runs
            // last decides bIsUpdate.
            set
            {
                m_sDeviceInfo.bNewVersionDriver = value;

                OnPropertyChanged("bNewVersionDriver");

                {
                    if (m_sDeviceInfo.bNewVersionDriver)
                    {
                        strDescription = Application.Current.TryFindResource("LAB_UPDATE") as string;

                        bIsUpdate = true;
                    }
                    else
                    {
                        bIsUpdate = false;
                    }
                }
            }
        }

        public bool bNewVersionFW
        {
            get
            {
                return m_sDeviceInfo.bNewVersionFW;
            }
            // Firmware counterpart of bNewVersionDriver, using the firmware update text.
            set
            {
                m_sDeviceInfo.bNewVersionFW = value;

                OnPropertyChanged("bNewVersionFW");

                {
                    if (m_sDeviceInfo.bNewVersionFW)
                    {
                        strDescription = Application.Current.TryFindResource("LAB_UPDATE_FIRMWARE") as string;

                        bIsUpdate = true;
                    }
                    else
                    {
                        bIsUpdate = false;
                    }

                }
            }
        }

        public string strURL
        {
            get
            {
                // A missing URL is returned as an empty string, so bindings never receive null.
                if (m_sDeviceInfo.FW_URL == null)
                {
                    return "";
                }

                return m_sDeviceInfo.FW_URL;
            }
            set
            {
                m_sDeviceInfo.FW_URL = value;

                OnPropertyChanged("strURL");
            }
        }


        public string strTitle
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;

                OnPropertyChanged("strTitle");
            }
        }

        public string strDescription
        {
            get { return m_strDescription; }
            set
            {
                m_strDescription = value;

                OnPropertyChanged("strDescription");

                // visCheckWait is raised as well, so its visibility is re-read whenever the text
                // changes.
                OnPropertyChanged("visCheckWait");
            }
        }

        public string strDeviceIcon
        {
            get { return m_strDeviceIcon; }
            set
            {
                m_strDeviceIcon = value;

                OnPropertyChanged("strDeviceIcon");
            }
        }

    }
}
