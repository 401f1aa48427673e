/*
 * Carries a device's current turbo state as two bool arrays, one for manual and one for auto
 * turbo, plus the turbo speed.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 连发结果
    /// </summary>
    public class GamepadCurrentTurboResult
    {
        /// <summary>
        /// 初始化连发结果
        /// </summary>
        /// <param name="currentManual">手动连发的按键列表</param>
        /// <param name="currentAuto">自动连发的按键列表</param>
        /// <param name="turboSpeed">连发点击频率</param>
        public GamepadCurrentTurboResult(bool[] currentManual, bool[] currentAuto, int turboSpeed)
        {
            // The arrays are kept by reference with no null or length check, so a caller that
            // edits them later also changes this result.
            this.CurrentManual = currentManual;
            this.CurrentAuto = currentAuto;
            this.TurboSpeed = turboSpeed;
        }

        /// <summary>
        /// 手动连发的按键列表
        /// </summary>
        public bool[] CurrentManual { get; set; }

        /// <summary>
        /// 自动连发的按键列表
        /// </summary>
        public bool[] CurrentAuto { get; set; }

        /// <summary>
        /// 连发点击频率
        /// </summary>
        public int TurboSpeed { get; set; }
    }
}
