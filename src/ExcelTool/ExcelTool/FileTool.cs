/*
 * File-system helpers for output: emptying or recreating a directory, writing text as UTF-8
 * without a byte-order mark, and removing tabs and line breaks from a string.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

internal class FileTool
{

    /// <summary>
    /// Deletes everything inside srcPath, subdirectories included, but keeps srcPath itself; errors
    /// are rethrown unchanged.
    /// </summary>
    public static void DeleteDir(string srcPath)
    {
        try
        {
            DirectoryInfo dir = new DirectoryInfo(srcPath);
            FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();    //返回目录中所有文件和子目录   
            foreach (FileSystemInfo i in fileinfo)
            {
                if (i is DirectoryInfo)            //判断是否文件夹   
                {
                    DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                    subdir.Delete(true);          //删除子目录和文件   
                }
                else
                {
                    File.Delete(i.FullName);      //删除指定文件   
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// Overwrites the file; UTF8Encoding(false) leaves out the byte-order mark.
    /// </summary>
    public static bool SaveDataFile(string szFileName, string szData)
    {
        StreamWriter fileWriter = new StreamWriter(szFileName, false, new UTF8Encoding(false));
        fileWriter.Write(szData);
        fileWriter.Close();
        return true;
    }

    /// <summary>
    /// Copies every other character in order, so "a\tb\r\n" becomes "ab".
    /// </summary>
    public static string StripTabsAndNewlines(string s)
    {
        int len = s.Length;
        char[] chars = new char[len];
        int count = 0;

        for (int i = 0; i < len; i++)
        {
            switch (s[i])
            {
                case '\r':
                case '\n':
                case '\t':
                    break;

                default:
                    chars[count++] = s[i];
                    break;
            }
        }

        return new string(chars, 0, count);
    }
    /// <summary>
    /// An existing directory is emptied rather than removed, and CreateDirectory then leaves it in
    /// place.
    /// </summary>
    static internal void safeCreateDir(string szDir)
    {
        if (Directory.Exists(szDir))
        {
            DeleteDir(szDir);
        }
        Directory.CreateDirectory(szDir);
    }
}
