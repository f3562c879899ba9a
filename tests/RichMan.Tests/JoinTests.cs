using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The joins between the first commit's files, each run on a path that the program takes.
public class JoinTests {
	// Taiwan, seed 5 (as TurnTests): the human rolls onto (7,4) and buys the land (6,4) beside it; the AIs play on
	// until the human's second turn.
	static BuildData HumansLandAtTheSecondTurn() {
		Scene.NewGame(0, 5);
		Scene.Press("dice_board");
		Assert.True(Scene.Until(() => {
			TurnTests.PlayHuman(false);
			return UpgradeLandView.delegates() != null && Scene.Find("button", "ok") != null;
		}, 30));
		Scene.Press("ok");
		// Waits for an AI's turn first, so the human's next turn is the second one.
		Assert.True(Scene.Until(() => ViewPlay.delegates.getCurrChar().isAI, 10));
		Assert.True(Scene.Until(() => !ViewPlay.delegates.getCurrChar().isAI && Scene.Find("button", "dice_board") != null, 90));
		// The human stands on the road beside its land, and getBuildData maps that road tile to
		// the land.
		BuildData land = ViewPlay.imgBG.getBuildData(ViewPlay.delegates.getCurrChar().currPos);
		Assert.Equal(ViewPlay.delegates.getCurrChar()._id, land.buOwner);
		return land;
	}

	// Ambulance, BuildMan, DestroyCar and DestroyChar end on the system board through startSystemBoardEvent's three-argument
	// form, and NewsView's destroy news runs startDestroyEvent's four-argument form. Each starts as the program starts it
	// (ViewPlay's hospital, build-up card, destroy card and bulldozer entries, the news tile) on the human's land, built
	// up to four floors as four builds leave it; a devil god sticks to the bulldozer's driver, and the news waits for a
	// month of rounds and draws the rubbish-dump news (16) from the seed 4.
	[Theory]
	[InlineData("hospital", 44, 4)]
	[InlineData("buildman", 39, 5)]
	[InlineData("destroycar", 38, 3)]
	[InlineData("destroychar", 14, 3)]
	[InlineData("news", 35, 0)]
	public void TheBoardEventsEndOnTheSystemBoard(string job, int eventId, int floors) {
		BuildData land = HumansLandAtTheSecondTurn();
		ViewPlay play = ViewPlay.delegates;
		Char human = play.getCurrChar();
		// After four builds: hospital keeps 4 floors, build-up makes 5, the destroy jobs leave 3,
		// the news razes it to 0.
		for (int i = 0; i < 4; i++) land.upgradeLand();
		// The events act on the land at selectPoint.
		ViewPlay.imgBG.selectPoint.x = land.buPos.x;
		ViewPlay.imgBG.selectPoint.y = land.buPos.y;
		switch (job) {
		case "hospital": play.startSendToHospital(human._id); break;
		case "buildman": play.startBuildManEvent(); break;
		case "destroycar": play.startDestroyCarEvent(); break;
		// The devil god is held for 3, so it sticks to the driver.
		case "destroychar": human.setStateCount((int)POSSESSION_ID.pGOD_DEVIEL_S, 3); play.startDestroyCharEvent(); break;
		case "news":
			// 30 rounds make a month, which the news waits for.
			RootViewController.shareDelegate.gamedata.roundCount = 30;
			// This seed draws the rubbish-dump news.
			Constants.rand = new System.Random(4);
			play.startNewsEvent();
			break;
		}
		Assert.True(Scene.Until(() => SystemStringView.delegates() != null && SystemStringView.delegates().enabled, 20), "no system board");
		Assert.Equal(eventId, SystemStringView.delegates().eventId);
		Assert.Equal(floors, land.buFloor);
		if (job == "hospital") {
			List<int> hospital = ViewPlay.imgBG.searchMapForId((int)MAP_ID.MAP_ROAD_HOSPITAL)[0];
			Assert.True(human.inHospitalDays() > 0);
			// searchMapForId gives each hit as [id, x, y], so the human now stands on the hospital
			// tile.
			Assert.Equal(new Vector2(hospital[1], hospital[2]), human.currPos.toVector2());
		}
		Assert.Empty(Scene.Exceptions);
	}

