/*
 * Shows the stock market screen in three modes: the stock list with buy and sell, a table of
 * holdings per investor, and a card mode where the chosen stock is set red or black. create reuses
 * one component on the play object, and expireView picks the mode from handDays. drawView draws
 * the buttons for the mode, then a scrolling row per stock; clicking a row selects it, and
 * clicking the selected row again opens the info view. buy and sell hand off to TradeView, use
 * applies the card, and close syncs deposits back to the characters or steps back from the
 * holdings table.
 */
using UnityEngine;
using System;

public class StockListView : BasicView
{
	private StockSystem system;//股票系統
	private int handDay;
	
	private enum STOCK_VIEWSTATE
	{
		VIEWSTATE_STOCKLIST,
		VIEWSTATE_OWNINFO,
		VIEWSTATE_CARDLIST,
		SE,
	}
	
	private STOCK_VIEWSTATE state;
	/// <summary>
	/// Awake sets -2 (none), but expireView sets 0, so a view opened through create starts with the
	/// first stock selected.
	/// </summary>
	private int selectedId = -2;
	private Rect moneyFrame = new Rect (600, 24, 218, 46);//持有錢的框
	
	//股票列表顯示
	private Rect scrollFrame = new Rect (16, 268, 950, 368);//股票列表的Frame
	private Rect nameFrame = new Rect (120, 204, 160f, 50);
	private Rect rectFrame = new Rect (190, 0, 136, 46);
	private Vector2 scrollSize = new Vector2 (950, 94);
	private int row_height = 94;
	private string message = string.Empty;
	
	#region 視窗控制
	
	private static StockListView _StockListView = null;
	public static StockListView delegates ()
	{
		return _StockListView;
	}
	/// <param name="handDays">大於0為地主使用股票手牌，小於0為一般使用股票手牌，0是正常情況</param>
	public static void create (int handDays)
	{
		//如果遊戲介面還沒生成
		if (delegates () == null) {
			ViewPlay.delegates.gameObject.AddComponent<StockListView> ();
		}
		delegates ().expireView (handDays);
	}

	private void expireView (int handDays)
	{
		system = StockSystem.sharedSystem ();
		handDay = handDays;
		
		message = SYSTEM_MSG.msgType (10, 5);
		// A handDays of 0 opens the trading list, and any other value opens the card mode; use
		// later reads its sign.
		if (handDay == 0) {
			state = STOCK_VIEWSTATE.VIEWSTATE_STOCKLIST;
		} else {
			state = STOCK_VIEWSTATE.VIEWSTATE_CARDLIST;
		}
		
		selectedId = 0;
		scrollPosition = Vector2.zero;
		//開啟介面
		enabled = true;
	}
	
	protected override void OnDestroy ()
	{
		//股票介面刪除
		_StockListView = null;
	}

	protected override void OnDisable ()
	{
		//玩家資訊列重開
		MainInfoView.delegates ().openUserMainBar ();
	}
	
	private void Awake ()
	{
		//遊戲介面檔案下的 "game_interface/stock" 這個子資料夾
		image_folder = "stock";
		backgroundSrc = "stock_bg";
		//設定預設值:-2為沒選
		selectedId = -2;
		//按鈕高亮顏色
		buttonHighLightColor = new Color (1, 1, 1, 0.5f);
		_StockListView = this;
	}
	
