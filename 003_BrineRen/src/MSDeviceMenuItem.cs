/*
 * A MenuItem subclass that carries a device icon, a device name and an active flag as dependency
 * properties. A style keyed by this type is chosen through the default style key override. The
 * icon defaults to a bitmap from a pack URI, the name to the text "MSDeviceMenuItem" and the flag
 * to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrineRen
{
    public class MSDeviceMenuItem : MenuItem
    {

        #region Dependency properties
        public static readonly DependencyProperty ImgDeviceIconProperty;
        public static readonly DependencyProperty TxtDeviceNameProperty;
        public static readonly DependencyProperty IsActiveDeviceProperty;

        #endregion
        #region Dependency properties static constructor
        static MSDeviceMenuItem()
        {
            ImgDeviceIconProperty = DependencyProperty.Register("ImgDeviceIcon", typeof(ImageSource), typeof(MSDeviceMenuItem), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCDeviceTabItem/component_icon_gl730_h.png"))));
            // Uses FrameworkPropertyMetadata with no option flags, so like the other registrations
            // it only sets the default value.
            TxtDeviceNameProperty = DependencyProperty.Register("TxtDeviceName", typeof(string), typeof(MSDeviceMenuItem), new FrameworkPropertyMetadata("MSDeviceMenuItem"));
            IsActiveDeviceProperty = DependencyProperty.Register("IsActiveDevice", typeof(bool), typeof(MSDeviceMenuItem),
                new PropertyMetadata(false));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSDeviceMenuItem), new FrameworkPropertyMetadata(typeof(MSDeviceMenuItem)));
        }

        #endregion
        #region MSDeviceMenuItem properties
        public ImageSource ImgDeviceIcon
        {
            get { return GetValue(ImgDeviceIconProperty) as ImageSource; }
            set { SetValue(ImgDeviceIconProperty, value); }
        }
        public string TxtDeviceName
        {
            get { return (string)GetValue(TxtDeviceNameProperty); }
            set { SetValue(TxtDeviceNameProperty, value); }
        }
        public bool IsActiveDevice
        {
            // Reads the property only when the static field is non-null, and otherwise reports
            // false.
            get {
                Boolean b = false;
                if (null != IsActiveDeviceProperty)
                    b = (bool)GetValue(IsActiveDeviceProperty);
                return b;
            }
            set { SetValue(IsActiveDeviceProperty, value); }
        }
        #endregion
    }
}
