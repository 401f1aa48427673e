/*
 * Opens the settings database file inside the per-user data folder.
 */
using LiteDB;
using System.IO;

namespace Alnoto.Storage.Helpers
{
    public class DatabaseHelper
    {
        public const string DatabaseFileName = "settings.db";

        public static ILiteDatabase GetDatabase()
        {
            var userDataPath = StorageHelper.GetUserDataPath();
            var dbPath = Path.Combine(userDataPath, DatabaseFileName);

            // The folder is created first because the database file cannot be created inside a
            // folder that does not exist yet.
            if (!Directory.Exists(userDataPath))
            {
                Directory.CreateDirectory(userDataPath);
            }
            // Each call opens a new LiteDatabase, and the caller owns it and must dispose it.
            return new LiteDatabase(dbPath);
        }
    }
}
