/*
 * Checks to_mysql, which writes an SQL script from the sample workbooks, and tabel_to_excel, which
 * writes an SQLite table into a sheet. The first compares the whole script, then reruns with
 * append:true and with the second folder; the second builds a database through the stub
 * connection, exports it, reads the sheet back with NPOI and checks that a missing table fails.
 */
using System.Data;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

public class DatabaseJobTests
{
    [Fact]
    public void ToMysql_WritesTheScriptOfEverySheet_AndOnlyInsertsWhenAppending()
    {
        using (var pFolder = new WorkFolder())
        {
            pFolder.SampleWorkbooks();
            string szArgs = "cmd:to_mysql,excelpath:data,filter:server,dbname:game,output:sql/,host:127.0.0.1,account:root,password:pw";
            Assert.Contains("导出文件成功", pFolder.Run(szArgs));
            // Per sheet the script drops and creates t_excel_ plus the class name, with int as
            // int(11), string,32 as varchar(32) and int3,32 as varchar(32), the key column as
            // primary key, and only server columns. Rows with a blank key (orphan, and the third
            // skill row) are left out, and a quote inside a string is doubled: it's becomes
            // 'it''s'.
            Assert.Equal(
                "DROP TABLE IF EXISTS `game`.`t_excel_item`;\n" +
                "CREATE TABLE `game`.`t_excel_item` (`id` int(11),`name` varchar(32),`price` int(11),PRIMARY KEY (`id`));" +
                "INSERT INTO `game`.`t_excel_item` VALUES (1,'apple',10);\n" +
                "INSERT INTO `game`.`t_excel_item` VALUES (2,'it''s \"pear\"',20);\n" +
                "DROP TABLE IF EXISTS `game`.`t_excel_skill_info`;\n" +
                "CREATE TABLE `game`.`t_excel_skill_info` (`lv` int(11),`code` varchar(16),`levels` varchar(32),PRIMARY KEY (`code`));" +
                "INSERT INTO `game`.`t_excel_skill_info` VALUES (1,'fire','1,2,3');\n" +
                "INSERT INTO `game`.`t_excel_skill_info` VALUES (2,'ice','4,5,6');\n",
                pFolder.Read("sql/game.sql"));

            // With append:true the file is replaced by the INSERT lines alone: the earlier DROP
            // and CREATE lines are gone.
            Assert.Contains("导出文件成功", pFolder.Run(szArgs + ",append:true"));
            Assert.Equal(
                "INSERT INTO `game`.`t_excel_item` VALUES (1,'apple',10);\n" +
                "INSERT INTO `game`.`t_excel_item` VALUES (2,'it''s \"pear\"',20);\n" +
                "INSERT INTO `game`.`t_excel_skill_info` VALUES (1,'fire','1,2,3');\n" +
                "INSERT INTO `game`.`t_excel_skill_info` VALUES (2,'ice','4,5,6');\n",
                pFolder.Read("sql/game.sql"));

            Assert.Contains("导出文件成功", pFolder.Run(szArgs.Replace("excelpath:data", "excelpath:data2")));
            // Hero's formula cells are written as their results: the string formula gives "ann"
            // with its quotes, 2*3 gives '6' as text since lv is string,8, and 2>1 gives TRUE.
            Assert.EndsWith("INSERT INTO `game`.`t_excel_hero` VALUES (7,'\"ann\"','6','TRUE');\n", pFolder.Read("sql/game.sql"));
        }
    }

    [Fact]
    public void TabelToExcel_WritesTheTableAsASheet()
    {
        using (var pFolder = new WorkFolder())
        {
            // The stub connection takes the database path from what follows file: in this URI.
            using (IDbConnection pConnection = new sqlite.reader.client.SqliteConnection("URI=file:" + pFolder.PathOf("game.db")))
            {
                pConnection.Open();
                IDbCommand pCommand = pConnection.CreateCommand();
                // order is bracket-quoted because it is an SQL keyword.
                pCommand.CommandText = "create table hero (id int, [order] int, name string, lv INT); insert into hero values (1, 5, 'ann', 3), (2, 6, 'bob', 4);";
                pCommand.ExecuteNonQuery();
            }
            Assert.Contains("导出文件成功", pFolder.Run("cmd:tabel_to_excel,excelpath:hero.xlsx,filter:server,dbpath:game.db,tabelname:hero"));

            using (FileStream pFile = File.OpenRead(pFolder.PathOf("hero.xlsx")))
            {
                ISheet pSheet = new XSSFWorkbook(pFile).GetSheet("hero");
                // Row index 2 holds the column names and data starts at row index 3.
                Assert.Equal("name", pSheet.GetRow(2).GetCell(1).StringCellValue);
                foreach (int nRow in new[] { 3, 4 })
                {
                    IRow pRow = pSheet.GetRow(nRow);
                    // Columns 0 to 2 hold id, name and lv, so order is not among the first three:
                    // in row 3 id is 1 and lv is 3, in row 4 id is 2 and lv is 4.
                    Assert.Equal(nRow - 2, pRow.GetCell(0).NumericCellValue);
                    Assert.Equal(nRow == 3 ? "ann" : "bob", pRow.GetCell(1).StringCellValue);
                    Assert.Equal(nRow, pRow.GetCell(2).NumericCellValue);
                }
            }

            // a second export in the same process opens the database again
            Assert.True(DBToExcel.ExportToExcel(pFolder.PathOf("game.db"), "hero", pFolder.PathOf("first.xlsx")));
            Assert.True(DBToExcel.ExportToExcel(pFolder.PathOf("game.db"), "hero", pFolder.PathOf("second.xlsx")));

            // No table villain exists, so the tool prints the missing-table message and the
            // failure line.
            string szMissing = pFolder.Run("cmd:tabel_to_excel,excelpath:none.xlsx,filter:server,dbpath:game.db,tabelname:villain");
            Assert.Contains("没有找到表：villain", szMissing);
            Assert.Contains("导出文件失败", szMissing);
        }
    }
}
