using System;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备支持那些键是可以设置连发的结构
    /// </summary>
    public struct DeviceSupportTurboStruct
    {
        /// <summary>
        /// 设备支持手动连发的按键的自定义枚举键值的集合
        /// </summary>
        public nint turboList;

        /// <summary>
        /// 设备支持手动连发的按键的自定义枚举键值的集合的长度
        /// </summary>
        public int turboListLength;

        /// <summary>
        /// 设备支持自动连发的按键的自定义枚举键值的集合
        /// </summary>
        public IntPtr autoList;

        /// <summary>
        /// 设备支持自动连发的按键的自定义枚举键值的集合的长度
        /// </summary>
        public int autoListLength;
    }
}
