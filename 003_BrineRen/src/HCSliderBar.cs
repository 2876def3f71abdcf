/*
 * A Slider subclass that exposes five image dependency properties: four for the normal, focused,
 * pressed and disabled states and one for the background. Each defaults to a bitmap from a pack
 * URI in the BrineRen assembly. Nothing in this class reads them or switches between them. Any use
 * of them is left to the style selected through the overridden default style key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrineRen
{
    public class HCSliderBar : Slider
    {
        #region Dependency properties
        public static readonly DependencyProperty ImageNormalProperty;
        public static readonly DependencyProperty ImageFocusedProperty;
        public static readonly DependencyProperty ImagePressedProperty;
        public static readonly DependencyProperty ImageDisabledProperty;
        public static readonly DependencyProperty ImageBackgroundProperty;
        #endregion
        #region Dependency properties static constructor
        /// <summary>
        /// Each default BitmapImage is created once here and shared as the default value by every
        /// HCSliderBar that does not set its own.
        /// </summary>
        static HCSliderBar()
        {
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(HCSliderBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_n.png"))));
            ImageFocusedProperty = DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(HCSliderBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_m.png"))));
            ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(HCSliderBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_c.png"))));
            ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(HCSliderBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_d.png"))));
            ImageBackgroundProperty = DependencyProperty.Register("ImageBackground", typeof(ImageSource), typeof(HCSliderBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_bg_volume_adjust.png"))));

            // Makes WPF look up a style keyed by HCSliderBar instead of the Slider style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCSliderBar), new FrameworkPropertyMetadata(typeof(HCSliderBar)));
        }
        #endregion
        #region private property
        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. Bindings and styles go to the
        /// dependency properties directly, so logic added here would be skipped by them.
        /// </summary>
        public ImageSource ImageNormal
        {
            get { return GetValue(ImageNormalProperty) as ImageSource; }
            set { SetValue(ImageNormalProperty, value); }
        }
        public ImageSource ImageFocused
        {
            get { return GetValue(ImageFocusedProperty) as ImageSource; }
            set { SetValue(ImageFocusedProperty, value); }
        }
        public ImageSource ImagePressed
        {
            get { return GetValue(ImagePressedProperty) as ImageSource; }
            set { SetValue(ImagePressedProperty, value); }
        }
        public ImageSource ImageDisabled
        {
            get { return GetValue(ImageDisabledProperty) as ImageSource; }
            set { SetValue(ImageDisabledProperty, value); }
        }
        public ImageSource ImageBackground
        {
            get { return GetValue(ImageBackgroundProperty) as ImageSource; }
            set { SetValue(ImageBackgroundProperty, value); }
        }
        #endregion
    }
}
