/*
 * Drives a USB HID game controller through a numbered request and reply protocol. Each request
 * gets a sequence byte from GetNextSeq and is registered in SeqMap and ResultMap by
 * CreateTaskCompletionSource. GamepadInterop then encodes it into an unmanaged buffer, and
 * SendDeviceDataAsync splits that buffer into packets of at most 20 payload bytes. Replies arrive
 * in OnReport, which re-arms the read after every report and routes each reply by its type to the
 * generic, key event or heartbeat handler, which completes the pending task. Multi-packet replies
 * are pulled one packet at a time: CheckPacketIndex collects bytes in DataMap, and the handler
 * asks for the next index under a fresh seq from MigrateSeq. All state for a request lives in
 * dictionaries keyed by seq, and every completion, timeout and failure path removes it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Collections.Generic;
using Alnoto.Infrastructure.Attributes.Gamepads;
using HidLibrary;
using Alnoto.Infrastructure.Standard;

namespace Alnoto.Infrastructure.Manager
{
    /// <summary>
    /// Owns one opened HidDevice for its whole lifetime: the constructor starts the read chain, and
    /// Dispose closes the device, cancels pending requests and frees the cached macro list buffer.
    /// Public requests may overlap, because each one keeps its own seq and all per-request maps are
    /// concurrent dictionaries.
    /// </summary>
    public class GamepadDeviceManager : IDisposable
    {
        /// <summary>
        /// 支持宏按键列表 (缓存)
        /// </summary>
        private DeviceDataStruct? _supportMacroList;
        /// <summary>
        /// Managed copy of the bytes that _supportMacroList points to. PrepareMacroSessionAsync
        /// returns this array as its cached result. Only StoreSupportMacroList sets it, and only
        /// Dispose clears it.
        /// </summary>
        private byte[] _supportMacroListBytes;
        /// <summary>
        /// True once PrepareMacroSessionAsync has read both support lists and the macro list bytes
        /// are cached. While it is true, later macro calls skip the two list reads unless they pass
        /// force.
        /// </summary>
        private bool _macroSessionReady;

        /// <summary>
        /// 每个HID包的最大载荷字节数 (超出此值需要分割)
        /// </summary>
        private const byte PACKET_LEN = 20;

        /// <summary>
        /// 协议报头固定字节数 (target? + command + seq + flag + length)
        /// </summary>
        private const byte HEAD_LEN = 5;

        /// <summary>
        /// HID报告ID输入类型标识 (固定值0x81)
        /// </summary>
        private const byte IN_CODE = 0x81;
        /// <summary>
        /// 按键下发事件
        /// </summary>
        public event EventHandler<GamepadKeyAction> GamepadKeyIssued;
        /// <summary>
        /// Optional sink for trace lines. Every use checks it for null first, so leaving it unset
        /// only turns logging off. It is called from the report callback and from Task.Run pool
        /// threads, so an implementation must accept concurrent calls.
        /// </summary>
        public Action<string> DiagnosticLog { get; set; }
        public bool IsConnected { get { return HidDevice.IsConnected; } }
        /// <summary>
        /// Opened in the constructor and closed only in Dispose. IsConnected above gates both
        /// report parsing and re-arming the read.
        /// </summary>
        protected readonly HidDevice HidDevice;
        /// <summary>
        /// 等待响应Task
        /// </summary>
        protected readonly ConcurrentDictionary<byte, TaskCompletionSource<object>> ResultMap = new ConcurrentDictionary<byte, TaskCompletionSource<object>>();
        /// <summary>
        /// 数据包序号
        /// </summary>
        private byte _seqCounter;
        /// <summary>
        /// Index of the reply packet currently expected for a multi-packet read, keyed by the seq
        /// that packet will carry. It starts at 0, and CheckPacketIndex treats 0 as the first
        /// packet, which carries the total length.
        /// </summary>
        protected readonly ConcurrentDictionary<byte, int> IndexMap = new ConcurrentDictionary<byte, int>();
        /// <summary>
        /// Total number of reply packets expected for a seq. It is set once, on the first packet,
        /// and compared against the current index to decide when to decode.
        /// </summary>
        protected readonly ConcurrentDictionary<byte, int> LengthMap = new ConcurrentDictionary<byte, int>();
        /// <summary>
        /// Reply payload bytes accumulated across packets, in arrival order, until the last packet
        /// lets the handler decode them.
        /// </summary>
        protected readonly ConcurrentDictionary<byte, List<byte>> DataMap = new ConcurrentDictionary<byte, List<byte>>();
        /// <summary>
        /// Request kind registered for each pending seq. Handlers use it to choose the parser, and
        /// a missing entry means the seq timed out, failed or already completed, so its reply is
        /// ignored.
        /// </summary>
        protected readonly ConcurrentDictionary<byte, GamepadFuncKind> SeqMap = new ConcurrentDictionary<byte, GamepadFuncKind>();
        /// <summary>
        /// Per-packet acknowledgement waits used only while sending the non-final packets of a
        /// multi-packet request. OnReport completes an entry when a report with flag bit 0 set
        /// carries that packet's seq.
        /// </summary>
        private readonly ConcurrentDictionary<byte, TaskCompletionSource<bool>> AckMap = new ConcurrentDictionary<byte, TaskCompletionSource<bool>>();
        /// <summary>
        /// Serializes _seqCounter updates, since requests can be created from several threads at
        /// once.
        /// </summary>
        private readonly object _seqLock = new object();

        /// <summary>
        /// Opens the device and schedules the first asynchronous read. OnReport re-arms the read
        /// after each report, so one chain of reads runs for as long as the device stays connected.
        /// </summary>
        public GamepadDeviceManager(HidDevice hidDevice)
        {
            HidDevice = hidDevice;
            HidDevice.OpenDevice();
            HidDevice.ReadReport(OnReport);
        }

        /// <summary>
        /// Parses every input report with report ID IN_CODE. The usual layout is byte 1 = seq, byte
        /// 2 = flag, byte 3 = payload length and payload from byte 4. Version replies to
        /// ConnectDeviceAsync use a different layout and are handled first. Reports with any other
        /// ID are only logged.
        /// </summary>
        private void OnReport(HidReport report)
        {
            if (HidDevice.IsConnected && DiagnosticLog != null)
            {
                // Logs at most the first 32 bytes in hex, so that long reports do not flood the
                // log.
                string hex = report.Data != null && report.Data.Length > 0
                    ? BitConverter.ToString(report.Data, 0, Math.Min(report.Data.Length, 32))
                    : "<empty>";
                DiagnosticLog(string.Format(
                    "[OnReport] <<< 收到HID报告: ReportId=0x{0:X2}, len={1}, 数据={2}",
                    report.ReportId, report.Data?.Length ?? 0, hex));
            }

            if (HidDevice.IsConnected && report.ReportId == IN_CODE)
            {
                var data = report.Data;
                byte? seqOverride = null;
                // A first data byte of 0xF9 marks a possible version reply. It is matched to the
                // pending GetVersion request whose seq is in byte 1; failing that, the lookup
                // below is tried.
                if (data[0] == 0xF9)
                {
                    GamepadFuncKind fkVersion;
                    if (SeqMap.TryGetValue(data[1], out fkVersion) && fkVersion == GamepadFuncKind.GetVersion)
                    {
                        seqOverride = data[1];
                    }
                    else
                    {
                        // Fallback for a version reply whose seq byte matches no pending
                        // GetVersion request: it takes the first GetVersion entry the enumeration
                        // finds. If there is none, seqOverride stays null and the report goes
                        // through normal parsing instead.
                        foreach (var kvp in SeqMap)
                        {
                            if (kvp.Value == GamepadFuncKind.GetVersion)
                            {
                                seqOverride = kvp.Key;
                                break;
                            }
                        }
                    }
                }

                if (seqOverride.HasValue)
                {
                    byte seqV = seqOverride.Value;
                    // Byte 6 holds a payload length, and the six version bytes follow at offsets
                    // payloadLen+7 to payloadLen+12. Example: data[6] = 3 gives verEnd = 16; bytes
                    // are read from indexes 10 to 15, so the report must be at least 16 bytes
                    // long.
                    int payloadLen = data[6];
                    int verEnd = payloadLen + 6 + 7;
                    // A report that is too short is dropped, and the request stays pending until
                    // the timeout in ConnectDeviceAsync removes it and retries.
                    if (data.Length >= verEnd)
                    {
                        byte ver0 = data[payloadLen + 6 + 1];
                        byte ver1 = data[payloadLen + 6 + 2];
                        byte ver2 = data[payloadLen + 6 + 3];
                        byte vh  = data[payloadLen + 6 + 4];
                        byte vl  = data[payloadLen + 6 + 5];
                        byte vlfw = data[payloadLen + 6 + 6];
                        // Removes both the kind and the task source, so the same seq cannot be
                        // completed twice. The tuple keeps the six bytes in report order, and
                        // ConnectDeviceAsync returns it as object.
                        SeqMap.TryRemove(seqV, out _);
                        TaskCompletionSource<object> tcsV;
                        if (ResultMap.TryRemove(seqV, out tcsV))
                            tcsV.SetResult(new Tuple<byte, byte, byte, byte, byte, byte>(ver0, ver1, ver2, vh, vl, vlfw));
                    }
                }
                else
                {
                    // For all other reports the seq sits in byte 1; the reply is matched to its
                    // request by this byte alone.
                    byte seq = data[1];

                    byte flag = data[2];
                    // Bit 0 of the flag marks an acknowledgement. It first satisfies an
                    // outstanding per-packet ack from SendDeviceDataAsync. If no ack is waiting
                    // but the seq is still pending, the ack is treated as the reply itself, with
                    // type 0, which is how single-packet writes complete through
                    // HandleGenericDeviceData.
                    if ((flag & 0x01) == 1)
                    {
                        TaskCompletionSource<bool> ackTcs;
                        if (AckMap.TryRemove(seq, out ackTcs))
                        {
                            ackTcs.SetResult(true);
                        }
                        else
                        {
                            if (SeqMap.ContainsKey(seq))
                            {
                                // The length byte is trusted as given; ExtractSegment throws
                                // ArgumentException if it runs past the end of the report.
                                byte ackLen = data[3];                     
                                byte[] ackSeg = ExtractSegment(data, 4, ackLen);
                                HandleGenericDeviceData(seq, ackSeg, ackLen, 0);
                            }
                        }
                    }
                    else
                    {                    
                    // Non-ack reports carry their payload length in byte 3 and are classified by
                    // GamepadInterop: 0 is a reply to a request, 1 is a live key event, 2 is a
                    // heartbeat-class reply, and any other value is ignored.
                    byte dataLength = data[3];

                    var dataSegment = ExtractSegment(data, 4, dataLength);     
                    var type = GamepadInterop.receiveDeviceDataType(dataSegment, dataLength);

                    switch (type)
                    {
                        case 0:
                            // Runs inline on the read callback, so any request for the next packet
                            // is written before the following read is armed.
                            HandleGenericDeviceData(seq, dataSegment, dataLength, type);
                            break;
                        case 1:
                            // Key events are handed to the thread pool so that GamepadKeyIssued
                            // handlers do not hold up the read loop. Events from consecutive
                            // reports can therefore be raised out of order.
                            Task.Run(() => HandleIssuedKeyDeviceData(dataSegment, dataLength));
                            break;
                        case 2:
                            // Heartbeat-class replies also run on the pool and are matched by seq
                            // in HandleHeartbeatDeviceData.
                            Task.Run(()=> HandleHeartbeatDeviceData(seq, dataSegment, dataLength));
                            break;
                    }
                }
                }
            }

            // Re-arms the read only while connected, which ends the read chain once the device is
            // closed or unplugged.
            if(HidDevice.IsConnected)
                HidDevice.ReadReport(OnReport);
        }

        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="seq"></param>
        /// <param name="segment"></param>
        /// <param name="type"></param>
        private void HandleGenericDeviceData(byte seq, byte[] segment, byte length, int type)
        {
            // Dispatches a type 0 reply or an ack-as-reply by the kind registered for its seq; an
            // unknown seq returns at once. Single-packet kinds clear the maps and complete with a
            // parsed value or true. Multi-packet kinds go through CheckPacketIndex and then either
            // request the next packet or decode the collected bytes. Every completion requires
            // both ResultMap and SeqMap removals to succeed, so a duplicate reply after completion
            // does nothing.
            GamepadFuncKind funcKind;
            if (!SeqMap.TryGetValue(seq, out funcKind))
            {
                return;
            }
            switch (funcKind)
            {
                // Feature data fits in one packet and is parsed straight from this segment.
                case GamepadFuncKind.DeviceFeature:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);
                        TaskCompletionSource<object> tcsDF;
                        if (ResultMap.TryRemove(seq, out tcsDF) && SeqMap.TryRemove(seq, out funcKind))
                        {
                            tcsDF.SetResult(GamepadInterop.receiveDeviceFeature(segment, length));
                        }
                        return;
                    }

                case GamepadFuncKind.BeforeKeyChange:
                    {
                        // CheckPacketIndex appends this segment and returns its packet index. If
                        // this is not the last packet (LengthMap value minus 1), the index is
                        // advanced, all state moves to a new seq, and packet index+1 is requested.
                        // Example with 3 packets: index 0 requests 1, index 1 requests 2, and
                        // index 2 decodes.
                        var index = CheckPacketIndex(seq, segment, length, type);
                        // The LengthMap entry exists here because CheckPacketIndex added it on
                        // packet 0 and MigrateSeq carries it to each new seq.
                        if (index != LengthMap[seq] - 1)
                        {
                            // TryUpdate changes the value only if it still equals index.
                            // MigrateSeq then moves the advanced value to the new seq.
                            IndexMap.TryUpdate(seq, index + 1, index);
                            // The next reply will carry the seq of the next request, so the
                            // pending state must live under that new seq for the lookup to
                            // succeed.
                            var newSeq = MigrateSeq(seq);
                            var readDeviceBeforeKeyChangeList = GamepadInterop.readDeviceBeforeKeyChangeList(index + 1);
                            SendNextPacketOrFail(readDeviceBeforeKeyChangeList, newSeq, "BeforeKeyChange");
                            break;
                        }


                        // On the last packet the counters are dropped before decoding, so a
                        // failure below does not leave stale entries for this seq.
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        List<byte> dataList;
                        // Without collected data nothing completes the request, and the caller
                        // sees a TimeoutException from GetResultAsync.
                        if (!DataMap.TryRemove(seq, out dataList) || dataList == null)
                        {
                            break;
                        }

                        TaskCompletionSource<object> tcsBk;
                        if (!ResultMap.TryRemove(seq, out tcsBk) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        // Decodes the whole collected buffer in one call. The returned struct
                        // points to unmanaged bytes that are copied out below.
                        var deviceData = GamepadInterop.receiveDeviceBeforeKeyChangeList(dataList.ToArray(), dataList.Count);

                        // A zero pointer completes the request with null, so
                        // GetDeviceBeforeKeyChangeListAsync returns null rather than throwing.
                        if (deviceData.data == IntPtr.Zero)
                        {
                            tcsBk.SetResult(null);
                            string errLog = string.Format("[读取] <<< BeforeKeyList 失败: 硬件返回空数据 (seq=0x{0:X2})", seq);
                            if (DiagnosticLog != null) DiagnosticLog(errLog);
                            break;
                        }

                        var bytes = new byte[deviceData.length];
                        Marshal.Copy(deviceData.data, bytes, 0, deviceData.length);
                        tcsBk.SetResult(bytes);

                        string okLog = string.Format("[读取] <<< BeforeKeyList 成功: 长度={0}, 数据={1}", deviceData.length, BitConverter.ToString(bytes));
                        if (DiagnosticLog != null) DiagnosticLog(okLog);
                        break;
                    }

                // Follows the same paged flow as BeforeKeyChange. Here the decoded result is
                // checked before the request is removed: a zero pointer or a length outside 1 to
                // 100 completes with null.
                case GamepadFuncKind.AfterKeyChange:
                    {
                        var index = CheckPacketIndex(seq, segment, length, type);
                        if (index != LengthMap[seq] - 1)
                        {
                            IndexMap.TryUpdate(seq, index + 1, index);
                            var newSeq = MigrateSeq(seq);
                            var readDeviceAfterKeyChangeList = GamepadInterop.readDeviceAfterKeyChangeList(index + 1);
                            SendNextPacketOrFail(readDeviceAfterKeyChangeList, newSeq, "AfterKeyChange");
                            break;
                        }

                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq,  out _);

                        List<byte> dataListAfter;
                        if (!DataMap.TryRemove(seq, out dataListAfter) || dataListAfter == null)
                        {
                            break;
                        }

                        var deviceData = GamepadInterop.receiveDeviceAfterKeyChangeList(dataListAfter.ToArray(), dataListAfter.Count);
                        if (deviceData.data == IntPtr.Zero || deviceData.length <= 0 || deviceData.length > 100)
                        {
                            TaskCompletionSource<object> tcsAf;
                            if (!ResultMap.TryRemove(seq, out tcsAf) || !SeqMap.TryRemove(seq, out funcKind))
                            {
                                break;
                            }
                            tcsAf.SetResult(null);
                            string errAfLog = string.Format("[读取] <<< AfterKeyList 失败: 数据异常 (length={0}, seq=0x{1:X2})", deviceData.length, seq);
                            if (DiagnosticLog != null) DiagnosticLog(errAfLog);
                            break;
                        }

                        var bytes = new byte[deviceData.length];
                        Marshal.Copy(deviceData.data, bytes, 0, deviceData.length);

                        TaskCompletionSource<object> tcsAfOk;
                        if (!ResultMap.TryRemove(seq, out tcsAfOk) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }
                        tcsAfOk.SetResult(bytes);

                        string okLog = string.Format("[读取] <<< AfterKeyList 成功: 长度={0}, 数据={1}", deviceData.length, BitConverter.ToString(bytes));
                        if (DiagnosticLog != null) DiagnosticLog(okLog);
                        break;
                    }

                // A write confirmation carries nothing to parse, so any reply that reaches this
                // case completes the write with true.
                case GamepadFuncKind.WriteChangeKey:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsWk;
                        if (!ResultMap.TryRemove(seq, out tcsWk) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }
                        tcsWk.SetResult(true);

                        string okLog = string.Format("[写入] <<< 改键配置写入成功，硬件已确认 (seq=0x{0:X2})", seq);
                        if (DiagnosticLog != null) DiagnosticLog(okLog);
                        break;
                    }

                // Stick configuration fits in one packet and is parsed from this segment into the
                // value GetDeviceRockerAsync casts to DeviceRockerTriggerStruct?.
                case GamepadFuncKind.DeviceRocker:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);
                        TaskCompletionSource<object> tcsRk;
                        if (ResultMap.TryRemove(seq, out tcsRk) && SeqMap.TryRemove(seq, out funcKind))
                        {
                            var rockerData = GamepadInterop.receiveRockerData(segment, length);
                            tcsRk.SetResult(rockerData);
                        }

                        break;
                    }
                // Completes WriteDeviceRockerAsync with true; its reply payload is not inspected.
                case GamepadFuncKind.WriteRocker:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);
                        TaskCompletionSource<object> tcsWr;
                        if (ResultMap.TryRemove(seq, out tcsWr) && SeqMap.TryRemove(seq, out funcKind))
                        {
                            tcsWr.SetResult(true);
                        }

                        break;
                    }
                // Trigger configuration is parsed from a single packet, the same way as the stick
                // data.
                case GamepadFuncKind.DeviceTrigger:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);
                        TaskCompletionSource<object> tcsDt;
                        if (ResultMap.TryRemove(seq, out tcsDt) && SeqMap.TryRemove(seq, out funcKind))
                        {
                            var triggerData = GamepadInterop.receiveTriggerData(segment, length);
                            tcsDt.SetResult(triggerData);
                        }
                        break;
                    }
                // Completes WriteDeviceTriggerAsync with true; its reply payload is not inspected.
                case GamepadFuncKind.WriteTrigger:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);
                        TaskCompletionSource<object> tcsWt;
                        if (ResultMap.TryRemove(seq, out tcsWt) && SeqMap.TryRemove(seq, out funcKind))
                        {
                            tcsWt.SetResult(true);
                        }

                        break;
                    }
                // Reads the supported rapid-fire key list with the same paging as BeforeKeyChange,
                // then copies the decoded bytes into managed arrays.
                case GamepadFuncKind.SupportTurbo:
                    {
                        var offset = CheckPacketIndex(seq, segment, length, type);
                        if (offset != LengthMap[seq] - 1)
                        {
                            IndexMap.TryUpdate(seq, offset + 1, offset);
                            var newSeq = MigrateSeq(seq);
                            var readDeviceSupportTurboList = GamepadInterop.readDeviceSupportTurboList(offset + 1);
                            SendNextPacketOrFail(readDeviceSupportTurboList, newSeq, "SupportTurbo");
                            break;
                        }

                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        List<byte> dataListST;
                        if (!DataMap.TryRemove(seq, out dataListST) || dataListST == null)
                        {
                            break;
                        }
                        var deviceData = GamepadInterop.receiveDeviceSupportTurboList(dataListST.ToArray(), dataListST.Count);
                        var manualBytes = new byte[deviceData.turboListLength];
                        Marshal.Copy(deviceData.turboList, manualBytes, 0, deviceData.turboListLength);
                        var autoBytes = new byte[deviceData.autoListLength];
                        Marshal.Copy(deviceData.autoList, autoBytes, 0, deviceData.autoListLength);
                        TaskCompletionSource<object> tcsSt;
                        if (!ResultMap.TryRemove(seq, out tcsSt) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        // Each byte is cast straight to GamepadKeyType, so a value that matches no
                        // named member passes through as a bare number.
                        var resultST = new GamepadSupportTurboResult(
                            manualBytes.Select(value => (GamepadKeyType)value).ToArray(),
                            autoBytes.Select(value => (GamepadKeyType)value).ToArray());
                        tcsSt.SetResult(resultST);
                        break;
                    }

                // Reads the current rapid-fire state with the same paging; the manual and auto
                // lists carry their own lengths in the decoded struct.
                case GamepadFuncKind.CurrentTurbo:
                    {
                        var offset = CheckPacketIndex(seq, segment, length, type);
                        if (offset != LengthMap[seq] - 1)
                        {
                            IndexMap.TryUpdate(seq, offset + 1, offset);
                            var newSeq = MigrateSeq(seq);
                            var readDeviceTurboData = GamepadInterop.readDeviceTurboData(offset + 1);
                            SendNextPacketOrFail(readDeviceTurboData, newSeq, "CurrentTurbo");
                            break;
                        }

                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        List<byte> dataListCt;
                        if (!DataMap.TryRemove(seq, out dataListCt) || dataListCt == null)
                        {
                            break;
                        }
                        var deviceData = GamepadInterop.receiveDeviceTurboData(dataListCt.ToArray(), dataListCt.Count);
                        var manualBytes = new byte[deviceData.turboStateListLength];
                        Marshal.Copy(deviceData.turboStateList, manualBytes, 0, deviceData.turboStateListLength);
                        var autoBytes = new byte[deviceData.autoStateListLength];
                        Marshal.Copy(deviceData.autoStateList, autoBytes, 0, deviceData.autoStateListLength);

                        TaskCompletionSource<object> tcsCt;
                        if (!ResultMap.TryRemove(seq, out tcsCt) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }
                        // In both lists only a byte equal to 1 counts as enabled; any other value
                        // becomes false. turboSpeed is passed through unchanged.
                        var resultCt = new GamepadCurrentTurboResult(
                            manualBytes.Select(value => value == 1).ToArray(),
                            autoBytes.Select(value => value == 1).ToArray(),
                            deviceData.turboSpeed);
                        tcsCt.SetResult(resultCt);
                        break;
                    }

                // Completes WriteDeviceTurboAsync with true once the device answers the final
                // packet.
                case GamepadFuncKind.WriteTurbo:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsWtn;
                        if (!ResultMap.TryRemove(seq, out tcsWtn) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsWtn.SetResult(true);
                        break;
                    }

                // Vibration settings fit in one packet; the request is removed before parsing, so
                // a parse failure leaves the caller to time out.
                case GamepadFuncKind.DeviceMotor:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsDm;
                        if (!ResultMap.TryRemove(seq, out tcsDm) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        var deviceData = GamepadInterop.receiveDeviceMotorData(segment, length);
                        tcsDm.SetResult(deviceData);
                        break;
                    }


                // Completes WriteDeviceMotorAsync with true; its reply payload is not inspected.
                case GamepadFuncKind.WriteMotor:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsWmt;
                        if (!ResultMap.TryRemove(seq, out tcsWmt) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsWmt.SetResult(true);
                        break;
                    }


                // Lighting values are parsed from a single packet and returned as the value
                // GetDeviceLamplightAsync casts.
                case GamepadFuncKind.DeviceLamplight:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsDl;
                        if (!ResultMap.TryRemove(seq, out tcsDl) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        var deviceData = GamepadInterop.receiveDeviceLamplightData(segment, length);
                        tcsDl.SetResult(deviceData);
                        break;
                    }


                // Completes WriteDeviceLamplightAsync with true; its reply payload is not
                // inspected.
                case GamepadFuncKind.WriteLamplight:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsWl;
                        if (!ResultMap.TryRemove(seq, out tcsWl) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsWl.SetResult(true);
                        break;
                    }


                // Completes WriteDeviceResetFactory with true; its reply payload is not inspected.
                case GamepadFuncKind.ResetFactory:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsRf;
                        if (!ResultMap.TryRemove(seq, out tcsRf) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsRf.SetResult(true);
                        break;
                    }

                // Completes EnterTestModeAsync; that method discards the value and only waits for
                // the reply.
                case GamepadFuncKind.EnterTestMode:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsEt;
                        if (!ResultMap.TryRemove(seq, out tcsEt) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsEt.SetResult(true);
                        break;
                    }

                // Completes ExitTestModeAsync; that method discards the value and only waits for
                // the reply.
                case GamepadFuncKind.ExitTestMode:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsXt;
                        if (!ResultMap.TryRemove(seq, out tcsXt) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsXt.SetResult(true);
                        break;
                    }


                // Reads custom pass-through data with the same paging. As with AfterKeyChange, a
                // decoded length outside 1 to 100 or a zero pointer completes with null.
                case GamepadFuncKind.CustomData:
                    {
                        var offset = CheckPacketIndex(seq, segment, length, type);
                        if (offset != LengthMap[seq] - 1)
                        {            
                             // 继续分包读取
                             IndexMap.TryUpdate(seq, offset + 1, offset);
                             var newSeq = MigrateSeq(seq);
                             DeviceDataStruct nextData = GamepadInterop.readDeviceCustomData(offset + 1);
                             SendNextPacketOrFail(nextData, newSeq, "CustomData");
                             break;
                        }
                        
                        // 所有数据读取完毕
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                         List<byte> dl;
                         if (!DataMap.TryRemove(seq, out dl) || dl == null)
                         {
                             break;
                         }
                     
                         var deviceData = GamepadInterop.receiveDeviceCustomData(dl.ToArray(), dl.Count);
                     
                         // 检查数据有效性
                         if (deviceData.data == IntPtr.Zero || deviceData.length <= 0 || deviceData.length > 100)
                         {
                             TaskCompletionSource<object> tcsCd;
                             if (!ResultMap.TryRemove(seq, out tcsCd) || !SeqMap.TryRemove(seq, out funcKind))
                             {
                                 break;
                             }
                             tcsCd.SetResult(null);
                             break;
                         }
                     
                         var resultBytes = new byte[deviceData.length];
                         Marshal.Copy(deviceData.data, resultBytes, 0, deviceData.length);

                         TaskCompletionSource<object> tcsCdOk;
                         if (!ResultMap.TryRemove(seq, out tcsCdOk) || !SeqMap.TryRemove(seq, out funcKind))
                         {
                             break;
                         }
                         tcsCdOk.SetResult(resultBytes);
                         break;
                    }


                // Completes WriteDeviceCustomDataAsync with true once the device answers.
                case GamepadFuncKind.WriteCustomData:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        TaskCompletionSource<object> tcsWcd;
                        if (!ResultMap.TryRemove(seq, out tcsWcd) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }

                        tcsWcd.SetResult(true);
                        break;
                    }

                // Reads the supported macro key list with the same paging and caches the result
                // for the macro read and write calls.
                case GamepadFuncKind.GetDeviceSupportMacroList:
                    {
                        var offset = CheckPacketIndex(seq, segment, length, type);
                        if (offset != LengthMap[seq] - 1)
                        {
                            IndexMap.TryUpdate(seq, offset + 1, offset);
                            var newSeq = MigrateSeq(seq);
                            var nextPacket = GamepadInterop.readDeviceSupportMacroList(offset + 1);
                            SendNextPacketOrFail(nextPacket, newSeq, "SupportMacroList");
                            break;
                        }

                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        List<byte> dl;
                        if (!DataMap.TryRemove(seq, out dl) || dl == null)
                        {
                            break;
                        }

                        var deviceData = GamepadInterop.receiveDeviceSupportMacroList(dl.ToArray(), dl.Count);
                        var resultBytes = new byte[deviceData.length];
                        Marshal.Copy(deviceData.data, resultBytes, 0, deviceData.length);
                        // The list is cached before the request is looked up, so it is kept even
                        // if the caller has already timed out and removed the request.
                        StoreSupportMacroList(resultBytes);

                        TaskCompletionSource<object> tcsGm;
                        if (!ResultMap.TryRemove(seq, out tcsGm) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }
                        tcsGm.SetResult(resultBytes);
                        break;
                    }

                // Reads the supported macro step list with the same paging. Unlike the macro key
                // list, this result is not cached anywhere.
                case GamepadFuncKind.GetDeviceSupportStepList:
                    {
                        var offset = CheckPacketIndex(seq, segment, length, type);
                        if (offset != LengthMap[seq] - 1)
                        {
                            IndexMap.TryUpdate(seq, offset + 1, offset);
                            var newSeq = MigrateSeq(seq);
                            var nextPacket = GamepadInterop.readDeviceSupportStepList(offset + 1);
                            SendNextPacketOrFail(nextPacket, newSeq, "SupportStepList");
                            break;
                        }

                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        List<byte> dl;
                        if (!DataMap.TryRemove(seq, out dl) || dl == null)
                        {
                            break;
                        }

                        var deviceData = GamepadInterop.receiveDeviceSupportStepList(dl.ToArray(), dl.Count);
                        var resultBytes = new byte[deviceData.length];
                        Marshal.Copy(deviceData.data, resultBytes, 0, deviceData.length);

                        TaskCompletionSource<object> tcsSs;
                        if (!ResultMap.TryRemove(seq, out tcsSs) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }
                        tcsSs.SetResult(resultBytes);
                        break;
                    }

                case GamepadFuncKind.GetDeviceMacroDataM1:
                case GamepadFuncKind.GetDeviceMacroDataM2:
                case GamepadFuncKind.GetDeviceMacroDataM3:
                case GamepadFuncKind.GetDeviceMacroDataM4:
                case GamepadFuncKind.GetDeviceMacroDataM5:
                case GamepadFuncKind.GetDeviceMacroDataM6:
                case GamepadFuncKind.GetDeviceMacroDataM7:
                case GamepadFuncKind.GetDeviceMacroDataM8:
                    {
                        // Macro reads always pass data type 1 to CheckPacketIndex, whatever type
                        // the reply was classified as; the type only affects how the total length
                        // is read from packet 0.
                        var offset = CheckPacketIndex(seq, segment, length, 1);

                        int macroNumber;
                        switch (funcKind)
                        {
                            // Maps the kind back to its zero-based macro number, the reverse of
                            // the switch in GetDeviceMacroDataAsync. The number is needed to
                            // request the next packet of the same macro.
                            case GamepadFuncKind.GetDeviceMacroDataM1: macroNumber = 0; break;
                            case GamepadFuncKind.GetDeviceMacroDataM2: macroNumber = 1; break;
                            case GamepadFuncKind.GetDeviceMacroDataM3: macroNumber = 2; break;
                            case GamepadFuncKind.GetDeviceMacroDataM4: macroNumber = 3; break;
                            case GamepadFuncKind.GetDeviceMacroDataM5: macroNumber = 4; break;
                            case GamepadFuncKind.GetDeviceMacroDataM6: macroNumber = 5; break;
                            case GamepadFuncKind.GetDeviceMacroDataM7: macroNumber = 6; break;
                            case GamepadFuncKind.GetDeviceMacroDataM8: macroNumber = 7; break;
                            default: throw new ArgumentOutOfRangeException("funcKind", funcKind, null);
                        }
                        if (offset != LengthMap[seq] - 1)
                        {
                            IndexMap.TryUpdate(seq, offset + 1, offset);
                            var newSeq = MigrateSeq(seq);
                            var nextPacket = GamepadInterop.readDeviceMacroData(macroNumber, offset + 1);
                            SendNextPacketOrFail(nextPacket, newSeq, "MacroData");
                            break;
                        }

                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);

                        List<byte> dl;
                        if (!DataMap.TryRemove(seq, out dl) || dl == null)
                        {
                            break;
                        }

                        // Decoding macro data needs the cached support list. If it is missing the
                        // request is never completed, and the caller times out.
                        var listData = _supportMacroList;
                        if (!listData.HasValue)
                        {
                            break;
                        }
                        var deviceData = GamepadInterop.receiveDeviceMacroData(dl.ToArray(), dl.Count, listData.GetValueOrDefault());

                        TaskCompletionSource<object> tcsMd;
                        if (!ResultMap.TryRemove(seq, out tcsMd) || !SeqMap.TryRemove(seq, out funcKind))
                        {
                            break;
                        }
                        tcsMd.SetResult(deviceData);
                        break;
                    }

                case GamepadFuncKind.WriteDeviceMacroData:
                    {
                        LengthMap.TryRemove(seq, out _);
                        IndexMap.TryRemove(seq, out _);
                        TaskCompletionSource<object> tcsWmd;
                        if (ResultMap.TryRemove(seq, out tcsWmd) && SeqMap.TryRemove(seq, out funcKind))
                        {
                            tcsWmd.SetResult(true);
                        }
                        break;
                    }

                // The calibration kinds are answered as type 2 replies in
                // HandleHeartbeatDeviceData; a type 0 or ack reply for them is ignored here.
                case GamepadFuncKind.SensorCalibrationKey:
                case GamepadFuncKind.EnterSensorCalibration:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 处理下发的按键改变的数据
        /// </summary>
        /// <param name="segment"></param>
        /// <param name="length"></param>
        private void HandleIssuedKeyDeviceData(byte[] segment, byte length)
        {
            // Turns one key-event report into GamepadKeyIssued events. No seq or pending request
            // is involved. The decoded unmanaged bytes are copied, parsed into one action per key
            // record, and each action is raised in order on the pool thread that runs this method.
            var deviceData = GamepadInterop.receiveDeviceIssuedKey(segment, length);
            var data = new byte[deviceData.length];
            Marshal.Copy(deviceData.data, data, 0, deviceData.length);

            var actions = ParseGamepadKeyActions(data);
            foreach (var action in actions)
            {
                GamepadKeyIssued?.Invoke(this, action);
            }
        }

        private void HandleHeartbeatDeviceData(byte seq, byte[] segment, byte length)
        {
            // Handles type 2 replies, which carry battery, gyro calibration and heartbeat results.
            // The seq must still be pending, as with generic replies.
            GamepadFuncKind funcKind;
            if (!SeqMap.TryGetValue(seq, out funcKind))
            {
                return;
            }
            switch (funcKind)
            {
                case GamepadFuncKind.DeviceBattery:
                {
                    LengthMap.TryRemove(seq, out _);
                    IndexMap.TryRemove(seq, out _);
                    TaskCompletionSource<object> tcsBat;
                    if (ResultMap.TryRemove(seq, out tcsBat) && SeqMap.TryRemove(seq, out funcKind))
                    {
                        // GetDeviceBatteryAsync reads this value with as byte?, so a parser result
                        // of any other boxed type reaches the caller as null.
                        var data = GamepadInterop.receiveDeviceBattery(segment, length);

                        tcsBat.SetResult(data);
                    }
                    break;
                }

                case GamepadFuncKind.SensorCalibrationKey:
                {
                    LengthMap.TryRemove(seq, out _);
                    IndexMap.TryRemove(seq, out _);
                    TaskCompletionSource<object> tcsSck;
                    if (ResultMap.TryRemove(seq, out tcsSck) && SeqMap.TryRemove(seq, out funcKind))
                    {
                        // Both calibration kinds use the same parser, and the number it returns is
                        // cast to GamepadKeyType for the caller.
                        var key = GamepadInterop.receiveDeviceSensorCalibrationKey(segment, length);
                        tcsSck.SetResult((GamepadKeyType)key);
                    }
                    break;
                }

                case GamepadFuncKind.EnterSensorCalibration:
                {
                    LengthMap.TryRemove(seq, out _);
                    IndexMap.TryRemove(seq, out _);
                    TaskCompletionSource<object> tcsEsc;
                    if (ResultMap.TryRemove(seq, out tcsEsc) && SeqMap.TryRemove(seq, out funcKind))
                    {
                        // Entering calibration replies with a key value, which is parsed and cast
                        // just as in SensorCalibrationKey.
                        var key = GamepadInterop.receiveDeviceSensorCalibrationKey(segment, length);
                        tcsEsc.SetResult((GamepadKeyType)key);
                    }
                    break;
                }

                case GamepadFuncKind.DeviceHeartbeat:
                {
                    TaskCompletionSource<object> tcsHb;
                    if (ResultMap.TryRemove(seq, out tcsHb) && SeqMap.TryRemove(seq, out funcKind))
                    {
                        // The heartbeat result is the raw segment, unparsed.
                        // PollingDeviceHeartbeatAsync sends with seq 0, which GetNextSeq never
                        // hands out, so replies to polling heartbeats stop at the SeqMap lookup.
                        tcsHb.SetResult(segment);
                    }
                    break;
                }

                default:
                    break;
            }
        }


        /// <summary>
        /// Sends GetVersion requests until one is answered or the device disconnects. Each attempt
        /// uses a fresh seq and waits timeoutSeconds. A reply returns the six-byte version tuple as
        /// object; disconnection returns null. It never throws on timeout and keeps retrying while
        /// the device stays connected and silent.
        /// </summary>
        public async Task<object> ConnectDeviceAsync(int timeoutSeconds = 3)
        {
            while (HidDevice.IsConnected)
            {
                var seqSource = CreateTaskCompletionSource(GamepadFuncKind.GetVersion);
                // Uses the header layout of SendDeviceData, with flag 0x01 and a one-byte payload.
                // It bypasses GamepadInterop and the packet splitter.
                var setSeqConnect = new byte[]{0x80, 0xF9, seqSource.Seq, 0x01, 0x01, 0x30};

                // The write result is ignored; a failed write simply shows up as a timeout and a
                // retry.
                HidDevice.Write(setSeqConnect);

                var resultTask = seqSource.Source.Task;
                var timeoutTask = Task.Delay(TimeSpan.FromSeconds(timeoutSeconds));
                var completedTask = await Task.WhenAny(resultTask, timeoutTask);

                if (completedTask != timeoutTask)
                {                   
                    // The task has already completed here, so this await only unwraps the tuple.
                    return await resultTask;
                }
                else
                {
                    // Removes the expired attempt before retrying. OnReport falls back to any
                    // pending GetVersion seq, so a late reply to this attempt can still complete
                    // the next one.
                    SeqMap.TryRemove(seqSource.Seq, out _);
                    ResultMap.TryRemove(seqSource.Seq, out _);
                    IndexMap.TryRemove(seqSource.Seq, out _);
                    LengthMap.TryRemove(seqSource.Seq, out _);
                    DataMap.TryRemove(seqSource.Seq, out _);
                }
            }
            return null;
        }

        #region Request
        
        /// <summary>
        /// Like every request below: register a seq, have GamepadInterop encode the command, then
        /// let GetResultAsync send it and await the reply. A timeout throws TimeoutException; a
        /// send failure throws DeviceException. The as cast yields null if the handler produced
        /// another type.
        /// </summary>
        public async Task<DeviceFeatureStruct?> GetDeviceFeatureAsync()
        {
            var read = GamepadInterop.readDeviceFeature();
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceFeature);
            var result = await GetResultAsync(read, seqSource, 10);

            return result as DeviceFeatureStruct?;
        }

        /// <summary>
        /// Battery replies come back as type 2 and are completed in HandleHeartbeatDeviceData.
        /// </summary>
        public async Task<byte?> GetDeviceBatteryAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceBattery);
            var deviceData = GamepadInterop.readDeviceBattery();
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as byte?;
        }

        /// <summary>
        /// (1) 读取修改按键前的按键列表
        /// </summary>
        /// <returns></returns>
        public async Task<byte[]> GetDeviceBeforeKeyChangeListAsync()
        {
            // Index 0 requests only the first packet; the handler requests the rest, and the task
            // completes once the last packet is decoded.
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.BeforeKeyChange);
            var deviceData = GamepadInterop.readDeviceBeforeKeyChangeList(0);
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as byte[];
        }

        /// <summary>
        /// (7) 请求读取修改按键后的按键列表
        /// </summary>
        /// <returns></returns>
        public async Task<byte[]> GetDeviceAfterKeyChangeListAsync()
        {
            // Uses the same paged read as the before-change list; an invalid decoded length gives
            // null rather than an exception.
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.AfterKeyChange);
            var deviceData = GamepadInterop.readDeviceAfterKeyChangeList(0);
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as byte[];
        }

        /// <summary>
        /// (2) 写入改键后数据, 取决设备的配置下，直接存储data到设备
        /// </summary>
        /// <param name="data"></param>
        public async Task<bool> WriteChangeKeyAsync(byte[] data)
        {

            // data must not be null, because both the log line and the encoder read data.Length.
            string sendLog = string.Format("[写入] >>> 改键数据: 长度={0}, 内容={1}", data.Length, BitConverter.ToString(data));
            if (DiagnosticLog != null) DiagnosticLog(sendLog);

            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteChangeKey);
            // The encoded buffer can be longer than data; SendDeviceDataAsync splits it into
            // packets with acks between them.
            var deviceData = GamepadInterop.writeDeviceKeyChangeData(data, data.Length);

            string encLog = string.Format("[写入] >>> DLL加密后长度={0} (原始{1}字节)", deviceData.length, data.Length);
            if (DiagnosticLog != null) DiagnosticLog(encLog);

            // The WriteChangeKey handler completes only with true. Timeouts and send failures
            // reach the caller as exceptions from GetResultAsync, not as false.
            var result = await GetResultAsync(deviceData, seqSource, 10);//should == true
            return (bool)result;
        }

        /// <summary>
        /// (3) 读取摇杆配置
        /// </summary>
        /// <returns></returns>
        public async Task<DeviceRockerTriggerStruct?> GetDeviceRockerAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceRocker);
            var deviceData = GamepadInterop.readRockerData();
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as DeviceRockerTriggerStruct?;
        }

        /// <summary>
        /// (4) 写入摇杆配置
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public async Task<bool?> WriteDeviceRockerAsync(RockerTriggerDataStruct left, RockerTriggerDataStruct right)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteRocker);
            // Both sticks travel in one struct, so a write always sends the left and right
            // settings together.
            var deviceData = GamepadInterop.writeRockerData(new DeviceRockerTriggerStruct()
            {
                left = left,
                right = right
            });
            // Uses GetResultAsync's default timeout of 10 seconds.
            var result = await GetResultAsync(deviceData, seqSource);
            return (bool)result;
        }

        /// <summary>
        /// (5) 读取扳机配置
        /// </summary>
        /// <returns></returns>
        public async Task<DeviceRockerTriggerStruct?> GetDeviceTriggerAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceTrigger);
            var deviceData = GamepadInterop.readTriggerData();
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as DeviceRockerTriggerStruct?;
        }

        /// <summary>
        /// (6) 写入扳机配置
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public async Task<bool?> WriteDeviceTriggerAsync(RockerTriggerDataStruct left, RockerTriggerDataStruct right)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteTrigger);
            // Both triggers are written together in one struct, the same way as the stick write.
            var deviceData = GamepadInterop.writeTriggerData(new DeviceRockerTriggerStruct()
            {
                left = left,
                right = right
            });
            var result = await GetResultAsync(deviceData, seqSource);
            return (bool)result;

        }

        /// <summary>
        /// 获取 支持和当前连发按键列表
        /// </summary>
        /// <returns></returns>
        public async Task<GamepadSupportTurboResult> GetDeviceSupportTurboAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.SupportTurbo);
            // Paged read; the handler sends the follow-up packet requests.
            var deviceData = GamepadInterop.readDeviceSupportTurboList(0);
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as GamepadSupportTurboResult;
        }

        /// <summary>
        /// 获取 当前设备的连发数据
        /// </summary>
        /// <returns></returns>
        public async Task<GamepadCurrentTurboResult> GetDeviceCurrentTurboAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.CurrentTurbo);
            // Paged read; the handler converts the state bytes to bool arrays.
            var deviceData = GamepadInterop.readDeviceTurboData(0);
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as GamepadCurrentTurboResult;
        }

        /// <summary>
        /// 写入设备的连发数据
        /// </summary>
        /// <returns></returns>
        public async Task<bool> WriteDeviceTurboAsync(bool[] manualTurbo, bool[] autoTurbo, int turboSpeed)
        {
            // Turns each bool into 1 or 0 and copies the bytes into unmanaged memory, because the
            // struct passed to writeDeviceTurboData refers to its lists by pointer and length; both
            // buffers are freed once that call has built the packet.
            var manualBytes = new byte[manualTurbo.Length];
            for (var index = 0; index < manualTurbo.Length; index++)
                manualBytes[index] = (byte)(manualTurbo[index] ? 1 : 0);

            var manualTurboPtr = Marshal.AllocHGlobal(manualBytes.Length);
            Marshal.Copy(manualBytes, 0, manualTurboPtr, manualBytes.Length);

            var autoBytes = new byte[autoTurbo.Length];
            for (var index = 0; index < autoTurbo.Length; index++)
                autoBytes[index] = (byte)(autoTurbo[index] ? 1 : 0);

            // The auto list gets its own buffer and length, so the two lists may differ in size.
            var autoPtr = Marshal.AllocHGlobal(autoBytes.Length);
            Marshal.Copy(autoBytes, 0, autoPtr, autoBytes.Length);


            var dataStruct = new DeviceTurboDataStruct()
            {
                turboStateList = manualTurboPtr,
                turboStateListLength = manualBytes.Length,
                autoStateList = autoPtr,
                autoStateListLength = autoBytes.Length,
                turboSpeed = turboSpeed
            };

            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteTurbo);
            var deviceData = GamepadInterop.writeDeviceTurboData(dataStruct);
            Marshal.FreeHGlobal(manualTurboPtr);
            Marshal.FreeHGlobal(autoPtr);
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return (bool)result;
        }

        /// <summary>
        /// 获取 心跳数据, 获取的数据和发送心跳的数据一样
        /// </summary>
        /// <returns></returns>
        public async Task<byte[]> GetDeviceHeartbeatAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceHeartbeat);
            // Heartbeat replies are type 2; HandleHeartbeatDeviceData returns the raw segment as
            // the result.
            var deviceData = GamepadInterop.readDeviceHeartbeat();
            var result = await GetResultAsync(deviceData, seqSource, 10);
            return result as byte[];
        }

        /// <summary>
        /// 发送心跳 (不等待响应)
        /// </summary>
        /// <returns></returns>
        public Task<bool> PollingDeviceHeartbeatAsync()
        {
            // Sends one heartbeat packet under seq 0 without registering it, so no reply is
            // awaited. The returned task completes at once with the result of the HID write.
            // SendDeviceData keeps only the first 20 payload bytes.
            var deviceData = GamepadInterop.readDeviceHeartbeat();
            var result = SendDeviceData(deviceData, 0);
            return Task.FromResult(result);
        }

        /// <summary>
        /// 读取马达配置
        /// </summary>
        /// <returns></returns>
        public async Task<DeviceMotorStruct?> GetDeviceMotorAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceMotor);
            // Single-packet read; the parsed struct is returned through the as cast.
            var deviceData = GamepadInterop.readDeviceMotorData();
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as DeviceMotorStruct?;
        }

        /// <summary>
        /// 写入马达配置
        /// </summary>
        /// <param name="data">马达配置数据</param>
        /// <returns>写入是否成功</returns>
        public async Task<bool?> WriteDeviceMotorAsync(DeviceMotorStruct data)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteMotor);
            // Encodes the whole struct; SendDeviceDataAsync splits it if needed.
            var deviceData = GamepadInterop.writeDeviceMotorData(data);
            var result = await GetResultAsync(deviceData, seqSource);
            return (bool)result;
        }

        /// <summary>
        /// 读取按钮灯光色值配置
        /// </summary>
        /// <returns>按钮灯光配置数据</returns>
        public async Task<DeviceLampLightStruct?> GetDeviceLamplightAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.DeviceLamplight);
            // The lighting reply is parsed as a single packet by its handler.
            var deviceData = GamepadInterop.readDeviceLamplightData(0);
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as DeviceLampLightStruct?;
        }

        /// <summary>
        /// 写入按钮灯光色值配置
        /// </summary>
        /// <param name="data">按钮灯光配置数据</param>
        /// <returns>写入是否成功</returns>
        public async Task<bool?> WriteDeviceLamplightAsync(DeviceLampLightStruct data)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteLamplight);
            // Encodes the whole lighting struct; SendDeviceDataAsync splits it if needed.
            var deviceData = GamepadInterop.writeDeviceLamplightData(data);
            var result = await GetResultAsync(deviceData, seqSource);
            return (bool)result;
        }

        /// <summary>
        /// 获取陀螺仪校准按键
        /// </summary>
        /// <returns>校准按键类型</returns>
        public async Task<GamepadKeyType?> GetSensorCalibrationKeyAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.SensorCalibrationKey);
            // Answered as a type 2 reply; the key comes back as GamepadKeyType.
            var deviceData = GamepadInterop.readDeviceSensorCalibrationKey();
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as GamepadKeyType?;
        }

        /// <summary>
        /// 进入陀螺仪校准模式
        /// </summary>
        /// <returns>校准按键类型</returns>
        public async Task<GamepadKeyType?> EnterSensorCalibrationAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.EnterSensorCalibration);
            // Also answered as a type 2 reply carrying a key value.
            var deviceData = GamepadInterop.enterDeviceSensorCalibration();
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as GamepadKeyType?;
        }

        /// <summary>
        /// 进入测试模式
        /// </summary>
        /// <param name="effectType">效果类型</param>
        public async Task EnterTestModeAsync(int effectType)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.EnterTestMode);
            // effectType is handed to the encoder unchanged; the reply value is discarded.
            var deviceData = GamepadInterop.enterDeviceTestlevelMode(effectType);
            await GetResultAsync(deviceData, seqSource,10);
        }

        /// <summary>
        /// 退出测试模式
        /// </summary>
        public async Task ExitTestModeAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.ExitTestMode);
            // Only waits for the reply; the value is discarded.
            var deviceData = GamepadInterop.exitDeviceTestMode();
            await GetResultAsync(deviceData, seqSource,10);
        }

        /// <summary>
        /// 写入恢复出厂设置
        /// </summary>
        /// <returns>写入是否成功</returns>
        public async Task<bool?> WriteDeviceResetFactory()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.ResetFactory);
            // The handler completes with true, and the bool cast unwraps it.
            var deviceData = GamepadInterop.writeDeviceResetFactory();
            var result = await GetResultAsync(deviceData, seqSource);
            return (bool)result;
        }

        /// <summary>
        /// 读取自定义透传数据
        /// </summary>
        /// <param name="timeoutSeconds"></param>
        /// <returns>自定义透传数据字节数组</returns>
        public async Task<byte[]> GetDeviceCustomDataAsync(int timeoutSeconds = 10)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.CustomData);
            var deviceData = GamepadInterop.readDeviceCustomData(0);
            // Paged read with a caller-chosen timeout, which covers only the wait for the reply
            // after all request packets are sent.
            var result = await GetResultAsync(deviceData, seqSource,timeoutSeconds);
            return result as byte[];
        }

        /// <summary>
        /// 写入自定义透传数据
        /// </summary>
        /// <param name="data">自定义数据</param>
        /// <returns>写入是否成功</returns>
        public async Task<bool> WriteDeviceCustomDataAsync(byte[] data)
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteCustomData);
            // data must not be null; the encoded buffer is split into acked packets if it exceeds
            // 20 bytes.
            var deviceData = GamepadInterop.writeDeviceCustomData(data, data.Length);
            var result = await GetResultAsync(deviceData, seqSource);
            return (bool)result;
        }

        private void StoreSupportMacroList(byte[] listBytes)
        {
            // Copies the list into a new unmanaged buffer and installs it before freeing the
            // previous one, so _supportMacroList never points at freed memory. Dispose frees the
            // last buffer.
            var ptr = Marshal.AllocHGlobal(listBytes.Length);
            Marshal.Copy(listBytes, 0, ptr, listBytes.Length);
            var oldPtr = _supportMacroList;
            _supportMacroListBytes = listBytes;
            _supportMacroList = new DeviceDataStruct { data = ptr, length = listBytes.Length };
            if (oldPtr.HasValue && oldPtr.GetValueOrDefault().data != IntPtr.Zero)
                Marshal.FreeHGlobal(oldPtr.GetValueOrDefault().data);
        }

        public async Task<byte[]> PrepareMacroSessionAsync(bool force = false)
        {
            // Returns the cached list unless force is set or no full session has completed yet.
            if (!force && _macroSessionReady && _supportMacroListBytes != null) return _supportMacroListBytes;
            // Cleared first, so a failure or exception partway through leaves the session marked
            // not ready.
            _macroSessionReady = false;
            // The handler for this read caches the list as a side effect. A null result (a send
            // failure on a later packet, or a cast mismatch) ends the call with null.
            var masterList = await GetDeviceSupportMacroListAsync();
            if (masterList == null) return null;
            // The step list is read for its effect on the device session; its bytes are not kept.
            await GetDeviceSupportStepListAsync();
            // Readiness depends on the cache filled by the handler, not on the value returned
            // above.
            _macroSessionReady = _supportMacroListBytes != null;
            return _macroSessionReady ? _supportMacroListBytes : null;
        }

        public async Task<byte[]> GetDeviceSupportMacroListAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.GetDeviceSupportMacroList);
            var deviceData = GamepadInterop.readDeviceSupportMacroList(0);
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as byte[];
        }

        public async Task<byte[]> GetDeviceSupportStepListAsync()
        {
            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.GetDeviceSupportStepList);
            var deviceData = GamepadInterop.readDeviceSupportStepList(0);
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as byte[];
        }

        public async Task<DeviceMacroDataStruct?> GetDeviceMacroDataAsync(int macroNumber)
        {
            GamepadFuncKind funcKind;
            // Macro numbers 0 to 7 map to M1 to M8; any other number throws before any I/O.
            switch (macroNumber)
            {
                case 0: funcKind = GamepadFuncKind.GetDeviceMacroDataM1; break;
                case 1: funcKind = GamepadFuncKind.GetDeviceMacroDataM2; break;
                case 2: funcKind = GamepadFuncKind.GetDeviceMacroDataM3; break;
                case 3: funcKind = GamepadFuncKind.GetDeviceMacroDataM4; break;
                case 4: funcKind = GamepadFuncKind.GetDeviceMacroDataM5; break;
                case 5: funcKind = GamepadFuncKind.GetDeviceMacroDataM6; break;
                case 6: funcKind = GamepadFuncKind.GetDeviceMacroDataM7; break;
                case 7: funcKind = GamepadFuncKind.GetDeviceMacroDataM8; break;
                default: throw new ArgumentOutOfRangeException("macroNumber", macroNumber, null);
            }

            // The macro handler decodes with the cached support list, so the session must be
            // prepared first; timeouts from this step propagate.
            var listData = await PrepareMacroSessionAsync();
            if (listData == null) throw new DeviceException(0, "无法准备宏会话：支持宏按键列表读取失败");
            // The seq is created only after the session calls finish, so those requests never
            // share it.
            var seqSource = CreateTaskCompletionSource(funcKind);
            var deviceData = GamepadInterop.readDeviceMacroData(macroNumber, 0);
            var result = await GetResultAsync(deviceData, seqSource,10);
            return result as DeviceMacroDataStruct?;
        }

        public async Task<bool?> WriteDeviceMacroDataAsync(DeviceMacroDataStruct data)
        {
            // Writing also needs the support list, because the encoder takes it alongside the
            // macro data.
            await PrepareMacroSessionAsync();
            var supportListOpt = _supportMacroList;
            if (!supportListOpt.HasValue) throw new DeviceException(0, string.Format("无法准备宏会话：宏 {0} 写入取消", data.macroIndex));
            var supportList = _supportMacroList.Value;

            var seqSource = CreateTaskCompletionSource(GamepadFuncKind.WriteDeviceMacroData);
            var deviceData = GamepadInterop.writeDeviceMacroData(data, supportList);
            var result = await GetResultAsync(deviceData, seqSource);
            // The handler completes with true, so a write that is answered returns true.
            return result as bool?;
        }
        #endregion

        #region 内部方法
        
        private async Task<object> GetResultAsync(DeviceDataStruct deviceData, SeqTaskSource seqSource, int timeoutSeconds = 10)
        {
            // Sends every packet, then waits up to timeoutSeconds for the reply. A failed send
            // clears the state and faults the source with DeviceException. The wait then ends at
            // once and the final await rethrows that exception.
            var taskSource = seqSource.Source;
            var sent = await SendDeviceDataAsync(deviceData, seqSource);
            // Read after sending, because SendDeviceDataAsync moves the pending state to the last
            // packet's seq and updates seqSource.Seq.
            var seq = seqSource.Seq;
            if (!sent)
            {
                ResultMap.TryRemove(seq, out _);
                SeqMap.TryRemove(seq, out _);
                IndexMap.TryRemove(seq, out _);
                LengthMap.TryRemove(seq, out _);
                DataMap.TryRemove(seq, out _);

                // Faulting the source makes CheckTaskTimeoutAsync return false immediately, so the
                // await at the end throws DeviceException instead of a timeout.
                taskSource.SetException(new DeviceException(seq));
            }
            // The timeout starts only after all request packets are written, including any ack
            // waits.
            var timeout = await CheckTaskTimeoutAsync(taskSource, seq, timeoutSeconds);
            if (timeout)
            {
                throw new TimeoutException();
            }
            return await taskSource.Task;
        }

        /// <summary>
        /// Records one reply packet for seq and returns its index without advancing it; the calling
        /// handler advances it. On packet 0 it also reads the declared total length and works out
        /// how many packets to expect. A missing IndexMap entry reads as 0.
        /// </summary>
        private int CheckPacketIndex(byte seq, byte[] dataSegment, byte dataLength, int dataType)
        {
            int offset;
            IndexMap.TryGetValue(seq, out offset);

            string funcName;
            GamepadFuncKind fk;
            funcName = SeqMap.TryGetValue(seq, out fk) ? fk.ToString() : "?";

            if (offset == 0)
            {
                var dataLen = GamepadInterop.receiveDataLength(dataSegment, dataLength, dataType);
                // Ceiling division by PACKET_LEN: a declared length of 45 gives (45 + 19) / 20 = 3
                // packets, and 40 gives exactly 2.
                var packetCount = (dataLen + PACKET_LEN - 1) / PACKET_LEN;
                // TryAdd keeps an existing count, so the total set by the first packet stays in
                // place.
                LengthMap.TryAdd(seq, packetCount);
                string log0 = string.Format("[接收] <<< {0} 首包: 总长={1}字节, 需{2}包 (seq=0x{3:X2})", funcName, dataLen, packetCount, seq);
                if (DiagnosticLog != null) DiagnosticLog(log0);
            }

            List<byte> dl;
            if (DataMap.TryGetValue(seq, out dl))
            {
                // Segments are appended in arrival order. The handler asks for one packet at a
                // time, so arrival order matches packet index.
                dl.AddRange(dataSegment);
            }
            else
            {
                DataMap.TryAdd(seq, dataSegment.ToList());
            }

            string log = string.Format("[接收] <<< {0} 包[{1}]: 数据={2} (seq=0x{3:X2})", funcName, offset + 1, BitConverter.ToString(dataSegment), seq);
            if (DiagnosticLog != null) DiagnosticLog(log);

            return offset;
        }

        /// <summary>
        /// 发送设备数据到HID设备 (单包，≤20字节)
        /// 构建HID报告: [0x80][0xF9][seq][flag][len] + data
        /// </summary>
        /// <param name="deviceData">设备数据结构体 (含指针与长度)</param>
        /// <param name="seq">数据包序号</param>
        /// <returns>发送是否成功</returns>
        private bool SendDeviceData(DeviceDataStruct deviceData, byte seq)
        {
            // Sends a single packet without waiting for an ack; a payload longer than PACKET_LEN
            // is cut to its first 20 bytes. Example: a 5-byte payload gives a 10-byte report, with
            // the 5-byte header followed by the data. deviceData.data must be readable for len
            // bytes.
            var len = Math.Min(deviceData.length, PACKET_LEN);

            // 从非托管内存读取数据
            var ptr = deviceData.data;
            var hidData = new byte[len + HEAD_LEN];
            hidData[0] = 0x80;           // 报告ID
            hidData[1] = 0xF9;           // 输出类型标识
            hidData[2] = seq;            // 序号
            hidData[3] = 0x00;           // 标志: 控制封包
            hidData[4] = (byte)len;
            Marshal.Copy(ptr, hidData, HEAD_LEN, len);

            return HidDevice.Write(hidData);
        }

        /// <summary>
        /// 发送下一个分包，失败时统一清理状态并设结果
        /// </summary>
        private void SendNextPacketOrFail(DeviceDataStruct deviceData, byte newSeq, string funcName)
        {
            // Used for follow-up page requests. On a failed write it clears the state under newSeq
            // and completes the read with null, so the caller gets null instead of waiting for the
            // timeout. On success nothing more happens here; the reply arrives through OnReport.
            if (!SendDeviceData(deviceData, newSeq))
            {
                LengthMap.TryRemove(newSeq, out _);
                IndexMap.TryRemove(newSeq, out _);
                DataMap.TryRemove(newSeq, out _);
                TaskCompletionSource<object> tcs;
                if (ResultMap.TryRemove(newSeq, out tcs) && SeqMap.TryRemove(newSeq, out _))
                {
                    tcs.SetResult(null);
                }
            }
        }

        /// <summary>
        /// 异步发送设备数据以及处理分包逻辑
        /// </summary>
        private async Task<bool> SendDeviceDataAsync(DeviceDataStruct deviceData, SeqTaskSource seqSource)
        {
            // Splits the encoded request into ceil(length / 20) packets. The first packet uses the
            // request's seq. Each later packet gets a new seq, and all non-final packets wait for
            // an ack. A single-packet request is written once with no ack wait. A zero length
            // writes nothing and returns true.
            var lastSeq = seqSource.Seq;
            var packetCount = GetPacketCount(deviceData);
            string funcName;
            GamepadFuncKind fk;
            funcName = SeqMap.TryGetValue(lastSeq, out fk) ? fk.ToString() : "Unknown";

            // Logging only. The encoded bytes are copied out just to print them in hex.
            if (deviceData.data != IntPtr.Zero && deviceData.length > 0)
            {
                var encryptedBytes = new byte[deviceData.length];
                Marshal.Copy(deviceData.data, encryptedBytes, 0, deviceData.length);
                string log = string.Format("[发送] >>> {0}: 总长={1}字节, 分{2}包发送", funcName, deviceData.length, packetCount);
                string hex = "[发送] >>> " + funcName + ": 加密数据=" + BitConverter.ToString(encryptedBytes);
                if (DiagnosticLog != null) { DiagnosticLog(log); DiagnosticLog(hex); }
            }

            for (int i = 0; i < packetCount; i++)
            {
                // 计算当前包载荷长度
                var len = deviceData.length - i * PACKET_LEN;
                if (len > PACKET_LEN)
                {
                    len = PACKET_LEN;
                }

                byte currentSeq;
                if (i == 0)
                {
                    currentSeq = lastSeq;
                }
                else
                {
                    // Every later packet takes a fresh seq, so each ack and the final reply can be
                    // matched to exactly one packet.
                    var newSeq = GetNextSeq();
                    currentSeq = newSeq;
                    // The reply will carry the last packet's seq, so before that packet is written
                    // the pending source and kind move to it. Index restarts at 0, and the length
                    // and data entries of the old seq are dropped.
                    if (i == packetCount - 1)
                    {
                        TaskCompletionSource<object> tcs;
                        if (ResultMap.TryRemove(lastSeq, out tcs))
                        {
                            ResultMap[newSeq] = tcs;
                        }
                        GamepadFuncKind movedKind;
                        if (SeqMap.TryRemove(lastSeq, out movedKind))
                        {
                            SeqMap[newSeq] = movedKind;
                        }
                        IndexMap.TryRemove(lastSeq, out _);
                        // Reset to 0 so that CheckPacketIndex treats the first reply packet as
                        // packet 0.
                        IndexMap[newSeq] = 0;
                        LengthMap.TryRemove(lastSeq, out _);
                        DataMap.TryRemove(lastSeq, out _);
                        // Tells GetResultAsync which seq to clean up on timeout or failure.
                        seqSource.Seq = newSeq;
                    }
                }

                // Advances by whole packets through the unmanaged buffer: 0, 20, 40 and so on.
                var ptr = deviceData.data + i * PACKET_LEN;

                var data = new byte[len + HEAD_LEN];
                data[0] = 0x80;             // 报告ID
                data[1] = 0xF9;             // 输出类型标识
                data[2] = currentSeq;       // 序号
                data[3] = 0x00;             // 标志: 控制封包
                data[4] = (byte)len;
                Marshal.Copy(ptr, data, HEAD_LEN, len);

                string sendLog = string.Format("[发送] >>> 包[{0}/{1}] seq=0x{2:X2}, 载荷={3}字节, HID={4}",
                    i + 1, packetCount, currentSeq, len, BitConverter.ToString(data));
                if (DiagnosticLog != null) DiagnosticLog(sendLog);

                // Each non-final packet must be acked before the next one is sent. The last packet
                // instead gets the reply itself, through ResultMap.
                if (i < packetCount - 1)
                {
                    // 多包传输: 等待HID报告确认，失败则重传
                    bool ackReceived = false;
                    // At most three writes (retry 0, 1 and 2), each followed by a 5-second wait.
                    // That is up to 15 seconds per packet, all spent before GetResultAsync starts
                    // its reply timeout.
                    for (int retry = 0; retry <= 2; retry++)
                    {
                        var ackTcs = new TaskCompletionSource<bool>();
                        // The ack source is registered before the write, so an ack that arrives
                        // immediately is not missed.
                        AckMap[currentSeq] = ackTcs;

                        if (retry == 0)
                        {
                            if (!HidDevice.Write(data))
                            {
                                AckMap.TryRemove(currentSeq, out _);
                                return false;
                            }
                        }
                        else
                        {
                            if (!HidDevice.Write(data))
                            {
                                AckMap.TryRemove(currentSeq, out _);
                                return false;
                            }
                        }

                        var timeoutTask = Task.Delay(TimeSpan.FromSeconds(5));
                        var completedTask = await Task.WhenAny(ackTcs.Task, timeoutTask);
                        // The ack entry is removed whether the ack came or the wait timed out,
                        // so a late ack finds nothing and falls through to the SeqMap check in
                        // OnReport.
                        AckMap.TryRemove(currentSeq, out _);
                        if (completedTask != timeoutTask)
                            { ackReceived = true; break; }
                    }
                    // Three unanswered attempts make the whole send fail; GetResultAsync then
                    // clears the request and throws DeviceException.
                    if (!ackReceived)
                        return false;
                }
                else
                {
                    // 最后一包: 不等ACK
                    if (!HidDevice.Write(data))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 创建带TaskCompletionSource的序列号任务源
        /// </summary>
        /// <returns>序列号+任务源的结构体</returns>
        private SeqTaskSource CreateTaskCompletionSource(GamepadFuncKind funcKind)
        {
            //获取递增序列号pk
            var seq = GetNextSeq();

            //添加对应序列号映射
            SeqMap[seq] = funcKind;
            // Seqs repeat after 255 allocations, so any length or data left on a reused seq is
            // cleared and the index restarts at 0 before the new request starts.
            IndexMap[seq] = 0;
            LengthMap.TryRemove(seq, out _);
            DataMap.TryRemove(seq, out _);

            //创建taskSource对象
            var taskSource = new TaskCompletionSource<object>();

            //通过序列号拿到taskSource对象
            ResultMap[seq] = taskSource;

            // Pairs the source with its seq. SendDeviceDataAsync can change the seq later, when
            // the request spans several packets.
            return new SeqTaskSource(taskSource, seq);
        }

        private async Task<bool> CheckTaskTimeoutAsync(TaskCompletionSource<object> taskSource, byte seq, int timeoutSeconds = 10)
        {
            // Returns true when the timer wins, after removing every map entry for seq, including
            // any ack wait. If the task is already finished, whether by success, fault or
            // cancellation, it returns false at once.
            var task = taskSource.Task;
            var timeoutTask = Task.Delay(TimeSpan.FromSeconds(timeoutSeconds));

            var completedTask = await Task.WhenAny(task, timeoutTask);

            if (completedTask == timeoutTask)
            {
                ResultMap.TryRemove(seq, out _);
                SeqMap.TryRemove(seq, out _);
                IndexMap.TryRemove(seq, out _);
                LengthMap.TryRemove(seq, out _);
                DataMap.TryRemove(seq, out _);
                AckMap.TryRemove(seq, out _);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过锁来保证线程安全
        /// </summary>
        /// <returns>新的序列号</returns>
        private byte GetNextSeq()
        {
            // Hands out seqs from 1 to 255 in turn, never 0. Example: after 255 the byte wraps to
            // 0, which is replaced by 1. Seq 0 therefore never matches a registered request.
            lock (_seqLock)
            {
                _seqCounter++;
                if (_seqCounter == 0)
                {
                    _seqCounter = 1;
                }
                return _seqCounter;
            }
        }

        /// <summary>
        /// 将旧序号上的所有状态映射迁移到新分配的序号下
        /// </summary>
        private byte MigrateSeq(byte oldSeq)
        {
            // Moves every per-request entry from oldSeq to a freshly allocated seq, so the next
            // reply packet, which carries the new seq, finds the pending request. AckMap is not
            // touched; it is used only while sending.
            byte newSeq = GetNextSeq();
            TaskCompletionSource<object> tmpTcs;
            if (ResultMap.TryRemove(oldSeq, out tmpTcs)) ResultMap.TryAdd(newSeq, tmpTcs);
            GamepadFuncKind fk;
            if (SeqMap.TryRemove(oldSeq, out fk)) SeqMap.TryAdd(newSeq, fk);
            int ix;
            if (IndexMap.TryRemove(oldSeq, out ix)) IndexMap.TryAdd(newSeq, ix);
            int len;
            if (LengthMap.TryRemove(oldSeq, out len)) LengthMap.TryAdd(newSeq, len);
            List<byte> data;
            if (DataMap.TryRemove(oldSeq, out data)) DataMap.TryAdd(newSeq, data);

            return newSeq;
        }

        /// <summary>
        /// 计算数据包需要切割的总数量（以20为底上取整）
        /// </summary>
        private static int GetPacketCount(DeviceDataStruct deviceData)
        {
            // Ceiling division by 20: length 0 gives 0 packets, 20 gives 1 and 21 gives 2.
            return (deviceData.length + PACKET_LEN - 1) / PACKET_LEN;
        }

        private static int GetPacketCount(byte[] data, int length, int type)
        {
            // Counts the packets of a received reply from its decoded total length, as
            // CheckPacketIndex does on packet 0.
            return (GamepadInterop.receiveDataLength(data, length, type) + PACKET_LEN - 1) / PACKET_LEN;
        }

        private static byte[] ExtractSegment(byte[] data, int startPosition, int length)
        {
            // Rejects a range outside the report. Callers pass the length byte from the report, so
            // a length larger than the report throws here.
            if (startPosition < 0 || length < 0 || startPosition + length > data.Length)
            {
                throw new System.ArgumentException("Invalid start position or length.");
            }

            var segment = new byte[length];
            Array.Copy(data, startPosition, segment, 0, length);
            return segment;
        }

        /// <summary>
        /// 解析按钮按下事件的字节流
        /// </summary>
        /// <param name="data">设备返回的字节流</param>
        public static List<GamepadKeyAction> ParseGamepadKeyActions(byte[] data)
        {
            // Reads key records that begin with a state byte and a key byte. Triggers add 2 bytes
            // (calibrated, raw) and sticks add 4 (calibrated X and Y, raw X and Y); every other
            // key uses just the 2 bytes. A trigger or stick record cut short by the end of the
            // data ends parsing without adding it.
            var actions = new List<GamepadKeyAction>();

            int i = 0;
            while (i < data.Length)
            {
                var keyState = (GamepadKeyState)data[i];
                var keyType = (GamepadKeyType)data[i + 1];
                switch (keyType)
                {
                    case GamepadKeyType.L2:
                    case GamepadKeyType.R2:
                        // A trigger record needs bytes i to i+3. Setting i to the length both
                        // breaks the switch and ends the loop.
                        if (i + 3 >= data.Length) { i = data.Length; break; }
                        actions.Add(new GamepadTriggerKeyAction
                        {
                            KeyState = keyState,
                            Key = keyType,
                            CalibratedValue = data[i + 2],
                            RawValue = data[i + 3],
                        });
                        i += 4;
                        break;
                    case GamepadKeyType.L3D:
                    case GamepadKeyType.R3D:
                        // A stick record needs bytes i to i+5; a shorter tail ends parsing in the
                        // same way.
                        if (i + 5 >= data.Length) { i = data.Length; break; }
                        actions.Add(new GamepadRockerKeyAction
                        {
                            KeyState = keyState,
                            Key = keyType,
                            CalibratedX = (byte)((sbyte)data[i + 2] + 128),
                            CalibratedY = (byte)((sbyte)data[i + 3] + 128),
                            RawX = (byte)((sbyte)data[i + 4] + 128),
                            RawY = (byte)((sbyte)data[i + 5] + 128),
                        });
                        i += 6;
                        break;
                    default:
                        actions.Add(new GamepadBasicKeyAction
                        {
                            KeyState = keyState,
                            Key = keyType,
                        });
                        // Every key that is neither a trigger nor a stick is read as a two-byte
                        // record with no value.
                        i += 2;
                        break;
                }
            }

            return actions;
        }

        public void Dispose()
        {
            // Closing first stops OnReport from re-arming, so no reply can complete a source while
            // the maps are being cleared.
            HidDevice.CloseDevice();
            
            // 清理所有待处理的 TaskCompletionSource, 防止悬挂的 Task 导致内存泄漏
            foreach (var kvp in ResultMap)
            {
                // Awaiting callers finish with TaskCanceledException rather than waiting for their
                // timeout. Ack waits are only cleared, not completed, so a send in progress runs
                // out its 5-second wait.
                kvp.Value.TrySetCanceled();
            }
            ResultMap.Clear();
            SeqMap.Clear();
            IndexMap.Clear();
            LengthMap.Clear();
            DataMap.Clear();
            AckMap.Clear();
            
            // 释放宏会话列表的非托管内存
            if (_supportMacroList != null)
            {
                // Frees the unmanaged copy made by StoreSupportMacroList, then resets the cache so
                // that a later PrepareMacroSessionAsync would read the lists again.
                var list = _supportMacroList.GetValueOrDefault();
                if (list.data != IntPtr.Zero)
                    Marshal.FreeHGlobal(list.data);
            }
            _supportMacroList = null;
            _supportMacroListBytes = null;
            _macroSessionReady = false;
        }
        #endregion
    }
}
