/*
 * Describes one spreadsheet column and turns it into source text for generated config classes.
 * SetupParam must run first. It trims the column's type text, maps it to an E_DATA_TYPE and a
 * target-language type name, and sends numbered or "[]" types through SetupArrayType. The other
 * methods then read m_eType, m_szLanguageType, m_szName and m_nArrayNum to emit field
 * declarations, getters and setters, Lua-building statements and SQL-building lines. Subclasses
 * change the emitted type names by overriding the Get...Type hooks, and may replace whole emitters
 * such as MakeParamString.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

public class BaseParam
{
    /// <summary>
    /// 列号
    /// </summary>
    private int m_nID;
    /// <summary>
    /// Set by SetupDBLength; no method in this class reads it.
    /// </summary>
    public int _nDBLength = 0;
    public bool m_bPrimary = false;

    /// <summary>
    /// Starts as type_string until SetupParam picks a type; every emitter below switches on it.
    /// </summary>
    public E_DATA_TYPE m_eType = E_DATA_TYPE.type_string;


    /// <summary>
    /// For array columns this holds the string type name, not an array type, because the generated
    /// setter takes the raw cell text and parses it with dbtool.
    /// </summary>
    public String m_szLanguageType;//变量的类型

    public String m_szExcelType;//excel-列类型
    public String m_szName;//列名称
    public String m_szComment;//备注
    public String m_szParam;//额外参数

    public bool m_bExport;//是否导出

    public bool m_bDynamicIntArray = false;//是否是维数不定的数组
    /// <summary>
    /// Holds -1 for "[]" types, the parsed digit count for numbered types such as "int3", and 0 for
    /// scalar columns; it is emitted as the length argument of the dbtool parse calls.
    /// </summary>
    public int m_nArrayNum = 0;//数组维数
    public int nColom
    {
        get { return m_nID; }
        set { m_nID=value;}
    }
    /// <summary>
    /// Builds a member name with a type prefix: arrays get "m_arr", bool "m_b", int "m_n" and float
    /// "m_f"; every other type, long and string_ex included, falls through to "m_sz".
    /// </summary>
    public virtual string GetParamName()
    {
        string szName = StringTool.FixName(m_szName);
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                return "m_arr" + szName;
                
            case E_DATA_TYPE.type_float_array:
                return "m_arr" + szName;
            case E_DATA_TYPE.type_string_array:
                return "m_arr" + szName;
            case E_DATA_TYPE.type_bool:
                return "m_b" + szName;       
            case E_DATA_TYPE.type_int:
                return "m_n" + szName;            
            case E_DATA_TYPE.type_float:
                return "m_f" + szName;
        }
        return "m_sz" + szName;
        
    }


    public void SetupDBLength(int nLength)
    {
        _nDBLength = nLength;
    }

    /// <summary>
    /// Array setups record the string type name as the language type, together with the array kind
    /// and its length.
    /// </summary>
    protected void SetupIntArray(int nArrayNum)
    {
        m_szLanguageType = GetStringType();
        SetupType(E_DATA_TYPE.type_int_array);
        m_nArrayNum = nArrayNum;
    }

    protected void SetupFloatArray(int nArrayNum)
    {
        m_szLanguageType = GetStringType();
        SetupType(E_DATA_TYPE.type_float_array);
        m_nArrayNum = nArrayNum;
    }

    protected void SetupStringArray(int nArrayNum)
    {
        m_szLanguageType = GetStringType();
        SetupType(E_DATA_TYPE.type_string_array);
        m_nArrayNum = nArrayNum;
    }

    void SetupType(E_DATA_TYPE eType)
    {
        m_eType = eType;
    }

    /// <summary>
    /// Type-name hooks; the defaults are C# names, and subclasses override them to emit another
    /// language's names.
    /// </summary>
    protected virtual String GetStringType()
    {
        return "string";
    }

    protected virtual String GetIntType()
    {
        return "int";
    }

    protected virtual String GetLongType()
    {
        return "long";
    }    
    
    protected virtual String GetFloatType()
    {
        return "float";
    }
    
    protected virtual String GetBoolType()
    {
        return "bool";
    }
    /// <summary>
    /// 转内存后定义的变量
    /// </summary>
    /// <returns></returns>
    public virtual string MakeParamString()
    {
        // Emits a public field declaration indented by two tabs and ending in CRLF, named with the
        // raw m_szName rather than the fixed name; arrays are declared from their element type,
        // because m_szLanguageType holds the string type for them.
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                return string.Format("\t\tpublic int[]\t{0};\r\n", m_szName, m_nArrayNum);
            case E_DATA_TYPE.type_float_array:
                return string.Format("\t\tpublic float[]\t{0};\r\n", m_szName, m_nArrayNum);
                
            case E_DATA_TYPE.type_string_array:
                return string.Format("\t\tpublic {0}[]\t{1};\r\n", GetStringType(), m_szName, m_nArrayNum);
            case E_DATA_TYPE.type_bool:
                return "\t\tpublic "+GetBoolType()+"\t"+m_szName+";\r\n";

        }
        return "\t\tpublic "+m_szLanguageType+"\t"+m_szName+";\r\n";
    }

    /// <summary>
    /// Stores the column metadata, then maps the trimmed type text case-insensitively, since it is
    /// lowered before matching. Example: " Integer " trims to "Integer", lowers to "integer" and
    /// selects type_int with GetIntType().
    /// </summary>
    public virtual bool SetupParam(int nID, String szName, String szType, String szParam, String szComment, bool bPrimary,bool bExport)
    {
        m_nID = nID;
        m_szComment = szComment;
        m_bPrimary = bPrimary;

        m_szParam = szParam;

        m_szExcelType = szType.Trim();
        m_szName = szName;
        m_bExport = bExport;

        // A digit, as reported by StringTool.HaveNumber, or a "[]" marks an array type, so "int3"
        // and "float[]" go to SetupArrayType and its result becomes the return value; the scalar
        // paths all return true.
        if (StringTool.HaveNumber(m_szExcelType)||m_szExcelType.Contains("[]"))
        {
            return SetupArrayType(m_szExcelType.ToLower());

        }
        switch (m_szExcelType.ToLower())
        {
            case "string":
            case "text":
                m_szLanguageType = GetStringType();
                SetupType(E_DATA_TYPE.type_string);
                break;
            case "string_ex":
                    m_szLanguageType = GetStringType();
                    SetupType(E_DATA_TYPE.type_stringex);
                    break;                
            case "int":
            case "integer":
                    m_szLanguageType = GetIntType();
                    SetupType(E_DATA_TYPE.type_int);
                    break;                
            case "float":
                    m_szLanguageType = GetFloatType(); 
                    SetupType(E_DATA_TYPE.type_float);
                    break;             
            case "long":
                    m_szLanguageType = GetLongType(); 
                    SetupType(E_DATA_TYPE.type_long);
                    break;
            case "bool":
                m_szLanguageType = GetBoolType();
                SetupType(E_DATA_TYPE.type_bool);
                break;
            // Unrecognised type text is treated as a plain string column rather than rejected.
            default:
                m_szLanguageType = GetStringType();
                SetupType(E_DATA_TYPE.type_string);
                break;
        }
        return true;
    }

    /// <summary>
    /// int[]  或者int3 这种格式
    /// </summary>
    /// <param name="szType"></param>
    /// <returns></returns>
    bool SetupArrayType(String szType)
    {
        // Unsized "[]" form: the element kind is found by substring, tested in the order int,
        // float, string, and the length is recorded as -1. Any other element name is logged with
        // the column number and returns false.
        if (szType.Contains("[]"))
        {

            if (szType.Contains("int"))
                SetupIntArray(-1);
            else if (szType.Contains("float"))
                SetupFloatArray(-1);
            else if (szType.Contains("string"))
                SetupStringArray(-1);
            else
            {
                Debugger.LogError("第" + m_nID + "列字段错误,设置数组类型错误,不支持的类型:" + szType);
                return false;
            }

            return true;
        }


        // Sized form: all non-digit runs are stripped and the remainder parsed, so "int3" gives 3
        // and "string12" gives 12; if parsing fails, TryParse leaves nArrayNum at 0.
        String result = Regex.Replace(szType, "[^0-9]+", "");
        int nArrayNum = 0;
        int.TryParse(result, out nArrayNum);

        if (szType.Contains("int"))
            SetupIntArray(nArrayNum);
        else if (szType.Contains("float"))
            SetupFloatArray(nArrayNum);
        else if (szType.Contains("string"))
            SetupStringArray(nArrayNum);
        return true;
    }

    /// <summary>
    /// Returns a call expression, not just a name: a "get" prefix when ExcelConfig.szLanguage is
    /// "java", "Get" otherwise, then the fixed name and "()". CSJsonCreater appends it after
    /// "pItem." when it emits the Lua key.
    /// </summary>
    public virtual string GetFunctionName()
    {
        String szName= StringTool.FixName(m_szName);
        if(ExcelConfig.szLanguage=="java")
            return "get" + szName + "()";
        return "Get" + szName + "()";


    }
    /// <summary>
    /// Emits a getter and a setter for the field named m_szName; the accessor names use the fixed
    /// name, and their case follows ExcelConfig.szLanguage.
    /// </summary>
    public virtual String CreateGetSetFunction()
    {

        String szName = StringTool.FixName(m_szName);
        string getStr = "Get";
        string setStr = "Set";
        if (ExcelConfig.szLanguage == "java")
        {
            getStr = "get";
            setStr = "set";
        }
        string szGet = "\t\tpublic ";

        // The getter's return type comes from the array or bool kind, so array getters return the
        // parsed array even though the language type is the string type.
        switch (m_eType)
        {
                
            case E_DATA_TYPE.type_int_array:
                szGet += "int[] " + getStr + szName + "(){\r\n";
                break;
            case E_DATA_TYPE.type_float_array:
                szGet += "float[] " + getStr + szName + "(){\r\n";
                break;
            case E_DATA_TYPE.type_string_array:
                szGet += GetStringType() + "[] " + getStr + szName + "(){\r\n";
                break;
            case E_DATA_TYPE.type_bool:
                szGet += GetBoolType() + " " + getStr + szName + "(){\r\n";
                break;
            default:
                szGet +=  m_szLanguageType + " " + getStr + szName + "(){\r\n";
                break;
        }

        szGet += "\t\t\treturn " + m_szName + ";\r\n";
        szGet += "\t\t}\r\n";

        // The setter parameter always uses m_szLanguageType, which for arrays is the string type,
        // so the body converts the text. Example: an "int3" column named pos emits
        // "pos=dbtool.GetIntArray(value, 3);".
        string szSet = "\t\tpublic void " + setStr + szName+"("+m_szLanguageType + " value){\r\n";
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                szSet += string.Format("\t\t\t{0}=dbtool.GetIntArray(value, {1});\r\n", m_szName, m_nArrayNum);
                break;
            case E_DATA_TYPE.type_float_array:
                szSet += string.Format("\t\t\t{0}=dbtool.GetFloatArray(value, {1});\r\n", m_szName, m_nArrayNum);
                break;
            case E_DATA_TYPE.type_string_array:
                szSet += string.Format("\t\t\t{0}=dbtool.GetStringArray(value, {1});\r\n", m_szName, m_nArrayNum);
                break;
            default:
                szSet += string.Format("\t\t\t{0}=value;\r\n ", m_szName);
                break;
        }
        szSet += "\t\t}\r\n";
        return szGet + szSet;
    }

    /// <summary>
    /// Emits C# statements that append this column's value as a Lua literal to a StringBuilder
    /// named sb, read through pItem.Get&lt;name&gt;(); the "Get" prefix here does not follow
    /// ExcelConfig.szLanguage.
    /// </summary>
    public String CreateLuaCall()
    {
        String szName = StringTool.FixName(m_szName);
        string szCall = "";
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                szCall += "\r\n                sb.Append( dbtool.IntArrayToString(pItem.Get" + szName + "()));";
                break;
            case E_DATA_TYPE.type_float_array:
                szCall += "\r\n                sb.Append( dbtool.FloatArrayToString(pItem.Get" + szName + "()));";
                break;
            case E_DATA_TYPE.type_string_array:
                szCall += "\r\n                sb.Append( dbtool.StringArrayToString(pItem.Get" + szName + "()));";
                break;
            case E_DATA_TYPE.type_bool:
                szCall += "\r\n                sb.Append(pItem.Get" + szName + "());";
                break;
            case E_DATA_TYPE.type_int:
            case E_DATA_TYPE.type_long:
                szCall += "\r\n                sb.Append(pItem.Get" + szName + "());";
                break;
            case E_DATA_TYPE.type_float:
                szCall += "\r\n                sb.Append(pItem.Get" + szName + "());";
                break;
            // Plain strings are wrapped in single quotes as they are; string_ex also turns
            // newlines into \n and quotes into \' so the Lua literal stays on one line and stays
            // closed.
            case E_DATA_TYPE.type_string:
                szCall += "\r\n                sb.Append(\"'\");\r\n                sb.Append(pItem.Get" + szName + "());\r\n                sb.Append(\"'\");";
                break;
            case E_DATA_TYPE.type_stringex :
                szCall += "\r\n                sb.Append(\"'\");\r\n                sb.Append(pItem.Get" + szName + "().Replace(\"\\n\", \"\\\\n\").Replace(\"'\", \"\\\\\\'\"));\r\n                sb.Append(\"'\");";
                break;               
        }
        return szCall;
    }

    /// <summary>
    /// szSql.append(String.format("id =%d, ", d.getId()));
    /// </summary>
    /// <returns></returns>
    public virtual String CreateSaveSqlFunction(string sep)
    {
        String szName = StringTool.FixName(m_szName);
        String szCreate = "";
        // Only int uses an unquoted %d; every other type, bool and arrays included, becomes a
        // quoted %s. The sep text sits inside the format string right after the value, e.g. column
        // title with sep ", " gives "title ='%s', ".
        switch (m_eType)
        {
            case E_DATA_TYPE.type_bool:
            case E_DATA_TYPE.type_string:
            case E_DATA_TYPE.type_stringex:
                szCreate = string.Format("\t\tszSql.append(String.format(\"{0} ='%s'{1}\", d.get{2}()));\r\n", m_szName, sep, szName);
                break;
            case E_DATA_TYPE.type_int:
                szCreate = string.Format("\t\tszSql.append(String.format(\"{0} =%d{1}\", d.get{2}()));\r\n", m_szName, sep, szName);
                break;
            default :
                szCreate = string.Format("\t\tszSql.append(String.format(\"{0} ='%s'{1}\", d.get{2}()));\r\n", m_szName, sep, szName);
                break;
        }
        
        return szCreate;
    }

    /// <summary>
    /// Java-style getter: one-tab indentation and a lowercase "get" whatever ExcelConfig.szLanguage
    /// is; otherwise it uses the same type choice as CreateGetSetFunction.
    /// </summary>
    private string CreateGetEx()
    {
        String szName = StringTool.FixName(m_szName);
        string szGet = "\tpublic ";

        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                szGet += "int[] get" + szName + "(){\r\n";
                break;
            
            case E_DATA_TYPE.type_float_array:
                szGet += "float[] get" + szName + "(){\r\n";
                break;
            case E_DATA_TYPE.type_string_array:
                szGet +=GetStringType() +   "[] get" + szName + "(){\r\n";
                break;
            case E_DATA_TYPE.type_bool:
                szGet += GetBoolType() + " get" + szName + "(){\r\n";
                break;    
            default:
                szGet += m_szLanguageType + " get" + szName + "(){\r\n";
                break;
        }

        szGet += "\t\treturn " + m_szName + ";\r\n";
        szGet += "\t}\r\n";
        return szGet;
    }

}
