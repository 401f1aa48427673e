/*
 * Trigger key event that adds one calibrated and one raw byte value to the base key and state.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 扳机键动作
    /// </summary>
    public class GamepadTriggerKeyAction : GamepadKeyAction
    {
        /// <summary>
        /// 扳机键种类
        /// </summary>
        public override GamepadKeyKind KeyKind => GamepadKeyKind.Trigger;

        /// <summary>
        /// 校准后的值
        /// </summary>
        public byte CalibratedValue { get; set; }

        /// <summary>
        /// 原始值
        /// </summary>
        public byte RawValue { get; set; }

        /// <summary>
        /// 返回描述字符
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example R2 pressed with calibrated 200 and raw 210 yields 扳机键 R2 按下，校准值为
            // 200，原始值为 210.
            return $"扳机键 {base.ToString()}，校准值为 {CalibratedValue}，原始值为 {RawValue}";
        }
    }
}
