/*
 * Adds a string device identifier to the shared device description. The constructor passes the
 * IDs, capability counts, name, mode and image to the base class unchanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Alnoto.Shared.Models.Devices;
using System.Windows.Media;

namespace Alnoto.Shared.Models.Keyboards
{
    public partial class KeyboardInfoModel : DeviceInfoModel
    {
        [ObservableProperty]
        private string _deviceId;

        public KeyboardInfoModel(int vendorId, int productId, int usagePage, int usage, short numberInputValueCaps, short numberInputDataIndices, short numberOutputValueCaps, short numberOutputDataIndices, string deviceName, string deviceMode, ImageSource image, string deviceId)
            : base(vendorId, productId, usagePage, usage, numberInputValueCaps, numberInputDataIndices, numberOutputValueCaps, numberOutputDataIndices, deviceName, deviceMode, image)
        {
            // Set through the field, so construction raises no change event, and no null or format
            // check is applied.
            _deviceId = deviceId;
        }
    }
}
