/*
 * Turns configured sheets into SQL text by hooking ExcelReader's header and data pass. Reading the
 * comment row (row 3) emits DROP TABLE and CREATE TABLE unless ExcelConfig.bAppendData is set, and
 * each later non-empty row emits one INSERT. Header rows are read before data rows, so a table's
 * definition comes before its inserts. Statements gather in m_szAllSql, and FlushSql moves each
 * finished one into m_listSql. CreateSql then copies that list into a TableSqlCache for each
 * sheet.
 */
using System;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using NPOI.SS.UserModel;
using NPOI.HPSF;
using NPOI.HSSF.Util;


public class ExcelToSql : ExcelReader
{
    StringBuilder m_szAllSql = new StringBuilder();

    List<string> m_listSql = new List<string>();

    public List<TableSqlCache> CreateSql( string szFileName )
    {
        InitializeWorkbook(szFileName);
        
        if( false == ExcelConfig.LoadConfig(xssfWorkbook,szFileName ) )
            return null;

        List<TableSqlCache> listTableSqlCache = new List<TableSqlCache>();

        Dictionary<string, string> dicname = ExcelConfig.ListFinalExportSheet.AllSheet();

        foreach (var pair in dicname)
        {
            //获取表名和导出名
            string szSheetName = pair.Key;
            string szTableName = pair.Value;

            ISheet pSheet = xssfWorkbook.GetSheet(szSheetName);
            if ( null == pSheet )
            {
                Debugger.LogError("在excel文件:\r\n" + szFileName + "\r\n没有找到表:" + szSheetName );
                return null;
            }

            if( false == ConvertToData( pSheet, szTableName ))
               return null;



			TableSqlCache tableCache = new TableSqlCache();
			tableCache.szName = szSheetName;
            // The list is copied and then cleared so the next sheet starts with no leftover
            // statements.
            for (int i = 0; i < m_listSql.Count; ++i)
            {
                tableCache.listSql.Add(m_listSql[i]);
            }
            m_listSql.Clear();

            listTableSqlCache.Add( tableCache );
            Clear();
        }
        return listTableSqlCache;
    }

    protected override bool ReadFieldType(IRow pRow)
    {
        if ( false == base.ReadFieldType(pRow))
            return false;
        return true;
    }


    /// <summary>
    /// Does nothing on an empty buffer, so no empty statement reaches the list.
    /// </summary>
    void FlushSql()
    {
        if ( m_szAllSql.Length == 0 )
            return;
        m_listSql.Add(m_szAllSql.ToString());
        m_szAllSql.Clear();
    }
    
