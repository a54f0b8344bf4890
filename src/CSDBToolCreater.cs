/*
 * Returns, as one fixed string, the C# source of a dbtool class. Setters generated by
 * BaseParam.CreateGetSetFunction call it to turn comma-separated cell text into int, float or
 * string arrays.
 */
using System;

public class CSDBToolCreater
{
    public static string GetDBToolClass()
    {
          // Each generated parser trims spaces and tabs at both ends, splits on commas, parses
          // each piece and pads the rest with 0 or "". Example: "1,2" with length 3 gives [1,2,0].
          // Null or empty text returns a new array of the given length, whose string elements stay
          // null.
          string szCode =
@"using System;
using System.Text.RegularExpressions;
public class dbtool
{
	public static int[] GetIntArray(string t, int arrLength)
	{
		int[] arr = new int[arrLength];
		if (string.IsNullOrEmpty(t)){
			return arr;
		}
        t = Regex.Replace(t, @""^[ \t]*|[ \t]*$"", """"); 
		string[] szArr = t.Split(',');
		int nDataLen = szArr.Length;
		for (int j = 0; j < nDataLen; j++){
			arr[j] = int.Parse(szArr[j]);
		}
		for (int i = nDataLen; i < arrLength; i++){
			 arr[i] = 0;
		}
		return arr;
	}
	public static float[] GetFloatArray(string t, int arrLength)
	{
		float[] arr = new float[arrLength];
		if (string.IsNullOrEmpty(t)){
			return arr;
		}
        t = Regex.Replace(t, @""^[ \t]*|[ \t]*$"", """");
		string[] szArr = t.Split(',');
		int nDataLen = szArr.Length;
		for (int j = 0; j < nDataLen; j++){
			arr[j] = float.Parse(szArr[j]);
		}
		for (int i = nDataLen; i < arrLength; i++){
			 arr[i] = 0;
		}
		return arr;
	}
    public static string[] GetStringArray(string t, int arrLength)
    {
        string[] arr = new string[arrLength];
        if (string.IsNullOrEmpty(t))
        {
            return arr;
        }
        t = Regex.Replace(t, @""^[ \t]*|[ \t]*$"", """");
        string[] szArr = t.Split(',');
        int nDataLen = szArr.Length;
        for (int j = 0; j < nDataLen; j++)
        {
            arr[j] =szArr[j];
        }
        for (int i = nDataLen; i < arrLength; i++)
        {
            arr[i] = """";
        }
        return arr;
    }
}
";

        return szCode;
    }
  
}
