/*
 * Overrides the TypeScript generator so that all tables load from one bundled JSON resource
 * instead of one file per table. CreateHead writes only the imports and leaves the class
 * declaration to CreateBody. The generated LoadAll stores the callback, loads 'data/data-excel',
 * and feeds each table's ReadData from an IDataReader set up with that table's name. It then calls
 * the callback, and the base CreateTail closes the class.
 */
using System.Linq;

public class CocosEngine : BaseTsEngine
{
    public override string CreateHead()
    {
        string szData = "import { Res } from \"../../../core/res/res\";\r\nimport IDataReader from \"./IDataReader\"\r\n";

        for (int i = 0; i < m_listTables.Count; i++)
        {
            string szClassName = StringTool.FixName(m_listTables[i]);
            szData += "import " + szClassName + " from \"./" + szClassName + "\";\r\n";
        }
        return szData;
    }
    protected override string CreateBody()
    {
        // When loading fails or the asset has no json, the generated code logs and returns without
        // ever calling the stored finish callback.
        string szData = "export default class ExcelConfig {\r\n  private static _finishCallback:Function;\r\n  public static LoadAll(pHandle: Function) {\r\n    this._finishCallback = pHandle;\r\n\r\n    Res.loadJson('data/data-excel', async (err, asset) => {\r\n      if (err) {\r\n        console.error('Load excel error:', err);\r\n        return;\r\n      }\r\n      if (!asset || !asset.json) {\r\n        console.error('resource cache data is null', asset)\r\n        return;\r\n      }\r\n      var data = asset.json;\r\n      var pDataReader = new IDataReader();;\r\n";
        for (int i = 0; i < m_listTables.Count; i++)
        {
            szData += string.Format("      {0}.ReadData(pDataReader.setup(data, '{0}'));\r\n",
                StringTool.FixName(m_listTables[i]));
        }
        szData += "      ExcelConfig._finishCallback();\r\n    });\r\n    }";
        return szData;
    }

}
