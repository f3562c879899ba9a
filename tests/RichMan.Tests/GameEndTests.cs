using UnityEngine;
using Xunit;

// The end of a game: the target property, the time limit (richest wins), one player or no human left;
// GameOverView's results, the map's completion and the counts once per game id, the ending, back to the menu.
public class GameEndTests {
	static GameData Data { get { return RootViewController.shareDelegate.gamedata; } }
	/// <summary>
	/// The human is the one in turn order whose id is not in aiCharId.
	/// </summary>
	static Char Human { get { return ViewPlay.delegates.getIdChar(Data.playTurnIds.Find(id => !Data.aiCharId.Contains(id))); } }
	static Char AI { get { return ViewPlay.delegates.getIdChar(Data.aiCharId[0]); } }
	/// <summary>
	/// The count is the record's third field.
	/// </summary>
	static int Count(ACHIEVE_ID id) { return int.Parse(AchieveView.getLastAchievement(id)[2]); }

	// A new game set on SelectView's rows (tapped: 0 target, 1 starting cash, 3 players) on map page `page`, the human
	// picking character `face` (2 = options1_player2), up to the human's dice board; the human then plays on auto
	// (isAI, as DebugView sets it) so that no prompt waits for a tap.
	static void NewGame(int page, int face, params int[] rows) {
		NewGame(MySettings.SALE_MODE._SALE_NORMAL_, page, face, rows);
	}
	static void NewGame(MySettings.SALE_MODE mode, int page, int face, params int[] rows) {
		Scene.Start(mode);
		Scene.Press("menu_btn_play");
		Scene.Press("menu_play");
		Engine.Run(1.5f);
		// Each tap at (885,163) turns one map page, and the page takes a second to slide in.
		for (int i = 0; i < page; i++) { Engine.Tap(885, 163); Engine.Run(1); }
		// Row y = 187 + 90 * row: row 3 is at 457.
		foreach (int row in rows) { Engine.Tap(301, 187 + 90 * row); Engine.Run(0.5f); }
		Scene.Press("menu_next");
		Engine.Run(1.5f);
		if (face > 1) Scene.Press("options1_player" + face + "_1");
		Scene.Press("menu_next");
		Assert.True(Scene.Until(() => Scene.Find("button", "dice_board") != null, 90), "the human's turn never came");
		Human.isAI = true;
	}

	// Rolls the dice and runs the game (tapping on at the month's bank screen) to the results, checks them and the
	// records, and presses ok back to the menu. Returns the winner.
	static Char PlayToTheEnd(float seconds) {
		Scene.Press("dice_board");
		Assert.True(Scene.Until(() => {
			BankCaculateView bank = BankCaculateView.delegates();
			// The bank screen takes a tap only once lockButton is off.
			if (bank != null && bank.enabled && !bank.lockButton) Engine.Tap(480, 320);
			return GameOverView.delegates() != null && GameOverView.delegates().enabled;
		}, seconds), "the game never ended");
		Engine.Run(1);
		// checkPropertyRank()[0][0] is the id ranked first.
		Char winner = ViewPlay.delegates.getIdChar(ViewPlay.delegates.checkPropertyRank()[0][0]);
		bool humanWon = winner == Human;
		Assert.NotNull(Scene.Find("image", humanWon ? "gameover_win" : "gameover_lose"));
		Assert.NotNull(Scene.Find("label", "1. " + SYSTEM_MSG.msgType(29, winner._id)));
		Assert.NotNull(Scene.Find("label", "$" + Game.numberCommaFormat(winner.getTotalProperty())));
		// The map counts as completed only when the human won.
		Assert.Equal(humanWon, Data.completeLevel[(int)Data.level]);
		// A finished game id can pay no reward again.
		Assert.False(Data.isRewardableGameID(Data.uniqueGameId));
		Assert.Equal(1, Count(ACHIEVE_ID.PLAYED));
		Assert.Equal(humanWon ? 1 : 0, Count(ACHIEVE_ID.WON));
		Scene.Press("ok");
		Assert.Equal(STATE_ID.MENU, RootViewController.shareDelegate.nowState);
		Assert.False(GameOverView.delegates().enabled);
		// -1 leaves no game to continue.
		Assert.Equal(-1, Data.contiGameId);
		Assert.Empty(Scene.Exceptions);
		return winner;
	}

	[Fact]
	public void TheTimeLimitEndsTheGameWithTheRichestWinning() {
		// The players row is tapped twice, which gives 2 players.
		NewGame(0, 1, 3, 3);
		Data.initGameTimeDeadlineRounds(1);	// as SelectView's setGameConditions does, with a month (its rows start at 3)
		Char winner = PlayToTheEnd(900);
		Assert.True(Data.roundCount >= Data.gameTime);
		Assert.Equal(winner, ViewPlay.delegates.getCurrChar());	// checkGameTime gives the winner the turn
	}

