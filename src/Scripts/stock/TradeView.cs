/*
 * A buy or sell dialog for one stock and one investor, opened by StockListView through create.
 * init finds the investor's holding, adding an empty Owning if there is none, records its cost
 * basis and computes maxTrade. drawView lets the amount be set by slider or by the ATM keypad, and
 * updateTrade recomputes pay after each change. done applies the trade to the stock counts, the
 * deposit and the holding, sets a new average cost on buys, and drops holdings left at zero before
 * exiting. OnPressKeyBack exits without changing the stock, the deposit or the share count.
 */
using UnityEngine;

public class TradeView : BasicView
{
	private const int btnWidth = 126;
	private const int btnHeight = 88;
	
	private const int atm_board_x = 486;
	private const int atm_board_y = 168;
	
	public int trade;//交易股數
	public int pay;//交易金額
	public bool isBuy;//是否是購買
	
	private float primeCost;
	//可交易的最大股數
	public int maxTrade;
	
	private InvestorData investor;
	private Owning owning;
	
	private StockData stock = new StockData (1);
	
	private Rect nameFrame = new Rect (72f, 68f, 400f, 42f);
	//文字
	public Rect priceFrame = new Rect (208f, 134f, 200f, 50f);
	public Rect amountFrame = new Rect (208f, 190f, 200f, 50f);
	private Vector2 w5Pos = new Vector2 (518f, 33f);
	private Vector2 w5_1Pos = new Vector2 (70f, 266f);
	private Vector2 w5_2Pos = new Vector2 (64f, 488f);
	private Rect moneyFrame = new Rect (144, 428, 224, 50);
	private Rect tradeFrame = new Rect (160f, 280f, 250f, 50f);
	private Rect sliderFrame = new Rect (68f, 350f, 356f, 64f);
	public Color atmNumberColor = new Color (0.0f, 0.3f, 0.5f);
	//ATM底板
	private Rect atmFrame = new Rect (458, 138, 448, 458);
	//按鍵部分
	private Rect[] numberPadFrames = new Rect[] {
		new Rect (622, 486, btnWidth, btnHeight),//0最下面中
		new Rect (486, 380, btnWidth, btnHeight), //1左
		new Rect (622, 380, btnWidth, btnHeight), //2中
		new Rect (758, 380, btnWidth, btnHeight), //3右
		new Rect (486, 274, btnWidth, btnHeight), //4左
		new Rect (622, 274, btnWidth, btnHeight), //5中
		new Rect (758, 274, btnWidth, btnHeight), //6右
		new Rect (486, atm_board_y, btnWidth, btnHeight), //7左
		new Rect (622, atm_board_y, btnWidth, btnHeight), //8中
		new Rect (758, atm_board_y, btnWidth, btnHeight), //9右
		new Rect (486, 486, btnWidth, btnHeight), //C最左下面
		new Rect (758, 486, btnWidth, btnHeight)//MAX右下面
	};
	
	#region 交易說明
	private static TradeView _TradeView = null;
	public static TradeView delegates ()
	{
		return _TradeView;
	}
	
	public static void create (InvestorData _investor, StockData _stock, bool _isBuy)
	{
		if (delegates () == null) {
			ViewPlay.delegates.gameObject.AddComponent<TradeView> ();
		}
		delegates ().init (_investor, _stock, _isBuy);
	}

	public void init (InvestorData _investor, StockData _stock, bool _isBuy)
	{
		trade = 0;
		stock = _stock;
		investor = _investor;
		isBuy = _isBuy;
		owning = _investor.getOwningWithStockId (_stock.stockId);
		if (owning != null) {
			// primeCost is the total paid for the shares held, e.g. 200 shares at 12.5 give 2500.
			primeCost = owning.averageCost * owning.ownedNum;
		} else {
			primeCost = 0;
			owning = new Owning (_stock.stockId, 0, 0);
			_investor.owningStocks.Add (owning);
		}

		if (_isBuy) {
			// Price is in hundredths: a deposit of 10000 at price 1250 gives 10000*100/1250 = 800
			// shares, then capped by the shares on the market; the long cast keeps deposit*100
			// from overflowing int.
			maxTrade = (int)((long)_investor.deposit * 100 / _stock.price);
			maxTrade = Mathf.Min(maxTrade, _stock.amount);
		} else {
			// A sale can never exceed the shares held.
			maxTrade = owning.ownedNum;
		}
		enabled = true;
	}
	
	protected override void OnDestroy ()
	{
		_TradeView = null;
	}
	
	private void Awake ()
	{
		image_folder = "stock";
		defaultTransition = Transition.MoveToBottom;
		buttonHighLightColor = new Color (0.95f, 0.7f, 1);
		_TradeView = this;
	}
	
	#endregion


