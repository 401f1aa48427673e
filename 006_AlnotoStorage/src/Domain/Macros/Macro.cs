using System;

namespace Alnoto.Storage.Domain.Macros
{
    /// <summary>
    /// 宏实体
    /// </summary>
    public class Macro : Entity
    {
        /// <summary>
        /// 配置文件Id
        /// </summary>
        public Guid ConfigId { get; set; }

        /// <summary>
        /// 宏名称
        /// </summary>
        public string MacroName { get; set; }
    }
}
