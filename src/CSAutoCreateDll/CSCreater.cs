/*
 * Generates one C# source file per spreadsheet table. CreateReaderCode turns the exported fields
 * into CSParam objects, picks the key field and registers it in a static class-to-key map, then
 * joins head, body and tail text and writes it to disk. The generated class keeps its rows in a
 * static dictionary keyed by the key field, fills it from an IDataReader, and offers lookup and
 * SELECT text. The key map outlives each call and is read later when the manager class is
 * generated, so every table must pass through here first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

public class CSCreater
{
    /// <summary>
    /// Shared instance used by the driver; its per-table fields below are overwritten on each
    /// CreateReaderCode call, so calls on it must not overlap.
    /// </summary>
    public static readonly CSCreater Inst = new CSCreater();

    /// <summary>
    /// Static registry from fixed class name to key field. Every successful CreateReaderCode fills
    /// it and nothing here clears it, so a second table with the same fixed name in one run is
    /// rejected.
    /// </summary>
    public static Dictionary<string, CSParam> m_dicAllKeyParam = new Dictionary<string, CSParam>();
    /// <summary>
    /// Per-table state: the exported fields in sheet order, the fixed class name and the chosen key
    /// field. Every Create* helper reads these, so they are valid only after CreateReaderCode has
    /// filled them.
    /// </summary>
    protected List<CSParam> m_listParams = new List<CSParam>();
    protected string m_szClassName;
    protected CSParam m_pKeyParam;

    public bool CreateReaderCode(string szClassName, string szPath, string excelName, List<CFiledType> listFieldType)
    {
        m_szClassName = StringTool.FixName(szClassName);
        m_listParams.Clear();
        // The index passed is the position in the full field list, not among exported fields: with
        // fields A (exported), B (skipped) and C (exported), the two params get 0 and 2.
        for (var i = 0; i < listFieldType.Count; ++i)
        {
            CFiledType pFieldType = listFieldType[i];


            if (pFieldType.IsExport)
            {
                CSParam pNewParam = new CSParam();
                // A field whose setup fails aborts the whole table before anything is registered
                // or written.
                if (!pNewParam.SetupParam(i, pFieldType.m_szName, pFieldType.GetDataType(), pFieldType.m_szParams, pFieldType.m_szComment,pFieldType.IsPrimary(), pFieldType.IsExport))
                    return false;

                m_listParams.Add(pNewParam);

            }
        }
       
        // The key must be found before registering, because the registry stores m_pKeyParam and
        // the generated dictionary, ReadData and GetData all depend on its type.
        if (!GetOutKeyParam())
        {
            return false;
        }

        // A duplicate name fails the table; the earlier entry is kept and no file is written.
        if (m_dicAllKeyParam.ContainsKey(m_szClassName))
        {
            Debugger.LogError("类重复注册。");
            return false;
        }

        m_dicAllKeyParam.Add(m_szClassName, m_pKeyParam);

        string szData = CreateHead(excelName, m_szClassName);

        szData += CreateBody(m_szClassName);
        szData += CreateTail();

        // The path is joined with a backslash, so directory out and class Item give out\Item.cs;
        // an existing file is overwritten.
        SaveDataFile(szPath + "\\" + m_szClassName + ".cs", szData);
        return true;
    }

    /// <summary>
    /// Returns null when no table of that name was registered, so callers need the table classes
    /// generated first.
    /// </summary>
    public static CSParam GetKeyParam(string szClassName)
    {
        CSParam pKeyParam;
        m_dicAllKeyParam.TryGetValue(szClassName, out pKeyParam);
        return pKeyParam;
    }


    /// <summary>
    /// Picks the first exported field whose comma-separated params contain the exact token key.
    /// Matching is case-sensitive and untrimmed, so "unique,key" matches but "unique, key" does
    /// not, because its second piece is " key". Logs and fails if no field qualifies.
    /// </summary>
    bool GetOutKeyParam()
    {
        for (var i = 0; i < m_listParams.Count; ++i)
        {
            CSParam pParam = m_listParams[i];
            string[] szArgs = pParam.m_szParam.Split(',');
            for (var j = 0; j < szArgs.Length; ++j)
            {
                if (szArgs[j].Equals("key"))
                {
                    m_pKeyParam = pParam;
                    return true;
                }
            }

        }
        Debugger.LogError(string.Format("[{0}]没有找到id字段。", m_szClassName));
        return false;
    }


    /// <summary>
    /// Emits the using line, the class header and an empty public constructor; the class brace
    /// opened here is closed only by CreateTail.
    /// </summary>
    protected virtual string CreateHead(string szFileName, string szClassName)
    {
        string szData = "using System.Collections.Generic;\r\n" + "public class " + szClassName + "\r\n";
        szData += "\t\t{\r\n";
        szData += "\t\tpublic " + szClassName + "()\r\n";

        szData += "\t\t\t{\r\n";
        szData += "\t\t\t}\r\n";

        return szData;
    }
    protected virtual string CreateTail()
    {
        return "\r\n}";
    }
    /// <summary>
    /// Generated members come in this order: field declarations, all getters and setters, the row
    /// dictionary, the field-comment table, ReadData, GetData and GetSql. Each piece reads the
    /// per-table state, so m_pKeyParam must already be set.
    /// </summary>
    protected virtual string CreateBody(string szClassName)
    {
        var szData = "";
        int i;
        for (i = 0; i < m_listParams.Count; ++i)
        {
            CSParam pParam = m_listParams[i];
            szData += pParam.MakeParamString();
        }

        for (i = 0; i < m_listParams.Count; ++i)
        {
            CSParam pParam = m_listParams[i];
            szData += pParam.CreateGetSetFunction();
        }

        szData += CreateDictionary();

        szData += CreateFieldReader();
        szData += CreateReaderFunction();

        szData += CreateGetData();
        szData += CreateGetSql();

        return szData;
    }

    protected string CreateDictionary()
    {
        // The key type comes from the key field's language type, so a long key yields
        // Dictionary<long, Item>.
        return string.Format("\t\tpublic static Dictionary<{0}, {1}> m_dicValues= new Dictionary<{0}, {1}>();\r\n",m_pKeyParam.m_szLanguageType, m_szClassName);
    }


    /// <summary>
    /// The emitted comment lookups go through m_dicFields, which the generated ReadData fills from
    /// the reader's own field table.
    /// </summary>
    protected string CreateFieldReader()
    {
        return "\r\n         public static Dictionary<string, CFieldDefine> m_dicFields = new Dictionary<string, CFieldDefine>();\r\n\r\n" +
            "        public static string GetCommentTiny(string szFiledName)\r\n" +
            "        {\r\n" +
            "            CFieldDefine d;\r\n            m_dicFields.TryGetValue(szFiledName, out d);\r\n" +
            "            return d.m_szCommentTiny;\r\n" +
            "        }\r\n" +
            "        public static string GetCommentFull(string szFiledName)\r\n" +
            "        {\r\n" +
            "            CFieldDefine d;\r\n" +
            "            m_dicFields.TryGetValue(szFiledName, out d);\r\n" +
            "            return d.m_szCommentFull;\r\n" +
            "        }";
    }

    /// <summary>
    /// Maps a language type to the IDataReader getter for column i; string and any type not listed
    /// both use GetString.
    /// </summary>
    protected string CreateParseDataFunction(int i)
    {

        CSParam pParam = m_listParams[i];

        switch (pParam.m_szLanguageType)
        {
            case "int":
                return string.Format("pReader.GetInt32({0})", i);
            case "float":
                return string.Format("pReader.GetFloat({0})", i);
            case "long":
                return string.Format("pReader.GetInt64({0})", i);
            case "bool":
                return string.Format("pReader.GetBoolean({0})", i);
            case "string":
                return string.Format("pReader.GetString({0})", i);
            default:
                return string.Format("pReader.GetString({0})", i);
        }
    }
    protected string CreateReaderFunction()
    {
        // The generated ReadData first moves the reader's field definitions into m_dicFields,
        // logging and skipping names already present. It then clears the reader's copy and reads
        // rows.
        var szData = "\r\n        public static bool  ReadData(IDataReader pReader)\r\n" +
        "        {\r\n" +
        "            foreach(var item in pReader.m_dicFields)\r\n" +
        "            {\r\n" +
        "                if (m_dicFields.ContainsKey(item.Key))\r\n" +
        "                    dbtool.LogError(\"Tips.数据重复:\"+item.Key);\r\n" +
        "                else\r\n" +
        "                    m_dicFields.Add(item.Key, item.Value);\r\n" +
        "            }\r\n" +
        "            pReader.m_dicFields.Clear();\r\n" +
        "\r\n" +
        "            while (pReader.Read())\r\n" +
        "            {\r\n" +
        "                ";

        szData += string.Format("{0} pData = new {0}();\r\n", m_szClassName);

        // Each field adds one setter call that reads its own column (see CSParam.CreateSetData).
        for (var i = 0; i < m_listParams.Count; ++i)
        {
            CSParam pParam = m_listParams[i];
            szData += pParam.CreateSetData();
        }

        // The key is read again from its column with a getter chosen by type: int uses GetInt32,
        // long uses GetInt64, and anything else uses GetString. This must agree with the
        // dictionary key type from CreateDictionary.
        if (m_pKeyParam.m_szLanguageType == "int")
        {
            szData += "\t\t\t\tint key = pReader.GetInt32(" + m_pKeyParam.nColom + ");";
        }
        else if (m_pKeyParam.m_szLanguageType == "long")
        {
            szData += "\t\t\t\tlong key = pReader.GetInt64(" + m_pKeyParam.nColom + ");";
        }
        else
        {
            szData += "\t\t\t\tstring key = pReader.GetString(" + m_pKeyParam.nColom + ");";
        }
        // On a duplicate key the generated method returns false at once; rows read before it stay
        // in m_dicValues.
        szData += "\r\n                if(m_dicValues.ContainsKey(key))\r\n                    return false;\r\n" +
            "                m_dicValues.Add(key, pData);\r\n            }\r\n            return true;\r\n        }\r\n";
        return szData;
    }

    protected string CreateGetData()
    {
                string szFunction;
        // An int key produces GetData(int nKey); otherwise the key's language type is used, e.g.
        // GetData(string nKey). The generated body returns null when the key is absent.
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
            szFunction = string.Format("\t\tpublic static {0} GetData(int nKey)\r\n", m_szClassName);
        else
            szFunction = string.Format("\t\tpublic static {0} GetData({1} nKey)\r\n", m_szClassName, m_pKeyParam.m_szLanguageType);


        szFunction += "          {\r\n           if (m_dicValues.ContainsKey(nKey))\r\n               return m_dicValues[nKey];\r\n               return null;\r\n         }\r\n";

        return szFunction;
    }
    protected string CreateGetSql()
    {
        var szData = "\t\tpublic static string GetSql()\r\n";
        szData += "\t\t{\r\n";
        szData += "\t\t\t return \"select ";
        // Columns are listed in m_listParams order, so fields id and name in class Item give
        // "select id,name from Item;". With no fields, nothing stands between select and from.
        for (int i = 0; i < m_listParams.Count; ++i)
        {
            CSParam pParam = m_listParams[i];
            szData += pParam.m_szName;
            if (i < m_listParams.Count - 1)
            {
                szData += ",";
            }
        }
        szData += " from " + m_szClassName + ";\";\r\n";
        szData += "\t\t}\r\n";
        return szData;
    }



    protected bool SaveDataFile(string szFileName, string szData)
    {
        // Encoding.Default is the system code page on .NET Framework and UTF-8 on .NET Core, so
        // how non-ASCII text is written depends on the runtime. I/O exceptions propagate to the
        // caller.
        File.WriteAllText(szFileName, szData, Encoding.Default);
        return true;
    }


}
