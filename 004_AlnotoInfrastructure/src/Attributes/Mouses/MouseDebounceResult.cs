/*
 * Holds the mouse's debounce reply: the current, minimum and maximum debounce, plus command and
 * device identifiers, all as hex text. Absent or null JSON values leave properties null, and
 * serializing skips null properties, so values must be null-checked before parsing.
 */
using Newtonsoft.Json;
namespace Alnoto.Infrastructure.Attributes.Mouses
{
    public class MouseDebounceResult
    {
        [JsonProperty("command_id", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdHex { get; set; }

        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        [JsonProperty("debounce", NullValueHandling = NullValueHandling.Ignore)]
        public string DebounceHex { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        [JsonProperty("max_debounce", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxDebounceHex { get; set; }

        [JsonProperty("min_debounce", NullValueHandling = NullValueHandling.Ignore)]
        public string MinDebounceHex { get; set; }
    }
}
