/*
 * A WPF toggle button drawn from three image slices (left, centre and right) for each of four
 * states, plus one brush per state and stretch modes for the two edge slices. The static
 * constructor registers all eighteen dependency properties once, gives each slice a default bitmap
 * from the assembly's resources, and switches the control to its own theme style. The CLR
 * properties only wrap GetValue and SetValue. Nothing in the class reads the values, so a template
 * has to arrange the slices and pick one set by state. IsChecked and click handling come unchanged
 * from ToggleButton.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RECentral4_Installer
{
    /// <summary>
    /// Twelve image properties (four states times three slices), four brushes and two Stretch
    /// values make up the whole public surface. There is no centre-stretch property, so the centre
    /// slice's sizing is decided wherever the slices are laid out.
    /// </summary>
    public class HCToggleButton : ToggleButton
    {
        /// <summary>
        /// There is one key per state and slice pair. To add a state, a maintainer must add three
        /// keys, three registrations and three wrappers here, or a template binding to the missing
        /// slice finds nothing.
        /// </summary>
        public static readonly DependencyProperty ImageNormalLeftProperty;
        public static readonly DependencyProperty ImageNormalCenterProperty;
        public static readonly DependencyProperty ImageNormalRightProperty;
        public static readonly DependencyProperty ImageFocusedLeftProperty;
        public static readonly DependencyProperty ImageFocusedCenterProperty;
        public static readonly DependencyProperty ImageFocusedRightProperty;
        public static readonly DependencyProperty ImagePressedLeftProperty;
        public static readonly DependencyProperty ImagePressedCenterProperty;
        public static readonly DependencyProperty ImagePressedRightProperty;
        public static readonly DependencyProperty ImageDisabledLeftProperty;
        public static readonly DependencyProperty ImageDisabledCenterProperty;
        public static readonly DependencyProperty ImageDisabledRightProperty;
        /// <summary>
        /// These colour keys are separate registrations owned by HCToggleButton, unrelated to
        /// HCButton's keys of the same names. A style for one type does not set them on the other.
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;
        /// <summary>
        /// Only the two edge slices get a stretch setting. This lets the ends keep their shape, for
        /// example with Stretch.None, while the centre fills the rest of the width.
        /// </summary>
        public static readonly DependencyProperty LeftStretchProperty;
        public static readonly DependencyProperty RightStretchProperty;

        static HCToggleButton()
        {
            // The default file for each state and slice follows one pattern: the slice letter l, m
            // or r, then the state letter n, h, p or d. For example, Pressed with Right loads
            // btn_gray_r_p.png. Each bitmap is created once for the type and shared by every
            // instance that leaves the property unset.
            ImageNormalLeftProperty = DependencyProperty.Register("ImageNormalLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_l_n.png"))));
            ImageNormalCenterProperty = DependencyProperty.Register("ImageNormalCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_m_n.png"))));
            ImageNormalRightProperty = DependencyProperty.Register("ImageNormalRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_r_n.png"))));
            ImageFocusedLeftProperty = DependencyProperty.Register("ImageFocusedLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_l_h.png"))));
            ImageFocusedCenterProperty = DependencyProperty.Register("ImageFocusedCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_m_h.png"))));
            ImageFocusedRightProperty = DependencyProperty.Register("ImageFocusedRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_r_h.png"))));
            ImagePressedLeftProperty = DependencyProperty.Register("ImagePressedLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_l_p.png"))));
            ImagePressedCenterProperty = DependencyProperty.Register("ImagePressedCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_m_p.png"))));
            ImagePressedRightProperty = DependencyProperty.Register("ImagePressedRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_r_p.png"))));
            ImageDisabledLeftProperty = DependencyProperty.Register("ImageDisabledLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_l_d.png"))));
            ImageDisabledCenterProperty = DependencyProperty.Register("ImageDisabledCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_m_d.png"))));
            ImageDisabledRightProperty = DependencyProperty.Register("ImageDisabledRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/btn_gray_r_d.png"))));
            // All state brushes default to white, so the brush alone does not show whether the
            // button is checked, focused or pressed.
            ColorNormalProperty = DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
            // Fill is the default for both ends. The edge images therefore scale to whatever box
            // the layout gives them unless a caller picks another Stretch.
            LeftStretchProperty = DependencyProperty.Register("LeftStretch", typeof(Stretch), typeof(HCToggleButton), new UIPropertyMetadata(Stretch.Fill));
            RightStretchProperty = DependencyProperty.Register("RightStretch", typeof(Stretch), typeof(HCToggleButton), new UIPropertyMetadata(Stretch.Fill));
            // This must stay in the static constructor. It makes WPF resolve the style keyed by
            // typeof(HCToggleButton) rather than the base ToggleButton style, and without it the
            // image and colour properties have no effect on rendering.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCToggleButton), new FrameworkPropertyMetadata(typeof(HCToggleButton)));
        }

        public ImageSource ImageNormalLeft
        {
            // Every image wrapper here follows the same pattern. The "as" cast yields null only
            // when null was stored, because the registration rejects values that are not
            // ImageSource.
            get { return GetValue(ImageNormalLeftProperty) as ImageSource; }
            set { this.SetValue(ImageNormalLeftProperty, value); }
        }
        public ImageSource ImageNormalCenter
        {
            get { return GetValue(ImageNormalCenterProperty) as ImageSource; }
            set { this.SetValue(ImageNormalCenterProperty, value); }
        }
        public ImageSource ImageNormalRight
        {
            get { return GetValue(ImageNormalRightProperty) as ImageSource; }
            set { this.SetValue(ImageNormalRightProperty, value); }
        }
        public ImageSource ImageFocusedLeft
        {
            get { return GetValue(ImageFocusedLeftProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedLeftProperty, value); }
        }
        public ImageSource ImageFocusedCenter
        {
            get { return GetValue(ImageFocusedCenterProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedCenterProperty, value); }
        }
        public ImageSource ImageFocusedRight
        {
            get { return GetValue(ImageFocusedRightProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedRightProperty, value); }
        }
        public ImageSource ImagePressedLeft
        {
            get { return GetValue(ImagePressedLeftProperty) as ImageSource; }
            set { this.SetValue(ImagePressedLeftProperty, value); }
        }
        public ImageSource ImagePressedCenter
        {
            get { return GetValue(ImagePressedCenterProperty) as ImageSource; }
            set { this.SetValue(ImagePressedCenterProperty, value); }
        }
        public ImageSource ImagePressedRight
        {
            get { return GetValue(ImagePressedRightProperty) as ImageSource; }
            set { this.SetValue(ImagePressedRightProperty, value); }
        }
        public ImageSource ImageDisabledLeft
        {
            get { return GetValue(ImageDisabledLeftProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledLeftProperty, value); }
        }
        public ImageSource ImageDisabledCenter
        {
            get { return GetValue(ImageDisabledCenterProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledCenterProperty, value); }
        }
        public ImageSource ImageDisabledRight
        {
            get { return GetValue(ImageDisabledRightProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledRightProperty, value); }
        }

        public Brush ColorNormal
        {
            // The direct cast is safe because the registration allows only Brush. A null set by a
            // caller comes back as null rather than white.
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
        public Stretch LeftStretch
        {
            // Stretch is an enum, so unboxing cannot fail. An unset value returns the registered
            // default, Fill.
            get { return (Stretch)GetValue(LeftStretchProperty); }
            set { this.SetValue(LeftStretchProperty, value); }
        }
        public Stretch RightStretch
        {
            get { return (Stretch)GetValue(RightStretchProperty); }
            set { this.SetValue(RightStretchProperty, value); }
        }
    }
}
