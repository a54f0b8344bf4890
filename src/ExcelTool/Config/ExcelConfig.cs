/*
 * Holds the process-wide export settings and reads a workbook's "main" sheet to decide which
 * sheets are exported. SetupExportType must run before LoadConfig, because LoadConfig and the row
 * readers use the current FilterObject. Row 0 declares export groups as [full:short] cells from
 * column 2 on, and each later row names a sheet and a class and marks its groups with "1". Sheets
 * marked under a selected group are registered on the FilterObject. LoadConfig clears the group
 * maps and the sheet list for each workbook, while the language, database name and append flag
 * persist.
 */
using System.Collections.Generic;
using System;
public class ExcelConfig
{
    /// <summary>
    /// Column index to group full name, and the reverse map below it, both filled from row 0 of
    /// main.
    /// </summary>
    static private Dictionary<int, string> columnToExportType = new Dictionary<int, string>();
    static private Dictionary<string, int> exportTypeToColumn = new Dictionary<string, int>();

    /// <summary>
    /// Full group name to acronym and back, so that a filter can be matched in either form.
    /// </summary>
    static private Dictionary<string, string> dicFullWordToAcronym = new Dictionary<string, string>();
    static private Dictionary<string, string> dicAcronymToFullWord = new Dictionary<string, string>();

    //当前的语言模式
    static string _szLanguage = "cs";
    /// <summary>
    /// Keeps this value until SetupDBName is called.
    /// </summary>
    static string _szDbName = "error";
    public static string szLanguage
    {
        get
        {
            return _szLanguage;
        }
    }

    public static string szDBName
    {
        get
        {
            return _szDbName;
        }
    }

    static bool _bAppendData = false;
    public static bool bAppendData
    {
        get
        {
            return _bAppendData;
        }
        set
        {
            _bAppendData = value;
        }
    }
    
    public static string GetCurrentFile()
    {
        return szCurrentFileName;
    }
    static private FilterObject _pCurrentFilterObject;
    static string szCurrentFileName = "";
    
    public static bool SetupExportType(string szType)
    {
        _pCurrentFilterObject = new FilterObject(szType);
        return true;
    }

    /// <summary>
    /// Accepts a full group name, or an acronym recorded for a selected group.
    /// </summary>
    public static bool isExport(string szFilter)
    {
        return _pCurrentFilterObject.isExport(szFilter);
    }

    static public bool isRegistedFilter(string szFilter)
    {
        return dicFullWordToAcronym.ContainsKey(szFilter) || dicAcronymToFullWord.ContainsKey(szFilter);
    }
   
    public static string CurrentExportType
    {
        get { return _pCurrentFilterObject.CurrentExportType; }
    }
    /// <summary>
    /// Returns null both for a missing cell and for empty text, so that callers test a single
    /// value.
    /// </summary>
    static string getCellString(NPOI.SS.UserModel.IRow pRow, int nCell)
    {
        NPOI.SS.UserModel.ICell v = pRow.GetCell(nCell);
        if (v == null)
            return null;
        string result = v.ToString();
        if (result == null || result.Length == 0)
            return null;
      
        return result;
    }
    /// <summary>
    /// Rows with fewer than four cells, or with no table or class name, are skipped and return
    /// true, so loading goes on.
    /// </summary>
    static bool readExportContent(NPOI.SS.UserModel.IRow pRow)
    {
        List<NPOI.SS.UserModel.ICell> listContent = pRow.Cells;

         if (listContent.Count < 4)
            return true;

         string tableName = getCellString(pRow, 0);
        
         string szClassName = getCellString(pRow, 1);
         if (tableName == null || szClassName == null)
             return true;


         // pRow.Cells can omit blank cells, so the cell's own ColumnIndex, not i, selects the
         // export group.
         for (int i = 2; i < listContent.Count; i++)
         {
             NPOI.SS.UserModel.ICell v = listContent[i];
             if (v != null && v.ToString() == "1")
             {
                 if (!RegistTableToCurrentExport(v.ColumnIndex, szCurrentFileName, tableName, szClassName))
                 {
                     return false;
                 }
                 if (_pCurrentFilterObject.AllSheet().ContainsKey(tableName))
                     break;  // 该表已经注册,其他导出组不再重复注册
             }
         }
        return true;
    }

