/*
 * Turns every Excel file found under the given folders into SQL statements and writes them all to
 * one <db>.sql file. ExportToDB sets the static ExcelConfig options first, then finds the files
 * and converts each one with ExportAllFile into the shared StringBuilder. It writes the builder's
 * text to the output path at the end. A failure in any file stops the run before the .sql file is
 * written.
 */
using System;

using System.Collections.Generic;
using System.Text;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;


/// <summary>
/// 解析excel --》table生成结构体--》生成逻辑集合
/// 处理逻辑: 读excel标记为导出（） -》 解析exce


/// table = new table解析表名
/// excel中每一列 = map(i,new 类型)--》物理类型
/// 注释用作生成文档
/// 
/// CreareList();
/// </summary>
/// 
public class ExcelToMysqlManager
{
    /// <summary>
    /// Static, and nothing here clears it, so every ExportToDB in the same process appends to the
    /// same text.
    /// </summary>
    static public System.Text.StringBuilder  sbAllSql= new System.Text.StringBuilder();
    

    public static bool ExportToDB(List<string> listDir, string szHost, string szAccount, string szPassword, string szDbName, string szExportGroup, string szOutput,bool bAppend)
    {
        ExcelConfig.bAppendData = bAppend;
        if (bAppend)
            Console.WriteLine("【注意】当前模式为附加数据模式。");
        ExcelConfig.SetupDBName(szDbName);
        ExcelConfig.SetupExportType(szExportGroup);

        if (!ExcelFinder.FindDirectory(listDir))
            return false;


        Stopwatch watch = new Stopwatch();
        watch.Start(); //开始监视代码运行时间
      
        if (!ExportAllFile())
            return false;
        FileTool.safeCreateDir(szOutput);       
        // The path is plain concatenation, so szOutput needs a trailing separator, e.g. "out\" and
        // "game" give out\game.sql.
        File.WriteAllText(szOutput + szDbName + ".sql", sbAllSql.ToString());
       
        watch.Stop(); //停止代码运行时间
        // Milliseconds times 0.001 gives seconds, e.g. 2500 ms prints 2.5.
        Console.WriteLine("消耗总时间(秒):" + (watch.ElapsedMilliseconds * 0.001).ToString());
        DBManager.Instance.OnClose();
        return true;
    }
    
    private static bool ExportAllFile()
    {
        foreach (KeyValuePair<string, RootFolderContainer> kp in ExcelFinder.m_dicFiles)
        {
            string szExcelFileName = kp.Key;

            ExcelToSql pExcelToSql = new ExcelToSql();
            // null means conversion failed and aborts the run; an empty list means the file
            // exported nothing and is skipped.
            List<TableSqlCache> listSql = pExcelToSql.CreateSql(szExcelFileName);
            if (listSql == null)
            {
                Debugger.LogError("ExportAllFile error! fileName =" + szExcelFileName);
                return false;
            }
            if (listSql.Count == 0)
                continue;
            foreach (TableSqlCache pTableSql in listSql)
            {
                if (saveToSql(pTableSql.listSql) == 0)
                {
                    Debugger.LogError("导出表错误:" + szExcelFileName + "." + pTableSql.szName);
                    return false;
                }
                Console.WriteLine("导出表:" + szExcelFileName + "." + pTableSql.szName);
            }
        }
        return true;
    }
    /// <summary>
    /// Appends the statements in order with no separator added, and returns 1.
    /// </summary>
    static int saveToSql(List<string> query)
    {
       
        for (int i = 0; i < query.Count; ++i)
        {
            sbAllSql.Append(query[i]);
        }
        return 1;
    }
}
