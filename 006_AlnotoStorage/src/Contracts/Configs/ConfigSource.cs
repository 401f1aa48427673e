namespace Alnoto.Storage.Contracts.Configs
{
    /// <summary>
    /// 配置来源
    /// </summary>
    public enum ConfigSource
    {
        /// <summary>
        /// 本地配置文件
        /// </summary>
        Local = 0,

        /// <summary>
        /// 云端配置文件
        /// </summary>
        Cloud = 1,

        /// <summary>
        /// 硬件配置文件
        /// </summary>
        Hardware = 2
    }
}
