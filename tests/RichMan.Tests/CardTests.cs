using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Cards in a new game from the host: the card shop and using a card from the HUD's card button, with
// the choice each card asks for and the animation it starts; each hands the turn back (the human's dice board comes again).
public class CardTests {
	internal static Char Human { get { return ViewPlay.delegates.getCurrChar(); } }

	// Puts the current player at `at` and ends its walk there, as a card's flight does (FlySword).
	internal static Char LandAt(CGPoint at) {
		Char ch = Human;
		ch.currPos = CGPoint.CGPointMake(at.x, at.y);
		ViewPlay.imgBG.moveImageView(ch.imgChar, ch.currPos);
		ViewPlay.imgBG.moveScreenToPoint(ch.currPos);
		// With no steps left, startWalking ends the walk on this tile straight away, as a flight's
		// landing does.
		RootViewController.shareDelegate.gamedata.steps = RootViewController.shareDelegate.gamedata.step = 0;
		ViewPlay.imgBG.startWalking();
		return ch;
	}

	// ... on the first tile `tile` of the map with no NPC on it.
	internal static Char Land(int tile) {
		BackGroundView bg = ViewPlay.imgBG;
		// n walks the map row by row: x = n % Num0, y = n / Num0. With Num0 = 20, n = 45 is tile
		// (5,2).
		int n = 0;
		while (bg.map(1, n % bg.Num0, n / bg.Num0) != tile || bg.map(2, n % bg.Num0, n / bg.Num0) != 0) n++;
		return LandAt(CGPoint.CGPointMake(n % bg.Num0, n / bg.Num0));
	}

	// Taps the middle of a board sprite (named "imgRoad (x,y)" or "imgLand (x,y)") where the camera shows it.
	internal static void TapBoard(string name) {
		exSprite s = GameObject.Find(name).GetComponent<exSprite>();
		// The sprite's position is its top-left corner, so half its width goes right and half its
		// height goes down to reach its middle.
		Vector3 c = Camera.main.WorldToScreenPoint(s.transform.position + new Vector3(s.width / 2, -s.height / 2, 0));
		// WorldToScreenPoint counts y up from the bottom, while Engine.Tap takes y down from the
		// top of a 640-pixel-high screen.
		Engine.Tap(c.x, 640 - c.y);
		Engine.Run(0.2f);
	}

	// An animation (a component on the play view) runs; the views among them end disabled.
	internal static bool Playing(string animation) { return ViewPlay.delegates.GetComponent(animation) is Behaviour b && b.enabled; }

	// What the last frame drew, for failure messages.
	static string Shown() { return string.Join(" ", Engine.LastFrame.Select(d => d.Kind[0] + ":" + d.Name)).Replace("\n", "|"); }

	// Taps the centre of the last image named `name` (the game's unnamed buttons are drawn over an image).
	internal static void TapImage(string name) {
		Engine.Run(0.5f); // the view slides in
		Drawn d = Scene.Find("image", name);
		Assert.True(d != null, "no image " + name + ": " + Shown());
		Engine.Tap(d.Rect.center.x, d.Rect.center.y);
		Engine.Run(0.5f);
	}

	// Runs until the human's turn comes again (its dice board up, nothing going on), taking the first way at crossings and
	// declining what tiles offer.
	internal static void TurnBack(float seconds = 90) {
		bool back = Scene.Until(() => {
			// Every one must hold: the dice button shown, a human piece standing still, no event
			// pending and no system board up.
			if (Scene.Find("button", "dice_board") != null && !Human.isAI && Human.go_state == DO_STATE_ID._DO_STAND
				&& ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_NON_ && !(SystemStringView.delegates()?.enabled ?? false)) return true;
			// The arrow image is tapped only while the direction view exists, so a leftover arrow
			// image is not tapped.
			if (SelectDirView.delegates() != null && Scene.Find("image", "select_arr") != null) TapImage("select_arr"); // a crossing
			else if (Scene.Find("button", "exit") != null) Scene.Press("exit"); // declines what the tile offers (land, shop, lottery)
			else if (Scene.Find("button", "mg_item1") != null) Scene.Press("mg_item1"); // the magic house's first item
			return false;
		}, seconds);
		Assert.True(back, "the turn never came back: " + Human._id + " " + ViewPlay.delegates.happendEvent + " " + Shown());
	}

