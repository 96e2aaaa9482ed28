/*
 * Binding converter that maps the empty string to Collapsed and every other string to Visible.
 * ConvertBack throws, so it suits only one-way bindings.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LumiaGestureSettingsBeta
{
    public class StringLengthVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value casts fine and is not equal to "", so it yields Visible; a non-string
            // value throws InvalidCastException.
            String text = (String)value;
            if (text == "")
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo language)
        {
            throw new NotImplementedException();
        }
    }

}
