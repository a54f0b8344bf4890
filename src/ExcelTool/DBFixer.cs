/*
 * Opens a SQLite database under the connection id held in m_nDBID, reads every table name from
 * sqlite_master, and sets to 0 each empty-string or null value in columns declared int or INTEGER.
 * FixedDB must run first, because FixTabel only fetches the connection that LoadDb registered.
 * Table and column names are always wrapped by QuoteName before they go into SQL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class DBFixer
{
    public static int m_nDBID = 1;
    public static void FixedDB(string szDB)
    {
        DBManager.Instance.LoadDb(m_nDBID, szDB);
        dbAccess pdb = DBManager.Instance.GetConnect(m_nDBID);
        var reader = DBManager.Instance.DoSql(pdb, "select * from sqlite_master where type='table';");

        List<string> list = new List<string>();
        while (reader.Read())
        {
            // Column 1 of a sqlite_master row is the object name. All names are gathered before
            // any update is issued.
            list.Add(reader.GetValue(1).ToString());
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (!FixTabel(list[i]))
            {
                Debugger.LogError("修复失败:" + list[i]);
            }
        }
        Console.Write("修复结束\n");
    }

    public static bool FixTabel(string szTabelName)
    {
        dbAccess pdb = DBManager.Instance.GetConnect(m_nDBID);
        var reader = DBManager.Instance.DoSql(pdb, string.Format("PRAGMA  table_info({0});", QuoteName(szTabelName)));
        List<CFiledType> m_fieldTypeList = new List<CFiledType>();
        while (reader.Read())
        {
            int nFieldID = reader.GetInt32(0);
            string szFieldName = reader.GetString(1);
            string szFileType = reader.GetString(2);

            CFiledType pFieldType = new CFiledType(nFieldID);
            pFieldType.SetupFieldName(szFieldName);
            // Return values are ignored here. SetupFieldType stores the text before the first
            // comma as the type before it validates, so a plain "INTEGER" is still recorded and
            // matches the check below.
            pFieldType.SetupFieldType(szFileType);
            m_fieldTypeList.Add(pFieldType);
        }

        for (int i = 0; i < m_fieldTypeList.Count; ++i)
        {
            CFiledType field = m_fieldTypeList[i];
            if (field.GetDataType() == "int" || field.GetDataType() == "INTEGER")
            {
                string szUpdateSql = string.Format("update {0} set {1} = 0 where {1} ='' or {1} ISNULL", QuoteName(szTabelName), QuoteName(field.m_szName));
                DBManager.Instance.DoSql(pdb, szUpdateSql);
            }
        }

        return true;
    }

    /// <summary>
    /// 将表名或字段名转为带引号的sql标识符
    /// </summary>
    private static string QuoteName(string szName)
    {
        // Doubles inner quotes and wraps the result, e.g. my"tab becomes "my""tab"; null becomes
        // "".
        return "\"" + (szName ?? "").Replace("\"", "\"\"") + "\"";
    }
}
