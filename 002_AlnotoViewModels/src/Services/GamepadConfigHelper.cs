/*
 * Device and storage work both gamepad screens share: writing or clearing a macro slot of the pad
 * through GamepadDeviceManager, reading the pad's current button map into a view model, and
 * copying a view model's settings into the stored GamepadConfig of its profile and pad (stamping
 * the profile's change time).
 */
using System.Runtime.InteropServices;
using Alnoto.Extensions;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Infrastructure.Standard;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Domain.Configs;

namespace Alnoto.Services;

public static class GamepadConfigHelper
{
    /// <summary>
    /// Writes the macro's actions, in order, into the device's macro slot: each action gives one
    /// step that holds, for its ElapsedTime, the keys pressed after it (one state byte per key of
    /// supportMacroList, 1 = held). A key function other than Macro clears the slot instead.
    /// Throws TimeoutException or DeviceException when the device fails.
    /// </summary>
    public static async Task WriteMacroAsync(GamepadDeviceManager manager, byte[] supportMacroList, byte slot, GamepadFuncType func, MacroModel macro)
    {
        if (func != GamepadFuncType.Macro)
        {
            await ClearMacroAsync(manager, slot);
            return;
        }

        var held = new HashSet<int>();
        var steps = new List<(int Time, byte[] States)>();
        foreach (var action in macro.MacroActionCollection)
        {
            if (action.MacroActionKind == MacroActionKind.Down)
                held.Add(action.KeyCode);
            else
                held.Remove(action.KeyCode);
            steps.Add((action.ElapsedTime, supportMacroList.Select(key => held.Contains(key) ? (byte)1 : (byte)0).ToArray()));
        }
        await WriteSlotAsync(manager, slot, steps);
    }

    /// <summary>
    /// Clears a device macro slot by writing it with no steps.
    /// </summary>
    public static Task ClearMacroAsync(GamepadDeviceManager manager, byte slot)
    {
        return WriteSlotAsync(manager, slot, new List<(int Time, byte[] States)>());
    }

    /// <summary>
    /// Reads what each of the pad's key slots (BeforeKeyCollection, as GamepadHardwareLoader's
    /// LoadKeyMapAsync leaves it) now sends into the GamepadKey properties; a slot sending 0 sends
    /// its own key.
    /// </summary>
    public static async Task LoadSentKeysAsync(IKeyMapAware vm, GamepadDeviceManager manager)
    {
        var sentKeys = await manager.GetDeviceAfterKeyChangeListAsync();
        if (sentKeys == null)
            return;
        for (int i = 0; i < Math.Min(sentKeys.Length, vm.BeforeKeyCollection.Count); i++)
        {
            var slot = vm.BeforeKeyCollection[i];
            var key = sentKeys[i] == 0 ? slot : (GamepadKeyType)sentKeys[i];
            switch (slot)
            {
                case GamepadKeyType.A: vm.GamepadKeyA = key; break;
                case GamepadKeyType.B: vm.GamepadKeyB = key; break;
                case GamepadKeyType.X: vm.GamepadKeyX = key; break;
                case GamepadKeyType.Y: vm.GamepadKeyY = key; break;
                case GamepadKeyType.LB: vm.GamepadKeyLB = key; break;
                case GamepadKeyType.RB: vm.GamepadKeyRB = key; break;
                case GamepadKeyType.LT: vm.GamepadKeyLT = key; break;
                case GamepadKeyType.RT: vm.GamepadKeyRT = key; break;
                case GamepadKeyType.Up: vm.GamepadKeyUp = key; break;
                case GamepadKeyType.Down: vm.GamepadKeyDown = key; break;
                case GamepadKeyType.Left: vm.GamepadKeyLeft = key; break;
                case GamepadKeyType.Right: vm.GamepadKeyRight = key; break;
                case GamepadKeyType.L3: vm.GamepadKeyL3 = key; break;
                case GamepadKeyType.R3: vm.GamepadKeyR3 = key; break;
                case GamepadKeyType.Minus or GamepadKeyType.OMinus: vm.GamepadKeyMinus = key; break;
                case GamepadKeyType.Plus or GamepadKeyType.OPlus: vm.GamepadKeyPlus = key; break;
                case GamepadKeyType.M1: vm.GamepadKeyM1 = key; break;
                case GamepadKeyType.M2: vm.GamepadKeyM2 = key; break;
                case GamepadKeyType.M3: vm.GamepadKeyM3 = key; break;
                case GamepadKeyType.M4: vm.GamepadKeyM4 = key; break;
                case GamepadKeyType.FB: vm.GamepadKeyML = key; break;
                case GamepadKeyType.SP: vm.GamepadKeyMR = key; break;
            }
        }
    }

