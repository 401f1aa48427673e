/*
 * Resets the connected gamepad's buttons to their defaults while a loading overlay is shown. It
 * writes a reset key array to the device, patches the custom data block, then sets every
 * view-model binding back to its default and clears function and macro assignments. The extra
 * buttons M1–M4, ML and MR get different defaults depending on whether the device mode is one of
 * four listed models. After clearing macro slots, it reloads the key map, clears functions again
 * on extra buttons that hold their default codes, and pushes the config a second time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Prism.Navigation;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;
using Alnoto.Messages;
using Alnoto.Shared.Messages;
using Alnoto.Shared.Models.Devices;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Services;

namespace Alnoto.ViewModels.Gamepads;

public partial class GamepadSettingViewModel
{
    /// <summary>
    /// The toolkit generates a ResetGamepadKeyCommand from this method, with the Async suffix
    /// dropped.
    /// </summary>
    [RelayCommand]
    private async Task ResetGamepadKeyAsync()
    {
        // Sent before the try so that the StopLoadingMessage in finally always has a matching
        // start.
        Messenger.Send(new StartLoadingMessage
        {
            Content = LanguageService.L("L.Loading.ResetKeys")
        });
        try
        {
            // When Device is null, deviceMode is null, no comparison matches, and the non-family
            // defaults are used.
            string deviceMode = Device?.DeviceMode;
            bool isF1FamilyReset =
                deviceMode == "F1" ||
                deviceMode == "G50 8K" ||
                deviceMode == "G60" ||
                deviceMode == "G3 Ultra 8K";

            // Produces one byte per entry in BeforeKeyCollection, chosen only by its position.
            // Every byte is zero except indexes 16 to 21, which get fixed codes for the four
            // models. For example, 22 entries on a G60 give 16 zeros, then 0x0B, 0x0C, 0x5D, 0x5E,
            // 0x5D, 0x5E. With 16 or fewer entries, every byte is zero.
            byte[] resetKeyData = BeforeKeyCollection.Select((key, index) => index switch
            {
                // M1 ~ M4
                16 => isF1FamilyReset ? (byte)GamepadKeyType.RockerKeyL : (byte)0,
                17 => isF1FamilyReset ? (byte)GamepadKeyType.RockerKeyR : (byte)0,
                18 => isF1FamilyReset ? (byte)GamepadKeyType.Minus : (byte)0,
                19 => isF1FamilyReset ? (byte)GamepadKeyType.Plus : (byte)0,
                // ML / MR
                20 => isF1FamilyReset ? (byte)GamepadKeyType.Minus : (byte)0,
                21 => isF1FamilyReset ? (byte)GamepadKeyType.Plus : (byte)0,
                _ => (byte)0
            }).ToArray();

            await _gamepadDeviceManager.WriteChangeKeyAsync(resetKeyData);

            RockerCursorType = 0;
            KeyDebounceMs = 0;
            // When the read returns null, the whole patch is skipped. Index 2 is always zeroed,
            // but index 9 is zeroed only for F1 and G50 8K, not for G60 or G3 Ultra 8K.
            byte[] customData = await _gamepadDeviceManager.GetDeviceCustomDataAsync(10);
            if (customData != null)
            {
                customData[2] = 0;
                if (Device?.DeviceMode == "F1" || Device?.DeviceMode == "G50 8K")
                {
                    customData[9] = 0;
                }
                await _gamepadDeviceManager.WriteDeviceCustomDataAsync(customData);
            }

            // A chained assignment that sets all 24 function slots to None.
            FuncDown =
            FuncLeft =
            FuncRight =
            FuncUp =
            FuncA =
            FuncB =
            FuncX =
            FuncY =
            FuncLT =
            FuncRT =
            FuncLB =
            FuncRB =
            FuncM1 =
            FuncM2 =
            FuncM3 =
            FuncM4 =
            FuncML =
            FuncMR =
            FuncSelect =
            FuncStart =
            FuncMinus =
            FuncPlus =
            FuncL3 =
            FuncR3 = GamepadFuncType.None;

            GamepadKeyA = GamepadKeyType.A;
            GamepadKeyB = GamepadKeyType.B;
            GamepadKeyX = GamepadKeyType.X;
            GamepadKeyY = GamepadKeyType.Y;
            GamepadKeyLB = GamepadKeyType.L1;
            GamepadKeyRB = GamepadKeyType.R1;
            GamepadKeyLT = GamepadKeyType.L2;
            GamepadKeyRT = GamepadKeyType.R2;
            GamepadKeyDown = GamepadKeyType.RockerD;
            GamepadKeyUp = GamepadKeyType.RockerU;
            GamepadKeyRight = GamepadKeyType.RockerR;
            GamepadKeyLeft = GamepadKeyType.RockerL;
            GamepadKeyL3 = GamepadKeyType.RockerKeyL;
            GamepadKeyR3 = GamepadKeyType.RockerKeyR;
            // Minus keeps its own key when the collection has no SELECT; Plus likewise with START.
            GamepadKeyMinus = BeforeKeyCollection.Contains(GamepadKeyType.SELECT) ? GamepadKeyType.SELECT : GamepadKeyType.Minus;
            GamepadKeySelect = GamepadKeyType.SELECT;
            GamepadKeyStart = GamepadKeyType.START;
            GamepadKeyPlus = BeforeKeyCollection.Contains(GamepadKeyType.START) ? GamepadKeyType.START : GamepadKeyType.Plus;

            // Repeats the four-model test. The Has flags leave buttons the device lacks untouched.
            if (Device?.DeviceMode == "F1" ||
                Device?.DeviceMode == "G50 8K" ||
                Device?.DeviceMode == "G60" ||
                Device?.DeviceMode == "G3 Ultra 8K")
            {
                if (HasM1) GamepadKeyM1 = GamepadKeyType.RockerKeyL;
                if (HasM2) GamepadKeyM2 = GamepadKeyType.RockerKeyR;
                if (HasM3) GamepadKeyM3 = GamepadKeyType.Minus;
                if (HasM4) GamepadKeyM4 = GamepadKeyType.Plus;

                if (HasML) GamepadKeyML = GamepadKeyType.Minus;
                if (HasMR) GamepadKeyMR = GamepadKeyType.Plus;
            }
            else
            {
                if (HasM1) GamepadKeyM1 = GamepadKeyType.M13;
                if (HasM2) GamepadKeyM2 = GamepadKeyType.M14;
                if (HasM3) GamepadKeyM3 = GamepadKeyType.M15;
                if (HasM4) GamepadKeyM4 = GamepadKeyType.M16;
                if (HasML) GamepadKeyML = GamepadKeyType.M7;
                if (HasMR) GamepadKeyMR = GamepadKeyType.M8;
            }

            // Macro bindings are cleared only on buttons the device has.
            if (HasM1) MacroM1 = null;
            if (HasM2) MacroM2 = null;
            if (HasM3) MacroM3 = null;
            if (HasM4) MacroM4 = null;
            if (HasML) MacroML = null;
            if (HasMR) MacroMR = null;

            // Pushes the default bindings before the macros are cleared and the key map is
            // reloaded.
            UpdateGamepadConfig();

            var macroList = await _gamepadDeviceManager.GetDeviceSupportMacroListAsync();
            if (macroList != null)
            {
                // Clears slots 0 to 7 whatever the list holds; only a null list skips this.
                for (int i = 0; i < 8; i++)
                {
                    await ClearMacroAsync((byte)i);
                }
            }

            // After the reload, any extra button that still holds its non-family default code has
            // its function cleared again before the second push.
            await LoadKeyMapAsync();

            if (GamepadKeyM1 == GamepadKeyType.M13) FuncM1 = GamepadFuncType.None;
            if (GamepadKeyM2 == GamepadKeyType.M14) FuncM2 = GamepadFuncType.None;
            if (GamepadKeyM3 == GamepadKeyType.M15) FuncM3 = GamepadFuncType.None;
            if (GamepadKeyM4 == GamepadKeyType.M16) FuncM4 = GamepadFuncType.None;
            if (GamepadKeyML == GamepadKeyType.M7) FuncML = GamepadFuncType.None;
            if (GamepadKeyMR == GamepadKeyType.M8) FuncMR = GamepadFuncType.None;

            UpdateGamepadConfig();
        }
        finally
        {
            // Runs even when a device call throws, so the overlay is always dismissed.
            Messenger.Send(new StopLoadingMessage());
        }
    }
}
