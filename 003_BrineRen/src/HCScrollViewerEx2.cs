/*
 * Defines a second ScrollViewer subclass that differs from HCScrollViewerEx only by type, so a
 * theme can style each separately.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrineRen
{
    public class HCScrollViewerEx2 : ScrollViewer
    {
        static HCScrollViewerEx2()
        {
            // Runs once per type, and a theme style must target HCScrollViewerEx2 for it to apply.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCScrollViewerEx2), new FrameworkPropertyMetadata(typeof(HCScrollViewerEx2)));
        }
    }
}
