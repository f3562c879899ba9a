/*
 * Acts as the app-wide root MonoBehaviour, reachable through the static shareDelegate that Awake
 * sets before creating GameData and loading the system strings. setState swaps screens by exiting
 * the view of the current state and creating the one for the new state. Native plugins report back
 * through string-argument methods on this object, handling purchases, sound settings, login and
 * network time. The rest gates sound on the saved sound flag and banners on sale mode and purchase
 * state, defers one named method call between pause and contiPause, and loads text files per
 * language.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook;
using RichMan;

public class RootViewController : MonoBehaviour {
	public bool showSplash = true; //show SplashView or not
	public GameData gamedata;
	
	public STATE_ID nowState;
	
	/// <summary>
	/// Set in Awake and read by most methods here and by SYSTEM_MSG; it stays null until an
	/// instance has woken, and a later instance replaces it.
	/// </summary>
	public static RootViewController shareDelegate = null;
	public BasicView basic() {
		return MainInfoView.delegates();
	}

    public static RootViewController delegates() {
        return shareDelegate;
    }
	
	/// <summary>
	/// pauseTarget and pauseSEL form one pending call: pause records them, contiPause runs and
	/// clears them, and clearPause drops them; closeFullAd uses a non-null pauseTarget to decide
	/// whether to resume.
	/// </summary>
	private string pauseTarget;
	private string pauseSEL;
	
	/// <summary>
	/// The order matters: shareDelegate and gamedata must exist before loadSysString, because
	/// loadTextfile reads gamedata.language and SYSTEM_MSG reaches it through shareDelegate.
	/// </summary>
	void Awake() {
		shareDelegate = this;
		gamedata = new GameData();
		Camera.mainCamera.gameObject.AddComponent<LunarCalendar>();
		loadSysString ();
		RequestPermission ();
	}
	
	void OnDisable() {
	}
	
	private static bool createdMetaps;
	
	/// <summary>
	/// Only the resume branch acts, and only when logged in: a pending login check with the SID not
	/// up/downloadable times out the login, while an up/downloadable SID refreshes the points
	/// instead.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			//do pause
		}
		else {
			//do return
			if (MySettings.IS_LOGIN()) {
				if (LoginData.SIDUpDownloadable == false) {
					if (LoginData.loginToolChecking) {
						Globals.loginTimeout();
					}
				}
				else {
					TapjoyObserver.refreshPoints();
				}
			}
		}
	}
	
	/// <summary>
	/// Only in PLAY: an AI turn hides the banner and, unless the user flag is set, reshows it with
	/// anchor "tr"; a human turn just hides it. Either way the round starts by name after 0.25
	/// seconds.
	/// </summary>
	public void endLoading() {
		if (nowState == STATE_ID.PLAY) {
			if (ViewPlay.delegates.getCurrChar().isAI) {
				shareDelegate.admobHide();
				if (!MyLanrivik.IS_LANRIVIK_USER()) {
					shareDelegate.admobWithSmall("tr");
				}
			}
			else {
				shareDelegate.admobHide();
			}
			ViewPlay.delegates.Invoke("startThisRound", 0.25f);
		}
	}
	
	/// <summary>
	/// The first switch runs on the old nowState, which is updated only at the end. Calling with
	/// the same state exits the view and then recreates it, and LOADGAME and SAVEGAME both exit
	/// LoadView. Entering PLAY only enables imgBG, and leaving LOGO or PLAY calls no exit.
	/// </summary>
	public void setState(STATE_ID state) {
		
		switch (nowState) {
			case STATE_ID.MENU:
				MenuView.delegates().exitView();
				break;
			case STATE_ID.LOADGAME:
			case STATE_ID.SAVEGAME:
				LoadView.delegates().exitView();
				break;
			case STATE_ID.SELECTLOAD:
				MenuSelectView.delegates().exitView();
				break;
			case STATE_ID.SELECT:
					SelectView.delegates().exitView();
				break;
			case STATE_ID.SETTING:
				SettingView.delegates().exitView();
				break;
			case STATE_ID.LITTLEGAME:
				LittleGameView.delegates().exitView();
				break;
			case STATE_ID.HELP:
				HelpView.delegates().exitView();
				break;
			default:
				break;
		}
		switch (state) {
			case STATE_ID.LOGO:
				camera.backgroundColor = Color.white;
				SplashView.create();
				break;
			case STATE_ID.MENU:
				MenuView.create();
				break;
			case STATE_ID.SAVEGAME:
				LoadView.create(SL_MODE.SAVE_MODE);
				break;
			case STATE_ID.LOADGAME:
				LoadView.create(SL_MODE.LOAD_MODE);
				break;
			case STATE_ID.SELECTLOAD:
				MenuSelectView.create();
				break;
			case STATE_ID.SELECT:
				SelectView.create();
				break;
			case STATE_ID.SETTING:
				SettingView.create();
				break;
			case STATE_ID.LITTLEGAME:
				LittleGameView.create();
				break;
			case STATE_ID.HELP:
				HelpView.create();
				break;
			case STATE_ID.PLAY:
				ViewPlay.imgBG.enabled = true;
				break;
			default:
				break;
		}
		nowState = state;
	}
	
	/// <summary>
	/// In PLAY the mini-game is tied to the current character's id with false as the second
	/// argument; from menus it starts with default init.
	/// </summary>
	public void playGame(GAME_ID gameid) {
		if (nowState == STATE_ID.PLAY) {
			shareDelegate.admobHide();
			LittleGameBase.create(gameid).init(ViewPlay.delegates.getCurrChar()._id, false);		
		}
		else {
			LittleGameBase.create(gameid).init();
		}
	}
	/// <summary>
	/// Needs a current character in ViewPlay, since the reward goes to it before the background
	/// sound is rechecked.
	/// </summary>
	public void exitGame(GAME_ID gameid, object reward) {
		shareDelegate.admobWithSmall("tr");
		ViewPlay.delegates.getCurrChar().checkGameReward(gameid, reward);
		
		shareDelegate.checkBgSound();
	}
	
	/// <summary>
	/// "choseRed" maps to 3, "choseBlack" to -3, and any other string to 0, and that value is
	/// handed to StockListView.create.
	/// </summary>
	public void intoStockView(string state) {
		// 依照預設的玩家出場順序，加入目前本機有的Player作為股市計算正確。
		List<InvestorData> obj = new List<InvestorData>();
		foreach(int tid in shareDelegate.gamedata.playTurnIds) {
			Char tempChar = ViewPlay.delegates.getIdChar(tid);
			InvestorData objc = new InvestorData(tempChar._id, tempChar.bank, tempChar.ownStocks);
			obj.Add (objc);
		}
		StockSystem.sharedSystem().setInvestorAry(obj);
		
		int idx = 0;
		if (state == "choseRed") {
			idx = 3;
		} else if (state == "choseBlack") {
			idx = -3;
		}
		
		// call view loading
		StockListView.create(idx);
	}
	
	public void playSound(string soundname) {
		if (!shareDelegate.gamedata._isSound) return;

		basic().playSound (soundname);
	}
	
	public void playSound(string soundname, string filename) {
		if (!shareDelegate.gamedata._isSound) return;
		
		basic().playSound (soundname, filename);
	}
	
	/// <summary>
	/// Music is skipped when sound is off or when the music volume is exactly 0; the two-argument
	/// overload passes true for callback.
	/// </summary>
	public void playMusic(string soundname, bool loop, bool callback) {
		if (!shareDelegate.gamedata._isSound) return;
		if (shareDelegate.gamedata.volMusic == 0.0f) return;
		
		basic().playMusic (soundname, loop, callback);
	}
	
	public void playMusic(string soundname, bool loop) {
		playMusic(soundname, loop, true);
	}
	
	public void playBgSound() {
		// musicId 0 means rotation: the next id comes from nextBgMusicId and plays once, e.g. id 3
		// gives "rich03". Otherwise the chosen id loops, and musicId - 1 + 1 equals musicId, so 5
		// plays "rich05".
		if (gamedata.musicId == 0) {
			BasicView.musicId = MySettings.nextBgMusicId (BasicView.musicId);
			playMusic (string.Format ("rich{0:00}", BasicView.musicId), false);
		} else {
			playMusic (string.Format ("rich{0:00}", gamedata.musicId - 1 + 1), true);
		}
	}
	public void mute() {
		BasicView.mute();
	}
	public void stopSound() {
		BasicView.stopSound ();
	}
	public void checkBgSound() {
		basic().checkBgSound();
	}
	
	public void pause(string target, string sel) {
		pauseTarget = target;
		pauseSEL = sel;
	}
	
	public void clearPause() {
		pauseTarget = null;
		pauseSEL = null;
	}
	
	/// <summary>
	/// The target string selects the object that receives the call by method name with no delay;
	/// unknown targets are ignored. The pair is cleared in every case, so each pause resumes at
	/// most once.
	/// </summary>
	public void contiPause() {
		if (pauseTarget != null) {
			switch (pauseTarget) {
				case "RootViewController":
					shareDelegate.Invoke (pauseSEL, 0f);
					break;
				case "ViewPlay.imgBG":
					ViewPlay.imgBG.Invoke (pauseSEL, 0f);
					break;
				case "ViewPlay.delegates":
					ViewPlay.delegates.Invoke (pauseSEL, 0f);
					break;
				case "SelectView.delegates":
					SelectView.delegates().Invoke (pauseSEL, 0f);
					break;
				case "MenuView.delegates":
					MenuView.delegates().Invoke (pauseSEL, 0f);
					break;
				case "LoadingView.delegates":
					LoadingView.delegates().Invoke (pauseSEL, 0f);
					break;
				default:
					break;
			}
		}
		
		pauseTarget = null;
		pauseSEL = null;
	}
	
	/// <summary>
	/// The outcome depends on state. In LOGO a mid banner is centred on the rect, at x = 400 + 550
	/// / 2 = 675 and y = 460 - 50 = 410. In MENU nothing happens. Elsewhere the system message view
	/// is removed and either the store is unlocked or, in PLAY, a pending pause is resumed or the
	/// buffered events continue.
	/// </summary>
	public void closeFullAd(string msgStr) {
		if (shareDelegate.nowState == STATE_ID.LOGO) {	// in rootview -- splashview
			Rect screenRect = new Rect (400, 460, 550, 80);
			shareDelegate.admobWithMid ((int)(screenRect.x + screenRect.width / 2), (int)screenRect.y - 50);
			return;
		} else if (shareDelegate.nowState == STATE_ID.MENU) { //in rootview -- menuview
			return;
		} 
		
		
		// in main.xml -- sub-view
		SystemMsgView.deleteSelf();
		// StoreView.delegates() is tested as a Unity object, which counts as false when null or
		// destroyed.
		if (StoreView.delegates() && StoreView.delegates().enabled) {
			StoreView.delegates ().lockButton = false;
			shareDelegate.admobHide ();
		} else if (shareDelegate.nowState == STATE_ID.PLAY) {	// in main.xml -- playview
			if (pauseTarget != null) {
				contiPause();
				admobWithSmall ("tr");
			}
			else {
				// The first buffered event is removed before the optional award event is appended
				// and the buffer resumes.
				ViewPlay.delegates.removeTempBuffer1st();
				//取得 vedioAward 後需要一些等待timing，不然會有畫面閃爍的問題
				if (LoginData.adSlot == 2 || LoginData.adSlot == 3) {
					ViewPlay.delegates.tempBufferArr.Add (MiniJsonExtensions.toJson(Game.hashWithObjects(
						"vedioAward","event",
						"getcard","event_id",
						"-1","toCharId"
					)));
				}

				ViewPlay.delegates.goOnBufferEvent();
			}
		}
	}
    
	public void admobHide() {
		AdMobObserver.hideAd();
	}
	
	/// <summary>
	/// Only the four listed sale modes reach the interstitial, and unlike the banner methods there
	/// is no purchase check; callbacks are addressed to this object's name.
	/// </summary>
	public void admobWithFull() {
		switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.GOOGLE_PLAY:
			case SALE_MODE.GOOGLE_PLAY_SWD:
			case SALE_MODE.LANRIVIK_TRIAL:	// the month's interstitial (BankCaculateView), which pauses the game until closeFullAd
			case SALE_MODE.SELL_LANRIVIK:
				break;
			default:
				return;
		}
		
		AdMobObserver.showFullAd(Constants.ADMOB_INTERSTITIAL_ID, Constants.ADMOB_TEST_DEVICE, gameObject.name);
	}
	
	/// <summary>
	/// Shown only in the two listed sale modes when nothing is purchased; the position is set
	/// before the banner, and the ad unit depends on the user flag.
	/// </summary>
	public void admobWithMid(int x, int y) {
		switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.GOOGLE_PLAY:
			case SALE_MODE.GOOGLE_PLAY_SWD:
				break;
			default:
				return;
		}
		if (GPStore.isPurchased()) return;
		
		Debug.Log ("admobWithMid --------");
		
		AdMobObserver.setAdPos (x, y);
		if (MyLanrivik.IS_LANRIVIK_USER()) {
			AdMobObserver.showBanner (Constants.ADMOB_MID_ID_LANRIVIK, Constants.ADMOB_TEST_DEVICE, gameObject.name, "MR", "pp");
		} else {
			AdMobObserver.showBanner (Constants.ADMOB_MID_ID, Constants.ADMOB_TEST_DEVICE, gameObject.name, "MR", "pp");
		}
	}
    
	/// <summary>
	/// Also skipped for flagged users, and the anchor string is passed through unchanged.
	/// </summary>
	public void admobWithSmart(string anchor) {
		switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.GOOGLE_PLAY:
			case SALE_MODE.GOOGLE_PLAY_SWD:
				break;
			default:
				return;
		}
		if (GPStore.isPurchased()) return;
		if (MyLanrivik.IS_LANRIVIK_USER()) return;
		
		Debug.Log ("admobWithSmart " + anchor);
		AdMobObserver.showBanner(Constants.ADMOB_SMART_ID, Constants.ADMOB_TEST_DEVICE, gameObject.name, "SB", anchor);
	}
	
	/// <summary>
	/// The parameterless overload uses anchor "tc".
	/// </summary>
	public void admobWithSmall() {
		admobWithSmall ("tc");
	}
	public void admobWithSmall(string anchor) {
		switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.GOOGLE_PLAY:
			case SALE_MODE.GOOGLE_PLAY_SWD:
				break;
			default:
				return;
		}
		if (GPStore.isPurchased()) return;
		if (MyLanrivik.IS_LANRIVIK_USER()) return;
		
		AdMobObserver.showBanner(Constants.ADMOB_ID, Constants.ADMOB_TEST_DEVICE, gameObject.name, "SmallB", anchor);
	}
	
	public void requestNetworkTime() {
		SystemObserver.getNetworkTime(gameObject.name);
	}
	
	public void getNetworkTime(string timeStr) {
		Globals.mylog ("get network time = " + timeStr);
		// The reply must be a plain integer string, since Int64.Parse throws on anything else.
		GiftView.networkTime = Int64.Parse(timeStr);
	}
	
	public void getLocale(string locale) {
		Globals.mylog ("get getLocale = " + locale);
		GameData.locale = locale;
	}
	
	public void getRootResult(string result) {
		// Only the exact string "1" marks the device as rooted; any other reply clears the flag.
		GameData.rootDevice = result.Equals("1");
	}
	
	public void getJSADWAYRewardResult(string result) {
		
	}
	
	//-------------------------------------------------------------------------------
	public void TapjoyCurrencyEarned(string points) {
	}
	
	public void initMetaps() {
	}
	
	public void initJsAdway() {
		if (Application.platform != RuntimePlatform.OSXEditor) {
			Debug.Log ("do call initJsAdway");
			AppDriver.Android.AppDriverTracker.setup (Constants.JSADWAY_ID, Constants.JSADWAY_SITEKEY);
		}
	}
	
	public void initTapjoy() {
		if (Application.platform != RuntimePlatform.OSXEditor) {
			// Initialising Tapjoy in the MainActivity::OnCreate() method.
		}
	}
	
	public void wakeupMetaps() {
		if (Application.platform != RuntimePlatform.OSXEditor) {
			wakeupTapjoy ();
		}
	}
	
	/// <summary>
	/// When logged in, a SID that is not up/downloadable stops here with a dialog whose text
	/// depends on loginSuccess. Without login it connects anyway, and the user id is "AndroidGP_"
	/// plus the current sid.
	/// </summary>
	public void wakeupTapjoy() {
		if (Application.platform != RuntimePlatform.OSXEditor) {
			if (MySettings.IS_LOGIN()) {
				if (LoginData.loginSuccess && ! LoginData.SIDUpDownloadable) {
					BasicView.showDialog (REQUEST_API.getString("please_loginfb"));
					return;
				}
				if (! LoginData.SIDUpDownloadable) {
					BasicView.showDialog (REQUEST_API.getString("please_login"));
					return;
				}
				
				initTapjoy ();
			}
			
			TapjoyPlugin.RequestTapjoyConnect (Constants.TapJoy_APPID, Constants.TapJoy_SECRETKEY);
			TapjoyPlugin.SetUserID ("AndroidGP_" + LoginData.mysid);
			TapjoyPlugin.ShowOffers ();
		}
	}
	
	public void awakeJSAdway() {
		if (Application.platform != RuntimePlatform.OSXEditor) {
			Debug.Log("awakeJSAdway");
			AppDriver.Android.AppDriverTracker.openOfferWall (Constants.JSADWAY_MEDIAID, LoginData.mysid);
		}
	}

	/// <summary>
	/// The locale is requested only when logged in, while the root check always runs. FB.Init is
	/// skipped in the macOS editor and precedes the other SDK setups.
	/// </summary>
	public void wakeupAd() {
		if (MySettings.IS_LOGIN()) {
			SystemObserver.getLocale (gameObject.name);
		}
		SystemObserver.isRootedDevice (gameObject.name);
		
		//------------------
		//* FB.Init() must be called first  */
		if (Application.platform != RuntimePlatform.OSXEditor) {
			FB.Init(FBOnInitComplete,null,null);
		}
		
		//------------------
		initTapjoy ();
		
		//------------------
		initJsAdway ();
	}
	
	//--------------------------------------------------------
	public void facebook_login(bool login) {
		//* Login or logout, depending on state */
		if (login) {
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
			if (FB.IsLoggedIn) {
				Globals.delegates().loginResult (FB.UserId, "FB");
			} else {
				FB.Login("email,publish_actions", FBLoginCallback);
			}
		} else if (FB.IsLoggedIn) {
			FB.Logout();
		}
	}
	
	private void FBOnInitComplete() {
		Globals.mylog ("FB.Init completed");
	}
	
	/// <summary>
	/// The reported id stays null unless Facebook is enabled and a session exists, so a failed
	/// login still reports null with the "FB" tag. It is reported only when Globals exists and a
	/// login check is pending.
	/// </summary>
	private void FBLoginCallback(FBResult result) {
		if (result.Error == null) {
			Globals.mylog ("FB.FBLoginCallback result:" + result.Text);
		} else {
			Globals.mylog ("FB.FBLoginCallback error:" + result.Error);
		}
		string xsid = LoginData.mysaid;
		
		string pp = null;
		if (LoginData.facebookEnable() && FB.IsLoggedIn) {
			pp = FB.UserId;
		}
		if (Globals.delegates() != null && LoginData.loginToolChecking) {
			updateFBPic ();
			Globals.delegates().loginResult (pp, "FB");
		}
	}
	
	public void updateFBPic() {
		StopCoroutine("getFBPic"); // 確保stop再start
		StartCoroutine(getFBPic());
	}
	
	/// <summary>
	/// Fetches the Graph API profile picture with the access token, waits for the download, then
	/// stores its texture on LoginData.
	/// </summary>
	IEnumerator getFBPic() {
		// 個人頭像
		if (FB.IsLoggedIn) {
			string url = "https://graph.facebook.com/" + FB.UserId + "/picture";
			url = url + "?access_token=" + FB.AccessToken;
			WWW www = new WWW(url);
			yield return www;
			LoginData.fbPic = www.texture;
		}
		yield return null;
	}
	//-----------------------
	
	//-------------------
	public void getSinaWeiboResult(string resultCode)
	{
		// int.Parse throws on non-numeric replies; the parsed code is always stored, and only 1
		// opens the view.
		int r = int.Parse(resultCode);
		WeiboView.login_state = r;
		if (r == 1)
		{
			WeiboView.create(WEIBO_ID.WEIBO_SINA);
		}
	}
	
	public void getQQWeiboResult(string resultCode)
	{
		int r = int.Parse(resultCode);
		WeiboView.login_state = r;
		if (r == 1)
		{
			WeiboView.create(WEIBO_ID.WEIBO_QQ);
		}
	}
	
	//---------------------
	public void goInApp(int itemid) {
		Globals.mylog("goInApp " + itemid);
		
		switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.TW_GOOGLE:
			case SALE_MODE.TW_SAMSUNG:
				getBuyResult("1," + itemid);
				break;
			default:
				AdBinding.SetCallBackHandler(gameObject.name);
				
				switch (MySettings.APP_SALE_MODE) {
				case SALE_MODE.TW_GOOGLE:
				case SALE_MODE.TW_SAMSUNG:
					break;
				case SALE_MODE.STORE_WO:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "PAL"	, "WO"
					});
					break;
				case SALE_MODE.STORE_CM91_3G:
					if (CMStore.telUser == "CM") {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "PAL"	, "MM"
						});
					} else {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "PAL"	, "360"
						});
					}
					break;
				case SALE_MODE.STORE_CM91_2G:
					if (CMStore.telUser == "CM") {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "PAL"	, "91MM"
						});
					} else {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "PAL"	, "91"
						});
					}
					break;
				case SALE_MODE.STORE_MIGAMECENTER:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "PAL"	, "MI"
					});
					break;
				case SALE_MODE.STORE_MMEDIA:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "PAL"	, "MM"
					});
					break;
				case SALE_MODE.STORE_CM:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "PAL"	, "CM"
					});
					break;
				case SALE_MODE.STORE_CT:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "PAL"	, "CT"
					});
					break;
				case SALE_MODE.STORE_SWD_DUOKU:
					if (CMStore.telUser == "CM" && itemid <= 14) {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "SWD"	, "CM"
						});
					} else {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "SWD"	, "DK"
						});
					}
					break;
				case SALE_MODE.STORE_SWD_CM360:
					if (CMStore.telUser == "CM" && itemid <= 14) {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "SWD"	, "CM"
						});
					} else {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "SWD"	, "360"
						});
					}
					break;
				case SALE_MODE.STORE_SWD_CM91:
					if (CMStore.telUser == "CM") {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "SWD"	, "CM"
						});
					} else {
						AdBinding.connectBilling(new string[] {
							"" + itemid	, "SWD"	, "91"
						});
					}
					break;
				case SALE_MODE.STORE_SWD_MI:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "SWD"	, "MI"
					});
					break;
				case SALE_MODE.STORE_SWD_TW:
					AdBinding.connectBilling(new string[] {
						"" + itemid	, "SWD"	, "CM"
					});
					break;
				}
				break;
		}
	}
	
	/// <summary>
	/// Expects "status,itemid[,code]", e.g. "1,7" gives status 1, item 7 and an empty code; a reply
	/// without a comma throws on r[1]. Only statuses 1 and 2 grant the item through the store of
	/// the current sale mode.
	/// </summary>
	public void getBuyResult(string resultCode)
	{
		string[] r = resultCode.Split(',');
		int iR = int.Parse(r[0]);
		int itemid = int.Parse(r[1]);
		string codeName = string.Empty + (r.Length > 2 ? r[2] : string.Empty);
		Globals.mylog("getBuyResult " + resultCode);
		
		if (iR == 1 || iR == 2) {
			switch (MySettings.APP_SALE_MODE) {
				case SALE_MODE.STORE_WO:
					WoStore.purchaseItem((WO_ITEM_INDEX)itemid);
					break;
				case SALE_MODE.STORE_CM91_2G:
				case SALE_MODE.STORE_CM91_3G:
				case SALE_MODE.STORE_MIGAMECENTER:
				case SALE_MODE.STORE_CM:
				case SALE_MODE.STORE_MMEDIA:
				case SALE_MODE.STORE_CT:
					CMStore.purchaseItem((CM_ITEM_INDEX)itemid);
					break;
				case SALE_MODE.TW_GOOGLE:
				case SALE_MODE.TW_SAMSUNG:
					CMJPStore.purchaseItem ((CMJP_ITEM_INDEX)itemid);
					break;
				case SALE_MODE.STORE_SWD_DUOKU:
					SWD_CMDuokuStore.purchaseItem ((SWD_CMDK_ITEM_INDEX)itemid);
					break;
				case SALE_MODE.STORE_SWD_CM360:
					SWD_CM360Store.purchaseItem ((SWD_CM360_ITEM_INDEX)itemid);
					break;
				case SALE_MODE.STORE_SWD_CM91:
				case SALE_MODE.STORE_SWD_MI:
				case SALE_MODE.STORE_SWD_TW:
					SWD_CMStore.purchaseItem ((SWD_CM_ITEM_INDEX)itemid);
					break;
				default:
					break;
			}
		}
	}

	public void getBuyResultWo(string resultCode)
	{
		string[] r = resultCode.Split(',');
		int iR = int.Parse(r[0]);
		// Only status 1 is forwarded, so status 2 is dropped in this path.
		if (iR == 1) {
			getBuyResult(resultCode);
		}
	}
	
	public void getLoginMi(string resultCode)
	{
		Globals.mylog ("Login:" + resultCode);
		SWD_CM360Store.LoginStore = resultCode == "1";
	}
	
	//---------------------
	// 遊戲各自的check參數結果
	public void IsMusicEnabled(string result) {
		int soundResult = int.Parse(result);
		Globals.mylog ("IsMusicEnabled =" + soundResult);
		if(soundResult == 1) {
			shareDelegate.gamedata._isSound = true;
		} else {
			shareDelegate.gamedata._isSound = false;
		}
		BasicView.isSound = shareDelegate.gamedata._isSound;
		PlayerPrefsX.SetBool("isSound", shareDelegate.gamedata._isSound);
		
		if(shareDelegate.gamedata._isSound) {
			shareDelegate.gamedata.volMusic = PlayerPrefs.GetFloat("volMusic");
			shareDelegate.gamedata.volSound = PlayerPrefs.GetFloat("volSound");
			BasicView.musicVol = shareDelegate.gamedata.volMusic;
			BasicView.soundVol = shareDelegate.gamedata.volSound;
			BasicView.soundSetting();
		} else {
			shareDelegate.mute();
		}

		if(MySettings.IS_ASSETBUNDLE_MODE() && !LoadingView.loadedAssets) {
			LoadingView.create();
		} else {
			shareDelegate.setState(STATE_ID.MENU);
			shareDelegate.playBgSound();
		}
	}
	
	public void getExitGameResult(string resultCode)
	{
		int r = int.Parse(resultCode);
	}
	
	//----------
	public void getCarrierResult(string resultCode)
	{
		// The stored carrier string is compared with "CM" in goInApp to pick a billing channel.
		CMStore.telUser = resultCode;
	}
	
	public void getSWDSettingResult(string resultCode)
	{
		string[] w = resultCode.Split(',');
		foreach (string set in w) {
			string[] kv = set.Split('=');
			if (kv.Length < 2) continue;
		}
		GameData.loadOwnedChars();
	}
	
	public List<string> loadTextfile(string filename) {
		return loadTextfile (filename, null, "\n");
	}
	public List<string> loadTextfile(string filename, string[] replaces, string separator) {
		//languages with diffirent	
		string pathDir = "zh-Hant-TW.lproj/";
		switch (gamedata.language) {
			case LANGUAGE.TRADITIONAL:
	            pathDir = "zh-Hant-TW.lproj/";
				break;
			case LANGUAGE.ENGLISH:
				pathDir = "en.lproj/";
				break;
			case LANGUAGE.SIMPLIFIED:
				pathDir = "zh-Hans-CN.lproj/";
				break;
			case LANGUAGE.JAPANESE:
				pathDir = "ja.lproj/";
				break;
			default:
				break;
		}
	
	    List<string> dataList= new List<string>();	 
		TextAsset dataText = Resources.Load("text/" + pathDir + filename) as TextAsset;
		if (dataText == null) {
			dataText = Resources.Load("text/" + filename) as TextAsset;
		    if (dataText == null) { 
				SYSTEM_MSG.mylog ("filename " + filename + " is null");
				return null;
			}
		}
		string[] dataArrA = dataText.text.Split(new string[] { separator }, StringSplitOptions.None); 
		foreach (string _dataStr in dataArrA) {
			dataList.Add(_dataStr);
		}
		return dataList;
	}
	
	public void loadSysString() {
		SYSTEM_MSG.loadFromFile();
	}
	
	public void loadGameCharString() {
		CHARS_MSG.loadFromIDs (gamedata.playTurnIds);
	}
	
    
    //-----------------
    public void loadLandNameData() {  
        // Indexed by (int)gamedata.level, so the level must be 0 to 21; loadPriceData holds the
        // same list in the same order, and the two must match.
        string[] maps = {
            "Taiwan", "China", "Mini", "America", "Star", 
            "Hongkong", "Japan", "Netherlands", "Sydney", "pal", 
            "Korea", "swd", "pal5il", "pal5ss", "Dinosaur", 
            "AmusementPark", "OAHU", "southpole", "paris", "london", 
            "water", "treasure"};
        MAPS_INFO.loadFromMapID(maps[(int)gamedata.level]);
        return ;
    }
	
	public void loadPriceData() {
        string[] maps = {
            "Taiwan", "China", "Mini", "America", "Star", 
            "Hongkong", "Japan", "Netherlands", "Sydney", "pal", 
            "Korea", "swd", "pal5il", "pal5ss", "Dinosaur", 
            "AmusementPark", "OAHU", "southpole", "paris", "london", 
            "water", "treasure"};
        MAPS_INFO.loadAllFromMapID(maps[(int)gamedata.level]);
        return ;
    }
	
	//-----------------
	private static void ListEditorShaders (){
		List<Shader> usedShaders = new List<Shader>(); //Make a collection to hold them all
		
		Material[] materials = Resources.FindObjectsOfTypeAll<Material>(); //Grab all the materials in the project
		
		foreach(Material mat in materials){ //Go through each material individually
			if(!usedShaders.Contains(mat.shader) && mat.shader.name.IndexOf("Hidden/") != 0){ //If we haven't found this shader already and it isn't an internal editor shader
				usedShaders.Add(mat.shader); //Store the shader
			}
		}
		
		foreach(Shader theShader in usedShaders){ //Now go through and print their names
			Debug.Log("ListEditorShaders ------------------------------shader name = " + theShader.name); 
		}
	}
	
	/// <summary>
	/// Only write-external-storage is requested; a denial quits the application, while a grant is
	/// just logged.
	/// </summary>
	public void RequestPermission() {
		AndroidPermissionsManager.RequestPermission (new string[] {
			"android.permission.WRITE_EXTERNAL_STORAGE"
		}, new AndroidPermissionCallback (
			grantedPermission => {
				Debug.Log ("RequestPermission -- grantedPermission");
			}, 
			deniedPermission => {
				Debug.Log ("RequestPermission -- deniedPermission");
				Application.Quit();
			}));
	}
}
