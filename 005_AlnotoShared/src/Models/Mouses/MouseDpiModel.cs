/*
 * Holds one DPI preset's name, slot, color fields and X/Y DPI values, raising change notifications
 * through the generated observable properties. Setting either display DPI runs its change handler,
 * which clamps the value between the device step and maximum and then writes the byte-swapped step
 * count into the matching actual value. Both handlers read DpiStep and DpiMaxValue, so those
 * should be set before display values are assigned.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Alnoto.Shared.Models.Mouses
{
    /// <summary>
    /// 鼠标DPI模型类
    /// </summary>
    public partial class MouseDpiModel : ObservableObject
    {
        [ObservableProperty]
        private string _name; // 显示的值或者中文名

        [ObservableProperty]
        private int _index; // 预设档位索引

        [ObservableProperty]
        private int _valueIndex; // 当前 DPI 值索引

        [ObservableProperty]
        private string? _dpiValueHex;

        [ObservableProperty]
        private int _dpiActuallyValue; // DPI 实际值（写入值，X轴）

        /// <summary>
        /// DPI显示值（用户输入并展示的 DPI，X轴）
        /// </summary>
        [ObservableProperty]
        private int _dpiDisplayValue;

        [ObservableProperty]
        private string? _colorHex; // 灯效颜色色值 #FF0000

        [ObservableProperty]
        private int _color; // 灯效颜色索引值

        [ObservableProperty]
        private string? _colorIndexHex; // 灯效实际色值 #01FF00

        [ObservableProperty]
        private int _colorIndex; // 灯效实际颜色索引值

        [ObservableProperty]
        private int _dpiActuallyValueY; // DPI 实际值（写入值，Y轴）

        /// <summary>
        /// DPI显示值（用户输入并展示的 DPI，Y轴）
        /// </summary>
        [ObservableProperty]
        private int _dpiDisplayValueY;

        [ObservableProperty]
        private int _dpiStep = 1; // 所属设备的 DPI 调节步长，未初始化时默认为1

        [ObservableProperty]
        private int _dpiMaxValue = 40000; // 所属设备的最大 DPI，未初始化时默认为40000

        /// <summary>
        /// 将 DPI 显示值转为实际值
        /// </summary>
        partial void OnDpiDisplayValueChanged(int value)
        {
            // Zero or negative input is ignored, leaving the actual value unchanged.
            if (value <= 0)
                return;

            int step = DpiStep > 0 ? DpiStep : 1;
            int maxDpi = DpiMaxValue > 0 ? DpiMaxValue : 40000;
            // For example, with step 50 and maximum 40000, 30 becomes 50 and 45000 becomes 40000.
            int sanitized = Math.Max(step, Math.Min(value, maxDpi));
            if (sanitized != value)
            {
                // Reassigning runs this handler again with the clamped value, which then passes
                // the check and is converted.
                DpiDisplayValue = sanitized;
                return;
            }

            int raw = value / step;
            // The value is divided by step without rounding and the two low bytes are swapped;
            // with step 50, 1620 gives 32 (0x0020), stored as 0x2000 (8192).
            DpiActuallyValue = ((raw & 0xFF) << 8) | ((raw >> 8) & 0xFF);
        }

        partial void OnDpiDisplayValueYChanged(int value)
        {
            if (value <= 0)
                return;

            int step = DpiStep > 0 ? DpiStep : 1;
            int maxDpi = DpiMaxValue > 0 ? DpiMaxValue : 40000;
            // Same clamping as the X axis, using the shared step and maximum.
            int sanitized = Math.Max(step, Math.Min(value, maxDpi));
            if (sanitized != value)
            {
                DpiDisplayValueY = sanitized;
                return;
            }

            int raw = value / step;
            // Same byte swap as the X axis.
            DpiActuallyValueY = ((raw & 0xFF) << 8) | ((raw >> 8) & 0xFF);
        }

        /// <summary>
        /// DPI灯效颜色预设值列表
        /// 红、橙、黄、绿、青、蓝、紫、洋红、白
        /// </summary>
        public static readonly int[] PredefinedDpiColors = new int[]
        {
            0xFF0000,
            0xFF8000,
            0xFFFF00,
            0x00FF00,
            0x00FFFF,
            0x0000FF,
            0x8000FF,
            0xFF00FF,
            0xFFFFFF
        };
    }
}
