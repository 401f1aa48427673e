/*
 * Declares cdecl P/Invoke entry points into the native mouse driver library, along with the
 * sequential-layout structs and callback delegate types those entry points exchange. Any delegate
 * passed to a registration or scan call must stay referenced in managed code while native code may
 * invoke it, or the garbage collector can reclaim it. FrameworkConstruct fills caller-allocated
 * memory of at least FrameworkStructSize bytes. After 24 fixed bytes, that memory holds
 * pointer-sized slots, and the set and get performance-parameter function pointers sit at slot
 * indexes 7 and 8. With 8-byte pointers that gives 344 bytes and offsets 80 and 88; with 4-byte
 * pointers it gives 184, 52 and 56.
 */
namespace Alnoto.Infrastructure.Standard;

using System;
using System.Runtime.InteropServices;





/// <summary>
/// Interop declaration of Xvi Driver
/// </summary>
public class XviMouseInterop
{
    /// <summary>
    /// File name of the driver library
    /// </summary>
    private const string LibraryName = @"Libs\Mouse\Xvi_KBMS.dll";

    #region Constant fields
    /// <summary>
    /// Size of the fixed fields at the start of the driver framework instance object (24 bytes)
    /// </summary>
    public const int FrameworkFixedFieldsSize = 24;

    /// <summary>
    /// Constant field indicating that the parameter type is setting sleep time
    /// </summary>
    public const byte PARAM_SLEEP_TIME = 1;

    /// <summary>
    /// Constant field indicating the parameter type is setting the reporting rate
    /// </summary>
    public const byte PARAM_RATE_OF_RETURN = 2;

    /// <summary>
    /// Constant field indicating that the parameter type is running sensor calibration
    /// </summary>
    public const byte PARAM_MOTION_SYNC = 3;

    /// <summary>
    /// Constant field indicating that the parameter type is straight Angle correction settings
    /// </summary>
    public const byte PARAM_STRAIGHT_LINE_CORRECTION = 4;

    /// <summary>
    /// Constant field indicating the parameter type is the multi-level settings
    /// </summary>
    public const byte PARAM_KEY_DEBOUNCE = 5;

    /// <summary>
    /// Constant field indicating the parameter type is setting the ripple
    /// </summary>
    public const byte PARAM_RIPPLE_CONTROL = 6;

    /// <summary>
    /// Constant field indicating the parameter type is setting the LOD
    /// </summary>
    public const byte PARAM_LOD = 7;

    /// <summary>
    /// Constant field indicating that the parameter type is to set the DPI effect
    /// </summary>
    public const byte PARAM_DPI_EFFECT = 8;

    /// <summary>
    /// Constant field indicating the parameter type is to read the power of the divice
    /// </summary>
    public const byte PARAM_BATTERY = 9;

    /// <summary>
    /// Constant field indicating the parameter type is reading the vid and pid of the device
    /// </summary>
    public const byte PARAM_PID_VID = 16;

    /// <summary>
    /// Constant field to import profile data
    /// </summary>
    public const byte PARAM_PROFILE = 20;

    /// <summary>
    /// Constant field indicating the parameter type is press shake time setting
    /// </summary>
    public const byte PARAM_DEBOUNCE_TIME = 21;

    /// <summary>
    /// Constant field indicating the parameter type is the key function control
    /// </summary>
    public const byte PARAM_ENABLE_KEYS = 23;
    #endregion

    #region Structures

    /// <summary>
    /// Firmware version information
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FwVerParam
    {
        /// <summary>
        /// Version segment 4
        /// </summary>
        public byte B1;

        /// <summary>
        /// Version segment 3
        /// </summary>
        public byte B2;

        /// <summary>
        /// Version segment 2
        /// </summary>
        public byte B3;

        /// <summary>
        /// Version segment 1
        /// </summary>
        public byte B4;

        /// <summary>
        /// Returns a string representation of the firmware version
        /// </summary>
        /// <returns>A string representation of the firmware version</returns>
        public override string ToString()
        {
            return $"V{B4}.{B3}.{B2}.{B1}";
        }
    }

