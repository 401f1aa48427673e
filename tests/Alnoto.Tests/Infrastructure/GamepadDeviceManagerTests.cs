/*
 * Checks that GamepadDeviceManager.ParseGamepadKeyActions splits a flat byte buffer into typed key
 * actions. Going by the expected values, a record starts with a state byte and the key: 1 reads as
 * key down and 0 as key up. A basic key stops there, trigger R2 adds a calibrated and a raw value,
 * and stick L3D adds four value bytes. A stick record cut short at the end of the buffer is
 * dropped, while the complete records before it are kept.
 */
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Infrastructure.Manager;

namespace Alnoto.Tests.Infrastructure;

public class GamepadDeviceManagerTests
{
    [Fact]
    public void ParseGamepadKeyActions_reads_basic_trigger_and_stick_records()
    {
        var data = new byte[]
        {
            1, (byte)GamepadKeyType.A,
            1, (byte)GamepadKeyType.R2, 200, 210,
            0, (byte)GamepadKeyType.L3D, 0x00, 0x80, 0x7F, 0xFF,
        };

        var actions = GamepadDeviceManager.ParseGamepadKeyActions(data);

        Assert.Equal(3, actions.Count);
        var basic = Assert.IsType<GamepadBasicKeyAction>(actions[0]);
        Assert.Equal((GamepadKeyState.KeyDown, GamepadKeyType.A), (basic.KeyState, basic.Key));
        var trigger = Assert.IsType<GamepadTriggerKeyAction>(actions[1]);
        Assert.Equal((GamepadKeyType.R2, (byte)200, (byte)210), (trigger.Key, trigger.CalibratedValue, trigger.RawValue));
        var stick = Assert.IsType<GamepadRockerKeyAction>(actions[2]);
        Assert.Equal((GamepadKeyState.KeyUp, GamepadKeyType.L3D), (stick.KeyState, stick.Key));
        // Each pair arrives Y before X. Bytes 0x00 and 0x80 give calibrated Y 0 and X 128, and
        // 0x7F and 0xFF give raw Y 127 and X 255.
        Assert.Equal(new byte[] { 128, 0, 255, 127 }, new[] { stick.CalibratedX, stick.CalibratedY, stick.RawX, stick.RawY });
    }

    [Fact]
    public void ParseGamepadKeyActions_drops_a_cut_short_stick_record()
    {
        // After the two-byte B record, the R3D stick record holds only three of its four value
        // bytes, so it yields no action.
        var data = new byte[] { 1, (byte)GamepadKeyType.B, 1, (byte)GamepadKeyType.R3D, 0, 0, 0 };

        var actions = GamepadDeviceManager.ParseGamepadKeyActions(data);

        Assert.Equal(GamepadKeyType.B, Assert.Single(actions).Key);
    }
}
