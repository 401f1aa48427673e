namespace Alnoto.Storage.Domain.Mouses
{
    /// <summary>
    /// 鼠标功能实体
    /// </summary>
    public class MouseFunc : Entity
    {
        /// <summary>
        /// 鼠标按键
        /// </summary>
        public byte MouseButton {  get; set; }

        /// <summary>
        /// 功能类型
        /// </summary>
        public byte FuncType {  get; set; }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public string Data { get; set; }
    }
}
