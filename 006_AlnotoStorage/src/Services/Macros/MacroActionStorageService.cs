/*
 * Lists the steps of one macro by its MacroId and takes all other storage operations from the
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
    public class MacroActionStorageService : StorageService<MacroAction>, IMacroActionStorageService
    {
        public MacroActionStorageService(ILiteDatabase db) : base(db)
        {
        }

        public List<MacroAction> GetList(Guid macroId)
        {
            // The steps come back in the order the collection yields them, and soft-deleted steps
            // are included.
            return Collection.Find(item => item.MacroId == macroId).ToList();
        }
    }
}
