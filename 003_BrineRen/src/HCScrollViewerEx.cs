/*
 * Defines a ScrollViewer subclass that adds no behavior and only gives itself its own default
 * style key.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrineRen
{
    public class HCScrollViewerEx : ScrollViewer
    {
        static HCScrollViewerEx()
        {
            // Without this override, the control would inherit ScrollViewer's key and take
            // ScrollViewer's theme style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCScrollViewerEx), new FrameworkPropertyMetadata(typeof(HCScrollViewerEx)));
        }
    }
}
