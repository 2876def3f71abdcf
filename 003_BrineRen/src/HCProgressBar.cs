/*
 * A ProgressBar subclass that adds two image dependency properties, a background and a mask. Each
 * defaults to a bitmap loaded once from a pack URI in the BrineRen assembly and shared by every
 * instance that does not set its own. The default style key is pointed at this type, so a style
 * keyed by HCProgressBar supplies the look. The wrappers only forward to GetValue and SetValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrineRen
{
    public class HCProgressBar : ProgressBar
    {
        #region private property
        public static readonly DependencyProperty ImageBackgroundProperty;
        public static readonly DependencyProperty ImageMaskProperty;
        #endregion
        static HCProgressBar()
        {
            ImageBackgroundProperty = DependencyProperty.Register("ImageBackground", typeof(ImageSource), typeof(HCProgressBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCProgressBar/component_bg_level.png"))));
            ImageMaskProperty = DependencyProperty.Register("ImageMask", typeof(ImageSource), typeof(HCProgressBar), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCProgressBar/component_pic_level_indicator.png"))));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCProgressBar), new FrameworkPropertyMetadata(typeof(HCProgressBar)));
        }
        #region private property
        public ImageSource ImageBackground
        {
            get { return GetValue(ImageBackgroundProperty) as ImageSource; }
            set { SetValue(ImageBackgroundProperty, value); }
        }
        public ImageSource ImageMask
        {
            get { return GetValue(ImageMaskProperty) as ImageSource; }
            set { SetValue(ImageMaskProperty, value); }
        }

        #endregion
    }
}
