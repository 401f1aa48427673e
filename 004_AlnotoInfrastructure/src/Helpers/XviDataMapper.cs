/*
 * Translates mouse settings between Iton command bytes and the XVI format: DPI stages, polling
 * rates, sensor parameters, LOD, button assignments, key codes and macro delays. Each method is a
 * stateless lookup or arithmetic step, so the methods can be called in any order. The public
 * constants define the function types, button ids, parameter ids, macro event types and modifier
 * and mouse-button bits that the methods return. Unrecognised codes do not throw; they fall back
 * to 0, -1, null or a default entry, so callers must check for those values.
 */
using System;
using System.Collections.Generic;
using Alnoto.Infrastructure.Attributes.Mouses;

namespace Alnoto.Infrastructure.Helpers
{
    /// <summary>
    /// 提供 XVI 与其他鼠标设备命令数据格式之间的转换工具类
    /// </summary>
    public static class XviDataMapper
    {
        #region constants

        /// <summary>
        /// These function types are the first value of the tuple returned by
        /// ConvertItonCodeToXviButton.
        /// </summary>
        public const byte FUNC_OFF = 0x0;
        public const byte FUNC_BUTTON_CODE = 0x1;
        public const byte FUNC_XCLICK = 0x2;
        public const byte FUNC_KEYBOARD_CODE = 0x4;
        public const byte FUNC_CONSUMER_KEYS = 0x5;
        public const byte FUNC_POWER_KEYS = 0x6;
        public const byte FUNC_DPI = 0x7;
        public const byte FUNC_PROFILE = 0x8;
        public const byte FUNC_REPORT_RATE = 0xD;
        public const byte FUNC_LOD = 0xE;
        public const byte FUNC_MACRO_I = 0x10;
        public const byte FUNC_MACRO_II = 0x11;
        public const byte FUNC_MACRO_III = 0x12;

        public const byte BUTTON_LEFT = 0x1;
        public const byte BUTTON_RIGHT = 0x2;
        public const byte BUTTON_MIDDLE = 0x3;
        public const byte BUTTON_BACKWARD = 0x4;
        public const byte BUTTON_FORWARD = 0x5;

        public const byte DPI_STAGE_UP = 0x1;
        public const byte DPI_STAGE_DOWN = 0x2;
        public const byte DPI_STAGE_LOCK = 0x5;
        public const byte DPI_CYCLE_UP = 0x6;
        public const byte DPI_CYCLE_DOWN = 0x7;

        public const byte PARAM_SLEEP_TIME = 0x01;
        public const byte PARAM_POLLING_RATE = 0x02;
        public const byte PARAM_MOTION_SYNC = 0x03;
        public const byte PARAM_ANGLE_SNAP = 0x04;
        public const byte PARAM_RIPPLE_CONTROL = 0x06;
        public const byte PARAM_LOD = 0x07;
        public const byte PARAM_DEBOUNCE_TIME = 0x15;
        public const byte PARAM_SENSOR_MODE = 0x18;

        /// <summary>
        /// EncodeDelay writes the two delay event types. The other event types are only declared
        /// here.
        /// </summary>
        public const byte MACRO_EVT_MOUSE_BTN = 0x01;
        public const byte MACRO_EVT_KEY_DOWN = 0x02;
        public const byte MACRO_EVT_KEY_UP = 0x03;
        public const byte MACRO_EVT_MOUSE_MOVE = 0x08;
        public const byte MACRO_EVT_MODIFIER_DOWN = 0x09;
        public const byte MACRO_EVT_MODIFIER_UP = 0x0A;
        public const byte MACRO_EVT_SCROLL = 0x10;
        public const byte MACRO_EVT_DELAY_SHORT = 0x20;
        public const byte MACRO_EVT_DELAY_LONG = 0x21;

        /// <summary>
        /// Each modifier is a single bit, so several held modifiers combine with bitwise OR into
        /// one byte; GetModifierByte returns the bit for one key.
        /// </summary>
        public const byte MOD_L_CTRL = 0x01;
        public const byte MOD_L_SHIFT = 0x02;
        public const byte MOD_L_ALT = 0x04;
        public const byte MOD_L_WIN = 0x08;
        public const byte MOD_R_CTRL = 0x10;
        public const byte MOD_R_SHIFT = 0x20;
        public const byte MOD_R_ALT = 0x40;
        public const byte MOD_R_WIN = 0x80;

