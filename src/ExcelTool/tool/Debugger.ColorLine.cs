/*
 * Prints a line in the given console color, then restores the color that was active before.
 */
using System;
using NPOI.HSSF.UserModel;
using System.Windows.Forms;

public partial class Debugger
{
    public static void WriteColorLine(ConsoleColor color, string str) 
    {
        ConsoleColor cc = Console.ForegroundColor;
        Console.ForegroundColor = color;
        Console.WriteLine(str);
        Console.ForegroundColor = cc;
    }

}
