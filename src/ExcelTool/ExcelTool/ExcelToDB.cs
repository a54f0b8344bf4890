/*
 * Writes every file in ExcelFinder.m_dicFiles into database id 0. A fresh ExcelToSql turns each
 * file into per-sheet statement lists, which run through DBDoSqlFast in order. The first file with
 * no SQL, or the first table returning 0, stops the export with false.
 */
using System;
using NPOI.SS.UserModel;
using System.Collections.Generic;


public class ExcelToDB
{
    //导出表格
    static bool ExportAllFile()
    {
		sqlite.reader.client.SqliteConnection dbCon = DBManager.Instance.GetSqliteConnection(0);
		foreach (var pair in ExcelFinder.m_dicFiles)
		{
			string strFileName = pair.Key;
			ExcelToSql excel = new ExcelToSql();

			List<TableSqlCache> listSql = excel.CreateSql(strFileName);

			if (listSql == null || listSql.Count == 0)
			{
				Debugger.LogError("ExportAllFile error! fileName =" + strFileName);
				return false;
			}
            foreach (TableSqlCache sqlCache in listSql)
            {
                if( DBManager.Instance.DBDoSqlFast(0, sqlCache.listSql) == 0 )
                {
                    Debugger.LogError("导出表错误:" + sqlCache.szName);
                    return false;
                }

                Console.WriteLine("导出表:" + sqlCache.szName);
            }
		}
		return true;
    }
}
