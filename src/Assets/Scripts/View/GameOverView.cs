/*
 * create adds the component once and calls expireView, which does all the work done once per
 * showing. It reads the ranking, sets humanWon, records map completion, and adds the reward or an
 * achievement only when the game id is rewardable, recording that id afterwards. drawView only
 * reads rank, humanWon and reward each frame. The OK button and back both go through
 * OnPressKeyBack, which returns to the menu and may stack follow-up views.
 */
using UnityEngine;
using System.Collections.Generic;

// The end of a game (ViewPlay.startVictoryEvent): the ranking by total property, the winner, the map's completion,
// the reward and achievement counts once per game id, then back to the menu (with the ending when all maps are complete).
public class GameOverView : BasicView
{
	private static GameOverView _GameOverView = null;
	private List<List<int>> rank;	// [ids], [total property], [land property], richest first
	private bool humanWon;
	private int reward;

	public static GameOverView delegates ()
	{
		return _GameOverView;
	}

	public static void create ()
	{
		if (GameOverView.delegates () == null) {
			ViewPlay.delegates.gameObject.AddComponent <GameOverView> ();
		}
		GameOverView.delegates ().expireView ();
	}

	protected override void OnDestroy ()
	{
		_GameOverView = null;
	}

	void Awake ()
	{
		image_folder = "gameover";
		backgroundSrc = "00";
		defaultTransition = Transition.PopUp;
		_GameOverView = this;
	}

	void expireView ()
	{
		GameData gamedata = RootViewController.shareDelegate.gamedata;
		rank = ViewPlay.delegates.checkPropertyRank ();
		// Only the first-ranked player decides the result, so a human in second place still counts
		// as a loss.
		humanWon = !ViewPlay.delegates.getIdChar (rank [0] [0]).isRealAI ();
		reward = 0;
		if (humanWon) {
			gamedata.loadCompleteLevel (string.Empty);	// the maps won before, kept across restarts
			gamedata.setLevelComplete ();
		}
		// reward stays 0 when the id is not rewardable or the human lost, and then drawView hides
		// the ingot line.
		if (gamedata.isRewardableGameID (gamedata.uniqueGameId)) {
			if (humanWon) {
				reward = gamedata.getRewardAllWin ();
				AchieveView.recordAchievement_PassLevel ();
			} else {
				AchieveView.increaseAchievement (ACHIEVE_ID.PLAYED);
			}
			gamedata.recordGameID (gamedata.uniqueGameId);
		}
		RootViewController.shareDelegate.admobHide ();
		RootViewController.shareDelegate.playSound (humanWon ? "Effect 00042" : "Effect 00013");
		enabled = true;
	}

	public override void drawView ()
	{
		int winner = rank [0] [0];
		drawImage (480, 20, humanWon ? "gameover_win" : "gameover_lose", TextAnchor.UpperCenter);
		// The board is picked by the winner's id plus one; id 0 shows board_player1.
		drawImage (480, 100, "board_player" + (winner + 1), TextAnchor.UpperCenter);
		for (int i = 0; i < rank [0].Count; i++) {
			int id = rank [0] [i];
			// The rows are 90 pixels apart: with four players they start at 180, 270, 360 and 450.
			float y = 180 + 90 * i;
			drawImage (160, y, loadImage ("player" + (id + 1) + "_1", "charface"), 0, 0.55f);
			Label (new Rect (280, y, 360, 60), (i + 1) + ". " + SYSTEM_MSG.msgType (29, id), Color.white, 30);
			// rank[1][i] is the total property of the player whose id is at rank[0][i].
			Label (new Rect (560, y, 260, 60), "$" + Game.numberCommaFormat (rank [1] [i]), Color.white, 30, TextAnchor.UpperRight);
		}
		if (reward > 0) {
			drawImage (400, 540, "play_ingot", TextAnchor.MiddleRight);
			Label (new Rect (410, 520, 200, 40), "+" + Game.numberCommaFormat (reward), Color.white, 30);
		}
		if (Button (480, 630, "ok", TextAnchor.LowerCenter)) {
			OnPressKeyBack ();
		}
	}

	public override void OnPressKeyBack ()
	{
		playSound ("Effect 00002");
		exitView ();
		RootViewController.shareDelegate.gamedata.contiGameId = -1;
		RootViewController.shareDelegate.setState (STATE_ID.MENU);
		RootViewController.shareDelegate.playBgSound ();
		// The achievement view opens first; the CharInfoView opens only after a human win that
		// completes every map.
		if (AchieveView.chechAchievementFinished ().Count > 0) {
			AchieveView.create ();
		}
		if (humanWon && RootViewController.shareDelegate.gamedata.checkAllComplete ()) {
			CharInfoView.create ();
		}
	}
}
