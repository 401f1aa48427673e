/*
 * Keeps one mouse function record per device ID, function type and mouse button, on top of the
 * shared generic storage base. GetMouseFunc reads a record by that triple and Change upserts one
 * by the same triple, so both assume the triple picks at most one record.
 */
using LiteDB;
using Alnoto.Storage.Contracts.Mouses;
using Alnoto.Storage.Domain.Mouses;
using Alnoto.Storage.Services.Core;
using System;

namespace Alnoto.Storage.Services.Mouses
{
    public class MouseFuncStorageService : StorageService<MouseFunc>, IMouseFuncStorageService
    {
        public MouseFuncStorageService(ILiteDatabase db) : base(db)
        {
        }

        public MouseFunc GetMouseFunc(string deviceId, byte funcType, byte mouseButton)
        {
            return Collection.FindOne(item => item.DeviceId == deviceId && item.FuncType == funcType && item.MouseButton == mouseButton);
        }

        public void Change(MouseFunc mouseFunc)
        {
            // Soft-deleted records match too, because IsDeleted is not part of this filter.
            var existing = Collection.FindOne(item => item.MouseButton == mouseFunc.MouseButton && item.FuncType == mouseFunc.FuncType && item.DeviceId == mouseFunc.DeviceId);
            if (existing == null)
            {
                Collection.Insert(Guid.NewGuid(), mouseFunc);
            }
            else
            {
                // Only Data is carried over when the record exists, so changes to any other field
                // of mouseFunc are dropped on this path.
                existing.Data = mouseFunc.Data;
                Collection.Update(existing);
            }
        }
    }
}