	// The HUD (its price index from SYSTEM_MSG.msgType's one-argument form); its lottery button opens the board where the
	// computer picks the numbers (LotteryView.create(.., true)); the month's draw (RunLottoView; the draw's round moved to
	// the next one) autosaves to slot 0 when it closes.
	[Fact]
	public void TheHUDsLotteryBuysAutoTicketsAndTheDrawAutosaves() {
		Scene.NewGame();
		GameData game = RootViewController.shareDelegate.gamedata;
		Char human = ViewPlay.delegates.getCurrChar();
		Assert.Contains(Engine.LastFrame, d => d.Kind == "label" && d.Name.EndsWith("\nPrice index: " + game.govPriceIndex));
		// the share menu is shut on holidays (New Year's day, weekends): play the human's turns until a weekday
		Assert.True(Scene.Until(() => {
			if (Scene.Find("button", "info_shares") != null) return true;
			TurnTests.PlayHuman(true);
			return false;
		}, 300), "no weekday");
		Scene.Press("info_shares");
		Scene.Press("info_lotto");
		Assert.True(Scene.Until(() => Scene.Find("button", "lotto_btn_1") != null, 3), "no auto board");
		int cash = human.money;
		Scene.Press("lotto_btn_1");
		Assert.True(Scene.Until(() => !LotteryView.delegates().enabled, 10));
		Assert.Single(human.lotteries.Split(','));
		// An auto ticket costs half of aLottoAmount.
		Assert.Equal(cash - GameData.aLottoAmount() / 2, human.money);

		// The draw moves to the next round.
		game.lotteryRound = game.roundCount + 1;
		// Slot 0 is emptied, so only the draw's autosave can fill it.
		PlayerPrefs.DeleteKey("saveGameId[0]");
		Assert.True(Scene.Until(() => {
			TurnTests.PlayHuman(true);
			return RunLottoView.delegates() != null && RunLottoView.delegates().enabled;
		}, 120), "no draw");
		// Nothing is saved while the draw runs; the autosave comes when it closes.
		Assert.Null(game.loadGameInfo(0));
		Assert.True(Scene.Until(() => !RunLottoView.delegates().enabled, 30));
		Assert.NotNull(game.loadGameInfo(0));
		Assert.Empty(Scene.Exceptions);
	}

	// BackGroundView's transfer point (the checkForNextStep shape): a piece that walks onto a transfer point whose road ends
	// ahead is carried to the other one. The human is put one tile before the top-right point (12,2), facing it, as
	// ViewPlay.startTransferPoint places a piece; seed 5 rolls 2, so steps are left on arriving.
	[Fact]
	public void AWalkOntoATransferPointJumpsToTheOther() {
		Scene.NewGame(0, 5);
		Char human = ViewPlay.delegates.getCurrChar();
		// (11,2) facing right is one tile before the point (12,2).
		human.currPos = CGPoint.CGPointMake(11, 2);
		human.direction = (int)DIR_ID.DIR_RIGHT;
		ViewPlay.imgBG.moveImageView(human.imgChar, human.currPos, 0.1f);
		Scene.Press("dice_board");
		// toVector2 is compared by value: the piece is on the other point, (2,12).
		Assert.True(Scene.Until(() => human.currPos.toVector2() == new Vector2(2, 12), 20), "no jump");
		Assert.Empty(Scene.Exceptions);
	}