	// Target $300,000, starting cash $200,000, 2 players, in a channel that pays a won game in tokens: one pays the
	// other $100,000 (as rent would) and at the end of the human's turn the one at the target wins.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ReachingTheTargetPropertyWinsAndIsRewardedOnce(bool human) {
		NewGame(MySettings.SALE_MODE._SALE_CM_MAP_, 0, 1, 0, 1, 3, 3);
		Assert.Equal(300000, Data.winCondition);
		Char rich = human ? Human : AI, poor = human ? AI : Human;
		// 200,000 + 100,000 = 300,000 is the target exactly, so `rich` wins at the end of the
		// turn.
		poor.pay(100000, rich._id);
		Assert.Equal(rich, PlayToTheEnd(60));
		// The channel pays 2,000 tokens, and only for a human win.
		Assert.Equal(human ? 2000 : 0, GameData.ownedToken);
		// the same game reaching its end again (its autosave loaded) counts and pays nothing more
		ViewPlay.delegates.startVictoryEvent();
		Engine.Run(1);
		Assert.NotNull(Scene.Find("button", "ok"));
		Assert.Null(Scene.Find("label", "+2,000"));
		Assert.Equal(human ? 2000 : 0, GameData.ownedToken);
		Assert.Equal(1, Count(ACHIEVE_ID.PLAYED));
		Assert.Equal(human ? 1 : 0, Count(ACHIEVE_ID.WON));
		Assert.Empty(Scene.Exceptions);
	}

	// 2 players: one owes the government more than its cash (as a tax would) and goes bankrupt at its turn. The human
	// left wins; with no human left, the game ends (BankruptView) straight back at the menu, with no results.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OnePlayerOrNoHumanLeftEndsTheGame(bool humanBankrupt) {
		NewGame(0, 1, 3, 3);
		Char loser = humanBankrupt ? Human : AI, other = humanBankrupt ? AI : Human;
		// The debt is 1,000 more than the cash, and -2 pays it to the government.
		loser.pay((int)loser.getTotalCash() + 1000, -2);
		if (!humanBankrupt) {
			Assert.Equal(other, PlayToTheEnd(120));
		} else {
			Scene.Press("dice_board");
			Assert.True(Scene.Until(() => RootViewController.shareDelegate.nowState == STATE_ID.MENU, 120), "the game never ended");
			Assert.Equal(-1, Data.contiGameId);
			// The game ends with no results, so no GameOverView is created.
			Assert.Null(GameOverView.delegates());
		}
		Assert.Equal(CHAR_STATE_ID.DIED, loser.char_state);
	}

	// The last map won (Taiwan won before, China now) with a character other than 0: the winner's ending, then the
	// achievement, then the menu.
	[Fact]
	public void WinningTheLastMapShowsTheWinnersEndingThenTheMenu() {
		// Page 1 is the last map; face 2 is a character other than 0.
		NewGame(1, 2, 0, 1, 3, 3);
		EncryptedPlayerPrefs.SetString("completeLevel", "True");	// saved by an earlier run: read back before written
		Char winner = Human;
		AI.pay(100000, winner._id);
		Assert.Equal(winner, PlayToTheEnd(60));
		Assert.DoesNotContain(0, Data.playTurnIds);	// character 0's texts are not loaded
		// Taiwan and China won, the third map not.
		Assert.StartsWith("True,True,False,", EncryptedPlayerPrefs.GetString("completeLevel", ""));
		Assert.True(CharInfoView.delegates().enabled);
		Engine.Run(1);
		Assert.NotNull(Scene.Find("image", "end_player" + (winner._id + 1)));
		// The winner's ending text is looked up with key id * 100.
		string line = SYSTEM_MSG.msgType(49, winner._id * 100);
		Assert.NotEqual("", line);
		Assert.NotNull(Scene.Find("label", line));
		// lockButton stays on until the ending is done, and taps are ignored until then.
		Assert.True(Scene.Until(() => !CharInfoView.delegates().lockButton, 30), "the ending never finished");
		Engine.Tap(480, 320);
		Engine.Run(1);
		Assert.False(CharInfoView.delegates().enabled);
		Assert.True(AchieveView.delegates().enabled);
		// The achievement's button has no name.
		Assert.True(Scene.Until(() => Scene.Find("button", "") != null, 5));
		Engine.Tap(480, 320);
		Engine.Run(1);
		Assert.False(AchieveView.delegates().enabled);
		Assert.NotNull(Scene.Find("button", "menu_btn_play"));
		Assert.Empty(Scene.Exceptions);
	}
}
