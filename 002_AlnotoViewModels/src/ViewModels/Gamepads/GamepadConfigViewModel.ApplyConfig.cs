/*
 * Pushes one stored gamepad profile onto the connected controller and copies it into the view
 * model's bindable properties. ApplyCurrentConfigAsync first finds the profile record for the
 * selected configuration and the device's DeviceMode. If none exists it adopts a record with no
 * model or creates a new one, then copies the values into properties. The packets built later read
 * from those properties. It then asks _gamepadDeviceManager for the controller's key list and
 * writes in a fixed order: macros, the remap table, stick curves, trigger curves, turbo, motors,
 * lamps, custom data and, on some models, a sensor stick pass. Any early return skips everything
 * after it, including the final clearing of NeedHardwareSync.
 */
using AutoMapper;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Standard;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using Alnoto.Messages;
using Alnoto.Services;
using Alnoto.Shared.Data;
using Alnoto.Shared.Helpers.Device;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Core;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Storage.Contracts.Core;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Domain.Macros;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using ILightAware = Alnoto.Shared.Models.Gamepads.ILightAware;
using IMotorAware = Alnoto.Shared.Models.Gamepads.IMotorAware;
using IRockerAware = Alnoto.Shared.Models.Gamepads.IRockerAware;
using ITriggerAware = Alnoto.Shared.Models.Gamepads.ITriggerAware;
using ITurboAware = Alnoto.Shared.Models.Gamepads.ITurboAware;
using ISensorAware = Alnoto.Shared.Models.Gamepads.ISensorAware;
using System.Windows.Threading;
using Alnoto.ViewModels;
using Prism.Navigation.Regions;
using Alnoto.Views.Gamepads;
using Alnoto.Extensions;
using RestSharp;

namespace Alnoto.ViewModels.Gamepads
{
    public partial class GamepadConfigViewModel
    {
        /// <summary>
        /// Every hardware call is awaited in turn on the one device manager, so each write finishes
        /// before the next starts. The outgoing packets are built from the view model properties,
        /// not from the stored record. The exceptions are the macro ids and TriggerExchange, which
        /// are read from the record directly.
        /// </summary>
        private async Task ApplyCurrentConfigAsync()
        {
            // With no configuration selected nothing is loaded, created or written.
            if (CurrentConfig == null)
                return;

            // Records are keyed by the pair ConfigId and DeviceId, and DeviceId holds the
            // DeviceMode string. The same configuration therefore keeps separate settings for each
            // controller model.
            var currentGamepadConfig = GamepadConfigStorageService.Find(item => item.ConfigId == CurrentConfig.Id && item.DeviceId == Device.DeviceMode);

            // Fix legacy configs: migrate empty DeviceId to current DeviceMode
            if (currentGamepadConfig == null)
            {
                // Matches a record for this configuration whose DeviceId is null or empty. Find
                // yields a single record, so if several such records exist only the one it returns
                // is adopted.
                var legacyConfig = GamepadConfigStorageService.Find(item => item.ConfigId == CurrentConfig.Id && string.IsNullOrEmpty(item.DeviceId));
                if (legacyConfig != null)
                {
                    // The adopted record is moved to the current model and saved at once, so from
                    // now on it belongs to this DeviceMode only. A different model that later
                    // selects the same configuration will not find it and gets a fresh record
                    // instead.
                    legacyConfig.DeviceId = Device.DeviceMode;
                    GamepadConfigStorageService.Update(legacyConfig);
                    currentGamepadConfig = legacyConfig;
                }
            }

            if (currentGamepadConfig == null)
            {
                // Only the exact string "G3 Ultra 8K" starts with sensor sensitivity X 1 and Y 1.
                // Every other model starts at X 4 and Y 2. The lamp count is the pad's, as held;
                // all other fields keep whatever a new GamepadConfig holds.
                bool is8K = Device.DeviceMode == "G3 Ultra 8K";
                currentGamepadConfig = new GamepadConfig
                {
                    Id = Guid.NewGuid(),
                    ConfigId = CurrentConfig.Id,
                    DeviceId = Device.DeviceMode,
                    SensorMapType = 1,
                    SensorSensitivityX = is8K ? 1 : 4,
                    SensorSensitivityY = is8K ? 1 : 2,
                    LightCount = LightCount
                };
                // The new record is saved before any device work. It therefore exists in storage
                // for the next call even if a later step returns early.
                GamepadConfigStorageService.Create(currentGamepadConfig);
            }

            // Each stored key value is narrowed to a byte before the enum cast, so only its low
            // eight bits survive. For example, a stored 0x105 would load as 0x05. The remap table
            // below reads these properties, not the record.
            GamepadKeyLT = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyLT;
            GamepadKeyLB = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyLB;
            GamepadKeyL3 = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyL3;
            GamepadKeyUp = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyUp;
            GamepadKeyLeft = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyLeft;
            GamepadKeyRight = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyRight;
            GamepadKeyDown = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyDown;
            GamepadKeyM1 = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyM1;
            GamepadKeyM3 = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyM3;
            GamepadKeyML = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyML;
            var selectValue = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeySelect;
            var startValue = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyStart;
            GamepadKeyMinus = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyMinus;
            // Select and Start never load as Disabled: a stored Disabled becomes the key itself.
            // The remap loop then sends that identity mapping as Disabled again, so the byte that
            // reaches the controller is unchanged.
            GamepadKeySelect = selectValue == GamepadKeyType.Disabled ? GamepadKeyType.Select : selectValue;
            GamepadKeyHome = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyHome;
            GamepadKeyStart = startValue == GamepadKeyType.Disabled ? GamepadKeyType.Start : startValue;
            GamepadKeyPlus = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyPlus;
            GamepadKeyRT = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyRT;
            GamepadKeyRB = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyRB;
            GamepadKeyR3 = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyR3;
            GamepadKeyY = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyY;
            GamepadKeyB = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyB;
            GamepadKeyX = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyX;
            GamepadKeyA = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyA;
            GamepadKeyM2 = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyM2;
            GamepadKeyM4 = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyM4;
            GamepadKeyMR = (GamepadKeyType)(byte)currentGamepadConfig.GamepadKeyMR;
            // These macro properties are filled from storage for the view. The macro write further
            // down reads the ids from the record again and reloads each macro itself, rather than
            // using these properties.
            if (currentGamepadConfig.MacroM1 != Guid.Empty)
            {
                var tempMacro = MacroStorageService.Get(currentGamepadConfig.MacroM1);
                MacroM1 = Mapper.Map<Macro, MacroModel>(tempMacro);
            }
            else
            {
                MacroM1 = null;
            }

            if (currentGamepadConfig.MacroM2 != Guid.Empty)
                MacroM2 = Mapper.Map<Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM2));
            else
                MacroM2 = null;

