/*
 * Button subclass that carries an image and a brush for each of four states, normal, focused,
 * pressed and disabled, as dependency properties that a style or template can bind to. The static
 * constructor registers all eight with defaults and points DefaultStyleKey at HCButton, so WPF
 * looks up a default style keyed to this type instead of Button's. The properties only hold
 * values; nothing here reads them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace BrineRen
{
    public class HCButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// Assigned only in the static constructor, which runs before any instance exists, so every
        /// instance and every binding sees them set.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty;
        public static readonly DependencyProperty ImageFocusedProperty;
        public static readonly DependencyProperty ImagePressedProperty;
        public static readonly DependencyProperty ImageDisabledProperty;
        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;
        /// <summary>
        /// Default images are pack URIs into the BrineRen assembly. Each BitmapImage is
        /// created once and shared as the default by every instance.
        /// </summary>
        static HCButton()
        {
            // The pack URI names the BrineRen assembly, so the image is looked up among that
            // assembly's resources, not the application's.
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCButton/component_btn_n.png"))));
            ImageFocusedProperty = DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCButton/component_btn_m.png"))));
            ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCButton/component_btn_c.png"))));
            ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(HCButton), new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCButton/component_btn_d.png"))));

            // Brushes.White is a frozen shared brush, so all four colour defaults are the same
            // object; setting one state's colour leaves the other three white.
            ColorNormalProperty = DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCButton), new UIPropertyMetadata(Brushes.White));
            // Without this override the control would take Button's default style, whose template
            // does not use these properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCButton), new FrameworkPropertyMetadata(typeof(HCButton)));
        }

        public ImageSource ImageNormal
        {
            // The type given at registration makes SetValue reject anything that is not an
            // ImageSource, so this as-cast yields null only when null was set.
            get { return this.GetValue(ImageNormalProperty) as ImageSource; }
            set { this.SetValue(ImageNormalProperty, value); }
        }

        public ImageSource ImageFocused
        {
            get { return this.GetValue(ImageFocusedProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedProperty, value); }
        }

        public ImageSource ImagePressed
        {
            get { return this.GetValue(ImagePressedProperty) as ImageSource; }
            set { this.SetValue(ImagePressedProperty, value); }
        }

        public ImageSource ImageDisabled
        {
            get { return this.GetValue(ImageDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledProperty, value); }
        }

        public Brush ColorNormal
        {
            // A direct cast is enough here, since registration with typeof(Brush) keeps other
            // types out and null passes through as null.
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

    }
}
