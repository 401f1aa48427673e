/*
 * Brings a stored per-device mouse profile onto the hardware and into the settings screen, or
 * returns it to fixed defaults. ApplyCurrentConfigAsync finds, adopts or creates the profile
 * record for the current config and device. It then sends keys, hand swap, the DPI table, polling
 * rate, debounce, lift-off and sensor switches in that order, reloads the screen's lists, and
 * writes the stored values back over what those reloads set. ApplyFullConfigToHardwareAsync sends
 * the same sequence from an entity it is given and mirrors each value to the view-model as it
 * goes. ResetCurrentConfigAsync sends fixed defaults, persists them, clears the stored key
 * bindings and reloads the binding views. In all three, a stored option index of 0 means on and
 * any other value means off.
 */
#nullable enable

using System;
using System.Linq;
using System.Threading.Tasks;

using Alnoto.Infrastructure.Attributes.Mouses;
using Alnoto.Messages;
using Alnoto.Shared.Helpers.Device;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Mouses;
using Alnoto.Storage.Domain.Configs;

using CommunityToolkit.Mvvm.Messaging;

namespace Alnoto.ViewModels.Mouses
{
    public partial class MouseSettingViewModel
    {
        /// <summary>
        /// 应用配置到设备
        /// </summary>
        private async Task ApplyCurrentConfigAsync()
        {
            // The flag stays raised for the whole load and is lowered at both exits: here on a
            // missing config, and at the end just before the DPI change subscription and the
            // snapshot.
            _suppressDirtyCheck = true;
            if (CurrentConfig == null)
            {
                _suppressDirtyCheck = false;
                return;
            }

            // 按 ConfigId + DeviceId 查找当前设备的鼠标配置记录
            var currentMouseConfig = MouseConfigStorageService.Find(item =>
                item.ConfigId == CurrentConfig.Id &&
                item.DeviceId == MouseDevice.DeviceIdHex);

            // 兜底：老数据可能 DeviceId 为空串（首个配置创建时
            // 设备还没上线、没拿到 DeviceIdHex）。这种情况要把记录"领养"给当前设备，
            // 而不是新建一条空记录导致 DPI 参数丢失。
            if (currentMouseConfig == null)
            {
                // Only reached when no record matches this device; a record of the same config
                // whose DeviceId is null or empty is taken over instead of creating a new one.
                Alnoto.Storage.Domain.Configs.MouseConfig? orphan = MouseConfigStorageService.Find(item =>
                    item.ConfigId == CurrentConfig.Id &&
                    string.IsNullOrEmpty(item.DeviceId));
                if (orphan != null)
                {
                    // Writing the device id and saving it means later lookups by ConfigId and
                    // DeviceId hit this record directly, so a given orphan is adopted at most
                    // once.
                    orphan.DeviceId = MouseDevice.DeviceIdHex;
                    MouseConfigStorageService.Update(orphan);
                    currentMouseConfig = orphan;
                }
            }

            // Neither an exact nor an orphan record exists, so a blank record is created and
            // saved. Its unset fields then drive everything below; for example, an empty DpiValues
            // leaves the padded defaults in place.
            if (currentMouseConfig == null)
            {
                currentMouseConfig = new Alnoto.Storage.Domain.Configs.MouseConfig
                {
                    Id = Guid.NewGuid(),
                    ConfigId = CurrentConfig.Id,
                    DeviceId = MouseDevice.DeviceIdHex
                };
                MouseConfigStorageService.Create(currentMouseConfig);
            }

            // 应用默认按键功能
            MousePresetFuncModel defaultPresetFunc = MouseDeviceHelper.GetDefaultMousePresetFunc();
            // All six physical keys are first returned to the default preset, so a key whose
            // stored action maps to nothing still ends up in a known state. Physics6 gets only
            // this step, because no stored mapping targets it.
            await SetMousePresetFuncAsync(MouseKeyType.Physics1, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics2, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics3, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics4, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics5, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics6, defaultPresetFunc);

            // Stored actions are plain integers cast to the enum with no range check, so an
            // unknown number is passed through unchanged to SetMappingActionAsync.
            MouseActionType leftAction = (MouseActionType)currentMouseConfig.LeftAction;
            MouseActionType rightAction = (MouseActionType)currentMouseConfig.RightAction;
            MouseActionType middleAction = (MouseActionType)currentMouseConfig.MiddleAction;
            MouseActionType forwardAction = (MouseActionType)currentMouseConfig.ForwardAction;
            MouseActionType backwardAction = (MouseActionType)currentMouseConfig.BackwardAction;

            await SetMappingActionAsync(
                leftAction,
                MouseKeyType.Physics1,
                currentMouseConfig.LeftData);

            await SetMappingActionAsync(
                rightAction,
                MouseKeyType.Physics2,
                currentMouseConfig.RightData);

            await SetMappingActionAsync(
                middleAction,
                MouseKeyType.Physics3,
                currentMouseConfig.MiddleData);

            // Forward goes to Physics5 and backward to Physics4, the reverse of their order in the
            // record; keep this pairing in step with ApplyFullConfigToHardwareAsync.
            await SetMappingActionAsync(
                forwardAction,
                MouseKeyType.Physics5,
                currentMouseConfig.ForwardData);

            await SetMappingActionAsync(
                backwardAction,
                MouseKeyType.Physics4,
                currentMouseConfig.BackwardData);

            // Hand swap is sent only on the non-xvi backend.
            if (!IsXviBackend)
            {
                // Only an explicit false sends 0x00; any other value sends 0x01.
                int handSwitched = currentMouseConfig.HandSwitched != false ? 0x01 : 0x00;
                await MouseDeviceManager.SetSwitchHandsAsync(MouseDevice.Id, (byte)handSwitched);
            }

            // 确保 DPI 项存在（补齐到 7 个）
            int dpiStep = MouseDevice?.MouseInfo?.DpiStep ?? 1;
            // Pads the list to seven entries so the index-based loads below have slots to fill;
            // entries already present are kept. Padding a list of 4 adds positions 4, 5 and 6,
            // named "5" to "7", with ValueIndex 5 to 7 and the default values for those positions.
            while (MouseDpiCollection.Count < 7)
            {
                int idx = MouseDpiCollection.Count;
                int defaultDpi = GetDefaultDpiValue(idx, 7);
                MouseDpiCollection.Add(new MouseDpiModel
                {
                    DpiStep = dpiStep,
                    Index = idx,
                    Name = (idx + 1).ToString(),
                    ValueIndex = idx + 1,
                    DpiActuallyValue = DpiDisplayToActual(defaultDpi),
                    DpiDisplayValue = defaultDpi,
                    DpiActuallyValueY = DpiDisplayToActual(defaultDpi),
                    DpiDisplayValueY = defaultDpi,
                    Color = idx < DefaultDpiColors.Length ? DefaultDpiColors[idx] : MouseDpiModel.PredefinedDpiColors[0],
                    ColorIndex = idx < DefaultDpiColorIndices.Length ? DefaultDpiColorIndices[idx] : 0,
                });
            }

            // 从 MouseConfig 读取持久化的 DPI 值（逗号分隔），绑定到 UI 但不添加/删除项
            if (!string.IsNullOrEmpty(currentMouseConfig.DpiValues))
            {
                // Entries are matched by position. Blank, non-numeric or non-positive parts leave
                // that entry as it was, and parts beyond the list are ignored, so "800,,abc,1600"
                // updates entries 0 and 3 only.
                string[] dpiParts = currentMouseConfig.DpiValues.Split(',');
                for (int i = 0; i < dpiParts.Length && i < MouseDpiCollection.Count; i++)
                {
                    if (int.TryParse(dpiParts[i], out int dpiVal) && dpiVal > 0)
                    {
                        MouseDpiCollection[i].DpiDisplayValue = dpiVal;
                        MouseDpiCollection[i].DpiActuallyValue = DpiDisplayToActual(dpiVal);
                    }
                }
            }

            IsXyDpiEnabled = currentMouseConfig.IsXyDpiEnabled;

            // When no Y values are stored, each entry's Y display and actual values copy its X
            // values.
            if (!string.IsNullOrEmpty(currentMouseConfig.DpiYValues))
            {
                string[] dpiYParts = currentMouseConfig.DpiYValues.Split(',');
                for (int i = 0; i < dpiYParts.Length && i < MouseDpiCollection.Count; i++)
                {
                    if (int.TryParse(dpiYParts[i], out int dpiYVal) && dpiYVal > 0)
                    {
                        MouseDpiCollection[i].DpiDisplayValueY = dpiYVal;
                        MouseDpiCollection[i].DpiActuallyValueY = DpiDisplayToActual(dpiYVal);
                    }
                }
            }
            else
            {
                for (int i = 0; i < MouseDpiCollection.Count; i++)
                {
                    MouseDpiCollection[i].DpiDisplayValueY = MouseDpiCollection[i].DpiDisplayValue;
                    MouseDpiCollection[i].DpiActuallyValueY = MouseDpiCollection[i].DpiActuallyValue;
                }
            }

            if (!string.IsNullOrEmpty(currentMouseConfig.DpiColors))
            {
                string[] colorParts = currentMouseConfig.DpiColors.Split(',');
                for (int i = 0; i < colorParts.Length && i < MouseDpiCollection.Count; i++)
                {
                    // A stored 0 is skipped like a parse failure, so the entry keeps its current
                    // colour. Only Color is restored here; ColorIndex keeps its padded or loaded
                    // value.
                    if (int.TryParse(colorParts[i], out int colorVal) && colorVal > 0)
                    {
                        MouseDpiCollection[i].Color = colorVal;
                    }
                }
            }

            // The stored level count is clamped to the range 1 to the hardware stage count, and 0
            // or below means all stages. With 7 stages, 4 stays 4, 9 becomes 7 and 0 becomes 7.
            int hwDpiMax = MouseDevice?.MouseInfo?.MaxDpiStages ?? 7;
            DpiLevelCount = hwDpiMax;
            int dpiLevelCount = currentMouseConfig.DpiLevelCount >= 1
                ? Math.Min(currentMouseConfig.DpiLevelCount, hwDpiMax)
                : hwDpiMax;
            DpiLevelCount = dpiLevelCount;
            // Clamped into the list's range so a stale index cannot throw; with 7 entries, a
            // stored 9 picks entry 6. The padding above guarantees at least seven entries here.
            int dpiIdx = Math.Max(0, Math.Min(currentMouseConfig.DpiIndex, MouseDpiCollection.Count - 1));
            MouseDpiModel dpiItem = MouseDpiCollection[dpiIdx];

            // The device gets the entry's ValueIndex, not its position; for padded entries that is
            // the position plus one.
            byte dpiIndex = Convert.ToByte(dpiItem.ValueIndex);
            // The table always has one slot per hardware stage, and the level byte sent is that
            // length, not DpiLevelCount. Slots past the end of the list stay null.
            MouseDpiValue[] dpiValues = new MouseDpiValue[hwDpiMax];
            byte dpiLevel = Convert.ToByte(dpiValues.Length);
            for (int i = 0; i < dpiValues.Length; i++)
            {
                if (i < MouseDpiCollection.Count)
                {
                    MouseDpiModel item = MouseDpiCollection[i];
                    // Convert.ToUInt16 and Convert.ToUInt32 throw OverflowException for
                    // out-of-range values, so an actual DPI above 65535 or a negative colour stops
                    // the apply at this point.
                    dpiValues[i] = new MouseDpiValue
                    {
                        DpiValue = Convert.ToUInt16(item.DpiActuallyValue),
                        DpiColorIndex = Convert.ToByte(item.ColorIndex),
                        DpiColor = Convert.ToUInt32(item.Color),
                    };
                }
            }
            await SetDpiSmartAsync(dpiIndex, dpiLevel, dpiValues);

            await SetPollingRateSmartAsync(currentMouseConfig.PollingRateIndex);
            // Debounce is stored zero-based and sent one-based, so stored index 4 sends 5. Reset
            // relies on the same offset when it sends 10 with index 9.
            await SetDebounceTimeSmartAsync(currentMouseConfig.DebounceTimeIndex + 1);
            await SetLodSmartAsync(currentMouseConfig.LodIndex);

            // 模式（xvi 用 WorkState，mc350 用 3 子命令）
            if (MouseDevice.MouseInfo.HasModeSettings)
            {
                if (IsXviBackend)
                {
                    await MouseDeviceManager.SetSensorWorkStateXviAsync(currentMouseConfig.MouseModeIndex);
                }
                else
                {
                    // Exactly one of the three sub-commands is switched on: the one whose position
                    // equals MouseModeIndex. An index of -1, or anything above 2, switches all
                    // three off, which is what reset uses.
                    int[] modeSubCmds = { 0x04, 0x05, 0x06 };
                    for (int i = 0; i < modeSubCmds.Length; i++)
                    {
                        await SetSensorInfoSmartAsync(modeSubCmds[i], i == currentMouseConfig.MouseModeIndex);
                    }
                }
            }

            // Sensor options follow the profile rule that index 0 means on: MotionSyncIndex 0
            // sends true, and any other value sends false.
            await SetSensorInfoSmartAsync(0x01, currentMouseConfig.MotionSyncIndex == 0);
            await SetSensorInfoSmartAsync(0x02, currentMouseConfig.RippleControlIndex == 0);
            await SetSensorInfoSmartAsync(0x03, currentMouseConfig.AngleSnappingIndex == 0);

            if (MouseDevice.MouseInfo.HasGlassMode)
            {
                await SetSensorInfoSmartAsync(0x08, currentMouseConfig.GlassModeIndex == 0);
            }

            if (MouseDevice.MouseInfo.HasCompetitionMode)
            {
                if (currentMouseConfig.CompetitionModeIndex == 0)
                {
                    // Key type 1 enables only 0x81, type 2 only 0x82, and any other value enables
                    // both; when competition mode is off, both are disabled.
                    switch (currentMouseConfig.CompetitionModeKeyType)
                    {
                        case 1:
                            await SetSensorInfoSmartAsync(0x81, true);
                            await SetSensorInfoSmartAsync(0x82, false);
                            break;
                        case 2:
                            await SetSensorInfoSmartAsync(0x81, false);
                            await SetSensorInfoSmartAsync(0x82, true);
                            break;
                        default:
                            await SetSensorInfoSmartAsync(0x81, true);
                            await SetSensorInfoSmartAsync(0x82, true);
                            break;
                    }
                }
                else
                {
                    await SetSensorInfoSmartAsync(0x81, false);
                    await SetSensorInfoSmartAsync(0x82, false);
                }
            }

            // 锁线（带数据）
            if (MouseDevice.MouseInfo.HasAngleConfig)
            {
                bool angleLockEnabled = currentMouseConfig.AngleConfigIndex == 0;
                // The explicit cast keeps the low eight bits in the default unchecked context, so
                // a stored 300 would send 44. The lock state and its value travel in one command.
                byte angleValue = (byte)currentMouseConfig.AngleConfigValue;
                await SetSensorInfoWithDataSmartAsync(0x07, angleLockEnabled, new byte[] { angleValue });
            }

            if (MouseDevice.MouseInfo.HasBatteryLed)
            {
                await SetBatteryLedSmartAsync(currentMouseConfig.BatteryLedIndex == 0);
            }

            // 每次切换配置都重新载入按键 / 配方 / 序列宏 / 切手，防止新配置下的绑定被覆盖。
            await LoadConfigsAsync();
            // These reloads rebuild the screen's option lists and bindings after the hardware
            // writes. The passes below must stay after them, because they put the stored values
            // back over what the reloads set.
            LoadPerformanceOptionList();
            LoadMouseText();
            LoadMacro();
            await LoadKeymapAsync();
            await LoadSwitchHandAsync();

            // 重新加载 DPI 设置（LoadPerformanceOptionList 会覆盖成设备默认值）
            // 从 MouseConfig 读取持久化的 DPI 值（逗号分隔），绑定到 UI 但不添加/删除项
            if (!string.IsNullOrEmpty(currentMouseConfig.DpiValues))
            {
                string[] dpiParts = currentMouseConfig.DpiValues.Split(',');
                for (int i = 0; i < dpiParts.Length && i < MouseDpiCollection.Count; i++)
                {
                    if (int.TryParse(dpiParts[i], out int dpiVal) && dpiVal > 0)
                    {
                        // This second pass sets only display values. The actual values keep
                        // whatever the reload produced; the device already received the first
                        // pass's values above.
                        MouseDpiCollection[i].DpiDisplayValue = dpiVal;
                    }
                }
            }

            IsXyDpiEnabled = currentMouseConfig.IsXyDpiEnabled;

            if (!string.IsNullOrEmpty(currentMouseConfig.DpiYValues))
            {
                string[] dpiYParts = currentMouseConfig.DpiYValues.Split(',');
                for (int i = 0; i < dpiYParts.Length && i < MouseDpiCollection.Count; i++)
                {
                    if (int.TryParse(dpiYParts[i], out int dpiYVal) && dpiYVal > 0)
                    {
                        MouseDpiCollection[i].DpiDisplayValueY = dpiYVal;
                    }
                }
            }
            else
            {
                for (int i = 0; i < MouseDpiCollection.Count; i++)
                {
                    MouseDpiCollection[i].DpiDisplayValueY = MouseDpiCollection[i].DpiDisplayValue;
                }
            }

            if (!string.IsNullOrEmpty(currentMouseConfig.DpiColors))
            {
                string[] colorParts = currentMouseConfig.DpiColors.Split(',');
                for (int i = 0; i < colorParts.Length && i < MouseDpiCollection.Count; i++)
                {
                    if (int.TryParse(colorParts[i], out int colorVal) && colorVal > 0)
                    {
                        MouseDpiCollection[i].Color = colorVal;
                    }
                }
            }

            // Same clamp as before the hardware write: stored count limited to 1 to the hardware
            // stages, with 0 or below meaning all stages.
            hwDpiMax = MouseDevice?.MouseInfo?.MaxDpiStages ?? 7;
            DpiLevelCount = hwDpiMax;
            dpiLevelCount = currentMouseConfig.DpiLevelCount >= 1
                ? Math.Min(currentMouseConfig.DpiLevelCount, hwDpiMax)
                : hwDpiMax;
            DpiLevelCount = dpiLevelCount;
            // dpiIndex was the one-based ValueIndex sent to the device, so subtracting one gives
            // the list position. A sent 3 selects entry 2, and a ValueIndex of 0 is clamped to 0.
            CurrentMouseDpiIndex = Math.Max(0, Math.Min(dpiIndex - 1, MouseDpiCollection.Count - 1));
            // Each selection is clamped to its reloaded list, so a stored index past the end
            // selects the last option, and an empty list yields 0.
            CurrentPollingRateIndex = Math.Max(0, Math.Min(currentMouseConfig.PollingRateIndex, PollingRateCollection.Count - 1));
            CurrentDebounceTimeIndex = Math.Max(0, Math.Min(currentMouseConfig.DebounceTimeIndex, DebounceTimeCollection.Count - 1));
            CurrentLodIndex = Math.Max(0, Math.Min(currentMouseConfig.LodIndex, LodCollection.Count - 1));

            // 读取传感器设置
            CurrentMotionSync = currentMouseConfig.MotionSyncIndex;
            CurrentRippleControl = currentMouseConfig.RippleControlIndex;
            CurrentAngleSnapping = currentMouseConfig.AngleSnappingIndex;
            CurrentMouseMode = currentMouseConfig.MouseModeIndex;
            CurrentGlassMode = currentMouseConfig.GlassModeIndex;
            CurrentCompetitionMode = currentMouseConfig.CompetitionModeIndex;
            // Key type -1 is shown whenever competition mode is off, whatever the record holds.
            CompetitionModeKeyType = currentMouseConfig.CompetitionModeIndex == 0
                ? currentMouseConfig.CompetitionModeKeyType
                : -1;
            CurrentAngleConfig = currentMouseConfig.AngleConfigIndex;
            CurrentAngleConfigValue = currentMouseConfig.AngleConfigValue;
            CurrentBatteryLed = currentMouseConfig.BatteryLedIndex;

            // Lowered only after every property is set, so the change subscription and the
            // snapshot that follow see the applied values.
            _suppressDirtyCheck = false;
            SubscribeDpiItemChanges();
            SnapshotPerformanceState();
        }

