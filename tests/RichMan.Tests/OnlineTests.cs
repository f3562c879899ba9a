using System;
using System.Collections;
using UnityEngine;
using Xunit;

// The online half: the login channel BASIC against the game server's stand-in on loopback,
// each job with the server running, then stopped (its no-network path).
public class OnlineTests : IDisposable {
	/// <summary>
	/// xunit builds a new instance of this class for every test, so each test gets its own server
	/// on a free URL, and the constructor and Dispose run around it.
	/// </summary>
	readonly GameServer server = new GameServer(GameServer.FreeUrl());
	/// <summary>
	/// The game's own message for an unreachable server, taken from its table so the assertions
	/// follow its wording.
	/// </summary>
	static string NoNetwork { get { return SYSTEM_MSG.msgType(5, 1); } }

	public OnlineTests() {
		// Set before any scene is built, so the game the test starts talks to this instance's
		// server.
		Environment.SetEnvironmentVariable("RICHMAN_SERVER", server.Url);
		NewProcess();
	}

	public void Dispose() {
		server.Dispose();
		// Cleared after the server is gone, so a later test class does not start against a dead
		// URL.
		Environment.SetEnvironmentVariable("RICHMAN_SERVER", null);
		// Leaves no login state or bundle list behind for the next test.
		NewProcess();
	}

	// The game's statics as a new process has them (the engine's Reset keeps them).
	static void NewProcess() {
		// Without these resets a test would inherit the previous test's bundles, versions, session
		// id and event counts.
		LoadingView.loadedAssets = false;
		BasicView.assetbundles.Clear();
		// Both tables are set to null in one chained assignment.
		Globals.versions_table = Globals.shoplist = null;
		Globals.suitlist = null;
		LoginData.SIDUpDownloadable = false;
		LoginData.mysid = "";
		Activity.gameActivityList = new Hashtable();
		Activity.collect_valid = 0;
	}

	static bool Shown(string kind, string name) { return Scene.Find(kind, name) != null; }
	/// <summary>
	/// Looks only at the last frame's labels, and matches any label that contains the text, so
	/// Said("10") also matches a longer number.
	/// </summary>
	static bool Said(string text) { return Engine.LastFrame.Exists(d => d.Kind == "label" && d.Name.Contains(text)); }
	/// <summary>
	/// A missing key reads as 0, so an item never stored counts as none owned.
	/// </summary>
	static int Owned(string key) { return EncryptedPlayerPrefs.GetInt(key, 0); }

	// A new player: no short-cut, the device login, the bundles downloaded, at the menu.
	static void LogIn() {
		Scene.Start(MySettings.SALE_MODE.BASIC);
		Assert.True(Scene.Until(() => Said(REQUEST_API.getString("add_short_cut")), 5));
		Scene.Press("board_btn_2");
		Scene.Press("options_w1_btn5");
		Assert.True(Scene.Until(() => Said(REQUEST_API.getString("update_source")), 5));
		Scene.Press("board_btn_1");
		// Each timeout counts simulated seconds at 30 frames a second, not wall time.
		Assert.True(Scene.Until(() => Shown("button", "menu_btn_gift"), 10));
	}

	static void NewGame() {
		Scene.Press("menu_btn_play");
		Scene.Press("menu_play");
		Engine.Run(1.5f);
		Scene.Press("menu_next");
		Engine.Run(1.5f);
		Scene.Press("menu_next");
		Assert.True(Scene.Until(() => Shown("button", "dice_board"), 90));
	}

