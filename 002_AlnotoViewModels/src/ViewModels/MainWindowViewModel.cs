/*
 * The shell's view model. It keeps the list of connected devices, found by polling the supported
 * gamepads and mice, answers DeviceListRequestMessage with it and sends DeviceDisconnectMessage when
 * one goes away. It shows the loading overlay between StartLoadingMessage and StopLoadingMessage,
 * sending LoadingTimeoutMessage if it stays up too long, and its home action sends GotoHomeMessage
 * and shows the home screen. Two more actions open or close the profile sync panel (its own region
 * beside MainRegion, so a download can reopen the settings page shown there) and show the sign-in
 * dialog.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Alnoto.Infrastructure.Helpers;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Shared.Data;
using Alnoto.Shared.Helpers.Device;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Devices;
using Alnoto.Views.Configs;
using Alnoto.Views.Dialogs;
using Alnoto.Views.Profiles;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Dialogs;
using Prism.Navigation;
using Prism.Navigation.Regions;

namespace Alnoto.ViewModels;

public partial class MainWindowViewModel : ObservableRecipient, IRecipient<StartLoadingMessage>, IRecipient<StopLoadingMessage>
{
    private static readonly TimeSpan LoadingTimeout = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan DevicePollInterval = TimeSpan.FromSeconds(2);

    private readonly IRegionManager _regionManager;
    private readonly IDialogService _dialogService;
    private readonly DispatcherTimer _loadingTimer = new DispatcherTimer { Interval = LoadingTimeout };
    private readonly DispatcherTimer _deviceTimer = new DispatcherTimer { Interval = DevicePollInterval };

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private bool _isSyncOpen;

    [ObservableProperty]
    private string? _loadingContent;

    public ObservableCollection<DeviceModel> Devices { get; } = new ObservableCollection<DeviceModel>();

    public MainWindowViewModel(IRegionManager regionManager, MouseDeviceManager mouseDeviceManager, IDialogService dialogService)
    {
        _regionManager = regionManager;
        _dialogService = dialogService;
        _loadingTimer.Tick += (_, _) =>
        {
            _loadingTimer.Stop();
            IsLoading = false;
            Messenger.Send(new LoadingTimeoutMessage());
        };
        _deviceTimer.Tick += (_, _) => RefreshDevices();
        mouseDeviceManager.Execute += (_, key) => Messenger.Send(new MouseKeyMessage(key.Item1, key.Item2));
        Messenger.Register<MainWindowViewModel, DeviceListRequestMessage>(this, (recipient, message) => message.Reply(recipient.Devices));
        IsActive = true;
    }

    /// <summary>
    /// Finds the devices and shows the home screen; the shell calls it once it is loaded.
    /// </summary>
    public void Start()
    {
        RefreshDevices();
        _deviceTimer.Start();
        GoHome();
    }

    [RelayCommand]
    private void GotoHome()
    {
        Messenger.Send(new GotoHomeMessage());
        GoHome();
    }

    [RelayCommand]
    private void GotoConfigSync()
    {
        IsSyncOpen = !IsSyncOpen;
        if (IsSyncOpen) { _regionManager.RequestNavigate("SyncRegion", nameof(ConfigSyncView)); }
    }

    [RelayCommand]
    private async Task LoginAsync()
    {
        await _dialogService.ShowDialogAsync(nameof(LoginView));
    }

    private void GoHome()
    {
        var parameters = new NavigationParameters();
        parameters.Add("DeviceCollection", Devices);
        _regionManager.RequestNavigate("MainRegion", nameof(ConfigView), parameters);
    }

    public void Receive(StartLoadingMessage message)
    {
        LoadingContent = message.Content;
        IsLoading = true;
        _loadingTimer.Stop();
        _loadingTimer.Start();
    }

    public void Receive(StopLoadingMessage message)
    {
        _loadingTimer.Stop();
        IsLoading = false;
    }

    /// <summary>
    /// Adds the supported devices that are connected and not yet listed, and removes the listed
    /// ones that are gone, telling the screens.
    /// </summary>
    private void RefreshDevices()
    {
        var found = Connected(DeviceData.Gamepad.SupportedList, GamepadDeviceHelper.CreateGamepadDevice)
            .Concat(Connected(DeviceData.Mouse.SupportedList, MouseDeviceHelper.CreateMouseDevice))
            .ToList();

        foreach (var gone in Devices.Where(device => !found.Any(item => item.HidDevice.DevicePath == device.HidDevice.DevicePath)).ToList())
        {
            Devices.Remove(gone);
            gone.IsConnected = false;
            Messenger.Send(new DeviceDisconnectMessage(gone));
        }
        foreach (var device in found.Where(item => !Devices.Any(device => device.HidDevice.DevicePath == item.HidDevice.DevicePath)))
        {
            Devices.Add(device);
        }
    }

    /// <summary>
    /// A device model, made by create, for each connected HID device of each supported entry.
    /// </summary>
    private static IEnumerable<DeviceModel> Connected<TInfo>(IEnumerable<TInfo> supportedList, Func<TInfo, DeviceModel> create)
        where TInfo : DeviceInfoModel
    {
        return supportedList.SelectMany(info => HidDeviceHelper.LoadConnectedDevices([info.CreateDeviceParameters()]).Select(hidDevice =>
        {
            var device = create(info);
            device.HidDevice = hidDevice;
            return device;
        }));
    }
}
