// Stand-in for the sqlite.reader SQLite engine, which can't be had here: only the members that
// dbAccess calls, handing the work on to Mono.Data.Sqlite (see client/SqliteConnection.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace sqlite.reader
{
    public class Sqlite3
    {
        static List<string> m_listBufferFiles = new List<string>();

        /// <summary>
        /// 把内存中的数据库存为文件, SqliteConnection.SetBufferID 用返回的id打开它
        /// </summary>
        public static int SetStream(byte[] data)
        {
            string szFile = Path.GetTempFileName();
            File.WriteAllBytes(szFile, data);
            m_listBufferFiles.Add(szFile);
            return m_listBufferFiles.Count - 1;
        }

        internal static string GetBufferFile(int nID)
        {
            return m_listBufferFiles[nID];
        }

        public static object sqlite3_backup_init(Mono.Data.Sqlite.SqliteConnection pDest, string szDestName, Mono.Data.Sqlite.SqliteConnection pSource, string szSourceName)
        {
            throw new NotSupportedException("sqlite3_backup_init: Mono.Data.Sqlite has no backup API, a database cannot be copied");
        }

        public static int sqlite3_backup_step_new(object pBackup, int nPage)
        {
            throw new NotSupportedException("sqlite3_backup_step: Mono.Data.Sqlite has no backup API, a database cannot be copied");
        }

        public static int sqlite3_backup_finish(object pBackup)
        {
            throw new NotSupportedException("sqlite3_backup_finish: Mono.Data.Sqlite has no backup API, a database cannot be copied");
        }
    }
}
