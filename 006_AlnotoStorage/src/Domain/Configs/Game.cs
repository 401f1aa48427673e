using System;

namespace Alnoto.Storage.Domain.Configs
{
    /// <summary>
    /// 游戏实体
    /// </summary>
    public class Game : Entity
    {
        /// <summary>
        /// 配置Id
        /// </summary>
        public Guid ConfigId {  get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 游戏路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 游戏名称
        /// </summary>
        public string Name { get; set; }
    }
}
