/*
 * Storage contract for MouseFunc records, looked up by device id, function type byte and mouse
 * button byte.
 */
using Alnoto.Storage.Domain.Mouses;

namespace Alnoto.Storage.Contracts.Mouses
{
    /// <summary>
    /// Change is declared as an upsert returning void, so callers learn neither whether it updated
    /// or created a record nor any new id.
    /// </summary>
    public interface IMouseFuncStorageService : Alnoto.Storage.Contracts.Core.IStorageService<Alnoto.Storage.Domain.Mouses.MouseFunc>
    {
        /// <summary>
        /// 根据设备ID、功能类型和鼠标按键获取功能
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <param name="funcType">功能类型</param>
        /// <param name="mouseButton">鼠标按键</param>
        /// <returns>鼠标功能</returns>
        Alnoto.Storage.Domain.Mouses.MouseFunc GetMouseFunc(string deviceId, byte funcType, byte mouseButton);

        /// <summary>
        /// 修改鼠标功能（如果已存在则更新，否则创建）
        /// </summary>
        /// <param name="mouseFunc">鼠标功能</param>
        void Change(Alnoto.Storage.Domain.Mouses.MouseFunc mouseFunc);
    }
}
