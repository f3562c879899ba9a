/*
 * Static login and sync state shared across the game: ids, tokens, timestamps and flags. It also
 * has helpers that store the chosen login tool in EncryptedPlayerPrefs and use up ad video views.
 */
using UnityEngine;
using System;

public class LoginData {
	public static string mysid = "";
	public static string mysaid = "";
	public static string pushToken = "";
	public static string giftDate = "0";
	public static string lastUploadTime = "";
	public static string lastUploadTime_server = "";
	public static string lastSyncTime_server = "";
	public static string lastLoginTime = "";
	public static string lastADVedioTime = "";
	public static DateTime lastLoginDateTime = DateTime.Now;
	public static DateTime lastUploadDateTime = DateTime.Now;
	/// <summary>
	/// Read by CollectionActListView; false hides its claim button and shows a login prompt.
	/// </summary>
	public static bool SIDUpDownloadable = false;
	public static bool loginToolChecking = false;
	public static bool loginChecking = false;
	public static bool loginChecked = false;
	public static bool loginSuccess = false;
	public static bool showAdBtn = true;
	public static int connectCount = 0;
	public static bool changed = false;
	public static bool askedInGameADVedio = false;
	public static int vedioCount = 3;

	public static int adSlot;
	public static Texture2D fbPic = null;

	/// <summary>
	/// Uses up one view without going below 0, then stores the current time from GiftView.getTime
	/// both in memory and in encrypted prefs.
	/// </summary>
	public static void doWatchADVedio(){
		vedioCount = Mathf.Max(0,vedioCount-1);
		lastADVedioTime = ""+GiftView.getTime(DateTime.Now);
		EncryptedPlayerPrefs.SetString("lastADVedioTime",lastADVedioTime);
	}

	/// <summary>
	/// Returns "FB" only when the stored tool id is exactly 1; 0 or any other id gives "DD".
	/// </summary>
	public static string getUsingTool() {
		if( facebookEnable() )return "FB";
		return "DD";
	}
	
	public static bool facebookEnable(){
		return EncryptedPlayerPrefs.GetInt("useLoginTool",0) == 1;
	}

	public static bool askedloginTool(){
		return EncryptedPlayerPrefs.GetInt("askUseLoginTool",0) == 1;
	}
	
	/// <summary>
	/// Stores the tool id and marks the question as asked; choosing 0 also clears mysaid.
	/// </summary>
	public static void loginTool(int toolid){
		EncryptedPlayerPrefs.SetInt("useLoginTool",toolid);
		EncryptedPlayerPrefs.SetInt("askUseLoginTool",1);
		if( toolid == 0 ){
			mysaid = "";
		}
	}

}
