/*
 * The gamepad settings screen: button map, M keys and macros, turbo, gyro, vibration and light colour.
 */
using System.Windows.Controls;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Shared.Models.Gamepads;

namespace Alnoto.Views.Gamepads;

public partial class GamepadSettingView : UserControl
{
    /// <summary>
    /// The enums' distinct values for the key and turbo lists (GetValues repeats each alias's value).
    /// </summary>
    public static GamepadKeyType[] GamepadKeyTypes { get; } = Enum.GetValues<GamepadKeyType>().Distinct().ToArray();
    public static GamepadTurboType[] GamepadTurboTypes { get; } = Enum.GetValues<GamepadTurboType>().Distinct().ToArray();

    public GamepadSettingView()
    {
        InitializeComponent();
    }
}
