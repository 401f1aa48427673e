/*
 * Storage contract for MacroAction records that adds a lookup of the actions belonging to one
 * macro.
 */
using System;
using System.Collections.Generic;

namespace Alnoto.Storage.Contracts.Macros
{
    public interface IMacroActionStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Macros.MacroAction>
    {
        /// <summary>
        /// Overload of the base GetList, filtered by macro id.
        /// </summary>
        System.Collections.Generic.List<Alnoto.Storage.Domain.Macros.MacroAction> GetList(System.Guid macroId);
    }
}
