/*
 * Holds shared run settings as static properties, including JsonSep, the value separator used by
 * ExcelToJsonWorker; TableSqlCache pairs a name with SQL strings.
 */
using System.Collections.Generic;

public class TableSqlCache
{
    public string szName = null;
    public List<string> listSql = new List<string>();
}
public class RunningData
{
    static public bool bCreateLuaTable { get; set; }
    static public bool bAcceptNullFile { get; set; }
    static public bool bCreateSaveFunction { get; set; }
    static public bool bUseAsyncLoad { get; set; }
    static public string JsonSep { get; set; }
    static public string ConfigNameSpace { get; set; }
}
