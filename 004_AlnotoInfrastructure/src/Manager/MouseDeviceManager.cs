/*
 * Wraps mouse control behind one shared instance that reaches devices in three ways: MouseInterop
 * calls whose JSON replies come back through a registered native callback, HID reports written
 * directly through HidLibrary, and the XVIHIDLib driver object. On the callback path, each request
 * first reserves a TaskCompletionSource under its command text in ResultTaskCollection. It then
 * makes the native call and waits up to two seconds for OnInvokedResultReceived to complete that
 * source with the matching JSON, which is then deserialized. Initialize must register the callback
 * before any such request can get a reply. The direct HID methods write one report and take the
 * first matching reply, from either HID input or the callback event, within 500 ms. The XVI
 * methods need InitializeXviAsync first and run each driver call on the thread pool under one
 * semaphore.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using DriverLibrary;
using HidLibrary;
using Alnoto.Infrastructure.Attributes.Mouses;
using Alnoto.Infrastructure.Helpers;
using Alnoto.Infrastructure.Standard;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alnoto.Infrastructure.Manager
{
    /// <summary>
    /// 表示设备管理器。
    /// </summary>
    public class MouseDeviceManager : IDisposable
    {
        /// <summary>
        /// Lazy in its default mode runs the factory once, even when Instance is first read from
        /// several threads at the same moment.
        /// </summary>
        private static readonly Lazy<MouseDeviceManager> LazyInstance = new Lazy<MouseDeviceManager>(() =>
            new MouseDeviceManager()
        );

        /// <summary>
        /// 获取单例。
        /// </summary>
        public static MouseDeviceManager Instance => LazyInstance.Value;

        /// <summary>
        /// Keeps the delegate handed to native code reachable by the garbage collector; null until
        /// Initialize runs and reset to null by Dispose.
        /// </summary>
        private GCHandle? _invokedHandle;

        /// <summary>
        /// Pending requests keyed by the command text that a reply carries in command_id_text.
        /// Because the key is text, not a per-call id, only one request per command text can wait
        /// at a time. Every vendor-defined setter and getter shares "set_vendor_defined", so
        /// concurrent calls of those methods queue behind each other in CreateTaskCompletionSource.
        /// </summary>
        private protected readonly ConcurrentDictionary<string, TaskCompletionSource<string>> ResultTaskCollection =
            new ConcurrentDictionary<string, TaskCompletionSource<string>>();

        /// <summary>
        /// Raised with every raw string from the native callback before any parsing, so subscribers
        /// such as SendHidCommandAsync also see messages that carry no command id or are not JSON.
        /// </summary>
        public event EventHandler<string> InvokedResultReceived;
        /// <summary>
        /// Raised with (device_id, key_code) as strings when a callback message has key_type
        /// "0x06"; either item is null when its field is missing.
        /// </summary>
        public event EventHandler<Tuple<string, string>> Execute;

        /// <summary>
        /// One permit, so only one XVI operation runs at a time; every async XVI method waits on
        /// it, while UninitializeXvi and the XviLib property do not.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _xviLock = new System.Threading.SemaphoreSlim(1, 1);
        /// <summary>
        /// Becomes true only after InitializeXviAsync opens a device; UninitializeXvi reads it to
        /// decide whether there is anything to close.
        /// </summary>
        private bool _xviInitialized;

        /// <summary>
        /// Both driver objects are created lazily inside InitializeXviAsync and reused on later
        /// calls; until then they are null, which each XVI method checks before touching _xviLib.
        /// </summary>
        private DriverLibrary.XVIHIDMonitor _xviMonitor;
        private DriverLibrary.XVIHIDLib _xviLib;

        /// <summary>
        /// Private, so Instance is the only way to obtain the manager.
        /// </summary>
        private MouseDeviceManager()
        {
        }

        /// <summary>
        /// Target of the native callback registered in Initialize. It raises InvokedResultReceived,
        /// parses the JSON, completes the pending request named by command_id_text, and finally
        /// raises Execute for key events. Text that is not valid JSON reaches only the event
        /// subscribers.
        /// </summary>
        protected internal void OnInvokedResultReceived(string data)
        {
            InvokedResultReceived?.Invoke(this, data);

            // Only JsonReaderException is swallowed below; other exception types thrown while
            // handling a message are not caught here.
            try
            {
                // 解析JSON数据
                var json = JObject.Parse(data);

                // 获取command_id_text值
                var commandIdText = json["command_id_text"]?.Value<string>() ?? string.Empty;

                // A message without a command id stops here, so it neither completes a request nor
                // reaches the key_type check below.
                if (string.IsNullOrEmpty(commandIdText))
                {
                    return;
                }

                // 尝试移除对应TaskCompletionSource并设置结果
                if (ResultTaskCollection.TryRemove(commandIdText, out var tcs))
                {
                    // The entry is removed before its result is set, so a second reply with the
                    // same command text finds no entry unless a new request has registered one in
                    // the meantime.
                    tcs.SetResult(data);
                }

                // 额外操作keytype字段
                var keyType = json["key_type"]?.Value<string>();
                // Compared as exact text, so "0x6" or "6" would not count as this key type.
                if (keyType == "0x06")
                {
                    var deviceId = json["device_id"]?.Value<string>();
                    var keyCode = json["key_code"]?.Value<string>();

                    // 触发Execute事件
                    var result = new Tuple<string, string>(deviceId, keyCode);
                    Execute?.Invoke(this, result);
                }
            }
            catch (JsonReaderException)
            {
            }
        }

        /// <summary>
        /// Claims the single slot for commandText. If another request still holds it, the loop
        /// retries every 0.5 s until that request's reply, native failure or timeout removes the
        /// entry. Example: two SetLodAsync calls started together; the second polls until the first
        /// finishes, which is about two seconds at most plus up to one polling step.
        /// </summary>
        private async Task<TaskCompletionSource<string>> CreateTaskCompletionSource(string commandText)
        {
            var taskSource = new TaskCompletionSource<string>();

            while (!ResultTaskCollection.TryAdd(commandText, taskSource))
            {
                await Task.Delay(TimeSpan.FromSeconds(0.5));
            }

            return taskSource;
        }

        private async Task<bool> CheckTaskTimeoutAsync(TaskCompletionSource<string> taskSource, string commandText)
        {
            var task = taskSource.Task;
            // The two-second budget starts here, after the native call has already been issued by
            // the caller.
            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(2));

            // A source already faulted by a nonzero native status counts as finished, so this
            // returns false and the caller's following await rethrows that DeviceException.
            if (await Task.WhenAny(task, timeoutTask) == timeoutTask)
            {
                // Frees the slot so a request waiting in CreateTaskCompletionSource can proceed;
                // this source itself is left incomplete.
                ResultTaskCollection.TryRemove(commandText, out _);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 初始化连接。
        /// </summary>
        /// <param name="vendorList">VID列表</param>
        public bool Initialize(int[] vendorList)
        {
            // Turning off native logging is optional here; any exception it throws is ignored so
            // the callback registration below still runs.
            try
            {
                MouseInterop.LogOnOff(false);
            }
            catch (Exception)
            {
            }

            // The delegate lives in a local variable, so the GCHandle is what keeps it reachable
            // after this method returns; without it the collector could reclaim a delegate whose
            // function pointer native code still holds.
            MouseInterop.InvokedCallback callback = OnInvokedResultReceived;
            // The old handle is freed only after the new callback is registered, so the previous
            // delegate stays alive until the native side has switched over. Calling Initialize
            // again therefore replaces the callback without a gap.
            var previousHandle = _invokedHandle;
            _invokedHandle = GCHandle.Alloc(callback);

            var initResult = MouseInterop.SetReceivedCallbackJson(callback);
            previousHandle?.Free();

            // Native status 0 means success; any other value yields false without throwing, and
            // the new handle is kept either way.
            return initResult == 0;
        }

        /// <summary>
        /// 打开指定VID或多个设备。支持传入二维数组。
        /// </summary>
        public async Task<MouseOpenedResult> OpenAsync(int[,] deviceList)
        {
            // Same sequence in every callback-based method: reserve the slot before the native
            // call, so a reply that arrives very quickly already finds its source.
            var taskSource = await CreateTaskCompletionSource("devices_open");

            // Only the number of rows of the two-dimensional list is passed along as the device
            // count.
            int size = deviceList.GetLength(0);
            var result = MouseInterop.DevicesOpen(deviceList, size);
            // A nonzero status means no reply will arrive, so the slot is released at once and the
            // source faulted; the wait below then ends immediately and the await rethrows
            // DeviceException.
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("devices_open", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "devices_open"))
            {
                // Null signals a timeout, unlike a native failure, which surfaces as a thrown
                // DeviceException.
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseOpenedResult>(data);
        }

        /// <summary>
        /// 异步获取单个设备的原始HID接口信息。
        /// </summary>
        public async Task<MouseInfoResult> GetDeviceInfoAsync(int deviceId)
        {
            // Reply is matched by the "get_device_info" command id in the callback JSON.
            var taskSource = await CreateTaskCompletionSource("get_device_info");

            var result = MouseInterop.GetDeviceInfo(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_device_info", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_device_info"))
            {
                return null;
            }

            var data = await taskSource.Task;

            var deviceInfoResult = JsonConvert.DeserializeObject<MouseInfoResult>(data);

            // 若 JSON 中未返回 battery_hex，则从原始数据中提取
            if (string.IsNullOrEmpty(deviceInfoResult?.BatteryHex))
            {
                var rawData = deviceInfoResult?.RawData;
                if (rawData != null && rawData.Count > 0)
                {
                    // 查找 02 25 后紧跟的电池值
                    for (int i = 0; i < rawData.Count - 2; i++)
                    {
                        if (string.Equals(rawData[i], "02", System.StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(rawData[i + 1], "25", System.StringComparison.OrdinalIgnoreCase))
                        {
                            // 下一个元素应该是电池值（十六进制字符串）
                            byte batteryByte = System.Convert.ToByte(rawData[i + 2], 16);
                            // Reformatted as lowercase two-digit hex with a 0x prefix, whatever
                            // the raw spelling; "5A" and "5a" both give "0x5a", and "A" gives
                            // "0x0a".
                            deviceInfoResult.BatteryHex = $"0x{batteryByte:x2}";
                            // Only the first matching pair is used.
                            break;
                        }
                    }
                }
            }

            return deviceInfoResult;
        }

        /// <summary>
        /// 异步获取已经打开连接的设备。
        /// </summary>
        public async Task<MouseOpenedResult> GetOpenedDeviceListAsync()
        {
            // Reply is matched by the "get_opened_devlist" command id.
            var taskSource = await CreateTaskCompletionSource("get_opened_devlist");

            var result = MouseInterop.GetOpenedDeviceList();
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_opened_devlist", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_opened_devlist"))
            {
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseOpenedResult>(data);
        }

        /// <summary>
        /// 异步获取设备LOD。
        /// </summary>
        public async Task<MouseLodResult> GetLodAsync(int deviceId)
        {
            // Reply is matched by the "get_lod" command id and deserialized into MouseLodResult.
            var taskSource = await CreateTaskCompletionSource("get_lod");

            var result = MouseInterop.GetLod(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_lod", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_lod"))
            {
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseLodResult>(data);
        }

        /// <summary>
        /// 异步设置设备LOD。
        /// </summary>
        public async Task<MouseAckResult> SetLodAsync(int deviceId, int index)
        {
            // The setter goes through SetVendorDefined, so its reply is expected under the shared
            // "set_vendor_defined" command id.
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // Builds five bytes from hex text: 01 03 4C 03 followed by index as two hex digits;
            // index 2 gives 01 03 4C 03 02.
            var data = NumberHelper.HexStringToByteArray($"{"01"}{"03"}{"4C03"}{index:X2}");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步设置设备回报率。
        /// </summary>
        public async Task<MouseAckResult> SetPollingRateAsync(int deviceId, int index)
        {
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // Same layout as SetLodAsync with 40 03 in the third and fourth byte; index 8 gives 01
            // 03 40 03 08.
            var data = NumberHelper.HexStringToByteArray($"{"01"}{"03"}{"4003"}{index:X2}");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步获取设备回报率。
        /// </summary>
        public async Task<MousePollingRateResult> GetPollingRateAsync(int deviceId)
        {
            // Reading uses its own native call and the "get_usbreport_rate" command id, not the
            // vendor-defined channel the setter uses.
            var taskSource = await CreateTaskCompletionSource("get_usbreport_rate");

            var result = MouseInterop.GetUsbReportRate(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_usbreport_rate", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_usbreport_rate"))
            {
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MousePollingRateResult>(data);
        }

        /// <summary>
        /// 异步设置防抖时间。
        /// </summary>
        public async Task<MouseAckResult> SetDebounceTimeAsync(int deviceId, int value)
        {
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // value is written as hex, so decimal 16 goes out as 01 03 4E 03 10.
            var data = NumberHelper.HexStringToByteArray($"{"01"}{"03"}{"4E03"}{value:X2}");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步设置低续航是否开启。
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        /// <param name="value">是否开启低续航</param>
        public async Task<MouseAckResult> SetWakeAsync(int deviceId, bool value)
        {
            var enable = value ? 1 : 0;
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // Eight bytes: 42 08, five zero bytes, then 01 when value is true or 00 when false.
            var data = NumberHelper.HexStringToByteArray($"{"42"}{"08"}{"0000000000"}{enable:X2}");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步设置传感器信息功能开关
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        /// <param name="subCmd">子指令</param>
        /// <param name="enable">是否开启</param>
        /// <param name="cmd">指令值，默认101</param>
        public async Task<MouseAckResult> SetSensorInfoAsync(int deviceId, int subCmd, bool enable,
            int cmd = 101)
        {
            var enableValue = enable ? 1 : 0;
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // {cmd(2)}{subCmd(2)}{enable(2)}00
            var data = NumberHelper.HexStringToByteArray($"{cmd:X2}{subCmd:X2}{enableValue:X2}00");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步设置带额外数据的传感器信息
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        /// <param name="subCmd">子指令</param>
        /// <param name="enable">是否开启</param>
        /// <param name="extraData">额外数据</param>
        /// <param name="cmd">指令值，默认101</param>
        public async Task<MouseAckResult> SetSensorInfoWithDataAsync(int deviceId, int subCmd, bool enable,
            byte[] extraData, int cmd = 101)
        {
            var enableValue = enable ? 1 : 0;
            // extraData is read only when enable is true, so it may be null when disabling; the
            // length byte is then 00.
            var dataLen = enable ? extraData.Length : 0;
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // {cmd(2)}{subCmd(2)}{enable(2)}{dataLen(2)}{data...}
            var hexStr = $"{cmd:X2}{subCmd:X2}{enableValue:X2}{dataLen:X2}";
            if (enable && extraData.Length > 0)
            {
                // Example: subCmd 7, enable true, extraData {0x0A} gives 65 07 01 01 0A.
                hexStr += string.Join("", extraData.Select(b => $"{b:X2}"));
            }

            var data = NumberHelper.HexStringToByteArray(hexStr);
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步查询传感器信息功能状态
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        /// <param name="subCmd">子指令</param>
        /// <param name="cmd">指令值，默认102</param>
        public async Task<MouseAckResult> GetSensorInfoAsync(int deviceId, int subCmd,
            int cmd = 102)
        {
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // {cmd(2)}{subCmd(2)}
            var data = NumberHelper.HexStringToByteArray($"{cmd:X2}{subCmd:X2}");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步设置电池灯确认状态
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        /// <param name="enable">是否启用电池灯（true=开启，false=关闭）</param>
        public async Task<MouseAckResult> SetBatteryLedAsync(int deviceId, bool enable)
        {
            // 协议: first_byte=7, file_id=3, 1, enable_value
            // enable=true → 0x00, enable=false → 0x01
            var enableValue = !enable ? 1 : 0;
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // Sent as raw bytes rather than hex text, and identical to what
            // SetBatteryLedDirectAsync writes.
            var data = new byte[] { 7, 3, 1, (byte)enableValue };
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步获取电池灯确认状态
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        public async Task<MouseAckResult> GetBatteryLedAsync(int deviceId)
        {
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // Read request uses a leading 8 with a trailing zero byte; GetBatteryLedDirectAsync
            // sends the same four bytes.
            var data = new byte[] { 8, 3, 1, 0 };
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 设置鼠标按键映射为组合键宏
        /// </summary>
        /// <param name="did"></param>
        /// <param name="ki">按键编号</param>
        /// <param name="mi">功能按键</param>
        /// <param name="trigger">触发方式</param>
        /// <param name="times">循环次数 loop_mode = 3</param>
        /// @remark
        /// <list type="bullet|number|table">
        /// <item><term>trigger == 0</term><description>为按下一直触发直到结束时停止，loop_high_byte,loop_low_byte = 0x00</description></item>
        /// <item><term>trigger == 1</term><description>为按下一直触发直到结束时停止，loop_high_byte,loop_low_byte =0x27,0x11</description></item>
        /// <item><term>trigger == 2</term><description>为触发一次，loop_high_byte,loop_low_byte =0x27,0x12</description></item>
        /// <item><term>trigger == 3</term><description>为触发multiple次，loop_high_byte,loop_low_byte =0x00 ,multiple</description></item>
        /// </list>
        public async Task<string> SetMouseKeyMacroAsync(int did, int ki, int mi, int trigger, int times = 0)
        {
            // loop stays empty for any trigger outside 0 to 3, so the command then has only three
            // bytes.
            var loop = string.Empty;
            switch (trigger)
            {
                case 0:
                    loop = "0000";
                    break;
                case 1:
                    loop = "2711";
                    break;
                case 2:
                    loop = "2712";
                    break;
                case 3:
                    // times becomes two hex digits after a zero byte, e.g. 10 gives "000A".
                    loop = $"00{times:X2}";
                    break;
            }

            var taskSource = await CreateTaskCompletionSource("set_keymap");
            // Example: mi 5, trigger 3, times 10 gives "100577000A", the five bytes 10 05 77 00
            // 0A; both ki and the byte count are cast to byte for the native call.
            var cmdDataHex = $"10{mi:X2}77{loop}";
            var byteCommand = NumberHelper.HexStringToByteArray(cmdDataHex);

            var result = MouseInterop.SetKeymap(did, (byte)ki, (byte)byteCommand.Length, byteCommand);
            // The half-second pause comes before the status check and before the two-second wait
            // starts, so even a failing call takes at least 500 ms.
            await Task.Delay(500);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_keymap", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_keymap"))
            {
                return null;
            }

            // Returns the raw reply JSON without deserializing it.
            return await taskSource.Task;
        }

        /// <summary>
        /// 异步获取设备DPI
        /// </summary>
        /// <param name="deviceId"></param>
        public async Task<MouseDpiResult> GetDpiAsync(int deviceId)
        {
            // Reply is matched by the "get_dpi" command id and deserialized into MouseDpiResult.
            var taskSource = await CreateTaskCompletionSource("get_dpi");

            var result = MouseInterop.GetDpi(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_dpi", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_dpi"))
            {
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseDpiResult>(data);
        }

        /// <summary>
        /// 异步设置设备DPI
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        /// <param name="dpiIndex">DPI索引</param>
        /// <param name="dpiSize">DPI档位数量</param>
        /// <param name="dpiSet">DPI档位设置值</param>
        public async Task<string> SetDpiAsync(int deviceId, byte dpiIndex, byte dpiSize, MouseDpiValue[] dpiSet)
        {
            var taskSource = await CreateTaskCompletionSource("set_dpi");

            // dpiIndex, dpiSize and the array go to native code unchanged; whether dpiSize agrees
            // with dpiSet.Length is not checked here.
            var result = MouseInterop.SetDpi(deviceId, dpiIndex, dpiSize, dpiSet);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_dpi", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_dpi"))
            {
                return null;
            }

            // Returns the raw reply JSON.
            return await taskSource.Task;
        }

        /// <summary>
        /// 异步获取设备协议版本
        /// </summary>
        /// <param name="deviceId">设备编号</param>
        public async Task<string> GetProtocolVersionAsync(int deviceId)
        {
            // Reply is matched by the "get_protocol_version" command id and returned as raw JSON.
            var taskSource = await CreateTaskCompletionSource("get_protocol_version");

            var result = MouseInterop.GetProtocolVersion(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_protocol_version", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_protocol_version"))
            {
                return null;
            }

            return await taskSource.Task;
        }

        /// <summary>
        /// 异步获取设备换手设置
        /// </summary>
        /// <param name="deviceId">设备标识号</param>
        public async Task<MouseSwitchingHandsResult> GetSwitchHandsAsync(int deviceId)
        {
            // Reading uses the "get_switching_hands" command id, while SetSwitchHandsAsync goes
            // through the vendor-defined channel.
            var taskSource = await CreateTaskCompletionSource("get_switching_hands");
            var result = MouseInterop.GetSwitchingHands(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_switching_hands", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_switching_hands"))
            {
                return null;
            }

            var data = await taskSource.Task;
            return JsonConvert.DeserializeObject<MouseSwitchingHandsResult>(data);
        }

        /// <summary>
        /// 异步设置设备换手。
        /// </summary>
        /// <param name="deviceId">设备标识号</param>
        /// <param name="hand">换手设置值</param>
        public async Task<MouseAckResult> SetSwitchHandsAsync(int deviceId, byte hand)
        {
            var taskSource = await CreateTaskCompletionSource("set_vendor_defined");
            // hand 1 gives 01 03 46 03 01.
            var data = NumberHelper.HexStringToByteArray($"{"01"}{"03"}{"4603"}{hand:X2}");
            var result = MouseInterop.SetVendorDefined(deviceId, data.Length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_vendor_defined", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_vendor_defined"))
            {
                return null;
            }

            var json = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseAckResult>(json);
        }

        /// <summary>
        /// 异步获取设备防抖时间。
        /// </summary>
        /// <param name="deviceId"></param>
        public async Task<MouseDebounceResult> GetDebounceTimeAsync(int deviceId)
        {
            // Reply is matched by the "get_debounce_time" command id.
            var taskSource = await CreateTaskCompletionSource("get_debounce_time");

            var result = MouseInterop.GetDebounceTime(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_debounce_time", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_debounce_time"))
            {
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseDebounceResult>(data);
        }

        /// <summary>
        /// 获取无线连接状态。
        /// </summary>
        /// <param name="deviceId"></param>
        public async Task<string> GetWirelessStatusAsync(int deviceId)
        {
            // The reply must carry "report_device_status" as its command id to complete this
            // request.
            var taskSource = await CreateTaskCompletionSource("report_device_status");

            var result = MouseInterop.GetWirelessStatus(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("report_device_status", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "report_device_status"))
            {
                return null;
            }

            return await taskSource.Task;
        }

        /// <summary>
        /// 异步获取设备按键映射。
        /// </summary>
        public async Task<MouseKeymapResult> GetKeymapAsync(int deviceId)
        {
            // Reply is matched by the "get_keymap" command id and deserialized into
            // MouseKeymapResult.
            var taskSource = await CreateTaskCompletionSource("get_keymap");

            var result = MouseInterop.GetKeymap(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_keymap", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_keymap"))
            {
                return null;
            }

            var data = await taskSource.Task;

            return JsonConvert.DeserializeObject<MouseKeymapResult>(data);
        }

        /// <summary>
        /// 异步设置设备按键映射。
        /// </summary>
        public async Task<string> SetKeymapAsync(int deviceId, byte index, byte length, byte[] data)
        {
            var taskSource = await CreateTaskCompletionSource("set_keymap");

            // length is passed separately from data and is not compared with data.Length here.
            var result = MouseInterop.SetKeymap(deviceId, index, length, data);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_keymap", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_keymap"))
            {
                return null;
            }

            return await taskSource.Task;
        }

        /// <summary>
        /// Sends macro hex text in pieces of 110 characters (55 bytes). Each piece is tagged with
        /// its byte offset pos and the total byte count, with 500 ms between pieces. Only the last
        /// piece's status and the single "set_macro" reply decide the result.
        /// </summary>
        public async Task<string> SetMacroAsync(int deviceId, int index, string data)
        {
            var taskSource = await CreateTaskCompletionSource("set_macro");
            var result = 0;
            var len = 110;
            // Characters past the first 500 are dropped, so total is at most 250 bytes.
            var segment = data.Length <= 500 ? data : data.Substring(0, 500);
            int total = segment.Length / 2;
            int pos = 0;
            // Trace for 300 characters: total is 150; chars 0–109 go at pos 0, chars 110–219 at
            // pos 55, then 80 remain and the call below sends them at pos 110. pos is recomputed
            // from i after each piece.
            for (int i = 0; segment.Length > len; i++, pos = i * (len / 2))
            {
                var str = segment.Substring(0, len);
                segment = segment.Remove(0, len);
                // The status of these intermediate calls is not examined.
                MouseInterop.SetMacro(deviceId, index, pos, total, str);
                await Task.Delay(500);
            }

            // Final or only piece; text of 110 characters or fewer skips the loop and is sent here
            // at pos 0.
            result = MouseInterop.SetMacro(deviceId, index, pos, total, segment);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("set_macro", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "set_macro"))
            {
                return null;
            }

            return await taskSource.Task;
        }

        /// <summary>
        /// 异步获取设备固件信息。
        /// </summary>
        public async Task<string> GetTlvAsync(int deviceId)
        {
            // Reply is matched by the "get_tlv" command id and returned as raw JSON.
            var taskSource = await CreateTaskCompletionSource("get_tlv");

            var result = MouseInterop.GetTlv(deviceId);
            if (result != 0)
            {
                ResultTaskCollection.TryRemove("get_tlv", out _);
                taskSource.SetException(new DeviceException(result));
            }

            if (await CheckTaskTimeoutAsync(taskSource, "get_tlv"))
            {
                return null;
            }

            return await taskSource.Task;
        }

        /// <summary>
        /// 直连HID设备发送指令并接收响应
        /// </summary>
        /// <param name="hidDevice">已连接的vendor HID设备</param>
        /// <param name="outputReportId">输出报告Report ID</param>
        /// <param name="inputReportId">输入报告Report ID</param>
        /// <param name="commandData">指令数据（第一个字节为命令类型，后续为参数）</param>
        /// <returns>响应数据字节数组，超时返回null</returns>
        private async Task<byte[]> SendHidCommandAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId, byte[] commandData)
        {
            // 用TaskCompletionSource等待设备响应
            var tcs = new TaskCompletionSource<byte[]>();
            // Replies are recognized by their first byte equalling this command byte.
            var expectedCmd = commandData[0];

            // 打开设备
            if (!hidDevice.IsOpen)
            {
                // The device is opened on demand and left open afterwards.
                hidDevice.OpenDevice();
            }

            // 设置OnInvokedResultReceived事件来接收设备响应
            EventHandler<string> invokedHandler = (sender, data) =>
            {
                // Second reply source: callback JSON whose rawdata array holds hex strings.
                // Messages without rawdata are skipped, and any parse error is swallowed, so
                // unrelated traffic cannot disturb the wait.
                try
                {
                    var json = JObject.Parse(data);
                    var rawData = json["rawdata"] as JArray;
                    if (rawData == null || rawData.Count == 0) return;

                    // 解析第一个字节判断是否为期望的响应
                    var firstByte = Convert.ToByte(rawData[0].ToString(), 16);
                    if (firstByte != expectedCmd) return;

                    // 对于子命令类指令（cmd < 176），需要验证第二个字节也匹配
                    if (commandData.Length >= 2 && rawData.Count >= 2 && expectedCmd < 176)
                    {
                        // For command bytes below 176 (0xB0) the second byte must also equal the
                        // sub-command byte; commands such as 0xB6 or 0xB7, and one-byte commands,
                        // are matched on the first byte alone.
                        var secondByte = Convert.ToByte(rawData[1].ToString(), 16);
                        if (secondByte != commandData[1]) return;
                    }

                    // 转换为byte数组
                    var response = rawData.Select(t => Convert.ToByte(t.ToString(), 16)).ToArray();
                    // TrySetResult lets whichever source answers first, callback or HID read, win;
                    // the later one becomes a no-op.
                    tcs.TrySetResult(response);
                }
                catch
                {
                }
            };

            // Subscribed before the write so a reply arriving right after it is not missed.
            InvokedResultReceived += invokedHandler;

            // 直接通过HID发送
            hidDevice.ReadReport(OnReport);

            // The buffer is at least the device's output report length, with the report ID in byte
            // 0 and the command after it. Example: report length 65 and a 4-byte command give 65
            // bytes, with bytes 1–4 holding the command and the rest zero; a longer command
            // enlarges the buffer to its length plus one.
            var writeBuffer = new byte[Math.Max(hidDevice.Capabilities.OutputReportByteLength,
                commandData.Length + 1)];
            writeBuffer[0] = outputReportId;
            Array.Copy(commandData, 0, writeBuffer, 1, commandData.Length);

            // On a failed write the handler is detached and the task cancelled, which stops
            // OnReport from queuing further reads; null is returned.
            if (!hidDevice.Write(writeBuffer))
            {
                InvokedResultReceived -= invokedHandler;
                tcs.TrySetCanceled();
                return null;
            }

            // 等待响应，500ms超时
            var result = await Task.WhenAny(tcs.Task, Task.Delay(500));
            // Detached on both outcomes so the handler does not stay attached to the singleton's
            // event.
            InvokedResultReceived -= invokedHandler;

            if (result != tcs.Task)
            {
                // 结束等待，使读取回调不再重新挂起
                tcs.TrySetCanceled();
                return null;
            }

            // The task is already complete here, so this only unwraps the bytes.
            return await tcs.Task;

            // Accepts an input report with the expected report ID whose data starts with the
            // command byte. Anything else queues another read while the task is pending and the
            // device is connected. Unlike the callback path, no second-byte check is made here.
            void OnReport(HidReport report)
            {
                if (report.ReportId == inputReportId && report.Data != null && report.Data.Length > 0)
                {
                    if (report.Data[0] == expectedCmd)
                    {
                        // 匹配当前指令，设置结果
                        tcs.TrySetResult(report.Data);
                    }
                    else
                    {
                        // 收到了不相关的数据，继续等待正确的响应
                        if (!tcs.Task.IsCompleted && hidDevice.IsConnected)
                        {
                            hidDevice.ReadReport(OnReport);
                        }
                    }
                }
                else
                {
                    if (!tcs.Task.IsCompleted && hidDevice.IsConnected)
                    {
                        hidDevice.ReadReport(OnReport);
                    }
                }
            }
        }

        /// <summary>
        /// 直连HID设备设置传感器信息功能开关
        /// </summary>
        public async Task<byte[]> SetSensorInfoDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId, int subCmd, bool enable, int cmd = 101)
        {
            var enableValue = enable ? 1 : 0;
            // Three bytes with no trailing zero, unlike SetSensorInfoAsync; subCmd 4 enabled gives
            // 65 04 01.
            var commandData = new byte[] { (byte)cmd, (byte)subCmd, (byte)enableValue };
            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 直连HID设备查询传感器信息功能状态
        /// </summary>
        public async Task<byte[]> GetSensorInfoDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId, int subCmd, int cmd = 102)
        {
            // Two bytes, e.g. 66 04 for subCmd 4 with the default cmd.
            var commandData = new byte[] { (byte)cmd, (byte)subCmd };
            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 直连HID设备设置带额外数据的传感器信息
        /// </summary>
        public async Task<byte[]> SetSensorInfoWithDataDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId, int subCmd, bool enable, byte[] extraData, int cmd = 101)
        {
            var enableValue = enable ? 1 : 0;
            var dataLen = enable ? extraData.Length : 0;
            // Four header bytes plus the extra data; extraData may be null when enable is false,
            // giving just cmd, subCmd, 00, 00. Enabled with {0x0A} gives 65 07 01 01 0A.
            var commandData = new byte[4 + dataLen];
            commandData[0] = (byte)cmd;
            commandData[1] = (byte)subCmd;
            commandData[2] = (byte)enableValue;
            commandData[3] = (byte)dataLen;
            if (enable && extraData.Length > 0)
            {
                Array.Copy(extraData, 0, commandData, 4, extraData.Length);
            }

            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 直连HID设备设置电池灯状态
        /// </summary>
        public async Task<byte[]> SetBatteryLedDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId, bool enable)
        {
            // Inverted as in SetBatteryLedAsync: enable true sends 00, false sends 01.
            var enableValue = !enable ? 1 : 0;
            var commandData = new byte[] { 7, 3, 1, (byte)enableValue };
            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 直连HID设备获取电池灯状态
        /// </summary>
        public async Task<byte[]> GetBatteryLedDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId)
        {
            var commandData = new byte[] { 8, 3, 1, 0 };
            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 直连HID设备设置多档DPI值 (写入指令0xB6)
        /// </summary>
        /// <param name="hidDevice">已连接的vendor HID设备</param>
        /// <param name="outputReportId">输出报告Report ID（设备配置通道）</param>
        /// <param name="inputReportId">输入报告Report ID</param>
        /// <param name="currentIndex">当前DPI档位</param>
        /// <param name="dpiXValues">X轴DPI值数组（每个元素ushort）</param>
        /// <param name="dpiYValues">Y轴DPI值数组（每个元素ushort）</param>
        /// <param name="rgbColors">LED灯颜色数组（RGB格式，缺省为白色）</param>
        /// <param name="dpiLightOn">DPI灯是否开启</param>
        /// <returns>设备响应数据，超时返回null</returns>
        public async Task<byte[]> SetDpiDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId, byte currentIndex, ushort[] dpiXValues, ushort[] dpiYValues,
            uint[] rgbColors = null, bool dpiLightOn = true)
        {
            // The stage count comes from dpiXValues, so dpiYValues must hold at least as many
            // entries.
            var stageCount = (byte)dpiXValues.Length;
            // 报文格式：
            // B6 [0]
            // Current [1]
            // 每档: X H, X L, Y H, Y L
            // 00
            // 每档: R G B
            // 00
            // OFF
            var commandData = new byte[2 + stageCount * 4 + 1 + stageCount * 3 + 1 + 1];
            // Example with two stages at 800 and 1600 on both axes: 19 bytes, B6, index, 03 20 03
            // 20 06 40 06 40, 00, six colour bytes, 00, light flag.
            commandData[0] = 0xB6;
            commandData[1] = currentIndex;

            // DPI数据
            for (int i = 0; i < stageCount; i++)
            {
                var offset = 2 + i * 4;
                // Each value goes high byte first; 800 = 0x0320 gives 03 20.
                commandData[offset] = (byte)(dpiXValues[i] >> 8);
                commandData[offset + 1] = (byte)(dpiXValues[i] & 0xFF);
                commandData[offset + 2] = (byte)(dpiYValues[i] >> 8);
                commandData[offset + 3] = (byte)(dpiYValues[i] & 0xFF);
            }

            // 2 + 4 × stages; 10 for two stages.
            var colorStart = 2 + stageCount * 4;

            commandData[colorStart] = 0x00;

            // RGB颜色数据
            for (int i = 0; i < stageCount; i++)
            {
                var colorOffset = colorStart + 1 + i * 3;
                // Missing or short rgbColors fall back to 0xFFFFFF; only the low three bytes are
                // used, so 0x00FF8000 gives FF 80 00.
                var rgb = (rgbColors != null && i < rgbColors.Length) ? rgbColors[i] : 0xFFFFFFu;
                commandData[colorOffset] = (byte)((rgb >> 16) & 0xFF);
                commandData[colorOffset + 1] = (byte)((rgb >> 8) & 0xFF);
                commandData[colorOffset + 2] = (byte)(rgb & 0xFF);
            }

            // 17 for two stages, so the last two bytes sit at 17 and 18.
            var onOffOffset = colorStart + 1 + stageCount * 3;

            commandData[onOffOffset] = 0x00;
            commandData[onOffOffset + 1] = (byte)(dpiLightOn ? 0x00 : 0x01); // 0x00=On, 0x01=Off

            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 直连HID设备获取多档DPI值 (读取指令0xB7)
        /// </summary>
        /// <param name="hidDevice">已连接的vendor HID设备</param>
        /// <param name="outputReportId">输出报告Report ID（设备配置通道）</param>
        /// <param name="inputReportId">输入报告Report ID</param>
        /// <param name="stageCount">要解析的DPI档位数</param>
        /// <returns>(当前档位, X轴DPI值数组, Y轴DPI值数组)，超时返回null</returns>
        public async Task<(byte currentIndex, ushort[] dpiXValues, ushort[] dpiYValues)?> GetDpiDirectAsync(
            HidDevice hidDevice, byte outputReportId, byte inputReportId, int stageCount)
        {
            // Single-byte read command, matched on its first byte only.
            var commandData = new byte[] { 0xB7 };
            var response = await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
            // At least seven bytes are needed before any stage data can be located.
            if (response == null || response.Length < 7)
            {
                return null;
            }

            // 响应格式：B7 [current] [count] ...，DPI数据从第7字节开始
            // DPI数据格式：每个档位4字节 (X_hi, X_lo, Y_hi, Y_lo)
            var currentIndex = response[1];
            var reportedCount = response[2];
            // Parses no more stages than the device reports or the caller asks for. Example:
            // stageCount 5 and reported 3 give 3 stages, needing at least 7 + 12 = 19 bytes.
            var actualCount = Math.Min(stageCount, reportedCount);
            // Bytes 3 to 6 are skipped.
            var dataStart = 7;

            // A response too short for the stages returns null rather than partial arrays.
            if (response.Length < dataStart + actualCount * 4)
            {
                return null;
            }

            var dpiXValues = new ushort[actualCount];
            var dpiYValues = new ushort[actualCount];
            for (int i = 0; i < actualCount; i++)
            {
                var offset = dataStart + i * 4;
                // Reassembled high byte first, the reverse of SetDpiDirectAsync's split.
                dpiXValues[i] = (ushort)((response[offset] << 8) | response[offset + 1]);
                dpiYValues[i] = (ushort)((response[offset + 2] << 8) | response[offset + 3]);
            }

            return (currentIndex, dpiXValues, dpiYValues);
        }

        /// <summary>
        /// 直连HID设备获取设备信息 (读取指令0x02, TLV格式响应)
        /// </summary>
        /// <param name="hidDevice">已连接的vendor HID设备</param>
        /// <param name="outputReportId">输出报告Report ID（设备配置通道）</param>
        /// <param name="inputReportId">输入报告Report ID</param>
        /// <returns>TLV格式的原始响应数据</returns>
        public async Task<byte[]> GetDeviceInfoDirectAsync(HidDevice hidDevice, byte outputReportId,
            byte inputReportId)
        {
            // Single-byte request; ParseDeviceInfoTlv can read its response.
            var commandData = new byte[] { 0x02 };
            return await SendHidCommandAsync(hidDevice, outputReportId, inputReportId, commandData);
        }

        /// <summary>
        /// 从TLV响应数据中解析出电池电量和绒毛版标记
        /// Type 0x25 = Battery, Type 0x04 = SerialNumber
        /// 电池值为 188 (0xBC) 时表示绒毛版
        /// </summary>
        /// <param name="rawData">原始TLV响应数据（完整HID响应）</param>
        /// <returns>电池百分比（null表示未找到Battery字段），绒毛版标记，序列号字节</returns>
        public static (int? batteryPercent, bool isCottonVersion, byte[] serialBytes) ParseDeviceInfoTlv(
            byte[] rawData)
        {
            // These defaults come back when no field is found, including for an empty array.
            int? batteryPercent = null;
            var isCottonVersion = false;
            byte[] serialBytes = null;

            // 在原始数据中搜索TLV结构
            for (var i = 0; i < rawData.Length - 2; i++)
            {
                // Every 0x02 byte is tried as a field start, so the scan can also hit 0x02 inside
                // other data; a later match overwrites an earlier one.
                if (rawData[i] != 0x02) continue;

                var tlvType = rawData[i + 1];

                // SerialNumber: Type 0x04
                if (tlvType == 0x04)
                {
                    // Only the first four serial bytes are copied even if the length byte says
                    // more; it must be at least 4 with four bytes following. Example 02 04 06 A1
                    // B2 C3 D4 gives A1 B2 C3 D4.
                    var serialLen = rawData[i + 2];
                    if (i + 6 <= rawData.Length && serialLen >= 4 && i + 3 + 4 <= rawData.Length)
                    {
                        serialBytes = new byte[4];
                        Array.Copy(rawData, i + 3, serialBytes, 0, 4);
                    }
                }
                // Battery: Type 0x25
                else if (tlvType == 0x25)
                {
                    if (i + 2 < rawData.Length)
                    {
                        // The battery value follows the type byte directly, with no length byte;
                        // 02 25 5A gives 90, while 02 25 BC gives 100 and the cotton flag.
                        var batteryVal = rawData[i + 2];
                        // 绒毛版: 0xBC = 188
                        if (batteryVal == 188)
                        {
                            isCottonVersion = true;
                            batteryPercent = 100;
                        }
                        else
                        {
                            batteryPercent = batteryVal;
                        }
                    }
                }
            }

            return (batteryPercent, isCottonVersion, serialBytes);
        }

        /// <summary>
        /// Exposes the driver object outside _xviLock; null until the first InitializeXviAsync.
        /// </summary>
        public DriverLibrary.XVIHIDLib XviLib => _xviLib;

        /// <summary>
        /// Opens the first local device whose path contains both VID and PID as four uppercase hex
        /// digits; vid 0x1A2B and pid 0x000C search for "1A2B" and "000C" anywhere in the path. The
        /// monitor keeps running after a successful open and is stopped when nothing opens.
        /// </summary>
        public async Task<bool> InitializeXviAsync(ushort vid, ushort pid)
        {
            await _xviLock.WaitAsync();
            try
            {
                // Enumeration and opening run on the thread pool while the lock is held, so no
                // other XVI call interleaves.
                return await Task.Run(() =>
                {
                    // Reused across calls, so initializing again does not create new driver
                    // objects.
                    if (_xviMonitor == null)
                        _xviMonitor = new DriverLibrary.XVIHIDMonitor();
                    if (_xviLib == null)
                        _xviLib = new DriverLibrary.XVIHIDLib();

                    _xviMonitor.StartMonitor();
                    var deviceMap = _xviMonitor.GetLocalDeviceList();
                    var vidStr = vid.ToString("X4");
                    var pidStr = pid.ToString("X4");
                    foreach (var kvp in deviceMap)
                    {
                        var path = kvp.Key.ToUpperInvariant();
                        if ((path.Contains(pidStr) && path.Contains(vidStr)))
                        {
                            // A path that fails to open moves the search on to the next matching
                            // path.
                            if (_xviLib.OpenDevice(kvp.Key))
                            {
                                _xviInitialized = true;
                                return true;
                            }
                        }
                    }
                    _xviMonitor.StopMonitor();
                    return false;
                });
            }
            catch (Exception)
            {
                // Any exception clears the flag, even if an earlier call had opened a device.
                _xviInitialized = false;
                return false;
            }
            finally
            {
                _xviLock.Release();
            }
        }

        /// <summary>
        /// Returns at once unless an earlier InitializeXviAsync opened a device. Errors while
        /// closing are ignored and the flag is cleared anyway; the driver objects are kept for
        /// reuse.
        /// </summary>
        public void UninitializeXvi()
        {
            if (!_xviInitialized) return;
            try
            {
                _xviLib?.CloseDevice();
                _xviMonitor?.StopMonitor();
            }
            catch (Exception)
            {
            }
            _xviInitialized = false;
        }

        /// <summary>
        /// Without a driver object the result is (0, 0), which looks the same as a zero reading.
        /// </summary>
        public async Task<(byte batteryStatus, byte batteryLevel)> GetBatteryXviAsync()
        {
            await _xviLock.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    byte status = 0, level = 0;
                    _xviLib?.GetBattery(ref status, ref level);
                    return (status, level);
                });
            }
            finally
            {
                _xviLock.Release();
            }
        }

        public async Task<string> GetDeviceVersionXviAsync()
        {
            await _xviLock.WaitAsync();
            try
            {
                // An empty string is returned when no driver object exists.
                return await Task.Run(() => _xviLib?.GetFWVer() ?? "");
            }
            finally
            {
                _xviLock.Release();
            }
        }

        public async Task<string> GetDongleVersionXviAsync()
        {
            await _xviLock.WaitAsync();
            try
            {
                // Same as the device version read, but for the dongle; empty string without a
                // driver.
                return await Task.Run(() => _xviLib?.GetDongleFWVer() ?? "");
            }
            finally
            {
                _xviLock.Release();
            }
        }

        /// <summary>
        /// Reads the stage table for a profile: the count is at byte 8, and each stage takes 4
        /// bytes from byte 9, the first two being a value stored high byte first. Zero values are
        /// skipped, so stageData can be shorter than stageNum. Example: count 3 with values 400, 0,
        /// 1600 gives (3, active, [400, 1600]).
        /// </summary>
        public async Task<(byte stageNum, byte stageActive, ushort[] stageData)> GetDpiStageInfoXviAsync(byte profileId = 1)
        {
            await _xviLock.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    if (_xviLib == null) return ((byte)0, (byte)0, Array.Empty<ushort>());
                    byte active = 0;
                    var data = _xviLib.GetDPIStageInfo(profileId, 6, ref active);
                    var count = data[8];
                    var stages = new System.Collections.Generic.List<ushort>();
                    for (int i = 0; i < count; i++)
                    {
                        var v = (ushort)((data[9 + 4 * i] << 8) + data[10 + 4 * i]);
                        if (v == 0) continue;
                        stages.Add(v);
                    }
                    return (count, active, stages.ToArray());
                });
            }
            finally { _xviLock.Release(); }
        }

        public async Task SetButtonXviAsync(byte profileId, byte buttonId, byte functionId, byte[] dataP, byte dataPSize)
        {
            await _xviLock.WaitAsync();
            // The call is skipped without a driver object, and the method still completes
            // normally.
            try { await Task.Run(() => { if (_xviLib != null) _xviLib.SetButton(profileId, buttonId, functionId, dataP, dataPSize); }); }
            finally { _xviLock.Release(); }
        }

        public async Task<byte[]> GetButtonXviAsync(byte profileId, byte buttonId)
        {
            await _xviLock.WaitAsync();
            // Without a driver, 65 zero bytes come back; otherwise whatever GetButton returns when
            // given a 255-byte buffer.
            try { return await Task.Run(() => { if (_xviLib == null) return new byte[65]; var outData = new byte[255]; return _xviLib.GetButton(profileId, buttonId, 0, outData, 0); }); }
            finally { _xviLock.Release(); }
        }

        public async Task RestoreDefaultXviAsync()
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    // Each of the five buttons gets its own constant as a single data byte under
                    // the button-code function on profile 1.
                    foreach (var (btn, type) in new[] { (XviDataMapper.BUTTON_LEFT, XviDataMapper.BUTTON_LEFT), (XviDataMapper.BUTTON_RIGHT, XviDataMapper.BUTTON_RIGHT), (XviDataMapper.BUTTON_MIDDLE, XviDataMapper.BUTTON_MIDDLE), (XviDataMapper.BUTTON_BACKWARD, XviDataMapper.BUTTON_BACKWARD), (XviDataMapper.BUTTON_FORWARD, XviDataMapper.BUTTON_FORWARD) })
                    {
                        var data = new byte[255];
                        data[0] = type;
                        _xviLib.SetButton(1, btn, XviDataMapper.FUNC_BUTTON_CODE, data, 1);
                    }
                });
            }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// stageData is interleaved as X, Y pairs. Example: stageNum 2 with [800, 800, 1600, 1600]
        /// gives 01 02 03 20 03 20 06 40 06 40. Stages without a full pair in stageData stay zero.
        /// The active stage is set only after the table is written.
        /// </summary>
        public async Task SetDpiStageInfoXviAsync(byte stageNum, byte stageActive, ushort[] stageData)
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    var stageInfo = new byte[2 + stageNum * 4];
                    stageInfo[0] = 1; stageInfo[1] = stageNum;
                    for (int i = 0; i < stageNum && i * 2 + 1 < stageData.Length; i++)
                    {
                        var x = stageData[i * 2]; var y = stageData[i * 2 + 1];
                        var offset = 2 + i * 4;
                        stageInfo[offset] = (byte)(x >> 8); stageInfo[offset + 1] = (byte)(x & 0xFF);
                        stageInfo[offset + 2] = (byte)(y >> 8); stageInfo[offset + 3] = (byte)(y & 0xFF);
                    }
                    _xviLib.SetDPIStageInfo(stageInfo, stageInfo.Length);
                    _xviLib.SetActiveDPI(1, stageActive);
                });
            }
            finally { _xviLock.Release(); }
        }

        public async Task<uint> GetPollingInfoXviAsync()
        {
            await _xviLock.WaitAsync();
            try
            {
                // Stays 1 when there is no driver; a device reading of 0 is also turned into 1.
                // The lambda writes it, so it is valid only after the await.
                uint result = 1;
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    byte pollingInfo = 0;
                    _xviLib.GetPollingInfo(1, ref pollingInfo);
                    if (pollingInfo == 0) pollingInfo = 1;
                    result = pollingInfo;
                });
                return result;
            }
            finally { _xviLock.Release(); }
        }

        public async Task SetPollingInfoXviAsync(uint pollingInfo)
        {
            await _xviLock.WaitAsync();
            // Only the low byte reaches the device, so 257 is sent as 1.
            try { await Task.Run(() => { if (_xviLib != null) _xviLib.SetPollingInfo(1, (byte)pollingInfo); }); }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// Five known types use dedicated setters with the low byte of value1 and a 30 ms pause;
        /// any other type goes out as a generic 65-byte report.
        /// </summary>
        public async Task SetPerformationParamXviAsync(byte type, uint value1, uint value2 = 0, uint value3 = 0, uint value4 = 0, uint value5 = 0, uint value6 = 0, uint value7 = 0, uint value8 = 0)
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    byte state = 1;
                    switch (type)
                    {
                        case XviDataMapper.PARAM_MOTION_SYNC: _xviLib.SetMotionSync(state, (byte)(value1 & 0xFF)); _xviLib.MySleep(30); break;
                        case XviDataMapper.PARAM_ANGLE_SNAP: _xviLib.SetAngleSnap(state, (byte)(value1 & 0xFF)); _xviLib.MySleep(30); break;
                        case XviDataMapper.PARAM_RIPPLE_CONTROL: _xviLib.SetRippleControl(state, (byte)(value1 & 0xFF)); _xviLib.MySleep(30); break;
                        case XviDataMapper.PARAM_LOD: byte lod = (byte)(value1 & 0xFF); _xviLib.SetLOD(state, ref lod); _xviLib.MySleep(30); break;
                        case XviDataMapper.PARAM_DEBOUNCE_TIME: byte debounce = (byte)(value1 & 0xFF); _xviLib.SetDebounceTime(ref state, ref debounce); _xviLib.MySleep(30); break;
                        default:
                            // Generic bare set: 0xB0, type, value1, value2
                            byte[] setData = new byte[65];
                            setData[0] = 0xB0;
                            setData[1] = type;
                            // Example: type 0x20, value1 300, value2 2 gives B0 20 2C 02 followed
                            // by 61 zero bytes.
                            setData[2] = (byte)(value1 & 0xFF);
                            setData[3] = (byte)(value2 & 0xFF);
                            _xviLib.SetReport(setData, setData.Length);
                            _xviLib.MySleep(30);
                            break;
                    }
                });
            }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// Holds up to eight values; GetPerformationParamXviAsync fills only V1, or V1 and V2, and
        /// leaves the rest zero.
        /// </summary>
        public struct XviPerfParamResult
        {
            public uint V1, V2, V3, V4, V5, V6, V7, V8;
        }

        /// <summary>
        /// Mirrors the setter. Known types use dedicated getters. Any other type sends B1 and the
        /// type, waits 50 ms, reads a 65-byte report and takes its bytes 2 and 3.
        /// </summary>
        public async Task<XviPerfParamResult> GetPerformationParamXviAsync(byte type)
        {
            await _xviLock.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    if (_xviLib == null) return new XviPerfParamResult();
                    byte state = 1;
                    var result = new XviPerfParamResult();
                    switch (type)
                    {
                        case XviDataMapper.PARAM_MOTION_SYNC: { byte v = 0; _xviLib.GetMotionSync(state, ref v); result.V1 = v; break; }
                        case XviDataMapper.PARAM_ANGLE_SNAP: { byte v = 0; _xviLib.GetAngleSnap(state, ref v); result.V1 = v; break; }
                        case XviDataMapper.PARAM_RIPPLE_CONTROL: { byte v = 0; _xviLib.GetRippleControl(state, ref v); result.V1 = v; break; }
                        // The LOD getter returns its value directly instead of through a ref byte.
                        case XviDataMapper.PARAM_LOD: result.V1 = _xviLib.GetLOD(state); break;
                        case XviDataMapper.PARAM_DEBOUNCE_TIME: { byte v = 0; _xviLib.GetDebounceTime(1, ref v); result.V1 = v; break; }
                        default:
                            byte[] reqData = new byte[65];
                            reqData[0] = 0xB1;
                            reqData[1] = type;
                            _xviLib.SetReport(reqData, reqData.Length);
                            _xviLib.MySleep(50);
                            var resp = new byte[65];
                            _xviLib.GetReport(ref resp, resp.Length);
                            result.V1 = resp[2];
                            result.V2 = resp[3];
                            break;
                    }
                    return result;
                });
            }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// type 4 is translated into one of three macro functions; any other type passes data
        /// through unchanged on profile 1.
        /// </summary>
        public async Task SetCustomKeyXviAsync(byte type, byte keyIndex, byte keyType, byte[] data)
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    if (type == 4)
                    {
                        byte functionType = XviDataMapper.FUNC_MACRO_I;
                        // data[2] picks the macro function: 1 gives III, 2 gives II, and anything
                        // else or a missing byte gives I.
                        if (data.Length >= 3)
                        {
                            var actionType = data[2];
                            if (actionType == 1) functionType = XviDataMapper.FUNC_MACRO_III;
                            else if (actionType == 2) functionType = XviDataMapper.FUNC_MACRO_II;
                            else functionType = XviDataMapper.FUNC_MACRO_I;
                        }
                        var tempData = new byte[255];
                        tempData[0] = data.Length > 0 ? data[0] : (byte)0;
                        tempData[1] = data.Length > 1 ? data[1] : (byte)0;
                        byte dataType, keyLength;
                        // Example: data {00, 05, 03, 04} selects MACRO_I and sends 00 05 04 with
                        // length 3, while data {00, 05, 01} selects MACRO_III and sends two bytes.
                        if (functionType == XviDataMapper.FUNC_MACRO_I)
                        {
                            dataType = 1;
                            var actionTypeV = data.Length >= 3 ? data[2] : (byte)0;
                            byte repPayload = 1;
                            // The repeat count defaults to 1; only action 3 with a positive
                            // data[3] overrides it.
                            if (actionTypeV == 3 && data.Length >= 4 && data[3] > 0)
                                repPayload = data[3];
                            tempData[2] = repPayload;
                            keyLength = 3;
                        }
                        else
                        {
                            keyLength = 2;
                        }
                        _xviLib.SetButton(1, keyIndex, functionType, tempData, keyLength);
                        return;
                    }
                    var buttonData = new byte[255];
                    // Data beyond 255 bytes is cut off, and the length argument matches the copied
                    // count.
                    Array.Copy(data, buttonData, Math.Min(data.Length, 255));
                    _xviLib.SetButton(1, keyIndex, type, buttonData, (byte)Math.Min(data.Length, 255));
                });
            }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// Allocates space, then writes in 51-byte chunks. Allocation is tried up to 3 times, 200
        /// ms apart, and each chunk up to 3 times, 100 ms apart. The first step that keeps failing
        /// returns false, leaving earlier chunks already written.
        /// </summary>
        public async Task<bool> SetMacroDataXviAsync(ushort macroId, byte[] eventData)
        {
            await _xviLock.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    if (_xviLib == null) return false;
                    const int maxSize = 51;
                    bool allocSuccess = false;
                    for (int retry = 0; retry < 3; retry++)
                    {
                        allocSuccess = _xviLib.AllocateMacroDataSize(macroId, (uint)eventData.Length);
                        if (allocSuccess) break;
                        _xviLib.MySleep(200);
                    }
                    if (!allocSuccess) return false;
                    // Example: 120 bytes make 3 chunks covering 0–50, 51–101 and 102–119 (18
                    // bytes); empty data writes no chunk and returns true once allocation
                    // succeeds.
                    var chunks = (eventData.Length + maxSize - 1) / maxSize;
                    for (int chunk = 0; chunk < chunks; chunk++)
                    {
                        var startAddr = chunk * maxSize;
                        var len = Math.Min(maxSize, eventData.Length - startAddr);
                        var chunkData = new byte[len];
                        Array.Copy(eventData, startAddr, chunkData, 0, len);
                        bool writeSuccess = false;
                        for (int retry = 0; retry < 3; retry++)
                        {
                            writeSuccess = _xviLib.SetMacroData(macroId, (uint)startAddr, (byte)len, chunkData);
                            if (writeSuccess) break;
                            _xviLib.MySleep(100);
                        }
                        if (!writeSuccess) return false;
                    }
                    return true;
                });
            }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// Reads the stored size, then fetches the macro in 51-byte chunks; returns null when there
        /// is no driver or the size is not positive.
        /// </summary>
        public async Task<byte[]> GetMacroDataXviAsync(ushort macroId)
        {
            await _xviLock.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    if (_xviLib == null) return null;
                    const int maxSize = 51;
                    var macroData = new byte[58];
                    // On a little-endian host element 1 is the high byte, so the id is written
                    // high byte first; 0x0102 gives 01 02.
                    var macroIdBytes = BitConverter.GetBytes(macroId);
                    macroData[0] = macroIdBytes[1];
                    macroData[1] = macroIdBytes[0];
                    _xviLib.GetMacroDataSize(macroId, ref macroData);
                    // The size is read from bytes 2–5, high byte first, after GetMacroDataSize
                    // fills the buffer; a value with its top bit set turns negative and yields
                    // null.
                    var size = (macroData[2] << 24) | (macroData[3] << 16) | (macroData[4] << 8) | macroData[5];
                    if (size <= 0) return null;
                    var chunks = (size + maxSize - 1) / maxSize;
                    var result = new byte[size];
                    var macroIdPrefix = new byte[] { macroIdBytes[1], macroIdBytes[0] };
                    // Each request holds the id (2 bytes), the start address high byte first (4
                    // bytes) and the length (1 byte), and the data is taken from offset 7.
                    // Example: size 120 gives starts 0, 51, 102 with lengths 51, 51, 18, and 7 +
                    // 51 fits the 58-byte buffer.
                    for (int chunk = 0; chunk < chunks; chunk++)
                    {
                        var startAddr = chunk * maxSize;
                        var len = Math.Min(maxSize, size - startAddr);
                        var startAddrBytes = BitConverter.GetBytes(startAddr);
                        var respData = new byte[58];
                        respData[0] = macroIdPrefix[0];
                        respData[1] = macroIdPrefix[1];
                        respData[2] = startAddrBytes[3];
                        respData[3] = startAddrBytes[2];
                        respData[4] = startAddrBytes[1];
                        respData[5] = startAddrBytes[0];
                        respData[6] = (byte)len;
                        // The same buffer is read back from offset 7 afterwards, so the driver's
                        // reply is expected in place.
                        _xviLib.GetMacroData(macroId, respData, (uint)respData.Length);
                        Array.Copy(respData, 7, result, startAddr, len);
                    }
                    return result;
                });
            }
            finally { _xviLock.Release(); }
        }

        public async Task SetSensorWorkStateXviAsync(int modeIndex)
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    // Maps 0 to 3, 1 to 2, 2 to 1, and any other index to 0.
                    byte modeValue = modeIndex switch { 0 => 3, 1 => 2, 2 => 1, _ => 0 };
                    byte state = 1;
                    _xviLib.SetSensorWorkState(state, modeValue);
                    _xviLib.MySleep(50);
                });
            }
            finally { _xviLock.Release(); }
        }

        public async Task SetSensorInfoXviAsync(int subCmd, bool enable)
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    // Sub-commands 4, 5 and 6 select work modes 3, 2 and 1, the same values
                    // SetSensorWorkStateXviAsync uses for indexes 0, 1 and 2; disabling one of
                    // them sends nothing.
                    if (subCmd == 4 || subCmd == 5 || subCmd == 6)
                    {
                        if (enable)
                        {
                            byte modeValue;
                            if (subCmd == 4) modeValue = 3;
                            else if (subCmd == 5) modeValue = 2;
                            else modeValue = 1;
                            _xviLib.SetSensorWorkState(1, modeValue);
                            _xviLib.MySleep(50);
                        }
                    }
                    else if (subCmd == 7)
                    {
                        // Sub-command 7 resets angle tune to 0 whatever enable says; a nonzero
                        // value is set through SetSensorInfoWithDataXviAsync.
                        _xviLib.SetAngleTune(1, 0);
                        _xviLib.MySleep(30);
                    }
                    else
                    {
                        var data = new byte[65];
                        // Other sub-commands use the same 101, subCmd, enable layout as
                        // SetSensorInfoAsync, padded to 65 bytes.
                        data[0] = 101; data[1] = (byte)subCmd; data[2] = (byte)(enable ? 1 : 0);
                        _xviLib.SetReport(data, data.Length);
                    }
                });
            }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// Builds a 65-byte answer shaped like the device reply (102, subCmd, status, ...), so
        /// callers read every sub-command the same way.
        /// </summary>
        public async Task<byte[]> GetSensorInfoXviAsync(int subCmd)
        {
            await _xviLock.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    if (_xviLib == null) return null;
                    byte state = 1;
                    var data = new byte[65];
                    data[0] = 102; data[1] = (byte)subCmd;
                    if (subCmd == 4 || subCmd == 5 || subCmd == 6)
                    {
                        byte current = 0, bak = 0;
                        _xviLib.GetSensorWorkState(state, ref current, ref bak);
                        // For example, subCmd 5 reports enabled only when the current mode is 2.
                        byte expected = subCmd == 4 ? (byte)3 : subCmd == 5 ? (byte)2 : (byte)1;
                        data[2] = (byte)(current == expected ? 1 : 0);
                    }
                    else if (subCmd == 7)
                    {
                        byte tuneVal = _xviLib.GetAngleTune(state);
                        data[2] = (byte)(tuneVal > 0 ? 1 : 0);
                        data[3] = 1;
                        // Bytes 3 and 4 hold a length of 1 and the value, the same layout
                        // SetSensorInfoWithDataXviAsync sends.
                        data[4] = tuneVal;
                    }
                    else
                    {
                        var req = new byte[65];
                        req[0] = 102; req[1] = (byte)subCmd;
                        _xviLib.SetReport(req, req.Length);
                        _xviLib.MySleep(50);
                        // The read overwrites the whole buffer, including the 102 and subCmd bytes
                        // filled in above.
                        _xviLib.GetReport(ref data, data.Length);
                    }
                    return data;
                });
            }
            finally { _xviLock.Release(); }
        }

        public async Task SetSensorInfoWithDataXviAsync(int subCmd, bool enable, byte[] extraData)
        {
            await _xviLock.WaitAsync();
            try
            {
                await Task.Run(() =>
                {
                    if (_xviLib == null) return;
                    // Sub-command 7 takes the first extra byte as the angle tune value, or 0 when
                    // disabled or empty.
                    if (subCmd == 7)
                    {
                        if (enable && extraData.Length > 0)
                            _xviLib.SetAngleTune(1, extraData[0]);
                        else
                            _xviLib.SetAngleTune(1, 0);
                    }
                    else
                    {
                        var enableVal = enable ? 1 : 0;
                        var dataLen = enable ? extraData.Length : 0;
                        var data = new byte[65];
                        data[0] = 101; data[1] = (byte)subCmd;
                        data[2] = (byte)enableVal; data[3] = (byte)dataLen;
                        if (enable && extraData.Length > 0)
                            Array.Copy(extraData, 0, data, 4, Math.Min(extraData.Length, 61));
                        _xviLib.SetReport(data, data.Length);
                    }
                });
            }
            finally { _xviLock.Release(); }
        }

        public async Task SetBatteryLedXviAsync(bool enable)
        {
            await _xviLock.WaitAsync();
            try { await Task.Run(() => { if (_xviLib == null) return; }); }
            finally { _xviLock.Release(); }
        }

        public async Task<byte[]> GetBatteryLedXviAsync()
        {
            await _xviLock.WaitAsync();
            try { return await Task.Run<byte[]>(() => (byte[])null); }
            finally { _xviLock.Release(); }
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        public void Dispose()
        {
            // The native callback is unregistered before the handle is freed, so native code
            // cannot invoke a delegate that may already be collected; skipped when Initialize
            // never ran.
            if (_invokedHandle != null)
            {
                MouseInterop.UnsetReceiveCallbackJson();
                _invokedHandle.Value.Free();
                _invokedHandle = null;
            }

            // The semaphore is disposed last, so any XVI method called afterwards throws
            // ObjectDisposedException when it waits on _xviLock.
            UninitializeXvi();
            _xviLock.Dispose();
        }
    }
}
