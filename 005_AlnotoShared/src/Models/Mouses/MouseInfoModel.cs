/*
 * Describes one supported mouse model on top of the generic device description: the HID report IDs
 * used to talk to it, its lift-off, debounce and polling choices, feature flags, DPI limits and
 * its communication backend. Every value comes in through the constructor, which hands the HID
 * identity and capability counts to the base class and fills the rest itself. GetParameters then
 * packs the identity and report IDs into one array.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Alnoto.Core;
using Alnoto.Shared.Models.Devices;

namespace Alnoto.Shared.Models.Mouses;

public partial class MouseInfoModel : DeviceInfoModel
{
    [ObservableProperty] private int _inputReportId;

    [ObservableProperty] private int _outputReportId;

    [ObservableProperty] private string[] _lods;

    [ObservableProperty] private ushort[] _debounceTimes;

    [ObservableProperty] private string[] _pollingRates;

    [ObservableProperty] private bool _hasModeSettings;

    [ObservableProperty] private bool _hasGlassMode;

    [ObservableProperty] private bool _hasCompetitionMode;

    [ObservableProperty] private bool _hasAngleConfig;

    [ObservableProperty] private bool _hasBatteryLed;

    /// <summary>
    /// Mouse supports text features
    /// </summary>
    [ObservableProperty] private bool _hasTextFeature;

    /// <summary>
    /// Mouse supports command features
    /// </summary>
    [ObservableProperty] private bool _hasCommandFeature;

    /// <summary>
    /// XY-axis DPI independent setting
    /// </summary>
    [ObservableProperty] private bool _hasXyIndependentDpi;

    /// <summary>
    /// Is receiver/wireless dongle
    /// </summary>
    [ObservableProperty] private bool _isReceiver;

    /// <summary>
    /// DPI step
    /// </summary>
    [ObservableProperty] private int _dpiStep;

    /// <summary>
    /// Max DPI stages
    /// </summary>
    [ObservableProperty] private int _maxDpiStages;

    /// <summary>
    /// Max DPI value
    /// </summary>
    [ObservableProperty] private int _maxDpiValue;

    /// <summary>
    /// Communication backend
    /// </summary>
    [ObservableProperty] private MouseCommBackend _commBackend;
    
    /// <summary>
    /// Optional features default to off, except text and command features, which default to on; the
    /// DPI limits and backend have defaults too, so a caller passes only what differs for a given
    /// mouse.
    /// </summary>
    public MouseInfoModel(int vendorId, int productId, int usagePage,
        int usage,
        short numberInputValueCaps,
        short numberInputDataIndices,
        short numberOutputValueCaps,
        short numberOutputDataIndices,
        string deviceName, string deviceMode, System.Windows
        .Media.ImageSource image, int inputReportId, int outputReportId, string[] lods, ushort[] debounceTimes,
        string[] pollingRates, bool hasModeSettings = false, bool hasGlassMode = false,
        bool hasCompetitionMode = false,
        bool hasAngleConfig = false, bool hasBatteryLed = false, bool hasTextFeature = true, bool hasCommandFeature = true,
        bool hasXyIndependentDpi = false, bool isReceiver = false, int dpiStep = 1,
        int maxDpiStages = 7, int maxDpiValue = 40000, MouseCommBackend commBackend = MouseCommBackend.ItonDll) : base(vendorId, productId,
        usagePage, usage, numberInputValueCaps,
        numberInputDataIndices,
        numberOutputValueCaps,
        numberOutputDataIndices,
        deviceName, deviceMode, image)
    {
        // Backing fields are written directly rather than through the generated properties, so
        // construction raises no PropertyChanged events and runs no generated change hooks. The
        // three arrays are stored as given, neither copied nor checked, so a null stays null and
        // later edits by the caller show through this model without notification.
        _inputReportId = inputReportId;
        _outputReportId = outputReportId;
        _lods = lods;
        _debounceTimes = debounceTimes;
        _pollingRates = pollingRates;
        _hasModeSettings = hasModeSettings;
        _hasGlassMode = hasGlassMode;
        _hasCompetitionMode = hasCompetitionMode;
        _hasAngleConfig = hasAngleConfig;
        _hasBatteryLed = hasBatteryLed;
        _hasTextFeature = hasTextFeature;
        _hasCommandFeature = hasCommandFeature;
        _hasXyIndependentDpi = hasXyIndependentDpi;
        _isReceiver = isReceiver;
        _dpiStep = dpiStep;
        _maxDpiStages = maxDpiStages;
        _maxDpiValue = maxDpiValue;
        _commBackend = commBackend;
    }

    /// <summary>
    /// Returns six values in a fixed order: vendor ID, product ID, usage page, usage, input report
    /// ID, output report ID; anything reading them by position depends on that order.
    /// </summary>
    public int[] GetParameters()
    {
        return new[] { VendorId, ProductId, UsagePage, Usage, InputReportId, OutputReportId };
    }
}
