using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using NPOI.XSSF.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A temp working folder with config.properties, where workbooks are made and ExcelTool.exe is run.
/// </summary>
public sealed class WorkFolder : IDisposable
{
    /// <summary>
    /// A new GUID-named folder for each instance, so runs never share files.
    /// </summary>
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "exceltool-" + Guid.NewGuid().ToString("N"));

    public WorkFolder(string szConfig = "debug=false\r\n")
    {
        Directory.CreateDirectory(Dir);
        // The tool reads config.properties from its working directory, which Run sets to Dir.
        File.WriteAllText(PathOf("config.properties"), szConfig);
    }

    public string PathOf(string szRelative)
    {
        return Path.Combine(Dir, szRelative);
    }

    public string Read(string szRelative)
    {
        return File.ReadAllText(PathOf(szRelative));
    }

    /// <summary>
    /// Each sheet is its name, then its rows with cells split by '|'; an empty cell is left out, a number is written as a number,
    /// a cell starting with '=' as a formula whose result is stored as Excel does.
    /// </summary>
    public void Workbook(string szRelative, params string[][] arrSheets)
    {
        string szPath = PathOf(szRelative);
        // Creates subfolders such as data/sub.
        Directory.CreateDirectory(Path.GetDirectoryName(szPath));
        using (FileStream pFile = File.Create(szPath))
            Build(arrSheets).Write(pFile);
    }

    public static XSSFWorkbook Build(params string[][] arrSheets)
    {
        XSSFWorkbook pBook = new XSSFWorkbook();
        foreach (string[] arrSheet in arrSheets)
        {
            var pSheet = pBook.CreateSheet(arrSheet[0]);
            for (int nRow = 1; nRow < arrSheet.Length; ++nRow)
            {
                // The row index is nRow - 1 because entry 0 is the sheet name.
                var pRow = pSheet.CreateRow(nRow - 1);
                string[] arrCells = arrSheet[nRow].Split('|');
                for (int nCell = 0; nCell < arrCells.Length; ++nCell)
                {
                    double fValue;
                    // No cell is created at all, so "|orphan|5" leaves column A missing.
                    if (arrCells[nCell].Length == 0)
                        continue;
                    // Checked before the number parse, so "=2*3" becomes a formula and not text.
                    if (arrCells[nCell].StartsWith("="))
                        pRow.CreateCell(nCell).SetCellFormula(arrCells[nCell].Substring(1));
                    else if (double.TryParse(arrCells[nCell], NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
                        pRow.CreateCell(nCell).SetCellValue(fValue);
                    else
                        pRow.CreateCell(nCell).SetCellValue(arrCells[nCell]);
                }
            }
        }
        // Stores each formula's result in the file, so a reader of cached values sees it.
        XSSFFormulaEvaluator.EvaluateAllFormulaCells(pBook);
        return pBook;
    }

    /// <summary>
    /// data/sub/items.xlsx: item (int key in column A, a long field for the client) and skill_info (string key in column B),
    /// groups [server:s] and [c:client];
    /// data2/hero.xlsx: hero, group server, under a main header whose columns A and B are blank; a blank comment and formula cells.
    /// </summary>
    public void SampleWorkbooks()
    {
        // draft is in no group, the orphan item row has no key, and skill row 3 has an empty key.
        Workbook("data/sub/items.xlsx",
            Sheet("main", "sheet|class|[server:s]|[c:client]", "item|item|1|1", "skill|skill_info|1|1", "draft|draft|0|0"),
            Sheet("item", "id|name|price|#note|cli|big", "int|string,32|int|string,8|string,8|long,20", "key|all|s|all|client|client",
                "ID|Name \"a\\b\"|Price|Note|Client|Big", "1|apple|10|x|ca|9000000000", "2|it's \"pear\"|20|y|cb", "|orphan|5|z|cc"),
            Sheet("skill", "lv|code|levels", "int|string,16|int3,32", "all|key|s", "Level|Code|Levels",
                "1|fire|1,2,3", "2|ice|4,5,6", "3||7,8,9"),
            Sheet("draft", "id", "int", "key", "ID", "1"));
        // The main header leaves columns A and B blank.
        Workbook("data2/hero.xlsx",
            Sheet("main", "||[server:s]", "hero|hero|1|0"),
            Sheet("hero", "id|name|lv|on", "int|string,8|string,8|string,8", "key|s|s|s", "ID||Lv|On", "7|=\"\"\"ann\"\"\"|=2*3|=2>1"));
    }

    public static string[] Sheet(string szName, params string[] arrRows)
    {
        // The name goes first, which is the layout Build expects.
        string[] arrSheet = new string[arrRows.Length + 1];
        arrSheet[0] = szName;
        arrRows.CopyTo(arrSheet, 1);
        return arrSheet;
    }

    /// <summary>
    /// Runs the built tool as a user does: mono ExcelTool.exe "args", MONO_IOMAP=all, in this folder.
    /// </summary>
    public string Run(string szArgs)
    {
        string szExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExcelTool.exe");
        // Passed as a single quoted argument; null passes none.
        ProcessStartInfo pInfo = new ProcessStartInfo("mono", "\"" + szExe + "\"" + (szArgs == null ? "" : " \"" + szArgs + "\""));
        pInfo.WorkingDirectory = Dir;
        pInfo.UseShellExecute = false;
        pInfo.RedirectStandardInput = true;
        pInfo.RedirectStandardOutput = true;
        pInfo.RedirectStandardError = true;
        pInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (Process pProcess = Process.Start(pInfo))
        {
            // Closing stdin makes any prompt for input end instead of hanging.
            pProcess.StandardInput.Close();
            // stderr is read asynchronously while stdout is read to the end, so neither full pipe
            // can block the tool.
            var pError = pProcess.StandardError.ReadToEndAsync();
            string szOutput = pProcess.StandardOutput.ReadToEnd();
            Assert.True(pProcess.WaitForExit(120000), "ExcelTool.exe did not end");
            // stderr comes after stdout, so an EndsWith check also requires stderr to be empty.
            return szOutput + pError.Result;
        }
    }

    public void Dispose()
    {
        // Only IOException is ignored, so a file still held open does not fail the test.
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