        /// <summary>
        /// These single-bit button flags are what GetMouseButtonBitmask returns.
        /// </summary>
        public const byte MOUSE_BTN_LEFT = 0x01;
        public const byte MOUSE_BTN_RIGHT = 0x02;
        public const byte MOUSE_BTN_MIDDLE = 0x04;
        public const byte MOUSE_BTN_BACK = 0x08;
        public const byte MOUSE_BTN_FORWARD = 0x10;
        #endregion

        #region DPI Conversion Logic

        /// <summary>
        /// Each stored DPI value is byte-swapped, so its bytes are swapped back and multiplied by
        /// dpiStep. The count is written into two consecutive slots, so the output is twice as long
        /// as dpiSet. Example: DpiValue 0x0A00 swaps to 0x000A (10), and with dpiStep 50 both slots
        /// get 500. The product is cast to ushort, so a result above 65535 keeps only its low 16
        /// bits.
        /// </summary>
        public static ushort[] ConvertDpiValuesToXviStageData(MouseDpiValue[] dpiSet, int dpiStep)
        {
            ushort[] stageData = new ushort[dpiSet.Length * 2];
            for (int i = 0; i < dpiSet.Length; i++)
            {
                ushort actualBe = dpiSet[i].DpiValue;
                ushort swapped = (ushort)((actualBe >> 8) | (actualBe & 0xFF) << 8);
                ushort count = (ushort)(swapped * dpiStep);
                stageData[i * 2] = count;
                stageData[i * 2 + 1] = count;
            }
            return stageData;
        }

        /// <summary>
        /// Reverses the stage conversion by dividing by dpiStep, which truncates, and then swapping
        /// the bytes. Example: 500 with step 50 gives 10, stored as 0x0A00, and 520 would also give
        /// 10. A dpiStep of 0 throws DivideByZeroException.
        /// </summary>
        public static MouseDpiValue ConvertXviDpiToMouseDpiValue(uint dpiValue, int dpiStep, byte colorIndex = 0, uint color = 0)
        {
            ushort count = (ushort)(dpiValue / (uint)dpiStep);
            ushort swapped = (ushort)((count >> 8) | (count & 0xFF) << 8);
            return new MouseDpiValue
            {
                DpiValue = swapped,
                DpiColorIndex = colorIndex,
                DpiColor = color
            };
        }

        #endregion

        #region Mapping Routines

        /// <summary>
        /// Index 3 and any index outside 0–6 both give 0x01, and MapXviPollingValueToIndex sends
        /// unknown values back to 3, so the two tables round-trip and agree on the fallback.
        /// </summary>
        public static uint MapPollingRateIndexToXviValue(int index)
        {
            switch (index)
            {
                case 0: return 0x08U;
                case 1: return 0x04U;
                case 2: return 0x02U;
                case 3: return 0x01U;
                case 4: return 0x20U;
                case 5: return 0x40U;
                case 6: return 0x80U;
                default: return 0x01U;
            }
        }

        public static int MapXviPollingValueToIndex(uint pollingValue)
        {
            switch (pollingValue)
            {
                case 0x08U: return 0;
                case 0x04U: return 1;
                case 0x02U: return 2;
                case 0x01U: return 3;
                case 0x20U: return 4;
                case 0x40U: return 5;
                case 0x80U: return 6;
                default: return 3;
            }
        }

        /// <summary>
        /// The sub-command order differs from the PARAM numbering: 0x02 maps to
        /// PARAM_RIPPLE_CONTROL (0x06) and 0x03 to PARAM_ANGLE_SNAP (0x04). Any other sub-command
        /// returns -1, which callers must treat as unsupported.
        /// </summary>
        public static int MapSensorSubCmdToXviParamType(int subCmd)
        {
            switch (subCmd)
            {
                case 0x01: return PARAM_MOTION_SYNC;
                case 0x02: return PARAM_RIPPLE_CONTROL;
                case 0x03: return PARAM_ANGLE_SNAP;
                default: return -1;
            }
        }

