/*
 * Reads an .xlsx workbook whose sheets describe tables: rows 0 to 3 hold field names, types,
 * filters and comments, and each later row is one record. InitializeWorkbook must run first.
 * LoadHeader registers the sheet as a table in TableLib, clears its old fields and feeds the four
 * header rows through ReadLine, which picks a reader by row index. ConvertToData then passes rows
 * 4 onward to ReadData, which skips rows whose primary-key cell is empty and checks key values for
 * duplicates in dicRecord. ReadFieldType, ReadFieldComment and ReadData are virtual, so a subclass
 * can turn the same pass into other output.
 */
using System;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using System.IO;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using System.Security.Cryptography;
using NPOI.XSSF.UserModel;


public partial class ExcelReader
{
	protected string m_szPath;
	protected string m_szTabelName;

	protected XSSFWorkbook xssfWorkbook;

	protected TableContainer m_pCurrentTable = null;

    //存储主键以及对应行
    Dictionary<string, int> dicRecord = new Dictionary<string, int>();
    public ExcelReader()
    {
    }

    /// <summary>
    /// Loads only the headers of the sheets the current export filter selects and returns their
    /// tables in the order ExcelConfig lists them. A missing sheet, a failed header or an unknown
    /// table aborts with null, and the workbook is closed only after all sheets succeed.
    /// </summary>
    public List<TableContainer> LoadTableHead(string szExcelPath)
    {
        List<TableContainer> listTable = new List<TableContainer>();
        if (false == InitializeWorkbook(szExcelPath))
            return null;

        if (false == ExcelConfig.LoadConfig(xssfWorkbook, szExcelPath))
            return null;

        if (null == ExcelConfig.ListFinalExportSheet)
        {
            Console.WriteLine( "文件" + szExcelPath + "中并没有配置当前过滤器的表:" + ExcelConfig.CurrentExportType);
            return null;
        }

        // Maps each sheet name to the table name it exports as.
        Dictionary<string, string> dicname = ExcelConfig.ListFinalExportSheet.AllSheet();

        foreach (var pair in dicname)
        {
            //获取表名和导出名
            string szSheetName = pair.Key;
            string szTableName = pair.Value;

            ISheet pSheet = xssfWorkbook.GetSheet( szSheetName );
            if ( null == pSheet )
            {
                Debugger.LogError("LoadTableHead Error!" + "\n" + "导出文件" + szExcelPath+" \n配置中配置的表找不到:\n" + szSheetName);
                return null;
            }

            if( false == LoadHeader( pSheet, szTableName ) )
            {
                Debugger.LogError("LoadTableHead Error!" + "\n" + "导出文件 +" + "\n" + "sheet:" + szSheetName +"失败");
                return null;
            }

            TableContainer pTable = TableLib.Inst.GetTable( szTableName );
            if ( null == pTable )
            {
                Debugger.LogError("LoadTableHead Error!" + "\n" + "导出文件" + szExcelPath+" \n找不到TableContainer:" + szTableName);
                return null;
            }
            listTable.Add( pTable );
        }
        Clear();
        return listTable;
    }

