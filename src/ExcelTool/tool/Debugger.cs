/*
 * Console logging helpers: the single-string LogError and Log each write their text as one line to
 * standard output.
 */
using System;

public enum LogLevel
{
    Msg,
    Warn,
    Critical,
    FatalError,    
}

public partial class Debugger
{
    public static void LogError(string szMsg)
    {
        Console.WriteLine(szMsg);
    }

    public static void Log(string szData)
    {
        Console.WriteLine(szData);
    }

    public static void LogError(LogLevel level, string msg)
    {
    }


}
