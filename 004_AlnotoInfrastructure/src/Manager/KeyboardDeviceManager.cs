/*
 * Wraps one native keyboard handle. Initialize opens the handle and registers OnNotify as the
 * driver callback. Every later call is forwarded to KeyboardInterop with that handle, and Dispose
 * closes it and frees the callback's GCHandle. _device is the only shared state: most methods
 * check it first and return a sentinel (-1, false, null or an empty array) when no device is open,
 * so Initialize must succeed before they do any work. Subclasses receive device messages by
 * overriding OnNotify.
 */
using Alnoto.Infrastructure.Standard;
using System;
using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Manager {
    public class KeyboardDeviceManager : IDisposable {
        /// <summary>
        /// IntPtr.Zero means no device is open; the guard at the top of each method relies on this.
        /// </summary>
        private IntPtr _device = IntPtr.Zero;
        /// <summary>
        /// Nullable so that Dispose only frees a handle that Initialize actually allocated.
        /// </summary>
        private GCHandle? _notify;

        /// <summary>
        /// The driver calls this with the device handle, a message code and two parameters; the
        /// base version ignores them.
        /// </summary>
        protected virtual void OnNotify(IntPtr device, int message, int param1, int param2) {
        }

        public bool Initialize(IntPtr hWindowWnd, string deviceId) {
            // A handle and callback left by an earlier Initialize are closed and freed first.
            this.Dispose();
            // The same delegate instance is both kept alive by the GCHandle and passed to
            // OpenDevice, so the driver's callback stays valid while this object lives.
            var fn = new KeyboardNotify(this.OnNotify);
            this._notify = GCHandle.Alloc(fn); // 防止被回收
            this._device = KeyboardInterop.OpenDevice(deviceId, hWindowWnd, fn, out var err);

            // An err of 1 is a failure even when a non-zero handle came back; the callback handle
            // stays allocated either way, so Dispose is still needed.
            if (err == 1) {
                return false;
            }

            return this._device != IntPtr.Zero;
        }

        public int SetMultiBoard() {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.SetMultiBoard(this._device);
        }

        public int GetLibVersion() {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.GetDLLVersion();
        }

        public int GetDeviceVersion() {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.GetDevVersion(this._device);
        }

        public int SetLayerCount(int layerNumber) {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.SetLayerCount(this._device, layerNumber);
        }

        public int IsOnline() {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.IsDeviceOnline(this._device);
        }

        public int GetConnection() {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.GetConnectType(this._device);
        }

        public bool SetLight(int onboard, LightData data) {
            if (this._device == IntPtr.Zero) {
                return false;
            }

            return KeyboardInterop.SetLED(this._device, onboard, ref data);
        }

        public LightData? GetLight(int onboard) {
            if (this._device == IntPtr.Zero) {
                return null;
            }

            var data = new LightData();
            // ReadLED fills data through ref; a false result gives null instead of a partly filled
            // struct.
            if (!KeyboardInterop.ReadLED(this._device, onboard, ref data)) {
                return null;
            }
            
            return data;
        }

        public bool SetKeyColor(int onboard, int index, int[] key, int brightness) {
            if (this._device == IntPtr.Zero) {
                return false;
            }
            return KeyboardInterop.SetKeyColor(this._device, onboard, index, key, brightness);
        }

        public int GetKeyColor(int onboard, int index, int[] key) {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            // The caller's key array goes straight to the driver, and brightness comes back
            // through out; -1 covers both a closed device and a failed read.
            if (!KeyboardInterop.ReadKeyColor(this._device, onboard, index, key, out var brightness)) {
                return -1;
            }
            return brightness;
        }

        public byte[] GetProfile(int size, int start) {
            if (this._device == IntPtr.Zero) {
                return Array.Empty<byte>();
            }
            // A negative size throws before the driver is reached; on failure the caller gets an
            // empty array rather than the zeroed buffer.
            byte[] data = new byte[size];
            if (!KeyboardInterop.ReadCFG(this._device, data, size, start)) {
                return Array.Empty<byte>();
            }

            return data;
        }

        public bool SetProfile(int start, byte[] data) {
            if (this._device == IntPtr.Zero) {
                return false;
            }
            return KeyboardInterop.SetCFG(this._device, data, data.Length, start);
        }

        public int SetKey(int onboard, int layer, byte[] data) {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.SetKey(this._device, onboard, layer, data, (uint)data.Length);
        }

        public byte[] GetKey(int onboard, int layer, int length) {
            if (this._device == IntPtr.Zero) {
                return Array.Empty<byte>();
            }
            byte[] buffer = new byte[length];
            // Only a return of exactly 1 counts as success, so any other code discards the buffer.
            if (KeyboardInterop.ReadKey(this._device, onboard, layer, buffer, (uint)length) != 1) {
                return Array.Empty<byte>();
            }
            return buffer;
        }

        public bool SendRealtyLight(byte[] data) {
            if (this._device == IntPtr.Zero) {
                return false;
            }
            return KeyboardInterop.SendMusicData(this._device, data, data.Length);
        }

        public Tuple<int, bool, bool> GetBattery() {
            if (this._device == IntPtr.Zero) {
                return new Tuple<int, bool, bool>(-1, false, false);
            }
            // On failure power is -1 and both flags are false; a driver result of (80, 1, 0)
            // becomes (80, true, false), and any flag value other than 1 reads as false.
            if (!KeyboardInterop.ReadBattery(this._device, out var power, out var charge, out var low)) {
                return new Tuple<int, bool, bool>(-1, false, false);
            }
            return new Tuple<int, bool, bool>(power, charge == 1, low == 1);
        }

        public byte[] CreateAction(int virtualKey, bool press, int delay) {
            if (this._device == IntPtr.Zero) {
                return Array.Empty<byte>();
            }

            // The 6 passed to new_key_action matches this array's length; its return value is not
            // checked.
            var buffer = new byte[6];
            KeyboardInterop.new_key_action(virtualKey, press, delay, buffer, 6);
            return buffer;
        }

        /// <summary>
        /// ClearMacro and AddMacro pass no device handle and have no open-device guard; SetMacro
        /// passes _device unchecked.
        /// </summary>
        public void ClearMacro() {
            KeyboardInterop.ClearMacro();
        }

        public int AddMacro(string name, byte[] data) {
            return KeyboardInterop.AddMacro(data, data.Length, name);
        }

        public int SetMacro() {
            return KeyboardInterop.SetMacro(this._device);
        }

        public void SetDebug(bool debug) {
            // true maps to level 8 and false to 0.
            KeyboardInterop.SetDebug(debug ? 8 : 0);
        }

        public void ExportLog() {
            KeyboardInterop.ExportLog();
        }

        /// <summary>
        /// All four flags are forwarded unchanged; the result is the driver's code, or -1 when no
        /// device is open.
        /// </summary>
        public int Reset(int onboard, int key, int light, int all) {
            if (this._device == IntPtr.Zero) {
                return -1;
            }
            return KeyboardInterop.ResetDevice(this._device, onboard, key, light, all);
        }

        public void Dispose() {
            // CloseDevice runs only for an opened handle; _device is reset afterwards, so a second
            // Dispose or a later call sees no device.
            if (this._device != IntPtr.Zero) {
                KeyboardInterop.CloseDevice(this._device);
                this._device = IntPtr.Zero;
            }

            // Skipped when Initialize never ran or the handle was already freed.
            this._notify?.Free();
            this._notify = null;
        }
    }
}
