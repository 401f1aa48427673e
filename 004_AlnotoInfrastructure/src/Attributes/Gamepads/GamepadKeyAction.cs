/*
 * Abstract base for key events: each subclass fixes KeyKind, while Key and KeyState stay settable
 * on every action.
 */
namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 手柄按键动作
    /// </summary>
    public abstract class GamepadKeyAction
    {
        /// <summary>
        /// 按键种类
        /// </summary>
        public abstract GamepadKeyKind KeyKind { get; }

        /// <summary>
        /// 按键的类型
        /// </summary>
        public GamepadKeyType Key { get; set; }

        /// <summary>
        /// 按键的状态
        /// </summary>
        public GamepadKeyState KeyState { get; set; }

        /// <summary>
        /// 状态值的描述字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only KeyDown prints 按下; KeyUp and any undefined state byte both print 松开, and an
            // undefined Key prints as its number.
            return $"{Key} {(KeyState == GamepadKeyState.KeyDown ? "按下" : "松开")}";
        }
    }
}
