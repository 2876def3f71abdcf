/*
 * A TextBox subclass that takes its default look from a style keyed to its own type, and declares
 * three static dependency-property fields.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

using Color = System.Windows.Media.Color;


namespace BrineRen
{
    public class MSTextBox : TextBox
    {
        static MSTextBox()
        {
            // WPF now looks up a default style whose key is typeof(MSTextBox) instead of the
            // TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSTextBox), new FrameworkPropertyMetadata(typeof(MSTextBox)));
        }

        #region Public properties

        #region ColorNormalProperty

        public static readonly DependencyProperty ColorNormalProperty;
        #endregion

        #region ColorFocusedProperty

        public static readonly DependencyProperty ColorFocusedProperty;

        #endregion

        #region ColorDisabledProperty

        public static readonly DependencyProperty ColorDisabledProperty;
        #endregion

        #endregion
    }
}