	[Fact]
	public void ANewPlayerLogsInWithTheDeviceWhenFacebookSaysNoAndGetsTheBundles() {
		Scene.Start(MySettings.SALE_MODE.BASIC);
		Assert.True(Scene.Until(() => Shown("button", "board_btn_2"), 5));
		Scene.Press("board_btn_2");
		// The first press only brings up the notice. The tap closes it, and the second press
		// reaches the sign-in.
		Scene.Press("options_w1_btn2");	// Facebook: first its notice, then the sign-in, which says no
		Engine.Tap(480, 384);
		Engine.Run(1);
		Scene.Press("options_w1_btn2");
		Assert.True(Scene.Until(() => Shown("button", "options_w1_btn5"), 5));
		// Facebook refused, so no session id exists until the device login below.
		Assert.False(LoginData.SIDUpDownloadable);
		Scene.Press("options_w1_btn5");
		Assert.True(Scene.Until(() => Shown("button", "board_btn_1"), 5));
		Assert.True(LoginData.SIDUpDownloadable);
		Scene.Press("board_btn_1");
		Assert.True(Scene.Until(() => Shown("button", "menu_btn_record"), 10));
		// Every downloaded bundle must have its CRC entry, stored as "3.4&" followed by that
		// bundle's entry in versions_table.
		foreach (string bundle in LoadingView.downloadFilenames())
			Assert.Equal("3.4&" + Globals.versions_table[bundle], EncryptedPlayerPrefs.GetString("CRC_" + bundle));
		Assert.Empty(Scene.Exceptions);
	}

	// The account on a new device (a new prefs file): the player picks the server's record, which applies.
	[Fact]
	public void ANewDeviceChoosesTheAccountsRecordFromTheServer() {
		LogIn();
		Scene.Press("menu_btn_gift");
		Scene.Press("btnok_p");	// 100 coins, in the account's record
		int coins = Owned("ownedCoin");
		// Scene.Start deletes the prefs file, so the game comes up as a new device. Only the
		// server still has the coins.
		NewProcess();
		Scene.Start(MySettings.SALE_MODE.BASIC);
		Assert.True(Scene.Until(() => Shown("button", "board_btn_2"), 5));
		Scene.Press("board_btn_2");
		Scene.Press("options_w1_btn5");
		Assert.True(Scene.Until(() => Shown("button", "record_btn1"), 5));
		// The server's record is offered with the coin count it holds.
		Assert.True(Said("" + coins));
		Drawn server = Engine.LastFrame.Find(d => d.Name == "record_btn1");
		Engine.Tap(server.Rect.center.x, server.Rect.center.y);
		Assert.True(Scene.Until(() => Said(REQUEST_API.getString("update_source")), 5));
		Assert.Equal(coins, Owned("ownedCoin"));
		Assert.Empty(Scene.Exceptions);
	}

