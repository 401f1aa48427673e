/*
 * Converts hexadecimal text into integers and byte arrays. Both ToDecimal overloads strip a
 * leading 0x or 0X, which NumberStyles.HexNumber would reject, and parse the rest as a 32-bit int.
 * The array overload first joins its pieces, so they are read as one big-endian number.
 * HexStringToByteArray turns digit pairs into bytes and drops leading zero bytes. RemoveHexPrefix
 * returns prefix-free copies of a string array.
 */
using System;
using System.Linq;

namespace Alnoto.Infrastructure.Helpers
{
    public class NumberHelper
    {
        /// <summary>
        /// Null, empty and whitespace-only input all end in ArgumentNullException. Eight digits fit
        /// because HexNumber parsing keeps the bit pattern, so "FFFFFFFF" returns -1. Nine or more
        /// digits throw OverflowException, and a sign or any other non-hex character throws
        /// FormatException.
        /// </summary>
        public static int ToDecimal(string hexString)
        {
            if (hexString == null)
            {
                hexString = string.Empty;
            }

            hexString = hexString.Trim();

            if (string.IsNullOrEmpty(hexString))
            {
                throw new ArgumentNullException(nameof(hexString), "输入的十六进制字符串不能为空。");
            }

            // Only one prefix is removed, so "0x0x1" still fails to parse.
            if (hexString.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hexString = hexString.Substring(2);
            }

            return int.Parse(hexString, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// The caller's array is changed in place, because prefixes are stripped from its own
        /// elements. Pieces are not trimmed, and a null element throws. An empty array joins to an
        /// empty string, which int.Parse rejects. Example: {"0x01", "0x2C"} joins to "012C", which
        /// is 300.
        /// </summary>
        public static int ToDecimal(string[] hexArray)
        {
            // 检查输入是否为空
            if (hexArray == null)
            {
                throw new ArgumentNullException(nameof(hexArray), "输入的十六进制字符串数组不能为空。");
            }

            // 遍历数组中的每一个十六进制字符串，去除前缀并执行转换
            for (int i = 0; i < hexArray.Length; i++)
            {
                // 去掉 "0x" 或 "0X"
                if (hexArray[i].StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    hexArray[i] = hexArray[i].Substring(2);
                }
            }

            // 将所有的十六进制字符串拼接成一个字符串
            string hexString = string.Join("", hexArray);

            // 将拼接后的字符串转换为十进制数并返回
            return int.Parse(hexString, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Example: "00FF10" gives {0x00, 0xFF, 0x10}, and dropping the leading zero returns {0xFF,
        /// 0x10}. An all-zero string such as "0000" returns an empty array, and a pair that is not
        /// hex makes Convert.ToByte throw.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            if (string.IsNullOrWhiteSpace(hex))
            {
                throw new ArgumentException("输入的十六进制字符串不能为空", nameof(hex));
            }

            // 确保字符串长度为偶数
            if (hex.Length % 2 != 0)
            {
                throw new ArgumentException("无效的十六进制字符串长度，必须是偶数", nameof(hex));
            }

            // 转换为字节数组
            byte[] bytes = Enumerable.Range(0, hex.Length / 2)
                .Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16))
                .ToArray();

            // 去掉前导0字节
            int start = 0;
            while (start < bytes.Length && bytes[start] == 0)
            {
                start++;
            }

            // 返回去掉0后的新数组
            return bytes.Skip(start).ToArray();
        }

        /// <summary>
        /// Unlike the array overload of ToDecimal, this leaves the input untouched and returns a
        /// new array of the same length; a null array or a null element throws.
        /// </summary>
        public static string[] RemoveHexPrefix(string[] data)
        {
            string[] strippedData = new string[data.Length];

            for (int i = 0; i < data.Length; i++)
            {
                // 检查元素是否以 "0x" 开头，并去除前缀
                if (data[i].StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    strippedData[i] = data[i].Substring(2); // 去除 "0x"
                }
                else
                {
                    strippedData[i] = data[i]; // 如果没有前缀，保留原字符串
                }
            }

            return strippedData;
        }
    }
}
