/*
 * Simulates a stock market with prices held as integer hundredths. StockData moves one stock per
 * iterate by a percent rate built from sector noise, a decaying momentum SA, forced strongHand
 * runs and the static marketIndex, and keeps the price inside a band around initPrice. StockSystem
 * keeps a static instance created by generateWithMapId or loadSystem; its iterate draws
 * marketIndex once and then steps every stock. Stocks are saved to PlayerPrefs as JSON joined by
 * '|', and InvestorData and Owning track each player's deposit and holdings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InvestorData {
	public int playerId;
	public int deposit;
	public List<Owning> owningStocks;
	
	/// <summary>
	/// Gives a random player id from 1 to 11, because int Random.Range excludes the top, and a
	/// 50000 deposit.
	/// </summary>
	public InvestorData(){
		owningStocks = new List<Owning>();
		playerId = UnityEngine.Random.Range(1, 12);
		deposit = 50000;
	}
	
	public InvestorData(int _playerId, int _deposit, List<Owning> _owningAry){
		owningStocks = _owningAry;
		playerId = _playerId;
		deposit = _deposit;
	}
	
	public string getPlayerName(){
		return SYSTEM_MSG.msgType(29, playerId);
	}
	
	public Owning getOwningWithStockId(int _sid){
		foreach(Owning owning in owningStocks){
			if(owning.stockId == _sid)
				return owning;
		}
		return null;
	}
	
	/// <summary>
	/// Returns the count of the first matching holding, or 0 when there is none, so callers need no
	/// null check.
	/// </summary>
	public int getOwnedNumWithStockId(int _sid){
		foreach(Owning owning in owningStocks){
			if(owning.stockId == _sid)
				return owning.ownedNum;
		}
		return 0;
	}
}

public class Owning {
	public int stockId;
	public int ownedNum;
	public float averageCost;
	public Owning(){
		stockId = UnityEngine.Random.Range(1, 11);
		ownedNum = UnityEngine.Random.Range(0, 50);
		// Both bounds are ints, so the cost is a whole number from 20 to 249.
		averageCost = UnityEngine.Random.Range(20, 250);
	}
	public Owning(int _sid, int _num, float _cost){
		stockId = _sid;
		ownedNum = _num;
		averageCost = _cost;
	}
	
	public string formattedCost(){
		if(averageCost==0) return "0";
		return string.Format("{0:0.00}", averageCost);
	}
}

public class StockData {
	public const int DIVISOR = 100;
	/// <summary>
	/// Indexed by stock id, so only ids 0 to 11 are valid; the value 1, 2 or 3 picks the noise
	/// model in changeRate.
	/// </summary>
	private static int[] INIT_SECTOR = { 2,1,3,2,2,1,2,1,2,3,3,1 };
	
	public const int CHANGE_LIMIT = 7;
	private const int SA_LIMIT = 10;
	
	private const int STOCK_NUM = 12;
	
	private const int REC_HISTORY = 144;
	
	public static float marketIndex;
	public static int map = 0;
	
	public int stockId;
	public string stockName;
	public int initPrice;
	public int price;				// multiple of 100
	public int change;				// multiple of 100
	
	public int ownerId;
	public int amount;
	public int total;
	public int high;				// multiple of 100
	public int low;					// multiple of 100
	private int priceBase;
	public int weekPrice;			// multiple of 100
	public int strongHand;
	
	private int sector;
	
	public ArrayList prices;
	public float rate;				// percentage

	/// <summary>
	/// SA is momentum carried from step to step, AC scales the sector noise, and limitFactor sets
	/// the price band; AC and limitFactor are redrawn whenever the price leaves that band.
	/// </summary>
	private float AC;
	private float SA;
	private float limitFactor;
	
	public StockData(String jsonString){
		Hashtable data = (Hashtable) MiniJSON.jsonDecode(jsonString);
		
		stockId = int.Parse("" + data["stockId"]);
		initPrice = int.Parse("" + data["initPrice"]);
		price = int.Parse("" + data["price"]);
		change = int.Parse("" + data["change"]);
		ownerId = int.Parse( "" + data["ownerId"]);
		amount = int.Parse( "" + data["amount"]);
		total = int.Parse( "" + data["total"]);
		high = int.Parse( "" + data["high"]);
		low = int.Parse( "" + data["low"]);
		priceBase = int.Parse( "" + data["priceBase"]);
		weekPrice = int.Parse( "" + data["weekPrice"]);
		strongHand = int.Parse( "" + data["strongHand"]);
		sector = int.Parse( "" + data["sector"]);
		prices = (ArrayList) data["prices"];
		// Entries are converted to ints in place, which the chart's (int) casts rely on.
		for(int i=0; i<prices.Count; i++){
			prices[i] = int.Parse("" + prices[i]);
		}
		
		
		
		// AC and limitFactor are drawn fresh rather than read from the data; SA and rate start at
		// 0.
		AC = AC_INIT();
		limitFactor = LIMIT_INIT();

		stockName = SYSTEM_MSG.msgType(33, stockId);

	}
	
	public StockData(int _id){
	
		
		stockId = _id;
		
		price = PRICE_INIT();
		priceBase = calculateBase( price );
		
		initPrice = price;
		
		// Example: a price of 12345 has tick 50, so high and low start at 12300 while initPrice
		// keeps 12345.
		high = (price/priceBase)*priceBase;
		low = (price/priceBase)*priceBase;
		amount = AMOUNT_INIT();
		total = TOTAL_INIT();
		
		sector = INIT_SECTOR[_id];
		
		AC = AC_INIT();
		limitFactor = LIMIT_INIT();
		
		prices = new ArrayList();
		
		if(RootViewController.delegates()==null)
			stockName = ("test stock "+_id);
		else
			stockName = SYSTEM_MSG.msgType(33, _id);
		
	}
	
	
	public String ToString(){
		Hashtable data = new Hashtable();
		
		data["stockId"] = stockId;
		data["initPrice"] = initPrice;
		data["price"] = price;
		data["change"] = change;
		data["ownerId"] = ownerId;
		data["amount"] = amount;
		data["total"] = total;
		data["high"] = high;
		data["low"] = low;
		data["priceBase"] = priceBase;
		data["weekPrice"] = weekPrice;
		data["strongHand"] = strongHand;
		data["sector"] = sector;
		data["prices"] = prices;
		// Written here, but the JSON constructor does not read it back.
		data["limitFactor"] = limitFactor;
		
		return MiniJSON.jsonEncode(data);
	}
	

	//------------------------- control ----------------------------
	
	
	public static void setMapId(int _map){
		map = _map;
	}
	
	public static void updateMarket(){
		marketIndex = gaussianI();
	}
	
	/// <summary>
	/// Returns the price tick: 1 below 1000, 5 below 5000, 10 below 10000, 50 below 50000, and so
	/// on up to 5000 below 5000000; prices above that fall through to 1. Example: 12345 gives 50.
	/// </summary>
	public static int calculateBase(int _price){
		int pb = 1;
		
		for(int y = 1; y <= 1000; y *= 10 ){
			if(_price < y * 10 * DIVISOR){
				pb = y;
				break;
			}
			else if(_price < y * 50 * DIVISOR){
				pb = y * 5;
				break;
			}
		}
		return pb;
	}
	
	public void updateStockName(){
		stockName = SYSTEM_MSG.msgType(33, stockId);
	}
	
	/// <summary>
	/// Returns this step's percent change. A strongHand run forces +7 or -7 and counts toward 0,
	/// and positive SA is cut to 0 when an up run ends. Otherwise SA becomes 0.8*SA plus AC-scaled
	/// noise, clamped to ±10, then marketIndex is added and the sum clamped to ±7. Example: SA 5
	/// and noise 2 give 6, and an index of 0.5 gives 6.5.
	/// </summary>
	private float changeRate(){
		
		if( strongHand > 0 ){
			strongHand--;
			if( strongHand == 0 )
				SA = SA > 0? 0:SA;
			return CHANGE_LIMIT;
		}
		else if( strongHand < 0){
			strongHand++;
			return - CHANGE_LIMIT;
		}
		
		float rate = 0.0f;
		
		switch(sector){
			case 1: rate = gaussianI() * CHANGE_LIMIT * 0.4f * AC; break;
			case 2: rate = normalInv() * AC; break;
			case 3: rate = uniform(CHANGE_LIMIT) * AC; break;
		}
		
		SA = SA * 0.8f + rate;
		SA = Mathf.Clamp(SA, -SA_LIMIT, SA_LIMIT);
		
		rate = SA + marketIndex;
		return Mathf.Clamp(rate, -CHANGE_LIMIT, CHANGE_LIMIT);
		
	}	
	
	public void setRed(){
		strongHand = 3;
	}
	
	public void setBlack(){
		strongHand = -3;
	}
	
	/// <summary>
	/// change must be taken before price is replaced; high, low and weekPrice then read the new
	/// price.
	/// </summary>
	public void iterate(){
		
		rate = changeRate();
		// Example: a price of 10000 at rate 6.5 gives 10650, which is already a multiple of its
		// tick of 50.
		int _price = (int)Mathf.Round( price + price * 0.01f * rate );
		
		// Calculate priceBase
		priceBase = calculateBase(_price);
		
		// round the price
		_price = (_price/priceBase) * priceBase;
		
		// cover price
		if( _price < initPrice*limitFactor ){
			SA = drand48() * CHANGE_LIMIT ;
			limitFactor = LIMIT_INIT();
			AC = AC_INIT();
		}
		else if( _price > initPrice/limitFactor ){
			SA = -drand48() * CHANGE_LIMIT;
			limitFactor = LIMIT_INIT();
			AC = AC_INIT();
		}
		else if( _price < initPrice*limitFactor*2 ){
			SA = SA + drand48();
		}
		else if( _price > initPrice/limitFactor*0.5 ){
			SA = SA - drand48();
		}
	
		// patch
		if( _price < DIVISOR ){
			_price = DIVISOR;
			NSLog("low bound");
		}
		else if( _price > 1000000 ){
			_price = 1000000;
			NSLog("high bound");
		}

		// reset amount		
		amount = AMOUNT_INIT();
		amount = Mathf.Min(total, amount);
		
		
		// reset actual change
		change = _price - price;
		
		// reset price
		price = _price;
		
		// highest & lowest
		if( price > high ) {
			high = price;
		}
		else if( price < low ) {
			low = price;
		}
		
		// week price
		prices.Add(price);
		int numPrice = prices.Count;
		if( numPrice > 5 ){
			// This local total hides the field total, which stays unchanged.
			int total = 0;
			for(int i=1; i<=5; i++){
				total += int.Parse("" + prices[numPrice-i]);
			}
			weekPrice = total/5;
		}
		
		
		// force remove
		if(numPrice > REC_HISTORY){
			prices.RemoveAt(0);
		}

	}	
	
	
	// ----------------------------- private method ------------------------
	
	private static float gaussianI () {
		// Box-Muller transform: two uniform draws give a standard normal value.
		return Mathf.Sqrt(-2.0f*Mathf.Log(drand48())) * Mathf.Cos(2.0f*Mathf.PI*drand48());
		
	}

	private static float gaussian(float mean, float std){
		return gaussianI() * std + mean;
	}
	
	private static float normalInv(){
		// Folds a draw with deviation 3 toward the limits: 2 becomes 6, -1 becomes -7, and 9
		// becomes -1.
		float mean = gaussian(0.0f, 3.0f);
		if(mean>0){
			mean = CHANGE_LIMIT - mean + 1;
		}
		else{
			mean = - CHANGE_LIMIT - mean - 1;
		}
		return mean;
	}
	
	private static float uniform(float wave){
		float rate = (drand48() * 2 * wave) - wave;
		
		return rate;
	}

	private static int rand(){
		return UnityEngine.Random.Range(0, 100000000);
	}
	
	private static float drand48(){
		return UnityEngine.Random.value;
	}
	
	private static int PRICE_INIT(){
		
		// The modulo result is scaled by the uniform draw before 20 is added, so start prices run
		// from 2000 to just under 26900.
		return (int)( ( 20 + rand() % 250 * drand48()) * 100 );

	}
	
	//	5000, 10000 total
	private static int TOTAL_INIT(){
		return (rand() % 2) == 0 ? 5000 : 10000;
	}
	
	//	500 ~ 2500 amount
	private static int AMOUNT_INIT(){
		return 500 + (rand() % 2000);
	}
	
	// 0.3 ~ 1.3
	private static float AC_INIT(){
		return 0.3f + drand48();
	}
	
	// 0.75 ~ 0.25
	private static float LIMIT_INIT(){
		return 0.25f + drand48() * 0.5f;
	}

	public static void NSLog(string format, params object[] arg){
		Debug.Log(format + "\n");
	}
	
	/// <summary>
	/// A rate of exactly ±7 arises only from clamping or a strongHand run; in all other cases the
	/// sign of change decides.
	/// </summary>
	public StockState getState(){
		if(rate == CHANGE_LIMIT)
			return StockState.BULL;
		else if(rate == -CHANGE_LIMIT)
			return StockState.BEAR;
		else if(change > 0)
			return StockState.UP;
		else if(change < 0)
			return StockState.DOWN;
		return StockState.EQUAL;
	}
	
	public string formattedPrice(){
		return string.Format("{0:N}", price / 100f);
	}
	
	public string formattedChange(){
		// Only rises need an explicit sign, since negatives already format with a minus.
		if(change > 0)
			return string.Format("+{0:N}", change / 100f);
		return string.Format("{0:N}", change / 100f);
	}
	
	public string formattedWeekAvg(){
		return string.Format("{0:N}", weekPrice / 100f);
	}
	
	public string formattedHigh(){
		return string.Format("{0:N}", high / 100f);
	}
	
	public string formattedLow(){
		return string.Format("{0:N}", low / 100f);
	}
	
}

public class StockSystem {
	
	public List<StockData> stocks;
	public List<InvestorData> investors;
	public InvestorData me;
	
	public int dayFromBegin;
	public int _STOCK_NUM_;
	
	public StockSystem() {
		stocks = new List<StockData>();
		investors = new List<InvestorData>();
	}

	//-------------------------- static public methods -------------------------------
	public static StockSystem staticSystem = null;
	
	/// <summary>
	/// Never returns null: with nothing generated or loaded yet, it logs and generates map 0.
	/// </summary>
	public static StockSystem sharedSystem(){
		if(staticSystem==null){
			Debug.Log("StockSystem ERROR: please generate or load system first!\n");
			generateWithMapId(0);
		}
		
		return staticSystem;
	}
	
	public static StockSystem generateWithMapId(int _map){
		StockData.setMapId(_map);
		staticSystem = new StockSystem();
		staticSystem.initWithGameData();
		return staticSystem;
	}
	
	public static StockSystem loadSystem(int savedIndex){
		staticSystem = new StockSystem();
		staticSystem.initWithSavedData(savedIndex);
		return staticSystem;
	}
	
	public static void saveSystem(int savedIndex){
		if(staticSystem==null){
			Debug.Log("StockSystem ERROR: empty system\n");
		}
		else{
			staticSystem.saveSystemAtIndex(savedIndex);
		}
	}
	
	public static void end(){
	}

	//-------------------------- instance methods -------------------------------
	
	private void initWithGameData(){
		// This count must not exceed the 12 INIT_SECTOR entries. The two iterations give each
		// stock two prices and set dayFromBegin to 2.
		_STOCK_NUM_ = SYSTEM_MSG.msgsType(330000).Count;
		for(int i=0; i<_STOCK_NUM_; i++){
			StockData stock = new StockData(i);
			stocks.Add(stock);
		}

		for(int i=0; i<2; i++){
			iterate();
		}
		
		
	}
	
	private void initWithRandomData(){
		Debug.Log("StockSystem: generate random data... \n");
		for(int i=0; i<4; i++){
			InvestorData inv = new InvestorData();
			inv.owningStocks.Add( new Owning() );
			inv.owningStocks.Add( new Owning() );
			inv.owningStocks.Add( new Owning() );
			investors.Add( inv );
		}
		me = investors[0];
		
		for(int i=0; i<_STOCK_NUM_; i++){
			StockData stock = new StockData(i);
			stocks.Add(stock);
		}

		for(int i=0; i<2; i++){
			iterate();
		}
		
		
	}
	

	
	/// <summary>
	/// Each entry holds only numeric fields, so '|' never occurs inside one and the split on load
	/// is unambiguous.
	/// </summary>
	private void saveSystemAtIndex(int savedIndex){
		string jsonString = string.Empty;
		
		for(int i=0; i<stocks.Count; i++){
			if(i>0){
				jsonString += "|";
			}
			jsonString += stocks[i].ToString();
		}
		
		PlayerPrefs.SetString("system["+savedIndex+"]", jsonString);
		
	}
	
	private void initWithSavedData(int savedIndex){
		string jsonString = PlayerPrefs.GetString("system["+savedIndex+"]");
		// A missing key gives an empty string, which splits into one empty part that is skipped.
		// Investors, dayFromBegin and map are not restored here.
		string[] reps = jsonString.Split('|');
		
		
		stocks = new List<StockData>(reps.Length);
		
		for(int i=0; i<reps.Length; i++){
			if(reps[i].Length == 0) continue;
			stocks.Add( new StockData(reps[i]) );
		}

		if(stocks.Count == 0){
			Debug.Log("StockSystem ERROR: system["+savedIndex+"] is empty");
		}
		
		
	}
	
	//--------------------------------- interface -----------------------------------
	
	public void iterate(){
		// marketIndex is drawn before any stock steps, so every stock shares it for the day.
		dayFromBegin ++;
		StockData.updateMarket();
		foreach(StockData stock in stocks){
			stock.iterate();
		}
	}
	
	public StockData getStock(int _sid){
		return stocks[_sid];
	}
	
	public int getOwnerWithStockId(int _sid){
		int cur = 0;
		int ret = -1;
		foreach(InvestorData inv in investors){
			int num = inv.getOwnedNumWithStockId(_sid);
			// Strict > keeps the earlier investor on a tie; -1 means nobody holds any shares.
			if(num>cur){
				cur = num;
				ret = inv.playerId;
			}
		}
		return ret;
	}
	
	public void setInvestorData(List<InvestorData> _data){
		investors = _data;
		// whosTurn must be a valid index into the new list.
		me = investors[RootViewController.shareDelegate.gamedata.whosTurn];
	}
	
	public void setInvestorAry(List<InvestorData> _dataAry){
		investors = _dataAry;
		me = investors[RootViewController.shareDelegate.gamedata.whosTurn];
	}
	
}
