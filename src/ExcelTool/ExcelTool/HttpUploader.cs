/*
 * Sends UTF-8 text to an HTTP endpoint as a form-encoded POST and returns the response body.
 * Errors come back as the string "sendToServerError" instead of an exception, and UpdateData turns
 * that into a bool. The body is sent exactly as given, so callers must encode it themselves.
 */
using System;  
using System.IO;  
using System.Net;  
using System.Text;  
using System.Security.Cryptography.X509Certificates;  

public class HttpUploader
{
	/// <summary>
	/// Returns the source string unchanged if the Base64 conversion throws.
	/// </summary>
	public static string EncodeBase64(Encoding encode, string source)
	{
		string result = "";
		byte[] bytes = encode.GetBytes(source);
		try
		{
			result = Convert.ToBase64String(bytes);
		}
		catch
		{
			result = source;
		}
		return result;
	}

	public static string SendToServer(string url, string content)
	{
		string result = "";

		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
		request.Method = "POST";
		request.ContentType = "application/x-www-form-urlencoded"; 
		byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(content);

		request.ContentLength = postBytes.Length;

		try
		{
			using (Stream requestStream = request.GetRequestStream())
			{
				requestStream.Write(postBytes, 0, postBytes.Length);
				requestStream.Close();
			}

			// Any failure, including an HTTP error status, is logged and yields the error string.
			HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse();
			Stream responseStream = webResponse.GetResponseStream();
			using (StreamReader reader = new StreamReader(responseStream, System.Text.Encoding.UTF8))
			{
				result = reader.ReadToEnd();
			}
			return result;
		}
		catch (Exception e)
		{
			Debugger.LogError("SendToServer error! error is " + e.ToString());
			return "sendToServerError";
		}
	}

	public static bool UpdateData(string szData)
	{
		// Posts to a fixed endpoint; true means only that no exception occurred, not that the
		// server accepted the data.
		string szRet = HttpUploader.SendToServer("http://192.168.1.5:8188/WsGateWay/UpdateSqlite?", szData);
		return szRet != "sendToServerError";
	}
	public static string Post(string url, string jsonParas)
	{
		//创建一个HTTP请求   
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
		//Post请求方式   
		request.Method = "POST";
		//内容类型  
		request.ContentType = "application/x-www-form-urlencoded";

		//将Json字符串转化为字节   
		byte[] payload = System.Text.Encoding.UTF8.GetBytes(jsonParas);
		//设置请求的ContentLength    
		request.ContentLength = payload.Length;
		//发送请求，获得请求流 /  

		Stream writer;
		try
		{
			writer = request.GetRequestStream();//获取用于写入请求数据的Stream对象   
		}
		catch (Exception)
		{
			// A failed connection prints a message and returns the same error string as
			// SendToServer.
			Console.Write("连接服务器失败!");
			return "sendToServerError";
		}

		writer.Write(payload, 0, payload.Length);
		writer.Close();

		HttpWebResponse response;

		try
		{
			response = (HttpWebResponse)request.GetResponse();
		}
		catch (WebException ex)
		{
			// Unlike SendToServer, an HTTP error status still returns the server's error body;
			// only a failure with no response yields the error string.
			response = ex.Response as HttpWebResponse;
			if (response == null)
				return "sendToServerError";
		}

		//获得响应流   

		Stream s = response.GetResponseStream();

		StreamReader sRead = new StreamReader(s);
		string postContent = sRead.ReadToEnd();

		sRead.Close();
		return postContent;       //返回Json数据   
	}
}
