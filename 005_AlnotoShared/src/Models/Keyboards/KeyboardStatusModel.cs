/*
 * Keeps one integer per keyboard key in a flat set of fields, and the MVVM toolkit's source
 * generator turns each field into a public property whose setter raises change notifications.
 * Bound views therefore refresh whenever a key's value is assigned. The class must stay partial
 * because the generated properties are added in another part of it. Callers must write through
 * those properties, not the fields, or no notification fires. No member depends on another, so
 * values may be set in any order, and every key reads 0 until it is first assigned.
 */
#region

using CommunityToolkit.Mvvm.ComponentModel;

#endregion

namespace Alnoto.Shared.Models.Keyboards;

public partial class KeyboardStatusModel : ObservableObject
{
    #region Field

    /// <summary>
    /// The generator drops the leading underscore, so this field becomes the property KEY_A, and
    /// bindings and code must use that name. The setter skips notification when the new value
    /// equals the old one, so assigning 5 twice in a row raises PropertyChanged only once.
    /// </summary>
    [ObservableProperty] private int _KEY_A;
    [ObservableProperty] private int _KEY_B;
    [ObservableProperty] private int _KEY_C;
    [ObservableProperty] private int _KEY_D;
    [ObservableProperty] private int _KEY_E;
    [ObservableProperty] private int _KEY_F;
    [ObservableProperty] private int _KEY_G;
    [ObservableProperty] private int _KEY_H;
    [ObservableProperty] private int _KEY_I;
    [ObservableProperty] private int _KEY_J;
    [ObservableProperty] private int _KEY_K;
    [ObservableProperty] private int _KEY_L;
    [ObservableProperty] private int _KEY_M;
    [ObservableProperty] private int _KEY_N;
    [ObservableProperty] private int _KEY_O;
    [ObservableProperty] private int _KEY_P;
    [ObservableProperty] private int _KEY_Q;
    [ObservableProperty] private int _KEY_R;
    [ObservableProperty] private int _KEY_S;
    [ObservableProperty] private int _KEY_T;
    [ObservableProperty] private int _KEY_U;
    [ObservableProperty] private int _KEY_V;
    [ObservableProperty] private int _KEY_W;
    [ObservableProperty] private int _KEY_X;
    [ObservableProperty] private int _KEY_Y;
    [ObservableProperty] private int _KEY_Z;
    [ObservableProperty] private int _KEY_ESC;
    [ObservableProperty] private int _KEY_TAB;
    [ObservableProperty] private int _KEY_CAPSLOCK;
    /// <summary>
    /// Generated names keep the field's casing, so this one becomes KEY_Backspace, not
    /// KEY_BACKSPACE. A binding spelled any other way shows nothing, and no compile error warns
    /// about it.
    /// </summary>
    [ObservableProperty] private int _KEY_Backspace;
    [ObservableProperty] private int _KEY_ENTER;
    [ObservableProperty] private int _KEY_SPACEBAR;
    [ObservableProperty] private int _KEY_TILDE;
    [ObservableProperty] private int _KEY_Underscore;
    [ObservableProperty] private int _KEY_EqualSign;
    [ObservableProperty] private int _KEY_L_Brackets;
    [ObservableProperty] private int _KEY_R_Brackets;
    [ObservableProperty] private int _KEY_Slash;
    [ObservableProperty] private int _KEY_Semicolon;
    [ObservableProperty] private int _KEY_Quotation;
    [ObservableProperty] private int _KEY_COMMA;
    [ObservableProperty] private int _KEY_PERIOD;
    [ObservableProperty] private int _KEY_Interrogation;
    /// <summary>
    /// These digit fields are separate from the numeric-pad fields further down, so setting KEY_1
    /// leaves KEY_NUM_1 unchanged.
    /// </summary>
    [ObservableProperty] private int _KEY_1;
    [ObservableProperty] private int _KEY_2;
    [ObservableProperty] private int _KEY_3;
    [ObservableProperty] private int _KEY_4;
    [ObservableProperty] private int _KEY_5;
    [ObservableProperty] private int _KEY_6;
    [ObservableProperty] private int _KEY_7;
    [ObservableProperty] private int _KEY_8;
    [ObservableProperty] private int _KEY_9;
    [ObservableProperty] private int _KEY_0;
    [ObservableProperty] private int _KEY_F1;
    [ObservableProperty] private int _KEY_F2;
    [ObservableProperty] private int _KEY_F3;
    [ObservableProperty] private int _KEY_F4;
    [ObservableProperty] private int _KEY_F5;
    [ObservableProperty] private int _KEY_F6;
    [ObservableProperty] private int _KEY_F7;
    [ObservableProperty] private int _KEY_F8;
    [ObservableProperty] private int _KEY_F9;
    [ObservableProperty] private int _KEY_F10;
    [ObservableProperty] private int _KEY_F11;
    [ObservableProperty] private int _KEY_F12;
    [ObservableProperty] private int _KEY_F13;
    [ObservableProperty] private int _KEY_F14;
    [ObservableProperty] private int _KEY_F15;
    [ObservableProperty] private int _KEY_SNAPSHOT;
    [ObservableProperty] private int _KEY_SCRLOCK;
    [ObservableProperty] private int _KEY_PAUSE;
    [ObservableProperty] private int _KEY_INS;
    [ObservableProperty] private int _KEY_HOME;
    [ObservableProperty] private int _KEY_PGUP;
    [ObservableProperty] private int _KEY_DEL;
    [ObservableProperty] private int _KEY_END;
    [ObservableProperty] private int _KEY_PGDN;
    [ObservableProperty] private int _KEY_RightArrow;
    [ObservableProperty] private int _KEY_LeftArrow;
    [ObservableProperty] private int _KEY_DownArrow;
    [ObservableProperty] private int _KEY_UpArrow;
    /// <summary>
    /// Like every field here, this is an int with no initializer, so a screen bound before any
    /// update shows 0 for this key.
    /// </summary>
    [ObservableProperty] private int _KEY_NUMLOCK;
    [ObservableProperty] private int _KEY_NUM_DIV;
    [ObservableProperty] private int _KEY_NUM_MUL;
    [ObservableProperty] private int _KEY_NUM_MINUS;
    [ObservableProperty] private int _KEY_NUM_PLUS;
    [ObservableProperty] private int _KEY_NUM_ENTER;
    [ObservableProperty] private int _KEY_NUM_DOT;
    [ObservableProperty] private int _KEY_NUM_1;
    [ObservableProperty] private int _KEY_NUM_2;
    [ObservableProperty] private int _KEY_NUM_3;
    [ObservableProperty] private int _KEY_NUM_4;
    [ObservableProperty] private int _KEY_NUM_5;
    [ObservableProperty] private int _KEY_NUM_6;
    [ObservableProperty] private int _KEY_NUM_7;
    [ObservableProperty] private int _KEY_NUM_8;
    [ObservableProperty] private int _KEY_NUM_9;
    [ObservableProperty] private int _KEY_NUM_0;
    /// <summary>
    /// These fields are named only by a code number, and their properties, such as KEY_CODE29,
    /// behave exactly like the named keys.
    /// </summary>
    [ObservableProperty] private int _KEY_CODE29;
    [ObservableProperty] private int _KEY_CODE42;
    [ObservableProperty] private int _KEY_CODE45;
    [ObservableProperty] private int _KEY_APP;
    [ObservableProperty] private int _KEY_CODE107;
    [ObservableProperty] private int _KEY_CODE56;
    [ObservableProperty] private int _KEY_CODE133;
    [ObservableProperty] private int _KEY_CODE14;
    [ObservableProperty] private int _KEY_CODE132;
    [ObservableProperty] private int _KEY_CODE131;
    [ObservableProperty] private int _KEY_CODE151;
    [ObservableProperty] private int _KEY_CODE150;
    /// <summary>
    /// Left and right modifiers have separate fields, so a value set on KEY_L_CTRL leaves
    /// KEY_R_CTRL unchanged.
    /// </summary>
    [ObservableProperty] private int _KEY_L_CTRL;
    [ObservableProperty] private int _KEY_L_SHIFT;
    [ObservableProperty] private int _KEY_L_ALT;
    [ObservableProperty] private int _KEY_L_WIN;
    [ObservableProperty] private int _KEY_R_CTRL;
    [ObservableProperty] private int _KEY_R_SHIFT;
    [ObservableProperty] private int _KEY_R_ALT;
    /// <summary>
    /// Adding a key means adding one more attributed field in this block. Renaming a field renames
    /// its generated property and breaks any binding that still uses the old name.
    /// </summary>
    [ObservableProperty] private int _KEY_R_WIN;

    #endregion Field
}
