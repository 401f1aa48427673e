/*
 * Stand-in for the HidLibrary package, which no registry here serves. It has only the members the
 * program calls (HidDevices.Enumerate; HidDevice open, close, IsConnected, ReadReport, Write,
 * Capabilities, DevicePath; HidReport) and hands on to the HidSharp package for real HID access.
 */
using HidSharp;
using HidSharp.Reports;

namespace HidLibrary
{
    public delegate void ReadReportCallback(HidReport report);

    public class HidReport
    {
        public HidReport(byte reportId, byte[] data)
        {
            ReportId = reportId;
            Data = data;
        }

        public byte ReportId { get; }

        /// <summary>The report's bytes after the report id.</summary>
        public byte[] Data { get; }
    }

    public class HidDeviceCapabilities
    {
        public short Usage { get; init; }
        public short UsagePage { get; init; }
        public short InputReportByteLength { get; init; }
        public short OutputReportByteLength { get; init; }
        public short FeatureReportByteLength { get; init; }
        public short NumberInputValueCaps { get; init; }
        public short NumberInputDataIndices { get; init; }
        public short NumberOutputValueCaps { get; init; }
        public short NumberOutputDataIndices { get; init; }
    }

    public static class HidDevices
    {
        public static IEnumerable<HidDevice> Enumerate(int vendorId, params int[] productIds)
        {
            // An empty productIds list matches every device of the vendor here, while HidLibrary's
            // Enumerate keeps only devices whose product id is in the list, so an empty list finds
            // none there.
            return DeviceList.Local.GetHidDevices(vendorId)
                .Where(device => productIds.Length == 0 || productIds.Contains(device.ProductID))
                .Select(device => new HidDevice(device));
        }
    }

    public class HidDevice : IDisposable
    {
        private readonly HidSharp.HidDevice _device;
        private HidStream _stream;
        private HidDeviceCapabilities _capabilities;

        internal HidDevice(HidSharp.HidDevice device)
        {
            _device = device;
        }

        public string DevicePath => _device.DevicePath;

        public bool IsOpen => _stream != null;

        public bool IsConnected => DeviceList.Local.GetHidDevices(_device.VendorID, _device.ProductID)
            .Any(device => device.DevicePath == _device.DevicePath);

        public HidDeviceCapabilities Capabilities => _capabilities ??= ReadCapabilities();

        public void OpenDevice()
        {
            if (_stream == null && _device.TryOpen(out var stream))
            {
                stream.ReadTimeout = Timeout.Infinite;
                _stream = stream;
            }
        }

        public void CloseDevice()
        {
            _stream?.Dispose();
            _stream = null;
        }

        /// <summary>Reads one input report on a worker thread and hands it to the callback.</summary>
        public void ReadReport(ReadReportCallback callback)
        {
            var stream = _stream;
            // A closed device, a failed read and an empty read all end here without calling the
            // callback, while HidLibrary calls it with every report it reads, and a failed read's
            // report carries its read status.
            if (stream == null)
                return;
            Task.Run(() =>
            {
                var buffer = new byte[Math.Max(1, _device.GetMaxInputReportLength())];
                int count;
                try
                {
                    count = stream.Read(buffer, 0, buffer.Length);
                }
                catch (Exception)
                {
                    return;
                }
                if (count > 0)
                    callback(new HidReport(buffer[0], buffer.Skip(1).Take(count - 1).ToArray()));
            });
        }

        /// <summary>Writes one output report; byte 0 is the report id.</summary>
        public bool Write(byte[] data)
        {
            if (_stream == null)
                return false;
            try
            {
                var length = Math.Max(data.Length, _device.GetMaxOutputReportLength());
                var report = new byte[length];
                Array.Copy(data, report, data.Length);
                _stream.Write(report);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose() => CloseDevice();

        private HidDeviceCapabilities ReadCapabilities()
        {
            ReportDescriptor descriptor;
            try
            {
                descriptor = _device.GetReportDescriptor();
            }
            catch (Exception)
            {
                return new HidDeviceCapabilities();
            }
            var usage = descriptor.DeviceItems.SelectMany(item => item.Usages.GetAllValues()).FirstOrDefault();
            var inputItems = descriptor.InputReports.SelectMany(report => report.DataItems).Where(item => !item.IsConstant).ToList();
            var outputItems = descriptor.OutputReports.SelectMany(report => report.DataItems).Where(item => !item.IsConstant).ToList();
            return new HidDeviceCapabilities
            {
                UsagePage = (short)(usage >> 16),
                Usage = (short)(usage & 0xFFFF),
                InputReportByteLength = (short)_device.GetMaxInputReportLength(),
                OutputReportByteLength = (short)_device.GetMaxOutputReportLength(),
                FeatureReportByteLength = (short)_device.GetMaxFeatureReportLength(),
                NumberInputValueCaps = (short)inputItems.Count(item => !item.IsBoolean),
                NumberInputDataIndices = (short)inputItems.Sum(item => Math.Max(1, (int)item.Usages.Count)),
                NumberOutputValueCaps = (short)outputItems.Count(item => !item.IsBoolean),
                NumberOutputDataIndices = (short)outputItems.Sum(item => Math.Max(1, (int)item.Usages.Count)),
            };
        }
    }
}
