/*
 * Declares static entry points into one native mouse library: opening devices, reading and writing
 * settings such as DPI, key map, macros, lighting effects, report rate and debounce time, raw HID
 * calls, logging, and registering callbacks. Each managed method maps to one exported symbol
 * through its EntryPoint string. Except for the hotplug registration, every call returns an int
 * that callers interpret themselves, because no Win32 last-error value is captured. Two delegate
 * types let native code call back with a string, and any instance passed in must stay reachable
 * for as long as native code may invoke it.
 */
using Alnoto.Infrastructure.Attributes.Mouses;
using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// Holds no state. The native module is loaded on the first call to any declaration, not when
    /// the class is first referenced. A missing file or export therefore shows up at call time as
    /// DllNotFoundException or EntryPointNotFoundException.
    /// </summary>
    public class MouseInterop
    {
        /// <summary>
        /// Every declaration resolves against this one relative path, so all of them share one
        /// loaded module. If the file is moved or renamed, every call fails, not just some of them.
        /// </summary>
        private const string LibraryName = @"Libs\Mouse\Iton_HIDMOU_Com_x64.dll";

        /// <summary>
        /// All declarations share these settings. On x64 there is a single native calling
        /// convention, so Cdecl only has an effect in a 32-bit process, where it makes the caller
        /// pop the arguments. With SetLastError false the marshaler does not save the thread's last
        /// Win32 error after the call. Marshal.GetLastWin32Error therefore says nothing about these
        /// functions, and the returned int is the only result channel.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "audio_coefficient",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int AudioCoefficient();

        [DllImport(LibraryName, EntryPoint = "audio_pause",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int AudioPause();

        [DllImport(LibraryName, EntryPoint = "audio_resume",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int AudioResume();

        /// <summary>
        /// A two-dimensional int array is marshaled as one contiguous block in row-major order and
        /// passed as a pointer to its first element, with no dimensions attached, so deviceLength
        /// is the only size the native side receives. For example, new int[3, 2] goes out as six
        /// ints ordered [0,0], [0,1], [1,0], [1,1], [2,0], [2,1].
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "devices_open",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int DevicesOpen(int[,] deviceList, int deviceLength);

        /// <summary>
        /// Getters like this one take deviceId by value and hand their answer back only through the
        /// returned int.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "get_debounce_time",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetDebounceTime(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_device_info",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetDeviceInfo(int deviceId);

        /// <summary>
        /// Only the EntryPoint string is looked up in the module, and export names match
        /// case-sensitively. The managed method name is free, which is why get_dll_version can
        /// surface as GetLibraryVersion. Renaming a managed method changes nothing on the native
        /// side, but an edited EntryPoint string must match the export exactly.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "get_dll_version",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetLibraryVersion();

        [DllImport(LibraryName, EntryPoint = "get_dpi",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetDpi(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_key_custom_color",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetKeyCustomColor();

        [DllImport(LibraryName, EntryPoint = "get_keymap",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetKeymap(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_lod",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetLod(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_macro",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetMacro();

        [DllImport(LibraryName, EntryPoint = "get_opened_dev_count",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetOpenedDevCount();

        [DllImport(LibraryName, EntryPoint = "get_opened_devlist",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetOpenedDeviceList();

        [DllImport(LibraryName, EntryPoint = "get_protocol_version",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetProtocolVersion(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_switching_hands",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetSwitchingHands(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_tlv",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetTlv(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_usbreport_rate",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetUsbReportRate(int deviceId);

        [DllImport(LibraryName, EntryPoint = "get_wireless_status",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetWirelessStatus(int deviceId);

        [DllImport(LibraryName, EntryPoint = "geteffect_brightness",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetEffectBrightness();

        [DllImport(LibraryName, EntryPoint = "geteffect_color1",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetEffectColor1();

        [DllImport(LibraryName, EntryPoint = "geteffect_mode",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetEffectMode();

        [DllImport(LibraryName, EntryPoint = "geteffect_speed",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetEffectSpeed();

        [DllImport(LibraryName, EntryPoint = "getfirmwareinfo",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetFirmwareInfo();

        [DllImport(LibraryName, EntryPoint = "getgamemode",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetGameMode();

        [DllImport(LibraryName, EntryPoint = "getgifprocesspos",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetGifProcessPos();

        [DllImport(LibraryName, EntryPoint = "getkeycode",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetKeyCode();

        [DllImport(LibraryName, EntryPoint = "getkeymapbuffer",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetKeymapBuffer();

        [DllImport(LibraryName, EntryPoint = "getmacrobuffer",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetMacroBuffer();

        [DllImport(LibraryName, EntryPoint = "getmacrobuffersize",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetMacroBufferSize();

        [DllImport(LibraryName, EntryPoint = "getmacrocount",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetMacroCount(int deviceId);

        /// <summary>
        /// The export is looked up with this exact mixed-case spelling. The managed name
        /// GetMyTheadCount is spelled differently, and it is the name callers must use.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "GetMyThreadCount",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetMyTheadCount();

        [DllImport(LibraryName, EntryPoint = "getpidvid",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetProductAndVendor();

        [DllImport(LibraryName, EntryPoint = "getprofilename",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetProfileName(int deviceId);

        [DllImport(LibraryName, EntryPoint = "getprofilestatus",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetProfileStatus(int deviceId);

        [DllImport(LibraryName, EntryPoint = "getreportrate",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetReportRate();

        [DllImport(LibraryName, EntryPoint = "getsleeptime",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetSleepTime();

        [DllImport(LibraryName, EntryPoint = "getsn",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetSerialNumber();

        [DllImport(LibraryName, EntryPoint = "gettime",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int GetTime();

        /// <summary>
        /// The hid_* declarations all take no parameters, so a call through any of them passes no
        /// arguments to the native function and brings back only the int it returns.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "hid_close",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidClose();

        [DllImport(LibraryName, EntryPoint = "hid_enumerate",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidEnumerate();

        [DllImport(LibraryName, EntryPoint = "hid_error",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidError();

        [DllImport(LibraryName, EntryPoint = "hid_exit",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidExit();

        [DllImport(LibraryName, EntryPoint = "hid_free_enumeration",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidFreeEnumeration();

        [DllImport(LibraryName, EntryPoint = "hid_get_feature_report",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidGetFeatureReport();

        [DllImport(LibraryName, EntryPoint = "hid_get_indexed_string",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidGetIndexedString();

        [DllImport(LibraryName, EntryPoint = "hid_get_manufacturer_string",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidGetManufacturerString();

        [DllImport(LibraryName, EntryPoint = "hid_get_product_string",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidGetProductString();

        [DllImport(LibraryName, EntryPoint = "hid_get_serial_number_string",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidGetSerialNumberString();

        [DllImport(LibraryName, EntryPoint = "hid_init",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidInit();

        [DllImport(LibraryName, EntryPoint = "hid_open",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidOpen();

        [DllImport(LibraryName, EntryPoint = "hid_open_path",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidOpenPath();

        [DllImport(LibraryName, EntryPoint = "hid_read",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidRead();

        [DllImport(LibraryName, EntryPoint = "hid_read_timeout",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidReadTimeout();

        [DllImport(LibraryName, EntryPoint = "hid_send_feature_report",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidSendFeatureReport();

        [DllImport(LibraryName, EntryPoint = "hid_set_nonblocking",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidSetNonblocking();

        [DllImport(LibraryName, EntryPoint = "hid_write",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int HidWrite();

        /// <summary>
        /// A bool parameter is marshaled by default as a 4-byte Win32 BOOL, so true arrives as 1
        /// and false as 0.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "log_onoff",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int LogOnOff(bool flag);

        [DllImport(LibraryName, EntryPoint = "macroreset",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int MacroReset();

        [DllImport(LibraryName, EntryPoint = "reset",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int Reset();

        [DllImport(LibraryName, EntryPoint = "set_debounce_time",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetDebounceTime();

        [DllImport(LibraryName, EntryPoint = "set_delay",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetDelay();

        /// <summary>
        /// The byte parameters carry 0 to 255. An int cast to byte in an unchecked context wraps,
        /// so casting a variable holding 300 sends 44. The MouseDpiValue array goes out as a
        /// pointer to its first element with no length attached, and [In] marks it as input only,
        /// so the call is not meant to hand values back through it. Its element layout has to match
        /// what the native function reads.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_dpi",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetDpi(int deviceId, byte dpiIndex, byte dpiSize, [In] MouseDpiValue[] dpiSet);

        /// <summary>
        /// This is the only declaration here that returns nothing, so no outcome of the
        /// registration comes back to the caller. vendorList reaches native code as a bare pointer,
        /// so vendorCount is its only length. The delegate becomes a native function pointer that
        /// stays valid only while the delegate object is reachable, and the marshaler does not keep
        /// it alive after this call returns. The caller must hold a reference, as
        /// DeviceHotplugManager does with a GCHandle; otherwise a later hotplug notice would call
        /// into a collected delegate.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_hotplug_cb",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern void SetHotplugCallback(int[] vendorList, int vendorCount, HotplugCallback callback);

        /// <summary>
        /// Cdecl here must match how the native side invokes the pointer, which matters only in a
        /// 32-bit process. On each call the string parameter is converted from a null-terminated
        /// ANSI char pointer, the default character set, into a new managed string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void HotplugCallback(string message);

        [DllImport(LibraryName, EntryPoint = "set_key_custom_color",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetKeyCustomColor();

        /// <summary>
        /// index and length are bytes, so values above 255 wrap when cast down. data reaches native
        /// code as a pointer without its length, leaving the length argument as the only size
        /// information the native side gets.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_keymap",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetKeymap(int deviceId, byte index, byte length, byte[] data);

        [DllImport(LibraryName, EntryPoint = "set_lod",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetLod();

        /// <summary>
        /// data is marshaled as a null-terminated ANSI string in the default character set.
        /// Characters outside the current code page may be best-fit mapped or replaced during
        /// conversion, and a null string arrives as a null pointer. The offset and length values
        /// travel as separate ints.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_macro",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetMacro(int dev_id, int macro_index, int offset, int macrolength, string data);

        [DllImport(LibraryName, EntryPoint = "set_recv_callback",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetReceivedCallback();

        /// <summary>
        /// The same lifetime rule as SetHotplugCallback applies: the InvokedCallback passed here
        /// must stay reachable for as long as native code can call it. Unlike the hotplug
        /// registration, this one returns an int.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_recv_callback_json",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetReceivedCallbackJson(InvokedCallback callback);

        /// <summary>
        /// Marshaled like HotplugCallback: Cdecl invocation and a fresh managed string converted
        /// from ANSI on every call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InvokedCallback(string data);

        /// <summary>
        /// hand is a byte, so only 0 to 255 can be sent.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_switching_hands",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetSwitchingHands(int deviceId, byte hand);

        [DllImport(LibraryName, EntryPoint = "set_usbreport_rate",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetUsbReportRate();

        /// <summary>
        /// data goes out as a pointer with no length attached. length, passed as a full int, is the
        /// only size the native side receives.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "set_vendor_defined",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetVendorDefined(int deviceId, int length, byte[] data);

        [DllImport(LibraryName, EntryPoint = "seteffect_brightness",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetEffectBrightness();

        [DllImport(LibraryName, EntryPoint = "seteffect_color1",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetEffectColor1();

        [DllImport(LibraryName, EntryPoint = "seteffect_mode",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetEffectMode();

        [DllImport(LibraryName, EntryPoint = "seteffect_speed",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetEffectSpeed();

        [DllImport(LibraryName, EntryPoint = "setgamemode",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetGameMode();

        [DllImport(LibraryName, EntryPoint = "setgifinfo",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetGifInfo();

        [DllImport(LibraryName, EntryPoint = "setkeycode",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetKeyCode();

        [DllImport(LibraryName, EntryPoint = "setmacrobuffer",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetMacroBuffer();

        [DllImport(LibraryName, EntryPoint = "setprofilename",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetProfileName();

        [DllImport(LibraryName, EntryPoint = "setprofilestatus",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetProfileStatus();

        [DllImport(LibraryName, EntryPoint = "setreportrate",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetReportRate();

        [DllImport(LibraryName, EntryPoint = "setsleeptime",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetSleepTime();

        [DllImport(LibraryName, EntryPoint = "setsn",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetSerialNumber();

        [DllImport(LibraryName, EntryPoint = "settime",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int SetTime();

        [DllImport(LibraryName, EntryPoint = "test_devopen",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int TestDeviceOpen();

        /// <summary>
        /// These two exports use mixed case, transData and Transfergif, and lookup is
        /// case-sensitive. The EntryPoint strings have to keep that spelling even though the
        /// managed names differ.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "transData",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int TransferData();

        [DllImport(LibraryName, EntryPoint = "Transfergif",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int TransferGif();

        /// <summary>
        /// This call takes no arguments and releases nothing on the managed side. Any GCHandle kept
        /// for the delegate given to SetHotplugCallback still has to be freed by whoever allocated
        /// it.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "unset_hotplug_cb",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int UnsetHotplugCallback();

        [DllImport(LibraryName, EntryPoint = "unset_recv_callback",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int UnsetReceiveCallback();

        /// <summary>
        /// Likewise, this frees no managed handle held for the delegate passed to
        /// SetReceivedCallbackJson.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "unset_recv_callback_json",
            CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        public static extern int UnsetReceiveCallbackJson();
    }
}
