/*
 * Saves controller settings from the bound properties to the connected device, then to the local
 * configuration. Each saving command shows a loading message and reads the device's current custom
 * data block. It changes only the bytes it owns, writes the block back and then calls
 * UpdateGamepadConfig. The stop-loading message is always sent from a finally block. Every command
 * works through the shared _gamepadDeviceManager and the current Device. The sensor commands also
 * use the _isSensorLoading and _isSensorCalibrating flags.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Infrastructure.Standard;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Services;
using Microsoft.Win32;
using Prism.Dialogs;
using Prism.Ioc;
using Prism.Navigation.Regions;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using MotorLevelHelper = Alnoto.Shared.Helpers.Device.MotorLevelHelper;

namespace Alnoto.ViewModels.Gamepads
{
    /// <summary>
    /// 手柄设置界面
    /// </summary>
    public partial class GamepadSettingViewModel : ObservableRecipient,
        INavigationAware,
        IRegionAware,
        IRecipient<DeviceDisconnectMessage>,
        IRecipient<GotoHomeMessage>,
        ITurboAware,
        IMotorAware,
        ILightAware,
        IRockerAware,
        ITriggerAware,
        ISensorAware,
        IMacroAware,
        IKeyMapAware,
        IGamepadFullAware
    {
        #region 保存连发配置
        /// <summary>
        /// Turns the per-key turbo properties into two bool arrays, manual and auto, and writes
        /// them to the device with the converted turbo rate. Each array has one entry per key the
        /// device reports for that turbo kind, and the entries keep the device's order.
        /// </summary>
        [RelayCommand]
        private async Task SaveTurboAsync()
        {
            // Paired with the StopLoadingMessage in finally, so the loading indicator clears on
            // every early return or exception.
            Messenger.Send(new StartLoadingMessage { Content = LanguageService.L("L.Loading.SaveTurbo") });
            try
            {
                // 获取设备支持的连发按键
                var turboResult = await _gamepadDeviceManager.GetDeviceSupportTurboAsync();
                // If the device reports no turbo support, nothing is written and the local config
                // is left unchanged. The finally block still hides the loading indicator.
                if (turboResult == null)
                    return;

                // Both arrays are sized from the device's lists, not from a fixed key count, so
                // index i always refers to the same key as SupportManual[i] or SupportAuto[i].
                bool[] manualTurbo;
                bool[] autoTurbo;
                
                // 根据设备支持的按键构建手动连发数组
                manualTurbo = new bool[turboResult.SupportManual.Length];
                // Example: SupportManual = [A, G1, L1] with TurboA = Manual and TurboLB = Auto
                // gives manualTurbo = [true, false, false]. A key that no case lists also keeps
                // its default false.
                for (int i = 0; i < turboResult.SupportManual.Length; i++)
                {
                    var key = turboResult.SupportManual[i];
                    // 根据按键类型映射到对应的ViewModel连发属性
                    switch (key)
                    {
                        // These keys have no turbo property on this screen, so their slots stay
                        // false.
                        case GamepadKeyType.Null:   // 空值，跳过
                        case GamepadKeyType.G1:    // G按键1
                        case GamepadKeyType.G2:    // G按键2
                        case GamepadKeyType.G3:    // G按键3
                        case GamepadKeyType.G4:    // G按键4
                        case GamepadKeyType.Fn:
                            break;
                        case GamepadKeyType.L2:
                            manualTurbo[i] = TurboLT == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.R2:
                            manualTurbo[i] = TurboRT == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.L1:
                            manualTurbo[i] = TurboLB == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.R1:
                            manualTurbo[i] = TurboRB == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.JoyUp:
                            manualTurbo[i] = TurboUp == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.JoyDown:
                            manualTurbo[i] = TurboDown == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.JoyLeft:
                            manualTurbo[i] = TurboLeft == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.JoyRight:
                            manualTurbo[i] = TurboRight == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.A:
                            manualTurbo[i] = TurboA == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.B:
                            manualTurbo[i] = TurboB == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.X:
                            manualTurbo[i] = TurboX == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.Y:
                            manualTurbo[i] = TurboY == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.M1:
                            manualTurbo[i] = TurboM1 == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.M2:
                            manualTurbo[i] = TurboM2 == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.M3:
                            manualTurbo[i] = TurboM3 == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.M4:
                            manualTurbo[i] = TurboM4 == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.JoyLKey:
                            manualTurbo[i] = TurboML == GamepadTurboType.Manual;
                            break;
                        case GamepadKeyType.JoyRKey:
                            manualTurbo[i] = TurboMR == GamepadTurboType.Manual;
                            break;
                    }
                }

                // 根据设备支持的按键构建自动连发数组
                autoTurbo = new bool[turboResult.SupportAuto.Length];
                // Same mapping as the manual loop, but it tests for Auto. A key set to Manual is
                // therefore false here, so a key is true in at most one of the two arrays.
                for (int i = 0; i < turboResult.SupportAuto.Length; i++)
                {
                    var key = turboResult.SupportAuto[i];
                    // 根据按键类型映射到对应的ViewModel连发属性
                    switch (key)
                    {
                        case GamepadKeyType.Null:   // 空值，跳过
                        case GamepadKeyType.G1:    // G按键1
                        case GamepadKeyType.G2:    // G按键2
                        case GamepadKeyType.G3:    // G按键3
                        case GamepadKeyType.G4:    // G按键4
                        case GamepadKeyType.Fn:
                            break;
                        case GamepadKeyType.L2:
                            autoTurbo[i] = TurboLT == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.R2:
                            autoTurbo[i] = TurboRT == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.L1:
                            autoTurbo[i] = TurboLB == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.R1:
                            autoTurbo[i] = TurboRB == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.JoyUp:
                            autoTurbo[i] = TurboUp == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.JoyDown:
                            autoTurbo[i] = TurboDown == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.JoyLeft:
                            autoTurbo[i] = TurboLeft == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.JoyRight:
                            autoTurbo[i] = TurboRight == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.A:
                            autoTurbo[i] = TurboA == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.B:
                            autoTurbo[i] = TurboB == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.X:
                            autoTurbo[i] = TurboX == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.Y:
                            autoTurbo[i] = TurboY == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.M1:
                            autoTurbo[i] = TurboM1 == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.M2:
                            autoTurbo[i] = TurboM2 == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.M3:
                            autoTurbo[i] = TurboM3 == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.M4:
                            autoTurbo[i] = TurboM4 == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.JoyLKey:
                            autoTurbo[i] = TurboML == GamepadTurboType.Auto;
                            break;
                        case GamepadKeyType.JoyRKey:
                            autoTurbo[i] = TurboMR == GamepadTurboType.Auto;
                            break;
                    }
                }

                // 经典模式：按键数组顺序写入
                await _gamepadDeviceManager.WriteDeviceTurboAsync(manualTurbo, autoTurbo, GamepadHardwareLoader.ConvertTurboSpeed(TurboRate));

                // 更新后更新本地配置文件
                UpdateGamepadConfig();
            }
            finally
            {
                // Runs even when reading or writing the device throws. Such exceptions are not
                // caught here and propagate after the indicator is cleared.
                Messenger.Send(new StopLoadingMessage());
            }
        }
        #endregion

        #region 感应设置
        /// <summary>
        /// Puts the device into sensor calibration mode and then shows the calibration dialog. The
        /// dialog receives the same device manager instance, so both work on one connection. The
        /// command finishes only when the dialog is closed.
        /// </summary>
        [RelayCommand]
        private async Task CalibrateSensorAsync()
        {
            // The `!= true` test also handles a null manager, so a missing manager and a
            // disconnected device both show the same notice.
            if (_gamepadDeviceManager?.IsConnected != true)
            {
                await ModalService.InfoAsync(LanguageService.L("L.Device.NotConnected"), $"{LanguageService.L("L.Device.NotConnected.Tip")}");
                return;
            }
            // The dialog reads these two keys by name, so renaming either key breaks the hand-off.
            var parameters = new DialogParameters
            {
                { "GamepadDevice", Device },
                { "GamepadManager", _gamepadDeviceManager }  // 共享 ViewModel 的实例
            };
            
            try
            {
                // Set before entering calibration so that the flag already covers the device
                // switch into calibration mode.
                _isSensorCalibrating = true;
                // Calibration mode is entered before the dialog opens, so the dialog starts with
                // the device already in calibration mode.
                await _gamepadDeviceManager.EnterSensorCalibrationAsync();
                await DialogService.ShowDialogAsync("GamepadCalibrateSensorView", parameters);
            }
            finally
            {
                // Cleared in finally, so a failed entry into calibration or a dialog error cannot
                // leave the flag stuck at true.
                _isSensorCalibrating = false;  // 标记校准已结束
            }
        }

        /// <summary>
        /// 重置传感器设置
        /// </summary>
        [RelayCommand]
        private async Task ResetSensorAsync()
        {
            // 只有特定设备支持传感器设置
            if (Device?.DeviceMode is not ("G5Pro V2" or "F1" or "G50 8K" or "G60" or "G3 Ultra 8K"))
                return;
            // The model check above also returns when Device is null, because a null DeviceMode
            // matches none of the listed strings.
            Messenger.Send(new StartLoadingMessage { Content = LanguageService.L("L.Loading.ResetSensor") });
            try
            {
                // The whole block is read first so that bytes this method does not touch go back
                // to the device unchanged. If the block is null, nothing is written and the config
                // is not updated.
                var data = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
                if (data is null)
                    return;
                // The four models in this branch store the sensor settings in bytes 5, 6, 14, 15
                // and 11. The remaining model uses bytes 2, 3 and 5 in a different layout.
                if (Device?.DeviceMode is "F1" or "G50 8K" or "G60" or "G3 Ultra 8K")
                {
                    // F1设备专用重置逻辑
                    _isSensorLoading = true;   // 避免触发 OpenSensor 重新打开
                    // _isSensorLoading is true only for this one assignment, so reacting to the
                    // switch change is suppressed only for the reset.
                    OpenSensor = false;
                    _isSensorLoading = false;

                    // 重置为初始默认值
                    SensorMapType = 1;          // 轴线
                    SensorTriggerType = 0;      // 移动过快触发
                    SensorTriggerKey = 0;       // 无
                    // 3G-Pro-Ultra更改为灵敏度最低
                    if (Device?.DeviceMode == "G3 Ultra 8K")
                    {
                        // For this model the X and Y sensitivities are reset to the lowest allowed
                        // step instead of the 4/2 used by the other models.
                        SensorSensitivityX = 1;    // F1 范围 1-10
                        SensorSensitivityY = 1;    // F1 范围 1-10
                        SensorSensitivityValue = 100; // 统一设置为最低灵敏度
                    }
                    else
                    {
                        SensorSensitivityX = 4;    // F1 范围 1-10
                        SensorSensitivityY = 2;    // F1 范围 1-10
                        SensorSensitivityValue = 400; // 计算用的综合值(4*0.01+2*0.01=0.06)
                    }
                    // Dead zone and curve points are reset in the properties. Only the dead zone
                    // value is written to the device in this method.
                    SensorDeadZoneValue = 0;    // 0%
                    SensorDeadZoneMax = 100;    // F1 范围 1-100
                    SensorSensitivityCurve = GamepadSensitivityType.Default;  // 默认曲线
                    SensorSensitivityP1 = new Point(85, 85);
                    SensorSensitivityP2 = new Point(170, 170);

                    // 反向推导硬件字节
                    // SensorMapType → (data[5] & 0x0F)
                    // OpenSensor + SensorTriggerType → (data[5] & 0xF0)
                    byte mapType = OpenSensor ? (byte)SensorMapType : (byte)0;     // 关闭时强制为0
                    byte triggerType = OpenSensor ? (byte)(SensorTriggerType + 1) : (byte)0;  // 关闭时强制为0
                    // Low nibble holds the map type and high nibble holds the trigger type plus
                    // one. Example with the sensor open, map 1 and trigger 0: 1 | (1 << 4) = 0x11.
                    data[5] = (byte)((mapType & 0x0F) | ((triggerType & 0x0F) << 4));

                    // 反向推导灵敏度字节
                    // SensorSensitivity = (data[14] & 0x0F) * 0.01 + (data[14] >> 4) * 0.01
                    data[6] = (byte)SensorTriggerKey;     // 触发按键

                    // 灵敏度X轴: (data[14] & 0x0F) * 0.01, 范围0-0.10
                    // 灵敏度Y轴: (data[14] >> 4) * 0.01, 范围0-0.10
                    data[14] = (byte)((Math.Max(1, Math.Min(10, SensorSensitivityX)) & 0x0F) | ((Math.Max(1, Math.Min(10, SensorSensitivityY)) & 0x0F) << 4));

                    // Byte 14 packs X in the low nibble and Y in the high nibble after clamping
                    // each to 1..10. Reset values X = 4, Y = 2 give 0x24.
                    data[15] = (byte)(SensorDeadZoneValue);     // 死区 0-100

                    // 特殊标志位
                    data[11] = (byte)(data[11] & ~0x08);  // 0xFFF7

                }
                else if (Device?.DeviceMode is "G5Pro V2")
                {
                    // G5 Pro V2设备专用重置逻辑
                    _isSensorLoading = true;   // 避免触发 OpenSensor 重新打开
                    // For this model the reset leaves the sensor switched on, the opposite of the
                    // other branch.
                    OpenSensor = true;
                    _isSensorLoading = false;
                    SensorTriggerType = 0;
                    SensorDeadZoneValue = 0;
                    SensorSensitivityValue = 0;
                    SensorMapType = 0;
                    data[2] = (byte)(SensorDeadZoneValue);
                    data[3] = (byte)(SensorSensitivityValue);
                    // Trigger type selects one high bit (0 gives 0x80, 1 gives 0x40, 2 gives 0x20,
                    // anything else gives none). The map type is ORed into the low nibble.
                    byte byTriggerSensitivity = 0;
                    byTriggerSensitivity |= SensorTriggerType switch
                    {
                        0 => 128,
                        1 => 64,
                        2 => 32,
                        _ => 0
                    };
                    // With the reset values, trigger 0 and map 0, the byte becomes 0x80.
                    byTriggerSensitivity |= (byte)(SensorMapType & 0x0F);  // 二合一功能区分（xy头尾，尾xy恢复）
                    // Never true during a reset because OpenSensor was set to true above, so the
                    // top three bits are kept.
                    if (!OpenSensor)   // 关闭开关处理
                        byTriggerSensitivity &= 0x1F;
                    // Only byte 5 carries the trigger and map settings here. Bytes 2 and 3 were
                    // set above from the zeroed dead zone and sensitivity.
                    data[5] = byTriggerSensitivity;
                }
                // 写入感应开关灵敏度和区域模式的扩展字节
                await _gamepadDeviceManager.WriteDeviceCustomDataAsync(data);

                // The local config is updated only after the device write has returned without
                // throwing.
                UpdateGamepadConfig();
            }
            catch (Exception)
            {
                // Any failure ends the command without updating the local config, and the user is
                // told. The finally block still hides the loading indicator.
                await ModalService.InfoAsync(LanguageService.L("L.Device.NotConnected"), $"{LanguageService.L("L.Device.NotConnected.Tip")}");
                return;
            }
            finally
            {
                Messenger.Send(new StopLoadingMessage());
            }
        }

        /// <summary>
        /// 保存传感器设置
        /// </summary>
        [RelayCommand]
        private async Task SaveSensorAsync()
        {
            // 只有特定设备支持传感器设置
            if (Device?.DeviceMode is not ("G5Pro V2" or "F1" or "G50 8K" or "G60" or "G3 Ultra 8K"))
                return;

            // Saves the current sensor properties. The byte layout per model matches
            // ResetSensorAsync, so a change to one layout must be made in both methods.
            Messenger.Send(new StartLoadingMessage { Content = LanguageService.L("L.Loading.SaveSensor") });
            try
            {
                // Same read-modify-write as in the reset: the untouched bytes of the block are
                // sent back as read.
                var data = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
                if (data is null)
                    return;

                if (Device?.DeviceMode is "F1" or "G50 8K" or "G60" or "G3 Ultra 8K")
                {
                    // F1设备感应保存 - 直接使用SensorSensitivity的两个分量（UI已修改保证和为1.0）
                    byte mapType = OpenSensor ? (byte)SensorMapType : (byte)0;
                    // Trigger type is stored plus one, so a stored 0 in the high nibble means the
                    // sensor is closed. Example, open with map 2 and trigger 1: 0x02 | (0x02 << 4)
                    // = 0x22.
                    byte triggerType = OpenSensor ? (byte)(SensorTriggerType + 1) : (byte)0;
                    // When the sensor is closed, both nibbles are forced to 0 whatever the map and
                    // trigger properties hold.
                    data[5] = (byte)((mapType & 0x0F) | ((triggerType & 0x0F) << 4));
                    data[6] = (byte)SensorTriggerKey;

                    // 直接使用ViewModel中已经修改好的SensorSensitivity分量
                    // SensorSensitivity = (data[14] & 0x0F) * 0.01 + (data[14] >> 4) * 0.01 == 1.0
                    // 所以X和Y的值都在1-10范围内
                    data[14] = (byte)((Math.Max(1, Math.Min(10, SensorSensitivityX)) & 0x0F) | ((Math.Max(1, Math.Min(10, SensorSensitivityY)) & 0x0F) << 4));
                    // The dead zone is clamped to 0..100 before the cast, so 150 is written as 100
                    // and -5 as 0.
                    data[15] = (byte)Math.Max(0, Math.Min(100, SensorDeadZoneValue));

                    // 特殊标志位：感应开关状态
                    if (OpenSensor)
                        data[11] |= 0x08;
                    else
                        data[11] = (byte)(data[11] & ~0x08);
                }
                else if (Device?.DeviceMode is "G5Pro V2")
                {
                    // G5 Pro V2设备感应保存 - 使用原有50%逻辑
                    data[2] = (byte)(SensorDeadZoneValue);
                    // This model keeps the whole sensitivity value in byte 3 and the dead zone in
                    // byte 2. Neither is clamped here.
                    data[3] = (byte)(SensorSensitivityValue);
                    // Example: trigger 1 (0x40) with map 2 gives 0x42. With the sensor closed,
                    // masking with 0x1F leaves 0x02.
                    byte byTriggerSensitivity = 0;
                    byTriggerSensitivity |= SensorTriggerType switch
                    {
                        0 => 128,           // %远离
                        1 => 64,            // %移动过快
                        2 => 32,            // %重新开始
                        _ => 0
                    };
                    // Only the low nibble of the map type is kept, so it cannot spill into the
                    // trigger bits.
                    byTriggerSensitivity |= (byte)(SensorMapType & 0x0F);    // 轴线(XY反向,灵敏度后续关联)(10)/全能(01)/外环(11)
                    if (!OpenSensor)                                          // 关闭开关处理
                        byTriggerSensitivity &= 0x1F;                         // 将高3位置为0，保持低5位不变
                    // For this model bit 3 of data[11] is not changed, unlike the other branch.
                    data[5] = byTriggerSensitivity;

                }
                // The custom block is written before the rocker update below, so a rocker failure
                // still leaves the sensor bytes saved.
                await _gamepadDeviceManager.WriteDeviceCustomDataAsync(data);
                // Only three of the four models in the first branch get this rocker step. The
                // fourth saves only the custom data block.
                if (Device?.DeviceMode is "G60" or "F1" or "G3 Ultra 8K")
                {
                    // Both sticks are written with the sensor curve points and fixed dead zone
                    // values while keeping each stick's own reverse flags.
                    var leftRocker = new RockerTriggerDataStruct
                    {
                        MidpointDeadZone = 202,
                        EdgeDeadZone = 102,
                        X1 = (int)SensorSensitivityP1.X,
                        Y1 = (int)SensorSensitivityP1.Y,
                        X2 = (int)SensorSensitivityP2.X,
                        Y2 = (int)SensorSensitivityP2.Y,
                        XReverse = LeftRockerReverseX ? 1 : 0,
                        YReverse = LeftRockerReverseY ? 1 : 0,
                        Exchange = 0
                    };
                    var rightRocker = new RockerTriggerDataStruct
                    {
                        MidpointDeadZone = 202,
                        EdgeDeadZone = 102,
                        X1 = (int)SensorSensitivityP1.X,
                        Y1 = (int)SensorSensitivityP1.Y,
                        X2 = (int)SensorSensitivityP2.X,
                        Y2 = (int)SensorSensitivityP2.Y,
                        XReverse = RightRockerReverseX ? 1 : 0,
                        YReverse = RightRockerReverseY ? 1 : 0,
                        Exchange = 0
                    };
                    // Up to five attempts, each a write, a 50 ms wait and a read-back. If no
                    // read-back ever matches, the loop ends quietly after the fifth try and the
                    // method continues.
                    for (int retry = 0; retry < 5; retry++)
                    {
                        await _gamepadDeviceManager.WriteDeviceRockerAsync(leftRocker, rightRocker);
                        await Task.Delay(50);
                        var readBack = await _gamepadDeviceManager.GetDeviceRockerAsync();
                        // A failed read counts as a failed attempt and leads to another write.
                        if (readBack.HasValue)
                        {
                            var rb = readBack.Value;
                            // Only the four curve coordinates of each stick are compared. Dead
                            // zones and reverse flags are not checked.
                            bool ok =
                                rb.left.X1 == leftRocker.X1 && rb.left.Y1 == leftRocker.Y1 && rb.left.X2 == leftRocker.X2 && rb.left.Y2 == leftRocker.Y2 &&
                                rb.right.X1 == rightRocker.X1 && rb.right.Y1 == rightRocker.Y1 && rb.right.X2 == rightRocker.X2 && rb.right.Y2 == rightRocker.Y2;
                            // Stops retrying as soon as both sticks report the curve points that
                            // were sent.
                            if (ok)
                                break;
                        }
                    }
                    // 摇杆恢复默认值
                    var restoreLeftRocker = new RockerTriggerDataStruct
                    {
                        MidpointDeadZone = (int)LeftRockerMiddle,
                        EdgeDeadZone = 100 - (int)LeftRockerEdge,
                        X1 = (int)LeftRockerSensitivityP1.X,
                        Y1 = (int)LeftRockerSensitivityP1.Y,
                        X2 = (int)LeftRockerSensitivityP2.X,
                        Y2 = (int)LeftRockerSensitivityP2.Y,
                        XReverse = LeftRockerReverseX ? 1 : 0,
                        YReverse = LeftRockerReverseY ? 1 : 0,
                        Exchange = 0
                    };
                    // After the check, both sticks are written again with the user's own rocker
                    // settings. The edge dead zone is inverted here, so an edge value of 20 is
                    // written as 80.
                    var restoreRightRocker = new RockerTriggerDataStruct
                    {
                        MidpointDeadZone = (int)RightRockerMiddle,
                        EdgeDeadZone = 100 - (int)RightRockerEdge,
                        X1 = (int)RightRockerSensitivityP1.X,
                        Y1 = (int)RightRockerSensitivityP1.Y,
                        X2 = (int)RightRockerSensitivityP2.X,
                        Y2 = (int)RightRockerSensitivityP2.Y,
                        XReverse = RightRockerReverseX ? 1 : 0,
                        YReverse = RightRockerReverseY ? 1 : 0,
                        Exchange = 0
                    };
                    // This restore write is done once, without the read-back check used above.
                    await _gamepadDeviceManager.WriteDeviceRockerAsync(restoreLeftRocker, restoreRightRocker);
                }

                // 更新后更新本地配置文件
                UpdateGamepadConfig();
            }
            catch (Exception)
            {
                // A failure at any step skips UpdateGamepadConfig, and the user is told. Bytes or
                // rocker values already written to the device stay on the device.
                await ModalService.InfoAsync(LanguageService.L("L.Device.NotConnected"), $"{LanguageService.L("L.Device.NotConnected.Tip")}");
                return;
            }
            finally
            {
                // Always clears the loading indicator, even after the early return on a null
                // block.
                Messenger.Send(new StopLoadingMessage());
            }
        }
        #endregion

        #region 电机配置
        /// <summary>
        /// 保存电机设置
        /// </summary>
        /// <returns></returns>
        [RelayCommand]
        private async Task SaveMotorAsync()
        {
            // Writes the vibration levels and auto-shutdown time, then the grip and vibration-mode
            // bits of the custom data block. It then reloads the motor properties from the device
            // before saving the local config.
            Messenger.Send(new StartLoadingMessage { Content = LanguageService.L("L.Loading.SaveMotor") });
            try
            {
                // Only the first two motors carry user levels, mapped through MotorLevelHelper.
                // The other two are always written as 0.
                await _gamepadDeviceManager.WriteDeviceMotorAsync(new DeviceMotorStruct()
                {
                    motor0 = MotorLevelHelper.ToHardware(LeftMotorLevel),
                    motor1 = MotorLevelHelper.ToHardware(RightMotorLevel),
                    motor2 = 0,
                    motor3 = 0,
                    autoShutdownTime = AutoShutdownMinutes
                });

                // If the block cannot be read, the grip and mode bits are skipped, but the motor
                // levels written above still stand.
                var data = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
                // Grip mode uses hardware codes 0, 2 and 3. Setting 1 maps to 2, setting 2 maps to
                // 3, and any other value falls back to 0.
                if (data != null)
                {
                    // 更新抓握模式（data[4]低2位）
                    int gripMode = MotorGripMode switch
                    {
                        0 => 0,    // 默认 -> 0
                        1 => 2,    // 稳定 -> 2
                        2 => 3,    // 复古 -> 3
                        _ => 0
                    };
                    // The whole byte is assigned, so any bits of data[4] above the grip code
                    // become 0.
                    data[4] = (byte)gripMode;   // low2 = MotorGripMode

                    // 更新震感模式（data[7]第4-5位）
                    data[7] &= 0xCF;              // 清除bit4-5
                    // Only the low two bits of MotorTriggerMode are used. Mode 2 gives 0x20, and
                    // from an earlier 0xFF the byte becomes 0xEF.
                    data[7] |= (byte)((MotorTriggerMode & 0x03) << 4);  // 设置bit4-5

                    // Written only when the block was read, so grip and mode are never sent from
                    // an empty buffer.
                    await _gamepadDeviceManager.WriteDeviceCustomDataAsync(data);
                }

                // 更新后更新UI显示
                await LoadMotorAsync();
                // Runs after LoadMotorAsync, so the saved config holds the values read back from
                // the device rather than the values just typed in.
                UpdateGamepadConfig();
            }
            catch (Exception)
            {
                // Any exception ends the command without updating the local config, and the user
                // is told.
                await ModalService.InfoAsync(LanguageService.L("L.Device.NotConnected"), $"{LanguageService.L("L.Device.NotConnected.Tip")}");
                return;
            }
            finally
            {
                Messenger.Send(new StopLoadingMessage());
            }
        }
        #endregion

        #region 震动体验 功能
        /// <summary>
        /// Only changes the bound property. No device write happens until the user runs a save
        /// command.
        /// </summary>
        [RelayCommand]
        private Task MotorExperienceAsync(bool experienceVibration)
        {
            // 仅更新参数，由用户保存，不再自动写入设备
            ExperienceVibration = experienceVibration;
            // Completes synchronously. The Task return value only fits the async command shape.
            return Task.CompletedTask;
        }
        #endregion

        #region 灯光设置
        /// <summary>
        /// Stores the chosen colour in LightColor only. Nothing here sends it to the device.
        /// </summary>
        [RelayCommand]
        private Task ChangeLightAsync(Color color)
        {
            // The colour comes straight from the command parameter with no check.
            LightColor = color;
            return Task.CompletedTask;
        }
        #endregion
    }
}
