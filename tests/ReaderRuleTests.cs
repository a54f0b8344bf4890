/*
 * Calls the reader classes directly instead of running the tool: ExcelConfig holds the chosen
 * export groups and those a workbook's main sheet declares, ExcelReader.LoadTableHead reads a
 * workbook's headers into TableLib, and CFiledType parses one column's name, type and filter. Each
 * test sets the export type first, and tables are then found by class name through TableLib.Inst.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The reading rules that every job rests on, called in-process (TableLib is static: each class name is used once).
/// </summary>
public class ReaderRuleTests
{
    /// <summary>
    /// Sorted so the comparisons do not depend on the order of the sheets.
    /// </summary>
    static string[] Classes(List<TableContainer> listTables)
    {
        return listTables.Select(t => t.GetClassName()).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void ExportGroups_SelectSheetsAndFieldsByFullNameOrAcronym()
    {
        using (var pFolder = new WorkFolder())
        {
            // Rows are names, types, filters and comments: one field each for acronym s, acronym
            // c, full name server, all, and key.
            string[] arrFields = { "id|s_only|c_only|full|all_of", "int|int|int|int|int", "key|s|c|server|all", "a|b|c|d|e" };
            pFolder.Workbook("a.xlsx",
                WorkFolder.Sheet("main", "sheet|class|[server:s]|[client:c]", "both|group_both|1|1", "srv|group_srv|1|0", "cli|group_cli|0|1"),
                WorkFolder.Sheet("both", arrFields), WorkFolder.Sheet("srv", arrFields), WorkFolder.Sheet("cli", arrFields));

            ExcelConfig.SetupExportType("server");
            List<TableContainer> listTables = new ExcelReader().LoadTableHead(pFolder.PathOf("a.xlsx"));
            // With server chosen, sheets both and srv are read and cli is not.
            Assert.Equal(new[] { "group_both", "group_srv" }, Classes(listTables));
            // c_only is dropped; s_only and full, named by acronym and by full name, are both
            // kept.
            Assert.Equal(new[] { "id", "s_only", "full", "all_of" },
                TableLib.Inst.GetTable("group_both").FieldList.Select(f => f.m_szName).ToArray());

            // a sheet in two chosen groups is exported once
            pFolder.Workbook("b.xlsx",
                WorkFolder.Sheet("main", "sheet|class|[server:s]|[client:c]", "both|group_twice|1|1", "cli|group_client|0|1"),
                WorkFolder.Sheet("both", arrFields), WorkFolder.Sheet("cli", arrFields));
            // server+client chooses both declared groups.
            ExcelConfig.SetupExportType("server+client");
            Assert.Equal(new[] { "group_client", "group_twice" }, Classes(new ExcelReader().LoadTableHead(pFolder.PathOf("b.xlsx"))));
            // Sheet both sits in both groups yet gives one table, and all five fields match one of
            // the groups.
            Assert.Equal(5, TableLib.Inst.GetTable("group_twice").FieldList.Count);
        }
    }

    [Fact]
    public void ExportGroups_AreDeclaredByEachWorkbookAndMustBeWellFormed()
    {
        ExcelConfig.SetupExportType("server");
        Assert.True(ExcelConfig.LoadConfig(WorkFolder.Build(WorkFolder.Sheet("main", "sheet|class|[server:s]")), "one.xlsx"));
        Assert.True(ExcelConfig.isRegistedFilter("s"));
        Assert.True(ExcelConfig.LoadConfig(WorkFolder.Build(WorkFolder.Sheet("main", "sheet|class|[client:c]")), "two.xlsx"));
        // Each LoadConfig replaces the declared groups: after two.xlsx declares only [client:c], s
        // is unknown.
        Assert.False(ExcelConfig.isRegistedFilter("s"));
        // A full group name counts as registered, as well as its acronym.
        Assert.True(ExcelConfig.isRegistedFilter("client"));

        // Refused: a group without an acronym, one group name given twice, and a workbook with no
        // main sheet.
        Assert.False(ExcelConfig.LoadConfig(WorkFolder.Build(WorkFolder.Sheet("main", "sheet|class|[server]")), "bad.xlsx"));
        Assert.False(ExcelConfig.LoadConfig(WorkFolder.Build(WorkFolder.Sheet("main", "sheet|class|[server:s]|[server:t]")), "bad.xlsx"));
        Assert.False(ExcelConfig.LoadConfig(WorkFolder.Build(WorkFolder.Sheet("data", "id")), "bad.xlsx"));
    }

    [Fact]
    public void FieldFilters_ExportByGroupAndRefuseUnknownAcronyms()
    {
        ExcelConfig.SetupExportType("server");
        Assert.True(ExcelConfig.LoadConfig(WorkFolder.Build(WorkFolder.Sheet("main", "sheet|class|[server:s]|[client:c]")), "f.xlsx"));
        // With server:s and client:c declared and server chosen: key and all export, s or server
        // export, c or client do not, a list such as c,s exports if any entry matches, and an
        // empty filter parses but does not export.
        var mapExport = new Dictionary<string, bool>
        {
            { "key", true }, { "all", true }, { "s", true }, { "server", true }, { "c", false }, { "client", false }, { "c,s", true }, { "", false },
        };
        foreach (var pair in mapExport)
        {
            CFiledType pField = new CFiledType(0);
            pField.SetupFieldName("f");
            Assert.True(pField.SetupFilterParams(pair.Key));
            Assert.True(pair.Value == pField.IsExport, pair.Key);
            // Only the filter key marks a primary field.
            Assert.Equal(pair.Key == "key", pField.IsPrimary());
        }
        // One unknown acronym in the list makes the whole filter fail.
        Assert.False(new CFiledType(0).SetupFilterParams("s,x"));

        // a field named with / \ or # is not exported, a reserved word is refused
        foreach (string szName in new[] { "#memo", "a/b", "a\\b" })
        {
            CFiledType pField = new CFiledType(0);
            Assert.True(pField.SetupFieldName(szName));
            pField.SetupFilterParams("all");
            Assert.False(pField.IsExport, szName);
        }
        // Order counts as a reserved word.
        Assert.False(new CFiledType(0).SetupFieldName("Order"));
    }

    [Fact]
    public void FieldTypes_NeedALengthUnlessIntOrFloat()
    {
        // int defaults to length 11 and float to 0; otherwise the number after the comma is
        // nDataLen and the part before it the data type, so int3,16 gives int3 and 16.
        var mapTypes = new Dictionary<string, int> { { "int", 11 }, { "float", 0 }, { "string,32", 32 }, { "int3,16", 16 }, { "int[],64", 64 } };
        foreach (var pair in mapTypes)
        {
            CFiledType pField = new CFiledType(0);
            Assert.True(pField.SetupFieldType(pair.Key), pair.Key);
            Assert.Equal(pair.Value, pField.nDataLen);
            Assert.Equal(pair.Key.Split(',')[0], pField.GetDataType());
        }
        // Refused: an empty type, string without a length, and a length that is not a number.
        foreach (string szBad in new[] { "", "string", "string,long" })
            Assert.False(new CFiledType(0).SetupFieldType(szBad), szBad);
    }

    [Fact]
    public void Key_IsTheColumnMarkedKey()
    {
        using (var pFolder = new WorkFolder())
        {
            pFolder.Workbook("k.xlsx",
                WorkFolder.Sheet("main", "sheet|class|[server:s]", "a|key_third|1|0", "b|key_none|1|0"),
                WorkFolder.Sheet("a", "name|lv|code", "string,8|int|int", "all|all|key", "n|l|c"),
                WorkFolder.Sheet("b", "name", "string,8", "all", "n"));
            ExcelConfig.SetupExportType("server");
            new ExcelReader().LoadTableHead(pFolder.PathOf("k.xlsx"));
            TableContainer pTable = TableLib.Inst.GetTable("key_third");
            // GetPrimaryColum counts from 0, so the third column, code, is 2.
            Assert.Equal(2, pTable.GetPrimaryColum());
            Assert.Equal("code", pTable.GetOutKeyParam().m_szName);
            // A sheet with no key column gives null from GetOutKeyParam.
            Assert.Null(TableLib.Inst.GetTable("key_none").GetOutKeyParam());
        }
    }
}
