using Alnoto.Storage.Contracts.Configs;
using System;

namespace Alnoto.Storage.Domain.Configs
{
    /// <summary>
    /// 配置实体
    /// </summary>
    public class Config : Entity
    {
        /// <summary>
        /// 配置名称
        /// </summary>
        public string ConfigName { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceModel { get; set; }

        /// <summary>
        /// 配置种类
        /// 游戏、键盘、鼠标、手柄
        /// </summary>
        public ConfigKind ConfigKind { get; set; }

        /// <summary>
        /// 是否是默认配置
        /// </summary>
        public bool IsDefault {  get; set; }

        /// <summary>
        /// 是否被选中为当前配置
        /// </summary>
        public bool IsSelected {  get; set; }

        /// <summary>
        /// 游戏数量
        /// </summary>
        public int GameCount { get; set; }

        // ===== 云端同步相关字段 =====

        /// <summary>
        /// 创建时间
        /// </summary>
        public new DateTime? CreationTime { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public new DateTime? LastModificationTime { get; set; }

        /// <summary>
        /// 云端同步时间
        /// </summary>
        public DateTime? CloudSyncTime { get; set; }

        /// <summary>
        /// 云端版本标识（用于冲突检测）
        /// </summary>
        public DateTime? CloudVersion { get; set; }

        /// <summary>
        /// 是否需要云端同步
        /// </summary>
        public bool NeedCloudSync { get; set; }

        /// <summary>
        /// 配置来源：Local 本地 / Cloud 云端
        /// </summary>
        public ConfigSource Source { get; set; }
    }
}
