using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// The game's link to its server (login channels; the asset-bundle channels ask it their bundles' versions): every
// request is a WWW post to serverURL + a REQUEST_API name with the player's sid, answered by a JSON object. The server's
// address is the setting RICHMAN_SERVER (unset: there is none). With no login, or no answer, each caller takes its
// no-network path.
public class Globals : MonoBehaviour
{
	private static Globals _Globals = null;
	public static Globals delegates()
	{
		return _Globals;
	}
	public static void create()
	{
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<Globals>();
		}
		delegates().awakeGlobal();
	}
	void Awake()
	{
		_Globals = this;
	}
	void OnDestroy()
	{
		_Globals = null;
	}

	public static string serverURL { get { return Environment.GetEnvironmentVariable("RICHMAN_SERVER"); } }
	public static bool isDoing = false;
	public static Hashtable versions_table = null;
	public static Hashtable shoplist = null;
	public static List<string> suitlist = null;
	public List<Hashtable> records = new List<Hashtable>();
	private static List<string> used = new List<string>();
	private static List<string> bought = new List<string>();

	public static void mylog(string message)
	{
		Debug.Log("Globals: " + message);
	}

	//--------------------------- requests ---------------------------
	private static bool online()
	{
		return _Globals != null && LoginData.SIDUpDownloadable;
	}

	private static IEnumerator request(Action<Hashtable> done, string api, string[] fields)
	{
		WWWForm form = new WWWForm();
		form.AddField("sid", LoginData.mysid);
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			form.AddField(fields[i], fields[i + 1]);
		}
		WWW www = new WWW(serverURL + api, form);
		yield return www;
		Hashtable answer = null;
		if (string.IsNullOrEmpty(www.error))
		{
			answer = MiniJSON.jsonDecode(www.text) as Hashtable;
		}
		else
		{
			mylog(api + " : " + www.error);
		}
		done(answer);
	}

	// logged in: ask the server, then answer; otherwise answer at once as with no answer (null)
	private static void call(Action<Hashtable> done, string api, params string[] fields)
	{
		if (online())
		{
			_Globals.StartCoroutine(request(done, api, fields));
		}
		else
		{
			done(null);
		}
	}

	private static void noNetwork()
	{
		BasicView.showDialog(SYSTEM_MSG.msgType(5, 1));
	}

	private static void add(string key, int n)
	{
		EncryptedPlayerPrefs.SetInt(key, EncryptedPlayerPrefs.GetInt(key, 0) + n);
	}

	// what the server gave: "token" and "coin" counts, and "Items" as the daily board names them ("Rx100,C-3,TL-DO,M-0":
	// R coins, C a consumer card, TL a dice tool, M a map ticket; xN a count)
	private static void gain(Hashtable r)
	{
		add("ownedToken", Convert.ToInt32(r[UPLOAD_DATA_INDEX.TYPE_TOKEN]));
		add("ownedCoin", Convert.ToInt32(r[UPLOAD_DATA_INDEX.TYPE_COIN]));
		foreach (string item in ("" + r["Items"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] part = item.Split('x');
			string[] code = part[0].Split('-');
			int n = part.Length > 1 ? int.Parse(part[1]) : 1;
			switch (code[0])
			{
			case "R": add("ownedCoin", n); break;
			case "C": add("ownedCard" + code[1], n); break;
			case "TL": add("ownedTool-" + code[1], n); break;
			case "M": add("ownedMap" + code[1], n); break;
			}
		}
		MyAppStore.checkMapCharCardState();
		call(u => { }, REQUEST_API.RECORD_UPLOAD, "type", UPLOAD_DATA_INDEX.TYPE_ALL, "data", MiniJSON.jsonEncode(localRecord()));
	}

	// this device's record as the server keeps it, and as ChoseRecordView shows it
	private static Hashtable localRecord()
	{
		Hashtable r = new Hashtable();
		r[UPLOAD_DATA_INDEX.TYPE_TOKEN] = GameData.ownedToken;
		r[UPLOAD_DATA_INDEX.TYPE_COIN] = GameData.ownedCoin;
		r[UPLOAD_DATA_INDEX.TYPE_TICKETS] = new ArrayList(GameData.ownedMaps);
		r[UPLOAD_DATA_INDEX.TYPE_CCARDS] = new ArrayList(GameData.ownedCards);
		r[UPLOAD_DATA_INDEX.TYPE_CHARS] = new ArrayList(GameData.ownedChars);
		return r;
	}

	private static Hashtable shown(Hashtable r, string title)
	{
		Hashtable s = new Hashtable(r);
		s["title"] = REQUEST_API.getString(title);
		s["tickets"] = s["ccards"] = s["players"] = 0;
		foreach (object n in (ArrayList)r[UPLOAD_DATA_INDEX.TYPE_TICKETS]) s["tickets"] = (int)s["tickets"] + Convert.ToInt32(n);
		foreach (object n in (ArrayList)r[UPLOAD_DATA_INDEX.TYPE_CCARDS]) s["ccards"] = (int)s["ccards"] + Convert.ToInt32(n);
		foreach (object n in (ArrayList)r[UPLOAD_DATA_INDEX.TYPE_CHARS]) s["players"] = (int)s["players"] + (Convert.ToInt32(n) > 0 ? 1 : 0);
		return s;
	}

	private static bool sameRecord(Hashtable server, Hashtable local)
	{
		foreach (DictionaryEntry e in local)
		{
			if (MiniJSON.jsonEncode(e.Value) != MiniJSON.jsonEncode(server[e.Key])) return false;
		}
		return true;
	}

	private static void setEach(string key, object list)
	{
		ArrayList values = (ArrayList)list;
		for (int i = 0; i < values.Count; i++)
		{
			EncryptedPlayerPrefs.SetInt(key + i, Convert.ToInt32(values[i]));
		}
	}

	private static List<Hashtable> rows(object list)
	{
		List<Hashtable> result = new List<Hashtable>();
		foreach (object row in (ArrayList)list)
		{
			result.Add((Hashtable)row);
		}
		return result;
	}

	//--------------------------- start, login ---------------------------
	// at start (the loading screen waits): the short-cut question once, the bundles' versions, then in login channels the
	// login: the way asked once (ChoseRecordView), the account's record against this device's, the purchases check
	// (MyAppStore.queryInventory), then finishLoginCheckPartII; the loading screen goes on when it is over or can't be made
	public void awakeGlobal()
	{
		if (!MySettings.IS_LOGIN() && !MySettings.IS_ASSETBUNDLE_MODE()) return;	// a channel with no server
		if (MySettings.IS_LOGIN() && PlayerPrefs.GetInt("askShortCut", 0) == 0)
		{
			ChoseRecordView.create(CHOSERECORD_STATE.SELECTION_QUICK_LINK);	// its buttons come back here
			return;
		}
		StartCoroutine(request(r => {
			versions_table = r != null ? r : new Hashtable();	// no answer: no server version, the cache decides
			if (r == null || !MySettings.IS_LOGIN() || LoginData.SIDUpDownloadable) loginDone();
			else if (LoginData.askedloginTool())
			{
				if (ChoseRecordView.delegates() != null) ChoseRecordView.delegates().exitView();
				socialType(LoginData.getUsingTool());
			}
			else ChoseRecordView.create(CHOSERECORD_STATE.SELECTION_LOGIN_WAY);
		}, REQUEST_API.GET_VERSION, new string[0]));
	}

	private void loginDone()
	{
		if (ChoseRecordView.delegates() != null) ChoseRecordView.delegates().exitView();
		RootViewController.shareDelegate.contiPause();
	}

	public void socialType(string type)
	{
		LoginData.loginTool(type == "FB" ? 1 : 0);
		LoginData.loginToolChecking = true;
		if (type == "FB")
		{
			RootViewController.shareDelegate.facebook_login(true);
		}
		else
		{
			loginResult(SystemInfo.deviceUniqueIdentifier, type);
		}
	}

	public void loginResult(string userId, string tool)
	{
		LoginData.loginToolChecking = false;
		if (userId == null)
		{
			LoginData.loginTool(0);	// the sign-in said no: the player chooses again
			ChoseRecordView.create(CHOSERECORD_STATE.SELECTION_LOGIN_WAY);
			return;
		}
		if (LoginData.mysid == "") LoginData.mysid = EncryptedPlayerPrefs.GetString("mysid", "");	// this device's last sid
		StartCoroutine(request(r => {
			LoginData.loginSuccess = LoginData.SIDUpDownloadable = r != null;
			LoginData.lastLoginDateTime = DateTime.Now;
			if (r == null)
			{
				noNetwork();
				loginDone();
				return;
			}
			EncryptedPlayerPrefs.SetString("mysid", LoginData.mysid = "" + r["SID"]);
			LoginData.lastUploadDateTime = GiftView.getDateTime(Convert.ToInt64(r["LastUpload"]));
			Hashtable server = r["Record"] as Hashtable;
			if (server != null && "" + r["Status"] != REQUEST_LOGIN_STATUS.LOGIN_NORMAL && !sameRecord(server, localRecord()))
			{
				// the account was last used elsewhere (or this device is new to it): which record goes on
				records = new List<Hashtable> { shown(server, "record_server"), shown(localRecord(), "record_local") };
				ChoseRecordView.create(CHOSERECORD_STATE.SELECTION_RECORD);	// its buttons: choseServer or choseClient
			}
			else
			{
				StartCoroutine(choseClient());	// the account keeps this device's record
			}
		}, REQUEST_API.CHECK_LOGIN, new string[] { "tool", tool, "id", userId }));
	}

	public static void loginTimeout()
	{
		if (delegates() != null)
		{
			delegates().loginResult(null, LoginData.getUsingTool());
		}
	}

	// after the purchases check: the shop's lists and the game events, then the loading screen goes on
	public void finishLoginCheckPartII()
	{
		call(s => {
			if (s != null)
			{
				shoplist = (Hashtable)s["List"];
				suitlist = new List<string>();
				foreach (object id in (ArrayList)s["Suits"]) suitlist.Add("" + id);
			}
			call(e => {
				if (e != null)
				{
					Activity.gameActivityList = (Hashtable)e["Events"];
					Activity.collected = Convert.ToInt32(e["Collected"]);
				}
				if (SystemMsgView.delegates() != null) SystemMsgView.delegates().conticlose();
				else loginDone();
			}, REQUEST_API.GAMEACT_GET_LIST);
		}, REQUEST_API.SHOP_LIST);
	}

	// the account's record replaces this device's: ingots, coins, map tickets, consumer cards and characters
	public IEnumerator choseServer()
	{
		return request(r => {
			if (r == null)
			{
				noNetwork();
				loginDone();
				return;
			}
			EncryptedPlayerPrefs.SetInt("ownedToken", Convert.ToInt32(r[UPLOAD_DATA_INDEX.TYPE_TOKEN]));
			EncryptedPlayerPrefs.SetInt("ownedCoin", Convert.ToInt32(r[UPLOAD_DATA_INDEX.TYPE_COIN]));
			setEach("ownedMap", r[UPLOAD_DATA_INDEX.TYPE_TICKETS]);
			setEach("ownedCard", r[UPLOAD_DATA_INDEX.TYPE_CCARDS]);
			setEach("ownedChar", r[UPLOAD_DATA_INDEX.TYPE_CHARS]);
			MyAppStore.checkMapCharCardState();
			MyAppStore.queryInventory();
		}, REQUEST_API.RECORD_DOWNLOAD, new string[0]);
	}

	// this device's record becomes the account's
	public IEnumerator choseClient()
	{
		return request(r => {
			if (r == null)
			{
				noNetwork();
				loginDone();
				return;
			}
			MyAppStore.queryInventory();
		}, REQUEST_API.RECORD_UPLOAD, new string[] { "type", UPLOAD_DATA_INDEX.TYPE_ALL, "data", MiniJSON.jsonEncode(localRecord()) });
	}

	public IEnumerator choseNewRecord()
	{
		return request(r => {
			LoginData.loginChecking = false;
			LoginData.SIDUpDownloadable = r != null;
			if (r == null)
			{
				noNetwork();
				return;
			}
			EncryptedPlayerPrefs.SetString("mysid", LoginData.mysid = "" + r["SID"]);
			_Globals.StartCoroutine(choseClient());
		}, REQUEST_API.GET_SID, new string[] { "new", REQUEST_LOGIN_STATUS.NEW_N });
	}

	//--------------------------- new game, collection event ---------------------------
	public static void check_before_start_new_game()
	{
		call(r => {
			switch (r == null ? string.Empty : "" + r["Status"])
			{
			case "Modify":
				SelectView.checkServerRecordIsModify();
				break;
			case "Pass":
				SelectView.checkServerRecordIsPass();
				break;
			default:	// newest, or no answer: the local record plays on
				SelectView.checkServerRecordIsNewest();
				break;
			}
		}, REQUEST_API.CHECK_SID);
	}

	// the board is built (ViewPlay.initGame / initLoadGame), or a new month began (startMonth1day)
	private static void goOnPlay()
	{
		if (ViewPlay.delegates.isReadyToPlay)
		{
			ViewPlay.delegates.startThisRound();
		}
		else
		{
			ViewPlay.delegates.switchToPlay();
		}
	}

	public static void start_new_game(bool isNew)
	{
		if (!isNew)
		{
			updateCollectionMonthAvailable(false);	// whether the collection event runs, as a loaded game asks
			return;
		}
		// a map ticket was used
		call(r => updateCollectionMonthAvailable(false), REQUEST_API.RECORD_UPLOAD, "type", UPLOAD_DATA_INDEX.TYPE_TICKETS, "data", MiniJSON.jsonEncode(new ArrayList(GameData.ownedMaps)));
	}

	public static void updateCollectionMonthAvailable(bool available)
	{
		call(r => {
			Activity.collect_valid = r == null ? 0 : Convert.ToInt32(r["Valid"]);
			goOnPlay();
		}, REQUEST_API.GAMEACT_MONTH_AVAILABLE, "EventID", "" + Activity.collect_event_id(), "available", available ? "1" : "0");
	}

	public static void updateCollection()
	{
		call(r => {
			if (r != null) Activity.collected = Convert.ToInt32(r["Collected"]);
			ViewPlay.delegates.conti_go_state_check();
		}, REQUEST_API.GAMEACT_ADD_COLLECT, "EventID", "" + Activity.collect_event_id());
	}

	public static void updateCollectionReward()
	{
		call(r => {
			if (r == null)
			{
				noNetwork();
				return;
			}
			Activity.gameActivityList["EVENT-" + Activity.collect_event_id()] = r["Event"];
			gain(r);
			if (CollectionActListView.delegates() != null) CollectionActListView.delegates().exitView();
			CollectionExchangeView.create("" + r["GiftID"]);	// its OK goes back to the list
		}, REQUEST_API.GAMEACT_GET_REWARD, "EventID", "" + Activity.collect_event_id());
	}

	public static void updateCollectionHidingChar(Hashtable info)
	{
		call(r => ((MonoBehaviour)info["target"]).Invoke("" + info["sel"], 0f),
			REQUEST_API.GAMEACT_ADD_COLLECT_CHAR, "char", "" + info["hiding_char"], "step", "" + info["hiding_step"]);
	}

	//--------------------------- ad videos ---------------------------
	// a video that skips a penalty is offered, once a turn, to a logged-in player when the ad service has one ready
	public static bool check_InGameADVedio()
	{
		if (!online() || LoginData.askedInGameADVedio || !CHARTBOOST_Manager.has_vedio()) return false;
		LoginData.askedInGameADVedio = true;
		return true;
	}

	public static void check_ADVedio(Hashtable info)
	{
		ViewPlay.delegates.goOnBufferEvent();	// no video: the event goes on
	}

	//--------------------------- shop ---------------------------
	public void useby(string type, string item)
	{
		used.Add(item);
	}

	public void shopby(string payby, string item)
	{
		bought.Add(item);
	}

	// the cards taken or bought in ConsumeCardStoreView are kept only once the server has them
	public static void uploadBeforShopping(string item)
	{
		isDoing = true;
		call(r => {
			isDoing = false;
			if (r == null)
			{
				ConsumeCardStoreView.clearUnUploadTempBag();
				GameData.loadOwnedCards();
				noNetwork();
			}
			else
			{
				foreach (string b in bought)
				{
					EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0) - int.Parse(MyAppStore.payby("T", true, b)));
				}
				used.AddRange(bought);
				foreach (string u in used)
				{
					if (u.StartsWith("SC-"))	// a suit from the store
					{
						EncryptedPlayerPrefs.SetInt("ownedSuit" + MyAppStore.getItemID(u), 1);
						continue;
					}
					int card = int.Parse(u.Substring(2));
					EncryptedPlayerPrefs.SetInt("ownedCard" + card, GameData.ownedCards[card]);
					ConsumeCardStoreView.removeToTempBag(card);
				}
				GameData.loadOwnedToken();
				GameData.loadOwnedSuits();
				GameData.loadWearSuits();
			}
			used.Clear();
			bought.Clear();
			RootViewController.shareDelegate.contiPause();
		}, REQUEST_API.SHOP_BUY, "type", item, "use", MiniJSON.jsonEncode(new ArrayList(used)), "buy", MiniJSON.jsonEncode(new ArrayList(bought)));
	}

	// a dice tool ("TL-DO" odd, "TL-DE" even) used from the HUD
	public void requestUseby(string type, string item)
	{
		call(r => {
			if (r == null && online())
			{
				noNetwork();
				return;
			}
			string tool = item.Substring(3);
			EncryptedPlayerPrefs.SetInt("ownedTool-" + tool, EncryptedPlayerPrefs.GetInt("ownedTool-" + tool, 0) - 1);
			GameData.loadOwnedTools();
			RootViewController.shareDelegate.gamedata.diceMode = tool == "DO" ? DICE_MODE._DICE_ODD_ : DICE_MODE._DICE_EVEN_;
			ViewPlay.delegates.endLandInfo();
			ViewPlay.delegates.startPlayDice();
		}, REQUEST_API.SHOP_USE, "type", type, "item", item);
	}

	public bool uploadIAP(string productId, string json, string signedData, string orderId)
	{
		return uploadIAP(new List<string> { productId }, new List<string> { json }, new List<string> { signedData }, new List<string> { orderId });
	}

	// the server checks the orders and keeps what they bought; the login check goes on either way
	public bool uploadIAP(List<string> productIds, List<string> jsons, List<string> signedDatas, List<string> orderIds)
	{
		if (!online()) return false;
		call(r => finishLoginCheckPartII(), REQUEST_API.IAP_UPLOAD,
			"products", MiniJSON.jsonEncode(new ArrayList(productIds)), "jsons", MiniJSON.jsonEncode(new ArrayList(jsons)),
			"signed", MiniJSON.jsonEncode(new ArrayList(signedDatas)), "orders", MiniJSON.jsonEncode(new ArrayList(orderIds)));
		return true;
	}

	//--------------------------- saved games ---------------------------
	public void uploadGameData()
	{
		Hashtable data = new Hashtable();
		for (int i = 0; i < 4; i++)
		{
			data["saveGameId[" + i + "]"] = PlayerPrefs.GetString("saveGameId[" + i + "]");
			data["system[" + i + "]"] = PlayerPrefs.GetString("system[" + i + "]");
		}
		call(r => {
			if (r == null) noNetwork();
			else LoginData.lastUploadDateTime = DateTime.Now;
		}, REQUEST_API.GAME_UPLOAD, "data", MiniJSON.jsonEncode(data));
	}

	public void downloadGameData()
	{
		call(r => {
			if (r == null)
			{
				noNetwork();
				return;
			}
			for (int i = 0; i < 4; i++)
			{
				if (r["saveGameId[" + i + "]"] != null) PlayerPrefs.SetString("saveGameId[" + i + "]", "" + r["saveGameId[" + i + "]"]);
				if (r["system[" + i + "]"] != null) PlayerPrefs.SetString("system[" + i + "]", "" + r["system[" + i + "]"]);
			}
			LoadView.create(LoadView.nowMode);
		}, REQUEST_API.GAME_DOWNLOAD);
	}

	//--------------------------- gifts, notices ---------------------------
	public void updateList_Gift()
	{
		call(r => {
			Activity.giftDownloaded = r != null;
			if (r != null) Activity.giftList = rows(r["List"]);
			GiftListView.updateMessage();
		}, REQUEST_API.ACTGIFT_GET_LIST);
	}

	public void requestGetGift(Hashtable gift)
	{
		call(r => {
			if (r == null)
			{
				noNetwork();
				return;
			}
			gift["Get"] = "YES";
			gain(r);
		}, REQUEST_API.ACTGIFT_GET_GIFT, "GiftID", "" + gift["GiftID"]);
	}

	// the board notices, then the activities
	public void updateList_Act()
	{
		call(n => {
			Activity.noticeList = n == null ? null : rows(n["List"]);
			call(r => {
				Activity.actDownloaded = r != null;
				if (r != null) Activity.activityList = rows(r["List"]);
				ActivityListView.updateMessage();
			}, REQUEST_API.ACT_GET_LIST);
		}, REQUEST_API.GET_NOTICE);
	}

	public void check_Daily_Gift(string day)
	{
		call(r => {
			if (r == null)
			{
				noNetwork();
				return;
			}
			Activity.dailyActivity = (Hashtable)r["Daily"];
			Activity.daily_day = Convert.ToInt32(r["Day"]);
			LoginData.giftDate = "" + GiftView.getTime(DateTime.Today);
			gain(r);
			GiftView.create("" + r["Items"]);	// empty: today's gift was taken, the board only
		}, REQUEST_API.DAILY_CHECK, "day", day);
	}
}
