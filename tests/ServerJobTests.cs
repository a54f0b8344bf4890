/*
 * Checks excel_to_server, which sends each exported sheet of one workbook as SQL to the server URL
 * in config.properties. The first test starts game_server.py with python3 on a free port, waits
 * until it accepts connections, runs the job and reads what the script saved as received.sql; the
 * second runs the job with nothing listening, then against an HttpListener that reports an error
 * for every request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class ServerJobTests
{
    static int FreePort()
    {
        // Port 0 lets the system choose a free port; the listener stops at once so the server can
        // take that port.
        TcpListener pListener = new TcpListener(IPAddress.Loopback, 0);
        pListener.Start();
        int nPort = ((IPEndPoint)pListener.LocalEndpoint).Port;
        pListener.Stop();
        return nPort;
    }

    [Fact]
    public void ExcelToServer_SendsEachSheetToTheGameServer()
    {
        int nPort = FreePort();
        using (var pFolder = new WorkFolder("debug=false\r\nserver=http://127.0.0.1:" + nPort + "/WsGateWay/UpdateSqlite?\r\n"))
        {
            ProcessStartInfo pInfo = new ProcessStartInfo("python3", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "game_server.py") + "\" " + nPort);
            pInfo.WorkingDirectory = pFolder.Dir;
            pInfo.UseShellExecute = false;
            using (Process pServer = Process.Start(pInfo))
            {
                try
                {
                    // Tries up to 100 times, 100 ms apart, about 10 seconds in all, until the
                    // script accepts a TCP connection.
                    for (int i = 0; i < 100; ++i)
                    {
                        try { new TcpClient("127.0.0.1", nPort).Close(); break; }
                        catch (SocketException) { Thread.Sleep(100); }
                    }
                    pFolder.SampleWorkbooks();
                    // excelpath here names one workbook file rather than a folder.
                    string szOut = pFolder.Run("cmd:excel_to_server,excelpath:data/sub/items.xlsx,filter:server,dbname:game");
                    // Progress is printed per sheet name, item and skill, not per class name.
                    Assert.Contains("WaitServerProcess(item)", szOut);
                    Assert.Contains("WaitServerProcess(skill)", szOut);
                    Assert.EndsWith("导出文件成功。", szOut);
                    string szReceived = pFolder.Read("received.sql");
                    Assert.Contains("CREATE TABLE `game`.`t_excel_item`", szReceived);
                    Assert.Contains("INSERT INTO `game`.`t_excel_item` VALUES (2,'it''s \"pear\"',20);", szReceived);
                    Assert.Contains("INSERT INTO `game`.`t_excel_skill_info` VALUES (2,'ice','4,5,6');", szReceived);
                    // Splitting on the three keywords counts statements: two tables, each with
                    // DROP, CREATE and two INSERTs, give 8.
                    Assert.Equal(8, szReceived.Split(new[] { "INSERT", "CREATE", "DROP" }, StringSplitOptions.None).Length - 1);

                    // without `server` in config.properties nothing is sent
                    File.WriteAllText(pFolder.PathOf("config.properties"), "debug=false\r\n");
                    Assert.Contains("没有找到配置---->server", pFolder.Run("cmd:excel_to_server,excelpath:data/sub/items.xlsx,filter:server,dbname:game"));
                    // The unchanged file shows that nothing was sent.
                    Assert.Equal(szReceived, pFolder.Read("received.sql"));
                }
                finally
                {
                    // Killed in finally so a failed assert does not leave the script running.
                    pServer.Kill();
                }
            }
        }
    }

    [Fact]
    public void ExcelToServer_FailsWhenTheServerIsDownOrReportsAnError()
    {
        int nPort = FreePort();
        using (var pFolder = new WorkFolder("debug=false\r\nserver=http://127.0.0.1:" + nPort + "/WsGateWay/UpdateSqlite?\r\n"))
        {
            pFolder.SampleWorkbooks();
            string szArgs = "cmd:excel_to_server,excelpath:data/sub/items.xlsx,filter:server,dbname:game";
            // Nothing listens on the port yet, so sending fails.
            string szDown = pFolder.Run(szArgs);
            Assert.Contains("SendToServer error!", szDown);
            Assert.EndsWith("导出文件失败。", szDown);

            // a server that fails every table
            HttpListener pListener = new HttpListener();
            pListener.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
            pListener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext pContext = pListener.GetContext();
                        // The form-encoded reply with error=1 carries errorStr, which the tool
                        // prints in its failure message.
                        byte[] arrAnswer = Encoding.UTF8.GetBytes("error=1&currentStep=0&totalStep=2&errorStr=no such table");
                        pContext.Response.OutputStream.Write(arrAnswer, 0, arrAnswer.Length);
                        pContext.Response.Close();
                    }
                }
                catch (Exception) { }   // stopped
            }) { IsBackground = true }.Start();
            try
            {
                string szOut = pFolder.Run(szArgs);
                Assert.Contains("服务器处理item失败:no such table", szOut);
                // Once item fails, skill is not sent.
                Assert.DoesNotContain("WaitServerProcess(skill)", szOut);
                Assert.EndsWith("导出文件失败。", szOut);
            }
            finally
            {
                // Stopping the listener makes GetContext throw, which ends the background thread
                // through its catch.
                pListener.Stop();
            }
        }
    }
}
