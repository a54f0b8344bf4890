/*
 * Parses command-line arguments written as comma-separated key:value pairs into a dictionary, and
 * exposes the three required keys cmd, excelpath and filter as properties. parse must succeed
 * before the properties hold parsed values or GetParam can find keys. On any format error it
 * prints a message, waits for input and returns false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

public class CmdParser
{
    String _cmd = "";

    public String Cmd
    {
        get { return _cmd; }
    }

    String _excelpath = "";

    public String Excelpath
    {
        get { return _excelpath; }
    }

    /// <summary>
    /// The default "server" is seen only before a successful parse, because parse requires a filter
    /// key.
    /// </summary>
    String _szFilter = "server";

    public String Filter
    {
        get { return _szFilter; }
    }

    Dictionary<string, string> data = new Dictionary<string, string>();

    internal bool parse(String[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("需要输入命令行参数.");
            ShowAllTips();
            return false;
        }

        // Arguments are rejoined with single spaces first, so a pair split by the shell is whole
        // again; "cmd: to_json_cs,filter: server" arrives as several args and becomes one string.
        String szCmd = "";
        for (int i = 0; i < args.Length; i++)
        {
            szCmd += (i > 0 ? " " : "") + args[i];
        }
        String[] szArr = szCmd.Split(',');

        foreach (var item in szArr)
        {
            // Each piece needs exactly one colon, so a value containing ':' or a stray ',' is
            // rejected. Keys and values are trimmed, and a repeated key keeps its last value.
            String[] kv = item.Split(':');
            if (kv.Length != 2)
            {
                ShowErrorReturn("参数格式错误,参数必须是k-v格式,目前是:" + item);
                return false;
            }
            data[kv[0].Trim()] = kv[1].Trim();
        }

        if (!data.ContainsKey("cmd"))
        {
            ShowErrorReturn("参数格式错误,参数里必须有cmd字段:");
            return false;
        }

        if (!data.ContainsKey("excelpath"))
        {
            ShowErrorReturn("参数格式错误,参数里必须有excelpath字段:");
            return false;
        }

        if (!data.ContainsKey("filter"))
        {
            ShowErrorReturn("参数格式错误,参数里必须有filter字段:");
            return false;
        }

        _cmd = data["cmd"];
        _excelpath = data["excelpath"];
        _szFilter = data["filter"];
        return true;
    }

    /// <summary>
    /// Logs and returns null for a missing key; GetParamNoMsg returns "" without logging.
    /// </summary>
    public String GetParam(string szParam)
    {
        if (data.ContainsKey(szParam))
            return data[szParam];
        Debugger.LogError("找不到参数:" + szParam);
        return null;
    }

    public String GetParamNoMsg(string szParam)
    {
        if (data.ContainsKey(szParam))
            return data[szParam];

        return "";
    }
    /// <summary>
    /// Blocks on Console.ReadLine so the message stays visible before the caller gives up.
    /// </summary>
    void ShowErrorReturn(String szTips)
    {
        Console.Write(szTips);
        Console.WriteLine("按任意键退出.");
        Console.ReadLine();
    }

    void ShowAllTips()
    {
        string szTips = @" 
--------转java----------
excel_to_java gm_server  db output map.CqConfig Data

--------转数据库--------
to_mysql./ data 127.0.0.1 root root star_excel_1 server

--------转数据库的java读取类--------
to_mysql_java./ data./ output / java com.sea.dao.impl.excel ExcelDBManager xiaoyouxi

--------mysqljava读取类--------
to_mysql_ts./ data./ output / mysql / ts ExcelDBManager

--------导出为json文件--------
to_json./ data / ./ output / json / ""&\"" xiaoyouxi

--------导出为json对应的c#读取类--------
cmd: to_json_cs,src: ./data,target: ./output/cs/,mainclass: ConfigReader,filter: xiaoyouxi

--------导出为ts文件
excel_to_ts c./ data./ output / ts / ConfigReader

按任意键退出
";
        Console.Write(szTips);
        Console.ReadLine();
    }

}
