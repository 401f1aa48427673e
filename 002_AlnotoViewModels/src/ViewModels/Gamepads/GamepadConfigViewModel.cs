/*
 * Holds the bindable state of the gamepad configuration screen: one source-generated observable
 * property per button mapping, macro slot, stick, trigger, turbo, vibration, lighting and motion
 * setting, plus read-only properties computed from the selected device. Setting Device raises
 * change notifications for the calibration button text, the sensor-calibration flag and the two
 * key-test image flags. Setting CurrentConfig makes the navigate-to-settings command re-check
 * whether it can run.
 * HasKeyTestImages reads the supported-device table on every read, and ShowDeviceImage is its
 * negation. Injected services sit in readonly fields, and plain private fields keep the last read
 * controller input and the config-switching flags.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;
using System.Windows.Media;
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Alnoto.Extensions;
using Alnoto.Infrastructure.Helpers;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Data;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Microsoft.Win32;
using Prism.Dialogs;
using Prism.Ioc;
using Prism.Navigation.Regions;
using Alnoto.Views.Gamepads;

namespace Alnoto.ViewModels.Gamepads
{
    public partial class GamepadConfigViewModel : ObservableRecipient, INavigationAware, IRegionAware,
        IRecipient<DeviceDisconnectMessage>, IRecipient<GotoHomeMessage>, IRecipient<LoadingTimeoutMessage>,
        ITurboAware, IMotorAware, ILightAware, IRockerAware, ITriggerAware, IKeyMapAware, IGamepadFullAware, ISensorAware
    {
        /// <summary>
        /// Picks a localization key from the device model string using exact, case-sensitive ==
        /// checks tried in order. A model string that differs only in case from a listed one gets
        /// the generic rocker text.
        /// </summary>
        public string CalibrateRockerButtonText
        {
            get
            {
                
                if (Device?.DeviceMode == "G50 8K")
                {
                    return LanguageService.L("L.Gamepad.Config.Action.CalibrateRockerTrigger");
                }
                if (Device?.DeviceMode == "G60")
                {
                    return LanguageService.L("L.Gamepad.Config.Action.CalibrateRockerTriggerG60");
                }
                // Also reached when Device is null, because Device?.DeviceMode is then null and
                // matches neither string.
                return LanguageService.L("L.Gamepad.Config.Action.CalibrateRocker");
            }
        }

        /// <summary>
        /// True only for the four model strings listed, compared exactly with ==. A null Device
        /// gives a null left side in every comparison, so the result is false.
        /// </summary>
        public bool ShowSensorCalibrate
        {
            get
            {
                return Device?.DeviceMode == "F1" ||
                       Device?.DeviceMode == "G50 8K" ||
                       Device?.DeviceMode == "G60" ||
                       Device?.DeviceMode == "G3 Ultra 8K";
            }
        }

        /// <summary>
        /// The generator turns this into a Device property whose setter also raises PropertyChanged
        /// for the four computed properties named here. Those properties have no backing fields, so
        /// without these entries their bindings would keep showing the previous device's values.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(
            nameof(CalibrateRockerButtonText),
            nameof(ShowSensorCalibrate),
            nameof(HasKeyTestImages),
            nameof(ShowDeviceImage))]
        private DeviceModel? _device;

        /// <summary>
        /// On change, the generated setter calls NotifyCanExecuteChanged on
        /// NavigateToSettingCommand, so controls bound to it re-query whether it can run for the
        /// new config.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(NavigateToSettingCommand))]
        private ConfigModel? _currentConfig = default!;

        /// <summary>
        /// Recomputed on every read by scanning DeviceData.Gamepad.SupportedList for the first
        /// entry whose model matches Device's, ignoring case. For example, a device reporting "abc"
        /// matches an entry listed as "ABC".
        /// </summary>
        public bool HasKeyTestImages
        {
            get
            {
                // string.Equals returns true for two nulls, so a null Device matches only an entry
                // whose DeviceMode is also null.
                var supported = DeviceData.Gamepad.SupportedList
                    .FirstOrDefault(i => string.Equals(i.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase));

                // When no entry matches, FirstOrDefault gives null and the ?? turns that into
                // false, so unknown models count as having no key-test images.
                return supported?.HasKeyTestImages ?? false;
            }
        }

        /// <summary>
        /// Always the negation of HasKeyTestImages, recomputed from it on each read.
        /// </summary>
        public bool ShowDeviceImage => !HasKeyTestImages;

        #region 按键枚举
        // 基础按键映射
        [ObservableProperty]
        private GamepadFuncType _funcLT = default!;
        [ObservableProperty]
        private GamepadFuncType _funcLB = default!;
        [ObservableProperty]
        private GamepadFuncType _funcL3 = default!;
        [ObservableProperty]
        private GamepadFuncType _funcUp = default!;
        [ObservableProperty]
        private GamepadFuncType _funcLeft = default!;
        [ObservableProperty]
        private GamepadFuncType _funcRight = default!;
        [ObservableProperty]
        private GamepadFuncType _funcDown = default!;
        /// <summary>
        /// The M1–M4, ML and MR mapping fields pair by key name with the six MacroM fields below.
        /// </summary>
        [ObservableProperty]
        private GamepadFuncType _funcM1 = default!;
        [ObservableProperty]
        private GamepadFuncType _funcM3 = default!;
        [ObservableProperty]
        private GamepadFuncType _funcML = default!;
        [ObservableProperty]
        private GamepadFuncType _funcMinus = default!;
        [ObservableProperty]
        private GamepadFuncType _funcSelect = default!;
        [ObservableProperty]
        private GamepadFuncType _funcHome = default!;
        [ObservableProperty]
        private GamepadFuncType _funcStart = default!;
        [ObservableProperty]
        private GamepadFuncType _funcPlus = default!;
        [ObservableProperty]
        private GamepadFuncType _funcRT = default!;
        [ObservableProperty]
        private GamepadFuncType _funcRB = default!;
        [ObservableProperty]
        private GamepadFuncType _funcR3 = default!;
        [ObservableProperty]
        private GamepadFuncType _funcY = default!;
        [ObservableProperty]
        private GamepadFuncType _funcB = default!;
        [ObservableProperty]
        private GamepadFuncType _funcX = default!;
        [ObservableProperty]
        private GamepadFuncType _funcA = default!;
        [ObservableProperty]
        private GamepadFuncType _funcM2 = default!;
        [ObservableProperty]
        private GamepadFuncType _funcM4 = default!;
        [ObservableProperty]
        private GamepadFuncType _funcMR = default!;
        /// <summary>
        /// The macro fields are nullable, so each of these six keys can hold no macro at all.
        /// </summary>
        [ObservableProperty]
        private MacroModel? _macroM1 = default!;
        [ObservableProperty]
        private MacroModel? _macroM2 = default!;
        [ObservableProperty]
        private MacroModel? _macroM3 = default!;
        [ObservableProperty]
        private MacroModel? _macroM4 = default!;
        [ObservableProperty]
        private MacroModel? _macroML = default!;
        [ObservableProperty]
        private MacroModel? _macroMR = default!;
        #endregion

        #region 摇杆
        // 摇杆 基础配置
        [ObservableProperty]
        private int _rockerReturnRate = default!;
        /// <summary>
        /// Resolution, return rate, exchange flag and debounce are shared by both sticks, while the
        /// groups below are kept per stick.
        /// </summary>
        [ObservableProperty]
        private int _rockerResolution = default!;

        [ObservableProperty]
        private bool _rockerExchange = default!;
        [ObservableProperty]
        private int _rockerDebounce = default!;
        // 左摇杆 高级配置
        [ObservableProperty]
        private int _leftRockerOuterDiameter = default!;
        [ObservableProperty]
        private bool _leftRockerReverseX = default!;
        [ObservableProperty]
        private bool _leftRockerReverseY = default!;
        /// <summary>
        /// P1 and P2 are two System.Windows.Point values kept next to the curve type. The
        /// right-stick group mirrors this left-stick group field for field.
        /// </summary>
        [ObservableProperty]
        private Point _leftRockerSensitivityP1 = default!;
        [ObservableProperty]
        private Point _leftRockerSensitivityP2 = default!;
        [ObservableProperty]
        private GamepadSensitivityType _leftRockerSensitivityCurve = default!;
        // 右摇杆 基础配置
        [ObservableProperty]
        private int _rightRockerOuterDiameter = default!;
        [ObservableProperty]
        private bool _rightRockerReverseX = default!;
        [ObservableProperty]
        private bool _rightRockerReverseY = default!;
        [ObservableProperty]
        private Point _rightRockerSensitivityP1 = default!;
        [ObservableProperty]
        private Point _rightRockerSensitivityP2 = default!;
        [ObservableProperty]
        private GamepadSensitivityType _rightRockerSensitivityCurve = default!;
        /// <summary>
        /// Unlike its neighbours this field has an explicit initializer, though 0 is also the int
        /// default.
        /// </summary>
        [ObservableProperty]
        private int _rockerCursorType = 0;
        [ObservableProperty]
        private bool _rockerAdvanced = default!;
        #endregion

        #region 扳机
        // 扳机 基础配置
        [ObservableProperty]
        private bool _triggerExchange = default!;
        // 左扳机 高级配置
        [ObservableProperty]
        private double _leftTriggerCalibratedValue = default!;
        /// <summary>
        /// Each trigger keeps its raw and calibrated readings as separate doubles, so both values
        /// are held at once.
        /// </summary>
        [ObservableProperty]
        private double _leftTriggerRawValue = default!;
        [ObservableProperty]
        private Point _leftTriggerSensitivityP1 = default!;
        [ObservableProperty]
        private Point _leftTriggerSensitivityP2 = default!;
        [ObservableProperty]
        private GamepadSensitivityType _leftTriggerSensitivityCurve = default!;
        // 右扳机 高级配置
        [ObservableProperty]
        private double _rightTriggerCalibratedValue = default!;
        [ObservableProperty]
        private double _rightTriggerRawValue = default!;
        [ObservableProperty]
        private Point _rightTriggerSensitivityP1 = default!;
        [ObservableProperty]
        private Point _rightTriggerSensitivityP2 = default!;
        [ObservableProperty]
        private GamepadSensitivityType _rightTriggerSensitivityCurve = default!;
        #endregion

        #region 连发
        // 连发 按键
        [ObservableProperty]
        private GamepadTurboType _turboLB = default!;
        /// <summary>
        /// There is one turbo setting per turbo-capable key, eighteen in all, and each pairs by
        /// name with a CanTurbo flag further down.
        /// </summary>
        [ObservableProperty]
        private GamepadTurboType _turboRB = default!;
        [ObservableProperty]
        private GamepadTurboType _turboLT = default!;
        [ObservableProperty]
        private GamepadTurboType _turboRT = default!;
        [ObservableProperty]
        private GamepadTurboType _turboA = default!;
        [ObservableProperty]
        private GamepadTurboType _turboB = default!;
        [ObservableProperty]
        private GamepadTurboType _turboX = default!;
        [ObservableProperty]
        private GamepadTurboType _turboY = default!;
        [ObservableProperty]
        private GamepadTurboType _turboUp = default!;
        [ObservableProperty]
        private GamepadTurboType _turboDown = default!;
        [ObservableProperty]
        private GamepadTurboType _turboLeft = default!;
        [ObservableProperty]
        private GamepadTurboType _turboRight = default!;
        [ObservableProperty]
        private GamepadTurboType _turboM1 = default!;
        [ObservableProperty]
        private GamepadTurboType _turboM2 = default!;
        [ObservableProperty]
        private GamepadTurboType _turboM3 = default!;
        [ObservableProperty]
        private GamepadTurboType _turboM4 = default!;
        [ObservableProperty]
        private GamepadTurboType _turboML = default!;
        [ObservableProperty]
        private GamepadTurboType _turboMR = default!;
        /// <summary>
        /// Level and rate are single values shared by every turbo key rather than stored per key.
        /// </summary>
        [ObservableProperty]
        private int _turboLevel = default!;
        [ObservableProperty]
        private int _turboRate = default!;
        /// <summary>
        /// There is one flag per Turbo field, using the same key names in the same order.
        /// </summary>
        [ObservableProperty]
        private bool _canTurboLB = default!;
        [ObservableProperty]
        private bool _canTurboRB = default!;
        [ObservableProperty]
        private bool _canTurboLT = default!;
        [ObservableProperty]
        private bool _canTurboRT = default!;
        [ObservableProperty]
        private bool _canTurboA = default!;
        [ObservableProperty]
        private bool _canTurboB = default!;
        [ObservableProperty]
        private bool _canTurboX = default!;
        [ObservableProperty]
        private bool _canTurboY = default!;
        [ObservableProperty]
        private bool _canTurboUp = default!;
        [ObservableProperty]
        private bool _canTurboDown = default!;
        [ObservableProperty]
        private bool _canTurboLeft = default!;
        [ObservableProperty]
        private bool _canTurboRight = default!;
        [ObservableProperty]
        private bool _canTurboM1 = default!;
        [ObservableProperty]
        private bool _canTurboM2 = default!;
        [ObservableProperty]
        private bool _canTurboM3 = default!;
        [ObservableProperty]
        private bool _canTurboM4 = default!;
        [ObservableProperty]
        private bool _canTurboML = default!;
        [ObservableProperty]
        private bool _canTurboMR = default!;
        #endregion

        #region 其他
        // 空闲自动关闭 配置
        [ObservableProperty]
        private int _autoShutdownMinutes = default!;
        // 震动体验
        [ObservableProperty]
        private bool _experienceVibration = default!;
        // 震动级别
        [ObservableProperty]
        private byte _leftMotorLevel = default!;
        /// <summary>
        /// Motor levels are bytes, so each stays within 0 to 255 by type.
        /// </summary>
        [ObservableProperty]
        private byte _rightMotorLevel = default!;
        [ObservableProperty]
        private int _motorGripMode = default!;
        [ObservableProperty]
        private int _motorTriggerMode = default!;
        // 灯光颜色
        [ObservableProperty]
        private int _lightCount = default!;
        /// <summary>
        /// This is a System.Windows.Media.Color, so it carries an alpha channel as well as RGB.
        /// </summary>
        [ObservableProperty]
        private Color _lightColor = default!;

        [ObservableProperty]
        private int _lightBrightness = default!;
        // 灯光模式
        [ObservableProperty]
        private int _lightModeIndex = default!;
        #endregion

        #region 体感
        // 体感开关
        [ObservableProperty]
        private bool _openSensor = default!;
        // 体感触发方式
        [ObservableProperty]
        private int _sensorTriggerType = default!;
        // 体感死区
        [ObservableProperty]
        private int _sensorDeadZoneValue = default!;
        // 体感灵敏度
        [ObservableProperty]
        private int _sensorSensitivityValue = default!;
        // 体感映射类型
        [ObservableProperty]
        private int _sensorMapType = default!;
        [ObservableProperty]
        private int _sensorTriggerKey = default!;
        // 体感灵敏度
        [ObservableProperty]
        private int _sensorSensitivityX = default!;
        /// <summary>
        /// X and Y sensitivities are separate, and the curve uses the same GamepadSensitivityType
        /// enum as the sticks and triggers.
        /// </summary>
        [ObservableProperty]
        private int _sensorSensitivityY = default!;
        [ObservableProperty]
        private GamepadSensitivityType _sensorSensitivityCurve = default!;
        #endregion

        /// <summary>
        /// Has no initializer, so it starts at 0, and it is a separate value from _rockerDebounce.
        /// </summary>
        [ObservableProperty]
        private int _keyDebounceMs;

        #region 依赖注入字段
        /// <summary>
        /// Injected services are private protected readonly: reachable only from this class and
        /// from derived classes in the same assembly, and assignable only in a constructor or
        /// initializer. The = default! only silences nullable warnings until then.
        /// </summary>
        private protected readonly IRegionManager RegionManager = default!;
        private protected readonly IDialogService DialogService = default!;
        private protected readonly IModalService ModalService = default!;
        private protected readonly IConfigStorageService ConfigStorageService = default!;
        private protected readonly IGamepadConfigStorageService GamepadConfigStorageService = default!;
        private protected readonly IMapper Mapper = default!;
        /// <summary>
        /// Unlike the services around it, this flag is not readonly, so it can change after
        /// construction.
        /// </summary>
        private bool _isFirstTimeInitialization = false; // 标志：首次初始化
        private protected readonly IMacroStorageService MacroStorageService = default!;
        private protected readonly IMacroActionStorageService MacroActionStorageService = default!;
        private protected readonly ILanguageService LanguageService = default!;
        private protected readonly IGamepadHardwareLoader GamepadHardwareLoader = default!;
        /// <summary>
        /// Not readonly, so the manager instance can be replaced after construction.
        /// </summary>
        private GamepadDeviceManager _gamepadDeviceManager = default!;
        private bool _checkTrigger;
        private bool _isNavigating = false;
        private bool _isInitializing = false;
        #endregion

        private bool _isChangingConfig;
        /// <summary>
        /// A plain field separate from CurrentConfig, so assigning it raises no property-change
        /// notification.
        /// </summary>
        private ConfigModel? _pendingCreateConfig;
        /// <summary>
        /// Holds the last stored input in raw widths: a 16-bit button field, 8-bit triggers from 0
        /// to 255, and signed 16-bit stick axes from −32768 to 32767. All start at 0, and as plain
        /// fields none of them raise property changes.
        /// </summary>
        private ushort _previousButtons;
        private byte _previousLeftTrigger;
        private byte _previousRightTrigger;
        private short _previousThumbLX;
        private short _previousThumbLY;
        private short _previousThumbRX;
        private short _previousThumbRY;
    }
}
