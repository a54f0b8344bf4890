/*
 * Checks to_json and to_json_single on the sample workbooks, and that to_json fails on three
 * broken workbooks. Each exported class becomes JSON with a fields array whose entries carry name
 * and comment, and an items array of rows whose cells are joined by the sep argument; Names and
 * Items pull those two arrays out.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class JsonJobTests
{
    static string[] Names(JToken pClass)
    {
        return pClass["fields"].Select(f => (string)f["name"]).ToArray();
    }

    static string[] Items(JToken pClass)
    {
        return pClass["items"].Select(i => (string)i).ToArray();
    }

    [Fact]
    public void ToJson_WritesOneFilePerExportedClass()
    {
        using (var pFolder = new WorkFolder())
        {
            pFolder.SampleWorkbooks();
            // excelpath2 adds the second folder, so Hero joins Item and SkillInfo; draft gets no
            // file.
            string szOut = pFolder.Run("cmd:to_json,excelpath:data,excelpath2:data2,filter:server,output:out,sep:|");
            Assert.Contains("导出文件成功", szOut);

            Assert.Equal(new[] { "Hero.json", "Item.json", "SkillInfo.json" },
                Directory.GetFiles(pFolder.PathOf("out")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            JObject pItem = JObject.Parse(pFolder.Read("out/Item.json"));
            Assert.Equal(new[] { "id", "name", "price" }, Names(pItem));
            // Parsing undoes the JSON escaping, so the comment reads back with its quotes and
            // backslash as written in the sheet.
            Assert.Equal("Name \"a\\b\"", (string)pItem["fields"][1]["comment"]);
            // The note, cli and big columns are not exported for server, and the row with no id is
            // dropped.
            Assert.Equal(new[] { "1|apple|10", "2|it's \"pear\"|20" }, Items(pItem));
            JObject pSkill = JObject.Parse(pFolder.Read("out/SkillInfo.json"));
            Assert.Equal(new[] { "1|fire|1,2,3", "2|ice|4,5,6" }, Items(pSkill));
            // Formula cells give their results: "ann" with quotes, 6 and TRUE.
            Assert.Equal(new[] { "7|\"ann\"|6|TRUE" }, Items(JObject.Parse(pFolder.Read("out/Hero.json"))));
        }
    }

    [Fact]
    public void ToJsonSingle_WritesOneObjectKeyedByClass()
    {
        using (var pFolder = new WorkFolder())
        {
            pFolder.SampleWorkbooks();
            // the second folder holds class item too: it is read again and written last
            pFolder.Workbook("data2/item.xlsx", WorkFolder.Sheet("main", "sheet|class|[server:s]|[c:client]", "item|item|0|1"),
                WorkFolder.Sheet("item", "id|cli", "int|string,8", "key|client", "ID|C", "9|plum"));
            // filter:server+c chooses both groups, and sep is ; here.
            string szOut = pFolder.Run("cmd:to_json_single,excelpath:data,excelpath2:data2,filter:server+c,output:out,sep:;");
            Assert.Contains("导出文件成功", szOut);

            JObject pAll = JObject.Parse(pFolder.Read("out/data-excel.json"));
            // One file, data-excel.json, holds every class as a property named by its PascalCase
            // class name.
            Assert.Equal(new[] { "Hero", "Item", "SkillInfo" }, pAll.Properties().Select(p => p.Name).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "id", "cli" }, Names(pAll["Item"]));
            // Item holds only the later workbook's single row; none of data's rows are kept beside
            // it.
            Assert.Equal(new[] { "9;plum" }, Items(pAll["Item"]));
            Assert.Equal(new[] { "1;fire;1,2,3", "2;ice;4,5,6" }, Items(pAll["SkillInfo"]));
        }
    }

    [Fact]
    public void ToJson_FailsOnBadWorkbooks()
    {
        string szMain = "sheet|class|[server:s]";
        // Each case pairs a broken workbook with its message: a field filter x that main does not
        // declare, a key value 1 on two data rows, and a workbook with no main sheet.
        var mapCases = new[]
        {
            new { Sheets = new[] { WorkFolder.Sheet("main", szMain, "hero|hero|1|0"),
                    WorkFolder.Sheet("hero", "id|name", "int|string,8", "key|x", "ID|Name", "1|a") },
                  Message = "该过滤器缩写【x】没有在【main】sheet注册过" },
            new { Sheets = new[] { WorkFolder.Sheet("main", szMain, "hero|hero|1|0"),
                    WorkFolder.Sheet("hero", "id|name", "int|string,8", "key|s", "ID|Name", "1|a", "1|b") },
                  Message = "key字段[id]重复第5行和第4行都是:1" },
            new { Sheets = new[] { WorkFolder.Sheet("hero", "id", "int", "key", "ID", "1") },
                  Message = "没有找到main表" },
        };
        foreach (var pCase in mapCases)
        {
            using (var pFolder = new WorkFolder())
            {
                // Each case has its own folder, so an earlier failure leaves nothing behind for
                // the next.
                pFolder.Workbook("data/hero.xlsx", pCase.Sheets);
                string szOut = pFolder.Run("cmd:to_json,excelpath:data,filter:server,output:out,sep:|");
                Assert.Contains(pCase.Message, szOut);
                Assert.Contains("导出文件失败", szOut);
            }
        }
    }
}
