/*
 * Drives the five mini-games through the simulated engine. Open starts the app, presses into the
 * game list and a game, checks that it is in practice mode and closes the how-to board. Each test
 * then taps at what Engine.LastFrame drew, steps frames until the game's state changes, and hands
 * off to AgainThenExit, which checks the replay and exit buttons. NewGameToHumanTurn instead
 * starts a board game, so that startGameEvent can launch a mini-game for the current player:
 * played on its board for a human, decided without a board for an AI. Every test ends with
 * Scene.Exceptions empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The five mini-games, opened from the main menu's game list as practice: each is played by tapping what it draws,
// ends, and offers play again and exit.
public class LittleGameTests {
	static LittleGameBase Open(string button) {
		Scene.Start();
		Scene.Press("menu_btn_game");
		Scene.Press(button);
		LittleGameBase game = LittleGameBase.delegates();
		Assert.True(game.isPractice);
		// The empty-name press closes the how-to board, so the caller starts at the game's own
		// first screen.
		Scene.Press(""); // the how-to board
		return game;
	}

	/// <summary>
	/// Counts each second as 30 frames, so 5 allows up to 150 frames; done is checked before every
	/// frame and once more after the loop, so a timeout fails with the limit in its message.
	/// </summary>
	static void RunUntil(Func<bool> done, float seconds) {
		for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Frame();
		Assert.True(done(), "not reached in " + seconds + " s");
	}

	/// <summary>
	/// Picks, among the drawn items whose name starts with prefix and whose centre y is under the
	/// limit, the one with the largest Rect.y; null if none qualify. For example, coins at y 100
	/// and 300 with a limit of 500 give the one at 300.
	/// </summary>
	static Drawn Lowest(string prefix, float below) {
		Drawn low = null;
		foreach (Drawn d in Engine.LastFrame)
			if (d.Name.StartsWith(prefix) && d.Rect.center.y < below && (low == null || d.Rect.y > low.Rect.y)) low = d;
		return low;
	}

	// The end board's two buttons: play again restarts the round, exit goes back to the game list.
	static void AgainThenExit(LittleGameBase game, string board, Action playRound) {
		// The first wait allows 15 s for the end board after the round the caller has already
		// played.
		RunUntil(() => Scene.Find("button", board + "_ask_exit") != null, 15);
		Scene.Press(board + "_ask_playagain");
		// Play again must leave the time-up state at once, before the replayed round runs.
		Assert.NotEqual(GAME_STATE.STATE_TIMEUP, game.state);
		playRound();
		// The longer 45 s limit covers a whole second round.
		RunUntil(() => Scene.Find("button", board + "_ask_exit") != null, 45);
		Scene.Press(board + "_ask_exit");
		// Exit disables the game and draws the game list's first button again.
		Assert.False(game.enabled);
		Assert.NotNull(Scene.Find("button", "menu_gamebtn1"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void AngelCoinCatchesFallingCoinsWithinThirtySeconds() {
		LittleGameBase game = Open("menu_gamebtn1");
		RunUntil(() => game.state == GAME_STATE.STATE_PLAY, 5);
		// Time.time is read when play starts, so the round's length can be checked against 31 s.
		float begin = Time.time;
		while (game.state == GAME_STATE.STATE_PLAY) {
			Drawn coin = Lowest("lg1_money", 500);
			// Taps at the chosen coin's x and a fixed y of 500; with no coin above that line, it
			// only advances a frame.
			if (coin != null) Engine.Tap(coin.Rect.center.x, 500); else Engine.Frame();
		}
		Assert.True(Time.time - begin < 31);
		Assert.True(game.score > 0);
		AgainThenExit(game, "lg1", () => { });
	}

	// Taps each god as it shows until the time is up; the number of taps.
	static int ShootGods(LittleGameBase game) {
		RunUntil(() => game.state == GAME_STATE.STATE_PLAY, 5);
		int hits = 0;
		while (game.state == GAME_STATE.STATE_PLAY) {
			Drawn god = Engine.LastFrame.Find(d => d.Name == "map_npc_Atlas");
			if (god == null) { Engine.Frame(); continue; }
			Engine.Tap(god.Rect.center.x, god.Rect.center.y);
			// Without this frame the same god could be found, tapped and counted again.
			Engine.Frame(); // the god hit on the release leaves the next frame
			hits++;
		}
		return hits;
	}

	[Fact]
	public void ShootGodScoresFivePerGodHit() {
		LittleGameBase game = Open("menu_gamebtn2");
		int hits = ShootGods(game);
		Assert.True(hits > 10);
		// Every counted tap must have scored five points, e.g. 12 hits give 60.
		Assert.Equal(5 * hits, game.score);
		AgainThenExit(game, "lg1", () => { });
	}

	[Fact]
	public void GuessRabbitPaysTheChosenLevelForTheRabbitsBox() {
		LittleGameBase game = Open("menu_gamebtn3");
		// The chosen level's value is the part of its name after the 10-character "lg3_point_"
		// prefix, and it is the exact score expected after a correct pick.
		Drawn level = Lowest("lg3_point_", 640);
		Scene.Press(level.Name);
		RunUntil(() => Scene.Find("image", "lg3_rabbit_inbox") != null, 10);
		// The rabbit's box is the one whose centre lies within 20 px of the rabbit image's left
		// edge plus 50. Its index in the drawn list is kept, and the box is found again by that
		// index once play starts, not by its earlier position.
		float x = Scene.Find("image", "lg3_rabbit_inbox").Rect.x + 50;
		List<Drawn> boxes = Engine.LastFrame.FindAll(d => d.Name == "lg3_box");
		int box = boxes.FindIndex(b => Mathf.Abs(b.Rect.center.x - x) < 20); // boxes are drawn in their own order
		RunUntil(() => game.state == GAME_STATE.STATE_PLAY, 20);
		Drawn pick = Engine.LastFrame.FindAll(d => d.Name == "lg3_box")[box];
		Engine.Tap(pick.Rect.center.x, pick.Rect.center.y);
		Assert.Equal(int.Parse(level.Name.Substring(10)), game.score);
		AgainThenExit(game, "lg3", () => Scene.Press(Lowest("lg3_point_", 640).Name));
	}

	[Fact]
	public void MatchCardKeepsTheMatchedPairs() {
		LittleGameBase game = Open("menu_gamebtn4");
		RunUntil(() => game.state == GAME_STATE.STATE_PLAY, 5);
		Engine.Run(1); // the cards settle on their places
		var faces = new List<KeyValuePair<Vector2, string>>();
		// Returns the face first seen within 20 px of the point; for an unseen point Find returns
		// the default pair, whose Value is null.
		Func<Vector2, string> known = p => faces.Find(k => (k.Key - p).magnitude < 20).Value;
		Func<Vector2, string> flip = p => {
			Engine.Tap(p.x, p.y);
			Engine.Run(0.4f);
			// Takes the last drawn card_ item near the tap; a null face is recorded too, and it
			// reads back the same as unseen.
			string face = Engine.LastFrame.FindLast(d => d.Name.StartsWith("card_") && (d.Rect.center - p).magnitude < 20)?.Name;
			faces.Add(new KeyValuePair<Vector2, string>(p, face));
			return face;
		};
		var matched = new List<int>();
		while (game.state == GAME_STATE.STATE_PLAY) {
			List<Drawn> down = Engine.LastFrame.FindAll(d => d.Kind == "button" && d.Name == ""); // face-down cards
			if (down.Count < 2) { Engine.Frame(); continue; }
			// The first pick is a card never seen, to learn a new face; once all are seen, the
			// first face-down card.
			Vector2 a = (down.Find(d => known(d.Rect.center) == null) ?? down[0]).Rect.center;
			string fa = flip(a);
			// The second pick is, in order: a card remembered with the same face, an unseen card,
			// or any other.
			Drawn b = down.Find(d => d.Rect.center != a && known(d.Rect.center) == fa)
				?? down.Find(d => d.Rect.center != a && known(d.Rect.center) == null) ?? down.Find(d => d.Rect.center != a);
			// Only a matching pair counts; the number after the 5-character "card_" prefix, minus
			// one, is recorded, e.g. card_7 gives 6. The list must equal PLAYER_PLAY() in the same
			// order.
			if (fa != null && flip(b.Rect.center) == fa) matched.Add(int.Parse(fa.Substring(5)) - 1);
			// Waits before the face-down buttons are searched again.
			Engine.Run(1.2f);
		}
		Assert.NotEmpty(matched);
		Assert.Equal(matched, MatchCardGame.PLAYER_PLAY());
		AgainThenExit(game, "lg1", () => { });
	}

	[Fact]
	public void RouletteStopsOnAGodOfTheWheel() {
		LittleGameBase game = Open("menu_gamebtn5");
		// The result must be one of these twelve ids; their order in the array is not checked.
		int[] wheel = { 810, 814, 811, 815, 812, 816, 813, 817, 818, 819, 820, 802 };
		Scene.Press("lg5_go");
		Assert.Equal(GAME_STATE.STATE_PLAY, game.state);
		RunUntil(() => game.state == GAME_STATE.STATE_TIMEUP, 30);
		Engine.Frame();
		Assert.Contains(int.Parse(RouletteGame.PLAYER_PLAY()), wheel);
		AgainThenExit(game, "lg1", () => Scene.Press("lg5_go"));
	}

	// On the board: a new game from the menu, run to the first human turn.
	static Char NewGameToHumanTurn() {
		Scene.Start();
		// Accepts the default choices on each screen, then waits up to 60 s for the dice button
		// that marks a human turn.
		foreach (string b in new[] { "menu_btn_play", "menu_play", "menu_next", "menu_next" }) Scene.Press(b);
		RunUntil(() => Scene.Find("button", "dice_board") != null, 60);
		return ViewPlay.delegates.getCurrChar();
	}

	[Fact]
	public void ABoardTileGamePlaysForTheCurrentPlayerAndPaysItsScore() {
		Char ch = NewGameToHumanTurn();
		// Card points are read before the game, so the payout can be checked as exactly points
		// plus score.
		int points = ch.cardPoint;
		ViewPlay.delegates.StartCoroutine(ViewPlay.delegates.startGameEvent((int)GAME_ID.GAME_SHOOTGOD)); // as its tile does
		Engine.Run(0.5f);
		LittleGameBase game = LittleGameBase.delegates();
		// Started from the board, the game is not in practice mode and belongs to the current
		// player's id.
		Assert.False(game.isPractice);
		Assert.Equal(ch._id, game.playerId);
		Scene.Press("");
		ShootGods(game);
		Assert.True(game.score > 0);
		// Nothing on the end board is pressed here.
		RunUntil(() => !game.enabled, 5); // it leaves by itself
		Assert.Equal(points + game.score, ch.cardPoint);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void ABoardRouletteSticksItsGodOnThePlayer() {
		Char ch = NewGameToHumanTurn();
		ViewPlay.delegates.StartCoroutine(ViewPlay.delegates.startGameEvent((int)GAME_ID.GAME_ROULETTE));
		Engine.Run(0.5f);
		Scene.Press("");
		Scene.Press("lg5_go");
		// The stuck state must be the landed id minus 810, e.g. 814 gives 4.
		RunUntil(() => !LittleGameBase.delegates().enabled, 30);
		Assert.Equal(int.Parse(RouletteGame.PLAYER_PLAY()) - 810, ch.stickState()); // gods 810..820 (802, a bomb, is no god)
		Assert.Empty(Scene.Exceptions);
	}

	[Theory]
	[InlineData(41, 5, 69, 0)] // AngelCoinGame.AI_PLAY: card points
	[InlineData(44, 0, 0, 1)]  // MatchCardGame.AI_PLAY: one to five cards
	public void AnAIPlayersTileGameIsDecidedByAIPlay(int tile, int minPoints, int maxPoints, int minCards) {
		Char ch = NewGameToHumanTurn();
		BackGroundView map = ViewPlay.imgBG;
		int n = map.Num0 * map.Num1, x, y;
		// Scans the tiles from the last index down: x = n % Num0 and y = n / Num0, stopping at the
		// first layer-1 tile equal to tile, or at n = 0. For example, Num0 = 20 and n = 45 give
		// (5, 2). The next assert catches a scan that reached 0 without a match.
		do { n--; x = n % map.Num0; y = n / map.Num0; } while (n > 0 && map.map(1, x, y) != tile);
		Assert.Equal(tile, map.map(1, x, y));
		ch.isAI = true; // its walk ends on the game's tile
		ch.currPos = CGPoint.CGPointMake(x, y);
		ch.go_state = DO_STATE_ID._DO_WALK;
		// Points and cards are read first; the gains must fall within the InlineData ranges.
		int points = ch.cardPoint, cards = ch.allCards.Count;
		// The game id passed is the tile id minus 40, e.g. 41 gives 1.
		ViewPlay.delegates.StartCoroutine(ViewPlay.delegates.startGameEvent(tile - 40));
		Engine.Run(0.5f);
		// For an AI no mini-game board opens, and AI_PLAY alone sets the gains.
		Assert.Null(LittleGameBase.delegates());
		Assert.InRange(ch.cardPoint - points, minPoints, maxPoints);
		Assert.InRange(ch.allCards.Count - cards, minCards, 5);
		Assert.Empty(Scene.Exceptions);
	}
}
