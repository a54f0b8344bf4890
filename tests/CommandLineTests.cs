/*
 * Runs the tool with malformed command lines and checks each message: no arguments, an unknown cmd
 * (which also prints the format help), a key with no colon, no filter, to_json without sep, and
 * excel_to_server_all, which is refused.
 */
using Xunit;

public class CommandLineTests
{
    [Fact]
    public void BadCommandLines_PrintTipsOrTheFormatError()
    {
        using (var pFolder = new WorkFolder())
        {
            Assert.Contains("需要输入命令行参数", pFolder.Run(null));

            string szUnknown = pFolder.Run("cmd:to_xml,excelpath:data,filter:server");
            Assert.Contains("无法识别的命令:to_xml", szUnknown);
            Assert.Contains("命令格式", szUnknown);

            Assert.Contains("参数必须是k-v格式,目前是:output", pFolder.Run("cmd:to_json,excelpath:data,filter:server,output"));
            Assert.Contains("参数里必须有filter字段", pFolder.Run("cmd:to_json,excelpath:data"));
            Assert.Contains("找不到参数:sep", pFolder.Run("cmd:to_json,excelpath:data,filter:server,output:out"));
            Assert.Contains("暂未支持同步所有文件", pFolder.Run("cmd:excel_to_server_all,excelpath:data,filter:server"));
        }
    }
}
