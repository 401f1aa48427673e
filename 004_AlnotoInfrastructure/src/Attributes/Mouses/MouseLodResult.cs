/*
 * Holds the mouse's LOD reply: the current index, the available values, the range limits and the
 * highest index, all as hex text. Properties whose keys are absent or null stay null.
 */
using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    public class MouseLodResult
    {
        /// <summary>
        /// This key is spelled LOD_index, unlike the lowercase keys elsewhere, and serializing
        /// emits exactly that spelling.
        /// </summary>
        [JsonProperty("LOD_index", NullValueHandling = NullValueHandling.Ignore)]
        public string LodIndexHex { get; set; }

        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        [JsonProperty("lod_array", NullValueHandling = NullValueHandling.Ignore)]
        public string[] LodHexArray { get; set; }

        [JsonProperty("max_lod", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxLodHex { get; set; }

        [JsonProperty("max_lod_index", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxLodIndexHex { get; set; }

        [JsonProperty("min_lod", NullValueHandling = NullValueHandling.Ignore)]
        public string MinLodHex { get; set; }
    }
}
