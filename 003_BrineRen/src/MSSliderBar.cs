using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace BrineRen
{
    /// <summary>
    /// Slider drawn from images. Every property below is read by the style for this type, and
    /// arrow-key stepping uses TickFrequency.
    /// </summary>
    public class MSSliderBar : Slider
    {
        static MSSliderBar()
        {
            // WPF looks up a style keyed on typeof(MSSliderBar). Without one in the theme
            // resources the control has no template and draws nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSSliderBar), new FrameworkPropertyMetadata(typeof(MSSliderBar)));
        }

        /// <summary>
        /// Defaults are built once in static metadata and shared by all instances, so these pack
        /// resources must exist in the BrineRen assembly when the type is first used.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty =
           DependencyProperty.Register("ImageNormal", typeof(System.Windows.Media.ImageSource), typeof(MSSliderBar), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_n.png"))));
        public static readonly DependencyProperty ImageFocusedProperty =
            DependencyProperty.Register("ImageFocused", typeof(System.Windows.Media.ImageSource), typeof(MSSliderBar), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_m.png"))));
        public static readonly DependencyProperty ImagePressedProperty =
            DependencyProperty.Register("ImagePressed", typeof(System.Windows.Media.ImageSource), typeof(MSSliderBar), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_c.png"))));
        public static readonly DependencyProperty ImageDisabledProperty =
            DependencyProperty.Register("ImageDisabled", typeof(System.Windows.Media.ImageSource), typeof(MSSliderBar), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCSliderBar/component_btn_volume_adjust_d.png"))));
        public static readonly DependencyProperty ImageBackgroundProperty =
            DependencyProperty.Register("ImageBackground", typeof(System.Windows.Media.ImageSource), typeof(MSSliderBar), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/MSSliderBar/setting_bg_mic_sliderbar.png"))));
        public static readonly DependencyProperty ImageBackgroundStretchProperty =
            DependencyProperty.Register("ImageBackgroundStretch", typeof(System.Windows.Media.Stretch), typeof(MSSliderBar), new UIPropertyMetadata(Stretch.Uniform));
        public static readonly DependencyProperty ImageThumbWidthProperty =
            DependencyProperty.Register("ImageThumbWidth", typeof(double), typeof(MSSliderBar), new UIPropertyMetadata(30.0));
        public static readonly DependencyProperty ImageThumbHeightProperty =
            DependencyProperty.Register("ImageThumbHeight", typeof(double), typeof(MSSliderBar), new UIPropertyMetadata(30.0));
        public static readonly DependencyProperty ImageMaskProperty =
            DependencyProperty.Register("ImageMask", typeof(ImageSource), typeof(MSSliderBar), new PropertyMetadata(null));
        public static readonly DependencyProperty MaskMarginProperty =
            DependencyProperty.Register("MaskMargin", typeof(Thickness), typeof(MSSliderBar), new PropertyMetadata(new Thickness(0, 0, 0, 0)));
        /// <summary>
        /// The negative top pulls the track 10 units up into the thumb's height. The getter
        /// fallback repeats these numbers and must change with them.
        /// </summary>
        public static readonly DependencyProperty TrackMarginProperty =
            DependencyProperty.Register("TrackMargin", typeof(System.Windows.Thickness), typeof(MSSliderBar), new PropertyMetadata(new Thickness(5,-10,5,0)));

        public ImageSource ImageNormal
        {
            set
            {
                this.SetValue(ImageNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImageNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImageFocused
        {
            set
            {
                this.SetValue(ImageFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImageFocusedProperty) as ImageSource;
            }
        }

        public ImageSource ImagePressed
        {
            set
            {
                this.SetValue(ImagePressedProperty, value);
            }
            get
            {
                return this.GetValue(ImagePressedProperty) as ImageSource;
            }

        }

        public ImageSource ImageDisabled
        {
            set
            {
                this.SetValue(ImageDisabledProperty, value);
            }
            get
            {
                return this.GetValue(ImageDisabledProperty) as ImageSource;
            }
        }

        public ImageSource ImageBackground
        {
            set
            {
                this.SetValue(ImageBackgroundProperty, value);
            }
            get
            {
                return this.GetValue(ImageBackgroundProperty) as ImageSource;
            }
        }
        /// <summary>
        /// Image填充方式
        /// </summary>
        public Stretch ImageBackgroundStretch
        {
            set
            {
                this.SetValue(ImageBackgroundStretchProperty, value);
            }
            get
            {
                return (Stretch)this.GetValue(ImageBackgroundStretchProperty);
            }
        }

        public double ImageThumbWidth
        {
            set
            {
                this.SetValue(ImageThumbWidthProperty, value);
            }
            get
            {
                return (double)this.GetValue(ImageThumbWidthProperty);
            }
        }

        public double ImageThumbHeight
        {
            set
            {
                this.SetValue(ImageThumbHeightProperty, value);
            }
            get
            {
                return (double)this.GetValue(ImageThumbHeightProperty);
            }
        }

        public ImageSource ImageMask
        {
            set
            {
                this.SetValue(ImageMaskProperty, value);
            }
            get
            {
                return this.GetValue(ImageMaskProperty) as ImageSource;
            }
        }

        public System.Windows.Thickness MaskMargin
        {
            set
            {
                this.SetValue(MaskMarginProperty, value);
            }
            get
            {
                // The fallback equals the registered default of MaskMarginProperty; keep the two
                // in step.
                object thick = this.GetValue(MaskMarginProperty);
                if (null!=thick)
                    return (Thickness)thick;
                return new Thickness(0, 0, 0, 0);
            }
        }

        public System.Windows.Thickness TrackMargin
        {
            set
            {
                this.SetValue(TrackMarginProperty, value);
            }
            get
            {
                object thick = this.GetValue(TrackMarginProperty);
                if (null!=thick)
                    return (Thickness)thick;
                return new Thickness(5, -10, 5, 0);
            }
        }

        /// <summary>
        /// Left and Right move by TickFrequency rather than SmallChange. Value is compared only
        /// before the step and RangeBase coerces the result. With Value 9.5, Maximum 10 and
        /// TickFrequency 1, a Right press gives 10.5, which is stored as 10.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Right:
                    // With TickFrequency 0 the keys leave Value unchanged here.
                    if (Value < Maximum)
                        Value += TickFrequency;
                    break;
                case Key.Left:
                    if (Value > Minimum)
                        Value -= TickFrequency;
                    break;
            }
            // The event is not marked handled, so the key keeps travelling and the Slider's own
            // key handling can still act on it.
            base.OnPreviewKeyDown(e);
        }
    }
}
