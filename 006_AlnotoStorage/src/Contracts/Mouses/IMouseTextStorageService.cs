/*
 * Storage contract for MouseText records that adds a list of those tied to one config id.
 */
using System;
using System.Collections.Generic;

namespace Alnoto.Storage.Contracts.Mouses
{
    public interface IMouseTextStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Mouses.MouseText>
    {
        System.Collections.Generic.List<Alnoto.Storage.Domain.Mouses.MouseText> GetList(System.Guid configId);
    }
}
