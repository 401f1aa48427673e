/*
 * ConfigApiService against the cloud stand-in, signed in as a fresh user per test: each upload,
 * list and removal, and the device list leaving out empty filters.
 */
using Alnoto.HttpApi.Contracts.Configs;
using Alnoto.HttpApi.Services.Configs;
using Alnoto.HttpApi.Services.Profiles;

namespace Alnoto.Tests.HttpApi;

public class ConfigApiServiceTests(CloudServerFixture server) : IClassFixture<CloudServerFixture>
{
    /// <summary>
    /// Registers a brand-new user on the shared server for every call, so each test's lists hold
    /// only its own uploads. The token is added through the profile service on the same RestClient
    /// that the returned config service then sends its requests with.
    /// </summary>
    private async Task<ConfigApiService> SignedIn()
    {
        var client = server.Client();
        var profile = new ProfileApiService(client);
        profile.AddToken((await server.Register(profile)).Token);
        return new ConfigApiService(client);
    }

    /// <summary>
    /// Each call gets a fresh ConfigId, so two uploads never collide. The default name "FPS" and
    /// device "G60" are what the upload test reads back.
    /// </summary>
    private static UploadUserConfigInput UserConfig(string name = "FPS") =>
        new() { ConfigId = Guid.NewGuid(), ConfigName = name, ConfigType = 1, ConfigDevice = "G60" };

    /// <summary>
    /// DeviceId is new per call, and ConfigData is a small JSON text that the upload test expects
    /// back unchanged. The device defaults to "G60", the filter value used below.
    /// </summary>
    private static UploadDeviceConfigInput DeviceConfig(Guid configId, string device = "G60") =>
        new() { DeviceId = Guid.NewGuid(), ConfigId = configId, DeviceName = device, ConfigData = "{\"turbo\":1}" };

    [Fact]
    public async Task UploadUserConfig_ReturnsStoredConfig()
    {
        var api = await SignedIn();
        var input = UserConfig();

        var result = await api.UploadUserConfigAsync(input);

        Assert.Equal(0, result.Code);
        Assert.Equal(input.ConfigId, result.Data.ConfigId);
        Assert.Equal("FPS", result.Data.ConfigName);
        Assert.Equal("G60", result.Data.ConfigDevice);
        // The server sets the modification time, so the test only checks that it is not the
        // default value.
        Assert.NotEqual(default, result.Data.LastModificationTime);
    }

    [Fact]
    public async Task GetUserConfigs_ListsCallersConfigs()
    {
        var api = await SignedIn();
        var input = UserConfig("Racing");
        await api.UploadUserConfigAsync(input);

        var result = await api.GetUserConfigsAsync();

        Assert.Equal(0, result.Code);
        // Single holds because SignedIn gave this test its own user, who has exactly one upload.
        var config = Assert.Single(result.Data);
        Assert.Equal(input.ConfigId, config.ConfigId);
        Assert.Equal("Racing", config.ConfigName);
    }

    [Fact]
    public async Task RemoveUserConfig_RemovesIt()
    {
        var api = await SignedIn();
        var input = UserConfig();
        await api.UploadUserConfigAsync(input);

        var result = await api.RemoveUserConfigAsync(new RemoveUserConfigInput { UserConfigId = input.ConfigId });

        Assert.Equal(0, result.Code);
        // The list is read again after removal to show the entry is gone, not just that the call
        // returned Code 0.
        Assert.Empty((await api.GetUserConfigsAsync()).Data);
    }

    [Fact]
    public async Task UploadDeviceConfig_ReturnsStoredConfig()
    {
        var api = await SignedIn();
        var input = DeviceConfig(Guid.NewGuid());

        var result = await api.UploadDeviceConfigAsync(input);

        Assert.Equal(0, result.Code);
        Assert.Equal(input.DeviceId, result.Data.DeviceId);
        Assert.Equal(input.ConfigId, result.Data.ConfigId);
        Assert.Equal("G60", result.Data.DeviceName);
        Assert.Equal(input.ConfigData, result.Data.ConfigData);
    }

    [Fact]
    public async Task GetDeviceConfigs_FiltersByConfigAndDevice()
    {
        var api = await SignedIn();
        var configId = Guid.NewGuid();
        // There are three uploads. This one matches both filters, the second shares the ConfigId
        // but names device "F1", and the third has device "G60" under another ConfigId, so only
        // this one must come back.
        var wanted = DeviceConfig(configId);
        await api.UploadDeviceConfigAsync(wanted);
        await api.UploadDeviceConfigAsync(DeviceConfig(configId, "F1"));
        await api.UploadDeviceConfigAsync(DeviceConfig(Guid.NewGuid()));

        var result = await api.GetDeviceConfigsAsync(configId, "G60");

        Assert.Equal(0, result.Code);
        Assert.Equal(wanted.DeviceId, Assert.Single(result.Data).DeviceId);
    }

    [Fact]
    public async Task GetDeviceConfigs_EmptyFilters_AreLeftOut()
    {
        var api = await SignedIn();
        await api.UploadDeviceConfigAsync(DeviceConfig(Guid.NewGuid()));
        await api.UploadDeviceConfigAsync(DeviceConfig(Guid.NewGuid(), "F1"));

        // Guid.Empty and an empty device name are left out of the query, so no filter applies.
        // Both of this user's device configs are listed, although they differ in config and
        // device.
        var result = await api.GetDeviceConfigsAsync(Guid.Empty, "");

        Assert.Equal(0, result.Code);
        Assert.Equal(2, result.Data.Count);
    }

    [Fact]
    public async Task RemoveDeviceConfig_RemovesIt()
    {
        var api = await SignedIn();
        var input = DeviceConfig(Guid.NewGuid());
        await api.UploadDeviceConfigAsync(input);

        // A device config is removed by the DeviceId it was uploaded with, and the unfiltered list
        // afterwards must be empty.
        var result = await api.RemoveDeviceConfigAsync(new RemoveDeviceConfigInput { DeviceConfigId = input.DeviceId });

        Assert.Equal(0, result.Code);
        Assert.Empty((await api.GetDeviceConfigsAsync()).Data);
    }
}
