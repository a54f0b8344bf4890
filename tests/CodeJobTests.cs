/*
 * Runs the code-generation commands on the sample workbooks and matches fragments of the generated
 * sources. Generate makes a fresh folder, runs one command with the shared excelpath, output and
 * manager arguments, and checks that no exception text was printed and that the output folder
 * holds exactly the expected files; each test then reads those files. Item has an int key and
 * skill_info a string key, so most tests look for the key type in getters and readers.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The code generation commands on the sample workbooks: item (int key) and skill_info (string key).
/// </summary>
public class CodeJobTests
{
    /// <summary>
    /// The found names are sorted before the comparison, so arrFiles must be given in sorted order;
    /// the caller owns the returned folder and disposes it, which deletes the folder.
    /// </summary>
    static WorkFolder Generate(string szArgs, params string[] arrFiles)
    {
        WorkFolder pFolder = new WorkFolder();
        pFolder.SampleWorkbooks();
        // The manager argument names one extra file, which is why each expected list holds Mgr
        // beside one file per exported class.
        string szOut = pFolder.Run(szArgs + ",excelpath:data,output:out,manager:Mgr");
        // Run returns stdout followed by stderr, so a stack trace on either stream fails here.
        Assert.DoesNotContain("Exception", szOut);
        // Class files take PascalCase names: item gives Item and skill_info gives SkillInfo.
        // Draft, marked 0|0 on the main sheet, gets no file.
        Assert.Equal(arrFiles, Directory.GetFiles(pFolder.PathOf("out")).Select(Path.GetFileName).OrderBy(n => n).ToArray());
        return pFolder;
    }

    [Fact]
    public void ToJsonCs_WritesConfigClassesAndAnAsyncManager()
    {
        using (var pFolder = Generate("cmd:to_json_cs,filter:server", "Item.cs", "Mgr.cs", "SkillInfo.cs"))
        {
            string szClass = pFolder.Read("out/SkillInfo.cs");
            Assert.Contains("namespace Config", szClass);
            Assert.Contains("public static string CreateLuaTable()", szClass);
            // The string key of skill_info becomes the parameter type, though the parameter is
            // still named nKey.
            Assert.Contains("public static SkillInfo GetData(string nKey)", szClass);
            string szManager = pFolder.Read("out/Mgr.cs");
            // The manager loads each class under its PascalCase name.
            Assert.Contains("ExcelManager.LoadExcel(\"Item\", Config.Item.ReadData);", szManager);
            Assert.Contains("ExcelManager.LoadExcel(\"SkillInfo\", Config.SkillInfo.ReadData);", szManager);
        }
    }

    [Fact]
    public void ToMydbCs_WritesGateClassesOfGroupC()
    {
        // Although the filter is server, item keeps cli, a client field, and loses price, an s
        // field.
        using (var pFolder = Generate("cmd:to_mydb_cs,filter:server", "Item.cs", "Mgr.cs", "SkillInfo.cs"))
        {
            string szClass = pFolder.Read("out/Item.cs");
            Assert.Contains("namespace Gate", szClass);
            Assert.Contains("internal static void SaveJson()", szClass);
            // Type and field name are separated by a tab.
            Assert.Contains("public string\tcli;", szClass);
            Assert.DoesNotContain("price", szClass);
            Assert.Contains("Gate.SkillInfo.ReadData(getJsonData(\"SkillInfo\"));", pFolder.Read("out/Mgr.cs"));
        }
    }

    [Fact]
    public void ToSqlCs_WritesAGetterPerClassWithItsKeyType()
    {
        using (var pFolder = Generate("cmd:to_sql_cs,filter:server", "Item.cs", "Mgr.cs", "SkillInfo.cs"))
        {
            string szClass = pFolder.Read("out/SkillInfo.cs");
            // The select lists skill_info's exported columns in sheet order from a table named
            // after the class.
            Assert.Contains("return \"select lv,code,levels from SkillInfo;\";", szClass);
            // The key code is the second column, index 1, and is read as a string.
            Assert.Contains("string key = pReader.GetString(1);", szClass);
            // Equal brace counts are a rough check that the generated class is balanced.
            Assert.Equal(szClass.Count(c => c == '{'), szClass.Count(c => c == '}'));
            string szManager = pFolder.Read("out/Mgr.cs");
            Assert.Contains("SkillInfo.ReadData(GetReader(SkillInfo.GetSql()));", szManager);
            Assert.Contains("public static Item GetItem(int nID)", szManager);
            // The string-keyed getter keeps the parameter name nID.
            Assert.Contains("public static SkillInfo GetSkillInfo(string nID)", szManager);

            // Without manager the command stops and names the missing argument.
            Assert.Contains("找不到参数:manager", pFolder.Run("cmd:to_sql_cs,filter:server,excelpath:data,output:out"));
        }
    }

    [Fact]
    public void ExcelToTs_WritesTheEnginesManager()
    {
        using (var pFolder = Generate("cmd:excel_to_ts,filter:server,engine:cocos", "Item.ts", "Mgr.ts", "SkillInfo.ts"))
        {
            string szClass = pFolder.Read("out/SkillInfo.ts");
            Assert.Contains("public static GetData( nKey:string):SkillInfo", szClass);
            // TypeScript reads the string key with var rather than a typed local.
            Assert.Contains("var key = pReader.GetString(1);", szClass);
            string szManager = pFolder.Read("out/Mgr.ts");
            Assert.Contains("import SkillInfo from \"./SkillInfo\";", szManager);
            Assert.Contains("SkillInfo.ReadData(pDataReader.setup(data, 'SkillInfo'));", szManager);
        }
        using (var pFolder = Generate("cmd:excel_to_ts,filter:server,engine:laya", "Item.ts", "Mgr.ts", "SkillInfo.ts"))
        {
            string szManager = pFolder.Read("out/Mgr.ts");
            Assert.Contains("import SkillInfo from \"./SkillInfo\";", szManager);
            // For laya the manager loads each class's JSON file through ConfigLoader and a Laya
            // handler, not pDataReader.
            Assert.Contains("ConfigLoader.LoadConfig(\"SkillInfo.json\",Laya.Handler.create(SkillInfo, SkillInfo.ReadData));", szManager);
        }
        // A plain folder is used because Generate would fail its file-list check when nothing is
        // written.
        using (var pFolder = new WorkFolder())
        {
            pFolder.SampleWorkbooks();
            Assert.Contains("没有定义引擎", pFolder.Run("cmd:excel_to_ts,filter:server,excelpath:data,output:out,manager:Mgr"));
            // With no engine not even the manager file is written.
            Assert.False(File.Exists(pFolder.PathOf("out/Mgr.ts")));
        }
    }

    [Fact]
    public void ToMysqlTs_WritesClassesOfGroupC()
    {
        using (var pFolder = Generate("cmd:to_mysql_ts,filter:server,engine:cocos", "Item.ts", "Mgr.ts", "SkillInfo.ts"))
        {
            string szClass = pFolder.Read("out/Item.ts");
            Assert.Contains("public cli:string;", szClass);
            // The long,20 field big becomes a TypeScript number with a GetBig getter.
            Assert.Contains("public big:number;", szClass);
            Assert.Contains("public  GetBig():number{", szClass);
            Assert.DoesNotContain("price", szClass);
            Assert.Contains("Item.ReadData(pDataReader.setup(data, 'Item'));", pFolder.Read("out/Mgr.ts"));
        }
    }

    [Fact]
    public void ToMysqlJava_WritesDaoClassesAndTheirManager()
    {
        using (var pFolder = Generate("cmd:to_mysql_java,filter:server,package:com.game.dao", "Item.java", "Mgr.java", "SkillInfo.java"))
        {
            string szClass = pFolder.Read("out/SkillInfo.java");
            Assert.StartsWith("package com.game.dao;", szClass);
            // The SQL table is t_excel_ plus the sheet's class name kept in snake case, unlike the
            // Java class name.
            Assert.Contains("return \"select lv,code,levels from t_excel_skill_info;\";", szClass);
            // JDBC counts columns from 1, so code, the second column, is read with getString(2).
            Assert.Contains("String nID = pReader.getString(2);", szClass);
            // Updates find the row by its key column code.
            Assert.Contains("szSql.append(String.format(\"where code='%s'\",d.getCode()));", szClass);
            // The header array holds only the server columns ID, Name and Price, with the quote
            // and backslash of Name "a\b" escaped for Java.
            Assert.Contains("{\"ID\",\"Name \\\"a\\\\b\\\"\",\"Price\"};", pFolder.Read("out/Item.java"));
            string szManager = pFolder.Read("out/Mgr.java");
            Assert.StartsWith("package com.game.dao;", szManager);
            Assert.Contains("if(!SkillInfo.readData(DBPool.getExcelDataConn()))", szManager);
            // Reloading goes through a switch on the PascalCase class name.
            Assert.Contains("case \"Item\":return Item.ReloadData(pConnect);", szManager);
        }
    }
}
