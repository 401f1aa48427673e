/*
 * Supplies, for each controller model, where its button pictures live, which picture file shows
 * each button, and where each stick's centre sits on the picture. Each model has its own factory
 * method that builds a fresh instance. Two lookups choose a factory: one from a USB vendor/product
 * id pair, one from a model name string. Both return null when nothing matches. The name strings
 * equal the ModelId values the factories set, so passing a mapping's ModelId to
 * GetMappingByDeviceMode returns that model's mapping again.
 */
using System.Collections.Generic;
using System.Windows;
using Alnoto.Infrastructure.Attributes.Gamepads;

namespace Alnoto.Shared.Models.Gamepads
{
    /// <summary>
    /// Plain settable data with non-null defaults: an instance made with new
    /// GamepadKeyTestMapping() has empty strings, an empty dictionary, both stick centres at (0, 0)
    /// and a radius ratio of 0.05.
    /// </summary>
    public class GamepadKeyTestMapping
    {
        public string ModelId { get; set; } = string.Empty;
        /// <summary>
        /// A WPF pack URI to a folder inside the Alnoto assembly's resources; the ButtonImages
        /// values are bare file names with no folder part of their own.
        /// </summary>
        public string ImageBasePath { get; set; } = string.Empty;
        /// <summary>
        /// Holds only the keys a model has, so a key missing here has no picture for that model,
        /// and reading it with the [] indexer would throw KeyNotFoundException. Two keys may share
        /// one file, as M3 and M4 both use M.png on the G50 8K.
        /// </summary>
        public Dictionary<GamepadKeyType, string> ButtonImages { get; set; } = new();

        // 摇杆中心点比例坐标 (X: 0.0-1.0, Y: 0.0-1.0)
        public Point LeftJoystickCenter { get; set; }
        /// <summary>
        /// Like LeftJoystickCenter, a fraction of the picture's width and height: on an 800 by 500
        /// picture, the F1's (0.65, 0.58) lands at 520, 290.
        /// </summary>
        public Point RightJoystickCenter { get; set; }
        /// <summary>
        /// Every factory below sets 0.06, so the 0.05 default only reaches instances built without
        /// a factory.
        /// </summary>
        public double JoystickRadiusRatio { get; set; } = 0.05; // 内部小球的大小比例
        
        /// <summary>
        /// Each factory is expression-bodied, so every call builds a new object and a new
        /// dictionary; a caller changing one result leaves later calls untouched. The F1 is the
        /// only model with ML and MR entries, and its two stick centres sit at the same height
        /// (0.58).
        /// </summary>
        public static GamepadKeyTestMapping GetF1Mapping() => new GamepadKeyTestMapping
        {
            ModelId = "F1",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/F1",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "START.png" },
                { GamepadKeyType.Home, "HOME.png" },
                { GamepadKeyType.M3, "M3.png" },
                { GamepadKeyType.M4, "M4.png" },
                { GamepadKeyType.ML, "ML.png" },
                { GamepadKeyType.MR, "MR.png" },
            },
            LeftJoystickCenter = new Point(0.22, 0.58),
            RightJoystickCenter = new Point(0.65, 0.58),
            JoystickRadiusRatio = 0.06
        };


