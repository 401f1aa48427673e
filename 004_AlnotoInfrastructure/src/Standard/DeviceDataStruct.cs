using System;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备数据
    /// </summary>
    public struct DeviceDataStruct
    {
        /// <summary>
        /// 数据源
        /// </summary>
        public IntPtr data;

        /// <summary>
        /// 数据长度
        /// </summary>
        public int length;
    }
}
