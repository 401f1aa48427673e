/*
 * Flat record of int fields: numbered groups for rock, trigger, motor, lamplight and macro,
 * followed by four isHas flags. A C# struct with no StructLayout attribute is laid out
 * sequentially, so the declared field order is the memory order any marshalled copy uses.
 */
namespace Alnoto.Infrastructure.Standard
{
    /// <summary>
    /// 设备功能特性
    /// </summary>
    public struct DeviceFeatureStruct
    {
        /// <summary>
        /// Each group is a run of separate fields numbered from 0 rather than an array, so a
        /// group's size is fixed by how many fields are declared.
        /// </summary>
        public int rock0;
        public int rock1;
        public int rock2;

        public int trigger0;
        public int trigger1;
        public int trigger2;

        public int motor0;
        public int motor1;
        public int motor2;
        public int motor3;
        public int motor4;

        public int lamplight0;
        public int lamplight1;
        public int lamplight2;
        public int lamplight3;
        public int lamplight4;

        public int macro0;
        public int macro1;
        public int macro2;
        public int macro3;
        public int macro4;
        public int macro5;
        public int macro6;
        public int macro7;
        public int macro8;

        /// <summary>
        /// 是否支持改按
        /// </summary>
        public int isHasChangeKey;

        /// <summary>
        /// 是否支持传感器
        /// </summary>
        public int isHasSensor;

        /// <summary>
        /// 是否支持OTA
        /// </summary>
        public int isHasOta;

        /// <summary>
        /// 是否支持连发
        /// </summary>
        public int isHasTurbo;
    }
}
