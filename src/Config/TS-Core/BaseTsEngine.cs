/*
 * Generates a TypeScript ExcelConfig class that loads every table's JSON file through
 * ConfigLoader. CreateDataManager sets the table list and class name on the instance, then joins
 * CreateHead, CreateBody and a closing brace and writes <path>\<ClassName>.ts. Subclasses override
 * the virtual CreateHead and CreateBody to change the imports and the loading code, while keeping
 * this order and the save step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public class BaseTsEngine
{
    protected List<string> m_listTables;
 
    protected string m_szClassName;

    public bool CreateDataManager(List<string> listTables, string szPath, string szClassName)
    {
        m_szClassName = szClassName;
        m_listTables = listTables;
        string szDataCode = CreateHead();

        szDataCode += CreateBody();

        szDataCode += CreateTail();

        SaveDataFile(szPath + "\\" + szClassName + ".ts", szDataCode);
        return true;
    }

    public virtual string CreateHead()
    {
        string szData = "import ConfigLoader from \"./tool/ConfigLoader\";\r\n";

        for (int i = 0; i < m_listTables.Count; i++)
        {
            string szClassName = StringTool.FixName(m_listTables[i]);
            szData +="import "+ szClassName + " from \"./" +szClassName+ "\";\r\n";
        }
        //class
        szData += "export default class "+ "ExcelConfig" + "\r\n{";

        return szData;
    }
    protected virtual string CreateBody()
    {
        string szData = "\r\n    public static LoadAll(pHandle:Laya.Handler)\r\n    {\r\n"; 

        for (int i = 0; i < m_listTables.Count; i++)
        {
            // 注意这边的表并没有优化导出大小写
            szData += string.Format("      ConfigLoader.LoadConfig(\"{0}.json\",Laya.Handler.create({1}, {1}.ReadData));\r\n",
                StringTool.FixName(m_listTables[i]),
                StringTool.FixName(m_listTables[i]));
            
        }
        // LoadAll is emitted only after every table has been registered.
        szData += "      ConfigLoader.LoadAll(pHandle);\r\n    }\r\n";

        return szData;
    }

    private string CreateTail()
    {
        return "}";
    }

    private bool SaveDataFile(string szFileName, string szData)
    {
        // Encoding.Default depends on the runtime and the system code page, so the bytes written
        // can differ between machines.
        File.WriteAllText(szFileName, szData, Encoding.Default);
        return true;
    }
}
