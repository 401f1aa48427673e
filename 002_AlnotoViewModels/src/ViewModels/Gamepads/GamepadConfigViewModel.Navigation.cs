/*
 * The members the other parts of GamepadConfigViewModel use and none defines: the constructor, the
 * profile list, the key map, stick, trigger, light and sensor values the device code reads and
 * writes, and the key tester; navigation in and out of the screen and the message handlers; the
 * create-profile and settings-page commands; applying a profile chosen in the list; the macro and
 * storage members over GamepadConfigHelper; and XInput polling for the key tester.
 * A new GamepadDeviceManager over the pad is made in each OnNavigatedTo and disposed when the pad
 * goes, on the home action, or on leaving for any page but the settings page, which borrows it (it
 * gets it as GamepadManager and disposes it when left); disposing it twice is harmless.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Helpers;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Messages.Configs;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;
using Alnoto.Shared.ViewModels.Gamepads;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Domain.Macros;
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Dialogs;
using Prism.Navigation;
using Prism.Navigation.Regions;

namespace Alnoto.ViewModels.Gamepads;

public partial class GamepadConfigViewModel
{
    /// <summary>
    /// Stops the XInput polling of the key tester; a new one is made each time the screen opens.
    /// </summary>
    private CancellationTokenSource? _xInputMonitoring;

    public GamepadConfigViewModel(IRegionManager regionManager, IDialogService dialogService, IModalService modalService,
        IConfigStorageService configStorageService, IGamepadConfigStorageService gamepadConfigStorageService, IMapper mapper,
        IMacroStorageService macroStorageService, IMacroActionStorageService macroActionStorageService,
        ILanguageService languageService, IGamepadHardwareLoader gamepadHardwareLoader)
    {
        RegionManager = regionManager;
        DialogService = dialogService;
        ModalService = modalService;
        ConfigStorageService = configStorageService;
        GamepadConfigStorageService = gamepadConfigStorageService;
        Mapper = mapper;
        MacroStorageService = macroStorageService;
        MacroActionStorageService = macroActionStorageService;
        LanguageService = languageService;
        GamepadHardwareLoader = gamepadHardwareLoader;
    }

    public ObservableCollection<ConfigModel> ConfigCollection { get; } = new ObservableCollection<ConfigModel>();

    /// <summary>
    /// The pad's keys in the order of its remap table, as GetDeviceBeforeKeyChangeListAsync reads them.
    /// </summary>
    public ObservableCollection<GamepadKeyType> BeforeKeyCollection { get; } = new ObservableCollection<GamepadKeyType>();

    public ObservableCollection<string> LightModeCollection { get; } = new ObservableCollection<string>();

    public GamepadKeyTesterViewModel KeyTesterViewModel { get; } = new GamepadKeyTesterViewModel();

    #region Key map, sticks, triggers, light, sensor
    [ObservableProperty] private GamepadKeyType _gamepadKeyLT;
    [ObservableProperty] private GamepadKeyType _gamepadKeyLB;
    [ObservableProperty] private GamepadKeyType _gamepadKeyL3;
    [ObservableProperty] private GamepadKeyType _gamepadKeyUp;
    [ObservableProperty] private GamepadKeyType _gamepadKeyLeft;
    [ObservableProperty] private GamepadKeyType _gamepadKeyRight;
    [ObservableProperty] private GamepadKeyType _gamepadKeyDown;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM1;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM3;
    [ObservableProperty] private GamepadKeyType _gamepadKeyML;
    [ObservableProperty] private GamepadKeyType _gamepadKeyMinus;
    [ObservableProperty] private GamepadKeyType _gamepadKeySelect;
    [ObservableProperty] private GamepadKeyType _gamepadKeyHome;
    [ObservableProperty] private GamepadKeyType _gamepadKeyStart;
    [ObservableProperty] private GamepadKeyType _gamepadKeyPlus;
    [ObservableProperty] private GamepadKeyType _gamepadKeyRT;
    [ObservableProperty] private GamepadKeyType _gamepadKeyRB;
    [ObservableProperty] private GamepadKeyType _gamepadKeyR3;
    [ObservableProperty] private GamepadKeyType _gamepadKeyY;
    [ObservableProperty] private GamepadKeyType _gamepadKeyB;
    [ObservableProperty] private GamepadKeyType _gamepadKeyX;
    [ObservableProperty] private GamepadKeyType _gamepadKeyA;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM2;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM4;
    [ObservableProperty] private GamepadKeyType _gamepadKeyMR;

    [ObservableProperty] private int _leftRockerSensitivityValue;
    [ObservableProperty] private int _leftRockerAdsorptionStrength;
    [ObservableProperty] private double _leftRockerMiddle;
    [ObservableProperty] private double _leftRockerEdge;
    [ObservableProperty] private Point _leftRockerSensitivityP3;
    [ObservableProperty] private Point _leftRockerSensitivityP4;
    [ObservableProperty] private int _rightRockerSensitivityValue;
    [ObservableProperty] private int _rightRockerAdsorptionStrength;
    [ObservableProperty] private double _rightRockerMiddle;
    [ObservableProperty] private double _rightRockerEdge;
    [ObservableProperty] private Point _rightRockerSensitivityP3;
    [ObservableProperty] private Point _rightRockerSensitivityP4;

    [ObservableProperty] private double _leftTriggerMiddle;
    [ObservableProperty] private double _leftTriggerEdge;
    [ObservableProperty] private double _rightTriggerMiddle;
    [ObservableProperty] private double _rightTriggerEdge;

    [ObservableProperty] private int _lightBreath;

    [ObservableProperty] private Point _sensorSensitivityP1;
    [ObservableProperty] private Point _sensorSensitivityP2;
    #endregion

    #region Navigation and messages
    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    /// <summary>
    /// Stops the previous device work, takes the pad, opens a new manager, turns the message
    /// handlers on, loads the profiles (the first time making one from the pad) and starts the key
    /// tester unless the screen was left meanwhile.
    /// </summary>
    public async void OnNavigatedTo(NavigationContext navigationContext)
    {
        StopDeviceWork();
        Device = navigationContext.Parameters.GetValue<DeviceModel>("DeviceModel");
        IsActive = true;
        var monitoring = new CancellationTokenSource();
        _xInputMonitoring = monitoring;

        _isInitializing = true;
        try
        {
            _gamepadDeviceManager = new GamepadDeviceManager(Device.HidDevice);
            await LoadConfigs();
        }
        catch (Exception) { }
        finally
        {
            _isInitializing = false;
        }
        if (!monitoring.IsCancellationRequested)
        {
            StartKeyTester();
        }
    }

    /// <summary>
    /// Stops the key tester; the device work stops too unless the settings page, handed this
    /// manager as GamepadManager, is next.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        _xInputMonitoring?.Cancel();
        if (navigationContext.Parameters.GetValue<GamepadDeviceManager>("GamepadManager") != _gamepadDeviceManager)
        {
            StopDeviceWork();
        }
    }

    public void Receive(DeviceDisconnectMessage message)
    {
        if (message.Device == Device)
        {
            StopDeviceWork();
        }
    }

    public void Receive(GotoHomeMessage message)
    {
        StopDeviceWork();
    }

    /// <summary>
    /// The shell took the loading overlay down: the screen takes profile choices and commands
    /// again, while the operation under it runs on.
    /// </summary>
    public void Receive(LoadingTimeoutMessage message)
    {
        _isChangingConfig = false;
        _isNavigating = false;
    }

    /// <summary>
    /// Stops the key tester, disposes the manager and turns the message handlers off.
    /// </summary>
    private void StopDeviceWork()
    {
        _xInputMonitoring?.Cancel();
        _gamepadDeviceManager?.Dispose();
        _gamepadDeviceManager = null;
        IsActive = false;
    }
    #endregion

    #region Profiles
    /// <summary>
    /// A profile chosen in the list, or a new one named in CreateConfigAsync, becomes the selected
    /// one and is written to the pad. Other changes made by the code itself set a flag and do their
    /// own work (removing, opening), or set the profile already selected (LoadConfigs, also after a reset).
    /// </summary>
    partial void OnCurrentConfigChanged(ConfigModel? oldValue, ConfigModel? newValue)
    {
        if (_isNavigating || _isInitializing || _isChangingConfig || newValue == null || newValue.IsSelected)
        {
            return;
        }
        _ = ChangeConfigAsync(oldValue, newValue);
    }

    private async Task ChangeConfigAsync(ConfigModel? oldConfig, ConfigModel newConfig)
    {
        _isChangingConfig = true;
        Messenger.Send(new StartLoadingMessage { Content = LanguageService.L("L.Loading.ApplyConfig") });
        try
        {
            SelectConfig(oldConfig, newConfig);
            await ApplyCurrentConfigAsync();
        }
        catch (Exception) { }
        finally
        {
            _isChangingConfig = false;
            Messenger.Send(new StopLoadingMessage());
        }
    }

    /// <summary>
    /// Stores the choice, so LoadConfigs picks the new profile next time. Only the flag changes on
    /// the stored records, which keep their cloud sync fields and change time.
    /// </summary>
    private void SelectConfig(ConfigModel? oldConfig, ConfigModel newConfig)
    {
        if (oldConfig != null && oldConfig != newConfig)
        {
            oldConfig.IsSelected = false;
            StoreSelected(oldConfig.Id, false);
        }
        newConfig.IsSelected = true;
        StoreSelected(newConfig.Id, true);
    }

    private void StoreSelected(Guid configId, bool isSelected)
    {
        var config = ConfigStorageService.Get(configId);
        config.IsSelected = isSelected;
        ConfigStorageService.Update(config);
    }

    /// <summary>
    /// Stores a new profile as _pendingCreateConfig and has it named in ConfigRenameView; cancelled,
    /// CleanupPendingConfig removes it. Named, it is stored and made CurrentConfig, so
    /// OnCurrentConfigChanged selects it and applies it with a default GamepadConfig. SyncService
    /// uploads it with the next UploadConfigMessage, as its CloudSyncTime is still empty.
    /// </summary>
    [RelayCommand]
    private async Task CreateConfigAsync()
    {
        try
        {
            var config = new Config
            {
                Id = Guid.NewGuid(),
                ConfigName = LanguageService.L("L.Config.New"),
                ConfigKind = ConfigKind.Gamepad,
                DeviceModel = Device.DeviceMode,
                CreationTime = DateTime.Now,
                LastModificationTime = DateTime.Now,
            };
            ConfigStorageService.Create(config);
            _pendingCreateConfig = Mapper.Map<Config, ConfigModel>(config);
            ConfigCollection.Add(_pendingCreateConfig);

            IDialogResult result = await DialogService.ShowDialogAsync("ConfigRenameView",
                new DialogParameters() { { "ConfigName", config.ConfigName } });
            string configName = result.Result == ButtonResult.Yes ? result.Parameters.GetValue<string>("ConfigName") : null;
            if (string.IsNullOrEmpty(configName))
            {
                CleanupPendingConfig();
                return;
            }

            var created = _pendingCreateConfig;
            _pendingCreateConfig = null;
            created.ConfigName = configName;
            ConfigStorageService.Update(Mapper.Map<ConfigModel, Config>(created));
            CurrentConfig = created;
        }
        catch (Exception)
        {
            CleanupPendingConfig();
        }
    }

    [RelayCommand(CanExecute = nameof(CanNavigateToSetting))]
    private void NavigateToSetting()
    {
        var parameters = new NavigationParameters();
        parameters.Add("DeviceModel", Device);
        parameters.Add("CurrentConfig", CurrentConfig);
        parameters.Add("GamepadManager", _gamepadDeviceManager);
        RegionManager.RequestNavigate("MainRegion", "GamepadSettingView", parameters);
    }

    private bool CanNavigateToSetting() => CurrentConfig != null;
    #endregion

    #region Device and storage members
    /// <summary>
    /// ApplyCurrentConfigAsync hands over macros mapped from storage without their actions; those
    /// are read here, in recorded order.
    /// </summary>
    private Task WriteMacroAsync(byte[] supportMacroList, byte slot, GamepadFuncType func, MacroModel macro)
    {
        if (macro.MacroActionCollection.Count == 0)
        {
            var actions = MacroActionStorageService.GetList(macro.Id).OrderBy(item => item.Timestamp).ToList();
            macro.MacroActionCollection.AddRange(Mapper.Map<List<MacroAction>, List<MacroActionModel>>(actions));
        }
        return GamepadConfigHelper.WriteMacroAsync(_gamepadDeviceManager, supportMacroList, slot, func, macro);
    }

    private Task ClearMacroAsync(byte slot) => GamepadConfigHelper.ClearMacroAsync(_gamepadDeviceManager, slot);

    /// <summary>
    /// The view model's values into the stored GamepadConfig of the current profile and this pad.
    /// </summary>
    private GamepadConfig UpdateGamepadConfig() =>
        GamepadConfigHelper.UpdateGamepadConfig(this, CurrentConfig.Id, GamepadConfigStorageService, ConfigStorageService);

    /// <summary>
    /// This screen shows no M keys: ApplyCurrentConfigAsync looks HasM3, HasM4, HasML and HasMR up
    /// in DeviceData itself, so there is nothing to set.
    /// </summary>
    public void SetMKeyVisibilityFromDeviceConfig()
    {
    }

    /// <summary>
    /// Polls the first connected XInput pad about every 16 ms and feeds the changes to the key
    /// tester, until the screen cancels the _xInputMonitoring that OnNavigatedTo made.
    /// </summary>
    private async Task StartXInputMonitoring()
    {
        var monitoring = _xInputMonitoring;
        while (!monitoring.IsCancellationRequested)
        {
            for (uint index = 0; index < GamepadControlHelper.MaxControllers; index++)
            {
                if (GamepadControlHelper.XInputGetStateEx(index, out var state) == GamepadControlHelper.ERROR_SUCCESS)
                {
                    UpdateKeyTesterFromXInput(state, state.Gamepad.wButtons, state.Gamepad.bLeftTrigger, state.Gamepad.bRightTrigger);
                    break;
                }
            }
            await Task.Delay(16);
        }
    }
    #endregion
}
