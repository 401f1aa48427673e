/*
 * Holds a light colour as red, green and blue bytes plus a brightness byte; the toolkit generates
 * R, G, B and Brightness properties that raise change notifications.
 */
namespace Alnoto.Shared.Models.Gamepads
{
    public partial class GamepadLightModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
        private byte _r = 0;
        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
        private byte _g = 0;
        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
        private byte _b = 0;
        [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
        private byte _brightness;
    }
}
