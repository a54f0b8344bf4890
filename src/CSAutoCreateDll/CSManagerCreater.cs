/*
 * Generates the C# manager class that loads every table class and looks rows up in it.
 * CreateDataManager stores the table list and class name in static fields, then joins head, body
 * and tail into one .cs file. The body emits a GetReader helper, a LoadTabels method that calls
 * each table's ReadData with its own SELECT, and one typed Get accessor per table whose key type
 * comes from CSCreater's registry.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
public class CSManagerCreater
{
    /// <summary>
    /// Set by CreateDataManager and read by every helper below.
    /// </summary>
    private static List<string> m_listTables;
    private static string m_szClassName;


    public static bool CreateDataManager(List<string> listTables, string szPath, string szClassName)
    {
        m_szClassName = szClassName;

        m_listTables = listTables;
        var szData = CreateHead();
        szData += CreateBody();
        szData += CreateTail();

        SaveDataFile(szPath + "\\" + szClassName + ".cs", szData);
        return true;
    }

    private static string CreateHead()
    {
        var szData = "using System.Data;\nusing System.Collections.Generic;\n" +
            string.Format("public class {0}\n", m_szClassName);
        szData += "{\n";
        return szData;
    }

    static string CreateBody()
    {
        string szData = CreateGetReader();

        szData += CreateLoadTabels();
        szData += CreateGetFunctions();
        return szData;
    }

    static string CreateGetFunctions()
    {
        string szData = "";
        for (var i = 0; i < m_listTables.Count; ++i)
        {
            string pTable = StringTool.FixName(m_listTables[i]);

            // The table must already have been registered by CSCreater.CreateReaderCode; for an
            // unregistered name this returns null and the next line throws.
            CSParam pKeyParam = CSCreater.GetKeyParam(pTable);

            // An int key gives Get<Table>(int nID); other keys use the key's language type. The
            // body forwards to the table's generated GetData.
            if (pKeyParam.m_eType == E_DATA_TYPE.type_int)
                szData += string.Format("\tpublic static {0} Get{0}(int nID)\n", pTable);
            else
                szData += string.Format("\tpublic static {0} Get{0}({1} nID)\n", pTable, pKeyParam.m_szLanguageType);

            szData += "\t{\n";
            szData += string.Format("\t\treturn  {0}.GetData(nID);\n", pTable);
            szData += "\t}\n";
        }

        return szData;
    }

    static string CreateLoadTabels()
    {
        var szData = "\tpublic static void LoadTabels()\n";
        szData += "\t{\n";

        for (var i = 0; i < m_listTables.Count; ++i)
        {
            // Tables load in list order, each through a reader built from its own generated
            // SELECT.
            szData += string.Format("\t\t{0}.ReadData(GetReader({0}.GetSql()));\n", StringTool.FixName(m_listTables[i]));
        }
        szData += "\t}\n";
        return szData;
    }

    static string CreateGetReader()
    {
        var szData = "\tstatic IDataReader GetReader(string szSql)\n";
        szData += "\t{\n";
        // Every generated query goes through DBManager.Instance.GetResult with the same first
        // argument, 0.
        szData += "\t\treturn DBManager.Instance.GetResult(0, szSql);\n";
        szData += "\t}\n";
        return szData;
    }

    static string CreateTail()
    {
        return "}";
    }


    static bool SaveDataFile(string szFileName, string szData)
    {
        File.WriteAllText(szFileName, szData, Encoding.Default);

        return true;
    }
}