	// Another player, put beside the human on the road (as its walk would) so that the cards see it.
	static Char Neighbour(CGPoint at = null) {
		// The first other id in turn order.
		Char ai = ViewPlay.delegates.getIdChar(RootViewController.shareDelegate.gamedata.playTurnIds.First(t => t != Human._id));
		// CGPoint can be null here, so `at` is a reference and the default is one tile left of the
		// human.
		ai.currPos = at ?? CGPoint.CGPointMake(Human.currPos.x - 1, Human.currPos.y);
		// A duration of 0 puts the sprite there at once, before the card looks for players.
		ViewPlay.imgBG.moveImageView(ai.imgChar, ai.currPos, 0);
		return ai;
	}

	// Gives the human the card `id` alone and uses it from the HUD: the card button, then OK; picks the player `target`
	// when the card asks for one, and the board sprite `place` (then the HUD's OK) when it asks for a land or a road.
	static void UseCard(int id, Char target = null, string place = null) {
		// The hand is left with this card alone, so the card button's first card is the one used.
		Human.allCards.Clear();
		Human.allCards.Add(id);
		Scene.Press("info_card");
		Scene.Press("ok");
		if (target != null) {
			Assert.True(Scene.Until(() => SelectCharView.delegates() != null && SelectCharView.delegates().enabled, 5));
			// Player image names count from 1: id 0 is "player1_1".
			TapImage("player" + (target._id + 1) + "_1");
		}
		if (place != null) {
			// showOX goes up when the card asks for a place on the board; the tap must wait for
			// it.
			Assert.True(Scene.Until(() => MainInfoView.delegates().showOX, 5));
			Engine.Run(1); // the map scrolls to the player
			TapBoard(place);
			TapImage("btn_ok_s");
		}
	}

