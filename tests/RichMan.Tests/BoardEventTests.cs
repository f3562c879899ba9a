using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The other board events in a new game from the host: news, destiny, the magic house, the
// development centre, the gods and other NPCs, a mini-game tile and the information screens.
public class BoardEventTests {
	static Char Human { get { return CardTests.Human; } }

	// Seeds the game's draws so that the next rand.Next(n) (the tile's own draw) gives `value`.
	static void NextDraw(int n, int value) {
		// The search never ends unless value lies in 0..n-1, and it holds only if nothing else
		// draws before the tile does.
		int seed = 0;
		while (new System.Random(seed).Next(n) != value) seed++;
		Constants.rand = new System.Random(seed);
	}

	// The HUD's info button: the property page of the player chosen on its top row, then the lands page.
	[Fact]
	public void TheInfoButtonShowsThePlayersChosenPropertyAndLands() {
		Scene.NewGame();
		// The first player in turn order who is not the human.
		Char ai = ViewPlay.delegates.getIdChar(RootViewController.shareDelegate.gamedata.playTurnIds.First(t => t != Human._id));
		// A land nobody owns (buOwner -1), so upgradeLand hands it to the AI.
		BuildData land = ViewPlay.imgBG.unBuildData.Cast<BuildData>().First(b => b.buOwner == -1);
		land.upgradeLand(ai._id);
		Scene.Press("info_info");
		CardTests.TapImage("player" + (ai._id + 1) + "_1"); // the player's face on the board's top row
		Assert.NotNull(Scene.Find("label", Game.numberCommaFormat(ai.money)));
		Assert.NotNull(Scene.Find("label", Game.numberCommaFormat(ai.cardPoint)));
		Assert.NotNull(Scene.Find("label", Game.numberCommaFormat(ViewPlay.imgBG.checkOwnedLand(ai._id))));
		Drawn lands = Engine.LastFrame.FindAll(d => d.Name == "info_btn")[1]; // the tabs: property, lands, stocks, lottery
		Engine.Tap(lands.Rect.center.x, lands.Rect.center.y);
		Engine.Run(0.5f);
		// The land's name, as the lands page lists it.
		Assert.NotNull(Scene.Find("label", SYSTEM_MSG.msgType(32, land.buLandId)));
		Assert.NotNull(Scene.Find("label", Game.numberCommaFormat(land.getTotalWorth())));
		Scene.Press("exit");
		CardTests.TurnBack(2);
		Assert.Empty(Scene.Exceptions);
	}

