/*
 * Holds one gamepad's info in an observable property, so bindings are notified when it is
 * replaced.
 */
using CommunityToolkit.Mvvm.ComponentModel;


namespace Alnoto.Shared.Models.Gamepads
{
    public partial class GamepadDeviceModel : ObservableObject
    {
        [ObservableProperty] 
        private GamepadInfoModel _gamepadInfo;
    }
}
