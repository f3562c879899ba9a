/*
 * Runs one destiny event for the current character, from picking it to applying its effect.
 * create() makes sure a single instance exists on ViewPlay's game object and calls expireView.
 * expireView rolls an event with runDestinyEvent, builds its message, enables the view and
 * schedules doDestinyEvent 2.4 seconds later. While enabled, drawView paints the card from the
 * same destinyEventArr. doDestinyEvent applies the effect directly, through a board event, or
 * through a possession check that can cancel or double passive events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;


public class DestinyView : BasicView
{
	/// <summary>
	/// Holds [destiny id, message parameter list, value list] from runDestinyEvent. drawView and
	/// doDestinyEvent index it, so expireView must run before either.
	/// </summary>
	ArrayList destinyEventArr;
	String message=String.Empty;
	/// <summary>
	/// Offset of the event picture from the top-left of the centred background image.
	/// </summary>
	private Vector2 play_destiny_pos = new Vector2(76f,52f);
	/// <summary>
	/// Text area, also relative to the background's top-left; drawView shifts a copy of it by the
	/// background position.
	/// </summary>
	private Rect play_destiny_word_rect = new Rect(76f,340f,370f,120f);
	
	//== Delegates ==
	static DestinyView _DestinyView = null;
	/// <summary>
	/// Singleton accessor. It is null until Awake runs and null again after OnDestroy.
	/// </summary>
	public static DestinyView delegates(){return _DestinyView;}
	
	/// <summary>
	/// Adds the component only when none exists, and relies on Awake having set _DestinyView by the
	/// time AddComponent returns, so delegates() is non-null below.
	/// </summary>
	public static void create()
	{
		if(delegates() == null)		
			ViewPlay.delegates.gameObject.AddComponent<DestinyView>();
		
		// Each call rolls a new event, including when the view already existed.
		delegates().expireView();
	}
	
	public void expireView()
	{
		destinyEventArr = runDestinyEvent();
		message = SYSTEM_MSG.msgType(DIALOG_MESSAGE.MSG_DESTINY,(int)destinyEventArr[0],(ArrayList)destinyEventArr[1]);
		
		enabled = true;
		
		playSound("destiny");
		// Invoke looks the method up by its string name, so renaming doDestinyEvent breaks this
		// call without a compile error.
		Invoke("doDestinyEvent", 2.4f); 
	}
	
	
	void Awake()
	{
		image_folder = "destiny";
		// Registers the singleton and sets image_folder before any drawing happens.
		_DestinyView = this;
	}
	protected override void OnDestroy()
	{
		_DestinyView = null;
	}
	protected override void OnDisable()
	{
	}
	public override void drawView()
	{
		Rect aRect = drawImage(screenWidth/2,screenHeight/2,"destiny",TextAnchor.MiddleCenter);
		// Picture names are one-based: id 12 draws "destiny_13".
		drawImage(aRect.x+play_destiny_pos.x,aRect.y+play_destiny_pos.y,"destiny_"+((int)destinyEventArr[0]+1));
		
		Rect destinyRect = play_destiny_word_rect;
		destinyRect.x+=aRect.x;
		destinyRect.y+=aRect.y;
		Label(destinyRect,message,Color.black,TextAnchor.MiddleCenter);
	}
	
	/// <summary>
	/// Returns two lists: the rejected ids (either destinyId itself or nothing) and an event
	/// parameter list that stays empty here.
	/// </summary>
	private static List<ArrayList> checkInvalidDestiny(int destinyId)
	{
		ArrayList invalidDestinyId = new ArrayList();
		ArrayList eventPara = new ArrayList();
		
		switch (destinyId)
        {
            case 3://喜從天降
                int giveCardCount = 0;
                // Counts the cards held by living opponents; id 3 takes a card from each of them,
                // so with a total of zero it is rejected.
                foreach (int pId in RootViewController.shareDelegate.gamedata.playTurnIds)//get give card count
                {
                    Char aChar = ViewPlay.delegates.getIdChar(pId);
                    if (aChar.char_state == CHAR_STATE_ID.DIED || aChar == ViewPlay.delegates.getCurrChar())
                        continue;
                    giveCardCount += aChar.allCards.Count;
                }
                if (giveCardCount == 0)
                {
                    invalidDestinyId.Add(destinyId);
                }
                break;
			case 13://狂歡派對 
                if (ViewPlay.delegates.getCurrChar().allCards.Count < 2)
                {
                    invalidDestinyId.Add(destinyId);
                }
                break;
			case 16:
                // Id 16 charges half of the character's money, so it is rejected when the money is
                // zero.
                if (ViewPlay.delegates.getCurrChar().money == 0)
                {
                    invalidDestinyId.Add(destinyId);
                }
                break;
			case 21://修車章 
			case 22://發生車禍
                // Ids 21 and 22 are rejected while the current character drives a car or a
                // motorbike.
                if (ViewPlay.delegates.getCurrChar().isDriveCar() || ViewPlay.delegates.getCurrChar().isDriveMoto())
                {
                    invalidDestinyId.Add(destinyId);
                }
                break;
        }
		
		return new List<ArrayList>(){invalidDestinyId, eventPara};
	}
	
	private static ArrayList runDestinyEvent()
	{
		// Ids 23–31 only add weight to other ids. For example, 7 can come from 7, 23, 24, 25 or
		// 26, giving 5/32 before any rejection.
		int destinyId = Constants.rand.Next(32); //產生一個 0~31 的亂數
		
		switch (destinyId)
        {
            case 23://或許
            case 24://或許
            case 25://或許
            case 26://或許
                destinyId = 7; break;
            case 27://狂歡派對
                destinyId = 12; break;
            case 28://喜從天降
                destinyId = 14; break;
            case 29://復健中心
				destinyId = 15; break;
            case 30://稅務局
                destinyId = 10; break;
            case 31://修理羽毛球拍,變形棒子,黑人牙刷
				destinyId = 20; break;
        }
		
		ArrayList invalidDestinyId = new ArrayList();
		ArrayList eventPara = new ArrayList();
		// Ids 18 and 0 start out in the rejected list, so the redraw loop never lets them be the
		// result.
		invalidDestinyId.Add(18);
		invalidDestinyId.Add(0);
		
        // The inner while redraws until the id is not known to be rejected; checkInvalidDestiny
        // then may add it, which repeats the loop. Ids with no case in the check, such as 7, are
        // never rejected, so the loop ends.
        do
        {
            //重新生成一個命運事件
            while(invalidDestinyId.Contains(destinyId))
			{
				destinyId = Constants.rand.Next(32);
				switch (destinyId)
				{
					case 23://或許
					case 24://或許
					case 25://或許
					case 26://或許
						destinyId = 7; break;
					case 27://狂歡派對
						destinyId = 12; break;
					case 28://喜從天降
						destinyId = 14; break;
					case 29://復健中心
						destinyId = 15; break;
					case 30://稅務局
						destinyId = 10; break;
					case 31://修理羽毛球拍,變形棒子,黑人牙刷
						destinyId = 20; break;
				}
			}
			
			eventPara.Clear();
			List<ArrayList> invalidResult = checkInvalidDestiny(destinyId);
			invalidDestinyId.AddRange(invalidResult[0]);
			eventPara.AddRange(invalidResult[1]);
        }
        while (invalidDestinyId.Contains(destinyId));
		
		
		ArrayList result = new ArrayList();
        ArrayList messageArr = new ArrayList();
        // Base amount comes from a table indexed by id; ids 7, 10 and 20 replace it with a random
        // entry from their own tables.
        int value = Constants._DESTINY_VALUE_[destinyId];
		
		switch (destinyId)
		{
		case 7:
            value = Constants._DESTINY_8_VALUE_[Constants.rand.Next(Constants._DESTINY_8_VALUE_.Length)]; break;
		case 10:
            value = Constants._DESTINY_11_VALUE_[Constants.rand.Next(Constants._DESTINY_11_VALUE_.Length)]; break;
		case 20:
            value = Constants._DESTINY_21_VALUE_[Constants.rand.Next(Constants._DESTINY_21_VALUE_.Length)]; break;
        }
		
		switch (destinyId)
        {
			case 0:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 14:
			case 15:
			case 20:
			case 21:
				// Scales money amounts by the price index: a value of 500 with an index of 3
				// becomes 1500.
				value *= RootViewController.shareDelegate.gamedata.govPriceIndex; break;
				
		}
		
        // The message shows only the magnitude, while result keeps the sign that doDestinyEvent
        // needs.
        messageArr.Add(Game.numberCommaFormat(Mathf.Abs(value)));
        result.Add(value);
		

        // doDestinyEvent reads [0] as the id and [2][0] as the value; expireView passes [1] to the
        // message.
        return Game.arrayWithObjects((int)destinyId, messageArr, result);
	}
		
	void doDestinyEvent()
	{
   		int destinyId = (int)destinyEventArr[0];//取得命運 ID
		int value = (int)((ArrayList)destinyEventArr[2])[0];
		// The possession state checked below decides whether a passive event is cancelled or
		// doubled.
		int state = ViewPlay.delegates.getCurrChar().stickState();
		int eventID = -1;
        int add_money = 0;
		int totalGiveCard = 0;
		bool passiveDestiny = false;
		ArrayList eventArr = null;
		
		// Records the id as the buffered event and resets tempBufferArr before any branch appends
		// to it.
		ViewPlay.delegates.getCurrChar().bufferEvent = destinyId;
 		ViewPlay.delegates.tempBufferArr = new List<String>();
		exitViewWithAnimation(Transition.down);

        switch (destinyId)
        {
			case 0:
                // Adds the value to both credit and bank, and starts a 30-count deadline only when
                // none is running. add_money is negated for the mood check.
                ViewPlay.delegates.getCurrChar().credit += value;
                ViewPlay.delegates.getCurrChar().bank = Game.plusInt(ViewPlay.delegates.getCurrChar().bank, value);
      			if(ViewPlay.delegates.getCurrChar().creditDeadline == 0)
   					ViewPlay.delegates.getCurrChar().creditDeadline = 30;
				add_money+=-value;
				eventID = ViewPlay.delegates.checkMoodEvent("getdesmoney="+add_money);				
				ViewPlay.delegates.updateCharNumberInfoImage();
				break;
			case 1://彩券(福祿壽囍剋制財神特定命運)
                ViewPlay.delegates.getCurrChar().setStateCount(STATE_COUNT_ID.addLucky,value);//加財
				eventID = ViewPlay.delegates.checkMoodEvent("badluck_min");//檢查路障破解
				break;
			case 2:
				foreach(int pId in RootViewController.shareDelegate.gamedata.playTurnIds)
				{
					Char aChar = ViewPlay.delegates.getIdChar(pId);
					if(aChar.char_state == CHAR_STATE_ID.DIED || aChar == ViewPlay.delegates.getCurrChar())
						continue;
					
					// Integer percentage: a bank of 2500 with value 10 takes 250, with the
					// remainder truncated.
					int gain = aChar.bank*value/100;
					aChar.pay(gain,"bank",ViewPlay.delegates.getCurrChar()._id);
					add_money+=gain;
				}
				eventID = ViewPlay.delegates.checkMoodEvent("getdesmoney="+add_money);				
				ViewPlay.delegates.updateCharNumberInfoImage();
				break;
			case 3:
                eventArr = new ArrayList();
				foreach(int pId in RootViewController.shareDelegate.gamedata.playTurnIds)
				{
					Char aChar = ViewPlay.delegates.getIdChar(pId);
					if(aChar.char_state == CHAR_STATE_ID.DIED || aChar == ViewPlay.delegates.getCurrChar())
						continue;
					
					// throwRandCard returns -1 when the player has no card, and that player is
					// skipped.
					int card = aChar.throwRandCard();
					if(card != -1)
					{
						ViewPlay.delegates.getCurrChar().buyCard(card);
						totalGiveCard++;
						eventArr.Add(card);
					}
				}
				ViewPlay.delegates.startSystemBoardEvent((int)BOARD_TYPE.cardEvent,60,ViewPlay.delegates.getCurrChar()._id,eventArr);//卡片出場處理
				// Returns early so the card board continues the flow and the mood board at the end
				// is not shown.
				return;
    		case 7:
			case 10:
			case 14:
			case 15:
                ViewPlay.delegates.getCurrChar().money = Game.plusInt(ViewPlay.delegates.getCurrChar().money,value);
				add_money=value;
				eventID = ViewPlay.delegates.checkMoodEvent("getdesmoney="+add_money);				
				ViewPlay.delegates.updateCharNumberInfoImage();
				break;
			case 11:
				// totalGiveCard holds the negative card count. Each card is converted to cardPoint
				// by its price before the hand is cleared.
				totalGiveCard = -ViewPlay.delegates.getCurrChar().allCards.Count;
				foreach(int card in ViewPlay.delegates.getCurrChar().allCards)
				{
                	ViewPlay.delegates.getCurrChar().cardPoint += Constants._CARD_PRICE_[card];
				}
				ViewPlay.delegates.getCurrChar().allCards.Clear(); 	
				eventID = ViewPlay.delegates.checkMoodEvent("getcard="+totalGiveCard);				
				break;
			case 12:
			case 13:
           		//如果是獎勵卡片 
				if(value > 0)
				{
					// A positive value grants that many cards; a negative one takes |value| cards.
					// Boards 60 and 63 show each case.
					eventArr = ViewPlay.delegates.getCurrChar().getRandCards(value);
                }
				else{
					eventArr = ViewPlay.delegates.getCurrChar().throwRandCards(Mathf.Abs(value));
                }
				if(value > 0)
					ViewPlay.delegates.startSystemBoardEvent((int)BOARD_TYPE.cardEvent,60,ViewPlay.delegates.getCurrChar()._id,eventArr);//卡片出場處理
				else
					ViewPlay.delegates.startSystemBoardEvent((int)BOARD_TYPE.cardEvent,63,ViewPlay.delegates.getCurrChar()._id,eventArr);//卡片出場處理.非朝拜商
				return;
			case 16:
				// Integer division: 1001 money gives a work_fund of -500, and the payment is 500.
				int work_fund = -ViewPlay.delegates.getCurrChar().money/2;
				ViewPlay.delegates.totalPayMoney = ViewPlay.delegates.payMoney = Mathf.Abs(work_fund);
				ViewPlay.delegates.checkBeSetupCard(ViewPlay.delegates.getCurrChar()._id, -1, "destiny", "pay");
				return;
			case 4:
			case 5:
			case 6:
			case 8:
			case 9:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				// Passive ids skip the immediate effect and go through the possession check below.
				passiveDestiny = true;
				break;
		}
        
		if(passiveDestiny)
		{
			int check_work = (int)NPC_WORK.NPC_NOWORK;
			bool checkWork = false;
			// Short (_S) possessions act with a 50% chance; long (_L) possessions always act.
			switch((POSSESSION_ID)state)
			{
				case POSSESSION_ID.pGOD_RICH_S:
				case POSSESSION_ID.pGOD_LUCK_S:
				case POSSESSION_ID.pGOD_POOR_S:
				case POSSESSION_ID.pGOD_UNLUCK_S:
					if(Constants.rand.Next(2)==0)
						checkWork = true;
					break;
				case POSSESSION_ID.pGOD_RICH_L:
				case POSSESSION_ID.pGOD_LUCK_L:
				case POSSESSION_ID.pGOD_POOR_L:
				case POSSESSION_ID.pGOD_UNLUCK_L:
					checkWork = true;
					break;					
			}
			if(checkWork)
			{
				switch(destinyId)
				{
					case 5:
					case 6:
					case 8:
					case 9:
					case 20:
					case 21:
						// States below 4 cancel the event; states of 4 and above double it.
						if(state < 4)
							check_work = (int)NPC_WORK.NPC_FREE_PAY;
						else
							check_work = (int)NPC_WORK.NPC_DOUBLE_PAY;
						break;
					default:
						if(state < 4)
							check_work = (int)NPC_WORK.NPC_FREE_EVENT;
						else
							check_work = (int)NPC_WORK.NPC_DOUBLE_EVENT;
						break;
				}
			}
 			//檢查是否有被動命運免疫.
	        if(check_work == (int)NPC_WORK.NPC_NOWORK || check_work == (int)NPC_WORK.NPC_DOUBLE_EVENT || check_work == (int)NPC_WORK.NPC_DOUBLE_PAY)
			{
				//連吉命殺// 詹姆士伯爵// 惡神古斯 
				int work_multiple = check_work == (int)NPC_WORK.NPC_NOWORK?1:2;
				// The multiplier is 1 with no possession and 2 when doubled. For example, a value
				// of -800 doubled gives an add_money of -1600 and a payment of 1600.
				switch(destinyId)
	            {
	            	case 5:
	                case 6:
	                case 8:
					case 9:
					case 20:
					case 21:
						add_money += value*work_multiple;
						ViewPlay.delegates.totalPayMoney = ViewPlay.delegates.payMoney = Mathf.Abs(add_money);
						// Without a possession, payment goes straight to checkBeSetupCard; a
						// doubled payment falls through to the prompt board instead.
						if(check_work == (int)NPC_WORK.NPC_NOWORK)
						{
							ViewPlay.delegates.checkBeSetupCard(ViewPlay.delegates.getCurrChar()._id, -1, "destiny", "pay");
							return;
						}
						break;
					case 4:
	                    // Tour, alien, jail and hospital effects are queued as JSON strings in
	                    // tempBufferArr for goOnBufferEvent.
	                    ViewPlay.delegates.tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(ViewPlay.delegates.getCurrChar()._id,"toCharId",
						"tour="+value*work_multiple,"event_id","destiny","event")));
						break;
					case 17:
						ViewPlay.delegates.tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(ViewPlay.delegates.getCurrChar()._id,"toCharId",
						"alien="+value*work_multiple,"event_id","destiny","event")));
						break;
					case 18:
					case 19:
						if(check_work == (int)NPC_WORK.NPC_NOWORK)	
	                   	{
							int distoict_no = value*work_multiple;
							// Without a possession, jail is handed to checkBeSetupCard with the
							// rolled value, and the method returns.
							ViewPlay.delegates.checkBeSetupCard(ViewPlay.delegates.getCurrChar()._id, -1, "destiny", "jail="+distoict_no);//讀取道具事件檢查
							return;
	                   	}
						else
						{
							int jail_times = value*work_multiple;
							ViewPlay.delegates.tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(ViewPlay.delegates.getCurrChar()._id,"toCharId",
							"jail="+jail_times,"event_id","destiny","event")));
						}
						break;	
					case 22:
						ViewPlay.delegates.tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(ViewPlay.delegates.getCurrChar()._id,"toCharId",
						"hospital="+value*work_multiple,"event_id","destiny","event")));
						break;
	            }
			}
			// Any possession effect shows a prompt board whose type is 11 plus check_work, then
			// returns, so queued entries are not started here.
			if(check_work != (int)NPC_WORK.NPC_NOWORK)
			{
				string msg = SYSTEM_MSG.msgType(DIALOG_MESSAGE.MSG_SYSTEM_TO_SEND_CARD,state,null);
				ArrayList workArr = Game.arrayWithObjects(msg);
				ViewPlay.delegates.startSystemBoardEvent((int)BOARD_TYPE.promptEvent,11+check_work,-1,workArr);//命運卡無效
				return;			
			}
			// Only ids 4, 17 and 22 reach this point, and they start their queued entry.
			switch(destinyId)
			{
				case 17:
				case 22:
				case 4:
					ViewPlay.delegates.goOnBufferEvent();
					return;
				case 18:
				case 19:
					return;
			}
		}
		
		// The non-returning branches end here. The mood board key is charId*100+eventID: character
		// 2 with eventID 5 gives 205.
		ViewPlay.delegates.waitForSystemBoard(0.1f,(int)DIALOG_MESSAGE.MSG_MOOD_EVENT,ViewPlay.delegates.getCurrChar()._id*100+eventID,ViewPlay.delegates.getCurrChar()._id,-1,eventArr);
	}
	


}
