/*
 * The mouse settings screen's device and storage work. The Set…SmartAsync dispatchers send one
 * setting through the mouse's backend (Iton DLL, XVI library or direct HID); a backend that
 * MouseDeviceManager has no call for skips the step. The loaders fill the profile list, the
 * option lists, the bound text and macro, the key functions and the hand setting; UpdateMouseConfig
 * and UpdateHardwareSyncStatus store the screen's values in the profile's MouseConfig.
 */
using System.Collections.ObjectModel;
using Alnoto.Core;
using Alnoto.Infrastructure.Attributes.Mouses;
using Alnoto.Infrastructure.Helpers;
using Alnoto.Shared.Data;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Models.Mouses;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;

namespace Alnoto.ViewModels.Mouses;

public partial class MouseSettingViewModel
{
    private MouseCommBackend Backend => MouseDevice.MouseInfo.CommBackend;

    private byte OutputReportId => (byte)MouseDevice.MouseInfo.OutputReportId;

    private byte InputReportId => (byte)MouseDevice.MouseInfo.InputReportId;

    /// <summary>
    /// The stored settings of the current profile on this mouse, or null.
    /// </summary>
    private MouseConfig FindMouseConfig()
    {
        return MouseConfigStorageService.Find(item =>
            item.ConfigId == CurrentConfig.Id &&
            item.DeviceId == MouseDevice.DeviceIdHex);
    }

