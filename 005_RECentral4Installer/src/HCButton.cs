/*
 * A WPF button whose look for each state (normal, focused, pressed and disabled) is set by an
 * image and a brush, each held in its own dependency property. The static constructor registers
 * all eight properties once per type, before any instance exists, and points the control at its
 * own theme style. The CLR properties only wrap GetValue and SetValue on those registrations.
 * Instances never read the values themselves, so only a style, template or binding turns them into
 * visuals.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RECentral4_Installer
{
    /// <summary>
    /// Derives from Button, so clicks, commands and IsEnabled come unchanged from the base class.
    /// The class adds only storage for per-state visuals.
    /// </summary>
    public class HCButton : Button
    {
        /// <summary>
        /// Each field identifies one registered property. Styles, bindings and animations find the
        /// values through these keys, so the registered name must match the wrapper property's
        /// name.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty;
        public static readonly DependencyProperty ImageFocusedProperty;
        public static readonly DependencyProperty ImagePressedProperty;
        public static readonly DependencyProperty ImageDisabledProperty;
        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;

        static HCButton()
        {
            // The default image for each state is built once, here, from a pack URI into this
            // assembly's resources. Every HCButton that does not set its own image shares that
            // single BitmapImage object.
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/ic_close_n.png"))));
            ImageFocusedProperty = DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/ic_close_h.png"))));
            ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/ic_close_p.png"))));
            ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/ic_close_d.png"))));
            // All four brushes default to white, so the colour does not change between states
            // unless a caller sets a different brush.
            ColorNormalProperty = DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            // Without this override, WPF would look up the base Button style and ignore any style
            // keyed to HCButton, so none of the properties above would reach the screen.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCButton), new FrameworkPropertyMetadata(typeof(HCButton)));
        }

        public ImageSource ImageNormal
        {
            // The registration restricts the value to ImageSource, so the "as" cast never drops a
            // set value. It returns null only when null was stored.
            get { return GetValue(ImageNormalProperty) as ImageSource; }
            set { this.SetValue(ImageNormalProperty, value); }
        }
        public ImageSource ImageFocused
        {
            get { return GetValue(ImageFocusedProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedProperty, value); }
        }
        public ImageSource ImagePressed
        {
            get { return GetValue(ImagePressedProperty) as ImageSource; }
            set { this.SetValue(ImagePressedProperty, value); }
        }
        public ImageSource ImageDisabled
        {
            get { return GetValue(ImageDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledProperty, value); }
        }

        public Brush ColorNormal
        {
            get { return (Brush)GetValue(ColorNormalProperty); }
            set { this.SetValue(ColorNormalProperty, value); }
        }
        public Brush ColorFocused
        {
            get { return (Brush)GetValue(ColorFocusedProperty); }
            set { this.SetValue(ColorFocusedProperty, value); }
        }
        public Brush ColorPressed
        {
            get { return (Brush)GetValue(ColorPressedProperty); }
            set { this.SetValue(ColorPressedProperty, value); }
        }
        public Brush ColorDisabled
        {
            get { return (Brush)GetValue(ColorDisabledProperty); }
            set { this.SetValue(ColorDisabledProperty, value); }
        }
    }
}
