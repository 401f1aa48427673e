/*
 * Contract for saving, listing and removing user and device configurations, each call answering
 * with the server's code/msg/data envelope; removals carry no typed payload, hence object. Both
 * device list filters are optional, and in the implementation null, Guid.Empty or an empty string
 * means that filter is not sent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;

namespace Alnoto.HttpApi.Contracts.Configs;

public interface IConfigApiService
{
    /// <summary>
    /// 上传用户配置
    /// </summary>
    Task<ResultDto<UserConfigDto>> UploadUserConfigAsync(UploadUserConfigInput input);
    
    /// <summary>
    /// 获取用户配置列表
    /// </summary>
    Task<ResultDto<List<UserConfigDto>>> GetUserConfigsAsync();
    
    /// <summary>
    /// 移除用户配置
    /// </summary>
    Task<ResultDto<object>> RemoveUserConfigAsync(RemoveUserConfigInput input);

    /// <summary>
    /// 上传设备配置
    /// </summary>
    Task<ResultDto<DeviceConfigDto>> UploadDeviceConfigAsync(UploadDeviceConfigInput input);
    
    /// <summary>
    /// 获取设备配置列表
    /// </summary>
    Task<ResultDto<List<DeviceConfigDto>>> GetDeviceConfigsAsync(Guid? configUuid = null, string deviceUuid = null);

    /// <summary>
    /// 移除设备配置
    /// </summary>
    Task<ResultDto<object>> RemoveDeviceConfigAsync(RemoveDeviceConfigInput input);
}
