/*
 * Supplies the TypeScript text for one table field: its declaration, its getter and setter, and
 * the line in a generated ReadData that fills it from a reader column. TSCreater calls
 * MakeParamString, CreateGetSetFunction and CreateSetData on each field in column order. Numeric
 * kinds map to number, bool maps to boolean, arrays map to arrays of their element type, and every
 * other kind falls back to string.
 */
using System.Text;

public class TSParam : BaseParam
{
    public override string GetParamName() { return m_szName; }
    /// <summary>
    /// int and float arrays start as empty arrays, while string arrays are declared with no initial
    /// value.
    /// </summary>
    public override string MakeParamString()
    {
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                {
                    return string.Format("\tpublic {0}:number[]= [];\n", this.GetParamName());
                }
            case E_DATA_TYPE.type_float_array:
                {
                    return string.Format("\tpublic {0}:number[]= [];\n", this.GetParamName());
                }
            case E_DATA_TYPE.type_string_array:
                {
                    // The element type comes from GetStringType in BaseParam.
                    return string.Format("\tpublic {0}:{1}[]\t;\n", this.GetParamName(),this.GetStringType());
                }
            case E_DATA_TYPE.type_bool:
                {
                    return string.Format("\tpublic {0}:boolean;\n", this.GetParamName());
                }
            case E_DATA_TYPE.type_int:
            case E_DATA_TYPE.type_long:
                {
                    return string.Format("\tpublic {0}:number;\n", this.GetParamName());
                }
            case E_DATA_TYPE.type_float:
                {
                    return string.Format("\tpublic {0}:number;\n", this.GetParamName());
                }
        }

        return string.Format("\tpublic {0}:string;\n", this.GetParamName());
    }
    /// <summary>
    /// These overrides give BaseParam its TypeScript type names; int, long and float all share
    /// number.
    /// </summary>
    protected override string GetBoolType() { return "boolean"; }
    protected override string GetIntType() { return "number"; }
    protected override string GetLongType() { return "number"; }
    protected override string GetFloatType() { return "number"; }
    /// <summary>
    /// Picks the reader getter by field type. Long is read with GetInt32 just like int, and array
    /// and string fields are read as strings for their setters to convert. E.g. an int field whose
    /// fixed name is Level, in column 3, gives pData.SetLevel(pReader.GetInt32(3)).
    /// </summary>
    public string CreateSetData()
    {
        string szFName = StringTool.FixName(m_szName);
            switch (m_eType)
            {
                case E_DATA_TYPE.type_int:
                case E_DATA_TYPE.type_long:
                    {
                        return string.Format("\t\t\tpData.Set{0}(pReader.GetInt32({1}));\n", szFName, nColom);
                    }
                case E_DATA_TYPE.type_float:
                    {
                        return string.Format("\t\t\tpData.Set{0}(pReader.GetFloat({1}));\n", szFName, nColom);
                    }
                case E_DATA_TYPE.type_bool:
                    {
                        return string.Format("\t\t\tpData.Set{0}(pReader.GetBoolean({1}));\n", szFName, nColom);
                    }
                default:
                    {
                        return string.Format("\t\t\tpData.Set{0}(pReader.GetString({1}));\n", szFName, nColom);
                    }
        }
    }
    /// <summary>
    /// Method names use the FixName form, while the property the getter returns is the raw
    /// m_szName, matching the declaration from MakeParamString.
    /// </summary>
    public override string CreateGetSetFunction()
    {
        string szFName =  StringTool.FixName(m_szName);
        string szGet = "\tpublic "; 
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                {
                    szGet += string.Format(" Get{0}():number[]{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_float_array:
                {
                    szGet += string.Format(" Get{0}():number[]{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_string_array:
                {
                    szGet += " Get" + szFName + "():" +GetStringType() +"[]{\n";
                    break;
                }
            case E_DATA_TYPE.type_bool:
                {
                    szGet += string.Format(" Get{0}():boolean{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_int:
            case E_DATA_TYPE.type_long:
                {
                    szGet += string.Format(" Get{0}():number{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_float:
                {
                    szGet += string.Format(" Get{0}():number{{\n", szFName);
                    break;
                }
            default:
                {
                    szGet += string.Format(" Get{0}():string{{\n", szFName);
                    break;
                }
        }
        szGet += "\t\treturn this." + this.GetParamName() + ";\n";
        szGet += "\t}\n";

        // The setter parameter is typed with m_szLanguageType.
        string szSet = string.Format("\tpublic Set{0}( value:{1} ){{\n", szFName, m_szLanguageType);
        switch (m_eType)
        {
            // Array setters pass the value and m_nArrayNum to a dbtool helper, which builds the
            // stored array from it.
            case E_DATA_TYPE.type_int_array:
                {
                    szSet += string.Format("\t\tthis.{0}=dbtool.GetIntArray(value, {1});\n", GetParamName(), m_nArrayNum);
                    break;
                }
            case E_DATA_TYPE.type_float_array:
                {
                    szSet += string.Format("\t\tthis.{0}=dbtool.GetFloatArray(value, {1});\n", GetParamName(), m_nArrayNum);
                    break;
                }
            case E_DATA_TYPE.type_string_array:
                {
                    szSet += string.Format("\t\tthis.{0}=dbtool.GetStringArray(value, {1});\n", GetParamName(), m_nArrayNum);
                    break;
                }
            // Float and every other non-array type store the value directly.
            case E_DATA_TYPE.type_float :
                {
                    szSet += string.Format("\t\tthis.{0}=value;\n ", GetParamName());
                    break;
                }
            default:
                {
                    szSet += string.Format("\t\tthis.{0}=value;\n ", GetParamName());
                    break;
                }
        }
        szSet+="\t}\n";

        return szGet + szSet;
    }
}
