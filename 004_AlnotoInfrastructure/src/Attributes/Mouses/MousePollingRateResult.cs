using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    /// <summary>
    /// 获取鼠标回报率的结果
    /// </summary>
    public class MousePollingRateResult
    {
        /// <summary>
        /// 功能项名称（即发送的 HID协议指令码）
        /// </summary>
        [JsonProperty("command_id", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandId { get; set; }

        /// <summary>
        /// 功能项名称对应的中文显示内容
        /// </summary>
        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        /// <summary>
        /// 设备当前回报率的档位序号（1～7）
        /// </summary>
        [JsonProperty("current_rate_index", NullValueHandling = NullValueHandling.Ignore)]
        public string CurrentRateIndexHex { get; set; }

        /// <summary>
        /// 设备的枚举 ID
        /// </summary>
        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        /// <summary>
        /// 设备支持的回报率档位序号
        /// </summary>
        [JsonProperty("supported_rate_index", NullValueHandling = NullValueHandling.Ignore)]
        public string[] SupportedRateIndexHex { get; set; }
    }
}