	/// <summary>
	/// 打开excel加载表结构
	/// </summary>
	/// <param name="path"></param>
    public bool InitializeWorkbook(string path)
	{
        m_pCurrentTable = null;
        m_szPath = path;
        try
        {
            // FileShare.ReadWrite lets the open succeed while another process has the file open
            // for writing.
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {                
                xssfWorkbook = new XSSFWorkbook(file);
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debugger.LogError("InitializeWorkbook(" + path + ") error =" + e.ToString());
			return false;
        }
	}
    #region 加载表头部分
    /// <summary>
    /// 注册sheet对应的表, 读取前四行:字段名,类型,过滤器,注释
    /// </summary>
    public bool LoadHeader(ISheet pSheet, string szClassName)
    {
        m_szTabelName = szClassName;
        // A refused registration returns null here and fails the whole header load.
        m_pCurrentTable = TableLib.Inst.RegistTabel(pSheet.SheetName, szClassName, m_szPath);
        if (null == m_pCurrentTable)
            return false;
        // 多目录配置时同一个类会再次读取表头
        m_pCurrentTable.m_dicFieldContainer.Clear();
        m_pCurrentTable.m_dicFieldsName.Clear();
        // All four header rows are required; a missing row fails the sheet.
        for (int i = 0; i < 4; ++i)
        {
            IRow pRow = pSheet.GetRow(i);
            if (null == pRow || false == ReadLine(i, pRow))
            {
                Debugger.LogError("导出文件:" + m_szPath + "表:" + pSheet.SheetName + "第" + i + "行读取失败");
                return false;
            }
        }
        // The key column is recorded only when the table has a key field.
        CFiledType pKey = m_pCurrentTable.GetOutKeyParam();
        if (null != pKey)
            m_pCurrentTable.SetupKeyColoum(pKey.m_nID);
        return true;
    }

    /// <summary>
    /// 读取表头以及所有数据行
    /// </summary>
    public bool ConvertToData(ISheet pSheet, string szClassName)
    {
        if (false == LoadHeader(pSheet, szClassName))
            return false;
        // LastRowNum is a zero-based index, so <= reaches the last row; rows that were never
        // created come back null and are skipped.
        for (int i = 4; i <= pSheet.LastRowNum; ++i)
        {
            IRow pRow = pSheet.GetRow(i);
            if (null != pRow && false == ReadLine(i, pRow))
                return false;
        }
        return true;
    }

    protected bool ReadLine(int nLine, IRow pRow)
    {
        switch (nLine)
        {
            case 0:
                {
                    return ReadFieldName(pRow);
                }
            case 1:
                {
                    return ReadFieldType(pRow);
                }
            case 2:
                {
                    return ReadFieldFilter( pRow );
                }
            case 3:
                {
                    return ReadFieldComment(pRow);
                }
            default:
                {
                    return ReadData(nLine, pRow);
                }
        }
    }

	protected bool ReadFieldFilter(IRow pRow)
	{
		foreach (CFiledType type in m_pCurrentTable.m_dicFieldContainer.Values)
		{
			// A field with no filter cell is left as it was.
			ICell pCell = pRow.GetCell(type.m_nID);
			if (pCell != null)
			{
				string szFilter = pCell.ToString();
				if (!type.SetupFilterParams(szFilter))
					return false;
			}
		}
		return true;
	}

    protected bool ReadFieldName(IRow pRow)
    {
        // Names are read left to right up to the first column with no cell: with names in A, B and
        // D and no cell in C, only A and B become fields. The column index is passed in as the
        // field's position, which later rows read through m_nID.
        for (int i = 0; i < pRow.LastCellNum; ++i)
        {
            ICell pCell = pRow.GetCell(i);
			if (pCell == null)
			{
				break;
			}
            string szFieldName = pCell.ToString();
            bool bRet = m_pCurrentTable.AddField(i, szFieldName);
            if (false == bRet)
                return false;
        }
        // The count is taken from the field container after adding, not from the loop counter.
        m_pCurrentTable.SetupFieldNum(m_pCurrentTable.m_dicFieldContainer.Count);
        return true;
    }

    protected virtual bool ReadFieldType(IRow pRow)
    {
        foreach (CFiledType type in m_pCurrentTable.m_dicFieldContainer.Values)
        {
            ICell cell = pRow.GetCell(type.m_nID);
            string szFieldType = cell.ToString();
            if (!type.SetupFieldType(szFieldType))
            {
                Debugger.LogError("ReadFieldType 错误:" + m_pCurrentTable._szTableName);
                return false;
            }
        }
        return true;
    }

    protected virtual bool ReadFieldComment(IRow pRow)
    {
        foreach (CFiledType type in m_pCurrentTable.m_dicFieldContainer.Values)
        {
            // Fields not exported get no comment; a missing cell gives an empty one.
            if (false == type.IsExport)
                continue;
            ICell cell = pRow.GetCell(type.m_nID);
            type.SetupFieldComment(cell == null ? "" : cell.ToString());
        }
        return true;
    }
    #endregion

    #region 加载数据部分
    /// <summary>
    /// Keeps blank rows out of the table so they neither create a record nor register a key.
    /// </summary>
    protected bool IsEmptyRecord(IRow pRow)
    {
        ICell pPrimary = pRow.GetCell(m_pCurrentTable.GetPrimaryColum());
        // 如果主键列没数据，我们就认为这一行没数据
        if ( pPrimary == null || pPrimary.ToString().Length == 0)
            return true;
        return false;
    }

    /// <summary>
    /// 公式格的计算结果: 文本, TRUE/FALSE 或者数字
    /// </summary>
    protected static string GetFormulaResult(ICell pCell)
    {
        if (pCell.CachedFormulaResultType == CellType.String)
            return pCell.StringCellValue;
        if (pCell.CachedFormulaResultType == CellType.Boolean)
            return pCell.BooleanCellValue ? "TRUE" : "FALSE";
        // A numeric result such as 3.5 becomes "3.5" through double.ToString, which follows the
        // current culture.
        return pCell.NumericCellValue.ToString();
    }

    protected virtual bool ReadData(int nLine, IRow pRow)
    {
        if (IsEmptyRecord(pRow))
            return true;

        // The record is keyed by the sheet row index, while nDataIndex counts fields in FieldList
        // order, whichever column each field sits in.
        DataRecord pTable = m_pCurrentTable.AddRecord(nLine);
        int nDataIndex = 0;

        List<CFiledType> listField = m_pCurrentTable.FieldList;
        foreach (CFiledType pField in listField)
        {
            if (pField == null)
            {
                Debugger.LogError("读取数据错误。找不到字段:");
                return false;
            }

            ICell pCell = pRow.GetCell( pField.m_nID );
            string value = "";
            if (pCell!=null)
                value = pCell.ToString();

            //如果是主键，则存储该键
            if (pField.IsPrimary())
            {
                // A repeated key stops the whole sheet, not just this row.
                if (!RegistKey(pField.m_szName, value, nLine))
                    return false;
                
            }
            CellData cell = new CellData(pField, value);

            if (false == pTable.AddCellData(nDataIndex, cell))
                return false;

            nDataIndex++;
        }
        return true;
    }
    #endregion

	/// <summary>
	/// Closes the workbook; InitializeWorkbook has to run again before another sheet can be read.
	/// </summary>
	public void Clear()
	{
		xssfWorkbook.Close();
	}

	/// <summary>
	/// dicRecord maps each key value to the first row that used it; a later row with the same value
	/// logs both row numbers and fails. Values compare as cell text, so a numeric 1 and the text
	/// "1.0" are different keys.
	/// </summary>
	private bool RegistKey(string szFieldName,string key,int nLine)
	{
        if (dicRecord.ContainsKey(key))
        {
            int nPreLine = 0;
            dicRecord.TryGetValue(key, out nPreLine);
            Debugger.LogError("导出文件:" + m_szPath + "表:" + m_pCurrentTable._szTableName + "失败,key字段[" + szFieldName + "]" + "重复" + "第" + nLine + "行和第" + nPreLine + "行都是:" + key);
            return false;
        }
        else
        {
            dicRecord.Add(key, nLine);
            return true;
        }
	}
}