	public override void drawView ()
	{
		//屏幕在左上角以素材編號為底
		drawImage (0, 0, "stock_w4");

		//右上角的確定按鈕
		if (Button (960, 0, loadImage ("btn_ok_s"), TextAnchor.UpperRight)) {
			done();
		}
		//股票名稱
		ShadowLabel (nameFrame, stock.stockName, TextAnchor.UpperCenter);
		//如果不是買入
		if (!isBuy) {
			drawImage (w5Pos, "stock_w5");
			drawImage (w5_1Pos, "stock_w5_1");
			drawImage (w5_2Pos, "stock_w5_2");
		}
		
		//股票價格、市場現有股數
		BorderLabel (priceFrame, stock.formattedPrice (), TextAnchor.MiddleLeft, Color.white, Color.blue, 2);
		BorderLabel (amountFrame, Game.numberCommaFormat (stock.amount), TextAnchor.MiddleLeft, Color.white, Color.blue, 2);
		//ATM數字鍵盤
		drawATM ();

		//交易量
		Label (tradeFrame, Game.numberCommaFormat (trade), atmNumberColor, 60f, TextAnchor.MiddleRight);
		//滑鼠滑動的範圍在0到maxtrade
		trade = (int)Slider (sliderFrame, trade, 0, maxTrade, loadImage ("s_bar1", "bank"), loadImage ("s_bar2", "bank"), loadImage ("s_bar3", "bank"));
		//一旦滑鼠有滑動時，就會更新交易量
		updateTrade ();
		//玩家現金
		Label (moneyFrame, Game.numberCommaFormat (investor.deposit), Color.black, TextAnchor.MiddleRight);
		// pay is recomputed after the slider on every frame, so changes from both the slider and
		// the keypad show here.
		Label (200, 490, Game.numberCommaFormat (pay), Color.white);//交易金額
		Label (200, 534, Game.numberCommaFormat (owning.ownedNum), Color.white);
	}
	
	#region 交易
	
	public override void OnPressKeyBack ()
	{
		playSound ("Effect 00003");
		exitView();
	}
	
	private void done ()
	{
		//如果交易大於0
		if (trade > 0) {
			playSound ("pay");
		} else {
			playSound ("Effect 00003");
		}

		//交易量是0代表不交易
		if (trade <= 0) {

		} else if (isBuy) {
			
			// A buy takes shares from both the market's amount and its total and moves pay from
			// the deposit into the holding.
			stock.amount -= trade;//市場股票 - 交易股票
			stock.total -= trade;//市場總股票 - 交易股票
			investor.deposit -= pay;//玩家錢 - 交易金額
			owning.ownedNum += trade;//玩家持股 + 交易股票
			
			// Average cost is (primeCost + trade*price/100) / ownedNum: 200 shares with a
			// primeCost of 2500, plus 100 bought at 1500, give (2500+1500)/300 ≈ 13.33.
			if (owning.ownedNum == 0) {
				owning.averageCost = 0;
			} else {
				//(原成本 + 交易股票 * 每股價格) / 玩家持股數 可得「平均成本」
				owning.averageCost = (primeCost + trade * stock.price / 100f) / owning.ownedNum;
			}
			// The basis is refreshed so that it matches the new holding.
			primeCost = owning.averageCost * owning.ownedNum;
		} else {
			// A sale returns shares to the market and adds pay to the deposit; the average cost
			// stays the same unless nothing is left.
			stock.amount += trade;//市場股票 + 交易股票
			stock.total += trade;//市場總股票 + 交易股票
			investor.deposit += pay;//玩家錢 + 交易金額
			owning.ownedNum -= trade;//玩家持股 - 交易股票
			
			if (owning.ownedNum == 0) {
				owning.averageCost = 0;
			}
		}
		
		// An empty holding is removed here, including the one init added when nothing was bought
		// or trade is 0.
		if (owning.ownedNum == 0) {
			investor.owningStocks.Remove (owning);
		}
		
		exitView();
	}
	
	private void updateTrade ()
	{
		// Integer division truncates: 7 shares at 1250 give 8750/100 = 87.
		pay = trade * stock.price / 100;
	}
	
	#endregion
	
	#region ATM button
	
	private void drawATM ()
	{
		//ATM底板
		drawImage (atmFrame, loadImage ("atm_board", "bank"));
		drawButton (1);//1左
		drawButton (2);//2中
		drawButton (3);//3右
		drawButton (4);//4左
		drawButton (5);//5中
		drawButton (6);//6右
		drawButton (7);//7左
		drawButton (8);//8中
		drawButton (9);//9右
		drawButton (0);//0
		drawButton (10);//C
		drawButton (11);//MAX
	}
	
	/// <summary>
	/// The key number is also the index into numberPadFrames; 10 is C and 11 is MAX.
	/// </summary>
	private void drawButton (int number)
	{
		Rect frame = numberPadFrames [number];

		//數字按鈕
		if (Button (frame, loadImage ("atm_btn1", "bank"), true)) {
			inputPad (number);
		}
		
		if (number == 10) {
			Label (frame, "C", atmNumberColor, 60f);
		} else if (number == 11) {
			Label (frame, "MAX", atmNumberColor, 50);
		} else {
			Label (frame,"" + number, atmNumberColor, 60f);
		}
	}
	
	private void inputPad (int number)
	{
		playSound ("usecard");

		if (number == 10) {//C
			trade = 0;
		} else if (number == 11) {//MAX
			trade = maxTrade;
		} else {
			//交易數量
			if (trade == 0) {
				trade = number;
			} else {
				// Digits append: a trade of 12 followed by 3 becomes 123, and with maxTrade 800,
				// pressing 4 next gives 1234, which is capped to 800.
				trade = trade * 10 + number;
			}

			//一旦大於最大值就自動更新
			if (trade > maxTrade) {
				trade = maxTrade;
			}
		}
		// pay is refreshed right away so that done uses the amount from the keypad.
		updateTrade ();
	}
	
	#endregion
}
