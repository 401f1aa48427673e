/*
 * Holds a light value and one flag per lighting option, each exposed as a notifying property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Alnoto.Shared.Models.Keyboards
{
    public partial class KeyboardLightSettingModel : ObservableObject
    {
        /// <summary>
        /// No range is enforced on LightValue here.
        /// </summary>
        [ObservableProperty]
        private int _lightValue;

        [ObservableProperty]
        private bool _canBrightness;

        [ObservableProperty]
        private bool _canSpeed;

        [ObservableProperty]
        private bool _canColorful;

        [ObservableProperty]
        private bool _canDirection;
    }
}
