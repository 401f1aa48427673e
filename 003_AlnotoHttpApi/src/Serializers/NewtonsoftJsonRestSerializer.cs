/*
 * RestSharp serializer over Newtonsoft.Json, so request bodies and replies use the DTOs'
 * [JsonProperty] names (code, msg, data, snake_case fields); RestSharp's own JSON serializer is
 * System.Text.Json, which ignores them. The client is built with it through
 * configureSerialization: s => s.UseSerializer(() => new NewtonsoftJsonRestSerializer()),
 * as ApiSettings.CreateClient does.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers;

namespace Alnoto.HttpApi.Serializers;

public class NewtonsoftJsonRestSerializer : IRestSerializer, ISerializer, IDeserializer
{
    public ContentType ContentType { get; set; } = ContentType.Json;

    public ISerializer Serializer => this;
    public IDeserializer Deserializer => this;
    public string[] AcceptedContentTypes => ContentType.JsonAccept;
    public SupportsContentType SupportsContentType => contentType => contentType.Value.EndsWith("json", StringComparison.OrdinalIgnoreCase);
    public DataFormat DataFormat => DataFormat.Json;

    public string Serialize(object obj) => obj == null ? null : JsonConvert.SerializeObject(obj);

    public string Serialize(Parameter bodyParameter) => Serialize(bodyParameter.Value);

    public T Deserialize<T>(RestResponse response) =>
        string.IsNullOrEmpty(response.Content) ? default : JsonConvert.DeserializeObject<T>(response.Content);
}
