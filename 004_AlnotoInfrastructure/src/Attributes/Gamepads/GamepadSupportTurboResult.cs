/*
 * Lists the keys a device allows for manual turbo and for auto turbo, set once through the
 * constructor but still writable afterwards.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 设备支持的连发按键列表
    /// </summary>
    public class GamepadSupportTurboResult
    {
        /// <summary>
        /// 初始化连发按键列表
        /// </summary>
        /// <param name="supportManual">手动连发的按键列表</param>
        /// <param name="supportAuto">自动连发的按键列表</param>
        public GamepadSupportTurboResult(GamepadKeyType[] supportManual, GamepadKeyType[] supportAuto)
        {
            // Both arrays are stored by reference with no null check or copy.
            this.SupportManual = supportManual;
            this.SupportAuto = supportAuto;
        }

        /// <summary>
        /// 手动连发的按键列表
        /// </summary>
        public GamepadKeyType[] SupportManual { get; set; }

        /// <summary>
        /// 自动连发的按键列表
        /// </summary>
        public GamepadKeyType[] SupportAuto { get; set; }
    }
}
