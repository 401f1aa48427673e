/*
 * Holds a mouse's identity, HID report details, product strings and battery and charging state as
 * change-notifying properties, with a numeric Id derived from its hex device id.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Infrastructure.Helpers;

namespace Alnoto.Shared.Models.Mouses
{
    public partial class MouseDeviceModel : ObservableObject
    {
        [ObservableProperty]
        private string _deviceIdHex;

        [ObservableProperty]
        private MouseInfoModel _mouseInfo;

        [ObservableProperty]
        private int? _reportLength;

        [ObservableProperty]
        private string _hardwareId;

        [ObservableProperty]
        private string _revision;

        [ObservableProperty]
        private string _serialNumber;

        [ObservableProperty]
        private string _manufacturer;

        [ObservableProperty]
        private string _product;

        [ObservableProperty]
        private bool _isRecharging;

        [ObservableProperty]
        private bool _hasBattery;

        [ObservableProperty]
        private int _batteryVolume;

        public MouseDeviceModel(string deviceIdHex, MouseInfoModel mouseInfo)
        {
            // Trimmed once here so Id never sees padding; a null deviceIdHex throws
            // NullReferenceException.
            _deviceIdHex = deviceIdHex.Trim();
            _mouseInfo = mouseInfo;
        }

        /// <summary>
        /// Recomputed through NumberHelper.ToDecimal on every read, and raises no change
        /// notification of its own when DeviceIdHex changes.
        /// </summary>
        public int Id => NumberHelper.ToDecimal(DeviceIdHex);
    }
}
