/*
 * Base for view models that raise INotifyPropertyChanged: subclasses call OnPropertyChanged with a
 * name. VerifyPropertyName calls are removed unless DEBUG is defined.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace RECentral4_Installer
{
    public abstract class PropertyNotifyBase : INotifyPropertyChanged
    {
        protected PropertyNotifyBase()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void VerifyPropertyName( string propertyName )
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[propertyName];
        }

        protected virtual void OnPropertyChanged( string propertyName )
        {
            // The event is null when nothing is subscribed, so raising is skipped then.
            if ( PropertyChanged != null )
            {
                PropertyChangedEventArgs args =
                    new PropertyChangedEventArgs( propertyName );

                PropertyChanged(this, args);
            }
        }
    }
}
