/*
 * Queries an authentication service and keeps the outcome in static fields, which are read through
 * IS_LANRIVIK_USER and ERROR_CODE. HttpRequestAuthentication must run as a Unity coroutine. It
 * posts the service, app, OS and device fields, then copies each child of the XML root into the
 * matching field. In the macOS editor it parses an embedded reply instead of sending anything. A
 * field changes only when its element appears in a reply, so a failed request leaves earlier
 * values in place.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;

public class MyLanrivik : MonoBehaviour {
	
	private static bool _IS_LANRIVIK_USER;
	private static string _NOP;
	private static string _SUBTYPE;
	private static string _SUBNO;
	private static string _SAC;
	private static string _MAC;
	private static string _TRANSID;
	private static string _MESSAGE;
	private static string _FIND_CHARACTERS;

	private static MyLanrivik _myLanrivik = null;
	public static bool IS_LANRIVIK_USER()
	{ return _IS_LANRIVIK_USER; }
	public static string ERROR_CODE()
	{ return _MESSAGE; }

	private static string LANRIVIK_URL()
	{ return "https://hamifans.lanrivik.net/HamiPass/AuthCS"; }

	private static string LANRIVIK_SERVICE_ID()
	{ return "YOUR_SERVICE_ID"; }
	private static string LANRIVIK_APP_ID()
	{ return "YOUR_APP_ID"; }

	public static IEnumerator HttpRequestAuthentication()
	{
		yield return null;

		WWWForm form = new WWWForm();
		form.AddField("serviceId",LANRIVIK_SERVICE_ID());
		form.AddField("appId",LANRIVIK_APP_ID());
		form.AddField("os",SystemInfo.operatingSystem);
		form.AddField("device",SystemInfo.deviceModel);

		if(Application.platform == RuntimePlatform.OSXEditor)
		{
			string xmlstr = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><AuthResult><result>fail</result><message>011</message></AuthResult>";
			XDocument xmlParser = XDocument.Parse(xmlstr);
			foreach (XElement element in xmlParser.Root.Elements())
			{
				// The user flag becomes true only when the text is exactly "success"; any other
				// value counts as not a user.
				if(element.Name == "result"){ _IS_LANRIVIK_USER = element.Value == "success"; }
				else if(element.Name == "message"){ _MESSAGE = element.Value; }
				else if(element.Name == "nop"){ _NOP = element.Value; }
				else if(element.Name == "subNo"){ _SUBNO = element.Value; }
				else if(element.Name == "subType"){ _SUBTYPE = element.Value; }
				else if(element.Name == "sac"){ _SAC = element.Value; }
				else if(element.Name == "transId"){ _TRANSID = element.Value; }
				else if(element.Name == "mac"){ _MAC = element.Value; }
			}
			yield break;
		}

		// The attempt count is the stored LANRIVIK_CONNECT_TIMES plus 1, since the decrement runs
		// before the loop test: stored 0 gives one request and stored 2 gives three, with later
		// successful replies overwriting earlier ones.
		int connect_times = EncryptedPlayerPrefs.GetInt("LANRIVIK_CONNECT_TIMES",0) + 1;
		do{
			--connect_times;
			WWW www = new WWW(LANRIVIK_URL(), form);
			
			// Yields until the download completes before error or text is read.
			while(www.progress < 1.0f){
				yield return www;
			}
			if( www != null && www.error == null ) {
				XDocument xmlParser = XDocument.Parse(www.text);
				Debug.Log ("====== www.text received");
				foreach (XElement element in xmlParser.Root.Elements())
				{
					Debug.Log ("====== element : " + element.Name);
					if(element.Name == "result"){ _IS_LANRIVIK_USER = element.Value == "success"; }
					else if(element.Name == "message"){ _MESSAGE = element.Value; }
					else if(element.Name == "nop"){ _NOP = element.Value; }
					else if(element.Name == "subNo"){ _SUBNO = element.Value; }
					else if(element.Name == "subType"){ _SUBTYPE = element.Value; }
					else if(element.Name == "sac"){ _SAC = element.Value; }
					else if(element.Name == "transId"){ _TRANSID = element.Value; }
					else if(element.Name == "mac"){ _MAC = element.Value; }
				}
			}
			else{
				if( www != null ){
					Debug.Log (www.error + "///// text : " + www.text);
				}
			}
		} while( connect_times > 0 );
		// The counter is reset after the loop, so the next call makes a single attempt unless the
		// stored value is raised again.
		EncryptedPlayerPrefs.SetInt("LANRIVIK_CONNECT_TIMES",0);

	}

}
