using Newtonsoft.Json;

#nullable enable

namespace Alnoto.HttpApi.Contracts.Updates
{
    /// <summary>
    /// 固件更新信息Dto
    /// </summary>
    public class FirmwareUpdateDto
    {
        /// <summary>
        /// 产品信息
        /// </summary>
        [JsonProperty("product")]
        public FirmwareProductDto? Product { get; set; }

        /// <summary>
        /// 固件信息
        /// </summary>
        [JsonProperty("firmware")]
        public FirmwareInfoDto? Firmware { get; set; }
    }

    /// <summary>
    /// 固件产品信息Dto
    /// </summary>
    public class FirmwareProductDto
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        [JsonProperty("brand")]
        public string? Brand { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        [JsonProperty("product_name")]
        public string? ProductName { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        [JsonProperty("product_type")]
        public int? ProductType { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [JsonProperty("created_at")]
        public System.DateTime? CreatedAt { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        [JsonProperty("updated_at")]
        public System.DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// 固件信息Dto
    /// </summary>
    public class FirmwareInfoDto
    {
        /// <summary>
        /// 固件ID
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        /// <summary>
        /// 固件版本号
        /// </summary>
        [JsonProperty("version")]
        public string? Version { get; set; }

        /// <summary>
        /// 更新日志
        /// </summary>
        [JsonProperty("changelog")]
        public string? Changelog { get; set; }

        /// <summary>
        /// 下载URL
        /// </summary>
        [JsonProperty("download_url")]
        public string? DownloadUrl { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        [JsonProperty("file_size")]
        public int? FileSize { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("published_at")]
        public System.DateTime? PublishedAt { get; set; }

        /// <summary>
        /// 下载次数
        /// </summary>
        [JsonProperty("download_cnt")]
        public int? DownloadCnt { get; set; }
    }
}
