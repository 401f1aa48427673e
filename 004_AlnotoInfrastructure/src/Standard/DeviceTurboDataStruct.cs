using System;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备连发数据
    /// </summary>
    public struct DeviceTurboDataStruct
    {
        /// <summary>
        /// 开关状态列表 手动连发
        /// </summary>
        public IntPtr turboStateList;

        /// <summary>
        /// 数据长度
        /// </summary>
        public int turboStateListLength;

        /// <summary>
        /// 开关状态列表 自动连发
        /// </summary>
        public IntPtr autoStateList;

        /// <summary>
        /// 数据长度 自动连发
        /// </summary>
        public int autoStateListLength;

        /// <summary>
        /// 连发频率 10 到 28 默认是 28
        /// </summary>
        public int turboSpeed;
    }
}