    /// <summary>
    /// Mac address information
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MacAddrParam
    {
        /// <summary>
        /// Mac address segment 1
        /// </summary>
        public byte B1;

        /// <summary>
        /// Mac address segment 2
        /// </summary>
        public byte B2;

        /// <summary>
        /// Mac address segment 3
        /// </summary>
        public byte B3;

        /// <summary>
        /// Mac address segment 4
        /// </summary>
        public byte B4;

        /// <summary>
        /// Mac address segment 5
        /// </summary>
        public byte B5;

        /// <summary>
        /// Mac address segment 6
        /// </summary>
        public byte B6;
    }

    /// <summary>
    /// LED color information
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RgbParam
    {
        /// <summary>
        /// Red information
        /// </summary>
        public byte R;

        /// <summary>
        /// Green information
        /// </summary>
        public byte G;

        /// <summary>
        /// Blue information
        /// </summary>
        public byte B;
    }
    #endregion

    /// <summary>
    /// Delegate declaration for connection mode callback
    /// </summary>
    /// <param name="comId">The ID of the driver library instance associated with the callback</param>
    /// <param name="mode">Changed connection mode (the most significant two bits are connection mode: 0: wired mode, 1: wireless mode, 2: Bluetooth mode; the middle four bits and the lower two bits are Bluetooth path: 0x10: Bluetooth channel 1, 0x20: Bluetooth channel 2, 0x30: Bluetooth channel 3; the Bluetooth address is Bit0-Bit1: 0x00: Bluetooth address 1, 0x01: Bluetooth address 2)</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ConnectionModeTabCallback(uint comId, int mode);

    /// <summary>
    /// Delegate declaration for power change callback
    /// </summary>
    /// <param name="comId">The ID of the driver library instance associated with the callback</param>
    /// <param name="level">Power level after change (0-100)</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void PowerChangeCallback(uint comId, int level);

    /// <summary>
    /// Delegate declaration for charging state change callback
    /// </summary>
    /// <param name="comId">The ID of the driver library instance associated with the callback</param>
    /// <param name="charging">The last device state being connected</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ChargeStateCallback(uint comId, bool charging);

    /// <summary>
    /// Delegate declaration for DPI change callback
    /// </summary>
    /// <param name="comId">The ID of the driver library instance associated with the callback</param>
    /// <param name="dpi">Changed DPI</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DpiChangeCallback(uint comId, int dpi);

    /// <summary>
    /// Delegate declaration for on-line change callback
    /// </summary>
    /// <param name="comId">The ID of the driver library instance associated with the callback</param>
    /// <param name="online">Changed state</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LineCallback(uint comId, bool online);



    /// <summary>
    /// Representation of USB device connection
    /// </summary>
    /// <param name="param">Context during registration</param>
    /// <param name="data">USB data received by the driver library</param>
    /// <param name="len">Length of USB data received by the driver library</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UsbArriveCallback(IntPtr param, IntPtr data, uint len);

    /// <summary>
    /// Representation of USB device disconnect event
    /// </summary>
    /// <param name="param">Context during registration</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UsbRemoveCallback(IntPtr param);

    /// <summary>
    /// Representation of USB scan results
    /// </summary>
    /// <param name="data">USB scan data obtained by driverlib</param>
    /// <param name="size">Size of USB scan data obtained by driverlib</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UsbScanCallback(IntPtr data, int size);

    /// <summary>
    /// Information expression of functional keys pressed
    /// </summary>
    /// <param name="param">Context during registration</param>
    /// <param name="data">Expression of functional key type pressed, 1 represents Internet, 2 represents Calculator, 3 represents Media, 4 represents Mouse</param>
    /// <param name="len">Length of information buffer</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ConsumerKeyCallback(IntPtr param, IntPtr data, uint len);


