/*
 * Collects table JSON texts into one static JsonData object keyed by name, then writes them
 * together as data-excel.json in the target folder. pushFile parses each text as it arrives, so
 * malformed JSON fails at that point.
 */
using LitJson;

public class JsonFilePack
{
    private static JsonData jsonData = new JsonData();

    public static void pushFile(string name, string data)
    {
        jsonData[name] = JsonMapper.ToObject(data);

    }

    internal static void saveFile(string szTargetDir)
    {

        // The console is red while the file is saved and is then set to white, not back to its
        // earlier colour.
        System.Console.ForegroundColor = System.ConsoleColor.Red;
        string szFullPath = szTargetDir + "\\" + "data-excel" + ".json";
        string jsonText = JsonMapper.ToJson(jsonData);
        FileTool.SaveDataFile(szFullPath, jsonText);
        System.Console.WriteLine("生成单个文件:" + szFullPath);
        System.Console.ForegroundColor = System.ConsoleColor.White;
    }
}
