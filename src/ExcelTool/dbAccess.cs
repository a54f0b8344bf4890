/*
 * Wraps one connection from the sqlite.reader client library, keeping the connection, the latest
 * command and the latest reader in fields. A database is opened either from a file path or from a
 * byte array registered with Sqlite3.SetStream. CloseDB then releases the reader, the command and
 * the connection in that order. BasicQuery runs one statement and returns its reader, while
 * BasicQueryFast runs a batch of non-query statements inside one transaction. Backup copies the
 * main database of one connection into another.
 */
using System.Data;
using System.Collections.Generic;
public class dbAccess
{
    string connection;
    sqlite.reader.client.SqliteConnection dbcon;
    IDbCommand dbcmd;
    IDataReader reader;

    public IDbConnection GetIDBConnection
    {
        get
        {
            // Both connection properties return the same object, typed as the interface or as the
            // concrete class.
            return dbcon;
        }
    }
    public sqlite.reader.client.SqliteConnection GetDBConnection
    {
        get
        {
            return dbcon;
        }
    }

    public IDbCommand GetDbCommand
    {
        get
        {
            return dbcmd;
        }
    }

    public IDataReader GetDataReader
    {
        get
        {
            return reader;
        }
    }

    /// <summary>
    /// First it makes a connection to the data, then it opens the data
    /// </summary>
    public void OpenDB(string szFile)
    {
        connection = "URI=file:" + szFile;
        dbcon = new sqlite.reader.client.SqliteConnection(connection);
        dbcon.Open();
    }

    public void OpenStreamDB(byte[] data)
    {
        // The URI text is fixed; the data comes from the buffer id attached with SetBufferID
        // before Open.
        this.connection = "URI=file:" + "stream";
        sqlite.reader.client.SqliteConnection connect = new sqlite.reader.client.SqliteConnection(connection);
        var dbid = sqlite.reader.Sqlite3.SetStream(data);
        connect.SetBufferID(dbid);
        dbcon = connect;
        dbcon.Open();
    }


    public sqlite.reader.client.SqliteConnection CreateConnection(string fileName)
    {
        System.Console.WriteLine("Create connection...");
        var con = new sqlite.reader.client.SqliteConnection();
        con.ConnectionString = string.Format("Version=3,uri=file:{0}", fileName);
        con.Open();
        return con;
    }

    public void Backup(sqlite.reader.client.SqliteConnection target, sqlite.reader.client.SqliteConnection src)
    {
        var backupOpt = sqlite.reader.Sqlite3.sqlite3_backup_init(target.GetDB, "main", src.GetDB, "main");
        // A page count of -1 follows the SQLite backup convention of copying every remaining page
        // in one step.
        sqlite.reader.Sqlite3.sqlite3_backup_step_new(backupOpt, -1);
        sqlite.reader.Sqlite3.sqlite3_backup_finish(backupOpt);
    }

    /// <summary>
    /// 关闭数据库连接
    /// </summary>
    public void CloseDB()
    {
        // Each member is nulled after release, so CloseDB can be called again without error.
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        if (dbcmd != null)
        {
            dbcmd.Dispose();
            dbcmd = null;
        }
        if (dbcon != null)
        {
            dbcon.Close();
            dbcon = null;
        }
    }

    /// <summary>
    /// Execute SQL query
    /// </summary>
    /// <param name="query">The SQL to run</param>
    /// <returns>An SQLiteDataReader</returns>
    public IDataReader BasicQuery(string query)
    {
        // The new command and reader overwrite the fields, so CloseDB acts on the most recent
        // ones.
        dbcmd = dbcon.CreateCommand();
        dbcmd.CommandText = query;
        reader = dbcmd.ExecuteReader();
        return reader;
    }

    public int BasicQueryFast(List<string> query)
    {
        // Every statement runs inside one transaction. An empty list commits an empty transaction
        // and returns 1.
        var transaction = dbcon.BeginTransaction();
        int i = 0;
        while (i < query.Count)
        {
            try
            {
                if (dbcmd != null)
                    dbcmd.Dispose();
                dbcmd = dbcon.CreateCommand();
                dbcmd.CommandText = query[i];
                dbcmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                Debugger.LogError("BasicQueryFast failed!\n sql is :【" + query[i] + "】exception is:【" + ex.ToString()+"】");
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int j = 0; j < query.Count; j++)
                {
                    sb.Append(query[j]);
                    sb.Append("\n");

                }
                // On a failure the whole batch is written one statement per line to error.log in
                // the working directory. The batch is then rolled back, so none of its statements
                // take effect, and 0 is returned.
                System.IO.File.WriteAllText("error.log", sb.ToString(), System.Text.Encoding.Default);
                transaction.Rollback();
                return 0;
            }
            i++;
        }
        transaction.Commit();
        return 1;
    }
}