    #region Performance settings
    /// <summary>
    /// Structure representing the processing result of performance parameters
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PerfParamResult
    {
        #pragma warning disable CA1823
        // These fields are used by native code via P/Invoke
        // which may clash with the suggestion above
        public uint V1;

        /// <summary>
        /// Sequential layout with four-byte uint fields leaves no padding, so V1 sits at offset 0,
        /// V2 at 4, and each later field four bytes further on. Adding, removing, reordering or
        /// widening any field moves every field after it and changes what native code reads or
        /// writes.
        /// </summary>
        public uint V2;

        /// <summary>
        /// The eight fields match, in count, type and order, the eight uint parameters of
        /// GetPerformationParamDelegate and SetPerformationParamDelegate, so V3 lines up with
        /// param3 by position. Nothing in this class reads or writes these fields directly.
        /// </summary>
        public uint V3;

        /// <summary>
        /// What each slot means depends on the type byte passed with the call, such as
        /// PARAM_BATTERY or PARAM_DEBOUNCE_TIME. This class gives V4 and the other fields no
        /// per-type meaning, so treat them as raw positional values.
        /// </summary>
        public uint V4;

        /// <summary>
        /// A default-constructed struct holds zero in V5 and in every other field, so any slot a
        /// caller never assigns stays zero.
        /// </summary>
        public uint V5;

        /// <summary>
        /// Using uint keeps V6 and its neighbours 32 bits wide in both 32-bit and 64-bit processes,
        /// unlike the IntPtr-sized framework slots, so the struct size does not depend on
        /// IntPtr.Size.
        /// </summary>
        public uint V6;

        /// <summary>
        /// Values above int.MaxValue, such as 0x80000000, are valid here and stay positive; casting
        /// V7 to int would turn such a value negative.
        /// </summary>
        public uint V7;

        /// <summary>
        /// V8 ends the struct at byte offset 32, so Marshal.SizeOf reports 32 bytes, and any native
        /// buffer that holds these eight values must be at least that large.
        /// </summary>
        public uint V8;

        #pragma warning restore CA1823

    }


