using Alnoto.Infrastructure.Helpers;

namespace Alnoto.Tests.Infrastructure;

public class HidDeviceHelperTests
{
    [Theory]
    [InlineData(@"\\?\HID#VID_1234&PID_5678#7&ab#{4d1e55b2-f16f-11cf-88cb-001111000030}", "hid#vid_1234&pid_5678#7&ab", true)]
    [InlineData(@"\\?\hid#vid_1234&pid_5678#7&ab", @"hid#vid_1234&pid_5678#7&cd#{4d1e55b2-f16f-11cf-88cb-001111000030}", false)]
    [InlineData(null, "hid#a", false)]
    [InlineData(null, null, false)]
    public void CompareHID_ignores_prefix_guid_suffix_and_case(string a, string b, bool expected)
    {
        Assert.Equal(expected, HidDeviceHelper.CompareHID(a, b));
    }
}
