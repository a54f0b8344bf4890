/*
 * Emits one line of generated C# that calls the data object's Set<Name> setter with a value read
 * from column nColom of pReader.
 */
using System.Text;


public partial class CSParam : BaseParam
{
    public CSParam()
    {
    }
  

    /// <summary>
    /// The reader getter follows the language type: GetString, GetInt32, GetInt64, GetBoolean or
    /// GetFloat, with GetString for any other type. For example, an int field hp at column 2 gives
    /// pData.Sethp(pReader.GetInt32(2)) when FixName leaves the name unchanged.
    /// </summary>
    public string CreateSetData()
    {
        var szFunctionName = StringTool.FixName(m_szName);
        if (m_szLanguageType == "string")
        {
            return string.Format("\t\t\t\tpData.Set{0}(pReader.GetString({1}));\r\n", szFunctionName, nColom);
        }
        else if (m_szLanguageType == "int")
        {
            return string.Format("\t\t\t\tpData.Set{0}(pReader.GetInt32({1}));\r\n", szFunctionName, nColom);
        }
        else if (m_szLanguageType == "long")
        {
            return string.Format("\t\t\t\tpData.Set{0}(pReader.GetInt64({1}));\r\n", szFunctionName, nColom);
        }
        else if (m_szLanguageType == "bool")
        {
            return string.Format("\t\t\tpData.Set{0}(pReader.GetBoolean({1}));\r\n", szFunctionName, nColom);
        }
        else if (m_szLanguageType == "float")
        {
            return string.Format("\t\t\t\tpData.Set{0}(pReader.GetFloat({1}));\r\n", szFunctionName, nColom);
        }
        else
            return string.Format("\t\t\t\tpData.Set{0}(pReader.GetString({1}));\r\n", szFunctionName, nColom);
    }
}
