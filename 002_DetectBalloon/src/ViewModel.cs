/*
 * Base class for view models: the nested ViewModel raises PropertyChanged for a named property,
 * and VIEWMODEL only encloses it.
 */
using System.ComponentModel;
using System.Management;
using System.Windows;
using System.Windows.Threading;

namespace DetectBalloon
{
    public class VIEWMODEL
    {
        public VIEWMODEL()
        {

        }
        public class ViewModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged(string name)
            {
                // The local copy means a subscriber leaving after the null check cannot cause a
                // null call.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
        }

    }
}