        /// <summary>
        /// Shifts a zero-based index up by one, so index 0 becomes 1; no range is checked.
        /// </summary>
        public static uint MapLodIndexToXviValue(int index)
        {
            return (uint)(index + 1);
        }

        /// <summary>
        /// Returns the XVI function type, a zero-filled 255-byte keycode buffer, and keyMask. In
        /// every branch keyMask equals the number of leading buffer bytes filled in: 1 for DPI and
        /// buttons, 2 for key combinations, 5 for XCLICK and 0 for off. Null means the code was
        /// empty, unassigned or not supported, which includes command 0x06.
        /// </summary>
        public static (byte funcType, byte[] keycode, byte keyMask)? ConvertItonCodeToXviButton(byte[] itonCode)
        {
            if (itonCode == null || itonCode.Length == 0)
                return null;

            byte[] keycode = new byte[5];
            // Shorter codes are right-aligned into five bytes with zeros in front, and longer ones
            // keep only their first five bytes. Example: {0x04, 0x08, 0x00} becomes {0, 0, 0x04,
            // 0x08, 0x00}, so byte 0 is zero, primaryCmd is 0x04, and bitmask 0x08 maps to
            // BUTTON_BACKWARD.
            int startIdx = 5 - itonCode.Length;
            if (startIdx < 0) startIdx = 0;

            Array.Copy(itonCode, 0, keycode, startIdx, Math.Min(itonCode.Length, 5));

            // Only a code of five or more bytes can reach this test or the two that follow with a
            // nonzero first byte, because shorter codes are zero-padded at the front.
            if (keycode[0] == 0xFF && keycode[1] == 0xFF)
                return null;

            if (keycode[0] == 0x08)
            {
                byte subCmd = keycode[2];
                byte[] keycodeArr = new byte[0xFF];

                // Sub-commands 0x03 and 0x04 both give DPI_CYCLE_UP, 0x0F turns the button off,
                // and any other value returns null.
                switch (subCmd)
                {
                    case 0x00: // DPI 升
                        keycodeArr[0] = DPI_STAGE_UP;
                        return (FUNC_DPI, keycodeArr, 0x01);
                    case 0x01: // DPI 降
                        keycodeArr[0] = DPI_STAGE_DOWN;
                        return (FUNC_DPI, keycodeArr, 0x01);
                    case 0x03:
                    case 0x04: // DPI 循环升
                        keycodeArr[0] = DPI_CYCLE_UP;
                        return (FUNC_DPI, keycodeArr, 0x01);
                    case 0x0F: // 关闭
                        return (FUNC_OFF, new byte[0xFF], 0);
                    default:
                        return null;
                }
            }
            else if (keycode[0] == 0x04 && keycode[1] == 0x01)
            {
                byte[] keycodeArr = new byte[0xFF];
                keycodeArr[0] = 0x01;
                keycodeArr[1] = 0x01;
                // A zero in byte 4 falls back to 2; result bytes 0, 1, 3 and 4 are always 1, 1, 0
                // and 100.
                keycodeArr[2] = (keycode[4] > 0) ? keycode[4] : (byte)0x02;
                keycodeArr[3] = 0x00;
                keycodeArr[4] = 100;
                return (FUNC_XCLICK, keycodeArr, 5);
            }
            else
            {
                byte primaryCmd = keycode[2];
                switch (primaryCmd)
                {
                    case 0x04: // 鼠标按键映射
                        {
                            byte btnBitmask = keycode[3];
                            byte xviBtnId = MapItonButtonBitmaskToXviButtonId(btnBitmask);
                            byte[] keycodeArr = new byte[0xFF];
                            keycodeArr[0] = xviBtnId;
                            return (FUNC_BUTTON_CODE, keycodeArr, 0x01);
                        }
                    case 0x02: // 键盘组合键映射
                        {
                            // The result puts the key first and the modifier second, the reverse
                            // of their order in the source bytes.
                            byte key = keycode[4];
                            byte modifier = keycode[3];
                            byte[] keycodeArr = new byte[0xFF];
                            keycodeArr[0] = key;
                            keycodeArr[1] = modifier;
                            return (FUNC_KEYBOARD_CODE, keycodeArr, 0x02);
                        }
                    case 0x0F: // 关闭按键
                        return (FUNC_OFF, new byte[0xFF], 0);
                    case 0x06: // 宏按键，暂不处理
                        return null;
                    default:
                        return null;
                }
            }
        }
        #endregion

