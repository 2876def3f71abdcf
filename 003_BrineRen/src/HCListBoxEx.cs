/*
 * Declares a ListBox subclass that only changes its default style key, so a theme style keyed to
 * HCListBoxEx gets applied.
 */
namespace BrineRen
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class HCListBoxEx : ListBox
    {
        static HCListBoxEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCListBoxEx), new FrameworkPropertyMetadata(typeof(HCListBoxEx)));
        }
    }
}