	// An auction (the government sale: ViewPlay.startGOVSaleEvent, as the magic house's destiny calls it) seats only the
	// players in the normal state (AuctionView's CHAR_STATE_ID check): an AI is hurt, as a bomb leaves it.
	[Fact]
	public void AnAuctionSeatsOnlyTheNormalPlayers() {
		BuildData land = HumansLandAtTheSecondTurn();
		// The third player in turn order.
		Char hurt = ViewPlay.delegates.getIdChar(RootViewController.shareDelegate.gamedata.playTurnIds[2]);
		Assert.True(hurt.isAI);
		hurt.char_state = CHAR_STATE_ID.HURT;
		ViewPlay.imgBG.selectPoint.x = land.buPos.x;
		ViewPlay.imgBG.selectPoint.y = land.buPos.y;
		ViewPlay.delegates.startGOVSaleEvent();
		Assert.True(Scene.Until(() => Scene.Find("image", "auction_bg") != null, 3), "no auction");
		// One auction_m1 is drawn per seated player, so 2 are seated and the hurt AI is left out.
		Assert.Equal(2, Engine.LastFrame.FindAll(d => d.Kind == "image" && d.Name == "auction_m1").Count);
		Assert.Null(Scene.Find("image", "player" + (hurt._id + 1) + "_1"));
		Assert.Empty(Scene.Exceptions);
	}

	// LoadView's other half (loadSavedDataImage): the game saved to slot 1 from the HUD's system menu, the load board that
	// the main menu opens after a restart (LOAD mode) shows that slot's date, map and players, the human marked.
	[Fact]
	public void TheLoadBoardShowsTheSavedSlot() {
		Scene.NewGame();
		GameData game = RootViewController.shareDelegate.gamedata;
		string[] day = game.getGameDateInfo().Split('/');
		List<int> players = new List<int>(game.playTurnIds);
		int human = ViewPlay.delegates.getCurrChar()._id;
		Scene.Press("info_system");
		Scene.Press("system_save");
		Assert.True(Scene.Until(() => Scene.Find("button", "load_1") != null, 3), "no save board");
		Drawn slot1 = Engine.LastFrame.Find(d => d.Kind == "button" && d.Name == "load_1");
		Engine.Tap(slot1.Rect.center.x, slot1.Rect.center.y);

		// The restart reads the slot back from the saved data alone.
		Scene.Restart();
		Assert.True(Scene.Until(() => Scene.Find("button", "menu_btn_play") != null, 10));
		Scene.Press("menu_btn_play");
		Scene.Press("menu_load");
		Assert.True(Scene.Until(() => Scene.Find("image", "load_w1") != null, 3), "no load board");
		Assert.NotNull(Scene.Find("label", day[0] + "/" + day[1] + "/" + day[2]));
		Assert.Single(Engine.LastFrame.FindAll(d => d.Name == "load_3"));
		foreach (int id in players) Assert.NotNull(Scene.Find("image", "player" + (id + 1) + "_1"));
		Drawn mark = Assert.Single(Engine.LastFrame.FindAll(d => d.Name == "menu_player_icon"));
		// The mark sits on the human's portrait.
		Assert.Equal(mark.Rect.position, Scene.Find("image", "player" + (human + 1) + "_1").Rect.position);
		Assert.Empty(Scene.Exceptions);
	}

	// In a login channel with no one logged in, the collection event tells to log in first (SystemMsgView's create with
	// images and no callbacks, CollectionActListView).
	[Fact]
	public void TheCollectionEventAsksALoggedOutPlayerToLogIn() {
		// The assets are loaded again, as on a first start, so the login channel's board comes up.
		LoadingView.loadedAssets = false;	// as a new process has it
		Scene.Start(MySettings.SALE_MODE.MYT);
		Assert.True(Scene.Until(() => {
			if (Scene.Find("button", "board_btn_2") != null) Scene.Press("board_btn_2");	// no shortcut
			return Scene.Find("button", "menu_btn_event") != null;
		}, 10));
		Scene.Press("menu_btn_event");
		Assert.NotNull(Scene.Find("label", REQUEST_API.getString("please_loginfb")));
		Assert.Empty(Scene.Exceptions);
	}
}
