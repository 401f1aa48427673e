/*
 * Plain mutable snapshots of factory defaults for each settings page. Property initializers set
 * every value, so a new instance already holds the defaults, and properties without an initializer
 * start at zero. Public setters let a model entry override single values in an object initializer.
 */
namespace Alnoto.Shared.Models.Gamepads;

/// <summary>
/// 默认参数快照
/// </summary>
public class DefaultRockerSettings
{
    public int DeadZoneMin { get; set; } = 10;
    public int DeadZoneMax { get; set; } = 10;
    public int Outer { get; set; }
    public int AdsorptionStrength { get; set; }
    /// <summary>
    /// 85 and 170 are one third and two thirds of 255, and the trigger defaults below use the same
    /// four values.
    /// </summary>
    public int X1 { get; set; } = 85;
    public int Y1 { get; set; } = 85;
    public int X2 { get; set; } = 170;
    public int Y2 { get; set; } = 170;
    public int Resolution { get; set; } = 2;
    public int ReturnRate { get; set; } = 4;
}

public class DefaultTurboSettings
{
    public int TurboLevel { get; set; } = 2;
    public int TurboRate { get; set; } = 12;
    public int TurboSpeedMs { get; set; } = 80;
}

public class DefaultTriggerSettings
{
    public int DeadZoneMin { get; set; } = 16;
    public int DeadZoneMax { get; set; } = 16;
    public int X1 { get; set; } = 85;
    public int Y1 { get; set; } = 85;
    public int X2 { get; set; } = 170;
    public int Y2 { get; set; } = 170;
}

public class DefaultMotorSettings
{
    public int MotorLevel { get; set; } = 66;
    public int GripMode { get; set; }
    public int TriggerMode { get; set; }
    public int AutoShutdownMinutes { get; set; } = 10;
}

public class DefaultLightSettings
{
    /// <summary>
    /// Defaults to pure red, since R is 255 while G and B stay zero.
    /// </summary>
    public byte R { get; set; } = 255;
    public byte G { get; set; }
    public byte B { get; set; }
    public int Brightness { get; set; } = 32;
    public int BreathSpeed { get; set; } = 800;
    public int ModeIndex { get; set; } = 2;
}

public class DefaultCustomDataSettings
{
    /// <summary>
    /// Byte-sized values, where ReturnRate 4 and Resolution 2 match the DefaultRockerSettings
    /// defaults.
    /// </summary>
    public byte DataLen { get; set; } = 100;
    public byte RgbMode { get; set; }
    public byte RgbBrightness { get; set; } = 2;
    public byte GripMotorMode { get; set; }
    public byte SpecialFlags { get; set; }
    public byte NegativeDeadZone { get; set; } = 3;
    public byte LeftOuterDiameter { get; set; }
    public byte RightOuterDiameter { get; set; }
    public byte ReturnRate { get; set; } = 4;
    public byte Resolution { get; set; } = 2;
}