        #region Utility Mappers
        /// <summary>
        /// Single-bit masks 0x01–0x10 map to ids 1–5, and 0x20 and 0x40 map to ids 8 and 9. Any
        /// other value, including one with several bits set, is returned unchanged as the id.
        /// </summary>
        public static byte MapItonButtonBitmaskToXviButtonId(byte itonBitmask)
        {
            switch (itonBitmask)
            {
                case 0x01: return BUTTON_LEFT;
                case 0x02: return BUTTON_RIGHT;
                case 0x04: return BUTTON_MIDDLE;
                case 0x08: return BUTTON_BACKWARD;
                case 0x10: return BUTTON_FORWARD;
                case 0x20: return 8; // 侧键1
                case 0x40: return 9; // 侧键2
                default: return itonBitmask;
            }
        }

        /// <summary>
        /// Ids 1–5 return themselves and every other id returns 0, so only the five standard
        /// buttons pass through.
        /// </summary>
        public static byte GetDefaultButtonId(byte buttonId)
        {
            switch (buttonId)
            {
                case BUTTON_LEFT: return BUTTON_LEFT;
                case BUTTON_RIGHT: return BUTTON_RIGHT;
                case BUTTON_MIDDLE: return BUTTON_MIDDLE;
                case BUTTON_BACKWARD: return BUTTON_BACKWARD;
                case BUTTON_FORWARD: return BUTTON_FORWARD;
                default: return 0x0;
            }
        }

        /// <summary>
        /// Id n in 1–5 maps to bit 1 shifted left by n−1, so id 3 gives 0x4. This reverses
        /// MapItonButtonBitmaskToXviButtonId for those five ids, and any other id gives 0.
        /// </summary>
        public static byte GetDefaultButtonBitmask(byte buttonId)
        {
            switch (buttonId)
            {
                case BUTTON_LEFT: return 0x1;
                case BUTTON_RIGHT: return 0x2;
                case BUTTON_MIDDLE: return 0x4;
                case BUTTON_BACKWARD: return 0x8;
                case BUTTON_FORWARD: return 0x10;
                default: return 0x0;
            }
        }

        /// <summary>
        /// Each listed key code sets one modifier bit and any other code gives 0, so OR-ing the
        /// results for several keys builds the combined modifier byte.
        /// </summary>
        public static byte GetModifierByte(int keyCode)
        {
            switch (keyCode)
            {
                case 0xA2: return MOD_L_CTRL;
                case 0xA0: return MOD_L_SHIFT;
                case 0xA4: return MOD_L_ALT;
                case 0x5B: return MOD_L_WIN;
                case 0xA3: return MOD_R_CTRL;
                case 0xA1: return MOD_R_SHIFT;
                case 0xA5: return MOD_R_ALT;
                case 0x5C: return MOD_R_WIN;
                default: return 0;
            }
        }

        /// <summary>
        /// Codes 0x01, 0x02, 0x04, 0x05 and 0x06 map to the five button bits; 0x03 and every other
        /// code return 0.
        /// </summary>
        public static byte GetMouseButtonBitmask(int keyCode)
        {
            switch (keyCode)
            {
                case 0x01: return MOUSE_BTN_LEFT;
                case 0x02: return MOUSE_BTN_RIGHT;
                case 0x04: return MOUSE_BTN_MIDDLE;
                case 0x05: return MOUSE_BTN_BACK;
                case 0x06: return MOUSE_BTN_FORWARD;
                default: return 0x00;
            }
        }

