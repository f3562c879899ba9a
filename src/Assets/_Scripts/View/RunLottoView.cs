/*
 * Runs the monthly lottery draw screen. expireView picks a winning number and snapshots each
 * living player's tickets, then setSpeakIdx walks the announcer lines by timed Invoke calls. At
 * RUNING the balls spin until runOut finds the winner, pays the jackpot and steers the dialogue to
 * the winner or no-winner branch. Both branches end in exitView, and OnDisable then autosaves and
 * starts the next round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RunLottoView : BasicView
{

	/// <summary>
	/// Values 7..14 double as line indices into the Lottery text file; runOut relies on each
	/// branch's lines being consecutive.
	/// </summary>
	enum SPEAK_INDEX
	{
		LOTTERY= 7,
		RUNING,
		WINNERIS,
		WINNER,
		CONGRADULATION,
		NOONE,
		NEXTMONTH,
		HOPE,
	}
	
	private int rewardNumber;
	private int winner;
	private List<string> lotteryStrings;
	private int countDown;
	
	private bool showNumber;
	private bool updateStrings;
	private string reward;

	
	Dictionary<int, string> playerLotteries = new Dictionary<int, string>();
	
	Color chosenColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
	Vector2 dialogPos = new Vector2(116, 70);
	Rect dialogFrame = new Rect(134, 83, 234, 86);
	Rect rewardFrame = new Rect(460, 86, 232, 40);
	Vector2 jackpotPos = new Vector2(596, 66);
	Rect[] playerRect = new Rect[] {
		new Rect(152, 508, 310, 48),
		new Rect(488, 508, 310, 48),
		new Rect(152, 572, 310, 48),
		new Rect(488, 572, 310, 48),
	};
	Vector2 ballsPos = new Vector2(464, 334);
	Vector2 ballPos = new Vector2(523, 268);
	
	/// <summary>
	/// Spinning-ball frame, cycling 1 → 2 → 3 → 1.
	/// </summary>
	int ballIndex = 1;
	int speakIndex;
	
	string message = "May I help you?";
	//============================================================
	//
	//============================================================
	static RunLottoView _RunLottoView = null;
	public static RunLottoView delegates()
	{
		return _RunLottoView;
	}
	
	public static void create() 
	{
		if(!delegates()){
			ViewPlay.delegates.gameObject.AddComponent<RunLottoView>();
		}
		
		delegates().expireView();
	}
	
	void expireView()
	{		
		updateStrings = false;
		reward = Game.numberCommaFormat(RootViewController.shareDelegate.gamedata.lottery);
		
		// Next(n) returns 0..n-1, so the drawn number is 1..LOTTO_NUM_MAX.
		rewardNumber = Constants.rand.Next(Constants.LOTTO_NUM_MAX) + 1;
		playerLotteries.Clear();
		foreach(int i in RootViewController.shareDelegate.gamedata.playTurnIds)
		{
			Char charData = ViewPlay.delegates.getIdChar(i);
			if(charData.char_state == CHAR_STATE_ID.DIED)
			{
				
			} else {
				// Ticket strings are captured now, so runOut clearing a player's tickets later
				// does not blank this display.
				playerLotteries.Add(i, charData.lotteries == null ? string.Empty : charData.lotteries);
			}
		}
		setSpeakIdx((int)SPEAK_INDEX.LOTTERY);

		showNumber = false;
		countDown = 0;
		
		enabled = true;
		
		// The main info view stays disabled while the draw runs; OnDisable turns it back on.
		MainInfoView.delegates().enabled = false;
	}
	
	protected override void OnDestroy()
	{
		exitViewWithAnimation(Transition.FADEIN_EXITVIEW); //stop all time chunk
		
		_RunLottoView = null;
	}
	
	/// <summary>
	/// Runs when the view closes: autosave to slot 0 if enabled, restore the main info view, then
	/// resume play.
	/// </summary>
	protected override void OnDisable()
	{
		if(RootViewController.shareDelegate.gamedata.autoSave)
		{
			RootViewController.shareDelegate.gamedata.saveGame(0); //auto save
		}
		
		MainInfoView.delegates().enabled = true;
		ViewPlay.delegates.startThisRound();
		gc();
	}
	
	void Awake() {			
		image_folder = "lottery";
		
		defaultTransition = Transition.PAGE;
		_RunLottoView = this;
	}
	
	public override void drawView()
	{
		
		drawImage(480, 320, "lotto_open_bg", TextAnchor.MiddleCenter);
		
		drawImage(jackpotPos.x, jackpotPos.y, "lotto_jackpot_bar", TextAnchor.UpperCenter);
		
		drawMirrorImage(dialogPos.x, dialogPos.y, "lotto_tx");
		
		drawImage(ballsPos.x, ballsPos.y, "lotto_ball_" + ballIndex);
		
		if(showNumber)
		{
			// Two-digit image name, e.g. 7 gives "ball_07".
			drawImage(ballPos.x, ballPos.y, string.Format("ball_{0:00}", rewardNumber));
		}
		else
		{
			// Counts draw calls until the number is shown; every 16th call advances the ball
			// frame.
			countDown ++;
			if(countDown > 15)
			{
				countDown = 0;
				ballIndex ++;
				if(ballIndex > 3) ballIndex = 1;
			}
		}
		
		Label(rewardFrame, reward, Color.black, TextAnchor.UpperRight);
		
		Label(dialogFrame, message, Color.black, 28);
		
		int chid = 0;
		foreach(int charId in playerLotteries.Keys)
		{
			Char charData = ViewPlay.delegates.getIdChar(charId);
			if(charData.char_state == CHAR_STATE_ID.DIED)
			{
				
			} else {
				// Slots follow living players in order; the four rects fill two rows of two.
				Rect rect = playerRect[chid++];
				drawImage(rect.x, rect.y, "lotto_numberbar");

				Rect faceRect = drawImage(rect.x, rect.y, loadImage("player" + (charId + 1) + "_1", "charface"), 0, 0.35f);


				rect.x += faceRect.width;
				rect.width -= faceRect.width + 5;
				
				Label(rect, playerLotteries[charId], Color.white, 26, TextAnchor.LowerRight);
			}
		}
	}
	
	/// <summary>
	/// Tickets are comma-separated numbers compared as text with the drawn number; if several
	/// players hold it, the last one in turn order wins.
	/// </summary>
	void runOut()
	{
		showNumber = true;
		winner = -1;
		
		foreach(int charId in RootViewController.shareDelegate.gamedata.playTurnIds)
		{
			Char charData = ViewPlay.delegates.getIdChar(charId);
			if(charData.char_state == CHAR_STATE_ID.DIED) continue;
			
			if(charData.lotteries == null || charData.lotteries.Length == 0) continue;
			
			string[] array = charData.lotteries.Split(',');
			ArrayList list = new ArrayList(array);
			
			if(list.Contains(string.Empty + rewardNumber))
			{
				winner = charData._id;
			}
		}

		if(winner == -1)
		{
			// One less than the target line, because nextSpeak adds 1 before showing it.
			speakIndex = (int)SPEAK_INDEX.NOONE - 1;
		}
		else
		{
			speakIndex = (int)SPEAK_INDEX.WINNERIS - 1;
			
			ViewPlay.delegates.getIdChar(winner).money = 
				Game.plusInt(ViewPlay.delegates.getIdChar(winner).money, RootViewController.shareDelegate.gamedata.lottery);

			// Only after a win are all living players' tickets and purchase counts reset; with no
			// winner they carry over.
			foreach(int charId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char charData = ViewPlay.delegates.getIdChar(charId);
				if(charData.char_state == CHAR_STATE_ID.DIED) continue;

				if(charData.lotteries == null) continue;
				charData.lotteries = string.Empty;
				charData.buyLottoCount = 0;
			}
		}
		
		Invoke("nextSpeak", 0.5f);
	}

	void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	
	void setSpeakIdx(int idx)
	{
		speakIndex = idx;
		if(lotteryStrings == null || !updateStrings)
		{
			updateStrings = true;
			lotteryStrings = RootViewController.shareDelegate.loadTextfile("Lottery");
		}
		message = lotteryStrings[speakIndex];
		
		// Cancels pending steps so only the schedule set below stays active.
		CancelInvoke();
		
		switch((SPEAK_INDEX)speakIndex)
		{
		case SPEAK_INDEX.CONGRADULATION: 
			playSound("Y-4032", "speaking/system/"); 
			
			message = Game.combine(message, Game.arrayWithObjects(reward));
            // The jackpot is zeroed here, after the payout in runOut, once the congratulation text
            // has used the formatted amount.
            RootViewController.shareDelegate.gamedata.lottery = 0;
			Invoke("exitView", 1.5f);
			break;

		case SPEAK_INDEX.HOPE: 
			playSound("Y-4035", "speaking/system/"); 
			
			Invoke("exitView", 1.5f);
			break;

		case SPEAK_INDEX.LOTTERY: 
            playSound("Y-4018", "speaking/system/"); 
			Invoke("nextSpeak", 1.5f);
			break;
			
		case SPEAK_INDEX.RUNING: 
			Invoke("runOut", 3);
			break;
		case SPEAK_INDEX.WINNERIS: 
            playSound("Y-4019a", "speaking/system/"); 
			Invoke("nextSpeak", 1.5f);
			break;
			
		case SPEAK_INDEX.WINNER: 
			message = Game.combine(message, Game.arrayWithObjects(SYSTEM_MSG.msgType(eORDER.MSG_WINWINNER, winner, null)));
			playSound("Effect 00075");
			// Builds a per-winner clip name from the winner id, e.g. id 0 gives "Y-4143".
			playSound("Y-41" + (43 + winner), "speaking/system/"); 
			
			Invoke("nextSpeak", 1.5f);
			break;
		case SPEAK_INDEX.NOONE: 
			playSound("Y-4033", "speaking/system/"); 
			
			Invoke("nextSpeak", 1.5f);

			break;
			
		default:
			Invoke("nextSpeak", 1.5f);
			break;
		}
	}
	

}
