/*
 * Reads a connected pad's settings through GamepadDeviceManager and copies them, converted to UI
 * ranges, into view-model interfaces for turbo, motors and grip, lighting, sticks, triggers, gyro
 * and key mapping, and loads each configuration's stored macros from storage. Each Load method is
 * independent and awaits its own device reads, but several of them request the same custom data
 * block with GetDeviceCustomDataAsync(10) and take different byte offsets from it. The device mode
 * string picks which layout those bytes follow. Stick and gyro loading find that mode by casting
 * the view model to ILightAware, so they need a view model that also implements it.
 * ResetHardwareAsync issues a factory reset and then rewrites the key mapping, with short pauses
 * between the device writes and reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using AutoMapper;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Shared.Helpers.Device;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Data;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Domain.Macros;

namespace Alnoto.Shared.Services;

/// <summary>
/// 手柄硬件加载服务实现
/// </summary>
public class GamepadHardwareLoader : IGamepadHardwareLoader
{
    /// <summary>
    /// Language, storage and mapper dependencies are used only for localized light-mode labels and
    /// the default macro name, and for macro persistence and model mapping; every device call goes
    /// through the GamepadDeviceManager each method receives.
    /// </summary>
    private readonly ILanguageService _languageService;
    private readonly IMacroStorageService _macroStorageService;
    private readonly IMacroActionStorageService _macroActionStorageService;
    private readonly IMapper _mapper;

    /// <summary>
    /// 初始化硬件加载服务
    /// </summary>
    /// <param name="languageService">语言服务</param>
    /// <param name="macroStorageService">宏存储服务</param>
    /// <param name="macroActionStorageService">宏动作存储服务</param>
    /// <param name="mapper">AutoMapper映射器</param>
    public GamepadHardwareLoader(
        ILanguageService languageService,
        IMacroStorageService macroStorageService,
        IMacroActionStorageService macroActionStorageService,
        IMapper mapper)
    {
        // Arguments are stored as given with no null checks, so a missing dependency only fails
        // when a method first uses it.
        _languageService = languageService;
        _macroStorageService = macroStorageService;
        _macroActionStorageService = macroActionStorageService;
        _mapper = mapper;
    }

    #region 连发

    /// <summary>
    /// Pairs a UI slider value (key) with a hardware turbo speed (value), and both conversions
    /// search this one static map. Keys are not contiguous: values such as 13, 15 or 16 have no
    /// entry, so ConvertTurboSpeed maps them to its fallback rather than to a nearby speed.
    /// </summary>
    private static readonly Dictionary<int, int> _turboRateMap = new()
    {
        { 1, 1000 },
        { 2, 500 },
        { 3, 330 },
        { 4, 250},
        { 5, 200 },
        { 6, 160 },
        { 7, 140 },
        { 8, 120 },
        { 9, 110 },
        { 10, 100 },
        { 11, 90 },
        { 12, 80 },
        { 14, 70 },
        { 17, 60 },
        { 20, 50 },
        { 25, 40 },
        { 33, 30 }
    };

    /// <summary>
    /// Returns the shared static instance rather than a copy, so a caller that modifies it changes
    /// the conversions for every loader instance.
    /// </summary>
    public Dictionary<int, int> TurboRateMap => _turboRateMap;

    /// <summary>
    /// 异步加载连发配置并更新视图模型
    /// </summary>
    /// <param name="vm">视图模型</param>
    /// <param name="deviceManager">设备管理器</param>
    /// <returns>任务</returns>
    public async Task LoadTurboAsync(ITurboAware vm, GamepadDeviceManager deviceManager)
    {
        // The supported-key lists only ever set CanTurbo flags to true and never reset them, so a
        // flag left true by an earlier device stays true unless the view model clears it first.
        var supportTurboResult = await deviceManager.GetDeviceSupportTurboAsync();
        if (supportTurboResult != null)
        {
            // SupportAuto decides which keys may use turbo at all; SupportManual is read later to
            // decide which keys receive a current turbo type.
            foreach (var item in supportTurboResult.SupportAuto)
            {
                switch (item)
                {
                    // These keys fall through to an empty case, so even when the device reports
                    // them their CanTurbo and Turbo properties are never touched.
                    case GamepadKeyType.Minus2:
                    case GamepadKeyType.Plus2:
                    case GamepadKeyType.L3:
                    case GamepadKeyType.R3:
                    case GamepadKeyType.Super1:
                    case GamepadKeyType.Super2:
                    case GamepadKeyType.Super3:
                    case GamepadKeyType.Super4:
                        // 这些键不处理连发
                        break;
                    // Any key type not listed in this switch is ignored silently, because there is
                    // no default branch.
                    case GamepadKeyType.L2:
                        vm.CanTurboLT = true;
                        break;
                    case GamepadKeyType.R2:
                        vm.CanTurboRT = true;
                        break;
                    case GamepadKeyType.L1:
                        vm.CanTurboLB = true;
                        break;
                    case GamepadKeyType.R1:
                        vm.CanTurboRB = true;
                        break;
                    case GamepadKeyType.Up:
                        vm.CanTurboUp = true;
                        break;
                    case GamepadKeyType.Down:
                        vm.CanTurboDown = true;
                        break;
                    case GamepadKeyType.Left:
                        vm.CanTurboLeft = true;
                        break;
                    case GamepadKeyType.Right:
                        vm.CanTurboRight = true;
                        break;
                    case GamepadKeyType.A:
                        vm.CanTurboA = true;
                        break;
                    case GamepadKeyType.B:
                        vm.CanTurboB = true;
                        break;
                    case GamepadKeyType.X:
                        vm.CanTurboX = true;
                        break;
                    case GamepadKeyType.Y:
                        vm.CanTurboY = true;
                        break;
                    case GamepadKeyType.M1:
                        vm.CanTurboM1 = true;
                        break;
                    case GamepadKeyType.M2:
                        vm.CanTurboM2 = true;
                        break;
                    case GamepadKeyType.M3:
                        vm.CanTurboM3 = true;
                        break;
                    case GamepadKeyType.M4:
                        vm.CanTurboM4 = true;
                        break;
                    case GamepadKeyType.ML:
                        vm.CanTurboML = true;
                        break;
                    case GamepadKeyType.MR:
                        vm.CanTurboMR = true;
                        break;
                }
            }
        }

        // The current state is read even when the support read returned null, but nothing from it
        // is applied unless both results are present.
        var currentTurboResult = await deviceManager.GetDeviceCurrentTurboAsync();
        // The hardware speed is converted back to a slider key by an exact value match: speed 250
        // gives key 4 and speed 30 gives key 33. A speed with no match, such as 75, gives the key
        // of the first entry the dictionary enumerates.
        if (supportTurboResult != null && currentTurboResult != null)
        {
            // 设置滑块UI值
            vm.TurboRate = ConvertTurboRate(currentTurboResult.TurboSpeed); // 转换为UI索引

            // CurrentManual and CurrentAuto are indexed with the same i as SupportManual, so they
            // must be at least as long as it and must line up with it entry by entry.
            for (var i = 0; i < supportTurboResult.SupportManual.Length; i++)
            {
                var item = supportTurboResult.SupportManual[i];

                // 使用局部变量确定连发类型
                var isManual = currentTurboResult.CurrentManual[i];
                // Manual and auto are stored as separate flags for each key position.
                var isAuto = currentTurboResult.CurrentAuto[i];

                // Only one flag set selects a type: manual true with auto false gives Manual, and
                // the reverse gives Auto. Both false, or both true, leave the key Disabled.
                var turboType = GamepadTurboType.Disabled;
                if (isManual && !isAuto)
                {
                    turboType = GamepadTurboType.Manual;
                }
                else if (!isManual && isAuto)
                {
                    turboType = GamepadTurboType.Auto;
                }

                // Unlike the support pass, this switch assigns the type even when it is Disabled,
                // so every listed key the device reports gets overwritten with its current
                // hardware state.
                switch (item)
                {
                    case GamepadKeyType.Minus2:
                    case GamepadKeyType.Plus2:
                    case GamepadKeyType.L3:
                    case GamepadKeyType.R3:
                    case GamepadKeyType.Super1:
                    case GamepadKeyType.Super2:
                    case GamepadKeyType.Super3:
                    case GamepadKeyType.Super4:
                        // 这些键不处理连发
                        break;
                    case GamepadKeyType.L2:
                        vm.TurboLT = turboType;
                        break;
                    case GamepadKeyType.R2:
                        vm.TurboRT = turboType;
                        break;
                    case GamepadKeyType.L1:
                        vm.TurboLB = turboType;
                        break;
                    case GamepadKeyType.R1:
                        vm.TurboRB = turboType;
                        break;
                    case GamepadKeyType.Up:
                        vm.TurboUp = turboType;
                        break;
                    case GamepadKeyType.Down:
                        vm.TurboDown = turboType;
                        break;
                    case GamepadKeyType.Left:
                        vm.TurboLeft = turboType;
                        break;
                    case GamepadKeyType.Right:
                        vm.TurboRight = turboType;
                        break;
                    case GamepadKeyType.A:
                        vm.TurboA = turboType;
                        break;
                    case GamepadKeyType.B:
                        vm.TurboB = turboType;
                        break;
                    case GamepadKeyType.X:
                        vm.TurboX = turboType;
                        break;
                    case GamepadKeyType.Y:
                        vm.TurboY = turboType;
                        break;
                    case GamepadKeyType.M1:
                        vm.TurboM1 = turboType;
                        break;
                    case GamepadKeyType.M2:
                        vm.TurboM2 = turboType;
                        break;
                    case GamepadKeyType.M3:
                        vm.TurboM3 = turboType;
                        break;
                    case GamepadKeyType.M4:
                        vm.TurboM4 = turboType;
                        break;
                    case GamepadKeyType.ML:
                        vm.TurboML = turboType;
                        break;
                    case GamepadKeyType.MR:
                        vm.TurboMR = turboType;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 将TurboRate UI值转换为TurboSpeed（硬件值）
    /// </summary>
    /// <param name="turboRate">UI值 (1-33)</param>
    /// <returns>硬件值 (1000-30)</returns>
    public int ConvertTurboSpeed(int turboRate)
    {
        // 没有匹配的键时返回第一项
        if (!_turboRateMap.ContainsKey(turboRate))
            return _turboRateMap.First().Value;

        // When the key exists, the paired speed is returned directly, so ConvertTurboSpeed(10)
        // returns 100. A missing key such as 13 returns the value of the first entry the
        // dictionary enumerates instead of throwing.
        return _turboRateMap[turboRate];
    }

    /// <summary>
    /// 将TurboSpeed（硬件值）转换为TurboRate UI值
    /// </summary>
    /// <param name="turboSpeed">硬件值 (1000-30)</param>
    /// <returns>UI值 (1-33)</returns>
    private static int ConvertTurboRate(int turboSpeed)
    {
        // 如果没有完全匹配的值
        if (!_turboRateMap.ContainsValue(turboSpeed))
            return _turboRateMap.First().Key;

        // 直接返回匹配的键
        return _turboRateMap.First(item => item.Value == turboSpeed).Key;
    }

    #endregion

    #region 马达

    /// <summary>
    /// 异步加载马达配置并更新视图模型
    /// </summary>
    /// <param name="vm">视图模型</param>
    /// <param name="deviceManager">设备管理器</param>
    /// <returns>任务</returns>
    /// <remarks>
    /// AC值与XInput关系：
    ///   0x0A-0x0D：左马达弱震(动)/属于底层库无法获取状态值
    ///   0x0E-0x11：左马达强震(动)/属于底层库无法获取状态值
    ///   0x12-0x15：右马达弱震(动)/属于底层库无法获取状态值
    ///   0x16-0x19：右马达强震(动)/属于底层库无法获取状态值
    /// </remarks>
    public async Task LoadMotorAsync(IMotorAware vm, GamepadDeviceManager deviceManager)
    {
        // A null result is tolerated: each field falls back through ?? or Convert, so both motor
        // levels are computed from 0 and the shutdown time becomes 0.
        var motorValue = await deviceManager.GetDeviceMotorAsync();

        // 马达强度转成5个挡位
        vm.LeftMotorLevel = MotorLevelHelper.FromHardware(motorValue?.motor0 ?? 0);
        // MotorLevelHelper.FromHardware converts each raw motor strength into the UI level, and
        // the left and right motors are converted independently.
        vm.RightMotorLevel = MotorLevelHelper.FromHardware(motorValue?.motor1 ?? 0);

        // Convert.ToInt32 on a null object returns 0, so a failed read shows 0 auto-shutdown
        // minutes rather than throwing.
        vm.AutoShutdownMinutes = Convert.ToInt32(motorValue?.autoShutdownTime);

        // 读取手柄握持方式
        var motorData = await deviceManager.GetDeviceCustomDataAsync(10);
        // Byte 4 of the custom data block holds the grip mode, and only bytes 0x00 to 0x03 are
        // recognised.
        if (motorData != null)
        {
            // 0x00 and 0x01 both map to UI index 0, 0x02 maps to 1 and 0x03 maps to 2. Any other
            // byte leaves MotorGripMode at its previous value.
            switch (motorData[4])
            {
                case 0x00:
                case 0x01:
                    vm.MotorGripMode = 0; // 横握
                    break;
                case 0x02:
                    vm.MotorGripMode = 1; // 单手
                    break;
                case 0x03:
                    vm.MotorGripMode = 2; // 竖握
                    break;
            }
        }
    }
    #endregion

    #region 灯光
    /// <summary>
    /// 异步加载灯光配置并更新视图模型
    /// </summary>
    /// <param name="vm">视图模型</param>
    /// <param name="deviceManager">设备管理器</param>
    /// <returns>任务</returns>
    public async Task LoadLightAsync(ILightAware vm, GamepadDeviceManager deviceManager)
    {
        // All labels are resolved before moving to the UI thread, so the dispatcher callback only
        // adds the strings that were already built.
        var LightModeClose = _languageService.L("L.Gamepad.Setting.Light.Mode.Close");
        var LightMode1 = _languageService.L("L.Gamepad.Setting.Light.Mode.1");
        var LightMode2 = _languageService.L("L.Gamepad.Setting.Light.Mode.2");
        var LightMode3 = _languageService.L("L.Gamepad.Setting.Light.Mode.3");
        var LightMode4 = _languageService.L("L.Gamepad.Setting.Light.Mode.4");
        var LightMode5 = _languageService.L("L.Gamepad.Setting.Light.Mode.5");
        var LightMode6 = _languageService.L("L.Gamepad.Setting.Light.Mode.6");
        var LightMode7 = _languageService.L("L.Gamepad.Setting.Light.Mode.7");
        var LightMode8 = _languageService.L("L.Gamepad.Setting.Light.Mode.8");
        var LightMode9 = _languageService.L("L.Gamepad.Setting.Light.Mode.9");

        // Dispatcher.Invoke runs synchronously on the UI thread, so the mode list is complete
        // before LightModeIndex is assigned further down and always points into the list that was
        // just filled.
        Application.Current.Dispatcher.Invoke(() =>
        {
            // The list is rebuilt from empty on every load, so the mode order depends only on the
            // current device name and mode.
            vm.LightModeCollection.Clear();

            // 根据设备类型填充灯光模式列表
            if (vm.Device != null && vm.Device.DeviceName == "ALNOTOE" && vm.Device.DeviceMode == "F1")
            {
                // F1设备只有3个灯光模式
                vm.LightModeCollection.Add(LightModeClose);
                // In this branch, positions 1 and 2 hold modes 6 and 7, so a stored index of 1
                // means mode 6 here and not mode 1.
                vm.LightModeCollection.Add(LightMode6);
                vm.LightModeCollection.Add(LightMode7);
                return;
            }

            // Two device names share this five-entry list, so indexes 0 to 4 are valid, which
            // matches the maxModeIndex chosen below.
            if (vm.Device != null && (vm.Device.DeviceName == "ALNOTOE" || vm.Device.DeviceName == "THUNDEROBOT")
                && vm.Device.DeviceMode == "G50 8K")
            {
                // G50 8K 有5个灯光模式
                vm.LightModeCollection.Add(LightModeClose);
                vm.LightModeCollection.Add(LightMode6);
                vm.LightModeCollection.Add(LightMode7);
                vm.LightModeCollection.Add(LightMode1);
                vm.LightModeCollection.Add(LightMode8);
                return;
            }

            // Position 4 holds mode 9 on these devices, so the same stored index selects a
            // different label than it does in the default list.
            if (vm.Device != null && vm.Device.DeviceName == "ALNOTOE"
                && (vm.Device.DeviceMode == "G3V2" || vm.Device.DeviceMode == "G3 Ultra 8K"))
            {
                // G3V2和G3 Ultra 8K都是8个灯光模式，以LightMode9代替LightMode4
                vm.LightModeCollection.Add(LightModeClose);
                vm.LightModeCollection.Add(LightMode1);
                vm.LightModeCollection.Add(LightMode2);
                vm.LightModeCollection.Add(LightMode3);
                vm.LightModeCollection.Add(LightMode9);
                vm.LightModeCollection.Add(LightMode5);
                vm.LightModeCollection.Add(LightMode6);
                vm.LightModeCollection.Add(LightMode7);
                return;
            }

            // 默认设备拥有8个灯光模式
            vm.LightModeCollection.Add(LightModeClose);
            vm.LightModeCollection.Add(LightMode1);
            vm.LightModeCollection.Add(LightMode2);
            vm.LightModeCollection.Add(LightMode3);
            vm.LightModeCollection.Add(LightMode4);
            vm.LightModeCollection.Add(LightMode5);
            vm.LightModeCollection.Add(LightMode6);
            vm.LightModeCollection.Add(LightMode7);
        });

        // ===== 加载硬件默认值 =====
        var lampLightValue = await deviceManager.GetDeviceLamplightAsync();

        // 解析硬件参数
        // 颜色
        var r = Convert.ToByte(lampLightValue?.lampLight0.R);
        // Convert.ToByte on a missing reading yields 0, so a failed lamp read produces black,
        // 0,0,0.
        var g = Convert.ToByte(lampLightValue?.lampLight0.G);
        var b = Convert.ToByte(lampLightValue?.lampLight0.B);
        // 亮度：硬件 0-255，UI 0-100
        var brightness = Convert.ToInt32(lampLightValue?.lampLight0.brightness);
        // 呼吸速度：硬件 0-2048，UI 0-100；0表示关闭呼吸
        var breathSpeedRaw = lampLightValue?.lampLight0.breathSpeed ?? 0;
        // Hardware speed is scaled to a 0 to 100 range and rounded up. Raw 1024 gives 50, and raw
        // 1 gives 0.05, which rounds up to 1, so any nonzero speed stays visibly nonzero. Raw 0 is
        // handled separately and stays 0.
        var breath = breathSpeedRaw == 0 ? 0 : (int)Math.Ceiling(breathSpeedRaw / 2048f * 100f);

        // The lamp count comes straight from the hardware, and a null reading gives 0.
        vm.LightCount = Convert.ToInt32(lampLightValue?.lampLightNumber);

        // 默认灯光模式
        vm.LightColor = Color.FromRgb(r, g, b);
        // Colour and breath are always taken from the hardware; only the mode index and brightness
        // come from the custom block below.
        vm.LightBreath = breath;
        // ===== 尝试加载自定义灯光（覆盖硬件默认值）=====
        var customData = await deviceManager.GetDeviceCustomDataAsync(10);
        if (customData != null)
        {
            // Byte 1 holds the saved mode index and byte 0 holds the saved brightness. Both are
            // read as ints, so the checks below compare them as 0 to 255.
            int savedLightMode = customData[1];
            int savedBrightness = customData[0];

            // 边界检查
            var maxModeIndex = vm.Device?.DeviceMode switch
            {
                "F1" => 2,          // F1只有3个模式
                "G50 8K" => 4,      // G50 8K只有5个模式
                _ => 7,              // 其他设备8个模式
            };

            // The upper bound is chosen by device mode alone. An index beyond the current list,
            // such as 6 on a five-entry device, falls back to 0, the first entry, which is always
            // the Close label.
            if (savedLightMode < 0 || savedLightMode > maxModeIndex)
                savedLightMode = 0;
            // An out-of-range saved brightness such as 150 becomes 2 before any hardware override
            // is applied.
            if (savedBrightness < 0 || savedBrightness > 100)
                savedBrightness = 2;

            // Hardware brightness is scaled from 0 to 255 into 0 to 100 and rounded by
            // Convert.ToInt32: 128 gives 50.2, which becomes 50. On the three-mode device this
            // replaces the saved value only for indexes 1 and 2; index 0 keeps the saved byte.
            if (vm.Device != null && vm.Device.DeviceName == "ALNOTOE" && vm.Device.DeviceMode == "F1")
            {
                if (savedLightMode is (1 or 2))
                {
                    // F1设备的亮度特殊处理：只在特定模式下覆盖硬件亮度
                    savedBrightness = Convert.ToInt32(brightness / 255f * 100f);
                }
            }
            else
            {
                // 所有模式都使用硬件亮度覆盖自定义亮度
                savedBrightness = Convert.ToInt32(brightness / 255f * 100f);
            }

            // Assigned only when the custom block was read; otherwise LightModeIndex and
            // LightBrightness keep whatever the view model held before.
            vm.LightModeIndex = savedLightMode;
            vm.LightBrightness = savedBrightness;
        }
    }


    #endregion

    #region 摇杆
    public async Task LoadRockerAsync(IRockerAware vm, GamepadDeviceManager deviceManager)
    {
        // Every field below uses ?. and ??, so a null reading resets both sticks to zero dead
        // zones, zero curve points and no inversion.
        var rockerValue = await deviceManager.GetDeviceRockerAsync();

        // 左摇杆
        vm.LeftRockerMiddle = rockerValue?.left.MidpointDeadZone ?? 0;
        // The UI edge value is 100 minus the hardware edge dead zone: a dead zone of 10 shows as
        // 90, and a null read shows as 100.
        vm.LeftRockerEdge = 100 - (rockerValue?.left.EdgeDeadZone ?? 0);
        // Only the exact value 1 counts as inverted; any other value, or a null read, gives false.
        vm.LeftRockerReverseX = rockerValue?.left.XReverse == 1;
        vm.LeftRockerReverseY = rockerValue?.left.YReverse == 1;
        // The two curve points are rebuilt from their raw X and Y coordinates without scaling.
        vm.LeftRockerSensitivityP1 = new Point(rockerValue?.left.X1 ?? 0, rockerValue?.left.Y1 ?? 0);
        vm.LeftRockerSensitivityP2 = new Point(rockerValue?.left.X2 ?? 0, rockerValue?.left.Y2 ?? 0);

        // 右摇杆
        vm.RightRockerMiddle = rockerValue?.right.MidpointDeadZone ?? 0;
        vm.RightRockerEdge = 100 - (rockerValue?.right.EdgeDeadZone ?? 0);
        vm.RightRockerReverseX = rockerValue?.right.XReverse == 1;
        vm.RightRockerReverseY = rockerValue?.right.YReverse == 1;
        vm.RightRockerSensitivityP1 = new Point(rockerValue?.right.X1 ?? 0, rockerValue?.right.Y1 ?? 0);
        vm.RightRockerSensitivityP2 = new Point(rockerValue?.right.X2 ?? 0, rockerValue?.right.Y2 ?? 0);

        // 读取自定义数据：光标类型、交换开关、吸附强度、返回率、OD、解析度
        var customData = await deviceManager.GetDeviceCustomDataAsync(10);
        // The block must be exactly 20 bytes long; any other length skips every custom stick
        // setting below.
        if (customData != null && customData.Length == 20)
        {
            // The mode is only found when the view model also implements ILightAware and has a
            // device. Otherwise it is null and the default byte layout below is used.
            var deviceMode = (vm as ILightAware)?.Device?.DeviceMode;

            if (vm is IKeyMapAware keyMapVm)
            {
                // The cursor type is written only for view models that also implement
                // IKeyMapAware.
                keyMapVm.RockerCursorType = customData[2];
            }
            // Bit 3 of byte 7 holds the swap flag: 0x08 or 0x0C gives true, and 0x04 gives false.
            vm.RockerExchange = (customData[7] & (1 << 3)) != 0;

            if (deviceMode is "F1" or "G3V2" or "G3 Ultra 8K" or "G50 8K")
            {
                // For these modes one byte packs both strengths: 0x52 gives left 2 and right 5, so
                // each side ranges from 0 to 15.
                var leftAdsorption = (byte)(customData[3] & 0x0f);          // 左摇杆：低4位
                var rightAdsorption = (byte)((customData[3] >> 4) & 0x0f);   // 右摇杆：高4位
                vm.LeftRockerAdsorptionStrength = leftAdsorption;
                vm.RightRockerAdsorptionStrength = rightAdsorption;
            }
            else
            {
                // Other devices store each side's strength in its own full byte, at offsets 16 and
                // 17.
                vm.LeftRockerAdsorptionStrength = customData[16];
                vm.RightRockerAdsorptionStrength = customData[17];
            }

            // Bytes 12 and 13 hold the outer diameter for every device mode.
            vm.LeftRockerOuterDiameter = customData[12];
            vm.RightRockerOuterDiameter = customData[13];
            if (deviceMode is "F1" or "G3V2" or "G3 Ultra 8K" or "G50 8K")
            {
                // For these modes, return rate and resolution are full bytes at offsets 8 and 10.
                vm.RockerReturnRate = customData[8];
                vm.RockerResolution = customData[10];
            }
            else
            {
                // Other devices keep only the low nibble, and resolution comes from byte 9: 0x3A
                // in byte 8 gives a return rate of 10.
                vm.RockerReturnRate = customData[8] & 0x0f;
                vm.RockerResolution = customData[9] & 0x0f;
            }
        }
    }
    #endregion

    #region 扳机

    public async Task LoadTriggerAsync(ITriggerAware vm, GamepadDeviceManager deviceManager)
    {
        // A null reading leaves both triggers with zero dead zones, an edge of 100 and curve
        // points at the origin.
        var triggerValue = await deviceManager.GetDeviceTriggerAsync();

        // The hardware midpoint dead zone is halved for the UI: 20 shows as 10.
        vm.LeftTriggerMiddle = (triggerValue?.left.MidpointDeadZone ?? 0f) / 2;
        // The edge is halved and then subtracted from 100: a hardware edge dead zone of 20 shows
        // as 90.
        vm.LeftTriggerEdge = 100 - (triggerValue?.left.EdgeDeadZone ?? 0f) / 2;
        // Curve points are copied raw without halving, unlike the dead zones above.
        vm.LeftTriggerSensitivityP1 = new Point(triggerValue?.left.X1 ?? 0, triggerValue?.left.Y1 ?? 0);
        vm.LeftTriggerSensitivityP2 = new Point(triggerValue?.left.X2 ?? 0, triggerValue?.left.Y2 ?? 0);

        vm.RightTriggerMiddle = (triggerValue?.right.MidpointDeadZone ?? 0f) / 2;
        vm.RightTriggerEdge = 100 - (triggerValue?.right.EdgeDeadZone ?? 0f) / 2;
        vm.RightTriggerSensitivityP1 = new Point(triggerValue?.right.X1 ?? 0, triggerValue?.right.Y1 ?? 0);
        vm.RightTriggerSensitivityP2 = new Point(triggerValue?.right.X2 ?? 0, triggerValue?.right.Y2 ?? 0);
    }

    #endregion

    #region 陀螺仪
    /// <summary>
    /// 异步加载陀螺仪配置并更新视图模型
    /// </summary>
    /// <param name="vm">视图模型</param>
    /// <param name="deviceManager">设备管理器</param>
    public async Task LoadSensorAsync(ISensorAware vm, GamepadDeviceManager deviceManager)
    {
        // A failed read returns early and leaves every gyro property unchanged.
        var customData = await deviceManager.GetDeviceCustomDataAsync(10);
        if (customData == null)
            return;

        // The mode comes through the ILightAware cast, so a view model without a device mode
        // matches neither branch.
        var deviceMode = (vm as ILightAware)?.Device?.DeviceMode;

        // Each recognised mode has its own byte layout. Any other mode falls through without
        // writing, so the previous gyro values remain.
        if (deviceMode == "G5Pro V2")
        {
            LoadG5ProV2Sensor(vm, customData);
        }
        else if (deviceMode is "F1" or "G50 8K" or "G3V2" or "G3 Ultra 8K")
        {
            LoadF1Sensor(vm, customData);
        }
    }

    /// <summary>
    /// 加载F1设备的陀螺仪数据
    /// </summary>
    /// <param name="vm">视图模型</param>
    /// <param name="data">自定义数据</param>
    /// <remarks>
    /// 数据格式 (data[5]):
    ///   低4位: 映射类型 (0禁用, 1瞄准, 2准星, 3悬浮, 4镜头)
    ///   高4位: 触发键类型 (1悬浮, 2瞄准, 3镜头)
    /// 数据格式 (data[14]):
    ///   低4位: X轴灵敏度 (1-10)
    ///   高4位: Y轴灵敏度 (1-10)
    /// </remarks>
    private static void LoadF1Sensor(ISensorAware vm, byte[] data)
    {
        // Byte 5 packs two nibbles, the map type and the trigger key type, for example 0x21.
        var mapAndTriggerType = data[5];

        // 映射类型 (低4位)
        var mapType = mapAndTriggerType & 0x0F;

        // 触发键类型 (高4位)
        var keyType = (mapAndTriggerType >> 4) & 0x0F;

        // Any nonzero map type turns the gyro on: 0x21 gives map type 1, so it is open, while 0x20
        // gives 0 and it is closed.
        vm.OpenSensor = mapType > 0;
        vm.SensorMapType = mapType;

        // 将硬件触发类型转换为UI索引 (1=悬浮→0, 2=瞄准→1, 3=镜头→2)
        var triggerUiIndex = keyType switch
        {
            1 => 0, // 悬浮
            2 => 1, // 瞄准
            3 => 2, // 镜头
            _ => 0
        };
        // Trigger types 1 to 3 become UI indexes 0 to 2. For 0x21 the trigger type is 2, which
        // gives index 1; 0 or 4 to 15 fall back to index 0.
        vm.SensorTriggerType = triggerUiIndex;
        // Byte 6 is passed through unconverted as the trigger key.
        vm.SensorTriggerKey = data[6];

        // X/Y灵敏度 (1-10)
        var sensitivityXY = data[14];
        // Each nibble is clamped into 1 to 10: 0x3A gives X 10 and Y 3, a nibble of 0 becomes 1,
        // and 11 to 15 become 10.
        var sensitivityX = Math.Max(1, Math.Min(10, sensitivityXY & 0x0F));
        var sensitivityY = Math.Max(1, Math.Min(10, (sensitivityXY >> 4) & 0x0F));
        vm.SensorSensitivityX = sensitivityX;
        vm.SensorSensitivityY = sensitivityY;

        // The single sensitivity value is derived only from X: X 3 gives 300. After clamping X it
        // already lies between 100 and 1000.
        vm.SensorSensitivityValue = Math.Max(100, Math.Min(1000, sensitivityX * 100));
        // Byte 15 is used as the dead zone and capped at 100, so 150 becomes 100.
        vm.SensorDeadZoneValue = Math.Max(0, Math.Min(100, (int)data[15]));
    }

    /// <summary>
    /// 加载G5Pro V2设备的陀螺仪数据
    /// </summary>
    /// <param name="vm">视图模型</param>
    /// <param name="data">自定义数据</param>
    /// <remarks>
    /// 数据格式:
    ///   data[2]: 死区值
    ///   data[3]: 灵敏度值
    ///   data[5]: 按位标志 (D7=悬浮, D6=瞄准, D5=镜头, D3-0=映射类型)
    /// </remarks>
    private static void LoadG5ProV2Sensor(ISensorAware vm, byte[] data)
    {
        // In this layout, bytes 2 and 3 are copied as raw bytes, with no clamping or scaling.
        vm.SensorDeadZoneValue = data[2];
        vm.SensorSensitivityValue = data[3];

        var flags = data[5];

        // data[5] 按位标志:
        // D7 = 悬浮 (Float)
        // D6 = 瞄准 (Aim)
        // D5 = 镜头 (Lens)
        // D3-D0 = 映射类型
        var triggerUiIndex = 0;
        // Bits are checked from highest to lowest, so the highest set flag wins: 0x63 has bits 6
        // and 5 set and selects index 1. With no flag set the index stays 0.
        if ((flags & 0x80) != 0) triggerUiIndex = 0; // Bit 7: 悬浮
        else if ((flags & 0x40) != 0) triggerUiIndex = 1; // Bit 6: 瞄准
        else if ((flags & 0x20) != 0) triggerUiIndex = 2; // Bit 5: 镜头
        else triggerUiIndex = 0; // 默认: 悬浮

        vm.SensorTriggerType = triggerUiIndex;
        // The map type is the low nibble whatever the flags are: 0x63 gives 3.
        vm.SensorMapType = flags & 0x0F;
        // The gyro counts as on when any of bits 7, 6 or 5 is set. 0x03 therefore gives a closed
        // gyro that still keeps map type 3.
        vm.OpenSensor = (flags & 0xE0) != 0; // 任意触发标志启用则视为启用
    }
    #endregion

    #region 宏

    /// <summary>
    /// Runs synchronously and reads only from storage, never from the device. Any macros already in
    /// the view model are discarded and rebuilt for the current configuration.
    /// </summary>
    public void LoadMacro(IMacroAware vm)
    {
        // With no configuration, the method returns before clearing, so the previous macro list
        // stays visible.
        if (vm.CurrentConfig == null)
            return;

        // Cleared before the query, so a storage exception leaves an empty list.
        vm.MacroCollection.Clear();

        // Macros are ordered by creation time, so the oldest macro ends up first and becomes the
        // selection below.
        var macroModels = _macroStorageService.GetList(vm.CurrentConfig.Id).OrderBy(item => item.CreationTime).ToList();

        // 如果没有宏，创建一个默认的
        if (macroModels.Count == 0)
        {
            // An empty configuration always gets one default macro, so the list shown is never
            // empty for a non-null configuration.
            var defaultMacro = new MacroModel
            {
                Id = Guid.NewGuid(),
                ConfigId = vm.CurrentConfig.Id,
                MacroName = _languageService.L("L.Macro.Default")
            };
            // The default macro is saved before it is shown, so the next load finds it in storage
            // and does not create a second one.
            _macroStorageService.Create(_mapper.Map<MacroModel, Macro>(defaultMacro));
            vm.MacroCollection.Add(defaultMacro);
        }
        else
        {
            // 将每个宏映射成model
            vm.MacroCollection.AddRange(_mapper.Map<List<Macro>, List<MacroModel>>(macroModels));
        }

        // 加载每个宏的动作并计算触发时间
        foreach (var macroModel in vm.MacroCollection)
        {
            // Actions are ordered by timestamp, because the trigger times below are running sums
            // that depend on that order.
            var triggerActions = _macroActionStorageService.GetList(macroModel.Id).OrderBy(ma => ma.Timestamp).ToList();
            // Actions are appended to each model's collection, which assumes freshly mapped or new
            // models that start with no actions.
            macroModel.MacroActionCollection.AddRange(_mapper.Map<List<MacroAction>, List<MacroActionModel>>(triggerActions));
            // Recomputed after the actions are loaded, so every TriggerTime matches the sorted
            // order.
            CalculateTriggerTimes(macroModel.MacroActionCollection);
        }

        // Selects the first macro, or null when the collection is empty.
        vm.CurrentSelectedMacro = vm.MacroCollection.FirstOrDefault();
    }

    /// <summary>
    /// Each action's TriggerTime is the sum of the ElapsedTime values of all earlier actions.
    /// Elapsed times 100, 50 and 200 give trigger times 0, 100 and 150. An empty collection changes
    /// nothing.
    /// </summary>
    public void CalculateTriggerTimes(ObservableCollection<MacroActionModel> macroActions)
    {
        // The total starts at 0, so the first action always triggers at time 0.
        int currentTotalTime = 0;
        foreach (var action in macroActions)
        {
            action.TriggerTime = currentTotalTime;
            currentTotalTime += action.ElapsedTime;
        }
    }
    #endregion

    #region 按键映射
    /// <summary>
    /// 异步加载按键映射配置并更新视图模型
    /// </summary>
    public async Task LoadKeyMapAsync(IKeyMapAware vm, GamepadDeviceManager deviceManager)
    {
        // 先设置M1-M4、ML、MR、后背键的可见性（基于设备配置）
        vm.SetMKeyVisibilityFromDeviceConfig();

        // 从设备读取键盘映射数据（有重试机制）
        byte[]? keyChanges = null;
        // Counts attempts. The loop stops after three, or earlier once a non-empty list arrives.
        int retryCount = 0;

        // Null and empty results both count as failures, so a device that answers with zero bytes
        // is asked again.
        while (retryCount < 3 && (keyChanges == null || keyChanges.Length == 0))
        {
            if (retryCount > 0)
            {
                // The pause comes only before the second and third attempts, so in the worst case
                // the method waits a total of one second.
                await Task.Delay(500);
            }

            keyChanges = await deviceManager.GetDeviceBeforeKeyChangeListAsync();
            retryCount++;
        }

        // After three failed attempts the collection is left untouched, not cleared.
        if (keyChanges == null || keyChanges.Length == 0)
        {
            // 读取失败，保持默认映射
            return;
        }

        // 解析键盘映射
        var list = keyChanges.Select(v => (GamepadKeyType)v).ToList();

        // Each byte is cast to the enum, which also accepts values with no named
        // member, so unknown codes are stored as bare numeric enum values.
        vm.BeforeKeyCollection.Clear();
        foreach (var key in list)
        {
            vm.BeforeKeyCollection.Add(key);
        }
    }


    /// <summary>
    /// Returns the key that the view model currently assigns to a physical key. Standard keys read
    /// their GamepadKey property, Minus2 and Plus2 share Minus and Plus, and system, Super and
    /// mouse keys map to themselves. M keys go through GetMKeyMapping, and any key not listed is
    /// returned unchanged.
    /// </summary>
    private GamepadKeyType GetMappedKeyFromViewModel(IKeyMapAware vm, GamepadKeyType key)
    {
        // Any exception thrown while reading the view model or the device list returns the input
        // key unchanged.
        try
        {
            // 获取当前设备的配置，用于判断M键是否被支持
            GamepadInfoModel? gamepadInfo = null;
            // Without a device, gamepadInfo stays null, which makes GetMKeyMapping treat every M
            // key as unsupported.
            if (vm.Device != null)
            {
                // The device mode is matched case-insensitively against the supported list. The
                // first match wins, and no match gives null.
                gamepadInfo = DeviceData.Gamepad.SupportedList
                    .FirstOrDefault(i => string.Equals(i.DeviceMode, vm.Device.DeviceMode, StringComparison.OrdinalIgnoreCase));
            }

            // Each arm is evaluated only for its own key, so view-model properties for other keys
            // are never read.
            return key switch
            {
                // A键映射
                GamepadKeyType.A => vm.GamepadKeyA,
                GamepadKeyType.B => vm.GamepadKeyB,
                GamepadKeyType.X => vm.GamepadKeyX,
                GamepadKeyType.Y => vm.GamepadKeyY,
                GamepadKeyType.L1 => vm.GamepadKeyLB,
                GamepadKeyType.R1 => vm.GamepadKeyRB,
                GamepadKeyType.L2 => vm.GamepadKeyLT,
                GamepadKeyType.R2 => vm.GamepadKeyRT,
                GamepadKeyType.Up => vm.GamepadKeyUp,
                GamepadKeyType.Down => vm.GamepadKeyDown,
                GamepadKeyType.Left => vm.GamepadKeyLeft,
                GamepadKeyType.Right => vm.GamepadKeyRight,
                GamepadKeyType.L3 => vm.GamepadKeyL3,
                GamepadKeyType.R3 => vm.GamepadKeyR3,
                GamepadKeyType.Minus => vm.GamepadKeyMinus,
                GamepadKeyType.Plus => vm.GamepadKeyPlus,
                GamepadKeyType.Home => GamepadKeyType.Home,
                GamepadKeyType.Minus2 => vm.GamepadKeyMinus, // 底层库的Minus2还是Minus
                GamepadKeyType.Plus2 => vm.GamepadKeyPlus, // 底层库的Plus2还是Plus
                GamepadKeyType.M1 => GetMKeyMapping(gamepadInfo, key, vm.FuncM1, vm.GamepadKeyM1),
                GamepadKeyType.M2 => GetMKeyMapping(gamepadInfo, key, vm.FuncM2, vm.GamepadKeyM2),
                GamepadKeyType.M3 => GetMKeyMapping(gamepadInfo, key, vm.FuncM3, vm.GamepadKeyM3),
                GamepadKeyType.M4 => GetMKeyMapping(gamepadInfo, key, vm.FuncM4, vm.GamepadKeyM4),
                GamepadKeyType.ML => GetMKeyMapping(gamepadInfo, key, vm.FuncML, vm.GamepadKeyML),
                GamepadKeyType.MR => GetMKeyMapping(gamepadInfo, key, vm.FuncMR, vm.GamepadKeyMR),
                GamepadKeyType.Super1 => GamepadKeyType.Super1,
                GamepadKeyType.Super2 => GamepadKeyType.Super2,
                GamepadKeyType.Super3 => GamepadKeyType.Super3,
                GamepadKeyType.Super4 => GamepadKeyType.Super4,
                GamepadKeyType.Brightness => GamepadKeyType.Brightness,
                GamepadKeyType.HotSwapMode => GamepadKeyType.HotSwapMode,
                GamepadKeyType.CoreReset => GamepadKeyType.CoreReset,
                GamepadKeyType.MLB => GamepadKeyType.MLB,
                GamepadKeyType.MRB => GamepadKeyType.MRB,
                GamepadKeyType.MouseWheelUp => GamepadKeyType.MouseWheelUp,
                GamepadKeyType.MouseWheelDown => GamepadKeyType.MouseWheelDown,
                GamepadKeyType.MouseWheelLeft => GamepadKeyType.MouseWheelLeft,
                GamepadKeyType.MouseWheelRight => GamepadKeyType.MouseWheelRight,
                _ => key
            };
        }
        catch (Exception)
        {
            // This fallback returns the original key, so a failure looks the same as a key with no
            // mapping.
            return key;
        }
    }

    /// <summary>
    /// 获取M键映射值，考虑设备配置验证
    /// </summary>
    private GamepadKeyType GetMKeyMapping(
        GamepadInfoModel? gamepadInfo,
        GamepadKeyType key,
        GamepadFuncType funcType,
        GamepadKeyType mappedKey)
    {
        // 只在宏功能下返回特殊值
        if (funcType == GamepadFuncType.Macro)
        {
            // A Macro function returns enum value 0 before support is checked, so even an M key
            // the device lacks reports 0. Otherwise an unsupported key, or one with no device
            // info, keeps its own value, as does a mapped key of 0. Only a supported key with a
            // nonzero mapping returns that mapping.
            return GamepadKeyType.Default; // 返回 0 表示宏
        }

        // 检查设备是否支持此M键
        var isSupported = gamepadInfo != null && key switch
        {
            GamepadKeyType.M1 => gamepadInfo.HasM1,
            GamepadKeyType.M2 => gamepadInfo.HasM2,
            GamepadKeyType.M3 => gamepadInfo.HasM3,
            GamepadKeyType.M4 => gamepadInfo.HasM4,
            GamepadKeyType.ML => gamepadInfo.HasML,
            GamepadKeyType.MR => gamepadInfo.HasMR,
            _ => false
        };

        // 如果设备不支持，保持原始键
        if (!isSupported)
            return key;

        // 如果映射值为默认值（无映射），保持原始键
        if (mappedKey == GamepadKeyType.Default)
            return key;

        // 返回 ViewModel 中的映射值
        return mappedKey;
    }
    #endregion

    #region 恢复出厂设置
    /// <summary>
    /// 执行重置手柄硬件并恢复默认按键映射
    /// </summary>
    /// <param name="deviceManager">设备管理器</param>
    /// <returns>异步任务</returns>
    public async Task ResetHardwareAsync(GamepadDeviceManager deviceManager)
    {
        // 先重置设备为出厂设置
        await deviceManager.WriteDeviceResetFactory();

        // A short pause after the factory reset comes before the first mapping read.
        await Task.Delay(100);

        // 读取当前的键盘映射数据
        var currentMapping = await deviceManager.GetDeviceAfterKeyChangeListAsync();

        // 前16个按键重置为默认值，保留16-21字节的数据（其他配置）
        if (currentMapping != null && currentMapping.Length >= 22)
        {
            // The new array starts all zero, so bytes 0 to 15 and any bytes past index 21 are
            // written back as zero, and only bytes 16 to 21 keep their read values.
            var resetMapping = new byte[currentMapping.Length];
            // 复制原有数据
            resetMapping[16] = currentMapping[16];  // X1
            resetMapping[17] = currentMapping[17];  // Y1
            resetMapping[18] = currentMapping[18];  // X2
            resetMapping[19] = currentMapping[19];  // Y2
            // Bytes 20 and 21 are copied like the four before them, so the whole range 16 to 21
            // survives the reset.
            resetMapping[20] = currentMapping[20];
            resetMapping[21] = currentMapping[21];

            // 写入重置后的键盘映射数据
            await deviceManager.WriteChangeKeyAsync(resetMapping);
        }
        else
        {
            // 如果读取失败，使用默认重置值
            var resetMapping = new byte[30];
            // Any read shorter than 22 bytes, or null, falls back to a 30-byte block of zeros, so
            // no earlier values are kept.
            await deviceManager.WriteChangeKeyAsync(resetMapping);
        }

        // Another pause lets the key write settle before the device is queried again.
        await Task.Delay(100);

        // The pre-change key list is requested after the write completes; this method does not
        // keep the returned bytes.
        await deviceManager.GetDeviceBeforeKeyChangeListAsync();
    }
    #endregion
}
