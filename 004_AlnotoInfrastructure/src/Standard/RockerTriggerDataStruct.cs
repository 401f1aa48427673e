namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 摇杆和扳机的数据
    /// </summary>
    public struct RockerTriggerDataStruct
    {
        #region 摇杆数据
        /// <summary>
        /// 摇杆的中点死区
        /// </summary>
        public int MidpointDeadZone;

        /// <summary>
        /// 摇杆的边缘死区
        /// </summary>
        public int EdgeDeadZone;

        /// <summary>
        /// 摇杆中点外扩的左上角坐标的 x 坐标值
        /// </summary>
        public int X1;

        /// <summary>
        /// 摇杆中点外扩的左上角坐标的 y 坐标值
        /// </summary>
        public int Y1;

        /// <summary>
        /// 摇杆中点外扩的右下角坐标的 x 坐标值
        /// </summary>
        public int X2;

        /// <summary>
        /// 摇杆中点外扩的右下角坐标的 y 坐标值
        /// </summary>
        public int Y2;

        /// <summary>
        /// 横轴是否反向
        /// </summary>
        public int XReverse;

        /// <summary>
        /// 纵轴是否反向
        /// </summary>
        public int YReverse;
        #endregion

        #region 扳机数据
        /// <summary>
        /// 扳机的交换方向
        /// </summary>
        public int Exchange;
        #endregion
    }
}
