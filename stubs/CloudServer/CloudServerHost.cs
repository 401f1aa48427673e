/*
 * Stand-in for the cloud service that Alnoto.HttpApi calls, which can't be had here. It serves
 * every path the four API services call, on 127.0.0.1 only, each reply in the {code, msg, data}
 * envelope (code 0 on success; a rejected request gets a non-2xx status whose envelope code is
 * that status). Accounts, tokens, feedback and configs live in memory for the life of the process;
 * software and firmware releases come from releases.json beside it. send-code returns the issued
 * code as msg, since the stand-in sends no mail. Config calls need the Bearer token from login
 * and see only the caller's records.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;

namespace CloudServer;

public static class CloudServerHost
{
    public record Envelope(int Code, string Msg, object Data);
    public record CodeInput(string Account, string RecordId, string Captcha, int Source);
    public record UserInput(string Username, string Password, int Type, int Source);
    public record Feedback(int FeedbackId, int FeedbackType, string FeedbackSubject, string FeedbackContent, int Status);
    public record UserConfig(Guid ConfigUuid, string ConfigName, int ConfigType, string ConfigDevice, DateTime CreatedAt, DateTime UpdatedAt);
    public record DeviceConfig(Guid DeviceConfigUuid, Guid ConfigUuid, string DeviceUuid, string ConfigData);
    public record Package(string Version, string Changelog, string DownloadUrl, int FileSize, DateTime? UpdatedAt);
    public record Product(int Id, string Brand, string ProductName, int ProductType, DateTime? CreatedAt, DateTime? UpdatedAt);
    public record Firmware(int Id, string Version, string Changelog, string DownloadUrl, int FileSize, DateTime? PublishedAt, int DownloadCnt);
    public record FirmwareEntry(Product Product, Firmware Firmware);
    public record Releases(List<Package> Software, List<FirmwareEntry> Firmware);

    /// <summary>Builds the stand-in listening on 127.0.0.1:port (0 picks a free port; read it from Urls after start).</summary>
    public static WebApplication Create(int port)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var json = new JsonSerializerOptions(JsonSerializerDefaults.Web) { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = json.PropertyNamingPolicy);
        var app = builder.Build();

        var releases = JsonSerializer.Deserialize<Releases>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "releases.json")), json);
        var codes = new ConcurrentDictionary<string, (string RecordId, string Captcha)>();
        var users = new ConcurrentDictionary<string, UserInput>();
        var tokens = new ConcurrentDictionary<string, (string Username, int Source)>();
        var feedbacks = new ConcurrentDictionary<int, Feedback>();
        var lastFeedbackId = 0;
        var userConfigs = new ConcurrentDictionary<Guid, (string Owner, UserConfig Config)>();
        var deviceConfigs = new ConcurrentDictionary<Guid, (string Owner, DeviceConfig Config)>();

        IResult Ok(object data) => Results.Json(new Envelope(0, "success", data));
        IResult Fail(int status, string msg) => Results.Json(new Envelope(status, msg, null), statusCode: status);
        (string Username, int Source) Caller(HttpRequest request) =>
            request.Headers.Authorization.ToString() is var h && h.StartsWith("Bearer ") && tokens.TryGetValue(h[7..], out var t) ? t : default;

        // Requests rejected before a handler (unknown path, unreadable body) still get an envelope.
        app.UseStatusCodePages(async context =>
            await context.HttpContext.Response.WriteAsJsonAsync(new Envelope(context.HttpContext.Response.StatusCode, "request rejected", null), json));

        app.MapPost("users/send-code", (CodeInput input) =>
        {
            if (string.IsNullOrWhiteSpace(input.Account)) return Fail(400, "account required");
            var issued = (RecordId: Guid.NewGuid().ToString("N"), Captcha: Random.Shared.Next(100000, 1000000).ToString());
            codes[input.Account] = issued;
            return Results.Json(new Envelope(0, issued.Captcha, new { issued.RecordId, input.Account, Type = "captcha" }));
        });
        app.MapPost("users/check-code", (CodeInput input) =>
            codes.TryGetValue(input.Account ?? "", out var issued) && issued.Captcha == input.Captcha
            && (input.RecordId == null || input.RecordId == issued.RecordId) && codes.TryRemove(input.Account, out _)
                ? Ok(new { input.Account, Message = "verified" })
                : Fail(400, "wrong or expired verification code"));
        app.MapPost("users/register", (UserInput input) =>
            string.IsNullOrWhiteSpace(input.Username) || string.IsNullOrEmpty(input.Password) ? Fail(400, "username and password required")
            : users.TryAdd(input.Username, input) ? Ok(input.Username)
            : Fail(409, "username already registered"));
        app.MapPost("users/login", (UserInput input) =>
        {
            if (input.Username == null || !users.TryGetValue(input.Username, out var user) || user.Password != input.Password)
                return Fail(401, "wrong username or password");
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = (user.Username, input.Source);
            return Ok(new { Token = token, Nickname = user.Username });
        });
        app.MapGet("user/info", (HttpRequest request) =>
            Caller(request) is { Username: { } name } caller ? Ok(new { Username = name, Nickname = name, caller.Source }) : Fail(401, "not signed in"));
        app.MapPost("feedbacks", (Feedback input) =>
        {
            var feedback = input with { FeedbackId = Interlocked.Increment(ref lastFeedbackId), Status = 0 };
            feedbacks[feedback.FeedbackId] = feedback;
            return Ok(feedback);
        });

        app.MapPost("user-custom-configs", (HttpRequest request, UserConfig input) =>
        {
            if (Caller(request).Username is not { } owner) return Fail(401, "not signed in");
            if (input.ConfigUuid == Guid.Empty) return Fail(400, "config_uuid required");
            if (userConfigs.TryGetValue(input.ConfigUuid, out var old) && old.Owner != owner) return Fail(403, "config belongs to another user");
            var now = DateTime.UtcNow;
            var config = input with { CreatedAt = old.Config?.CreatedAt ?? now, UpdatedAt = now };
            userConfigs[config.ConfigUuid] = (owner, config);
            return Ok(config);
        });
        app.MapGet("user-custom-configs", (HttpRequest request) =>
            Caller(request).Username is { } owner ? Ok(userConfigs.Values.Where(c => c.Owner == owner).Select(c => c.Config).ToList()) : Fail(401, "not signed in"));
        app.MapDelete("user-config/delete", (HttpRequest request, [FromBody] UserConfig input) =>
            Caller(request).Username is not { } owner ? Fail(401, "not signed in")
            : userConfigs.TryGetValue(input.ConfigUuid, out var c) && c.Owner == owner && userConfigs.TryRemove(input.ConfigUuid, out _) ? Ok(null)
            : Fail(404, "config not found"));

        app.MapPost("device-custom-configs", (HttpRequest request, DeviceConfig input) =>
        {
            if (Caller(request).Username is not { } owner) return Fail(401, "not signed in");
            if (input.DeviceConfigUuid == Guid.Empty || input.ConfigUuid == Guid.Empty) return Fail(400, "device_config_uuid and config_uuid required");
            if (deviceConfigs.TryGetValue(input.DeviceConfigUuid, out var old) && old.Owner != owner) return Fail(403, "config belongs to another user");
            deviceConfigs[input.DeviceConfigUuid] = (owner, input);
            return Ok(input);
        });
        app.MapGet("device-custom-configs", (HttpRequest request, Guid? config_uuid, string device_uuid) =>
            Caller(request).Username is { } owner
                ? Ok(deviceConfigs.Values.Where(c => c.Owner == owner && (config_uuid == null || c.Config.ConfigUuid == config_uuid)
                                                     && (device_uuid == null || c.Config.DeviceUuid == device_uuid)).Select(c => c.Config).ToList())
                : Fail(401, "not signed in"));
        app.MapPut("device-config/delete", (HttpRequest request, DeviceConfig input) =>
            Caller(request).Username is not { } owner ? Fail(401, "not signed in")
            : deviceConfigs.TryGetValue(input.DeviceConfigUuid, out var c) && c.Owner == owner && deviceConfigs.TryRemove(input.DeviceConfigUuid, out _) ? Ok(null)
            : Fail(404, "device config not found"));

        app.MapGet("software/latest", () => Ok(releases.Software.MaxBy(p => Version.Parse(p.Version))));
        app.MapGet("firmware/by-product-info", (string brand, string product_name, int product_type) =>
            releases.Firmware.FirstOrDefault(f => f.Product.Brand == brand && f.Product.ProductName == product_name && f.Product.ProductType == product_type) is { } found
                ? Ok(found) : Fail(404, "no firmware for this product"));
        return app;
    }
}
