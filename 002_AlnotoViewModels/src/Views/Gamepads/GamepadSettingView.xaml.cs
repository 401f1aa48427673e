/*
 * The gamepad settings screen: button map, M keys and macros, turbo, gyro, vibration and light colour.
 */
using System.Windows.Controls;

namespace Alnoto.Views.Gamepads;

public partial class GamepadSettingView : UserControl
{
    public GamepadSettingView()
    {
        InitializeComponent();
    }
}
