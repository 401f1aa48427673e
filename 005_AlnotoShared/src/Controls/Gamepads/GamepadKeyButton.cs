/*
 * Button tagged with one gamepad key value from the infrastructure enum and styled by the default
 * style keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;
using Alnoto.Infrastructure.Attributes.Gamepads;

namespace Alnoto.Shared.Controls.Gamepads
{
    public class GamepadKeyButton : Button
    {
        /// <summary>
        /// Registered without metadata, so the property holds the enum's default value until set.
        /// </summary>
        public static readonly DependencyProperty GamepadKeyTypeProperty =
            DependencyProperty.Register(
                nameof(GamepadKeyType),
                typeof(GamepadKeyType),
                typeof(GamepadKeyButton)
            );

        public GamepadKeyType GamepadKeyType
        {
            get { return (GamepadKeyType)GetValue(GamepadKeyTypeProperty); }
            set { SetValue(GamepadKeyTypeProperty, value); }
        }

        static GamepadKeyButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GamepadKeyButton),
                new FrameworkPropertyMetadata(typeof(GamepadKeyButton))
            );
        }
    }
}
