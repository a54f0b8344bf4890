using System;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// Holds the files found under one root directory. File names must be unique within a root, even
/// across subfolders.
/// </summary>
public class RootFolderContainer
{
    private string _szRootDir;
    public string RootDir
    {
        get
        {
            return _szRootDir;
        }
    }
    public Dictionary<string, string> _dicFiles = new Dictionary<string, string>();
    public RootFolderContainer(string szRootDir)
    {
        _szRootDir = szRootDir;
    }
    internal bool registFile(string szFileName, string szDir)
    {

        // A second file with the same name under the same root is logged and rejected.
        if (_dicFiles.ContainsKey(szFileName))
        {
            Debugger.LogError(string.Format("ExcelToDB.AddFile({0}) errror! file{1} 文件重复!", szFileName, szDir));
            return false;
        }

        _dicFiles.Add(szFileName, szDir);
        return true;
    }
}
public class ExcelFinder
{
    public static Dictionary<string, RootFolderContainer> m_dicFiles = new Dictionary<string, RootFolderContainer>();


    public static List<string> GetExcelFileList()
    {
        var res = new List<string>(m_dicFiles.Keys);

        return res;
    }

    public static bool FindDirectory(List<string> listDir)
    {
        foreach (var szDir in listDir)
        {
            // Each listed directory is its own root. The scan stops at the first root that reports
            // failure.
            if (!FindDirectory(szDir, szDir))
                return false;
        }

        return true;
    }
    /// <summary>
    /// Returns false only when no workbook has been found in any root scanned so far, since
    /// m_dicFiles is shared across calls.
    /// </summary>
    public static bool FindDirectory(string dir, string rootDir)
    {
        var root = new DirectoryInfo(dir);
        var folder = root.GetFileSystemInfos();
        foreach (var item in folder)
        {
            if (item is DirectoryInfo)
            {
                FindDirectory(item.FullName, rootDir);
            }
            else
            {
                // Skips Office lock files, whose names contain "~$".
                if (item.Extension == ".xlsx"&& item.Name.IndexOf("~$")==-1)
                    AddFile(rootDir, item.Name, item.FullName);

            }
        }
        if (m_dicFiles.Count == 0)
        {
            return false;

        }
        return true;
    }

    public static Dictionary<string, RootFolderContainer> _dicRootFolder = new Dictionary<string, RootFolderContainer>();
    public static RootFolderContainer GetFileRoot(string szExcelName)
    {
        RootFolderContainer root;
        m_dicFiles.TryGetValue(szExcelName, out root);
        return root;
    }

    private static bool AddFile(string szRootDir, string szFileName, string szDir)
    {
        RootFolderContainer pRootFolder;
        if (!_dicRootFolder.TryGetValue(szRootDir, out pRootFolder))
        {
            pRootFolder = new RootFolderContainer(szRootDir);
            _dicRootFolder.Add(szRootDir, pRootFolder);
        }

        if (!pRootFolder.registFile(szFileName, szDir))
        {
            return false;
        }
        // Keyed by full path, so GetFileRoot and GetExcelFileList work with full paths, not bare
        // names.
        m_dicFiles.Add(szDir, pRootFolder);

        return true;
    }


}
