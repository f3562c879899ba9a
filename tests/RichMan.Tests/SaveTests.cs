using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Saving and loading a game: the HUD's system menu saves to a slot, the menu's Load and Resume
// load it after a restart, saving over a used slot asks first, the carrier channel's gate on saving.
public class SaveTests {
	/// <summary>
	/// Read on every use, so it follows the current scene after a restart.
	/// </summary>
	static GameData Data { get { return RootViewController.shareDelegate.gamedata; } }

	// Plays the game through what it draws: the human rolls, takes the first way, answers "ok"/"exit", starts mini-games.
	static void PlayUntil(Func<bool> done) {
		// The loop stops after 6000 rounds of 0.2 s, which is 1200 simulated seconds.
		for (int i = 0; i < 6000 && !done(); i++) {
			// The order matters. First come the dice, OK, exit and "_go" buttons, then the OK
			// image, then the select arrow, and only then an unnamed button.
			Drawn b = Engine.LastFrame.FindLast(d => d.Kind == "button" && (d.Name == "dice_board" || d.Name == "ok" || d.Name == "exit" || d.Name.EndsWith("_go")))
				?? Scene.Find("image", "ok") ?? Scene.Find("image", "select_arr")
				?? Engine.LastFrame.FindLast(d => d.Kind == "button" && d.Name == "" && d.Rect.x != -15);
			if (b != null) Engine.Tap(b.Rect.center.x, b.Rect.center.y);
			Engine.Run(0.2f);
		}
		Assert.True(done(), "not reached by day " + Data.roundCount);
	}

	static bool HumansTurn() { return Scene.Find("button", "dice_board") != null; }

	static void Tap(Drawn d) { Engine.Tap(d.Rect.center.x, d.Rect.center.y); Engine.Run(0.5f); }

	// The HUD's system menu, Save, the first slot's board.
	static void SaveToSlot1() {
		Scene.Press("info_system");
		Scene.Press("system_save");
		Tap(Engine.LastFrame.Find(d => d.Kind == "button" && d.Name == "load_1"));
	}

	static string State() {
		// One string holds the date, turn order, current turn, lottery, each player's money, bank,
		// position, cards, stocks and tickets, every building and every stock. Equal strings mean
		// the same game.
		List<string> s = new List<string> { Data.getGameDateInfo(), string.Join(",", Data.playTurnIds), "" + Data.whosTurn, "" + Data.lottery };
		foreach (int id in Data.playTurnIds) {
			Char c = ViewPlay.delegates.getIdChar(id);
			s.Add(id + ":" + c.money + ":" + c.bank + ":" + c.currPos.ToString() + ":" + string.Join(",", c.allCards) + ":"
				+ string.Join(",", c.ownStocks.Select(k => k.stockId + "x" + k.ownedNum)) + ":" + c.lotteries);
		}
		foreach (BuildData b in ViewPlay.imgBG.unBuildData) s.Add(b.buOwner + "/" + b.buBuildingId + "/" + b.buFloor + "/" + b.buFee);
		foreach (StockData k in StockSystem.sharedSystem().stocks) s.Add(k.price + "/" + k.amount);
		return string.Join("|", s);
	}

