/*
 * Keeps the bindable state behind a controller settings screen: button remaps, macro slots, stick,
 * trigger and gyro tuning, turbo, vibration, display toggles and lighting. Each of these is a
 * field marked [ObservableProperty]. The CommunityToolkit generator turns each such field into a
 * public property that raises PropertyChanged; the name drops the underscore and takes a capital
 * first letter, so _funcLT becomes FuncLT. The view binds to these generated properties, which is
 * why the class has to stay partial. With the base OnActivated of ObservableRecipient, the
 * IRecipient handlers are registered with the messenger when IsActive turns true and unregistered
 * when it turns false.
 */
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Prism.Dialogs;
using Prism.Navigation.Regions;
using AutoMapper;
using HidLibrary;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;

namespace Alnoto.ViewModels.Gamepads;

/// <summary>
/// 手柄详情界面
/// </summary>
public partial class GamepadSettingViewModel : ObservableRecipient, INavigationAware, IRegionAware,
    IRecipient<DeviceDisconnectMessage>, IRecipient<GotoHomeMessage>,
    ITurboAware, IMotorAware, ILightAware, IRockerAware, ITriggerAware, ISensorAware, IMacroAware, IKeyMapAware,
    IGamepadFullAware
{
    #region 属性

    /// <summary>
    /// Because they are readonly, these service references can be assigned only in a constructor or
    /// initializer, and private protected limits them to subclasses in the same assembly; none of
    /// them raises change notifications, so bindings cannot watch them.
    /// </summary>
    private protected readonly IRegionManager RegionManager;
    private protected readonly IDialogService DialogService;
    private protected readonly IModalService ModalService;
    private protected readonly IMapper Mapper;
    private protected readonly IConfigStorageService ConfigStorageService;
    private protected readonly IGamepadConfigStorageService GamepadConfigStorageService;
    private protected readonly ILanguageService LanguageService;
    private protected readonly IGamepadHardwareLoader GamepadHardwareLoader;

    /// <summary>
    /// These three flags are plain private fields with no generated property, so setting them
    /// raises no PropertyChanged and the view cannot bind to them.
    /// </summary>
    private bool _checkState;
    private bool _isSensorCalibrating;
    private bool _isSensorLoading;
    /// <summary>
    /// Device and GamepadDevice are observable, so replacing either object notifies bindings; a
    /// change to a member inside the object notifies only if that type raises its own events.
    /// </summary>
    [ObservableProperty] private DeviceModel _device;
    /// <summary>
    /// Unlike the fields around it, the manager field is plain, so reassigning it updates nothing
    /// in the view.
    /// </summary>
    private GamepadDeviceManager _gamepadDeviceManager;
    [ObservableProperty] private GamepadDeviceModel _gamepadDevice;

    #region 基础设置

    /// <summary>
    /// Each generated Func setter compares the old and new value with the default equality comparer
    /// and stays silent when they match, so assigning the same GamepadFuncType again raises
    /// nothing.
    /// </summary>
    [ObservableProperty] private GamepadFuncType _funcLT;
    [ObservableProperty] private GamepadFuncType _funcLB;
    [ObservableProperty] private GamepadFuncType _funcL3;
    [ObservableProperty] private GamepadFuncType _funcUp;
    [ObservableProperty] private GamepadFuncType _funcLeft;
    [ObservableProperty] private GamepadFuncType _funcRight;
    [ObservableProperty] private GamepadFuncType _funcDown;

    /// <summary>
    /// Setting FuncM1 to a different value raises PropertyChanged for FuncM1 and then for
    /// FuncM1Index, so anything bound to the index re-reads it; if FuncM1 is assigned its current
    /// value, neither notification fires.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(FuncM1Index))]
    private GamepadFuncType _funcM1;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(FuncM3Index))]
    private GamepadFuncType _funcM3;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(FuncMLIndex))]
    private GamepadFuncType _funcML;

    [ObservableProperty] private GamepadFuncType _funcMinus;
    [ObservableProperty] private GamepadFuncType _funcSelect;
    [ObservableProperty] private GamepadFuncType _funcHome;
    [ObservableProperty] private GamepadFuncType _funcStart;
    [ObservableProperty] private GamepadFuncType _funcPlus;
    [ObservableProperty] private GamepadFuncType _funcRT;
    [ObservableProperty] private GamepadFuncType _funcRB;
    [ObservableProperty] private GamepadFuncType _funcR3;
    [ObservableProperty] private GamepadFuncType _funcY;
    [ObservableProperty] private GamepadFuncType _funcB;
    [ObservableProperty] private GamepadFuncType _funcX;
    [ObservableProperty] private GamepadFuncType _funcA;


    /// <summary>
    /// M2, M4 and MR follow the same pattern as M1, M3 and ML: each change also re-raises its Index
    /// property, and every Index name must be a member of this class or nameof fails to compile.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(FuncM2Index))]
    private GamepadFuncType _funcM2;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(FuncM4Index))]
    private GamepadFuncType _funcM4;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(FuncMRIndex))]
    private GamepadFuncType _funcMR;

    /// <summary>
    /// The Has flags are independent booleans; nothing generated links HasM1 to FuncM1 or MacroM1,
    /// so whatever shows or hides a slot has to read the flag itself.
    /// </summary>
    [ObservableProperty] private bool _hasM1;
    [ObservableProperty] private bool _hasM2;
    [ObservableProperty] private bool _hasM3;
    [ObservableProperty] private bool _hasM4;
    [ObservableProperty] private bool _hasML;
    [ObservableProperty] private bool _hasMR;

    #endregion

    #region 宏定义

    private protected readonly IMacroStorageService MacroStorageService;
    private protected readonly IMacroActionStorageService MacroActionStorageService;

    /// <summary>
    /// Each extra button has its own MacroModel slot; a reference field starts null, so readers
    /// must handle an unset slot, and replacing the object notifies bindings while edits inside it
    /// notify only through MacroModel's own events.
    /// </summary>
    [ObservableProperty] private MacroModel _macroM1;
    [ObservableProperty] private MacroModel _macroM2;
    [ObservableProperty] private MacroModel _macroM3;
    [ObservableProperty] private MacroModel _macroM4;
    [ObservableProperty] private MacroModel _macroML;
    [ObservableProperty] private MacroModel _macroMR;
    [ObservableProperty] private int _rockerCursorType;
    [ObservableProperty] private int _keyDebounceMs;
    [ObservableProperty] private int _rockerReturnRate;
    [ObservableProperty] private int _rockerResolution;

    #endregion

    #region 摇杆设置

    [ObservableProperty] private bool _rockerExchange;
    [ObservableProperty] private int _rockerDebounce;
    [ObservableProperty] private bool _showRockerDebounce;
    [ObservableProperty] private int _leftRockerSensitivityValue;
    [ObservableProperty] private int _leftRockerAdsorptionStrength;
    [ObservableProperty] private int _leftRockerOuterDiameter;
    [ObservableProperty] private bool _leftRockerReverseX;
    [ObservableProperty] private bool _leftRockerReverseY;
    /// <summary>
    /// Point here is the WPF struct with double X and Y, so each curve control point is (0, 0)
    /// until assigned, and every set replaces the whole point with one notification.
    /// </summary>
    [ObservableProperty] private Point _leftRockerSensitivityP1;
    [ObservableProperty] private Point _leftRockerSensitivityP2;
    [ObservableProperty] private GamepadSensitivityType _leftRockerSensitivityCurve;

    [ObservableProperty] private int _rightRockerSensitivityValue;
    [ObservableProperty] private int _rightRockerAdsorptionStrength;
    [ObservableProperty] private int _rightRockerOuterDiameter;
    [ObservableProperty] private bool _rightRockerReverseX;
    [ObservableProperty] private bool _rightRockerReverseY;
    [ObservableProperty] private Point _rightRockerSensitivityP1;
    [ObservableProperty] private Point _rightRockerSensitivityP2;
    [ObservableProperty] private GamepadSensitivityType _rightRockerSensitivityCurve;
    /// <summary>
    /// The four D-pad flags are separate booleans, so a diagonal such as up plus right shows as two
    /// true values at once rather than as a single direction.
    /// </summary>
    [ObservableProperty] private bool _isDPadUpPressed;
    [ObservableProperty] private bool _isDPadDownPressed;
    [ObservableProperty] private bool _isDPadLeftPressed;
    [ObservableProperty] private bool _isDPadRightPressed;

    #endregion

    #region 扳机设置

    [ObservableProperty] private bool _triggerExchange;

    /// <summary>
    /// 左扳机校准值
    /// </summary>
    [ObservableProperty] private double _leftTriggerCalibratedValue;

    /// <summary>
    /// 左扳机原始值
    /// </summary>
    [ObservableProperty] private double _leftTriggerRawValue;

    /// <summary>
    /// 左扳机灵敏度曲线控制点P1
    /// </summary>
    [ObservableProperty] private Point _leftTriggerSensitivityP1;

    /// <summary>
    /// 左扳机灵敏度曲线控制点P2
    /// </summary>
    [ObservableProperty] private Point _leftTriggerSensitivityP2;

    /// <summary>
    /// 左扳机曲线
    /// </summary>
    [ObservableProperty] private GamepadSensitivityType _leftTriggerSensitivityCurve;

    /// <summary>
    /// 右扳机校准值
    /// </summary>
    [ObservableProperty] private double _rightTriggerCalibratedValue;

    /// <summary>
    /// 右扳机原始值
    /// </summary>
    [ObservableProperty] private double _rightTriggerRawValue;

    /// <summary>
    /// 右扳机灵敏度曲线控制点P1
    /// </summary>
    [ObservableProperty] private Point _rightTriggerSensitivityP1;

    /// <summary>
    /// 右扳机灵敏度曲线控制点P2
    /// </summary>
    [ObservableProperty] private Point _rightTriggerSensitivityP2;

    /// <summary>
    /// 右扳机曲线
    /// </summary>
    [ObservableProperty] private GamepadSensitivityType _rightTriggerSensitivityCurve;

    /// <summary>
    /// 是否显示扳机校准说明
    /// </summary>
    [ObservableProperty] private bool _showAboutTriggerCalibrate;

    #endregion

    #region 陀螺仪设置

    /// <summary>
    /// 是否显示陀螺仪
    /// </summary>
    [ObservableProperty] private bool _showSensor;

    /// <summary>
    /// 是否为F1设备
    /// </summary>
    [ObservableProperty] private bool _isF1Device;

    /// <summary>
    /// 是否不为F1设备
    /// </summary>
    [ObservableProperty] private bool _isNotF1Device;

    /// <summary>
    /// 传感器是否已打开
    /// </summary>
    [ObservableProperty] private bool _openSensor;

    /// <summary>
    /// 传感器触发类型
    /// </summary>
    [ObservableProperty] private int _sensorTriggerType;

    /// <summary>
    /// 传感器死区
    /// </summary>
    [ObservableProperty] private int _sensorDeadZoneValue;

    /// <summary>
    /// 灵敏度
    /// </summary>
    [ObservableProperty] private int _sensorSensitivityValue;

    /// <summary>
    /// X轴
    /// </summary>
    [ObservableProperty] private int _sensorSensitivityX;

    /// <summary>
    /// Y轴
    /// </summary>
    [ObservableProperty] private int _sensorSensitivityY;

    /// <summary>
    /// 传感器曲线
    /// </summary>
    [ObservableProperty] private GamepadSensitivityType _sensorSensitivityCurve;

    /// <summary>
    /// 是否显示曲线
    /// </summary>
    [ObservableProperty] private bool _showSensorCurve;

    #endregion

    #region 模式

    /// <summary>
    /// 传感器触发按键
    /// </summary>
    [ObservableProperty] private int _sensorTriggerKey;

    /// <summary>
    /// 传感器映射类型
    /// </summary>
    [ObservableProperty] private int _sensorMapType;

    #endregion

    #region 快速连点

    /// <summary>
    /// Every Turbo field has a matching CanTurbo flag for the same button further down; the two are
    /// set independently, and the generated code does not clear a Turbo value when its CanTurbo
    /// flag turns false.
    /// </summary>
    [ObservableProperty] private GamepadTurboType _turboLB;
    [ObservableProperty] private GamepadTurboType _turboRB;
    [ObservableProperty] private GamepadTurboType _turboLT;
    [ObservableProperty] private GamepadTurboType _turboRT;
    [ObservableProperty] private GamepadTurboType _turboA;
    [ObservableProperty] private GamepadTurboType _turboB;
    [ObservableProperty] private GamepadTurboType _turboX;
    [ObservableProperty] private GamepadTurboType _turboY;
    [ObservableProperty] private GamepadTurboType _turboUp;
    [ObservableProperty] private GamepadTurboType _turboDown;
    [ObservableProperty] private GamepadTurboType _turboLeft;
    [ObservableProperty] private GamepadTurboType _turboRight;
    [ObservableProperty] private GamepadTurboType _turboM1;
    [ObservableProperty] private GamepadTurboType _turboM2;
    [ObservableProperty] private GamepadTurboType _turboM3;
    [ObservableProperty] private GamepadTurboType _turboM4;
    [ObservableProperty] private GamepadTurboType _turboML;
    [ObservableProperty] private GamepadTurboType _turboMR;
    [ObservableProperty] private int _turboLevel;
    [ObservableProperty] private int _turboRate;
    [ObservableProperty] private bool _canTurboLB;
    [ObservableProperty] private bool _canTurboRB;
    [ObservableProperty] private bool _canTurboLT;
    [ObservableProperty] private bool _canTurboRT;
    [ObservableProperty] private bool _canTurboA;
    [ObservableProperty] private bool _canTurboB;
    [ObservableProperty] private bool _canTurboX;
    [ObservableProperty] private bool _canTurboY;
    [ObservableProperty] private bool _canTurboUp;
    [ObservableProperty] private bool _canTurboDown;
    [ObservableProperty] private bool _canTurboLeft;
    [ObservableProperty] private bool _canTurboRight;
    [ObservableProperty] private bool _canTurboM1;
    [ObservableProperty] private bool _canTurboM2;
    [ObservableProperty] private bool _canTurboM3;
    [ObservableProperty] private bool _canTurboM4;
    [ObservableProperty] private bool _canTurboML;
    [ObservableProperty] private bool _canTurboMR;

    #endregion

    #region 杂项设置

    /// <summary>
    /// AutoShutdownMinutes is a plain int whose generated setter has no range check, so zero or
    /// negative values pass through unchanged.
    /// </summary>
    [ObservableProperty] private int _autoShutdownMinutes;

    #endregion

    #region 马达设置

    [ObservableProperty] private bool _experienceVibration;
    /// <summary>
    /// The motor levels are bytes, so they can hold only 0 to 255.
    /// </summary>
    [ObservableProperty] private byte _leftMotorLevel;
    [ObservableProperty] private byte _rightMotorLevel;
    [ObservableProperty] private int _motorTriggerMode;
    [ObservableProperty] private int _motorGripMode;
    [ObservableProperty] private bool _showMotorGrip;
    [ObservableProperty] private bool _showMotorTriggerMode;

    #endregion

    #region 显示选项

    /// <summary>
    /// These Show flags only decide which parts of the view appear; they are stored apart from the
    /// settings they guard, so hiding a section leaves its values as they were.
    /// </summary>
    [ObservableProperty] private bool _showRockerCenterCalibrate;
    [ObservableProperty] private bool _showSensorCalibrate;
    [ObservableProperty] private bool _showRockerResolutionReturnRate;
    [ObservableProperty] private bool _rockerAdvanced;
    [ObservableProperty] private bool _showRockerAdvanced;
    [ObservableProperty] private bool _showLightDockNote;
    /// <summary>
    /// RockerCalibrateContent is typed object, so a ContentControl bound to it shows a UIElement
    /// directly and looks up a DataTemplate for any other type.
    /// </summary>
    [ObservableProperty] private object _rockerCalibrateContent;

    #endregion

    #region 宏编辑

    /// <summary>
    /// 当前选中的宏
    /// </summary>
    [ObservableProperty] private MacroModel _currentSelectedMacro;

    /// <summary>
    /// 是否正在录制
    /// </summary>
    [ObservableProperty] private bool _macroRecording;

    /// <summary>
    /// 延时动作类型
    /// </summary>
    [ObservableProperty] private MacroDelayKind _macroDelayKind;

    /// <summary>
    /// 当前选中的宏指令
    /// </summary>
    [ObservableProperty] private MacroActionModel _currentSelectedAction;

    #endregion

    #region 灯光设置

    /// <summary>
    /// 当前配置
    /// </summary>
    [ObservableProperty] private ConfigModel _currentConfig;

    /// <summary>
    /// 是否支持灯光编辑
    /// </summary>
    [ObservableProperty] private bool _canLightColor;

    /// <summary>
    /// 是否可以进行呼吸灯编辑
    /// </summary>
    [ObservableProperty] private bool _canLightBreath;

    /// <summary>
    /// LightCount, LightBrightness and LightModeIndex are plain ints with no range check in their
    /// generated setters, so any limits must come from the view or the caller.
    /// </summary>
    [ObservableProperty] private int _lightCount;
    [ObservableProperty] private Color _lightColor;
    [ObservableProperty] private int _lightBrightness;
    [ObservableProperty] private int _lightModeIndex;
    /// <summary>
    /// HasLight and SettingType both re-raise ShowLight, so a change to either one makes bindings
    /// re-read it; any further field that ShowLight reads needs the same attribute, or the view
    /// keeps a stale value.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowLight))]
    private bool _hasLight;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowLight))]
    private bool _settingType;
    /// <summary>
    /// HasRockerSensitivity is an independent flag kept with the lighting fields; like the others,
    /// it notifies only when its value actually changes.
    /// </summary>
    [ObservableProperty] private bool _hasRockerSensitivity;

    #endregion

    #endregion
}
