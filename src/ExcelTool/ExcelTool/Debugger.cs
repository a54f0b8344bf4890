using System;
using NPOI.HSSF.UserModel;
using System.Windows.Forms;

public class Debugger
{
    public static void LogError(string szLog)
    {
        MessageBox.Show(szLog);
    }

    public static void WriteColorLine(ConsoleColor color, string str) 
    {
        ConsoleColor cc = Console.ForegroundColor;
        Console.ForegroundColor = color;
        Console.WriteLine(str);
        Console.ForegroundColor = cc;
    }

}
