/*
 * String helpers used in naming: a reserved-word check for field names, a digit test, first-letter
 * capitalizing, and turning underscore names into joined capitalized words.
 */
using System;
using System.Text;

public class StringTool
{
    public static string GetUtf8(string unicodeString)
    {
        // Encodes to UTF-8 and decodes back. Well-formed text comes back with the same content,
        // while an unpaired surrogate comes back as the replacement character.
        UTF8Encoding utf8 = new UTF8Encoding();
        Byte[] encodedBytes = utf8.GetBytes(unicodeString);
        String decodedString = utf8.GetString(encodedBytes);
        return decodedString;
    }

    ///   <summary>
    /// 检查是否可以使用字段的名称
    /// </summary>
    ///   <param name="m_szName"></param>
    ///   <returns></returns>
    public static bool CanUseFieldName(string m_szName)
    {
        // The comparison ignores case through ToLower, so "Order" or "DESC" also returns false.
        if (m_szName.ToLower() == "limit"
            || m_szName.ToLower() == "desc"
            || m_szName.ToLower() == "condition"
            || m_szName.ToLower() == "order"
            || m_szName.ToLower() == "group"
            || m_szName.ToLower() == "trigger"
            )
            return false;
        return true;
    }
    public static bool HaveNumber(string text)
    {

        // Returns true as soon as any ASCII digit appears; an empty string returns false.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] >= '0' && text[i] <= '9')
            {
                return true;
            }
        }

        return false;
    }

    ///   <summary>
    /// java格式命名
    /// </summary>
    ///   <param name="s"></param>
    ///   <returns></returns>
    public static string GetFirstUpperStr(string s)
    {
        // Null or empty input returns null. Only the first character is uppercased and the rest is
        // kept as it is, e.g. "x" gives "X" and "itemId" gives "ItemId".
        if (!string.IsNullOrEmpty(s))
        {
            if (s.Length > 1)
            {
                return char.ToUpper(s[0]) + s.Substring(1);
            }
            else
            {
                return char.ToUpper(s[0]) + "";
            }
        }
        return null;
    }

    ///   <summary>
    /// 将我的数据库命名修正为java格式数据
    /// </summary>
    ///   <param name="szSrc"></param>
    ///   <returns></returns>
    public static string FixName(string szSrc)
    {
        // Each underscore-separated part is capitalized and the parts are joined, e.g.
        // "item_name_id" gives "ItemNameId". Empty parts give null, which adds nothing, so "_a"
        // gives "A" and "a__b" gives "AB". Input without '_' is only capitalized, e.g. "level"
        // gives "Level".
        if (szSrc.IndexOf('_') > -1)
        {
            string[] aryStr = szSrc.Split('_');

            string szFirst = StringTool.GetFirstUpperStr(aryStr[0]);
            for(int i =1;i<aryStr.Length;i++)
                szFirst += StringTool.GetFirstUpperStr(aryStr[i]);

            return szFirst;
        }
        else
            return StringTool.GetFirstUpperStr(szSrc);
    }
}
