/*
 * ClientUpdateApiService and FirmwareUpdateApiService against the cloud stand-in, which answers
 * from its releases.json.
 */
using Alnoto.HttpApi.Services.Updates;

namespace Alnoto.Tests.HttpApi;

public class UpdateApiServiceTests(CloudServerFixture server) : IClassFixture<CloudServerFixture>
{
    [Fact]
    public async Task ClientGetLatestVersion_ReturnsNewestPackage()
    {
        var result = await new ClientUpdateApiService(server.Client()).GetLatestVersionAsync();

        Assert.Equal(0, result.Code);
        Assert.Equal("1.2.0", result.Data.Version);
        Assert.Equal(52428800, result.Data.FileLength);
        // Both sides are compared in UTC, so the result does not depend on the time zone of the
        // machine running the tests. UpdateTime is nullable, hence the ?.
        Assert.Equal(new DateTime(2025, 7, 24, 5, 1, 56, 378, DateTimeKind.Utc), result.Data.UpdateTime?.ToUniversalTime());
    }

    [Fact]
    public async Task CheckNetworkAvailable_IsTrue()
    {
        Assert.True(await new ClientUpdateApiService(server.Client()).CheckNetworkAvailableAsync());
    }

    [Fact]
    public async Task FirmwareGetLatestVersion_ReturnsProductFirmware()
    {
        // Data carries both the product entry and its firmware, and the product name comes back as
        // the one requested.
        var result = await new FirmwareUpdateApiService(server.Client()).GetLatestVersionAsync(1, "Alnoto", "F1");

        Assert.Equal(0, result.Code);
        Assert.Equal("F1", result.Data.Product.ProductName);
        Assert.Equal("1.4.0", result.Data.Firmware.Version);
    }
}
