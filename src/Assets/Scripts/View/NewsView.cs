/*
 * Draws a random news event, checks that it can apply to the current board, shows it, and applies
 * it 2.4 s later. create adds the component once and calls expireView. expireView runs
 * runNewsEvent, which keeps drawing ids and checking them through checkInvalidNews until one
 * passes, then builds an array of [newsId, message strings, params]. newsEventArr is shared state:
 * expireView formats the message from it, drawView picks the image from it, and doNewsEvent,
 * invoked after the delay, closes the view and applies the effect by id.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewsView : BasicView 
{
	private static NewsView _NewsView;
	private ArrayList newsEventArr;
	private string message = string.Empty;
	private Vector2 play_news_pos = new Vector2(330f, 76f);
	private Rect play_news_word_rect = new Rect(110, 360, 580, 220);

	public NewsView()
	{
		
	}

	public static NewsView delegates()
	{
		return _NewsView;
	}
	
	public static void create()
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<NewsView>();
		}
		delegates().expireView();
	}
	
	
	public void expireView()
	{
		newsEventArr = runNewsEvent();
		
		message = SYSTEM_MSG.msgType(15, (int)newsEventArr[0],(ArrayList)newsEventArr[1]);
		
		enabled = true;
		playSound("destiny");
		Invoke("doNewsEvent",2.4f);
	}
	void Awake()
	{
		image_folder ="destiny";
		_NewsView = this;
	}
		
	protected override void OnDestroy()
	{
		_NewsView = null;
	}
	protected override void OnDisable()
	{
	}
	
	public override void drawView()
	{
		Rect board = drawImage(screenWidth/2, screenHeight/2,"news",TextAnchor.MiddleCenter);
		
		// News images are numbered from 1, so newsId 0 loads "news_1".
		drawImage(board.x+play_news_pos.x, board.y+play_news_pos.y, "news_"+((int)newsEventArr[0]+1));
		Rect word = play_news_word_rect;
		word.x+=board.x;
		word.y+=board.y;
		Label(word, message,Color.white,TextAnchor.MiddleCenter);
	}
	
	private static string OWNLAND="ownLands";
	private static string PLAYERID="playerId";
	private static string LANDPROPERTY="landValue";
	private static string STOCKPROPERTY="stockValue";
	/// <summary>
	/// This comparer sorts in descending order of owned land count, with ties broken by descending
	/// land property.
	/// </summary>
	private static int CompareOWNLand(Dictionary<string,int> x, Dictionary<string,int> y)
	{
		if(y[OWNLAND].CompareTo(x[OWNLAND])==0)
			return y[LANDPROPERTY].CompareTo(x[LANDPROPERTY]);
		return y[OWNLAND].CompareTo(x[OWNLAND]);
	}
	private static int CompareStock(Dictionary<string,int> x, Dictionary<string,int> y)
	{
		// This comparer sorts in descending order of stock value.
		return y[STOCKPROPERTY].CompareTo(x[STOCKPROPERTY]);
	}
	
	//check is valid news while rand
	private static List<ArrayList> checkInvalidNews(int newsId)
	{
		ArrayList resultArr = new ArrayList();
		ArrayList paramsArr = new ArrayList();
		
		// For ids 2 and 3, living players are ranked by land count. The id is rejected when nobody
		// owns land or all players own the same count. Id 2 keeps the group with the most land,
		// and id 3 keeps the group with the least. For example, with counts 4, 4, 1 and properties
		// 800, 600, 300, id 2 first keeps the two players with 4 lands, then drops the 600 one in
		// the tie-break.
		if(newsId==2 || newsId==3) //check lands num
		{
			List<Dictionary<string,int>> playerStateList = new List<Dictionary<string,int>>();
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				if(character.char_state == CHAR_STATE_ID.DIED)continue;
				int ownlands = ViewPlay.imgBG.checkOwnedLand(character._id);
				int landProperty = character.getTotalBuildProperty();
					
				Dictionary<string,int> dic = new Dictionary<string,int>();
				dic.Add(OWNLAND,ownlands);
				dic.Add(LANDPROPERTY,landProperty);
				dic.Add(PLAYERID,playerId);
				playerStateList.Add(dic);
			}
			playerStateList.Sort(CompareOWNLand);
			
			int maxOwnedLandNum = playerStateList[0][OWNLAND];
			int minOwnedLandNum = playerStateList[playerStateList.Count-1][OWNLAND];
			
			if(maxOwnedLandNum==0 || maxOwnedLandNum==minOwnedLandNum)
			{
				resultArr.Add(newsId);
			}
			else
			{
				List<Dictionary<string,int>> matchStateList = new List<Dictionary<string,int>>();
				foreach(Dictionary<string,int> state in playerStateList)
				{
					if(newsId==2 && state[OWNLAND]<playerStateList[0][OWNLAND])break;
					if(newsId==3 && state[OWNLAND]>playerStateList[playerStateList.Count-1][OWNLAND])continue;
					matchStateList.Add(state);
				}
				if(matchStateList.Count>1)//解tie;
				{
					// Each entry is compared with the first entry's land property, and
					// RemoveAt(i--) keeps the loop index on the entry that shifted into place.
					int property = matchStateList[0][LANDPROPERTY];
					for(int i=1;i<matchStateList.Count;i++)
					{
						int num = matchStateList[i][LANDPROPERTY];
						if(newsId==2 && num <property)
						{
							matchStateList.RemoveAt(i--);
						}
						if(newsId==3 && num >property)
						{
							matchStateList.RemoveAt(i--);
						}
					}
				}
				if(matchStateList.Count==0)
				{
					resultArr.Add(newsId);
				}
				else
				{
					paramsArr.AddRange(matchStateList);
				}
			}
		}
		else if(newsId==4)//strock
		{
			List<Dictionary<string,int>> playerStateList = new List<Dictionary<string,int>>();
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				if(character.char_state == CHAR_STATE_ID.DIED)continue;
				int stockNum = character.getTotalStockProperty();
				if(stockNum ==0)continue;
				Dictionary<string,int> dic = new Dictionary<string,int>();
				dic.Add(STOCKPROPERTY,stockNum);
				dic.Add(PLAYERID,playerId);
				playerStateList.Add(dic);
			}
			playerStateList.Sort(CompareStock);
			if(playerStateList.Count==0)
			{
				resultArr.Add(newsId);
			}
			else
			{
				int maxStock = playerStateList[0][STOCKPROPERTY];
				foreach(Dictionary<string,int> dic in playerStateList)
				{
					if(maxStock>dic[STOCKPROPERTY])break;
					paramsArr.Add(dic);
				}
			}
		}
		else if(newsId==0 || newsId==1 || newsId==7 || newsId==8
			|| newsId==11 || newsId==12 || newsId==15 || newsId==16)
		{
			List<BuildData> buildList = new List<BuildData>();
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				buildList.AddRange(ViewPlay.imgBG.searchLandsForOwner(playerId));
			}
			if(buildList.Count==0)
			{
				int[] tmpIds = new int[]{0,1,7,8,11,12,15,16};
				for(int i=0;i<tmpIds.Length;i++)
					resultArr.Add(tmpIds[i]);
			}
			else
			{
				// Id 7 is the only entry here. It excludes stations (buType 1) and picks one of
				// the remaining lands at random.
				bool isBuildingType =false;
				int[] tmpIds1 = new int[]{7};
				for(int i=0;i<tmpIds1.Length;i++)
				{
					if(newsId==tmpIds1[i])
					{isBuildingType=true;break;}
				}
				if(isBuildingType)
				{
					List<BuildData> checkList = new List<BuildData>(buildList);
					for(int i=0;i<checkList.Count;i++)
					{
						BuildData build = checkList[i];
						if(build.buType==1)//station
						{
							checkList.RemoveAt(i--);
						}
					}
					if(checkList.Count==0)
					{
						for(int i=0;i<tmpIds1.Length;i++)
							resultArr.Add(tmpIds1[i]);
					}
					else
					{
						paramsArr.Add(checkList[Constants.rand.Next(checkList.Count)]);
					}
				}
				else
				{
					// Before round 30, every id in this group except 7 is rejected. From round 30
					// on, ids in tmpIds2 need a land with at least one floor, while id 12 accepts
					// any owned land.
					if(RootViewController.shareDelegate.gamedata.roundCount < 30)
					{
						int[] tmpIds = new int[]{0,1,8,11,12,15,16};
						for(int i=0;i<tmpIds.Length;i++)
							resultArr.Add(tmpIds[i]);
					}
					else
					{
						bool isNoVistUpLand =false;
						int[] tmpIds2 = new int[]{0,1,8,11,15,16};
						for(int i=0;i<tmpIds2.Length;i++)
						{
							if(newsId==tmpIds2[i])
							{isNoVistUpLand=true;break;}
						}
						
						ArrayList buildList1 = new ArrayList(buildList);
						for(int i=0;i<buildList1.Count;i++)
						{
							BuildData build = (BuildData)buildList1[i];
							if(build.buFloor==0 && isNoVistUpLand)//Not Floor
							{
								buildList1.RemoveAt(i--);
							}
						}
						if(buildList1.Count==0)
						{
							for(int i=0;i<tmpIds2.Length;i++)
							{
								// The Contains check stops an id from being added twice.
								if(!resultArr.Contains(tmpIds2[i]))
									resultArr.Add(tmpIds2[i]);
							}
						}
						else
						{
							paramsArr.Add(buildList1[Constants.rand.Next(buildList1.Count)]);
						}
					}
				}
			}
		}
		else if(newsId == 6)//police
		{
			List<BuildData> buildList = new List<BuildData>();
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				buildList.AddRange(ViewPlay.imgBG.searchLandsForOwner(playerId));
			}
			if(buildList.Count==0)
			{
				resultArr.Add(newsId);
			} 
		}
		else if(newsId == 17)//wind
		{
			int playOnStreetNum=0;
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				if(character.char_state == CHAR_STATE_ID.DIED)continue;
				if(!character.OnStreet())continue;
				playOnStreetNum++;
			}
			if(playOnStreetNum<2)
			{
				resultArr.Add(newsId);
			}
		}
		
		return new List<ArrayList>(){resultArr,paramsArr};
	}
	
	//timing and select a play and play theParams for the call back 
	private static ArrayList runNewsEvent()
	{
		// Next(20) yields 0–19. Values 18 and 19 fold into 7 and 14, so those two ids are drawn
		// with 2/20 odds each, and every other id with 1/20.
		int newsId = Constants.rand.Next(20);
		switch(newsId)
		{
		case 18:
			newsId=7;
			break;
		case 19://COVID-19
			newsId=14;
			break;
		}
		
		ArrayList doneNewsIdArr = new ArrayList();
		ArrayList paramsArr = new ArrayList();
		
		// Seeding id 11 into the done list means it is never drawn.
		doneNewsIdArr.Add(11);//no check police person
		// Rejected ids accumulate in doneNewsIdArr, and params are cleared before each check. Ids
		// 5, 9, 10, 13 and 14 are never rejected, so the loop always ends.
		do
		{
			while(doneNewsIdArr.Contains(newsId))
			{
				newsId = Constants.rand.Next(20);
				switch(newsId)
				{
				case 18:
					newsId=7;
					break;
				case 19://COVID-19
					newsId=14;
					break;
				}
			}
			paramsArr.Clear();
			List<ArrayList> arrayList = checkInvalidNews(newsId);
			doneNewsIdArr.AddRange(arrayList[0]);
			paramsArr.AddRange(arrayList[1]);
			
		}while(doneNewsIdArr.Contains(newsId));
		
		// The chosen id is stored on the current character.
		ViewPlay.delegates.getCurrChar().bufferEvent = newsId;
		
		ArrayList systemStringArr = new ArrayList();
		ArrayList systemParamsArr = new ArrayList();
		switch(newsId)
		{
			case 0:
			case 1:
			case 7:
			case 8:
			case 11:
			case 12:
			case 15:
			case 16:
				// The chosen land is the last param. Its land id selects message 32, and id 11
				// also shows the cost, which is the news value × govPriceIndex.
				BuildData build = (BuildData)paramsArr[paramsArr.Count-1];
				systemParamsArr=paramsArr;
				systemStringArr.Add(SYSTEM_MSG.msgType(32, build.buLandId,null));
				if(newsId==11)
				{
					systemStringArr.Add(Game.numberCommaFormat(Constants._NEWS_VALUE_[newsId] * RootViewController.shareDelegate.gamedata.govPriceIndex));
				}
			    break;
			case 2:
			case 3:
			case 4:
				string playerStr = string.Empty;
				// Player names are joined with commas, and the trailing comma is then cut off;
				// "A,B," becomes "A,B".
				foreach(Dictionary<string,int> state in paramsArr)
				{
					int playerId = state[PLAYERID];
					playerStr+=(string.Format("{0},",SYSTEM_MSG.msgType(29, playerId,null)));
					systemParamsArr.Add(playerId);
				}
				playerStr=playerStr.Substring(0,playerStr.Length-1);
				
				systemStringArr.Add(playerStr);
				systemStringArr.Add(Game.numberCommaFormat(Constants._NEWS_VALUE_[newsId] * RootViewController.shareDelegate.gamedata.govPriceIndex));
				break;
			case 5:
			case 6:
				string msg = string.Empty;
				foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
				{
					Char character = ViewPlay.delegates.getIdChar(playerId);
					if(character.char_state == CHAR_STATE_ID.DIED)continue;
					// Id 5 uses cash and id 6 uses building property. The amount is floor(value ×
					// base / 100); for example, value 10 on 12345 gives 1234.
					double paynum =0;
					if(newsId==5)
					{
						paynum = character.getTotalCash();
					}
					else
					{
						paynum = character.getTotalBuildProperty();
					}
					double payvalue = Mathf.Floor((float)(Constants._NEWS_VALUE_[newsId]*paynum/100.0));
					// The count of group 150000 minus one is the message index passed to
					// msgType(15, …) for each player's line.
					int endIndex=SYSTEM_MSG.msgsType(150000).Count;
					ArrayList paramArr = new ArrayList();
					paramArr.Add(playerId);
					paramArr.Add((int)payvalue);
					systemParamsArr.Add(paramArr);
					
					paramArr = new ArrayList();
					paramArr.Add(SYSTEM_MSG.msgType(29, playerId,null));
					paramArr.Add(Game.numberCommaFormat(payvalue));
					msg+="\n"+SYSTEM_MSG.msgType(15, endIndex-1,paramArr);
				}
				systemStringArr.Add(msg);
				break;
			case 9:
				break;
			case 10:
				break;
			case 13:
				systemStringArr.Add(Constants._NEWS_VALUE_[newsId]);
				break;
			case 14:
				systemStringArr.Add(Constants._NEWS_VALUE_[newsId]);
				foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
				{
					Char character = ViewPlay.delegates.getIdChar(playerId);
					if(character.char_state == CHAR_STATE_ID.DIED)continue;
					// Integer percentage of each living player's bank; for example, bank 2500 at
					// value 10 gives 250. doNewsEvent adds this amount to the bank.
					int payBank = (character.bank * Constants._NEWS_VALUE_[newsId])/100;
					ArrayList paramArr = new ArrayList();
					paramArr.Add(playerId);
					paramArr.Add(payBank);
					systemParamsArr.Add(paramArr);
				}
				break;
		}
		// Callers read this array by position: 0 is the id, 1 the strings, 2 the params.
		return new ArrayList(){newsId,systemStringArr,systemParamsArr};;
	}
	
	private void doNewsEvent()
	{
		int newsId = (int)newsEventArr[0];
		ArrayList systemStringArr = (ArrayList)newsEventArr[1];
		ArrayList systemParamsArr = (ArrayList)newsEventArr[2];
		
		// The view is closed before the effect is applied.
		exitViewWithAnimation(Transition.Zoom);

		SYSTEM_MSG.mylog("doNewsEvent "+newsId);
		// Set for effects applied immediately. Only those cases call goOnMove at the end; the
		// coroutine, Fire and Wind cases do not call it here.
		bool isBroken = false;
		switch(newsId)
		{
		case 0://暴雨
			StartCoroutine(ViewPlay.delegates.startDestroyEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_, newsId,5,true));
			break;
		case 1://暴風
			StartCoroutine(ViewPlay.delegates.startDestroyEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_, newsId,5));
			break;
		case 2://建設案
		case 3://環保指標
		case 4://促進商業化
			// Each selected player gains news value × govPriceIndex.
			foreach(int playerId in systemParamsArr)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				character.money= Game.plusInt(character.money, Constants._NEWS_VALUE_[newsId] * RootViewController.shareDelegate.gamedata.govPriceIndex);
				
			}
			ViewPlay.delegates.updateCharNumberInfoImage();
			isBroken = true;
			break;
		case 5://所得稅
		case 6://保安稅
			foreach(ArrayList arr in systemParamsArr)
			{
				Char character = ViewPlay.delegates.getIdChar((int)arr[0]);
				character.pay((int)arr[1],-1);
			}
			// isCheckRound is raised after the payments, as it is in case 11.
			ViewPlay.delegates.isCheckRound=true;
			isBroken = true;
			
			break;
		case 7://清潔費
		case 18://罷掃清潔
			StartCoroutine(ViewPlay.delegates.startUpgradeEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_,newsId,1,true));
			break;
		case 8:
			Fire.create((BuildData)systemParamsArr[systemParamsArr.Count-1]);
			StartCoroutine(ViewPlay.delegates.startDestroyEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_, newsId,1));
			break;
		case 9:
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				if(character.char_state == CHAR_STATE_ID.DIED)continue;
				// Id 9 weakens players on foot, while id 10 weakens drivers. Both set a count of
				// news value + 1.
				if(character.isDriveCar() || character.isDriveMoto())continue;

				character.setStateCount((int)CHAR_STATE_ID.WEAK, (Constants._NEWS_VALUE_[newsId]+1));
			}
			isBroken = true;
			break;
		case 10:
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				if(character.char_state == CHAR_STATE_ID.DIED)continue;
				if(character.isDriveCar() || character.isDriveMoto())
					character.setStateCount((int)CHAR_STATE_ID.WEAK, (Constants._NEWS_VALUE_[newsId]+1));
			}
			isBroken = true;
			break;
		case 11://公共衛生
			BuildData buildData = (BuildData)systemParamsArr[systemParamsArr.Count-1];
			
			// The same cost formula is used for the message in runNewsEvent, and it is charged to
			// the land's owner.
			int cost = Constants._NEWS_VALUE_[newsId] * RootViewController.shareDelegate.gamedata.govPriceIndex;
			
			StartCoroutine(ViewPlay.delegates.startDestroyEvent(buildData,EVENT_ID._EVENT_NEWS_, newsId,1));
			ViewPlay.delegates.getIdChar(buildData.buOwner).pay(cost,-1);
			
			ViewPlay.delegates.isCheckRound=true;
			break;
		case 12://勞動節
			StartCoroutine(ViewPlay.delegates.startDestroyEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_, newsId,-1));
			break;
		case 13://假日特賣
			foreach(int playerId in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char character = ViewPlay.delegates.getIdChar(playerId);
				if(character.char_state == CHAR_STATE_ID.DIED)continue;
				
				character.setStateCount((int)CHAR_STATE_ID.BUYSALE, Constants._NEWS_VALUE_[newsId]);
			}
			isBroken = true;
			break;
		case 14://新冠肺炎
			foreach(ArrayList playerArr in systemParamsArr)
			{
				Char character = ViewPlay.delegates.getIdChar((int)playerArr[0]);
				character.bank = Game.plusInt(character.bank,(int)playerArr[1]);
			}
			ViewPlay.delegates.updateCharNumberInfoImage();
			isBroken = true;
			break;
		case 15:
			StartCoroutine(ViewPlay.delegates.startDestroyEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_, newsId,1,true));
			break;
		case 16://垃圾場
			StartCoroutine(ViewPlay.delegates.startDestroyEvent((BuildData)systemParamsArr[systemParamsArr.Count-1],EVENT_ID._EVENT_NEWS_, newsId,5));
			break;
		case 17://強颱
			Wind.create();
			break;
		}
		if(isBroken)
		{
			ViewPlay.imgBG.goOnMove();
		}
	}
}
