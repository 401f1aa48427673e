/*
 * One DPI entry: 16-bit value, color index byte and 32-bit color.
 */
namespace Alnoto.Infrastructure.Attributes.Mouses
{
    /// <summary>
    /// 鼠标的DPI项
    /// </summary>
    public struct MouseDpiValue
    {
        public ushort DpiValue;
        public byte DpiColorIndex;
        public uint DpiColor;
    }
}
