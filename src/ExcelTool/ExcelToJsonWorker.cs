/*
 * Turns the sheets of one Excel workbook into JSON text. CreateData loads the workbook and its
 * ExcelConfig, then passes each sheet listed for export to ConvertToJson. ConvertToJson resets the
 * per-sheet state and calls ConvertToData from the ExcelReader base. The ReadData override here
 * appends one record string to m_listRecords for each kept row. Those records are joined between a
 * header that describes the exported fields and a closing tail. Primary-key values are checked for
 * duplicates within each sheet, and the result is written either to one .json file per sheet or
 * into JsonFilePack.
 */
using System;
using System.Diagnostics;
using System.Text;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Collections.Generic;

public partial class ExcelToJsonWorker : ExcelReader
{
    string _szExcelFileName = "";
    private StringBuilder m_szAllJson = new StringBuilder();
    private List<string> m_listRecords = new List<string>();
    // 唯一性判断
    private Dictionary<string, int> dicRecord = new Dictionary<string, int>();


    /// <summary>
    /// 根据表名得到文件名
    /// </summary>
    public string GetFileName(string szTableName)
    {
        return szTableName + ".json";
    }

    private string _szTargetDir = "";

    /// <summary>
    /// 导出一个excel文件中所有需要导出的表
    /// </summary>
    public bool CreateData(string szTargetDir, string szFileName, bool bSingleFile)
    {
        _szTargetDir = szTargetDir;
        _szExcelFileName = szFileName;

        if (!InitializeWorkbook(szFileName))
            return false;

        // The sheet list read below comes from ExcelConfig once LoadConfig has run for this
        // workbook.
        if (!ExcelConfig.LoadConfig(xssfWorkbook, _szExcelFileName))
            return false;


        {
            Console.ForegroundColor = ConsoleColor.White;
            Console.WriteLine("导出文件:" + _szExcelFileName);
            // Keys are sheet names and values are class names. A listed sheet that is missing from
            // the workbook aborts the whole file with false.
            Dictionary<string, string> dic = ExcelConfig.ListFinalExportSheet.AllSheet();
            foreach (var item in dic)
            {
                string szSheet = item.Key;
                string szClassName = item.Value;
                var sheet = xssfWorkbook.GetSheet(szSheet);
                if (sheet == null)
                {
                    Debugger.LogError("在excel文件:\r\n" + szFileName + "\r\n没有找到表:" + szSheet);
                    return false;
                }
                if (!ConvertToJson(sheet, szClassName, bSingleFile))
                    return false;
            }

            Console.Write("\n");

            Clear();
        }
        return true;
    }




    /// <summary>
    /// 导出一个sheet, 文件名为修正后的类名
    /// </summary>
    bool ConvertToJson(ISheet pSheet, string szClassName, bool bSingleFile)
    {
        // Both collections are instance fields reused for every sheet of the workbook. Without
        // this reset, keys from an earlier sheet would count as duplicates.
        m_listRecords.Clear();
        dicRecord.Clear();
        if (!ConvertToData(pSheet, szClassName))
            return false;

        // Records are joined with a comma and CRLF, e.g. two rows give head + row1 + ",\r\n" +
        // row2 + "]\r\n}". With no rows the items array is empty.
        string szJson = CreateJsonHead() + string.Join(",\r\n", m_listRecords) + CreateJsonTail();
        string szName = StringTool.FixName(szClassName);
        if (!bSingleFile)
            return SaveToFile(szName, szJson);
        // In single-file mode nothing is written here; ExcelToJsonManager saves the pack after all
        // workbooks.
        JsonFilePack.pushFile(szName, szJson);
        return true;
    }

