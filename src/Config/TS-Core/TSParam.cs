using System.Text;

public class TSParam : BaseParam
{
    public override string GetParamName() { return m_szName; }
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
    protected override string GetBoolType() { return "boolean"; }
    protected override string GetIntType() { return "number"; }
    protected override string GetLongType() { return "number"; }
    protected override string GetFloatType() { return "number"; }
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
    public override string CreateGetSetFunction()
    {
        string szFName =  StringTool.FixName(m_szName);
        string type = "\tpublic "; 
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                {
                    type += string.Format(" Get{0}():number[]{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_float_array:
                {
                    type += string.Format(" Get{0}():number[]{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_string_array:
                {
                    type += " Get" + szFName + "():" +GetStringType() +"[]{\n";
                    break;
                }
            case E_DATA_TYPE.type_bool:
                {
                    type += string.Format(" Get{0}():boolean{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_int:
            case E_DATA_TYPE.type_long:
                {
                    type += string.Format(" Get{0}():number{{\n", szFName);
                    break;
                }
            case E_DATA_TYPE.type_float:
                {
                    type += string.Format(" Get{0}():number{{\n", szFName);
                    break;
                }
            default:
                {
                    type += string.Format(" Get{0}():string{{\n", szFName);
                    break;
                }
        }
        type += "\t\treturn this." + this.GetParamName() + ";\n";
        type += "\t}\n";

        string set = string.Format("\tpublic Set{0}( value:{1} ){{\n", szFName, m_szLanguageType);
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                {
                    set += string.Format("\t\tthis.{0}=dbtool.GetIntArray(value, {1});\n", GetParamName(), m_nArrayNum);
                    break;
                }
            case E_DATA_TYPE.type_float_array:
                {
                    set += string.Format("\t\tthis.{0}=dbtool.GetFloatArray(value, {1});\n", GetParamName(), m_nArrayNum);
                    break;
                }
            case E_DATA_TYPE.type_string_array:
                {
                    set += string.Format("\t\tthis.{0}=dbtool.GetStringArray(value, {1});\n", GetParamName(), m_nArrayNum);
                    break;
                }
            case E_DATA_TYPE.type_float :
                {
                    set += string.Format("\t\tthis.{0}=value;\n ", GetParamName());
                    break;
                }
            default:
                {
                    set += string.Format("\t\tthis.{0}=value;\n ", GetParamName());
                    break;
                }
        }
        set+="\t}\n";

        return type + set;
    }
}
