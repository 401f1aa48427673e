/*
 * Defines the enums that describe a macro: how delays between steps are chosen, how it is
 * triggered, which device type an action targets, and whether an action presses or releases.
 * Members carry explicit numbers, and MacroActionType uses the same 0, 1 and 2 for Gamepad,
 * Keyboard and Mouse as ConfigKind.
 */
namespace Alnoto.Storage.Contracts.Macros
{
    /// <summary>
    /// 宏延迟类型
    /// </summary>
    public enum MacroDelayKind
    {
        /// <summary>
        /// 录制延迟
        /// </summary>
        RecordDelay = 0,
        
        /// <summary>
        /// 预设延迟
        /// </summary>
        PresetDelay = 1,
        
        /// <summary>
        /// 无延迟
        /// </summary>
        NoDelay = 2
    }
    
    /// <summary>
    /// 宏触发类型
    /// </summary>
    public enum MacroTriggerKind
    {
        /// <summary>
        /// 按住触发
        /// </summary>
        TriggerUntilRelease = 0,
        
        /// <summary>
        /// 按键触发
        /// </summary>
        TriggerUntilPress = 1,
        
        /// <summary>
        /// 次数触发
        /// </summary>
        TriggerByTimes = 2
    }
    
    /// <summary>
    /// 宏动作类型
    /// </summary>
    public enum MacroActionType
    {
        /// <summary>
        /// 手柄
        /// </summary>
        Gamepad = 0,
        
        /// <summary>
        /// 键盘
        /// </summary>
        Keyboard = 1,
        
        /// <summary>
        /// 鼠标
        /// </summary>
        Mouse = 2
    }
    
    /// <summary>
    /// 宏动作操作类型
    /// </summary>
    public enum MacroActionKind
    {
        /// <summary>
        /// 按下
        /// </summary>
        Down = 0,
        
        /// <summary>
        /// Release step, the counterpart of Down.
        /// </summary>
        Up = 1
    }
}