    protected override bool ReadFieldComment(IRow pRow)
    {
        if (false == base.ReadFieldComment(pRow))
            return false;

        return CreateHeadSql();
    }
    protected override bool ReadData(int nLine, IRow pRow)
    {
        ICell pPrimary = pRow.GetCell(m_pCurrentTable.GetPrimaryColum());
        // 如果主键列没数据，我们就认为这一行没数据
        if (pPrimary == null || pPrimary.ToString().Length == 0)
            return true;

        // The INSERT names no columns, so values go in FieldList order, the same order CREATE
        // TABLE uses for its columns.
        m_szAllSql.Append("INSERT INTO " + QuoteIdentifier(ExcelConfig.szDBName) + "." + QuoteIdentifier(GetTableName(m_szTabelName)) + " VALUES (");
        List<CFiledType> listField = m_pCurrentTable.FieldList;

        for (int i = 0; i < listField.Count;++i )
        {
            CFiledType sField = listField[i];

            ICell cell = pRow.GetCell(sField.m_nID);
            string value = "";
            if( cell != null )
            {
                if (cell.CellType == CellType.Formula)
                {
                    // The formula branch tests m_szType while the switch below uses GetDataType().
                    // An int formula needs a numeric cached result; if reading NumericCellValue
                    // throws, the sheet fails with a format error.
                    if (sField.m_szType == "int")
                        try
                        {
                            value = cell.NumericCellValue.ToString();
                        }
                        catch (Exception)
                        {
                            Debugger.LogError("导出文件:" + m_szPath + "\n" + "表:" + m_pCurrentTable._szTableName + "\n" + "字段:" + sField.m_szName + "第" + nLine + "行错误.格式错误.");
                            return false;
                        }
                    else
                        value = GetFormulaResult(cell);

                }
                else
                    value = cell.ToString();
            }

            switch (sField.GetDataType())
            {
                case "int":
                    {
                        // Int fields: empty becomes 0, and text that parses as a number under the
                        // invariant culture goes in unquoted (12 stays 12, 1e3 stays 1e3).
                        // Anything else is quoted, so abc becomes 'abc'.
                        if (value.Length == 0)
                        {
                            m_szAllSql.Append("0");
                        }
                        else
                        {
                            double number;
                            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                                m_szAllSql.Append(value);
                            else
                                m_szAllSql.Append(QuoteLiteral(value));
                        }
                        break;
                    }
                default:
                    {
                        // Other types turn an empty cell into SQL null and quote everything else.
                        if (value.Length == 0)
                            m_szAllSql.Append("null");
                        else
                            m_szAllSql.Append(QuoteLiteral(value));
                        break;
                    }
            }

            if( i < listField.Count-1)
                m_szAllSql.Append(",");
		}
        // Each row is flushed as its own statement.
        m_szAllSql.Append(");\n");
        FlushSql();
        return true;
    }

	/// <summary>
	/// Example: "Hero" becomes t_excel_hero.
	/// </summary>
	public static string GetTableName(string szTableName)
	{
        return "t_excel_"+szTableName.ToLower();
    }

    /// <summary>
    /// Backtick-quotes a name and doubles inner backticks, so a`b becomes `a``b`; null gives an
    /// empty quoted name.
    /// </summary>
    private static string QuoteIdentifier(string szName)
    {
        return "`" + (szName ?? "").Replace("`", "``") + "`";
    }

    /// <summary>
    /// Doubles single quotes, so it's becomes 'it''s'.
    /// </summary>
    private static string QuoteLiteral(string szValue)
    {
        return "'" + szValue.Replace("'", "''") + "'";
    }
    private bool CreateHeadSql()
    {
        // Flushes first so anything pending stays a separate entry; DROP and CREATE then share one
        // entry.
        FlushSql();
        // Append mode emits no table definition and inserts into the existing table.
        if( ExcelConfig.bAppendData )
        {
            return true;
        }
        string szTableName = GetTableName(m_szTabelName);
		m_szAllSql.Append("DROP TABLE IF EXISTS " + QuoteIdentifier(ExcelConfig.szDBName) + "." + QuoteIdentifier(szTableName) + ";" + "\n");
		m_szAllSql.Append("CREATE TABLE " + QuoteIdentifier(ExcelConfig.szDBName) + "." + QuoteIdentifier(szTableName) + " (");
        
        List<CFiledType> listField = m_pCurrentTable.FieldList;

        CFiledType primaryType = m_pCurrentTable.GetOutKeyParam();
        // A table without a key field fails here, which fails LoadHeader and therefore the whole
        // sheet.
        if ( null == primaryType )
        {
            Debugger.LogError("没有设置主键:" + szTableName);
            return false;
        }



        for ( int i = 0; i <listField.Count; ++i)
        {
            CFiledType sField = listField[i];

            // Each column becomes name TYPE(len), so `id` with length 11 gives `id` followed by
            // its type and (11). A comma follows every column because the PRIMARY KEY clause
            // always comes last.
            m_szAllSql.Append(string.Format(@"{0} {1}({2})", QuoteIdentifier(sField.m_szName), sField.GetMysqlDataType(), sField.nDataLen));
            m_szAllSql.Append(",");
        }

        m_szAllSql.Append("PRIMARY KEY (" + QuoteIdentifier(primaryType.m_szName) + ")");
        m_szAllSql.Append(");");
        FlushSql();
        return true;
	}
}
