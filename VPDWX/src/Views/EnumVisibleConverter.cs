/*
 * Turns an enum value into Visible when it equals any enum name listed, comma-separated, in the
 * converter parameter, and into Collapsed otherwise; it only converts one way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace VPDWX.Views
{
    /// <summary>
    /// 指定した列挙体の値をカンマ区切りで渡すと
    /// バインドしたVisibilityをVisibleに、違う値なら
    /// CollapsedにするConverterクラスです。
    /// </summary>
    internal class EnumVisibleConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // A missing or non-string parameter gives UnsetValue instead of a Visibility.
            string parameterString = parameter as string;
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            var visible = false;

            // Each piece is checked exactly as written, and it must name a member of the value's
            // own enum type.
            foreach (string name in parameterString.Split(','))
            {
                // Any undefined piece makes the whole result UnsetValue, even after a match; with
                // an enum value Red, "Red,Purple" gives UnsetValue if Purple is not a member.
                if (!Enum.IsDefined(value.GetType(), name))
                {
                    return DependencyProperty.UnsetValue;
                }

                object parameterValue = Enum.Parse(value.GetType(), name);

                // The loop does not stop at a match, so every listed name is still validated.
                if (value.Equals(parameterValue))
                {
                    visible = true;
                }
            }
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
