/*
 * Holds the newest app package record sent by the update service, mapping snake_case JSON keys
 * onto properties; UpdateTime is nullable, so a missing updated_at stays empty.
 */
using System;
using Newtonsoft.Json;

namespace Alnoto.HttpApi.Contracts.Updates;

public class PackageInfoDto
{
    [JsonProperty("download_url")]
    public string DownloadUrl { get; set; } = null!;
    
    [JsonProperty("file_size")]
    public int FileLength { get; set; }
    
    [JsonProperty("version")]
    public string Version { get; set; } = null!;
    
    [JsonProperty("changelog")]
    public string ChangeLog { get; set; } = null!;
    
    // 2025-07-24T05:01:56.378Z
    [JsonProperty("updated_at")]
    public DateTime? UpdateTime { get; set; }
}
