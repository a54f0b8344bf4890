/*
 * Keeps one shared registry of database handles, keyed by integer id, and runs SQL against them.
 * LoadDb opens a database from a path and LoadDBFromMemory opens one from bytes, each storing it
 * in db_map. Both refuse an id that is already present, and every later call names the database by
 * that id. Queries go through DoSql or DoSqlFast, which catch exceptions, log them and return null
 * or 0. The typed getters therefore return a value such as "", -1 or an empty list instead of
 * throwing.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;

public class DBManager
{
    /// <summary>
    /// The single shared instance; the private constructor stops other code from creating a second
    /// registry.
    /// </summary>
    public static readonly DBManager Instance = new DBManager();
    
    private DBManager() { }

    /// <summary>
    /// Public so callers can remove entries directly, as the Excel export does before reloading its
    /// slot.
    /// </summary>
    public Dictionary<int,dbAccess> db_map = new Dictionary<int,dbAccess>();

    /// <summary>
    /// Opens a connection without adding it to db_map, so no id can reach it later; returns true
    /// unless CreateConnection throws.
    /// </summary>
    public bool CreateDB(string szDBName)
    {
        dbAccess dbAccess = new dbAccess();
        dbAccess.CreateConnection(szDBName);

        return true;
    }

    public bool LoadDb(int id, string configDB)
    {
        dbAccess dbAccess = this.GetDB(id);
        // An id holds one database at a time; a second load under the same id is refused and the
        // first stays open.
        if (dbAccess != null)
        {
            Debugger.LogError("加载数据库错误。重复的id" + configDB);
            return false;
        }

        dbAccess = new dbAccess();
        dbAccess.OpenDB(configDB);
        db_map.Add(id, dbAccess);
        return true;
    }

    public void LoadDBFromMemory(int id, byte[] data)
    {
        dbAccess dbAccess = this.GetDB(id);
        if (dbAccess != null)
        {
            Debugger.LogError("加载数据库错误。重复的id " + id);
            return;
        }
        else
        {
            dbAccess = new dbAccess();
            dbAccess.OpenStreamDB(data);
            db_map.Add(id, dbAccess);
        }
    }

    /// <summary>
    /// Closes every registered database but leaves the entries in db_map, so GetDB still returns
    /// the closed handles afterwards.
    /// </summary>
    public void OnClose()
    {
        foreach (var pair in db_map)
        {
            dbAccess access = pair.Value;
            access.CloseDB();
        }
    }

    public dbAccess GetDB(int id)
    {
        dbAccess connect;
        if (false == db_map.TryGetValue(id, out connect))
            return null;

        return db_map[id];
    }

    public IDbConnection GetIDBConnection(int id)
    {
        dbAccess connect = GetDB(id);
        if (null != connect)
        {
            return connect.GetDBConnection;
        }
        return null;
    }

	/// <summary>
	/// Returns the same GetDBConnection property as GetIDBConnection, typed as the SQLite
	/// connection class.
	/// </summary>
	public sqlite.reader.client.SqliteConnection GetSqliteConnection(int id)
	{
		dbAccess connect = GetDB(id);
		if (null != connect)
		{
			return connect.GetDBConnection;
		}
		return null;
	}

    public IDbCommand GetDbCommand(int id)
    {
        dbAccess connect = GetDB(id);
        if (null != connect)
        {
            return connect.GetDbCommand;
        }
        return null;
    }

	public dbAccess GetConnect(int id)
	{
		dbAccess connect = GetDB(id);
		if (null != connect)
		{
			return connect;
		}
		return null;
	}

	/// <summary>
	/// Reports only whether the statement ran without throwing; the reader is never read, so no
	/// SELECT result reaches the caller.
	/// </summary>
	public bool DBDoSql(int nDB, string sql)
	{
        dbAccess pDB;
        if (false == db_map.TryGetValue(nDB, out pDB))
        {
            Debugger.LogError("CGetStr failed have no db!" + nDB + sql);
            return false;
        }

		IDataReader reader = this.DoSql(pDB, sql);

        if (reader == null)
            return false;

		return true;
	}

	/// <summary>
	/// Returns 0 both when the id is missing and when BasicQueryFast throws; otherwise whatever
	/// BasicQueryFast returns, which the Excel export treats as failure only when it is 0.
	/// </summary>
	public int DBDoSqlFast(int nDB, List<string> query)
	{
		dbAccess pDB;
        if (false == db_map.TryGetValue(nDB, out pDB))
        {
            Debugger.LogError("CGetStr failed have no db!" + nDB);
            return 0;
        }

		return this.DoSqlFast(pDB, query);
	}

	/// <summary>
	/// Reads the first column of the first row: "SELECT name FROM t" yields the first row's name,
	/// while no row, a failed query or a two-column select such as "SELECT a, b" all yield "".
	/// </summary>
	public string DBGetStr(int nDB, string sql)
    {
        dbAccess pDB;
        if( false == db_map.TryGetValue( nDB, out pDB ) )
        {
            Debugger.LogError( "CGetStr failed have no db!" + nDB + sql );
            return "";
        }

        IDataReader reader = this.DoSql( pDB, sql );

        if ( reader == null )
            return "";

        if ( false == reader.Read() )
            return "";

        if ( reader.FieldCount != 1 )
        {
            Debugger.LogError("CGetStr failed multi reader.FieldCount != 1!" + nDB + sql);
            return "";
        }
        return reader.GetString(0);
    }

	public IDataReader DoSql(dbAccess pDB, string sql)
	{
        IDataReader reader = null;
		try
		{
			reader = pDB.BasicQuery(sql);
        }
		catch (Exception e)
		{
			Debugger.LogError("DoSql failed!\n sql is :【" + sql + "】" + "exception is:【" + e.ToString() + "】" );
			return null;
		}
		return reader;
	}
	public int DoSqlFast(dbAccess pDB, List<string> query)
	{
		try
		{
			return pDB.BasicQueryFast(query);
        }
		catch (Exception e)
		{
			Debugger.LogError("DoSql failed!\n sql is :【】" + "exception is:【" + e.ToString() + "】" );
			return 0;
        }
	}

	/// <summary>
	/// Same steps as DBGetStr with -1 as the failure value, so a stored -1 looks the same as a
	/// failure to the caller.
	/// </summary>
	public int DBGetInt(int nDB, string sql)
    {
        dbAccess pDB;
        if (false == db_map.TryGetValue(nDB, out pDB))
        {
            Debugger.LogError("CGetStr failed have no db!" + nDB + sql);
            return -1;
        }

        IDataReader reader = this.DoSql(pDB, sql);

        if (reader == null)
            return -1;

        if (false == reader.Read())
            return -1;

        if (reader.FieldCount != 1)
        {
            Debugger.LogError("CGetStr failed multi reader.FieldCount != 1!" + nDB + sql);
            return -1;
        }
        return reader.GetInt32(0);
    }

	public long DBGetInt64(int nDB, string sql)
	{
		dbAccess pDB;
		if (false == db_map.TryGetValue(nDB, out pDB))
		{
			Debugger.LogError("CGetStr failed have no db!" + nDB + sql);
			return -1;
		}

		IDataReader reader = this.DoSql(pDB, sql);

		if (reader == null)
			return -1;

		if (false == reader.Read())
			return -1;

		if (reader.FieldCount != 1)
		{
			Debugger.LogError("CGetStr failed multi reader.FieldCount != 1!" + nDB + sql);
			return -1;
		}
		return reader.GetInt64(0);
	}

	/// <summary>
	/// Unlike DBGetInt, an empty result is also logged before -1 is returned.
	/// </summary>
	public float DBGetFloat(int nDB, string sql)
    {
        dbAccess pDB;
        if (false == db_map.TryGetValue(nDB, out pDB))
        {
            Debugger.LogError("CGetStr failed have no db!" + nDB + sql);
            return -1;
        }

        IDataReader reader = this.DoSql(pDB, sql);

        if (reader == null)
            return -1;

        if (false == reader.Read())
        {
            Debugger.LogError("CGetStr failed have no record!" + nDB + sql);
            return -1;
        }

        if (reader.FieldCount != 1)
        {
            Debugger.LogError("CGetStr failed multi reader.FieldCount != 1!" + nDB + sql);
            return -1;
        }
        return reader.GetFloat(0);
    }

	/// <summary>
	/// Boxes each float into an object array in the same order; an empty array comes back when
	/// GetFloatArray fails.
	/// </summary>
	public System.Object[] DBGetFloatArray(int db, string sql)
	{
		List<float> fList = GetFloatArray(db, sql);
		System.Object[] ret = new System.Object[fList.Count];
		for (int i = 0; i < fList.Count; i++)
		{
			ret[i] = fList[i];
		}
		return ret;
	}

	/// <summary>
	/// Flattens all rows into one list, row by row: 2 rows of 3 columns give 6 entries, row 0's
	/// three first. The select must return exactly fieldCount columns, otherwise nothing is read
	/// and the list is empty.
	/// </summary>
	public List<object> GetObjects(int db, string sql, int fieldCount)
	{
		List<object> rList = new List<object>();
		dbAccess pDB;
		if (false == db_map.TryGetValue(db, out pDB))
		{
			Debugger.LogError("GetObjects failed!" + db + sql);
			return rList;
		}

		IDataReader reader = this.DoSql(pDB, sql);

		if (reader == null)
			return rList;
		if (reader.FieldCount != fieldCount)
		{
            Debugger.LogError("GetObjects failed! reader.FieldCount!=fieldCount" + db + sql );
            Debugger.LogError("reader.FieldCount = " + reader.FieldCount );
			return rList;
		}

		while (reader.Read())
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				object obj = reader.GetValue(i);
				if (obj == "")
					obj = null;
				rList.Add(obj);
			}
		}
		return rList;
	}

	/// <summary>
	/// Reads every column of every row as a float into one flat list, row by row; a missing id or
	/// failed query gives an empty list.
	/// </summary>
	public List<float> GetFloatArray(int db, string sql)
    {
		List<float> rList = new List<float>();
        dbAccess pDB;
        if (false == db_map.TryGetValue(db, out pDB))
        {
            Debugger.LogError("CGetFloatArray failed!" + db + sql);
            return rList;
        }

        IDataReader reader = this.DoSql(pDB, sql);

        if (reader == null)
            return rList;

		while (reader.Read())
		{
			for (int i = 0; i < reader.FieldCount; i++)
			{
				rList.Add(reader.GetFloat(i));
			}
		}
        return rList;
    }

	public List<int> DBGetIntArray(int db, string sql)
	{
		return GetIntArray(db, sql);
	}

    /// <summary>
    /// Integer counterpart of GetFloatArray, reading each column with GetInt32.
    /// </summary>
    public List<int> GetIntArray(int db, string sql)
    {
        List<int> rList = new List<int>();
        dbAccess pDB;
        if (false == db_map.TryGetValue(db, out pDB))
        {
            Debugger.LogError("CGetFloatArray failed!" + db + sql);
            return rList;
        }

        IDataReader reader = this.DoSql(pDB, sql);

        if (reader == null)
            return rList;

        while (reader.Read())
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                rList.Add(reader.GetInt32(i));
            }
        }
        return rList;
    }

}
