/*
 * Converts motor strength between a 0–100 percent level, 0–4 gears and the 0–255 hardware value,
 * and reads stored config values; ClampLevel bounds every percent result.
 */
namespace Alnoto.Shared.Helpers.Device;

/// <summary>
/// 马达震动强度换算。
/// 程序内与配置文件使用 0–100 的百分比；硬件使用 0–255。
/// </summary>
public static class MotorLevelHelper
{
    /// <summary>分档上限（0–4 档）</summary>
    public const int GearMax = 4;

    /// <summary>马达强度单一真实值 %</summary>
    public const int LevelMax = 100;

    /// <summary>写入 HID 特征包的马达幅值</summary>
    public const int HardwareMax = 255;

    /// <summary>0–4 档 → 百分比</summary>
    public static int GearToLevel(int gear)
    {
        // Out-of-range gears saturate: a negative gear gives 0 and 7 gives 100.
        return gear switch
        {
            <= 0 => 0,
            1 => 25,
            2 => 50,
            3 => 75,
            _ => 100
        };
    }

    /// <summary>百分比 → 最接近的 0–4 档（向上就近）</summary>
    public static int LevelToGear(int level)
    {
        // Rounds up to the next gear, so 30 becomes gear 2, which maps back to 50 rather than 30.
        if (level <= 0) return 0;
        if (level <= 25) return 1;
        if (level <= 50) return 2;
        if (level <= 75) return 3;
        return 4;
    }

    /// <summary>百分比 → 硬件 0–255（round(percent * 2.55)）</summary>
    public static int ToHardware(int level)
    {
        var clamped = ClampLevel(level);
        // Clamping first keeps the output within 0–255; 20 gives 51, and 150 gives 255.
        return (int)Math.Round(clamped * 2.55f);
    }

    /// <summary>硬件 1–255 → 百分比 %（读 0 保持 0）</summary>
    public static byte FromHardware(int hardware)
    {
        if (hardware <= 0) return 0;
        if (hardware > HardwareMax) hardware = HardwareMax;
        // Scales by about 100/255, so 128 gives 50 and 255 gives 100.
        return ClampLevel((int)Math.Round(hardware * 0.39215687f));
    }

    /// <summary>配置文件里 1–5 按档位（减 1）解释，其余按百分比解释</summary>
    public static byte FromStoredConfig(int stored)
    {
        if (stored <= 0) return 0;
        // Values 1–5 are read as gears 0–4, so 3 becomes 50 and 1 becomes 0; values from 6 up are
        // percentages, so 6 stays 6.
        if (stored <= GearMax + 1) return (byte)GearToLevel(stored - 1);
        return ClampLevel(stored);
    }

    public static byte ClampLevel(int level)
    {
        if (level <= 0) return 0;
        if (level > LevelMax) return LevelMax;
        return (byte)level;
    }
}