    /// <summary>
    /// Delegate declaration for getting performance parameters
    /// </summary>
    /// <param name="framework">The object pointer of the driver framework instance</param>
    /// <param name="type">Parameter type</param>
    /// <param name="param1">Parameter item 1</param>
    /// <param name="param2">Parameter item 2</param>
    /// <param name="param3">Parameter item 3</param>
    /// <param name="param4">Parameter item 4</param>
    /// <param name="param5">Parameter item 5</param>
    /// <param name="param6">Parameter item 6</param>
    /// <param name="param7">Parameter item 7</param>
    /// <param name="param8">Parameter item 8</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void GetPerformationParamDelegate(
        IntPtr framework, 
        byte type, 
        out uint param1, 
        out uint param2, 
        out uint param3, 
        out uint param4, 
        out uint param5, 
        out uint param6, 
        out uint param7,
        out uint param8
        );

    /// <summary>
    /// Delegate declaration for setting performance parameters
    /// </summary>
    /// <param name="framework">The object pointer of the driver framework instance</param>
    /// <param name="type">Parameter type</param>
    /// <param name="param1">Parameter item 1</param>
    /// <param name="param2">Parameter item 2</param>
    /// <param name="param3">Parameter item 3</param>
    /// <param name="param4">Parameter item 4</param>
    /// <param name="param5">Parameter item 5</param>
    /// <param name="param6">Parameter item 6</param>
    /// <param name="param7">Parameter item 7</param>
    /// <param name="param8">Parameter item 8</param>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void SetPerformationParamDelegate(
        IntPtr framework, 
        byte type, 
        uint param1,
        uint param2,
        uint param3,
        uint param4, 
        uint param5,
        uint param6,
        uint param7,
        uint param8
        );

    /// <summary>
    /// Size of the driver framework instance object structure
    /// </summary>
    public static readonly int FrameworkStructSize = FrameworkFixedFieldsSize + (40 * IntPtr.Size);

    /// <summary>
    /// Offset of the setPerfParam delegate in the framework
    /// </summary>
    public static readonly int FrameworkSetPerfParamOffset = FrameworkFixedFieldsSize + (7 * IntPtr.Size);

    /// <summary>
    /// Offset of the getPerfParam delegate in the framework
    /// </summary>
    public static readonly int FrameworkGetPerfParamOffset = FrameworkFixedFieldsSize + (8 * IntPtr.Size);
    #endregion




    /// <summary>
    /// Initialization function
    /// </summary>
    /// <param name="vid">The vendor ID of the device to be opened</param>
    /// <param name="pid">The product ID of the device to be opened</param>
    [DllImport(LibraryName, EntryPoint = "xvi_init", CallingConvention = CallingConvention.Cdecl)]
    public static extern void Init(ushort vid, ushort pid);

    /// <summary>
    /// Unload function
    /// </summary>
    [DllImport(LibraryName, EntryPoint = "xvi_uninit", CallingConvention = CallingConvention.Cdecl)]
    public static extern void Uninit();

    /// <summary>
    /// Scan the usb devices of the specified type
    /// </summary>
    /// <param name="callback">Scan result notification</param>
    /// <param name="vendorId">The vendor ID of the device to be scanned</param>
    /// <param name="productId">The product ID of the device to be scanned</param>
    [DllImport(LibraryName, EntryPoint = "xvi_scan_device", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ScanDevice(UsbScanCallback callback, ushort vendorId, ushort productId);

    /// <summary>
    /// Read DPI information (2.0.4.0)
    /// </summary>
    /// <param name="dpiLevel">Read DPI information (bytes represent a DPI)</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_dpi", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetDpi(out uint dpiLevel);

    /// <summary>
    /// Set up multiple DPI gears and switch gears (2.0.4.0)
    /// </summary>
    /// <param name="dpiStage">Switch to DPI level (1,2,3)</param>
    /// <param name="dpiLevel">DPI information to be set (bytes sequentially represent three DPI)</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_dpi", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetDpi(byte dpiStage, uint dpiLevel);

    /// <summary>
    /// Set multi-level DPI gears (2.0.4.0)
    /// </summary>
    /// <param name="stageNum">The number of DPI levels (all 0 corresponds to level 1)</param>
    /// <param name="stageActive">DPI level sequence number (0 corresponds to level 1)</param>
    /// <param name="dataStageXY">X/Y parameters of DPI level settings</param>
    /// <param name="dataStageXYSize">Number of X/Y parameters</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_dpi_stage_info", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetDpiStageInfo(byte stageNum, byte stageActive, [In] ushort[] dataStageXY, uint dataStageXYSize);

    /// <summary>
    /// Read power information (dongle reading will not have power returned)
    /// </summary>
    /// <param name="batLevel">Power Information (byte stores remaining power)</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_battery", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetBattery(out uint batLevel);

    /// <summary>
    /// Mouse version information reading
    /// </summary>
    /// <param name="fwver">Firmware version information</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_device_version", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetDeviceVersion(out FwVerParam fwver);

    /// <summary>
    /// Dongle version information reading (firmware V2.17.0 etc cannot be read)
    /// </summary>
    /// <param name="fwver">Firmware version information</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_dongle_version", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetDongleVersion(out FwVerParam fwver);

    /// <summary>
    /// Read Mouse Pid Information
    /// </summary>
    /// <param name="productId">Mouse Product Information</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_device_productNo", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetDeviceProductNo(out ushort productId);

    /// <summary>
    /// Get the version number of the driver library
    /// </summary>
    [DllImport(LibraryName, EntryPoint = "xvi_get_version", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetVersion();

    /// <summary>
    /// Query polling rate type (true --> should be supported by the firmware, but the device does not support it, returning 0x07, false --> should not be supported by the firmware, return 0x00 directly)
    /// </summary>
    /// <param name="pollingInfo">Polling rate type information (0/1/2/3/4 corresponds to 125/250/500/1k/8k)</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_device_pollinginfo", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetDevicePollingInfo(out uint pollingInfo);

    /// <summary>
    /// Set polling rate type
    /// </summary>
    /// <param name="pollingInfo">Polling rate type information (0/1/2/3/4 corresponds to 125/250/500/1k/8k)</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_device_pollinginfo", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetDevicePollingInfo(uint pollingInfo);

    /// <summary>
    /// Key Definition
    /// </summary>
    /// <param name="type">Modify profile type</param>
    /// <param name="keyIndex">Key index</param>
    /// <param name="keyType">Key type</param>
    /// <param name="data">Key data</param>
    /// <param name="size">The size of the key data</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_custom_key", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetCustomKey(byte type, byte keyIndex, byte keyType, [In]byte[] data, uint size);

    /// <summary>
    /// Set LED color
    /// </summary>
    /// <param name="type">Mouse changing type (top one, bottom three)</param>
    /// <param name="duration">Light is on time</param>
    /// <param name="data">LED value</param>
    /// <param name="size">Length of LED value</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_led_rgb", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetLedRgb(byte type, uint duration, [In]RgbParam[] data, int size);

    /// <summary>
    /// Read LED settings
    /// </summary>
    /// <param name="effect">Mouse LED effect type</param>
    /// <param name="data">LED value</param>
    /// <param name="size">LED value length</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_theme", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetTheme(out byte effect, [Out] byte[] data, int size);

    #region macro correlation    
    /// <summary>
    /// Get Mouse Mac Address Information
    /// </summary>
    /// <param name="macaddr">Mouse mac address</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_device_macaddr", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetDeviceMacAddr(out MacAddrParam macaddr);

    /// <summary>
    /// Setting Macro Data
    /// </summary>
    /// <param name="macroId">Macro ID</param>
    /// <param name="macroData">Macro key/mouse behavior, </param>
    /// <param name="macroDataSize">Maco data size</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_macro_data", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetMacroData(ushort macroId, [In]byte[] macroData, uint macroDataSize);

	/// <summary>
	/// Reading macro data
	/// </summary>
	/// <param name="macroId"> macro ID</param>
	/// <param name="macroData">is the key/mouse behavior of the macro,</param>
	/// <param name="macroDataSize">is the size of the macro data</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_macro_data", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetMacroData(ushort macroId, [Out]byte[] macroData, uint macroDataSize);

    /// <summary>
    /// Retrieving macro status information
    /// </summary>
    /// <param name="macroCnt">Number of existing macros</param>
    /// <param name="existIdList">Existing macro ID</param>
    /// <param name="existSizeList">Existing macro data size</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_exist_macro_info", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetExistMacroInfo(out byte macroCnt, [Out]ushort[] existIdList, [Out]uint[] existSizeList);

    /// <summary>
    /// Get macro space usage information
    /// </summary>
    /// <param name="maxSize">Max available macro space size</param>
    /// <param name="availableSize">Current available macro space size</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_macro_space_info", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetMacroSpaceInfo(out uint maxSize, out uint availableSize);

    /// <summary>
    /// Delete the specified macro
    /// </summary>
    /// <param name="macroId">Macro ID to delete</param>
    [DllImport(LibraryName, EntryPoint = "xvi_delete_macro", CallingConvention = CallingConvention.Cdecl)]
    public static extern void DeleteMacro(ushort macroId);
    #endregion

    /// <summary>
    /// Obtain the current 2.4G connection status
    /// </summary>
    /// <param name="rfConn">2.4G connection status (false | true, dongle has been connected to the device, dongle has not been connected to the device)</param>
    [DllImport(LibraryName, EntryPoint = "xvi_get_rf_connection", CallingConvention = CallingConvention.Cdecl)]
    public static extern void GetRfConnection(out byte rfConn);

    /// <summary>
    /// Mouse connection callback
    /// </summary>
    /// <param name="callback">Callback function</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_usb_arrive_callback", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetUsbArriveCallback(UsbArriveCallback callback);

    /// <summary>
    /// Mouse disconnection callback
    /// </summary>
    /// <param name="callback">Callback function</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_usb_remove_callback", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetUsbRemoveCallback(UsbRemoveCallback callback);

    /// <summary>
    /// Registration Information for Functional Keys pressed
    /// </summary>
    /// <param name="callback">Callback function</param>
    [DllImport(LibraryName, EntryPoint = "xvi_set_consumer_key_callback", CallingConvention = CallingConvention.Cdecl)]
    public static extern void SetConsumerKeyCallback(ConsumerKeyCallback callback);

    /// <summary>
    /// Construct the driver framework instance
    /// </summary>
    /// <param name="framework">The memory address of the driver framework instance object. The size of the memory area should not be less than 'XviMouseInterop.FrameworkStructSize'</param>
    [DllImport(LibraryName, EntryPoint = "mspeech_framework_construct", CallingConvention = CallingConvention.Cdecl)]
    public static extern void FrameworkConstruct(IntPtr framework);
}
