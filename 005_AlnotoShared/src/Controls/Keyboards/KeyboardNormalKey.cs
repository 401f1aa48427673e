/*
 * Shows what a keyboard key is bound to on a given layer. KeyData holds the binding packed into
 * one int; whenever it changes, the callback unpacks its bytes, sets IsChanged by the layer rules
 * and, when changed, fills CurrentKeyText from the shared name maps by function kind.
 * KeyboardLayer and KeyValue are read by the callback but do not trigger it, so they must be set
 * before KeyData for the result to reflect them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Alnoto.Shared.Data;
using Alnoto.Shared.Helpers.Device;
using Alnoto.Shared.Models.Keyboards;

namespace Alnoto.Shared.Controls.Keyboards
{
    public class KeyboardNormalKey : ToggleButton
    {
        #region 依赖属性
        public static readonly DependencyProperty KeyValueProperty = DependencyProperty.Register(
            nameof(KeyValue),
            typeof(KeyboardNormalKeyType),
            typeof(KeyboardNormalKey),
            new PropertyMetadata(KeyboardNormalKeyType.UNSET)
        );
        /// <summary>
        /// The only property with a change callback; setting KeyData to its current value does not
        /// re-run the decoding.
        /// </summary>
        public static readonly DependencyProperty KeyDataProperty = DependencyProperty.Register(
            nameof(KeyData),
            typeof(int),
            typeof(KeyboardNormalKey),
            new PropertyMetadata(0, OnKeyDataChangedCallback)
        );
        public static readonly DependencyProperty KeyboardLayerProperty = DependencyProperty.Register(
            nameof(KeyboardLayer),
            typeof(KeyboardLayerType),
            typeof(KeyboardNormalKey),
            new PropertyMetadata(KeyboardLayerType.Default)
        );
        public static readonly DependencyProperty IsChangedProperty = DependencyProperty.Register(
            nameof(IsChanged),
            typeof(bool),
            typeof(KeyboardNormalKey),
            new PropertyMetadata(false)
        );
        public static readonly DependencyProperty PrimaryTextProperty = DependencyProperty.Register(
            nameof(PrimaryText),
            typeof(string),
            typeof(KeyboardNormalKey)
        );
        public static readonly DependencyProperty SecondaryTextProperty =
            DependencyProperty.Register(
                nameof(SecondaryText),
                typeof(string),
                typeof(KeyboardNormalKey)
            );
        /// <summary>
        /// Holds whatever the callback last wrote; kinds it cannot name leave it as it was.
        /// </summary>
        public static readonly DependencyProperty CurrentKeyTextProperty =
            DependencyProperty.Register(
                nameof(CurrentKeyText),
                typeof(string),
                typeof(KeyboardNormalKey)
            );
        #endregion

        static KeyboardNormalKey()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(KeyboardNormalKey),
                new FrameworkPropertyMetadata(typeof(KeyboardNormalKey))
            );
        }

        #region 赋值逻辑
        private static void OnKeyDataChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (d is not KeyboardNormalKey sender)
                return;

            // -2 disables the key and skips all decoding, so IsChanged and CurrentKeyText keep
            // their earlier values. Any other value after -2 enables the key again.
            if (sender.KeyData == -2)
            {
                d.SetCurrentValue(IsEnabledProperty, false);
                return;
            }
            if ((int)e.OldValue == -2)
                d.SetCurrentValue(IsEnabledProperty, true);

            // On a little-endian machine the reversal puts the highest byte first: KeyData
            // 0x11223344 gives kd = 11, 22, 33, 44, so kd[0] is the top byte and kd[3] the lowest,
            // while kdIntValue reads them back as 0x44332211.
            var kd = BitConverter.GetBytes(sender.KeyData);
            Array.Reverse(kd);
            var kdIntValue = BitConverter.ToInt32(kd, 0);
            switch (sender.KeyboardLayer)
            {
                // 按键设计不用判断是否可以更改
                case KeyboardLayerType.Default:
                    // Zero means no binding on the default layer, so the key shows as unchanged
                    // with no bound text.
                    if (sender.KeyData == 0)
                    {
                        d.SetCurrentValue(IsChangedProperty, false);
                        d.SetCurrentValue(CurrentKeyTextProperty, null);
                        return;
                    }

                    var newData = (KeyboardNormalKeyType)kdIntValue;
                    // Compares the byte-swapped value with the key's own value; isDifferent is true
                    // when they differ, so data whose swapped value equals KeyValue counts as
                    // unchanged.
                    var isDifferent = sender.KeyValue != newData; //不同 -> 允许互相绑定

                    d.SetCurrentValue(IsChangedProperty, isDifferent);
                    break;
                case KeyboardLayerType.Layer1:
                case KeyboardLayerType.Layer2:
                case KeyboardLayerType.Layer3:
                    // On the other layers any nonzero data counts as a change, with no comparison
                    // against the key's own value.
                    d.SetCurrentValue(IsChangedProperty, sender.KeyData != 0);
                    break;
            }

            // Only the default layer's zero case clears CurrentKeyText; an unchanged key on
            // another layer keeps its previous text.
            if (!sender.IsChanged)
                return;

            // kd[2] is parsed into a list of key types here; for mouse bindings the same byte is
            // read as the mouse key instead.
            var keyModifiers = KeyboardDeviceHelper.ParseKeyCombination(kd[2]);
            var keyCode = (KeyboardNormalKeyType)kd[0];
            // The lowest byte selects the function kind, which decides how the other bytes are
            // read.
            var funcKind = (KeyboardFuncKind)kd[3];
            switch (funcKind)
            {
                case KeyboardFuncKind.NormalKey:
                    // The main key goes after the modifiers, so the joined text lists modifiers
                    // first and ends with the key; UNSET adds nothing.
                    if (keyCode != KeyboardNormalKeyType.UNSET)
                        keyModifiers.Add(keyCode);
                    // No modifiers and no main key leaves the text unchanged.
                    if (keyModifiers.Count == 0)
                        break;

                    var nameMap = DeviceData.Keyboard.NormalKeyNameMap;
                    // Keys without a name in the map are dropped instead of failing the lookup.
                    var values = keyModifiers
                        .Where(key => nameMap.ContainsKey(key))
                        .Select(key => nameMap[key]);

                    var currentText = string.Join("+", values);
                    d.SetCurrentValue(CurrentKeyTextProperty, currentText);
                    break;
                case KeyboardFuncKind.MediaKey:
                    // kd[1] holds the media key; an unknown one leaves the text unchanged.
                    var mediaKey = (KeyboardMediaKeyType)kd[1];
                    if (DeviceData.Keyboard.MediaKeyNameMap.TryGetValue(mediaKey, out string value))
                        d.SetCurrentValue(CurrentKeyTextProperty, value);
                    break;
                case KeyboardFuncKind.MacroKey:
                    d.SetCurrentValue(CurrentKeyTextProperty, "宏");
                    break;
                case KeyboardFuncKind.MouseKey:
                    var mouseKey = (KeyboardMouseKeyType)kd[2];
                    if (
                        DeviceData.Keyboard.MouseKeyNameMap.TryGetValue(
                            mouseKey,
                            out var mouseKeyName
                        )
                    )
                    {
                        d.SetCurrentValue(CurrentKeyTextProperty, mouseKeyName);
                    }
                    break;
                case KeyboardFuncKind.CustomKey:
                    // Custom bindings leave the text as it was.
                    break;
                default:
                    // Raw kind bytes 7 and 8 fall through to here and are looked up by the whole
                    // byte-swapped value rather than by single bytes.
                    if (kd[3] == 7 || kd[3] == 8) //Timer2、Warning
                    {
                        if (
                            DeviceData.Keyboard.KeyboardFnKeyMap.TryGetValue(
                                kdIntValue,
                                out var keyboardFnName
                            )
                        )
                        {
                            d.SetCurrentValue(CurrentKeyTextProperty, keyboardFnName);
                        }
                    }
                    break;
            }
        }
        #endregion

        #region 属性
        public KeyboardNormalKeyType KeyValue
        {
            get { return (KeyboardNormalKeyType)GetValue(KeyValueProperty); }
            set { SetValue(KeyValueProperty, value); }
        }

        public int KeyData
        {
            get { return (int)GetValue(KeyDataProperty); }
            set { SetValue(KeyDataProperty, value); }
        }

        public KeyboardLayerType KeyboardLayer
        {
            get { return (KeyboardLayerType)GetValue(KeyboardLayerProperty); }
            set { SetValue(KeyboardLayerProperty, value); }
        }

        public bool IsChanged
        {
            get { return (bool)GetValue(IsChangedProperty); }
            set { SetValue(IsChangedProperty, value); }
        }

        public string PrimaryText
        {
            get { return (string)GetValue(PrimaryTextProperty); }
            set { SetValue(PrimaryTextProperty, value); }
        }

        public string SecondaryText
        {
            get { return (string)GetValue(SecondaryTextProperty); }
            set { SetValue(SecondaryTextProperty, value); }
        }

        public string CurrentKeyText
        {
            get { return (string)GetValue(CurrentKeyTextProperty); }
            set { SetValue(CurrentKeyTextProperty, value); }
        }
        #endregion
    }
}
