/*
 * Holds one integer status per keyboard key, one auto-property each, with no logic of its own, so
 * any code that reads or sets a key's availability does so by property name. Every property
 * follows the status convention given on KEY_A. None has an initializer, so a new instance starts
 * with every key at 0, which is neither of those two codes, until a caller assigns one.
 */
namespace Alnoto.Storage.Domain.Configs
{
    /// <summary>
    /// 按键值
    /// </summary>
    public class KeyboardKeyStatus
    {

        // 按键状态 1为可以设置 2为已作文字或宏配置
        public int KEY_A { get; set; }

        /// <summary>
        /// Letter keys KEY_B through KEY_Z each carry their own status, so marking one letter as
        /// used for text or a macro leaves the others unchanged.
        /// </summary>
        public int KEY_B { get; set; }

        public int KEY_C { get; set; }

        public int KEY_D { get; set; }

        public int KEY_E { get; set; }

        public int KEY_F { get; set; }

        public int KEY_G { get; set; }

        public int KEY_H { get; set; }

        public int KEY_I { get; set; }

        public int KEY_J { get; set; }

        public int KEY_K { get; set; }

        public int KEY_L { get; set; }

        public int KEY_M { get; set; }

        public int KEY_N { get; set; }

        public int KEY_O { get; set; }

        public int KEY_P { get; set; }

        public int KEY_Q { get; set; }

        public int KEY_R { get; set; }

        public int KEY_S { get; set; }

        public int KEY_T { get; set; }

        public int KEY_U { get; set; }

        public int KEY_V { get; set; }

        public int KEY_W { get; set; }

        public int KEY_X { get; set; }

        public int KEY_Y { get; set; }

        public int KEY_Z { get; set; }

        /// <summary>
        /// Editing and whitespace keys are each tracked separately from the letters, and a value
        /// here reflects only that one key.
        /// </summary>
        public int KEY_ESC { get; set; }

        public int KEY_TAB { get; set; }

        public int KEY_CAPSLOCK { get; set; }

        public int KEY_Backspace { get; set; }

        public int KEY_ENTER { get; set; }

        public int KEY_SPACEBAR { get; set; }

        /// <summary>
        /// Punctuation keys are stored under the names used here, so any lookup by key name must
        /// match these property names exactly, casing included.
        /// </summary>
        public int KEY_TILDE { get; set; }

        public int KEY_Underscore { get; set; }

        public int KEY_EqualSign { get; set; }

        public int KEY_L_Brackets { get; set; }

        public int KEY_R_Brackets { get; set; }

        public int KEY_Slash { get; set; }

        public int KEY_Semicolon { get; set; }

        public int KEY_Quotation { get; set; }

        public int KEY_COMMA { get; set; }

        public int KEY_PERIOD { get; set; }

        public int KEY_Interrogation { get; set; }

        /// <summary>
        /// Top-row digit keys are separate properties from the numeric keypad digits further down,
        /// so KEY_1 and KEY_NUM_1 hold independent statuses.
        /// </summary>
        public int KEY_1 { get; set; }

        public int KEY_2 { get; set; }

        public int KEY_3 { get; set; }

        public int KEY_4 { get; set; }

        public int KEY_5 { get; set; }

        public int KEY_6 { get; set; }

        public int KEY_7 { get; set; }

        public int KEY_8 { get; set; }

        public int KEY_9 { get; set; }

        public int KEY_0 { get; set; }

        /// <summary>
        /// Function keys run from KEY_F1 to KEY_F15, and a key outside that range has no property,
        /// so no status can be stored for it.
        /// </summary>
        public int KEY_F1 { get; set; }

        public int KEY_F2 { get; set; }

        public int KEY_F3 { get; set; }

        public int KEY_F4 { get; set; }

        public int KEY_F5 { get; set; }

        public int KEY_F6 { get; set; }

        public int KEY_F7 { get; set; }

        public int KEY_F8 { get; set; }

        public int KEY_F9 { get; set; }

        public int KEY_F10 { get; set; }

        public int KEY_F11 { get; set; }

        public int KEY_F12 { get; set; }

        public int KEY_F13 { get; set; }

        public int KEY_F14 { get; set; }

        public int KEY_F15 { get; set; }

        /// <summary>
        /// Navigation and system keys, including the four arrow keys, each have their own status.
        /// </summary>
        public int KEY_SNAPSHOT { get; set; }

        public int KEY_SCRLOCK { get; set; }

        public int KEY_PAUSE { get; set; }

        public int KEY_INS { get; set; }

        public int KEY_HOME { get; set; }

        public int KEY_PGUP { get; set; }

        public int KEY_DEL { get; set; }

        public int KEY_END { get; set; }

        public int KEY_PGDN { get; set; }

        public int KEY_RightArrow { get; set; }

        public int KEY_LeftArrow { get; set; }

        public int KEY_DownArrow { get; set; }

        public int KEY_UpArrow { get; set; }

        /// <summary>
        /// Numeric keypad keys are kept apart from the main-row digits and operators.
        /// </summary>
        public int KEY_NUMLOCK { get; set; }

        public int KEY_NUM_DIV { get; set; }

        public int KEY_NUM_MUL { get; set; }

        public int KEY_NUM_MINUS { get; set; }

        public int KEY_NUM_PLUS { get; set; }

        public int KEY_NUM_ENTER { get; set; }

        public int KEY_NUM_DOT { get; set; }

        public int KEY_NUM_1 { get; set; }

        public int KEY_NUM_2 { get; set; }

        public int KEY_NUM_3 { get; set; }

        public int KEY_NUM_4 { get; set; }

        public int KEY_NUM_5 { get; set; }

        public int KEY_NUM_6 { get; set; }

        public int KEY_NUM_7 { get; set; }

        public int KEY_NUM_8 { get; set; }

        public int KEY_NUM_9 { get; set; }

        public int KEY_NUM_0 { get; set; }

        /// <summary>
        /// These code-numbered keys hold a status exactly like every other key.
        /// </summary>
        public int KEY_CODE29 { get; set; }

        public int KEY_CODE42 { get; set; }

        public int KEY_CODE45 { get; set; }

        public int KEY_APP { get; set; }

        public int KEY_CODE107 { get; set; }

        public int KEY_CODE56 { get; set; }

        public int KEY_CODE133 { get; set; }

        public int KEY_CODE14 { get; set; }

        public int KEY_CODE132 { get; set; }

        public int KEY_CODE131 { get; set; }

        public int KEY_CODE151 { get; set; }

        public int KEY_CODE150 { get; set; }

        /// <summary>
        /// Left and right modifiers are separate properties, so the same modifier can be free on
        /// one side and already assigned on the other.
        /// </summary>
        public int KEY_L_CTRL { get; set; }

        public int KEY_L_SHIFT { get; set; }

        public int KEY_L_ALT { get; set; }

        public int KEY_L_WIN { get; set; }

        public int KEY_R_CTRL { get; set; }

        public int KEY_R_SHIFT { get; set; }

        public int KEY_R_ALT { get; set; }

        public int KEY_R_WIN { get; set; }
    }
}
