/*
 * Saves the current button remapping, macro slot assignments and custom settings, first to local
 * storage and then to the connected controller. SaveGamepadKeyAsync finds or creates the stored
 * GamepadConfig for the current config and device, and marks it as needing a hardware sync. It
 * then clears and writes macro slots, rebuilds and writes the key map, and patches and writes the
 * custom data block. Each device call is retried up to three times. NeedHardwareSync is cleared
 * only when the key, macro and custom-data writes all succeed. The three Is*Changed helpers
 * compare the in-memory properties with a saved GamepadConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Storage.Domain.Configs;

namespace Alnoto.ViewModels.Gamepads
{
    /// <summary>
    /// 游戏手柄设置管理 ViewModel
    /// GamepadSettingViewModel.Commands.cs - 所有手柄命令
    /// </summary>
    public partial class GamepadSettingViewModel
    {
        /// <summary>
        /// 保存手柄按键（只保存改变的值到本地和设备）
        /// </summary>
        [RelayCommand]
        private async Task SaveGamepadKeyAsync()
        {
            // The outer catch shows a notice for every exception, including the
            // InvalidOperationException from configId!.Value when no config is selected. The
            // finally block always sends StopLoadingMessage, on both the early return and the
            // exception path.
            try
            {
                // Each M key set to the Macro function is reset to its own key type before
                // UpdateGamepadConfig runs, so it cannot keep an earlier remap. ML pairs with FB
                // and MR with SP throughout this method.
                if (FuncM1 == GamepadFuncType.Macro) GamepadKeyM1 = GamepadKeyType.M1;
                if (FuncM2 == GamepadFuncType.Macro) GamepadKeyM2 = GamepadKeyType.M2;
                if (FuncM3 == GamepadFuncType.Macro) GamepadKeyM3 = GamepadKeyType.M3;
                if (FuncM4 == GamepadFuncType.Macro) GamepadKeyM4 = GamepadKeyType.M4;
                if (FuncML == GamepadFuncType.Macro) GamepadKeyML = GamepadKeyType.FB;
                if (FuncMR == GamepadFuncType.Macro) GamepadKeyMR = GamepadKeyType.SP;
                
                // 更新当前配置
                UpdateGamepadConfig();
                
                // configId is null when CurrentConfig is null, and then neither storage lookup
                // below runs.
                var configId = CurrentConfig?.Id;
                // The loading message is sent before any storage or device work and is paired with
                // the StopLoadingMessage in the finally block.
                Messenger.Send(new StartLoadingMessage { Content = LanguageService.L("L.Loading.SaveKeys") });
                
                // 获取当前设备的手柄配置（按 ConfigId + DeviceId 查询）
                var currentGamepadConfig = configId.HasValue 
                    ? GamepadConfigStorageService.Find(item => item.ConfigId == configId.Value && item.DeviceId == Device.DeviceMode) 
                    : null;
                
                // 如果找不到，尝试查找 DeviceId 为 null 或空的配置（向后兼容旧数据）
                if (currentGamepadConfig == null && configId.HasValue)
                {
                    // The fallback lookup only matches records for the same ConfigId whose
                    // DeviceId is null or empty. The first such record is claimed for the current
                    // device.
                    var configWithoutDevice = GamepadConfigStorageService.Find(item => 
                        item.ConfigId == configId.Value && string.IsNullOrEmpty(item.DeviceId));
                    if (configWithoutDevice != null)
                    {
                        // 找到旧配置，更新 DeviceId
                        configWithoutDevice.DeviceId = Device.DeviceMode;
                        // The new DeviceId is persisted at once, so later saves find this record
                        // through the primary ConfigId plus DeviceId lookup.
                        GamepadConfigStorageService.Update(configWithoutDevice);
                        currentGamepadConfig = configWithoutDevice;
                    }
                }
                
                // When still not found, a new record is created. If configId has no value here,
                // .Value throws and the outer catch ends the save before anything is written.
                if (currentGamepadConfig == null)
                {
                    // 创建新配置
                    currentGamepadConfig = new GamepadConfig
                    {
                        Id = Guid.NewGuid(),
                        ConfigId = configId!.Value,
                        DeviceId = Device.DeviceMode
                    };
                    // Create stores the bare record, and the Update below then persists
                    // NeedHardwareSync = true. An interrupted or failed device write therefore
                    // still leaves the sync flag set in storage.
                    GamepadConfigStorageService.Create(currentGamepadConfig);
                }
                
                // 初始状态：标记为需要同步(防止硬件写入失败的情况下数据丢失)
                currentGamepadConfig.NeedHardwareSync = true;
                // This Update happens before any hardware call, so the stored flag says "unsynced"
                // until the final Update at the end of a fully successful run.
                GamepadConfigStorageService.Update(currentGamepadConfig);

                // ========== 硬件操作（带超时保护） ==========
                bool keyWriteSuccess = false;
                // All three outcome flags start false. Only macroWriteSuccess can become true
                // without a device call, when no macros are pending.
                bool macroWriteSuccess = false;
                // customDataWriteSuccess is set only after a successful read-modify-write of the
                // custom block further below.
                bool customDataWriteSuccess = false;
                
                // 有按键设为宏时，先在写入任何数据之前清除设备上的按键映射
                bool needClearMacro = 
                    (HasM1 && FuncM1 == GamepadFuncType.Macro && MacroM1 != null) ||
                    (HasM2 && FuncM2 == GamepadFuncType.Macro && MacroM2 != null) ||
                    (HasM3 && FuncM3 == GamepadFuncType.Macro && MacroM3 != null) ||
                    (HasM4 && FuncM4 == GamepadFuncType.Macro && MacroM4 != null) ||
                    (HasML && FuncML == GamepadFuncType.Macro && MacroML != null) ||
                    (HasMR && FuncMR == GamepadFuncType.Macro && MacroMR != null);

                // needClearMacro uses the same test as the pendingMacros filter: a present slot
                // with the Macro function and a macro assigned. The key map is cleared only when a
                // macro will actually be written.
                if (needClearMacro)
                {
                    // 使用默认按键值 (通用按键) 写入缓存，可解决同一把键之间的覆盖问题
                    var clearData = new byte[BeforeKeyCollection.Count];
                    // The clear array is all zero bytes and has one entry per cached key slot. Its
                    // return value is not checked, and an exception here goes to the outer catch.
                    await _gamepadDeviceManager.WriteChangeKeyAsync(clearData);
                    // This pause lets the device take the clear before macro writes begin. One
                    // device mode waits 200 ms and all others wait 50 ms.
                    await Task.Delay(Device?.DeviceMode == "G50 8K" ? 200 : 50);
                }
                
                // 1. 构建期望的宏按键列表，用于过滤
                var desiredMacroInfos = new List<(byte Index, GamepadFuncType Func, MacroModel? Model, string Name)>();
                // The first tuple element is the device macro slot index: M1–M4 use 0–3, ML uses 6
                // and MR uses 7. Slots whose Has flag is false are left out entirely and are
                // neither cleared nor written.
                if (HasM1) { desiredMacroInfos.Add((0, FuncM1, MacroM1, "M1")); }
                if (HasM2) { desiredMacroInfos.Add((1, FuncM2, MacroM2, "M2")); }
                if (HasM3) { desiredMacroInfos.Add((2, FuncM3, MacroM3, "M3")); }
                if (HasM4) { desiredMacroInfos.Add((3, FuncM4, MacroM4, "M4")); }
                if (HasML) { desiredMacroInfos.Add((6, FuncML, MacroML, "ML")); }
                if (HasMR) { desiredMacroInfos.Add((7, FuncMR, MacroMR, "MR")); }

                // 2. 遍历期望按键
                // 如果是宏(Macro)，加入 pendingMacros 列表，等待后续处理
                // 如果不是宏，清除设备上的宏槽位

                // 筛选出真正要写入的宏（只处理有宏且类型为Macro的键）
                var pendingMacros = desiredMacroInfos
                    .Where(m => m.Func == GamepadFuncType.Macro && m.Model != null)
                    .ToList();

                // 先处理所有非宏槽位（清除操作）
                var slotsToClear = desiredMacroInfos
                    .Where(m => m.Func != GamepadFuncType.Macro)
                    .Select(m => m.Index)
                    .ToList();

                // Every present slot whose function is not Macro has its device macro slot
                // cleared. A slot set to Macro with no macro assigned is neither cleared nor
                // written.
                if (slotsToClear.Count > 0)
                {
                    // Slots are cleared one at a time in list order, so device calls never
                    // overlap.
                    foreach (var idx in slotsToClear)
                    {
                        try 
                        {  
                            // Each clear swallows its own exception, so one failed clear does not
                            // stop the others. Clear failures never affect macroWriteSuccess.
                            await ClearMacroAsync(idx); 
                        } 
                        catch (Exception) { 
                        }
                    }
                }

                // When the list is empty, macroWriteSuccess is set true in the else branch. When
                // it is not empty, success depends on both the slot-list read and every macro
                // write.
                if (pendingMacros.Count > 0)
                {
                    // The supported slot list is read once and shared by all macro writes below.
                    byte[]? supportMacroList = null;
                    int retry = 0;
                    
                    // At most three reads are made. A null result, TimeoutException or
                    // DeviceException leads to another attempt, and any other exception goes to
                    // the outer catch.
                    while (retry < 3)
                    {
                        try
                        {
                            // 读取设备支持的槽位列表
                            supportMacroList = await _gamepadDeviceManager.GetDeviceSupportMacroListAsync();
                            if (supportMacroList != null) break;
                        }
                        catch (TimeoutException)
                        {
                        }
                        catch (DeviceException)
                        {
                        }
                        // The delay runs only after the first and second attempts. The worst case
                        // is three attempts with 2 × 500 ms = 1 s of waiting.
                        if (retry < 2) await Task.Delay(500);
                        retry++;
                    }
                    
                    // If all three reads fail, macroWriteSuccess stays false and no macro is
                    // written. The key and custom-data writes still run.
                    if (supportMacroList != null)
                    {
                        bool allMacrosOk = true;
                        // The name element of the tuple is discarded here. The retry counter is
                        // reset for each macro, so every macro gets its own three attempts.
                        foreach (var (index, func, macro, _) in pendingMacros)
                        {
                            bool thisMacroOk = false;
                            retry = 0;
                            while (retry < 3)
                            {
                                try
                                {
                                    // macro! is non-null because pendingMacros keeps only entries
                                    // whose Model is not null.
                                    await WriteMacroAsync(supportMacroList, index, func, macro!);
                                    thisMacroOk = true;
                                    break;
                                }
                                catch (TimeoutException)
                                {
                                    // Only timeout and device errors are retried, again with a 500
                                    // ms pause before the second and third attempts.
                                    if (retry < 2) await Task.Delay(500);
                                }
                                catch (DeviceException)
                                {
                                    if (retry < 2) await Task.Delay(500);
                                }
                                retry++;
                            }
                            // A failed macro does not stop the loop, so later macros are still
                            // attempted. macroWriteSuccess only ends true if every macro
                            // succeeded.
                            if (!thisMacroOk) allMacrosOk = false;
                        }
                        macroWriteSuccess = allMacrosOk;
                    }
                }
                else
                {
                    // 如果没有宏要写（除了刚才清理的），也是成功
                    macroWriteSuccess = true;
                }
                
                // 读取设备当前的按键配置
                byte[]? currentData = null;
                // The read is repeated until it returns a non-empty array, up to three times. It
                // has no try/catch, so an exception from the device call goes to the outer catch.
                int readRetry = 0;
                while (readRetry < 3 && (currentData == null || currentData.Length == 0))
                {
                    // The pause comes before the second and third reads, not before the first.
                    if (readRetry > 0) await Task.Delay(500);
                    currentData = await _gamepadDeviceManager.GetDeviceBeforeKeyChangeListAsync();
                    readRetry++;
                }
                
                // When the device gives no key data, the cached BeforeKeyCollection is used as the
                // slot layout instead.
                if (currentData == null || currentData.Length == 0)
                {
                    // 设备无响应
                    if (BeforeKeyCollection.Count == 0)
                    {
                        // Both the device and the cache are empty here, so the write array cannot
                        // be built. The stored record keeps NeedHardwareSync = true from the
                        // earlier Update, the database reload is skipped and the user is told.
                        await ModalService.InfoAsync(LanguageService.L("L.Device.NotConnected"), $"{LanguageService.L("L.Device.NotConnected.Tip")}");
                        return; // 只保存到本地
                    }
                    // 有缓存数据就使用缓存数据继续写入设备
                }
                else
                {
                    // 解析设备返回的数据
                    var deviceKeys = currentData.Select(v => (GamepadKeyType)v).ToList();
                    
                    // 验证数据一致性
                    if (BeforeKeyCollection.Count > 0)
                    {
                        // 比较设备数据与内存数据
                        bool isConsistent = deviceKeys.Count == BeforeKeyCollection.Count;
                        // The lists are compared element by element only when they have the same
                        // length. For example, device [A, B] against cache [A, X] fails at index
                        // 1.
                        if (isConsistent)
                        {
                            for (int i = 0; i < deviceKeys.Count; i++)
                            {
                                if (deviceKeys[i] != BeforeKeyCollection[i])
                                {
                                    isConsistent = false;
                                    break;
                                }
                            }
                        }
                        // A cache that differs from the device's report is replaced by it, so the
                        // write array below follows the device's own layout.
                        if (!isConsistent)
                        {
                            BeforeKeyCollection.Clear();
                            foreach (var key in deviceKeys)
                                BeforeKeyCollection.Add(key);
                        }
                    }
                    else
                    {
                        // With an empty cache, the device's reported slot order becomes
                        // BeforeKeyCollection. The write array below then follows the device's own
                        // layout.
                        BeforeKeyCollection.Clear();
                        foreach (var key in deviceKeys)
                            BeforeKeyCollection.Add(key);
                    }
                }
                
                // 转换为当前设备的按键数组
                var writeKeys = new byte[BeforeKeyCollection.Count];
                // BeforeKeyCollection[i] names the physical key at slot i, and writeKeys[i]
                // receives what that key is mapped to.
                for (int i = 0; i < BeforeKeyCollection.Count; i++)
                {
                    var deviceKeyType = BeforeKeyCollection[i];
                    switch (deviceKeyType)
                    {
                        case GamepadKeyType.HidC1 or GamepadKeyType.HidC2 or GamepadKeyType.Mouse or GamepadKeyType.HidCount:
                            // 内部/虚拟按键：Mouse、HidC1、HidC2、HidCount 保持设备上已有值不修改
                            continue;
                        // A key mapped to itself is written as Common, and a remapped key is
                        // written as its target's byte. For example, GamepadKeyA == A writes
                        // Common, while GamepadKeyA == B writes the byte of B.
                        case GamepadKeyType.A:
                            writeKeys[i] = (byte)(GamepadKeyA == GamepadKeyType.A ? GamepadKeyType.Common : GamepadKeyA);
                            break;
                        case GamepadKeyType.B:
                            writeKeys[i] = (byte)(GamepadKeyB == GamepadKeyType.B ? GamepadKeyType.Common : GamepadKeyB);
                            break;
                        case GamepadKeyType.X:
                            writeKeys[i] = (byte)(GamepadKeyX == GamepadKeyType.X ? GamepadKeyType.Common : GamepadKeyX);
                            break;
                        case GamepadKeyType.Y:
                            writeKeys[i] = (byte)(GamepadKeyY == GamepadKeyType.Y ? GamepadKeyType.Common : GamepadKeyY);
                            break;
                        case GamepadKeyType.LB:
                            writeKeys[i] = (byte)(GamepadKeyLB == GamepadKeyType.LB ? GamepadKeyType.Common : GamepadKeyLB);
                            break;
                        case GamepadKeyType.RB:
                            writeKeys[i] = (byte)(GamepadKeyRB == GamepadKeyType.RB ? GamepadKeyType.Common : GamepadKeyRB);
                            break;
                        case GamepadKeyType.LT:
                            writeKeys[i] = (byte)(GamepadKeyLT == GamepadKeyType.LT ? GamepadKeyType.Common : GamepadKeyLT);
                            break;
                        case GamepadKeyType.RT:
                            writeKeys[i] = (byte)(GamepadKeyRT == GamepadKeyType.RT ? GamepadKeyType.Common : GamepadKeyRT);
                            break;
                        case GamepadKeyType.D4:
                            writeKeys[i] = (byte)(GamepadKeyDown == GamepadKeyType.D4 ? GamepadKeyType.Common : GamepadKeyDown);
                            break;
                        case GamepadKeyType.U4:
                            writeKeys[i] = (byte)(GamepadKeyUp == GamepadKeyType.U4 ? GamepadKeyType.Common : GamepadKeyUp);
                            break;
                        case GamepadKeyType.Right:
                            writeKeys[i] = (byte)(GamepadKeyRight == GamepadKeyType.Right ? GamepadKeyType.Common : GamepadKeyRight);
                            break;
                        case GamepadKeyType.Left:
                            writeKeys[i] = (byte)(GamepadKeyLeft == GamepadKeyType.Left ? GamepadKeyType.Common : GamepadKeyLeft);
                            break;
                        case GamepadKeyType.L3:
                            writeKeys[i] = (byte)(GamepadKeyL3 == GamepadKeyType.L3 ? GamepadKeyType.Common : GamepadKeyL3);
                            break;
                        case GamepadKeyType.R3:
                            writeKeys[i] = (byte)(GamepadKeyR3 == GamepadKeyType.R3 ? GamepadKeyType.Common : GamepadKeyR3);
                            break;
                        case GamepadKeyType.Minus or GamepadKeyType.OMinus:
                            // Both the Minus and OMinus slots use the single GamepadKeyMinus
                            // mapping. The slot's own type is passed so ConvertBackStartKeyValue
                            // can produce the value for that variant.
                            writeKeys[i] = ConvertBackStartKeyValue(GamepadKeyMinus, deviceKeyType);
                            break;
                        case GamepadKeyType.Plus or GamepadKeyType.OPlus:
                            writeKeys[i] = ConvertBackStartKeyValue(GamepadKeyPlus, deviceKeyType);
                            break;
                        
                        // M键处理
                        case GamepadKeyType.M1:
                            // GetMKeyWriteValue gets the slot's function, its key mapping, whether
                            // the slot exists and the slot's own key type, and returns the value
                            // written for that M slot.
                            writeKeys[i] = (byte)GetMKeyWriteValue(FuncM1, GamepadKeyM1, HasM1, GamepadKeyType.M1);
                            break;
                        case GamepadKeyType.M2:
                            writeKeys[i] = (byte)GetMKeyWriteValue(FuncM2, GamepadKeyM2, HasM2, GamepadKeyType.M2);
                            break;
                        case GamepadKeyType.M3:
                            writeKeys[i] = (byte)GetMKeyWriteValue(FuncM3, GamepadKeyM3, HasM3, GamepadKeyType.M3);
                            break;
                        case GamepadKeyType.M4:
                            writeKeys[i] = (byte)GetMKeyWriteValue(FuncM4, GamepadKeyM4, HasM4, GamepadKeyType.M4);
                            break;
                        case GamepadKeyType.FB:
                            writeKeys[i] = (byte)GetMKeyWriteValue(FuncML, GamepadKeyML, HasML, GamepadKeyType.FB);
                            break;
                        case GamepadKeyType.SP:
                            writeKeys[i] = (byte)GetMKeyWriteValue(FuncMR, GamepadKeyMR, HasMR, GamepadKeyType.SP);
                            break;
                        // Key types not listed above are skipped without setting writeKeys[i].
                        default:
                            continue;
                    }
                }
                
                // 写入设备按键按键 - 带重试机制
                for (int retry = 0; retry < 3; retry++)
                {
                    try
                    {
                        // A false return counts as a failed attempt, just like a timeout or device
                        // error, and leads to another try after 500 ms.
                        if (await _gamepadDeviceManager.WriteChangeKeyAsync(writeKeys))
                        {
                            keyWriteSuccess = true;
                            break;
                        }
                    }
                    catch (TimeoutException)
                    {
                    }
                    catch (DeviceException)
                    {
                    }
                    if (retry < 2) await Task.Delay(500);
                }
                
                // 统一延迟500ms，给设备足够时间收取并保存所有改变的按键数据
                await Task.Delay(500);

                // 重读写入后的按键数据，与写入的数据比对
                if (keyWriteSuccess)
                {
                    try
                    {
                        // Verification runs only after a successful write, and its catch block
                        // swallows any exception, so it can never change keyWriteSuccess.
                        var keyCheckData = await _gamepadDeviceManager.GetDeviceAfterKeyChangeListAsync();
                        if (keyCheckData != null && keyCheckData.Length > 0)
                        {
                            // 比对我们写入的数据和设备实际返回的数据
                            var writeHex = string.Join(",", writeKeys.Select(b => b.ToString("X2")));
                            var deviceHex = string.Join(",", keyCheckData.Select(b => b.ToString("X2")));
                            
                            if (writeHex != deviceHex)
                            {
                                var mismatchDetails = new System.Text.StringBuilder();
                                // Only the overlapping prefix is compared, so a length difference
                                // adds no per-slot lines.
                                for (int i = 0; i < Math.Min(writeKeys.Length, keyCheckData.Length); i++)
                                {
                                    if (writeKeys[i] != keyCheckData[i])
                                    {
                                        // The slot is labelled with its key type from
                                        // BeforeKeyCollection, or "?" when the index is beyond the
                                        // cached list.
                                        var keyTypeName = i < BeforeKeyCollection.Count ? BeforeKeyCollection[i].ToString() : "?";
                                        mismatchDetails.AppendLine($"    位置[{i}]({keyTypeName}): 写入=0x{writeKeys[i]:X2}, 硬件=0x{keyCheckData[i]:X2}");
                                    }
                                }
                            }
                        }
                        
                        // 验证重读数据是否与 BeforeKeyCollection 一致
                        var validateData = await _gamepadDeviceManager.GetDeviceBeforeKeyChangeListAsync();
                        if (validateData != null && validateData.Length > 0)
                        {
                            var validateHex = string.Join(",", validateData.Select(b => b.ToString("X2")));
                            // Each cached key is cast back to its byte value, in the same hex
                            // format as the device read, so the two strings can be compared
                            // directly.
                            var expectedHex = string.Join(",", BeforeKeyCollection.Select(k => ((byte)k).ToString("X2")));
                            
                            if (validateHex != expectedHex)
                            {
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                
                // 写入自定义数据 - 带重试机制
                byte[]? customData = null;
                for (int retry = 0; retry < 3; retry++)
                {
                    try
                    {
                        // The custom block is read first so that the write below changes only
                        // selected bytes and sends every other byte back as read.
                        customData = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
                        if (customData != null) break;
                    }
                    catch (TimeoutException)
                    {
                    }
                    catch (DeviceException)
                    {
                    }
                    if (retry < 2) await Task.Delay(500);
                }
                
                // If no custom data could be read, nothing is written and customDataWriteSuccess
                // stays false.
                if (customData != null)
                {
                    // Byte 2 holds the stick cursor type and is set for every device mode.
                    customData[2] = (byte)RockerCursorType;
                    // F1 与 G50 8K 支持按键防抖动 (Index 9)
                    if (Device?.DeviceMode is "F1" or "G50 8K")
                    {
                        // The debounce value is clamped to 0–10 before the byte cast. For example,
                        // 15 becomes 10, −3 becomes 0 and 4 stays 4.
                        customData[9] = (byte)Math.Max(0, Math.Min(10, KeyDebounceMs));
                    }
                    
                    for (int retry = 0; retry < 3; retry++)
                    {
                        try
                        {
                            // A false return or a device/timeout error leads to another attempt,
                            // three attempts in total, with 500 ms between them.
                            if (await _gamepadDeviceManager.WriteDeviceCustomDataAsync(customData))
                            {
                                customDataWriteSuccess = true;
                                break;
                            }
                        }
                        catch (TimeoutException)
                        {
                        }
                        catch (DeviceException)
                        {
                        }
                        if (retry < 2) await Task.Delay(500);
                    }
                }
                
                // 判断整体是否成功
                bool allHardwareOk = keyWriteSuccess && macroWriteSuccess && customDataWriteSuccess;
                
                // 只有全部成功才更新硬件同步时间并清除 NeedHardwareSync 标志
                if (allHardwareOk)
                {
                    // HardwareSyncTime uses local time and is set only when the key, macro and
                    // custom-data writes all succeeded.
                    currentGamepadConfig.HardwareSyncTime = DateTime.Now;
                    currentGamepadConfig.NeedHardwareSync = false;
                }
                else
                {
                    // 硬件写入失败，保持 NeedHardwareSync = true
                    // 下次进入界面时用户可以看到同步按钮，可以重新保存同步
                    currentGamepadConfig.NeedHardwareSync = true;
                }
                
                // The final sync state is saved before LoadConfigFromDatabase(true) reloads the
                // view from storage. The reload therefore shows the updated flag.
                GamepadConfigStorageService.Update(currentGamepadConfig);
                
                // 重新从数据库加载配置
                LoadConfigFromDatabase(true);
            }
            catch (Exception)
            {
                // The save ended before the device was fully written; the user is told.
                await ModalService.InfoAsync(LanguageService.L("L.Device.NotConnected"), $"{LanguageService.L("L.Device.NotConnected.Tip")}");
            }
            finally
            {
                // StopLoadingMessage is sent on every exit path, including the early return and
                // any exception.
                Messenger.Send(new StopLoadingMessage());
            }
        }

        /// <summary>
        /// 判断按键映射是否改变
        /// </summary>
        private bool IsKeyMappingChanged(GamepadConfig saved)
        {
            // Each enum is cast to byte, and each function to int, to match the stored numeric
            // fields. Any single difference among the key mappings or the M-key functions makes
            // the result true.
            return 
                (byte)GamepadKeyA != saved.GamepadKeyA ||
                (byte)GamepadKeyB != saved.GamepadKeyB ||
                (byte)GamepadKeyX != saved.GamepadKeyX ||
                (byte)GamepadKeyY != saved.GamepadKeyY ||
                (byte)GamepadKeyLB != saved.GamepadKeyLB ||
                (byte)GamepadKeyRB != saved.GamepadKeyRB ||
                (byte)GamepadKeyLT != saved.GamepadKeyLT ||
                (byte)GamepadKeyRT != saved.GamepadKeyRT ||
                (byte)GamepadKeyDown != saved.GamepadKeyDown ||
                (byte)GamepadKeyUp != saved.GamepadKeyUp ||
                (byte)GamepadKeyRight != saved.GamepadKeyRight ||
                (byte)GamepadKeyLeft != saved.GamepadKeyLeft ||
                (byte)GamepadKeyL3 != saved.GamepadKeyL3 ||
                (byte)GamepadKeyR3 != saved.GamepadKeyR3 ||
                (byte)GamepadKeyMinus != saved.GamepadKeyMinus ||
                (byte)GamepadKeyPlus != saved.GamepadKeyPlus ||
                (byte)GamepadKeyM1 != saved.GamepadKeyM1 ||
                (byte)GamepadKeyM2 != saved.GamepadKeyM2 ||
                (byte)GamepadKeyM3 != saved.GamepadKeyM3 ||
                (byte)GamepadKeyM4 != saved.GamepadKeyM4 ||
                (byte)GamepadKeyML != saved.GamepadKeyML ||
                (byte)GamepadKeyMR != saved.GamepadKeyMR ||
                (int)FuncM1 != saved.FuncM1 ||
                (int)FuncM2 != saved.FuncM2 ||
                (int)FuncM3 != saved.FuncM3 ||
                (int)FuncM4 != saved.FuncM4 ||
                (int)FuncML != saved.FuncML ||
                (int)FuncMR != saved.FuncMR;
        }

        /// <summary>
        /// 判断宏数据是否改变
        /// </summary>
        private bool IsMacroChanged(GamepadConfig saved)
        {
            // 先检查宏功能类型是否改变
            if ((int)FuncM1 != saved.FuncM1 ||
                (int)FuncM2 != saved.FuncM2 ||
                (int)FuncM3 != saved.FuncM3 ||
                (int)FuncM4 != saved.FuncM4 ||
                (int)FuncML != saved.FuncML ||
                (int)FuncMR != saved.FuncMR)
            {
                // A changed function on any M key counts as a macro change even when the assigned
                // macros are the same.
                return true;
            }
            
            // 从内存中获取当前宏ID（如果为null返回Guid.Empty匹配数据库默认值）
            return (MacroM1?.Id ?? Guid.Empty) != saved.MacroM1 ||
                   (MacroM2?.Id ?? Guid.Empty) != saved.MacroM2 ||
                   (MacroM3?.Id ?? Guid.Empty) != saved.MacroM3 ||
                   (MacroM4?.Id ?? Guid.Empty) != saved.MacroM4 ||
                   (MacroML?.Id ?? Guid.Empty) != saved.MacroML ||
                   (MacroMR?.Id ?? Guid.Empty) != saved.MacroMR;
        }

        /// <summary>
        /// 判断按键防抖动等设置是否改变
        /// </summary>
        private bool IsCustomDataChanged(GamepadConfig saved)
        {
            // Only KeyDebounceMs is compared with the saved record.
            return KeyDebounceMs != saved.KeyDebounceMs;
        }
    }
}
