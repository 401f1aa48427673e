/*
 * Checks two HidDeviceHelper paths: CompareHID matching device paths, and LoadConnectedDevices
 * finding devices in HidSharp's DeviceList. The second test swaps DeviceList.Local for a list that
 * holds one fake device, then restores the previous list.
 */
using Alnoto.Infrastructure.Helpers;
using HidSharp;

namespace Alnoto.Tests.Infrastructure;

public class HidDeviceHelperTests
{
    /// <summary>
    /// Per these cases, the \\?\ prefix, a trailing interface GUID and letter case are ignored. A
    /// differing instance part ("ab" against "cd") still tells paths apart, and a null on either
    /// side never matches.
    /// </summary>
    [Theory]
    [InlineData(@"\\?\HID#VID_1234&PID_5678#7&ab#{4d1e55b2-f16f-11cf-88cb-001111000030}", "hid#vid_1234&pid_5678#7&ab", true)]
    [InlineData(@"\\?\hid#vid_1234&pid_5678#7&ab", @"hid#vid_1234&pid_5678#7&cd#{4d1e55b2-f16f-11cf-88cb-001111000030}", false)]
    [InlineData(null, "hid#a", false)]
    [InlineData(null, null, false)]
    public void CompareHID_ignores_prefix_guid_suffix_and_case(string a, string b, bool expected)
    {
        Assert.Equal(expected, HidDeviceHelper.CompareHID(a, b));
    }

    [Fact]
    public void LoadConnectedDevices_finds_a_device_whose_ids_are_above_32767()
    {
        // DeviceList.Local is shared by the whole process, so it is set through reflection and put
        // back in finally, leaving the real list for other tests.
        var local = typeof(DeviceList).GetProperty(nameof(DeviceList.Local))!;
        var previous = local.GetValue(null);
        local.SetValue(null, new FakeDeviceList(new FakeHidDevice(0xA1B2, 0xC3D4)));
        try
        {
            // Both ids exceed 32767, the largest signed 16-bit value, so a match here shows the
            // ids are compared at full int width.
            var devices = HidDeviceHelper.LoadConnectedDevices([new[] { 0xA1B2, 0xC3D4, 0, 0, 0, 0, 0, 0 }]);

            Assert.Equal("fake-hid", Assert.Single(devices).DevicePath);
        }
        finally
        {
            local.SetValue(null, previous);
        }
    }

    private sealed class FakeDeviceList(params Device[] devices) : DeviceList
    {
        public override bool AreDriversBeingInstalled => false;

        public override IEnumerable<Device> GetAllDevices() => devices;
    }

    /// <summary>A device with no report descriptor, so all its capability counts read as 0.</summary>
    private sealed class FakeHidDevice(int vendorId, int productId) : HidSharp.HidDevice
    {
        public override int VendorID => vendorId;
        public override int ProductID => productId;
        public override int ReleaseNumberBcd => 0;
        public override string DevicePath => "fake-hid";
        public override int GetMaxInputReportLength() => 0;
        public override int GetMaxOutputReportLength() => 0;
        public override int GetMaxFeatureReportLength() => 0;
        public override string GetFileSystemName() => DevicePath;
        public override string GetFriendlyName() => DevicePath;
        /// <summary>
        /// Opening a stream is not supported, and the fake serves only the properties listed above.
        /// </summary>
        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig) => throw new NotSupportedException();
    }
}
