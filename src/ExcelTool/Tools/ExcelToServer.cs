/*
 * Uploads one Excel file's SQL to a server table by table and waits on each table. ExportToServer
 * sets the static database name and export group, converts the file with ExcelToSql, and posts
 * each table's statements, joined and Base64-encoded, with an UpdateTable command. It then polls
 * GetUpdateProgress until the server reports completion or an error before moving to the next
 * table. Any failure returns false and leaves later tables unsent.
 */
using System;

using System.Data;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Text;
 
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
public class ExcelToServer
{
    /// <summary>
    /// 把一个excel文件中每个导出表的sql发送到服务器, 并等待服务器处理完成
    /// </summary>
    public static bool ExportToServer(string szFileName, string szUrl, string szDbName, string szExportGroup)
    {
        ExcelConfig.SetupDBName(szDbName);
        ExcelConfig.SetupExportType(szExportGroup);

        List<TableSqlCache> listSql = new ExcelToSql().CreateSql(szFileName);
        if (listSql == null)
            return false;
        foreach (TableSqlCache pTableSql in listSql)
        {
            string szData = HttpUploader.EncodeBase64(Encoding.UTF8, string.Concat(pTableSql.listSql));
            // Only the exact reply "sendToServerError" counts as a send failure.
            if (SendToServer(szUrl, "UpdateTable", pTableSql.listSql.Count, szData) == "sendToServerError")
                return false;
            if (!WaitServerProcess(szUrl, pTableSql.szName))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Builds a form-style body; progress polls pass 0 as num and the table name as data.
    /// </summary>
    static string SendToServer(string szUrl, string szCommand, int nNum,string szData)
    {
        string szPostData = string.Format("command={0}&num={1}&data={2}", szCommand, nNum, szData);
        return HttpUploader.SendToServer(szUrl,szPostData);
    }

    /// <summary>
    /// Parses each reply into MicroDB, which must hold non-empty error, currentStep and totalStep
    /// values. The loop polls every 200 ms while error is 0 and step is below total. E.g. a reply
    /// with currentStep 3 and totalStep 10 prints 3/10 and polls again. The loop ends only on a
    /// reported error, on reaching the total, or on a malformed reply, and int.Parse throws on
    /// non-numeric values.
    /// </summary>
    static bool WaitServerProcess(string szUrl, string szTableName)
    {
        Debugger.WriteColorLine(ConsoleColor.Green, string.Format("\nWaitServerProcess({0}) :" ,szTableName));
        Console.Write("progress:");
        // The cursor position is saved so that each update overwrites the same "step/total" text.
        int top = Console.CursorTop;
        int left = Console.CursorLeft;
        string szResult = SendToServer(szUrl, "GetUpdateProgress", 0,szTableName );
        MicroDB.Instance.Reload(szResult);
        string err = MicroDB.Instance.GetValue("error");
        string currentStep = MicroDB.Instance.GetValue("currentStep");
        string totalStep = MicroDB.Instance.GetValue("totalStep");
        string errStr = MicroDB.Instance.GetValue("errorStr");
        if (err.Length == 0 || currentStep.Length == 0 || totalStep.Length == 0)
        {
            Debugger.LogError("GetUpdateProgress 返回的格式错误>" + szResult);
            return false;
        }
        int error = int.Parse(err);
        int step = int.Parse(currentStep);
        int total = int.Parse(totalStep);

        while (error == 0 && step < total)
        {
            Thread.Sleep(200);

            szResult = SendToServer(szUrl, "GetUpdateProgress", 0,szTableName);
            MicroDB.Instance.Reload(szResult);
            err = MicroDB.Instance.GetValue("error");
            currentStep = MicroDB.Instance.GetValue("currentStep");
            totalStep = MicroDB.Instance.GetValue("totalStep");
            errStr = MicroDB.Instance.GetValue("errorStr");
            if (err.Length == 0 || currentStep.Length == 0 || totalStep.Length == 0)
            {
                Debugger.LogError("GetUpdateProgress 返回的格式错误>" + szResult);
                return false;
            }
            error = int.Parse(err);
            step = int.Parse(currentStep);
            total = int.Parse(totalStep);
            Console.SetCursorPosition(left, top);
       
            Console.Write(string.Format("{0}/{1}", step, total));
        }
        if (error != 0)
            Debugger.LogError("\n服务器处理" + szTableName + "失败:" + errStr);
        // Succeeds only when the last reply carried error 0.
        return error == 0;
    }

}
