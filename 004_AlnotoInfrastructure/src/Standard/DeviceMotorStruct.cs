namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备马达
    /// </summary>
    public struct DeviceMotorStruct
    {
        /// <summary>
        /// 马达强度数值 （摇杆)
        /// </summary>
        public int motor0;

        /// <summary>
        /// 马达强度数值 （扳机)
        /// </summary>
        public int motor1;

        /// <summary>
        /// 马达强度数值 （摇杆)
        /// </summary>
        public int motor2;

        /// <summary>
        /// 马达强度数值 （扳机)
        /// </summary>
        public int motor3;

        /// <summary>
        /// 自动关闭时间
        /// </summary>
        public int autoShutdownTime;
    }
}
