/*
 * Tracks the export groups chosen for a run and the sheets selected for them. The constructor
 * splits the group string on '+', and RegistFilter adds acronyms for the chosen groups.
 * RegistSheet records each sheet with its class and rejects a repeated sheet name, or the same
 * class exported twice from one root folder.
 */
using System;
using System.Collections.Generic;

public class FilterObject
{
        Dictionary<string,string> dicSheets= new Dictionary<string, string>();
        Dictionary<string, RootFolderContainer> dicExportClasses = new Dictionary<string, RootFolderContainer>();

        /// <summary>
        /// Rejoins the groups with '+', e.g. ["server","client"] gives "server+client".
        /// </summary>
        public string CurrentExportType
        {
            get
            {
                string szReturn = "";
                for (int i = 0; i < listFilter.Count;++i )
                {
                    szReturn += listFilter[i];
                    if (i < listFilter.Count - 1)
                        szReturn += "+";
                }
                return szReturn;
            }
        }
        
        public bool IsExportType(string szFilter)
        {
           return listFilter.Contains(szFilter);
        }

        //列上面一排配置需要的类型
        List<string> listFilter = new List<string>();

        //保存最后的简写
        List<string> listFilterTiny = new List<string>();

        /// <summary>
        /// 设置配置的类型 以"+"分割
        /// </summary>
        public FilterObject(string szExportType)
        {
            // Split keeps empty parts, so "a++b" adds an empty group between a and b.
            string[] arrayFilter = szExportType.Split('+');
            foreach (string szValue in arrayFilter)
                listFilter.Add(szValue);
        }

        /// <summary>
        /// Only the sheet map is cleared; the class-to-root map and both filter lists persist.
        /// </summary>
        public void Clear()
        {
            dicSheets.Clear();
        }
        /// <summary>
        /// 获取当前sheet
        /// </summary>
        internal Dictionary<string,string> AllSheet()
        {
            return dicSheets;
        }

        internal bool RegistSheet(string szExcelFileName,string szSheetName, string szClassName)
        {
            if (dicSheets.ContainsKey(szSheetName))
            {
                Debugger.LogError("导出失败,配置中配置了重复的导出表:\r\n" + szExcelFileName + "\r\n" + szSheetName);
                return false;
            }
            dicSheets.Add(szSheetName, szClassName);

            // The root folder of the Excel file tells a repeat inside one root apart from a repeat
            // across roots.
            RootFolderContainer pContainer = ExcelFinder.GetFileRoot(szExcelFileName);



            // The same class coming from a different root returns true and keeps the first stored
            // root; the sheet has already been recorded above.
            if (dicExportClasses.ContainsKey(szClassName))
            {
                RootFolderContainer pRepositoryRoot = dicExportClasses[szClassName];
                if (pRepositoryRoot == pContainer)
                {
                    Debugger.LogError("导出失败,同一个根目录      " + pRepositoryRoot.RootDir + "\n中配置中配置了重复的导出表:" + "\r\n" + szExcelFileName + "\r\n" + szClassName);
                    return false;
                }
                Console.WriteLine("两个不同的目录中导出同一个类:" + szClassName +" 这在多目录配置的情况下是正常的。");
               return true;
            }
            dicExportClasses.Add(szClassName, pContainer);

            return true;
        }

        internal bool isExport(string szFilter)
        {
            return listFilter.Contains(szFilter) || listFilterTiny.Contains(szFilter);
        }

        internal void RegistFilter(string szKey, string szAcronym)
        {
            if(IsExportType(szKey))
            {
                listFilterTiny.Add(szAcronym);
            }
        }
    
}
