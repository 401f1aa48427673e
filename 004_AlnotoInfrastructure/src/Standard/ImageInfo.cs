using System;
using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 图片信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ImageInfo
    {
        /// <summary>
        /// 设备信息
        /// </summary>
        public nint Device;

        /// <summary>
        /// 图片路径
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string ImagePath;

        /// <summary>
        /// 播放间隔
        /// </summary>
        public int PlaybackInterval;

        /// <summary>
        /// 预留
        /// </summary>
        public int Reserved;
    }
}
