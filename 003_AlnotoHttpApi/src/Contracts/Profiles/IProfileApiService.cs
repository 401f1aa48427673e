/*
 * Contract for the account client. The async calls each return the server's code/msg/data
 * envelope, and two synchronous methods set or clear the bearer token used by later calls.
 */
using System.Threading.Tasks;
using Alnoto.HttpApi.Contracts.Core;

namespace Alnoto.HttpApi.Contracts.Profiles;

public interface IProfileApiService
{
    /// <summary>
    /// 1.4 发送验证码接口
    /// </summary>
    Task<ResultDto<VerificationCodeDto>> GetVerificationCodeAsync(GetVerificationCodeInput input);
    
    /// <summary>
    /// 1.5 校验验证码接口
    /// </summary>
    Task<ResultDto<CheckVerificationCodeDto>> CheckVerificationCodeAsync(CheckVerificationCodeInput input);
    
    /// <summary>
    /// 1.1 注册用户接口
    /// </summary>
    Task<ResultDto<string>> CreateUserAsync(CreateUserInput input);
    
    /// <summary>
    /// 1.2 用户账号密码登录接口
    /// </summary>
    Task<ResultDto<LoginUserDto>> LoginUserAsync(LoginUserInput input);
    
    /// <summary>
    /// 1.3 用户信息查询接口
    /// </summary>
    Task<ResultDto<UserInfoDto>> GetUserInfoAsync();
    
    /// <summary>
    /// 1.6 创建反馈接口
    /// </summary>
    Task<ResultDto<CreateFeedbackDto>> CreateFeedbackAsync(CreateFeedbackInput input);
    
    /// <summary>
    /// In the implementation the token is sent as "Bearer &lt;token&gt;" on every later request
    /// from the same client until RemoveToken is called.
    /// </summary>
    void AddToken(string token);
    void RemoveToken();
}
