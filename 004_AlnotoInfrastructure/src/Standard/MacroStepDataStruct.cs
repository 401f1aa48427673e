using System;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 宏步骤数据
    /// </summary>
    public struct MacroStepDataStruct
    {
        /// <summary>
        /// 按键的自定义枚举键值的集合
        /// </summary>
        public IntPtr stepStateList;

        /// <summary>
        /// 按键的自定义枚举键值的集合的长度
        /// </summary>
        public int stepStateListLength;

        /// <summary>
        /// 步骤时间
        /// </summary>
        public int stepTime;
    }
}
