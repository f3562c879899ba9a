/*
 * Walks the main menu's side screens through the simulated engine. Each test starts the app with
 * Scene.Start and reaches a screen by pressing named buttons, by tapping fixed screen points, or
 * by tapping unnamed buttons chosen by their order in Engine.LastFrame. It then checks the
 * GameData, PlayerPrefs or drawn items that result, and most tests go back to the menu. Tap
 * presses a drawn item's centre and then runs half a second, so the screen's reaction is drawn
 * before the next search. Persistence is checked by calling Scene.Restart and reading the values
 * again. Every test ends with Scene.Exceptions empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The main menu's other screens: settings, help, the collection book, achievements, customer service.
public class MenuScreensTests {
	static void Tap(Drawn d) {
		Engine.Tap(d.Rect.center.x, d.Rect.center.y);
		Engine.Run(0.5f);
	}

	/// <summary>
	/// Callers take these buttons by index, so each index depends on the order in which that screen
	/// draws them.
	/// </summary>
	static List<Drawn> Unnamed() {
		return Engine.LastFrame.FindAll(d => d.Kind == "button" && d.Name == "");
	}

	[Fact]
	public void SettingsChangedAreKeptAfterARestart() {
		Scene.Start();
		Scene.Press("menu_btn_option");
		Engine.Tap(577, 242); Engine.Run(0.5f);		// music "-", left of its bar: 0.6 -> 0.5
		Engine.Tap(647.5f, 382); Engine.Run(0.5f);	// the sound bar a quarter along
		Engine.Tap(250, 240); Engine.Run(0.5f);		// the track's name: the next track after 11 is 0, "Random"
		Engine.Tap(804, 524); Engine.Run(0.5f);		// walk speed "+", right of its bar: faster
		Assert.NotNull(Scene.Find("label", "Random"));
		Scene.Press("exit");
		Assert.NotNull(Scene.Find("button", "menu_btn_option"));
		Scene.Restart();
		GameData data = RootViewController.shareDelegate.gamedata;
		// The values are read after Restart, so they must have been stored and not only held in
		// memory.
		Assert.Equal(0.5f, data.volMusic, 3);
		Assert.Equal(0.25f, data.volSound, 3);
		Assert.Equal(0, data.musicId);
		Assert.Equal(0.37f, data.walkSpeed, 3);
		Scene.Press("menu_btn_option");
		// The second options_w1_bar1 drawn must be 87 wide once the restored settings are shown.
		Assert.Equal(87, Engine.LastFrame.FindAll(d => d.Name == "options_w1_bar1")[1].Rect.width, 1);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheSuitToggleWaitsForItsPurchase() {
		Scene.Start(MySettings.SALE_MODE.ID_300);
		Engine.Run(8);
		Scene.Press("menu_btn_option");
		// Before the purchase the suit toggle is drawn only as an image, so it can't be pressed.
		Assert.NotNull(Scene.Find("image", "options_w1_xmax2_1"));
		Assert.Null(Scene.Find("button", "options_w1_xmax2_1"));
		CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_XMAS_CHAR);		// the test's own purchase
		Engine.Frame();
		Scene.Press("options_w1_xmax2");
		// One press of the toggle after the purchase stores suit_char as 0 and draws its button.
		Assert.Equal(0, PlayerPrefs.GetInt("suit_char"));
		Assert.NotNull(Scene.Find("button", "options_w1_xmax2_1"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void HelpShowsThePageOfTheTabTapped() {
		Scene.Start();
		Scene.Press("menu_btn_help");
		Assert.NotNull(Scene.Find("image", "help2"));
		// The third unnamed button is the tab whose page, help4, replaces help2.
		Tap(Unnamed()[2]);
		Assert.NotNull(Scene.Find("image", "help4"));
		Assert.Null(Scene.Find("image", "help2"));
		Scene.Press("exit");
		Assert.Equal(STATE_ID.MENU, RootViewController.shareDelegate.nowState);
		Assert.NotNull(Scene.Find("button", "menu_btn_help"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void WebHelpWithNoNetworkSaysSoOverTheMenu() {
		Scene.Start();
		MySettings.APP_SALE_MODE = MySettings.SALE_MODE.MYT;	// a channel whose help is a web page
		Scene.Press("menu_btn_help");
		// No help view is created; the message from msgType(5, 1, null) is drawn instead, and its
		// first unnamed button closes it, back to the menu.
		Assert.Null(HelpView.delegates());
		Assert.NotNull(Scene.Find("label", BasicView.SYSTEM_MSG.msgType(5, 1, null)));
		Tap(Unnamed()[0]);
		Assert.NotNull(Scene.Find("button", "menu_btn_help"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheBookOpensTheOwnedCharactersPagesOnly() {
		Scene.Start();
		List<int> chars = MyAppStore.getCharsForPlay();
		GameData.ownedChars[chars[1]] = 0;	// as a character not bought
		GameData.loadOwnedSuits();
		Scene.Press("menu_btn_collect");
		List<Drawn> faces = Engine.LastFrame.FindAll(d => d.Name == "map_charicon_Atlas");
		Assert.Equal(6, faces.Count);
		// The unowned character's face has no button over its rect, so tapping it opens no info
		// view.
		Assert.Null(Engine.LastFrame.Find(d => d.Kind == "button" && d.Rect == faces[1].Rect));
		Tap(faces[1]);
		Assert.Null(CollectionInfoView.delegates());
		Tap(faces[0]);
		Assert.NotNull(Scene.Find("label", SYSTEM_MSG.charintro(chars[0])));
		Scene.Press("achievements_x");
		Assert.Null(CollectionInfoView.delegates());
		// The page marker's x is what shows the page turn.
		Assert.Equal(365, Scene.Find("image", "options_dot1").Rect.x);
		Tap(Unnamed()[Unnamed().Count - 1]);	// the arrow to the next six
		Assert.Equal(397, Scene.Find("image", "options_dot1").Rect.x);
		Scene.Press("menu_back");
		Assert.NotNull(Scene.Find("button", "menu_btn_collect"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void AReachedTierIsClaimedOnceAndTheOtherIsAnnounced() {
		Scene.Start();
		AchieveView.doneAchievement(ACHIEVE_ID.PASS_MAP, 1);	// as GameOverView records a game
		for (int i = 0; i < 10; i++) AchieveView.increaseAchievement(ACHIEVE_ID.PLAYED);
		Scene.Press("menu_btn_achieve");
		Drawn mapTier = Unnamed()[0];
		// One claim button for each reached tier: the map pass and ten games played.
		Assert.Equal(2, Unnamed().Count);
		Tap(mapTier);
		Engine.Run(3);						// the ingot flies, then the other reached tier is announced
		// The token totals 250 and then 450 are absolute, so they hold for the token count a fresh
		// start leaves.
		Assert.Equal(250, GameData.ownedToken);
		Assert.True(AchieveView.delegates().enabled);
		Assert.NotNull(Scene.Find("image", "menu_achievements_ok"));
		// A tap at the screen point (480, 320) closes the announcement.
		Engine.Tap(480, 320); Engine.Run(0.5f);
		Assert.False(AchieveView.delegates().enabled);
		Tap(mapTier);
		// Tapping the claimed tier's spot again adds nothing.
		Assert.Equal(250, GameData.ownedToken);
		Tap(Unnamed()[0]);
		Engine.Run(3);
		Assert.Equal(450, GameData.ownedToken);
		Assert.Empty(Unnamed());
		Scene.Press("achievements_x");
		Scene.Restart();
		// After the restart the total is kept, no claim button returns, and 450 is drawn.
		Assert.Equal(450, GameData.ownedToken);
		Scene.Press("menu_btn_achieve");
		Assert.Empty(Unnamed());
		Assert.NotNull(Scene.Find("label", "450"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void CustomerServiceHandsItsPageToTheBrowser() {
		Scene.Start();
		Scene.Press("menu_btn_cs");
		string page = "http://www.facebook.com/pages/ExampleStudio/000000000000000";
		// The check before the press rules out a page already opened.
		Assert.NotEqual(page, Application.lastOpenedURL);
		Scene.Press("menu_btn_6_fb");
		Assert.Equal(page, Application.lastOpenedURL);
		Scene.Press("cs_x");
		Assert.NotNull(Scene.Find("button", "menu_btn_cs"));
		Assert.Empty(Scene.Exceptions);
	}
}
