using System;

namespace Alnoto.Storage.Domain.Mouses
{
    /// <summary>
    /// 鼠标话术
    /// </summary>
    public class MouseText : Entity
    {
        /// <summary>
        /// 配置ID
        /// </summary>
        public Guid ConfigId { get; set; }

        /// <summary>
        /// 话术标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 话术内容（包含替换符）
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 话术是否启用
        /// </summary>
        public bool IsUsing { get; set; }
        /// <summary>
        /// 话术使用鼠标
        /// </summary>
        public string MouseName { get; set; }
        /// <summary>
        /// 话术鼠标按键
        /// </summary>
        public string MouseButton { get; set; }

    }
}
