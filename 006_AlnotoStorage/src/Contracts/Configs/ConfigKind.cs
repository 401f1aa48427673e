namespace Alnoto.Storage.Contracts.Configs
{
    /// <summary>
    /// 配置类型
    /// </summary>
    public enum ConfigKind
    {
        /// <summary>
        /// 手柄
        /// </summary>
        Gamepad = 0,

        /// <summary>
        /// 键盘
        /// </summary>
        Keyboard = 1,

        /// <summary>
        /// 鼠标
        /// </summary>
        Mouse = 2,

        // GamepadConfigViewModel's name for the gamepad profiles.
        Custom = Gamepad
    }
}
