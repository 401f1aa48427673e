/*
 * Moves single profiles between local storage and the signed-in account: an upload sends the
 * profile's metadata and its device settings and stamps the local record as synced, a download
 * writes the cloud copy into the local records. The sync screen calls the two transfer methods,
 * which throw when a step fails. SyncService also keeps the account in step with the profile
 * screens: UploadConfigMessage uploads the named profile, or with no ConfigId every local profile
 * changed since its CloudSyncTime; RemoveConfigMessage removes the profile and its device configs
 * from the account. Signed out (Application.Current.Properties["LoggedIn"] not true), it ignores
 * both messages, and failures while handling them are dropped.
 */
using System.Windows;
using Alnoto.HttpApi.Contracts.Configs;
using Alnoto.Messages;
using Alnoto.Shared.Messages.Configs;
using Alnoto.Shared.Services;
using Alnoto.Storage.Contracts.Configs;
using Alnoto.Storage.Domain.Configs;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;

namespace Alnoto.Services;

public class SyncService : IRecipient<UploadConfigMessage>, IRecipient<RemoveConfigMessage>
{
    private readonly IConfigApiService _configApiService;
    private readonly IConfigStorageService _configStorageService;
    private readonly IGamepadConfigStorageService _gamepadConfigStorageService;
    private readonly IKeyboardConfigStorageService _keyboardConfigStorageService;
    private readonly IMouseConfigStorageService _mouseConfigStorageService;
    private readonly ILanguageService _languageService;

    public SyncService(
        IConfigApiService configApiService,
        IConfigStorageService configStorageService,
        IGamepadConfigStorageService gamepadConfigStorageService,
        IKeyboardConfigStorageService keyboardConfigStorageService,
        IMouseConfigStorageService mouseConfigStorageService,
        ILanguageService languageService)
    {
        _configApiService = configApiService;
        _configStorageService = configStorageService;
        _gamepadConfigStorageService = gamepadConfigStorageService;
        _keyboardConfigStorageService = keyboardConfigStorageService;
        _mouseConfigStorageService = mouseConfigStorageService;
        _languageService = languageService;

        WeakReferenceMessenger.Default.Register<UploadConfigMessage>(this);
        WeakReferenceMessenger.Default.Register<RemoveConfigMessage>(this);
    }

    private static bool IsLoggedIn => Application.Current.Properties["LoggedIn"] is true;

    /// <summary>
    /// Uploads the local profile with this id; false when there is none. autoSwitch is taken as
    /// the callers pass it, but nothing in the program says what it would switch, so it changes
    /// nothing here.
    /// </summary>
    public async Task<bool> UploadSingleConfigToCloudAsync(Guid id, bool autoSwitch)
    {
        var config = _configStorageService.Get(id);
        if (config == null)
        {
            return false;
        }
        await UploadConfigToCloudDirectAsync(config);
        return true;
    }

    /// <summary>
    /// Downloads the account's profile with this id into local storage; autoSwitch as for upload.
    /// </summary>
    public async Task<bool> DownloadSingleConfigFromCloudAsync(Guid id, bool autoSwitch)
    {
        await DownloadConfigFromCloudDirectAsync(id);
        return true;
    }

    public void Receive(UploadConfigMessage message)
    {
        _ = UploadChangedConfigsAsync(message.ConfigId);
    }

    public void Receive(RemoveConfigMessage message)
    {
        _ = RemoveConfigFromCloudAsync(message.ConfigId);
    }

