/*
 * Describes one kind of HID device by its USB vendor and product ids, HID usage page and usage,
 * and input and output capability counts, along with a display name, mode and picture. The class
 * is abstract, so concrete device kinds derive from it. The CommunityToolkit generator turns each
 * underscored field into a public property that raises change notifications. The constructor
 * writes the fields directly, so no change events fire while the object is being built.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using System.Windows.Media;

namespace Alnoto.Shared.Models.Devices
{
	public abstract partial class DeviceInfoModel : ObservableObject
	{
		[ObservableProperty]
		private int _vendorId;

		[ObservableProperty]
		private int _productId;

		[ObservableProperty]
		private int _usagePage;

		[ObservableProperty]
		private int _usage;

		[ObservableProperty]
		private short _numberInputValueCaps;

		[ObservableProperty]
		private short _numberInputDataIndices;

		[ObservableProperty]
		private short _numberOutputValueCaps;

		[ObservableProperty]
		private short _numberOutputDataIndices;

		[ObservableProperty]
		private string? _deviceName;

		[ObservableProperty]
		private string? _deviceMode;

		[ObservableProperty]
		private ImageSource? _image;

		protected DeviceInfoModel(int vendorId, int productId, int usagePage, int usage, short numberInputValueCaps, short numberInputDataIndices, short numberOutputValueCaps, short numberOutputDataIndices, string? deviceName, string? deviceMode, ImageSource? image)
		{
			_vendorId = vendorId;
			_productId = productId;
			_usagePage = usagePage;
			_usage = usage;
			_numberInputValueCaps = numberInputValueCaps;
			_numberInputDataIndices = numberInputDataIndices;
			_numberOutputValueCaps = numberOutputValueCaps;
			_numberOutputDataIndices = numberOutputDataIndices;
			_deviceName = deviceName;
			_deviceMode = deviceMode;
			_image = image;
		}

		/// <summary>
		/// Returns the eight identifying values in a fixed order (vendor, product, usage page,
		/// usage, then the four capability counts), widening each short count to int; overrides
		/// should keep the order.
		/// </summary>
		public virtual int[] CreateDeviceParameters()
		{
			return [VendorId, ProductId, UsagePage, Usage, NumberInputValueCaps, NumberInputDataIndices, NumberOutputValueCaps, NumberOutputDataIndices];
		}

		/// <summary>
		/// Compares only vendor and product ids, so two models that differ just in usage page or
		/// capability counts both match.
		/// </summary>
		public virtual bool Match(int vendorId, int productId)
		{
			return VendorId == vendorId && ProductId == productId;
		}
	}
}
