/*
 * Gives every entity type the same create, read, update and delete operations over one LiteDB
 * collection. The subclasses only pass in the database and add their own queries through the
 * protected Collection. Only GetList() and FirstOrDefault() skip soft-deleted records. Every other
 * read, and every delete, works on all stored documents.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Core;
using Alnoto.Storage.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Alnoto.Storage.Services.Core
{
    /// <summary>
    /// 基存储服务
    /// </summary>
    public abstract class StorageService<TEntity> : IStorageService<TEntity> where TEntity : Entity
    {
        /// <summary>
        /// The database is shared with every other service built on it, and it is never disposed
        /// here.
        /// </summary>
        protected readonly ILiteDatabase DB;

        protected StorageService(ILiteDatabase db)
        {
            DB = db;
        }

        /// <summary>
        /// GetCollection is called again on each access. With no name given, LiteDB uses the entity
        /// type's name, so each entity type gets its own collection.
        /// </summary>
        protected ILiteCollection<TEntity> Collection => DB.GetCollection<TEntity>();

        public TEntity Get(Guid id)
        {
            // Returns null when no document has this id, and returns soft-deleted documents as
            // well.
            return Collection.FindById(id);
        }

        public List<TEntity> GetList()
        {
            // Only the IsDeleted flag is filtered on; this is the one list method that hides
            // soft-deleted records.
            return Collection.Find(item=>item.IsDeleted == false).ToList();
        }

        public TEntity Find(Expression<Func<TEntity, bool>> predicate)
        {
            return Collection.FindOne(predicate);
        }

        public List<TEntity> FindList(Expression<Func<TEntity, bool>> predicate)
        {
            return Collection.Find(predicate).ToList();
        }

        public TEntity FirstOrDefault()
        {
            return Collection.FindOne(item => item.IsDeleted == false);
        }

        public bool Exists(Expression<Func<TEntity, bool>> predicate)
        {
            return Collection.Exists(predicate);
        }

        public Guid Create(TEntity entity)
        {
            // LiteDB gives the entity a new Guid when Id is still empty, and that id is returned
            // to the caller.
            return Collection.Insert(entity);
        }

        public bool Update(TEntity entity)
        {
            // Matches the document by entity.Id and returns false when none exists, without
            // inserting one.
            return Collection.Update(entity);
        }

        public bool Update(Guid id, TEntity entity)
        {
            return Collection.Update(id, entity);
        }

        public bool Delete(Guid id)
        {
            // This removes the document outright; IsDeleted and DeletionTime are not set.
            return Collection.Delete(id);
        }

        public int Delete(Expression<Func<TEntity, bool>> predicate)
        {
            return Collection.DeleteMany(predicate);
        }

        public bool Remove(Guid id)
        {
            // Does the same physical delete as Delete(Guid).
            return Collection.Delete(id);
        }

        public int Clear()
        {
            // Removes every document of this entity type and returns how many there were.
            return Collection.DeleteAll();
        }
    }
}