    /// <summary>
    /// The stored GamepadConfig of this profile and pad (DeviceId == the pad's DeviceMode), else
    /// the profile's record with no DeviceId, or null.
    /// </summary>
    public static GamepadConfig FindGamepadConfig(IGamepadConfigStorageService storage, Guid configId, string deviceId) =>
        storage.Find(item => item.ConfigId == configId && item.DeviceId == deviceId)
            ?? storage.Find(item => item.ConfigId == configId && string.IsNullOrEmpty(item.DeviceId));

    /// <summary>
    /// Finds the stored GamepadConfig of this profile and pad (ConfigId and DeviceId ==
    /// Device.DeviceMode; else the profile's record with no DeviceId, which is taken over for this
    /// pad) or creates it, copies into it every value the view model's Aware interfaces carry and
    /// what copyRest adds, saves it, stamps the profile's LastModificationTime and returns it.
    /// </summary>
    public static GamepadConfig UpdateGamepadConfig(IGamepadFullAware vm, Guid configId, IGamepadConfigStorageService storage,
        IConfigStorageService configStorage, Action<GamepadConfig> copyRest = null)
    {
        var deviceId = ((IKeyMapAware)vm).Device.DeviceMode;
        var config = FindGamepadConfig(storage, configId, deviceId);
        var isNew = config == null;
        config ??= new GamepadConfig { Id = Guid.NewGuid(), ConfigId = configId };
        config.DeviceId = deviceId;

        config.GamepadKeyA = (int)vm.GamepadKeyA;
        config.GamepadKeyB = (int)vm.GamepadKeyB;
        config.GamepadKeyX = (int)vm.GamepadKeyX;
        config.GamepadKeyY = (int)vm.GamepadKeyY;
        config.GamepadKeyLB = (int)vm.GamepadKeyLB;
        config.GamepadKeyRB = (int)vm.GamepadKeyRB;
        config.GamepadKeyLT = (int)vm.GamepadKeyLT;
        config.GamepadKeyRT = (int)vm.GamepadKeyRT;
        config.GamepadKeyUp = (int)vm.GamepadKeyUp;
        config.GamepadKeyDown = (int)vm.GamepadKeyDown;
        config.GamepadKeyLeft = (int)vm.GamepadKeyLeft;
        config.GamepadKeyRight = (int)vm.GamepadKeyRight;
        config.GamepadKeyL3 = (int)vm.GamepadKeyL3;
        config.GamepadKeyR3 = (int)vm.GamepadKeyR3;
        config.GamepadKeyMinus = (int)vm.GamepadKeyMinus;
        config.GamepadKeyPlus = (int)vm.GamepadKeyPlus;
        config.GamepadKeyM1 = (int)vm.GamepadKeyM1;
        config.GamepadKeyM2 = (int)vm.GamepadKeyM2;
        config.GamepadKeyM3 = (int)vm.GamepadKeyM3;
        config.GamepadKeyM4 = (int)vm.GamepadKeyM4;
        config.GamepadKeyML = (int)vm.GamepadKeyML;
        config.GamepadKeyMR = (int)vm.GamepadKeyMR;
        config.FuncM1 = (int)vm.FuncM1;
        config.FuncM2 = (int)vm.FuncM2;
        config.FuncM3 = (int)vm.FuncM3;
        config.FuncM4 = (int)vm.FuncM4;
        config.FuncML = (int)vm.FuncML;
        config.FuncMR = (int)vm.FuncMR;
        config.RockerCursorType = vm.RockerCursorType;

        config.RockerExchange = vm.RockerExchange;
        config.RockerReturnRate = vm.RockerReturnRate;
        config.RockerResolution = vm.RockerResolution;
        config.LeftRockerMiddle = vm.LeftRockerMiddle;
        config.LeftRockerEdge = vm.LeftRockerEdge;
        config.LeftRockerReverseX = vm.LeftRockerReverseX;
        config.LeftRockerReverseY = vm.LeftRockerReverseY;
        config.LeftRockerSensitivityP1 = vm.LeftRockerSensitivityP1.Cvt();
        config.LeftRockerSensitivityP2 = vm.LeftRockerSensitivityP2.Cvt();
        config.LeftRockerAdsorptionStrength = vm.LeftRockerAdsorptionStrength;
        config.LeftRockerOuterDiameter = vm.LeftRockerOuterDiameter;
        config.RightRockerMiddle = vm.RightRockerMiddle;
        config.RightRockerEdge = vm.RightRockerEdge;
        config.RightRockerReverseX = vm.RightRockerReverseX;
        config.RightRockerReverseY = vm.RightRockerReverseY;
        config.RightRockerSensitivityP1 = vm.RightRockerSensitivityP1.Cvt();
        config.RightRockerSensitivityP2 = vm.RightRockerSensitivityP2.Cvt();
        config.RightRockerAdsorptionStrength = vm.RightRockerAdsorptionStrength;
        config.RightRockerOuterDiameter = vm.RightRockerOuterDiameter;

        config.LeftTriggerMiddle = vm.LeftTriggerMiddle;
        config.LeftTriggerEdge = vm.LeftTriggerEdge;
        config.LeftTriggerSensitivityP1 = vm.LeftTriggerSensitivityP1.Cvt();
        config.LeftTriggerSensitivityP2 = vm.LeftTriggerSensitivityP2.Cvt();
        config.RightTriggerMiddle = vm.RightTriggerMiddle;
        config.RightTriggerEdge = vm.RightTriggerEdge;
        config.RightTriggerSensitivityP1 = vm.RightTriggerSensitivityP1.Cvt();
        config.RightTriggerSensitivityP2 = vm.RightTriggerSensitivityP2.Cvt();

        config.TurboRate = vm.TurboRate;
        config.TurboLT = (int)vm.TurboLT;
        config.TurboRT = (int)vm.TurboRT;
        config.TurboLB = (int)vm.TurboLB;
        config.TurboRB = (int)vm.TurboRB;
        config.TurboUp = (int)vm.TurboUp;
        config.TurboDown = (int)vm.TurboDown;
        config.TurboLeft = (int)vm.TurboLeft;
        config.TurboRight = (int)vm.TurboRight;
        config.TurboA = (int)vm.TurboA;
        config.TurboB = (int)vm.TurboB;
        config.TurboX = (int)vm.TurboX;
        config.TurboY = (int)vm.TurboY;
        config.TurboM1 = (int)vm.TurboM1;
        config.TurboM2 = (int)vm.TurboM2;
        config.TurboM3 = (int)vm.TurboM3;
        config.TurboM4 = (int)vm.TurboM4;
        config.TurboML = (int)vm.TurboML;
        config.TurboMR = (int)vm.TurboMR;

        config.LeftMotorLevel = vm.LeftMotorLevel;
        config.RightMotorLevel = vm.RightMotorLevel;
        config.AutoShutdownMinutes = vm.AutoShutdownMinutes;
        config.MotorGripMode = vm.MotorGripMode;

        config.LightCount = vm.LightCount;
        config.LightColor = vm.LightColor.ToString();
        config.LightBreath = vm.LightBreath;
        config.LightModeIndex = vm.LightModeIndex;
        config.LightBrightness = vm.LightBrightness;

        config.OpenSensor = vm.OpenSensor;
        config.SensorMapType = vm.SensorMapType;
        config.SensorTriggerType = vm.SensorTriggerType;
        config.SensorTriggerKey = vm.SensorTriggerKey;
        config.SensorSensitivityX = vm.SensorSensitivityX;
        config.SensorSensitivityY = vm.SensorSensitivityY;
        config.SensorSensitivityValue = vm.SensorSensitivityValue;
        config.SensorDeadZoneValue = vm.SensorDeadZoneValue;
        copyRest?.Invoke(config);

        if (isNew)
            storage.Create(config);
        else
            storage.Update(config);

        var profile = configStorage.Get(configId);
        profile.LastModificationTime = DateTime.Now;
        configStorage.Update(profile);
        return config;
    }

