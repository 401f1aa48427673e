/*
 * Loads a connected pad's settings into the view models' *Aware interfaces (implemented by
 * GamepadHardwareLoader).
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Alnoto.Infrastructure.Manager;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;

namespace Alnoto.Shared.Services;

/// <summary>
/// Each Load…Async takes one *Aware interface and the pad's GamepadDeviceManager. A view model can
/// therefore be loaded one area at a time, or in every area through one IGamepadFullAware object.
/// </summary>
public interface IGamepadHardwareLoader
{
    Dictionary<int, int> TurboRateMap { get; }

    int ConvertTurboSpeed(int turboRate);

    Task LoadTurboAsync(ITurboAware vm, GamepadDeviceManager deviceManager);

    Task LoadMotorAsync(IMotorAware vm, GamepadDeviceManager deviceManager);

    Task LoadLightAsync(ILightAware vm, GamepadDeviceManager deviceManager);

    Task LoadRockerAsync(IRockerAware vm, GamepadDeviceManager deviceManager);

    Task LoadTriggerAsync(ITriggerAware vm, GamepadDeviceManager deviceManager);

    Task LoadSensorAsync(ISensorAware vm, GamepadDeviceManager deviceManager);

    void LoadMacro(IMacroAware vm);

    /// <summary>
    /// This returns nothing, so whatever it computes can show only through the MacroActionModel
    /// items of the collection it is given.
    /// </summary>
    void CalculateTriggerTimes(ObservableCollection<MacroActionModel> macroActions);

    Task LoadKeyMapAsync(IKeyMapAware vm, GamepadDeviceManager deviceManager);

    /// <summary>
    /// Only the device manager is passed in, with no view model.
    /// </summary>
    Task ResetHardwareAsync(GamepadDeviceManager deviceManager);
}
