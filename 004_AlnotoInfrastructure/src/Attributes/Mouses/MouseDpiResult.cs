/*
 * Holds the mouse's DPI reply: stage values, stage colors and color indices as three separate hex
 * string arrays, the current and highest stage index, and the DPI limits. Nothing here checks that
 * the three arrays have equal lengths. Absent keys stay null.
 */
using Newtonsoft.Json;
using Alnoto.Infrastructure.Helpers;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    public class MouseDpiResult
    {
        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        [JsonProperty("dpi_array", NullValueHandling = NullValueHandling.Ignore)]
        public string[] DpiHexArray { get; set; }

        [JsonProperty("dpi_color_array", NullValueHandling = NullValueHandling.Ignore)]
        public string[] ColorHexArray { get; set; }

        [JsonProperty("dpi_color_index_array", NullValueHandling = NullValueHandling.Ignore)]
        public string[] ColorIndexHexArray { get; set; }

        /// <summary>
        /// Index values are hex text, and NumberHelper.ToDecimal accepts them with or without a 0x
        /// prefix.
        /// </summary>
        [JsonProperty("dpi_index", NullValueHandling = NullValueHandling.Ignore)]
        public string DpiIndexHex { get; set; }

        [JsonProperty("max_dpi", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxDpiHex { get; set; }

        [JsonProperty("max_dpi_index", NullValueHandling = NullValueHandling.Ignore)]
        public string MaxDpiIndexHex { get; set; }

        [JsonProperty("min_dpi", NullValueHandling = NullValueHandling.Ignore)]
        public string MinDpiHex { get; set; }
    }
}
