/*
 * Reads a command name and its parameters into one shared static CmdParser, then runs one export
 * routine chosen by that name. Each routine fetches the parameters it needs and stops without
 * output when a required one comes back null. It turns relative paths into paths under the current
 * directory joined with a backslash, then passes the work to a generator or manager class. The
 * code-generation commands all call CodeCreater.Instance.CreateCode and differ only in the filter,
 * target kind, data source and package strings they pass. Some of them set static RunningData
 * flags before that call. getAllPath supplies the list of Excel directories shared by most
 * commands.
 */
using System;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;

/*
用vs写的批处理小工具,目前可以辅助如下工作.
1. 将excel数据导入到sqlite,mysql中
2. 将数据库中的数据导出为excel格式
3. 将excel格式变为cs文件, java文件,ts(.d.ts)文件(可以是自定义的cs管理器)
4. 将excel格式导出为json
*/
class Program
{
    static CmdParser cmdParser = new CmdParser();

    static void Main(string[] args)
    {
        // The first GetProperty call loads config.properties from the current directory. When
        // debug is exactly "true", the process waits for a key press before any arguments are
        // parsed.
        if (PropertyReader.GetProperty("debug") == "true")
        {
            Console.WriteLine("调试模式启动，按任意键继续！ ");
            Console.ReadKey(true);
        }

        // When parse fails, the program ends before any command runs. Cmd, Filter and Excelpath
        // are read only after a successful parse.
        if (!cmdParser.parse(args))
        {
            return;
        }

        // Command names must match exactly as spelled here. Any other name falls to default, which
        // prints an error and the usage text.
        switch (cmdParser.Cmd)
        {
            case "tabel_to_excel":             //将数据库的 一个表导出为excel文件
                ExportToExcel();
                break;
            case "to_mysql":                  //将excel文件夹转换为数据库
                ExportToMySql();
                break;
            case "to_mysql_java":
                ExportMysqlJava();
                break;
            case "to_mysql_ts":
                ExportMysqlTS();
                break;
            case "to_json":
                ExportToJson(false);
                break;
            case "to_json_single":                 //将excel文件夹转换为json文件
                ExportToJson(true);
                break;
            case "to_json_cs":                  //cs
                ExportToJsonCS();
                break;
            case "to_mydb_cs":
                ExportToMyDBCS();
                break;
            case "excel_to_server":                //将excel文件转换为event格式
                ExportToServer();
                break;
            case "excel_to_server_all":            //将excel文件夹转换为event格式
                ExportToServerAllFile();
                break;
            case "excel_to_ts":                     //将excel转换为ts定义文件
                ExportToTS();
                break;
            case "to_sql_cs":                       //将cs导出
                ExportToCS();
                break;
            default:
                Debugger.LogError("无法识别的命令:" + cmdParser.Cmd);
                ShowTips();
                break;
        }
        
    }

    ///   <summary>
    /// 导出服务端cs类
    /// </summary>
    static void ExportToCS()
    {
        // A null from GetParam means the parameter is missing, and the command stops without
        // generating anything.
        string szExportPath = cmdParser.GetParam("output");
        if (szExportPath == null)
            return;

        string szManager = cmdParser.GetParam("manager");
        if (szManager == null)
            return;

        // The output path is made relative to the working directory, e.g. output "out\cs" run from
        // C:\work becomes C:\work\out\cs.
        szExportPath = Environment.CurrentDirectory + "\\" + szExportPath;
        Console.WriteLine("导出cs文件目录：" + szExportPath);
        Console.Write("开始生成cs类\n");
        // Passes "cs" as the target kind, "json" as the data source, an empty package and the
        // filter given on the command line.
        CodeCreater.Instance.CreateCode(cmdParser.Filter, getAllPath(), szExportPath,
            "cs", "json", "", szManager, cmdParser);
        Console.Write("生成cs类结束\n");
    }

