/*
 * Pins the hex helpers' results on fixed inputs, and which exception type each kind of bad input
 * throws.
 */
using Alnoto.Infrastructure.Helpers;

namespace Alnoto.Tests.Infrastructure;

public class NumberHelperTests
{
    [Theory]
    [InlineData("0x1F", 31)]
    [InlineData(" 1f ", 31)]
    public void ToDecimal_reads_hex_with_or_without_prefix(string hex, int expected)
    {
        // Both cases expect 31, so a "0x" prefix, surrounding spaces and lowercase digits are all
        // accepted.
        Assert.Equal(expected, NumberHelper.ToDecimal(hex));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("  ")]
    public void ToDecimal_rejects_empty_input(string hex)
    {
        Assert.Throws<ArgumentNullException>(() => NumberHelper.ToDecimal(hex));
    }

    [Fact]
    public void ToDecimal_joins_array_pieces_big_endian()
    {
        // The first piece is the high byte: 0x01 then 0x2C reads as 0x012C, which is 300.
        Assert.Equal(300, NumberHelper.ToDecimal(new[] { "0x01", "2C" }));
    }

    [Fact]
    public void HexStringToByteArray_builds_the_polling_rate_command()
    {
        Assert.Equal(new byte[] { 0x01, 0x03, 0x40, 0x03, 0x05 }, NumberHelper.HexStringToByteArray("0103400305"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("ABC")]
    public void HexStringToByteArray_rejects_empty_or_odd_length(string hex)
    {
        Assert.Throws<ArgumentException>(() => NumberHelper.HexStringToByteArray(hex));
    }

    [Fact]
    public void RemoveHexPrefix_strips_only_prefixed_items()
    {
        // An uppercase "0X" prefix is stripped too, while an item without a prefix comes back
        // unchanged.
        Assert.Equal(new[] { "0A", "0B" }, NumberHelper.RemoveHexPrefix(new[] { "0X0A", "0B" }));
    }
}