	#endregion
	public override void drawView ()
	{
		switch (state) {
		//一般的情況
		case STOCK_VIEWSTATE.VIEWSTATE_STOCKLIST:
			//stock_w1.png 白色版框UI
			drawImage (16, 22, "stock_w1");
			//股票資訊按鈕
			if (Button (266, 78, "stock_btn_1")) {
				playSound ("Effect 00003");
				state = STOCK_VIEWSTATE.VIEWSTATE_OWNINFO;
			}
			//買入股票
			if (Button (466, 78, "stock_btn_2", (selectedId >= 0))) {
				buy ();
			}
			//賣出股票有持股票時才能賣
			if (Button (666, 78, "stock_btn_3", (selectedId >= 0 && system.me.getOwnedNumWithStockId (selectedId) > 0))) {
				sell ();
			}
			//回前頁
			if (Button (840, 10, loadImage ("exit"))) {
				close ();
			}
			//stock_w1_board2.png 金額底板
			drawImage (600, 24, "stock_w1_board2");
			//玩家「現金」
			Label (moneyFrame, Game.numberCommaFormat (system.me.deposit), Color.black, TextAnchor.MiddleRight);
			break;
		//持股狀態
		case STOCK_VIEWSTATE.VIEWSTATE_OWNINFO:
			//stock_w3.png 電腦玩家持股說明
			drawImage (16, 196, "stock_w3");
			//回一般狀態
			if (Button (20, 20, "stock_back")) {
				close ();
			}
			//玩家頭像 名稱
			for (int i = 0; i < system.investors.Count; i++) {
				//玩家頭像角色、名稱在標題最上面
				drawImage (190 + 142 * i, 50, loadImage ("player" + (system.investors [i].playerId + 1) + "_1", "charface"), 0, 0.8f);
				// Names sit 146 apart (194, 340, 486, ...), while faces step by 142 from 190.
				nameFrame.x = 194 + i * 73 * 2;
				Label (nameFrame, system.investors [i].getPlayerName (), Color.white, 28);
			}
			break;
		//使用股市手牌
		case STOCK_VIEWSTATE.VIEWSTATE_CARDLIST:
			//stock_w1.png 白色版框UI
			drawImage (16, 22, "stock_w1");
			//手牌要作什麼(text message)
			Rect metxFrame = drawImage (260, 52, loadImage ("bank_tx", "bank"));
			Label (metxFrame, message, Color.black, 26);
			//關閉
			if (Button (840, 10, loadImage ("exit"))) {
				close ();
			}
			//使用手牌
			if (Button (660, 80, loadImage ("ok"))) {
				use ();
			}
			break;
		}
		//股票列表
		Vector2 size = scrollSize;
		// The content height grows with the stock count, e.g. 10 stocks give 940 inside the
		// 368-high frame, so the list scrolls.
		size.y = row_height * system.stocks.Count;
		//開啟捲軸
		BeginScrollView (scrollFrame, size, scrollSize);
		for (int i = 0; i < system.stocks.Count; i++) {
			int height = i * row_height;
			//列表的按鈕
			if (Button (0, height, "stock_tab_1")) {
				//如果選到同的股票
				if (selectedId == i) {
					info ();	
				} else {
					selectedId = i;
				}
			}
			
			StockData stockData = system.getStock (i);
			StockState currentState = stockData.getState ();
			Owning owning = system.me.getOwningWithStockId (i);//撈出玩家與Id有匹配的股票
			
			// Row text is drawn 18 below the row's top edge.
			height += 18;
			rectFrame.x = 8;
			rectFrame.y = height;
			//股票名稱
			Rect tmpFrame = rectFrame;			
			tmpFrame.width = 172f;
			StockLabel (tmpFrame, stockData.stockName);
			
			switch (state) {
			case STOCK_VIEWSTATE.VIEWSTATE_OWNINFO://持股狀態


				rectFrame.x = 95;
				for (int j = 0; j < system.investors.Count; j++) {
					//股票持股
					rectFrame.x = (95 + j * 74) * 2;
					StockLabel (rectFrame, Game.numberCommaFormat (system.investors [j].getOwnedNumWithStockId (i)));
				}
				rectFrame.x = 782;
				//市場現有股數
				StockLabel (rectFrame, Game.numberCommaFormat (stockData.amount));
				break;
			default://一般通常狀態					
				rectFrame.x = 190;
				//股票價格
				StockLabel (rectFrame, stockData.formattedPrice (), currentState);
				
				rectFrame.x = 338;
				//股票趨勢
				StockLabel (rectFrame, stockData.formattedChange (), currentState);
				
				rectFrame.x = 486;
				//市場現有股數
				StockLabel (rectFrame, Game.numberCommaFormat (stockData.amount));

				if (owning != null) {
					//玩家與ID比對到有股票
					rectFrame.x = 634;
					//玩家持股數
					StockLabel (rectFrame, Game.numberCommaFormat (owning.ownedNum));
					rectFrame.x = 782;
					//當前每股價格
					float currCost = stockData.price / 100.0f;
					if (owning.averageCost > 0 && owning.averageCost < currCost) {
						StockLabel (rectFrame, owning.formattedCost (), StockState.Plus);
					} else if (owning.averageCost > 0 && owning.averageCost > currCost) {
						StockLabel (rectFrame, owning.formattedCost (), StockState.Minus);
					} else {
						StockLabel (rectFrame, owning.formattedCost ());
					}
				} else {
					//玩家與ID比對股票為0
					rectFrame.x = 634;
					//玩家持股數
					StockLabel (rectFrame, "0");
					rectFrame.x = 782;
					//玩家平均價
					StockLabel (rectFrame, "0");
				}
				break;
			}
		}
		//玩家所選的股票選取框
		drawImage (0, selectedId * row_height, "stock_tab_2");
		//捲軸關閉
		EndScrollView ();
	}
	