        /// <summary>
        /// 应用配置到设备（使用已有的 mouseConfig 实体）
        /// </summary>
        private async Task ApplyFullConfigToHardwareAsync(MouseConfig mouseConfig)
        {
            // 应用默认按键功能
            MousePresetFuncModel defaultPresetFunc = MouseDeviceHelper.GetDefaultMousePresetFunc();
            // Unlike ApplyCurrentConfigAsync, this uses the given entity as it is: no lookup, no
            // orphan adoption, no suppression flag and no reload of the screen lists afterwards.
            // Keys are still reset to the default preset first.
            await SetMousePresetFuncAsync(MouseKeyType.Physics1, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics2, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics3, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics4, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics5, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics6, defaultPresetFunc);

            // 应用按键映射
            await ApplyMappingActionAsync(
                (MouseActionType)mouseConfig.LeftAction,
                MouseKeyType.Physics1,
                mouseConfig.LeftData);

            await ApplyMappingActionAsync(
                (MouseActionType)mouseConfig.RightAction,
                MouseKeyType.Physics2,
                mouseConfig.RightData);

            await ApplyMappingActionAsync(
                (MouseActionType)mouseConfig.MiddleAction,
                MouseKeyType.Physics3,
                mouseConfig.MiddleData);

            // Same pairing as the stored-profile path: forward goes to Physics5 and backward to
            // Physics4.
            await ApplyMappingActionAsync(
                (MouseActionType)mouseConfig.ForwardAction,
                MouseKeyType.Physics5,
                mouseConfig.ForwardData);

            await ApplyMappingActionAsync(
                (MouseActionType)mouseConfig.BackwardAction,
                MouseKeyType.Physics4,
                mouseConfig.BackwardData);

            if (!IsXviBackend)
            {
                // Only an explicit false sends 0x00, and only on the non-xvi backend.
                int handSwitched = mouseConfig.HandSwitched != false ? 0x01 : 0x00;
                await MouseDeviceManager.SetSwitchHandsAsync(MouseDevice.Id, (byte)handSwitched);
            }

            // 应用 DPI 设置 - 使用 MouseConfig 中保存的索引
            int safeIndex = Math.Max(0, Math.Min(mouseConfig.DpiIndex, MouseDpiCollection.Count - 1));
            // The DPI table comes from MouseDpiCollection as it stands, not from the entity's
            // DpiValues or DpiColors strings, so the list must already hold the profile's values.
            // An empty list throws here, because the clamp yields index 0.
            byte dpiIndex = Convert.ToByte(MouseDpiCollection[safeIndex].ValueIndex);
            int dpiLevelMax = MouseDevice?.MouseInfo?.MaxDpiStages ?? 7;
            MouseDpiValue[] dpiValues = new MouseDpiValue[dpiLevelMax];
            // The level byte is the hardware stage count (7 when the device reports none),
            // regardless of the profile's DpiLevelCount.
            byte dpiLevel = Convert.ToByte(dpiValues.Length);
            for (int i = 0; i < dpiValues.Length; i++)
            {
                if (i < MouseDpiCollection.Count)
                {
                    MouseDpiModel item = MouseDpiCollection[i];
                    dpiValues[i] = new MouseDpiValue
                    {
                        DpiValue = Convert.ToUInt16(item.DpiActuallyValue),
                        DpiColorIndex = Convert.ToByte(item.ColorIndex),
                        DpiColor = Convert.ToUInt32(item.Color),
                    };
                }
            }
            await SetDpiSmartAsync(dpiIndex, dpiLevel, dpiValues);
            // The view-model selection is the clamped list position, while the device received
            // that entry's ValueIndex.
            CurrentMouseDpiIndex = safeIndex;

            // 应用回报率设置
            await SetPollingRateSmartAsync(mouseConfig.PollingRateIndex);
            // Clamped to the current list; for example, a stored 6 with four polling options
            // selects 3.
            CurrentPollingRateIndex = Math.Max(0, Math.Min(mouseConfig.PollingRateIndex, PollingRateCollection.Count - 1));

            // 应用消抖设置
            await SetDebounceTimeSmartAsync(mouseConfig.DebounceTimeIndex + 1);
            CurrentDebounceTimeIndex = Math.Max(0, Math.Min(mouseConfig.DebounceTimeIndex, DebounceTimeCollection.Count - 1));

            // 应用 LOD 设置
            await SetLodSmartAsync(mouseConfig.LodIndex);
            CurrentLodIndex = Math.Max(0, Math.Min(mouseConfig.LodIndex, LodCollection.Count - 1));

            // 应用模式设置
            if (MouseDevice.MouseInfo.HasModeSettings)
            {
                if (IsXviBackend)
                {
                    await MouseDeviceManager.SetSensorWorkStateXviAsync(mouseConfig.MouseModeIndex);
                }
                else
                {
                    int[] modeSubCmds = { 0x04, 0x05, 0x06 };
                    for (int i = 0; i < modeSubCmds.Length; i++)
                    {
                        await SetSensorInfoSmartAsync(modeSubCmds[i], i == mouseConfig.MouseModeIndex);
                    }
                }
                // Mode, glass, competition, angle and battery view-model values are updated only
                // when the device reports the feature, so unsupported features keep their previous
                // screen values.
                CurrentMouseMode = mouseConfig.MouseModeIndex;
            }

            // 应用运动同步设置
            await SetSensorInfoSmartAsync(0x01, mouseConfig.MotionSyncIndex == 0);
            CurrentMotionSync = mouseConfig.MotionSyncIndex;

            // 应用异步卡顿设置
            await SetSensorInfoSmartAsync(0x02, mouseConfig.RippleControlIndex == 0);
            CurrentRippleControl = mouseConfig.RippleControlIndex;

            // 应用角度贴合设置
            await SetSensorInfoSmartAsync(0x03, mouseConfig.AngleSnappingIndex == 0);
            CurrentAngleSnapping = mouseConfig.AngleSnappingIndex;

            // 应用透明度模式设置
            if (MouseDevice.MouseInfo.HasGlassMode)
            {
                await SetSensorInfoSmartAsync(0x08, mouseConfig.GlassModeIndex == 0);
                CurrentGlassMode = mouseConfig.GlassModeIndex;
            }

            // 应用竞技模式设置
            if (MouseDevice.MouseInfo.HasCompetitionMode)
            {
                // Index 0 means on; key type 1, 2 or any other value selects which of 0x81 and
                // 0x82 are enabled, and -1 is shown when the mode is off.
                bool compEnabled = mouseConfig.CompetitionModeIndex == 0;
                if (compEnabled)
                {
                    switch (mouseConfig.CompetitionModeKeyType)
                    {
                        case 1:
                            await SetSensorInfoSmartAsync(0x81, true);
                            await SetSensorInfoSmartAsync(0x82, false);
                            break;
                        case 2:
                            await SetSensorInfoSmartAsync(0x81, false);
                            await SetSensorInfoSmartAsync(0x82, true);
                            break;
                        default:
                            await SetSensorInfoSmartAsync(0x81, true);
                            await SetSensorInfoSmartAsync(0x82, true);
                            break;
                    }
                }
                else
                {
                    await SetSensorInfoSmartAsync(0x81, false);
                    await SetSensorInfoSmartAsync(0x82, false);
                }
                CurrentCompetitionMode = mouseConfig.CompetitionModeIndex;
                CompetitionModeKeyType = compEnabled ? mouseConfig.CompetitionModeKeyType : -1;
            }

            // 应用锁线设置
            if (MouseDevice.MouseInfo.HasAngleConfig)
            {
                bool angleLockEnabled = mouseConfig.AngleConfigIndex == 0;
                // Low eight bits only in the default unchecked context; a stored 300 sends 44.
                byte angleValue = (byte)mouseConfig.AngleConfigValue;
                await SetSensorInfoWithDataSmartAsync(0x07, angleLockEnabled, new byte[] { angleValue });
                CurrentAngleConfig = mouseConfig.AngleConfigIndex;
                CurrentAngleConfigValue = mouseConfig.AngleConfigValue;
            }

            // 应用电油标指示灯设置
            if (MouseDevice.MouseInfo.HasBatteryLed)
            {
                await SetBatteryLedSmartAsync(mouseConfig.BatteryLedIndex == 0);
                CurrentBatteryLed = mouseConfig.BatteryLedIndex;
            }
        }

