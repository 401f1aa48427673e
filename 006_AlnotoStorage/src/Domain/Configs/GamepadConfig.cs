/*
 * Holds every gamepad setting for one config and one device as a single flat record.
 * GamepadConfigStorageService saves and loads it as one document through the generic storage base.
 * ConfigId links the record to its Config, and DeviceId links it to the device. A fresh object
 * keeps its initializers: the six M-key mappings start at 11, 12, 93, 94, 93 and 94, and all other
 * ints start at 0. The Tuple<double, double> curve points start as null, so code reading a new
 * record must handle null points. The setters accept any value, so ranges noted in member
 * comments, such as 0 to 25 for KeyDebounceMs and 0 to 5 for RockerDebounce, are not checked here.
 */
using Alnoto.Storage.Contracts.Configs;
using System;

namespace Alnoto.Storage.Domain.Configs
{
    /// <summary>
    /// 手柄设备配置
    /// </summary>
    public class GamepadConfig : Entity
    {
        /// <summary>
        /// 配置文件Id
        /// </summary>
        public Guid ConfigId { get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 设备ID同步
        /// </summary>
        public Guid? CloudDeviceConfigId { get; set; }
        /// <summary>
        /// 左扳机
        /// </summary>
        public int GamepadKeyLT { get; set; }
        /// <summary>
        /// 左后背键
        /// </summary>
        public int GamepadKeyLB { get; set; }
        /// <summary>
        /// 左摇杆按键
        /// </summary>
        public int GamepadKeyL3 { get; set; }
        /// <summary>
        /// 十字上键
        /// </summary>
        public int GamepadKeyUp { get; set; }
        /// <summary>
        /// 十字左键
        /// </summary>
        public int GamepadKeyLeft { get; set; }
        /// <summary>
        /// 十字右键
        /// </summary>
        public int GamepadKeyRight { get; set; }
        /// <summary>
        /// 十字下键
        /// </summary>
        public int GamepadKeyDown { get; set; }
        /// <summary>
        /// 缩放键
        /// </summary>
        public int GamepadKeyMinus { get; set; }
        /// <summary>
        /// 选择键
        /// </summary>
        public int GamepadKeySelect { get; set; }
        /// <summary>
        /// 主页键
        /// </summary>
        public int GamepadKeyHome { get; set; }
        /// <summary>
        /// 状态键
        /// </summary>
        public int GamepadKeyStart { get; set; }
        /// <summary>
        /// 方框键
        /// </summary>
        public int GamepadKeyPlus { get; set; }
        /// <summary>
        /// 右触发器
        /// </summary>
        public int GamepadKeyRT { get; set; }
        /// <summary>
        /// 右后背键
        /// </summary>
        public int GamepadKeyRB { get; set; }
        /// <summary>
        /// 右摇杆按键
        /// </summary>
        public int GamepadKeyR3 { get; set; }
        /// <summary>
        /// 三角键
        /// </summary>
        public int GamepadKeyY { get; set; }
        /// <summary>
        /// 小圆键
        /// </summary>
        public int GamepadKeyB { get; set; }
        /// <summary>
        /// X键
        /// </summary>
        public int GamepadKeyX { get; set; }
        /// <summary>
        /// A键
        /// </summary>
        public int GamepadKeyA { get; set; }
        /// <summary>
        /// 辅助键1
        /// </summary>
        public int GamepadKeyM1 { get; set; } = 11;
        /// <summary>
        /// 辅助键2
        /// </summary>
        public int GamepadKeyM2 { get; set; } = 12;
        /// <summary>
        /// 辅助键3
        /// </summary>
        public int GamepadKeyM3 { get; set; } = 93;
        /// <summary>
        /// 辅助键4
        /// </summary>
        public int GamepadKeyM4 { get; set; } = 94;
        /// <summary>
        /// 辅助键L
        /// </summary>
        public int GamepadKeyML { get; set; } = 93;
        /// <summary>
        /// 辅助键R
        /// </summary>
        public int GamepadKeyMR { get; set; } = 94;
        /// <summary>
        /// 左摇杆上方向
        /// </summary>
        public int GamepadKeyL3D_UP { get; set; }
        /// <summary>
        /// 左摇杆下方向
        /// </summary>
        public int GamepadKeyL3D_DOWN { get; set; }
        /// <summary>
        /// 左摇杆左方向
        /// </summary>
        public int GamepadKeyL3D_LEFT { get; set; }
        /// <summary>
        /// 左摇杆右方向
        /// </summary>
        public int GamepadKeyL3D_RIGHT { get; set; }
        /// <summary>
        /// 右摇杆上方向
        /// </summary>
        public int GamepadKeyR3D_UP { get; set; }
        /// <summary>
        /// 右摇杆下方向
        /// </summary>
        public int GamepadKeyR3D_DOWN { get; set; }
        /// <summary>
        /// 右摇杆左方向
        /// </summary>
        public int GamepadKeyR3D_LEFT { get; set; }
        /// <summary>
        /// 右摇杆右方向
        /// </summary>
        public int GamepadKeyR3D_RIGHT { get; set; }
        /// <summary>
        /// A键功能值
        /// </summary>
        public int FuncA { get; set; }
        /// <summary>
        /// B键功能值
        /// </summary>
        public int FuncB { get; set; }
        /// <summary>
        /// X键功能值
        /// </summary>
        public int FuncX { get; set; }
        /// <summary>
        /// Y键功能值
        /// </summary>
        public int FuncY { get; set; }
        /// <summary>
        /// LB键功能值
        /// </summary>
        public int FuncLB { get; set; }
        /// <summary>
        /// RB键功能值
        /// </summary>
        public int FuncRB { get; set; }
        /// <summary>
        /// LT键功能值
        /// </summary>
        public int FuncLT { get; set; }
        /// <summary>
        /// RT键功能值
        /// </summary>
        public int FuncRT { get; set; }
        /// <summary>
        /// 十字下键功能值
        /// </summary>
        public int FuncDown { get; set; }
        /// <summary>
        /// 十字上键功能值
        /// </summary>
        public int FuncUp { get; set; }
        /// <summary>
        /// 十字右键功能值
        /// </summary>
        public int FuncRight { get; set; }
        /// <summary>
        /// 十字左键功能值
        /// </summary>
        public int FuncLeft { get; set; }
        /// <summary>
        /// L3键功能值
        /// </summary>
        public int FuncL3 { get; set; }
        /// <summary>
        /// R3键功能值
        /// </summary>
        public int FuncR3 { get; set; }
        /// <summary>
        /// Minus键功能值
        /// </summary>
        public int FuncMinus { get; set; }
        /// <summary>
        /// Select键功能值
        /// </summary>
        public int FuncSelect { get; set; }
        /// <summary>
        /// Start键功能值
        /// </summary>
        public int FuncStart { get; set; }
        /// <summary>
        /// Plus键功能值
        /// </summary>
        public int FuncPlus { get; set; }
        /// <summary>
        /// M1键功能值
        /// </summary>
        public int FuncM1 { get; set; }
        /// <summary>
        /// M2键功能值
        /// </summary>
        public int FuncM2 { get; set; }
        /// <summary>
        /// M3键功能值
        /// </summary>
        public int FuncM3 { get; set; }
        /// <summary>
        /// M4键功能值
        /// </summary>
        public int FuncM4 { get; set; }
        /// <summary>
        /// ML键功能值
        /// </summary>
        public int FuncML { get; set; }
        /// <summary>
        /// MR键功能值
        /// </summary>
        public int FuncMR { get; set; }
        /// <summary>
        /// 宏1
        /// </summary>
        public Guid MacroM1 { get; set; } = Guid.Empty;
        /// <summary>
        /// 宏2
        /// </summary>
        public Guid MacroM2 { get; set; } = Guid.Empty;
        /// <summary>
        /// 宏3
        /// </summary>
        public Guid MacroM3 { get; set; } = Guid.Empty;
        /// <summary>
        /// 宏4
        /// </summary>
        public Guid MacroM4 { get; set; } = Guid.Empty;
        /// <summary>
        /// 宏L
        /// </summary>
        public Guid MacroML { get; set; } = Guid.Empty;
        /// <summary>
        /// 宏R
        /// </summary>
        public Guid MacroMR { get; set; } = Guid.Empty;

        /// <summary>
        /// 游标类型
        /// </summary>
        public int RockerCursorType { get; set; }

        /// <summary>
        /// 触发时间间隔
        /// ACetRockerKeyDebounceTime
        /// 范围：0~25
        /// </summary>
        public int KeyDebounceMs { get; set; }

        /// <summary>
        /// 摇杆回报率
        /// </summary>
        public int RockerReturnRate { get; set; }

        /// <summary>
        /// 摇杆分辨率
        /// </summary>
        public int RockerResolution { get; set; }

        /// <summary>
        /// 摇杆互换开关
        /// ACetRockerExchange
        /// </summary>
        public bool RockerExchange { get; set; }

        /// <summary>
        /// 高级设定
        /// </summary>
        public bool RockerAdvanced { get; set; }

        /// <summary>
        /// 消抖值（范围：0~5）
        /// </summary>
        public int RockerDebounce { get; set; }

        /// <summary>
        /// 左摇杆灵敏度
        /// </summary>
        public int LeftRockerSensitivityValue { get; set; }

        /// <summary>
        /// 死区吸附强度
        /// </summary>
        public int LeftRockerAdsorptionStrength { get; set; }

        /// <summary>
        /// 外圆直径
        /// </summary>
        public int LeftRockerOuterDiameter { get; set; }

        /// <summary>
        /// 中
        /// </summary>
        public double LeftRockerMiddle { get; set; }

        /// <summary>
        /// 边
        /// </summary>
        public double LeftRockerEdge { get; set; }

        /// <summary>
        /// 反转X
        /// </summary>
        public bool LeftRockerReverseX { get; set; }

        /// <summary>
        /// 反转Y
        /// </summary>
        public bool LeftRockerReverseY { get; set; }

        /// <summary>
        /// p1
        /// </summary>
        public Tuple<double, double> LeftRockerSensitivityP1 { get; set; }

        /// <summary>
        /// p2
        /// </summary>
        public Tuple<double, double> LeftRockerSensitivityP2 { get; set; }

        /// <summary>
        /// p3
        /// </summary>
        public Tuple<double, double> LeftRockerSensitivityP3 { get; set; }

        /// <summary>
        /// p4
        /// </summary>
        public Tuple<double, double> LeftRockerSensitivityP4 { get; set; }

        /// <summary>
        /// 灵敏度曲线
        /// </summary>
        public int LeftRockerSensitivityCurve { get; set; }


        /// <summary>
        /// 右摇杆灵敏度
        /// </summary>
        public int RightRockerSensitivityValue { get; set; }

        /// <summary>
        /// 死区吸附强度
        /// </summary>
        public int RightRockerAdsorptionStrength { get; set; }

        /// <summary>
        /// 外圆直径
        /// </summary>
        public int RightRockerOuterDiameter { get; set; }

        /// <summary>
        /// 中
        /// </summary>
        public double RightRockerMiddle { get; set; }

        /// <summary>
        /// 边
        /// </summary>
        public double RightRockerEdge { get; set; }

        /// <summary>
        /// 反转X
        /// </summary>
        public bool RightRockerReverseX { get; set; }

        /// <summary>
        /// 反转Y
        /// </summary>
        public bool RightRockerReverseY { get; set; }

        /// <summary>
        /// p1
        /// </summary>
        public Tuple<double, double> RightRockerSensitivityP1 { get; set; }

        /// <summary>
        /// p2
        /// </summary>
        public Tuple<double, double> RightRockerSensitivityP2 { get; set; }

        /// <summary>
        /// p3
        /// </summary>
        public Tuple<double, double> RightRockerSensitivityP3 { get; set; }

        /// <summary>
        /// p4
        /// </summary>
        public Tuple<double, double> RightRockerSensitivityP4 { get; set; }

        /// <summary>
        /// 灵敏度曲线
        /// </summary>
        public int RightRockerSensitivityCurve { get; set; }

        /// <summary>
        /// 左扳机灵敏度
        /// </summary>
        public double LeftTriggerCalibratedValue { get; set; }

        /// <summary>
        /// 左扳机原始值
        /// </summary>
        public double LeftTriggerRawValue { get; set; }

        /// <summary>
        /// 左扳机中
        /// </summary>
        public double LeftTriggerMiddle { get; set; }

        /// <summary>
        /// 左扳机边
        /// </summary>
        public double LeftTriggerEdge { get; set; }

        /// <summary>
        /// 左P1
        /// </summary>
        public Tuple<double, double> LeftTriggerSensitivityP1 { get; set; }

        /// <summary>
        /// 左P2
        /// </summary>
        public Tuple<double, double> LeftTriggerSensitivityP2 { get; set; }

        /// <summary>
        /// 左灵敏度曲线
        /// </summary>
        public int LeftTriggerSensitivityCurve { get; set; }

        /// <summary>
        /// 右扳机灵敏度
        /// </summary>
        public double RightTriggerCalibratedValue { get; set; }

        /// <summary>
        /// 右扳机原始值
        /// </summary>
        public double RightTriggerRawValue { get; set; }

        /// <summary>
        /// 右扳机中
        /// </summary>
        public double RightTriggerMiddle { get; set; }

        /// <summary>
        /// 右扳机边
        /// </summary>
        public double RightTriggerEdge { get; set; }

        /// <summary>
        /// 右P1
        /// </summary>
        public Tuple<double, double> RightTriggerSensitivityP1 { get; set; }

        /// <summary>
        /// 右P2
        /// </summary>
        public Tuple<double, double> RightTriggerSensitivityP2 { get; set; }

        /// <summary>
        /// 右灵敏度曲线
        /// </summary>
        public int RightTriggerSensitivityCurve { get; set; }

        /// <summary>
        /// 扳机互换开关
        /// ACetTriggerExchange
        /// </summary>
        public bool TriggerExchange { get; set; }

        /// <summary>
        /// 连发LB键是否开启
        /// </summary>
        public int TurboLB { get; set; }

        /// <summary>
        /// 连发RB键是否开启
        /// </summary>
        public int TurboRB { get; set; }

        /// <summary>
        /// 连发LT键是否开启
        /// </summary>
        public int TurboLT { get; set; }

        /// <summary>
        /// 连发RT键是否开启
        /// </summary>
        public int TurboRT { get; set; }

        /// <summary>
        /// 连发A键是否开启
        /// </summary>
        public int TurboA { get; set; }

        /// <summary>
        /// 连发B键是否开启
        /// </summary>
        public int TurboB { get; set; }

        /// <summary>
        /// 连发X键是否开启
        /// </summary>
        public int TurboX { get; set; }

        /// <summary>
        /// 连发Y键是否开启
        /// </summary>
        public int TurboY { get; set; }

        /// <summary>
        /// 连发十字上键是否开启
        /// </summary>
        public int TurboUp { get; set; }

        /// <summary>
        /// 连发十字下键是否开启
        /// </summary>
        public int TurboDown { get; set; }

        /// <summary>
        /// 连发十字左键是否开启
        /// </summary>
        public int TurboLeft { get; set; }

        /// <summary>
        /// 连发十字右键是否开启
        /// </summary>
        public int TurboRight { get; set; }

        /// <summary>
        /// 连发级别
        /// </summary>
        public int TurboLevel { get; set; }

        /// <summary>
        /// This is an int kept next to TurboLevel. It has no initializer, so it starts at 0, and it
        /// is stored with the rest of the record.
        /// </summary>
        public int TurboRate { get; set; }

        /// <summary>
        /// 连发M1
        /// </summary>
        public int TurboM1 { get; set; }

        /// <summary>
        /// 连发M2
        /// </summary>
        public int TurboM2 { get; set; }

        /// <summary>
        /// 连发M3
        /// </summary>
        public int TurboM3 { get; set; }

        /// <summary>
        /// 连发M4
        /// </summary>
        public int TurboM4 { get; set; }

        /// <summary>
        /// 连发ML
        /// </summary>
        public int TurboML { get; set; }

        /// <summary>
        /// 连发MR
        /// </summary>
        public int TurboMR { get; set; }

        /// <summary>
        /// 单位为：分钟
        /// 定义：自动关机选中项
        /// </summary>
        public int AutoShutdownMinutes { get; set; }


        /// <summary>
        /// 左振动电机马达级别
        /// </summary>
        public int LeftMotorLevel { get; set; }

        /// <summary>
        /// 右振动电机马达级别
        /// </summary>
        public int RightMotorLevel { get; set; }

        /// <summary>
        /// 快速触发器模式选中索引
        /// </summary>
        public int MotorGripMode { get; set; }

        /// <summary>
        /// 扳机震动模式选中项
        /// </summary>
        public int MotorTriggerMode { get; set; }

        /// <summary>
        /// 灯光数量
        /// </summary>
        public int LightCount { get; set; }

        /// <summary>
        /// 颜色
        /// </summary>
        public string LightColor { get; set; }

        /// <summary>
        /// 亮度
        /// </summary>
        public int LightBrightness { get; set; }

        /// <summary>
        /// 变幻速度
        /// </summary>
        public int LightBreath { get; set; }

        /// <summary>
        /// 灯光模式索引
        /// </summary>
        public int LightModeIndex { get; set; }

        /// <summary>
        /// 体感开关
        /// </summary>
        public bool OpenSensor { get; set; }

        /// <summary>
        /// 体感触发方式
        /// </summary>
        public int SensorTriggerType { get; set; }

        /// <summary>
        /// 陀螺仪死区值
        /// </summary>
        public int SensorDeadZoneValue { get; set; }

        /// <summary>
        /// 陀螺仪灵敏度
        /// </summary>
        public int SensorSensitivityValue { get; set; }

        /// <summary>
        /// 映射类型
        /// </summary>
        public int SensorMapType { get; set; }

        /// <summary>
        /// 体感触发按键
        /// </summary>
        public int SensorTriggerKey { get; set; }

        /// <summary>
        /// 灵敏度X
        /// </summary>
        public int SensorSensitivityX { get; set; }

        /// <summary>
        /// 灵敏度Y
        /// </summary>
        public int SensorSensitivityY { get; set; }

        /// <summary>
        /// p1
        /// </summary>
        public Tuple<double, double> SensorSensitivityP1 { get; set; }

        /// <summary>
        /// p2
        /// </summary>
        public Tuple<double, double> SensorSensitivityP2 { get; set; }

        /// <summary>
        /// 灵敏度曲线
        /// </summary>
        public int SensorSensitivityCurve { get; set; }

        // ===== 硬件版本优先同步相关字段 =====

        /// <summary>
        /// 硬件同步时间（手柄特有：优先硬件）
        /// </summary>
        public DateTime? HardwareSyncTime { get; set; }

        /// <summary>
        /// 硬件版本哈希
        /// </summary>
        public string HardwareVersionHash { get; set; }

        /// <summary>
        /// 是否需要同步到硬件
        /// </summary>
        public bool NeedHardwareSync { get; set; }
    }
}
