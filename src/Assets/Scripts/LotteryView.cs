/*
 * Runs the lottery screen. The current character buys a ticket by tapping a free number, or lets
 * the game draw one to three tickets automatically. create attaches the component to the play
 * object once and calls init. init rebuilds the pool of free numbers from the other living
 * players' picks and chooses the opening line of dialogue. drawView renders either the
 * auto-purchase board or the number grid each frame. Update runs a short flicker that ends in
 * autoSelect, and setSpeakIdx chains timed dialogue lines with Invoke until exitView closes the
 * view.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using UnityEngine;

public class LotteryView : BasicView
{
	/// <summary>
	/// Indexed directly by ticket number 1..LOTTO_NUM_MAX, so slot 0 is never used. True means
	/// another player already holds that number.
	/// </summary>
	private bool[] numberState = new bool[(Constants.LOTTO_NUM_MAX + 1)];
	private int chosenNumber					;
	private int autoAmount					;
	/// <summary>
	/// Numbers bought in this auto session. drawView shows each of them with the book image.
	/// </summary>
	private List<int> chosenNumbers				;
	/// <summary>
	/// Numbers that can still be drawn. autoSelect and the flicker in Update pick from it by taking
	/// a random value modulo its count.
	/// </summary>
	private List<int> validNumbers				;
	private bool autoBoard						;
	private bool autoSelectMode					;
	private bool autoAnimate					;
	private bool updateStrings					;
	/// <summary>
	/// Ticks left in the flicker. Each tick lasts deltaTimeSet seconds, so 10 ticks is roughly half
	/// a second before autoSelect fires.
	/// </summary>
	private int aniCountdown					;
	private int speakIndex						;
	private Color chosenColor = new Color(0.0f,0.0f,0.0f,0.5f);
	private string message = "Please choose your lucky number";
	private string reward = string.Empty					;
	private List<string> lotteryStrings						;
	private float deltaTime = 0.0f;
	private float deltaTimeSet = 0.05f;
	private Rect dialogFrame = new Rect(44.0f,102.0f,234.0f,86.0f);
	private Rect rewardFrame = new Rect(448.0f,142.0f,254.0f,40.0f);
	/// <summary>
	/// Grid geometry: x and y are the top-left corner of number 1, and width and height are the
	/// column and row steps of the seven-column grid.
	/// </summary>
	private Rect jump = new Rect(252.0f,220.0f,86.0f,68.0f);
	
	/// <summary>
	/// Each value is a line position in the Lottery text file read by setSpeakIdx. The switch there
	/// uses these values to pick the next timed step.
	/// </summary>
	private enum SPEAK_INDEX
	{
		COMPUTER,
		HELLO,
		ONE_THOUSAND,
		CHOOSE,
		GOODLUCK,
		NOMONEY,
		NEXTTIME
	}
	public LotteryView() : base(){}
	
	private static LotteryView _LotteryView = null;
	public static LotteryView delegates()
	{
		return _LotteryView;
	}
	/// <summary>
	/// If an instance is alive, create only re-runs init on it.
	/// </summary>
	public static void create(int _reward, int[] _invalidNumbers, bool auto)
	{
		if (delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<LotteryView>();
		}
		delegates().init(_reward,_invalidNumbers,auto);
	}
	
	void Awake ()
	{
		image_folder = "lottery";
		defaultTransition = Transition.SlideDown;
		backgroundSrc = "00";
		_LotteryView = this;
	}
	protected override void OnDestroy()
	{
		_LotteryView = null;
	}
	/// <summary>
	/// Hands control back to the board when the view closes. The user bar reopens if the character
	/// has arrived; otherwise its movement continues.
	/// </summary>
	protected override void OnDisable()
	{
		if (ViewPlay.delegates.getCurrChar().go_state == DO_STATE_ID._DO_ARRIVE_) {
			MainInfoView.delegates().openUserMainBar();
		} else {
			ViewPlay.imgBG.goOnMove();
		}
	}
	
	public void init(int _reward, int[] _invalidNumbers, bool auto)
	{
		updateStrings = false;
		autoSelectMode = auto;
		autoBoard = auto;
		autoAnimate = false;
		autoAmount = 0;
		aniCountdown = 0;
		chosenNumbers = new List<int>();
		validNumbers = new List<int>();
		reward = Game.numberCommaFormat(_reward);
		speakIndex = 0;
		chosenNumber = 0;
		// Resets every number to free before marking the ones other players already hold.
		for (int n = 1; n <= Constants.LOTTO_NUM_MAX; n++) {
			numberState[n] = false;
			validNumbers.Add(n);
		}
		foreach (int id in RootViewController.shareDelegate.gamedata.playTurnIds)
		{
			Char other = ViewPlay.delegates.getIdChar(id);
			// Dead players and players with no picks are skipped. The rest store their picks as a
			// comma-separated string such as "3,17".
			if (other.char_state == CHAR_STATE_ID.DIED || other.lotteries == null || other.lotteries.Length == 0) {
				continue;
			}
			string[] chosens = other.lotteries.Split(new char[]{','});
            foreach (string num in chosens) {
				numberState[int.Parse(num)] = true;
				validNumbers.Remove(int.Parse(num));
			}
		}
		// Auto mode opens on the silent purchase board. A manual buyer who cannot afford one
		// ticket gets the no-money line and locked buttons, which leads to NEXTTIME and closing.
		if (autoBoard) {
			setSpeakIdx(0);
			lockButton = false;
		} else if (ViewPlay.delegates.getCurrChar().money < GameData.aLottoAmount()) {
			setSpeakIdx(5);
			lockButton = true;
		} else {
			setSpeakIdx(1);
			lockButton = false;
		}
		base.enabled = true;
	}
	
	void Update ()
	{
		base.Update();
		deltaTime += Time.deltaTime;
		// Steps at most once per deltaTimeSet, whatever the frame rate. Each step shows a random
		// free number.
		if (deltaTime > deltaTimeSet) {
			deltaTime = 0.0f;
			if (aniCountdown > 0) {
				aniCountdown--;
				chosenNumber = validNumbers[(Constants.rand.Next() % validNumbers.Count)];
				if (aniCountdown == 0) {
					autoSelect();
				}
			}
		}
		return;
	}
	public override void drawView ()
	{
		Rect boardrect = drawImage(480f,320f,"lotto_bg",TextAnchor.MiddleCenter);
		if (autoBoard) {
			boardrect = drawImage(boardrect.x + 208f,boardrect.y + 36f,"lotto_bg2");
			GUI.BeginGroup(boardrect);
			// Shows one option per remaining purchase, up to three. Option c+1 buys c+1 tickets at
			// half the ticket price each, so with a price of 1000 the labels read 500, 1000 and
			// 1500.
			for (int c = 0; c < (3 - ViewPlay.delegates.getCurrChar().buyLottoCount); c++) {
				if (Button((float)(32 + (c * 185)),120.0f,"lotto_btn_" + (c+1).ToString())) {
					pressAuto(c + 1);
				}
				Label(new Rect((float)(32 + (c * 185)),140.0f,148.0f,85f),Game.numberCommaFormat((((c + 1) * GameData.aLottoAmount()) / 2)),Color.black,(float)24);
			}
			GUI.EndGroup();
			if (Button(840f,90f,loadImage("exit",null))) {
				exitView();
			}
			return;
		}
		drawImage(530f,54f,"lotto_jackpot",TextAnchor.UpperCenter);
		drawImage(24f,90f,"lotto_tx");
		Label(rewardFrame,reward,Color.black,TextAnchor.UpperRight);
		Label(dialogFrame,message,Color.black,30f);
		if (autoSelectMode) {
			for (int i = 1; i <= Constants.LOTTO_NUM_MAX; i++) {
				// Seven columns per row: number 9 gives column 1 and row 1, so its cell is drawn
				// at (338, 288).
				float x = jump.x + ((((i - 1) % 7)) * jump.width);
				float y = jump.y + (((i - 1) / 7) * jump.height);
				Rect r = new Rect(x,y,60f,60f);
				if (chosenNumbers.Contains(i)) {
					drawImage(x,y,"lotto_books");
				} else if (numberState[i]) {
					fillRect(r,chosenColor);
				}
			}
			if (autoAnimate) {
				float x = jump.x + ((((chosenNumber - 1) % 7)) * jump.width);
				float y = jump.y + (((chosenNumber - 1) / 7) * jump.height);
				drawImage(x,y,"lotto_books");
			}
			return;
		}
		if (Button(840f,90f,loadImage("exit",null))) {
			pressX();
		}
		for (int n = 1; n <= Constants.LOTTO_NUM_MAX; n++) {
			float x = jump.x + ((((n - 1) % 7)) * jump.width);
			float y = jump.y + (((n - 1) / 7) * jump.height);
			Rect r = new Rect(x,y,60f,60f);
			if (numberState[n]) {
				fillRect(r,chosenColor);
			} else if (chosenNumber != 0) {
				if (n == chosenNumber) {
					drawImage(x,y,"lotto_books");
				}
			} else if (Button(r)) {
				pressNumber(n);
			}
		}
	}
	private void autoSelect()
	{
		RootViewController.shareDelegate.playSound("usecard");
		int rnd = (Constants.rand.Next() % validNumbers.Count);
		chosenNumber = validNumbers[rnd];
		chosenNumbers.Add(chosenNumber);
		ViewPlay.delegates.getCurrChar().buyLotteryAuto(chosenNumber);
		MainInfoView.delegates().updateCharInfo();
		reward = Game.numberCommaFormat(RootViewController.shareDelegate.gamedata.lottery);
		validNumbers.Remove(chosenNumber);
		ViewPlay.delegates.getCurrChar().buyLottoCount++;
		autoAmount--;
		// Stops after the requested count, or when the buyer can no longer afford a half-price
		// ticket. GOODLUCK then closes the view.
		if ((((autoAmount <= 0) || (ViewPlay.delegates.getCurrChar().money < ((int)(Mathf.Floor(GameData.aLottoAmount() / 2))))))) {
			setSpeakIdx(4);
		} else {
			if (validNumbers.Count > 1) {
				autoAnimate = true;
			}
			aniCountdown = 10;
		}
	}
	private void pressAuto(int tag)
	{
		autoAnimate = true;
		autoBoard = false;
		// tag is the number of tickets to draw automatically, from 1 to 3.
		autoAmount = tag;
		aniCountdown = 10;
	}
	private void pressX()
	{
		lockButton = true;
		setSpeakIdx(6);
	}
	private void pressNumber(int n)
	{
		lockButton = true;
		chosenNumber = n;
		ViewPlay.delegates.getCurrChar().buyLottery(chosenNumber);
		reward = Game.numberCommaFormat(RootViewController.shareDelegate.gamedata.lottery);
		setSpeakIdx(4);
	}
	private void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	private void setSpeakIdx(int idx)
	{
		speakIndex = idx;
		// The first line after each init reloads the text file, because init clears updateStrings.
		if (lotteryStrings == null || updateStrings == false) {
			updateStrings = true;
			lotteryStrings = RootViewController.shareDelegate.loadTextfile("Lottery");
		}
		message = lotteryStrings[speakIndex];
		// Cancels any pending nextSpeak or exitView, so only the newest line's timer runs.
		CancelInvoke();
		switch (speakIndex)
		{
			// These lines wait for the player's action and schedule nothing.
			case ((int)SPEAK_INDEX.COMPUTER):
			case ((int)SPEAK_INDEX.CHOOSE):
				break;
			// NOMONEY advances to NEXTTIME, which closes the view 1.5 s later.
			case ((int)SPEAK_INDEX.NOMONEY):
				playSound("Y-4016","speaking/system/");
				Invoke("nextSpeak",2.0f);
				break;
			case ((int)SPEAK_INDEX.GOODLUCK):
				playSound("Y-4015","speaking/system/");
				Invoke("exitView",1.5f);
				break;
			case ((int)SPEAK_INDEX.NEXTTIME):
				Invoke("exitView",1.5f);
				break;
			// HELLO leads to ONE_THOUSAND, which fills in the ticket price and then advances to
			// CHOOSE.
			case ((int)SPEAK_INDEX.HELLO):
				playSound("Y-4012","speaking/system/");
				Invoke("nextSpeak",2.0f);
				break;
			case ((int)SPEAK_INDEX.ONE_THOUSAND):
				Invoke("nextSpeak",2.0f);
				message = Game.combine(message,Game.arrayWithObjects(Game.numberCommaFormat(GameData.aLottoAmount())));
				break;
			default:
				Invoke("nextSpeak",2.0f);
				break;
		}
	}
}
