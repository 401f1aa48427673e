/*
 * Lists the text snippets that belong to one config and takes all other storage operations from
 * the generic base.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Mouses;
using Alnoto.Storage.Domain.Mouses;
using Alnoto.Storage.Services.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alnoto.Storage.Services.Mouses
{
    public class MouseTextStorageService : StorageService<MouseText>, IMouseTextStorageService
    {
        public MouseTextStorageService(ILiteDatabase db) : base(db)
        {
        }

        public List<MouseText> GetList(Guid configId)
        {
            // The filter does not check IsDeleted, so soft-deleted snippets are returned as well;
            // an unknown configId gives an empty list.
            return Collection.Find(item => item.ConfigId == configId).ToList();
        }
    }
}
