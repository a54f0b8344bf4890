/*
 * Drives one generation run. It applies the export filter, locates the spreadsheet directories and
 * recreates the output directory. It then generates one class per table in each workbook for the
 * chosen language, and finally a manager class over the tables listed by TableLib. The output
 * directory is kept in m_szOutput and shared by the per-table and manager steps. Table classes
 * must be produced before the manager, because CSManagerCreater reads key fields registered during
 * the per-table step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class CodeCreater
{
    public static readonly CodeCreater Instance = new CodeCreater();

    /// <summary>
    /// Set in CreateCode before any table is generated; every generator call receives it as the
    /// target directory.
    /// </summary>
    private string m_szOutput;
    private CodeCreater()
    {
    }

    public void CreateCode(string szFilter, List<string> listExcelPath, string szOutputDir, string szLanguage, string szDataType, string szPackageName, string szManagerName, CmdParser cmdParser)
    {
        string szEngine = cmdParser.GetParamNoMsg("engine");
        // Filter and directory failures end the run quietly here, before the output directory is
        // touched.
        if (!ExcelConfig.SetupExportType(szFilter))
            return;


        if (!ExcelFinder.FindDirectory(listExcelPath))
            return;

        m_szOutput = szOutputDir;

        ExcelConfig.SetLanguage(szLanguage);

        // Anything already in the output directory is deleted, so it must hold only generated
        // files.
        if (Directory.Exists(m_szOutput))
        {
            FileTool.DeleteDir(m_szOutput);
        }
        Directory.CreateDirectory(m_szOutput);


        List<string> listExcel = ExcelFinder.GetExcelFileList();
        Console.WriteLine(string.Format("一共发现{0}个文件", listExcel.Count));
        // The first workbook that fails stops the run, and then no manager class is written.
        for (var i = 0; i < listExcel.Count; ++i)
        {
            if (!CreateTabelClass(listExcel[i], szLanguage, szDataType, szPackageName))
            {
                Debugger.LogError("创建类失败:" + listExcel[i]);
                return;
            }
        }
        List<string> listTable = TableLib.Inst.GetClasses();
        CreateManager(szLanguage, szEngine, listTable, szPackageName, szManagerName);
    }



    /// <summary>
    /// Returns true for a workbook whose head list is null, so such files are skipped instead of
    /// failing the run. Each TableContainer in a workbook becomes one class.
    /// </summary>
    bool CreateTabelClass(string szFileName, string szLanguage, string szDataType, string szPackageName)
    {
        string szFullPath = szFileName;
        szFileName = Path.GetFileName(szFileName);
        if (szFullPath == null || szFullPath.Length == 0)
        {
            Debugger.LogError("CreateTabelClass failed! cannot get path of table=" + szFileName);
            return false;
        }

        var excelReader = new ExcelReader();

        List<TableContainer> tableContainerList = excelReader.LoadTableHead(szFullPath);

        if (tableContainerList == null)
        {
            return true;
        }

        for (int i = 0; i < tableContainerList.Count; ++i)
        {
            TableContainer tableContainer = tableContainerList[i];
            bool flag = true;

            List<CFiledType> list = tableContainer.FieldList;

            string szClassName = StringTool.FixName(tableContainer.GetClassName());

            // For cs, the chain below matches nothing, so flag keeps the C# result. For a language
            // or data type not listed, flag stays true and nothing is generated.
            if (szLanguage == "cs")
                flag = CSCreater.Inst.CreateReaderCode(szClassName, m_szOutput, szFileName, list);

            if (szLanguage == "cs_json")
                flag = CSJsonCreater.InstJson.CreateReaderCode(szClassName, m_szOutput, szFileName, list);
            else if (szLanguage == "ts")
            {
                if (szDataType == "mysql")
                    flag = TSCreater.CreateMysqlReaderCode(szClassName, m_szOutput, list);
                else if (szDataType == "json")
                    flag = TSCreater.CreateJsonReaderCode(szClassName, m_szOutput, list);
            }
            else if (szLanguage == "java")
            {
                if (szDataType == "mysql")
                    flag = JavaCreater.CreateReaderCode(szFileName, szClassName, m_szOutput, tableContainer, szPackageName);
            }


            if (!flag)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only laya and cocos are recognised; any other value is logged and returns null, which makes
    /// CreateManager return false.
    /// </summary>
    static BaseTsEngine createTsEngine(string szEngine)
    {
        if (szEngine == "laya")
        {
            return new LayaEngine();
        }
        else if (szEngine == "cocos")
        {
            return new CocosEngine();
        }
        Debugger.LogError("创建TS管理器代码失败， 没有定义引擎:" + szEngine);
        return null;

    }
    bool CreateManager(string szLanguage, string szEngine, List<string> listTabels, string szPackageName, string szManagerName)
    {
        if (szLanguage == "cs")
        {
            CSManagerCreater.CreateDataManager(listTabels, m_szOutput, szManagerName);
        }

        if (szLanguage == "ts")
        {

            BaseTsEngine pEngine = createTsEngine(szEngine);
            if (pEngine == null)
                return false;
            pEngine.CreateDataManager(listTabels, m_szOutput, szManagerName);
        }

        if (szLanguage == "cs_json")
        {
            CSJsonManagerCreater.CreateDataManager(listTabels, m_szOutput, szManagerName);
        }
        else if (szLanguage == "java")
        {
            JavaManagerCreater.CreateDataManager(listTabels, m_szOutput, szManagerName, szPackageName);
        }
        return true;
    }
}
