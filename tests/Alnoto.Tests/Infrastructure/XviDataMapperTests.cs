/*
 * Pins the mapper's conversions between stored mouse settings and device values: DPI stages,
 * polling rates, sensor parameters, button functions, key codes and delay records. Most tests
 * compare exact outputs for fixed inputs, while the DPI and polling tests convert both ways and
 * check that the starting value comes back.
 */
using Alnoto.Infrastructure.Attributes.Mouses;
using Alnoto.Infrastructure.Helpers;

namespace Alnoto.Tests.Infrastructure;

public class XviDataMapperTests
{
    [Fact]
    public void Dpi_stage_data_round_trips_through_the_byte_swap()
    {
        // One input value becomes a two-entry stage array with equal entries; the expected 500
        // matches 0x0A00 with its bytes swapped (0x000A, which is 10) times the step of 50.
        var stages = XviDataMapper.ConvertDpiValuesToXviStageData(new[] { new MouseDpiValue { DpiValue = 0x0A00 } }, 50);

        Assert.Equal(new ushort[] { 500, 500 }, stages);
        Assert.Equal(0x0A00, XviDataMapper.ConvertXviDpiToMouseDpiValue(stages[0], 50).DpiValue);
    }

    [Fact]
    public void Polling_index_round_trips_and_falls_back_to_1000Hz()
    {
        // Indexes 0 through 6 must all survive a round trip, so the two mappings have to stay
        // exact inverses over that range.
        for (var i = 0; i <= 6; i++)
        {
            Assert.Equal(i, XviDataMapper.MapXviPollingValueToIndex(XviDataMapper.MapPollingRateIndexToXviValue(i)));
        }

        // An index outside that range maps to 0x01, and the device value 0x10 maps back to index
        // 3.
        Assert.Equal(0x01U, XviDataMapper.MapPollingRateIndexToXviValue(9));
        Assert.Equal(3, XviDataMapper.MapXviPollingValueToIndex(0x10));
    }

    [Theory]
    [InlineData(0x02, XviDataMapper.PARAM_RIPPLE_CONTROL)]
    [InlineData(0x03, XviDataMapper.PARAM_ANGLE_SNAP)]
    [InlineData(0x09, -1)]
    public void MapSensorSubCmdToXviParamType_maps_or_rejects(int subCmd, int expected)
    {
        Assert.Equal(expected, XviDataMapper.MapSensorSubCmdToXviParamType(subCmd));
    }

    [Fact]
    public void MapLodIndexToXviValue_is_one_based()
    {
        // Index 0 maps to device value 1, so device values sit one above indexes.
        Assert.Equal(1U, XviDataMapper.MapLodIndexToXviValue(0));
    }

    [Theory]
    [InlineData(new byte[] { 0x04, 0x08, 0x00 }, XviDataMapper.FUNC_BUTTON_CODE, XviDataMapper.BUTTON_BACKWARD, 1)]
    [InlineData(new byte[] { 0x08, 0x00, 0x04, 0x00, 0x00 }, XviDataMapper.FUNC_DPI, XviDataMapper.DPI_CYCLE_UP, 1)]
    [InlineData(new byte[] { 0x04, 0x01, 0x00, 0x00, 0x00 }, XviDataMapper.FUNC_XCLICK, 0x01, 5)]
    [InlineData(new byte[] { 0x0F, 0x00, 0x00 }, XviDataMapper.FUNC_OFF, 0x00, 0)]
    [InlineData(new byte[] { 0x02, 0x02, 0x04 }, XviDataMapper.FUNC_KEYBOARD_CODE, 0x04, 2)]
    public void ConvertItonCodeToXviButton_maps_each_kind(byte[] iton, byte func, byte first, byte mask)
    {
        var result = XviDataMapper.ConvertItonCodeToXviButton(iton)!.Value;

        // Each mapped button carries a 255-byte keycode buffer, whatever its function kind.
        Assert.Equal((func, first, mask, 0xFF), (result.funcType, result.keycode[0], result.keyMask, result.keycode.Length));
        if (func == XviDataMapper.FUNC_XCLICK) Assert.Equal(0x02, result.keycode[2]);
    }