    /// <summary>
    /// Gives a button a preset function: its code on the Iton DLL (button index from 0), or the
    /// XVI form of it; the default preset gives an XVI button back its own function.
    /// </summary>
    private async Task SetMousePresetFuncAsync(MouseKeyType mouseKeyType, MousePresetFuncModel presetFunc)
    {
        var code = NumberHelper.HexStringToByteArray(presetFunc.Code);
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetKeymapAsync(MouseDevice.Id, (byte)((int)mouseKeyType - 1), (byte)code.Length, code);
                break;
            case MouseCommBackend.XviDll:
                if (presetFunc.MousePresetFuncType == MousePresetFuncType.Default)
                {
                    byte buttonId = XviDataMapper.GetDefaultButtonId((byte)mouseKeyType);
                    if (buttonId != 0)
                    {
                        var data = new byte[255];
                        data[0] = buttonId;
                        await MouseDeviceManager.SetButtonXviAsync(1, (byte)mouseKeyType, XviDataMapper.FUNC_BUTTON_CODE, data, 1);
                    }
                    break;
                }
                var xviButton = XviDataMapper.ConvertItonCodeToXviButton(code);
                if (xviButton != null)
                {
                    await MouseDeviceManager.SetButtonXviAsync(1, (byte)mouseKeyType, xviButton.Value.funcType, xviButton.Value.keycode, xviButton.Value.keyMask);
                }
                break;
        }
    }

    /// <summary>
    /// Binds a stored action to a button: a preset function by its Id, or the file, link or text
    /// preset of that button, whose press the mouse reports back (see Receive(MouseKeyMessage)).
    /// A macro has no encoder for the mouse in the program, so its button keeps the default.
    /// </summary>
    private async Task SetMappingActionAsync(MouseActionType mouseActionType, MouseKeyType mouseKeyType, string data)
    {
        MousePresetFuncModel presetFunc = null;
        switch (mouseActionType)
        {
            case MouseActionType.PresetFunc:
                presetFunc = DeviceData.Mouse.PresetFuncList.FirstOrDefault(item => item.Id.ToString() == data);
                break;
            case MouseActionType.OpenFile:
            case MouseActionType.OpenLink:
            case MouseActionType.Text:
                var presetFuncType = mouseActionType == MouseActionType.OpenFile ? MousePresetFuncType.OpenFile
                    : mouseActionType == MouseActionType.OpenLink ? MousePresetFuncType.OpenLink : MousePresetFuncType.Text;
                presetFunc = DeviceData.Mouse.PresetFuncList.FirstOrDefault(item =>
                    item.MousePresetFuncType == presetFuncType && item.MouseKeyType == mouseKeyType);
                break;
        }
        if (presetFunc != null)
        {
            await SetMousePresetFuncAsync(mouseKeyType, presetFunc);
        }
    }

    private Task ApplyMappingActionAsync(MouseActionType mouseActionType, MouseKeyType mouseKeyType, string data)
    {
        return SetMappingActionAsync(mouseActionType, mouseKeyType, data);
    }

    private async Task SetDpiSmartAsync(byte dpiIndex, byte dpiLevel, MouseDpiValue[] dpiValues)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetDpiAsync(MouseDevice.Id, dpiIndex, dpiLevel, dpiValues);
                break;
            case MouseCommBackend.XviDll:
                var stageData = XviDataMapper.ConvertDpiValuesToXviStageData(dpiValues, MouseDevice.MouseInfo.DpiStep);
                await MouseDeviceManager.SetDpiStageInfoXviAsync(dpiLevel, dpiIndex, stageData);
                break;
            case MouseCommBackend.DirectHid:
                // Each stage's X DPI (the stage data holds it twice, so every other slot); its Y
                // DPI is the stage's own Y value with separate X and Y DPI on, its X value otherwise.
                var stages = XviDataMapper.ConvertDpiValuesToXviStageData(dpiValues, MouseDevice.MouseInfo.DpiStep);
                var yStages = IsXyDpiEnabled
                    ? XviDataMapper.ConvertDpiValuesToXviStageData(dpiValues.Select((item, i) => i < MouseDpiCollection.Count
                        ? new MouseDpiValue { DpiValue = Convert.ToUInt16(MouseDpiCollection[i].DpiActuallyValueY) } : item).ToArray(), MouseDevice.MouseInfo.DpiStep)
                    : stages;
                var dpiXValues = stages.Where((_, i) => i % 2 == 0).ToArray();
                var dpiYValues = yStages.Where((_, i) => i % 2 == 0).ToArray();
                var colors = dpiValues.Select(item => item.DpiColor).ToArray();
                await MouseDeviceManager.SetDpiDirectAsync(Device.HidDevice, OutputReportId, InputReportId, dpiIndex, dpiXValues, dpiYValues, colors);
                break;
        }
    }

    private async Task SetPollingRateSmartAsync(int index)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetPollingRateAsync(MouseDevice.Id, index);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.SetPollingInfoXviAsync(XviDataMapper.MapPollingRateIndexToXviValue(index));
                break;
        }
    }

    private async Task SetDebounceTimeSmartAsync(int value)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetDebounceTimeAsync(MouseDevice.Id, value);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.SetPerformationParamXviAsync(XviDataMapper.PARAM_DEBOUNCE_TIME, (uint)value);
                break;
        }
    }

    private async Task SetLodSmartAsync(int index)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetLodAsync(MouseDevice.Id, index);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.SetPerformationParamXviAsync(XviDataMapper.PARAM_LOD, XviDataMapper.MapLodIndexToXviValue(index));
                break;
        }
    }

    private async Task SetSensorInfoSmartAsync(int subCmd, bool enable)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetSensorInfoAsync(MouseDevice.Id, subCmd, enable);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.SetSensorInfoXviAsync(subCmd, enable);
                break;
            case MouseCommBackend.DirectHid:
                await MouseDeviceManager.SetSensorInfoDirectAsync(Device.HidDevice, OutputReportId, InputReportId, subCmd, enable);
                break;
        }
    }

    private async Task SetSensorInfoWithDataSmartAsync(int subCmd, bool enable, byte[] extraData)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetSensorInfoWithDataAsync(MouseDevice.Id, subCmd, enable, extraData);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.SetSensorInfoWithDataXviAsync(subCmd, enable, extraData);
                break;
            case MouseCommBackend.DirectHid:
                await MouseDeviceManager.SetSensorInfoWithDataDirectAsync(Device.HidDevice, OutputReportId, InputReportId, subCmd, enable, extraData);
                break;
        }
    }

    private async Task SetBatteryLedSmartAsync(bool enable)
    {
        switch (Backend)
        {
            case MouseCommBackend.ItonDll:
                await MouseDeviceManager.SetBatteryLedAsync(MouseDevice.Id, enable);
                break;
            case MouseCommBackend.XviDll:
                await MouseDeviceManager.SetBatteryLedXviAsync(enable);
                break;
            case MouseCommBackend.DirectHid:
                await MouseDeviceManager.SetBatteryLedDirectAsync(Device.HidDevice, OutputReportId, InputReportId, enable);
                break;
        }
    }

    /// <summary>
    /// Fills the profile list with this mouse model's profiles, oldest first, and picks the
    /// selected one (else the first). With none stored, a default profile is made and selected,
    /// and true is returned so the caller sends it for upload once it is applied.
    /// </summary>
    private async Task<bool> LoadConfigsAsync()
    {
        _isLoadingConfigs = true;
        try
        {
            var configStorages = ConfigStorageService.GetConfigs(ConfigKind.Mouse, Device.DeviceMode)
                .OrderBy(item => item.CreationTime).ToList();
            ConfigCollection.Clear();
            if (configStorages.Count == 0)
            {
                var config = new Alnoto.Storage.Domain.Configs.Config
                {
                    Id = Guid.NewGuid(),
                    ConfigName = LanguageService.L("L.Config.Default"),
                    IsDefault = true,
                    IsSelected = true,
                    ConfigKind = ConfigKind.Mouse,
                    DeviceModel = Device.DeviceMode,
                    CreationTime = DateTime.Now,
                    LastModificationTime = DateTime.Now,
                };
                ConfigStorageService.Create(config);
                ConfigCollection.Add(Mapper.Map<Alnoto.Storage.Domain.Configs.Config, ConfigModel>(config));
                CurrentConfig = ConfigCollection.FirstOrDefault();
                return true;
            }
            else
            {
                foreach (var config in configStorages)
                {
                    ConfigCollection.Add(Mapper.Map<Alnoto.Storage.Domain.Configs.Config, ConfigModel>(config));
                }
                CurrentConfig = ConfigCollection.FirstOrDefault(item => item.IsSelected);
                if (CurrentConfig == null && ConfigCollection.Count > 0)
                {
                    CurrentConfig = ConfigCollection.First();
                    CurrentConfig.IsSelected = true;
                    ConfigStorageService.Update(Mapper.Map<ConfigModel, Alnoto.Storage.Domain.Configs.Config>(CurrentConfig));
                }
            }
        }
        finally
        {
            _isLoadingConfigs = false;
        }
        return false;
    }

    /// <summary>
    /// Fills the polling rate, debounce (1 ms steps over the model's range) and lift-off lists
    /// from the mouse model, and sets the DPI stages to the model's defaults.
    /// </summary>
    private void LoadPerformanceOptionList()
    {
        var info = MouseDevice.MouseInfo;
        PollingRateCollection = new ObservableCollection<string>(info.PollingRates ?? Array.Empty<string>());
        var debounceTimes = info.DebounceTimes ?? Array.Empty<ushort>();
        DebounceTimeCollection = debounceTimes.Length >= 2
            ? new ObservableCollection<int>(Enumerable.Range(debounceTimes[0], debounceTimes[1] - debounceTimes[0] + 1))
            : new ObservableCollection<int>(debounceTimes.Select(item => (int)item));
        LodCollection = new ObservableCollection<string>(info.Lods ?? Array.Empty<string>());

        int count = MouseDpiCollection.Count;
        MouseDpiCollection.Clear();
        for (int i = 0; i < Math.Max(count, 7); i++)
        {
            int defaultDpi = GetDefaultDpiValue(i, info.MaxDpiStages);
            MouseDpiCollection.Add(new MouseDpiModel
            {
                DpiStep = info.DpiStep,
                DpiMaxValue = info.MaxDpiValue,
                Index = i,
                Name = (i + 1).ToString(),
                ValueIndex = i + 1,
                DpiDisplayValue = defaultDpi,
                DpiDisplayValueY = defaultDpi,
                Color = i < DefaultDpiColors.Length ? DefaultDpiColors[i] : MouseDpiModel.PredefinedDpiColors[0],
                ColorIndex = i < DefaultDpiColorIndices.Length ? DefaultDpiColorIndices[i] : 0,
            });
        }
    }

    /// <summary>
    /// The text bound to one of the profile's buttons on this mouse, or none.
    /// </summary>
    private void LoadMouseText()
    {
        var data = FindBoundData(MouseActionType.Text);
        var mouseText = Guid.TryParse(data, out var id) ? MouseTextStorageService.Get(id) : null;
        SelectedMouseText = mouseText != null ? Mapper.Map<MouseTextModel>(mouseText) : null;
        CurrentMouseText = SelectedMouseText;
        CurrentMouseTextContent = SelectedMouseText?.Content;
    }

    /// <summary>
    /// The macro bound to one of the profile's buttons on this mouse, with its steps, or none.
    /// </summary>
    private void LoadMacro()
    {
        var data = FindBoundData(MouseActionType.Macro);
        var macro = Guid.TryParse(data, out var id) ? MacroStorageService.Get(id) : null;
        MacroModel macroModel = null;
        if (macro != null)
        {
            macroModel = Mapper.Map<MacroModel>(macro);
            foreach (var macroAction in MacroActionStorageService.GetList(macro.Id))
            {
                macroModel.MacroActionCollection.Add(Mapper.Map<MacroActionModel>(macroAction));
            }
        }
        CurrentMouseMacro = macroModel;
        CurrentSelectedMacro = macroModel;
    }

    /// <summary>
    /// The Data of the first button bound to the given kind of action, or null.
    /// </summary>
    private string FindBoundData(MouseActionType mouseActionType)
    {
        var mouseConfig = FindMouseConfig();
        if (mouseConfig == null)
        {
            return null;
        }
        return ButtonBindings(mouseConfig).FirstOrDefault(item => (MouseActionType)item.Action == mouseActionType).Data;
    }

    /// <summary>
    /// The stored (Action, Data) of the buttons in key-code order: left, right, middle, forward, backward.
    /// </summary>
    private static (int Action, string Data)[] ButtonBindings(MouseConfig mouseConfig) => new[]
    {
        (mouseConfig.LeftAction, mouseConfig.LeftData),
        (mouseConfig.RightAction, mouseConfig.RightData),
        (mouseConfig.MiddleAction, mouseConfig.MiddleData),
        (mouseConfig.ForwardAction, mouseConfig.ForwardData),
        (mouseConfig.BackwardAction, mouseConfig.BackwardData),
    };

    /// <summary>
    /// Reads the buttons' functions from the mouse (Iton DLL; the other backends have no reply the
    /// program reads) and shows each as the preset with the same code.
    /// </summary>
    private async Task LoadKeymapAsync()
    {
        if (Backend != MouseCommBackend.ItonDll)
        {
            return;
        }
        var keymap = await MouseDeviceManager.GetKeymapAsync(MouseDevice.Id);
        var keycodes = keymap?.KeycodeHex;
        if (keycodes == null)
        {
            return;
        }
        MousePresetFuncModel Preset(int index) => index < keycodes.Length && keycodes[index] != null
            ? DeviceData.Mouse.PresetFuncList.FirstOrDefault(item =>
                string.Equals(item.Code, keycodes[index].Replace("0x", string.Empty).Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase))
            : null;
        LeftPresetFunc = Preset((int)MouseKeyType.Physics1 - 1);
        RightPresetFunc = Preset((int)MouseKeyType.Physics2 - 1);
        MiddlePresetFunc = Preset((int)MouseKeyType.Physics3 - 1);
        BackwardPresetFunc = Preset((int)MouseKeyType.Physics4 - 1);
        ForwardPresetFunc = Preset((int)MouseKeyType.Physics5 - 1);
        DpiPresetFunc = Preset((int)MouseKeyType.Physics6 - 1);
    }

    /// <summary>
    /// Reads the hand setting from the mouse (Iton DLL only; the apply step sends it on every backend but XVI).
    /// </summary>
    private async Task LoadSwitchHandAsync()
    {
        if (Backend != MouseCommBackend.ItonDll)
        {
            return;
        }
        var result = await MouseDeviceManager.GetSwitchHandsAsync(MouseDevice.Id);
        if (!string.IsNullOrEmpty(result?.HandHex))
        {
            HandSwitched = Convert.ToInt32(result.HandHex, 16) != 0;
        }
    }

    /// <summary>
    /// Stores the screen's performance values (DPI stages as comma-joined strings, the option
    /// indices and switches) in the profile's MouseConfig on this mouse, and stamps the profile's
    /// change time.
    /// </summary>
    private void UpdateMouseConfig()
    {
        var mouseConfig = FindMouseConfig();
        if (mouseConfig == null)
        {
            return;
        }
        mouseConfig.DpiIndex = CurrentMouseDpiIndex;
        mouseConfig.DpiLevelCount = DpiLevelCount;
        mouseConfig.DpiValues = string.Join(",", MouseDpiCollection.Select(x => x.DpiDisplayValue));
        mouseConfig.DpiYValues = string.Join(",", MouseDpiCollection.Select(x => x.DpiDisplayValueY));
        mouseConfig.DpiColors = string.Join(",", MouseDpiCollection.Select(x => x.Color));
        mouseConfig.IsXyDpiEnabled = IsXyDpiEnabled;
        mouseConfig.PollingRateIndex = CurrentPollingRateIndex;
        mouseConfig.DebounceTimeIndex = CurrentDebounceTimeIndex;
        mouseConfig.LodIndex = CurrentLodIndex;
        mouseConfig.MotionSyncIndex = CurrentMotionSync;
        mouseConfig.RippleControlIndex = CurrentRippleControl;
        mouseConfig.AngleSnappingIndex = CurrentAngleSnapping;
        mouseConfig.MouseModeIndex = CurrentMouseMode;
        mouseConfig.GlassModeIndex = CurrentGlassMode;
        mouseConfig.CompetitionModeIndex = CurrentCompetitionMode;
        mouseConfig.CompetitionModeKeyType = CompetitionModeKeyType;
        mouseConfig.AngleConfigIndex = CurrentAngleConfig;
        mouseConfig.AngleConfigValue = CurrentAngleConfigValue;
        mouseConfig.BatteryLedIndex = CurrentBatteryLed;
        MouseConfigStorageService.Update(mouseConfig);
        var config = ConfigStorageService.Get(CurrentConfig.Id);
        config.LastModificationTime = DateTime.Now;
        ConfigStorageService.Update(config);
    }

    /// <summary>
    /// Marks the profile's MouseConfig on this mouse as written to the hardware now.
    /// </summary>
    private void UpdateHardwareSyncStatus()
    {
        var mouseConfig = FindMouseConfig();
        if (mouseConfig == null)
        {
            return;
        }
        mouseConfig.HardwareSyncTime = DateTime.Now;
        mouseConfig.NeedHardwareSync = false;
        MouseConfigStorageService.Update(mouseConfig);
    }
}
