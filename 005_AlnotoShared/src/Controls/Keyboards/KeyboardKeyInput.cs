/*
 * Read-only text box that captures one key press and stores it as a virtual-key code with its
 * display name. An accepted press is looked up in the shared key-name map, written to Text and
 * KeyCode, then announced by the bubbling KeyCodeChanged event; setting KeyCode from a binding
 * only runs the change callback, which refreshes Text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Alnoto.Shared.Data;
using Alnoto.Shared.Models.Keyboards;

namespace Alnoto.Shared.Controls.Keyboards
{
    public class KeyboardKeyInput : TextBox
    {
        /// <summary>
        /// Raised only after a user key press is accepted, never when KeyCode is set from code or a
        /// binding.
        /// </summary>
        public static readonly RoutedEvent KeyCodeChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(KeyCodeChanged),
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(KeyboardKeyInput)
        );
        public static readonly DependencyProperty KeyCodeProperty = DependencyProperty.Register(
            nameof(KeyCode),
            typeof(int),
            typeof(KeyboardKeyInput),
            new PropertyMetadata(-1, OnKeyCodeChangedCallback)
        );

        public event RoutedEventHandler KeyCodeChanged
        {
            add { AddHandler(KeyCodeChangedEvent, value); }
            remove { RemoveHandler(KeyCodeChangedEvent, value); }
        }

        static KeyboardKeyInput()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(KeyboardKeyInput),
                new FrameworkPropertyMetadata(typeof(KeyboardKeyInput))
            );
        }

        public int KeyCode
        {
            get { return (int)GetValue(KeyCodeProperty); }
            set { SetValue(KeyCodeProperty, value); }
        }

        private static void OnKeyCodeChangedCallback(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e
        )
        {
            if (d is not KeyboardKeyInput sender)
                return;
            // The lookup below still runs for -1; if the map has no entry for it, the cleared text
            // stays.
            if (sender.KeyCode == -1)
                sender.SetCurrentValue(TextProperty, string.Empty);

            var currentKeyType = (KeyboardNormalKeyType)sender.KeyCode;
            if (
                !DeviceData.Keyboard.NormalKeyNameMap.TryGetValue(
                    currentKeyType,
                    out var currentKeyText
                )
            )
                return;
            // Codes missing from the map leave the previous text in place.
            sender.SetCurrentValue(TextProperty, currentKeyText);
        }

        #region 重写方法

        /// <summary>
        /// 模板应用
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Applied after the template so typing cannot edit the text, while key presses still
            // reach OnPreviewKeyDown.
            SetCurrentValue(IsReadOnlyProperty, true);
        }

        /// <summary>
        /// 仅在用户点击键盘时触发
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Every key is marked handled, including ignored modifiers and unknown keys, so none
            // reaches the text box's own key handling.
            e.Handled = true;
            // F10 and Alt combinations arrive as Key.System, with the real key in SystemKey.
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (
                new List<Key>()
                {
                    Key.LeftShift,
                    Key.RightShift,
                    Key.LeftCtrl,
                    Key.RightCtrl,
                    Key.LeftAlt,
                    Key.RightAlt,
                    Key.LWin,
                    Key.RWin,
                    Key.Apps,
                }.Contains(key)
            )
                return;

            // Converts the WPF key to a Windows virtual-key code, the number that is cast to the
            // key type and used as the map key.
            var keyCode = KeyInterop.VirtualKeyFromKey(key);
            var currentKeyType = (KeyboardNormalKeyType)keyCode;

            if (!DeviceData.Keyboard.NormalKeyNameMap.TryGetValue(currentKeyType, out var keyText))
                return;
            SetCurrentValue(TextProperty, keyText);
            // Text is set first; the KeyCode change then runs the callback, which looks up the
            // same name again.
            SetCurrentValue(KeyCodeProperty, keyCode);

            var args = new RoutedEventArgs(KeyCodeChangedEvent, this);
            RaiseEvent(args);
        }
        #endregion
    }
}
