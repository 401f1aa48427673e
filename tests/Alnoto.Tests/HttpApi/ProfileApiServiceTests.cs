/*
 * ProfileApiService against the cloud stand-in: each account call, the error envelope through
 * ParseResponse, the null envelope when nothing listens or a gateway answers with a page, and the
 * token (a second AddToken replaces the first; RemoveToken drops it).
 */
using System.Net;
using System.Net.Sockets;
using Alnoto.HttpApi;
using Alnoto.HttpApi.Contracts.Profiles;
using Alnoto.HttpApi.Services.Profiles;
using Alnoto.HttpApi.Services.Updates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Alnoto.Tests.HttpApi;

public class ProfileApiServiceTests(CloudServerFixture server) : IClassFixture<CloudServerFixture>
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own ProfileApiService
    /// and token state, while all tests share the server fixture.
    /// </summary>
    private readonly ProfileApiService _profile = new(server.Client());

    private Task<(string Name, string Token)> Register() => server.Register(_profile);

    [Fact]
    public async Task GetVerificationCode_IssuesCodeForAccount()
    {
        var result = await _profile.GetVerificationCodeAsync(new GetVerificationCodeInput { Account = "a@example.com", Source = 1 });

        Assert.Equal(0, result.Code);
        Assert.Equal("a@example.com", result.Data.Account);
        Assert.False(string.IsNullOrEmpty(result.Data.RecordId));
        Assert.Matches("^[0-9]{6}$", result.Message);
    }

    [Fact]
    public async Task CheckVerificationCode_AcceptsIssuedCode()
    {
        var sent = await _profile.GetVerificationCodeAsync(new GetVerificationCodeInput { Account = "b@example.com", Source = 1 });

        // Checks the code round trip: the RecordId and the code from the issuing call are sent
        // back for the same account.
        var result = await _profile.CheckVerificationCodeAsync(new CheckVerificationCodeInput
            { Account = "b@example.com", RecordId = sent.Data.RecordId, Captcha = sent.Message, Source = 1 });

        Assert.Equal(0, result.Code);
        Assert.Equal("b@example.com", result.Data.Account);
    }

    [Fact]
    public async Task CreateUser_ReturnsUsername()
    {
        // For CreateUser, Data holds just the username.
        var result = await _profile.CreateUserAsync(new CreateUserInput { Username = "carol", Password = "pw", Type = 1 });

        Assert.Equal(0, result.Code);
        Assert.Equal("carol", result.Data);
    }

    [Fact]
    public async Task LoginUser_ReturnsToken()
    {
        var (_, token) = await Register();

        Assert.False(string.IsNullOrEmpty(token));
    }

    [Fact]
    public async Task GetUserInfo_WithToken_ReturnsUser()
    {
        var (name, token) = await Register();
        _profile.AddToken(token);

        var result = await _profile.GetUserInfoAsync();

        Assert.Equal(0, result.Code);
        Assert.Equal(name, result.Data.Username);
        Assert.Equal(1, result.Data.Source);
    }

    [Fact]
    public async Task CreateFeedback_StoresFeedback()
    {
        // Sent without a token; FeedbackId must come back positive, and the subject and type must
        // come back as sent.
        var result = await _profile.CreateFeedbackAsync(new CreateFeedbackInput
            { FeedbackType = 2, FeedbackSubject = "Stick drift", FeedbackContent = "Left stick drifts." });

        Assert.Equal(0, result.Code);
        Assert.True(result.Data.FeedbackId > 0);
        Assert.Equal("Stick drift", result.Data.FeedbackSubject);
        Assert.Equal(2, result.Data.FeedbackType);
    }

    [Fact]
    public async Task LoginUser_WrongPassword_ReturnsErrorEnvelope()
    {
        var (name, _) = await Register();

        var result = await _profile.LoginUserAsync(new LoginUserInput { Username = name, Password = "wrong", Source = 1 });

        // A refused login still comes back as an envelope through ParseResponse, carrying the
        // server's code and message, with Data null.
        Assert.Equal(401, result.Code);
        Assert.Equal("wrong username or password", result.Message);
        Assert.Null(result.Data);
    }

    [Fact]
    public async Task NothingListening_GivesNullEnvelopeAndNoNetwork()
    {
        // Binding port 0 lets the system pick a free port. Stopping the listener at once leaves
        // that port with nothing listening, so the connection is refused.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var client = ApiSettings.CreateClient($"http://127.0.0.1:{port}/");

        var login = await new ProfileApiService(client).LoginUserAsync(new LoginUserInput { Username = "u", Password = "p", Source = 1 });
        var available = await new ClientUpdateApiService(client).CheckNetworkAvailableAsync();

        // A failed connection yields a null envelope rather than an exception, and the network
        // check reports false instead of throwing.
        Assert.Null(login);
        Assert.False(available);
    }

    [Fact]
    public async Task GatewayErrorPage_GivesNullEnvelope()
    {
        // A minimal server that answers the login route with an HTML 502 page, as a proxy in front
        // of the API might, so the body is not a JSON envelope.
        var gateway = WebApplication.Create();
        gateway.Urls.Add("http://127.0.0.1:0");
        gateway.MapPost("/users/login", () => Results.Content("<html><body>502 Bad Gateway</body></html>", "text/html", statusCode: 502));
        await gateway.StartAsync();
        // Disposing the gateway at the end of the test stops it.
        await using var _ = gateway;

        var login = await new ProfileApiService(ApiSettings.CreateClient(gateway.Urls.Single() + "/"))
            .LoginUserAsync(new LoginUserInput { Username = "u", Password = "p", Source = 1 });

        // A non-JSON error body parses to no envelope at all, so callers see null, just as when
        // nothing listens.
        Assert.Null(login);
    }

    [Fact]
    public async Task AddToken_Again_SendsTheNewToken()
    {
        var (_, first) = await Register();
        var (second, token) = await Register();
        // Two users are registered, and the first token is set and then replaced. The user info
        // must belong to the second user, which shows that AddToken replaces the token rather than
        // adding one.
        _profile.AddToken(first);

        _profile.AddToken(token);
        var result = await _profile.GetUserInfoAsync();

        Assert.Equal(second, result.Data.Username);
    }

    [Fact]
    public async Task RemoveToken_UserInfoIsRefused()
    {
        var (_, token) = await Register();
        _profile.AddToken(token);

        // Once the token is dropped, the server treats the call as anonymous and answers 401 with
        // no data.
        _profile.RemoveToken();
        var result = await _profile.GetUserInfoAsync();

        Assert.Equal(401, result.Code);
        Assert.Null(result.Data);
    }
}
