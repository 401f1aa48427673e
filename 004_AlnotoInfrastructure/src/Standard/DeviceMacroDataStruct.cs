using System;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 宏数据
    /// </summary>
    public struct DeviceMacroDataStruct
    {
        /// <summary>
        /// 宏数据
        /// </summary>
        public IntPtr macroData;

        /// <summary>
        /// 宏序号 (0~7)
        /// </summary>
        public int macroIndex;

        /// <summary>
        /// 循环执行次数
        /// </summary>
        public int cycleTime;

        /// <summary>
        /// 连发执行模式;0单击执行,1重复执行,2长按执行
        /// </summary>
        public int burstMode;

        /// <summary>
        /// 实际宏步骤数据的长度
        /// </summary>
        public int stepNumber;
    }
}