	[Fact]
	public void AGameSavedToASlotLoadsAfterARestartAndPlaysOn() {
		Scene.NewGame();
		// Waits until a building, a stock and a card exist, so the save covers every part of
		// State().
		PlayUntil(() => HumansTurn() && ViewPlay.imgBG.unBuildData.Cast<BuildData>().Any(b => b.buFloor > 0)
			&& Data.playTurnIds.Any(id => ViewPlay.delegates.getIdChar(id).ownStocks.Count > 0)
			&& Data.playTurnIds.Any(id => ViewPlay.delegates.getIdChar(id).allCards.Count > 0));
		SaveToSlot1();
		string saved = State();
		int day = Data.roundCount;
		Scene.Restart();
		Scene.Press("menu_btn_play");
		Scene.Press("menu_load");
		Tap(Engine.LastFrame.Find(d => d.Kind == "button" && d.Name == "load_1"));
		Assert.True(Scene.Until(() => ViewPlay.delegates.isReadyToPlay, 30));
		Assert.Equal(saved, State());
		// The loaded game must also play on past the saved day.
		PlayUntil(() => Data.roundCount > day);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void ResumeIsOffWithoutAnAutosaveAndLoadsIt() {
		Scene.Start();
		Scene.Press("menu_btn_play");
		Assert.Null(Scene.Find("button", "menu_resume"));
		Scene.NewGame();
		PlayUntil(() => Data.roundCount >= 3 && HumansTurn());
		// Slot 0 is the autosave. Field 1 holds its date and fields 17 onward the players, each
		// starting with id, money and bank.
		ArrayList auto = PlayerPrefsJ.GetArrayList("saveGameId[0]");
		Assert.StartsWith(auto[1] + "/", Data.getGameDateInfo());	// written today, before the first turn
		Scene.Restart();
		Scene.Press("menu_btn_play");
		Scene.Press("menu_resume");
		Assert.True(Scene.Until(() => ViewPlay.delegates.isReadyToPlay, 30));
		Assert.StartsWith(auto[1] + "/", Data.getGameDateInfo());
		for (int i = 0; i < Data.playTurnIds.Count; i++) {
			ArrayList p = (ArrayList)auto[17 + i];
			Char c = ViewPlay.delegates.getChar(i);
			Assert.Equal(p[0] + ":" + p[1] + ":" + p[2], c._id + ":" + c.money + ":" + c.bank);
		}
		Assert.True(Scene.Until(HumansTurn, 90));
		Assert.Empty(Scene.Exceptions);
	}

	// Each day's autosave; on the day of the lottery draw (day 15 with this seed) and of the interest (day 32) only the
	// draw and the interest write it.
	[Fact]
	public void TheAutosaveIsWrittenEveryDayTheDrawAndInterestDaysToo() {
		Scene.NewGame();
		HashSet<int> saved = new HashSet<int>();
		PlayUntil(() => {
			ArrayList info = Data.loadGameInfo(0);
			// The autosave counts for a day when its date field (index 2) is a prefix of today's
			// date.
			if (info != null && Data.getGameDateInfo().StartsWith(info[2] + "/")) saved.Add(Data.roundCount);
			return Data.roundCount > 32;
		});
		// Every day from 1 to 33 must have an autosave, the draw and interest days included.
		Assert.Equal(Enumerable.Range(1, 33), saved.OrderBy(d => d));
		Assert.Empty(Scene.Exceptions);
	}

	[Theory]
	[InlineData("cancel", false)]
	[InlineData("ok", true)]
	public void SavingOverAUsedSlotAsksFirst(string answer, bool overwritten) {
		Scene.NewGame();
		SaveToSlot1();
		string old = PlayerPrefs.GetString("saveGameId[1]"), oldDate = "" + Data.loadGameInfo(1)[2];
		Scene.Press("menu_back");
		int day = Data.roundCount;
		PlayUntil(() => Data.roundCount > day && HumansTurn());
		SaveToSlot1();
		// The second save must not write before the player answers.
		Assert.Equal(old, PlayerPrefs.GetString("saveGameId[1]"));
		Assert.NotNull(Scene.Find("label", BasicView.SYSTEM_MSG.msgType(1, 10, null)));
		Tap(Scene.Find("image", answer));
		// When the slot is overwritten, its date equals the first three "/" fields of today's
		// date.
		Assert.Equal(overwritten ? string.Join("/", Data.getGameDateInfo().Split('/').Take(3)) : oldDate, "" + Data.loadGameInfo(1)[2]);
		Assert.Empty(Scene.Exceptions);
	}

	// SWD_CM channels refuse saving on the STAR and KOREA maps until the lite unlock is bought (LoadView.pressSave).
	[Fact]
	public void TheCarrierChannelRefusesSavingOnItsLockedMaps() {
		Scene.NewGame();
		// The channel is switched after NewGame, so the game itself was started in the normal
		// channel.
		MySettings.APP_SALE_MODE = MySettings.SALE_MODE.SWD_CM;
		Data.level = Constants.LEVEL_ID._LEVEL_STAR_;	// as SelectView sets it; that map doesn't ship
		SaveToSlot1();
		Assert.False(PlayerPrefs.HasKey("saveGameId[1]"));
		Assert.Empty(Scene.Exceptions);
	}
}
