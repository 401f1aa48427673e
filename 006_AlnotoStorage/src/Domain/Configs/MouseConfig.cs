using System;

namespace Alnoto.Storage.Domain.Configs
{
    /// <summary>
    /// 鼠标配置结构
    /// </summary>
    public class MouseConfig : Entity
    {
        /// <summary>
        /// 配置ID（主键）
        /// </summary>
        public Guid ConfigId { get; set; }

        /// <summary>
        /// 设备ID（索引）
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 云端配置ID（可为空）
        /// </summary>
        public Guid? CloudDeviceConfigId { get; set; }

        /// <summary>
        /// 左键动作（idx_0）
        /// </summary>
        public int LeftAction { get; set; }

        /// <summary>
        /// 右键动作（idx_1）
        /// </summary>
        public int RightAction { get; set; }

        /// <summary>
        /// 中键动作（idx_2）
        /// </summary>
        public int MiddleAction { get; set; }

        /// <summary>
        /// 前进键动作（idx_3）
        /// </summary>
        public int ForwardAction { get; set; }

        /// <summary>
        /// 后退键动作（idx_4）
        /// </summary>
        public int BackwardAction { get; set; }

        /// <summary>
        /// 左键动作数据
        /// </summary>
        public string LeftData { get; set; }

        /// <summary>
        /// 右键动作数据
        /// </summary>
        public string RightData { get; set; }

        /// <summary>
        /// 中键动作数据
        /// </summary>
        public string MiddleData { get; set; }

        /// <summary>
        /// 前进键动作数据
        /// </summary>
        public string ForwardData { get; set; }

        /// <summary>
        /// 后退键动作数据
        /// </summary>
        public string BackwardData { get; set; }

        /// <summary>
        /// 映射方式（混合手）
        /// </summary>
        public bool HandSwitched { get; set; }

        /// <summary>
        /// DPI索引（0-7）
        /// </summary>
        public int DpiIndex { get; set; }

        /// <summary>
        /// DPI分档数
        /// </summary>
        public int DpiLevelCount { get; set; } = 7;

        /// <summary>
        /// DPI透传值（X，逗号分隔）
        /// </summary>
        public string DpiValues { get; set; }

        /// <summary>
        /// DPI透传值（Y，逗号分隔）
        /// </summary>
        public string DpiYValues { get; set; }

        /// <summary>
        /// 是否开启XY双向DPI
        /// </summary>
        public bool IsXyDpiEnabled { get; set; }

        /// <summary>
        /// DPI颜色透传值（逗号分隔）
        /// </summary>
        public string DpiColors { get; set; }

        /// <summary>
        /// 回报率索引（0:125 1:250 2:500 3:1000 4:2000 5:4000 6:8000）
        /// </summary>
        public int PollingRateIndex { get; set; }

        /// <summary>
        /// 防抖索引（0-5）
        /// </summary>
        public int DebounceTimeIndex { get; set; }

        /// <summary>
        /// 静默高度索引（0-N）
        /// </summary>
        public int LodIndex { get; set; }

        /// <summary>
        /// 同步模式（0过0 1过300 2玻璃 3贴地）
        /// </summary>
        public int MotionSyncIndex { get; set; }

        /// <summary>
        /// 玻璃模式（0-2）
        /// </summary>
        public int GlassModeIndex { get; set; } = 1;

        /// <summary>
        /// 涟漪控制
        /// </summary>
        public int RippleControlIndex { get; set; }

        /// <summary>
        /// 角度贴线
        /// </summary>
        public int AngleSnappingIndex { get; set; }

        /// <summary>
        /// 竞技模式
        /// </summary>
        public int CompetitionModeIndex { get; set; } = 1;

        /// <summary>
        /// 鼠标模式
        /// </summary>
        public int MouseModeIndex { get; set; }

        /// <summary>
        /// 竞技模式按键（0左键 1右键）
        /// </summary>
        public int CompetitionModeKeyType { get; set; }

        /// <summary>
        /// 角度配置
        /// </summary>
        public int AngleConfigIndex { get; set; } = 1;

        /// <summary>
        /// 角度值
        /// </summary>
        public int AngleConfigValue { get; set; }

        /// <summary>
        /// 电量状态灯（0关闭 1常亮）
        /// </summary>
        public int BatteryLedIndex { get; set; }

        /// <summary>
        /// 硬件同步时间
        /// </summary>
        public DateTime? HardwareSyncTime { get; set; }

        /// <summary>
        /// 硬件版本哈希（用于判断本地与硬件配置一致性）
        /// </summary>
        public string HardwareVersionHash { get; set; }

        /// <summary>
        /// 是否需要同步到硬件
        /// </summary>
        public bool NeedHardwareSync { get; set; }
    }
}
