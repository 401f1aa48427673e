/*
 * Common envelope for every response: a numeric code, a message and a typed data payload.
 */
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Core;

public class ResultDto<T>
{
    [JsonProperty("code")]
    public int Code { get; set; }
    
    [JsonProperty("msg")]
    public string Message { get; set; } = null!;
    
    [JsonProperty("data")]
    public T Data { get; set; } = default!;
}
