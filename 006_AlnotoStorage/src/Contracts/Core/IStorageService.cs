/*
 * Declares the generic create, read, update and delete contract that every storage service here
 * shares, keyed by Guid and limited to Entity subtypes. Queries take LINQ expression trees rather
 * than delegates, so an implementation can translate a predicate into a store query instead of
 * running it in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Alnoto.Storage.Domain;

namespace Alnoto.Storage.Contracts.Core
{
    /// <summary>
    /// Update exists in two forms: one takes the target from the entity's own Id, the other from an
    /// explicit id. Delete by id and Remove share the same declared result, while Delete by
    /// predicate and Clear return a count, so 0 means nothing was removed.
    /// </summary>
    public interface IStorageService<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// 根据主键获取一条记录
        /// </summary>
        TEntity Get(Guid id);

        /// <summary>
        /// 获取所有记录
        /// </summary>
        List<TEntity> GetList();

        /// <summary>
        /// 根据条件查询一条记录
        /// </summary>
        TEntity Find(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// 根据条件查询多条记录
        /// </summary>
        List<TEntity> FindList(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// 获取第一条记录
        /// </summary>
        TEntity FirstOrDefault();

        /// <summary>
        /// 检查是否存在
        /// </summary>
        bool Exists(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// 创建记录
        /// </summary>
        /// <returns>新记录主键</returns>
        Guid Create(TEntity entity);

        /// <summary>
        /// 更新实体（通过Entity.Id指定更新哪条记录）
        /// </summary>
        bool Update(TEntity entity);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="id">主键</param>
        /// <param name="entity">实体</param>
        /// <returns>是否成功</returns>
        bool Update(Guid id, TEntity entity);

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>是否成功</returns>
        bool Delete(Guid id);

        /// <summary>
        /// 按条件批量删除
        /// </summary>
        /// <param name="predicate">筛选条件</param>
        /// <returns>删除数量</returns>
        int Delete(Expression<Func<TEntity, bool>> predicate);

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>是否成功</returns>
        bool Remove(Guid id);

        /// <summary>
        /// 清空集合中所有记录
        /// </summary>
        int Clear();
    }
}
