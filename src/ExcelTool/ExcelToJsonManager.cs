/*
 * Runs a whole JSON export. It checks the filter abbreviation through ExcelConfig, wipes and
 * recreates the target directory, has ExcelFinder collect workbooks from the given directories,
 * and then runs one ExcelToJsonWorker per found file. The target directory is kept in a static
 * field that ExportAllFileToJson reads, so ExportToJson must set it before that call. In
 * single-file mode each worker pushes its sheets to JsonFilePack, and one pack is saved after
 * every workbook succeeds; otherwise every sheet is written as its own file. The total elapsed
 * time is printed in seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// json管理类,导出json的管理类, 循环表格的选取 
/// 保存相应的json
/// 清理数据
/// </summary>
public class ExcelToJsonManager
{
    static private string m_szTargetDir;
    /// <summary>
    /// 这是执行导出的主要操作,读取文件,导出文件
    /// </summary>
    /// <param name="listDir"> 导出文件所在的list列表 </param>
    /// <param name="szTargetDir"> 目标目录 </param>
    /// <param name="szFilter"> 过滤器缩写 </param>
    /// <param name="bSingleFile"> 是否输出成单文件 </param>
    /// <returns></returns>
    static public bool ExportToJson(List<string> listDir, string szTargetDir, string szFilter, bool bSingleFile)
    {
        if (!ExcelConfig.SetupExportType(szFilter))
            return false;

        if (Directory.Exists(szTargetDir))
        {
            FileTool.DeleteDir(szTargetDir);
        }

        Directory.CreateDirectory(szTargetDir);

        // Stored before the export loop because ExportAllFileToJson takes the directory from this
        // field, not from a parameter.
        m_szTargetDir = szTargetDir;
        // 1.找到目录下所有的文件
        if (!ExcelFinder.FindDirectory(listDir))
            return false;

        // 2.根据接口读取所有的表
        //   -> 生成json文件
        // 正式开始导出
        // 计时
        Stopwatch _time = new Stopwatch();
        _time.Start();

        if (!ExportAllFileToJson(szFilter, bSingleFile))
            return false;

        _time.Stop();
        // ElapsedMilliseconds times 0.001 gives seconds, e.g. 2350 ms prints 2.35.
        Console.WriteLine("消耗总时间(秒):" + (_time.ElapsedMilliseconds * 0.001).ToString());

        return true;
    }
    /// <summary>
    /// 删除目录下所有的文件和子目录
    /// </summary>
    public static void DeleteDir(string srcPath)
    {
        try
        {
            DirectoryInfo dir = new DirectoryInfo(srcPath);
            // Only the entries inside srcPath are removed; srcPath itself stays. Subdirectories go
            // with Delete(true), which removes their contents recursively.
            FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();  //返回目录中所有文件和子目录
            foreach (FileSystemInfo i in fileinfo)
            {
                if (i is DirectoryInfo)            //判断是否文件夹
                {
                    DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                    subdir.Delete(true);          //删除子目录和文件
                }
                else
                {
                    System.IO.File.Delete(i.FullName);      //删除指定文件
                }
            }
        }
        catch (Exception)
        {
            // Rethrows unchanged, so any IO error reaches the caller.
            throw;
        }
    }


    /// <summary>
    /// 导出所有文件到json
    /// </summary>
    /// <returns></returns>
    static private bool ExportAllFileToJson(string szFilter, bool bSingleFile)
    {
        foreach (KeyValuePair<string, RootFolderContainer> pair in ExcelFinder.m_dicFiles)
        {
            string szFileName = pair.Key;
            ExcelToJsonWorker pWorker = new ExcelToJsonWorker();
            // The first failing workbook ends the loop with false, so later files are not exported
            // and, in single-file mode, the pack is not saved.
            if (!pWorker.CreateData(m_szTargetDir, szFileName, bSingleFile))
                return false;
        }
        if (bSingleFile)
            JsonFilePack.saveFile(m_szTargetDir);
        return true;
    }

}