        /// <summary>
        /// Letters and digits are computed by offset. 'A' (0x41) gives 0x04 and 'Z' gives 0x1D. '1'
        /// (0x31) gives 0x1E and '9' gives 0x26, with '0' placed after them at 0x27. All other
        /// codes come from the table, and unlisted codes return 0.
        /// </summary>
        public static byte GetHidUsageId(int keyCode)
        {
            // 字母 A-Z (0x41-0x5A)
            if (keyCode >= 0x41 && keyCode <= 0x5A)
                return (byte)(0x04 + (keyCode - 0x41));

            // 数字 1-9 (0x31-0x39) 与 0 (0x30)
            if (keyCode >= 0x31 && keyCode <= 0x39) return (byte)(0x1E + (keyCode - 0x31));
            if (keyCode == 0x30) return 0x27;

            switch (keyCode)
            {
                // 基础控制键
                case 0x0D: return 0x28;
                case 0x1B: return 0x29;
                case 0x08: return 0x2A;
                case 0x09: return 0x2B;
                case 0x20: return 0x2C;

                // 标点符号
                case 0xBD: return 0x2D;
                case 0xBB: return 0x2E;
                case 0xDB: return 0x2F;
                case 0xDD: return 0x30;
                case 0xDC: return 0x31;
                case 0xC0: return 0x35;
                case 0xBA: return 0x33;
                case 0xDE: return 0x34;
                case 0xBC: return 0x36;
                case 0xBE: return 0x37;
                case 0xBF: return 0x38;
                case 0x14: return 0x39;

                // 功能键 F1-F12
                case 0x70: return 0x3A;
                case 0x71: return 0x3B;
                case 0x72: return 0x3C;
                case 0x73: return 0x3D;
                case 0x74: return 0x3E;
                case 0x75: return 0x3F;
                case 0x76: return 0x40;
                case 0x77: return 0x41;
                case 0x78: return 0x42;
                case 0x79: return 0x43;
                case 0x7A: return 0x44;
                case 0x7B: return 0x45;

                // 导航键组
                case 0x2C: return 0x46;
                case 0x91: return 0x47;
                case 0x13: return 0x48;
                case 0x2D: return 0x49;
                case 0x24: return 0x4A;
                case 0x21: return 0x4B;
                case 0x2E: return 0x4C;
                case 0x23: return 0x4D;
                case 0x22: return 0x4E;
                case 0x27: return 0x4F;
                case 0x25: return 0x50;
                case 0x28: return 0x51;
                case 0x26: return 0x52;

                // 小键盘 (Numpad)
                case 0x90: return 0x53;
                case 0x6F: return 0x54;
                case 0x6A: return 0x55;
                case 0x6D: return 0x56;
                case 0x6B: return 0x57;
                // Codes 0x61–0x69 map in order to 0x59–0x61, and 0x60 comes after them at 0x62,
                // the same zero-last order used for the digit row.
                case 0x61: return 0x59;
                case 0x62: return 0x5A;
                case 0x63: return 0x5B;
                case 0x64: return 0x5C;
                case 0x65: return 0x5D;
                case 0x66: return 0x5E;
                case 0x67: return 0x5F;
                case 0x68: return 0x60;
                case 0x69: return 0x61;
                case 0x60: return 0x62;
                case 0x6E: return 0x63;

                // 应用菜单键
                case 0x5D: return 0x65;
                default: return 0x00;
            }
        }
        #endregion

        #region Data Encoders

        /// <summary>
        /// Appends delay records to buffer. A delay up to 255 becomes 0x20 plus one byte, and a
        /// delay up to 65535 becomes 0x21 plus a big-endian 16-bit value. Longer delays emit full
        /// 0x21 FF FF records until the remainder fits. Example: 70000 writes 21 FF FF, leaving
        /// 4465 (0x1171), which is written as 21 11 71. A zero or negative delay adds nothing.
        /// </summary>
        public static void EncodeDelay(List<byte> buffer, int delayMs)
        {
            while (delayMs > 0)
            {
                if (delayMs <= 0xFF)
                {
                    buffer.Add(MACRO_EVT_DELAY_SHORT);
                    buffer.Add((byte)delayMs);
                    delayMs = 0;
                }
                else if (delayMs <= 0xFFFF)
                {
                    buffer.Add(MACRO_EVT_DELAY_LONG);
                    buffer.Add((byte)((delayMs >> 8) & 0xFF));
                    buffer.Add((byte)(delayMs & 0xFF));
                    delayMs = 0;
                }
                else
                {
                    buffer.Add(MACRO_EVT_DELAY_LONG);
                    buffer.Add(0xFF);
                    buffer.Add(0xFF);
                    delayMs -= 0xFFFF;
                }
            }
        }
        #endregion
    }
}