        /// <summary>
        /// 重置当前配置到默认状态
        /// </summary>
        private async Task ResetCurrentConfigAsync()
        {
            // A missing config returns before any hardware write. Unlike ApplyCurrentConfigAsync,
            // the suppression flag is not raised during this reset.
            if (CurrentConfig == null)
            {
                return;
            }

            // 重置按键功能
            MousePresetFuncModel defaultPresetFunc = MouseDeviceHelper.GetDefaultMousePresetFunc();
            await SetMousePresetFuncAsync(MouseKeyType.Physics1, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics2, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics3, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics4, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics5, defaultPresetFunc);
            await SetMousePresetFuncAsync(MouseKeyType.Physics6, defaultPresetFunc);

            // 重置 DPI 设置为默认值（使用设备配置的级数）
            int hwDpi = MouseDevice?.MouseInfo?.MaxDpiStages ?? 7;
            // The level count is set to every hardware stage and XY DPI is switched off, so the Y
            // values below equal X.
            DpiLevelCount = hwDpi;

            IsXyDpiEnabled = false;
            int[] defaultDpiValues = GetDefaultDpiValuesForDevice(hwDpi, DpiMaxValue);
            for (int i = 0; i < MouseDpiCollection.Count; i++)
            {
                // Entries past the default table repeat its last value: with 7 entries and 5
                // defaults, entries 5 and 6 both get defaults[4]. This needs at least one default
                // value once the list outgrows the table.
                int value = i < defaultDpiValues.Length ? defaultDpiValues[i] : defaultDpiValues[defaultDpiValues.Length - 1];
                MouseDpiCollection[i].DpiDisplayValue = value;
                MouseDpiCollection[i].DpiActuallyValue = DpiDisplayToActual(value);
                MouseDpiCollection[i].DpiDisplayValueY = value;
                MouseDpiCollection[i].DpiActuallyValueY = DpiDisplayToActual(value);
                MouseDpiCollection[i].Color = i < DefaultDpiColors.Length ? DefaultDpiColors[i] : MouseDpiModel.PredefinedDpiColors[0];
                MouseDpiCollection[i].ColorIndex = i < DefaultDpiColorIndices.Length ? DefaultDpiColorIndices[i] : 0;
            }

            // The third entry's ValueIndex becomes the active stage, so the list must have at
            // least three entries. The view-model selection is set to position 2 to match.
            byte dpiIndex = Convert.ToByte(MouseDpiCollection[2].ValueIndex);
            int dpiLevelMax = MouseDevice?.MouseInfo?.MaxDpiStages ?? 7;
            MouseDpiValue[] dpiValues = new MouseDpiValue[dpiLevelMax];
            byte dpiLevel = Convert.ToByte(dpiValues.Length);
            for (int i = 0; i < dpiValues.Length; i++)
            {
                if (i < MouseDpiCollection.Count)
                {
                    MouseDpiModel item = MouseDpiCollection[i];
                    dpiValues[i] = new MouseDpiValue
                    {
                        DpiValue = Convert.ToUInt16(item.DpiActuallyValue),
                        DpiColorIndex = Convert.ToByte(item.ColorIndex),
                        DpiColor = Convert.ToUInt32(item.Color),
                    };
                }
            }
            await SetDpiSmartAsync(dpiIndex, dpiLevel, dpiValues);
            CurrentMouseDpiIndex = 2;

            // 重置回报率设置
            await SetPollingRateSmartAsync(3);
            // Polling, debounce and LOD use fixed defaults. Debounce sends 10 while the stored
            // index is 9, because of the one-based offset used when applying.
            CurrentPollingRateIndex = 3;

            // 重置消抖设置
            await SetDebounceTimeSmartAsync(10);
            CurrentDebounceTimeIndex = 9;

            // 重置 LOD 设置
            await SetLodSmartAsync(1);
            CurrentLodIndex = 1;

            // 重置模式设置为默认
            if (MouseDevice.MouseInfo.HasModeSettings)
            {
                // -1 selects no mode: the xvi call gets -1, and the other backend gets all three
                // sub-commands off. This matches how the apply paths treat an index that matches
                // none of them.
                CurrentMouseMode = -1;
                if (IsXviBackend)
                {
                    await MouseDeviceManager.SetSensorWorkStateXviAsync(-1);
                }
                else
                {
                    await SetSensorInfoSmartAsync(0x04, false);
                    await SetSensorInfoSmartAsync(0x05, false);
                    await SetSensorInfoSmartAsync(0x06, false);
                }
            }

            // 重置传感器设置
            CurrentMotionSync = 0;
            // By the index-0-means-on rule, motion sync is on while ripple control and angle
            // snapping are off, and the commands below send the same states.
            CurrentRippleControl = 1;
            CurrentAngleSnapping = 1;
            await SetSensorInfoSmartAsync(0x01, true);
            await SetSensorInfoSmartAsync(0x02, false);
            await SetSensorInfoSmartAsync(0x03, false);

            if (MouseDevice.MouseInfo.HasGlassMode)
            {
                // Index 1 means off, matching the false sent for 0x08.
                CurrentGlassMode = 1;
                await SetSensorInfoSmartAsync(0x08, false);
            }

            if (MouseDevice.MouseInfo.HasCompetitionMode)
            {
                CurrentCompetitionMode = 1;
                // Competition mode is off, so both key sub-commands are disabled and the key type
                // shows -1.
                CompetitionModeKeyType = -1;
                await SetSensorInfoSmartAsync(0x81, false);
                await SetSensorInfoSmartAsync(0x82, false);
            }

            // 重置锁线
            if (MouseDevice.MouseInfo.HasAngleConfig)
            {
                CurrentAngleConfig = 1;
                CurrentAngleConfigValue = 0;
                // Angle lock is switched off with a single zero data byte, matching
                // CurrentAngleConfigValue 0.
                await SetSensorInfoWithDataSmartAsync(0x07, false, new byte[1]);
            }

            // 重置电油标指示灯
            if (MouseDevice.MouseInfo.HasBatteryLed)
            {
                CurrentBatteryLed = 0;
                // Index 0 means on, so the battery indicator is enabled by default.
                await SetBatteryLedSmartAsync(true);
            }

            // 更新数据库中的配置
            UpdateMouseConfig();

            // 重置按键映射与切手标记
            MouseConfig? mouseConfig = MouseConfigStorageService.Find(item =>
                item.ConfigId == CurrentConfig.Id &&
                item.DeviceId == MouseDevice.DeviceIdHex);
            // Key bindings and hand swap are cleared in a separate update on the record found by
            // config and device. If none exists, nothing is cleared, and no record is created or
            // adopted here. The preset pass at the top already returned every key on the device to
            // default.
            if (mouseConfig != null)
            {
                mouseConfig.LeftAction = 0;
                mouseConfig.LeftData = null;
                mouseConfig.RightAction = 0;
                mouseConfig.RightData = null;
                mouseConfig.MiddleAction = 0;
                mouseConfig.MiddleData = null;
                mouseConfig.BackwardAction = 0;
                mouseConfig.BackwardData = null;
                mouseConfig.ForwardAction = 0;
                mouseConfig.ForwardData = null;
                mouseConfig.HandSwitched = false;
                MouseConfigStorageService.Update(mouseConfig);
            }

            // 更新硬件同步状态
            UpdateHardwareSyncStatus();

            // 重新加载按键绑定，使 UI 标签全部清空
            LoadMouseText();
            // Only bindings and hand swap are reloaded, so the screen reflects the cleared record.
            // The option lists are not reloaded, because their values were set directly above.
            LoadMacro();
            await LoadKeymapAsync();
            await LoadSwitchHandAsync();
        }
    }
}
