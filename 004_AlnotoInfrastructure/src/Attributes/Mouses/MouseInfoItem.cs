using Newtonsoft.Json;

namespace Alnoto.Infrastructure.Attributes.Mouses
{
    /// <summary>
    /// 设备详细信息
    /// </summary>
    public class MouseInfoItem
    {
        /// <summary>
        /// Input Report ID（物理设备的接收数据的指令码）
        /// </summary>
        [JsonProperty("InReportID", NullValueHandling = NullValueHandling.Ignore)]
        public string InputReportIdHex { get; set; }

        /// <summary>
        /// Output Report ID（物理设备的发送数据的指令码）
        /// </summary>
        [JsonProperty("OutReportID", NullValueHandling = NullValueHandling.Ignore)]
        public string OutputReportIdHex { get; set; }

        /// <summary>
        /// Report ByteLength（单次发送指令的数据长度）
        /// </summary>
        [JsonProperty("ReportByteLength", NullValueHandling = NullValueHandling.Ignore)]
        public string ReportLengthHex { get; set; }

        /// <summary>
        /// 设备枚举ID
        /// </summary>
        [JsonProperty("device_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DeviceIdHex { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        [JsonProperty("hardware_id", NullValueHandling = NullValueHandling.Ignore)]
        public string HardwareId { get; set; }

        /// <summary>
        /// 厂商名称
        /// </summary>
        [JsonProperty("manufacturer_str", NullValueHandling = NullValueHandling.Ignore)]
        public string Manufacturer { get; set; }

        /// <summary>
        /// 产品标识
        /// </summary>
        [JsonProperty("product_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ProductIdHex { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        [JsonProperty("product_str", NullValueHandling = NullValueHandling.Ignore)]
        public string Product { get; set; }

        /// <summary>
        /// 产品版本
        /// </summary>
        [JsonProperty("revision", NullValueHandling = NullValueHandling.Ignore)]
        public string Revision { get; set; }

        /// <summary>
        /// 产品序列号
        /// </summary>
        [JsonProperty("serial_number", NullValueHandling = NullValueHandling.Ignore)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// 设备用途的字节编码值（与UsagePage一起用来构成唯一的ID）
        /// </summary>
        [JsonProperty("usage", NullValueHandling = NullValueHandling.Ignore)]
        public string UsageHex { get; set; }

        /// <summary>
        /// 设备用途的字节编码（与Usage一起用来构成唯一的ID）
        /// </summary>
        [JsonProperty("usagePage", NullValueHandling = NullValueHandling.Ignore)]
        public string UsagePageHex { get; set; }

        /// <summary>
        /// 厂商标识
        /// </summary>
        [JsonProperty("vendor_id", NullValueHandling = NullValueHandling.Ignore)]
        public string VendorIdHex { get; set; }
    }
}
