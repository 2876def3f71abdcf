/*
 * Extends the WPF ComboBox with dependency properties for per-state images, popup and warning
 * brushes, toggle stretch modes, and a limit on how many items the drop-down shows at once. The
 * static constructor registers every property. Image defaults are loaded from pack URIs in the
 * BrineRen assembly, and the default style key is pointed at this type so that a style keyed by
 * HCComboBox supplies the look. The drop-down limit runs through a change callback: when
 * MaxDropDownItems changes and EnableMaxDropDownItems is true, UpdateHeight is hooked to
 * DropDownOpened and also run at once. UpdateHeight sets MaxDropDownHeight from the height of the
 * first item container.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrineRen
{
    public class HCComboBox : ComboBox
    {
        #region Dependency properties
        #region Combobox Normal
        /// <summary>
        /// The normal-state images for the left, center and right parts. Their defaults are
        /// assigned in the static constructor, as are those of every field below.
        /// </summary>
        public static readonly DependencyProperty ImageNormalLeftProperty;
        public static readonly DependencyProperty ImageNormalCenterProperty;
        public static readonly DependencyProperty ImageNormalRightProperty;
        #endregion Combobox Normal
        #region Combobox Focused
        public static readonly DependencyProperty ImageFocusedLeftProperty;
        public static readonly DependencyProperty ImageFocusedCenterProperty;
        public static readonly DependencyProperty ImageFocusedRightProperty;
        #endregion Combobox Focused
        #region Combobox Pressed
        public static readonly DependencyProperty ImagePressedLeftProperty;
        public static readonly DependencyProperty ImagePressedCenterProperty;
        public static readonly DependencyProperty ImagePressedRightProperty;
        #endregion Combobox Pressed
        #region Combobox Disabled
        public static readonly DependencyProperty ImageDisabledLeftProperty;
        public static readonly DependencyProperty ImageDisabledCenterProperty;
        public static readonly DependencyProperty ImageDisabledRightProperty;
        #endregion Combobox Disabled
        #region PopupBackgorund Color
        /// <summary>
        /// Holds a Brush, not a Color. It defaults to a solid brush of RGB (30, 31, 31).
        /// </summary>
        public static readonly DependencyProperty PopupBackgroundColorProperty;
        #endregion PopupBackgorund Color
        #region Left Toggle Stretch
        /// <summary>
        /// Defaults to Stretch.Fill, as does RightToggleStretch.
        /// </summary>
        public static readonly DependencyProperty LeftToggleStretchProperty;
        #endregion
        #region Right Toggle Stretch
        public static readonly DependencyProperty RightToggleStretchProperty;
        #endregion
        /// <summary>
        /// Defaults to 5 and is the only property here with a change callback.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownItemsProperty;
        /// <summary>
        /// Defaults to true and is checked both in the change callback and in each UpdateHeight
        /// run.
        /// </summary>
        public static readonly DependencyProperty EnableMaxDropDownItemsProperty;
        public static readonly DependencyProperty IsWarningSettingProperty;
        public static readonly DependencyProperty WarningColorProperty;
        #endregion
        #region Dependency properties static constructor
        /// <summary>
        /// Runs once, before the type is first used. Each default brush and BitmapImage is created
        /// here once and shared as the default value by every HCComboBox that does not set its own.
        /// </summary>
        static HCComboBox()
        {
            #region Combobox Normal
            ImageNormalLeftProperty = DependencyProperty.Register("ImageNormalLeft", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_l_n.png"))));
            ImageNormalCenterProperty = DependencyProperty.Register("ImageNormalCenter", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_m_n.png"))));
            ImageNormalRightProperty = DependencyProperty.Register("ImageNormalRight", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_dropdown_n.png"))));
            #endregion Combobox Normal
            #region Combobox Focused
            ImageFocusedLeftProperty = DependencyProperty.Register("ImageFocusedLeft", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_l_m.png"))));
            ImageFocusedCenterProperty = DependencyProperty.Register("ImageFocusedCenter", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_m_m.png"))));
            ImageFocusedRightProperty = DependencyProperty.Register("ImageFocusedRight", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_dropdown_m.png"))));
            #endregion Combobox Focused
            #region Combobox Pressed
            ImagePressedLeftProperty = DependencyProperty.Register("ImagePressedLeft", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_l_c.png"))));
            ImagePressedCenterProperty = DependencyProperty.Register("ImagePressedCenter", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_m_c.png"))));
            ImagePressedRightProperty = DependencyProperty.Register("ImagePressedRight", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_dropdown_c.png"))));
            #endregion Combobox Pressed
            #region Combobox Disabled
            ImageDisabledLeftProperty = DependencyProperty.Register("ImageDisabledLeft", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_l_d.png"))));
            ImageDisabledCenterProperty = DependencyProperty.Register("ImageDisabledCenter", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_m_d.png"))));
            ImageDisabledRightProperty = DependencyProperty.Register("ImageDisabledRight", typeof(ImageSource), typeof(HCComboBox), new PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCComboBox/component_btn_dropdown_d.png"))));
            #endregion Combobox Disabled
            #region PopupBackground Color
            PopupBackgroundColorProperty = DependencyProperty.Register("PopupBackgroundColor", typeof(System.Windows.Media.Brush), typeof(HCComboBox), new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromRgb(30, 31, 31))));
            #endregion PopufBackgorund Color
            #region Left Toggle Stretch
            LeftToggleStretchProperty = DependencyProperty.Register("LeftToggleStretch", typeof(Stretch), typeof(HCComboBox), new UIPropertyMetadata(Stretch.Fill));
            #endregion
            #region Right Toggle Stretch
            RightToggleStretchProperty = DependencyProperty.Register("RightToggleStretch", typeof(Stretch), typeof(HCComboBox), new UIPropertyMetadata(Stretch.Fill));
            #endregion
            // WPF calls the callback only when the value actually changes. A combo box that keeps
            // the default 5, or sets it to 5, never gets UpdateHeight wired up, and its drop-down
            // height is left alone.
            MaxDropDownItemsProperty = DependencyProperty.Register("MaxDropDownItems", typeof(int), typeof(HCComboBox), new PropertyMetadata(5, new PropertyChangedCallback(OnMaxDropDownItemsChanged)));
            EnableMaxDropDownItemsProperty = DependencyProperty.Register("EnableMaxDropDownItems", typeof(bool), typeof(HCComboBox), new PropertyMetadata(true));
            // IsWarningSetting and WarningColor get no change handling here. They default to false
            // and a solid red brush.
            IsWarningSettingProperty = DependencyProperty.Register("IsWarningSetting", typeof(bool), typeof(HCComboBox), new PropertyMetadata(false));
            WarningColorProperty = DependencyProperty.Register("WarningColor", typeof(System.Windows.Media.Brush), typeof(HCComboBox), new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 0, 0))));
            // Makes WPF look up a style keyed by HCComboBox instead of the ComboBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCComboBox), new FrameworkPropertyMetadata(typeof(HCComboBox)));
        }
        #region Combobox properties
        #region Combobox Normal
        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. XAML, bindings and styles
        /// reach the dependency property directly, so any logic added to a wrapper would be skipped
        /// by them.
        /// </summary>
        public ImageSource ImageNormalLeft
        {
            get { return GetValue(ImageNormalLeftProperty) as ImageSource; }
            set { SetValue(ImageNormalLeftProperty, value); }
        }
        public ImageSource ImageNormalCenter
        {
            get { return GetValue(ImageNormalCenterProperty) as ImageSource; }
            set { SetValue(ImageNormalCenterProperty, value); }
        }
        public ImageSource ImageNormalRight
        {
            get { return GetValue(ImageNormalRightProperty) as ImageSource; }
            set { SetValue(ImageNormalRightProperty, value); }
        }
        #endregion Combobox Normal

        #region Combobox Focused
        public ImageSource ImageFocusedLeft
        {
            get { return GetValue(ImageFocusedLeftProperty) as ImageSource; }
            set { SetValue(ImageFocusedLeftProperty, value); }
        }
        public ImageSource ImageFocusedCenter
        {
            get { return GetValue(ImageFocusedCenterProperty) as ImageSource; }
            set { SetValue(ImageFocusedCenterProperty, value); }
        }
        public ImageSource ImageFocusedRight
        {
            get { return GetValue(ImageFocusedRightProperty) as ImageSource; }
            set { SetValue(ImageFocusedRightProperty, value); }
        }
        #endregion Combobox Focused

        #region Combobox Pressed
        public ImageSource ImagePressedLeft
        {
            get { return GetValue(ImagePressedLeftProperty) as ImageSource; }
            set { SetValue(ImagePressedLeftProperty, value); }
        }
        public ImageSource ImagePressedCenter
        {
            get { return GetValue(ImagePressedCenterProperty) as ImageSource; }
            set { SetValue(ImagePressedCenterProperty, value); }
        }
        public ImageSource ImagePressedRight
        {
            get { return GetValue(ImagePressedRightProperty) as ImageSource; }
            set { SetValue(ImagePressedRightProperty, value); }
        }
        #endregion Combobox Pressed

        #region Combobox Disabled
        public ImageSource ImageDisabledLeft
        {
            get { return GetValue(ImageDisabledLeftProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledLeftProperty, value); }
        }
        public ImageSource ImageDisabledCenter
        {
            get { return GetValue(ImageDisabledCenterProperty) as ImageSource; }
            set { SetValue(ImageDisabledCenterProperty, value); }
        }
        public ImageSource ImageDisabledRight
        {
            get { return GetValue(ImageDisabledRightProperty) as ImageSource; }
            set { SetValue(ImageDisabledRightProperty, value); }
        }
        #endregion Combobox Disabled

        #region PopupBackground Color
        public System.Windows.Media.Brush PopupBackgroundColor
        {
            // A direct cast, so a non-Brush value would throw here. The image getters use "as" and
            // return null instead.
            get { return (System.Windows.Media.Brush)GetValue(PopupBackgroundColorProperty); }
            set { SetValue(PopupBackgroundColorProperty, value); }
        }
        #endregion PopupBackgorund Color

        #region Left Toggle Stretch
        public Stretch LeftToggleStretch
        {
            get { return (Stretch)GetValue(LeftToggleStretchProperty); }
            set { SetValue(LeftToggleStretchProperty, value); }
        }
        #endregion
        #region Right Toggle Stretch
        public Stretch RightToggleStretch
        {
            get { return (Stretch)GetValue(RightToggleStretchProperty); }
            set { SetValue(RightToggleStretchProperty, value); }
        }
        #endregion
        #endregion
        #region Max drop-down items
        /// <summary>
        /// Setting this is what triggers OnMaxDropDownItemsChanged. The value itself is read again
        /// on every UpdateHeight run.
        /// </summary>
        public int MaxDropDownItems
        {
            get { return (int)GetValue(MaxDropDownItemsProperty); }
            set { SetValue(MaxDropDownItemsProperty, value); }
        }

        /// <summary>
        /// Read on every UpdateHeight run, so turning it off later stops height updates even if
        /// handlers stay subscribed. Turning it back on does not subscribe anything by itself; only
        /// a later change to MaxDropDownItems does.
        /// </summary>
        public bool EnableMaxDropDownItems
        {
            get { return (bool)GetValue(EnableMaxDropDownItemsProperty); }
            set { SetValue(EnableMaxDropDownItemsProperty, value); }
        }

        public bool IsWarningSetting

        {   get
            {
                return (bool)GetValue(IsWarningSettingProperty);
            }
            set
            {
                SetValue(IsWarningSettingProperty, value);
            } 
        }

        public System.Windows.Media.Brush WarningColor
        {
            get { return (System.Windows.Media.Brush)GetValue(WarningColorProperty); }
            set { SetValue(WarningColorProperty, value); }
        }
        /// <summary>
        /// Wires the height update to DropDownOpened and applies it at once, but only while
        /// EnableMaxDropDownItems is true at the moment of the change.
        /// </summary>
        static void OnMaxDropDownItemsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = (HCComboBox)o;
            bool enable = (bool)comboBox.GetValue(EnableMaxDropDownItemsProperty);
            if (enable)
            {
                // A new subscription is added on each change made while enabled. Every subscribed
                // run recomputes the height from the current values.
                comboBox.DropDownOpened += UpdateHeight;
                // Applies the limit immediately instead of waiting for the next open. UpdateHeight
                // ignores its event args, so null is passed.
                UpdateHeight(comboBox, null);
            }

        }
        /// <summary>
        /// Sets MaxDropDownHeight to room for at most MaxDropDownItems rows. It uses the measured
        /// height of the first item container as the height of every row.
        /// </summary>
        static void UpdateHeight(object sender, EventArgs e)
        {
            var comboBox = (HCComboBox)sender;
            if (null == comboBox) return;
            bool enable = (bool)comboBox.GetValue(EnableMaxDropDownItemsProperty);
            if (!enable) return;
            int maxItems = (int)comboBox.GetValue(MaxDropDownItemsProperty);
            // Caps the row count at the item count. For example, 3 items with MaxDropDownItems 5
            // give maxItems 3, and no items give 0.
            if (comboBox.Items.Count <= maxItems) maxItems = comboBox.Items.Count;
            // The container for index 0 is null until the generator has created it, for example
            // before the drop-down has ever been shown.
            var item = comboBox.ItemContainerGenerator.ContainerFromIndex(0) as UIElement;
            // Example: an item height of 20 with maxItems 3 gives 20 * 3 + 2 = 62.
            if (null != item && item.RenderSize.Height > 0)
                comboBox.MaxDropDownHeight = item.RenderSize.Height * maxItems + 2;
            else
            {
                // Example: maxItems 3 gives 25 * 3 + 2 = 77, and an empty list gives 2.
                comboBox.MaxDropDownHeight = 25 * maxItems + 2; //guess default value
            }
        }
        #endregion
        #endregion
    }
}
