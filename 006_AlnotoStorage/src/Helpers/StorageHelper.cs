/*
 * Builds the per-user data folder path, which the database helper uses for its file location.
 */
using System;
using System.IO;

namespace Alnoto.Storage.Helpers
{
    public class StorageHelper
    {
        /// <summary>
        /// 获取用户数据目录
        /// </summary>
        public static string GetUserDataPath()
        {
            // This only builds the path and does not create the folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Alnoto");
        }
    }
}
