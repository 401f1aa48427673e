/*
 * What a gamepad view model exposes so GamepadHardwareLoader can fill it from the device, one
 * interface per settings area; IGamepadFullAware joins them for a view model that has them all.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Macros;

namespace Alnoto.Shared.Models.Gamepads;

/// <summary>
/// Eighteen buttons each get a bool CanTurbo… and a GamepadTurboType Turbo… (Disabled, Manual or
/// Auto). L3, R3, Minus and Plus have GamepadKey… properties in IKeyMapAware but no turbo pair
/// here.
/// </summary>
public interface ITurboAware
{
    /// <summary>
    /// This single TurboRate is shared by every button, since no button has a rate of its own.
    /// </summary>
    int TurboRate { get; set; }

    bool CanTurboLT { get; set; }
    bool CanTurboRT { get; set; }
    bool CanTurboLB { get; set; }
    bool CanTurboRB { get; set; }
    bool CanTurboUp { get; set; }
    bool CanTurboDown { get; set; }
    bool CanTurboLeft { get; set; }
    bool CanTurboRight { get; set; }
    bool CanTurboA { get; set; }
    bool CanTurboB { get; set; }
    bool CanTurboX { get; set; }
    bool CanTurboY { get; set; }
    bool CanTurboM1 { get; set; }
    bool CanTurboM2 { get; set; }
    bool CanTurboM3 { get; set; }
    bool CanTurboM4 { get; set; }
    bool CanTurboML { get; set; }
    bool CanTurboMR { get; set; }

    GamepadTurboType TurboLT { get; set; }
    GamepadTurboType TurboRT { get; set; }
    GamepadTurboType TurboLB { get; set; }
    GamepadTurboType TurboRB { get; set; }
    GamepadTurboType TurboUp { get; set; }
    GamepadTurboType TurboDown { get; set; }
    GamepadTurboType TurboLeft { get; set; }
    GamepadTurboType TurboRight { get; set; }
    GamepadTurboType TurboA { get; set; }
    GamepadTurboType TurboB { get; set; }
    GamepadTurboType TurboX { get; set; }
    GamepadTurboType TurboY { get; set; }
    GamepadTurboType TurboM1 { get; set; }
    GamepadTurboType TurboM2 { get; set; }
    GamepadTurboType TurboM3 { get; set; }
    GamepadTurboType TurboM4 { get; set; }
    GamepadTurboType TurboML { get; set; }
    GamepadTurboType TurboMR { get; set; }
}

/// <summary>
/// Both motor levels are bytes, so each is held in 0 to 255 by its type. AutoShutdownMinutes and
/// MotorGripMode are plain ints, and this interface sets no range for them.
/// </summary>
public interface IMotorAware
{
    byte LeftMotorLevel { get; set; }
    byte RightMotorLevel { get; set; }
    int AutoShutdownMinutes { get; set; }
    int MotorGripMode { get; set; }
}

/// <summary>
/// Device is declared both here and in IKeyMapAware. One public property on a class satisfies both
/// interfaces. Reading Device through an IGamepadFullAware reference is ambiguous, though, and
/// needs a cast to one of the two interfaces.
/// </summary>
public interface ILightAware
{
    DeviceModel Device { get; set; }
    /// <summary>
    /// The collection is get-only, so code holding this interface can change its items but can't
    /// swap in a new collection, and bindings keep the same instance.
    /// </summary>
    ObservableCollection<string> LightModeCollection { get; }
    int LightCount { get; set; }
    Color LightColor { get; set; }
    int LightBreath { get; set; }
    int LightModeIndex { get; set; }
    int LightBrightness { get; set; }
}

/// <summary>
/// The left and right sticks each have the same eight members. RockerExchange, RockerReturnRate and
/// RockerResolution have no side and are set once for both sticks.
/// </summary>
public interface IRockerAware
{
    double LeftRockerMiddle { get; set; }
    double LeftRockerEdge { get; set; }
    bool LeftRockerReverseX { get; set; }
    bool LeftRockerReverseY { get; set; }
    Point LeftRockerSensitivityP1 { get; set; }
    Point LeftRockerSensitivityP2 { get; set; }
    int LeftRockerAdsorptionStrength { get; set; }
    int LeftRockerOuterDiameter { get; set; }

    double RightRockerMiddle { get; set; }
    double RightRockerEdge { get; set; }
    bool RightRockerReverseX { get; set; }
    bool RightRockerReverseY { get; set; }
    Point RightRockerSensitivityP1 { get; set; }
    Point RightRockerSensitivityP2 { get; set; }
    int RightRockerAdsorptionStrength { get; set; }
    int RightRockerOuterDiameter { get; set; }

    bool RockerExchange { get; set; }
    int RockerReturnRate { get; set; }
    int RockerResolution { get; set; }
}

/// <summary>
/// Triggers use the same curve members as the sticks (Middle, Edge, P1 and P2) but have no reverse,
/// adsorption or outer-diameter settings.
/// </summary>
public interface ITriggerAware
{
    double LeftTriggerMiddle { get; set; }
    double LeftTriggerEdge { get; set; }
    Point LeftTriggerSensitivityP1 { get; set; }
    Point LeftTriggerSensitivityP2 { get; set; }

    double RightTriggerMiddle { get; set; }
    double RightTriggerEdge { get; set; }
    Point RightTriggerSensitivityP1 { get; set; }
    Point RightTriggerSensitivityP2 { get; set; }
}

/// <summary>
/// Only OpenSensor is a bool. Map type, trigger type and trigger key are plain ints rather than
/// enums, so their meaning is set by the code that fills them.
/// </summary>
public interface ISensorAware
{
    bool OpenSensor { get; set; }
    int SensorMapType { get; set; }
    int SensorTriggerType { get; set; }
    int SensorTriggerKey { get; set; }
    int SensorSensitivityX { get; set; }
    int SensorSensitivityY { get; set; }
    int SensorSensitivityValue { get; set; }
    int SensorDeadZoneValue { get; set; }
}

/// <summary>
/// IMacroAware is the only area that IGamepadFullAware leaves out. IGamepadHardwareLoader.LoadMacro
/// takes it without a GamepadDeviceManager, so a view model that shows macros must implement it
/// separately.
/// </summary>
public interface IMacroAware
{
    ConfigModel CurrentConfig { get; set; }
    /// <summary>
    /// The macro list is get-only like LightModeCollection, so its contents are changed in place.
    /// </summary>
    ObservableCollection<MacroModel> MacroCollection { get; }
    MacroModel CurrentSelectedMacro { get; set; }
}

/// <summary>
/// There are twenty-two GamepadKey… properties, one for each button name. Only M1 to M4, ML and MR
/// also get a GamepadFuncType.
/// </summary>
public interface IKeyMapAware
{
    DeviceModel Device { get; set; }
    ObservableCollection<GamepadKeyType> BeforeKeyCollection { get; }
    int RockerCursorType { get; set; }

    /// <summary>
    /// This is the only method in these interfaces. It takes no argument, so it can work only from
    /// state the implementing view model already holds.
    /// </summary>
    void SetMKeyVisibilityFromDeviceConfig();

    GamepadKeyType GamepadKeyA { get; set; }
    GamepadKeyType GamepadKeyB { get; set; }
    GamepadKeyType GamepadKeyX { get; set; }
    GamepadKeyType GamepadKeyY { get; set; }
    GamepadKeyType GamepadKeyLB { get; set; }
    GamepadKeyType GamepadKeyRB { get; set; }
    GamepadKeyType GamepadKeyLT { get; set; }
    GamepadKeyType GamepadKeyRT { get; set; }
    GamepadKeyType GamepadKeyUp { get; set; }
    GamepadKeyType GamepadKeyDown { get; set; }
    GamepadKeyType GamepadKeyLeft { get; set; }
    GamepadKeyType GamepadKeyRight { get; set; }
    GamepadKeyType GamepadKeyL3 { get; set; }
    GamepadKeyType GamepadKeyR3 { get; set; }
    GamepadKeyType GamepadKeyMinus { get; set; }
    GamepadKeyType GamepadKeyPlus { get; set; }
    GamepadKeyType GamepadKeyM1 { get; set; }
    GamepadKeyType GamepadKeyM2 { get; set; }
    GamepadKeyType GamepadKeyM3 { get; set; }
    GamepadKeyType GamepadKeyM4 { get; set; }
    GamepadKeyType GamepadKeyML { get; set; }
    GamepadKeyType GamepadKeyMR { get; set; }

    /// <summary>
    /// GamepadFuncType is None (alias Disabled), Macro, Mapping or Function.
    /// </summary>
    GamepadFuncType FuncM1 { get; set; }
    GamepadFuncType FuncM2 { get; set; }
    GamepadFuncType FuncM3 { get; set; }
    GamepadFuncType FuncM4 { get; set; }
    GamepadFuncType FuncML { get; set; }
    GamepadFuncType FuncMR { get; set; }
}

/// <summary>
/// A view model implementing this can be passed to every Load…Async of IGamepadHardwareLoader.
/// LoadMacro is the exception, because it needs IMacroAware.
/// </summary>
public interface IGamepadFullAware : ITurboAware, IMotorAware, ILightAware, IRockerAware, ITriggerAware, ISensorAware, IKeyMapAware
{
}
