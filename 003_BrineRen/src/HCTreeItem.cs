/*
 * Provides a TreeViewItem subclass with expand and collapse arrow images and a node type, plus a
 * converter that maps that node type to an icon pack URI. When its template is applied, each
 * HCTreeItem counts the HCTreeItem ancestors above it in the logical tree and indents the
 * template's gridContent grid by 16 units per level. A static constructor makes WPF use a theme
 * style keyed by HCTreeItem. TreeItemIconConverter is one-way: Convert picks a folder, video,
 * image or default-branch icon, and ConvertBack returns null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Data;
using System;
using System.Globalization;

namespace BrineRen
{
    /// <summary>
    /// 树节点控件
    /// </summary>
    public class HCTreeItem : TreeViewItem
    {
        /// <summary>
        /// NONE is 0 and the others follow as 1 to 4; IconType defaults to FOLDER, not NONE, and
        /// NONE and LOGO both fall to the default branch in TreeItemIconConverter.
        /// </summary>
        public enum TREE_ITEM_TYPE
        {
            NONE = 0,
            FOLDER,
            VIDEO,
            IMAGE,
            LOGO
        }

        #region 依赖属性
        /// <summary>
        /// 折叠前图标
        /// </summary>
        public static readonly DependencyProperty ImageExpandOpenProperty =
            DependencyProperty.Register("ImageExpandOpen", typeof(ImageSource), typeof(HCTreeItem), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCTree/fm_icon_layerarrow_open.png"))));

        /// <summary>
        /// 折叠后图标
        /// </summary>
        public static readonly DependencyProperty ImageExpandCloseProperty =
            DependencyProperty.Register("ImageExpandClose", typeof(ImageSource), typeof(HCTreeItem), 
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/BrineRen;component/Res/HCTree/fm_icon_layerarrow_normal.png"))));

        /// <summary>
        /// 当前节点类型
        /// </summary>
        public static readonly DependencyProperty IconTypeProperty =
            DependencyProperty.Register("IconType", typeof(TREE_ITEM_TYPE), typeof(HCTreeItem),
                new PropertyMetadata(TREE_ITEM_TYPE.FOLDER));

        #endregion

        #region 属性

        /// <summary>
        /// 折叠前图标
        /// </summary>
        public ImageSource ImageExpandOpen
        {
            get { return this.GetValue(ImageExpandOpenProperty) as ImageSource; }
            set { this.SetValue(ImageExpandOpenProperty, value); }
        }

        /// <summary>
        /// 折叠后图标
        /// </summary>
        public ImageSource ImageExpandClose
        {
            get { return this.GetValue(ImageExpandCloseProperty) as ImageSource; }
            set { this.SetValue(ImageExpandCloseProperty, value); }
        }

        /// <summary>
        /// 当前节点类型
        /// </summary>
        public TREE_ITEM_TYPE IconType
        {
            get { return (TREE_ITEM_TYPE)GetValue(IconTypeProperty); }
            set { this.SetValue(IconTypeProperty, value); }
        }

        #endregion

        #region 静态初始化构造函数
        static HCTreeItem()
        {
            HCTreeItem.DefaultStyleKeyProperty.OverrideMetadata(typeof(HCTreeItem), new FrameworkPropertyMetadata(typeof(HCTreeItem)));
        }

        #endregion


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Depth is counted along the logical Parent chain: an item directly under the TreeView
            // gets 0 and keeps its template margin, while a child of a top-level item gets 1.
            int iLevel = GetParentCount(Parent);
            if (iLevel > 0)
            {
                // Looks up the named element in this item's own template; if there is no
                // gridContent or it is not a Grid, the indent is skipped without error.
                Grid gridContentGrid = Template.FindName("gridContent", this) as Grid;
                if (null != gridContentGrid)
                {
                    Thickness thickness = gridContentGrid.Margin;
                    // Only Left is replaced; Top, Right and Bottom from the template stay as they
                    // were. Example: depth 2 gives Left = 2 * 16 = 32.
                    thickness.Left = (iLevel) * 16;
                    gridContentGrid.Margin = thickness;
                }
            }
        }

        private int GetParentCount(DependencyObject objParent)
        {
            int iLevel = 0;
            // Recursion stops at the first ancestor that is not an HCTreeItem, including null, so
            // a plain TreeViewItem in the chain ends the count there.
            HCTreeItem item = objParent as HCTreeItem;
            if (null != item)
            {
                iLevel = GetParentCount(item.Parent);
                iLevel++;
            }
            return iLevel;
        }
    }


    /// <summary>
    /// 值转换
    /// </summary>
    [ValueConversion(typeof(HCTreeItem.TREE_ITEM_TYPE), typeof(System.Windows.Media.ImageSource))]
    public class TreeItemIconConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns null unless the target type is exactly ImageSource and the value's type is
        /// exactly TREE_ITEM_TYPE; a derived target such as BitmapSource also yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(System.Windows.Media.ImageSource))
            {
                return null;
            }

            if (value.GetType() != typeof(HCTreeItem.TREE_ITEM_TYPE))
            {
                return null;
            }

            HCTreeItem.TREE_ITEM_TYPE enType = (HCTreeItem.TREE_ITEM_TYPE)value;

            string strIcon = "";

            switch (enType)
            {
                case HCTreeItem.TREE_ITEM_TYPE.FOLDER:
                    strIcon = "pack://application:,,,/BrineRen;component/Res/HCTree/fm_icon_folder_n.png";
                    break;
                case HCTreeItem.TREE_ITEM_TYPE.VIDEO:
                    strIcon = "pack://application:,,,/BrineRen;component/Res/HCTree/fm_icon_video_n.png";
                    break;
                case HCTreeItem.TREE_ITEM_TYPE.IMAGE:
                    strIcon = "pack://application:,,,/BrineRen;component/Res/HCTree/fm_icon_image_n.png";
                    break;
                default:
                    strIcon = "pack://application:,,,/BrineRen;component/Res/HCTree/fm_icon_recentral_n.png";
                    break;
            }

            // Returns the pack URI as a string, not an ImageSource object; VIDEO, for example,
            // yields the fm_icon_video_n.png path.
            return strIcon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // No reverse mapping exists; a binding that writes back receives null.
            return null;
        }

        #endregion
    }
}
