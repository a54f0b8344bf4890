/*
 * In-memory key/value store, exposed as one shared instance, filled from text such as "a=1&b=2".
 * Reload empties the dictionary and then adds each '&'-separated record in order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 单条数据
/// </summary>
public class MicroRecord
{
    public string m_szData;
}

public class MicroDB
{
    public static readonly MicroDB Instance = new MicroDB();
    public Dictionary<string, MicroRecord> m_dicRecord = new Dictionary<string, MicroRecord>();
    MicroDB()
    {

    }

    public void Reload(string szData)
    {
        Clear();

        string[] szAry = szData.Split('&');
        for (int i = 0; i < szAry.Length; i++)
        {
            PushRecord(szAry[i]);
        }
    }

    void PushRecord(string szRecord)
    {
        // The split is at the first '=', so a value may contain '='. E.g. "a=b=c" gives key "a"
        // and value "b=c"; a record with no '=' is logged and skipped.
        int iPos = szRecord.IndexOf("=");
        if (iPos == -1)
        {
            Debugger.LogError("MicrDB没有找到合适格式：" + szRecord);
            return;
        }

        string szKey = szRecord.Substring(0, iPos);
        string szValue = szRecord.Substring(iPos+1, szRecord.Length - iPos- 1);

        // When the key already holds a non-empty value, the later record is logged and dropped, so
        // the first one is kept.
        if (GetValue(szKey).Length != 0)
        {
            Debugger.LogError("MicrDB重复key：" + szKey);
            return;
        }

        MicroRecord record = new MicroRecord();
        record.m_szData = szValue;
        m_dicRecord.Add(szKey, record);
    }

    public string GetValue(string szKey)
    {
        MicroRecord record;
        if (m_dicRecord.TryGetValue(szKey, out record))
        {
            return record.m_szData;
        }
        // A missing key yields "" rather than null.
        return "";
    }

    public void Clear()
    {
        m_dicRecord.Clear();
    }
}