	private void buy ()
	{
		playSound ("Effect 00003");
		StockData stockData = system.getStock (selectedId);
		//漲停時不能買
		if (stockData.rate == +7) {
			showDialog (SYSTEM_MSG.msgType (10, 6));
		} else {
			//股票編號與所選ID相同
			TradeView.create (system.me, system.getStock (selectedId), true);
		}
	}
	
	private void sell ()
	{
		playSound ("Effect 00003");
		StockData stockData = system.getStock (selectedId);
		//跌停時不能賣
		if (stockData.rate == -7) {
			showDialog (SYSTEM_MSG.msgType (10, 7));
		} else {
			//股票編號與所選ID相同
			TradeView.create (system.me, system.getStock (selectedId), false);
		}
	}
	
	private void info ()
	{
		//持股狀態時
		if (state == STOCK_VIEWSTATE.VIEWSTATE_OWNINFO)
			return;
		playSound ("Effect 00003");
		//股票編號與所選ID相同
		StockInfoView.create (system.getStock (selectedId));
	}
	
	private void use ()
	{
		playSound ("Effect 00003");
		//關閉碰股市事件
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		//依選擇的股票使用手牌
		StockData stockData = system.getStock (selectedId);
		//大於0設為紅盤，否則設為黑盤
		if (handDay > 0) {
			// use is reached only from the card mode's OK button; a positive handDay marks the
			// stock red, and a negative one marks it black.
			stockData.setRed ();
		} else {
			stockData.setBlack ();
		}
		
		// strongHand picks which board message (10,3 or 10,4) announces the card, given the
		// current character's id and the stock name.
		if (stockData.strongHand > 0) {
			ViewPlay.delegates.startSystemBoardEvent (10, 3, ViewPlay.delegates.getCurrChar ()._id, Game.arrayWithObjects (stockData.stockName));
		} else {
			ViewPlay.delegates.startSystemBoardEvent (10, 4, ViewPlay.delegates.getCurrChar ()._id, Game.arrayWithObjects (stockData.stockName));
		}

		exitView ();
	}
	
	public override void OnPressKeyBack ()
	{
		close ();
	}
	
	private void close ()
	{
		playSound ("Effect 00003");
		switch (state) {
		//股票表格狀態
		case STOCK_VIEWSTATE.VIEWSTATE_STOCKLIST:
			// Trades change the investors' deposits, so closing the list copies each one into its
			// character's bank before the info bar refreshes.
			foreach (InvestorData data in system.investors) {
				//同步玩家存款
				Char c = ViewPlay.delegates.getIdChar (data.playerId);
				
				c.bank = data.deposit;
			}
			//更新上方玩家身上的遊戲幣
			MainInfoView.delegates ().updateCharInfo ();
			ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
				
			//介面關閉
			exitView ();
			break;
		//地主與一般使用股票手牌
		case STOCK_VIEWSTATE.VIEWSTATE_CARDLIST:
			ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
			exitView ();
			break;
		//持股狀態轉變
		case STOCK_VIEWSTATE.VIEWSTATE_OWNINFO:
			// Leaving the holdings table goes back by the sign of handDay: positive to the card
			// mode, otherwise to the list.
			if (handDay > 0) {
				state = STOCK_VIEWSTATE.VIEWSTATE_CARDLIST;
			} else {
				state = STOCK_VIEWSTATE.VIEWSTATE_STOCKLIST;
			}
			break;
		}
	}
}
