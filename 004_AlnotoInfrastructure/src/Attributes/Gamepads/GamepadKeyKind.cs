namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 手柄按键种类
    /// </summary>
    public enum GamepadKeyKind : byte
    {
        /// <summary>
        /// 扳机键
        /// </summary>
        Trigger,
        /// <summary>
        /// 摇杆键
        /// </summary>
        Rocker,
        /// <summary>
        /// 基础键
        /// </summary>
        Basic
    }
}
