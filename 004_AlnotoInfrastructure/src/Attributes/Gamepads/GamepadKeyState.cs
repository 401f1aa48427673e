namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 手柄按键状态
    /// </summary>
    public enum GamepadKeyState : byte
    {
        /// <summary>
        /// 按键松开
        /// </summary>
        KeyUp,
        /// <summary>
        /// 按键按下
        /// </summary>
        KeyDown,
        // GamepadConfigViewModel's names.
        PRESS = KeyDown, RELEASE = KeyUp
    }
}