	[Fact]
	public void TheCardShopSellsForCardPointsBuysBackAtHalfAndHoldsTwentyCards() {
		Scene.NewGame();
		Char ch = Human;
		ch.cardPoint = 200; // more than a card costs
		Land((int)MAP_ID.MAP_ROAD_CARDSTORE);
		Assert.True(Scene.Until(() => CardStoreView.delegates() != null && CardStoreView.delegates().enabled, 2));
		CardStoreView shop = CardStoreView.delegates();
		// `mine` is the first card held, the one sold back below; `card` is the sixth card in the
		// shop's stock.
		int card = (int)shop.storeCards[5], mine = ch.allCards[0], held = ch.allCards.Count;
		TapImage("card_" + (card + 1));
		Scene.Press("shop_w1");
		Assert.Equal(200 - Constants._CARD_PRICE_[card], ch.cardPoint);
		Assert.Equal(held + 1, ch.allCards.Count);
		Assert.Equal(card, ch.allCards.Last());
		// The card bought leaves the shop's stock.
		Assert.Equal(11, shop.storeCards.Count);
		// The shop draws its own cards under the same names, so y == 480 keeps to the player's
		// row.
		Drawn own = Engine.LastFrame.Find(d => d.Name == "card_" + (mine + 1) && d.Rect.y == 480); // the player's row
		Engine.Tap(own.Rect.center.x, own.Rect.center.y);
		Engine.Run(0.5f);
		Scene.Press("shop_w2");
		// Buying back is half the price, with integer division: a price of 25 pays back 12.
		Assert.Equal(200 - Constants._CARD_PRICE_[card] + Constants._CARD_PRICE_[mine] / 2, ch.cardPoint);
		Assert.Equal(held, ch.allCards.Count);
		// Only the first slot is checked, because the hand may still hold other copies of the same
		// id.
		Assert.DoesNotContain(mine, ch.allCards.Take(1));
		while (ch.allCards.Count < 20) ch.allCards.Add(mine);
		// With 20 cards held the buy is refused, and no points may be taken.
		int points = ch.cardPoint;
		TapImage("card_" + ((int)shop.storeCards[0] + 1));
		Scene.Press("shop_w1");
		Assert.Equal(20, ch.allCards.Count);
		Assert.Equal(points, ch.cardPoint);
		Assert.NotNull(Scene.Find("label", SYSTEM_MSG.msgType((int)MSG_TYPE.MSG_DIALOG, 4))); // "no room"
		Scene.Press("exit");
		TurnBack();
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheDiceCardWalksTheNumberChosenOnItsDice() {
		Scene.NewGame();
		Assert.Equal((int)CARD_ID._CARD_ASSIGN_DICE_, Human.allCards[0]); // the first of the starting cards
		Scene.Press("info_card");
		Scene.Press("ok");
		Assert.True(Scene.Until(() => SelectDiceView.delegates() != null && SelectDiceView.delegates().enabled, 5));
		Engine.Run(0.5f);
		// The dice are drawn in order, so the fourth one shows 4.
		Drawn four = Engine.LastFrame.FindAll(d => d.Name == "die")[3];
		Engine.Tap(four.Rect.center.x, four.Rect.center.y);
		Engine.Run(0.6f);
		Assert.Equal(4, RootViewController.shareDelegate.gamedata.steps);
		Assert.DoesNotContain((int)CARD_ID._CARD_ASSIGN_DICE_, Human.allCards);
		TurnBack();
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheStopCardHoldsThePlayerChosenOnTheBoard() {
		Scene.NewGame();
		Char ai = Neighbour();
		UseCard((int)CARD_ID._CARD_STOP_, ai);
		// A stop card does not end the human's turn, so the dice board comes back within 5
		// seconds.
		TurnBack(5); // the human's turn goes on
		Assert.True(ai.isUnableMove());
		Assert.Empty(Human.allCards);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheRobCardTakesTheCardChosenFromTheOtherPlayersHand() {
		Scene.NewGame();
		Char ai = Neighbour();
		ai.allCards.Clear();
		ai.allCards.AddRange(new[] { 5, 6, 7 });
		UseCard((int)CARD_ID._CARD_T_ROB_CARD_, ai);
		Assert.True(Scene.Until(() => AskSelectCardView.delegates() != null && AskSelectCardView.delegates().enabled, 5));
		// Card buttons are named id + 1.
		Scene.Press("card_7"); // card 6
		TurnBack(10);
		Assert.Equal(new[] { 6 }, Human.allCards);
		Assert.Equal(new[] { 5, 7 }, ai.allCards);
		Assert.Empty(Scene.Exceptions);
	}

	// The hype card doubles the fees of the human's street beside it for five days.
	[Fact]
	public void TheHypeCardDoublesTheStreetsFeesForFiveDays() {
		Scene.NewGame();
		BackGroundView bg = ViewPlay.imgBG;
		// The nearest land whose road tile to the right maps back to it, so a piece there stands
		// beside that land.
		BuildData own = LandsNear(Human).First(b => bg.getBuildData(CGPoint.CGPointMake(b.buPos.x + 1, b.buPos.y)) == b);
		Human.currPos = CGPoint.CGPointMake(own.buPos.x + 1, own.buPos.y); // on the road beside it
		bg.moveImageView(Human.imgChar, Human.currPos, 0);
		// With an owner id, upgradeLand gives the land to the human.
		own.upgradeLand(Human._id);
		int fee = own.getLandFee(), day = RootViewController.shareDelegate.gamedata.roundCount;
		UseCard((int)CARD_ID._CARD_HYPING_);
		TurnBack(10);
		Assert.Equal(2 * fee, own.getLandFee());
		// roundCount goes up one a day, so the loop plays the five days the hype lasts and checks
		// each one.
		while (RootViewController.shareDelegate.gamedata.roundCount < day + 5) {
			Assert.True(own.isHyping());
			Scene.Press("dice_board");
			TurnBack();
		}
		Assert.Equal(fee, own.getLandFee());
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void TheBarrierCardGoesOnTheRoadTappedOnTheBoard() {
		Scene.NewGame();
		CGPoint road = CGPoint.CGPointMake(Human.currPos.x + 1, Human.currPos.y);
		UseCard((int)CARD_ID._CARD_BARRIER_, null, "imgRoad (" + road.ToString() + ")");
		TurnBack(5);
		Assert.NotNull(ViewPlay.imgBG.getNPC((int)NPC_ID._NPC_FREE_BARRIER_, road));
		Assert.Empty(Human.allCards);
		Assert.Empty(Scene.Exceptions);
	}

	// The house lands nearest to the player (freed: the AIs may have bought them).
	static BuildData[] LandsNear(Char ch) {
		// landLost frees every house land, so the AIs' buys in the new game do not count.
		foreach (BuildData b in ViewPlay.imgBG.unBuildData) if (b.buType == 0) b.landLost();
		return ViewPlay.imgBG.unBuildData.Cast<BuildData>().Where(b => b.buType == 0)
			.OrderBy(b => Mathf.Abs(b.buPos.x - ch.currPos.x) + Mathf.Abs(b.buPos.y - ch.currPos.y)).ToArray();
	}

	// A card used from the HUD on the target it asks for starts its animation, which does what the card does, ends, and
	// the turn comes back to the human.
	[Theory]
	[InlineData(CARD_ID._CARD_LISHIAUYAU_, "FlySword")]		// the human flies to the road chosen
	[InlineData(CARD_ID._CARD_SUPERMAN_, "FlySword")]		// the player chosen (the human) is flown to the road chosen
	[InlineData(CARD_ID._CARD_JEREMY_, "Jeremy")]			// the human and the player chosen swap places
	[InlineData(CARD_ID._CARD_LINNER_, "PureGod")]			// the bad gods on the board turn good
	[InlineData(CARD_ID._CARD_NUCLEAR_, "Nuclear")]			// the land chosen burns, the players around go to hospital
	[InlineData(CARD_ID._CARD_MONSTER_, "Monster")]			// the building chosen is razed
	[InlineData(CARD_ID._CARD_BUILDUP_, "BuildMan")]		// the human's land chosen gets a floor
	[InlineData(CARD_ID._CARD_DESTROY_BUILD_, "DestroyCar")]	// the building chosen loses a floor
	[InlineData(CARD_ID._CARD_DESTROY_CAR_, "DestroyChar")]		// the human's car wrecks a floor of the building it stops at
	[InlineData(CARD_ID._CARD_CLEAN_, "Cleaner")]			// the roadblocks ahead are swept away
	[InlineData(CARD_ID._CARD_ANU_, "BombVoodoo")]			// the other players are bombed to hospital
	[InlineData(CARD_ID._CARD_SETUP_, "PoliceCar")]			// the player chosen goes to jail
	public void ACardsAnimationDoesWhatTheCardSaysAndHandsTheTurnBack(CARD_ID card, string animation) {
		Scene.NewGame();
		Char me = Human;
		BackGroundView bg = ViewPlay.imgBG;
		// A road tile right of or below b that belongs to b, has nothing on map layer 1 and has no
		// NPC.
		Func<BuildData, CGPoint> beside = b => new[] { CGPoint.CGPointMake(b.buPos.x + 1, b.buPos.y), CGPoint.CGPointMake(b.buPos.x, b.buPos.y + 1) }
			.FirstOrDefault(r => bg.getBuildData(r) == b && bg.map(1, (int)r.x, (int)r.y) == 0 && bg.map(2, (int)r.x, (int)r.y) == 0);
		BuildData[] lands = LandsNear(me);
		// `own` is the nearest land other than theirs.
		BuildData their = lands.First(b => beside(b) != null), own = lands.First(b => b != their);
		Char ai = Neighbour(beside(their)); // on a plain road beside their land
		// The positions are copied as values, since the cards move the pieces later.
		CGPoint theirs = CGPoint.CGPointMake(ai.currPos.x, ai.currPos.y), road = CGPoint.CGPointMake(me.currPos.x + 3, me.currPos.y);
		// Bought by the AI, then two more upgrades give two floors; updateLandBuildImage redraws
		// the building so it can be tapped.
		their.upgradeLand(ai._id); their.upgradeLand(); their.upgradeLand(); their.updateLandBuildImage(true); // two floors
		own.upgradeLand(me._id); own.updateLandBuildImage(true);
		// checkForNextStep(2, true)[1] is the second tile ahead; [0] is its x and [1] its y.
		CGPoint ahead = CGPoint.CGPointMake(me.checkForNextStep(2, true)[1][0], me.checkForNextStep(2, true)[1][1]);
		// A roadblock ahead, for the cleaner card to sweep.
		ViewPlay.imgBG.useBarrier(ahead);
		// The NPC ids that the LINNER row counts as bad gods.
		Func<int, bool> badGods = id => id == 814 || id == 815 || id == 816 || id == 817 || id == 819;
		if (card == CARD_ID._CARD_LINNER_) { // a bad god on the board, as the new day puts one after the first month
			NPC god = NPC.newGodNPC((int)NPC_ID._NPC_MONSTER_);
			// The god is put on the board at its own npcPos.
			god.putNPCAt(god.npcPos);
			ViewPlay.imgBG.npcData.Add(god);
		}
		string roadName = "imgRoad (" + road.ToString() + ")", theirName = "imgLand (" + their.buPos.ToString() + ")";
		switch (card) {
			case CARD_ID._CARD_LISHIAUYAU_: UseCard((int)card, null, roadName); break;
			case CARD_ID._CARD_SUPERMAN_: UseCard((int)card, me, roadName); break;
			case CARD_ID._CARD_JEREMY_: case CARD_ID._CARD_SETUP_: UseCard((int)card, ai); break;
			case CARD_ID._CARD_NUCLEAR_: case CARD_ID._CARD_MONSTER_: case CARD_ID._CARD_DESTROY_BUILD_: UseCard((int)card, null, theirName); break;
			case CARD_ID._CARD_BUILDUP_: UseCard((int)card, null, "imgLand (" + own.buPos.ToString() + ")"); break;
			case CARD_ID._CARD_DESTROY_CAR_: // the next stop on a building wrecks a floor: the walk ends on their land
				UseCard((int)card);
				// The turn must come back first, so the card is spent before the walk is made to
				// end on their land.
				TurnBack(5);
				LandAt(theirs);
				break;
			default: UseCard((int)card); break;
		}
		// The animation must start within 10 seconds and end within 20.
		Assert.True(Scene.Until(() => Playing(animation), 10), animation + " never started");
		Assert.True(Scene.Until(() => !Playing(animation), 20), animation + " never ended");
		// Positions are compared by ToString, because CGPoint is compared as a reference.
		Func<bool> done = () => card switch {
			CARD_ID._CARD_LISHIAUYAU_ or CARD_ID._CARD_SUPERMAN_ => me.currPos.ToString() == road.ToString(),
			CARD_ID._CARD_JEREMY_ => me.currPos.ToString() == theirs.ToString(),
			CARD_ID._CARD_LINNER_ => !bg.npcData.Cast<NPC>().Any(np => badGods(np.npcId)),
			CARD_ID._CARD_NUCLEAR_ => their.buFloor == 0 && ai.inHospitalDays() > 0,
			CARD_ID._CARD_MONSTER_ => their.buFloor == 0,
			CARD_ID._CARD_BUILDUP_ => own.buFloor == 1,
			CARD_ID._CARD_DESTROY_BUILD_ or CARD_ID._CARD_DESTROY_CAR_ => their.buFloor == 1,
			CARD_ID._CARD_CLEAN_ => bg.getNPC((int)NPC_ID._NPC_FREE_BARRIER_, ahead) == null,
			CARD_ID._CARD_ANU_ => ai.inHospitalDays() > 0,
			_ => ai.inJailDays() > 0, // the police card
		};
		Assert.True(Scene.Until(done, 10), "no effect");
		TurnBack();
		Assert.DoesNotContain((int)card, me.allCards);
		Assert.Empty(Scene.Exceptions);
	}
}
