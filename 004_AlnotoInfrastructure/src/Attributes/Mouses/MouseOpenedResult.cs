using Newtonsoft.Json;
using System.Collections.Generic;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    /// <summary>
    /// 打开并连接鼠标设备的结果
    /// </summary>
    public class MouseOpenedResult
    {
        /// <summary>
        /// 指令的文本名称
        /// </summary>
        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        /// <summary>
        /// 已打开的设备数量
        /// </summary>
        [JsonProperty("opened_dev_count", NullValueHandling = NullValueHandling.Ignore)]
        public int OpenedDevCount { get; set; }

        /// <summary>
        /// 已打开的设备列表
        /// </summary>
        [JsonProperty("opened_dev_list", NullValueHandling = NullValueHandling.Ignore)]
        public List<MouseInfoItem> Items { get; set; }
    }
}
