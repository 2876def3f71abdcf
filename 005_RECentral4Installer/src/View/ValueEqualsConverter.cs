using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RECentral4_Installer.View
{
    /// <summary>
    /// True (or Visible) when the bound value's text equals the parameter: shows the page whose
    /// number nCurrentPageNumber holds and checks the radio of the chosen mode. Checking a radio
    /// writes its parameter back.
    /// </summary>
    public class ValueEqualsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool bEquals = value != null && parameter != null && value.ToString() == parameter.ToString();
            if (targetType == typeof(Visibility))
                return bEquals ? Visibility.Visible : Visibility.Collapsed;
            return bEquals;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool) || !(bool)value)
                return Binding.DoNothing;
            return targetType.IsEnum ? Enum.Parse(targetType, parameter.ToString()) : System.Convert.ChangeType(parameter, targetType, culture);
        }
    }
}
