using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 宏组合
    /// </summary>
    public struct MacroData
    {
        /// <summary>
        /// 宏实际数量
        /// </summary>
        public int KeyNumber;

        /// <summary>
        /// 宏集合
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256 * 4)]
        public MacroItem[] MacroList;
    }
}
