/*
 * Extends the WPF CheckBox with dependency properties that a style can bind to: a checked and an
 * unchecked image for each of four states (normal, mouse over, pressed, disabled), a background
 * brush per state, the image size, and a tooltip text for each check state. The static constructor
 * points the default style key at this type, so WPF looks up a theme style keyed by HCCheckBox
 * instead of the CheckBox one. The one piece of logic ties the tooltip texts to
 * ToolTipServiceEnable. A change to either text calls OnTipTextChanged, which re-runs
 * CoerceToolTipEnable, and that callback derives the flag from the two texts alone, whatever value
 * was set on the flag.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Media;
using System.Diagnostics;

namespace BrineRen
{
    /// <summary>
    /// 父类：CheckBox
    /// </summary>
    public class HCCheckBox : CheckBox
    {
        #region 依赖属性

        #region 选中图标
        /// <summary>
        /// 选中时图片：MouseOut状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckNormalProperty =
            DependencyProperty.Register("ImageCheckNormal", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_checked_n.png"))));

        /// <summary>
        /// 选中时图片：MouseOver状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckFocusedProperty =
            DependencyProperty.Register("ImageCheckFocused", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_checked_m.png"))));

        /// <summary>
        /// 选中时图片：Press状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckPressedProperty =
            DependencyProperty.Register("ImageCheckPressed", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_checked_c.png"))));

        /// <summary>
        /// 选中时图片：Disabled状态
        /// </summary>
        public static readonly DependencyProperty ImageCheckDisabledProperty =
            DependencyProperty.Register("ImageCheckDisabled", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_checked_d.png"))));
        #endregion

        #region 未选中图标
        /// <summary>
        /// 未选中时图片：MouseOut状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckNormalProperty =
            DependencyProperty.Register("ImageUnCheckNormal", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_uncheck_n.png"))));

        /// <summary>
        /// 未选中时图片：MouseOver状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckFocusedProperty =
            DependencyProperty.Register("ImageUnCheckFocused", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_uncheck_m.png"))));

        /// <summary>
        /// 未选中时图片：Press状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckPressedProperty =
            DependencyProperty.Register("ImageUnCheckPressed", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_uncheck_c.png"))));

        /// <summary>
        /// 未选中时图片：Disabled状态
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckDisabledProperty =
            DependencyProperty.Register("ImageUnCheckDisabled", typeof(ImageSource), typeof(HCCheckBox),
                                        new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCCheckBox/component_checkbox_uncheck_d.png"))));
        #endregion

        #region 颜色
        /// <summary>
        /// 背景色：MouseOut状态
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCCheckBox),
                                        new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// 背景色：MouseOver状态
        /// </summary>
        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCCheckBox),
                                        new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// 背景色：Press状态
        /// </summary>
        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCCheckBox),
                                        new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// 背景色：Disabled状态
        /// </summary>
        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCCheckBox),
                                        new UIPropertyMetadata(Brushes.White));
        #endregion

        /// <summary>
        /// 图像宽度
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(HCCheckBox),
                                        new UIPropertyMetadata(26.0));

        /// <summary>
        /// 图像高度
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(HCCheckBox),
                                        new UIPropertyMetadata(26.0));

        /// <summary>
        /// 选中状态下，提示文本
        /// </summary>
        public static readonly DependencyProperty ToolTipCheckedProperty =
            DependencyProperty.Register("ToolTipChecked", typeof(string), typeof(HCCheckBox), new PropertyMetadata("", OnTipTextChanged));

        /// <summary>
        /// 非选中状态下，提示文本
        /// </summary>
        public static readonly DependencyProperty ToolTipUnCheckedProperty =
            DependencyProperty.Register("ToolTipUnChecked", typeof(string), typeof(HCCheckBox), new PropertyMetadata("", OnTipTextChanged));

        /// <summary>
        /// 控件是否允许显示提示
        /// </summary>
        /// <remarks>
        /// 根据ToolTipChecked与ToolTipUnChecked的值来决定，只要有一个为空或未设置，
        /// 就不显示提示框。只有ToolTipChecked与ToolTipUnChecked都赋有值时才允许显示
        /// 提示。
        /// </remarks>
        public static readonly DependencyProperty ToolTipServiceEnableProperty =
            DependencyProperty.Register("ToolTipServiceEnable", typeof(bool), typeof(HCCheckBox), new PropertyMetadata(false, null, CoerceToolTipEnable));

        #endregion

        #region 属性

        /// <summary>
        /// 控件选中时提示条名
        /// </summary>
        public string ToolTipChecked
        {
            // Starts as an empty string. Every change re-runs the coercion of
            // ToolTipServiceEnable.
            get { return (string)GetValue(ToolTipCheckedProperty); }
            // Null may be assigned; the coercion treats null the same as an empty or
            // whitespace-only string.
            set { SetValue(ToolTipCheckedProperty, value); }
        }

        /// <summary>
        /// 控件非选中时提示条名
        /// </summary>
        public string ToolTipUnChecked
        {
            // A null or whitespace-only value counts as unset, so ToolTipServiceEnable becomes
            // false even while ToolTipChecked still holds text.
            get { return (string)GetValue(ToolTipUnCheckedProperty); }
            set { SetValue(ToolTipUnCheckedProperty, value); }
        }

        /// <summary>
        /// 控件是否允许显示提示
        /// </summary>
        /// <remarks>
        /// 根据ToolTipChecked与ToolTipUnChecked的值来决定，只要有一个为空或未设置，
        /// 就不显示提示框。只有ToolTipChecked与ToolTipUnChecked都赋有值时才允许显示
        /// 提示。
        /// </remarks>
        public bool ToolTipServiceEnable
        {
            // Reads the coerced value, not the last assigned one: with ToolTipChecked "On" and
            // ToolTipUnChecked "", this returns false even right after being set to true.
            get { return (bool)GetValue(ToolTipServiceEnableProperty); }
            // Any value passed here goes through CoerceToolTipEnable, which ignores it; the result
            // is true only when both tooltip texts have visible characters, and setting false
            // while both are filled also comes back as true.
            set { SetValue(ToolTipServiceEnableProperty, value); }
        }
        /// <summary>
        /// 图像宽度
        /// </summary>
        public double ImageWidth
        {
            // Width and height both default to 26.0 on every instance; the registrations have no
            // validate or coerce callback, so any double, including 0 or a negative value, is
            // stored as given.
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// 图像高度
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        #region 选中图标
        /// <summary>
        /// 选中时图片：MouseOut状态
        /// </summary>
        public ImageSource ImageCheckNormal
        {
            // Each image default is a single BitmapImage built from a pack URI into this
            // assembly's Res/HCCheckBox folder during type initialisation, and that one object is
            // the default for every HCCheckBox that leaves the property unset; assigning an image
            // changes only that instance.
            get { return this.GetValue(ImageCheckNormalProperty) as ImageSource; }
            set { this.SetValue(ImageCheckNormalProperty, value); }
        }

        /// <summary>
        /// 选中时图片：MouseOver状态
        /// </summary>
        public ImageSource ImageCheckFocused
        {
            // Nothing in this class switches between the images; whatever binds to these
            // properties decides when each one is shown.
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
            // The unchecked set mirrors the checked set with its own four default files; setting
            // any one of the eight images leaves the other seven at their own values.
            get { return this.GetValue(ImageUnCheckNormalProperty) as ImageSource; }
            set { this.SetValue(ImageUnCheckNormalProperty, value); }
        }

        /// <summary>
        /// 未选中时图片：MouseOver状态
        /// </summary>
        public ImageSource ImageUnCheckFocused
        {
            get { return this.GetValue(ImageUnCheckFocusedProperty) as ImageSource; }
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
            // All four brush defaults refer to the same frozen Brushes.White instance, so every
            // state shares one brush until a style or caller sets distinct ones.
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
            get { return (Brush)GetValue(ColorPressedProperty); }
            set { SetValue(ColorPressedProperty, value); }
        }

        /// <summary>
        /// 背景色：Disabled状态
        /// </summary>
        public Brush ColorDisabled
        {
            get { return (Brush)GetValue(ColorDisabledProperty); }
            set { SetValue(ColorDisabledProperty, value); }
        }
        #endregion

        #endregion

        #region 静态初始化构造函数

        static HCCheckBox()
        {
            // Without this override the control keeps CheckBox's default style key and gets the
            // stock CheckBox template, which knows nothing of the image, brush or tooltip
            // properties declared here.
            HCCheckBox.DefaultStyleKeyProperty.OverrideMetadata(typeof(HCCheckBox), new FrameworkPropertyMetadata(typeof(HCCheckBox)));
        }

        #endregion

        #region 提示文本变化处理

        /// <summary>
        /// Runs when either tooltip text changes and re-coerces ToolTipServiceEnable so the flag
        /// follows the current pair of texts. Exceptions are written to debug output and swallowed,
        /// which leaves the flag at its previous value.
        /// </summary>
        private static void OnTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // CoerceValue makes WPF call CoerceToolTipEnable with the current base value and
                // store its result as the effective value; d is always an HCCheckBox here because
                // this callback is registered only on the two text properties.
                d.CoerceValue(ToolTipServiceEnableProperty);
            }
            catch (Exception e1)
            {
                Debug.WriteLine(e1);
            }
        }

        /// <summary>
        /// Coerce callback for ToolTipServiceEnable, called on each SetValue of the flag and on
        /// each CoerceValue from OnTipTextChanged. It never reads value, so the flag depends only
        /// on the two texts.
        /// </summary>
        private static object CoerceToolTipEnable(DependencyObject d, object value)
        {
            // Starts false so that an exception in the check below ends with false being returned.
            bool bEnable = false;
            try
            {
                // Both texts need at least one non-whitespace character: ("Save", "Undo") gives
                // true, ("Save", "   ") or ("Save", null) gives false, and && skips reading
                // ToolTipUnChecked when the first text already fails.
                bEnable = !string.IsNullOrWhiteSpace((string)d.GetValue(ToolTipCheckedProperty)) 
                          &&
                          !string.IsNullOrWhiteSpace((string)d.GetValue(ToolTipUnCheckedProperty));
            }
            catch (Exception e)
            {
                // A failed read or cast is written to debug output only, and the method falls
                // through to return false.
                Debug.WriteLine(e);
            }

            // Returned boxed as object; WPF keeps it as the effective value of
            // ToolTipServiceEnable.
            return bEnable;
        }

        #endregion
    }
}
