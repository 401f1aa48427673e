/*
 * Key event for plain buttons; it adds no data and only reports the Basic kind.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 基础键动作
    /// </summary>
    public class GamepadBasicKeyAction : GamepadKeyAction
    {
        /// <summary>
        /// 基础键种类
        /// </summary>
        public override GamepadKeyKind KeyKind => GamepadKeyKind.Basic;

        /// <summary>
        /// 返回描述字符
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prefixes the base text, so A pressed reads 基础键 A 按下.
            return $"基础键 {base.ToString()}";
        }
    }
}
