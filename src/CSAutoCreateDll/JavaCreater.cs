/*
 * Generates one Java class per table that caches rows from a JDBC connection in a static HashMap.
 * CreateReaderCode fills static fields with the exported params, the SQL table name and the
 * primary key, registers the key in a static map, then builds the class text from CreateHead and
 * CreateBody and saves it. The generated class offers readData for the first load, ReloadData to
 * refresh cached objects in place, SaveData to write one object back with UPDATE, CreateExcel to
 * dump headers and rows, plus GetData and GetSql. All state is static, so one table is generated
 * at a time and the helpers depend on the order in which CreateBody calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class JavaCreater
{
    /// <summary>
    /// Registry from fixed class name to primary key, kept across calls; unlike the C# generator, a
    /// repeated name is accepted and skipped.
    /// </summary>
    public static Dictionary<string, JavaParam> m_dicAllKeyParam = new Dictionary<string, JavaParam>();
    /// <summary>
    /// Per-table state rewritten by each CreateReaderCode call and read by every Create* helper.
    /// </summary>
    private static List<JavaParam> m_listParams = new List<JavaParam>();
    private static string m_szClassName;
    private static string m_szTableName;
    private static string m_szPackageName;
    private static JavaParam m_pKeyParam;

    public static bool CreateReaderCode(string szFileName, string szClassName, string szPath, TableContainer tableContainer, string szPackageName)
    {
        m_szClassName = StringTool.FixName(szClassName);
        // The SQL table name is derived from the raw class name, while m_szClassName is the fixed
        // Java name; generated SQL uses the first and generated Java code uses the second.
        m_szTableName = ExcelToSql.GetTableName(tableContainer.GetClassName());

        var listField = tableContainer.FieldList;
        m_szPackageName = szPackageName;

        m_listParams.Clear();
        for (var i = 0; i < listField.Count; ++i)
        {
            CFiledType pFieldType = listField[i];
            // Every field is set up, exported or not, so a failing non-exported field still fails
            // the table; only exported params are kept.
            JavaParam pNewParam = new JavaParam();
            if (!pNewParam.SetupParam(i, pFieldType.m_szName, pFieldType.GetDataType(), pFieldType.m_szParams, pFieldType.m_szComment,pFieldType.IsPrimary(), pFieldType.IsExport))
                return false;

            if (pNewParam.m_bExport )
                m_listParams.Add(pNewParam);
        }
        
        if (!GetOutKeyParam())
        {
            return false;
        }

        // A repeated name, as when several directories hold the same table, returns success
        // without writing a second file; the first registration's key stays.
        if (m_dicAllKeyParam.ContainsKey(m_szClassName))
        {

            Console.WriteLine("已经注册类："+ m_szClassName+"  在多目录配置的时候允许出现该情况。");
            return true;
        }

        m_dicAllKeyParam.Add(m_szClassName, m_pKeyParam);

        // Head and body receive the raw name and fix it themselves; the closing brace of the class
        // is appended here.
        string szData = CreateHead(szFileName, szClassName);

        szData += CreateBody(szClassName);
        szData += "}";

        FileTool.SaveDataFile(szPath + "\\"+ StringTool.FixName(szClassName) + ".java", szData);
        return true;
    }

    /// <summary>
    /// Returns null for names never registered.
    /// </summary>
    public static JavaParam GetKeyParam(string szClassName)
    {
        JavaParam pKeyParam;
        m_dicAllKeyParam.TryGetValue(szClassName, out pKeyParam);
        return pKeyParam;
    }


    /// <summary>
    /// Emits the package line, the JDBC and collection imports, a header comment naming the source
    /// workbook, and the class opening.
    /// </summary>
    static string CreateHead(string szFileName, string szClassName)
    {
        var szData = "";
        szData += string.Format("package {0};\n", m_szPackageName) +
        "import java.sql.Connection;\r\n" +
        "import java.sql.ResultSet;\r\n" +
        "import java.sql.Statement;\r\n" +
        "import java.util.ArrayList;\r\n" +
        "import java.util.HashMap;\r\n" +
        "import java.util.List;\r\n" +
        "import java.util.Set;\r\n" +
        "import java.util.TreeSet;\r\n" +
        "import com.sea.dao.tool.dbtool;\r\n" +
        "// excel 文件名:" + szFileName + ",该类为自动生成代码,请不要手动修改.  by lin.haoyu \r\n" +
        "\r\n" +
        "public class " + StringTool.FixName(szClassName) + "\n";
        szData += "{\n";
        return szData;
    }
    /// <summary>
    /// Call order matters: CreateReaderFunction assigns every param's 1-based nColom before
    /// CreateReloadFunction reads those columns. Swapping the two would emit reload code with
    /// whatever columns the params held before.
    /// </summary>
    static string CreateBody(string szClassName)
    {
        var szData = "";
        int i;
        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            szData += pParam.MakeParamString();
        }

        szData += CreateDictionary();

        szData += "    public " + StringTool.FixName(szClassName)+"()\n";
        szData += "\t{\n";
        szData += "\t}\n";

        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            szData += pParam.CreateGetSetFunction();
        }

        szData += CreateReaderFunction();

        szData += CreateReloadFunction();

        szData += CreateSaveData();
        szData += CreateExcelFunction();

        szData += CreateGetData();
        szData += CreateGetSql();
        return szData;
    }
    static string CreateDictionary()
    {
        // An int key maps to HashMap<Integer, ...>; string and stringex keys map to
        // HashMap<String, ...>.
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
            return string.Format("\tpublic static HashMap<Integer, {0}> m_dicValues= new HashMap<Integer, {0}>();\n", m_szClassName);
        else
            return string.Format("\tpublic static HashMap<String, {0}> m_dicValues= new HashMap<String, {0}>();\n", m_szClassName);
    }

    /// <summary>
    /// The generated CreateExcel returns four header rows (field names, spreadsheet types, params
    /// and comments), followed by one row per cached object.
    /// </summary>
    static string CreateExcelFunction()
    {
        var szData = "\tpublic static List<Object[]> CreateExcel()\r\n\t{\r\n\t\tList<Object[]> allData = new ArrayList<Object[]>();\r\n";
        szData += "\t\tObject[] objFieldNameArray = {";
        int i;
        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            szData += string.Format("\"{0}\"", pParam.m_szName);
            if (i < m_listParams.Count - 1)
                szData += ",";

            // A line break follows entries 0, 10, 20 and so on, so with three fields the only
            // break comes after the first entry.
            if (i%10==0)
           szData += "\n\t\t\t";
        }
        szData += "};\n";

        szData += "\t\tObject[] objTypeArray = {";
        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            szData += string.Format("\"{0}\"", pParam.m_szExcelType);
            if (i < m_listParams.Count - 1)
                szData += ",";

            if (i % 10 == 0)
                szData += "\n\t\t\t";
        }
        szData += "};\n";

        szData += "\t\tObject[] objParamArray = {";
        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            szData += string.Format("\"{0}\"", pParam.m_szParam);
            if (i < m_listParams.Count - 1)
                szData += ",";

            if (i % 10 == 0)
                szData += "\n\t\t\t";
        }
        szData += "};\n";

        szData += "\t\tObject[] objCommentArray = {";
        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            // Comments are escaped for a Java string literal: each backslash is doubled and each
            // quote gets a backslash. This array gets no line breaks.
            szData += string.Format("\"{0}\"", pParam.m_szComment.Replace("\\", "\\\\").Replace("\"", "\\\""));
            if (i < m_listParams.Count - 1)
                szData += ",";
        }
        szData += "};\n";


        szData += "\t\t\r\n" +
            "\t\tallData.add(objFieldNameArray);\r\n" +
            "\t\tallData.add(objTypeArray);\r\n" +
            "\t\tallData.add(objParamArray);\r\n" +
            "\t\tallData.add(objCommentArray);\r\n";


        // Rows are emitted in key order through a TreeSet: Integer keys sort numerically and
        // String keys lexically, so "10" comes before "9".
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
        {
            szData += "\r\n" +
                "            Set<Integer> set = m_dicValues.keySet();\r\n" +
                "            TreeSet<Integer> sortSet = new TreeSet<Integer>();\r\n" +
                "            sortSet.addAll(set);\r\n" +
                "            for (Integer i : sortSet){\r\n" +
                "                ";
        }
        else
        {
            szData += "\r\n" +
                "            Set<String> set = m_dicValues.keySet();\r\n" +
                "            TreeSet<String> sortSet = new TreeSet<String>();\r\n" +
                "            sortSet.addAll(set);\r\n" +
                "            for (String i : sortSet){\r\n" +
                "                ";
        }

        szData += string.Format("\t\t\t{0} v= m_dicValues.get(i);\n", m_szClassName);

        szData += "\t\t\tObject[] objRecord=new Object[]{";
        for (i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            // Each record cell calls the getter expression from GetFunctionName on the cached
            // object v.
            szData += string.Format("v.{0}", pParam.GetFunctionName());
            if (i < m_listParams.Count - 1)
                szData += ",";
            if (i % 10 == 0)
                szData += "\n\t\t\t";
        }
        szData += "};\n";
        szData += "\t\t\tallData.add(objRecord);\r\n            \r\n        }       \r\n" +
            "\t\treturn allData;\r\n\t}\r\n";

        return szData;
    }

    /// <summary>
    /// The generated SaveData builds "update &lt;table&gt; set ... where key=value". It returns an
    /// empty string on success, or an error message when the affected row count is not 1 or an
    /// exception occurs. The statement is closed in finally either way.
    /// </summary>
    static string CreateSaveData()
    {
        var szData = string.Format("\tpublic static String SaveData(Connection pConnect,{0} d)\n", m_szClassName);
        szData += "\t{\n";

        szData += "\t\tString  szError= \"\";";
        szData += "\t\tStringBuilder szSql = new StringBuilder();\n";

        // The UPDATE targets m_szTableName, the SQL name, not the Java class name.
        szData += string.Format("\t\tszSql.append(\"update {0} set \");\n", m_szTableName);

        for (var i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            // Fields are separated by commas, and the last one is followed by a space so that the
            // where clause does not run into it.
            string szSep = " ";
            if (i < m_listParams.Count - 1)
                szSep = ",";
            szData += pParam.CreateSaveSqlFunction(szSep);
        }

        // int keys are formatted with %d and string keys are quoted with '%s'. GetOutKeyParam
        // allows no other key type, so one of these two branches always applies.
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
            szData += string.Format("\t\tszSql.append(String.format(\"where {0}=%d\",d.{1}));\n", m_pKeyParam.m_szName, m_pKeyParam.GetFunctionName());
        else if (m_pKeyParam.m_eType == E_DATA_TYPE.type_string || m_pKeyParam.m_eType == E_DATA_TYPE.type_stringex)
            szData += string.Format("\t\tszSql.append(String.format(\"where {0}='%s'\",d.{1}));\n", m_pKeyParam.m_szName, m_pKeyParam.GetFunctionName());

        szData += "        Statement stmt = null;\r\n" +
              "\t\tResultSet pReader = null;\r\n" +
              "\t\ttry\r\n" +
              "\t\t{\r\n" +
              "\t\t\tstmt = pConnect.createStatement();\r\n" +
              "\t\t\tint result =stmt.executeUpdate(szSql.toString());\r\n" +
              "\t\t\tif(result !=1){\r\n" +
              "\t\t\t\tszError=\"SaveData error!affect count = \"+result;\r\n" +
              "            }\r\n" +
              "        }catch (Throwable e){\r\n" +
              "\t\t\te.printStackTrace();\r\n" +
              "\t\t\tszError=\"SaveData error! \"+e.toString();\r\n" +
              "\t\t}\r\n" +
              "\t\tfinally{\r\n" +
              "\t\t\tdbtool.CloseStatement(stmt, pReader);\r\n" +
              "\t\t}\r\n" +
              "\t    return szError;\r\n    }\r\n";

        return szData;

    }
    /// <summary>
    /// The generated readData runs GetSql, builds one object per row and stores it by key. A
    /// duplicate key is reported through dbtool.setDuplicateError and returns false. Any exception
    /// is reported through setErrorReport and also yields false. Statement and result set are
    /// closed in finally.
    /// </summary>
    static string CreateReaderFunction()
    {


        var szData = "  public static boolean  readData(Connection pConnect)\r\n" +
        "\t{\r\n" +
        "\t\tStatement stmt = null;\r\n" +
        "\t\tResultSet pReader = null;\r\n" +
        "\t\ttry\r\n" +
        "\t\t{\r\n" +
        "\t\t\tstmt = pConnect.createStatement();\r\n" +
        "\t\t\tString szSql = GetSql();\r\n" +
        "\t\t\tpReader = stmt.executeQuery(szSql);\r\n" +
        "\t\t\twhile (pReader.next())\r\n" +
        "\t\t\t{\r\n";


        szData += "\t\t\t\t" + string.Format("{0} pData = new {0}();", m_szClassName) + "\n";

        for (var i = 0; i < m_listParams.Count; i++)
        {
            JavaParam pParam = m_listParams[i];
            // JDBC columns are 1-based and follow GetSql's column order, so fields id, name and hp
            // get columns 1, 2 and 3.
            pParam.nColom = i + 1;
            szData += pParam.CreateSetData();
        }

        // The key is taken from the freshly filled object through its getter, typed int or String
        // to match the map.
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
            szData += string.Format("\t\t\t\tint nID = pData.{0};\n", m_pKeyParam.GetFunctionName());
        else
            szData += string.Format("\t\t\t\tString nID = pData.{0};\n", m_pKeyParam.GetFunctionName());
        szData += "\t\t\t\tif(m_dicValues.containsKey(nID))\n";
        szData += "\t\t\t\t{\n";
        szData += string.Format("\t\t\t\t\tdbtool.setDuplicateError(\"{0} 加载数据库错误。重复的id = \"+ nID);\n", m_szClassName);
        szData += "              return false;\r\n\t\t\t\t}\r\n" +
        "\t\t\t\tm_dicValues.put(nID, pData);\r\n" +
        "\t\t\t}\r\n" +
        "\t\t\treturn true;\r\n" +
        "\t\t}\r\n" +
        "\t\tcatch (Throwable e)\r\n" +
        " \t\t{\r\n" +
        "\t\t\te.printStackTrace();\r\n" +
        "            dbtool.setErrorReport(\"表：" + m_szClassName + " 错误：\"+e.toString());\r\n\r\n" +
        "        }\r\n" +
        "\t\tfinally\r\n\t\t{\r\n" +
        "\t\t\tdbtool.CloseStatement(stmt, pReader);\r\n" +
        "\t\t}\r\n" +
        "\t\treturn false;\r\n" +
        "\t}";


        return szData;
    }
    /// <summary>
    /// The generated ReloadData updates cached objects in place. Existing objects keep their
    /// identity, so references held elsewhere see the new values. Unknown keys are logged and
    /// inserted. Cached entries missing from the result set stay in the map.
    /// </summary>
    static string CreateReloadFunction()
    {
        string szReloadData = "\r\n    public static boolean  ReloadData(Connection pConnect)\r\n" +
            "\t{\r\n" +
            "\t\tStatement stmt = null;\r\n" +
            "\t\tResultSet pReader = null;\r\n" +
            "\t\ttry\r\n" +
            "\t\t{\r\n" +
            "\t\t\tstmt = pConnect.createStatement();\r\n" +
            "\t\t\tString szSql = GetSql();\r\n" +
            "\t\t\tpReader = stmt.executeQuery(szSql);\r\n" +
            "\t\t\twhile (pReader.next())\r\n" +
            "\t\t\t{\r\n";

        // Reads the key column by nColom, which CreateReaderFunction has already set.
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
            szReloadData += "               int nID = pReader.getInt(" + m_pKeyParam.nColom + ");\r\n";
        else
            szReloadData += "               String nID = pReader.getString(" + m_pKeyParam.nColom + ");\r\n";

        // The class name is substituted into this block with Replace once the block is built.
        szReloadData += ("             XXXXXXXX pData =GetData(nID);\r\n" +
                          "\r\n" +
                          "                   if (pData == null)\r\n" +
                          "                    {\r\n" +
                          "                           dbtool.ErrorLog(\"new record insert: id =\" + nID);\r\n" +
                          "                            pData = new XXXXXXXX();\r\n" +
                          "                           m_dicValues.put(nID, pData);\r\n" +
                          "                    }\r\n").Replace("XXXXXXXX", m_szClassName);
        for (int i = 0; i < m_listParams.Count; i++)
        {
            JavaParam pParam = m_listParams[i];
            szReloadData += pParam.CreateSetData();

        }
        // Unlike readData, exceptions here are only printed and not reported through dbtool; the
        // method then returns false.
        szReloadData += "\r\n" +
                "\t\t\t}\r\n" +
                "\t\t\treturn true;\r\n" +
                "\t\t}\r\n" +
                "\t\tcatch (Throwable e)\r\n" +
                " \t\t{\r\n" +
                "\t\t\te.printStackTrace();\r\n" +
                "\t\t}\r\n" +
                "\t\tfinally\r\n\t\t{\r\n" +
                "\t\t\tdbtool.CloseStatement(stmt, pReader);\r\n" +
                "\t\t}\r\n" +
                "\t\treturn false;\r\n" +
                "\t}\r\n";

        return szReloadData;
    }

    /// <summary>
    /// The generated GetData returns the map entry, which is null for a missing key.
    /// </summary>
    static string CreateGetData()
    {


        string szFunction;
        if (m_pKeyParam.m_eType == E_DATA_TYPE.type_int)
            szFunction = string.Format("\tpublic static {0} GetData(int nKey)\n", m_szClassName);
        else
            szFunction = string.Format("\tpublic static {0} GetData(String nKey)\n", m_szClassName);



        szFunction += "\t{\n";
        szFunction += "\t\treturn m_dicValues.get(nKey);\n";
        szFunction += "\t}\n";


        return szFunction;
    }

    /// <summary>
    /// Takes the first exported primary field. If its type is not int, string or stringex, the
    /// table fails even when a later primary field would qualify.
    /// </summary>
    static bool GetOutKeyParam()
    {
        for (var i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];

            if (pParam.m_bPrimary)
            {
                if (pParam.m_eType == E_DATA_TYPE.type_int ||
                    pParam.m_eType == E_DATA_TYPE.type_string ||
                    pParam.m_eType == E_DATA_TYPE.type_stringex)
                {
                    m_pKeyParam = pParam;
                    return true;
                }
                Debugger.LogError(string.Format("{0}\n创建类失败。只能支持int 或者string作为key，目前的key是{1}", m_szClassName, pParam.m_szName));
                return false;
            }
             
        }
        Debugger.LogError(string.Format("[{0}]没有找到primary字段。", m_szClassName));
        return false;
    }
    /// <summary>
    /// Selects the exported columns in m_listParams order from the SQL table name, matching the
    /// 1-based columns that readData and ReloadData read.
    /// </summary>
    static string CreateGetSql()
    {
        var szData = "\tpublic static String GetSql()\n";
        szData += "\t{\n";
        szData += "\t\t return \"select ";
        for (int i = 0; i < m_listParams.Count; ++i)
        {
            JavaParam pParam = m_listParams[i];
            szData += pParam.m_szName;
            if (i < m_listParams.Count - 1)
            {
                szData += ",";
            }
        }
        szData += " from " + m_szTableName + ";\";\n";
        szData += "\t}\n";
        return szData;
    }
}
