/*
 * Gives each gamepad, mouse and keyboard key a byte code. Every member before L3D_UP takes the
 * previous value plus one, so adding, removing or moving any of them shifts the code of every
 * later member through M6.
 */
namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 手柄按键类型
    /// </summary>
    public enum GamepadKeyType : byte
    {
        /// <summary>
        /// 保留
        /// </summary>
        Default,
        /// <summary>
        /// A键
        /// </summary>
        A,
        /// <summary>
        /// B键
        /// </summary>
        B,
        /// <summary>
        /// X键
        /// </summary>
        X,
        /// <summary>
        /// Y键
        /// </summary>
        Y,
        /// <summary>
        /// L1键
        /// </summary>
        L1,
        /// <summary>
        /// R1键
        /// </summary>
        R1,
        /// <summary>
        /// L2键
        /// </summary>
        L2,
        /// <summary>
        /// R2键
        /// </summary>
        R2,
        /// <summary>
        /// BACK
        /// </summary>
        Select,
        /// <summary>
        /// START
        /// </summary>
        Start,
        /// <summary>
        /// L3键
        /// </summary>
        L3,
        /// <summary>
        /// R3键
        /// </summary>
        R3,
        /// <summary>
        /// 下
        /// </summary>
        Down,
        /// <summary>
        /// 上
        /// </summary>
        Up,
        /// <summary>
        /// 右
        /// </summary>
        Right,
        /// <summary>
        /// 左
        /// </summary>
        Left,
        /// <summary>
        /// HOME
        /// </summary>
        Home,
        /// <summary>
        /// L3D
        /// </summary>
        L3D,
        /// <summary>
        /// R3D
        /// </summary>
        R3D,
        /// <summary>
        /// Numbering continues without gaps from R3D = 19, so L4 is 20, F1 is 28, NUM1 is 40 and KQ
        /// is 50.
        /// </summary>
        L4,
        R4,
        L5,
        R5,
        MLB,
        MMB,
        MRB,
        MCUR,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12,
        NUM1,
        NUM2,
        NUM3,
        NUM4,
        NUM5,
        NUM6,
        NUM7,
        NUM8,
        NUM9,
        NUM0,
        KQ,
        KW,
        KE,
        KR,
        KT,
        KY,
        KU,
        KI,
        KO,
        KP,
        KA,
        KS,
        KD,
        KF,
        KG,
        KH,
        KJ,
        KK,
        KL,
        KZ,
        KX,
        KC,
        KV,
        KB,
        KN,
        KM,
        /// <summary>
        /// Counting on from KM = 75, ESC is 76 and RENTER ends the keyboard run at 91.
        /// </summary>
        ESC,
        TAB,
        CAPS,
        LSHIFT,
        LCTRL,
        LATL,
        SPACE,
        RALT,
        RCTRL,
        RSHIFT,
        LENTER,
        ARROW_UP,
        ARROW_DOWN,
        ARROW_LEFT,
        ARROW_RIGHT,
        RENTER,
        Sensor,
        Minus,
        Plus,
        Cap,
        Turbo,
        ML,
        MR,
        Mode,
        Fn,
        SL,
        SR,
        /// <summary>
        /// M1 to M6 take 103 through 108, the last implicit values.
        /// </summary>
        M1,
        M2,
        M3,
        M4,
        M5,
        M6,
        /// <summary>
        /// The explicit 111 leaves 109 and 110 unused and pins the eight direction members at 111
        /// to 118, so they keep their codes when earlier members change unless those grow past 110
        /// and produce duplicate values; the byte base type caps any code at 255.
        /// </summary>
        L3D_UP = 111,
        L3D_DOWN,
        L3D_LEFT,
        L3D_RIGHT,
        R3D_UP,
        R3D_DOWN,
        R3D_LEFT,
        R3D_RIGHT,
        /// <summary>
        /// Keys the shared controls and loader name that the members above lack. Their device codes are not
        /// known here, so they take the free codes after R3D_RIGHT (119 to 132) and clash with no
        /// key above. Minus2 and Plus2 are the device's second codes for Minus and Plus; FnCombo is
        /// its second code for Fn.
        /// </summary>
        Minus2,
        Plus2,
        Super1,
        Super2,
        Super3,
        Super4,
        Brightness,
        HotSwapMode,
        CoreReset,
        MouseWheelUp,
        MouseWheelDown,
        MouseWheelLeft,
        MouseWheelRight,
        FnCombo,
        // Names of GamepadSettingViewModel: keys the members above lack (M7/M8 take the codes after M6, the rest free codes), then aliases.
        M13, M14, M15, M16, G1, G2, G3, G4, HidC1 = 143, HidC2, Mouse, HidCount, M7 = 109, M8 = 110,
        Null = Default, Common = Default, SELECT = Select, RockerKeyL = L3, RockerKeyR = R3,
        RockerD = Down, RockerU = Up, RockerR = Right, RockerL = Left, D4 = Down, U4 = Up, JoyUp = Up, JoyDown = Down, JoyLeft = Left, JoyRight = Right,
        JoyLKey = ML, JoyRKey = MR, FB = ML, SP = MR, OMinus = Minus2, OPlus = Plus2,
        // Names the gamepad screens use for keys above.
        LB = L1, RB = R1, LT = L2, RT = R2, START = Start,
        // GamepadConfigViewModel's names (Rocker* by the loader's turbo list; RockerL3/R3 and *ROKER are the sticks).
        Disabled = Default, ArrowKeyUp = Up, ArrowKeyDown = Down, ArrowKeyLeft = Left, ArrowKeyRight = Right,
        PaddleM1 = M1, PaddleM2 = M2, PaddleM3 = M3, PaddleM4 = M4, RockerDown = Super1, RockerUp = Super2,
        RockerRight = Super3, RockerLeft = Super4, RockerL3 = L3D, RockerR3 = R3D, BACK = Select, LS = L3, RS = R3,
        DPAD_UP = Up, DPAD_DOWN = Down, DPAD_LEFT = Left, DPAD_RIGHT = Right, GUIDE = Home,
        LTrigger = L2, RTrigger = R2, LROKER = L3D, RROKER = R3D,
    }
}
