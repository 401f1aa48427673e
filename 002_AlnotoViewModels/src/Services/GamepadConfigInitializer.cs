/*
 * Fills a gamepad profile from the pad itself: InitializeFromHardwareAsync reads the pad's current
 * settings into the view model through GamepadHardwareLoader's Load methods and the button map
 * through GamepadConfigHelper.LoadSentKeysAsync (the first profile of a pad), ResetToFactoryAsync
 * first resets the pad to its factory settings (ResetHardwareAsync), empties the profile's stored
 * record and then does the same. Either way the view model's update callback stores the values as
 * the profile's GamepadConfig, which is then marked as matching the pad.
 */
using Alnoto.Infrastructure.Manager;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;

namespace Alnoto.Services;

public static class GamepadConfigInitializer
{
    public static async Task InitializeFromHardwareAsync(IGamepadFullAware vm, GamepadDeviceManager manager,
        IGamepadHardwareLoader loader, IGamepadConfigStorageService storage, Func<GamepadConfig> updateGamepadConfig)
    {
        await loader.LoadKeyMapAsync(vm, manager);
        await GamepadConfigHelper.LoadSentKeysAsync(vm, manager);
        await loader.LoadTurboAsync(vm, manager);
        await loader.LoadMotorAsync(vm, manager);
        await loader.LoadLightAsync(vm, manager);
        await loader.LoadRockerAsync(vm, manager);
        await loader.LoadTriggerAsync(vm, manager);
        await loader.LoadSensorAsync(vm, manager);

        // Read from the pad, so the stored record needs no write back to it.
        var config = updateGamepadConfig();
        config.NeedHardwareSync = false;
        config.HardwareSyncTime = DateTime.Now;
        storage.Update(config);
    }

    /// <summary>
    /// Resets the pad, empties the profile's stored record for it down to its Id, ConfigId,
    /// DeviceId and CloudDeviceConfigId (so no value from before the reset stays stored) and stores
    /// the pad's factory values read back.
    /// </summary>
    public static async Task ResetToFactoryAsync(IGamepadFullAware vm, Guid configId, GamepadDeviceManager manager,
        IGamepadHardwareLoader loader, IGamepadConfigStorageService storage, Func<GamepadConfig> updateGamepadConfig)
    {
        await loader.ResetHardwareAsync(manager);
        var old = GamepadConfigHelper.FindGamepadConfig(storage, configId, ((IKeyMapAware)vm).Device.DeviceMode);
        if (old != null)
            storage.Update(new GamepadConfig { Id = old.Id, ConfigId = old.ConfigId, DeviceId = old.DeviceId, CloudDeviceConfigId = old.CloudDeviceConfigId });
        await InitializeFromHardwareAsync(vm, manager, loader, storage, updateGamepadConfig);
    }
}