    /// <summary>
    /// Scans from column 2 and ignores cells that are not wrapped in brackets. E.g. "[server:s]" at
    /// column 4 maps column 4 to "server" and "server" to "s". "[server]" and "[a:b:c]" fail the
    /// two-part check, and so does a repeated full name or acronym.
    /// </summary>
    static bool readExportHead(NPOI.SS.UserModel.IRow pRow)
    {
        List<NPOI.SS.UserModel.ICell> listHead = pRow.Cells;
        if (listHead == null || listHead.Count < 1)
        {
            Debugger.LogError(szCurrentFileName + "第一行用于配置导出类型名称 例如[server]");
            return false;
        }
        for(int i=2;i<pRow.LastCellNum;++i)
        {
            string szContent = getCellString(pRow, i);
            if ( szContent== null || szContent.Length==0)
            {
                continue;
            }
            if(szContent.StartsWith("[") && szContent.EndsWith("]"))
            {
                string szKey = szContent.Substring(1, szContent.Length - 2);
                string [] szKeyAndAcronym = szKey.Split(':');
                if (szKeyAndAcronym.Length != 2)
                {
                    Debugger.LogError(szCurrentFileName + "读取表的总导出配置失败,key没有配置缩写(例如:[server:s])" + szKey + " 或者超过一个分号");
                    return false;
                }

                string szFullName = szKeyAndAcronym[0];
                string szAcronym = szKeyAndAcronym[1];
                if(exportTypeToColumn.ContainsKey(szFullName) || dicAcronymToFullWord.ContainsKey(szAcronym))
                {
                    Debugger.LogError(szCurrentFileName + "读取第一行配置失败,出现了重复配置的key:" + szKey);
                    return false;
                }
                else
                {
                    columnToExportType.Add(i, szFullName);
                    exportTypeToColumn.Add(szFullName, i);
                    dicFullWordToAcronym.Add(szFullName, szAcronym);
                    dicAcronymToFullWord.Add(szAcronym, szFullName);
                    // FilterObject keeps the acronym only when the full name is one of the groups
                    // selected for this run.
                    _pCurrentFilterObject.RegistFilter(szFullName, szAcronym);
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 读取一个excel文件的main表: 第一行是导出组, 之后每行是一个导出的表
    /// </summary>
    public static bool LoadConfig(NPOI.XSSF.UserModel.XSSFWorkbook pWorkbook, string szFileName)
    {
        szCurrentFileName = szFileName;
        columnToExportType.Clear();
        exportTypeToColumn.Clear();
        dicFullWordToAcronym.Clear();
        dicAcronymToFullWord.Clear();
        // Clears only the filter's registered sheets; acronyms added while reading earlier
        // workbooks remain.
        _pCurrentFilterObject.Clear();

        NPOI.SS.UserModel.ISheet pSheet = pWorkbook.GetSheet("main");
        if (pSheet == null)
        {
            Debugger.LogError(szFileName + "没有找到main表,main表用于配置导出类型和导出的表");
            return false;
        }
        for (int i = 0; i <= pSheet.LastRowNum; ++i)
        {
            NPOI.SS.UserModel.IRow pRow = pSheet.GetRow(i);
            if (pRow == null)
                continue;
            // Row 0 is read as the header and every other row as content; the first failure ends
            // the load.
            if (!(i == 0 ? readExportHead(pRow) : readExportContent(pRow)))
                return false;
        }
        return true;
    }

    internal static void SetupDBName(string szDbName)
    {
        _szDbName = szDbName; 
    }

    internal static void SetLanguage(string szLanguage)
    {
        _szLanguage = szLanguage;
    }

    static public FilterObject ListFinalExportSheet
    {
        get
        {
            return _pCurrentFilterObject;
        }
    }

    /// <summary>
    /// A column with no declared group is logged and skipped, as is a group not selected for this
    /// run; both return true. Only registration itself can fail, for example on a repeated sheet
    /// name.
    /// </summary>
    static bool RegistTableToCurrentExport(int nColumn, string szExcelFileName,string szSheetName, string szClassName)
    {
       if( !columnToExportType.ContainsKey(nColumn))
       {
       Console.WriteLine("读取文件" + szExcelFileName +"数据:" +szSheetName + " 并没有设置导出组,跳过该数据." );
           return true;
       }
       string szExportType = columnToExportType[nColumn]; 
     
       if(!_pCurrentFilterObject.IsExportType(szExportType))
            return true;

       return _pCurrentFilterObject.RegistSheet(szExcelFileName,szSheetName, szClassName);
    }
}
