// Stand-in for the sqlite.reader SQLite engine, which can't be had here: the connection that
// dbAccess, DBManager and ExcelToDB use, wrapping Mono.Data.Sqlite's (sealed) SqliteConnection.
using System;
using System.Data;
using System.IO;

namespace sqlite.reader.client
{
    public class SqliteConnection : IDbConnection
    {
        Mono.Data.Sqlite.SqliteConnection m_pConnection = new Mono.Data.Sqlite.SqliteConnection();
        string m_szConnectionString = "";

        public SqliteConnection()
        {
        }

        public SqliteConnection(string szConnectionString)
        {
            ConnectionString = szConnectionString;
        }

        public Mono.Data.Sqlite.SqliteConnection GetDB
        {
            get { return m_pConnection; }
        }

        /// <summary>
        /// "URI=file:路径" 或者 "Version=3,uri=file:路径"
        /// </summary>
        public string ConnectionString
        {
            get { return m_szConnectionString; }
            set
            {
                m_szConnectionString = value;
                int nPos = value.IndexOf("file:", StringComparison.OrdinalIgnoreCase);
                SetFile(value.Substring(nPos + 5).Split(',', ';')[0]);
            }
        }

        public void SetBufferID(int nID)
        {
            SetFile(sqlite.reader.Sqlite3.GetBufferFile(nID));
        }

        void SetFile(string szFile)
        {
            // 引擎通过.NET打开文件(MONO_IOMAP会转换'\'), SQLite自己打开文件时不会转换
            m_pConnection.ConnectionString = "Data Source=" + szFile.Replace('\\', Path.DirectorySeparatorChar);
        }

        public int ConnectionTimeout
        {
            get { return m_pConnection.ConnectionTimeout; }
        }

        public string Database
        {
            get { return m_pConnection.Database; }
        }

        public ConnectionState State
        {
            get { return m_pConnection.State; }
        }

        public void Open()
        {
            m_pConnection.Open();
        }

        public void Close()
        {
            m_pConnection.Close();
        }

        public IDbCommand CreateCommand()
        {
            return m_pConnection.CreateCommand();
        }

        public IDbTransaction BeginTransaction()
        {
            return m_pConnection.BeginTransaction();
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            return m_pConnection.BeginTransaction(il);
        }

        public void ChangeDatabase(string szDatabaseName)
        {
            m_pConnection.ChangeDatabase(szDatabaseName);
        }

        public void Dispose()
        {
            m_pConnection.Dispose();
        }
    }
}