    /// <summary>
    /// Uploads the given profile, or with no id each local profile never uploaded or modified
    /// since its last upload; one that fails does not stop the others.
    /// </summary>
    private async Task UploadChangedConfigsAsync(Guid? configId)
    {
        if (!IsLoggedIn)
        {
            return;
        }

        var ids = configId.HasValue
            ? new List<Guid> { configId.Value }
            : _configStorageService.GetList()
                .Where(c => c.CloudSyncTime == null || c.LastModificationTime > c.CloudSyncTime)
                .Select(c => c.Id)
                .ToList();
        foreach (var id in ids)
        {
            try
            {
                await UploadSingleConfigToCloudAsync(id, autoSwitch: false);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Removes the profile and the device configs the account holds for it (listed from the
    /// account, since the local device config ids are not the cloud ones).
    /// </summary>
    private async Task RemoveConfigFromCloudAsync(Guid configId)
    {
        if (!IsLoggedIn)
        {
            return;
        }

        try
        {
            await _configApiService.RemoveUserConfigAsync(new RemoveUserConfigInput { UserConfigId = configId });
            var deviceConfigsResult = await _configApiService.GetDeviceConfigsAsync(configId);
            foreach (var deviceConfig in deviceConfigsResult?.Data ?? new List<DeviceConfigDto>())
            {
                await _configApiService.RemoveDeviceConfigAsync(new RemoveDeviceConfigInput { DeviceConfigId = deviceConfig.DeviceId });
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// 上传单个配置到云端（ConfigStorageService 版）（直接调用）
    /// </summary>
    /// <param name="config">配置对象</param>
    private async Task UploadConfigToCloudDirectAsync(Config config)
    {
        // Upload runs in four steps. First it serializes the kind-specific settings. Then it
        // uploads the profile metadata. Next it picks a device-config id in this order: the id
        // stored locally, then one found on the server, then a new Guid. Finally it uploads
        // the settings and stores both the returned id and the sync stamps locally. Each
        // failed step throws, so later steps never run after an error.
        string configData = null;
        string deviceId = null;

        // Only the first kind-specific record whose ConfigId matches is used. Any other
        // ConfigKind, or a missing record, leaves configData null and is caught by the check
        // below.
        switch (config.ConfigKind)
        {
            case ConfigKind.Gamepad:
                var gamepadConfig = _gamepadConfigStorageService.Find(g => g.ConfigId == config.Id);
                if (gamepadConfig != null)
                {
                    configData = JsonConvert.SerializeObject(gamepadConfig);
                    deviceId = gamepadConfig.DeviceId;
                }
                break;

            case ConfigKind.Keyboard:
                var keyboardConfig = _keyboardConfigStorageService.Find(k => k.ConfigId == config.Id);
                if (keyboardConfig != null)
                {
                    configData = JsonConvert.SerializeObject(keyboardConfig);
                    deviceId = keyboardConfig.DeviceId;
                }
                break;

            case ConfigKind.Mouse:
                var mouseConfig = _mouseConfigStorageService.Find(m => m.ConfigId == config.Id);
                if (mouseConfig != null)
                {
                    configData = JsonConvert.SerializeObject(mouseConfig);
                    deviceId = mouseConfig.DeviceId;
                }
                break;
        }

        // Without serialized settings there is nothing to upload, so the method stops before
        // making any API call.
        if (string.IsNullOrEmpty(configData))
        {
            throw new Exception(_languageService.L("L.ConfigSync.DeviceConfigNotFound"));
        }

        // ConfigType is the enum value plus one. For example, if Gamepad is enum value 0, it
        // is sent as 1. MergeConfigs and the download path subtract one to map it back, so all
        // three places must stay in step.
        var uploadInput = new UploadUserConfigInput
        {
            ConfigId = config.Id,
            ConfigName = config.ConfigName,
            ConfigType = (int)config.ConfigKind + 1, // 转换为1-Gamepad, 2-Keyboard, 3-Mouse
            ConfigDevice = config.DeviceModel,
        };


        // 1. 上传用户工程配置
        var userConfigResult = await _configApiService.UploadUserConfigAsync(uploadInput);
        // Success means Code is 0 or 200. A null result makes both comparisons compare null
        // with an int, which is true, so it throws with the fallback message.
        if (userConfigResult?.Code != 0 && userConfigResult?.Code != 200)
        {
            throw new Exception($"用户配置上传失败: {userConfigResult?.Message ?? "未知错误"}");
        }


        // 2. 检查是否已有设备配置记录
        Guid deviceConfigId = Guid.Empty;
        // Step 2 first tries the cloud id saved on the local kind-specific record from an
        // earlier upload.
        switch (config.ConfigKind)
        {
            case ConfigKind.Gamepad:
                var gamepadConfigToUpdate = _gamepadConfigStorageService
                    .Find(g => g.ConfigId == config.Id);
                // A null id and Guid.Empty are both treated as having no saved cloud record.
                if (gamepadConfigToUpdate != null && gamepadConfigToUpdate.CloudDeviceConfigId != null && gamepadConfigToUpdate.CloudDeviceConfigId != Guid.Empty)
                {
                    deviceConfigId = gamepadConfigToUpdate.CloudDeviceConfigId.Value;
                }
                break;

            case ConfigKind.Keyboard:
                var keyboardConfigToUpdate = _keyboardConfigStorageService
                    .Find(k => k.ConfigId == config.Id);
                if (keyboardConfigToUpdate != null && keyboardConfigToUpdate.CloudDeviceConfigId != null && keyboardConfigToUpdate.CloudDeviceConfigId != Guid.Empty)
                {
                    deviceConfigId = keyboardConfigToUpdate.CloudDeviceConfigId.Value;
                }
                break;

            case ConfigKind.Mouse:
                var mouseConfigToUpdate = _mouseConfigStorageService
                    .Find(m => m.ConfigId == config.Id);
                if (mouseConfigToUpdate != null && mouseConfigToUpdate.CloudDeviceConfigId != null && mouseConfigToUpdate.CloudDeviceConfigId != Guid.Empty)
                {
                    deviceConfigId = mouseConfigToUpdate.CloudDeviceConfigId.Value;
                }
                break;
        }

        // 如果没有现有记录，尝试查询
        if (deviceConfigId == Guid.Empty)
        {
            // Asks the server for device configs of this profile. Only Code 0 is accepted
            // here, and the DeviceId of the first matching entry becomes the id to reuse.
            var deviceConfigsResult = await _configApiService.GetDeviceConfigsAsync(config.Id);
            if (deviceConfigsResult?.Code == 0 && deviceConfigsResult.Data != null)
            {
                var existing = deviceConfigsResult.Data.FirstOrDefault(d => d.ConfigId == config.Id);
                if (existing != null && existing.DeviceId != Guid.Empty)
                {
                    deviceConfigId = existing.DeviceId;
                }
            }
        }

        // 如果还是没有记录，生成新ID
        if (deviceConfigId == Guid.Empty)
        {
            // A fresh id is used only when neither the local record nor the server gave one.
            deviceConfigId = Guid.NewGuid();
        }


        // 3. 上传设备配置数据
        var deviceUploadInput = new UploadDeviceConfigInput
        {
            ConfigId = config.Id,
            DeviceId = deviceConfigId,
            DeviceName = deviceId ?? config.DeviceModel,
            ConfigData = configData
        };

        // 验证必填字段
        if (deviceUploadInput.ConfigId == Guid.Empty)
        {
            // Checked before the second API call, so an empty profile id never reaches the
            // device upload.
            throw new Exception("ConfigId 不能为空");
        }

        if (string.IsNullOrEmpty(deviceUploadInput.ConfigData))
        {
            throw new Exception("ConfigData 不能为空");
        }

        // Uses the same 0-or-200 success rule as the metadata upload, and throws with the
        // server message or the fallback text.
        var deviceConfigResult = await _configApiService.UploadDeviceConfigAsync(deviceUploadInput);
        if (deviceConfigResult?.Code != 0 && deviceConfigResult?.Code != 200)
        {
            throw new Exception($"设备配置上传失败: {deviceConfigResult?.Message ?? "未知错误"}");
        }


        // 4. 更新配置的CloudDeviceConfigId
        if (deviceConfigResult?.Data != null)
        {
            // The id returned by the server overwrites the local one, so the next upload finds
            // it in step 2 and skips the server query. A null Data skips this step.
            switch (config.ConfigKind)
            {
                case ConfigKind.Gamepad:
                    var gamepadConfigToUpdate = _gamepadConfigStorageService
                       .Find(g => g.ConfigId == config.Id);
                    if (gamepadConfigToUpdate != null)
                    {
                        gamepadConfigToUpdate.CloudDeviceConfigId = deviceConfigResult.Data.DeviceId;
                        _gamepadConfigStorageService.Update(gamepadConfigToUpdate);
                    }
                    break;

                case ConfigKind.Keyboard:
                    var keyboardConfigToUpdate = _keyboardConfigStorageService
                        .Find(k => k.ConfigId == config.Id);
                    if (keyboardConfigToUpdate != null)
                    {
                        keyboardConfigToUpdate.CloudDeviceConfigId = deviceConfigResult.Data.DeviceId;
                        _keyboardConfigStorageService.Update(keyboardConfigToUpdate);
                    }
                    break;

                case ConfigKind.Mouse:
                    var mouseConfigToUpdate = _mouseConfigStorageService
                        .Find(m => m.ConfigId == config.Id);
                    if (mouseConfigToUpdate != null)
                    {
                        mouseConfigToUpdate.CloudDeviceConfigId = deviceConfigResult.Data.DeviceId;
                        _mouseConfigStorageService.Update(mouseConfigToUpdate);
                    }
                    break;
            }
        }

        // 更新本地配置的云端同步信息
        config.CloudSyncTime = DateTime.Now;
        // CloudVersion takes the server's modification time for the metadata. If the metadata
        // response had null Data, it becomes null.
        config.CloudVersion = userConfigResult.Data?.LastModificationTime;
        config.LastModificationTime = userConfigResult.Data?.LastModificationTime ?? config.LastModificationTime;
        // Clearing the flag and saving the record marks this profile as matching the cloud
        // copy.
        config.NeedCloudSync = false;
        _configStorageService.Update(config);
    }

    /// <summary>
    /// 从云端下载单个配置（直接调用）
    /// </summary>
    /// <param name="configId">配置ID</param>
    private async Task DownloadConfigFromCloudDirectAsync(Guid configId)
    {
        // 获取用户配置
        var userConfigsResult = await _configApiService.GetUserConfigsAsync();
        // Only Code 0 is accepted. A null response makes the first comparison true, so the OR
        // short-circuits before Data is read, and the method throws.
        if (userConfigsResult?.Code != 0 || userConfigsResult.Data == null)
        {
            throw new Exception(_languageService.L("L.ConfigSync.CloudListFailed"));
        }

        // The cloud list is searched by ConfigId. An id that is no longer on the server ends
        // the download with a not-found error.
        var cloudUserConfig = userConfigsResult.Data.FirstOrDefault(c => c.ConfigId == configId);
        if (cloudUserConfig == null)
        {
            throw new Exception(_languageService.L("L.ConfigSync.CloudConfigNotFound"));
        }

        // 获取设备配置
        var deviceConfigsResult = await _configApiService.GetDeviceConfigsAsync();
        // All device configs are fetched and filtered here by ConfigId. A failed response
        // becomes an empty list, which leads to the not-found error below.
        var deviceConfigs = deviceConfigsResult?.Code == 0 && deviceConfigsResult.Data != null
            ? deviceConfigsResult.Data
            : new List<DeviceConfigDto>();
        var cloudDeviceConfig = deviceConfigs.FirstOrDefault(d => d.ConfigId == configId);

        if (cloudDeviceConfig == null || string.IsNullOrEmpty(cloudDeviceConfig.ConfigData))
        {
            throw new Exception(_languageService.L("L.ConfigSync.CloudDeviceConfigNotFound"));
        }

        // 反序列化配置数据
        var configKind = (ConfigKind)(cloudUserConfig.ConfigType - 1);
        object configData = null;

        // ConfigType minus one gives the enum value, the reverse of the upload mapping. A type
        // that matches none of the three cases leaves configData null, which is caught below.
        switch (configKind)
        {
            case ConfigKind.Gamepad:
                configData = JsonConvert.DeserializeObject<GamepadConfig>(cloudDeviceConfig.ConfigData);
                break;
            case ConfigKind.Keyboard:
                configData = JsonConvert.DeserializeObject<KeyboardConfig>(cloudDeviceConfig.ConfigData);
                break;
            case ConfigKind.Mouse:
                configData = JsonConvert.DeserializeObject<MouseConfig>(cloudDeviceConfig.ConfigData);
                break;
        }

        // Also covers JSON that deserializes to null, so nothing is written locally unless the
        // settings were parsed.
        if (configData == null)
        {
            throw new Exception(_languageService.L("L.ConfigSync.DeserializeFailed"));
        }

        // 更新本地 Config 元信息
        var localConfig = _configStorageService.Get(configId);
        // A missing metadata record is created from the cloud values. An existing one is
        // updated in place, keeping its ConfigKind, DeviceModel and CreationTime while taking
        // the cloud name and times.
        if (localConfig == null)
        {
            localConfig = new Config
            {
                Id = cloudUserConfig.ConfigId,
                ConfigName = cloudUserConfig.ConfigName,
                ConfigKind = configKind,
                DeviceModel = cloudUserConfig.ConfigDevice,
                CreationTime = cloudUserConfig.CreationTime,
                LastModificationTime = cloudUserConfig.LastModificationTime,
                Source = ConfigSource.Cloud,
                CloudSyncTime = DateTime.Now,
                CloudVersion = cloudUserConfig.LastModificationTime,
                NeedCloudSync = false,
            };
            _configStorageService.Create(localConfig);
        }
        else
        {
            localConfig.ConfigName = cloudUserConfig.ConfigName;
            localConfig.LastModificationTime = cloudUserConfig.LastModificationTime;
            localConfig.Source = ConfigSource.Cloud;
            localConfig.CloudSyncTime = DateTime.Now;
            localConfig.CloudVersion = cloudUserConfig.LastModificationTime;
            localConfig.NeedCloudSync = false;
            _configStorageService.Update(localConfig);
        }

        // The downloaded settings are tied to this profile's id and its cloud device-config
        // id. When a record already exists, its Id is copied over, so Update replaces that row
        // instead of adding a second record for the same profile.
        switch (configKind)
        {
            case ConfigKind.Gamepad:
                var gamepadConfig = configData as GamepadConfig;
                if (gamepadConfig != null)
                {
                    gamepadConfig.ConfigId = configId;
                    // Only gamepad settings are marked here as still needing to be written to
                    // hardware.
                    gamepadConfig.NeedHardwareSync = true;
                    gamepadConfig.CloudDeviceConfigId = cloudDeviceConfig.DeviceId;

                    var existingConfig = _gamepadConfigStorageService.Find(g => g.ConfigId == configId);
                    if (existingConfig == null)
                    {
                        _gamepadConfigStorageService.Create(gamepadConfig);
                    }
                    else
                    {
                        gamepadConfig.Id = existingConfig.Id;
                        // The existing cloud id is kept only when the downloaded value is
                        // null.
                        if (existingConfig.CloudDeviceConfigId != null && gamepadConfig.CloudDeviceConfigId == null)
                        {
                            gamepadConfig.CloudDeviceConfigId = existingConfig.CloudDeviceConfigId;
                        }
                        _gamepadConfigStorageService.Update(gamepadConfig);
                    }
                }
                break;

            case ConfigKind.Keyboard:
                var keyboardConfig = configData as KeyboardConfig;
                if (keyboardConfig != null)
                {
                    keyboardConfig.ConfigId = configId;
                    keyboardConfig.CloudDeviceConfigId = cloudDeviceConfig.DeviceId;

                    var existingConfig = _keyboardConfigStorageService.Find(k => k.ConfigId == configId);
                    if (existingConfig == null)
                    {
                        _keyboardConfigStorageService.Create(keyboardConfig);
                    }
                    else
                    {
                        keyboardConfig.Id = existingConfig.Id;
                        if (existingConfig.CloudDeviceConfigId != null && keyboardConfig.CloudDeviceConfigId == null)
                        {
                            keyboardConfig.CloudDeviceConfigId = existingConfig.CloudDeviceConfigId;
                        }
                        _keyboardConfigStorageService.Update(keyboardConfig);
                    }
                }
                break;

            case ConfigKind.Mouse:
                var mouseConfig = configData as MouseConfig;
                if (mouseConfig != null)
                {
                    mouseConfig.ConfigId = configId;
                    mouseConfig.CloudDeviceConfigId = cloudDeviceConfig.DeviceId;

                    var existingConfig = _mouseConfigStorageService.Find(m => m.ConfigId == configId);
                    if (existingConfig == null)
                    {
                        _mouseConfigStorageService.Create(mouseConfig);
                    }
                    else
                    {
                        mouseConfig.Id = existingConfig.Id;
                        if (existingConfig.CloudDeviceConfigId != null && mouseConfig.CloudDeviceConfigId == null)
                        {
                            mouseConfig.CloudDeviceConfigId = existingConfig.CloudDeviceConfigId;
                        }
                        _mouseConfigStorageService.Update(mouseConfig);
                    }
                }
                break;
        }
    }
}
