/*
 * Generates one TypeScript data class per table, containing fields, getters and setters, a static
 * dictionary keyed by the primary field, a ReadData loader and a GetData lookup. Both entry points
 * turn the field list into TSParam objects in the static m_listParams and take the first primary
 * field as the key. They record that key in m_dicAllKeyParam, then assemble and save the source.
 * The builder methods read this static state, so they must run after an entry point has filled it.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Linq;

public class TSCreater
{
    static string m_szClassName;
    static TSParam m_pKeyParam;

    /// <summary>
    /// Key field of each generated class, kept across calls so that other generators can look up a
    /// table's key type through GetKeyParam; nothing here clears it.
    /// </summary>
    public static Dictionary<string, TSParam> m_dicAllKeyParam = new Dictionary<string, TSParam>();
    /// <summary>
    /// Rebuilt by each entry point; each param's index i is also its reader column number.
    /// </summary>
    static List<TSParam> m_listParams = new List<TSParam>();

    public static bool CreateJsonReaderCode(string szClassName, string szPath, List<CFiledType> listFieldType)
    {
        // The same fixed name serves as the registry key, the generated class name and the file
        // name.
        m_szClassName = StringTool.FixName(szClassName);
        m_listParams.Clear();

        for (int i = 0; i < listFieldType.Count; ++i)
        {
            CFiledType cft = listFieldType[i];
            TSParam p = new TSParam();
            p.SetupParam(i, cft.m_szName, cft.GetDataType(), cft.m_szParams, cft.m_szComment, cft.IsPrimary(),cft.IsExport );
            m_listParams.Add(p);
        }

        // Stops with no output when no field is marked primary.
        if(!GetOutKeyParam())
            return false;

        // A repeated class name is logged and rejected before any file is written.
        if(m_dicAllKeyParam.ContainsKey(m_szClassName))
        {
            Debugger.LogError("类重复注册。");
            return false;
        }
        m_dicAllKeyParam.Add(m_szClassName, m_pKeyParam);
        string szDataCode = CreateHead(m_szClassName);

        szDataCode += CreateBody(m_szClassName);

        szDataCode += "}";
        FileTool.SaveDataFile(szPath + "\\" + m_szClassName + ".ts", szDataCode);
        return true;
    }
    /// <summary>
    /// Yields null for a class that was never registered, because TryGetValue leaves the out value
    /// at its default.
    /// </summary>
    public static TSParam GetKeyParam(string szClassName)
    {
        TSParam pParam;
        m_dicAllKeyParam.TryGetValue(szClassName, out pParam);
        return pParam;
    }
    /// <summary>
    /// Takes the first primary field in column order, so any later primary fields are ignored.
    /// </summary>
    private static bool GetOutKeyParam()
    {
       for (int i = 0; i < m_listParams.Count; ++i)
        {
            TSParam p = m_listParams[i];
            if (p.m_bPrimary)
            {
                m_pKeyParam = p;
                return true;
            }
        }

       Debugger.LogError(string.Format("[{0}]没有找到id字段。", m_szClassName));
       return false;
    }
    private static string CreateHead(string szClassName)
    {
        string szData = " \r\nimport Dictionary from \"../../../util/Dictionary\";\r\nimport dbtool from \"./dbtool\";\r\nimport IDataReader from \"./IDataReader\";\r\n\r\nexport default class " + szClassName + "{\r\n  public constructor() {\r\n  }\r\n";
        return szData;
    }

    static private string CreateBody(string szClassName)
    {
        // Output order is all field declarations first, then all accessor pairs, then the
        // dictionary, ReadData and GetData.
        string returnvalue = "";
        // funs
        for (int i = 0; i < m_listParams.Count; ++i)
        {
            TSParam cParam = m_listParams[i];
            returnvalue += cParam.MakeParamString();
        }

        for (int i = 0; i < m_listParams.Count; ++i)
        {
            TSParam cParam = m_listParams[i];
            returnvalue += cParam.CreateGetSetFunction();
        }

        returnvalue += CreateDictionary();

        returnvalue += CreateReaderFunction();

        returnvalue += CreateGetData();
        return returnvalue;
    }

    private static string CreateDictionary()
    {
        // The dictionary's key type is the key field's language type, and its value type is the
        // generated class.
        return string.Format("\tpublic static m_dicValues:Dictionary<{0}, {1}> = new Dictionary<{0}, {1}>();\n", m_pKeyParam.m_szLanguageType, m_szClassName);
    }

    /// <summary>
    /// Maps a column's language type to the reader call for that column index; any type not listed
    /// falls back to GetString.
    /// </summary>
    private static string CreateParseDataFunction(int index)
    {
        TSParam cParam = m_listParams[index];
        switch (cParam.m_szLanguageType)
        {
            case "int":
                return string.Format("pReader.GetInt32({0})", index);
            case "float":
                return string.Format("pReader.GetFloat({0})", index);
            case "long":
                return string.Format("pReader.GetInt64({0})", index);
            case "bool":
                return string.Format("pReader.GetBoolean({0})", index);
            case "string":
                return string.Format("pReader.GetString({0})", index);
        }

        return string.Format("pReader.GetString({0})", index);
    }

    static private string CreateReaderFunction()
    {
        // The generated ReadData builds one object per row, fills it through its setters, then
        // reads the key from the key column. It returns false at the first duplicate key, and the
        // rows added before that stay in the dictionary.
        string szReadProc = "\r\n    public static ReadData(pReader:IDataReader):boolean\r\n    {\r\n        while (pReader.Read())\r\n        {\r\n";

        szReadProc += "\t\t\t"+ string.Format("var pData:{0} = new {0}();\n", m_szClassName);

        for (int i = 0; i < m_listParams.Count; ++i)
        {
            TSParam cParam = m_listParams[i];
            szReadProc += cParam.CreateSetData();
        }

        // Both int and long keys are read with GetInt32; every other key type is read as a string.
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int || m_pKeyParam.m_eType == E_DATA_TYPE.type_long)
        {
            szReadProc += "\t\t\tvar key = pReader.GetInt32(" + m_pKeyParam.nColom + ");";
        }
        else
        {
            szReadProc += "\t\t\tvar key = pReader.GetString(" + m_pKeyParam.nColom + ");";
        }

        szReadProc += "\r\n            if("+m_szClassName+ ".m_dicValues.ContainsKey(key))\r\n                return false;\r\n            " + m_szClassName + ".m_dicValues.Add(key, pData);\r\n        }\r\n        return true;\r\n    }";
        return szReadProc;

    }

    /// <summary>
    /// Runs the same steps as CreateJsonReaderCode, but uses szClassName as given, without FixName.
    /// </summary>
    internal static bool CreateMysqlReaderCode(string szClassName, string szPath, List<CFiledType> listFieldType)
    {
        m_szClassName = szClassName;
        m_listParams.Clear();

        for (int i = 0; i < listFieldType.Count; ++i)
        {
            CFiledType cft = listFieldType[i];
            TSParam p = new TSParam();
            p.SetupParam(i, cft.m_szName, cft.GetDataType(), cft.m_szParams, cft.m_szComment, cft.IsPrimary(),cft.IsExport );
            m_listParams.Add(p);
        }

        if(!GetOutKeyParam())
            return false;

        if(m_dicAllKeyParam.ContainsKey(m_szClassName))
        {
            Debugger.LogError("类重复注册。");
            return false;
        }
        m_dicAllKeyParam.Add(m_szClassName, m_pKeyParam);
        string szDataCode = CreateHead(szClassName);

        szDataCode += CreateBody(szClassName);

        szDataCode += "}";
        FileTool.SaveDataFile(szPath + "\\" + szClassName + ".ts", szDataCode);
        return true;
    }


    private static string CreateGetData()
    {
        string returnvalue;
        // funs
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int || m_pKeyParam.m_eType == E_DATA_TYPE.type_long)
            returnvalue = string.Format("\n\tpublic static GetData(nKey:number):{0}\n", m_szClassName);
        else
            returnvalue = string.Format("\tpublic static GetData( nKey:string):{0} \n", m_szClassName);

        returnvalue += "\t{\n";
        returnvalue += "\t\treturn this.m_dicValues.TryGetValue(nKey);\n";
        returnvalue += "\t}\n";
        return returnvalue;
    }
}
