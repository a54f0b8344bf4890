/*
 * Models exported tables in memory. CFiledType describes one column: its index, name, type,
 * length, comment, filter parameters and primary flag. IsExport is true only when both the name
 * and a filter allow export. TableContainer holds columns by index and by name and builds
 * DataRecord rows keyed by sheet line. After ParseByID it also indexes rows by primary-column
 * text, so GetInt can read a value by key and field name. CellData holds one cell's text. TableLib
 * is the single registry of containers keyed by class name, and it rejects a second file for the
 * same class under one root folder.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 将一个字段和列信息建立关系
/// </summary>
public class CellData
{
    private CFiledType m_pType;
    private string m_szData;

    public CellData(CFiledType pFieldType, string szData)
    {
        m_pType = pFieldType;
        m_szData = szData;
    }

    public string GetData()
    {
        return m_szData;
    }

}

/// <summary>
/// 代表一列的数据.
/// </summary>
public class CFiledType
{
    public int m_nID;
    public string m_szName;
    public string m_szType;
    /// <summary>
    /// Set to 11 for int, 0 for float, and otherwise parsed from the length part of the type.
    /// </summary>
    int _nDataLen;
    string _szTableName = "";
    public string m_szComment = "";
    public string m_szParams = "";
    public string[] m_arrParams = null;
    public bool m_bPrimary = false;
    /// <summary>
    /// Set by SetupFieldName; false for names that are empty or contain /, \ or #.
    /// </summary>
    bool m_bExportByName = false;
    /// <summary>
    /// Set by SetupFilterParams when a parameter allows export.
    /// </summary>
    bool _bExport = false;

    public string szTableName { set { _szTableName = value; } }

    public int nDataLen
    {
        get
        {
            return _nDataLen;
        }
    }


    public bool IsExportByName
    {
        get
        {
            return m_bExportByName;
        }
    }
    public bool IsExport
    {
        get
        {
            // Both conditions are needed, so a field named "#x" never exports, even with "all".
            if (!m_bExportByName)
                return false;
            return _bExport;
        }
    }
    public CFiledType(int nFieldID)
    {
        m_nID = nFieldID;
    }
    public bool SetupFieldComment(string szComment)
    {
        m_szComment = szComment;
        // Line feeds in the comment are replaced by a marker, so the stored comment holds no line
        // breaks.
        m_szComment = m_szComment.Replace("\n", "[换行]");
        return true;

    }


    public bool SetupFilterParams(string szData)
    {
        m_szParams = szData;
        // Reset on every call, so only the latest parameter string counts. Null or empty input
        // returns true with the field not exported.
        _bExport = false;
        if (szData != null && szData.Length > 0)
        {
            // For "key,c", key marks the field primary and exported. c must be a registered filter
            // abbreviation, and it exports the field only if ExcelConfig.isExport accepts it.
            m_arrParams = szData.Split(',');
            for (int i = 0; i < m_arrParams.Length; i++)
            {
                string szParam = m_arrParams[i];
                switch (szParam)
                {
                    case "key":
                        {
                            SetupPrimary();
                            _bExport = true;
                            // key and all skip the isExport check below through continue.
                            continue;
                        }
                    case "all":
                        {
                            _bExport = true;
                            continue;
                        }
                    default:
                        {
                            // 尝试取出是否是缩写
                            if (!ExcelConfig.isRegistedFilter(szParam))
                            {
                                Debugger.LogError("注册文件：" + ExcelConfig.GetCurrentFile() + "\ntable:" + _szTableName + "失败，该过滤器缩写【" + szParam + "】没有在【main】sheet注册过。");
                                // An unregistered abbreviation fails at once. Any export flag set
                                // by earlier parameters is kept.
                                return false;
                            }
                            break;
                        }
                }
                if (ExcelConfig.isExport(szParam))
                {
                    _bExport = true;
                }
            }
        }
        return true;
    }
    public bool SetupDataLen(string szDataLen)
    {

        // Depends on m_szType already being set. int and float ignore the argument; otherwise "32"
        // gives 32, and "abc" returns false with the old length kept.
        if (m_szType == "int")
        {
            _nDataLen = 11;
            return true;
        }
        if (m_szType == "float")
        {
            _nDataLen = 0;
            return true;
        }

        try
        {
            _nDataLen = int.Parse(szDataLen);
            return true;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Returns the text before the first comma, e.g. "string,64" gives "string".
    /// </summary>
    virtual protected string TranslateDataType(string szDataType)
    {
        string[] converDatas = szDataType.Split(',');
        return converDatas[0];
    }
    public bool SetupFieldType(string szType)
    {
        if (szType == null || szType.Length == 0)
        {
            Debugger.LogError("SetupFieldType 错误:参数为空");
            return false;
        }

        string[] converDatas = szType.Split(',');
        // m_szType is assigned before validation, so even a failing call changes the type.
        m_szType = converDatas[0];

        // "int,5" gives length 11 with the 5 ignored. "string,64" gives length 64. "string" alone
        // logs an error and fails, and "string,abc" fails to parse.
        switch (m_szType)
        {
            case "int":
                {
                    _nDataLen = 11;
                    return true;
                }
            case "float":
                {
                    _nDataLen = 0;
                    return true;
                }
            default:
                {
                    if (converDatas.Length == 1)
                    {
                        Debugger.LogError("字段[" + m_szName + "]:的字段类型[" + szType + "]，需要两个数据，一个是类型，一个是长度");
                        return false;
                    }
                    break;
                }
        }


        try
        {
            _nDataLen = int.Parse(converDatas[1]);
        }
        catch
        {
            Debugger.LogError("设置字段长度错误,长度无法转为整数." + szType);
            return false;
        }
        return true;
    }
    public void SetupPrimary()
    {
        m_bPrimary = true;
    }
    public bool IsPrimary()
    {
        return m_bPrimary;
    }
    public bool SetupFieldName(string szName)
    {
        // The name is stored before the reserved-name check, so it is kept even when the call
        // fails.
        m_szName = szName;
        if (!StringTool.CanUseFieldName(szName))
        {
            Debugger.LogError("使用了系统内置名称.请改正:" + szName);
            return false;
        }

        if (szName == null || szName.Length == 0 || szName.IndexOf("/") != -1 || szName.IndexOf("\\") != -1 || szName.IndexOf("#") != -1)
        {
            m_bExportByName = false;
        }
        else
        {
            m_bExportByName = true;
        }
        m_szName = szName;
        return true;
    }

    public string GetDataType()
    {
        return m_szType;
    }

    /// <summary>
    /// int and float pass through unchanged; every other type maps to varchar.
    /// </summary>
    public string GetMysqlDataType()
    {
        if (m_szType == "int")
            return m_szType;
        if (m_szType == "float")
            return m_szType;

        return "varchar";
    }
}



/// <summary>
/// 数据记录
/// </summary>
public class DataRecord
{
    private string m_szID;
    private int m_nID;
    private int m_nLine;
    private CellData[] m_arrData;
    private int m_nFields;


    public DataRecord(int nLine, int nFields)
    {
        m_nLine = nLine;
        // A field count below 0 or above 200 leaves m_nFields at 0 and no array. Every AddCellData
        // then fails its range check, and every GetField returns "".
        if (nFields < 0)
        {
            return;
        }
        if (nFields > 200)
        {
            return;
        }
        m_nFields = nFields;
        m_arrData = new CellData[nFields];
    }

    public bool AddCellData(int nColom, CellData pCellData)
    {
        // The column must be in the range [0, m_nFields).
        if (nColom < 0 || nColom >= m_nFields)
        {
            Debugger.LogError("AddCellData error! nColom error!");
            return false;
        }

        m_arrData[nColom] = pCellData;
        return true;
    }

    public string GetField(int nColom)
    {
        if (nColom < 0 || nColom >= m_nFields)
        {
            Debugger.LogError("GetField error! nColom error 超出了范围!");
            return "";
        }
        CellData pCellData = m_arrData[nColom];
        // An unfilled slot also returns "". RegistRecord treats "" as a missing key.
        if (pCellData == null) return "";

        return pCellData.GetData();
    }

}


/// <summary>
/// 数据表格
/// </summary>
public class TableContainer
{
    public string _szTableName;
    public string _szClassName;
    /// <summary>
    /// 字段种类
    /// </summary>
    public int m_nFields = 0;

    public bool HaveExportClass { get { return _bHaveExportClass; } set { _bHaveExportClass = value; } }

    /// <summary>
    /// Only fields with exportable names go into either map.
    /// </summary>
    public Dictionary<int, CFiledType> m_dicFieldContainer = new Dictionary<int, CFiledType>();
    public Dictionary<string, CFiledType> m_dicFieldsName = new Dictionary<string, CFiledType>();

    public Dictionary<int, DataRecord> m_dicRecordsOfLineNumber = new Dictionary<int, DataRecord>();
    /// <summary>
    /// Filled only by ParseByID and keyed by the text of the primary column.
    /// </summary>
    public Dictionary<string, DataRecord> m_dicStringRecords = new Dictionary<string, DataRecord>();

    /// <summary>
    /// Column 0 is the key until SetupKeyColoum changes it.
    /// </summary>
    int m_nPrimaryColom = 0;

    bool _bHaveExportClass = false;

    // 文件夹结构目录,可以写对应的classname
    public Dictionary<string, RootFolderContainer> _dicRootFolders = new Dictionary<string, RootFolderContainer>();


    public TableContainer(string szName, string szClassName)
    {
        _szTableName = szName;
        _szClassName = szClassName;
    }

    internal bool RegistFile(string szPath, string szSheetName)
    {
        // 取出根目录配置文件
        RootFolderContainer pRootFolder = ExcelFinder.GetFileRoot(szPath);
        // 查找是否存在重复的classname,如果存在,则返回编译警告(例如 一个files目录下有ini表里面 同时存在两个游戏服务类)
        foreach (var pair in _dicRootFolders)
        {
            // The check compares root container references, so a second file of the same class
            // under the same root is rejected and the error names the earlier path.
            if (pair.Value == pRootFolder)
            {
                Debugger.LogError("TableContainer.RegistFile(" + szPath + "," + szSheetName + ")失败，同一个根目录下不允许出现同一个类,之前的文件是:" + pair.Key);
                return false;
            }
        }

        _dicRootFolders.Add(szPath, pRootFolder);
        return true;
    }

    /// <summary>
    /// 设置主键列,,lua主键会压缩提出来
    /// </summary>
    public void SetupKeyColoum(int nColoum)
    {
        m_nPrimaryColom = nColoum;
    }

    /// <summary>
    /// 获取构建主键的那一列
    /// </summary>
    /// <returns></returns>
    public int GetPrimaryColum()
    {
        return m_nPrimaryColom;
    }
    /// <summary>
    /// 表明对应的sheet名
    /// </summary>
    /// <returns></returns>
    public string GetTableName()
    {
        return _szTableName;
    }
    /// <summary>
    /// 表名对应的类名
    /// </summary>
    /// <returns></returns>
    public string GetClassName()
    {
        return _szClassName;
    }
    public void SetupFieldNum(int nFields)
    {
        m_nFields = nFields;
    }

    public bool AddFieldName(int nColom, string szName)
    {

        return true;
    }
    public List<CFiledType> FieldList
    {
        get
        {
            // Builds a new list on each access, keeping only fields whose IsExport is true, in the
            // dictionary's enumeration order.
            List<CFiledType> fieldList = new List<CFiledType>();
            foreach (var pair in m_dicFieldContainer)
            {
                if (pair.Value.IsExport)
                    fieldList.Add(pair.Value);
            }
            return fieldList;
        }
    }
    public CFiledType GetFieldContainer(int nID)
    {
        CFiledType pField = null;
        // Returns null when no field is registered at that column.
        m_dicFieldContainer.TryGetValue(nID, out pField);

        return pField;
    }


    public DataRecord GetRecord(string szKey)
    {
        DataRecord pRecord;
        m_dicStringRecords.TryGetValue(szKey, out pRecord);
        return pRecord;
    }

    /// <summary>
    /// 添加一行记录
    /// </summary>
    public DataRecord AddRecord(int nLineID)
    {
        // Requires fields to be set first and a non-negative line used only once; any failure
        // returns null. Cells are filled by the caller after this, and key indexing waits for
        // ParseByID.
        if (m_nFields <= 0)
        {
            Debugger.LogError("AddRecord error.  字段数量错误，需要先初始化。");
            return null;
        }
        if (nLineID < 0)
        {
            Debugger.LogError("AddRecord error. nLineID 小于0");
            return null;
        }

        if (m_dicRecordsOfLineNumber.ContainsKey(nLineID))
        {
            Debugger.LogError("AddRecord error. nLineID 已经注册.->" + nLineID);
            return null;
        }

        DataRecord pRecord = new DataRecord(nLineID, m_nFields);
        m_dicRecordsOfLineNumber.Add(nLineID, pRecord);
        return pRecord;
    }

    /// <summary>
    /// 按照id进行构建map
    /// </summary>
    /// <returns></returns>
    public bool ParseByID()
    {
        // Stops at the first bad record. Keys already added stay, so a second call would find its
        // own earlier keys and fail.
        foreach (var pair in m_dicRecordsOfLineNumber)
        {
            DataRecord pRecord = pair.Value;
            if (!RegistRecord(pRecord))
            {
                Debugger.LogError("主键冲突:" + pRecord.GetField(m_nPrimaryColom));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 注册具体的一行数据到
    /// </summary>
    /// <param name="pRecord"></param>
    /// <returns></returns>
    private bool RegistRecord(DataRecord pRecord)
    {
        string key = pRecord.GetField(m_nPrimaryColom);
        // Empty text also covers a missing cell or an out-of-range column.
        if (key == "")
        {
            Debugger.LogError("获取主键值错误.");
            return false;
        }

        if (m_dicStringRecords.ContainsKey(key))
        {
            Debugger.LogError("主键值冲突." + key);
            return false;
        }

        m_dicStringRecords.Add(key, pRecord);
        return true;

    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="szKey"></param>
    /// <param name="szFieldName"></param>
    /// <returns></returns>
    public int GetInt(string szKey, string szFieldName)
    {
        // 查询对应的记录是否存在
        DataRecord pRecord = GetRecord(szKey);
        // A missing record, unknown field, non-int type or unparsable text all return -1, so a
        // stored -1 looks the same. Key "101" with hp stored as "50" gives 50; an empty hp gives
        // -1.
        if (pRecord == null)
        {
            return -1;
        }

        // 查询对应的字段是否存在
        CFiledType pFieldType = GetFieldTypeByName(szFieldName);

        // 如果存在，则尝试将其读出在不能转换时返回-1
        if (pFieldType == null)
        {
            return -1;
        }

        if (pFieldType.GetDataType() != "int")
        {
            Debugger.LogError("该字段不是整数。->" + szFieldName);
            return -1;
        }
        // The value is read by the field's sheet column, the same index used when cells are added.
        string szData = pRecord.GetField(pFieldType.m_nID);
        int nReturn;
        if (int.TryParse(szData, out nReturn))
        {
            return nReturn;
        }
        return -1;
    }

    public bool AddField(int nColom, string szName)
    {
        // Checks run in order: reserved name, then duplicate column. An empty name after that
        // returns true without adding anything.
        if (!StringTool.CanUseFieldName(szName))
        {
            Debugger.LogError(string.Format("文件{0}转换失败 ，字段名被限制]。 ReadType error! 字段{1}。！", _szTableName, szName));
            return false;
        }

        if (m_dicFieldContainer.ContainsKey(nColom))
        {
            Debugger.LogError("AddFieldType error! id is registed! ->" + nColom);
            return false;
        }

        if (szName.Length == 0)
            return true;

        CFiledType pFieldType = new CFiledType(nColom);
        pFieldType.szTableName = _szTableName;
        if (!pFieldType.SetupFieldName(szName))
        {
            Debugger.LogError(_szTableName + "设置字段名错误:" + szName);
            return false;
        }

        // Fields whose names are not exportable are not stored in either map.
        if (pFieldType.IsExportByName)
        {
            m_dicFieldContainer.Add(nColom, pFieldType);
            if (m_dicFieldsName.ContainsKey(szName))
            {
                Debugger.LogError(string.Format("{0}   ReadType error! 字段{1}已经存在。第{2}列！", _szTableName, szName, nColom));
                return false;
            }
            m_dicFieldsName.Add(szName, pFieldType);
        }
        return true;
    }

    private int GetFieldID(string szName)
    {
        CFiledType pField;
        if (m_dicFieldsName.TryGetValue(szName, out pField))
        {
            if (pField != null)
                return pField.m_nID;
        }
        // -1 means no field has that name.
        return -1;
    }

    private CFiledType GetFieldTypeByName(string szName)
    {
        CFiledType pField;
        m_dicFieldsName.TryGetValue(szName, out pField);
        return pField;
    }
    public CFiledType GetOutKeyParam()
    {
        // Returns the first primary field in enumeration order, or null when there is none.
        foreach (var pFieldType in m_dicFieldContainer.Values)
        {
            if (pFieldType.IsPrimary())
                return pFieldType;
        }
        return null;
    }

}

public class TableLib
{
    public Dictionary<string, TableContainer> m_dicTabels = new Dictionary<string, TableContainer>();
    /// <summary>
    /// The only instance, since the constructor is private.
    /// </summary>
    public static readonly TableLib Inst = new TableLib();

    private TableLib() { }

    /// <summary>
    /// 取出对应的表名
    /// </summary>
    /// <param name="szName"></param>
    /// <returns></returns>
    public TableContainer GetTable(string szName)
    {
        TableContainer pTable;
        m_dicTabels.TryGetValue(szName, out pTable);
        return pTable;
    }

    /// <summary>
    /// 这里的"状态机",专门用于在两张表交叉处理的时候
    /// </summary>
    /// <param name="szSheetName"></param>
    /// <param name="szClassName"></param>
    /// <param name="szPath"></param>
    /// <returns></returns>
    public TableContainer RegistTabel(string szSheetName, string szClassName, string szPath)
    {
        // 如果不存在则加入.下同
        TableContainer pTable = GetTable(szClassName);
        // Tables are keyed by class name. The first sheet name becomes the table name, and later
        // sheets of the same class reuse the container.
        if (pTable == null)
        {
            pTable = new TableContainer(szSheetName, szClassName);
            m_dicTabels.Add(szClassName, pTable);
        }

        if (!pTable.RegistFile(szPath, szSheetName))
        {
            // The container stays registered even when RegistFile rejects the file.
            return null;
        }
        return pTable;
    }

    internal List<string> GetClasses()
    {
        // Returns a copy of the class names, so changing it leaves the registry untouched.
        return new List<string>(m_dicTabels.Keys);
    }

}