        /// <summary>
        /// The G50 8K shows M3 and M4 with the same M.png file, and its stick centres sit at
        /// different heights (0.224 and 0.435).
        /// </summary>
        public static GamepadKeyTestMapping GetG508KMapping() => new GamepadKeyTestMapping
        {
            ModelId = "G50 8K",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/G508K",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "START.png" },
                { GamepadKeyType.Home, "HOME.png" },
                { GamepadKeyType.M3, "M.png" },
                { GamepadKeyType.M4, "M.png" }
            },
            LeftJoystickCenter = new Point(0.243, 0.224),
            RightJoystickCenter = new Point(0.631, 0.435),
            JoystickRadiusRatio = 0.06
        };

        /// <summary>
        /// The G5Pro V2 and G80 TS factories carry the same button set and the same stick centres;
        /// only ModelId and the picture folder tell them apart. Both list just the thirteen buttons
        /// every model here has, from ButtonA to Home.
        /// </summary>
        public static GamepadKeyTestMapping GetG5ProV2Mapping() => new GamepadKeyTestMapping
        {
            ModelId = "G5Pro V2",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/G5ProV2",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "START.png" },
                { GamepadKeyType.Home, "HOME.png" }
            },
            LeftJoystickCenter = new Point(0.22, 0.52),
            RightJoystickCenter = new Point(0.66, 0.52),
            JoystickRadiusRatio = 0.06
        };

        /// <summary>
        /// Same data as the G5Pro V2 apart from ModelId and folder, so a change to the shared
        /// layout has to be made in both methods.
        /// </summary>
        public static GamepadKeyTestMapping GetG80TSMapping() => new GamepadKeyTestMapping
        {
            ModelId = "G80 TS",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/G80TS",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "START.png" },
                { GamepadKeyType.Home, "HOME.png" }
            },
            LeftJoystickCenter = new Point(0.22, 0.52),
            RightJoystickCenter = new Point(0.66, 0.52),
            JoystickRadiusRatio = 0.06
        };

        /// <summary>
        /// Adds FN and Turbo to the thirteen common buttons; Turbo's picture is T.png.
        /// </summary>
        public static GamepadKeyTestMapping GetG3V2Mapping() => new GamepadKeyTestMapping
        {
            ModelId = "G3V2",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/G3V2",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "START.png" },
                { GamepadKeyType.Home, "HOME.png" },
                { GamepadKeyType.Fn, "FN.png" },
                { GamepadKeyType.Turbo, "T.png" },
            },
            LeftJoystickCenter = new Point(0.244, 0.265),
            RightJoystickCenter = new Point(0.631, 0.484),
            JoystickRadiusRatio = 0.06
        };

        /// <summary>
        /// Here Start uses MENU.png instead of START.png, and FN and FN3 share FN.png. Its stick
        /// centres carry four or five decimals, such as 0.63125.
        /// </summary>
        public static GamepadKeyTestMapping GetG3Ultra8KMapping() => new GamepadKeyTestMapping
        {
            ModelId = "G3 Ultra 8K",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/G3Ultra8K",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "MENU.png" },
                { GamepadKeyType.Home, "HOME.png" },
                { GamepadKeyType.Fn, "FN.png" },
                { GamepadKeyType.FnCombo, "FN.png" },
                { GamepadKeyType.Turbo, "T.png" },
            },
            LeftJoystickCenter = new Point(0.2375, 0.3016),
            RightJoystickCenter = new Point(0.63125, 0.5393),
            JoystickRadiusRatio = 0.06
        };

        /// <summary>
        /// The G60 has only the thirteen common buttons. It is reached by the id pair 4102:8213 or
        /// by the exact name "G60".
        /// </summary>
        public static GamepadKeyTestMapping GetG60Mapping() => new GamepadKeyTestMapping
        {
            ModelId = "G60",
            ImageBasePath = "pack://application:,,,/Alnoto;component/Assets/Products/Gamepads/G60",
            ButtonImages = new Dictionary<GamepadKeyType, string>
            {
                { GamepadKeyType.A, "A.png" },
                { GamepadKeyType.B, "B.png" },
                { GamepadKeyType.X, "X.png" },
                { GamepadKeyType.Y, "Y.png" },
                { GamepadKeyType.L1, "LB.png" },
                { GamepadKeyType.R1, "RB.png" },
                { GamepadKeyType.Up, "UP.png" },
                { GamepadKeyType.Down, "DOWN.png" },
                { GamepadKeyType.Left, "LEFT.png" },
                { GamepadKeyType.Right, "RIGHT.png" },
                { GamepadKeyType.Select, "SELECT.png" },
                { GamepadKeyType.Start, "START.png" },
                { GamepadKeyType.Home, "HOME.png" }
            },
            LeftJoystickCenter = new Point(0.25, 0.291),
            RightJoystickCenter = new Point(0.633, 0.51),
            JoystickRadiusRatio = 0.06
        };

        // VID/PID 匹配
        public static GamepadKeyTestMapping GetMappingByVidPid(ushort vid, ushort pid)
        {
            // 0x1002:0x2026 (4098:8230) 或 0x3973:0x7000 -> F1
            if ((vid == 4098 && pid == 8230) || (vid == 0x3973 && pid == 0x7000)) return GetF1Mapping();
            // 0x1001:0x2017 (4097:8215) 或 0x3973:0x02 -> G50 8K
            if ((vid == 4097 && pid == 8215) || (vid == 0x3973 && pid == 0x02)) return GetG508KMapping();
            // 0x413D:0x200C (16701:8204) 或 0x1006:0x200C (4102:8204) 或 0x3973:0x7002 -> G5Pro V2
            if (((vid == 16701 || vid == 4102) && pid == 8204) || (vid == 0x3973 && pid == 0x7002)) return GetG5ProV2Mapping();
            // 0x1006:0x2015 (4102:8213) -> G60
            if (vid == 4102 && pid == 8213) return GetG60Mapping();
            // 0x1006:0x2010 (4102:8208) -> G80 TS
            if (vid == 4102 && pid == 8208) return GetG80TSMapping();
            // 0x3973:0x7006 (14707:28678) 或 0x1006:0x2028 (4102:8232) -> G3 Ultra 8K
            if ((vid == 14707 && pid == 28678) || (vid == 4102 && pid == 8232)) return GetG3Ultra8KMapping();
            // 0x1006:0x2011 (4102:8209) 或 0x3973:0x7001 -> G3 V2
            if ((vid == 4102 && pid == 8209)|| (vid == 0x3973 && pid == 0x7001)) return GetG3V2Mapping();

            // Reached when no pair above matched. Each checked pair appears only once, so each
            // pair maps to exactly one model and reordering the checks never changes the result.
            // Decimal and hex literals are plain integer comparisons of the same ushort values.
            // Callers must check for null before using the result.
            return null;
        }

        // 设备型号匹配
        public static GamepadKeyTestMapping GetMappingByDeviceMode(string deviceMode)
        {
            // Matches the exact, case-sensitive string, so "g60", or "G3 V2" with a space, returns
            // null. A null deviceMode also falls to the discard arm and returns null rather than
            // throwing.
            return deviceMode switch
            {
                "F1" => GetF1Mapping(),
                "G3V2" => GetG3V2Mapping(),
                "G3 Ultra 8K" => GetG3Ultra8KMapping(),
                "G50 8K" => GetG508KMapping(),
                "G5Pro V2" => GetG5ProV2Mapping(),
                "G60" => GetG60Mapping(),
                "G80 TS" => GetG80TSMapping(),
                _ => null
            };
        }
    }
}
