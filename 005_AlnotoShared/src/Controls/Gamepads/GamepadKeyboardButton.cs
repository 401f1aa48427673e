/*
 * Button carrying a primary and a secondary label for its template to show, styled by the default
 * style keyed to this type; it adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alnoto.Shared.Controls.Gamepads
{
    public class GamepadKeyboardButton : Button
    {
        /// <summary>
        /// No default value is given, so both labels start null until set.
        /// </summary>
        public static readonly DependencyProperty PrimaryTextProperty = DependencyProperty.Register(
            nameof(PrimaryText),
            typeof(string),
            typeof(GamepadKeyboardButton)
        );
        public static readonly DependencyProperty SecondaryTextProperty =
            DependencyProperty.Register(
                nameof(SecondaryText),
                typeof(string),
                typeof(GamepadKeyboardButton)
            );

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

        /// <summary>
        /// Without this override the control would use the plain Button template, which shows
        /// neither label.
        /// </summary>
        static GamepadKeyboardButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GamepadKeyboardButton),
                new FrameworkPropertyMetadata(typeof(GamepadKeyboardButton))
            );
        }
    }
}
