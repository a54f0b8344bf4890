using System;
using NPOI.HSSF.UserModel;
using System.Collections.Generic;
using System.Text;
using NPOI.SS.UserModel;
using System.IO;
using System.Data;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.XSSF.UserModel;


public class DBToExcel
{
    static XSSFWorkbook xssfWorkbook;   
	public static  bool ExportToExcel(string szDBFile, string szTabelName,string szExcelFile)
	{
        dbAccess pLastDB = DBManager.Instance.GetDB(m_nDBID);
        if (null != pLastDB)   // 关闭上一次导出打开的库
        {
            pLastDB.CloseDB();
            DBManager.Instance.db_map.Remove(m_nDBID);
        }
        if(false == DBManager.Instance.LoadDb(m_nDBID, szDBFile))
            return false;
        dbAccess pDB =  DBManager.Instance.GetConnect(m_nDBID);
        // Single quotes are doubled so the name stays inside the SQL literal: a'b becomes a''b.
        string sql = string.Format( "SELECT COUNT(*) FROM sqlite_master where type='table' and name='{0}'" , szTabelName.Replace("'", "''"));
        IDataReader reader = DBManager.Instance.DoSql(pDB, sql);
        if (null == reader)
            return false;
        if (false == reader.Read() || Convert.ToInt64(reader.GetValue(0)) == 0)
        {
            Console.WriteLine("没有找到表："+szTabelName);
            return false;
        }

        reader = DBManager.Instance.DoSql(pDB, string.Format("PRAGMA  table_info([{0}]);", szTabelName.Replace("]", "]]")));
        List<CFiledType> listFields = new List<CFiledType>();

        while (reader.Read())
        {
            int columnId = reader.GetInt32(0);
            string fieldName = reader.GetString(1);
            string fieldType = reader.GetString(2);

            CFiledType field = new CFiledType(columnId);
            field.SetupFieldType(fieldType);
            // Only columns whose name SetupFieldName accepts are exported.
            if(field.SetupFieldName(fieldName))
            {
                listFields.Add(field);
            }
        }
        InitializeWorkbook();
        ISheet sheet = xssfWorkbook.CreateSheet(szTabelName);
        try
        {
            WriteHead(sheet, listFields);
            WriteData(sheet,szTabelName, listFields);
            ReSize(sheet, listFields);
            WriteToFile(szExcelFile);
            return true;
        }
        catch (Exception e)
        {
            Debugger.LogError("导出文件错误:" + e.ToString());
            return false;
        }
	}

    static private void InitializeWorkbook()
    {
        //文档
        xssfWorkbook = new XSSFWorkbook();        
    }

    /// <summary>
    /// 写去文件设置
    /// </summary>
    /// <param name="szFileName"></param>
    static void WriteToFile(string szFileName)
    {
        // FileMode.Create overwrites an existing file.
        FileStream file = new FileStream(szFileName, FileMode.Create);
        xssfWorkbook.Write(file);
        file.Close();
    }

    static bool WriteHead(ISheet sheet, List<CFiledType> listFields)
    {
        

        // Rows 0 and 1 both hold the field's data type and row 2 its name, so data starts at row
        // 3.
        IRow header = sheet.CreateRow(0);
        IRow headerType = sheet.CreateRow(1);
        
        IRow comment = sheet.CreateRow(2);

        for (int i = 0; i < listFields.Count; ++i )
        {
            CFiledType type = listFields[i];

            header.CreateCell(i).SetCellValue(type.GetDataType());
            headerType.CreateCell(i).SetCellValue(type.GetDataType());
            comment.CreateCell(i).SetCellValue(type.m_szName);
        }

        return true;
    }

    static void WriteData(ISheet sheet,string szTabelName,List<CFiledType> listFields)
    {
        dbAccess pDB = DBManager.Instance.GetConnect(m_nDBID);

        IDataReader reader = DBManager.Instance.DoSql(pDB, string.Format("select * from [{0}]", szTabelName.Replace("]", "]]")) );
        int nLine = 3;
        while ( reader.Read() )
        {
            IRow pRow = sheet.CreateRow(nLine);
            for (int i = 0; i < listFields.Count; ++i)
            {
                PushData(sheet, pRow, nLine, i, reader, listFields[i]);
            }
            nLine++;
        }
    }

    /// <summary>
    /// Sheet column nCell takes the reader column at the field's m_nID, its position in the table.
    /// Only "string" (case-sensitive) and "int" (any case) fields are written; other types leave
    /// the cell absent.
    /// </summary>
    static void PushData(ISheet sheet, IRow pRow, int nLine, int nCell, IDataReader pReader, CFiledType pField)
    {
        if (pField.GetDataType() == "string")
        {
            pRow.CreateCell(nCell).SetCellValue(pReader.GetString(pField.m_nID));
        }
        else if (string.Equals(pField.GetDataType(), "int", StringComparison.OrdinalIgnoreCase))
        {
            pRow.CreateCell(nCell).SetCellValue(pReader.GetInt32(pField.m_nID));
        }
    }

    static void ReSize(ISheet sheet,List<CFiledType> listFields)
    {
        for (int i = 0; i < listFields.Count;++i )
            sheet.AutoSizeColumn(i);
    }
	/// <summary>
	/// DBManager id reserved for the export database.
	/// </summary>
	public static int m_nDBID = 1;
}
