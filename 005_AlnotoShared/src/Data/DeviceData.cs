/*
 * Holds the program's fixed device catalogue as static readonly tables grouped into nested static
 * classes. VendorList gives the vendor IDs for each kind of device. Gamepad, Keyboard and Mouse
 * each give a SupportedList of info models keyed by vendor and product ID, along with lookup
 * tables for key names, lighting options, key positions and mouse presets. Everything is built
 * once, when DeviceData is first touched, including one BitmapImage per entry loaded from pack
 * URIs under ImagePath. Only the field references are readonly, so the arrays and dictionaries
 * they point to can still be changed in place by any caller, and every other reader would see the
 * change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Alnoto.Core;
using Alnoto.Infrastructure.Attributes.Gamepads;
using Alnoto.Shared.Models.Gamepads;
using Alnoto.Shared.Models.Keyboards;
using Alnoto.Shared.Models.Mouses;

namespace Alnoto.Shared.Data;

/// <summary>
/// 设备数据集
/// </summary>
public static class DeviceData
{
    /// <summary>
    /// 图片所在文件路径
    /// </summary>
    private const string ImagePath = "pack://application:,,,/Alnoto;component/Assets/Products";

    #region 支持的设备VID、PID、设备类型、默认配置（包括设备名称）

    /// <summary>
    /// 支持设备的VID
    /// </summary>
    public static class VendorList
    {
        #region 手柄VID

        /// <summary>
        /// 手柄VID对应的制造商
        /// </summary>
        public static readonly int[] Gamepads =
        {
            14707, //0x3973
            16701, //0x413D
            4102, //0x1006
            4098, //0x1002
            4097 //0x1001
        };

        #endregion

        #region 键盘VID

        /// <summary>
        /// 键盘VID对应的制造商
        /// </summary>
        public static readonly int[] Keyboards =
        {
            9610 //0x258A
        };

        #endregion

        #region 鼠标VID

        /// <summary>
        /// 鼠标VID对应的制造商
        /// </summary>
        public static readonly int[] Mouses =
        {
            //暂时没有其他项
            14707, //0x3973
            13979 //0x369B
        };

        #endregion
    }

    /// <summary>
    /// 各类设备的支持列表
    /// </summary>
    public static class Gamepad
    {
        #region 支持的设备类型列表

        /// <summary>
        /// Each entry passes its values by position to the GamepadInfoModel constructor, so the
        /// argument order must match that constructor exactly; only lightImage is passed by name. The
        /// vendor IDs used here (14707, 16701, 4102, 4098, 4097) are exactly the values in
        /// VendorList.Gamepads. Several models appear more than once under different vendor and
        /// product ID pairs, and each such entry carries its own copy of images and defaults, so a
        /// change to one model's defaults has to be repeated in every entry for it. Some entries
        /// pass null for both key lists and for several settings objects, so code reading these
        /// fields must allow null.
        /// </summary>
        public static readonly GamepadInfoModel[] SupportedList =
        {
            #region G5 Pro C

            new(
                14707,
                28674,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x200C
                "ZENVALIO",
                "G5Pro V2",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x200C.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x200C_up.png")),
                true,
                true,
                true,
                true,
                false,
                false,
                null,
                null,
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                42,
                null,
                null,
                null,
                null,
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 32,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 0,
                    SpecialFlags = 0,
                    ReturnRate = 0,
                    Resolution = 0,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region F1 C

            new(
                14707,
                28672,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2026
                "ZENVALIO",
                "F1",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1002-pid_0x2026.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1002-pid_0x2026_up.png")),
                true,
                true,
                true,
                true,
                true,
                true,
                //激光键位
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X, GamepadKeyType.Y,
                    GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN, GamepadKeyType.L3D_RIGHT,
                    GamepadKeyType.L3D_LEFT, GamepadKeyType.L3, GamepadKeyType.R3
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L3D_RIGHT, GamepadKeyType.L3D_LEFT, GamepadKeyType.L3,
                    GamepadKeyType.R3, GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 16,
                    DeadZoneMax = 16,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 255,
                    G = 0,
                    B = 0,
                    Brightness = 32,
                    BreathSpeed = 800,
                    ModeIndex = 2
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 100,
                    RgbMode = 2,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G50 8K 有线

            new(
                14707,
                2,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2017
                "DALRAVIA",
                "G50 8K",
                new BitmapImage(new Uri(ImagePath +
                                        "/Gamepads/vid_0x1001-pid_0x2017.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1001-pid_0x2017_up.png")),
                true,
                true,
                true,
                true,
                false,
                false,
                //激光键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X, GamepadKeyType.Y,
                    GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN, GamepadKeyType.L3D_RIGHT,
                    GamepadKeyType.L3D_LEFT
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L3D_RIGHT, GamepadKeyType.L3D_LEFT,
                    GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 16,
                    DeadZoneMax = 16,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 255,
                    G = 0,
                    B = 0,
                    Brightness = 32,
                    BreathSpeed = 800,
                    ModeIndex = 2
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 100,
                    RgbMode = 2,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 5,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                },
                lightImage: new BitmapImage(
                    new Uri(ImagePath +
                            "/Gamepads/vid_0x1001-pid_0x2017_light.png"))),

            #endregion

            #region G3 V2 C

            new(14707,
                28673,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2011
                "ZENVALIO",
                "G3V2",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2011.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2011_up.png")),
                true,
                true,
                false,
                false,
                false,
                false,
                //激光键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 0,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 255,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G3 Ultra 8K C

            new(14707,
                28678,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2028
                "ZENVALIO",
                "G3 Ultra 8K",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2028.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2028_up.png")),
                true,
                true,
                false,
                false,
                false,
                false,
                //激光键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 0,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 191,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 255,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 100,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G60

            new(
                14707,
                0,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2015
                "DALRAVIA",
                "G60",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2015.png")),
                false,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2015_up.png")),
                true,
                true,
                true,
                true,
                true,
                true,
                null,
                null,
                42,
                null,
                null,
                null,
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    TriggerMode = 0
                },
                null,
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 0,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G5 Pro C 皮肤

            new(16701,
                8497,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x200C
                "ZENVALIO",
                "G5Pro V2",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x200C.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x200C_up.png")),
                true,
                true,
                true,
                true,
                false,
                false,
                null,
                null,
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                42,
                null,
                null,
                null,
                null,
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 32,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 0,
                    SpecialFlags = 0,
                    ReturnRate = 0,
                    Resolution = 0,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G5 Pro C (测试)

            new(
                4102,
                8204,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x200C
                "ZENVALIO",
                "G5Pro V2",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x200C.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x200C_up.png")),
                true,
                true,
                true,
                true,
                false,
                false,
                null,
                null,
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                42,
                null,
                null,
                null,
                null,
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 32,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 0,
                    SpecialFlags = 0,
                    ReturnRate = 0,
                    Resolution = 0,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G60

            new(
                4102,
                8213,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2015
                "DALRAVIA",
                "G60",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2015.png")),
                false,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2015_up.png")),
                true,
                true,
                true,
                true,
                true,
                true,
                null,
                null,
                42,
                null,
                null,
                null,
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    TriggerMode = 0
                },
                null,
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 0,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G80 TS

            new(
                4102,
                8208,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2010
                "DALRAVIA",
                "G80 TS",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2010.png")),
                false,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2010_up.png")),
                true,
                true,
                false,
                false,
                false,
                false,
                null,
                null,
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                42,
                null,
                null,
                null,
                null,
                null,
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 0,
                    SpecialFlags = 0,
                    ReturnRate = 0,
                    Resolution = 0,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                },
                false,
                false),

            #endregion

            #region F1 有线

            new(
                4098,
                8230,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2026
                "ZENVALIO",
                "F1",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1002-pid_0x2026.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1002-pid_0x2026_up.png")),
                true,
                true,
                true,
                true,
                true,
                true,
                //激光键位
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X, GamepadKeyType.Y,
                    GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN, GamepadKeyType.L3D_RIGHT,
                    GamepadKeyType.L3D_LEFT, GamepadKeyType.L3, GamepadKeyType.R3
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L3D_RIGHT, GamepadKeyType.L3D_LEFT, GamepadKeyType.L3,
                    GamepadKeyType.R3, GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 16,
                    DeadZoneMax = 16,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 255,
                    G = 0,
                    B = 0,
                    Brightness = 32,
                    BreathSpeed = 800,
                    ModeIndex = 2
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 100,
                    RgbMode = 2,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G50 8K 有线线

            new(
                4097,
                8215,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2017
                "DALRAVIA",
                "G50 8K",
                new BitmapImage(new Uri(ImagePath +
                                        "/Gamepads/vid_0x1001-pid_0x2017.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1001-pid_0x2017_up.png")),
                true,
                true,
                true,
                true,
                false,
                false,
                //激光键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X, GamepadKeyType.Y,
                    GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN, GamepadKeyType.L3D_RIGHT,
                    GamepadKeyType.L3D_LEFT
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L3D_RIGHT, GamepadKeyType.L3D_LEFT,
                    GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 16,
                    DeadZoneMax = 16,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 255,
                    G = 0,
                    B = 0,
                    Brightness = 32,
                    BreathSpeed = 800,
                    ModeIndex = 2
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 100,
                    RgbMode = 2,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 5,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                },
                lightImage: new BitmapImage(
                    new Uri(ImagePath +
                            "/Gamepads/vid_0x1001-pid_0x2017_light.png"))),

            #endregion

            #region G3 V2 C 有线

            new(
                4102,
                8209,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2011
                "ZENVALIO",
                "G3V2",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2011.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2011_up.png")),
                true,
                true,
                false,
                false,
                false,
                false,
                //激光键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 0,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 66,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 255,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 0,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                }),

            #endregion

            #region G3 Ultra 有线

            new(
                4102,
                8232,
                65296,
                1,
                1,
                1,
                1,
                1,
                //0x2028
                "ZENVALIO",
                "G3 Ultra 8K",
                new BitmapImage(
                    new Uri(ImagePath + "/Gamepads/vid_0x1006-pid_0x2028.png")),
                true,
                new BitmapImage(
                    new Uri(
                        ImagePath + "/Gamepads/vid_0x1006-pid_0x2028_up.png")),
                true,
                true,
                false,
                false,
                false,
                false,
                //激光键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Right,
                    GamepadKeyType.Left, GamepadKeyType.Down, GamepadKeyType.Up,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN
                },
                //键盘键位（排列顺序为实际激光触发排列顺序，和预制配置中的实际激光触发键值对应以处理多键判断）
                new List<GamepadKeyType>
                {
                    GamepadKeyType.A, GamepadKeyType.B, GamepadKeyType.X,
                    GamepadKeyType.Y, GamepadKeyType.L1, GamepadKeyType.R1,
                    GamepadKeyType.L2, GamepadKeyType.R2, GamepadKeyType.Left,
                    GamepadKeyType.Right, GamepadKeyType.Up, GamepadKeyType.Down,
                    GamepadKeyType.Select, GamepadKeyType.Start,
                    GamepadKeyType.L4, GamepadKeyType.R4,
                    GamepadKeyType.L3D_UP, GamepadKeyType.L3D_DOWN,
                    GamepadKeyType.L5, GamepadKeyType.R5
                },
                42,
                new DefaultRockerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 0,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170,
                    Outer = 0,
                    Resolution = 2,
                    ReturnRate = 4,
                    AdsorptionStrength = 0
                },
                new DefaultTurboSettings
                {
                    TurboLevel = 2,
                    TurboRate = 12,
                    TurboSpeedMs = 80
                },
                new DefaultTriggerSettings
                {
                    DeadZoneMin = 10,
                    DeadZoneMax = 10,
                    X1 = 85,
                    Y1 = 85,
                    X2 = 170,
                    Y2 = 170
                },
                new DefaultMotorSettings
                {
                    MotorLevel = 191,
                    AutoShutdownMinutes = 10,
                    GripMode = 2,
                    TriggerMode = 0
                },
                new DefaultLightSettings
                {
                    R = 0,
                    G = 255,
                    B = 255,
                    Brightness = 255,
                    BreathSpeed = 0,
                    ModeIndex = 1
                },
                new DefaultCustomDataSettings
                {
                    DataLen = 100,
                    RgbBrightness = 100,
                    RgbMode = 1,
                    NegativeDeadZone = 0,
                    GripMotorMode = 3,
                    SpecialFlags = 0,
                    ReturnRate = 4,
                    Resolution = 2,
                    LeftOuterDiameter = 0,
                    RightOuterDiameter = 0
                })

            #endregion
        };

        #endregion
    }

    /// <summary>
    /// 各类设备的支持列表
    /// </summary>
    public static class Keyboard
    {
        #region 支持的设备类型列表

        /// <summary>
        /// The one keyboard entry uses vendor ID 9610, the single value in VendorList.Keyboards,
        /// and takes its image from the Keyboards folder under ImagePath; its last argument is a
        /// fixed hex string passed to KeyboardInfoModel as is. The maps that follow are tied to
        /// this keyboard. KeyIndexMap is sparse: indices such as 6, 23 and 29 have no key, and a
        /// plain indexer lookup on them throws KeyNotFoundException. In NormalKeyNameMap the left
        /// and right modifier keys share one display name. In LightSettings the NULL kind reuses
        /// the Constant light value with every option turned off.
        /// </summary>
        public static readonly KeyboardInfoModel[] SupportedList =
        {
            #region K500 PRO

            new(
                9610,
                268,
                1,
                6,
                0,
                264,
                0,
                5,
                "ZENVALIO",
                "K500 Pro",
                new BitmapImage(
                    new Uri(ImagePath + "/Keyboards/0x010C.png")),
                "54185e0257a88a52540600000000df")

            #endregion
        };

        #endregion

        #region 可配置按键列表

        /// <summary>
        /// 普通键与名称的Map
        /// </summary>
        public static readonly Dictionary<KeyboardNormalKeyType, string>
            NormalKeyNameMap = new()
            {
                #region A-Z

                { KeyboardNormalKeyType.KEY_A, "A" },
                { KeyboardNormalKeyType.KEY_B, "B" },
                { KeyboardNormalKeyType.KEY_C, "C" },
                { KeyboardNormalKeyType.KEY_D, "D" },
                { KeyboardNormalKeyType.KEY_E, "E" },
                { KeyboardNormalKeyType.KEY_F, "F" },
                { KeyboardNormalKeyType.KEY_G, "G" },
                { KeyboardNormalKeyType.KEY_H, "H" },
                { KeyboardNormalKeyType.KEY_I, "I" },
                { KeyboardNormalKeyType.KEY_J, "J" },
                { KeyboardNormalKeyType.KEY_K, "K" },
                { KeyboardNormalKeyType.KEY_L, "L" },
                { KeyboardNormalKeyType.KEY_M, "M" },
                { KeyboardNormalKeyType.KEY_N, "N" },
                { KeyboardNormalKeyType.KEY_O, "O" },
                { KeyboardNormalKeyType.KEY_P, "P" },
                { KeyboardNormalKeyType.KEY_Q, "Q" },
                { KeyboardNormalKeyType.KEY_R, "R" },
                { KeyboardNormalKeyType.KEY_S, "S" },
                { KeyboardNormalKeyType.KEY_T, "T" },
                { KeyboardNormalKeyType.KEY_U, "U" },
                { KeyboardNormalKeyType.KEY_V, "V" },
                { KeyboardNormalKeyType.KEY_W, "W" },
                { KeyboardNormalKeyType.KEY_X, "X" },
                { KeyboardNormalKeyType.KEY_Y, "Y" },
                { KeyboardNormalKeyType.KEY_Z, "Z" },

                #endregion

                #region 普通符号

                { KeyboardNormalKeyType.KEY_ESC, "Esc" },
                { KeyboardNormalKeyType.KEY_TAB, "Tab" },
                { KeyboardNormalKeyType.KEY_CAPSLOCK, "CapsLK" },
                { KeyboardNormalKeyType.KEY_Backspace, "Backspace" },
                { KeyboardNormalKeyType.KEY_ENTER, "Enter" },
                { KeyboardNormalKeyType.KEY_SPACEBAR, "Space" },
                //空格
                { KeyboardNormalKeyType.KEY_TILDE, "~" },
                { KeyboardNormalKeyType.KEY_Underscore, "_" },
                { KeyboardNormalKeyType.KEY_EqualSign, "=" },
                { KeyboardNormalKeyType.KEY_L_Brackets, "[" },
                { KeyboardNormalKeyType.KEY_R_Brackets, "]" },
                { KeyboardNormalKeyType.KEY_Slash, "\\" },
                { KeyboardNormalKeyType.KEY_Semicolon, ";" },
                { KeyboardNormalKeyType.KEY_Quotation, "'" },
                { KeyboardNormalKeyType.KEY_COMMA, "," },
                { KeyboardNormalKeyType.KEY_PERIOD, "." },
                { KeyboardNormalKeyType.KEY_Interrogation, "/" },

                #endregion

                #region 数字

                { KeyboardNormalKeyType.KEY_1, "1" },
                { KeyboardNormalKeyType.KEY_2, "2" },
                { KeyboardNormalKeyType.KEY_3, "3" },
                { KeyboardNormalKeyType.KEY_4, "4" },
                { KeyboardNormalKeyType.KEY_5, "5" },
                { KeyboardNormalKeyType.KEY_6, "6" },
                { KeyboardNormalKeyType.KEY_7, "7" },
                { KeyboardNormalKeyType.KEY_8, "8" },
                { KeyboardNormalKeyType.KEY_9, "9" },
                { KeyboardNormalKeyType.KEY_0, "0" },

                #endregion

                #region 功能键

                { KeyboardNormalKeyType.KEY_F1, "F1" },
                { KeyboardNormalKeyType.KEY_F2, "F2" },
                { KeyboardNormalKeyType.KEY_F3, "F3" },
                { KeyboardNormalKeyType.KEY_F4, "F4" },
                { KeyboardNormalKeyType.KEY_F5, "F5" },
                { KeyboardNormalKeyType.KEY_F6, "F6" },
                { KeyboardNormalKeyType.KEY_F7, "F7" },
                { KeyboardNormalKeyType.KEY_F8, "F8" },
                { KeyboardNormalKeyType.KEY_F9, "F9" },
                { KeyboardNormalKeyType.KEY_F10, "F10" },
                { KeyboardNormalKeyType.KEY_F11, "F11" },
                { KeyboardNormalKeyType.KEY_F12, "F12" },
                { KeyboardNormalKeyType.KEY_SNAPSHOT, "PrtSc" },
                { KeyboardNormalKeyType.KEY_SCRLOCK, "ScrLK" },
                { KeyboardNormalKeyType.KEY_PAUSE, "Pause" },
                { KeyboardNormalKeyType.KEY_INS, "Ins" },
                { KeyboardNormalKeyType.KEY_HOME, "Home" },
                { KeyboardNormalKeyType.KEY_PGUP, "PgUp" },
                { KeyboardNormalKeyType.KEY_DEL, "Del" },
                { KeyboardNormalKeyType.KEY_END, "End" },
                { KeyboardNormalKeyType.KEY_PGDN, "PgDn" },

                #endregion

                #region 方向键

                { KeyboardNormalKeyType.KEY_RightArrow, "→" },
                { KeyboardNormalKeyType.KEY_LeftArrow, "←" },
                { KeyboardNormalKeyType.KEY_DownArrow, "↓" },
                { KeyboardNormalKeyType.KEY_UpArrow, "↑" },
                { KeyboardNormalKeyType.KEY_NUMLOCK, "NumLK" },
                { KeyboardNormalKeyType.KEY_NUM_DIV, "/" },
                { KeyboardNormalKeyType.KEY_NUM_MUL, "*" },
                { KeyboardNormalKeyType.KEY_NUM_MINUS, "-" },
                { KeyboardNormalKeyType.KEY_NUM_PLUS, "+" },
                { KeyboardNormalKeyType.KEY_NUM_ENTER, "Enter" },
                { KeyboardNormalKeyType.KEY_NUM_DOT, "." },

                #endregion

                #region 数字键盘

                { KeyboardNormalKeyType.KEY_NUM_1, "1" },
                { KeyboardNormalKeyType.KEY_NUM_2, "2" },
                { KeyboardNormalKeyType.KEY_NUM_3, "3" },
                { KeyboardNormalKeyType.KEY_NUM_4, "4" },
                { KeyboardNormalKeyType.KEY_NUM_5, "5" },
                { KeyboardNormalKeyType.KEY_NUM_6, "6" },
                { KeyboardNormalKeyType.KEY_NUM_7, "7" },
                { KeyboardNormalKeyType.KEY_NUM_8, "8" },
                { KeyboardNormalKeyType.KEY_NUM_9, "9" },
                { KeyboardNormalKeyType.KEY_NUM_0, "0" },

                #endregion

                #region 修饰键

                { KeyboardNormalKeyType.KEY_L_CTRL, "Ctrl" },
                { KeyboardNormalKeyType.KEY_L_SHIFT, "Shift" },
                { KeyboardNormalKeyType.KEY_L_ALT, "Alt" },
                { KeyboardNormalKeyType.KEY_L_WIN, "Win" },
                { KeyboardNormalKeyType.KEY_R_CTRL, "Ctrl" },
                { KeyboardNormalKeyType.KEY_R_SHIFT, "Shift" },
                { KeyboardNormalKeyType.KEY_R_ALT, "Alt" },
                { KeyboardNormalKeyType.KEY_R_WIN, "Win" },
                { KeyboardNormalKeyType.KEY_FN_1, "FN" },
                { KeyboardNormalKeyType.KEY_FN_2, "FN2" }

                #endregion
            };

        /// <summary>
        /// 多媒体键与名称的Map
        /// </summary>
        public static readonly Dictionary<KeyboardMediaKeyType, string>
            MediaKeyNameMap = new()
            {
                { KeyboardMediaKeyType.Play, "暂停/播放" },
                { KeyboardMediaKeyType.Mute, "静音" },
                { KeyboardMediaKeyType.Stop, "停止播放" },
                { KeyboardMediaKeyType.Previous, "上一首" },
                { KeyboardMediaKeyType.Next, "下一首" },
                { KeyboardMediaKeyType.VolumeIncrease, "音量 +" },
                { KeyboardMediaKeyType.VolumeDecrease, "音量 -" },
                { KeyboardMediaKeyType.Browser, "浏览器" },
                { KeyboardMediaKeyType.Calculator, "计算器" },
                { KeyboardMediaKeyType.Mail, "邮箱" },
                { KeyboardMediaKeyType.Explore, "我的电脑" },
                { KeyboardMediaKeyType.Favorites, "收藏夹" }
            };

        /// <summary>
        /// 鼠标按键与名称的Map
        /// </summary>
        public static readonly Dictionary<KeyboardMouseKeyType, string>
            MouseKeyNameMap = new()
            {
                { KeyboardMouseKeyType.Left, "鼠标左键" },
                { KeyboardMouseKeyType.Right, "鼠标右键" },
                { KeyboardMouseKeyType.Middle, "鼠标中键" },
                { KeyboardMouseKeyType.Backward, "鼠标后退键" },
                { KeyboardMouseKeyType.Forward, "鼠标前进键" }
            };

        /// <summary>
        /// FN组合键与名称的Map（使用Key作为Map，因为FN组合是动态获取的，无法确定获取的值是否为Int）
        /// </summary>
        public static readonly Dictionary<int, string> KeyboardFnKeyMap = new()
        {
            { 117440513, "锁定 Win" },
            { 117440516, "恢复默认" },
            { 117440517, "蓝牙模式1 " },
            { 117440518, "蓝牙模式2 " },
            { 117440519, "蓝牙模式3 " },
            { 117440520, "2.4G 模式" },
            { 117440522, "无线测试模式" },
            { 117440523, "关闭背光" },
            { 117440526, "进入 PC 模式" },
            { 117440527, "苹果模式" },
            { 117440529, "电量查询" },
            { 117440530, "一键白光" },

            { 134217728, "灯光模式+" },
            { 134217729, "日志模式" },
            { 134348800, "背光颜色循环" },
            { 134348801, "颜色循环" },
            { 134414592, "灯光亮度+" },
            { 134414848, "灯光亮度-" },
            { 134479873, "呼吸速度循环" },
            { 134480128, "灯光速度+" },
            { 134480384, "灯光速度-" },
            { 134676480, "自定义灯光" }
        };

        /// <summary>
        /// 灯光设置（可更改、有默认值）
        /// </summary>
        public static readonly Dictionary<KeyboardLightKind,
            KeyboardLightSettingModel>
            LightSettings = new()
            {
                { KeyboardLightKind.Constant, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.Constant,
                    CanBrightness = false,
                    CanSpeed = false,
                    CanColorful = false,
                    CanDirection = false
                } },
                { KeyboardLightKind.Breathing, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.Breathing,
                    CanBrightness = true,
                    CanSpeed = false,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGB, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGB,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.Peristaltic, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.Peristaltic,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = false,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBDouble, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBDouble,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBReverse, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBReverse,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBRandom, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBRandom,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBStar, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBStar,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBStarSnow, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBStarSnow,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBWater, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBWater,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBFireworks, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBFireworks,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBCollision, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBCollision,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBRainDrop, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBRainDrop,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBRipple, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBRipple,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = true,
                    CanDirection = false
                } },
                { KeyboardLightKind.Colorful, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.Colorful,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = false,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBDance, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBDance,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = false,
                    CanDirection = false
                } },
                { KeyboardLightKind.RGBMusic, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.RGBMusic,
                    CanBrightness = true,
                    CanSpeed = true,
                    CanColorful = false,
                    CanDirection = false
                } },
                { KeyboardLightKind.NULL, new KeyboardLightSettingModel
                {
                    LightValue = (int)KeyboardLightKind.Constant,
                    CanBrightness = false,
                    CanSpeed = false,
                    CanColorful = false,
                    CanDirection = false
                } }
            };

        #endregion

        #region 按键排列

        //普通键映射
        public static readonly Dictionary<int, KeyboardNormalKeyType> KeyIndexMap = new Dictionary<int, KeyboardNormalKeyType>
        {
            { 0, KeyboardNormalKeyType.KEY_ESC },
            { 1, KeyboardNormalKeyType.KEY_TILDE },
            { 2, KeyboardNormalKeyType.KEY_TAB },
            { 3, KeyboardNormalKeyType.KEY_CAPSLOCK },
            { 4, KeyboardNormalKeyType.KEY_L_SHIFT },
            { 5, KeyboardNormalKeyType.KEY_L_CTRL },

            { 7, KeyboardNormalKeyType.KEY_1 },
            { 8, KeyboardNormalKeyType.KEY_Q },
            { 9, KeyboardNormalKeyType.KEY_A },
            { 10, KeyboardNormalKeyType.KEY_Z },
            { 11, KeyboardNormalKeyType.KEY_L_WIN },

            { 12, KeyboardNormalKeyType.KEY_F1 },

            { 13, KeyboardNormalKeyType.KEY_2 },
            { 14, KeyboardNormalKeyType.KEY_W },
            { 15, KeyboardNormalKeyType.KEY_S },
            { 16, KeyboardNormalKeyType.KEY_X },
            { 17, KeyboardNormalKeyType.KEY_L_ALT },

            { 18, KeyboardNormalKeyType.KEY_F2 },

            { 19, KeyboardNormalKeyType.KEY_3 },
            { 20, KeyboardNormalKeyType.KEY_E },
            { 21, KeyboardNormalKeyType.KEY_D },
            { 22, KeyboardNormalKeyType.KEY_C },

            { 24, KeyboardNormalKeyType.KEY_F3 },

            { 25, KeyboardNormalKeyType.KEY_4 },
            { 26, KeyboardNormalKeyType.KEY_R },
            { 27, KeyboardNormalKeyType.KEY_F },
            { 28, KeyboardNormalKeyType.KEY_V },

            { 30, KeyboardNormalKeyType.KEY_F4 },

            { 31, KeyboardNormalKeyType.KEY_5 },
            { 32, KeyboardNormalKeyType.KEY_T },
            { 33, KeyboardNormalKeyType.KEY_G },
            { 34, KeyboardNormalKeyType.KEY_B },
            { 35, KeyboardNormalKeyType.KEY_SPACEBAR },

            { 36, KeyboardNormalKeyType.KEY_F5 },

            { 37, KeyboardNormalKeyType.KEY_6 },
            { 38, KeyboardNormalKeyType.KEY_Y },
            { 39, KeyboardNormalKeyType.KEY_H },
            { 40, KeyboardNormalKeyType.KEY_N },

            { 42, KeyboardNormalKeyType.KEY_F6 },

            { 43, KeyboardNormalKeyType.KEY_7 },
            { 44, KeyboardNormalKeyType.KEY_U },
            { 45, KeyboardNormalKeyType.KEY_J },
            { 46, KeyboardNormalKeyType.KEY_M },

            { 48, KeyboardNormalKeyType.KEY_F7 },

            { 49, KeyboardNormalKeyType.KEY_8 },
            { 50, KeyboardNormalKeyType.KEY_I },
            { 51, KeyboardNormalKeyType.KEY_K },
            { 52, KeyboardNormalKeyType.KEY_COMMA },
            { 53, KeyboardNormalKeyType.KEY_R_ALT },

            { 54, KeyboardNormalKeyType.KEY_F8 },

            { 55, KeyboardNormalKeyType.KEY_9 },
            { 56, KeyboardNormalKeyType.KEY_O },
            { 57, KeyboardNormalKeyType.KEY_L },
            { 58, KeyboardNormalKeyType.KEY_PERIOD },

            { 60, KeyboardNormalKeyType.KEY_F9 },

            { 61, KeyboardNormalKeyType.KEY_0 },
            { 62, KeyboardNormalKeyType.KEY_P },
            { 63, KeyboardNormalKeyType.KEY_Semicolon },
            { 64, KeyboardNormalKeyType.KEY_Interrogation },
            { 65, KeyboardNormalKeyType.KEY_R_CTRL },

            { 66, KeyboardNormalKeyType.KEY_F10 },

            { 67, KeyboardNormalKeyType.KEY_Underscore },
            { 68, KeyboardNormalKeyType.KEY_L_Brackets },
            { 69, KeyboardNormalKeyType.KEY_Quotation },

            { 72, KeyboardNormalKeyType.KEY_F11 },

            { 73, KeyboardNormalKeyType.KEY_EqualSign },
            { 74, KeyboardNormalKeyType.KEY_R_Brackets },

            { 78, KeyboardNormalKeyType.KEY_F12 },
            { 79, KeyboardNormalKeyType.KEY_Backspace },
            { 80, KeyboardNormalKeyType.KEY_Slash },
            { 81, KeyboardNormalKeyType.KEY_ENTER },
            { 82, KeyboardNormalKeyType.KEY_R_SHIFT },

            { 83, KeyboardNormalKeyType.KEY_LeftArrow },
            { 88, KeyboardNormalKeyType.KEY_UpArrow },
            { 89, KeyboardNormalKeyType.KEY_DownArrow },
            { 90, KeyboardNormalKeyType.KEY_SNAPSHOT },

            { 91, KeyboardNormalKeyType.KEY_NUMLOCK },
            { 92, KeyboardNormalKeyType.KEY_NUM_7 },
            { 93, KeyboardNormalKeyType.KEY_NUM_4 },
            { 94, KeyboardNormalKeyType.KEY_NUM_1 },
            { 95, KeyboardNormalKeyType.KEY_RightArrow },

            { 96, KeyboardNormalKeyType.KEY_NUM_MINUS },
            { 97, KeyboardNormalKeyType.KEY_NUM_DIV },
            { 98, KeyboardNormalKeyType.KEY_NUM_8 },
            { 99, KeyboardNormalKeyType.KEY_NUM_5 },
            { 100, KeyboardNormalKeyType.KEY_NUM_2 },
            { 101, KeyboardNormalKeyType.KEY_NUM_0 },

            { 102, KeyboardNormalKeyType.KEY_NUM_PLUS },
            { 103, KeyboardNormalKeyType.KEY_NUM_MUL },
            { 104, KeyboardNormalKeyType.KEY_NUM_9 },
            { 105, KeyboardNormalKeyType.KEY_NUM_6 },
            { 106, KeyboardNormalKeyType.KEY_NUM_3 }
        };

        #endregion
    }

    /// <summary>
    /// 各类设备的支持列表
    /// </summary>
    public static class Mouse
    {
        #region 支持的设备类型列表

        /// <summary>
        /// Vendor IDs 14707 and 13979 match VendorList.Mouses. The 14707 entries come in pairs with
        /// consecutive product IDs (528 and 529, 532 and 533, 530 and 531), and the two entries in
        /// each pair are identical except for the ninth boolean, which is false in the first and
        /// true in the second. Each entry names its own MouseCommBackend, so models from one vendor
        /// can be reached through different backends. The 13979 entries with product IDs 243 and
        /// 276 differ only in the four numbers after 65440 and 2: 1, 63, 1, 63 against 0, 0, 0, 0.
        /// In PresetFuncList below, the indices run from 0 to 40 without gaps.
        /// </summary>
        public static readonly MouseInfoModel[] SupportedList =
        {
            //0x0210(非普通阵营PID：0x2101)
            new(14707,
                528,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "X7s Pro",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0212.png")),
                161,
                160,
                new[]
                {
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                true, false, false, true, false, false, false, false, false,
                1, 6, 26000, MouseCommBackend.XviDll),
            new(14707,
                529,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "X7s Pro",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0212.png")),
                161,
                160,
                new[]
                {
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                true, false, false, true, false, false, false, false, true,
                1, 6, 26000, MouseCommBackend.XviDll),
            //0x0214(非普通阵营PID：0x2103)
            new(14707,
                532,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "X7s Ultra",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0214.png")),
                161,
                160,
                new[]
                {
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                true, false, false, true, true, false, false, false, false,
                1, 6, 26000, MouseCommBackend.XviDll),
            new(14707,
                533,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "X7s Ultra",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0214.png")),
                161,
                160,
                new[]
                {
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                true, false, false, true, true, false, false, false, true,
                1, 6, 26000, MouseCommBackend.XviDll),
            //0x0212
            new(14707,
                530,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "X7s Pro Max",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0212.png")),
                161,
                160,
                new[]
                {
                    "0.7mm",
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                true, false, true, true, true, false, true, true, false,
                1, 7, 40000, MouseCommBackend.DirectHid),
            new(14707,
                531,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "X7s Pro Max",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0212.png")),
                161,
                160,
                new[]
                {
                    "0.7mm",
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                true, false, true, true, true, false, true, true, true,
                1, 7, 40000, MouseCommBackend.DirectHid),
            //0x00F3
            new(13979,
                243,
                65440,
                2,
                1,
                63,
                1,
                63,
                "DALRAVIA",
                "ML9 mini",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x00F3.png")),
                161,
                160,
                new[]
                {
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                false, false, false, false, false, true, true, false, false,
                100, 7, 40000, MouseCommBackend.ItonDll),
            new(13979,
                276,
                65440,
                2,
                0,
                0,
                0,
                0,
                "DALRAVIA",
                "ML9 mini",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x00F3.png")),
                161,
                160,
                new[]
                {
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                false, false, false, false, false, true, true, false, false,
                100, 7, 40000, MouseCommBackend.ItonDll),
            //0x0123
            new(13979,
                291,
                65440,
                2,
                0,
                0,
                0,
                0,
                "ZENVALIO",
                "L8 MAX",
                new BitmapImage(
                    new Uri(ImagePath + "/Mouses/0x0123.png")),
                161,
                160,
                new[]
                {
                    "0.7mm",
                    "1mm",
                    "2mm"
                },
                new ushort[]
                {
                    1,
                    20
                },
                new[]
                {
                    "125Hz",
                    "250Hz",
                    "500Hz",
                    "1000Hz",
                    "2000Hz",
                    "4000Hz",
                    "8000Hz"
                },
                false, false, false, false, false, true, true, false, false,
                100, 7, 40000, MouseCommBackend.ItonDll),
        };

        #endregion

        #region 支持的按键列表

        /// <summary>
        /// 鼠标键位列表
        /// </summary>
        public static readonly MousePresetFuncModel[] PresetFuncList =
        {
            new(0, 1, "0000040100", MousePresetFuncType.Left,
                MouseKeyType.Left),
            new(1, 2, "0000040200", MousePresetFuncType.Right,
                MouseKeyType.Right),
            new(2, 3, "0000040400", MousePresetFuncType.Middle,
                MouseKeyType.Middle),
            new(3, 4, "0000041000", MousePresetFuncType.Forward,
                MouseKeyType.Forward),
            new(4, 5, "0000040800", MousePresetFuncType.Backward,
                MouseKeyType.Backward),
            new(5, 6, "000002CD00", MousePresetFuncType.PlayStop),
            new(6, 7, "000002EA00", MousePresetFuncType.VolumeMinus),
            new(7, 8, "000002E900", MousePresetFuncType.VolumePlus),
            new(8, 9, "000002E200", MousePresetFuncType.Mute),
            new(9, 10, "0000028301", MousePresetFuncType.Player),
            new(10, 11, "000002B600", MousePresetFuncType.Previous),
            new(11, 12, "000002B500", MousePresetFuncType.Next),
            new(12, 13, "0000028A01", MousePresetFuncType.Mail),
            new(13, 14, "0000029201", MousePresetFuncType.Calculator),
            new(14, 998, "FFFFFFFFFF", MousePresetFuncType.Default),
            new(15, 997, "0401000002", MousePresetFuncType.Firepower),
            new(16, 996, "0401000003", MousePresetFuncType.TripleTap),
            new(17, 9999, "00000F0001", MousePresetFuncType.None),
            new(18, 8018, "0000061100", MousePresetFuncType.OpenFile,
                MouseKeyType.Left),
            new(19, 8019, "0000061200", MousePresetFuncType.OpenFile,
                MouseKeyType.Right),
            new(20, 8020, "0000061300", MousePresetFuncType.OpenFile,
                MouseKeyType.Middle),
            new(21, 8021, "0000061400", MousePresetFuncType.OpenFile,
                MouseKeyType.Forward),
            new(22, 8022, "0000061500", MousePresetFuncType.OpenFile,
                MouseKeyType.Backward),
            new(23, 8023, "0000061600", MousePresetFuncType.OpenFile),
            new(24, 8024, "0000062100", MousePresetFuncType.OpenLink,
                MouseKeyType.Left),
            new(25, 8025, "0000062200", MousePresetFuncType.OpenLink,
                MouseKeyType.Right),
            new(26, 8026, "0000062300", MousePresetFuncType.OpenLink,
                MouseKeyType.Middle),
            new(27, 8027, "0000062400", MousePresetFuncType.OpenLink,
                MouseKeyType.Forward),
            new(28, 8028, "0000062500", MousePresetFuncType.OpenLink,
                MouseKeyType.Backward),
            new(29, 8029, "0000062600", MousePresetFuncType.OpenLink),
            new(30, 8030, "0000063100", MousePresetFuncType.Text,
                MouseKeyType.Left),
            new(31, 8031, "0000063200", MousePresetFuncType.Text,
                MouseKeyType.Right),
            new(32, 8032, "0000063300", MousePresetFuncType.Text,
                MouseKeyType.Middle),
            new(33, 8033, "0000063400", MousePresetFuncType.Text,
                MouseKeyType.Forward),
            new(34, 8034, "0000063500", MousePresetFuncType.Text,
                MouseKeyType.Backward),
            new(35, 8035, "0000063600", MousePresetFuncType.Text),
            new(36, 100077, "100077", MousePresetFuncType.Text),
            new(37, 2001, "0800000000", MousePresetFuncType.DpiPlus),
            new(38, 2002, "0800010000", MousePresetFuncType.DpiMinus),
            new(39, 2003, "0800030000", MousePresetFuncType.DpiLoop),
            new(40, 2004, "08000F0000", MousePresetFuncType.DpiDisable)
        };

        #endregion
    }

    #endregion
}
