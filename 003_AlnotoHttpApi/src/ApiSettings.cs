/*
 * The cloud service's base address is a setting, not code: the ALNOTO_API_BASE_URL environment
 * variable if set, else "BaseUrl" in httpapi.json beside the program (shipped pointing at the local
 * stand-in, stubs/CloudServer). CreateClient builds the RestClient the four services take, with
 * the Newtonsoft serializer.
 */
using Alnoto.HttpApi.Serializers;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Alnoto.HttpApi;

public static class ApiSettings
{
    public const string BaseUrlVariable = "ALNOTO_API_BASE_URL";
    public const string FileName = "httpapi.json";

    public static string BaseUrl =>
        Environment.GetEnvironmentVariable(BaseUrlVariable) is { Length: > 0 } url
            ? url
            : (string)JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, FileName)))["BaseUrl"];

    public static RestClient CreateClient(string baseUrl = null) =>
        new RestClient(new RestClientOptions(baseUrl ?? BaseUrl),
            configureSerialization: s => s.UseSerializer(() => new NewtonsoftJsonRestSerializer()));
}