    /// <summary>
    /// Lays the steps out as the codec reads them (DeviceMacroDataStruct over MacroStepDataStruct
    /// over state bytes), writes the slot and frees the buffers.
    /// </summary>
    private static async Task WriteSlotAsync(GamepadDeviceManager manager, byte slot, List<(int Time, byte[] States)> steps)
    {
        var stepSize = Marshal.SizeOf<MacroStepDataStruct>();
        var stepsPtr = Marshal.AllocHGlobal(Math.Max(1, steps.Count * stepSize));
        var stateBuffers = new List<IntPtr>();
        try
        {
            for (var i = 0; i < steps.Count; i++)
            {
                var states = Marshal.AllocHGlobal(Math.Max(1, steps[i].States.Length));
                stateBuffers.Add(states);
                Marshal.Copy(steps[i].States, 0, states, steps[i].States.Length);
                Marshal.StructureToPtr(new MacroStepDataStruct { stepStateList = states, stepStateListLength = steps[i].States.Length, stepTime = steps[i].Time },
                    stepsPtr + i * stepSize, false);
            }
            await manager.WriteDeviceMacroDataAsync(new DeviceMacroDataStruct
            {
                macroData = stepsPtr,
                macroIndex = slot,
                cycleTime = 1,
                burstMode = 0,
                stepNumber = steps.Count
            });
        }
        finally
        {
            stateBuffers.ForEach(Marshal.FreeHGlobal);
            Marshal.FreeHGlobal(stepsPtr);
        }
    }
}
