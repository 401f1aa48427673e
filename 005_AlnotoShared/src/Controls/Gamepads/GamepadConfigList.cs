/*
 * List box that differs only by taking its default style from a theme entry keyed to this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Alnoto.Shared.Controls.Gamepads
{
    public class GamepadConfigList : ListBox
    {
        static GamepadConfigList()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(GamepadConfigList),
                new FrameworkPropertyMetadata(typeof(GamepadConfigList))
            );
        }
    }
}