    /// <summary>
    /// 保存文件到目标硬盘
    /// </summary>
    /// <param name="szSheetName"></param>
    /// <param name="szData"></param>
    /// <returns></returns>
    private bool SaveToFile(string szSheetName, string szData)
    {
        {
            if (szData.Length == 0)
            {
                Debugger.LogError("ExportAllFileToJson error! fileName =" + m_szPath);
                return false;
            }
            try
            {
                // The path is built with a backslash separator and the sheet's fixed class name
                // plus ".json".
                FileTool.SaveDataFile(_szTargetDir + "\\" + szSheetName + ".json", szData);
                Console.WriteLine("导出表成功:" + m_szPath);
            }
            catch (Exception e)
            {
                Console.WriteLine("导出表失败:" + m_szPath, e);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 创建json头部
    /// </summary>
    /// <returns></returns>
    string CreateJsonHead()
    {
        StringBuilder szClassStructor = new StringBuilder();
        // Opens the top-level object and the "fields" array. Each exported field gets one entry.
        szClassStructor.Append("{\r\n\r\n\t\"fields\":[\r\n");
        // 创建字段结构
        List<CFiledType> _fieldList = m_pCurrentTable.FieldList;

        int nCount = _fieldList.Count;

        int m = 0;
        foreach (var item in _fieldList)
        {
            // id is the field's position in FieldList, counted from 0, not its sheet column. Name
            // and comment go through JsonConvert.ToString, which quotes and escapes them; the type
            // is written raw. For fields id:int and name:string this gives { "id":0 , "type":"int"
            // ,"name":"id",...} and then id 1.
            string szNewString = string.Format("\t{{ \"id\":{0} , \"type\":\"{1}\" ,\"name\":{2},\"comment\":{3}}}", m, item.GetDataType(), Newtonsoft.Json.JsonConvert.ToString(item.m_szName), Newtonsoft.Json.JsonConvert.ToString(item.m_szComment));
            szClassStructor.Append(szNewString);
            // The separator goes only between entries, never after the last one.
            if (m < nCount - 1)
            {
                szClassStructor.Append(",\r\n   ");
            }
            m++;
        }

        // The header ends by opening the "items" array that the joined records fill.
        szClassStructor.Append("],\r\n\t\"items\": [\r\n    ");
        return szClassStructor.ToString();
    }
    /// <summary>
    /// 创建json尾部
    /// </summary>
    /// <returns></returns>
    string CreateJsonTail()
    {
        return "]\r\n}";
    }

    /// <summary>
    /// 读取一行
    /// </summary>
    /// <param name="nLine"></param>
    /// <param name="pRow"></param>
    /// <returns></returns>
    protected override bool ReadData(int nLine, IRow pRow)
    {
        // Rows the base class judges empty yield no record but do not fail the sheet.
        if (IsEmptyRecord(pRow))
            return true;
        StringBuilder szData = new StringBuilder();
        // Each record is one JSON string literal. It opens with a quote here, has values separated
        // by RunningData.JsonSep, and closes with a quote after the last field. For a separator S,
        // values 5 and abc give "5Sabc".
        szData.Append("    \"");

        // 循环所有行里面的所有列


        int nCurrentColom = 0;
        List<CFiledType> fieldList = m_pCurrentTable.FieldList;


        int nColoums = fieldList.Count;
        foreach (var pFieldType in fieldList)
        {
            // The cell is looked up by the field's sheet column m_nID, so skipped columns do not
            // shift values.
            var pCell = pRow.GetCell(pFieldType.m_nID);
            string szRealData = "";
            if (pCell != null)
            {
                try
                {

                    // For int fields a formula cell's cached numeric value is used. Other types
                    // take GetFormulaResult from the base class.
                    if (pCell.CellType == CellType.Formula)
                    {
                        if (pFieldType.m_szType == "int")
                            szRealData = pCell.NumericCellValue.ToString();
                        else
                            szRealData = GetFormulaResult(pCell).Replace("\\", "\\\\").Replace("\"", "\\\"");
                    }
                    else
                        szRealData = pCell.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"");

                    // Uniqueness is checked on the escaped text. A duplicate aborts the sheet.
                    if (pFieldType.IsPrimary())
                    {
                        if (!RegistKey(pFieldType.m_szName, szRealData, nLine))
                            return false;
                    }
                }
                catch (Exception)
                {
                    // Any exception while reading a cell logs file, table, line and field, then
                    // aborts the sheet.
                    Debugger.LogError("导出文件:" + _szExcelFileName + "表:" + m_pCurrentTable._szTableName + "第" + nLine + "行,字段" + pFieldType.m_szName + "失败");
                    return false;
                }
            }
            // A row whose primary field is blank or has no cell is dropped silently. It returns
            // true, and the partly built text is discarded.
            if (pFieldType.m_bPrimary && (szRealData == null || szRealData.Length == 0))
                return true;

            switch (pFieldType.GetDataType())
            {
                case "int":
                    {
                        if (szRealData.Length == 0)
                        {
                            // An empty int cell is written as 0.
                            szData.Append("0");
                        }
                        else
                        {
                            szData.Append(szRealData);
                        }
                        break;
                    }
                case "string":
                default:
                    {
                        // An empty string cell adds nothing, so two separators end up adjacent.
                        if (szRealData.Length == 0)
                        {
                            // 如果是空值的话,则不用写任何东西
                        }
                        else
                        {
                            szRealData = FileTool.StripTabsAndNewlines(szRealData);
                            szData.Append(szRealData);
                        }
                        break;
                    }
            }


            // A separator follows every value but the last; the last value gets the closing quote.
            if (nCurrentColom < nColoums - 1)
                szData.Append(RunningData.JsonSep);
            else
                szData.Append("\"");
            nCurrentColom++;
        }

        m_listRecords.Add(szData.ToString());
        return true;
    }

    /// <summary>
    /// 所有keyz注册在同一个地方,进行唯一性校验
    /// </summary>
    /// <param name="szFieldName"></param>
    /// <param name="key"></param>
    /// <param name="nLine"></param>
    /// <returns></returns>
    private bool RegistKey(string szFieldName, string key, int nLine)
    {
        if (dicRecord.ContainsKey(key))
        {
            int nValue = 0;
            dicRecord.TryGetValue(key, out nValue);
            Debugger.LogError("导出文件:" + _szExcelFileName + "表:" + m_pCurrentTable._szTableName + "失败,key字段[" + szFieldName + "]重复第" + nLine + "行和第" + nValue + "行都是:" + key);
            return false;
        }
        dicRecord.Add(key, nLine);
        return true;
    }
}
