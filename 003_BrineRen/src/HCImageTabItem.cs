using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System;
using System.Windows.Data;
using System.Windows.Input;

namespace BrineRen
{
    /// <summary>
    /// Tab item with icon, background and button images, a caption and an optional drop-down box
    /// that opens ContextMenu. The template must supply an HCCheckBox named "hcCheckBox" for the
    /// menu to be wired.
    /// </summary>
    [TemplatePart(Name = "hcCheckBox", Type = typeof(HCCheckBox))]
    public class HCImageTabItem : TabItem
    {
        /// <summary>
        /// Default images load once at type initialization from the BrineRen assembly and are shared
        /// by every instance.
        /// </summary>
        public static readonly DependencyProperty ImageIconNormalProperty =
           DependencyProperty.Register("ImageIconNormal", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_icon_gl710_n.png"))));
        public static readonly DependencyProperty ImageIconFocusedProperty =
           DependencyProperty.Register("ImageIconFocused", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_icon_gl710_h.png"))));
        public static readonly DependencyProperty ImageBackgroundNormalProperty =
           DependencyProperty.Register("ImageBackgroundNormal", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_tab_bg1_n.png"))));
        public static readonly DependencyProperty ImageBackgroundFocusedProperty =
           DependencyProperty.Register("ImageBackgroundFocused", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_tab_bg1_h.png"))));

        /// <summary>
        /// Button images for the normal, focused, pressed and disabled states of the drop-down box.
        /// </summary>
        public static readonly DependencyProperty ImageBtnNormalProperty =
            DependencyProperty.Register("ImageBtnNormal", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_btn_capturetype_n.png"))));
        public static readonly DependencyProperty ImageBtnFocusedProperty =
            DependencyProperty.Register("ImageBtnFocused", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_btn_capturetype_m.png"))));
        public static readonly DependencyProperty ImageBtnPressedProperty =
            DependencyProperty.Register("ImageBtnPressed", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_btn_capturetype_c.png"))));
        public static readonly DependencyProperty ImageBtnDisabledProperty =
           DependencyProperty.Register("ImageBtnDisabled", typeof(System.Windows.Media.ImageSource), typeof(HCImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCImageTabItem/component_btn_capturetype_d.png"))));

        /// <summary>
        /// Hidden by default. This value also decides, in OnMouseRightButtonUp, whether a
        /// right-click may open the menu.
        /// </summary>
        public static readonly DependencyProperty CheckBoxVisibilityProperty =
        DependencyProperty.Register("CheckBoxVisibility", typeof(Visibility), typeof(HCImageTabItem), new PropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty IconVisibilityProperty =
        DependencyProperty.Register("IconVisibility", typeof(Visibility), typeof(HCImageTabItem), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// 标题名称
        /// </summary>
        public static readonly DependencyProperty HeaderStringProperty =
        DependencyProperty.Register("HeaderString", typeof(string), typeof(HCImageTabItem), 
        new PropertyMetadata(null));

        /// <summary>
        /// Brushes.DarkGray and Brushes.White are frozen and shared, so assign a new brush rather
        /// than changing this one.
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof(System.Windows.Media.Brush), typeof(HCImageTabItem),
            new UIPropertyMetadata(Brushes.DarkGray));

        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof(System.Windows.Media.Brush), typeof(HCImageTabItem),
            new UIPropertyMetadata(Brushes.White));

        public ImageSource ImageIconNormal
        {
            set
            {
                this.SetValue(ImageIconNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImageIconNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImageIconFocused
        {
            set
            {
                this.SetValue(ImageIconFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImageIconFocusedProperty) as ImageSource;
            }
        }
        public ImageSource ImageBackgroundNormal
        {
            set
            {
                this.SetValue(ImageBackgroundNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImageBackgroundNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImageBackgroundFocused
        {
            set
            {
                this.SetValue(ImageBackgroundFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImageBackgroundFocusedProperty) as ImageSource;
            }
        }

        public ImageSource ImageBtnNormal
        {
            set
            {
                this.SetValue(ImageBtnNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImageBtnNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImageBtnFocused
        {
            set
            {
                this.SetValue(ImageBtnFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImageBtnFocusedProperty) as ImageSource;
            }
        }

        public ImageSource ImageBtnPressed
        {
            set
            {
                this.SetValue(ImageBtnPressedProperty, value);
            }
            get { return this.GetValue(ImageBtnPressedProperty) as ImageSource; }
        }

        public ImageSource ImageBtnDisabled
        {
            set
            {
                this.SetValue(ImageBtnDisabledProperty, value);
            }
            get { return this.GetValue(ImageBtnDisabledProperty) as ImageSource; }
        }

        public Visibility CheckBoxVisibility
        {
            set
            {
                this.SetValue(CheckBoxVisibilityProperty, value);
            }
            get { return (Visibility)this.GetValue(CheckBoxVisibilityProperty); }
        }

        public Visibility IconVisibility
        {
            set
            {
                this.SetValue(IconVisibilityProperty, value);
            }
            get { return (Visibility)this.GetValue(IconVisibilityProperty); }
        }

        public string HeaderString
        {
            set
            {
                this.SetValue(HeaderStringProperty, value);
            }
            get { return (string)this.GetValue(HeaderStringProperty); }
        }

        public Brush ColorNormal
        {
            set
            {
                this.SetValue(ColorNormalProperty, value);
            }
            get { return (Brush)this.GetValue(ColorNormalProperty); }
        }

        public Brush ColorFocused
        {
            set
            {
                this.SetValue(ColorFocusedProperty, value);
            }
            get { return (Brush)this.GetValue(ColorFocusedProperty); }
        }

        static HCImageTabItem()
        {
            //关联Style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCImageTabItem), new FrameworkPropertyMetadata(typeof(HCImageTabItem)));
        }

        /// <summary>
        /// Right-click is suppressed only while the drop-down box is visible, so the menu then
        /// opens only from the box. With the box hidden, right-click is left to the default
        /// handling.
        /// </summary>
        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Visibility.Visible == CheckBoxVisibility)
                e.Handled = true;
            base.OnMouseRightButtonUp(e);
        }

        /// <summary>
        /// Runs each time a template is applied, so the wiring follows the current box. ContextMenu
        /// must already be set by then; a menu assigned later is not bound to the box.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            HCCheckBox button = this.Template.FindName("hcCheckBox", this) as HCCheckBox;
            if (null != button)
            {
                if (null != this.ContextMenu)
                {
                    Binding bind = new Binding()
                    {
                        Source = button,
                        Mode = BindingMode.TwoWay,
                        Path = new PropertyPath(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty)
                    };

                    // The menu's IsOpen follows the box's IsChecked both ways. A menu closed by
                    // clicking away unchecks the box, so the next click checks it again and raises
                    // Checked.
                    this.ContextMenu.SetBinding(ContextMenu.IsOpenProperty, bind);

                    // Sharing the menu with the box lets the Checked handler reach it through
                    // sender.
                    button.ContextMenu = this.ContextMenu;

                    button.Checked += new RoutedEventHandler(DropdownButton_Checked);
                }
            }
        }

        /// <summary>
        /// Only Checked is handled; unchecking closes the menu through the IsOpen binding. Unlike
        /// MSDeviceTabItem, no PlacementTarget or Placement is set here.
        /// </summary>
        private void DropdownButton_Checked(object sender, RoutedEventArgs e)
        {
            if (null != sender)
            {
                HCCheckBox checkBox = sender as HCCheckBox;
                if (null != checkBox)
                {
                    checkBox.ContextMenu.IsOpen = true;
                }
            }
        }
    }
}
