/*
 * Writes one C# manager class that loads every generated config table and can also turn them into
 * Lua. CreateDataManager stores the table list and class name in static fields, then calls
 * CreateHead, CreateBody and CreateTail, which all read those fields, so they give valid output
 * only after it has set them. The joined text is written to <szPath>\<szClassName>.cs.
 * RunningData.bUseAsyncLoad chooses between the two LoadTabels forms, and
 * RunningData.bCreateLuaTable adds RunTabels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class CSJsonManagerCreater
{
    /// <summary>
    /// Static state read by every helper below; each CreateDataManager call replaces both values
    /// before generation starts.
    /// </summary>
    private static List<string> m_listTables;
    private static string m_szClassName;

    public static bool CreateDataManager(List<string> listTables, string szPath, string szClassName)
    {
        m_szClassName = szClassName;
        m_listTables = listTables;
        string szResult = CreateHead();
        szResult += CreateBody();
        szResult += CreateTail();
        // The path is joined with a backslash, and File.WriteAllText replaces any existing file;
        // true is returned once the write has finished.
        SaveDataFile(szPath + "\\" + szClassName + ".cs", szResult);
        return true;
    }

    private static String CreateHead()
    {
        String szBegin = "using Sea;\r\n\r\n";
        szBegin += CreateLine("", "public class " + m_szClassName);
        szBegin += "{\r\n\r\n";
        return szBegin;
    }

    private static String CreateBody()
    {
        String szBody = "";
        if( RunningData.bUseAsyncLoad)
            szBody += CreateAsyncLoadTabels();
        else
            szBody += CreateLoadTabels();
        if (RunningData.bCreateLuaTable)
            szBody += CreateRunTabels();
        return szBody;
    }

    /// <summary>
    /// Emits one static Get&lt;Table&gt;(key) per table that forwards to &lt;Table&gt;.GetData. Int
    /// keys take an int parameter; any other key uses the language type of the key column found by
    /// CSCreater.GetKeyParam.
    /// </summary>
    private static string CreateGetFunctions()
    {
        String szFunction = "";
        for (int i = 0; i < m_listTables.Count; i++)
        {
            String szTable = StringTool.FixName(m_listTables[i]);
            CSParam pParam = CSCreater.GetKeyParam(szTable);
            if (pParam.m_eType == E_DATA_TYPE.type_int)
                szFunction += string.Format("\tpublic static {0} Get{0}(int nID)\n", szTable);
            else
                szFunction += string.Format("\tpublic static {0} Get{0}({1} nID)\n", szTable, pParam.m_szLanguageType);
            szFunction += "\t{\n";
            szFunction += string.Format("\t\treturn  {0}.GetData(nID);\n", szTable);
            szFunction += "\t}\n";

        }
        return szFunction;
    }

    /// <summary>
    /// Async form: registers each table's ReadData with ExcelManager.LoadExcel under the fixed
    /// Config namespace, then starts loading with one ExcelManager.LoadAll call after all
    /// registrations.
    /// </summary>
    static  String CreateAsyncLoadTabels()
    {
        String szCode = @"
    public static void LoadTabels()
    {

";
        for (int i = 0; i < m_listTables.Count; i++)
        {
            String szTable = StringTool.FixName(m_listTables[i]);
            szCode += string.Format("\t\tExcelManager.LoadExcel(\"{0}\", Config.{0}.ReadData);\r\n", szTable);

        }
        szCode += "        ExcelManager.LoadAll();\r\n    }\r\n\r\n";
        return szCode;
    }

    /// <summary>
    /// Sync form: calls each table's ReadData in list order with the JSON text from
    /// getJsonData(&lt;table&gt;), qualifying the class with RunningData.ConfigNameSpace.
    /// </summary>
    private static String CreateLoadTabels()
    {

        String szLoadTable = "\tpublic static void LoadTabels()\r\n";
        szLoadTable += "\t{\r\n";

        for (int i = 0; i < m_listTables.Count; i++)
        {
            String szTable = StringTool.FixName(m_listTables[i]);
            szLoadTable += string.Format("\t\t{0}.{1}.ReadData(getJsonData(\"{1}\"));\r\n", RunningData.ConfigNameSpace, szTable);

        }
        szLoadTable += "\t}\r\n";
        return szLoadTable;
    }

    /// <summary>
    /// Emits RunTabels, which sends each table's CreateLuaTable output through
    /// ManagerBase.DispMessage with EVENT_LUA_DOSTRING; the tables must have been generated with
    /// the Lua builder.
    /// </summary>
    private static String CreateRunTabels()
    {

        String szLoadTable = "\tpublic static void RunTabels()\r\n";
        szLoadTable += "\t{\r\n";

        for (int i = 0; i < m_listTables.Count; i++)
        {
            String szTable = StringTool.FixName(m_listTables[i]);
            szLoadTable += string.Format("\t\tManagerBase.DispMessage(\"EVENT_LUA_DOSTRING\",Config.{0}.CreateLuaTable());\r\n", szTable);

        }
        szLoadTable += "\t}\r\n";
        return szLoadTable;
    }


    /// <summary>
    /// Emits a GetReader helper that forwards SQL text to DBManager.Instance.GetResult with 0 as
    /// the first argument.
    /// </summary>
    private static String CreateGetReader()
    {
        String szReader = "\tstatic IDataReader GetReader(string szSql)\r\n";
        szReader += "\t{\r\n";
        szReader += "\t\treturn DBManager.Instance.GetResult(0, szSql);\r\n";
        szReader += "\t}\r\n";
        return szReader;
    }

    private static String CreateLine(String szBegin, string szCode)
    {
        return szBegin + szCode + "\r\n";
    }

    private static String CreateTail()
    {
        return "\r\n}";
    }

    /// <summary>
    /// Writes with Encoding.Default; File.WriteAllText throws on I/O failure instead of returning,
    /// so a false result never occurs.
    /// </summary>
    static bool SaveDataFile(string szFileName, string szData)
    {
        System.IO.File.WriteAllText(szFileName, szData, Encoding.Default);
        return true;
    }




 

}
