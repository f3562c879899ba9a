using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The store (StoreView), the consumer card store and the ad calls, in the channels that sell or show ads.
public class StoreTests {
	/// <summary>
	/// Matched as the whole label text, so any change in wording fails the test.
	/// </summary>
	const string TooDear = "You do not have enough to pay for it.";

	// from the play menu: New game with the default rules, until the human's dice board is up
	static void Play() {
		Scene.Press("menu_play");
		Engine.Run(1.5f);
		Scene.Press("menu_next");
		Engine.Run(1.5f);
		Scene.Press("menu_next");
		Assert.True(Scene.Until(() => Scene.Find("button", "dice_board") != null, 90), "the human's turn never came");
	}

	static string Price() {
		// The last label starting with "$" is the price of the page now shown.
		return Engine.LastFrame.FindLast(d => d.Kind == "label" && d.Name.StartsWith("$")).Name;
	}

	[Fact]
	public void TheStoreOpensOnThePageItsCallerAsksFor() {
		Scene.Start(MySettings.SALE_MODE.MODE_NORMAL);
		Scene.Press("menu_btn_play");
		Scene.Press("menu_store");		// create(): the packs in GPStore.STORE_LIST order (the 5-map pack last), then the ingots
		List<string> prices = new List<string> { Price() };
		// Pages forward until there is no next arrow, one price per page.
		while (Scene.Find("button", "shop_arr") != null) {
			Scene.Press("shop_arr");
			prices.Add(Price());
		}
		List<string> expected = new List<string>();
		// Nine $0.99 pages, then $3.99, $1.99 and $4.99, in STORE_LIST order.
		for (int i = 0; i < 9; i++) expected.Add("$0.99");
		expected.AddRange(new[] { "$3.99", "$1.99", "$4.99" });
		Assert.Equal(expected, prices);
		Scene.Press("exit");
		Play();
		// Page 10 of that order is the $1.99 page.
		Scene.Press("scard_btn3");		// the HUD's consumer card store; its ingot button asks for page 10
		Scene.Press("scard_buy_3");
		Assert.True(StoreView.delegates().enabled);
		Assert.Equal("$1.99", Price());
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void AnItemForIngotsIsBoughtWhenThePlayerHoldsEnoughAndRefusedWhenNot() {
		Scene.Start(MySettings.SALE_MODE.STORE_CM);
		// "1," is the carrier's paid answer. It must add 100 ingots.
		RootViewController.shareDelegate.getBuyResult("1," + (int)CM_ITEM_INDEX.ITEM_TOKEN);	// the carrier's answer: an ingot pack paid
		Assert.Equal(100, GameData.ownedToken);
		Scene.Press("menu_btn_play");
		Scene.Press("menu_store");
		Scene.Press("shop_arr");
		// The Salonbus costs 80 ingots, so 100 - 80 leaves 20.
		Scene.Press("shop_arr");		// CMStore.STORE_LIST: 16, 7, 8 = Salonbus, 80 ingots
		Scene.Press("store_buy");
		Assert.True(CMStore.isPurchased(CM_ITEM_INDEX.ITEM_CHAR_SALONBUS));
		Assert.Equal(20, GameData.ownedToken);
		Assert.Null(Scene.Find("button", "store_buy"));
		Scene.Press("shop_arr");		// 9 = the Sydney map, 100 ingots
		Scene.Press("store_buy");
		// The Sydney map costs 100 ingots against the 20 held, so it is refused and nothing is
		// taken.
		Assert.NotNull(Scene.Find("label", TooDear));
		Assert.False(CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_SYD));
		Assert.Equal(20, GameData.ownedToken);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void AnItemForMoneyReachesTheBillingFailsAndStaysForSale() {
		List<string> log = new List<string>();
		// The engine is static, so the handler is removed in finally even when an assertion fails.
		Engine.Log += log.Add;
		try {
			Scene.Start(MySettings.SALE_MODE.STORE_CM);
			Scene.Press("menu_btn_play");
			Scene.Press("menu_store");	// the first item is for money: the carrier billing stand-in answers "not paid"
			Scene.Press("store_buy");
			// "0," is the unpaid answer for the first item.
			Assert.Contains("Globals: getBuyResult 0," + CMStore.STORE_LIST[0], log);
			Assert.False(CMStore.isPurchased((CM_ITEM_INDEX)CMStore.STORE_LIST[0]));
			Assert.NotNull(Scene.Find("button", "store_buy"));
			Scene.Press("shop_arr");
			// The back arrow appears once the store has moved past the first page.
			Assert.NotNull(Scene.Find("button", "shop_arr2"));
			Assert.Empty(Scene.Exceptions);
		} finally {
			Engine.Log -= log.Add;
		}
		Scene.Start(MySettings.SALE_MODE._GOOGLE_PLAY_);
		Scene.Press("menu_btn_play");
		Scene.Press("menu_store");		// Google Play billing can't be reached: its message, nothing bought
		Scene.Press("store_buy");
		Drawn ok = Scene.Find("image", "ok");
		Assert.NotNull(Scene.Find("label", "No network connection. Please try again later."));
		Engine.Tap(ok.Rect.center.x, ok.Rect.center.y);
		Engine.Run(0.5f);
		Assert.False(GPStore.isPurchased(GPStore.PRODUCT_ID[GPStore.STORE_LIST[0]]));
		Assert.NotNull(Scene.Find("button", "store_buy"));
		Assert.Empty(Scene.Exceptions);
	}

	// SelectView in a channel that sells China and Jeremy Lin (12), on a fresh install: each lock opens the store on the page
	// its caller asks for (create(10000 + 12), create(0) = the 5-map pack), and what is refused leaves the item locked
	[Fact]
	public void SelectViewsLockedCharacterAndMapOpenTheirPagesAndStayLockedWhenRefused() {
		Scene.Start(MySettings.SALE_MODE._APPSTORE_);
		Scene.Press("menu_btn_play");
		Scene.Press("menu_play");
		Engine.Run(1.5f);
		Scene.Press("menu_next");		// Taiwan is open
		Engine.Run(1.5f);
		// At most 8 pages are turned, stopping once Jeremy Lin's button is drawn.
		for (int i = 0; i < 8 && Scene.Find("button", "options1_player13_1") == null; i++) {	// the characters for sale come last
			Drawn next = Scene.Find("image", "options_w3_arr");
			Engine.Tap(next.Rect.center.x, next.Rect.center.y);
			Engine.Run(0.5f);
		}
		Scene.Press("options1_player13_1");
		Assert.NotNull(Scene.Find("image", "store_player"));
		Scene.Press("shop_arr2");
		Assert.Equal("$4.99", Price());	// the page before his is the last ingot pack: his is the first character for sale
		Scene.Press("shop_arr");
		Scene.Press("store_buy");		// no ingots
		Assert.NotNull(Scene.Find("label", TooDear));
		// 12 stays among the disabled characters after the refusal.
		Assert.Contains(12, RootViewController.shareDelegate.gamedata.getDisableChars());
		Drawn ok = Scene.Find("image", "ok");
		Engine.Tap(ok.Rect.center.x, ok.Rect.center.y);
		Engine.Run(0.5f);
		Scene.Press("exit");
		Scene.Press("menu_back");
		Engine.Tap(885, 163);			// China
		Engine.Run(1);
		Scene.Press("options_lock");
		Assert.Equal("$3.99", Price());
		Scene.Press("store_buy");		// the billing is never ready: its message, nothing bought
		Assert.NotNull(Scene.Find("label", "No network connection. Please try again later."));
		ok = Scene.Find("image", "ok");
		Engine.Tap(ok.Rect.center.x, ok.Rect.center.y);
		Engine.Run(0.5f);
		Scene.Press("exit");
		Assert.NotNull(Scene.Find("button", "options_lock"));
		// With menu_next gone, the locked map cannot be picked.
		Assert.Null(Scene.Find("button", "menu_next"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheCardStoreTakesAnOwnedCardThenIngotsUpToTheCardLimit() {
		Scene.NewGame();
		// The owned card must be used before any ingots are spent.
		int card = MyAppStore.getCardsForSale()[0];
		EncryptedPlayerPrefs.SetInt("ownedCard" + card, 1);	// the player's stock: one such card and 200 ingots
		EncryptedPlayerPrefs.SetInt("ownedToken", 200);
		Char human = ViewPlay.delegates.getCurrChar();
		int cards = human.allCards.Count;
		Scene.Press("scard_btn3");
		Scene.Press("scard_buy1");		// the owned card first
		Assert.Equal(cards + 1, human.allCards.Count);
		Assert.Equal(card, human.allCards[cards]);
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("ownedCard" + card));
		Assert.Equal(200, GameData.ownedToken);
		while (human.allCards.Count < RootViewController.shareDelegate.gamedata.cardMax) Scene.Press("scard_buy");
		int price = Constants._CCARD_PRICE_[card];
		// The first card was free. With a price of 20 and 5 cards bought, for example, 200 - 20 ×
		// 4 leaves 120.
		Assert.Equal(200 - price * (human.allCards.Count - cards - 1), GameData.ownedToken);
		int left = GameData.ownedToken;
		// Once the bag is full, a purchase is refused and costs nothing.
		Scene.Press("scard_buy");
		Assert.NotNull(Scene.Find("label", "Your card bag is full."));
		Assert.Equal(left, GameData.ownedToken);
		Assert.Equal(RootViewController.shareDelegate.gamedata.cardMax, human.allCards.Count);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheAdsComeAndGoAndTheGameGoesOn() {
		Scene.Start(MySettings.SALE_MODE.LANRIVIK_TRIAL);
		Scene.Press("menu_btn_play");
		Play();
		GameData g = RootViewController.shareDelegate.gamedata;
		// The month ends with the next day.
		g.bankCaculateRound = g.roundCount + 1;	// the month ends with this day (as a month of days would bring it)
		Scene.Press("dice_board");
		// The human is set to AI, so the game plays through the month end without taps.
		ViewPlay.delegates.getCurrChar().isAI = true;
		Assert.True(Scene.Until(() => BankCaculateView.delegates() != null && Engine.LastFrame.Exists(d => d.Kind == "button"
			&& d.Rect.width == 960), 120), "no month end");	// the bank's interest, then its champion page that a tap closes
		int day = g.roundCount;
		Engine.Tap(480, 320);			// the bank's page closes, the month's full-screen ad comes and goes, the month starts
		Assert.True(Scene.Until(() => g.roundCount > day, 120), "the game did not go on after the ad");
		Assert.Empty(Scene.Exceptions);
		Scene.Start(MySettings.SALE_MODE.MYCARD);
		Scene.Press("menu_btn_play");
		Play();
		// MYCARD with nothing bought shows the ad board instead of the system menu.
		Scene.Press("info_system");		// nothing bought: the ad board (load, save, back to the menu) instead of the system menu
		Assert.NotNull(Scene.Find("button", "board_ad_save"));
		Engine.Tap(480, 200);
		Engine.Run(0.5f);
		Assert.Null(Scene.Find("button", "board_ad_save"));
		Scene.Press("dice_board");
		Assert.Null(Scene.Find("button", "dice_board"));
		Assert.Empty(Scene.Exceptions);
	}
}
