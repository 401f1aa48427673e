/*
 * The rest of the gamepad settings screen's view model: the constructor, navigation in and out (the
 * profile screen hands over the device, the profile and its open GamepadDeviceManager), the
 * disconnect and home handlers, the members the other parts and the *Aware interfaces call, and the
 * copies between the view model and the stored GamepadConfig of this profile and pad.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Alnoto.Extensions;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Data;
using Alnoto.Shared.Helpers.Device;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using Prism.Dialogs;
using Prism.Navigation.Regions;

namespace Alnoto.ViewModels.Gamepads;

public partial class GamepadSettingViewModel
{
    /// <summary>
    /// Only stores the injected services. No device, storage or macro access happens here, so
    /// nothing is loaded until OnNavigatedTo runs.
    /// </summary>
    public GamepadSettingViewModel(IRegionManager regionManager, IDialogService dialogService, IModalService modalService,
        IMapper mapper, IConfigStorageService configStorageService, IGamepadConfigStorageService gamepadConfigStorageService,
        ILanguageService languageService, IGamepadHardwareLoader gamepadHardwareLoader,
        IMacroStorageService macroStorageService, IMacroActionStorageService macroActionStorageService)
    {
        RegionManager = regionManager;
        DialogService = dialogService;
        ModalService = modalService;
        Mapper = mapper;
        ConfigStorageService = configStorageService;
        GamepadConfigStorageService = gamepadConfigStorageService;
        LanguageService = languageService;
        GamepadHardwareLoader = gamepadHardwareLoader;
        MacroStorageService = macroStorageService;
        MacroActionStorageService = macroActionStorageService;
    }

    /// <summary>
    /// The device's physical keys in its own slot order, as GetDeviceBeforeKeyChangeListAsync reads them.
    /// </summary>
    public ObservableCollection<GamepadKeyType> BeforeKeyCollection { get; } = new ObservableCollection<GamepadKeyType>();

    /// <summary>
    /// LoadMacro resolves the stored M-key macro ids against this collection. OnNavigatedTo calls
    /// GamepadHardwareLoader.LoadMacro before LoadConfigFromDatabase(true), so whatever that call
    /// puts here is in place for the lookup.
    /// </summary>
    public ObservableCollection<MacroModel> MacroCollection { get; } = new ObservableCollection<MacroModel>();

    public ObservableCollection<string> LightModeCollection { get; } = new ObservableCollection<string>();

    /// <summary>
    /// The key each button sends (its own key when not remapped).
    /// </summary>
    [ObservableProperty] private GamepadKeyType _gamepadKeyA;
    [ObservableProperty] private GamepadKeyType _gamepadKeyB;
    [ObservableProperty] private GamepadKeyType _gamepadKeyX;
    [ObservableProperty] private GamepadKeyType _gamepadKeyY;
    [ObservableProperty] private GamepadKeyType _gamepadKeyLB;
    [ObservableProperty] private GamepadKeyType _gamepadKeyRB;
    [ObservableProperty] private GamepadKeyType _gamepadKeyLT;
    [ObservableProperty] private GamepadKeyType _gamepadKeyRT;
    [ObservableProperty] private GamepadKeyType _gamepadKeyUp;
    [ObservableProperty] private GamepadKeyType _gamepadKeyDown;
    [ObservableProperty] private GamepadKeyType _gamepadKeyLeft;
    [ObservableProperty] private GamepadKeyType _gamepadKeyRight;
    [ObservableProperty] private GamepadKeyType _gamepadKeyL3;
    [ObservableProperty] private GamepadKeyType _gamepadKeyR3;
    [ObservableProperty] private GamepadKeyType _gamepadKeyMinus;
    [ObservableProperty] private GamepadKeyType _gamepadKeyPlus;
    /// <summary>
    /// Select and Start are the only keys that UpdateGamepadConfig's own callback writes back, each
    /// cast to byte. When loading, LoadConfigFromDatabase sets all twenty-four keys in this block
    /// from the stored fields of the same names.
    /// </summary>
    [ObservableProperty] private GamepadKeyType _gamepadKeySelect;
    [ObservableProperty] private GamepadKeyType _gamepadKeyStart;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM1;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM2;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM3;
    [ObservableProperty] private GamepadKeyType _gamepadKeyM4;
    [ObservableProperty] private GamepadKeyType _gamepadKeyML;
    [ObservableProperty] private GamepadKeyType _gamepadKeyMR;

    [ObservableProperty] private int _lightBreath;
    /// <summary>
    /// Stored through Cvt in UpdateGamepadConfig and read back through Cvt in
    /// LoadConfigFromDatabase. When the stored point is missing, it becomes default(Point), which
    /// is (0,0).
    /// </summary>
    [ObservableProperty] private Point _sensorSensitivityP1;
    [ObservableProperty] private Point _sensorSensitivityP2;
    /// <summary>
    /// Starts at 100 and is not assigned by LoadConfigFromDatabase, so it keeps this value after a
    /// load.
    /// </summary>
    [ObservableProperty] private int _sensorDeadZoneMax = 100;
    /// <summary>
    /// These middle and edge values for the sticks and triggers are filled from the stored config
    /// of this profile and pad in LoadConfigFromDatabase.
    /// </summary>
    [ObservableProperty] private double _leftRockerMiddle;
    [ObservableProperty] private double _leftRockerEdge;
    [ObservableProperty] private double _rightRockerMiddle;
    [ObservableProperty] private double _rightRockerEdge;
    [ObservableProperty] private double _leftTriggerMiddle;
    [ObservableProperty] private double _leftTriggerEdge;
    [ObservableProperty] private double _rightTriggerMiddle;
    [ObservableProperty] private double _rightTriggerEdge;

    /// <summary>
    /// The M keys' functions as list indexes (the GamepadFuncType values), for a list the view picks from.
    /// </summary>
    public int FuncM1Index { get => (int)FuncM1; set => FuncM1 = (GamepadFuncType)value; }
    /// <summary>
    /// An index n maps to the GamepadFuncType member whose underlying value is n, so the list the
    /// view binds to must be in enum-value order. For example, picking index 2 sets the function
    /// whose value is 2.
    /// </summary>
    public int FuncM2Index { get => (int)FuncM2; set => FuncM2 = (GamepadFuncType)value; }
    public int FuncM3Index { get => (int)FuncM3; set => FuncM3 = (GamepadFuncType)value; }
    public int FuncM4Index { get => (int)FuncM4; set => FuncM4 = (GamepadFuncType)value; }
    public int FuncMLIndex { get => (int)FuncML; set => FuncML = (GamepadFuncType)value; }
    public int FuncMRIndex { get => (int)FuncMR; set => FuncMR = (GamepadFuncType)value; }

    /// <summary>
    /// True only when the pad's DeviceData entry reports a light and both a device and a profile
    /// arrived by navigation. A pad with a light but no CurrentConfig still hides the light
    /// settings.
    /// </summary>
    public bool ShowLight => HasLight && SettingType;

    #region 导航

    /// <summary>
    /// async void: the navigation caller does not wait for the device read. The steps run in a
    /// fixed order: read the parameters, fill the macros, show the stored config (resolving
    /// macros), and then read the key map from the device. Because the device read runs last, for
    /// any property that both the stored config and the device read set, the device's value is the
    /// one left.
    /// </summary>
    public async void OnNavigatedTo(NavigationContext navigationContext)
    {
        // Device and CurrentConfig may come through as null. SettingType records whether both
        // arrived, and LoadConfigFromDatabase returns early without both.
        Device = navigationContext.Parameters.GetValue<DeviceModel>("DeviceModel");
        CurrentConfig = navigationContext.Parameters.GetValue<ConfigModel>("CurrentConfig");
        // The profile screen's open manager: shared, never opened a second time here.
        _gamepadDeviceManager = navigationContext.Parameters.GetValue<GamepadDeviceManager>("GamepadManager");
        // Null when Device is null.
        GamepadDevice = Device?.GamepadDevice;
        SettingType = Device != null && CurrentConfig != null;
        // Set true on arrival; every exit path below (leaving, disconnect of this pad, going home)
        // sets it back to false.
        IsActive = true;

        // Must come before LoadConfigFromDatabase(true), because LoadMacro(Guid) there only
        // searches MacroCollection.
        GamepadHardwareLoader.LoadMacro(this);
        // Passing true resolves the M-key macros as well; this is the only call shown, and it
        // always passes true.
        LoadConfigFromDatabase(true);
        // A failing device read is swallowed, so the screen keeps showing the stored config
        // values. The calls above this block are not covered by the catch.
        try
        {
            await LoadKeyMapAsync();
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Always true, so Prism reuses this same instance for every navigation to the screen.
    /// OnNavigatedTo then overwrites the previous device, profile and values.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext) => true;

    /// <summary>
    /// Leaving disposes the borrowed manager; the profile screen opens a new one when shown again.
    /// </summary>
    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
        // Nulling the field after Dispose makes later calls see no manager. If a disconnect or
        // home message already nulled it, the null-conditional skips Dispose here.
        _gamepadDeviceManager?.Dispose();
        _gamepadDeviceManager = null;
        IsActive = false;
    }

    /// <summary>
    /// The pad on this screen went: the manager is no longer used here (the profile screen, which
    /// opened it, disposes it).
    /// </summary>
    public void Receive(DeviceDisconnectMessage message)
    {
        // A disconnect of any other pad leaves this screen and its manager untouched.
        if (message.Device != Device)
            return;
        // Dropped without Dispose. Because of this, OnNavigatedFrom later finds null and does not
        // dispose it a second time.
        _gamepadDeviceManager = null;
        IsActive = false;
    }

    /// <summary>
    /// The shell shows the home screen; this screen stops using the manager (the profile screen
    /// disposes it).
    /// </summary>
    public void Receive(GotoHomeMessage message)
    {
        // Unlike the disconnect handler, this one does not check which device is involved; any
        // home message releases the manager here.
        _gamepadDeviceManager = null;
        IsActive = false;
    }

    #endregion

    #region 设备

    /// <summary>
    /// Looks up the pad's entry in DeviceData.Gamepad.SupportedList by DeviceMode, ignoring case,
    /// so "abc" matches "ABC". When no entry matches, every M-key flag and HasLight become false,
    /// which hides those controls. If Device is null, only an entry whose DeviceMode is null would
    /// match.
    /// </summary>
    public void SetMKeyVisibilityFromDeviceConfig()
    {
        var info = DeviceData.Gamepad.SupportedList
            .FirstOrDefault(i => string.Equals(i.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase));
        HasM1 = info?.HasM1 ?? false;
        HasM2 = info?.HasM2 ?? false;
        HasM3 = info?.HasM3 ?? false;
        HasM4 = info?.HasM4 ?? false;
        HasML = info?.HasML ?? false;
        HasMR = info?.HasMR ?? false;
        HasLight = info?.HasLight ?? false;
    }

    /// <summary>
    /// Reads the device's key slots (GamepadHardwareLoader) and then what each slot now sends
    /// (GamepadConfigHelper.LoadSentKeysAsync).
    /// </summary>
    private async Task LoadKeyMapAsync()
    {
        // Slots are read first, then what each slot sends. Both calls use the manager borrowed
        // from the profile screen, in whatever state the field holds at the time.
        await GamepadHardwareLoader.LoadKeyMapAsync(this, _gamepadDeviceManager);
        await GamepadConfigHelper.LoadSentKeysAsync(this, _gamepadDeviceManager);
    }

    /// <summary>
    /// Reads the motors (GamepadHardwareLoader) and the trigger vibration mode, custom data byte 7
    /// bits 4-5, where SaveMotor writes it.
    /// </summary>
    private async Task LoadMotorAsync()
    {
        // The motors are read first; then custom data is fetched to pick out the trigger vibration
        // mode.
        await GamepadHardwareLoader.LoadMotorAsync(this, _gamepadDeviceManager);
        var data = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
        // When no data comes back, MotorTriggerMode keeps its earlier value, for example the one
        // LoadConfigFromDatabase set. Otherwise the mask keeps a 0-3 range: with data[7] = 0x2A
        // (0010 1010), shifting right by 4 gives 0x02, and masking with 0x03 gives mode 2.
        if (data != null)
            MotorTriggerMode = (data[7] >> 4) & 0x03;
    }

    /// <summary>
    /// What an M key's slot is written with: nothing (Common) when the pad lacks the key, in
    /// Function mode or when it keeps its own key, else the key it is mapped to.
    /// </summary>
    private GamepadKeyType GetMKeyWriteValue(GamepadFuncType func, GamepadKeyType mappedKey, bool hasKey, GamepadKeyType selfKey)
    {
        // Any one of the three conditions gives Common. For example, M1 in Function mode gives
        // Common, M1 mapped to M1 gives Common, and M1 mapped to A on a pad that has M1 gives A.
        if (!hasKey || func == GamepadFuncType.Function || mappedKey == selfKey)
            return GamepadKeyType.Common;
        return mappedKey;
    }

    /// <summary>
    /// What the Minus (or OMinus) and Plus (or OPlus) slots are written with: Common while the key
    /// keeps its own meaning (shown as Select/Minus, Start/Plus), else the key it is mapped to.
    /// </summary>
    private byte ConvertBackStartKeyValue(GamepadKeyType mappedKey, GamepadKeyType slotKey)
    {
        // Any slotKey other than Minus or OMinus is treated as the Plus/Start slot. For example,
        // the Minus slot mapped to Select writes (byte)Common, while the Plus slot mapped to A
        // writes (byte)A.
        bool ownKey = slotKey is GamepadKeyType.Minus or GamepadKeyType.OMinus
            ? mappedKey is GamepadKeyType.Select or GamepadKeyType.Minus or GamepadKeyType.OMinus
            : mappedKey is GamepadKeyType.Start or GamepadKeyType.Plus or GamepadKeyType.OPlus;
        return ownKey ? (byte)GamepadKeyType.Common : (byte)mappedKey;
    }

    /// <summary>
    /// Reads _gamepadDeviceManager at the moment of the call, so it passes whatever the disconnect
    /// and home handlers or OnNavigatedFrom have left in the field.
    /// </summary>
    private Task WriteMacroAsync(byte[] supportMacroList, byte slot, GamepadFuncType func, MacroModel macro) =>
        GamepadConfigHelper.WriteMacroAsync(_gamepadDeviceManager, supportMacroList, slot, func, macro);

    /// <summary>
    /// Same field read at call time as WriteMacroAsync; only the slot is passed on to the helper.
    /// </summary>
    private Task ClearMacroAsync(byte slot) => GamepadConfigHelper.ClearMacroAsync(_gamepadDeviceManager, slot);

    #endregion

    #region 本地配置

    /// <summary>
    /// Stores the view model's values in the GamepadConfig of this profile and pad: the shared
    /// helper copies what the *Aware interfaces carry, this adds the rest before it saves.
    /// </summary>
    private void UpdateGamepadConfig()
    {
        // Without a profile nothing is stored.
        if (CurrentConfig == null)
            return;
        // The helper receives the profile's Id, both storage services and this callback. The
        // callback only converts the values to their stored forms: enums become int or byte, an M
        // key with no macro chosen stores Guid.Empty in place of an id, and points go through Cvt.
        GamepadConfigHelper.UpdateGamepadConfig(this, CurrentConfig.Id, GamepadConfigStorageService, ConfigStorageService, config =>
        {
            config.GamepadKeySelect = (byte)GamepadKeySelect;
            config.GamepadKeyStart = (byte)GamepadKeyStart;
            config.FuncA = (int)FuncA;
            config.FuncB = (int)FuncB;
            config.FuncX = (int)FuncX;
            config.FuncY = (int)FuncY;
            config.FuncLB = (int)FuncLB;
            config.FuncRB = (int)FuncRB;
            config.FuncLT = (int)FuncLT;
            config.FuncRT = (int)FuncRT;
            config.FuncUp = (int)FuncUp;
            config.FuncDown = (int)FuncDown;
            config.FuncLeft = (int)FuncLeft;
            config.FuncRight = (int)FuncRight;
            config.FuncL3 = (int)FuncL3;
            config.FuncR3 = (int)FuncR3;
            config.FuncMinus = (int)FuncMinus;
            config.FuncPlus = (int)FuncPlus;
            config.FuncSelect = (int)FuncSelect;
            config.FuncStart = (int)FuncStart;
            config.MacroM1 = MacroM1?.Id ?? Guid.Empty;
            config.MacroM2 = MacroM2?.Id ?? Guid.Empty;
            config.MacroM3 = MacroM3?.Id ?? Guid.Empty;
            config.MacroM4 = MacroM4?.Id ?? Guid.Empty;
            config.MacroML = MacroML?.Id ?? Guid.Empty;
            config.MacroMR = MacroMR?.Id ?? Guid.Empty;
            config.KeyDebounceMs = KeyDebounceMs;
            config.RockerAdvanced = RockerAdvanced;
            config.RockerDebounce = RockerDebounce;
            config.LeftRockerSensitivityValue = LeftRockerSensitivityValue;
            config.RightRockerSensitivityValue = RightRockerSensitivityValue;
            config.LeftRockerSensitivityCurve = (int)LeftRockerSensitivityCurve;
            config.RightRockerSensitivityCurve = (int)RightRockerSensitivityCurve;
            config.LeftTriggerSensitivityCurve = (int)LeftTriggerSensitivityCurve;
            config.RightTriggerSensitivityCurve = (int)RightTriggerSensitivityCurve;
            config.TriggerExchange = TriggerExchange;
            config.TurboLevel = TurboLevel;
            config.MotorTriggerMode = MotorTriggerMode;
            // Cvt converts the WPF Point to the stored form; LoadConfigFromDatabase uses Cvt in
            // the other direction.
            config.SensorSensitivityP1 = SensorSensitivityP1.Cvt();
            config.SensorSensitivityP2 = SensorSensitivityP2.Cvt();
            config.SensorSensitivityCurve = (int)SensorSensitivityCurve;
        });
    }

    /// <summary>
    /// Shows the stored GamepadConfig of this profile and pad; nothing changes when there is none.
    /// With loadMacros the M keys' macros are read from the macro store too.
    /// </summary>
    private void LoadConfigFromDatabase(bool loadMacros)
    {
        // Both the profile and the pad are needed to find the stored entry; without either, the
        // view model keeps its current values.
        if (CurrentConfig == null || Device == null)
            return;
        // Entries are keyed by the profile Id and by DeviceMode, not by a single pad. Two pads of
        // the same mode under one profile therefore read the same stored entry.
        var config = GamepadConfigStorageService.Find(item => item.ConfigId == CurrentConfig.Id && item.DeviceId == Device.DeviceMode);
        if (config == null)
            return;

        // If the stored field is wider than a byte, the (byte) step keeps only its low eight bits
        // in C#'s default unchecked context, so 261 (0x105) would become key value 5.
        GamepadKeyA = (GamepadKeyType)(byte)config.GamepadKeyA;
        GamepadKeyB = (GamepadKeyType)(byte)config.GamepadKeyB;
        GamepadKeyX = (GamepadKeyType)(byte)config.GamepadKeyX;
        GamepadKeyY = (GamepadKeyType)(byte)config.GamepadKeyY;
        GamepadKeyLB = (GamepadKeyType)(byte)config.GamepadKeyLB;
        GamepadKeyRB = (GamepadKeyType)(byte)config.GamepadKeyRB;
        GamepadKeyLT = (GamepadKeyType)(byte)config.GamepadKeyLT;
        GamepadKeyRT = (GamepadKeyType)(byte)config.GamepadKeyRT;
        GamepadKeyUp = (GamepadKeyType)(byte)config.GamepadKeyUp;
        GamepadKeyDown = (GamepadKeyType)(byte)config.GamepadKeyDown;
        GamepadKeyLeft = (GamepadKeyType)(byte)config.GamepadKeyLeft;
        GamepadKeyRight = (GamepadKeyType)(byte)config.GamepadKeyRight;
        GamepadKeyL3 = (GamepadKeyType)(byte)config.GamepadKeyL3;
        GamepadKeyR3 = (GamepadKeyType)(byte)config.GamepadKeyR3;
        GamepadKeyMinus = (GamepadKeyType)(byte)config.GamepadKeyMinus;
        GamepadKeyPlus = (GamepadKeyType)(byte)config.GamepadKeyPlus;
        GamepadKeySelect = (GamepadKeyType)(byte)config.GamepadKeySelect;
        GamepadKeyStart = (GamepadKeyType)(byte)config.GamepadKeyStart;
        GamepadKeyM1 = (GamepadKeyType)(byte)config.GamepadKeyM1;
        GamepadKeyM2 = (GamepadKeyType)(byte)config.GamepadKeyM2;
        GamepadKeyM3 = (GamepadKeyType)(byte)config.GamepadKeyM3;
        GamepadKeyM4 = (GamepadKeyType)(byte)config.GamepadKeyM4;
        GamepadKeyML = (GamepadKeyType)(byte)config.GamepadKeyML;
        GamepadKeyMR = (GamepadKeyType)(byte)config.GamepadKeyMR;

        // Stored ints are cast straight to the enum with no range check, so a stored number is
        // kept even if no member has that value.
        FuncA = (GamepadFuncType)config.FuncA;
        FuncB = (GamepadFuncType)config.FuncB;
        FuncX = (GamepadFuncType)config.FuncX;
        FuncY = (GamepadFuncType)config.FuncY;
        FuncLB = (GamepadFuncType)config.FuncLB;
        FuncRB = (GamepadFuncType)config.FuncRB;
        FuncLT = (GamepadFuncType)config.FuncLT;
        FuncRT = (GamepadFuncType)config.FuncRT;
        FuncUp = (GamepadFuncType)config.FuncUp;
        FuncDown = (GamepadFuncType)config.FuncDown;
        FuncLeft = (GamepadFuncType)config.FuncLeft;
        FuncRight = (GamepadFuncType)config.FuncRight;
        FuncL3 = (GamepadFuncType)config.FuncL3;
        FuncR3 = (GamepadFuncType)config.FuncR3;
        FuncMinus = (GamepadFuncType)config.FuncMinus;
        FuncPlus = (GamepadFuncType)config.FuncPlus;
        FuncSelect = (GamepadFuncType)config.FuncSelect;
        FuncStart = (GamepadFuncType)config.FuncStart;
        FuncM1 = (GamepadFuncType)config.FuncM1;
        FuncM2 = (GamepadFuncType)config.FuncM2;
        FuncM3 = (GamepadFuncType)config.FuncM3;
        FuncM4 = (GamepadFuncType)config.FuncM4;
        FuncML = (GamepadFuncType)config.FuncML;
        FuncMR = (GamepadFuncType)config.FuncMR;

        // With false, the current M-key macro selections stay as they are; only the key and
        // function values are replaced.
        if (loadMacros)
        {
            MacroM1 = LoadMacro(config.MacroM1);
            MacroM2 = LoadMacro(config.MacroM2);
            MacroM3 = LoadMacro(config.MacroM3);
            MacroM4 = LoadMacro(config.MacroM4);
            MacroML = LoadMacro(config.MacroML);
            MacroMR = LoadMacro(config.MacroMR);
        }

        // From here on, stored values are assigned as they are, apart from the enum casts and
        // point conversions.
        RockerCursorType = config.RockerCursorType;
        KeyDebounceMs = config.KeyDebounceMs;
        RockerReturnRate = config.RockerReturnRate;
        RockerResolution = config.RockerResolution;
        RockerExchange = config.RockerExchange;
        RockerAdvanced = config.RockerAdvanced;
        RockerDebounce = config.RockerDebounce;

        LeftRockerSensitivityValue = config.LeftRockerSensitivityValue;
        LeftRockerAdsorptionStrength = config.LeftRockerAdsorptionStrength;
        LeftRockerOuterDiameter = config.LeftRockerOuterDiameter;
        LeftRockerMiddle = config.LeftRockerMiddle;
        LeftRockerEdge = config.LeftRockerEdge;
        LeftRockerReverseX = config.LeftRockerReverseX;
        LeftRockerReverseY = config.LeftRockerReverseY;
        // A stored point that is null becomes default(Point), which is (0,0), in place of the
        // earlier value.
        LeftRockerSensitivityP1 = config.LeftRockerSensitivityP1?.Cvt() ?? default;
        LeftRockerSensitivityP2 = config.LeftRockerSensitivityP2?.Cvt() ?? default;
        LeftRockerSensitivityCurve = (GamepadSensitivityType)config.LeftRockerSensitivityCurve;

        RightRockerSensitivityValue = config.RightRockerSensitivityValue;
        RightRockerAdsorptionStrength = config.RightRockerAdsorptionStrength;
        RightRockerOuterDiameter = config.RightRockerOuterDiameter;
        RightRockerMiddle = config.RightRockerMiddle;
        RightRockerEdge = config.RightRockerEdge;
        RightRockerReverseX = config.RightRockerReverseX;
        RightRockerReverseY = config.RightRockerReverseY;
        RightRockerSensitivityP1 = config.RightRockerSensitivityP1?.Cvt() ?? default;
        RightRockerSensitivityP2 = config.RightRockerSensitivityP2?.Cvt() ?? default;
        RightRockerSensitivityCurve = (GamepadSensitivityType)config.RightRockerSensitivityCurve;

        TriggerExchange = config.TriggerExchange;
        LeftTriggerMiddle = config.LeftTriggerMiddle;
        LeftTriggerEdge = config.LeftTriggerEdge;
        LeftTriggerSensitivityP1 = config.LeftTriggerSensitivityP1?.Cvt() ?? default;
        LeftTriggerSensitivityP2 = config.LeftTriggerSensitivityP2?.Cvt() ?? default;
        LeftTriggerSensitivityCurve = (GamepadSensitivityType)config.LeftTriggerSensitivityCurve;
        RightTriggerMiddle = config.RightTriggerMiddle;
        RightTriggerEdge = config.RightTriggerEdge;
        RightTriggerSensitivityP1 = config.RightTriggerSensitivityP1?.Cvt() ?? default;
        RightTriggerSensitivityP2 = config.RightTriggerSensitivityP2?.Cvt() ?? default;
        RightTriggerSensitivityCurve = (GamepadSensitivityType)config.RightTriggerSensitivityCurve;

        // Turbo is loaded for the face, shoulder, trigger, pad-direction and M keys. Minus, Plus,
        // Select, Start, L3 and R3 have no turbo field here.
        TurboA = (GamepadTurboType)config.TurboA;
        TurboB = (GamepadTurboType)config.TurboB;
        TurboX = (GamepadTurboType)config.TurboX;
        TurboY = (GamepadTurboType)config.TurboY;
        TurboLB = (GamepadTurboType)config.TurboLB;
        TurboRB = (GamepadTurboType)config.TurboRB;
        TurboLT = (GamepadTurboType)config.TurboLT;
        TurboRT = (GamepadTurboType)config.TurboRT;
        TurboUp = (GamepadTurboType)config.TurboUp;
        TurboDown = (GamepadTurboType)config.TurboDown;
        TurboLeft = (GamepadTurboType)config.TurboLeft;
        TurboRight = (GamepadTurboType)config.TurboRight;
        TurboM1 = (GamepadTurboType)config.TurboM1;
        TurboM2 = (GamepadTurboType)config.TurboM2;
        TurboM3 = (GamepadTurboType)config.TurboM3;
        TurboM4 = (GamepadTurboType)config.TurboM4;
        TurboML = (GamepadTurboType)config.TurboML;
        TurboMR = (GamepadTurboType)config.TurboMR;
        TurboLevel = config.TurboLevel;
        TurboRate = config.TurboRate;

        AutoShutdownMinutes = config.AutoShutdownMinutes;
        // Stored motor levels pass through MotorLevelHelper.FromStoredConfig rather than being
        // assigned directly.
        LeftMotorLevel = MotorLevelHelper.FromStoredConfig(config.LeftMotorLevel);
        RightMotorLevel = MotorLevelHelper.FromStoredConfig(config.RightMotorLevel);
        MotorGripMode = config.MotorGripMode;
        MotorTriggerMode = config.MotorTriggerMode;

        // With no stored color, LightColor keeps its current value.
        // ColorConverter.ConvertFromString accepts WPF color strings such as "#FF0000" or named
        // colors.
        if (config.LightColor != null)
            LightColor = (Color)ColorConverter.ConvertFromString(config.LightColor);
        LightCount = config.LightCount;
        LightBrightness = config.LightBrightness;
        LightBreath = config.LightBreath;
        LightModeIndex = config.LightModeIndex;

        OpenSensor = config.OpenSensor;
        SensorMapType = config.SensorMapType;
        SensorTriggerType = config.SensorTriggerType;
        SensorTriggerKey = config.SensorTriggerKey;
        SensorSensitivityX = config.SensorSensitivityX;
        SensorSensitivityY = config.SensorSensitivityY;
        SensorSensitivityValue = config.SensorSensitivityValue;
        SensorDeadZoneValue = config.SensorDeadZoneValue;
        // As with the stick and trigger points, a missing stored point becomes (0,0).
        SensorSensitivityP1 = config.SensorSensitivityP1?.Cvt() ?? default;
        SensorSensitivityP2 = config.SensorSensitivityP2?.Cvt() ?? default;
        SensorSensitivityCurve = (GamepadSensitivityType)config.SensorSensitivityCurve;
    }

    /// <summary>
    /// The stored macro of an M key: the one in MacroCollection (with its actions), or null.
    /// </summary>
    private MacroModel LoadMacro(Guid macroId) => MacroCollection.FirstOrDefault(macro => macro.Id == macroId);

    #endregion
}
