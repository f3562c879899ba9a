/*
 * Plays a timed bankruptcy sequence for the current character as a pop-up view on the shared play
 * object, then decides whether the game goes on. create adds the component once and starts the
 * sequence on each call. somethingToDo raises breakState over about 1.8 seconds and plays a voice
 * clip for the character; drawView reads breakState to pick and slide in the "lose_" images and
 * the character's face. Three seconds later endBankRuptcyEvent marks the character bankrupt,
 * closes the view, and counts the surviving characters to advance the turn, resume movement, or
 * return to the menu.
 */
using UnityEngine;
using System;
using System.Collections;

public class BankruptView : BasicView
{
	private int viewState;
	private int breakState;
	private float win_y;
	private float win_x;

	#region 視窗控制

	private Rect wholeScreen = new Rect(0, 0, 960, 640);
	private static BankruptView _BankruptView = null;
	public static BankruptView delegates ()
	{
		return _BankruptView;
	}

	public static void create ()
	{
		if (BankruptView.delegates () == null) {
			ViewPlay.delegates.gameObject.AddComponent <BankruptView> ();
		}
		
		// This runs for a new instance and for an existing one alike, re-enabling the view and
		// starting the timed sequence.
		BankruptView.delegates ().expireView ();
	}

	protected override void OnDestroy ()
	{
		StopAllCoroutines ();
		exitViewWithAnimation (Transition.None);
		_BankruptView = null;
	}

	void expireView ()
	{
		enabled = true;
		StartCoroutine (somethingToDo ());
	}

	void Awake ()
	{
		image_folder = "gameover";
		//此view的進場出場特效
		defaultTransition = Transition.PopUp;
		_BankruptView = this;
	}
	#endregion

	#region 時間流
	
	IEnumerator somethingToDo ()
	{
		//設定動畫的變數
		win_y = -400;
		win_x = -400;

		//當前畫面
		viewState = 0;
		//播破產音樂
		breakState = 0;
		lockButton = true;
		RootViewController.shareDelegate.playMusic ("bankruptcy", false);
		yield return new WaitForSeconds(0.5f);
		
		breakState = 1;
		yield return new WaitForSeconds (0.8f);
		
		breakState = 2;
		yield return new WaitForSeconds(0.5f);
		
		breakState = 3;
		//角色身上的破產語音系統
		string cid = string.Empty;
		// The clip code is built from the character id: id 3 gives 3/26 = 0, so there is no
		// prefix, then 'a'+3 = "d"; id 27 gives the prefix 'a'+0 and then 'a'+1, so "ab".
		if (ViewPlay.delegates.getCurrChar ()._id / 26 > 0) {
			cid += (char)('a' + (ViewPlay.delegates.getCurrChar ()._id / 26 - 1)); 
		}
		cid += (char)('a' + (ViewPlay.delegates.getCurrChar ()._id % 26));
		// The folder number is one-based and zero-padded, so id 3 gives "speaking/char04/".
		string file = string.Format ("speaking/char{0:00}/", ViewPlay.delegates.getCurrChar ()._id + 1);
		RootViewController.shareDelegate.playSound (string.Format ("Y-1{0}69a", cid), file);
		
		lockButton = false;
		yield return new WaitForSeconds(3.0f);
		
		endBankRuptcyEvent ();
	}
	
	#endregion



	public override void drawView ()
	{
		if (breakState >= 1) {
			// Each frame moves win_y 5% closer to 0 (-400, -380, -361, ...), so the image eases
			// down toward y 250, getting ever closer to it.
			if (win_y < 0.01f) {
				win_y += -win_y * 0.05f;
			} else {
				win_y = 0.0f;
			}
			drawImage (480, 250 + win_y, "lose_" + breakState, TextAnchor.UpperCenter);
		}
		
		if (breakState >= 3) {
			drawImage (480, 140, loadImage ("player" + (ViewPlay.delegates.getCurrChar ()._id + 1) + "_4", "charface"), TextAnchor.UpperCenter);
			
			drawImage (480, 64, "board_player" + (ViewPlay.delegates.getCurrChar ()._id + 1), TextAnchor.UpperCenter);
		}
	}
	
	void endBankRuptcyEvent ()
	{
		ViewPlay.delegates.getCurrChar ().doBankRuptcy ();
		exitViewWithAnimation (Transition.None);
		
		// kMax counts every living character, AI or not, while hasPlayer records whether any
		// living one is not a real AI.
		int kMax = 0;
		bool hasPlayer = false;
		foreach (int cuId in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char c = ViewPlay.delegates.getIdChar (cuId);
			if (c.char_state != CHAR_STATE_ID.DIED) {
				//角色還存活
				if (!c.isRealAI ()) {
					//玩家存在
					hasPlayer = true;
				}
				kMax++;
			}
		}
			
		if (hasPlayer) {
			// With hasPlayer true, kMax 1 means the only survivor is that non-AI character.
			if (kMax == 1) {
				//只有玩家一個人存活
				ViewPlay.delegates.readyToNextTurn ();
			} else {
				//有存活的玩家
				ViewPlay.imgBG.goOnMove ();
				RootViewController.shareDelegate.playBgSound ();
			}
		} else {
			//存活的只有機器人，遊戲結束
			RootViewController.shareDelegate.gamedata.contiGameId = -1;
			RootViewController.shareDelegate.playBgSound ();
			RootViewController.shareDelegate.setState (STATE_ID.MENU);
		}
	}
}
