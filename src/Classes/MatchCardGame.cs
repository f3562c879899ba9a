/*
 * Memory match game: face-down pairs fill a grid, the player turns two at a time, equal pairs move
 * to the corner box and others turn back, until the timer ends the round. initGame alternates the
 * grid size and deals a shuffled deck, drawCard records turned cards in card1 and card2, and
 * Update counts down and judges the pair some frames after the second turn. PLAYER_PLAY reports
 * the matched card ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

//配對遊戲
public class MatchCardGame : LittleGameBase {
	/// <summary>
	/// Static like GAME_MODE and the grid sizes, so it carries between instances; decideMode
	/// rewrites it.
	/// </summary>
	private static int TIME_LIMIT = 30;
	private const uint TOTAL_CARDS = 40;
	private static int GAME_MODE = 2; //難易度交錯
	private static int CARD_NUM;
	private static int CARD_NUM_X = 4;
	private static int CARD_NUM_Y = 3;
	private static Rect sea_rect = new Rect(243, 48, 636, 564);
	private static Rect box_rect = new Rect (24, 162, 180, 236);
	private static Rect card_size = new Rect (0, 0, 126, 154);
	private static Vector2 card_center = new Vector2 (card_size.width / 2, card_size.height / 2);
	private List<MagicCard> seaCardDeck = new List<MagicCard> ();
	public List<MagicCard> myCardDeck = new List<MagicCard> ();
	private List<MagicCard> myCardDeck2 = new List<MagicCard> ();
	private static int flippedCard = 0;
	private MagicCard card1;
	private MagicCard card2;
	private Vector2 timePos = new Vector2 (90, 32);
	private Vector2 playAgainPos = new Vector2 (32, 94);
	private Vector2 exitPos = new Vector2(232, 94);
	
	void Awake(){
		LittleGameBase.staticView = this;
		gameId = 4;
		backgroundSrc = "black";
		image_folder = "littlegame";
		initGame();
	}
	
	public static List<int> AI_PLAY(){
		List<int> cards = new List<int>();
		List<int> wash = Game.randWash(Constants._USEFUL_CARD_.Length);
		// Picks 1 to 5 ids with replacement, so repeats can occur, skipping ids priced 0 or at
		// least 70.
		int total_num = Constants.rand.Next() % 5 + 1;
		while(cards.Count < total_num){
			int card_id = wash[Constants.rand.Next() % wash.Count];
			if(Constants._CARD_PRICE_[card_id] == 0 || Constants._CARD_PRICE_[card_id] >= 70)
				continue;
			cards.Add(card_id);
		}
		return cards;
	}
	
	public static List<int> PLAYER_PLAY(){		
		List<int> cards = new List<int>();
		// myCardDeck holds one face-up card per matched pair, so each tag is a plain card id.
		foreach(MagicCard mcard in ((MatchCardGame)LittleGameBase.staticView).myCardDeck){
			cards.Add(mcard.tag);
		}
		return cards;
	}
	
	protected override void initGame(){
		gameId = 4;
		decideMode();
		timeLimit = TIME_LIMIT; //勇士紀錄時間
		timeStamp = timeLimit;
		initCardDeck();
	}
	
	/// <summary>
	/// Each call toggles between mode 1 (4×3 grid, 15 s) and mode 2 (5×4, 30 s); from the initial 2
	/// the first call gives mode 1, and Awake and init both call initGame.
	/// </summary>
	private void decideMode () {
		if (GAME_MODE == 1) {
			GAME_MODE = 2;
			CARD_NUM_X = 5; 
			CARD_NUM_Y = 4;
			TIME_LIMIT = 30;
		} else {
			GAME_MODE = 1;
			CARD_NUM_X = 4; 
			CARD_NUM_Y = 3;
			TIME_LIMIT = 15;
		}
		CARD_NUM = CARD_NUM_X * CARD_NUM_Y;
	}
	
	private void initCardDeck () {
		seaCardDeck.Clear();
		myCardDeck.Clear();
		myCardDeck2.Clear();
		flippedCard = 0;
		
		//洗牌
		int[] seaNumDeck = new int[TOTAL_CARDS];
		
		for (int i = 0; i < TOTAL_CARDS; i++) {
			seaNumDeck[i] = i;
		}

		// Shuffles ids 0 to 39; the first CARD_NUM/2 each become a pair, e.g. 6 ids for 12 cards.
		for (int i = 0; i < TOTAL_CARDS; i++) {
			int num2 = (int)(BasicView.rand() % TOTAL_CARDS);
			int num1 = seaNumDeck[i];
			seaNumDeck[i] = seaNumDeck[num2];
			seaNumDeck[num2] = num1;
		}

		int total = CARD_NUM / 2;
		for (int i = 0; i < total; i++) {
			addCard (seaNumDeck [i]);
			addCard (seaNumDeck [i]);
		}

		//洗牌
		for (int i = 0; i < CARD_NUM; i++) {
			int num2 = BasicView.rand() % CARD_NUM;
			MagicCard card1 = seaCardDeck[i];
			seaCardDeck[i] = seaCardDeck[num2];
			seaCardDeck[num2] = card1;
		}
	
		//定位
		for (int i = 0; i < CARD_NUM; i++) {
			MagicCard card1 = seaCardDeck [i];
			card1.target = cardPosInSea (i % CARD_NUM_X, i / CARD_NUM_X);
			if(GAME_MODE == 2){
				card1.scale.y = 0.8f;
				card1.scale.x = 0.8f;
			}else{
				card1.scale.y = 1;
				card1.scale.x = 1;
			}
		}
	}
	
	private void addCard (int cardId) {
		MagicCard card = new MagicCard ();
		card.tag = -cardId - 1000;
		seaCardDeck.Add(card);
	}
	
	void drawCard(MagicCard card) {
		card.update ();
		Rect clickRect = drawFrameImage (card.origin, loadImage(card.image, card.folder), 0, new Vector2(1, 1), 0, card.scale, TextAnchor.MiddleCenter);
		// Clickable only in play, with fewer than two turned, while face down and fully closed;
		// GUI.Button comes last so no button exists otherwise.
		if(state == GAME_STATE.STATE_PLAY && flippedCard < 2 && card.tag <= -1000 && ((card.scaleX) == 0)
			&& GUI.Button(clickRect, ""))
        {
            card.flip();
            switch (++flippedCard)
            {
                case 1:
                    card1 = card;
                    break;
                case 2:
                    card2 = card;
                    break;
                default:
                    break;
            }
        }
	}
	
	// Read Position
	private Vector2 cardPosInSea (int col, int row) {
		// Cell corner plus half a card (0.8 scale in mode 2) is the card center: mode 1, column 1,
		// row 2 gives (402, 424)+(63, 77) = (465, 501).
		if (GAME_MODE == 1) {
			return new Vector2(sea_rect.x + col * sea_rect.width / (float)CARD_NUM_X, 
				sea_rect.y + row * sea_rect.height / (float)CARD_NUM_Y) + card_center;
		} else {
			return new Vector2(sea_rect.x + col * sea_rect.width / (float)CARD_NUM_X, 
				sea_rect.y + row * sea_rect.height / (float)CARD_NUM_Y) + card_center * 0.8f;
		}
	}
	
	//卡片移入角落盒子
	private Vector2 cardPosInBox() {
		// Counts before the pair is added, so both cards share one slot; the third pair (count 2)
		// goes to (144, 162)+(31.5, 38.5).
		int myCount = myCardDeck.Count;
		int col = myCount % 3;
		int row = myCount / 3;
		
		return new Vector2(box_rect.x + col * box_rect.width / 3, box_rect.y + row * box_rect.height / 4) + card_center * 0.5f;
	}
	
	private void gameOver () {
		state = GAME_STATE.STATE_TIMEUP;
		tp = Time.time;
	}

	public override void drawGame(){
		drawImage(0, 0, loadImage("menu_bg", "menu"));
		for (int i = 0; i < seaCardDeck.Count; i++) {
			drawCard(seaCardDeck[i]);
		}
		for (int i = 0; i < myCardDeck.Count; i++) {
			drawCard(myCardDeck[i]);
		}

		for (int i = 0; i < myCardDeck2.Count; i++) {
			drawCard(myCardDeck2[i]);
		}
		
		drawImage(20, 10,"lg_second_board");

		drawNumber(timePos, "" + timeStamp, loadImage((timeStamp > 10)?"second_boad_number":"second_boad_number2"), -15);
		
		drawImage(10, 400 - adheight, loadImage ("lg2_player_" + (playerId + 1), folder(GameData.suit_name(playerId)) + image_folder));
		drawImage (0, 560 - adheight, "lg4_name_bar");
		drawFrameImage(12, 582 - adheight, "lg2_player_name", playerId, 3, Mathf.CeilToInt(13.666667f));
		switch (state) {
		case GAME_STATE.STATE_HINT:
			Rect clickRect2 = drawImage(480, 320, "lg4_how", TextAnchor.MiddleCenter);
			if(GUI.Button(clickRect2, "")){
				this.playSound("Effect 00001");
				initReady();
			}
			break;
		case GAME_STATE.STATE_TIMEUP:
			// Time's up shows for LEAVING_DELAY seconds; then practice offers exit or replay, and
			// a real match exits once.
			if(Time.time - tp < LEAVING_DELAY){
				drawImage (480, 320, "lg_times_up", TextAnchor.MiddleCenter);
			}else if(isPractice){
				Rect rect = drawImage(480, 320, "lg1_ask_board", TextAnchor.MiddleCenter);
				GUI.BeginGroup(rect);
				
				if(Button(exitPos, "lg1_ask_exit")) {
					this.playSound("Effect 00001");
					isPlaying = false;
					exitView();
				}
				
				if(Button(playAgainPos, "lg1_ask_playagain")) {
					this.playSound("Effect 00001");
					// Replay deals a new deck in the other mode and skips the hint.
					initGame();
					initReady();
				}
				GUI.EndGroup();
			}else if(isPlaying){
				isPlaying = false;
				exitView();
			}
			break;
		default:
			break;
		}
	}
	
	void Update () {
		base.Update ();
		if (state == GAME_STATE.STATE_READY) {

		} else if (state == GAME_STATE.STATE_PLAY) {
			// Whole seconds left, truncated: with 15 and 14.3 s elapsed it is 0 and the round
			// ends; 0.3 s before beginTime it is 15.3, still 15.
			int temp_time = (int)(TIME_LIMIT - (time (0) - beginTime));
			if(timeStamp != temp_time){
				timeStamp = temp_time;
				if(temp_time <= 0){
					gameOver();
					return;
				}
			}
		}

		if (fc <= 0) {
			if(state == GAME_STATE.STATE_READY){
				
			}
			if (state == GAME_STATE.STATE_PLAY) {
				if (flippedCard == 2) { //check match
					// Waits 30 frames (fc 35 down to 5) so both faces show before judging; being
					// frame-counted, real time depends on frame rate.
					fc = 35; //0.58sec
				}
			}
		} else if (state != GAME_STATE.STATE_HINT) {
			// This also runs after time-up, so a pending pair is still judged, but a mismatch then
			// stays face up.
			fc--; //一秒60次
			if (flippedCard == 2 && fc == 5) {
				flippedCard = 0;
				// Both cards are face up here, so equal tags mean equal card ids.
				if (card1.tag == card2.tag) {
					Vector2 boxPos = cardPosInBox();
					card1.matchAt(boxPos);
					card2.matchAt(boxPos);
					seaCardDeck.Remove(card1);
					seaCardDeck.Remove(card2);
					myCardDeck.Add(card1);
					myCardDeck2.Add(card2);
				} else if (state == GAME_STATE.STATE_PLAY) {
					card1.flip();
					card2.flip();                    
				}
			}
		}						
	}
}
