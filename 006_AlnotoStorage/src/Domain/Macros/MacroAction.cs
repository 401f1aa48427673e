using Alnoto.Storage.Contracts.Macros;
using System;

namespace Alnoto.Storage.Domain.Macros
{
    /// <summary>
    /// 宏动作实体
    /// </summary>
    public class MacroAction : Entity
    {
        /// <summary>
        /// 宏动作Id
        /// </summary>
        public Guid MacroId { get; set; }

        /// <summary>
        /// 宏动作名称
        /// </summary>
        public string MacroActionName { get; set; }

        /// <summary>
        /// 宏动作类型
        /// </summary>
        public MacroActionType MacroActionType { get; set; }

        /// <summary>
        /// 宏动作种类
        /// </summary>
        public MacroActionKind MacroActionKind { get; set; }

        /// <summary>
        /// 键位码（按键间歇专用）
        /// </summary>
        public int KeyCode { get; set; }

        /// <summary>
        /// 经过时间
        /// </summary>
        public int ElapsedTime { get; set; }

        /// <summary>
        /// 数据（以“+”拼接）
        /// </summary>
        public string Data { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public long Timestamp  {  get; set; }
    }
}
