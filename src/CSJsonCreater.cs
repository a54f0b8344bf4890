/*
 * Generates a C# config class for one table whose data is read from JSON. CreateHead opens the
 * output with usings, a header comment naming the source spreadsheet, the
 * RunningData.ConfigNameSpace namespace and the class declaration. CreateBody fills the class and
 * CreateTail closes the class and the namespace. The body is built from the inherited column list
 * m_listParams, the key column m_pKeyParam and the class name m_szClassName. RunningData flags
 * decide whether a Lua-table builder and a JSON save method are added.
 */
using System;
using System.Linq;
using System.Text;

public class CSJsonCreater : CSCreater
{
    public static readonly CSJsonCreater InstJson = new CSJsonCreater();

    protected override string CreateHead(String szFileName, String szClassName)
    {
        string szBegin =
@"using System.Collections.Generic;
using System.Text;
//由工具生成请不要手动修改.
// excel 文件名:" + szFileName + ",该类为自动生成代码,请不要手动修改.  by jane.doe " +
  @"
namespace " + RunningData.ConfigNameSpace + @"
{
    public class " + szClassName + @"
";
        szBegin +=  "\t{\r\n";
        return szBegin;
    }

    protected override string CreateTail()
    {
        return "\r\n    }\r\n}";
    }



    /// <summary>
    /// Emission order: all field declarations first, then every getter/setter pair, then the
    /// dictionary, field-reader, reader and lookup code from the base class, then the optional
    /// extras.
    /// </summary>
    protected override string CreateBody(String szClassName)
    {
        string szBody = "";
        for (int i = 0; i < m_listParams.Count; i++)
        {
            CSParam pParam = m_listParams[i];
            szBody += pParam.MakeParamString();
        }

        for (int i = 0; i < m_listParams.Count; i++)
        {
            CSParam pParam = m_listParams[i];
            szBody += pParam.CreateGetSetFunction();
        }
        szBody += CreateDictionary();
        szBody += CreateFieldReader();
        szBody += CreateReaderFunction();

        szBody += this.CreateGetData();

        if (RunningData.bCreateLuaTable)
            szBody += CreateLuaTable();
        if (RunningData.bCreateSaveFunction)
            szBody += CreateSaveFunction();
        return szBody;
    }

    /// <summary>
    /// Emits SaveJson, which writes every record in m_dicValues as one quoted string inside
    /// {"items":[...]} and passes the text to JSONUtil.SaveData under the class name.
    /// </summary>
    protected String CreateSaveFunction()
    {
        string szBody = @"
        internal static void SaveJson()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(""{\""items\"":["");
            int nCount = 0;
            foreach (var item in m_dicValues.Values)
            {
                string szRecord = string.Format(""\""";
        // Builds the record format string: placeholders {0} to {n-1} with RunningData.JsonSep
        // between them, wrapped in escaped quotes; three columns give {0}, {1} and {2} separated
        // by JsonSep.
        for (int i = 0; i < m_listParams.Count; i++)
        {
            szBody += "{" + i + "}";
            if (i < m_listParams.Count - 1)
            {
                szBody += RunningData.JsonSep;
            }
        }
        szBody += @"\""""" + ",";
        // Counts the characters of argument code emitted since the last break; once the count
        // passes 80, a newline and five tabs follow the current argument and the count restarts.
        // This only changes the layout of the generated source.
        int nLineLength = 0;
        szBody += "\r\n"+"\t\t\t\t\t";
        for (int i = 0; i < m_listParams.Count; i++)
        {
            CSParam param = m_listParams[i];
            String szCode = "";
            // Int and string arrays are flattened with dbtool's ...ToDBString helpers; every other
            // column, float arrays included, is passed to string.Format as it is.
            if (param.m_eType == E_DATA_TYPE.type_int_array)
                szCode = "dbtool.IntArrayToDBString(item." + param.m_szName + ")";
            else if (param.m_eType == E_DATA_TYPE.type_string_array)
                szCode = "dbtool.StringArrayToDBString(item." + param.m_szName + ")";
            else
                szCode = "item." + param.m_szName;
            nLineLength += szCode.Length;
            if (nLineLength > 80)
            {
                nLineLength = 0;
                szCode += "\r\n" + "\t\t\t\t\t";
            }
            szBody +=  szCode;
            if (i < m_listParams.Count - 1)
            {
                szBody += ",";
            }
        }
        // The generated loop adds a comma and newline after each record except the last, by
        // comparing nCount with the dictionary size.
        szBody += @");
        
                 if (nCount < m_dicValues.Count - 1)
                    szRecord += "",\n"";
                sb.Append(szRecord);
                nCount++;
            }
            sb.Append(""]}"");
            JSONUtil.SaveData(""" + m_szClassName + @""", sb.ToString());;
        }";
        return szBody;
    }

    /// <summary>
    /// Emits CreateLuaTable, which builds Lua text of the form &lt;Class&gt;Cfg =
    /// {[key]={v1,v2,...},...}, then a keys list of column names and a CreateConfig(keys,
    /// &lt;Class&gt;Cfg) call.
    /// </summary>
    protected String CreateLuaTable()
    {

        String szCreateTable =
@"        public static string CreateLuaTable()
        {
            StringBuilder sb = new StringBuilder(""";
        szCreateTable += m_szClassName + @"Cfg = {"");";

        szCreateTable += @"
            foreach (var kv in m_dicValues)
            {
                var pItem = kv.Value;
                sb.Append(""[""); ";


        // Int and long keys are emitted bare; any other key type is wrapped in single quotes so it
        // becomes a Lua string index.
        if (this.m_pKeyParam.m_eType == E_DATA_TYPE.type_int || this.m_pKeyParam.m_eType == E_DATA_TYPE.type_long)
        {
            szCreateTable += @"
                sb.Append(pItem." + this.m_pKeyParam.GetFunctionName() + ");";
        }
        else
        {
            szCreateTable += @"
                sb.Append(""'"");
                sb.Append(pItem." + this.m_pKeyParam.GetFunctionName() + @");
                sb.Append(""'"");";
        }
        szCreateTable += @"
                sb.Append( ""]={ "");";
        // This loop and the keys loop below both walk m_listParams in the same order, so the i-th
        // value lines up with the i-th key name.
        for (int i = 0; i < m_listParams.Count; i++)
        {
            CSParam pParam = m_listParams[i];
            szCreateTable += pParam.CreateLuaCall();

            if (i < m_listParams.Count - 1)
            {
                szCreateTable += @"
                sb.Append("","");";
            }
        }
        szCreateTable += @"
                sb.Append(""},"");
            }
            sb.Append( ""}"");";

        szCreateTable += @"
            sb.Append( ""local keys = {";

        for (int i = 0; i < m_listParams.Count; i++)
        {
            CSParam pParam = m_listParams[i];
            szCreateTable += "'";
            szCreateTable += pParam.m_szName;
            szCreateTable += "'";
            if (i < m_listParams.Count - 1)
            {
                szCreateTable += ",";
            }
        }

        szCreateTable += @"}"");
            sb.Append(""CreateConfig(keys, " + m_szClassName + @"Cfg)"");
            return sb.ToString();
        }
    ";
        return szCreateTable;
    }
}
