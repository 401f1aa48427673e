/*
 * Holds the live state of one device for display: its type, name, mode, connection, battery,
 * lighting and firmware text. It also holds optional gamepad, keyboard and mouse sub-models and
 * the HidLibrary device handle. Every underscored field becomes a public property that raises
 * change notifications through the toolkit generator.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using HidLibrary;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Keyboards;
using Alnoto.Shared.Models.Mouses;
using System;
using System.Windows.Media;

namespace Alnoto.Shared.Models.Devices
{
	public partial class DeviceModel : ObservableObject
	{
		[ObservableProperty]
		private DeviceType _deviceType;

		/// <summary>
		/// Starts as an empty string rather than null, though the type still allows null.
		/// </summary>
		[ObservableProperty]
		private string? _deviceName = string.Empty;

		[ObservableProperty]
		private string? _deviceMode = string.Empty;

		[ObservableProperty]
		private bool _canUpdate;

		[ObservableProperty]
		private bool _isConnected;

		[ObservableProperty]
		[NotifyPropertyChangedFor(nameof(LightDisplayImage))]
		private ImageSource? _image;

		/// <summary>
		/// Falls back to Image when no light image is set; a change of LightImage or Image raises
		/// its change notification too.
		/// </summary>
		public ImageSource? LightDisplayImage => LightImage ?? Image;

		[ObservableProperty]
		[NotifyPropertyChangedFor(nameof(LightDisplayImage))]
		private ImageSource? _lightImage;

		[ObservableProperty]
		private bool _isRecharging;

		[ObservableProperty]
		private bool _hasBattery;

		[ObservableProperty]
		private int _batteryVolume;

		[ObservableProperty]
		private bool _hasLight;

		[ObservableProperty]
		private Version? _firmwareVersion;

		[ObservableProperty]
		private string _firmwareVersionText = string.Empty;

		[ObservableProperty]
		private string _receiverFirmwareVersionText = string.Empty;

		[ObservableProperty]
		private GamepadDeviceModel? _gamepadDevice;

		[ObservableProperty]
		private KeyboardDeviceModel? _keyboardDevice;

		[ObservableProperty]
		private MouseDeviceModel? _mouseDevice;

		[ObservableProperty]
		private HidDevice? _hidDevice;
	}
}
