/*
 * Lists the macros of one config by ConfigId and takes all other storage operations from the
 * generic base.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Macros;
using Alnoto.Storage.Domain.Macros;
using Alnoto.Storage.Services.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alnoto.Storage.Services.Macros
{
    public class MacroStorageService : StorageService<Macro>, IMacroStorageService
    {
        public MacroStorageService(ILiteDatabase db) : base(db)
        {
        }

        public List<Macro> GetList(Guid configId)
        {
            // IsDeleted is not checked here, unlike the base GetList, so soft-deleted macros are
            // returned too.
            return Collection.Find(item => item.ConfigId == configId).ToList();
        }
    }
}
