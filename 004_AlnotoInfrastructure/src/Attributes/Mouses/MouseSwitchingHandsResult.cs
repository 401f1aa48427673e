using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    /// <summary>
    /// 鼠标左右手切换的结果
    /// </summary>
    public class MouseSwitchingHandsResult
    {
        /// <summary>
        /// 指令的文本名称
        /// </summary>
        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        /// <summary>
        /// 设备的枚举 ID
        /// </summary>
        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        /// <summary>
        /// 左右手设置
        /// </summary>
        [JsonProperty("hand", NullValueHandling = NullValueHandling.Ignore)]
        public string HandHex { get; set; }
    }
}
