/*
 * Singleton that registers one native hotplug callback for a vendor list and republishes every
 * string it delivers through HotplugMessageReceived. RegisterDevice must run before any event
 * fires.
 */
using Alnoto.Infrastructure.Standard;
using System;
using System.Runtime.InteropServices;

namespace Alnoto.Infrastructure.Manager
{
    public class DeviceHotplugManager
    {
        private static readonly Lazy<DeviceHotplugManager> LazyInstance = new Lazy<DeviceHotplugManager>(() => new DeviceHotplugManager());
        public static DeviceHotplugManager Instance => LazyInstance.Value;

        private GCHandle? _hotplugHandle;

        public event EventHandler<string> HotplugMessageReceived;

        public void RegisterDevice(int[] deviceVendors)
        {
            MouseInterop.HotplugCallback callback = OnHotPlugMessageReceived;
            // A Normal GCHandle keeps the delegate reachable so native code does not call a
            // collected one.
            _hotplugHandle = GCHandle.Alloc(callback);

            MouseInterop.SetHotplugCallback(deviceVendors, deviceVendors.Length, callback);
        }

        protected internal void OnHotPlugMessageReceived(string message)
        {
            // Handlers run synchronously on whichever thread native code calls back on.
            HotplugMessageReceived?.Invoke(this, message);
        }
    }
}
