namespace Alnoto.Infrastructure.Attributes.Gamepads
{
    /// <summary>
    /// 手柄的功能点
    /// </summary>
    public enum GamepadFuncKind : byte
    {
        //通过 0x01 自定义按键设置的结果状态（即 获取开始设置有线自定义按键状态）、
        //通过 0x02 灯光设置的结果状态（即 获取开始设置有线灯光状态）
        //通过 0x03 设置无线同传经过接收器转发的消息通知
        //通过 0x04 驱动层获取到的设备版本号

        /// <summary>
        /// 获取版本号（没有数据）
        /// </summary>
        GetVersion = 4,
        /// <summary>
        /// 获取设备电池电量
        /// </summary>
        DeviceBattery = 5,
        /// <summary>
        /// 获取设备心跳状态
        /// </summary>
        DeviceHeartbeat = 6,
        /// <summary>
        /// 获取设备轮询率
        /// </summary>
        DevicePolling = 7,
        /// <summary>
        /// 获取设备特征
        /// </summary>
        DeviceFeature = 8,
        /// <summary>
        /// 校准连发前的状态（即 切换为自定义按键）
        /// </summary>
        BeforeKeyChange = 9,

        /// <summary>
        /// 校准连发后的状态（即 切换为官方标准按键）
        /// </summary>
        AfterKeyChange = 10,
        /// <summary>
        /// 设置自定义按键 （该接口暂时没有启用）
        /// </summary>
        WriteChangeKey = 11,

        /// <summary>
        /// 获取设备的摇杆
        /// </summary>
        DeviceRocker = 12,
        /// <summary>
        /// 设置设备摇杆的配置项
        /// </summary>
        WriteRocker = 13,

        /// <summary>
        /// 获取设备的扳机
        /// </summary>
        DeviceTrigger = 14,
        /// <summary>
        /// 设置设备扳机的配置项
        /// </summary>
        WriteTrigger = 15,

        /// <summary>
        /// 获取设备支持连发的按键
        /// </summary>
        SupportTurbo = 16,
        /// <summary>
        /// 获取设备目前连发的按键
        /// </summary>
        CurrentTurbo = 17,
        /// <summary>
        /// 设置设备连发
        /// </summary>
        WriteTurbo = 18,

        /// <summary>
        /// 获取设备的马达
        /// </summary>
        DeviceMotor = 19,
        /// <summary>
        /// 设置设备马达的配置项
        /// </summary>
        WriteMotor = 20,

        /// <summary>
        /// 获取设备的灯光
        /// </summary>
        DeviceLamplight = 21,
        /// <summary>
        /// 设置设备灯光的配置项
        /// </summary>
        WriteLamplight = 22,

        /// <summary>
        /// 传感器校准（获取陀螺仪 X 基准值）
        /// </summary>
        SensorCalibrationKey = 23,
        /// <summary>
        /// 进入陀螺仪校准模式
        /// </summary>
        EnterSensorCalibration = 24,

        /// <summary>
        /// 生产工厂指令-》进入到测试模式
        /// </summary>
        EnterTestMode = 25,
        /// <summary>
        /// 生产工厂指令-》退出测试模式
        /// </summary>
        ExitTestMode = 26,
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        ResetFactory = 27,


        /// <summary>
        /// 获取自定义数据
        /// </summary>
        CustomData = 28,
        /// <summary>
        /// 设置自定义数据
        /// </summary>
        WriteCustomData = 29,

        /// <summary>
        /// 获取支持的宏的数量
        /// </summary>
        GetDeviceSupportMacroList = 30,
        /// <summary>
        /// 获取支持宏的步骤的数量
        /// </summary>
        GetDeviceSupportStepList = 31,
        /// <summary>
        /// 获取宏序号为 0 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM1 = 32,
        /// <summary>
        /// 获取宏序号为 1 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM2 = 33,
        /// <summary>
        /// 获取宏序号为 2 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM3 = 34,
        /// <summary>
        /// 获取宏序号为 3 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM4 = 35,
        /// <summary>
        /// 获取宏序号为 4 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM5= 36,
        /// <summary>
        /// 获取宏序号为 5 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM6 = 37,
        /// <summary>
        /// 获取宏序号为 6 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM7 = 38,
        /// <summary>
        /// 获取宏序号为 7 的宏的步骤配置数据
        /// </summary>
        GetDeviceMacroDataM8 = 39,
        /// <summary>
        /// 设置宏序号的数据
        /// </summary>
        WriteDeviceMacroData = 40,
    }
}
