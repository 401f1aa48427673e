/*
 * The gamepad profile screen: the pad's profiles with their commands, the settings button and
 * the key tester.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Gamepads;

public partial class GamepadConfigView : UserControl
{
    public GamepadConfigView()
    {
        InitializeComponent();
    }
}
