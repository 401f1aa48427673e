/*
 * Turns the view model's gamepad settings into the custom settings bytes for two controller
 * layouts, F1 and G5PRO V2, and for F1 also reads cursor and motion-sensor settings back out of
 * the same buffer. The profile methods all work on CurrentConfig. Macros come from the stored
 * gamepad config that matches that profile and Device.DeviceMode. A factory reset is handed to
 * GamepadConfigInitializer and followed by a reload, and removal resets the hardware, deletes
 * stored rows and moves the selection to another profile. The tester clears its previous-state
 * fields, starts XInput polling on the thread pool and reports only inputs that changed since the
 * last poll.
 */
using AutoMapper;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Helpers;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;
using Alnoto.Shared.ViewModels.Gamepads;
using Alnoto.Storage.Contracts.Core;
using Alnoto.Storage.Contracts.Configs;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation.Regions;

namespace Alnoto.ViewModels.Gamepads;

/// <summary>
/// 游戏手柄配置 ViewModel。
/// 管理 F1、G5PRO V2 等手柄型号的配置读写，
/// 通过 HID 设备实现配置下发和硬件状态读回。
/// </summary>
public partial class GamepadConfigViewModel : ObservableRecipient,
    INavigationAware,
    IRegionAware,
    IRecipient<DeviceDisconnectMessage>,
    IRecipient<GotoHomeMessage>,
    IRecipient<LoadingTimeoutMessage>,
    ITurboAware,
    IMotorAware,
    ILightAware,
    IRockerAware,
    ITriggerAware,
    IKeyMapAware,
    IGamepadFullAware,
    ISensorAware
{
    #region Private Methods - F1 协议

    /// <summary>
    /// 构建 F1 手柄的 CustomData，并读回光标类型与感应器设置。
    /// F1 布局: [0]指示灯亮度 [1]指示灯呼吸速度 [2]光标 [3]吸附×2
    ///          [4]Rumble [5]SensorCfg1 [6]SensorCfg2 [7]Rumble+摇杆开关
    ///          [8]摇杆回弹率 [9]消抖时间 [10]摇杆分辨率 [11] bit5 摇杆高级模式
    ///          [12]左摇杆外径 [13]右摇杆外径 [14]感应灵敏度 [15]感应死区 [16]摇杆消抖
    /// </summary>
    private void BuildF1CustomData(byte[] customData)
    {
        // 指示灯：[0]亮度，[1]呼吸速度
        customData[0] = (byte)LightBrightness;
        // The buffer is both input and output: it must already hold the device's current bytes and
        // be at least 17 long, since index 16 is touched. Bytes 2, 5, 6, 14 and 15 are read into
        // properties rather than written.
        customData[1] = (byte)LightModeIndex;

        // FW 0x06：光标类型（读回）
        RockerCursorType = customData[2];
        // FW 0x09：LS+RS 吸附，各占 4bit
        customData[3] = (byte)((LeftRockerAdsorptionStrength & 0xF) | ((RightRockerAdsorptionStrength & 0xF) << 4));
        // FW 0x18：Rumble，震动模式映射为 0/2/3
        byte motorStrength = MotorGripMode switch { 0 => 0x00, 1 => 0x02, 2 => 0x03, _ => 0x00 };
        // Any MotorGripMode other than 1 or 2 writes 0, the same as mode 0. Byte 3 above takes
        // only the low four bits of each strength, left low and right high, so left 5 and right 3
        // give 0x35.
        customData[4] = motorStrength;

        // FW 0x1B：机心 bit6+C4 bit4-5
        customData[7] &= 0x87;
        // The 0x87 mask keeps bits 0 to 2 and bit 7 and clears bits 3 to 6, so the swap flag,
        // trigger mode and advanced flag are rebuilt each time rather than ORed onto old values.
        if (RockerExchange)
        {
            customData[7] |= 0x08;
        }
        customData[7] |= (byte)((MotorTriggerMode & 0x03) << 4);
        // Bit 6 is the inverse of RockerAdvanced, which also sets bit 5 of byte 11 at the end.
        // Example: swap on, trigger mode 2 and advanced off give 0x08 | 0x20 | 0x40 = 0x68 over
        // the kept bits.
        if (!RockerAdvanced)
        {
            customData[7] |= 0x40;
        }
        // FW 0x1D：摇杆回弹率
        customData[8] = (byte)RockerReturnRate;
        // FW 0x24：消抖
        customData[9] = (byte)System.Math.Max(0, System.Math.Min(10, KeyDebounceMs));
        // FW 0x1E：分辨率不带 +1
        customData[10] = (byte)RockerResolution;
        // FW [12]/[13]：外径
        customData[12] = (byte)LeftRockerOuterDiameter;
        // Debounce above is clamped to 0..10, so 15 is sent as 10 and a negative value as 0. Byte
        // 16 below keeps its high nibble and takes only the low four bits of RockerDebounce.
        customData[13] = (byte)RightRockerOuterDiameter;

        // FW [16]：高 4 位保留，低 4 位摇杆消抖
        customData[16] = (byte)((customData[16] & 0xF0) | (RockerDebounce & 0x0F));

        // FW 0x10：bit0-3 映射类型（0=关闭）
        // bit4-7 触发方式：1=电竞 2=舒适 3=竞速
        byte xsensorCfg1 = customData[5];
        // Byte 5 is only read. Example: 0x21 gives map type 1, so the sensor counts as open, and
        // trigger code 2.
        int mapType = xsensorCfg1 & 0x0F;
        int triggerMode = (xsensorCfg1 >> 4) & 0x0F;

        OpenSensor = mapType > 0;
        SensorMapType = mapType;
        // Trigger codes 1, 2 and 3 become UI indexes 0, 1 and 2; zero or any other code falls back
        // to 0.
        SensorTriggerType = triggerMode switch { 1 => 0, 2 => 1, 3 => 2, _ => 0 };

        // FW 0x11：触发按键 LB/RB/LT/RT
        SensorTriggerKey = customData[6];

        // FW 0x16：(H<<4)|L，1-10 离散×100，UI 滑块 100-1000
        byte xsensorCfg5 = customData[14];
        // Each nibble is clamped to 1..10, so a zero nibble reads as 1. Only X drives the slider:
        // byte 0x3A gives X 10, Y 3 and a slider of 1000, and byte 0x00 gives X 1, Y 1 and 100.
        SensorSensitivityX = System.Math.Max(1, System.Math.Min(10, xsensorCfg5 & 0x0F));
        SensorSensitivityY = System.Math.Max(1, System.Math.Min(10, (xsensorCfg5 >> 4) & 0x0F));
        SensorSensitivityValue = System.Math.Max(100, System.Math.Min(1000, SensorSensitivityX * 100));

        // FW 0x15：死区 0-100 直传
        SensorDeadZoneValue = System.Math.Max(0, System.Math.Min(100, (int)customData[15]));

        // Dead-zone bytes above 100 read back as 100. Here only bit 5 of byte 11 changes; the
        // other bits of that byte are kept.
        if (RockerAdvanced)
        {
            customData[11] |= 0x20;
        }
        else
        {
            customData[11] &= unchecked((byte)~0x20);
        }
    }
    #endregion

    #region Private Methods - G5PRO V2 协议

    /// <summary>
    /// 构建 G5PRO V2 手柄的 CustomData。
    /// G5PRO 布局: [0]指示灯亮度 [1]指示灯呼吸速度 [7]Rumble+摇杆开关
    ///             [8]摇杆回弹率 [9]摇杆分辨率 [12]左摇杆外径 [13]右摇杆外径
    ///             [16]左摇杆吸附 [17]右摇杆吸附
    /// </summary>
    private void BuildG5ProV2CustomData(byte[] customData)
    {
        // 指示灯（与 F1 同构）
        customData[0] = (byte)LightBrightness;
        // Unlike the F1 builder, this one only writes and reads nothing back; the buffer must be
        // at least 14 bytes long.
        customData[1] = (byte)LightModeIndex;
        // 0x83 clears bits 2 to 6, one bit wider than the F1 mask, so bit 2 always ends up zero.
        // Bits 3 to 6 are then filled as for F1.
        customData[7] &= 0x83;
        if (RockerExchange)
        {
            customData[7] |= 0x08;
        }
        customData[7] |= (byte)((MotorTriggerMode & 0x03) << 4);
        if (!RockerAdvanced)
        {
            customData[7] |= 0x40;
        }
        // Return rate and resolution are copied into both nibbles, so a rate of 5 is sent as 0x55.
        customData[8] = (byte)((RockerReturnRate << 4) | RockerReturnRate);
        customData[9] = (byte)((RockerResolution << 4) | RockerResolution);
        customData[12] = (byte)LeftRockerOuterDiameter;
        customData[13] = (byte)RightRockerOuterDiameter;
        // Adsorption is written only when the buffer has at least 18 bytes; a shorter buffer
        // leaves both bytes untouched.
        if (customData.Length > 17)
        {
            customData[16] = (byte)LeftRockerAdsorptionStrength;
            customData[17] = (byte)RightRockerAdsorptionStrength;
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// 从当前配置的 GamepadConfig 中加载快捷宏到 View 属性。
    /// </summary>
    private Task LoadMacrosFromConfig()
    {
        // Runs synchronously and returns a completed task. With no current profile or no stored
        // row, every macro property keeps its current value.
        if (CurrentConfig == null)
        {
            return Task.CompletedTask;
        }

        var gamepadConfig = GamepadConfigStorageService.Find(item =>
            item.ConfigId == CurrentConfig.Id && item.DeviceId == Device.DeviceMode);
        if (gamepadConfig == null)
        {
            return Task.CompletedTask;
        }

        // An empty id clears the slot's macro property, so no macro of an earlier profile stays.
        if (gamepadConfig.MacroM1 != Guid.Empty)
        {
            var macro = MacroStorageService.Get(gamepadConfig.MacroM1);
            MacroM1 = Mapper.Map<Storage.Domain.Macros.Macro, MacroModel>(macro);
        }
        else
        {
            MacroM1 = null;
        }

        if (gamepadConfig.MacroM2 != Guid.Empty)
        {
            var macro = MacroStorageService.Get(gamepadConfig.MacroM2);
            MacroM2 = Mapper.Map<Storage.Domain.Macros.Macro, MacroModel>(macro);
        }
        else
        {
            MacroM2 = null;
        }

        if (gamepadConfig.MacroM3 != Guid.Empty)
        {
            var macro = MacroStorageService.Get(gamepadConfig.MacroM3);
            MacroM3 = Mapper.Map<Storage.Domain.Macros.Macro, MacroModel>(macro);
        }
        else
        {
            MacroM3 = null;
        }

        if (gamepadConfig.MacroM4 != Guid.Empty)
        {
            var macro = MacroStorageService.Get(gamepadConfig.MacroM4);
            MacroM4 = Mapper.Map<Storage.Domain.Macros.Macro, MacroModel>(macro);
        }
        else
        {
            MacroM4 = null;
        }

        if (gamepadConfig.MacroML != Guid.Empty)
        {
            var macro = MacroStorageService.Get(gamepadConfig.MacroML);
            MacroML = Mapper.Map<Storage.Domain.Macros.Macro, MacroModel>(macro);
        }
        else
        {
            MacroML = null;
        }

        if (gamepadConfig.MacroMR != Guid.Empty)
        {
            var macro = MacroStorageService.Get(gamepadConfig.MacroMR);
            MacroMR = Mapper.Map<Storage.Domain.Macros.Macro, MacroModel>(macro);
        }
        else
        {
            MacroMR = null;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// 从硬件读取初始配置并写入数据库（首次安装场景）。
    /// </summary>
    private async Task InitializeConfigFromHardwareAsync()
    {
        await GamepadConfigInitializer.InitializeFromHardwareAsync(
            this, _gamepadDeviceManager, GamepadHardwareLoader,
            GamepadConfigStorageService, UpdateGamepadConfig);
    }

    /// <summary>
    /// 重置当前配置为硬件出厂默认值。
    /// </summary>
    private async Task ResetCurrentConfigAsync()
    {
        // With no current profile, nothing happens and no loading message is sent.
        if (CurrentConfig == null)
        {
            return;
        }

        Messenger.Send(new StartLoadingMessage
        {
            Content = LanguageService.L("L.Loading.FactoryReset"),
        });

        try
        {
            await GamepadConfigInitializer.ResetToFactoryAsync(
                this, CurrentConfig.Id, _gamepadDeviceManager, GamepadHardwareLoader,
                GamepadConfigStorageService, UpdateGamepadConfig);

            // Reload configs and UI
            await LoadConfigs();
        }
        catch (Exception)
        {
            // Errors reach the caller, and the finally block still sends StopLoadingMessage, so
            // loading ends on both paths.
            throw;
        }
        finally
        {
            Messenger.Send(new StopLoadingMessage());
        }
    }

    /// <summary>
    /// Returns the ids of the gamepad config rows it deleted. It returns an empty list and changes
    /// nothing when there is no current profile or when it is the only profile, since another must
    /// exist to switch to. When a step fails and the profile stays, its deleted rows are stored
    /// again and the exception reaches the caller.
    /// </summary>
    private async Task<List<Guid>> RemoveCurrentConfigAsync()
    {
        if (CurrentConfig == null)
        {
            return [];
        }

        var configToRemove = CurrentConfig;

        // First find a config to switch to (before any modifications)
        var newConfig = ConfigCollection.FirstOrDefault(c => c != configToRemove);
        if (newConfig == null)
        {
            return [];
        }

        Messenger.Send(new StartLoadingMessage
        {
            Content = LanguageService.L("L.Loading.DeleteConfig"),
        });

        // Ids are added as rows are deleted, so after a failure the list still holds those removed
        // before the error.
        var deviceIdList = new List<Guid>();
        var removedGamepadConfigs = new List<Storage.Domain.Configs.GamepadConfig>();
        // The flag stays true for the whole operation and is cleared in the finally block whatever
        // the outcome.
        _isNavigating = true;

        try
        {
            // Reset hardware BEFORE deleting config data, so the device
            // isn't left with stale config values if the process exits.
            await GamepadHardwareLoader.ResetHardwareAsync(_gamepadDeviceManager);

            // Delete the config being removed
            var gamepadConfigEntities = GamepadConfigStorageService.FindList(item =>
                item.ConfigId == configToRemove.Id && item.DeviceId == Device.DeviceMode);
            foreach (var entity in gamepadConfigEntities)
            {
                deviceIdList.Add(entity.Id);
                GamepadConfigStorageService.Remove(entity.Id);
                removedGamepadConfigs.Add(entity);
            }

            // Storage is removed before the collection; the catch block treats a missing
            // collection entry as the sign that this point was passed.
            ConfigStorageService.Remove(configToRemove.Id);
            ConfigCollection.Remove(configToRemove);

            // Deselect all in DB
            var dbConfigs = ConfigStorageService.GetConfigs(Storage.Contracts.Configs.ConfigKind.Gamepad, Device.DeviceMode);
            // Clearing every selected flag first leaves exactly one selected profile once
            // newConfig is marked below.
            foreach (var dbConfig in dbConfigs)
            {
                if (dbConfig.IsSelected)
                {
                    dbConfig.IsSelected = false;
                    ConfigStorageService.Update(dbConfig);
                }
            }

            // Deselect all in UI
            foreach (var c in ConfigCollection)
            {
                c.IsSelected = false;
            }

            // Select new config in DB + UI
            newConfig.IsSelected = true;
            ConfigStorageService.Update(Mapper.Map<Shared.Models.Configs.ConfigModel, Storage.Domain.Configs.Config>(newConfig));
            CurrentConfig = newConfig;

            // If applying throws, the catch below keeps the removal, which stands by then.
            await ApplyCurrentConfigAsync();
        }
        catch (Exception)
        {
            // Rolling back UI if DB operation failed
            if (!ConfigCollection.Contains(configToRemove))
            {
                // Nothing is rolled back here when the failure came before the collection
                // removal, for example in the hardware reset, so the selection and CurrentConfig
                // stay as they were.
                if (ConfigStorageService.Exists(c => c.Id == configToRemove.Id))
                {
                    // The profile record still exists, so it is put back, selected and made
                    // current, and newConfig is unselected.
                    configToRemove.IsSelected = true;
                    ConfigCollection.Add(configToRemove);
                    CurrentConfig = configToRemove;
                    ConfigStorageService.Update(Mapper.Map<Shared.Models.Configs.ConfigModel, Storage.Domain.Configs.Config>(configToRemove));
                    newConfig.IsSelected = false;
                    ConfigStorageService.Update(Mapper.Map<Shared.Models.Configs.ConfigModel, Storage.Domain.Configs.Config>(newConfig));
                }
                else
                {
                    // The record is gone, so the removal stands and newConfig is kept as the
                    // selected, current profile; the deleted ids are returned as on success.
                    newConfig.IsSelected = true;
                    ConfigStorageService.Update(Mapper.Map<Shared.Models.Configs.ConfigModel, Storage.Domain.Configs.Config>(newConfig));
                    CurrentConfig = newConfig;
                    return deviceIdList;
                }
            }

            // The profile stays, so its deleted gamepad rows are stored again and the caller
            // learns that the removal failed.
            foreach (var entity in removedGamepadConfigs)
                GamepadConfigStorageService.Create(entity);
            throw;
        }
        finally
        {
            _isNavigating = false;
            Messenger.Send(new StopLoadingMessage());
        }

        return deviceIdList;
    }

    private void StartKeyTester()
    {
        // With zeroed buttons and triggers, anything already held shows up as a change on the
        // first poll. Sticks start at short.MinValue, so the first reading is reported unless a
        // stick sits at -32768 on both axes.
        _previousButtons = 0;
        _previousLeftTrigger = 0;
        _previousRightTrigger = 0;
        _previousThumbLX = short.MinValue;
        _previousThumbLY = short.MinValue;
        _previousThumbRX = short.MinValue;
        _previousThumbRY = short.MinValue;

        // Monitoring is not awaited, so this method returns at once.
        Task.Run(StartXInputMonitoring);
    }

    /// <summary>
    /// 根据 XInput 读取的手柄输入更新键盘测试器
    /// </summary>
    private void UpdateKeyTesterFromXInput(GamepadControlHelper.XINPUT_STATE state,
        ushort currentButtons,
        byte leftTrigger,
        byte rightTrigger)
    {
        // 检查各按键的变化
        CheckButtonChange(GamepadControlHelper.XInputButtons.Y, GamepadKeyType.Y, currentButtons);
        // Every check compares against the same _previousButtons, which is replaced only after all
        // buttons have been checked.
        CheckButtonChange(GamepadControlHelper.XInputButtons.B, GamepadKeyType.B, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.A, GamepadKeyType.A, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.X, GamepadKeyType.X, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.LB, GamepadKeyType.LB, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.RB, GamepadKeyType.RB, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.BACK, GamepadKeyType.BACK, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.START, GamepadKeyType.START, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.LS, GamepadKeyType.LS, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.RS, GamepadKeyType.RS, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.DPAD_UP, GamepadKeyType.DPAD_UP, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.DPAD_DOWN, GamepadKeyType.DPAD_DOWN, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.DPAD_LEFT, GamepadKeyType.DPAD_LEFT, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.DPAD_RIGHT, GamepadKeyType.DPAD_RIGHT, currentButtons);
        CheckButtonChange(GamepadControlHelper.XInputButtons.GUIDE, GamepadKeyType.GUIDE, currentButtons);

        // 触发键变化
        if (leftTrigger != _previousLeftTrigger)
        {
            // An event is sent only when the byte changes, and only values above 30 count as
            // pressed, so a move from 10 to 20 still sends RELEASE. Raw and calibrated values are
            // equal.
            KeyTesterViewModel.HandleKeyAction(new GamepadTriggerKeyAction
            {
                Key = GamepadKeyType.LTrigger,
                KeyState = leftTrigger > 30 ? GamepadKeyState.PRESS : GamepadKeyState.RELEASE,
                RawValue = leftTrigger,
                CalibratedValue = leftTrigger,
            });
            _previousLeftTrigger = leftTrigger;
        }

        if (rightTrigger != _previousRightTrigger)
        {
            KeyTesterViewModel.HandleKeyAction(new GamepadTriggerKeyAction
            {
                Key = GamepadKeyType.RTrigger,
                KeyState = rightTrigger > 30 ? GamepadKeyState.PRESS : GamepadKeyState.RELEASE,
                RawValue = rightTrigger,
                CalibratedValue = rightTrigger,
            });
            _previousRightTrigger = rightTrigger;
        }

        // 摇杆变化
        if (state.Gamepad.sThumbLX != _previousThumbLX || state.Gamepad.sThumbLY != _previousThumbLY)
        {
            // Adding 32768 in int arithmetic moves -32768..32767 to 0..65535, and shifting right
            // by 8 gives 0..255: 0 maps to 128, -32768 to 0 and 32767 to 255, which the Y flip
            // turns into 0.
            byte lx = (byte)((state.Gamepad.sThumbLX + 32768) >> 8);
            byte ly = (byte)(255 - ((state.Gamepad.sThumbLY + 32768) >> 8)); // 翻转Y轴

            // The stick counts as released only when both bytes fall in 127..129, that is raw
            // values from -256 to 511 on each axis.
            KeyTesterViewModel.HandleKeyAction(new GamepadRockerKeyAction
            {
                Key = GamepadKeyType.LROKER,
                KeyState =
                 (lx >= 127 && lx <= 129) && (ly >= 127 && ly <= 129) ?
                    GamepadKeyState.RELEASE : GamepadKeyState.PRESS,
                RawX = lx,
                RawY = ly,
                CalibratedX = lx,
                CalibratedY = ly
            });

            // The raw shorts are stored, not the bytes, so a raw change that leaves the bytes the
            // same still sends an event.
            _previousThumbLX = state.Gamepad.sThumbLX;
            _previousThumbLY = state.Gamepad.sThumbLY;
        }

        if (state.Gamepad.sThumbRX != _previousThumbRX || state.Gamepad.sThumbRY != _previousThumbRY)
        {
            // Uses the same scaling and centre band as the left stick.
            byte rx = (byte)((state.Gamepad.sThumbRX + 32768) >> 8);
            byte ry = (byte)(255 - ((state.Gamepad.sThumbRY + 32768) >> 8)); // 翻转Y轴

            KeyTesterViewModel.HandleKeyAction(new GamepadRockerKeyAction
            {
                Key = GamepadKeyType.RROKER,
                KeyState =
                 (rx >= 127 && rx <= 129) && (ry >= 127 && ry <= 129) ?
                    GamepadKeyState.RELEASE : GamepadKeyState.PRESS,
                RawX = rx,
                RawY = ry,
                CalibratedX = rx,
                CalibratedY = ry
            });

            _previousThumbRX = state.Gamepad.sThumbRX;
            _previousThumbRY = state.Gamepad.sThumbRY;
        }

        // 更新之前的状态
        _previousButtons = currentButtons;
    }

    /// <summary>
    /// 检查单个按键的状态变化
    /// </summary>
    private void CheckButtonChange(GamepadControlHelper.XInputButtons xinputButton,
        GamepadKeyType gamepadKey, ushort currentButtons)
    {
        // A bit going from clear to set sends PRESS and from set to clear sends RELEASE; an
        // unchanged bit sends nothing.
        bool wasPressed = (_previousButtons & (ushort)xinputButton) != 0;
        bool isPressed = (currentButtons & (ushort)xinputButton) != 0;

        if (wasPressed != isPressed)
        {
            KeyTesterViewModel.HandleKeyAction(new GamepadBasicKeyAction()
            {
                Key = gamepadKey,
                KeyState = isPressed ? GamepadKeyState.PRESS : GamepadKeyState.RELEASE
            });
        }
    }

    #endregion
}