	// A channel with bundles and no login: the server asked first; stopped, the loading screen says so and retries.
	[Fact]
	public void ABundleChannelAsksTheServerAndRetriesWhenItIsStopped() {
		// Stopped before the scene starts, so the very first request fails.
		server.Stop();
		Scene.Start(MySettings.SALE_MODE.CN360HPP20);
		Assert.True(Scene.Until(() => Said(NoNetwork), 5));
		server.Start();
		Scene.Press("board_btn_1");
		// Both conditions together show that the retry got through and that the frame is not left
		// over from before.
		Assert.True(Scene.Until(() => Said(REQUEST_API.getString("update_source")) && !Said(NoNetwork), 5));
		Scene.Press("board_btn_1");
		Assert.True(Scene.Until(() => Shown("button", "menu_btn_play"), 10));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheGiftListShowsTheServersGiftsAndAClaimCountsOnce() {
		LogIn();
		int coins = Owned("ownedCoin");
		Scene.Press("menu_btn_gift");
		Assert.True(Said("Welcome gift") && Said("Coin gift"));
		Scene.Press("btnok_p");	// the last: 100 coins
		Assert.Equal(coins + 100, Owned("ownedCoin"));
		Scene.Press("achievements_x");
		Scene.Press("menu_btn_gift");
		// The claimed coin gift is gone from the list, and the two unclaimed entries remain.
		Assert.Equal(2, Engine.LastFrame.FindAll(d => d.Name == "btnok_p").Count);	// the dice tool and the welcome gift
		// G2 is asked for straight from the server, not from the list. The coin count must not
		// move.
		Globals.delegates().requestGetGift(new Hashtable { { "GiftID", "G2" } });
		Engine.Run(0.5f);
		Assert.Equal(coins + 100, Owned("ownedCoin"));
		// Stopped only after the claims, so that reopening the list goes through the no-network
		// path.
		server.Stop();
		Scene.Press("achievements_x");
		Scene.Press("menu_btn_gift");
		Assert.True(Said(NoNetwork));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheNoticesShowTheServersListAndTheDailyGiftOnceADay() {
		LogIn();
		int coins = Owned("ownedCoin");
		Scene.Press("menu_btn_notice");
		Assert.True(Said("Server news") && Said("Daily login gift"));
		// The daily gift pays at once. isGiftAvailable then stays false for the rest of the day.
		Scene.Press("btnok_m");	// the last: the daily gift, day 1's 100 coins
		Assert.True(Shown("button", "loginPrize_btn1"));
		Assert.Equal(coins + 100, Owned("ownedCoin"));
		Assert.False(GiftView.isGiftAvailable());
		// Opening the daily gift again on the same day must neither show the prize nor pay.
		Scene.Press("loginPrize_btn1");
		Scene.Press("btnok_m");
		Assert.False(Shown("button", "loginPrize_btn1"));
		Assert.Equal(coins + 100, Owned("ownedCoin"));
		server.Stop();
		// Two screens are open, the notices and the screen on top of them. Each needs its own
		// close.
		Scene.Press("achievements_x");
		Scene.Press("achievements_x");
		Scene.Press("menu_btn_notice");
		Assert.True(Said(NoNetwork));
		Assert.Empty(Scene.Exceptions);
	}

	// The web help (no exit button on a device) is left with the back key, back to the menu.
	[Fact]
	public void TheWebHelpIsLeftWithTheBackKey() {
		LogIn();
		Scene.Press("menu_btn_help");
		Assert.EndsWith("help_en.htm", WebMediator.Page);
		// The first back key leaves only the web page. The second, on the menu, quits.
		Engine.Key(KeyCode.Escape);
		Assert.False(Engine.QuitRequested);
		Engine.Key(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TheMenusDailyButtonAsksTheServerAndGivesDayOne() {
		LogIn();
		int coins = Owned("ownedCoin");
		Scene.Press("menu_btn_daily");
		Assert.True(Shown("button", "loginPrize_btn1"));
		Assert.Equal(coins + 100, Owned("ownedCoin"));
		Assert.Empty(Scene.Exceptions);
	}

	// A new game asks whether the event runs; on a generate day (the 8th) the new day's check puts NPC 807 on the board.
	[Fact]
	public void ANewGameAsksForTheCollectionEventAndNpc807ComesOnItsDay() {
		LogIn();
		NewGame();
		// Day 8 is set directly and the check is called by hand, instead of playing eight days.
		RootViewController.shareDelegate.gamedata.roundCount = 8;
		ViewPlay.delegates.checkGameActivityNPC();
		Assert.Single(ViewPlay.imgBG.getNPCs((int)Constants.NPCID.NPC_ID_COLLECT));
		Assert.Empty(Scene.Exceptions);
	}

	// NPC 807 met as the walk meets it (NPC.work); then the menu's event screen.
	[Fact]
	public void TheCollectionEventCountsNpc807AndGivesItsGiftOnce() {
		LogIn();
		NewGame();
		// work() is called directly, as the walk would call it on meeting the NPC. One meeting
		// counts 10.
		NPC.newNPC((int)Constants.NPCID.NPC_ID_COLLECT).work();
		Assert.True(Scene.Until(() => Activity.collected == 10, 2));
		Scene.Press("info_system");
		Scene.Press("system_backmenu");
		Scene.Press("menu_btn_event");
		Assert.True(Said("10"));
		int tokens = Owned("ownedToken");
		// With the server stopped, the first claim must fail and pay nothing. The OK button clears
		// the message before the retry.
		server.Stop();
		Scene.Press("event_btn_get");
		Assert.True(Said(NoNetwork));
		server.Start();
		Engine.Tap(Scene.Find("image", "ok").Rect.center.x, Scene.Find("image", "ok").Rect.center.y);
		Scene.Press("event_btn_get");
		// 10 goods give 5 ingots.
		Assert.True(Shown("image", "event_newyear_2c"));	// GIFT-7, at 10 goods: 5 ingots
		Assert.Equal(tokens + 5, Owned("ownedToken"));
		Scene.Press("event_btn_ok");
		// With the get button gone, the gift cannot be claimed twice.
		Assert.False(Engine.LastFrame.Exists(d => d.Name == "event_btn_get" && d.Kind == "button"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void ASavedGameUploadedIsDownloadedBack() {
		LogIn();
		NewGame();
		Scene.Press("info_system");
		Scene.Press("system_save");
		Drawn slot = Engine.LastFrame.Find(d => d.Kind == "button" && d.Name == "load_1");
		Engine.Tap(slot.Rect.center.x, slot.Rect.center.y);
		Engine.Run(1);
		// Read before the upload so the download can be compared with it.
		string saved = PlayerPrefs.GetString("saveGameId[1]");
		Scene.Press("load_btn_1");	// the save screen stays: upload
		// Removed so that only the download can bring it back.
		PlayerPrefs.DeleteKey("saveGameId[1]");
		// Two transfers within a minute are refused. The clock is set back two minutes and a frame
		// is run, so that the download can follow the upload straight away.
		LoginData.lastUploadDateTime = DateTime.Now.AddMinutes(-2);	// a minute must pass between two transfers
		Engine.Frame();
		Scene.Press("load_btn_2");	// download (on blank art it lies under load_btn_1)
		Assert.Equal(saved, PlayerPrefs.GetString("saveGameId[1]"));
		server.Stop();
		Engine.Frame();
		Scene.Press("load_btn_1");
		Assert.True(Said(NoNetwork));
		Assert.Empty(Scene.Exceptions);
	}

	// A fate card sends the logged-in human to jail: no video is offered (the ad service has none), the penalty applies.
	[Fact]
	public void AnAdVideoOfferAnswersNo() {
		LogIn();
		NewGame();
		Char human = ViewPlay.delegates.getCurrChar();
		// A buffered destiny event that sends the human to jail for 3. goOnBufferEvent runs it as
		// the game loop would.
		ViewPlay.delegates.tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(human._id, "toCharId", "jail=3", "event_id", "destiny", "event")));
		ViewPlay.delegates.goOnBufferEvent();
		Assert.Equal(3, human.stateCount[(int)STATE.JAIL]);
		Assert.Empty(Scene.Exceptions);
	}

	// The server sells John Joe's Christmas suit (SC-B-0, 30 ingots): SelectView's suit button opens its page, the server
	// keeps the purchase, and the suit then cycles on the character. (The ingots are set here: a purchase for them is the job.)
	[Fact]
	public void TheServersSuitIsBoughtForIngotsFromSelectViewAndThenCycles() {
		LogIn();
		Scene.Press("menu_btn_play");
		Scene.Press("menu_play");
		Engine.Run(1.5f);
		Scene.Press("menu_next");
		Engine.Run(1.5f);
		Assert.Null(Scene.Find("image", "options_replace"));	// John Joe has one suit yet
		Scene.Press("options1_buyxmax");
		// The count is set one ingot under the 30-ingot price. loadOwnedToken reloads GameData's
		// cached count from prefs; without it the store would still see the old count.
		EncryptedPlayerPrefs.SetInt("ownedToken", 29);
		GameData.loadOwnedToken();
		Scene.Press("store_buy");
		Assert.True(Said(SYSTEM_MSG.msgType(5, 3)));
		Drawn ok = Scene.Find("image", "ok");
		Engine.Tap(ok.Rect.center.x, ok.Rect.center.y);
		Engine.Run(0.5f);
		// Exactly the price, so the purchase must leave 0.
		EncryptedPlayerPrefs.SetInt("ownedToken", 30);
		GameData.loadOwnedToken();
		Scene.Press("store_buy");
		Assert.True(Scene.Until(() => Owned("ownedSuitB-0") == 1, 5));
		Assert.Equal(0, GameData.ownedToken);
		Assert.Null(Scene.Find("button", "store_buy"));
		Scene.Press("exit");
		Scene.Press("menu_back");
		Engine.Run(1.5f);
		Scene.Press("menu_next");
		Engine.Run(1.5f);
		// The swap button appears only once a second suit is owned.
		Drawn swap = Scene.Find("image", "options_replace");
		Engine.Tap(swap.Rect.center.x, swap.Rect.center.y);
		Engine.Run(0.5f);
		Assert.Equal((int)SUIT_ID._SUIT_XMS_, GameData.char_suit_id(0));
		Assert.NotNull(Scene.Find("button", "options_w2_btn2_2_xmas"));
		Assert.Empty(Scene.Exceptions);
	}

	// The store's offer wall: the stand-in for a logged-in player; after a login that failed (the server stopped), its check.
	[Fact]
	public void TheStoresOfferWallAsksALoggedOutPlayerToLogIn() {
		LogIn();
		Scene.Press("menu_btn_play");
		Scene.Press("menu_store");
		Scene.Press("store_free");
		Assert.False(Said(REQUEST_API.getString("please_login")));
		Scene.Press("exit");
		Scene.Press("menu_back");
		// The login fails with the server stopped, and the failure marks the player as logged out.
		// The offer wall then asks for a login.
		server.Stop();
		Scene.Press("menu_btn_record");
		Scene.Press("options_w1_btn1");
		Assert.True(Scene.Until(() => Said(NoNetwork), 2));
		Engine.Tap(Scene.Find("image", "ok").Rect.center.x, Scene.Find("image", "ok").Rect.center.y);
		Scene.Press("menu_btn_play");
		Scene.Press("menu_store");
		Scene.Press("store_free");
		Assert.True(Said(REQUEST_API.getString("please_login")));
		Assert.Empty(Scene.Exceptions);
	}

	// The mailbox's dice tool (listed first), used on the HUD: the die comes up odd.
	[Fact]
	public void TheMailboxsDiceToolIsUsedOnTheHud() {
		LogIn();
		Scene.Press("menu_btn_gift");
		// List.Find returns the first match. The dice tool is listed first, while Scene.Find would
		// return the last.
		Drawn dice = Engine.LastFrame.Find(d => d.Kind == "button" && d.Name == "btnok_p");
		Engine.Tap(dice.Rect.center.x, dice.Rect.center.y);
		Assert.True(Scene.Until(() => Owned("ownedTool-DO") == 1, 2));
		Scene.Press("achievements_x");
		NewGame();
		Scene.Press("dice_odd_1");
		Assert.True(Scene.Until(() => RootViewController.shareDelegate.gamedata.steps > 0, 3));
		// The odd-dice tool must give an odd number of steps, and it is used up.
		Assert.Equal(1, RootViewController.shareDelegate.gamedata.steps % 2);
		Assert.Equal(0, Owned("ownedTool-DO"));
		Assert.Empty(Scene.Exceptions);
	}

	// The odd dice tool asks Globals in every channel: the plain one too.
	[Fact]
	public void AnOwnedDiceToolWorksInThePlainChannel() {
		// The normal channel with no login. The tool comes only from prefs.
		Scene.NewGame();
		EncryptedPlayerPrefs.SetInt("ownedTool-DO", 1);
		GameData.loadOwnedTools();
		Engine.Run(0.5f);
		Scene.Press("dice_odd_1");
		Assert.Equal(0, Owned("ownedTool-DO"));
		Assert.Empty(Scene.Exceptions);
	}
}
