/*
 * The mouse settings screen's state, navigation, messages and commands. OnNavigatedTo takes the
 * DeviceModel, opens the mouse on its backend, loads its profiles and applies the current one.
 * The On…Changed hooks of the watched values raise the check-box wrappers' notifications and run
 * CheckPerformanceDirty. Save stores the values and writes them to the mouse; reset returns the
 * profile to its defaults. A key press the mouse reports runs the file, link or text bound to it.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using Alnoto.Core;
using Alnoto.Messages;
using Alnoto.Shared.Data;
using Alnoto.Shared.Messages.Configs;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Mouses;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Dialogs;
using Prism.Navigation.Regions;

namespace Alnoto.ViewModels.Mouses;

public partial class MouseSettingViewModel
{
    private static readonly int[] DefaultDpiValues6_26k = { 400, 800, 1600, 3200, 6400, 12800 };
    private static readonly int[] DefaultDpiValues7 = { 400, 800, 1600, 3200, 6400, 12800, 26000 };
    private static readonly int[] DefaultDpiValues6_40k = { 400, 800, 1600, 3200, 6400, 26000 };
    private static readonly int[] DefaultDpiColors = MouseDpiModel.PredefinedDpiColors.Take(7).ToArray();
    private static readonly int[] DefaultDpiColorIndices = { 0, 1, 2, 3, 4, 5, 6 };

    /// <summary>
    /// Set while LoadConfigsAsync refills the profile list, so its changes to CurrentConfig do not
    /// count as the user picking a profile.
    /// </summary>
    private bool _isLoadingConfigs;

    [ObservableProperty]
    private ObservableCollection<ConfigModel> _configCollection = new ObservableCollection<ConfigModel>();

    /// <summary>
    /// -1 is no mode; 0-2 pick sensor sub-command 0x04-0x06.
    /// </summary>
    [ObservableProperty]
    private int _currentMouseMode = -1;

    [ObservableProperty]
    private int _currentGlassMode = 1;

    [ObservableProperty]
    private int _currentCompetitionMode = 1;

    [ObservableProperty]
    private int _currentAngleConfig = 1;

    /// <summary>
    /// -1 while competition mode is off; 1 sends 0x81 only, 2 sends 0x82 only, any other value both.
    /// </summary>
    [ObservableProperty]
    private int _competitionModeKeyType = -1;

    [ObservableProperty]
    private int _dpiLevelCount = 7;

    [ObservableProperty]
    private ObservableCollection<MouseDpiModel> _mouseDpiCollection = new ObservableCollection<MouseDpiModel>();

    [ObservableProperty]
    private ObservableCollection<string> _pollingRateCollection = new ObservableCollection<string>();

    [ObservableProperty]
    private ObservableCollection<bool> _pollingRateItemEnabled = new ObservableCollection<bool>();

    [ObservableProperty]
    private ObservableCollection<int> _debounceTimeCollection = new ObservableCollection<int>();

    [ObservableProperty]
    private ObservableCollection<string> _lodCollection = new ObservableCollection<string>();

    public int DpiMaxValue => MouseDevice?.MouseInfo?.MaxDpiValue ?? 40000;

    public bool IsXviBackend => MouseDevice?.MouseInfo?.CommBackend == MouseCommBackend.XviDll;

    /// <summary>
    /// The same conversion as MouseDpiModel: the display value in DPI steps, its two bytes swapped.
    /// </summary>
    private int DpiDisplayToActual(int value)
    {
        int step = MouseDevice?.MouseInfo?.DpiStep > 0 ? MouseDevice.MouseInfo.DpiStep : 1;
        int raw = value / step;
        return ((raw & 0xFF) << 8) | ((raw >> 8) & 0xFF);
    }

    partial void OnCurrentPollingRateIndexChanged(int value) => CheckPerformanceDirty();

    partial void OnCurrentDebounceTimeIndexChanged(int value)
    {
        OnPropertyChanged(nameof(CurrentDebounceTimeValue));
        CheckPerformanceDirty();
    }

    partial void OnCurrentLodIndexChanged(int value) => CheckPerformanceDirty();

    partial void OnCurrentWakeupChanged(int value)
    {
        OnPropertyChanged(nameof(IsWakeupEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentMotionSyncChanged(int value)
    {
        OnPropertyChanged(nameof(IsMotionSyncEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentRippleControlChanged(int value)
    {
        OnPropertyChanged(nameof(IsRippleControlEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentAngleSnappingChanged(int value)
    {
        OnPropertyChanged(nameof(IsAngleSnappingEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentMouseModeChanged(int value) => CheckPerformanceDirty();

    partial void OnCurrentGlassModeChanged(int value)
    {
        OnPropertyChanged(nameof(IsGlassModeEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentCompetitionModeChanged(int value)
    {
        OnPropertyChanged(nameof(IsCompetitionModeEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCompetitionModeKeyTypeChanged(int value) => CheckPerformanceDirty();

    partial void OnCurrentAngleConfigChanged(int value)
    {
        OnPropertyChanged(nameof(IsAngleConfigEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentAngleConfigValueChanged(int value) => CheckPerformanceDirty();

    partial void OnCurrentBatteryLedChanged(int value)
    {
        OnPropertyChanged(nameof(IsBatteryLedEnabled));
        CheckPerformanceDirty();
    }

    partial void OnCurrentMouseDpiIndexChanged(int value) => CheckPerformanceDirty();

    partial void OnDpiLevelCountChanged(int value) => CheckPerformanceDirty();

    partial void OnIsXyDpiEnabledChanged(bool value) => CheckPerformanceDirty();

    /// <summary>
    /// A profile picked in the list becomes the selected one in storage and is applied to the mouse.
    /// </summary>
    partial void OnCurrentConfigChanged(ConfigModel oldValue, ConfigModel newValue)
    {
        if (_isLoadingConfigs || newValue == null)
        {
            return;
        }
        foreach (var config in ConfigCollection)
        {
            config.IsSelected = config == newValue;
            var storedConfig = ConfigStorageService.Get(config.Id);
            if (storedConfig != null && storedConfig.IsSelected != config.IsSelected)
            {
                storedConfig.IsSelected = config.IsSelected;
                ConfigStorageService.Update(storedConfig);
            }
        }
        _ = RunDeviceWorkAsync(ApplyCurrentConfigAsync);
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        Device = navigationContext.Parameters.GetValue<DeviceModel>("DeviceModel");
        MouseDevice = Device?.MouseDevice;
        if (MouseDevice == null)
        {
            return;
        }
        IsActive = true;
        // One screen serves every mouse: the stages are refilled from this mouse's profile.
        MouseDpiCollection.Clear();
        _ = RunDeviceWorkAsync(async () =>
        {
            await OpenMouseAsync();
            var configCreated = await LoadConfigsAsync();
            await ApplyCurrentConfigAsync();
            if (configCreated)
            {
                Messenger.Send(new UploadConfigMessage());
            }
        });
    }

    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }

    /// <summary>
    /// Opens the mouse on its backend: the Iton DLL with its callback and the model's parameters,
    /// the XVI library by vendor and product id, or the HID device itself.
    /// </summary>
    private async Task OpenMouseAsync()
    {
        var info = MouseDevice.MouseInfo;
        switch (info.CommBackend)
        {
            case MouseCommBackend.ItonDll:
                MouseDeviceManager.Initialize(DeviceData.VendorList.Mouses);
                var parameters = info.GetParameters();
                var deviceList = new int[1, parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    deviceList[0, i] = parameters[i];
                }
                await MouseDeviceManager.OpenAsync(deviceList);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.InitializeXviAsync((ushort)info.VendorId, (ushort)info.ProductId);
                break;
            case MouseCommBackend.DirectHid:
                if (Device?.HidDevice != null && !Device.HidDevice.IsOpen)
                {
                    Device.HidDevice.OpenDevice();
                }
                break;
        }
    }

    /// <summary>
    /// Stops the messages and closes what OpenMouseAsync opened on the XVI and HID backends.
    /// </summary>
    private void EndDeviceWork()
    {
        IsActive = false;
        if (MouseDevice?.MouseInfo == null)
        {
            return;
        }
        switch (MouseDevice.MouseInfo.CommBackend)
        {
            case MouseCommBackend.XviDll:
                MouseDeviceManager.UninitializeXvi();
                break;
            case MouseCommBackend.DirectHid:
                Device?.HidDevice?.CloseDevice();
                break;
        }
    }

    /// <summary>
    /// Runs device work started from a binding or a navigation, where nobody awaits it, and
    /// lowers the dirty-check flag an apply that failed midway left raised.
    /// </summary>
    private async Task RunDeviceWorkAsync(Func<Task> work)
    {
        try
        {
            await work();
        }
        catch (Exception)
        {
        }
        finally
        {
            _suppressDirtyCheck = false;
        }
    }

    [RelayCommand]
    private async Task SavePerformanceAsync()
    {
        await RunDeviceWorkAsync(async () =>
        {
            if (CurrentConfig == null || MouseDevice == null)
            {
                return;
            }
            UpdateMouseConfig();
            UpdateHardwareSyncStatus();
            var mouseConfig = FindMouseConfig();
            if (mouseConfig != null)
            {
                await ApplyFullConfigToHardwareAsync(mouseConfig);
            }
            SnapshotPerformanceState();
        });
    }

    [RelayCommand]
    private async Task ResetConfigAsync()
    {
        await RunDeviceWorkAsync(async () =>
        {
            if (CurrentConfig == null || MouseDevice == null)
            {
                return;
            }
            var result = await ModalService.ConfirmAsync(LanguageService.L("L.Notice"), LanguageService.L("L.Config.Reset.Confirm.Content"),
                LanguageService.L("L.Confirm"), LanguageService.L("L.Cancel"));
            if (result.Result != ButtonResult.Yes)
            {
                return;
            }
            await ResetCurrentConfigAsync();
            SnapshotPerformanceState();
            Messenger.Send(new UploadConfigMessage());
        });
    }

    /// <summary>
    /// A key bound to a file, link or text reports its code (0x06 command): high nibble 1 file,
    /// 2 link, 3 text; low nibble the button, 1 left, 2 right, 3 middle, 4 forward, 5 backward.
    /// Runs on the driver's callback thread, so a failure is dropped here, as RunDeviceWorkAsync does.
    /// </summary>
    public void Receive(MouseKeyMessage message)
    {
        try
        {
            if (MouseDevice == null || CurrentConfig == null || string.IsNullOrEmpty(message.KeyCode) || string.IsNullOrEmpty(message.DeviceId)
                || Alnoto.Infrastructure.Helpers.NumberHelper.ToDecimal(message.DeviceId) != MouseDevice.Id)
            {
                return;
            }
            var mouseConfig = FindMouseConfig();
            if (mouseConfig == null)
            {
                return;
            }
            int code = Convert.ToInt32(message.KeyCode, 16);
            int index = (code & 0x0F) - 1;
            if (index < 0 || index > 4)
            {
                return;
            }
            var (action, data) = ButtonBindings(mouseConfig)[index];
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                switch ((MouseActionType)action)
                {
                    case MouseActionType.OpenFile:
                        OpenFile = data;
                        Process.Start(new ProcessStartInfo(OpenFile) { UseShellExecute = true });
                        break;
                    case MouseActionType.OpenLink:
                        OpenLink = data;
                        Process.Start(new ProcessStartInfo(OpenLink) { UseShellExecute = true });
                        break;
                    case MouseActionType.Text:
                        var mouseText = Guid.TryParse(data, out var id) ? MouseTextStorageService.Get(id) : null;
                        if (mouseText == null)
                        {
                            return;
                        }
                        SelectedMouseText = Mapper.Map<MouseTextModel>(mouseText);
                        TypeText(SelectedMouseText.Content);
                        break;
                }
            });
        }
        catch (Exception)
        {
        }
    }

    public void Receive(DeviceDisconnectMessage message)
    {
        if (message.Device == Device)
        {
            EndDeviceWork();
        }
    }

    public void Receive(GotoHomeMessage message)
    {
        EndDeviceWork();
    }

    /// <summary>
    /// Types the text where the cursor is: puts it on the clipboard and presses Ctrl+V.
    /// </summary>
    private static void TypeText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        Clipboard.SetText(text);
        const byte control = 0x11, keyV = 0x56;
        const uint keyUp = 0x0002;
        keybd_event(control, 0, 0, UIntPtr.Zero);
        keybd_event(keyV, 0, 0, UIntPtr.Zero);
        keybd_event(keyV, 0, keyUp, UIntPtr.Zero);
        keybd_event(control, 0, keyUp, UIntPtr.Zero);
    }

    [DllImport("user32.dll")]
    private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);
}
