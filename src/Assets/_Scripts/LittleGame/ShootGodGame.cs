/*
 * Awake registers the game as the static view and resets it. Update runs only in the play state:
 * it counts down whole seconds, ends the round at zero, drops gods that were hit or have expired,
 * and puts a new god into a free hole at random intervals. drawGame draws every god each frame;
 * tapping one during play scores GOD_SCORE and marks it hit, and the next Update removes it. At
 * time-up a banner shows first, then either the practice board or an exit.
 */
using System.Collections.Generic;
using UnityEngine;

//射神: 神明從洞口冒出, 限時內點中就打下來
public class ShootGodGame : LittleGameBase {
	private const int TIME_LIMIT = 30;
	private const int GOD_SCORE = 5;
	private static int[] god_ids = new int[] {810, 811, 812, 813, 814, 815, 816, 817};
	private static Vector2[] holes = new Vector2[] {
		new Vector2(330, 220), new Vector2(530, 220), new Vector2(730, 220),
		new Vector2(330, 420), new Vector2(530, 420), new Vector2(730, 420)};
	private List<MovingView> gods = new List<MovingView>(); // frame = hole, tag = npc id, tp = time to hide
	private Vector2 timePos = new Vector2(90, 32);
	private Vector2 playAgainPos = new Vector2(32, 94);
	private Vector2 exitPos = new Vector2(232, 94);

	void Awake() {
		LittleGameBase.staticView = this;
		gameId = 2;
		timeLimit = TIME_LIMIT;
		backgroundSrc = "black";
		image_folder = "littlegame";
		initGame();
	}

	public static string AI_PLAY() {
		// The score is GOD_SCORE times a value from 0 to 12; a remainder of 7 gives "35", and the
		// largest possible result is 60.
		return "" + GOD_SCORE * (Constants.rand.Next() % 13);
	}

	protected override void initGame() {
		gameId = 2;
		isPlaying = true;
		score = 0;
		timeStamp = timeLimit;
		gods.Clear();
	}

	public override void drawGame() {
		drawImage(0, 0, "lg2_back");
		exAtlas ea = loadAtlas("map_npc_Atlas");
		foreach (MovingView god in gods) {
			int k = ea.GetIndexByName("npc_" + god.tag + "_s@2x");
			exAtlas.Element e = ea.elements[k];
			Rect r = drawRectImage(god.center.x, god.center.y, ea.texture, e.coords,
				new Vector2(e.trimRect.width, e.trimRect.height), 0f, 1f, TextAnchor.MiddleCenter);
			// The isHit check stops a god from scoring twice before the next Update removes it.
			if (state == GAME_STATE.STATE_PLAY && !god.isHit && Button(r)) {
				playSound("Effect 00028");
				god.isHit = true;
				score += GOD_SCORE;
				scoreRedLightBlinkRepeat(1f);
			}
		}

		drawImage(10, 400, loadImage("lg2_player_" + (playerId + 1), folder(GameData.suit_name(playerId)) + image_folder));
		drawImage(0, 560, "lg4_name_bar");
		drawFrameImage(12, 582, "lg2_player_name", playerId, 3, Mathf.CeilToInt(13.666667f));

		drawImage(20, 10, "lg_second_board");
		// The timer digits switch to the second image once 10 seconds or fewer remain.
		drawNumber(timePos, "" + timeStamp, loadImage((timeStamp > 10) ? "second_boad_number" : "second_boad_number2"), -15);
		drawImage(750, 10, "lg_score_board");
		if (redLightTime > 0) {
			redLightTint.a = redLightTime;
			drawTintImage(760, 18, "lg_score_redlight", redLightTint);
			redLightTime -= 0.05f;
		}
		drawNumber(780, 34, string.Format("{0:000}", score), "lg_score_number");

		switch (state) {
		case GAME_STATE.STATE_HINT:
			Rect clickRect = drawImage(480, 320, "lg2_how", TextAnchor.MiddleCenter);
			if (GUI.Button(clickRect, "")) {
				playSound("Effect 00001");
				initReady();
			}
			break;
		case GAME_STATE.STATE_TIMEUP:
			// tp is set by gameOver, so the time-up banner stays for LEAVING_DELAY seconds after
			// the round ends.
			if (Time.time - tp < LEAVING_DELAY) {
				drawImage(480, 320, "lg_times_up", TextAnchor.MiddleCenter);
			} else if (isPractice) {
				Rect rect = drawImage(480, 320, "lg1_ask_board", TextAnchor.MiddleCenter);
				GUI.BeginGroup(rect);
				if (Button(exitPos, "lg1_ask_exit")) {
					playSound("Effect 00001");
					isPlaying = false;
					exitView();
				}
				if (Button(playAgainPos, "lg1_ask_playagain")) {
					playSound("Effect 00001");
					// initGame clears the score and the gods before initReady starts a new round.
					initGame();
					initReady();
				}
				GUI.EndGroup();
			} else if (isPlaying) {
				isPlaying = false;
				exitView();
			}
			break;
		default:
			break;
		}
	}

	void Update() {
		base.Update();
		if (state != GAME_STATE.STATE_PLAY) {
			return;
		}
		// The cast truncates: 12.4 seconds after beginTime gives 30 − 12.4 = 17.6, which shows as
		// 17.
		int temp_time = (int)(TIME_LIMIT - (time(0) - beginTime));
		if (timeStamp != temp_time) {
			timeStamp = temp_time;
			// gameOver runs only when the second changes and reaches zero or less.
			if (temp_time <= 0) {
				gameOver();
				return;
			}
		}
		// Removal comes before spawning, so a hole freed this frame can take a new god at once.
		gods.RemoveAll(god => god.isHit || Time.time > god.tp);
		// Capping at the number of holes keeps addGod's retry loop finite, because at least one
		// hole is free.
		if (Time.time >= nextTime && gods.Count < holes.Length) {
			addGod();
			nextTime = Time.time + Random.Range(0.4f, 0.8f);
		}
	}

	private void addGod() {
		int hole;
		do {
			hole = BasicView.rand() % holes.Length;
		} while (gods.Exists(g => g.frame == hole));
		MovingView god = new MovingView();
		god.frame = hole;
		god.center = holes[hole];
		god.tag = god_ids[BasicView.rand() % god_ids.Length];
		// Each god stays up for 0.8 to 1.5 seconds unless it is hit first.
		god.tp = Time.time + Random.Range(0.8f, 1.5f);
		gods.Add(god);
	}

	private void gameOver() {
		fc = 0;
		tp = Time.time;
		state = GAME_STATE.STATE_TIMEUP;
		// Clearing the list means no god is drawn or can be tapped during time-up.
		gods.Clear();
		playSound("Effect 00042");
	}
}
