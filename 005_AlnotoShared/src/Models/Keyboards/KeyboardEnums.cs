/*
 * Keyboard key codes, layers, key function kinds, media and mouse keys, and lighting effects. A
 * normal key is its Windows virtual-key code (KeyboardKeyInput casts the code to this type).
 */
namespace Alnoto.Shared.Models.Keyboards;

public enum KeyboardNormalKeyType : byte
{
    UNSET = 0x00,
    KEY_Backspace = 0x08,
    KEY_TAB = 0x09,
    KEY_ENTER = 0x0D,
    /// <summary>
    /// Windows gives numpad Enter the same code as Enter; the key maps need it apart, so it takes
    /// 0x0E, a code Windows leaves unassigned.
    /// </summary>
    KEY_NUM_ENTER = 0x0E,
    KEY_PAUSE = 0x13,
    KEY_CAPSLOCK = 0x14,
    KEY_ESC = 0x1B,
    KEY_SPACEBAR = 0x20,
    KEY_PGUP = 0x21,
    KEY_PGDN = 0x22,
    KEY_END = 0x23,
    KEY_HOME = 0x24,
    KEY_LeftArrow = 0x25,
    KEY_UpArrow = 0x26,
    KEY_RightArrow = 0x27,
    KEY_DownArrow = 0x28,
    KEY_SNAPSHOT = 0x2C,
    KEY_INS = 0x2D,
    KEY_DEL = 0x2E,
    KEY_0 = 0x30,
    KEY_1,
    KEY_2,
    KEY_3,
    KEY_4,
    KEY_5,
    KEY_6,
    KEY_7,
    KEY_8,
    KEY_9,
    KEY_A = 0x41,
    KEY_B,
    KEY_C,
    KEY_D,
    KEY_E,
    KEY_F,
    KEY_G,
    KEY_H,
    KEY_I,
    KEY_J,
    KEY_K,
    KEY_L,
    KEY_M,
    KEY_N,
    KEY_O,
    KEY_P,
    KEY_Q,
    KEY_R,
    KEY_S,
    KEY_T,
    KEY_U,
    KEY_V,
    KEY_W,
    KEY_X,
    KEY_Y,
    KEY_Z,
    KEY_L_WIN = 0x5B,
    KEY_R_WIN = 0x5C,
    KEY_NUM_0 = 0x60,
    KEY_NUM_1,
    KEY_NUM_2,
    KEY_NUM_3,
    KEY_NUM_4,
    KEY_NUM_5,
    KEY_NUM_6,
    KEY_NUM_7,
    KEY_NUM_8,
    KEY_NUM_9,
    KEY_NUM_MUL = 0x6A,
    KEY_NUM_PLUS = 0x6B,
    KEY_NUM_MINUS = 0x6D,
    KEY_NUM_DOT = 0x6E,
    KEY_NUM_DIV = 0x6F,
    KEY_F1 = 0x70,
    KEY_F2,
    KEY_F3,
    KEY_F4,
    KEY_F5,
    KEY_F6,
    KEY_F7,
    KEY_F8,
    KEY_F9,
    KEY_F10,
    KEY_F11,
    KEY_F12,
    KEY_NUMLOCK = 0x90,
    KEY_SCRLOCK = 0x91,
    /// <summary>
    /// The FN keys have no virtual-key code; they take 0x97 and 0x98, codes Windows leaves
    /// unassigned.
    /// </summary>
    KEY_FN_1 = 0x97,
    KEY_FN_2 = 0x98,
    KEY_L_SHIFT = 0xA0,
    KEY_R_SHIFT = 0xA1,
    KEY_L_CTRL = 0xA2,
    KEY_R_CTRL = 0xA3,
    KEY_L_ALT = 0xA4,
    KEY_R_ALT = 0xA5,
    KEY_Semicolon = 0xBA,
    KEY_EqualSign = 0xBB,
    KEY_COMMA = 0xBC,
    KEY_Underscore = 0xBD,
    KEY_PERIOD = 0xBE,
    KEY_Interrogation = 0xBF,
    KEY_TILDE = 0xC0,
    KEY_L_Brackets = 0xDB,
    KEY_Slash = 0xDC,
    KEY_R_Brackets = 0xDD,
    KEY_Quotation = 0xDE
}

public enum KeyboardLayerType
{
    Default,
    Layer1,
    Layer2,
    Layer3
}

/// <summary>
/// 按键功能类型（键值的最低字节；7、8 为 FN 组合键）
/// </summary>
public enum KeyboardFuncKind : byte
{
    NormalKey,
    MediaKey,
    MacroKey,
    MouseKey,
    CustomKey
}

public enum KeyboardMediaKeyType : byte
{
    Play,
    Mute,
    Stop,
    Previous,
    Next,
    VolumeIncrease,
    VolumeDecrease,
    Browser,
    Calculator,
    Mail,
    Explore,
    Favorites
}

public enum KeyboardMouseKeyType : byte
{
    Left,
    Right,
    Middle,
    Backward,
    Forward
}

public enum KeyboardLightKind
{
    Constant,
    Breathing,
    RGB,
    Peristaltic,
    RGBDouble,
    RGBReverse,
    RGBRandom,
    RGBStar,
    RGBStarSnow,
    RGBWater,
    RGBFireworks,
    RGBCollision,
    RGBRainDrop,
    RGBRipple,
    Colorful,
    RGBDance,
    RGBMusic,
    NULL
}
