/*
 * Gives every stored record a Guid id, a local creation time and soft-delete fields, which the
 * generic storage service relies on.
 */
using LiteDB;
using System;

namespace Alnoto.Storage.Domain
{
    /// <summary>
    /// 实体基类
    /// </summary>
    public abstract class Entity
    {
        protected Entity()
        {
        }

        /// <summary>
        /// Lets a subclass set its own id; the parameterless constructor leaves Id empty so that
        /// the database can assign one.
        /// </summary>
        protected Entity(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// 唯一标识符
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreationTime { get; set; } = DateTime.Now;

        public DateTime? LastModificationTime { get; set; }

        /// <summary>
        /// 是否已删除（软删除）
        /// </summary>
        public bool IsDeleted { get; set; }

        public DateTime? DeletionTime { get; set; }
    }
}
