using System;

namespace Alnoto.Storage.Domain.Configs
{
    /// <summary>
    /// 键盘配置
    /// </summary>
    public class KeyboardConfig : Entity
    {
        /// <summary>
        /// 配置文件Id
        /// </summary>
        public Guid ConfigId { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 设备ID同步
        /// </summary>
        public Guid? CloudDeviceConfigId { get; set; }
        /// <summary>
        /// A
        /// </summary>
        public int KEY_A { get; set; }
        /// <summary>
        /// B
        /// </summary>
        public int KEY_B { get; set; }
        /// <summary>
        /// c
        /// </summary>
        public int KEY_C { get; set; }
        /// <summary>
        /// d
        /// </summary>
        public int KEY_D { get; set; }
        /// <summary>
        /// e
        /// </summary>
        public int KEY_E { get; set; }
        /// <summary>
        /// f
        /// </summary>
        public int KEY_F { get; set; }
        /// <summary>
        /// g
        /// </summary>
        public int KEY_G { get; set; }
        /// <summary>
        /// h
        /// </summary>
        public int KEY_H { get; set; }
        /// <summary>
        /// i
        /// </summary>
        public int KEY_I { get; set; }
        /// <summary>
        /// j
        /// </summary>
        public int KEY_J { get; set; }
        /// <summary>
        /// k
        /// </summary>
        public int KEY_K { get; set; }
        /// <summary>
        /// l
        /// </summary>
        public int KEY_L { get; set; }
        /// <summary>
        /// m
        /// </summary>
        public int KEY_M { get; set; }
        /// <summary>
        /// n
        /// </summary>
        public int KEY_N { get; set; }
        /// <summary>
        /// o
        /// </summary>
        public int KEY_O { get; set; }
        /// <summary>
        /// p
        /// </summary>
        public int KEY_P { get; set; }
        /// <summary>
        /// q
        /// </summary>
        public int KEY_Q { get; set; }
        /// <summary>
        /// R
        /// </summary>
        public int KEY_R { get; set; }
        /// <summary>
        /// s
        /// </summary>
        public int KEY_S { get; set; }
        /// <summary>
        /// t
        /// </summary>
        public int KEY_T { get; set; }
        /// <summary>
        /// u
        /// </summary>
        public int KEY_U { get; set; }
        /// <summary>
        /// v
        /// </summary>
        public int KEY_V { get; set; }
        /// <summary>
        /// w
        /// </summary>
        public int KEY_W { get; set; }
        /// <summary>
        /// x
        /// </summary>
        public int KEY_X { get; set; }
        /// <summary>
        /// y
        /// </summary>
        public int KEY_Y { get; set; }
        /// <summary>
        /// z
        /// </summary>
        public int KEY_Z { get; set; }
        /// <summary>
        /// ESC
        /// </summary>
        public int KEY_ESC { get; set; }
        /// <summary>
        /// tab
        /// </summary>
        public int KEY_TAB { get; set; }
        /// <summary>
        /// CAPSLOCK
        /// </summary>
        public int KEY_CAPSLOCK { get; set; }
        /// <summary>
        /// Backspace
        /// </summary>
        public int KEY_Backspace { get; set; }
        /// <summary>
        /// Enter
        /// </summary>
        public int KEY_ENTER { get; set; }
        /// <summary>
        /// Space Bar
        /// </summary>
        public int KEY_SPACEBAR { get; set; }
        /// <summary>
        /// Tilde ( `/~ ) on US QWERty
        /// </summary>
        public int KEY_TILDE { get; set; }
        /// <summary>
        /// Underscore ( -/_) on US QWERty
        /// </summary>
        public int KEY_Underscore { get; set; }
        /// <summary>
        /// Equal Sign ( =/+ ) on US QWERty
        /// </summary>
        public int KEY_EqualSign { get; set; }
        /// <summary>
        /// Left Bracket ( [/{ ) on US QWERty
        /// </summary>
        public int KEY_L_Brackets { get; set; }
        /// <summary>
        /// Right Bracket ( ]/} )
        /// </summary>
        public int KEY_R_Brackets { get; set; }
        /// <summary>
        /// Slash ( \/| )
        /// </summary>
        public int KEY_Slash { get; set; }
        /// <summary>
        /// Semicolon ( ;/:) on US QWERty
        /// </summary>
        public int KEY_Semicolon { get; set; }
        /// <summary>
        /// Quotation mark ( '/" ) on US QWERty
        /// </summary>
        public int KEY_Quotation { get; set; }
        /// <summary>
        /// Comma ( ,/<)
        /// </summary>
        public int KEY_COMMA { get; set; }
        /// <summary>
        /// Period (. />)
        /// </summary>
        public int KEY_PERIOD { get; set; }
        /// <summary>
        /// Question Mark ( //? ) on US QWERty
        /// </summary>
        public int KEY_Interrogation { get; set; }
        /// <summary>
        /// 1 ( 1/! ) on US QWERty
        /// </summary>
        public int KEY_1 { get; set; }
        /// <summary>
        /// 2 ( 2/@ ) on US QWERty
        /// </summary>
        public int KEY_2 { get; set; }
        /// <summary>
        /// 3 ( 3/# ) on US QWERty
        /// </summary>
        public int KEY_3 { get; set; }
        /// <summary>
        /// 4 ( 4/$ ) on US QWERty
        /// </summary>
        public int KEY_4 { get; set; }
        /// <summary>
        /// 5 ( 5/% ) on US QWERty
        /// </summary>
        public int KEY_5 { get; set; }
        /// <summary>
        /// 6 ( 6/^ ) on US QWERty
        /// </summary>
        public int KEY_6 { get; set; }
        /// <summary>
        /// 7 ( 7/& ) on US QWERty
        /// </summary>
        public int KEY_7 { get; set; }
        /// <summary>
        /// 8 ( 8/* ) on US QWERty
        /// </summary>
        public int KEY_8 { get; set; }
        /// <summary>
        /// 9 ( 9/( ) on US QWERty
        /// </summary>
        public int KEY_9 { get; set; }
        /// <summary>
        /// 0 ( 0/) ) on US QWERty
        /// </summary>
        public int KEY_0 { get; set; }
        /// <summary>
        /// 功能键F1
        /// </summary>
        public int KEY_F1 { get; set; }
        /// <summary>
        /// 功能键F2
        /// </summary>
        public int KEY_F2 { get; set; }
        /// <summary>
        /// 功能键F3
        /// </summary>
        public int KEY_F3 { get; set; }
        /// <summary>
        /// 功能键F4
        /// </summary>
        public int KEY_F4 { get; set; }
        /// <summary>
        /// 功能键F5
        /// </summary>
        public int KEY_F5 { get; set; }
        /// <summary>
        /// 功能键F6
        /// </summary>
        public int KEY_F6 { get; set; }
        /// <summary>
        /// 功能键F7
        /// </summary>
        public int KEY_F7 { get; set; }
        /// <summary>
        /// 功能键F8
        /// </summary>
        public int KEY_F8 { get; set; }
        /// <summary>
        /// 功能键F9
        /// </summary>
        public int KEY_F9 { get; set; }
        /// <summary>
        /// 功能键F10
        /// </summary>
        public int KEY_F10 { get; set; }
        /// <summary>
        /// 功能键F11
        /// </summary>
        public int KEY_F11 { get; set; }
        /// <summary>
        /// 功能键F12
        /// </summary>
        public int KEY_F12 { get; set; }
        /// <summary>
        /// 功能键F13
        /// </summary>
        public int KEY_F13 { get; set; }
        /// <summary>
        /// 功能键F14
        /// </summary>
        public int KEY_F14 { get; set; }
        /// <summary>
        /// 功能键F15
        /// </summary>
        public int KEY_F15 { get; set; }
        /// <summary>
        /// Print  Screen
        /// </summary>
        public int KEY_SNAPSHOT { get; set; }
        /// <summary>
        /// 	ScrollLock
        /// </summary>
        public int KEY_SCRLOCK { get; set; }
        /// <summary>
        /// 	Pause
        /// </summary>
        public int KEY_PAUSE { get; set; }
        /// <summary>
        /// 	Insert
        /// </summary>
        public int KEY_INS { get; set; }
        /// <summary>
        /// 	Home
        /// </summary>
        public int KEY_HOME { get; set; }
        /// <summary>
        /// 	Page Up
        /// </summary>
        public int KEY_PGUP { get; set; }
        /// <summary>
        /// 	Delete
        /// </summary>
        public int KEY_DEL { get; set; }
        /// <summary>
        /// 	End
        /// </summary>
        public int KEY_END { get; set; }
        /// <summary>
        /// 	Page Down
        /// </summary>
        public int KEY_PGDN { get; set; }
        /// <summary>
        /// 	Right Arrow
        /// </summary>
        public int KEY_RightArrow { get; set; }
        /// <summary>
        /// 	Left Arrow
        /// </summary>
        public int KEY_LeftArrow { get; set; }
        /// <summary>
        /// 	Down Arrow
        /// </summary>
        public int KEY_DownArrow { get; set; }
        /// <summary>
        /// 	Up Arrow
        /// </summary>
        public int KEY_UpArrow { get; set; }
        /// <summary>
        /// 	Num Lock
        /// </summary>
        public int KEY_NUMLOCK { get; set; }
        /// <summary>
        /// 	Keypad /
        /// </summary>
        public int KEY_NUM_DIV { get; set; }
        /// <summary>
        /// 	Keypad *
        /// </summary>
        public int KEY_NUM_MUL { get; set; }
        /// <summary>
        /// 	Keypad -
        /// </summary>
        public int KEY_NUM_MINUS { get; set; }
        /// <summary>
        /// 	Keypad +
        /// </summary>
        public int KEY_NUM_PLUS { get; set; }
        /// <summary>
        /// 	Keypad Enter
        /// </summary>
        public int KEY_NUM_ENTER { get; set; }
        /// <summary>
        /// 	Keypad .
        /// </summary>
        public int KEY_NUM_DOT { get; set; }
        /// <summary>
        /// 	Keypad 1
        /// </summary>
        public int KEY_NUM_1 { get; set; }
        /// <summary>
        /// 	Keypad 2
        /// </summary>
        public int KEY_NUM_2 { get; set; }
        /// <summary>
        /// 	Keypad 3
        /// </summary>
        public int KEY_NUM_3 { get; set; }
        /// <summary>
        /// 	Keypad  4
        /// </summary>
        public int KEY_NUM_4 { get; set; }
        /// <summary>
        /// 	Keypad  5
        /// </summary>
        public int KEY_NUM_5 { get; set; }
        /// <summary>
        /// 	Keypad  6
        /// </summary>
        public int KEY_NUM_6 { get; set; }
        /// <summary>
        /// 	Keypad  7
        /// </summary>
        public int KEY_NUM_7 { get; set; }
        /// <summary>
        /// 	Keypad  8
        /// </summary>
        public int KEY_NUM_8 { get; set; }
        /// <summary>
        /// 	Keypad  9
        /// </summary>
        public int KEY_NUM_9 { get; set; }
        /// <summary>
        /// 	Keypad  0
        /// </summary>
        public int KEY_NUM_0 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE29 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE42 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE45 { get; set; }
        /// <summary>
        /// 	Application ( Windows menu )
        /// </summary>
        public int KEY_APP { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE107 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE56 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE133 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE14 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE132 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE131 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE151 { get; set; }
        /// <summary>
        /// 自定义
        /// </summary>
        public int KEY_CODE150 { get; set; }
        /// <summary>
        /// 左边CTRL
        /// </summary>
        public int KEY_L_CTRL { get; set; }
        /// <summary>
        /// 左边shift
        /// </summary>
        public int KEY_L_SHIFT { get; set; }
        /// <summary>
        /// 左边alt
        /// </summary>
        public int KEY_L_ALT { get; set; }
        /// <summary>
        /// 	左边WIN
        /// </summary>
        public int KEY_L_WIN { get; set; }
        /// <summary>
        /// 右边ctrl
        /// </summary>
        public int KEY_R_CTRL { get; set; }
        /// <summary>
        /// 右边shift
        /// </summary>
        public int KEY_R_SHIFT { get; set; }
        /// <summary>
        /// 右边alt
        /// </summary>
        public int KEY_R_ALT { get; set; }
        /// <summary>
        /// 右边WIN
        /// </summary>
        public int KEY_R_WIN { get; set; }

        /// <summary>
        /// 键盘RGB灯光模式: 1-单色 2-循环 3-独立
        /// </summary>
        public int KeyboardLightKind { get; set; }

        /// <summary>
        /// RGB灯光亮度：0-静, 1-低, 2-中, 3-高
        /// </summary>
        public int LightBrightness { get; set; }

        /// <summary>
        /// RGB灯光速度：0-全亮, 1-慢, 2-中, 3-快
        /// </summary>
        public int LightSpeed { get; set; }

        /// <summary>
        /// RGB灯光颜色
        /// </summary>
        public string LightColor { get; set; }

        /// <summary>
        /// 是否为彩色模式
        /// </summary>
        public bool IsColorful { get; set; }
        /// <summary>
        /// 触发时间
        /// </summary>
        public int TapTime { get; set; }
        /// <summary>
        /// 消抖值
        /// </summary>
        public int Debounce { get; set; }

        /// <summary>
        /// 休眠时间(分钟)
        /// </summary>
        public int SleepTime { get; set; } = 10;

        // ===== 硬件版本优先同步相关字段 =====

        /// <summary>
        /// 硬件同步时间（键盘特有：优先硬件）
        /// </summary>
        public DateTime? HardwareSyncTime { get; set; }

        /// <summary>
        /// 硬件版本哈希
        /// </summary>
        public string HardwareVersionHash { get; set; }

        /// <summary>
        /// 是否需要同步到硬件
        /// </summary>
        public bool NeedHardwareSync { get; set; }
    }
}
