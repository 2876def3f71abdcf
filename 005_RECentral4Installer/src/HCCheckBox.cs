/*
 * Extends the WPF CheckBox with dependency properties: one image per checked state and one per
 * unchecked state, each covering normal, focused, pressed and disabled, plus a brush for each of
 * those four states and an image width and height. The static constructor registers every property
 * with a default before any instance exists. It loads the default images from pack URIs into this
 * assembly's resources, then redirects the default style key to this type. The class has no
 * behaviour of its own, so any visual effect comes from a style and template bound to these
 * properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace RECentral4_Installer
{
    public class HCCheckBox : CheckBox
    {
        //Check image
        public static readonly DependencyProperty ImageCheckNormalProperty;
        public static readonly DependencyProperty ImageCheckFocusedProperty;
        public static readonly DependencyProperty ImageCheckPressedProperty;
        public static readonly DependencyProperty ImageCheckDisabledProperty;

        //UnCheck Image
        public static readonly DependencyProperty ImageUnCheckNormalProperty;
        public static readonly DependencyProperty ImageUnCheckFocusedProperty;
        public static readonly DependencyProperty ImageUnCheckPressedProperty;
        public static readonly DependencyProperty ImageUnCheckDisabledProperty;

        //Color
        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;

        //Image Width Height
        public static readonly DependencyProperty ImageWidthProperty;
        public static readonly DependencyProperty ImageHeightProperty;

        /// <summary>
        /// Runs once for the type, before the first instance or static member is used. Each default
        /// below is therefore a single object shared by every HCCheckBox that leaves that property
        /// unset, and any exception raised while building one of them surfaces as a
        /// TypeInitializationException.
        /// </summary>
        static HCCheckBox()
        {
            // Defaults are absolute pack URIs into this assembly's own resources, so the assembly
            // name and the resource path must both match the built project for the image to load.
            // The four checked and four unchecked images are registered the same way.
            ImageCheckNormalProperty = DependencyProperty.Register(
                "ImageCheckNormal", typeof(ImageSource), typeof(HCCheckBox),
      new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_select_n.png"))));
            ImageCheckFocusedProperty = DependencyProperty.Register(
                "ImageCheckFocused", typeof(ImageSource), typeof(HCCheckBox),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_select_h.png"))));
            ImageCheckPressedProperty = DependencyProperty.Register(
                "ImageCheckPressed", typeof(ImageSource), typeof(HCCheckBox),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_select_p.png"))));
            ImageCheckDisabledProperty = DependencyProperty.Register(
                "ImageCheckDisabled", typeof(ImageSource), typeof(HCCheckBox),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_select_d.png"))));

            ImageUnCheckNormalProperty = DependencyProperty.Register(
                "ImageUnCheckNormal", typeof(ImageSource), typeof(HCCheckBox),
      new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_unselect_n.png"))));
            ImageUnCheckFocusedProperty = DependencyProperty.Register(
                "ImageUnCheckFocused", typeof(ImageSource), typeof(HCCheckBox),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_unselect_h.png"))));
            ImageUnCheckPressedProperty = DependencyProperty.Register(
                "ImageUnCheckPressed", typeof(ImageSource), typeof(HCCheckBox),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_unselect_p.png"))));
            ImageUnCheckDisabledProperty = DependencyProperty.Register(
                "ImageUnCheckDisabled", typeof(ImageSource), typeof(HCCheckBox),
                new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/HCImage/check_box_unselect_d.png"))));

            // All four state brushes default to the same white brush, so the states only differ in
            // colour once a style, template or caller sets them.
            ColorNormalProperty = DependencyProperty.Register(
                "ColorNormal", typeof(Brush), typeof(HCCheckBox),
                new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register(
                "ColorFocused", typeof(Brush), typeof(HCCheckBox),
                new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register(
                "ColorPressed", typeof(Brush), typeof(HCCheckBox),
                new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register(
                "ColorDisabled", typeof(Brush), typeof(HCCheckBox),
                new UIPropertyMetadata(Brushes.White));

            // The default is written 26.0 because Register checks it against the property type: a
            // plain 26 would box as an int and be rejected, failing type initialization. Width and
            // height are independent, so a non-square image needs both set.
            ImageWidthProperty = DependencyProperty.Register(
                "ImageWidth", typeof(double), typeof(HCCheckBox), new UIPropertyMetadata(26.0));
            ImageHeightProperty = DependencyProperty.Register(
                "ImageHeight", typeof(double), typeof(HCCheckBox), new UIPropertyMetadata(26.0));
            // Makes WPF look for a style keyed by HCCheckBox instead of the inherited CheckBox
            // key. Without it the control renders with the stock CheckBox style, and none of the
            // properties above has any visible effect.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCCheckBox),
                new FrameworkPropertyMetadata(typeof(HCCheckBox)));
        }

        #region Image相关
        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. XAML, bindings, styles and
        /// animations go to the dependency property directly, so any check added to a setter would
        /// be bypassed.
        /// </summary>
        public double ImageWidth
        {
            get { return (double)(this.GetValue(ImageWidthProperty)); }
            set { this.SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)(this.GetValue(ImageHeightProperty)); }
            set { this.SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Setting null stores null and hides the default image rather than restoring it;
        /// ClearValue on the property brings the default back. The other checked and unchecked
        /// images below follow the same rule.
        /// </summary>
        public ImageSource ImageCheckNormal
        {
            get { return this.GetValue(ImageCheckNormalProperty) as ImageSource; }
            set { this.SetValue(ImageCheckNormalProperty, value); }
        }
        public ImageSource ImageCheckFocused
        {
            get { return this.GetValue(ImageCheckFocusedProperty) as ImageSource; }
            set { this.SetValue(ImageCheckFocusedProperty, value); }
        }
        public ImageSource ImageCheckPressed
        {
            get { return this.GetValue(ImageCheckPressedProperty) as ImageSource; }
            set { this.SetValue(ImageCheckPressedProperty, value); }
        }
        public ImageSource ImageCheckDisabled
        {
            get { return this.GetValue(ImageCheckDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageCheckDisabledProperty, value); }
        }

        public ImageSource ImageUnCheckNormal
        {
            get { return this.GetValue(ImageUnCheckNormalProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckNormalProperty, value); }
        }
        public ImageSource ImageUnCheckFocused
        {
            get { return this.GetValue(ImageUnCheckFocusedProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckFocusedProperty, value); }
        }
        public ImageSource ImageUnCheckPressed
        {
            get { return this.GetValue(ImageUnCheckPressedProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckPressedProperty, value); }
        }
        public ImageSource ImageUnCheckDisabled
        {
            get { return this.GetValue(ImageUnCheckDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckDisabledProperty, value); }
        }
        /// <summary>
        /// The brush getters cast directly, which cannot fail here because SetValue only admits
        /// Brush values or null for these properties.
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
}
