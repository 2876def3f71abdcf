using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System;

namespace BrineRen
{
    /// <summary>
    /// Tab item skinned with an icon and background pair for the normal and focused states, plus
    /// caption and tooltip text. All of these are read by the style for this type.
    /// </summary>
    public class MSImageTabItem : TabItem
    {
        static MSImageTabItem()
        {
            // Points the default style lookup at this type. A style keyed on
            // typeof(MSImageTabItem) must be present or the item has no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSImageTabItem), new FrameworkPropertyMetadata(typeof(MSImageTabItem)));
        }

        /// <summary>
        /// Default images load once at type initialization and are shared by every tab item.
        /// </summary>
        public static readonly DependencyProperty ImgIconNormalProperty =
           DependencyProperty.Register("ImgIconNormal", typeof(System.Windows.Media.ImageSource), typeof(MSImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/MSImageTabItem/component_icon_dashboard_n.png"))));
        public static readonly DependencyProperty ImgIconFocusedProperty =
            DependencyProperty.Register("ImgIconFocused", typeof(System.Windows.Media.ImageSource), typeof(MSImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/MSImageTabItem/component_icon_dashboard_h.png"))));
        public static readonly DependencyProperty ImgBackgroundNormalProperty =
            DependencyProperty.Register("ImgBackgroundNormal", typeof(System.Windows.Media.ImageSource), typeof(MSImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/MSImageTabItem/component_tab_scene_n.png"))));
        public static readonly DependencyProperty ImgBackgroundFocusedProperty =
            DependencyProperty.Register("ImgBackgroundFocused", typeof(System.Windows.Media.ImageSource), typeof(MSImageTabItem), new System.Windows.PropertyMetadata(new BitmapImage(new Uri(@"pack://application:,,,/BrineRen;component/Res/MSImageTabItem/component_tab_scene_h.png"))));

        /// <summary>
        /// An item that never sets TextTabName reports the literal "MSImageTabItem".
        /// </summary>
        public static readonly DependencyProperty TextTabNameProperty =
            DependencyProperty.Register("TextTabName", typeof(string), typeof(MSImageTabItem), new PropertyMetadata("MSImageTabItem"));

        /// <summary>
        /// The default is null, so there is no tooltip text unless it is set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ToolTipStringProperty =
             System.Windows.DependencyProperty.Register("ToolTipString", typeof(string), typeof(MSImageTabItem), new System.Windows.PropertyMetadata(null));


        public ImageSource ImgIconNormal
        {
            set
            {
                this.SetValue(ImgIconNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImgIconNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImgIconFocused
        {
            set
            {
                this.SetValue(ImgIconFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImgIconFocusedProperty) as ImageSource;
            }
        }

        public ImageSource ImgBackgroundNormal
        {
            set
            {
                this.SetValue(ImgBackgroundNormalProperty, value);
            }
            get
            {
                return this.GetValue(ImgBackgroundNormalProperty) as ImageSource;
            }
        }

        public ImageSource ImgBackgroundFocused
        {
            set
            {
                this.SetValue(ImgBackgroundFocusedProperty, value);
            }
            get
            {
                return this.GetValue(ImgBackgroundFocusedProperty) as ImageSource;
            }
        }

        public string TextTabName
        {
            set
            {
                this.SetValue(TextTabNameProperty, value);
            }
            get
            {
                return this.GetValue(TextTabNameProperty) as string;
            }
        }

        /// <summary>
        /// ToolTip Name
        /// </summary>
        public string ToolTipString
        {
            set { this.SetValue(ToolTipStringProperty, value); }
            get { return (string)this.GetValue(ToolTipStringProperty); }
        }
    }
}
