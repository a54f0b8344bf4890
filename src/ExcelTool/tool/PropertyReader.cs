/*
 * Loads config.properties from the current directory the first time GetProperty is called and
 * keeps its key=value lines in a static dictionary. m_bLoaded is set only after a successful read,
 * so a failed load is tried again on the next call. A missing key or a failed load returns "" and
 * logs a message.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class PropertyReader
{
    static bool m_bLoaded = false;
    static Dictionary<string, string> m_dicConfig = new Dictionary<string, string>();

    public static string GetProperty(string szKey)
    {
        if (!m_bLoaded)
        {
            if (!ReadConfig("config.properties"))
            {
                Debugger.LogError("没有读取到配置文件.[config.properties]");
                return "";
            }
            m_bLoaded = true;
        }

        string szData;
        if (m_dicConfig.TryGetValue(szKey, out szData))
            return szData;
        else {
            Debugger.LogError("没有找到配置---->" + szKey);
            return "";
        }
    }

    public static bool ReadConfig(string szFileName)
    {
        
        string szFilePath = Environment.CurrentDirectory+ "\\" + szFileName;
        if (!File.Exists(szFilePath))
        {
            Debugger.LogError("没有找到配置文件:" + szFilePath);
            return false;
        }

        string szDataAll = File.ReadAllText(szFilePath);
        // Splits on CRLF or LF, so files with either line ending are accepted. Empty lines are
        // skipped.
        string[] szaryRow = szDataAll.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None );

        for(int i = 0;i<szaryRow.Length;i++)
        {
            string szRow = szaryRow[i];
            if (szRow.Length == 0)
                continue;

            // Each line must contain exactly one '='; e.g. "a=b=c" splits into three parts and
            // ends the whole read with false. No whitespace is trimmed, so keys and values are
            // stored exactly as written.
            string[] szary = szRow.Split('=');

            if (szary.Length == 2)
            {
                // A repeated key ends the read with false. Entries added before that point stay in
                // the dictionary.
                if (!AddConfig(szary[0], szary[1]))
                {
                    return false;
                }
            }
            else
            {
                Debugger.LogError("参数格式错误,请输入[某某key=某某value]");
                return false;
            }
        }
        return true;
    }

    static bool AddConfig(string szKey, string szValue)
    {
        if (m_dicConfig.ContainsKey(szKey))
        {
            Debugger.LogError("配置重复:" + szKey);
            return false;
        }
        m_dicConfig.Add(szKey, szValue);
        return true;
    }
}
