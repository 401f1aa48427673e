/*
 * Holds the mouse's acknowledgement reply. Each property maps the JSON key named in its attribute,
 * and a key that is absent or null leaves the property null.
 */
using Newtonsoft.Json;
namespace Alnoto.Infrastructure.Attributes.Mouses
{
    public class MouseAckResult
    {
        [JsonProperty("ack", NullValueHandling = NullValueHandling.Ignore)]
        public string[] AckHex { get; set; }

        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }
    }
}
