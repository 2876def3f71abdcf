/*
 * Defines a WPF Button whose look is described by dependency properties, and a multi-value
 * converter that shrinks a width. The button holds twelve images: a left, center and right piece
 * for each of normal, focused, pressed and disabled, plus one brush per state. All of these are
 * registered with defaults in the static constructor, which also points the default style key at
 * this type. WidthConverter takes two numbers from a MultiBinding and returns the first minus
 * twice the second, floored at zero. It passes NaN through unchanged and only converts one way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Media.Imaging;
namespace RECentral4_Installer
{
    /// <summary>
    /// Holds no logic of its own. A state's left, center and right images and its brush are
    /// separate properties, so replacing one piece leaves the other two, and every other state, on
    /// their defaults.
    /// </summary>
    public class MSNormalButton : Button
    {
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

        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;

        /// <summary>
        /// Runs once for the type before first use, building twelve BitmapImage defaults that every
        /// MSNormalButton shares until it sets its own. An exception while building any of them
        /// surfaces as a TypeInitializationException, and the type cannot be used after that.
        /// </summary>
        static MSNormalButton()
        {
            // Each default is an absolute pack URI into this assembly's resources, so the path and
            // the assembly name must match the built project. Within a state the three file names
            // differ only in the piece letter, so replacing a state's look means supplying all
            // three files.
            ImageNormalLeftProperty = DependencyProperty.Register(
                "ImageNormalLeft", typeof(ImageSource), typeof(MSNormalButton),
      new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_l_n.png"))));
            ImageNormalCenterProperty = DependencyProperty.Register(
                "ImageNormalCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_m_n.png"))));
            ImageNormalRightProperty = DependencyProperty.Register(
                "ImageNormalRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_r_n.png"))));

            ImageFocusedLeftProperty = DependencyProperty.Register(
                "ImageFocusedLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_l_h.png"))));
            ImageFocusedCenterProperty = DependencyProperty.Register(
                "ImageFocusedCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_m_h.png"))));
            ImageFocusedRightProperty = DependencyProperty.Register(
                "ImageFocusedRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_r_h.png"))));

            ImagePressedLeftProperty = DependencyProperty.Register(
                "ImagePressedLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_l_p.png"))));
            ImagePressedCenterProperty = DependencyProperty.Register(
                "ImagePressedCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_m_p.png"))));
            ImagePressedRightProperty = DependencyProperty.Register(
                "ImagePressedRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_r_p.png"))));

            ImageDisabledLeftProperty = DependencyProperty.Register(
                "ImageDisabledLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_l_d.png"))));
            ImageDisabledCenterProperty = DependencyProperty.Register(
                "ImageDisabledCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_m_d.png"))));
            ImageDisabledRightProperty = DependencyProperty.Register(
                "ImageDisabledRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/btn_gray_r_d.png"))));

            // The four state brushes all default to white, so colour alone does not tell the
            // states apart until something sets them.
            ColorNormalProperty = DependencyProperty.Register(
                "ColorNormal", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register(
                "ColorFocused", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register(
                "ColorPressed", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register(
                "ColorDisabled", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));

            // Points WPF's default style lookup at a style keyed by MSNormalButton. Without this
            // the inherited Button style is used, and the images and brushes above are never
            // shown.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSNormalButton),
                new FrameworkPropertyMetadata(typeof(MSNormalButton)));
        }

        #region Image相关
        /// <summary>
        /// The wrappers only forward to GetValue and SetValue, and XAML and bindings bypass them.
        /// Setting null stores null and hides the default piece; ClearValue restores it.
        /// </summary>
        public ImageSource ImageNormalLeft
        {
            get { return this.GetValue(ImageNormalLeftProperty) as ImageSource; }
            set { this.SetValue(ImageNormalLeftProperty, value); }
        }
        public ImageSource ImageNormalCenter
        {
            get { return this.GetValue(ImageNormalCenterProperty) as ImageSource; }
            set { this.SetValue(ImageNormalCenterProperty, value); }
        }
        public ImageSource ImageNormalRight
        {
            get { return this.GetValue(ImageNormalRightProperty) as ImageSource; }
            set { this.SetValue(ImageNormalRightProperty, value); }
        }

        public ImageSource ImageFocusedLeft
        {
            get { return this.GetValue(ImageFocusedLeftProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedLeftProperty, value); }
        }
        public ImageSource ImageFocusedCenter
        {
            get { return this.GetValue(ImageFocusedCenterProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedCenterProperty, value); }
        }
        public ImageSource ImageFocusedRight
        {
            get { return this.GetValue(ImageFocusedRightProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedRightProperty, value); }
        }

        public ImageSource ImagePressedLeft
        {
            get { return this.GetValue(ImagePressedLeftProperty) as ImageSource; }
            set { this.SetValue(ImagePressedLeftProperty, value); }
        }
        public ImageSource ImagePressedCenter
        {
            get { return this.GetValue(ImagePressedCenterProperty) as ImageSource; }
            set { this.SetValue(ImagePressedCenterProperty, value); }
        }
        public ImageSource ImagePressedRight
        {
            get { return this.GetValue(ImagePressedRightProperty) as ImageSource; }
            set { this.SetValue(ImagePressedRightProperty, value); }
        }

        public ImageSource ImageDisabledLeft
        {
            get { return this.GetValue(ImageDisabledLeftProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledLeftProperty, value); }
        }
        public ImageSource ImageDisabledCenter
        {
            get { return this.GetValue(ImageDisabledCenterProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledCenterProperty, value); }
        }
        public ImageSource ImageDisabledRight
        {
            get { return this.GetValue(ImageDisabledRightProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledRightProperty, value); }
        }

        /// <summary>
        /// Brush getters cast directly; SetValue only admits Brush values or null here, so the cast
        /// cannot fail.
        /// </summary>
        public Brush ColorNormal
        {
            get { return (Brush)this.GetValue(ColorNormalProperty); }
            set { this.SetValue(ColorNormalProperty, value); }
        }
        public Brush ColorFocused
        {
            get { return (Brush)this.GetValue(ColorFocusedProperty); }
            set { this.SetValue(ColorFocusedProperty, value); }
        }
        public Brush ColorPressed
        {
            get { return (Brush)this.GetValue(ColorPressedProperty); }
            set { this.SetValue(ColorPressedProperty, value); }
        }
        public Brush ColorDisabled
        {
            get { return (Brush)this.GetValue(ColorDisabledProperty); }
            set { this.SetValue(ColorDisabledProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// Meant for a MultiBinding with exactly two inputs in a fixed order: the first is the width,
    /// and the second is the amount taken from it twice. Swapping the bindings changes the result.
    /// </summary>
    public class WidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Example: values 120 and 10 give 120 - 10 * 2 = 100. Values 15 and 10 give -5, which is
        /// floored to 0. A first value of NaN comes back as it is, without the second being read.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equals is used rather than == because NaN == NaN is false, while Double.Equals
            // treats two NaNs as equal. If the first value is not a boxed double at all, this is
            // false and the value goes on to conversion.
            bool nanResult = values[0].Equals(double.NaN);
            if (nanResult)
            {
                //按钮宽度可以为空，返回空不影响布局
                return values[0];
            } //End if
            // Both values are converted with the binding culture's number format, so a number
            // stays the same number and text is read in that one culture. A value that does not
            // convert throws a FormatException or InvalidCastException, and fewer than two entries
            // in values throws an IndexOutOfRangeException.
            double w = System.Convert.ToDouble(values[0], culture.NumberFormat);
            double p = System.Convert.ToDouble(values[1], culture.NumberFormat);
            // A second value larger than half the first makes r negative, which is why the result
            // is clamped on the next line.
            double r = w - p * 2;
            // Both branches have type double, so the literal 0 becomes 0.0 and the result is
            // always a boxed double, never an int.
            return r < 0 ? 0 : r;

        }
        /// <summary>
        /// Only one-way bindings fit this converter; a TwoWay or OneWayToSource binding that writes
        /// back would reach this exception.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    } //End class
}
