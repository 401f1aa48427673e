/*
 * One lamp's settings as the device codec takes them: colour, breathing and brightness.
 */
namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 灯光数据
    /// </summary>
    public struct LampLightStruct
    {
        public int R;

        public int G;

        public int B;

        /// <summary>
        /// 1 turns breathing on, 0 off.
        /// </summary>
        public int breathSwitch;

        /// <summary>
        /// 0 to 2048.
        /// </summary>
        public int breathSpeed;

        /// <summary>
        /// 0 to 255.
        /// </summary>
        public int brightness;
    }
}