	// A land tapped on the board (no event going on) shows its name, worth and fee (LandInfoView) for 1.2 s, a road tile
	// what it is; the dice still roll.
	[Fact]
	public void TappingALandOnTheBoardShowsItsNameWorthAndFeeForAWhile() {
		Scene.NewGame();
		// Only a land drawn on screen can be tapped.
		BuildData land = ViewPlay.imgBG.unBuildData.Cast<BuildData>().Where(b => b.imgLand.renderer.isVisible).First();
		// Reset the land, give it to the human, add a floor and redraw it, so its worth and fee
		// are shown afresh.
		land.landLost();
		land.upgradeLand(Human._id);
		land.upgradeLand();
		land.updateLandBuildImage(true);
		// Let the redrawn land settle before it is tapped.
		Engine.Run(1);
		CardTests.TapBoard("imgLand (" + land.buPos.ToString() + ")");
		Assert.Equal(EVENT_ID._EVENT_LAND_INFO_, ViewPlay.delegates.happendEvent);
		// The info label is taken to be the newest exSpriteFont.
		exSpriteFont font = UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)).Cast<exSpriteFont>().Last();
		string text = font.text;
		Assert.Contains(SYSTEM_MSG.msgType(32, land.buLandId), text);
		Assert.Contains(Game.numberCommaFormat(land.getTotalWorth()), text);
		Assert.Contains(Game.numberCommaFormat(land.getLandFee()), text);
		// Still up 0.9 s after the tap, gone within 0.2 s more.
		Engine.Run(0.9f);
		Assert.True(font != null);
		Assert.True(Scene.Until(() => font == null, 0.2f));
		BackGroundView bg = ViewPlay.imgBG; // and a road tile tapped shows what the tile is
		// A tile within 9 steps whose layer 1 value is 61 or more, with nothing on layer 2.
		List<int> tile = Human.checkForNextStep(9, true).First(p => bg.map(1, p[0], p[1]) >= 61 && bg.map(2, p[0], p[1]) == 0);
		CardTests.TapBoard("imgRoad (" + tile[0] + "," + tile[1] + ")");
		text = UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)).Cast<exSpriteFont>().Last().text;
		// The message index is the tile value less 56: a tile of 61 gives msgType(25, 5), one of
		// 62 gives msgType(25, 6).
		Assert.Equal(SYSTEM_MSG.msgType(25, bg.map(1, tile[0], tile[1]) - 61 + 5), text);
		Scene.Press("dice_board");
		Assert.Equal(EVENT_ID._EVENT_DICE_, ViewPlay.delegates.happendEvent);
		Assert.Empty(Scene.Exceptions);
	}

	// The newspaper tile shows the news drawn and applies it: the income tax takes a tenth of every player's cash and bank
	// for the jackpot; the typhoon (Wind) blows the players on the road to each other's places; the environment award goes to
	// the players with the fewest lands.
	[Theory]
	[InlineData(5)]
	[InlineData(17)]
	[InlineData(3)]
	public void TheNewsDrawnIsShownAndAppliedToThePlayers(int news) {
		Scene.NewGame();
		var players = RootViewController.shareDelegate.gamedata.playTurnIds.Select(id => ViewPlay.delegates.getIdChar(id)).ToList();
		// The award: player 0 alone owns a land, so all the others tie on the fewest.
		if (news == 3) ViewPlay.imgBG.unBuildData.Cast<BuildData>().First(b => b.buType == 0).upgradeLand(players[0]._id);
		var cash = players.Select(c => (int)c.getTotalCash()).ToList();
		int jackpot = RootViewController.shareDelegate.gamedata.lottery;
		// News is drawn from 0..19; its picture is 1-based, so news 5 shows news_6.
		NextDraw(20, news);
		CardTests.Land((int)MAP_ID.MAP_ROAD_NEWSPAPER);
		// Taken after landing, so the player on the newspaper tile counts from there.
		var places = players.Select(c => c.currPos.ToString()).ToList();
		Assert.True(Scene.Until(() => Scene.Find("image", "news_" + (news + 1)) != null, 2));
		if (news == 17) {
			Assert.True(Scene.Until(() => CardTests.Playing("Wind"), 5));
			Assert.True(Scene.Until(() => !CardTests.Playing("Wind"), 20));
			// The same set of places, and no player keeps its own.
			Assert.Equal(places.OrderBy(p => p), players.Select(c => c.currPos.ToString()).OrderBy(p => p));
			Assert.All(players, c => Assert.NotEqual(places[players.IndexOf(c)], c.currPos.ToString()));
		} else if (news == 3) {
			Assert.True(Scene.Until(() => NewsView.delegates() == null || !NewsView.delegates().enabled, 5));
			// For example, a news value of 1,000 at a price index of 3 pays each of the others
			// 3,000.
			int prize = Constants._NEWS_VALUE_[news] * RootViewController.shareDelegate.gamedata.govPriceIndex;
			Assert.Equal(cash.Select((c, i) => i == 0 ? c : c + prize), players.Select(c => (int)c.getTotalCash()));
		} else {
			Assert.True(Scene.Until(() => NewsView.delegates() == null || !NewsView.delegates().enabled, 5));
			// Integer division: cash 12,345 pays 1,234; the jackpot grows by the sum of these
			// truncated taxes.
			var tax = cash.Select(c => c / 10).ToList();
			Assert.Equal(cash.Select((c, i) => c - tax[i]), players.Select(c => (int)c.getTotalCash()));
			Assert.Equal(jackpot + tax.Sum(), RootViewController.shareDelegate.gamedata.lottery);
		}
		CardTests.TurnBack();
		Assert.Empty(Scene.Exceptions);
	}

	// The destiny tile shows the fate drawn and applies it to the player: money, or a trip, an abduction, jail or hospital,
	// each with its animation.
	[Theory]
	[InlineData(14, null)]
	[InlineData(4, "Airplane")]
	[InlineData(17, "UFO")]
	[InlineData(19, "PoliceCar")]
	[InlineData(22, "Ambulance")]
	public void TheDestinyDrawnIsShownAndAppliedToThePlayer(int destiny, string animation) {
		Scene.NewGame();
		Char me = Human;
		int money = me.money;
		// Destiny is drawn from 0..31; its picture is destiny_(destiny + 1).
		NextDraw(32, destiny);
		CardTests.Land((int)MAP_ID.MAP_ROAD_UNFORTUNATE);
		Assert.True(Scene.Until(() => Scene.Find("image", "destiny_" + (destiny + 1)) != null, 2));
		if (animation != null) {
			Assert.True(Scene.Until(() => CardTests.Playing(animation), 10), animation + " never started");
			Assert.True(Scene.Until(() => !CardTests.Playing(animation), 20), animation + " never ended");
		}
		// The default arm is destiny 22, the hospital.
		Func<bool> done = () => destiny switch {
			14 => me.money == money + Constants._DESTINY_VALUE_[14],
			4 => me.inTravel() > 0,
			17 => me.inDisapperDays() > 0,
			19 => me.inJailDays() > 0,
			_ => me.inHospitalDays() > 0,
		};
		Assert.True(Scene.Until(done, 10), "no effect");
		CardTests.TurnBack();
		Assert.Empty(Scene.Exceptions);
	}

	// A god with the player frees (a big rich god) or doubles (a big poor god) the fate drawn, a payment or a trip, and the
	// turn goes on.
	[Theory]
	[InlineData(POSSESSION_ID.pGOD_RICH_L, 5, 0)]
	[InlineData(POSSESSION_ID.pGOD_POOR_L, 5, 2)]
	[InlineData(POSSESSION_ID.pGOD_POOR_L, 4, 2)]
	public void AGodFreesOrDoublesTheDestinyAndTheTurnGoesOn(POSSESSION_ID god, int destiny, int times) {
		Scene.NewGame();
		Char me = Human;
		// times 0: the rich god frees the fate; times 2: the poor god doubles it.
		int money = me.money, value = times * Constants._DESTINY_VALUE_[destiny];
		me.stateCount[(int)god] = 5;
		NextDraw(32, destiny);
		CardTests.Land((int)MAP_ID.MAP_ROAD_UNFORTUNATE);
		Assert.True(Scene.Until(() => ViewPlay.delegates.getCurrChar() != me, 30), "the turn never went on");
		// Destiny 4 is a trip of `value` days; destiny 5 pays `value` times the price index, so
		// with the rich god nothing changes.
		Assert.Equal(destiny == 4 ? value : 0, me.inTravel());
		Assert.Equal(money + (destiny == 5 ? value * RootViewController.shareDelegate.gamedata.govPriceIndex : 0), me.money);
		Assert.Empty(Scene.Exceptions);
	}

	// The magic house: the witch picks a condition, the player picks one of ten items, and the item works on the players who
	// meet the condition: the piggy bank (item 10) puts all their cash in the bank.
	[Fact]
	public void TheMagicItemChosenWorksOnThePlayersTheConditionPicks() {
		Scene.NewGame();
		var players = RootViewController.shareDelegate.gamedata.playTurnIds.Select(id => ViewPlay.delegates.getIdChar(id)).ToList();
		var money = players.Select(c => c.money).ToList();
		var bank = players.Select(c => c.bank).ToList();
		CardTests.Land((int)MAP_ID.MAP_ROAD_OPPORTUNITY);
		Assert.True(Scene.Until(() => Scene.Find("button", "mg_item10") != null, 15)); // the items open after the witch speaks
		Scene.Press("mg_item10");
		// Done once the magic view is gone, nothing is buffered and the human stands.
		Assert.True(Scene.Until(() => !CardTests.Playing("MagicView") && ViewPlay.delegates.tempBufferArr.Count == 0 && Human.go_state == DO_STATE_ID._DO_STAND, 30));
		// At least one player met the witch's condition.
		Assert.Contains(players, c => c.money == 0);
		for (int i = 0; i < players.Count; i++)
			Assert.True(players[i].money == 0 ? players[i].bank == bank[i] + money[i] : players[i].money == money[i] && players[i].bank == bank[i]);
		CardTests.TurnBack();
		Assert.Empty(Scene.Exceptions);
	}

	// The owner stopping at its development centre (a company, building 3) picks a card to develop, one per floor; the card
	// is made after its days, at the start of one of the owner's turns.
	[Fact]
	public void TheDevelopmentCentreMakesTheCardChosenForItsOwnerAfterItsDays() {
		Scene.NewGame();
		Char me = Human;
		BackGroundView bg = ViewPlay.imgBG;
		// `road` is set inside the search: the first cell of the 5x5 square round a land (n = 0 is
		// x-2,y-2; n = 24 is x+2,y+2) with a road value of 1..100 on layer 0, empty layers 1 and
		// 2, and that belongs to that land.
		CGPoint road = null;
		BuildData company = bg.unBuildData.Cast<BuildData>().First(b => b.buType == 1 && (road = Enumerable.Range(0, 25)
			.Select(n => CGPoint.CGPointMake(b.buPos.x - 2 + n % 5, b.buPos.y - 2 + n / 5))
			.FirstOrDefault(r => bg.map(0, (int)r.x, (int)r.y) is int m && m > 0 && m < 101 && bg.map(1, (int)r.x, (int)r.y) == 0
				&& bg.map(2, (int)r.x, (int)r.y) == 0 && bg.getBuildData(r) == b)) != null);
		company.landLost();
		company.upgradeLand(me._id);
		company.changeBuildType((int)BUILDING_ID._BUILDING_COMPANY_);
		company.upgradeLand();
		company.upgradeLand(); // two floors: two cards to choose from
		company.updateLandBuildImage(true);
		CardTests.LandAt(road);
		Assert.True(Scene.Until(() => Scene.Find("button", "exit") != null, 5));
		Scene.Press("exit"); // no third floor
		Assert.True(Scene.Until(() => CardTests.Playing("DevelopCenterView"), 5));
		// The card is counted before it is chosen; buttons are 1-based, so card 7 is card_8.
		int card = Constants._DEVELOP_CARD_[1], held = me.allCards.Count(c => c == card);
		Scene.Press("card_" + (card + 1));
		Scene.Press("ok");
		Assert.Equal(1, company.buDevelopId);
		// At most 8 turns of the owner's are played before the card must have come.
		for (int turn = 0; turn < 8 && me.allCards.Count(c => c == card) == held; turn++) {
			CardTests.TurnBack();
			Scene.Press("dice_board");
		}
		Assert.Equal(held + 1, me.allCards.Count(c => c == card));
		// -1: nothing left in development.
		Assert.Equal(-1, company.buDevelopId);
		Assert.Empty(Scene.Exceptions);
	}

	// The NPCs on the road work on the player who stops on them (put on a plain road ahead, as the cards put theirs).
	[Theory]
	[InlineData(NPC_ID._NPC_FREE_MINE_, null)]				// 812, the small god of luck: sticks for 7 days, gives a card
	[InlineData(NPC_ID._NPC_GOD2_, null)]					// 803, a gift box: 500 card points
	[InlineData(NPC_ID._NPC_FREE_LANDMINE_, "Ambulance")]	// 806, a landmine: to hospital
	[InlineData(NPC_ID._NPC_SANTA_CLAUS_, "Dog")]			// 805, the dog bites a walker: to hospital
	[InlineData(NPC_ID._NPC_FREE_BOMB_, null)]				// 802, a time bomb sticks; when its steps run out it blows up
	public void AnNpcOnTheRoadWorksOnThePlayerWhoStopsThere(NPC_ID id, string animation) {
		Scene.NewGame();
		Char me = Human;
		BackGroundView bg = ViewPlay.imgBG;
		// The first cell within 9 steps ahead with nothing on layers 1 and 2.
		List<int> road = me.checkForNextStep(9, true).First(p => bg.map(1, p[0], p[1]) == 0 && bg.map(2, p[0], p[1]) == 0);
		NPC npc = NPC.newNPC((int)id); // on a plain road ahead
		npc.setAt(CGPoint.CGPointMake(road[0], road[1]));
		bg.npcData.Add(npc);
		int cards = me.allCards.Count, points = me.cardPoint;
		CardTests.LandAt(npc.npcPos);
		if (id == NPC_ID._NPC_FREE_BOMB_) {
			Assert.True(Scene.Until(() => me.withBomb, 5));
			CardTests.TurnBack();
			me.imgBomb.lastRound = 0; // its 38 steps walked
			CardTests.LandAt(me.currPos);
		}
		if (animation != null) {
			Assert.True(Scene.Until(() => CardTests.Playing(animation), 10), animation + " never started");
			Assert.True(Scene.Until(() => !CardTests.Playing(animation), 20), animation + " never ended");
		}
		Func<bool> done = () => id switch {
			NPC_ID._NPC_FREE_MINE_ => me.stickState() == (int)POSSESSION_ID.pGOD_LUCK_S && me.allCards.Count == cards + 1,
			NPC_ID._NPC_GOD2_ => me.cardPoint == points + 500,
			_ => me.inHospitalDays() > 0,
		};
		Assert.True(Scene.Until(done, 20), "no effect"); // the ambulance may fetch another player first
		// Once it has worked, the NPC is gone from its place.
		Assert.Null(ViewPlay.imgBG.getNPC((int)id, npc.npcPos));
		CardTests.TurnBack();
		Assert.Empty(Scene.Exceptions);
	}

	// A mini-game tile opens its game for the player who stops there; when the game ends the turn goes on (the reward is
	// LittleGameTests').
	[Fact]
	public void AGameTileOpensItsGameForThePlayerAndTheTurnGoesOnAfterIt() {
		Scene.NewGame();
		CardTests.Land((int)MAP_ID.MAP_ROAD_STARMAN);
		// The star-man tile should open its game within 3 s.
		Assert.True(Scene.Until(() => LittleGameBase.delegates() != null && LittleGameBase.delegates().enabled, 3));
		LittleGameBase game = LittleGameBase.delegates();
		Assert.IsType<AngelCoinGame>(game);
		// A real game for the player, not a practice one.
		Assert.False(game.isPractice);
		Assert.Equal(Human._id, game.playerId);
		CardTests.TapImage("lg1_how"); // the how-to board
		Assert.True(Scene.Until(() => !game.enabled, 40)); // 30 s, nothing caught
		CardTests.TurnBack();
		Assert.Empty(Scene.Exceptions);
	}
}
