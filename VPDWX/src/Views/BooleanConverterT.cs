using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace VPDWX.Views
{
    /// <summary>
    /// Converter from a Boolean to one of two values of T (true to the first, anything else to the
    /// second) and back.
    /// </summary>
    public class BooleanConverterT<T> : IValueConverter
    {
        public BooleanConverterT(T trueValue, T falseValue)
        {
            True = trueValue;
            False = falseValue;
        }

        public T True { get; }

        public T False { get; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? True : False;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is T t && EqualityComparer<T>.Default.Equals(t, True);
        }
    }
}
