/*
 * Declares the XInput 1.4 native structures, entry points and constants used to read up to four
 * controllers and drive their rumble motors. A caller passes a user index to XInputGetState or
 * XInputGetStateEx, which fill an XINPUT_STATE. Its Gamepad.wButtons is tested against the
 * XInputButtons flags, and its trigger bytes can be checked against TRIGGER_THRESHOLD.
 * XInputSetState takes an XINPUT_VIBRATION holding two motor speeds. Each call returns a Win32
 * code that callers compare with ERROR_SUCCESS or ERROR_DEVICE_NOT_CONNECTED. The class holds no
 * state, so the calls can be made in any order.
 */
using System;
// 使用 XInput 1.4 版本
using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Helpers
{
    public class GamepadControlHelper
    {
        // XINPUT_GAMEPAD 结构体
        public struct XINPUT_GAMEPAD
        {
            /// <summary>
            /// Fields keep this order and these widths because the struct is marshaled by position
            /// into the native buffer, and reordering or resizing one field shifts every field
            /// after it.
            /// </summary>
            public UInt16 wButtons;  // 按键状态
            public Byte bLeftTrigger; // 左扳机
            public Byte bRightTrigger; // 右扳机
            public Int16 sThumbLX; // 左摇杆 X
            public Int16 sThumbLY; // 左摇杆 Y
            public Int16 sThumbRX; // 右摇杆 X
            public Int16 sThumbRY; // 右摇杆 Y
        }

        // XINPUT_STATE 结构体
        public struct XINPUT_STATE
        {
            public UInt32 dwPacketNumber;  // 输入状态的包编号
            public XINPUT_GAMEPAD Gamepad; // 手柄的输入数据
        }

        // DLL 导入
        [DllImport("XInput1_4.dll", EntryPoint = "XInputGetState")]
        public static extern int XInputGetState(uint dwUserIndex, out XINPUT_STATE pState);

        // 获取手柄状态的扩展方法 (XInputGetStateEx)
        [DllImport("XInput1_4.dll", EntryPoint = "#100")]
        public static extern int XInputGetStateEx(uint dwUserIndex, out XINPUT_STATE pState);

        // 震动结构体
        public struct XINPUT_VIBRATION
        {
            /// <summary>
            /// Each speed spans the full ushort range, 0 to 65535.
            /// </summary>
            public UInt16 wLeftMotorSpeed; // 左震动电机速度
            public UInt16 wRightMotorSpeed; // 右震动电机速度
        }

        // 震动控制
        [DllImport("XInput1_4.dll", EntryPoint = "XInputSetState")]
        public static extern int XInputSetState(uint dwUserIndex, ref XINPUT_VIBRATION pVibration);

        // 按键位掩码常量
        [Flags]
        public enum XInputButtons : ushort
        {
            /// <summary>
            /// Each member is a single bit, so a button is tested with a bitwise AND against
            /// wButtons, and several pressed buttons appear together in one value; bit 0x0800 has
            /// no member.
            /// </summary>
            DPadUp = 0x0001,
            DPadDown = 0x0002,
            DPadLeft = 0x0004,
            DPadRight = 0x0008,
            Start = 0x0010,
            Back = 0x0020,
            LeftThumb = 0x0040,
            RightThumb = 0x0080,
            LeftShoulder = 0x0100,
            RightShoulder = 0x0200,
            Guide = 0x0400,
            A = 0x1000,
            B = 0x2000,
            X = 0x4000,
            Y = 0x8000,
            // GamepadConfigViewModel's names for the bits above.
            LB = LeftShoulder, RB = RightShoulder, BACK = Back, START = Start, LS = LeftThumb, RS = RightThumb,
            DPAD_UP = DPadUp, DPAD_DOWN = DPadDown, DPAD_LEFT = DPadLeft, DPAD_RIGHT = DPadRight, GUIDE = Guide,
        }

        // 错误码常量
        public const int ERROR_SUCCESS = 0; // 操作成功
        public const int ERROR_DEVICE_NOT_CONNECTED = 1167; // 未连接设备

        // 扩展的设备索引值常量
        public const int MaxControllers = 4; // XInput 最大支持设备数
        /// <summary>
        /// Trigger bytes range from 0 to 255, so 50 is a little under a fifth of full travel.
        /// </summary>
        public const byte TRIGGER_THRESHOLD = 50; // 根据需要调整扳机触发的阈值
    }
}