            if (currentGamepadConfig.MacroM3 != Guid.Empty)
                MacroM3 = Mapper.Map<Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM3));
            else
                MacroM3 = null;

            if (currentGamepadConfig.MacroM4 != Guid.Empty)
                MacroM4 = Mapper.Map<Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM4));
            else
                MacroM4 = null;

            if (currentGamepadConfig.MacroML != Guid.Empty)
                MacroML = Mapper.Map<Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroML));
            else
                MacroML = null;

            if (currentGamepadConfig.MacroMR != Guid.Empty)
                MacroMR = Mapper.Map<Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroMR));
            else
                MacroMR = null;

            // RockerAdvanced decides later whether the P3 and P4 curve points are sent at all.
            // RockerMiddle and RockerEdge become the dead zone fields of every normal stick
            // packet.
            RockerReturnRate = currentGamepadConfig.RockerReturnRate;
            RockerResolution = currentGamepadConfig.RockerResolution;
            RockerExchange = currentGamepadConfig.RockerExchange;
            RockerAdvanced = currentGamepadConfig.RockerAdvanced;
            RockerDebounce = currentGamepadConfig.RockerDebounce;
            KeyDebounceMs = currentGamepadConfig.KeyDebounceMs;

            LeftRockerSensitivityValue = currentGamepadConfig.LeftRockerSensitivityValue;
            LeftRockerAdsorptionStrength = currentGamepadConfig.LeftRockerAdsorptionStrength;
            LeftRockerOuterDiameter = currentGamepadConfig.LeftRockerOuterDiameter;
            LeftRockerMiddle = currentGamepadConfig.LeftRockerMiddle;
            LeftRockerEdge = currentGamepadConfig.LeftRockerEdge;
            LeftRockerReverseX = currentGamepadConfig.LeftRockerReverseX;
            LeftRockerReverseY = currentGamepadConfig.LeftRockerReverseY;
            // A missing P1 or P2 falls back to default(Point), which is (0, 0). Cvt's result is
            // used directly as the curve point.
            LeftRockerSensitivityP1 = currentGamepadConfig.LeftRockerSensitivityP1?.Cvt() ?? default;
            LeftRockerSensitivityP2 = currentGamepadConfig.LeftRockerSensitivityP2?.Cvt() ?? default;
            // A missing P3 falls back to (192, 192) and a missing P4 to (224, 224). These two
            // points reach the controller only through the RockerAdvanced branch below.
            LeftRockerSensitivityP3 = currentGamepadConfig.LeftRockerSensitivityP3?.Cvt() ?? new Point(192, 192);
            LeftRockerSensitivityP4 = currentGamepadConfig.LeftRockerSensitivityP4?.Cvt() ?? new Point(224, 224);
            // The stored curve number is cast straight to the enum without narrowing. A number
            // with no named member becomes an unnamed enum value rather than an error.
            LeftRockerSensitivityCurve = (GamepadSensitivityType)currentGamepadConfig.LeftRockerSensitivityCurve;

            RightRockerSensitivityValue = currentGamepadConfig.RightRockerSensitivityValue;
            RightRockerAdsorptionStrength = currentGamepadConfig.RightRockerAdsorptionStrength;
            RightRockerOuterDiameter = currentGamepadConfig.RightRockerOuterDiameter;
            RightRockerMiddle = currentGamepadConfig.RightRockerMiddle;
            RightRockerEdge = currentGamepadConfig.RightRockerEdge;
            RightRockerReverseX = currentGamepadConfig.RightRockerReverseX;
            RightRockerReverseY = currentGamepadConfig.RightRockerReverseY;
            RightRockerSensitivityP1 = currentGamepadConfig.RightRockerSensitivityP1?.Cvt() ?? default;
            RightRockerSensitivityP2 = currentGamepadConfig.RightRockerSensitivityP2?.Cvt() ?? default;
            RightRockerSensitivityP3 = currentGamepadConfig.RightRockerSensitivityP3?.Cvt() ?? new Point(192, 192);
            RightRockerSensitivityP4 = currentGamepadConfig.RightRockerSensitivityP4?.Cvt() ?? new Point(224, 224);
            RightRockerSensitivityCurve = (GamepadSensitivityType)currentGamepadConfig.RightRockerSensitivityCurve;

            // Trigger middle and edge are held here unscaled. The trigger packet doubles them when
            // it is built.
            LeftTriggerCalibratedValue = currentGamepadConfig.LeftTriggerCalibratedValue;
            LeftTriggerRawValue = currentGamepadConfig.LeftTriggerRawValue;
            LeftTriggerMiddle = currentGamepadConfig.LeftTriggerMiddle;
            LeftTriggerEdge = currentGamepadConfig.LeftTriggerEdge;
            LeftTriggerSensitivityP1 = currentGamepadConfig.LeftTriggerSensitivityP1?.Cvt() ?? default;
            LeftTriggerSensitivityP2 = currentGamepadConfig.LeftTriggerSensitivityP2?.Cvt() ?? default;
            LeftTriggerSensitivityCurve = (GamepadSensitivityType)currentGamepadConfig.LeftTriggerSensitivityCurve;

            RightTriggerCalibratedValue = currentGamepadConfig.RightTriggerCalibratedValue;
            RightTriggerRawValue = currentGamepadConfig.RightTriggerRawValue;
            RightTriggerMiddle = currentGamepadConfig.RightTriggerMiddle;
            RightTriggerEdge = currentGamepadConfig.RightTriggerEdge;
            RightTriggerSensitivityP1 = currentGamepadConfig.RightTriggerSensitivityP1?.Cvt() ?? default;
            RightTriggerSensitivityP2 = currentGamepadConfig.RightTriggerSensitivityP2?.Cvt() ?? default;
            RightTriggerSensitivityCurve = (GamepadSensitivityType)currentGamepadConfig.RightTriggerSensitivityCurve;
            SensorSensitivityP1 = currentGamepadConfig.SensorSensitivityP1?.Cvt() ?? default;
            SensorSensitivityP2 = currentGamepadConfig.SensorSensitivityP2?.Cvt() ?? default;

            // Each turbo setting is a single enum value, so a key can be Manual or Automatic but
            // never both. The two turbo lists built near the end rely on this.
            TurboLB = (GamepadTurboType)currentGamepadConfig.TurboLB;
            TurboRB = (GamepadTurboType)currentGamepadConfig.TurboRB;
            TurboLT = (GamepadTurboType)currentGamepadConfig.TurboLT;
            TurboRT = (GamepadTurboType)currentGamepadConfig.TurboRT;
            TurboA = (GamepadTurboType)currentGamepadConfig.TurboA;
            TurboB = (GamepadTurboType)currentGamepadConfig.TurboB;
            TurboX = (GamepadTurboType)currentGamepadConfig.TurboX;
            TurboY = (GamepadTurboType)currentGamepadConfig.TurboY;
            TurboUp = (GamepadTurboType)currentGamepadConfig.TurboUp;
            TurboDown = (GamepadTurboType)currentGamepadConfig.TurboDown;
            TurboLeft = (GamepadTurboType)currentGamepadConfig.TurboLeft;
            TurboRight = (GamepadTurboType)currentGamepadConfig.TurboRight;
            TurboM1 = (GamepadTurboType)currentGamepadConfig.TurboM1;
            TurboM2 = (GamepadTurboType)currentGamepadConfig.TurboM2;
            TurboM3 = (GamepadTurboType)currentGamepadConfig.TurboM3;
            TurboM4 = (GamepadTurboType)currentGamepadConfig.TurboM4;
            TurboML = (GamepadTurboType)currentGamepadConfig.TurboML;
            TurboMR = (GamepadTurboType)currentGamepadConfig.TurboMR;
            TurboLevel = currentGamepadConfig.TurboLevel;
            TurboRate = currentGamepadConfig.TurboRate;

            AutoShutdownMinutes = currentGamepadConfig.AutoShutdownMinutes;

            // Motor levels go through MotorLevelHelper in both directions: FromStoredConfig here,
            // and ToHardware when the motor packet is built.
            LeftMotorLevel = MotorLevelHelper.FromStoredConfig(currentGamepadConfig.LeftMotorLevel);
            RightMotorLevel = MotorLevelHelper.FromStoredConfig(currentGamepadConfig.RightMotorLevel);

            MotorGripMode = currentGamepadConfig.MotorGripMode;
            MotorTriggerMode = currentGamepadConfig.MotorTriggerMode;

            // ColorConverter.ConvertFromString throws on text it cannot parse, and the catch
            // swallows the exception. LightModeIndex is assigned inside the same try, so after a
            // parse failure it keeps its previous value, as does LightColor.
            try
            {
                // A null colour string leaves LightColor as it was, so the colour from the
                // previously applied configuration carries over.
                if (currentGamepadConfig.LightColor != null)
                    LightColor = (Color)ColorConverter.ConvertFromString(currentGamepadConfig.LightColor);

                LightModeIndex = currentGamepadConfig.LightModeIndex;
            }
            catch (Exception)
            {
                
            }

            LightBrightness = currentGamepadConfig.LightBrightness;
            LightCount = currentGamepadConfig.LightCount;
            LightBreath = currentGamepadConfig.LightBreath;

            RockerReturnRate = currentGamepadConfig.RockerReturnRate;
            RockerResolution = currentGamepadConfig.RockerResolution;
            RockerExchange = currentGamepadConfig.RockerExchange;
            RockerAdvanced = currentGamepadConfig.RockerAdvanced;
            RockerDebounce = currentGamepadConfig.RockerDebounce;
            KeyDebounceMs = currentGamepadConfig.KeyDebounceMs;

            LeftRockerSensitivityValue = currentGamepadConfig.LeftRockerSensitivityValue;
            LeftRockerAdsorptionStrength = currentGamepadConfig.LeftRockerAdsorptionStrength;
            LeftRockerOuterDiameter = currentGamepadConfig.LeftRockerOuterDiameter;
            LeftRockerMiddle = currentGamepadConfig.LeftRockerMiddle;
            LeftRockerEdge = currentGamepadConfig.LeftRockerEdge;
            LeftRockerReverseX = currentGamepadConfig.LeftRockerReverseX;
            LeftRockerReverseY = currentGamepadConfig.LeftRockerReverseY;
            LeftRockerSensitivityP1 = currentGamepadConfig.LeftRockerSensitivityP1?.Cvt() ?? default;
            LeftRockerSensitivityP2 = currentGamepadConfig.LeftRockerSensitivityP2?.Cvt() ?? default;
            LeftRockerSensitivityP3 = currentGamepadConfig.LeftRockerSensitivityP3?.Cvt() ?? new Point(192, 192);
            LeftRockerSensitivityP4 = currentGamepadConfig.LeftRockerSensitivityP4?.Cvt() ?? new Point(224, 224);
            LeftRockerSensitivityCurve = (GamepadSensitivityType)currentGamepadConfig.LeftRockerSensitivityCurve;

            RightRockerSensitivityValue = currentGamepadConfig.RightRockerSensitivityValue;
            RightRockerAdsorptionStrength = currentGamepadConfig.RightRockerAdsorptionStrength;
            RightRockerOuterDiameter = currentGamepadConfig.RightRockerOuterDiameter;
            RightRockerMiddle = currentGamepadConfig.RightRockerMiddle;
            RightRockerEdge = currentGamepadConfig.RightRockerEdge;
            RightRockerReverseX = currentGamepadConfig.RightRockerReverseX;
            RightRockerReverseY = currentGamepadConfig.RightRockerReverseY;
            RightRockerSensitivityP1 = currentGamepadConfig.RightRockerSensitivityP1?.Cvt() ?? default;
            RightRockerSensitivityP2 = currentGamepadConfig.RightRockerSensitivityP2?.Cvt() ?? default;
            RightRockerSensitivityP3 = currentGamepadConfig.RightRockerSensitivityP3?.Cvt() ?? new Point(192, 192);
            RightRockerSensitivityP4 = currentGamepadConfig.RightRockerSensitivityP4?.Cvt() ?? new Point(224, 224);
            RightRockerSensitivityCurve = (GamepadSensitivityType)currentGamepadConfig.RightRockerSensitivityCurve;

            // Func values decide how each paddle is encoded in the remap table. They are also
            // passed to WriteMacroAsync together with the macro.
            FuncM1 = (GamepadFuncType)(byte)currentGamepadConfig.FuncM1;
            FuncM2 = (GamepadFuncType)(byte)currentGamepadConfig.FuncM2;
            FuncM3 = (GamepadFuncType)(byte)currentGamepadConfig.FuncM3;
            FuncM4 = (GamepadFuncType)(byte)currentGamepadConfig.FuncM4;
            FuncML = (GamepadFuncType)(byte)currentGamepadConfig.FuncML;
            FuncMR = (GamepadFuncType)(byte)currentGamepadConfig.FuncMR;

            // The key list read from the controller fixes the slot order of the remap packet. A
            // null or empty reply counts as a failed read.
            byte[] beforeKeyBytes = null;
            int retryCount = 0;
            bool isG508K = Device?.DeviceMode == "G50 8K";
            // The read is tried up to 3 times, or 5 times on "G50 8K", with a 300 ms pause before
            // each retry but none before the first. Three failed reads cost 600 ms of waiting plus
            // the read times; five failed reads cost 1200 ms.
            int maxRetriesActual = isG508K ? 5 : 3;

            while (retryCount < maxRetriesActual && (beforeKeyBytes == null || beforeKeyBytes.Length == 0))
            {
                if (retryCount > 0)
                    await Task.Delay(300);
                
                // The device manager returns the controller's key order as raw bytes. The loop
                // only tells null or empty apart from non-empty.
                beforeKeyBytes = await _gamepadDeviceManager.GetDeviceBeforeKeyChangeListAsync();
                retryCount++;
            }

            // A good reply replaces the held key list. The cast also accepts bytes that have
            // no named member; those fall to the default case of the remap switch and are sent as
            // 0.
            if (beforeKeyBytes != null && beforeKeyBytes.Length > 0)
            {
                var beforeKeys = beforeKeyBytes
                    .Select(v => (GamepadKeyType)v)
                    .ToList();
                // The same collection instance is kept and refilled rather than replaced.
                BeforeKeyCollection.Clear();
                foreach (var key in beforeKeys)
                    BeforeKeyCollection.Add(key);
            }
            else if (BeforeKeyCollection.Count == 0)
            {
                // If the read failed but a key list from an earlier call is still held, that older
                // list is reused. Only when no list exists does the method stop here, before any
                // hardware write and with NeedHardwareSync left set.
                return;
            }

            // Read once and handed to every WriteMacroAsync call below.
            var supportMacroList = await _gamepadDeviceManager.GetDeviceSupportMacroListAsync();
            // One byte per controller key, in the order of BeforeKeyCollection. A new array is
            // zero-filled, so every slot the switch skips is sent as 0.
            var keyList = new byte[BeforeKeyCollection.Count];

            for (int i = 0; i < BeforeKeyCollection.Count; i++)
            {
                GamepadKeyType value = BeforeKeyCollection[i];
                // A key mapped to itself is sent as Disabled, and any other mapping is sent as the
                // target key's byte. For example, GamepadKeyA equal to A sends Disabled, while
                // GamepadKeyA equal to B sends the byte of B.
                switch (value)
                {
                    // Rocker entries are never remapped here and keep their zero byte.
                    case GamepadKeyType.RockerDown:
                    case GamepadKeyType.RockerUp:
                    case GamepadKeyType.RockerRight:
                    case GamepadKeyType.RockerLeft:
                    case GamepadKeyType.RockerR3:
                    case GamepadKeyType.RockerL3:
                        continue;
                    case GamepadKeyType.A:
                        keyList[i] = (byte)(GamepadKeyA == GamepadKeyType.A ? GamepadKeyType.Disabled : GamepadKeyA);
                        continue;
                    case GamepadKeyType.B:
                        keyList[i] = (byte)(GamepadKeyB == GamepadKeyType.B ? GamepadKeyType.Disabled : GamepadKeyB);
                        continue;
                    case GamepadKeyType.X:
                        keyList[i] = (byte)(GamepadKeyX == GamepadKeyType.X ? GamepadKeyType.Disabled : GamepadKeyX);
                        continue;
                    case GamepadKeyType.Y:
                        keyList[i] = (byte)(GamepadKeyY == GamepadKeyType.Y ? GamepadKeyType.Disabled : GamepadKeyY);
                        continue;
                    case GamepadKeyType.LB:
                        keyList[i] = (byte)(GamepadKeyLB == GamepadKeyType.LB ? GamepadKeyType.Disabled : GamepadKeyLB);
                        continue;
                    case GamepadKeyType.RB:
                        keyList[i] = (byte)(GamepadKeyRB == GamepadKeyType.RB ? GamepadKeyType.Disabled : GamepadKeyRB);
                        continue;
                    case GamepadKeyType.LT:
                        keyList[i] = (byte)(GamepadKeyLT == GamepadKeyType.LT ? GamepadKeyType.Disabled : GamepadKeyLT);
                        continue;
                    case GamepadKeyType.RT:
                        keyList[i] = (byte)(GamepadKeyRT == GamepadKeyType.RT ? GamepadKeyType.Disabled : GamepadKeyRT);
                        continue;
                    case GamepadKeyType.ArrowKeyDown:
                        keyList[i] = (byte)(GamepadKeyDown == GamepadKeyType.ArrowKeyDown ? GamepadKeyType.Disabled : GamepadKeyDown);
                        continue;
                    case GamepadKeyType.ArrowKeyUp:
                        keyList[i] = (byte)(GamepadKeyUp == GamepadKeyType.ArrowKeyUp ? GamepadKeyType.Disabled : GamepadKeyUp);
                        continue;
                    case GamepadKeyType.ArrowKeyRight:
                        keyList[i] = (byte)(GamepadKeyRight == GamepadKeyType.ArrowKeyRight ? GamepadKeyType.Disabled : GamepadKeyRight);
                        continue;
                    case GamepadKeyType.ArrowKeyLeft:
                        keyList[i] = (byte)(GamepadKeyLeft == GamepadKeyType.ArrowKeyLeft ? GamepadKeyType.Disabled : GamepadKeyLeft);
                        continue;
                    case GamepadKeyType.L3:
                        keyList[i] = (byte)(GamepadKeyL3 == GamepadKeyType.L3 ? GamepadKeyType.Disabled : GamepadKeyL3);
                        continue;
                    case GamepadKeyType.R3:
                        keyList[i] = (byte)(GamepadKeyR3 == GamepadKeyType.R3 ? GamepadKeyType.Disabled : GamepadKeyR3);
                        continue;
                    case GamepadKeyType.Select:
                        keyList[i] = (byte)(GamepadKeySelect == GamepadKeyType.Select ? GamepadKeyType.Disabled : GamepadKeySelect);
                        continue;
                    case GamepadKeyType.Start:
                        keyList[i] = (byte)(GamepadKeyStart == GamepadKeyType.Start ? GamepadKeyType.Disabled : GamepadKeyStart);
                        continue;
                    case GamepadKeyType.Minus:
                        keyList[i] = (byte)(GamepadKeyMinus == GamepadKeyType.Minus ? GamepadKeyType.Disabled : GamepadKeyMinus);
                        continue;
                    case GamepadKeyType.Plus:
                        keyList[i] = (byte)(GamepadKeyPlus == GamepadKeyType.Plus ? GamepadKeyType.Disabled : GamepadKeyPlus);
                        continue;
                    // A paddle in Disabled, Macro or Mapping mode sends its mapped key. Function
                    // mode sends 0 explicitly. Any other mode also ends as 0, because continue
                    // skips the write and the array starts zero-filled.
                    case GamepadKeyType.PaddleM1:
                        switch (FuncM1)
                        {
                            case GamepadFuncType.Disabled:
                            case GamepadFuncType.Macro:
                            case GamepadFuncType.Mapping:
                                keyList[i] = (byte)GamepadKeyM1;
                                continue;
                            case GamepadFuncType.Function:
                                keyList[i] = 0;
                                continue;
                            default:
                                continue;
                        }
                    case GamepadKeyType.PaddleM2:
                        switch (FuncM2)
                        {
                            case GamepadFuncType.Disabled:
                            case GamepadFuncType.Macro:
                            case GamepadFuncType.Mapping:
                                keyList[i] = (byte)GamepadKeyM2;
                                continue;
                            case GamepadFuncType.Function:
                                keyList[i] = 0;
                                continue;
                            default:
                                continue;
                        }
                    case GamepadKeyType.PaddleM3:
                        // M3 is sent only if the model's entry in SupportedList, matched
                        // case-insensitively on DeviceMode, has HasM3 set. A model missing from
                        // the list counts as lacking the paddle and gets 0. The list is searched
                        // again for every paddle slot.
                        if (!(Alnoto.Shared.Data.DeviceData.Gamepad.SupportedList.FirstOrDefault(d => string.Equals(d.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase))?.HasM3 ?? false))
                        {
                            keyList[i] = 0;
                            continue;
                        }
                        switch (FuncM3)
                        {
                            case GamepadFuncType.Disabled:
                            case GamepadFuncType.Macro:
                            case GamepadFuncType.Mapping:
                                keyList[i] = (byte)GamepadKeyM3;
                                continue;
                            case GamepadFuncType.Function:
                                keyList[i] = 0;
                                continue;
                            default:
                                continue;
                        }
                    // M4 follows the same rule as M3, using HasM4.
                    case GamepadKeyType.PaddleM4:
                        if (!(Alnoto.Shared.Data.DeviceData.Gamepad.SupportedList.FirstOrDefault(d => string.Equals(d.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase))?.HasM4 ?? false))
                        {
                            keyList[i] = 0;
                            continue;
                        }
                        switch (FuncM4)
                        {
                            case GamepadFuncType.Disabled:
                            case GamepadFuncType.Macro:
                            case GamepadFuncType.Mapping:
                                keyList[i] = (byte)GamepadKeyM4;
                                continue;
                            case GamepadFuncType.Function:
                                keyList[i] = 0;
                                continue;
                            default:
                                continue;
                        }
                    // ML and MR check HasML and HasMR only inside the mapping branch. In Function
                    // mode they send 0 whatever the model.
                    case GamepadKeyType.ML:
                        switch (FuncML)
                        {
                            case GamepadFuncType.Disabled:
                            case GamepadFuncType.Macro:
                            case GamepadFuncType.Mapping:
                                {
                                    var deviceInfo = Alnoto.Shared.Data.DeviceData.Gamepad.SupportedList.FirstOrDefault(d => string.Equals(d.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase));
                                    keyList[i] = (byte)(deviceInfo?.HasML == true ? GamepadKeyML : 0);
                                    continue;
                                }
                            case GamepadFuncType.Function:
                                keyList[i] = 0;
                                continue;
                            default:
                                continue;
                        }
                    case GamepadKeyType.MR:
                        switch (FuncMR)
                        {
                            case GamepadFuncType.Disabled:
                            case GamepadFuncType.Macro:
                            case GamepadFuncType.Mapping:
                                {
                                    var deviceInfo = Alnoto.Shared.Data.DeviceData.Gamepad.SupportedList.FirstOrDefault(d => string.Equals(d.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase));
                                    keyList[i] = (byte)(deviceInfo?.HasMR == true ? GamepadKeyMR : 0);
                                    continue;
                                }
                            case GamepadFuncType.Function:
                                keyList[i] = 0;
                                continue;
                            default:
                                continue;
                        }
                    default:
                        continue;
                }
            }

            // When any paddle has a stored macro id, a zero-filled table of the same length is
            // written first, followed by a 30 ms pause. The real remap table goes out only after
            // the macro loop has finished.
            if (currentGamepadConfig.MacroM1 != Guid.Empty || currentGamepadConfig.MacroM2 != Guid.Empty || currentGamepadConfig.MacroM3 != Guid.Empty || currentGamepadConfig.MacroM4 != Guid.Empty || currentGamepadConfig.MacroML != Guid.Empty || currentGamepadConfig.MacroMR != Guid.Empty)
            {
                var disableKeyList = new byte[BeforeKeyCollection.Count];
                await _gamepadDeviceManager.WriteChangeKeyAsync(disableKeyList);
                await Task.Delay(30);
            }

            // Macro slots are fixed per paddle: M1 uses 0, M2 1, M3 2, M4 3, ML 6 and MR 7. A
            // paddle with a stored macro id has that macro reloaded from storage and written, then
            // a 20 ms pause. A paddle without one has its slot cleared, with no pause. Paddles
            // absent from BeforeKeyCollection are neither written nor cleared.
            foreach (var beforeKey in BeforeKeyCollection)
            {
                if (beforeKey == GamepadKeyType.PaddleM1)
                {
                    if (currentGamepadConfig.MacroM1 != Guid.Empty)
                    {
                        var m1Macro = Mapper.Map<Alnoto.Storage.Domain.Macros.Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM1));
                        await WriteMacroAsync(supportMacroList, 0, FuncM1, m1Macro);
                        await Task.Delay(20);
                    }
                    else
                    {
                        // Clearing uses the same slot number as writing, so a macro removed from
                        // the profile is also removed from that slot.
                        await ClearMacroAsync(0);
                    }
                }

                if (beforeKey == GamepadKeyType.PaddleM2)
                {
                    if (currentGamepadConfig.MacroM2 != Guid.Empty)
                    {
                        var m2Macro = Mapper.Map<Alnoto.Storage.Domain.Macros.Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM2));
                        await WriteMacroAsync(supportMacroList, 1, FuncM2, m2Macro);
                        await Task.Delay(20);
                    }
                    else
                    {
                        await ClearMacroAsync(1);
                    }
                }

                if (beforeKey == GamepadKeyType.PaddleM3)
                {
                    // The M3 and M4 slots are touched only when the model reports that paddle.
                    // Otherwise the slot is left as the controller has it.
                    bool deviceHasM3 = Alnoto.Shared.Data.DeviceData.Gamepad.SupportedList.FirstOrDefault(d => string.Equals(d.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase))?.HasM3 ?? false;
                    if (deviceHasM3)
                    {
                        if (currentGamepadConfig.MacroM3 != Guid.Empty)
                        {
                            var m3Macro = Mapper.Map<Alnoto.Storage.Domain.Macros.Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM3));
                            await WriteMacroAsync(supportMacroList, 2, FuncM3, m3Macro);
                            await Task.Delay(20);
                        }
                        else
                        {
                            await ClearMacroAsync(2);
                        }
                    }
                }

                if (beforeKey == GamepadKeyType.PaddleM4)
                {
                    bool deviceHasM4 = Alnoto.Shared.Data.DeviceData.Gamepad.SupportedList.FirstOrDefault(d => string.Equals(d.DeviceMode, Device?.DeviceMode, StringComparison.OrdinalIgnoreCase))?.HasM4 ?? false;
                    if (deviceHasM4)
                    {
                        if (currentGamepadConfig.MacroM4 != Guid.Empty)
                        {
                            var m4Macro = Mapper.Map<Alnoto.Storage.Domain.Macros.Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroM4));
                            await WriteMacroAsync(supportMacroList, 3, FuncM4, m4Macro);
                            await Task.Delay(20);
                        }
                        else
                        {
                            await ClearMacroAsync(3);
                        }
                    }
                }

                // On "G50 8K" the ML and MR slots 6 and 7 are skipped entirely, even when a macro
                // id is stored.
                if (beforeKey == GamepadKeyType.ML && !isG508K)
                {
                    if (currentGamepadConfig.MacroML != Guid.Empty)
                    {
                        var mlMacro = Mapper.Map<Alnoto.Storage.Domain.Macros.Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroML));
                        await WriteMacroAsync(supportMacroList, 6, FuncML, mlMacro);
                        await Task.Delay(20);
                    }
                    else
                    {
                        await ClearMacroAsync(6);
                    }
                }

                if (beforeKey == GamepadKeyType.MR && !isG508K)
                {
                    if (currentGamepadConfig.MacroMR != Guid.Empty)
                    {
                        var mrMacro = Mapper.Map<Alnoto.Storage.Domain.Macros.Macro, MacroModel>(MacroStorageService.Get(currentGamepadConfig.MacroMR));
                        await WriteMacroAsync(supportMacroList, 7, FuncMR, mrMacro);
                        await Task.Delay(20);
                    }
                    else
                    {
                        await ClearMacroAsync(7);
                    }
                }
            }

            // The remap table is written after all macro writes, and a 30 ms pause follows before
            // the stick packets.
            await _gamepadDeviceManager.WriteChangeKeyAsync(keyList);
            await Task.Delay(30);

            // The middle dead zone is packed as given and the edge is inverted: LeftRockerMiddle 5
            // with LeftRockerEdge 90 gives MidpointDeadZone 5 and EdgeDeadZone 10. The int cast
            // truncates the edge first, so an edge of 89.7 gives 100 - 89 = 11. Exchange is always
            // 0 in stick packets.
            var leftR = new RockerTriggerDataStruct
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

            var rightR = new RockerTriggerDataStruct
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

            // The advanced path sends the P3/P4 curve through the same rocker command, then sends
            // the normal P1/P2 packet. Both branches therefore end with the same leftR/rightR
            // write.
            if (RockerAdvanced)
            {
                // Custom data is read with argument 10, bit 0x20 of byte 11 is set, and the block
                // is written back. If the read returns null, this flag step is skipped but the
                // P3/P4 writes still run.
                var advancedCustomData = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
                if (advancedCustomData != null)
                {
                    advancedCustomData[11] |= 0x20;
                    await _gamepadDeviceManager.WriteDeviceCustomDataAsync(advancedCustomData);
                }

                // The P3/P4 packets carry the fixed value 104 in both dead zone fields instead of
                // the user's dead zones. Only the curve points and reverse flags come from the
                // settings.
                var leftP34 = new RockerTriggerDataStruct
                {
                    MidpointDeadZone = 104,
                    EdgeDeadZone = 104,
                    X1 = (int)LeftRockerSensitivityP3.X,
                    Y1 = (int)LeftRockerSensitivityP3.Y,
                    X2 = (int)LeftRockerSensitivityP4.X,
                    Y2 = (int)LeftRockerSensitivityP4.Y,
                    XReverse = LeftRockerReverseX ? 1 : 0,
                    YReverse = LeftRockerReverseY ? 1 : 0,
                    Exchange = 0
                };

                var rightP34 = new RockerTriggerDataStruct
                {
                    MidpointDeadZone = 104,
                    EdgeDeadZone = 104,
                    X1 = (int)RightRockerSensitivityP3.X,
                    Y1 = (int)RightRockerSensitivityP3.Y,
                    X2 = (int)RightRockerSensitivityP4.X,
                    Y2 = (int)RightRockerSensitivityP4.Y,
                    XReverse = RightRockerReverseX ? 1 : 0,
                    YReverse = RightRockerReverseY ? 1 : 0,
                    Exchange = 0
                };

                // Each round writes, waits 50 ms, reads back and compares only the four curve
                // coordinates of each side; dead zones and flags are not checked. After 5
                // mismatches the loop stops without any error and the method continues.
                int retry = 0;
                while (retry < 5)
                {
                    await _gamepadDeviceManager.WriteDeviceRockerAsync(leftP34, rightP34);
                    await Task.Delay(50);
                    var readBack = await _gamepadDeviceManager.GetDeviceRockerAsync();
                    if (readBack.HasValue &&
                        readBack.Value.left.X1 == leftP34.X1 && readBack.Value.left.Y1 == leftP34.Y1 && readBack.Value.left.X2 == leftP34.X2 && readBack.Value.left.Y2 == leftP34.Y2 &&
                        readBack.Value.right.X1 == rightP34.X1 && readBack.Value.right.Y1 == rightP34.Y1 && readBack.Value.right.X2 == rightP34.X2 && readBack.Value.right.Y2 == rightP34.Y2)
                    {
                        break;
                    }
                    retry++;
                }

                // Whether or not the check above succeeded, this write sends the user's P1/P2
                // curves and dead zones.
                await _gamepadDeviceManager.WriteDeviceRockerAsync(leftR, rightR);
            }
            else
            {
                await _gamepadDeviceManager.WriteDeviceRockerAsync(leftR, rightR);
            }

            // Trigger dead zones are doubled: LeftTriggerMiddle 5 gives 10, and LeftTriggerEdge 95
            // gives (100 - 95) * 2 = 10. The int cast comes after the multiplication, so a middle
            // of 2.6 gives 5. Exchange comes from the record's TriggerExchange and is the same for
            // both triggers.
            var lt = new RockerTriggerDataStruct
            {
                MidpointDeadZone = (int)(LeftTriggerMiddle * 2),
                EdgeDeadZone = (int)((100 - LeftTriggerEdge) * 2),
                X1 = (int)LeftTriggerSensitivityP1.X,
                Y1 = (int)LeftTriggerSensitivityP1.Y,
                X2 = (int)LeftTriggerSensitivityP2.X,
                Y2 = (int)LeftTriggerSensitivityP2.Y,
                XReverse = 0,
                YReverse = 0,
                Exchange = currentGamepadConfig.TriggerExchange ? 1 : 0
            };

            var rt = new RockerTriggerDataStruct
            {
                MidpointDeadZone = (int)(RightTriggerMiddle * 2),
                EdgeDeadZone = (int)((100 - RightTriggerEdge) * 2),
                X1 = (int)RightTriggerSensitivityP1.X,
                Y1 = (int)RightTriggerSensitivityP1.Y,
                X2 = (int)RightTriggerSensitivityP2.X,
                Y2 = (int)RightTriggerSensitivityP2.Y,
                XReverse = 0,
                YReverse = 0,
                Exchange = currentGamepadConfig.TriggerExchange ? 1 : 0
            };

            // Both triggers are written in one call, after the stick packets.
            await _gamepadDeviceManager.WriteDeviceTriggerAsync(lt, rt);
            var deviceSupportTurbo = await _gamepadDeviceManager.GetDeviceSupportTurboAsync();

            // A null turbo capability reply ends the method here. Turbo, motors, lamps, custom
            // data, the sensor pass and the NeedHardwareSync update are all skipped.
            if (deviceSupportTurbo == null)
                return;

            // The manual list is indexed like SupportManual, and a slot is true only when that
            // key's turbo setting is Manual. Select, Start, L3, R3, the rocker directions and
            // unnamed keys stay false.
            var turboManualList = new bool[deviceSupportTurbo.SupportManual.Length];
            for (int i = 0; i < deviceSupportTurbo.SupportManual.Length; i++)
            {
                switch (deviceSupportTurbo.SupportManual[i])
                {
                    case GamepadKeyType.Select:
                    case GamepadKeyType.Start:
                    case GamepadKeyType.L3:
                    case GamepadKeyType.R3:
                    case GamepadKeyType.RockerDown:
                    case GamepadKeyType.RockerUp:
                    case GamepadKeyType.RockerRight:
                    case GamepadKeyType.RockerLeft:
                        continue;
                    case GamepadKeyType.LT:
                        turboManualList[i] = TurboLT == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.RT:
                        turboManualList[i] = TurboRT == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.LB:
                        turboManualList[i] = TurboLB == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.RB:
                        turboManualList[i] = TurboRB == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.ArrowKeyUp:
                        turboManualList[i] = TurboUp == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.ArrowKeyDown:
                        turboManualList[i] = TurboDown == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.ArrowKeyLeft:
                        turboManualList[i] = TurboLeft == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.ArrowKeyRight:
                        turboManualList[i] = TurboRight == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.A:
                        turboManualList[i] = TurboA == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.B:
                        turboManualList[i] = TurboB == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.X:
                        turboManualList[i] = TurboX == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.Y:
                        turboManualList[i] = TurboY == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.PaddleM1:
                        turboManualList[i] = TurboM1 == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.PaddleM2:
                        turboManualList[i] = TurboM2 == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.PaddleM3:
                        turboManualList[i] = TurboM3 == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.PaddleM4:
                        turboManualList[i] = TurboM4 == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.ML:
                        turboManualList[i] = TurboML == GamepadTurboType.Manual;
                        continue;
                    case GamepadKeyType.MR:
                        turboManualList[i] = TurboMR == GamepadTurboType.Manual;
                        continue;
                    default:
                        continue;
                }
            }

            // Automatic turbo follows the same scheme against SupportAuto. Each key's setting
            // holds one value, so a key is true in at most one of the two lists.
            var turboAutoList = new bool[deviceSupportTurbo.SupportAuto.Length];
            for (int i = 0; i < deviceSupportTurbo.SupportAuto.Length; i++)
            {
                switch (deviceSupportTurbo.SupportAuto[i])
                {
                    case GamepadKeyType.Select:
                    case GamepadKeyType.Start:
                    case GamepadKeyType.L3:
                    case GamepadKeyType.R3:
                    case GamepadKeyType.RockerDown:
                    case GamepadKeyType.RockerUp:
                    case GamepadKeyType.RockerRight:
                    case GamepadKeyType.RockerLeft:
                        continue;
                    case GamepadKeyType.LT:
                        turboAutoList[i] = TurboLT == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.RT:
                        turboAutoList[i] = TurboRT == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.LB:
                        turboAutoList[i] = TurboLB == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.RB:
                        turboAutoList[i] = TurboRB == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.ArrowKeyUp:
                        turboAutoList[i] = TurboUp == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.ArrowKeyDown:
                        turboAutoList[i] = TurboDown == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.ArrowKeyLeft:
                        turboAutoList[i] = TurboLeft == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.ArrowKeyRight:
                        turboAutoList[i] = TurboRight == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.A:
                        turboAutoList[i] = TurboA == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.B:
                        turboAutoList[i] = TurboB == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.X:
                        turboAutoList[i] = TurboX == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.Y:
                        turboAutoList[i] = TurboY == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.PaddleM1:
                        turboAutoList[i] = TurboM1 == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.PaddleM2:
                        turboAutoList[i] = TurboM2 == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.PaddleM3:
                        turboAutoList[i] = TurboM3 == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.PaddleM4:
                        turboAutoList[i] = TurboM4 == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.ML:
                        turboAutoList[i] = TurboML == GamepadTurboType.Automatic;
                        continue;
                    case GamepadKeyType.MR:
                        turboAutoList[i] = TurboMR == GamepadTurboType.Automatic;
                        continue;
                    default:
                        continue;
                }
            }

            // The rate is converted by GamepadHardwareLoader into the speed the packet takes (up
            // to 1000, so it is passed as the int WriteDeviceTurboAsync takes).
            var turboSpeed = GamepadHardwareLoader.ConvertTurboSpeed(TurboRate);
            await _gamepadDeviceManager.WriteDeviceTurboAsync(turboManualList, turboAutoList, turboSpeed);

            // Only motor0 and motor1 carry settings; motor2 and motor3 are always sent as 0.
            // AutoShutdownMinutes travels in the same packet, so it is written together with the
            // vibration levels.
            await _gamepadDeviceManager.WriteDeviceMotorAsync(new DeviceMotorStruct
            {
                motor0 = MotorLevelHelper.ToHardware(LeftMotorLevel),
                motor1 = MotorLevelHelper.ToHardware(RightMotorLevel),
                motor2 = 0,
                motor3 = 0,
                autoShutdownTime = AutoShutdownMinutes
            });

            // Breath speed maps 0–100 onto 0–2048 and truncates: 50 gives 1024, 100 gives 2048,
            // and 1 gives 20. Any nonzero value whose product truncates to 0 is raised to 1, so a
            // nonzero setting never sends 0.
            int breathSpeed = LightBreath == 0 ? 0 : (int)(LightBreath * 2048f / 100f);
            if (LightBreath != 0 && breathSpeed == 0)
                breathSpeed = 1;

            // The breathing mode is LightModeIndex 2 on "F1" and "G50 8K", and 7 on every other
            // model. In any other mode, breathSwitch and breathSpeed are sent as 0.
            bool hasBreathMode = Device?.DeviceMode == "F1" || Device?.DeviceMode == "G50 8K" 
                ? LightModeIndex == 2 
                : LightModeIndex == 7;

            // Brightness maps 0–100 onto 0–255 through Convert.ToInt32, which rounds half to even.
            // So 50 gives 127.5, sent as 128, and 10 gives 25.5, sent as 26.
            var lampLightStruct = new LampLightStruct
            {
                R = LightColor.R,
                G = LightColor.G,
                B = LightColor.B,
                breathSpeed = hasBreathMode ? breathSpeed : 0,
                breathSwitch = hasBreathMode ? 1 : 0,
                brightness = Convert.ToInt32(LightBrightness / 100.0f * 255.0f)
            };

            // The same lamp settings are copied into the first LightCount slots. A count outside
            // 1–4 leaves every slot at its default, while lampLightNumber still reports that
            // count.
            var deviceLampLightStruct = new DeviceLampLightStruct();
            switch (LightCount)
            {
                case 1:
                    deviceLampLightStruct.lampLight0 = lampLightStruct;
                    break;
                case 2:
                    deviceLampLightStruct.lampLight0 = lampLightStruct;
                    deviceLampLightStruct.lampLight1 = lampLightStruct;
                    break;
                case 3:
                    deviceLampLightStruct.lampLight0 = lampLightStruct;
                    deviceLampLightStruct.lampLight1 = lampLightStruct;
                    deviceLampLightStruct.lampLight2 = lampLightStruct;
                    break;
                case 4:
                    deviceLampLightStruct.lampLight0 = lampLightStruct;
                    deviceLampLightStruct.lampLight1 = lampLightStruct;
                    deviceLampLightStruct.lampLight2 = lampLightStruct;
                    deviceLampLightStruct.lampLight3 = lampLightStruct;
                    break;
            }
            deviceLampLightStruct.lampLightNumber = LightCount;
            // The lamp data goes out before custom data is read.
            await _gamepadDeviceManager.WriteDeviceLamplightAsync(deviceLampLightStruct);

            // Custom data is read again here rather than reusing the read from the advanced
            // branch. A null read ends the method before the sensor pass and the sync update.
            var customData = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
            if (customData == null)
                return;

            // Only "G5Pro V2" uses its own builder. Every other model, not just F1, goes through
            // BuildF1CustomData, and the array it fills is what gets written next.
            if (Device.DeviceMode == "G5Pro V2")
                BuildG5ProV2CustomData(customData);
            else
                BuildF1CustomData(customData);

            // The builder's changes reach the controller only through this write.
            await _gamepadDeviceManager.WriteDeviceCustomDataAsync(customData);

            // 传感器摇杆映射：通过写摇杆行程实现，避免直接写传感器产生杂波
            if (Device?.DeviceMode is "G60" or "F1")
            {
                // Both packets use the fixed dead zone values 202 and 102 and the same sensor
                // curve points. Only the reverse flags differ: they come from the left and right
                // stick settings respectively.
                var leftSensorRocker = new RockerTriggerDataStruct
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

                var rightSensorRocker = new RockerTriggerDataStruct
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

                // This is the same check loop as in the advanced path: up to 5 rounds of write, 50
                // ms pause and read-back, comparing curve coordinates only.
                int retry = 0;
                while (retry < 5)
                {
                    await _gamepadDeviceManager.WriteDeviceRockerAsync(leftSensorRocker, rightSensorRocker);
                    await Task.Delay(50);
                    var readBack = await _gamepadDeviceManager.GetDeviceRockerAsync();
                    if (readBack.HasValue &&
                        readBack.Value.left.X1 == leftSensorRocker.X1 && readBack.Value.left.Y1 == leftSensorRocker.Y1 && readBack.Value.left.X2 == leftSensorRocker.X2 && readBack.Value.left.Y2 == leftSensorRocker.Y2 &&
                        readBack.Value.right.X1 == rightSensorRocker.X1 && readBack.Value.right.Y1 == rightSensorRocker.Y1 && readBack.Value.right.X2 == rightSensorRocker.X2 && readBack.Value.right.Y2 == rightSensorRocker.Y2)
                    {
                        break;
                    }
                    retry++;
                }

                // After the sensor packets, the normal stick curves are rebuilt exactly like leftR
                // and rightR. The controller therefore ends with the user's P1/P2 curves and dead
                // zones.
                var leftRCurve = new RockerTriggerDataStruct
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

                var rightRCurve = new RockerTriggerDataStruct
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

                // This final rocker write is not checked by read-back, unlike the two rocker
                // passes before it.
                await _gamepadDeviceManager.WriteDeviceRockerAsync(leftRCurve, rightRCurve);
            }

            // Reached only when no early return fired. The flag is cleared, HardwareSyncTime is
            // stamped with local time, and the record is saved. An apply that stopped early leaves
            // the record still marked for a sync.
            if (currentGamepadConfig.NeedHardwareSync)
            {
                currentGamepadConfig.NeedHardwareSync = false;
                currentGamepadConfig.HardwareSyncTime = DateTime.Now;
                GamepadConfigStorageService.Update(currentGamepadConfig);
            }
        }
    }
}