    ///   <summary>
    /// 导出客户端使用的Json格式数据(包含生成cs类)
    /// </summary>
    static void ExportToJsonCS()
    {
        // These flags are set before the parameters are checked, so they stay changed even when
        // output or manager is missing.
        RunningData.bCreateLuaTable = true;
        RunningData.bAcceptNullFile = false;
        RunningData.bCreateSaveFunction = false;
        RunningData.bUseAsyncLoad = true;
        RunningData.ConfigNameSpace = "Config";

        string szExportPath = cmdParser.GetParam("output");
        if (szExportPath == null)
            return;
        string szJsonPath = Environment.CurrentDirectory + "\\" + cmdParser.Excelpath;
        szExportPath = Environment.CurrentDirectory + "\\" + szExportPath;

        string szManager = cmdParser.GetParam("manager");
        if (szManager == null)
            return;

        Console.WriteLine("导出cs文件目录：" + szExportPath);
        Console.Write("开始生成cs类\n");
        // Differs from ExportToCS only in the "cs_json" target kind and in the RunningData flags
        // set above.
        CodeCreater.Instance.CreateCode(cmdParser.Filter, getAllPath(),
            szExportPath, "cs_json", "json", "", szManager, cmdParser);
        Console.Write("生成cs类结束\n");
    }

    static void ExportToMyDBCS()
    {
        string szExportPath = cmdParser.GetParam("output");
        if (szExportPath == null)
            return;

        string szManager = cmdParser.GetParam("manager");
        if (szManager == null)
            return;

        // The flags are set only after both parameters are present. Each of the four flags is the
        // opposite of its value in ExportToJsonCS, and the namespace is Gate instead of Config.
        RunningData.bCreateLuaTable = false;
        RunningData.bAcceptNullFile = true;
        RunningData.bCreateSaveFunction = true;
        RunningData.bUseAsyncLoad = false;
        RunningData.ConfigNameSpace = "Gate";

        szExportPath = Environment.CurrentDirectory + "\\" + szExportPath;
        Console.WriteLine("导出cs文件目录：" + szExportPath);
        Console.Write("开始生成cs类\n");
        // Uses the fixed filter "c" instead of the command-line filter.
        CodeCreater.Instance.CreateCode("c", getAllPath(),
            szExportPath, "cs_json", "json", "", szManager, cmdParser);
        Console.Write("生成cs类结束\n");
    }

    ///   <summary>
    /// 导出ts(.d.ts)数据(包含生成ts(.d.ts)类)
    /// </summary>
    static void ExportToTS()
    {
        string szExportPath = cmdParser.GetParam("output");
        if (szExportPath == null)
            return;

        string szManager = cmdParser.GetParam("manager");
        if (szManager == null)
            return;

        szExportPath = Environment.CurrentDirectory + "\\" + szExportPath;

        Console.WriteLine("导出ts文件目录：" + szExportPath);
        Console.Write("开始生成ts类\n");
        // Same call shape as ExportToCS, but with "ts" as the target kind.
        CodeCreater.Instance.CreateCode(cmdParser.Filter, getAllPath(), szExportPath,
            "ts", "json", "", szManager, cmdParser);
        Console.Write("生成ts类结束\n");
    }


    /// <summary>
    /// bSingleFile is true for to_json_single and false for to_json; it is handed unchanged to
    /// ExcelToJsonManager.
    /// </summary>
    static void ExportToJson(bool bSingleFile)
    {
        string szExcelJsonPath = cmdParser.GetParam("output");

        if (szExcelJsonPath == null)
            return;
        szExcelJsonPath = Environment.CurrentDirectory + "\\" + szExcelJsonPath;
        // The separator is stored in RunningData.JsonSep before the null check, so a missing sep
        // leaves JsonSep set to null.
        RunningData.JsonSep = cmdParser.GetParam("sep");
        if (RunningData.JsonSep == null)
            return;

        Console.WriteLine("数据库目录：" + szExcelJsonPath);
        // The manager reports success as a bool, and only that result decides which message is
        // printed.
        if (ExcelToJsonManager.ExportToJson(getAllPath(),
            szExcelJsonPath, cmdParser.Filter, bSingleFile) == true)
            Console.Write("导出文件成功。");
        else
            Console.Write("导出文件失败。");  
    }

