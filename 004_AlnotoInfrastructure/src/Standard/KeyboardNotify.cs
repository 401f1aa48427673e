using System;
using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 通知事件处理程序
    /// </summary>
    /// <param name="device">设备信息</param>
    /// <param name="message">事件内容（即 KeyboardMessage 枚举的值）</param>
    /// <param name="param1">参数一</param>
    /// <param name="param2">参数二</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void KeyboardNotify(nint device, int message, int param1, int param2);
}
