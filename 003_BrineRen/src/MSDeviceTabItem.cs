using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System;
using System.Windows.Input;
using System.Windows.Data;

namespace BrineRen
{
    [TemplatePart(Name = "hcCheckBox", Type = typeof(HCCheckBox))]
    public class MSDeviceTabItem : TabItem
    {
        public static readonly DependencyProperty ImageDeviceNormalProperty =
           DependencyProperty.Register("ImageDeviceNormal", typeof(System.Windows.Media.ImageSource), typeof(MSDeviceTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCDeviceTabItem/component_icon_gl730_n.png"))));
        /// <summary>
        /// The focused default is the same image as the normal one, so focus keeps the icon unless
        /// ImageDeviceFocused is set.
        /// </summary>
        public static readonly DependencyProperty ImageDeviceFocusedProperty =
           DependencyProperty.Register("ImageDeviceFocused", typeof(System.Windows.Media.ImageSource), typeof(MSDeviceTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCDeviceTabItem/component_icon_gl730_n.png"))));
        public static readonly DependencyProperty ImageBackgroundMouseOverProperty =
            DependencyProperty.Register("ImageBackgroundMouseOver", typeof(System.Windows.Media.ImageSource), typeof(MSDeviceTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/HCDeviceTabItem/component_btn_devicebutton_m.png"))));

        /// <summary>
        /// Two-way by default, so a binding on TextDeviceName writes edits back to its source
        /// without naming Mode.
        /// </summary>
        public static readonly DependencyProperty TextDeviceNameProperty =
            DependencyProperty.Register("TextDeviceName", typeof(string), typeof(MSDeviceTabItem), new FrameworkPropertyMetadata("MSDeviceTabItem",
        (FrameworkPropertyMetadataOptions.BindsTwoWayByDefault), 
        new PropertyChangedCallback(OnTextChange))
        );

        /// <summary>
        /// Hidden, unlike Collapsed, still reserves layout space wherever it is applied.
        /// </summary>
        public static readonly DependencyProperty CheckBoxDeviceVisibilityProperty =
        DependencyProperty.Register("CheckBoxDeviceVisibility", typeof(Visibility), typeof(MSDeviceTabItem), new PropertyMetadata(Visibility.Hidden));

        public ImageSource ImageDeviceNormal
        {
            set
            {
                this.SetValue(ImageDeviceNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImageDeviceNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImageDeviceFocused
        {
            set
            {
                this.SetValue(ImageDeviceFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImageDeviceFocusedProperty) as ImageSource;
            }
        }

        public ImageSource ImageBackgroundMouseOver
        {
            set
            {
                this.SetValue(ImageBackgroundMouseOverProperty, value);
            }
            get
            {
                return this.GetValue(ImageBackgroundMouseOverProperty) as ImageSource;
            }
        }

        public string TextDeviceName
        {
            set
            {
                this.SetValue(TextDeviceNameProperty, value);
            }
            get
            {
                return this.GetValue(TextDeviceNameProperty) as string;
            }
        }

        public Visibility CheckBoxDeviceVisibility
        {
            set
            {
                this.SetValue(CheckBoxDeviceVisibilityProperty, value);
            }
            get
            {
                return (Visibility)this.GetValue(CheckBoxDeviceVisibilityProperty);
            }
        }

        static MSDeviceTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSDeviceTabItem), new FrameworkPropertyMetadata(typeof(MSDeviceTabItem)));
        }

        private static void OnTextChange(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            MSDeviceTabItem tabItem = obj as MSDeviceTabItem;
            if (null != tabItem)
            {
                // Writing back the value that has just taken effect raises no further change, so
                // this callback does not recurse.
                tabItem.TextDeviceName = e.NewValue as string;
            }
        }

        /// <summary>
        /// Marking right-button-up handled stops a right-click from opening ContextMenu. The menu
        /// opens only through the drop-down box.
        /// </summary>
        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;

            base.OnMouseRightButtonUp(e);
        }

        /// <summary>
        /// True while this class has opened the menu from the drop-down box. While it is true, the
        /// next Checked closes the menu instead.
        /// </summary>
        private bool m_IsCheck = false;
        private void OnDropDownButtonChecked(object sender, RoutedEventArgs e)
        {
            if (null != sender)
            {
                CheckBox checkBox = sender as CheckBox;
                if (null != checkBox)
                {
                    if (false == m_IsCheck)
                    {
                        // The menu is placed against the whole tab item, not the box, so it drops
                        // below the tab.
                        checkBox.ContextMenu.PlacementTarget = this;
                        checkBox.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                        checkBox.ContextMenu.IsOpen = true;

                        m_IsCheck = true;
                    }
                    else
                    {
                        // IsOpen is bound two-way to the box's IsChecked in SetContextMenu, so
                        // closing the menu here also unchecks the box.
                        checkBox.ContextMenu.IsOpen = false;

                        m_IsCheck = false;
                    }

                }
            }
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (null != sender)
            {
                ContextMenu contextMenu = sender as ContextMenu;
                if (null != contextMenu)
                {
                    contextMenu.IsOpen = false;

                    // Reset so that the next Checked opens the menu rather than closing it.
                    m_IsCheck = false;
                }
            }
        }

        /// <summary>
        /// The template must already be applied, because Template is used without a null check.
        /// Each call adds the handlers again, so call it once per template. The box must be named
        /// "CheckBox" and the grid "Item".
        /// </summary>
        public void SetContextMenu()
        {
            System.Windows.Controls.CheckBox button = this.Template.FindName("CheckBox", this) as System.Windows.Controls.CheckBox;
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

                    // The menu and the box stay in step both ways, so a menu closed by clicking
                    // away also unchecks the box.
                    this.ContextMenu.SetBinding(ContextMenu.IsOpenProperty, bind);

                    button.ContextMenu = this.ContextMenu;

                    button.Checked += new System.Windows.RoutedEventHandler(OnDropDownButtonChecked);
                }
            }

            System.Windows.Controls.Grid tabItemGrid = this.Template.FindName("Item", this) as System.Windows.Controls.Grid;
            {
                if(null != tabItemGrid)
                 tabItemGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnDropDown);
            }
        }

        private void OnDropDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox checkBox = this.Template.FindName("CheckBox", this) as CheckBox;
            if (null != checkBox)
            {
                // IsChecked is bool?, and negating null gives null, so an indeterminate box stays
                // indeterminate.
                checkBox.IsChecked = !checkBox.IsChecked;  

            }
            // Handling the preview also marks the paired MouseLeftButtonDown handled. A click on
            // the grid therefore toggles the menu instead of reaching the tab item's own click
            // handling.
            e.Handled = true;
        }

    }
}
