/*
 * Generates the source of a Java manager class as text and writes it to disk. CreateDataManager
 * stores the table list, class name and package in static fields, then joins the header, the body
 * and a closing brace. It saves the result as <path>\<ClassName>.java. The body builders read the
 * static table list, so they depend on CreateDataManager having set it first. That state is shared
 * by every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;

public class JavaManagerCreater
{
    /// <summary>
    /// Table names set by CreateDataManager and read by each generator method; each name becomes a
    /// Java class reference in the output.
    /// </summary>
    static List<string> m_listTables;
    static string m_szClassName;
    static string m_szPackageName;

    /// <summary>
    /// Returns true whenever it completes; a failed write surfaces as an exception from
    /// StreamWriter, not as false.
    /// </summary>
    public static bool CreateDataManager(List<string> listTables, string szPath, string szClassName, string szPackageName)
    {
        m_szClassName = szClassName;
        m_szPackageName = szPackageName;
        m_listTables = listTables;
        string szDataCode = CreateHead();

        szDataCode += CreateBody();

        szDataCode += CreateTail();

        // Joined with a literal backslash, e.g. szPath "out" and class "DataMgr" give
        // out\DataMgr.java.
        SaveDataFile(szPath + "\\" + szClassName + ".java", szDataCode);
        return true;
    }

    /// <summary>
    /// Wraps the CloseStatement text from CreateClose in a class named DBTool.
    /// </summary>
    private static string CreateDBClass()
    {
        string szData = "";

        szData += "class DBTool\n";
        szData += "{\n";
        szData += CreateClose();//close
        szData += "}\n";
        return szData;
    }

    private static string CreateHead()
    {
        string szData = "package " + m_szPackageName + ";\n";

        // Imports the Connection type plus the pool and tool classes that the generated methods
        // call.
        szData += "import java.sql.Connection;\r\nimport com.sea.base.dbpool.DBPool;\r\nimport com.sea.dao.tool.dbtool;\r\n/*******自动生成代码,请不要手动修改.  by norvitix *******/\r\n\r\n";
        //class
        szData += "public class " + m_szClassName + "\n";
        szData += "{\n";

        return szData;
    }

    private static string CreateBody()
    {
        string szData = "";
        // funs
        szData += CreateLoadTabels();//加载表
        // Body order in the output is LoadTabels, then clearTabels, then ReloadTable.
        szData += CreateClearTabels();
        szData += CreateReLoadTabel();
        return szData;
    }

    /// <summary>
    /// The getter's parameter type follows the key field type recorded by JavaCreater: int keys
    /// take int and every other type takes String. This method uses the table name unchanged, while
    /// the other builders pass it through StringTool.FixName.
    /// </summary>
    private static string CreateGetFunctions()
    {
        string returnvalue = "";
        for (int i = 0; i < m_listTables.Count; i++ )
        {
            string szClassName = m_listTables[i];
            JavaParam pParam = JavaCreater.GetKeyParam(szClassName);
            if(pParam.m_eType==E_DATA_TYPE.type_int)
                returnvalue += "\tpublic static " + szClassName + " Get" + szClassName + "(int nID)\n";
            else
                returnvalue += "\tpublic static " + szClassName + " Get" + szClassName + "(String nID)\n";
            returnvalue += "\t{\n";
            returnvalue += "\t\treturn  "+szClassName+".GetData(nID);"  +"\n";
            returnvalue += "\t}\n";
        }
        return returnvalue;
    }
    private static string CreateClose()
    {
        string returnvalue = "";
        // Closes the connection and the result set inside one try and swallows any Throwable. The
        // statement is closed in finally, so that close still runs when an earlier close throws.
        returnvalue += "  public static void CloseStatement(Connection pConnect,Statement stmt, ResultSet pReader)\r\n\t{\r\n\t\ttry\r\n\t\t{\r\n\t\t\tif(pConnect!=null)\r\n\t\t\t{\r\n\t\t\t\tpConnect.close();\r\n\t\t\t}\r\n\t\t\t\r\n\t\t\t\r\n\t\t\tif (pReader != null)\r\n\t\t\t{\r\n\t\t\t\tpReader.close();\r\n\t\t\t}\r\n\t\t\t\r\n\t\t}\r\n\t\tcatch (Throwable e)\r\n\t\t{\r\n\t\t\t//CUntil.PrintStatckInfo( e );\r\n\t\t}\r\n\t\tfinally\r\n\t\t{\r\n\t\t\tif (stmt != null)\r\n\t\t\t{\r\n\t\t\t\t try\r\n\t\t\t\t{\r\n\t\t\t\t\t stmt.close();\r\n\t\t\t\t}\r\n\t\t\t\tcatch(Throwable e)\r\n\t\t\t\t{\r\n\t\t\t\t\t//CUntil.PrintStatckInfo( e );\r\n\t\t\t\t}\r\n\t\t\t}\r\n\t\t}\r\n\t}\r\n}";
        return returnvalue;
    }

    /// <summary>
    /// The generated LoadTabels reads the tables in list order from the pooled connection and
    /// returns false at the first table whose readData fails, so later tables stay unloaded. E.g.
    /// [Item, Skill] gives two if-lines, with Item checked first.
    /// </summary>
    private static string CreateLoadTabels()
    {
        string returnvalue = "";
        returnvalue += "\tpublic static boolean LoadTabels()\n";
        returnvalue += "\t{\n";
        for (int i = 0; i < m_listTables.Count; i++)
        {
            string szClassName = StringTool.FixName(m_listTables[i]);
            returnvalue += "\t\tif(!" + szClassName + ".readData(DBPool.getExcelDataConn()))\treturn false;\n";
        }
        returnvalue += "\t\treturn true;\n";
        returnvalue += "\t}\n";
        return returnvalue;
    }

    /// <summary>
    /// The generated clearTabels empties each table class's static m_dicValues.
    /// </summary>
    private static string CreateClearTabels()
    {
        string returnvalue = "";
        returnvalue += "\tpublic static void clearTabels()\n";
        returnvalue += "\t{\n";
        for (int i = 0; i < m_listTables.Count; i++)
        {
            string szClassName = StringTool.FixName(m_listTables[i]);
            returnvalue += "\t\t" + szClassName + ".m_dicValues.clear();\n";
        }
        returnvalue += "\t}\n";
        return returnvalue;
    }

    /// <summary>
    /// Emits a Java string switch with one case per fixed class name, and each case reloads the
    /// class with that same name. A name that matches no case falls out of the switch, is logged,
    /// and returns false.
    /// </summary>
    private static string CreateReLoadTabel()
    {
        string returnvalue = "";
        returnvalue += "  public static boolean ReloadTable(Connection pConnect,String szTable)\r\n    {\r\n        switch(szTable)\r\n\t\t{\r\n";

        for (int i = 0; i < m_listTables.Count; i++)
        {
            string szClassName = StringTool.FixName(m_listTables[i]);
            returnvalue += "\t\tcase \""+szClassName+"\":return "+szClassName+".ReloadData(pConnect);\n";
        }
        returnvalue += "        }\r\n        dbtool.ErrorLog( \"Reload table error!。have no table =\" + szTable);\r\n        return false;\r\n}\r\n";
        return returnvalue;
    }

    private static string CreateTail()
    {
        return "}";
    }

    /// <summary>
    /// The false flag overwrites any existing file; new UTF8Encoding(false) writes UTF-8 with no
    /// byte-order mark.
    /// </summary>
    private static bool SaveDataFile(string szFileName, string szData)
    {
        StreamWriter pSave = new StreamWriter(szFileName, false, new UTF8Encoding(false));
        pSave.Write(szData);
        pSave.Close();
        return true;
    }

}