    ///   <summary>
    /// 导出mysql对应的java类
    /// </summary>
    static void ExportMysqlJava()
    {
        string szExportPath = cmdParser.GetParam("output");
        if (szExportPath == null)
            return;
        szExportPath = Environment.CurrentDirectory + "\\" + szExportPath;

        // The package name is needed only by this command and goes into the package argument,
        // alongside "java" as the target and "mysql" as the source.
        string szPackage = cmdParser.GetParam("package");
        if (szPackage == null)
            return;

        string szManager = cmdParser.GetParam("manager");
        if (szManager == null)
            return;

        Console.WriteLine("导出java文件目录：" + szExportPath);
        Console.Write("开始生成java类\n");
        CodeCreater.Instance.CreateCode(cmdParser.Filter, getAllPath(), szExportPath,
            "java", "mysql", szPackage, szManager, cmdParser);
        Console.Write("生成java类结束\n");
    }

    ///   <summary>
    /// 导出mysql对应的ts类
    /// </summary>
    static void ExportMysqlTS()
    {
        string szExportPath = cmdParser.GetParam("output");
        if (szExportPath == null)
            return;
        szExportPath = Environment.CurrentDirectory + "\\" + szExportPath;

        string szManager = cmdParser.GetParam("manager");
        if (szManager == null)
            return;

        Console.WriteLine("导出java文件目录：" + szExportPath);
        Console.Write("开始生成java类\n");
        // Uses the fixed filter "c", with "ts" as the target, "mysql" as the source and an empty
        // package.
        CodeCreater.Instance.CreateCode("c", getAllPath(), szExportPath,
            "ts", "mysql", "", szManager, cmdParser);
        Console.Write("生成java类结束\n");
    }

    ///   <summary>
    /// 数据库转换
    /// </summary>
    static void ExportToMySql()
    {
        // These values are fetched without null checks and passed on as they are. The output path
        // is also passed without being joined to the current directory.
        string host = cmdParser.GetParam("host");
        string account = cmdParser.GetParam("account");
        string password = cmdParser.GetParam("password");
        string dbname = cmdParser.GetParam("dbname");
        string szServerJsonPath = cmdParser.GetParam("output");
        // append is optional, so it is read without a message when missing.
        string szAppend = cmdParser.GetParamNoMsg("append");
        string rawFilter = cmdParser.Filter;

        // Only the exact text "true" enables append; any other value, or a missing parameter,
        // gives false.
        bool bAppend = szAppend == "true";

        if (ExcelToMysqlManager.ExportToDB(getAllPath(),
            host, account, password, dbname, rawFilter, szServerJsonPath, bAppend) == true)
            Console.Write("导出文件成功。");
        else
            Console.Write("导出文件失败。");
    }

    /// <summary>
    /// Returns one or two directories. The first always comes from Excelpath; the second is added
    /// only when excelpath2 is present and not empty. E.g. excelpath "excel" and excelpath2
    /// "excel2" run from C:\work give [C:\work\excel, C:\work\excel2].
    /// </summary>
    public static List<string> getAllPath()
    {
        string _Excelpath = Environment.CurrentDirectory + "\\" + cmdParser.Excelpath;
        Console.WriteLine("Excel目录：" + _Excelpath);
        List<string> list = new List<string>();
        list.Add(_Excelpath);

        string excelpath2 = cmdParser.GetParamNoMsg("excelpath2");
        // Both a null and an empty excelpath2 leave the list with only the first directory.
        if (excelpath2 != null && excelpath2.Length>0)
        {
            string _Excelpath2 = Environment.CurrentDirectory + "\\" + excelpath2;
            Console.WriteLine("Excel目录2：" + _Excelpath2);
            list.Add(_Excelpath2);
        }
        return list;
    }

