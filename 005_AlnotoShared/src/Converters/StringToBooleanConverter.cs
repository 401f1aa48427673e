/*
 * Reports whether a bound string equals the converter parameter, ignoring case and culture; it
 * never writes a value back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Alnoto.Shared.Converters
{
    /// <summary>
    /// 字符串到布尔值的转换器
    /// </summary>
    public class StringToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// 字符串转布尔值
        /// </summary>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // Both value and parameter must be strings; null or another type on either side gives
            // false rather than an exception.
            if (value is string stringValue && parameter is string stringParameter)
            {
                return string.Equals(
                    stringValue,
                    stringParameter,
                    StringComparison.OrdinalIgnoreCase
                );
            }
            return false;
        }

        /// <summary>
        /// 不进行反向转换
        /// </summary>
        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            // Binding.DoNothing leaves the source unchanged when the target changes.
            return Binding.DoNothing;
        }
    }
}
