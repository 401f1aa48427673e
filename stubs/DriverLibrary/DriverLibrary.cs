/*
 * Stand-in for DriverLibrary, the XVI mouse vendor's managed library, which can't be had. It has
 * only the members MouseDeviceManager calls. It talks to no device: the monitor finds no XVI
 * device, opening one fails, and every query answers with empty data.
 */
namespace DriverLibrary
{
    public class XVIHIDMonitor
    {
        public void StartMonitor() { }

        public void StopMonitor() { }

        /// <summary>Device path to description of every XVI device found: none here.</summary>
        public Dictionary<string, string> GetLocalDeviceList() => new Dictionary<string, string>();
    }

    public class XVIHIDLib
    {
        public bool OpenDevice(string path) => false;
        public void CloseDevice() { }
        public void MySleep(int milliseconds) => Thread.Sleep(milliseconds);

        public void GetBattery(ref byte status, ref byte level) { }
        public string GetFWVer() => "";
        public string GetDongleFWVer() => "";

        public byte[] GetDPIStageInfo(byte profileId, byte stageCount, ref byte active) => new byte[65];
        public void SetDPIStageInfo(byte[] data, int length) { }
        public void SetActiveDPI(byte profileId, byte stage) { }

        public void SetButton(byte profileId, byte buttonId, byte functionId, byte[] data, byte length) { }
        public byte[] GetButton(byte profileId, byte buttonId, byte functionId, byte[] data, byte length) => new byte[65];
        public void GetPollingInfo(byte profileId, ref byte pollingInfo) { }
        public void SetPollingInfo(byte profileId, byte pollingInfo) { }

        public void SetMotionSync(byte state, byte value) { }
        public void GetMotionSync(byte state, ref byte value) { }
        public void SetAngleSnap(byte state, byte value) { }
        public void GetAngleSnap(byte state, ref byte value) { }
        public void SetRippleControl(byte state, byte value) { }
        public void GetRippleControl(byte state, ref byte value) { }
        public void SetLOD(byte state, ref byte lod) { }
        public byte GetLOD(byte state) => 0;
        public void SetDebounceTime(ref byte state, ref byte debounce) { }
        public void GetDebounceTime(byte state, ref byte debounce) { }
        public void SetSensorWorkState(byte state, byte mode) { }
        public void GetSensorWorkState(byte state, ref byte current, ref byte backup) { }
        public void SetAngleTune(byte state, byte value) { }
        public byte GetAngleTune(byte state) => 0;

        public void SetReport(byte[] data, int length) { }
        public void GetReport(ref byte[] data, int length) { }

        public bool AllocateMacroDataSize(ushort macroId, uint size) => false;
        public bool SetMacroData(ushort macroId, uint startAddress, byte length, byte[] data) => false;
        public void GetMacroDataSize(ushort macroId, ref byte[] data) { }
        public void GetMacroData(ushort macroId, byte[] data, uint length) { }
    }
}
