/*
 * Holds the mouse's information reply: battery, work mode, vendor and product ids, firmware
 * version, serial number and the raw reply as text. Single values are strings, while firmware,
 * serial number and raw data are lists of strings. Missing or null keys leave properties null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    public class MouseInfoResult
    {
        [JsonProperty("battery", NullValueHandling = NullValueHandling.Ignore)]
        public string BatteryHex { get; set; }

        [JsonProperty("command_id_text", NullValueHandling = NullValueHandling.Ignore)]
        public string CommandIdText { get; set; }

        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        /// <summary>
        /// The JSON key ends in _hex but the property name does not, and serializing writes
        /// firmware_version_hex.
        /// </summary>
        [JsonProperty("firmware_version_hex", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> FirmwareVersion { get; set; }

        [JsonProperty("product_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductIdHex { get; set; }

        [JsonProperty("sn", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> SerialNumber { get; set; }

        [JsonProperty("vendor_id", NullValueHandling = NullValueHandling.Ignore)]
        public string VendorIdHex { get; set; }

        [JsonProperty("workmode", NullValueHandling = NullValueHandling.Ignore)]
        public string WorkMode { get; set; }

        [JsonProperty("rawdata", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> RawData { get; set; }
    }
}
