/*
 * Shortens a polling-rate string for display by removing "Hz" and turning values of a thousand or
 * more into whole thousands with a "K" suffix; other values pass through.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Alnoto.Shared.Converters
{
    /// <summary>
    /// 回报率缩短转换器
    /// 例如: 500Hz -> 500, 1000Hz -> 1K, 2000Hz -> 2K
    /// </summary>
    public class PollingRateShortConverter : IValueConverter
    {
        /// <summary>
        /// 将回报率字符串 (如 500Hz, 1000Hz, 2000Hz) 转换为缩短后的字符串
        /// </summary>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            if (value is string str)
            {
                if (str.Contains("Hz"))
                    str = str.Replace("Hz", "");

                // "500Hz" becomes "500" and fails the 1000 test, so "500" is returned; text that
                // does not parse also comes back without its "Hz".
                if (int.TryParse(str, out var hz))
                {
                    // Integer division keeps whole thousands only: "2000Hz" gives 2000 / 1000 = 2,
                    // shown as "2K".
                    if (hz >= 1000)
                        return $"{hz / 1000}K";
                }
                return str;
            }

            // Non-string values come back unchanged, and null becomes an empty string.
            return value ?? string.Empty;
        }

        /// <summary>
        /// 不支持反向转换
        /// </summary>
        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture
        )
        {
            throw new NotSupportedException();
        }
    }
}
