namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 宏信息
    /// </summary>
    public struct MacroItem
    {
        /// <summary>
        /// 间隔时间
        /// </summary>
        public int Delay;

        /// <summary>
        /// 预留
        /// </summary>
        public byte Reserved;

        /// <summary>
        /// 按下还是松开的标记
        /// </summary>
        public byte Release;

        /// <summary>
        /// 键值
        /// </summary>
        public short VirtualKey;
    }
}