    /// <summary>
    /// Empty input, the unassigned code and the unsupported codes all give null rather than an
    /// exception.
    /// </summary>
    [Theory]
    [InlineData(new byte[0])]
    [InlineData(new byte[] { 0xFF, 0xFF, 0x00, 0x00, 0x00 })]
    [InlineData(new byte[] { 0x08, 0x00, 0x02, 0x00, 0x00 })]
    [InlineData(new byte[] { 0x06, 0x01, 0x00 })]
    public void ConvertItonCodeToXviButton_gives_null_for_empty_unassigned_or_unsupported(byte[] iton)
    {
        Assert.Null(XviDataMapper.ConvertItonCodeToXviButton(iton));
    }

    [Theory]
    [InlineData(0x20, 8)]
    [InlineData(0x03, 3)]
    public void MapItonButtonBitmaskToXviButtonId_maps_side_keys_and_passes_others(byte mask, byte id)
    {
        // Mask 0x20 maps to button id 8, while 0x03 is passed through unchanged as id 3.
        Assert.Equal(id, XviDataMapper.MapItonButtonBitmaskToXviButtonId(mask));
    }

    [Theory]
    [InlineData(3, 3, 0x04)]
    [InlineData(8, 0, 0x00)]
    public void Default_button_id_and_bitmask_cover_only_the_five_buttons(byte id, byte expectedId, byte expectedMask)
    {
        // Id 3 keeps its id and gets bitmask 0x04; id 8 is outside the covered buttons and gets 0
        // for both.
        Assert.Equal((expectedId, expectedMask), (XviDataMapper.GetDefaultButtonId(id), XviDataMapper.GetDefaultButtonBitmask(id)));
    }

    [Fact]
    public void GetModifierByte_bits_combine_and_other_keys_give_zero()
    {
        // The modifier bits of two keys OR together into 0x21, and a letter key contributes no
        // bits.
        Assert.Equal(0x21, XviDataMapper.GetModifierByte(0xA2) | XviDataMapper.GetModifierByte(0xA1));
        Assert.Equal(0, XviDataMapper.GetModifierByte('A'));
    }

    [Theory]
    [InlineData(0x04, XviDataMapper.MOUSE_BTN_MIDDLE)]
    [InlineData(0x03, 0)]
    public void GetMouseButtonBitmask_maps_virtual_mouse_keys(int vk, byte expected)
    {
        Assert.Equal(expected, XviDataMapper.GetMouseButtonBitmask(vk));
    }

    [Theory]
    [InlineData('Z', 0x1D)]
    [InlineData('1', 0x1E)]
    [InlineData('0', 0x27)]
    [InlineData(0x61, 0x59)]
    [InlineData(0x60, 0x62)]
    [InlineData(0xFF, 0x00)]
    public void GetHidUsageId_maps_letters_digits_and_numpad(int vk, byte usage)
    {
        // Per these cases, digits run from '1' at 0x1E to '0' at 0x27, so zero comes after nine,
        // and an unmapped key gives 0.
        Assert.Equal(usage, XviDataMapper.GetHidUsageId(vk));
    }

    [Theory]
    [InlineData(0, new byte[0])]
    [InlineData(200, new byte[] { 0x20, 0xC8 })]
    [InlineData(300, new byte[] { 0x21, 0x01, 0x2C })]
    [InlineData(70000, new byte[] { 0x21, 0xFF, 0xFF, 0x21, 0x11, 0x71 })]
    public void EncodeDelay_writes_short_long_and_split_records(int delayMs, byte[] expected)
    {
        // A short record is 0x20 plus one byte (200 is 0xC8), a long one 0x21 plus a big-endian
        // 16-bit value (300 is 0x01, 0x2C). 70000 exceeds 0xFFFF, so it is written as a full 65535
        // record followed by one for 4465 (0x1171), and a zero delay writes nothing.
        var buffer = new List<byte>();
        XviDataMapper.EncodeDelay(buffer, delayMs);
        Assert.Equal(expected, buffer);
    }
}
