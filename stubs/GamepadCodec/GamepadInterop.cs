/*
 * Stand-in for the gamepad vendor's codec DLL, which can't be had. It has the members
 * GamepadDeviceManager calls and uses a plain frame with no encryption.
 *
 * A request is [command][arguments], the command being the GamepadFuncKind value of the call
 * (macro reads add their macro number to GetDeviceMacroDataM1). A reply segment starts with its
 * type: 0 a reply, 1 a key event, 2 a battery, heartbeat or calibration reply. Single-packet
 * replies follow it with their fields, one byte each (breathSpeed two, little-endian; the feature
 * flags as a bit field). A paged reply is cut into segments of 20 bytes, each [type][up to 19
 * bytes]; the first body starts with the total length of all segments (two bytes, little-endian).
 * Buffers handed back are owned here, as a native codec owns its own, and are freed after later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Alnoto.Infrastructure.Attributes.Gamepads;

namespace Alnoto.Infrastructure.Standard
{
    public static class GamepadInterop
    {
        public const int SegmentLength = 20;
        private const int OwnedBuffers = 1024;
        private static readonly Queue<IntPtr> Buffers = new Queue<IntPtr>();

        #region 请求编码
        public static DeviceDataStruct readDeviceFeature() => Request(GamepadFuncKind.DeviceFeature);
        public static DeviceDataStruct readDeviceBattery() => Request(GamepadFuncKind.DeviceBattery);
        public static DeviceDataStruct readDeviceHeartbeat() => Request(GamepadFuncKind.DeviceHeartbeat);
        public static DeviceDataStruct readRockerData() => Request(GamepadFuncKind.DeviceRocker);
        public static DeviceDataStruct readTriggerData() => Request(GamepadFuncKind.DeviceTrigger);
        public static DeviceDataStruct readDeviceMotorData() => Request(GamepadFuncKind.DeviceMotor);
        public static DeviceDataStruct readDeviceSensorCalibrationKey() => Request(GamepadFuncKind.SensorCalibrationKey);
        public static DeviceDataStruct enterDeviceSensorCalibration() => Request(GamepadFuncKind.EnterSensorCalibration);
        public static DeviceDataStruct enterDeviceTestlevelMode(int level) => Request(GamepadFuncKind.EnterTestMode, (byte)level);
        public static DeviceDataStruct exitDeviceTestMode() => Request(GamepadFuncKind.ExitTestMode);
        public static DeviceDataStruct writeDeviceResetFactory() => Request(GamepadFuncKind.ResetFactory);

        public static DeviceDataStruct readDeviceBeforeKeyChangeList(int index) => Request(GamepadFuncKind.BeforeKeyChange, (byte)index);
        public static DeviceDataStruct readDeviceAfterKeyChangeList(int index) => Request(GamepadFuncKind.AfterKeyChange, (byte)index);
        public static DeviceDataStruct readDeviceSupportTurboList(int index) => Request(GamepadFuncKind.SupportTurbo, (byte)index);
        public static DeviceDataStruct readDeviceTurboData(int index) => Request(GamepadFuncKind.CurrentTurbo, (byte)index);
        public static DeviceDataStruct readDeviceLamplightData(int index) => Request(GamepadFuncKind.DeviceLamplight, (byte)index);
        public static DeviceDataStruct readDeviceCustomData(int index) => Request(GamepadFuncKind.CustomData, (byte)index);
        public static DeviceDataStruct readDeviceSupportMacroList(int index) => Request(GamepadFuncKind.GetDeviceSupportMacroList, (byte)index);
        public static DeviceDataStruct readDeviceSupportStepList(int index) => Request(GamepadFuncKind.GetDeviceSupportStepList, (byte)index);
        public static DeviceDataStruct readDeviceMacroData(int macro, int index) => Request((GamepadFuncKind)((int)GamepadFuncKind.GetDeviceMacroDataM1 + macro), (byte)index);

        public static DeviceDataStruct writeDeviceKeyChangeData(byte[] data, int length) => Request(GamepadFuncKind.WriteChangeKey, data.Take(length).ToArray());
        public static DeviceDataStruct writeDeviceCustomData(byte[] data, int length) => Request(GamepadFuncKind.WriteCustomData, data.Take(length).ToArray());
        public static DeviceDataStruct writeRockerData(DeviceRockerTriggerStruct data) => Request(GamepadFuncKind.WriteRocker, RockerBytes(data));
        public static DeviceDataStruct writeTriggerData(DeviceRockerTriggerStruct data) => Request(GamepadFuncKind.WriteTrigger, RockerBytes(data));

        public static DeviceDataStruct writeDeviceTurboData(DeviceTurboDataStruct data)
        {
            var body = new List<byte> { (byte)data.turboSpeed, (byte)data.turboStateListLength };
            body.AddRange(Read(data.turboStateList, data.turboStateListLength));
            body.Add((byte)data.autoStateListLength);
            body.AddRange(Read(data.autoStateList, data.autoStateListLength));
            return Request(GamepadFuncKind.WriteTurbo, body.ToArray());
        }

        public static DeviceDataStruct writeDeviceMotorData(DeviceMotorStruct data) =>
            Request(GamepadFuncKind.WriteMotor, (byte)data.motor0, (byte)data.motor1, (byte)data.motor2, (byte)data.motor3, (byte)data.autoShutdownTime);

        public static DeviceDataStruct writeDeviceLamplightData(DeviceLampLightStruct data)
        {
            var body = new List<byte> { (byte)data.lampLightNumber };
            foreach (var lamp in new[] { data.lampLight0, data.lampLight1, data.lampLight2, data.lampLight3 }.Take(Math.Clamp(data.lampLightNumber, 0, 4)))
                body.AddRange(LampBytes(lamp));
            return Request(GamepadFuncKind.WriteLamplight, body.ToArray());
        }

        /// <summary>
        /// Each step is [time, two bytes][one state byte per key of the support list].
        /// </summary>
        public static DeviceDataStruct writeDeviceMacroData(DeviceMacroDataStruct data, DeviceDataStruct supportList)
        {
            var body = new List<byte> { (byte)data.macroIndex, (byte)data.cycleTime, (byte)data.burstMode, (byte)data.stepNumber };
            var stepSize = Marshal.SizeOf<MacroStepDataStruct>();
            for (var i = 0; i < data.stepNumber; i++)
            {
                var step = Marshal.PtrToStructure<MacroStepDataStruct>(data.macroData + i * stepSize);
                body.Add((byte)step.stepTime);
                body.Add((byte)(step.stepTime >> 8));
                var states = Read(step.stepStateList, step.stepStateListLength);
                body.AddRange(Enumerable.Range(0, supportList.length).Select(k => k < states.Length ? states[k] : (byte)0));
            }
            return Request(GamepadFuncKind.WriteDeviceMacroData, body.ToArray());
        }
        #endregion

        #region 回复解码
        public static int receiveDeviceDataType(byte[] data, int length) => length > 0 ? data[0] : -1;

        /// <summary>
        /// The total length of a paged reply, read from its first segment.
        /// </summary>
        public static int receiveDataLength(byte[] data, int length, int type) => length >= 3 ? data[1] | (data[2] << 8) : 0;

        public static DeviceFeatureStruct receiveDeviceFeature(byte[] data, int length)
        {
            var bits = length >= 5 ? BitConverter.ToUInt32(data, 1) : 0u;
            object feature = new DeviceFeatureStruct();
            var fields = typeof(DeviceFeatureStruct).GetFields();
            for (var i = 0; i < fields.Length; i++)
                fields[i].SetValue(feature, (int)((bits >> i) & 1));
            return (DeviceFeatureStruct)feature;
        }

        public static byte receiveDeviceBattery(byte[] data, int length) => length >= 2 ? data[1] : (byte)0;

        public static int receiveDeviceSensorCalibrationKey(byte[] data, int length) => length >= 2 ? data[1] : 0;

        public static DeviceDataStruct receiveDeviceIssuedKey(byte[] data, int length) => Owned(data.Skip(1).Take(length - 1).ToArray());

        public static DeviceRockerTriggerStruct receiveRockerData(byte[] data, int length) => ParseRocker(data.Skip(1).Take(length - 1).ToArray());

        public static DeviceRockerTriggerStruct receiveTriggerData(byte[] data, int length) => ParseRocker(data.Skip(1).Take(length - 1).ToArray());

        public static DeviceMotorStruct receiveDeviceMotorData(byte[] data, int length)
        {
            var b = Fields(data, length, 5);
            return new DeviceMotorStruct { motor0 = b[0], motor1 = b[1], motor2 = b[2], motor3 = b[3], autoShutdownTime = b[4] };
        }

        /// <summary>
        /// One lamp's settings, which the device applies to its first lampLightNumber lamps.
        /// </summary>
        public static DeviceLampLightStruct receiveDeviceLamplightData(byte[] data, int length)
        {
            var b = Fields(data, length, 8);
            var lamp = new LampLightStruct { R = b[1], G = b[2], B = b[3], breathSwitch = b[4], breathSpeed = b[5] | (b[6] << 8), brightness = b[7] };
            var number = b[0];
            return new DeviceLampLightStruct
            {
                lampLightNumber = number,
                lampLight0 = number > 0 ? lamp : default,
                lampLight1 = number > 1 ? lamp : default,
                lampLight2 = number > 2 ? lamp : default,
                lampLight3 = number > 3 ? lamp : default,
            };
        }

        public static DeviceDataStruct receiveDeviceBeforeKeyChangeList(byte[] data, int length) => Owned(Paged(data, length));
        public static DeviceDataStruct receiveDeviceAfterKeyChangeList(byte[] data, int length) => Owned(Paged(data, length));
        public static DeviceDataStruct receiveDeviceCustomData(byte[] data, int length) => Owned(Paged(data, length));
        public static DeviceDataStruct receiveDeviceSupportMacroList(byte[] data, int length) => Owned(Paged(data, length));
        public static DeviceDataStruct receiveDeviceSupportStepList(byte[] data, int length) => Owned(Paged(data, length));

        /// <summary>
        /// The body is [turbo count][turbo keys][auto count][auto keys].
        /// </summary>
        public static DeviceSupportTurboStruct receiveDeviceSupportTurboList(byte[] data, int length)
        {
            var (first, second, _) = TwoLists(Paged(data, length), 0);
            return new DeviceSupportTurboStruct { turboList = Owned(first).data, turboListLength = first.Length, autoList = Owned(second).data, autoListLength = second.Length };
        }

        /// <summary>
        /// The body is [speed][turbo count][turbo states][auto count][auto states].
        /// </summary>
        public static DeviceTurboDataStruct receiveDeviceTurboData(byte[] data, int length)
        {
            var (first, second, speed) = TwoLists(Paged(data, length), 1);
            return new DeviceTurboDataStruct { turboSpeed = speed, turboStateList = Owned(first).data, turboStateListLength = first.Length, autoStateList = Owned(second).data, autoStateListLength = second.Length };
        }

        /// <summary>
        /// The body has the layout writeDeviceMacroData sends.
        /// </summary>
        public static DeviceMacroDataStruct receiveDeviceMacroData(byte[] data, int length, DeviceDataStruct supportList)
        {
            var body = Paged(data, length);
            if (body.Length < 4)
                return new DeviceMacroDataStruct();
            var stepSize = 2 + supportList.length;
            var stepNumber = Math.Min(body[3], (body.Length - 4) / stepSize);
            var steps = Enumerable.Range(0, stepNumber).Select(i =>
            {
                var at = 4 + i * stepSize;
                var states = body.Skip(at + 2).Take(supportList.length).ToArray();
                return new MacroStepDataStruct { stepTime = body[at] | (body[at + 1] << 8), stepStateList = Owned(states).data, stepStateListLength = states.Length };
            }).ToArray();
            var structSize = Marshal.SizeOf<MacroStepDataStruct>();
            var stepsPtr = Alloc(Math.Max(1, steps.Length * structSize));
            for (var i = 0; i < steps.Length; i++)
                Marshal.StructureToPtr(steps[i], stepsPtr + i * structSize, false);
            return new DeviceMacroDataStruct { macroIndex = body[0], cycleTime = body[1], burstMode = body[2], stepNumber = steps.Length, macroData = stepsPtr };
        }
        #endregion

        #region 内部方法
        private static DeviceDataStruct Request(GamepadFuncKind command, params byte[] arguments) =>
            Owned(new[] { (byte)command }.Concat(arguments).ToArray());

        /// <summary>
        /// Strips the type byte of every segment and the total length of the first.
        /// </summary>
        private static byte[] Paged(byte[] data, int length)
        {
            var body = new List<byte>();
            for (var at = 0; at < length; at += SegmentLength)
                body.AddRange(data.Skip(at + 1).Take(Math.Min(SegmentLength, length - at) - 1));
            return body.Skip(2).ToArray();
        }

        private static (byte[] first, byte[] second, int head) TwoLists(byte[] body, int headLength)
        {
            var head = headLength > 0 && body.Length > 0 ? body[0] : 0;
            var at = headLength;
            var first = body.Skip(at + 1).Take(at < body.Length ? body[at] : 0).ToArray();
            at += 1 + first.Length;
            var second = body.Skip(at + 1).Take(at < body.Length ? body[at] : 0).ToArray();
            return (first, second, head);
        }

        private static int[] Fields(byte[] data, int length, int count) =>
            Enumerable.Range(1, count).Select(i => i < length ? (int)data[i] : 0).ToArray();

        private static byte[] RockerBytes(DeviceRockerTriggerStruct data) => new[] { data.left, data.right }
            .SelectMany(s => new[] { s.MidpointDeadZone, s.EdgeDeadZone, s.X1, s.Y1, s.X2, s.Y2, s.XReverse, s.YReverse, s.Exchange })
            .Select(v => (byte)v).ToArray();

        private static DeviceRockerTriggerStruct ParseRocker(byte[] body)
        {
            RockerTriggerDataStruct Side(int at)
            {
                int F(int i) => at + i < body.Length ? body[at + i] : 0;
                return new RockerTriggerDataStruct { MidpointDeadZone = F(0), EdgeDeadZone = F(1), X1 = F(2), Y1 = F(3), X2 = F(4), Y2 = F(5), XReverse = F(6), YReverse = F(7), Exchange = F(8) };
            }
            return new DeviceRockerTriggerStruct { left = Side(0), right = Side(9) };
        }

        private static byte[] LampBytes(LampLightStruct lamp) => new[]
        {
            (byte)lamp.R, (byte)lamp.G, (byte)lamp.B, (byte)lamp.breathSwitch, (byte)lamp.breathSpeed, (byte)(lamp.breathSpeed >> 8), (byte)lamp.brightness
        };

        private static byte[] Read(IntPtr pointer, int length)
        {
            var bytes = new byte[Math.Max(0, length)];
            if (pointer != IntPtr.Zero && length > 0)
                Marshal.Copy(pointer, bytes, 0, length);
            return bytes;
        }

        private static DeviceDataStruct Owned(byte[] bytes)
        {
            var pointer = Alloc(Math.Max(1, bytes.Length));
            Marshal.Copy(bytes, 0, pointer, bytes.Length);
            return new DeviceDataStruct { data = pointer, length = bytes.Length };
        }

        private static IntPtr Alloc(int size)
        {
            var pointer = Marshal.AllocHGlobal(size);
            lock (Buffers)
            {
                Buffers.Enqueue(pointer);
                if (Buffers.Count > OwnedBuffers)
                    Marshal.FreeHGlobal(Buffers.Dequeue());
            }
            return pointer;
        }
        #endregion
    }
}
