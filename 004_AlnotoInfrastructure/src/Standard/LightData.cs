using System;

namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    ///  灯光数据
    /// </summary>
    public struct LightData
    {
        #region Keyboard
        /// <summary>
        /// 模式 0炫彩模式(跳动), 1炫彩模式(流动), 2炫彩模式(波浪), 3炫彩模式(渐变), 4炫彩模式(飞扬),
        /// 5音灯模式, 6动态光谱, 7炫彩模式(梦幻), 8围屏光谱, 9光谱模式, 10霓虹模式, 11炫彩模式(水波),
        /// 12炫彩模式(荧光), 13炫彩模式(星空), 14炫彩模式(玩家), 15全彩模式(幻彩), 16全彩模式(自定义),
        /// 17灯效模式(航海王路飞),18灯效模式(火影忍者)
        /// </summary>
        public int Mode;

        /// <summary>
        /// 亮度 1~4
        /// </summary>
        public int Brightness;

        /// <summary>
        /// 速度 1~5
        /// </summary>
        public int Speed;

        /// <summary>
        /// 灯光颜色 0为灯光流动 颜色全亮 非0为单个颜色
        /// </summary>
        public int ColorFull;

        /// <summary>
        /// 灯光颜色
        /// </summary>
        public UInt32 ColorLight;

        /// <summary>
        /// 是否为游戏模式 0或者1
        /// </summary>
        public int IsGameMode;

        /// <summary>
        /// 游戏玩家序号 1~4 2/3/4需外置模块支持
        /// </summary>
        public int GameIndex;

        /// <summary>
        /// 上报间隔 单位：ms范围 5~100ms 默认5ms
        /// </summary>
        public int TapTime;

        /// <summary>
        ///键盘休眠时间 单位：分钟 范围 1~30分钟 默认管理端保留休眠时间(5/10/20)
        /// </summary>
        public int SleepTime;

        /// <summary>
        /// 键盘防抖时间 单位: ms, 范围:0~30ms, 默认10ms 7代默认 0
        /// </summary>
        public int Debounce;
        #endregion
    }
}
