/*
 * Describes a firmware update notice for one device: version, update URL, optional publish time
 * and whether an update is running, all as change-notifying properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Shared.Models.Devices;
using System;

namespace Alnoto.Shared.Models.Notices
{
    public partial class FirmwareUpdateModel : ObservableObject
    {
        [ObservableProperty]
        private string _firmwareVersion;

        [ObservableProperty]
        private string _firmwareUpdateUrl;

        [ObservableProperty]
        private DateTime? _publishTime;

        [ObservableProperty]
        private DeviceModel _device;

        [ObservableProperty]
        private bool _isUpdating;
    }
}
