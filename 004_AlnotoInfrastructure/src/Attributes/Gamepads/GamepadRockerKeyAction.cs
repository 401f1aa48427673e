/*
 * Stick key event that adds byte-sized calibrated and raw x/y coordinates to the base key and
 * state.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 摇杆键动作
    /// </summary>
    public class GamepadRockerKeyAction : GamepadKeyAction
    {
        /// <summary>
        /// 摇杆键种类
        /// </summary>
        public override GamepadKeyKind KeyKind => GamepadKeyKind.Rocker;

        /// <summary>
        /// 校准后的坐标值中的 x 坐标
        /// </summary>
        public byte CalibratedX { get; set; }

        /// <summary>
        /// 校准后的坐标值中的 y 坐标
        /// </summary>
        public byte CalibratedY { get; set; }

        /// <summary>
        /// 原始坐标值中的 x 坐标
        /// </summary>
        public byte RawX { get; set; }

        /// <summary>
        /// 原始坐标值中的 y 坐标
        /// </summary>
        public byte RawY { get; set; }

        /// <summary>
        /// 返回描述字符
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Appends both coordinate pairs to the base text; for example L3D pressed with
            // calibrated (128, 127) and raw (130, 125) yields 摇杆键 L3D 按下，校准值坐标为 (128, 127)，原始值坐标为
            // (130, 125).
            return $"摇杆键 {base.ToString()}，校准值坐标为 ({CalibratedX}, {CalibratedY})，原始值坐标为 ({RawX}, {RawY})";
        }
    }
}
