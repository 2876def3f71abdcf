/*
 * Extends the WPF RadioButton with the same style-facing dependency properties as HCCheckBox,
 * registered separately on this type: a selected and an unselected image for each of four states
 * (normal, mouse over, pressed, disabled), a background brush per state, and the image width and
 * height. Image defaults are pack URIs into this assembly's Res/HCRadioButton folder, brushes
 * default to white and both sizes to 26.0. The static constructor redirects the default style key
 * to this type so a theme style keyed by HCRadioButton is used. There is no tooltip logic here,
 * and checking, grouping and clearing sibling buttons come from RadioButton unchanged.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Media;

namespace BrineRen
{
    /// <summary>
    /// 父类：RadioButton
    /// </summary>
    public class HCRadioButton : RadioButton
    {
        #region 依赖属性

        #region 选中图标
        /// <summary>
        /// 选中时图片：MouseOut状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckNormalProperty =
            DependencyProperty.Register("ImageCheckNormal", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_check_n.png"))));

        /// <summary>
        /// 选中时图片：MouseOver状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckFocusedProperty =
            DependencyProperty.Register("ImageCheckFocused", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_check_m.png"))));

        /// <summary>
        /// 选中时图片：Press状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckPressedProperty =
            DependencyProperty.Register("ImageCheckPressed", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_check_c.png"))));

        /// <summary>
        /// 选中时图片：Disabled状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckDisabledProperty =
            DependencyProperty.Register("ImageCheckDisabled", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_check_d.png"))));
        #endregion

        #region 未选中图标
        /// <summary>
        /// 未选中时图片：MouseOut状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckNormalProperty =
            DependencyProperty.Register("ImageUnCheckNormal", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_uncheck_n.png"))));

        /// <summary>
        /// 未选中时图片：MouseOver状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckFocusedProperty =
            DependencyProperty.Register("ImageUnCheckFocused", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_uncheck_m.png"))));

        /// <summary>
        /// 未选中时图片：Press状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckPressedProperty =
            DependencyProperty.Register("ImageUnCheckPressed", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_uncheck_c.png"))));

        /// <summary>
        /// 未选中时图片：Disabled状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckDisabledProperty =
            DependencyProperty.Register("ImageUnCheckDisabled", typeof(ImageSource), typeof(HCRadioButton),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCRadioButton/component_radiobutton_uncheck_d.png"))));
        #endregion

        #region 颜色
        /// <summary>
        /// 背景色：MouseOut状态
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCRadioButton),
                                        new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// 背景色：MouseOver状态
        /// </summary>
        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCRadioButton),
                                        new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// 背景色：Press状态
        /// </summary>
        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCRadioButton),
                                        new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// 背景色：Disabled状态
        /// </summary>
        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCRadioButton),
                                        new UIPropertyMetadata(Brushes.White));
        #endregion

        /// <summary>
        /// 图像宽度
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(HCRadioButton),
                                        new UIPropertyMetadata(26.0));

        /// <summary>
        /// 图像高度
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(HCRadioButton),
                                        new UIPropertyMetadata(26.0));

        #endregion

        #region 属性

        /// <summary>
        /// 图像宽度
        /// </summary>
        public double ImageWidth
        {
            // Registered on HCRadioButton, not shared with HCCheckBox.ImageWidthProperty, so the
            // two controls' defaults and values are independent; the default is 26.0 and no
            // validate or coerce callback limits the value.
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// 图像高度
        /// </summary>
        public double ImageHeight
        {
            // Independent of ImageWidth; setting only one of the two leaves the other at 26.0, so
            // a non-square image needs both set.
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        #region 选中图标
        /// <summary>
        /// 选中时图片：MouseOut状态
        /// </summary>
        public ImageSource ImageCheckNormal
        {
            // The default BitmapImage is created once during type initialisation and serves as the
            // default for every HCRadioButton that leaves this property unset; assigning a new
            // image replaces the value on that instance only.
            get { return this.GetValue(ImageCheckNormalProperty) as ImageSource; }
            set { this.SetValue(ImageCheckNormalProperty, value); }
        }

        /// <summary>
        /// 选中时图片：MouseOver状态
        /// </summary>
        public ImageSource ImageCheckFocused
        {
            // No code in this class chooses among the eight images; the style bound to them
            // decides which state shows which one.
            get { return this.GetValue(ImageCheckFocusedProperty) as ImageSource; }
            set { this.SetValue(ImageCheckFocusedProperty, value); }
        }

        /// <summary>
        /// 选中时图片：Press状态
        /// </summary>
        public ImageSource ImageCheckPressed
        {
            get { return this.GetValue(ImageCheckPressedProperty) as ImageSource; }
            set { this.SetValue(ImageCheckPressedProperty, value); }
        }

        /// <summary>
        /// 选中时图片：Disabled状态
        /// </summary>
        public ImageSource ImageCheckDisabled
        {
            // The disabled image of the selected set; like the others it is a plain stored value,
            // and IsEnabled changes do not touch it here.
            get { return this.GetValue(ImageCheckDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageCheckDisabledProperty, value); }
        }
        #endregion

        #region 未选中图标
        /// <summary>
        /// 未选中时图片：MouseOut状态
        /// </summary>
        public ImageSource ImageUnCheckNormal
        {
            // The unselected set mirrors the selected set with its own four default files; a
            // button returns to this set when another button in its group becomes checked, because
            // the base RadioButton clears IsChecked on the others.
            get { return this.GetValue(ImageUnCheckNormalProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckNormalProperty, value); }
        }

        /// <summary>
        /// 未选中时图片：MouseOver状态
        /// </summary>
        public ImageSource ImageUnCheckFocused
        {
            get { return this.GetValue(ImageUnCheckFocusedProperty) as ImageSource; }
            // The checked and unchecked hover images are separate properties, so a style can
            // change the hover art for one check state without the other.
            set { this.SetValue(ImageUnCheckFocusedProperty, value); }
        }

        /// <summary>
        /// 未选中时图片：Press状态
        /// </summary>
        public ImageSource ImageUnCheckPressed
        {
            get { return this.GetValue(ImageUnCheckPressedProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckPressedProperty, value); }
        }

        /// <summary>
        /// 未选中时图片：Disabled状态
        /// </summary>
        public ImageSource ImageUnCheckDisabled
        {
            get { return this.GetValue(ImageUnCheckDisabledProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckDisabledProperty, value); }
        }
        #endregion

        #region 颜色
        /// <summary>
        /// 背景色：MouseOut状态
        /// </summary>
        public Brush ColorNormal
        {
            // The four brush defaults all point at the same frozen Brushes.White instance, so the
            // states look alike until a style or caller sets distinct brushes.
            get { return (Brush)GetValue(ColorNormalProperty); }
            set { SetValue(ColorNormalProperty, value); }
        }

        /// <summary>
        /// 背景色：MouseOver状态
        /// </summary>
        public Brush ColorFocused
        {
            get { return (Brush)GetValue(ColorFocusedProperty); }
            set { SetValue(ColorFocusedProperty, value); }
        }

        /// <summary>
        /// 背景色：Press状态
        /// </summary>
        public Brush ColorPressed
        {
            // Holds the brush for the pressed state only; the property reacts to no input itself.
            get { return (Brush)GetValue(ColorPressedProperty); }
            set { SetValue(ColorPressedProperty, value); }
        }

        /// <summary>
        /// 背景色：Disabled状态
        /// </summary>
        public Brush ColorDisabled
        {
            // Defaults to white like the other three, so all four states share one brush until
            // this is set.
            get { return (Brush)GetValue(ColorDisabledProperty); }
            set { SetValue(ColorDisabledProperty, value); }
        }
        #endregion
        #endregion

        #region 静态初始化构造函数

        static HCRadioButton()
        {
            // Makes WPF resolve the default style by the HCRadioButton type key; without it the
            // stock RadioButton template would be used, and none of the properties above would be
            // bound by it.
            HCRadioButton.DefaultStyleKeyProperty.OverrideMetadata(typeof(HCRadioButton), new FrameworkPropertyMetadata(typeof(HCRadioButton)));
        }

        #endregion
    }
}
