namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备摇杆扳机的左右数据
    /// </summary>
    public struct DeviceRockerTriggerStruct
    {
        /// <summary>
        /// 左边数据
        /// </summary>
        public RockerTriggerDataStruct left;

        /// <summary>
        /// 右边数据
        /// </summary>
        public RockerTriggerDataStruct right;
    }
}
