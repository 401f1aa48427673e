/*
 * Holds the mouse's key-mapping reply: command text, device id and an array of hex keycode
 * strings, each left null when its key is absent.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    public class MouseKeymapResult
    {
        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        [JsonProperty("keycodes", NullValueHandling = NullValueHandling.Ignore)]
        public string[] KeycodeHex { get; set; }
    }
}
