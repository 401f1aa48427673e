namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备灯光结构
    /// </summary>
    public struct DeviceLampLightStruct
    {
        /// <summary>
        /// 设备灯光数据
        /// </summary>
        public LampLightStruct lampLight0;

        /// <summary>
        /// 设备灯光数据
        /// </summary>
        public LampLightStruct lampLight1;

        /// <summary>
        /// 设备灯光数据
        /// </summary>
        public LampLightStruct lampLight2;

        /// <summary>
        /// 设备灯光数据
        /// </summary>
        public LampLightStruct lampLight3;

        /// <summary>
        /// 设备灯光数量
        /// </summary>
        public int lampLightNumber;
    }
}
