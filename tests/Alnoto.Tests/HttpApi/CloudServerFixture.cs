/*
 * Starts the cloud stand-in (stubs/CloudServer) in this process on a free 127.0.0.1 port for the
 * HTTP API tests, and builds clients the way the program does, through ApiSettings.CreateClient.
 */
using Alnoto.HttpApi;
using Alnoto.HttpApi.Contracts.Profiles;
using Alnoto.HttpApi.Services.Profiles;
using CloudServer;
using Microsoft.AspNetCore.Builder;
using RestSharp;

namespace Alnoto.Tests.HttpApi;

public sealed class CloudServerFixture : IAsyncLifetime
{
    private WebApplication _app;

    public string BaseUrl { get; private set; }

    public async Task InitializeAsync()
    {
        _app = CloudServerHost.Create(0);
        await _app.StartAsync();
        BaseUrl = _app.Urls.Single() + "/";
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    public RestClient Client() => ApiSettings.CreateClient(BaseUrl);

    /// <summary>Registers a new user through the given service and logs in; returns its name and token.</summary>
    public async Task<(string Name, string Token)> Register(ProfileApiService profile)
    {
        var name = "user-" + Guid.NewGuid().ToString("N");
        await profile.CreateUserAsync(new CreateUserInput { Username = name, Password = "secret", Type = 1 });
        var login = await profile.LoginUserAsync(new LoginUserInput { Username = name, Password = "secret", Source = 1 });
        return (name, login.Data.Token);
    }
}
