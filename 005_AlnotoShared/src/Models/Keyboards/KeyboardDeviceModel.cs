/*
 * Wraps a keyboard's info model in a bindable container whose KeyboardInfo can later be swapped
 * with notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Alnoto.Shared.Models.Keyboards
{
    public partial class KeyboardDeviceModel : ObservableObject
    {
        [ObservableProperty]
        private KeyboardInfoModel _keyboardInfo;

        public KeyboardDeviceModel(KeyboardInfoModel keyboardInfo)
        {
            // Setting the field directly raises no change event.
            _keyboardInfo = keyboardInfo;
        }
    }
}
