/*
 * Finds connected HID devices that match descriptor signatures, and compares device paths. For
 * each signature, LoadConnectedDevices enumerates devices by vendor and product id. It keeps only
 * those whose reported usage page, usage and input/output value-cap and data-index counts all
 * match, and appends the survivors to one result list. CompareHID strips the leading \\?\ and the
 * trailing #{...} suffix from both paths, then compares what remains ignoring letter case.
 */
using HidLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace Alnoto.Infrastructure.Helpers
{
    public class HidDeviceHelper
    {
        /// <summary>
        /// Each int[] must hold at least eight entries in the order unpacked below, or indexing
        /// throws, and a null list throws at the foreach. An empty list returns an empty list.
        /// </summary>
        public static List<HidDevice> LoadConnectedDevices(List<int[]> parameters)
        {
            List<HidDevice> connectedDevices = new List<HidDevice>();

            // Enumeration runs once per signature, and nothing is de-duplicated, so a device that
            // matches two signatures is added twice.
            foreach (var parameter in parameters)
            {
                // 解包并转换参数
                int vendorId = parameter[0];
                // The ids stay int for the enumeration; the other entries are narrowed to signed
                // 16-bit values, the type of the capabilities they are compared with.
                int productId = parameter[1];
                short usagePage = (short)parameter[2];
                short usage = (short)parameter[3];
                short numberInputValueCaps = (short)parameter[4];
                short numberInputDataIndices = (short)parameter[5];
                short numberOutputValueCaps = (short)parameter[6];
                short numberOutputDataIndices = (short)parameter[7];

                // 获取与厂商和产品匹配的所有设备
                var filteredDevices = HidDevices.Enumerate(vendorId, productId).ToList();

                // 筛选具体设备
                var filteredDeviceList = filteredDevices
                    .Where(item => item.Capabilities.UsagePage == usagePage)   // 符合的usagePage页
                    .Where(item => item.Capabilities.Usage == usage)                                  // 符合的Usage字段
                    .Where(item => item.Capabilities.NumberInputValueCaps == numberInputValueCaps)                         // 符合的ValueCaps数
                    .Where(item => item.Capabilities.NumberInputDataIndices == numberInputDataIndices)                     // 符合的数据索引
                    .Where(item => item.Capabilities.NumberOutputValueCaps == numberOutputValueCaps) // 符合的字段输出数
                    .Where(item => item.Capabilities.NumberOutputDataIndices == numberOutputDataIndices) // 符合的输出数据的索引
                    .ToList();

                // 将符合条件的设备添加到最终结果列表
                connectedDevices.AddRange(filteredDeviceList);
            }
            return connectedDevices;
        }

        public static bool CompareHID(string hid1, string hid2)
        {
            // Either path being null gives false, even when both are null.
            if (hid1 == null || hid2 == null)
                return false;

            // 清理 HID 字符串的前缀和后缀
            hid1 = Regex.Replace(hid1, @"^\\\\\?\\|#\{[0-9a-fA-F-]+\}$", string.Empty);
            // Both anchored alternatives are removed because Regex.Replace replaces every match;
            // for example \\?\hid#abc#{0a-1b} becomes hid#abc, and a path lacking either part
            // keeps that end as it was.
            hid2 = Regex.Replace(hid2, @"^\\\\\?\\|#\{[0-9a-fA-F-]+\}$", string.Empty);

            // 比较清理后的 HID
            return string.Equals(hid1, hid2, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
