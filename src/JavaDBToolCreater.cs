/*
 * Returns the Java source of a dbtool class in package dconfig. Generated Java setters use it to
 * parse comma-separated cell text into int, float or String arrays.
 */
using System;

public class JavaDBToolCreater
{
    public static string GetDBToolClass(string szPackage)
    {
          // Unlike the C# version, ReplaceBlank removes every whitespace character, inner ones
          // included, before splitting on commas. Example: "1, 2" with length 3 gives [1,2,0].
          // Null or empty text returns a new array of the given length whose String elements are
          // null; shorter data is padded with 0 or "".
          string szCode =
@"package dconfig;

import java.util.regex.Matcher;
import java.util.regex.Pattern;

public class dbtool
{
	public static String ReplaceBlank(String str) {  
        String dest = """";  
        if (str!=null) {  
            Pattern p = Pattern.compile(""\\s*|\t|\r|\n"");  
            Matcher m = p.matcher(str);  
            dest = m.replaceAll("""");  
        }  
        return dest;  
    }  
	
	public static int[] GetIntArray(String t, int arrLength)
	{
		int[] arr = new int[arrLength];
		if ( t==null ||t.length()==0){
			return arr;
		}
		String szData = ReplaceBlank(t);
		String[] szArr = szData.split("","");
		int nDataLen = szArr.length;
		for (int j = 0; j < nDataLen; j++){
			arr[j] = Integer.parseInt(szArr[j]);
		}
		for (int i = nDataLen; i < arrLength; i++){
			 arr[i] = 0;
		}
		return arr;
	}
	public static float[] GetFloatArray(String t, int arrLength)
	{
		float[] arr = new float[arrLength];
		if ( t==null ||t.length()==0){
			return arr;
		}
		String szData = ReplaceBlank(t);
		String[] szArr = szData.split("","");
		int nDataLen = szArr.length;
		for (int j = 0; j < nDataLen; j++){
			arr[j] = Float.parseFloat(szArr[j]);
		}
		for (int i = nDataLen; i < arrLength; i++){
			 arr[i] = 0;
		}
		return arr;
	}
	public static String[] GetStringArray(String t, int arrLength)
	{
		String[] arr = new String[arrLength];
		if ( t==null ||t.length()==0){
			return arr;
		}
		String szData = ReplaceBlank(t);
		String[] szArr = szData.split("","");
		int nDataLen = szArr.length;
		for (int j = 0; j < nDataLen; j++){
			arr[j] = szArr[j];
		}
		for (int i = nDataLen; i < arrLength; i++){
			 arr[i] = """";
		}
		return arr;
	}
}

";

        return szCode;
    }
  
}
