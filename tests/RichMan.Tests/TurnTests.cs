using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A new game from its setup to the turns: the human's roll and walk, buying free land, the AI's turns, rent.
public class TurnTests {
	// The seeds make the human's first roll end on free land and an AI later land on the human's land.
	[Theory]
	[InlineData(0, 5)]
	[InlineData(1, 16)]
	public void ANewGamePlaysTheTurnsBuyingLandAndPayingRent(int mapPage, int seed) {
		Scene.NewGame(mapPage, seed);
		GameData game = RootViewController.shareDelegate.gamedata;
		Char human = ViewPlay.delegates.getCurrChar();
		Assert.False(human.isAI);
		Assert.Equal(mapPage == 0 ? Constants.LEVEL_ID._LEVEL_TAIWAN_ : Constants.LEVEL_ID._LEVEL_CHINA_, game.level);

		// the dice roll and the piece walks that many tiles (taking an arrow at a crossing) onto free land, which is offered
		List<Vector2> walked = new List<Vector2> { human.currPos.toVector2() };
		Scene.Press("dice_board");
		Assert.True(Scene.Until(() => {
			// A tile is added only when the position changes, so each step of the walk counts once
			// and the count can be checked against the roll.
			if (walked.Last() != human.currPos.toVector2()) walked.Add(human.currPos.toVector2());
			// Passing false only takes arrows at crossings, so the human neither rolls again nor
			// buys before the offer is checked.
			PlayHuman(false);
			return UpgradeLandView.delegates() != null && Scene.Find("button", "ok") != null;
		}, 30), "no offer of the land");
		Assert.Equal(game.steps, walked.Count - 1);
		BuildData land = UpgradeLandView.delegates().builddata;
		Assert.Equal(-1, land.buOwner);

		// buying takes the price shown from the cash and makes the human the owner
		List<Drawn> offer = new List<Drawn>(Engine.LastFrame);
		int cash = human.money;
		Scene.Press("ok");
		Assert.Equal(human._id, land.buOwner);
		Assert.True(human.money < cash);
		Assert.Contains(offer, d => d.Kind == "label" && d.Name == Game.numberCommaFormat(cash - human.money));

		// an AI's turn follows; later one lands on the human's land and pays its rent to the human
		Assert.True(Scene.Until(() => ViewPlay.delegates.getCurrChar().isAI, 10), "no AI turn");
		Char[] all = game.playTurnIds.Select(id => ViewPlay.delegates.getIdChar(id)).ToArray();
		int h = System.Array.IndexOf(all, human);
		int[] before = all.Select(c => c.money).ToArray();
		Char payer = null;
		int rent = 0;
		Assert.True(Scene.Until(() => {
			for (int i = 0; i < all.Length; i++) {
				rent = before[i] - all[i].money;
				if (all[i].isAI && rent > 0 && all[h].money - before[h] == rent) payer = all[i];
				// It returns in the same pass that set payer, so rent still holds that payer's
				// loss.
				if (payer != null) return true;
			}
			// The baseline is reset after every step, so only a change within one step can match
			// as rent.
			before = all.Select(c => c.money).ToArray();
			PlayHuman(true);
			return false;
		}, 120), "no rent paid to the human");
		BuildData rented = ViewPlay.imgBG.getBuildData(payer.currPos);
		Assert.Equal(human._id, rented.buOwner);
		Assert.Equal(ViewPlay.imgBG.caculateLandFees(rented.buPos), rent);
		Assert.Empty(Scene.Exceptions);
	}

	// The human's part: roll when the dice board is up, take the last arrow at a crossing, buy what is offered.
	internal static void PlayHuman(bool roll) {
		if (ViewPlay.delegates.getCurrChar().isAI) return;
		Drawn arrow = Scene.Find("image", "select_arr");
		if (SelectDirView.delegates() != null && arrow != null) Engine.Tap(arrow.Rect.center.x, arrow.Rect.center.y);
		else if (roll && Scene.Find("button", "dice_board") != null) Scene.Press("dice_board");
		else if (roll && UpgradeLandView.delegates() != null && Scene.Find("button", "ok") != null) Scene.Press("ok");
	}
}
