/*
 * Extends the WPF ListView with one dependency property, HeaderVisibility (default Visible), and a
 * static constructor that makes WPF look up a theme style keyed by HCListView instead of the
 * ListView one.
 */
using System.Windows.Controls;
using System.Windows;

namespace BrineRen
{
    /// <summary>
    /// 父类：ListView
    /// </summary>
    public class HCListView : ListView
    {
        #region 依赖属性
        
        /// <summary>
        /// ListView是否显示头
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(HCListView),
                                        new PropertyMetadata(Visibility.Visible));

        #endregion
        
        #region 静态初始化构造函数

        static HCListView()
        {
            HCListView.DefaultStyleKeyProperty.OverrideMetadata(typeof(HCListView), new FrameworkPropertyMetadata(typeof(HCListView)));
        }

        #endregion

        public override void OnApplyTemplate()
        {
            // Adds nothing to the base behaviour; any logic added here should follow this base
            // call so the template is in place first.
            base.OnApplyTemplate();
        }

        #region 属性

        /// <summary>
        /// ListView是否显示头
        /// </summary>
        public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        #endregion
    }
}
