/*
 * Storage contract for Macro records that adds listing every macro tied to one config id.
 */
using System;
using System.Collections.Generic;

namespace Alnoto.Storage.Contracts.Macros
{
    public interface IMacroStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Macros.Macro>
    {
        System.Collections.Generic.List<Alnoto.Storage.Domain.Macros.Macro> GetList(System.Guid configId);
    }
}
