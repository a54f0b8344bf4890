/*
 * Java version of BaseParam: it shifts the column number by one, emits the Java names String and
 * boolean and declares private fields. It adds CreateSetData, which generates the line that copies
 * one column from a reader into a data object.
 */
using System;

public class JavaParam:BaseParam
{
    public JavaParam()
    {

    }
    /// <summary>
    /// Stores nID+1 as the column, so nColom is one greater than the index passed in, and
    /// CreateSetData uses that shifted value as the reader column.
    /// </summary>
    public override bool SetupParam(int nID, String szName, String szType, String szParam,String szComment,bool bPrimary,bool bExport)
    {
        
        return base.SetupParam(nID+1, szName, szType, szParam, szComment,bPrimary,bExport);
    }

    protected override String GetStringType()
    {
        
        return "String";
    }

    protected override string GetBoolType()
    {
        return "boolean";
    }

    /// <summary>
    /// Emits private fields indented by one tab and ending in \n; arrays use their element type,
    /// and every other kind uses m_szLanguageType.
    /// </summary>
    public override string MakeParamString()
    {
        switch (m_eType)
        {
            case E_DATA_TYPE.type_int_array:
                return string.Format("\tprivate int[]\t{0};\n", m_szName);
            case E_DATA_TYPE.type_float_array:
                return string.Format("\tprivate float[]\t{0};\n", m_szName);

            case E_DATA_TYPE.type_string_array:
                return string.Format("\tprivate {0}[]\t{1};\n", GetStringType(), m_szName);
            case E_DATA_TYPE.type_bool:
                return "\tprivate " + GetBoolType() + "\t" + m_szName + ";\n";

        }
        return "\tprivate " + m_szLanguageType + "\t" + m_szName + ";\n";
    }

    /// <summary>
    /// Picks the reader getter from m_szLanguageType. Array columns, whose language type is String,
    /// are read as text and left to the setter's dbtool parsing, and any unmatched type also reads
    /// as a string. Example: an int column set up with nID 2 has nColom 3 and yields
    /// pData.set&lt;name&gt;(pReader.getInt(3)).
    /// </summary>
    public string CreateSetData()
    {


        String szName = StringTool.FixName(m_szName);        
        if (m_szLanguageType == "String")
        {
            return string.Format("\t\t\t\tpData.set{0}(pReader.getString({1}));\n", szName, this.nColom); 
        }
        else if (m_szLanguageType == "int")
        {
            return string.Format("\t\t\t\tpData.set{0}(pReader.getInt({1}));\n", szName, this.nColom); 
        }
        else if (m_szLanguageType == "bool")
        {
            return string.Format("\t\t\t\tpData.set{0}(pReader.getBoolean({1}));\n", szName, this.nColom); 
        }
        else if (m_szLanguageType == "boolean")
        {
            return string.Format("\t\t\t\tpData.set{0}(pReader.getBoolean({1}));\n", szName, this.nColom); 
        }
        else if (m_szLanguageType == "long")
        {
            return string.Format("\t\t\t\tpData.set{0}(pReader.getLong({1}));\n", szName, this.nColom); 
        }
        else if (m_szLanguageType == "float")
        {
            return string.Format("\t\t\t\tpData.set{0}(pReader.getFloat({1}));\n", szName, this.nColom); 
        }



        return string.Format("\t\t\t\tpData.set{0}(pReader.getString({1}));\n", szName, this.nColom); 
    }



}