    ///   <summary>
    /// 导出为服务器格式
    /// </summary>
    static void ExportToServer()
    {
        string dbname = cmdParser.GetParam("dbname");
        if (dbname == null)
            return;
        // The server address comes from config.properties, not the command line. GetProperty
        // returns "" both for a missing key and for a failed load, so this length check covers
        // both cases.
        string szServer = PropertyReader.GetProperty("server");
        if (szServer.Length == 0)
            return;
        // Here Excelpath is passed as a single Excel path, not as a directory list.
        string szExcelPath = Environment.CurrentDirectory + "\\" + cmdParser.Excelpath;

        Console.WriteLine("excel文件名称：" + szExcelPath);
        Console.WriteLine("服务器地址：" + szServer);
        if (ExcelToServer.ExportToServer(szExcelPath, szServer, dbname, cmdParser.Filter) == true)
            Console.Write("导出文件成功。");
        else
            Console.Write("导出文件失败。");
    }

    ///   <summary>
    /// 导出单独的文件为服务器格式
    /// </summary>
    static void ExportToServerAllFile()
    {
        Debugger.LogError("暂未支持同步所有文件");
    }

    ///   <summary>
    /// 将数据库中的表导出为Excel格式的表
    /// </summary>
    static void ExportToExcel()
    {
        // Here Excelpath names the Excel file to write. The database path and table name are both
        // required, and a null for either stops the command.
        string szDBPath = cmdParser.GetParam("dbpath");
        string szExcelPath = cmdParser.Excelpath;
        string sztabelName = cmdParser.GetParam("tabelname");
        if (szDBPath == null || sztabelName == null)
            return;

        szDBPath = Environment.CurrentDirectory + "\\" + szDBPath;
        szExcelPath = Environment.CurrentDirectory + "\\" + szExcelPath;

        Console.WriteLine("DB文件为：" + szDBPath);
        Console.WriteLine("表名称：" + sztabelName);
        Console.WriteLine("excel文件名称：" + szExcelPath);
        if (DBToExcel.ExportToExcel(szDBPath, sztabelName, szExcelPath) == true)
            Console.Write("导出文件成功。");
        else
            Console.Write("导出文件失败。");
    }

    /// <summary>
    /// 命令提示
    /// </summary>
    static void ShowTipsToExcel()
    {
        Console.WriteLine("1.  tabel_to_excel 把数据库中的一个表导出为excel文件。");
        Console.WriteLine("                     参数1：db文件");
        Console.WriteLine("                     参数2：db表名");
        Console.WriteLine("                     参数3：xlsx表名");

    }

    static void ShowTipsToDB()
    {
        Console.WriteLine("2.  excel_to_db  把文件夹中的excel格式导入到数据库。");
        Console.WriteLine("                     参数1：过滤器：client 或者 game_server 或者 world_server 或者 gm_server");
        Console.WriteLine("                     参数2：excel文件目录");
        Console.WriteLine("                     参数3：db文件目录");
        Console.WriteLine("");
    }

    static void ShowTipsToCS()
    {
        Console.WriteLine("3.  excel_to_cs  根据excel导出cs。");
        Console.WriteLine("                     参数1：过滤器：client 或者 game_server 或者 world_server 或者 gm_server");
        Console.WriteLine("                     参数2：excel文件目录");
        Console.WriteLine("                     参数3：db文件目录");
        Console.WriteLine("                     参数4：项目名称,例如 xiaoyouxi,server");
        Console.WriteLine("");

    }

    static void ShowTipsToJava()
    {
        Console.WriteLine("4.  excel_to_java  根据excel导出java。");
        Console.WriteLine("                     参数1：过滤器：client 或者 game_server 或者 world_server 或者 gm_server");
        Console.WriteLine("                     参数2：excel文件目录");
        Console.WriteLine("                     参数3：Java文件目录");
        Console.WriteLine("                     参数4：Java包名称");
        Console.WriteLine("                     参数5：Java管理器名称");
        Console.WriteLine("");

    }


    /// <summary>
    /// Prints the usage header followed by the tabel_to_excel and excel_to_db sections.
    /// </summary>
    static void ShowTips()
    {
        Console.WriteLine("命令格式（参数用空格分隔）: ");
        ShowTipsToExcel();
        ShowTipsToDB();
    }

}
