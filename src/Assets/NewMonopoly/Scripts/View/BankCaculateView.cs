/*
 * Shows the bank-interest screen and then the champion screen that follows it. create() attaches
 * the component once and calls expireView(). expireView() builds one row of deposit and interest
 * text for each living player and credits interest to those players' bank balances. It then starts
 * a timed coroutine that steps through the messages. Partway through, the coroutine switches state
 * from 0 (the interest table) to 1 (the champion page) and loads the champion's figures. On the
 * champion page, a press anywhere on the screen ends the event: it either starts victory or saves
 * the game and continues play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BankCaculateView : BasicView {

	/// <summary>
	/// The single live instance. Awake() sets it and OnDestroy() clears it, so delegates() returns
	/// null whenever no view is attached.
	/// </summary>
	private static BankCaculateView _BankCaculateView = null;
	
	public static BankCaculateView delegates()
	{
		return _BankCaculateView;
	}
	
	public static void create()
	{
		// On an active object, AddComponent runs Awake() at once, which stores the instance, so
		// the delegates() call below is not null.
		if( delegates() == null )
		{
			ViewPlay.delegates.gameObject.AddComponent<BankCaculateView>();
		}
	
		// Runs on every create(), so a view that is reused starts again from a clean state.
		delegates().expireView();
	}
	
	protected override void OnDestroy(){
		exitViewWithAnimation( Transition.lateral );

		_BankCaculateView = null;
	}
	
	/// <summary>
	/// A value of 0 draws the interest table; any other value draws the champion page. The
	/// coroutine sets it to 1.
	/// </summary>
	private int state;
	private bool showChampion;
	private int champion;
	/// <summary>
	/// Index of the next message in SYSTEM_MSG group 21. It starts at 1 because index 0 is the
	/// interest text for players who have credit. The coroutine uses indices 1 to 6.
	/// </summary>
	private int speakIndex;
	private int hintIndex;
	
	/// <summary>
	/// Placeholder only: the coroutine's first step runs inside StartCoroutine and replaces both
	/// strings before the first draw.
	/// </summary>
	private string message = "o tsu ka re sa ma de shi ta";
	private string hint = "game over in 60 days";
	private string money;
	private string bank;
	private string property;
	private int numOfPlayer = 4;
	private Rect dialogFrame = new Rect( 300, 106, 600, 80 );
	private Rect hintFrame = new Rect( 506, 22, 446, 40 );
	private Rect depositFrame = new Rect( 248, 278, 180, 40 );
	private Rect interestFrame = new Rect( 248, 350, 180, 40 );
	
	/// <summary>
	/// Parallel rows, one per living player, in playTurnIds order. numOfPlayer gives how many rows
	/// are filled.
	/// </summary>
	private int[] playerIdAry = new int[4];
	private string[] deposit = new string[4];
	private string[] interest = new string[4];
	
	private List<int> rankId = new List<int>();
	private Rect win_dialogFrame = new Rect( 220, 48, 300, 102 );
	private Rect win_cashFrame = new Rect( 382, 252, 180, 40 );
	private Rect win_depositFrame = new Rect( 382, 296, 180, 40 );
	private Rect win_totalFrame = new Rect( 382, 340, 180, 40 );
	
	private Rect wholeScreen = new Rect( 0, 0, 960, 640 );
	
	private void expireView(){
		state = 0;
		showChampion = false;
		speakIndex = 1;
		hintIndex = 0;
		
		numOfPlayer = 0;
		playerIdAry = new int[4];
		deposit = new string[4];
		interest = new string[4];
		
		// Dead characters are skipped without using a row, so the rows stay packed from index 0.
		foreach( int charId in RootViewController.shareDelegate.gamedata.playTurnIds ){
			Char PC = ViewPlay.delegates.getIdChar( charId );
			if( PC.char_state == CHAR_STATE_ID.DIED ){
				continue;
			}
			int money = PC.bank;
			// Interest is 10% of the bank balance, truncated. For example, 12345 gives 1234.5,
			// which becomes 1234.
			int inter = (int)(money*0.1f);
			
			// Only players whose credit is 0 receive interest; everyone else gets message 21/0 in
			// place of an amount.
			if( PC.credit == 0 ){
				interest[ numOfPlayer ] = "$"+Game.numberCommaFormat(inter);
				PC.bank = Game.plusInt( PC.bank , inter );
			}else{
				interest[ numOfPlayer ] = SYSTEM_MSG.msgType( 21 , 0 );
			}
			// money was read before the interest was added, so the deposit column shows the
			// balance before interest.
			deposit[ numOfPlayer ] = "$"+Game.numberCommaFormat(money);
			playerIdAry[ numOfPlayer ] = PC._id;
			++numOfPlayer;
		}	
		
		enabled = true;
		
		RootViewController.shareDelegate.admobHide();
		// The coroutine runs up to its first yield immediately, so message and hint are already
		// set when this returns.
		StartCoroutine( somethingToDo() );
	}
	
	/// <summary>
	/// Timeline: two hint and message updates 3 seconds apart, then the switch to the champion
	/// page, then 0.6 s, 1.2 s and 1.2 s steps before buttons are unlocked.
	/// </summary>
	private IEnumerator somethingToDo()
	{
		RootViewController.shareDelegate.playSound( "Y-5140" , "speaking/system/" );
		message = SYSTEM_MSG.msgType( 21 , speakIndex++ );
		updateHintWord();
		
		yield return new WaitForSeconds( 3.0f );
		message = SYSTEM_MSG.msgType( 21 , speakIndex++ );
		updateHintWord();
		
		yield return new WaitForSeconds( 3.0f );
		RootViewController.shareDelegate.playSound( "Effect 00028" );
		RootViewController.shareDelegate.playSound( "Y-5141" , "speaking/system/" );
		
		state = 1;
		lockButton = true;
		message = SYSTEM_MSG.msgType( 21 , speakIndex++ );
		
		yield return new WaitForSeconds( 0.6f );
		message = SYSTEM_MSG.msgType( 21 , speakIndex++ );
		
		// Runs before showChampion becomes true, so the champion's figure strings exist before
		// they are drawn.
		checkChampion();
		yield return new WaitForSeconds( 1.2f );
		showChampion = true;
		string name = SYSTEM_MSG.msgType( 29 , champion );
		message = SYSTEM_MSG.msgType( 21 , speakIndex++ , Game.arrayWithObjects( name ));
		RootViewController.shareDelegate.playSound( "Effect 00029" );
		// The sound name is built from the champion id: champion 0 gives "Y-5143" and champion 2
		// gives "Y-5145".
		RootViewController.shareDelegate.playSound( "Y-51"+(43+champion) , "speaking/system/" );
		yield return new WaitForSeconds( 1.2f );
		lockButton = false;
		message = SYSTEM_MSG.msgType( 21 , speakIndex++ );
	}
	
	private void updateHintWord(){
		// Days left equals gameTime minus roundCount; for example, 60 − 12 gives 48. A gameTime of
		// 0 or less shows "---" instead.
		int day = RootViewController.shareDelegate.gamedata.gameTime - RootViewController.shareDelegate.gamedata.roundCount;
		int win = RootViewController.shareDelegate.gamedata.winCondition;
		
		string v1 = null;
		switch( hintIndex ){
		case 0:
			v1 = RootViewController.shareDelegate.gamedata.gameTime <= 0 ? "---" : Game.numberCommaFormat( day );
			hint = SYSTEM_MSG.msgType( 1 , 14 , Game.arrayWithObjects(v1) );
			break;
		case 1:
			v1 = win <= 0 ? SYSTEM_MSG.msgType( 1 , 0 ) : Game.numberCommaFormat( win );
			hint = SYSTEM_MSG.msgType( 1 , 15 , Game.arrayWithObjects(v1) );
			break;
		default:
			break;
		}
		
		// Alternates between 0 and 1. expireView() resets it to 0, so the first call shows days
		// left and the second shows the win condition.
		++hintIndex;
		hintIndex %= 2;
	}
	
	private void checkChampion(){
		var sortedRank = ViewPlay.delegates.checkPropertyRank();
		// Takes the first list returned by checkPropertyRank(); its first id is treated as the
		// champion.
		rankId = sortedRank[0];
		
		champion = rankId[0];
		
		// The strings are formatted once here rather than on every draw.
		Char PC = ViewPlay.delegates.getIdChar( champion );
		money = "$"+Game.numberCommaFormat( PC.money );
		bank = "$"+Game.numberCommaFormat( PC.bank );
		property = "$"+Game.numberCommaFormat( PC.getTotalProperty() );
	}
	
	private void Awake(){
		image_folder = "bank";
		backgroundSrc = "bank_bg";
		
		defaultTransition = BasicView.Transition.scale;
		
		_BankCaculateView = this;
	}
	
	private void endBankInterestEvent(){
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		exitView();
		// checkGameTime() chooses between the victory event and continuing with a save.
		if( ViewPlay.delegates.checkGameTime() ){
			ViewPlay.delegates.startVictoryEvent();
		}else{
			RootViewController.shareDelegate.gamedata.saveGame(0);
			MainInfoView.delegates().updateCharInfo();
			
			// In the two sale modes checked, a non-purchased Android user who fails the MyLanrivik
			// check gets a pause that names startMonth1day as the call to resume with, followed by
			// the full-screen call. Everyone else in those modes goes straight to
			// startMonth1day().
			if( MySettings.APP_SALE_MODE == SALE_MODE.LANRIVIK_TRIAL ||
			    MySettings.APP_SALE_MODE == SALE_MODE.SELL_LANRIVIK ){
				
				if( !GPStore.isPurchased() && Application.platform == RuntimePlatform.Android && !MyLanrivik.IS_LANRIVIK_USER() ){
					RootViewController.shareDelegate.pause( "ViewPlay.delegates" , "startMonth1day" );
					RootViewController.shareDelegate.admobWithFull();
				}else{
					ViewPlay.delegates.startMonth1day();
				}
			}else{
				ViewPlay.delegates.startThisRound();
			}
			
			gc();
		}
	}
	
	private void drawInterest(){
		/// background.
		drawImage( 92 , 20 , "bank_p1" );
		drawImage( 268 , 102 , "bank_tx1" );
		Label( dialogFrame , message , Color.black , TextAnchor.MiddleLeft );
		
		drawImage( 490 , 16 , "bank_btn1" );
		Label( hintFrame , hint , Color.white , TextAnchor.MiddleCenter );
		
		// Two-column grid: t=0 at offset (0,0), t=1 at (454,0), t=2 at (0,202), t=3 at (454,202).
		for( int t=0 ; t<numOfPlayer ; ++t ){
			int offsetX = 454 * ( t%2 );
			int offsetY = 202 * (t / 2);
			drawImage( offsetX+46 , offsetY+212 , "bank_tab1" );
			drawImage( offsetX+80 , offsetY+248 , loadImage("player" + (playerIdAry[t] + 1) + "_1" , "charface") , 0 , 0.7f );
			
			// The shared frames are moved for each row and drawn 6 px above the listed base y.
			depositFrame.x = offsetX+248;
			depositFrame.y = (offsetY+278-6);
			Label( depositFrame , deposit[t] , Color.black , TextAnchor.UpperRight );
			
			interestFrame.x = offsetX+248;
			interestFrame.y = (offsetY+350-6);
			Label( interestFrame , interest[t] , Color.black , TextAnchor.UpperRight );
		}
	}
	
	private void drawChampion(){
		drawImage( 12 , 104 , "bank_p2" );
		drawImage( 204 , 38 , "bank_tx" );
		Label( win_dialogFrame , message , Color.black , TextAnchor.MiddleLeft );
		
		// Stays false for the first 1.2 s of state 1, so only the dialog shows at first.
		if( showChampion ){
			int t = 0;
			// Every ranked player except the champion is drawn along one row, spaced 150 px apart.
			foreach( int img in rankId ){
				if( img != champion ){
					int offsetX = 204+t*150;
					drawImage( offsetX , 474 , loadImage( "player"+(img+1)+"_4" , "charface" ) , 0 , 0.7f  );
					++t;
				}
			}	
			drawImage( 220 , 226 , "bank_tab3" );
			Label( win_cashFrame , money , Color.black , TextAnchor.UpperRight );
			Label( win_depositFrame , bank , Color.black , TextAnchor.UpperRight );
			Label( win_totalFrame , property , Color.black , TextAnchor.UpperRight );
			
			drawImage( 602 , 20 , "bank_win" );
			drawImage( 630 , 166 , loadImage( "bank_player"+(champion+1) , folder( GameData.suit_name( champion ) ) + image_folder ) );
			// Switches between "bank_win_1" and "bank_win_2" every half second of Time.time.
			drawImage( 602 , 28 , "bank_win_"+ (int)((Mathf.FloorToInt( Time.time * 2 )%2) +1) );
		}
		
		if( Button( wholeScreen ) ){
			endBankInterestEvent();
		}
	}
	
	public override void drawView(){
		if( state == 0 )
			drawInterest();
		else
			drawChampion();
	}
}
