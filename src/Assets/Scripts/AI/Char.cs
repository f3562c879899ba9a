/*
 * Char is a Unity component that holds one player's cash, bank balance, loan, card hand, stock
 * holdings, board cell, facing and timed status counters. It also draws that player's sprite and
 * animations and makes the choices for computer-controlled players. A player is created by
 * initWithId, which calls initChar, and is then placed with its opening cards by initOriginPos;
 * loadData and saveData read and write the same fields in one fixed order. Each turn,
 * initThisRound counts the timed states down, and AI dispatches first on go_state and then on the
 * shared happendEvent to the card, stock, lottery, land, bank and card-store routines. The AI card
 * checks pass their chosen target to the card effects through ViewPlay.imgBG.selectPoint and the
 * bufferEvent field, then announce the card with sayUseCardName.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every instance is attached to the shared GameObject of ViewPlay.delegates, and game-wide values
/// come from RootViewController.shareDelegate.gamedata, so most methods read and write state owned
/// by other objects.
/// </summary>
public class Char : ViewBase {
	/// <summary>
	/// Character id; indexes every per-character row in Constants, is the value stored in
	/// playTurnIds and in land ownership (buOwner), and gives the sprite prefix through
	/// getImageName.
	/// </summary>
	public int _id;
	/// <summary>
	/// Cash on hand; pay draws from it first and, when no payment way is given, lets it go negative
	/// for any shortfall.
	/// </summary>
	public int money;
	/// <summary>
	/// Bank balance; getTotalCash adds it to money, and AI_checkForBank moves funds between the
	/// two.
	/// </summary>
	public int bank;
	/// <summary>
	/// Outstanding loan; getTotalProperty subtracts it, and AI_checkForBank takes it and repays it
	/// as one lump sum.
	/// </summary>
	public int credit;
	/// <summary>
	/// Rounds left on the loan; initThisRound lowers it by one each round and stops at zero.
	/// </summary>
	public int creditDeadline;
	/// <summary>
	/// Points spent on cards in AI_checkForBuyCard; initChar sets it to 50, and discards made in
	/// the card store refund half a card's price.
	/// </summary>
	public int cardPoint;
	/// <summary>
	/// True for players listed in gamedata.aiCharId once initOriginPos has run; decides whether
	/// sayUseCardName records used cards and whether game rewards trim the hand.
	/// </summary>
	public bool isAI;
	public bool useAI;
	/// <summary>
	/// Held lottery numbers as one comma-separated string in ascending order, for example
	/// "3,17,42"; empty or null means no tickets.
	/// </summary>
	public string lotteries;
	public exSprite imgChar;
	public exSprite imgFlower;
	/// <summary>
	/// NPC badge sprite parented to imgChar while a counter in slots 0 to 10 is active; created by
	/// stickNPC and positioned by updateStickPosition.
	/// </summary>
	private exSprite imgNPC;
	/// <summary>
	/// Stock holdings, one Owning per stock id, each with a share count and an average cost per
	/// share.
	/// </summary>
	public List<Owning> ownStocks;
	/// <summary>
	/// Hand size limit copied from gamedata in initChar and saved with the player.
	/// </summary>
	private int cardMax;
	/// <summary>
	/// Card hand as card ids; the same id may appear more than once, and buyCard adds without
	/// checking any limit.
	/// </summary>
	public List<int> allCards;
	/// <summary>
	/// Cards granted at placement to every player that is not an AI; one list shared by all
	/// instances.
	/// </summary>
	public static List<int> moneyCards;
	/// <summary>
	/// Id of the linked partner while the friend counter runs; -1 when there is none.
	/// </summary>
	public int friendWithId;
	/// <summary>
	/// Board cell in map coordinates, read back as ints for every map lookup.
	/// </summary>
	public CGPoint currPos;
	/// <summary>
	/// Facing as a value from 0 to 3; the reverse of d is (d + 2) % 4, so 1 reverses to 3.
	/// </summary>
	public int direction;
	public CHAR_STATE_ID char_state;
	public DO_STATE_ID go_state;
	/// <summary>
	/// Ids of the counters currently running; stateCount holds how many rounds each has left, and
	/// reduceStateCount walks only this list.
	/// </summary>
	private List<int> stateVec;
	/// <summary>
	/// Remaining rounds for each of the 27 counter slots; stickState and stickDays scan slots 0 to
	/// 10, and the query methods near the end of the class read the others.
	/// </summary>
	public int[] stateCount = new int[27];
	/// <summary>
	/// Cards this AI has played in the current round; cleared by initThisRound and capped at two by
	/// checkForUseCard.
	/// </summary>
	private List<int> usedCard;
	public bool withBomb;
	/// <summary>
	/// Bomb object while withBomb is set; its lastRound value is saved and drives AI_decideDice and
	/// checkForUse_CARD_RELEASE_.
	/// </summary>
	public Bomb imgBomb;
	public bool withDestroyCar;
	/// <summary>
	/// Steps left under the destroyed-car effect; any positive value switches the sprite to "w_01"
	/// frames and suppresses the dice animation.
	/// </summary>
	public int destroyCarSteps;
	/// <summary>
	/// Dice count; recomputed from the sleep, dream, car and moto counters after loading and after
	/// each reduceStateCount.
	/// </summary>
	public int diceNum;
	/// <summary>
	/// Step override: -1 normal, 1 while the one-step counter runs, 0 while the stop counter runs.
	/// </summary>
	public int step;
	/// <summary>
	/// Card being resolved this turn; set by sayUseCardName and reset to -1 by initThisRound.
	/// AI_doSelectLandEvent and AI_checkForChangeTallBuild branch on it.
	/// </summary>
	public int cardEventId;
	/// <summary>
	/// Scratch value passed from an AI card check to the card effect: a target player id, a stock
	/// id, a card id or a dice value, depending on the card.
	/// </summary>
	public int bufferEvent;
	/// <summary>
	/// Lottery tickets bought; isAbleToBuyLotto allows fewer than three, and AI_checkBuyAutoLotto
	/// limits purchases to what remains.
	/// </summary>
	public int buyLottoCount;
	public bool enableBuyLotto;
	public bool enableUseCard;
	public bool enableUseSkill;
	public bool enableBuyStock;
	public bool enableSelectDir;
	/// <summary>
	/// Once-per-round marker: a value of 1 or more stops checkIsGetNPC, and 2 also stops
	/// checkIsGetCard. loadData treats an empty saved value as 2.
	/// </summary>
	public int thisRoundChecked;
	/// <summary>
	/// Chooses the turn that onlyCheckDirectAt makes when two exits remain: +1 when true, otherwise
	/// +3.
	/// </summary>
	public bool dirclockwise;
	
	/// <summary>
	/// Dictionary keys for the candidate records that the AI checks build and that the Compare
	/// methods read; all are assigned in the static constructor.
	/// </summary>
	private static string PLAYERID;
	private static string FEE;
	private static string LANDS;
	private static string ABLEADD;
	private static string BUILDDATA;
	private static string MYLANDS;
	private static string RATE;
	private static string LANDPRICE;
	private static string LANDPROPERTY;
	private static string STOCKPROPERTY;
	private static string PROPERTY;
	private static string STOCKID;
	private static string STOCKCOST;
	private static string FLOOR;
	private static string CARDS;
	private static string OWNLAND;
	private static string MONEY;
	private static string POINT;
	private static string STEP;
	private static string BUILDTYPE;
	private static string BUILDINGS;
	private static string ENEMYLANDPROPERTY;
	private static string BUYNUM;
	private static string NPCID;
	
	/// <summary>
	/// Runs once before Char is first used, creating the shared moneyCards list and assigning the
	/// key strings.
	/// </summary>
	static Char(){
		Char.moneyCards = new List<int>();
		Char.PLAYERID = "playerId";
		Char.FEE = "fee";
		Char.LANDS = "lands";
		Char.ABLEADD = "ableToAdd";
		Char.BUILDDATA = "builddata";
		Char.MYLANDS = "mylands";
		Char.RATE = "ownrate";
		Char.LANDPRICE = "landPrice";
		Char.LANDPROPERTY = "landValue";
		Char.STOCKPROPERTY = "stockValue";
		Char.PROPERTY = "property";
		Char.STOCKID = "stockId";
		Char.STOCKCOST = "stockCost";
		Char.FLOOR = "floor";
		Char.CARDS = "cards";
		Char.OWNLAND = "ownLands";
		Char.MONEY = "money";
		Char.POINT = "point";
		Char.STEP = "step";
		Char.BUILDTYPE = "buildtype";
		Char.BUILDINGS = "buildings";
		Char.ENEMYLANDPROPERTY = "enemyLandProperty";
		Char.BUYNUM = "buynum";
		Char.NPCID = "npcid";
	}
	
	public Char() {
	}
	
	private void mylog(string msg) {
	}
	
	protected override void Start() {
	}
	
	protected override void Update() {
	}
	
	/// <summary>
	/// Releases the sprites and state, then destroys this component; it returns null so the caller
	/// can clear its own reference in one assignment.
	/// </summary>
	public Char removeChar() {
		this.clearAllImage();
		this.clearAllState();
		this.lotteries = null;
		UnityEngine.Object.Destroy(this);
		return null;
	}
	
	/// <summary>
	/// Adds the component to the ViewPlay.delegates GameObject, so all players live on that one
	/// GameObject.
	/// </summary>
	public static Char initWithId(int charid) {
		Char newChar = ViewPlay.delegates.gameObject.AddComponent<Char>();
		newChar.imgNPC = null;
		newChar._id = charid;
		newChar.initChar();
		return newChar;
	}
	
	public void initChar() {
		// Starting funds are split evenly between cash and bank: a defaultMoney of 100000 gives
		// 50000 in each, and integer division drops an odd unit.
		this.money = RootViewController.shareDelegate.gamedata.defaultMoney / 2;
		this.bank = RootViewController.shareDelegate.gamedata.defaultMoney / 2;
		this.cardMax = RootViewController.shareDelegate.gamedata.cardMax;
		this.currPos = new CGPoint();
		this.cardPoint = 50;
		this.useAI = false;
		this.enableSelectDir = false;
		this.buyLottoCount = 0;
		this.clearAllImage();
		// clearAllState leaves allCards and the other lists null, so initOriginPos or loadData
		// must run before any card or stock method.
		this.clearAllState();
	}
	
	/// <summary>
	/// Rebuilds the lists that clearAllState nulled, grants the opening hand and places the player;
	/// arr[1] and arr[2] are the start cell's map coordinates.
	/// </summary>
	public void initOriginPos(List<int> arr) {
		if (this.allCards == null) {
			this.allCards = new List<int>();
			this.stateVec = new List<int>();
			this.usedCard = new List<int>();
			this.ownStocks = new List<Owning>();
		}
		// walkType 1 adds card 22, the id hasMoto checks, and walkType 2 adds card 21, the id
		// hasCar checks.
		if (RootViewController.shareDelegate.gamedata.walkType == 1) {
			this.buyCard(22);
		}
		if (RootViewController.shareDelegate.gamedata.walkType == 2) {
			this.buyCard(21);
		}
		// The sale mode selects which per-character starting-card table applies; any other mode
		// gives every player Constants._INIT_CARDS_.
		switch (MySettings.APP_SALE_MODE) {
			case (SALE_MODE)11:
			case (SALE_MODE)12:
			case (SALE_MODE)13:
			case (SALE_MODE)14:
			case (SALE_MODE)15:
				foreach (int cardId in Constants.CHAR_PERSONAL_CARD_SWD_CM[this._id]) {
					this.buyCard(cardId);
				}
				break;
			case (SALE_MODE)9:
			case (SALE_MODE)10:
				foreach (int cardId in Constants.CHAR_PERSONAL_CARD_CMJP_[this._id]) {
					this.buyCard(cardId);
				}
				break;
			case (SALE_MODE)2:
			case (SALE_MODE)3:
			case (SALE_MODE)4:
			case (SALE_MODE)5:
			case (SALE_MODE)6:
			case (SALE_MODE)7:
			case (SALE_MODE)8:
				foreach (int cardId in Constants.CHAR_PERSONAL_CARD_CM_[this._id]) {
					this.buyCard(cardId);
				}
				break;
			default:
				foreach (int cardId in Constants._INIT_CARDS_) {
					this.buyCard(cardId);
				}
				break;
		}
		// One character id always gets card 33; every other character gets the first entry of its
		// monthly-card row unless that entry is -1.
		if ((CHAR_ID)this._id == CHAR_ID._CHAR_JEREMYLIN_) {
			this.buyCard(33);
		} else if (Constants.CHAR_MONTHLY_CARD_[this._id][0] != -1) {
			this.buyCard(Constants.CHAR_MONTHLY_CARD_[this._id][0]);
		}
		// The second monthly-card table applies only while the character's suit id is 2.
		if (Constants.CHAR_NY_MONTHLY_CARD_[this._id][0] != -1 && GameData.char_suit_id(this._id) == 2) {
			this.buyCard(Constants.CHAR_NY_MONTHLY_CARD_[this._id][0]);
		}
		// Every held card, including the ones just granted, is passed to Game.removeBufferCard.
		foreach (int ownedCard in this.allCards) {
			Game.removeBufferCard(ownedCard);
		}
		this.currPos = CGPoint.CGPointMake(arr[1], arr[2]);
		// The starting facing is the layer-3 map value minus 541, so a cell value of 543 gives
		// direction 2.
		this.direction = ViewPlay.imgBG.map(3, (int)this.currPos.x, (int)this.currPos.y) - 541;
		// AI players do not receive moneyCards; isAI is set here because clearAllState cleared it.
		if (this.isRealAI()) {
			this.isAI = true;
		} else {
			foreach (int moneyCard in Char.moneyCards) {
				this.buyCard(moneyCard);
			}
		}
	}
	
	/// <summary>
	/// Resets the turn flags and counters; diceNum 1 and step -1 are the no-effect values the rest
	/// of the class expects.
	/// </summary>
	public void clearAllState() {
		this.isAI = false;
		this.withBomb = false;
		this.char_state = CHAR_STATE_ID.NORMAL;
		this.go_state = DO_STATE_ID._DO_STAND;
		this.friendWithId = -1;
		this.cardEventId = -1;
		this.diceNum = 1;
		this.step = -1;
		this.enableUseCard = true;
		this.enableUseSkill = true;
		// Runs before the lists are nulled, because clearAllStateCount empties stateVec when it
		// exists.
		this.clearAllStateCount();
		// The null check lets this run on a fresh component. Afterward the lists stay null until
		// initOriginPos or loadData recreates them.
		if (this.allCards != null) {
			this.allCards.Clear();
			this.stateVec.Clear();
			this.usedCard.Clear();
			this.ownStocks.Clear();
			this.usedCard = null;
			this.allCards = (this.stateVec = null);
		}
	}
	
	/// <summary>
	/// Destroys the flower, bomb and NPC sprites before detaching imgChar; imgChar is left null, so
	/// the animation methods return early.
	/// </summary>
	public void clearAllImage() {
		this.clearFlower();
		this.clearBombImage();
		this.clearNPCImage();
		if (this.imgChar != null) {
			ViewPlay.imgBG.imgBG.removeChild(this.imgChar);
			this.imgChar = null;
		}
	}
	
	public bool isRealAI() {
		// A player counts as an AI when its id is listed in gamedata.aiCharId.
		if (RootViewController.shareDelegate.gamedata.aiCharId.Contains(this._id)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Reads values in exactly the order saveData writes them; a change to either method must be
	/// mirrored in the other, or every later field shifts.
	/// </summary>
	public void loadData(ArrayList mydata) {
		IEnumerator reader = mydata.GetEnumerator();
		// The first value is the saved id, read only to advance the enumerator.
		PlayerPrefsJ.NextInt(reader);
		this.money = PlayerPrefsJ.NextInt(reader);
		this.bank = PlayerPrefsJ.NextInt(reader);
		this.isAI = PlayerPrefsJ.NextBool(reader);
		this.useAI = PlayerPrefsJ.NextBool(reader);
		this.credit = PlayerPrefsJ.NextInt(reader);
		this.creditDeadline = PlayerPrefsJ.NextInt(reader);
		this.cardPoint = PlayerPrefsJ.NextInt(reader);
		this.cardMax = PlayerPrefsJ.NextInt(reader);
		this.currPos = new CGPoint(PlayerPrefsJ.NextString(reader));
		this.direction = PlayerPrefsJ.NextInt(reader);
		this.char_state = (CHAR_STATE_ID)(PlayerPrefsJ.NextInt(reader));
		// The 27 counters are stored as 27 separate values.
		for (int i = 0; i < 27; i++) {
			this.stateCount[i] = PlayerPrefsJ.NextInt(reader);
		}

		this.allCards = PlayerPrefsJ.NextIntArray(reader);
		this.stateVec = PlayerPrefsJ.NextIntArray(reader);
		this.usedCard = new List<int>();
		this.ownStocks = new List<Owning>();
		ArrayList stockEntries = PlayerPrefsJ.NextArray(reader);
		// Each holding is saved as "stockId,ownedNum,averageCost"; for example "4,200,35.5" is 200
		// shares of stock 4 at an average of 35.5.
		foreach (string stockEntry in stockEntries) {
			string[] parts = stockEntry.Split(new char[]{',' });
			int stockId = int.Parse(parts[0]);
			int ownedNum = int.Parse(parts[1]);
			float averageCost = float.Parse(parts[2]);
			Owning owning = new Owning(stockId, ownedNum, averageCost);
			this.ownStocks.Add(owning);
		}
		this.friendWithId = PlayerPrefsJ.NextInt(reader);
		this.withBomb = PlayerPrefsJ.NextBool(reader);
		// The bomb's rounds are always stored, as 0 when there was no bomb, so this read happens
		// even when withBomb is false.
		int lastRound = PlayerPrefsJ.NextInt(reader);
		if (this.withBomb) {
			// stickBomb recreates the bomb object; its saved countdown is then restored and
			// redrawn.
			this.stickBomb();
			this.imgBomb.lastRound = lastRound;
			this.imgBomb.updateLastRound();
		}
		this.enableSelectDir = PlayerPrefsJ.NextBool(reader);
		this.withDestroyCar = PlayerPrefsJ.NextBool(reader);
		this.destroyCarSteps = PlayerPrefsJ.NextInt(reader);
		string lotteries = PlayerPrefsJ.NextString(reader);
		this.buyLottoCount = PlayerPrefsJ.NextInt(reader);
		string thisRoundCheckedStr = PlayerPrefsJ.NextString(reader);
		// An empty saved value sets 2, which blocks both checkIsGetCard and checkIsGetNPC for the
		// round.
		if (thisRoundCheckedStr.Equals(string.Empty)) {
			this.thisRoundChecked = 2;
		} else {
			this.thisRoundChecked = int.Parse(thisRoundCheckedStr);
		}
		// Any loaded state other than DIED is reset to NORMAL.
		if (this.char_state != CHAR_STATE_ID.DIED) {
			this.char_state = CHAR_STATE_ID.NORMAL;
		}
		if (lotteries == null) {
			this.lotteries = string.Empty;
		} else {
			this.lotteries = lotteries;
		}
		// Uses the same dice rule as the end of reduceStateCount: asleep or dreaming gives 1, car
		// 3, moto 2, otherwise 1.
		if (!this.isAwake()) {
			this.diceNum = 1;
		} else if (this.isDriveCar()) {
			this.diceNum = 3;
		} else if (this.isDriveMoto()) {
			this.diceNum = 2;
		} else {
			this.diceNum = 1;
		}
		if (this.isOneStep()) {
			this.step = 1;
		}
		// Loaded cards are passed to Game.removeBufferCard, as the opening cards are in
		// initOriginPos.
		foreach (int ownedCard in this.allCards) {
			Game.removeBufferCard(ownedCard);
		}
	}
	
	/// <summary>
	/// Builds the flat value list that loadData reads back in the same order; ints and booleans are
	/// stored as they are, and the position as its string form.
	/// </summary>
	public ArrayList saveData() {
		ArrayList arrayList = new ArrayList();
		arrayList.Add(this._id);
		arrayList.Add(this.money);
		arrayList.Add(this.bank);
		arrayList.Add(this.isAI);
		arrayList.Add(this.useAI);
		arrayList.Add(this.credit);
		arrayList.Add(this.creditDeadline);
		arrayList.Add(this.cardPoint);
		arrayList.Add(this.cardMax);
		arrayList.Add(this.currPos.ToString());
		arrayList.Add(this.direction);
		arrayList.Add((int)(this.char_state));
		for (int i = 0; i < 27; i++) {
			arrayList.Add(this.stateCount[i]);
		}

		arrayList.Add(PlayerPrefsJ.ConvertArray(this.allCards));
		arrayList.Add(PlayerPrefsJ.ConvertArray(this.stateVec));
		ArrayList arrayList2 = new ArrayList();
		foreach (Owning owning in this.ownStocks) {
			// Each holding becomes one "stockId,ownedNum,averageCost" string, so loadData can
			// split it on commas.
			arrayList2.Add(string.Concat(new object[]{owning.stockId, ",", owning.ownedNum, ",", owning.averageCost }));
		}
		arrayList.Add(arrayList2);
		arrayList.Add(this.friendWithId);
		arrayList.Add(this.withBomb);
		// Writes 0 when there is no bomb, so the number of slots stays fixed.
		arrayList.Add((this.imgBomb == null) ? 0 : this.imgBomb.lastRound);
		arrayList.Add(this.enableSelectDir);
		arrayList.Add(this.withDestroyCar);
		arrayList.Add(this.destroyCarSteps);
		// A null lotteries value is stored as an empty string, so loadData always finds a string
		// in this slot.
		if (this.lotteries == null) {
			this.lotteries = string.Empty;
		}
		arrayList.Add(this.lotteries);
		arrayList.Add(this.buyLottoCount);
		arrayList.Add(this.thisRoundChecked);
		return arrayList;
	}
	
	public string stringValue() {
		return string.Empty + this._id;
	}
	
	/// <summary>
	/// Maps a character id to its sprite atlas name in the form "Char_&lt;group&gt;_Atlas"; ids not
	/// listed return an empty string.
	/// </summary>
	public static string getAtlasName(int charid, SUIT_ID suitid) {
		switch ((CHAR_ID)charid) {
			case CHAR_ID._CHAR_SALONBUS_:
			case CHAR_ID._CHAR_MADAMECHYAN_:
			case CHAR_ID._CHAR_TU_:
			case CHAR_ID._CHAR_SARA_:
			case CHAR_ID._CHAR_MAI_: {
				return string.Format("Char_{0}_Atlas", "classic1");
			}
			case CHAR_ID._CHAR_JOHNJOE_:
			case CHAR_ID._CHAR_TARO_:
			case CHAR_ID._CHAR_CANDY_:
			case CHAR_ID._CHAR_WUMI_:
			case CHAR_ID._CHAR_DANY_: {
				return string.Format("Char_{0}_Atlas", "classic2");
			}
			case CHAR_ID._CHAR_BABY_:
			case CHAR_ID._CHAR_JEREMYLIN_:
			case CHAR_ID._CHAR_FENG_TIAN_LING_:
			case CHAR_ID._CHAR_RUNG_SHUANG_:
			case CHAR_ID._CHAR_SMAN_:
			case CHAR_ID._CHAR_PENGUIN_: {
				return string.Format("Char_{0}_Atlas", "classic4");
			}
			// This one id uses another atlas group when the suit is _SUIT_NY_.
			case CHAR_ID._CHAR_XIAOMAIN_: {
				if (suitid == SUIT_ID._SUIT_NY_) {
					return string.Format("Char_{0}_Atlas", "classic4");
				}
				return string.Format("Char_{0}_Atlas", "classic3");
			}
			case CHAR_ID._CHAR_LISHIAUYAU_:
			case CHAR_ID._CHAR_LINNER_:
			case CHAR_ID._CHAR_LINYUERU_:
			case CHAR_ID._CHAR_ANU_:
			case CHAR_ID._CHAR_LIAN_LIAN_:
			case CHAR_ID._CHAR_PUPU_: {
				return string.Format("Char_{0}_Atlas", "classic3");
			}
			case CHAR_ID._CHAR_PU_CHANG_JIN_:
			case CHAR_ID._CHAR_JIANG_NAN_:
			case CHAR_ID._CHAR_HU_YUE_:
			case CHAR_ID._CHAR_JI_TING_:
			case CHAR_ID._CHAR_JIA_LAN_TO_:
			case CHAR_ID._CHAR_JWF_: {
				return string.Format("Char_{0}_Atlas", "swd");
			}
			case CHAR_ID._CHAR_TWR_:
			case CHAR_ID._CHAR_LY_:
			case CHAR_ID._CHAR_XHJS_:
			case CHAR_ID._CHAR_S_:
			case CHAR_ID._CHAR_JC_:
			case CHAR_ID._CHAR_MCL_: {
				return string.Format("Char_{0}_Atlas", "pal5");
			}
			case CHAR_ID._CHAR_BIG_:
			case CHAR_ID._CHAR_LAINA_:
			case CHAR_ID._CHAR_WUMAYLA_:
			case CHAR_ID._CHAR_EGRU_:
			case CHAR_ID._CHAR_WEDNESDAY_: {
				return string.Format("Char_{0}_Atlas", "ha");
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Uses the normal suit.
	/// </summary>
	public static string getAtlasName(int charid) {
		return Char.getAtlasName(charid, SUIT_ID._SUIT_NORMAL_);
	}
	
	/// <summary>
	/// Uses the suit currently chosen for this character, read from GameData.char_suit_id.
	/// </summary>
	public string getAtlasName() {
		return Char.getAtlasName(this._id, (SUIT_ID)GameData.char_suit_id(this._id));
	}
	
	/// <summary>
	/// Frame-name prefix from the 1-based id padded to two digits: _id 0 gives "player01_" and _id
	/// 11 gives "player12_".
	/// </summary>
	public string getImageName() {
		return string.Format("player{0:00}_", this._id + 1);
	}
	
	/// <summary>
	/// Uses the atlas already on imgChar, so imgChar must be set.
	/// </summary>
	private string getStandImage(int dir, int trycount) {
		return this.getStandImage(dir, trycount, this.imgChar.atlas);
	}
	
	/// <summary>
	/// Builds the name of the standing frame by taking the first pose that applies, in this order:
	/// hurt, sleeping, dreaming, destroyed car, car, moto, plain. For example, _id 2 on foot facing
	/// down gives "player03_still_b@2x". Driving the second car facing right gives
	/// "player03_car_02a_1@2x".
	/// </summary>
	private string getStandImage(int dir, int trycount, exAtlas atlas) {
		string text = this.getImageName();
		if (this.char_state == CHAR_STATE_ID.HURT) {
			text += "fired_still_";
		} else if (this.isSleeping()) {
			text += "sleep_still_";
		} else if (this.isDreaming()) {
			text += "sleep_";
		} else if (this.destroyCarSteps > 0) {
			text += "w_01";
		} else if (this.isDriveCar()) {
			// The second car pose is used only when GameData.ownedVehicle marks this character and
			// the atlas actually contains that frame.
			if (GameData.ownedVehicle[this._id] == 1 && atlas.GetIndexByName(text + "car_02a_1@2x") != -1) {
				text += "car_02";
			} else {
				text += "car_01";
			}
		} else if (this.isDriveMoto()) {
			if (GameData.ownedVehicle[this._id] == 1 && atlas.GetIndexByName(text + "moto_02a_1@2x") != -1) {
				// With trycount 0 the moto pose tries the dedicated still frame; callers retry
				// with trycount 1 to get the "moto_02" riding frame when the still frame is
				// missing.
				if (trycount == 0) {
					text += "moto_still_";
				} else {
					text += "moto_02";
				}
			} else {
				text += "moto_01";
			}
		} else {
			text += "still_";
		}
		string str = string.Empty;
		// Only animated poses have numbered frames, so "_1" is appended unless the pose name
		// contains "still".
		if (text.IndexOf("still") == -1) {
			str += "_1";
		}
		// Direction letters: up "d", right "a", down "b", left "c".
		switch ((DIR_ID)dir) {
			case DIR_ID.DIR_UP:
				text += "d";
				break;
			case DIR_ID.DIR_RIGHT:
				text += "a";
				break;
			case DIR_ID.DIR_DOWN:
				text += "b";
				break;
			case DIR_ID.DIR_LEFT:
				text += "c";
				break;
		}
		text += str;
		// Ensures the name ends with exactly one "@2x".
		if (!text.EndsWith("@2x")) {
			text += "@2x";
		}
		return text;
	}
	
	/// <summary>
	/// Builds two one-shot clips of two frames each, passing 0.2 to createSpriteAniClip. Each clip
	/// shows the standing frame, then the dice pose: "dice0" from the "a" frames and "dice1" from
	/// the "b" frames. Nothing is built without a sprite, during the destroyed-car effect, while
	/// asleep or dreaming, or while driving a car.
	/// </summary>
	public void loadDiceAnimation() {
		string text = this.getImageName();
		if (this.imgChar == null) {
			return;
		}
		if (this.destroyCarSteps > 0) {
			return;
		}
		if (!this.isAwake()) {
			return;
		}
		if (this.isDriveCar()) {
			return;
		}
		for (int side = 0; side < 2; side++) {
			string text2 = "a";
			if (side == 0) {
				text2 = "a";
			} else if (side == 1) {
				text2 = "b";
			}
			string text3 = this.getImageName();
			if (this.isDriveMoto()) {
				// The second-vehicle dice frame "_2" is used when this character's vehicle flag is
				// set and the atlas has that frame; otherwise "_1" is used.
				if (GameData.ownedVehicle[this._id] == 1 && this.imgChar.atlas.GetIndexByName(this.getImageName() + "dicemoto_" + text2 + "_2@2x") != -1) {
					text3 = this.getImageName() + "dicemoto_" + text2 + "_2@2x";
				} else {
					text3 = this.getImageName() + "dicemoto_" + text2 + "_1@2x";
				}
			} else {
				text3 = this.getImageName() + "dice_" + text2 + "_1@2x";
			}
			if (this.isDriveMoto()) {
				// The first frame matches what updateStandImage shows: the moto still frame if it
				// exists, otherwise the riding frame.
				if (GameData.ownedVehicle[this._id] == 1 && this.imgChar.atlas.GetIndexByName(this.getImageName() + "moto_02" + text2 + "_1@2x") != -1) {
					if (this.imgChar.atlas.GetIndexByName(this.getImageName() + "moto_still_" + text2 + "@2x") != -1) {
						text = this.getImageName() + "moto_still_" + text2 + "@2x";
					} else {
						text = this.getImageName() + "moto_02" + text2 + "_1@2x";
					}
				} else {
					text = this.getImageName() + "moto_01" + text2 + "_1@2x";
				}
			} else {
				text = this.getImageName() + "still_" + text2 + "@2x";
			}
			// A side whose standing frame is missing from the atlas gets no clip.
			if (this.imgChar.atlas.GetIndexByName(text) == -1) {
				continue;
			}
			exSpriteAnimClip exSpriteAnimClip = ViewBase.createSpriteAniClip(0.2f, UnityEngine.WrapMode.Once, this.imgChar.atlas, new string[]{text, text3 });
			exSpriteAnimClip.name = "dice" + side;
			exSpriteAnimClip.stopAction = (exSpriteAnimClip.StopAction)0;
			// "dice0" is installed with updateSpriteAnimation on the sprite's GameObject; "dice1"
			// is appended to the existing spanim list.
			if (side == 0) {
				this.updateSpriteAnimation(this.imgChar.gameObject, exSpriteAnimClip);
			} else {
				this.imgChar.spanim.AddAnimation(exSpriteAnimClip);
			}
		}

	}
	
	/// <summary>
	/// Plays the dice clip for the current facing. It has the same early exits as
	/// loadDiceAnimation, so the clips it looks for were built.
	/// </summary>
	public void startDiceAnimation() {
		if (this.imgChar == null) {
			return;
		}
		if (this.destroyCarSteps > 0) {
			return;
		}
		if (!this.isAwake()) {
			return;
		}
		if (this.isDriveCar()) {
			return;
		}
		// Up and right use "dice0"; down and left use "dice1" when it was built and otherwise fall
		// back to "dice0".
		switch ((DIR_ID)this.direction) {
			case DIR_ID.DIR_UP:
			case DIR_ID.DIR_RIGHT:
				this.imgChar.spanim.Play("dice0");
				break;
			case DIR_ID.DIR_DOWN:
			case DIR_ID.DIR_LEFT:
				if (this.imgChar.spanim.GetAnimation("dice1") != null) {
					this.imgChar.spanim.Play("dice1");
					this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
				} else {
					this.imgChar.spanim.Play("dice0");
				}
				break;
		}
	}
	
	/// <summary>
	/// Rebuilds the "walk0" to "walk3" clips for the current pose; it must run again whenever the
	/// sleep, dream, car, moto or destroyed-car state changes.
	/// </summary>
	public void loadWalkAnimation() {
		// Old walk clips are removed first. The index steps back after each removal so the clip
		// that moves into that slot is not skipped.
		for (int index = 0; index < this.imgChar.spanim.animations.Count; index++) {
			exSpriteAnimClip exSpriteAnimClip = this.imgChar.spanim.animations[index];
			if (exSpriteAnimClip.name.StartsWith("walk")) {
				this.imgChar.spanim.RemoveAnimation(exSpriteAnimClip);
				index--;
			}
		}

		string text = this.getImageName();
		// The frame prefix for each direction follows the same pose order as getStandImage, except
		// that asleep and dreaming share "sleep_" and walking on foot uses "w01".
		for (int dir = 3; dir >= 0; dir--) {
			if (!this.isAwake()) {
				text = this.getImageName() + "sleep_";
			} else if (this.destroyCarSteps > 0) {
				text = this.getImageName() + "w_01";
			} else if (this.isDriveCar()) {
				if (GameData.ownedVehicle[this._id] == 1 && this.imgChar.atlas.GetIndexByName(this.getImageName() + "car_02a_1@2x") != -1) {
					text = this.getImageName() + "car_02";
				} else {
					text = this.getImageName() + "car_01";
				}
			} else if (this.isDriveMoto()) {
				if (GameData.ownedVehicle[this._id] == 1 && this.imgChar.atlas.GetIndexByName(this.getImageName() + "moto_02a_1@2x") != -1) {
					text = this.getImageName() + "moto_02";
				} else {
					text = this.getImageName() + "moto_01";
				}
			} else {
				text = this.getImageName() + "w01";
			}
			switch ((DIR_ID)dir) {
				case DIR_ID.DIR_UP:
					text += "d";
					break;
				case DIR_ID.DIR_RIGHT:
					text += "a";
					break;
				case DIR_ID.DIR_DOWN:
					text += "b";
					break;
				case DIR_ID.DIR_LEFT:
					text += "c";
					break;
			}
			// A direction with no first frame gets no clip; startWalkingAnimation then mirrors the
			// clip of another direction.
			if (this.imgChar.atlas.GetIndexByName(text + "_1@2x") == -1) {
				continue;
			}
			float speed = this.mySpeed();
			string[] array = null;
			// The value passed as clip speed starts from mySpeed and is doubled when the player is
			// not driving.
			if (!this.isDriveCar() && !this.isDriveMoto()) {
				speed *= 2f;
			}
			// Vehicles and the destroyed-car pose use two frames and walking on foot uses four.
			// For _id 0 walking on foot with letter "a", the frames are "player01_w01a_1@2x"
			// through "player01_w01a_4@2x".
			if (this.isDriveCar() || this.isDriveMoto() || this.destroyCarSteps > 0) {
				array = new string[]{text + "_1", text + "_2" };
			} else {
				array = new string[]{text + "_1", text + "_2", text + "_3", text + "_4" };
			}
			for (int n = 0; n < array.Length; n++) {
				if (!array[n].EndsWith("@2x")) {
					array[n] += "@2x";
				}
			}
			exSpriteAnimClip exSpriteAnimClip2 = ViewBase.createSpriteAniClip(speed, UnityEngine.WrapMode.Loop, this.imgChar.atlas, array);
			exSpriteAnimClip2.name = "walk" + dir;
			this.imgChar.spanim.AddAnimation(exSpriteAnimClip2);
		}

	}
	
	/// <summary>
	/// Starts the walking loop for the current facing and sets horizontal mirroring.
	/// </summary>
	public void startWalkingAnimation() {
		if (this.imgChar == null) {
			return;
		}
		switch ((DIR_ID)this.direction) {
			case DIR_ID.DIR_UP:
			case DIR_ID.DIR_RIGHT:
				this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
				// The IsPlaying check keeps a running clip from restarting on every call.
				if (!this.imgChar.spanim.IsPlaying("walk" + this.direction)) {
					this.imgChar.spanim.Play("walk" + this.direction);
				}
				break;
			case DIR_ID.DIR_DOWN:
				if (this.imgChar.spanim.GetAnimation("walk" + this.direction) != null) {
					this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
					if (!this.imgChar.spanim.IsPlaying("walk" + this.direction)) {
						this.imgChar.spanim.Play("walk" + this.direction);
					}
				} else {
					// With no clip for this direction, clip "walk1" plays mirrored through a
					// negative x scale.
					this.imgChar.transform.localScale = new Vector3(-1f, 1f, 1f);
					if (!this.imgChar.spanim.IsPlaying("walk" + 1)) {
						this.imgChar.spanim.Play("walk" + 1);
					}
				}
				break;
			case DIR_ID.DIR_LEFT:
				if (this.imgChar.spanim.GetAnimation("walk" + this.direction) != null) {
					this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
					if (!this.imgChar.spanim.IsPlaying("walk" + this.direction)) {
						this.imgChar.spanim.Play("walk" + this.direction);
					}
				} else {
					// With no clip for this direction, clip "walk0" plays mirrored.
					this.imgChar.transform.localScale = new Vector3(-1f, 1f, 1f);
					if (!this.imgChar.spanim.IsPlaying("walk" + 0)) {
						this.imgChar.spanim.Play("walk" + 0);
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Stops any clip and shows the standing frame.
	/// </summary>
	public void endWalkingAnimation() {
		if (this.imgChar == null) {
			return;
		}
		this.imgChar.spanim.Stop();
		this.updateStandImage();
	}
	
	/// <summary>
	/// Shows the standing frame for the current facing by trying trycount 0, then 1. For down or
	/// left, if the frame is still missing, it uses the direction 1 or 0 frame mirrored with x
	/// scale -1.
	/// </summary>
	public void updateStandImage() {
		if (this.imgChar == null) {
			return;
		}
		string text = this.getStandImage(this.direction, 0);
		if (this.imgChar.atlas.GetIndexByName(text) == -1) {
			text = this.getStandImage(this.direction, 1);
		}
		switch ((DIR_ID)this.direction) {
			case DIR_ID.DIR_UP:
			case DIR_ID.DIR_RIGHT:
				this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
				break;
			case DIR_ID.DIR_DOWN:
				if (this.imgChar.atlas.GetIndexByName(text) == -1) {
					// The retry loop switches to the substitute direction and tries both trycount
					// values; the scale is set to -1 even if no frame was found.
					for (int tryCount = 0; tryCount < 2; tryCount++) {
						if (this.imgChar.atlas.GetIndexByName(text) == -1) {
							text = this.getStandImage(1, tryCount);
						} else {
							break;
						}
					}
					this.imgChar.transform.localScale = new Vector3(-1f, 1f, 1f);
				} else {
					this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				break;
			case DIR_ID.DIR_LEFT:
				if (this.imgChar.atlas.GetIndexByName(text) == -1) {
					for (int tryCount = 0; tryCount < 2; tryCount++) {
						if (this.imgChar.atlas.GetIndexByName(text) == -1) {
							text = this.getStandImage(0, tryCount);
						} else {
							break;
						}
					}
					this.imgChar.transform.localScale = new Vector3(-1f, 1f, 1f);
				} else {
					this.imgChar.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				break;
		}
		// updateStickPosition follows because the sprite height may change with the frame, and the
		// NPC badge is placed from that height.
		this.setSpriteImage(this.imgChar.gameObject, this.imgChar.atlas, text);
		this.updateStickPosition();
	}
	
	/// <summary>
	/// Creates the character sprite from the "Char" prefab, picks its standing frame, builds its
	/// clips and places it on the board. The sprite name carries the player's turn index, for
	/// example "imgChar[2]".
	/// </summary>
	public void loadStandImage() {
		int turnIndex = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(this._id);
		GameObject gameObject = UnityEngine.Object.Instantiate(ViewBase.loadPrefab("Char"), new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		this.imgChar = gameObject.GetComponent<exSprite>();
		this.imgChar.name = string.Format("imgChar[{0:0}]", turnIndex);
		this.imgChar.anchor = (exPlane.Anchor)4;
		// Loads the atlas for this character's current suit. Frames are looked up in this atlas
		// directly because imgChar has none yet.
		exAtlas exAtlas = ViewBase.loadAtlasByCondis(this.getAtlasName(), GameData.suit_name(this._id), null);
		string text = this.getStandImage(this.direction, 0, exAtlas);
		if (exAtlas.GetIndexByName(text) == -1) {
			text = this.getStandImage(this.direction, 1, exAtlas);
		}
		// Uses the same substitute-direction fallback as updateStandImage, but sets no scale here.
		switch ((DIR_ID)this.direction) {
			case DIR_ID.DIR_DOWN:
				if (exAtlas.GetIndexByName(text) == -1) {
					for (int tryCount = 0; tryCount < 2; tryCount++) {
						if (exAtlas.GetIndexByName(text) == -1) {
							text = this.getStandImage(1, tryCount, exAtlas);
						} else {
							break;
						}
					}
				}
				break;
			case DIR_ID.DIR_LEFT:
				if (exAtlas.GetIndexByName(text) == -1) {
					for (int tryCount = 0; tryCount < 2; tryCount++) {
						if (exAtlas.GetIndexByName(text) == -1) {
							text = this.getStandImage(0, tryCount, exAtlas);
						} else {
							break;
						}
					}
				}
				break;
		}
		this.setSpriteImage(this.imgChar.gameObject, exAtlas, text);
		// These read imgChar.atlas, so they run only after the sprite image has been set.
		this.loadDiceAnimation();
		this.loadWalkAnimation();
		Vector2 mapPosWithPoint = ViewPlay.imgBG.getMapPosWithPoint(this.currPos);
		// The horizontal position is shifted by one map cell width from the cell's map position.
		int posX = (int)mapPosWithPoint.x + (int)(1f * ViewPlay.imgBG.mapsize.width);
		int posY = (int)mapPosWithPoint.y;
		// The depth comes from mapDepth on layer 2 at the current cell.
		this.imgChar.transform.localPosition = vt3((float)posX, (float)posY, ViewPlay.imgBG.mapDepth(2, (int)this.currPos.x, (int)this.currPos.y, 0));
		ViewPlay.imgBG.imgBG.addChild(this.imgChar);
		// Restores the bomb and NPC badge placement for a player loaded with them.
		if (this.withBomb) {
			this.imgBomb.updateBombPoint();
		}
		if (this.stickState() != -1) {
			this.stickNPC();
		}
		// On the PAL level, a flower sprite is added one map cell height above the character's y
		// position and drawn at layer-0 depth.
		if (RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_PAL_) {
			this.imgFlower = ViewBase.createExSprite("map_pal", "flower", ViewBase.loadAtlasOrigin("map_road_2_Atlas"), (exPlane.Anchor)4);
			this.imgFlower.transform.localPosition = vt3((float)posX, (float)(posY + (int)ViewPlay.imgBG.mapsize.height), ViewPlay.imgBG.mapDepth(0, (int)this.currPos.x, (int)this.currPos.y, 0));
			ViewPlay.imgBG.imgBG.addChild(this.imgFlower);
		}
	}
	
	/// <summary>
	/// Replaces held lottery numbers above Constants.LOTTO_NUM_MAX with random numbers from
	/// GameData.validLotto, using each number once, and drops them when none remain. The string is
	/// rewritten only if something changed.
	/// </summary>
	public void checkLottoValid() {
		if (this.lotteries == null || this.lotteries.Length == 0) {
			return;
		}
		List<int> numbers = new List<int>();
		string[] array = this.lotteries.Split(new char[]{',' });
		foreach (string part in array) {
			numbers.Add(int.Parse(part));
		}
		// After sorting, out-of-range numbers sit at the end of the list.
		numbers.Sort();
		List<int> list2 = null;
		bool changed = false;
		for (int i = 0; i < numbers.Count; i++) {
			int number = numbers[i];
			if (number > Constants.LOTTO_NUM_MAX) {
				changed = true;
				if (list2 == null) {
					list2 = GameData.validLotto();
				}
				if (list2.Count > 0) {
					int replacement = list2[Constants.rand.Next(list2.Count)];
					// IndexOf finds the first copy of the value, so that copy is the one replaced.
					numbers[numbers.IndexOf(number)] = replacement;
					list2.Remove(replacement);
				} else {
					numbers.Remove(number);
					// Stepping back keeps the index on the element that slid into the removed
					// slot.
					i--;
				}
			}
		}

		if (changed) {
			this.lotteries = Game.intToString(numbers.ToArray());
		}
	}
	
	/// <summary>
	/// Charges the full ticket price from GameData.aLottoAmount.
	/// </summary>
	public void buyLottery(int num) {
		this.buyLottery(num, GameData.aLottoAmount());
	}
	
	/// <summary>
	/// Charges half the ticket price; AI_checkBuyAutoLotto uses this.
	/// </summary>
	public void buyLotteryAuto(int num) {
		this.buyLottery(num, GameData.aLottoAmount() / 2);
	}
	
	/// <summary>
	/// Adds number num to the held tickets in sorted order, sets the draw round and pays cost in
	/// cash into the lottery pool.
	/// </summary>
	public void buyLottery(int num, int cost) {
		DateTime nowDate = RootViewController.shareDelegate.gamedata.getNowDate();
		// The draw is on the 15th; if now is later than the 15th of this month, it moves to the
		// 15th of next month.
		DateTime drawDate = new DateTime(nowDate.Year, nowDate.Month, 15);
		if (nowDate.CompareTo(drawDate) == 1) {
			drawDate = drawDate.AddMonths(1);
		}
		int days = drawDate.Subtract(nowDate).Days;
		// The draw round is roundCount plus the days until the draw. At midnight on 20 March with
		// roundCount 40, the draw is 15 April, 26 days away, so lotteryRound becomes 66.
		RootViewController.shareDelegate.gamedata.lotteryRound = RootViewController.shareDelegate.gamedata.roundCount + days;
		if (this.lotteries == null || this.lotteries.Length == 0) {
			this.lotteries = string.Empty + num;
		} else {
			this.lotteries = this.lotteries + "," + num;
		}
		string[] array = this.lotteries.Split(new char[]{',' });
		List<int> numbers = new List<int>();
		foreach (string part in array) {
			numbers.Add(int.Parse(part));
		}
		numbers.Sort();
		this.lotteries = Game.intToString(numbers.ToArray());
		this.mylog("buyLottery " + this.lotteries);
		// Paying to id -1 adds the amount to gamedata.lottery.
		this.pay(cost, "cash", -1);
	}
	
	/// <summary>
	/// Net worth: cash plus bank, minus credit, plus building and stock values, summed as a double
	/// and truncated to an int.
	/// </summary>
	public int getTotalProperty() {
		double total = this.getTotalCash();
		total -= (double)this.credit;
		total += (double)this.getTotalBuildProperty();
		total += (double)this.getTotalStockProperty();
		return (int)total;
	}
	
	public int getTotalStockProperty() {
		int total = 0;
		foreach (Owning owning in this.ownStocks) {
			// Stock prices are kept in hundredths and cut to whole units per share before
			// multiplying. A price of 1250 counts as 12, so 300 shares are worth 3600.
			total += owning.ownedNum * (StockSystem.sharedSystem().getStock(owning.stockId).price / 100);
		}

		return total;
	}
	
	public int getTotalBuildProperty() {
		int total = 0;
		// Sums getTotalWorth over every land that searchLandsForOwner returns for this id.
		foreach (BuildData buildData in ViewPlay.imgBG.searchLandsForOwner(this._id)) {
			total += buildData.getTotalWorth();
		}

		return total;
	}
	
	public double getTotalCash() {
		return (double)this.money + (double)this.bank;
	}
	
	public double getTotalCashAndStock() {
		return this.getTotalCash() + (double)this.getTotalStockProperty();
	}
	
	/// <summary>
	/// Sums getLandFee over the owned lands.
	/// </summary>
	public int getTotalFee() {
		int total = 0;
		foreach (BuildData buildData in ViewPlay.imgBG.searchLandsForOwner(this._id)) {
			total += buildData.getLandFee();
		}

		return total;
	}
	
	/// <summary>
	/// Sells whole holdings chosen at random until the bank reaches need or no stocks remain. Each
	/// sale credits the bank, returns the shares to the stock's amount and total, and adds one
	/// [name, shares, value] entry to the result. With bank 1000 and need 5000, a 400-share holding
	/// at price 1500 adds 6000 and the loop stops.
	/// </summary>
	public ArrayList checkGOVSaleStock(int need) {
		ArrayList arrayList = new ArrayList();
		int totalSold = 0;
		while (this.ownStocks.Count > 0 && this.bank < need) {
			int index = Constants.rand.Next(this.ownStocks.Count);
			Owning owning = this.ownStocks[index];
			StockData stock = StockSystem.sharedSystem().getStock(owning.stockId);
			int value = owning.ownedNum * stock.price / 100;
			totalSold += value;
			this.bank = Game.plusInt(this.bank, value);
			stock.amount += owning.ownedNum;
			stock.total += owning.ownedNum;
			this.ownStocks.RemoveAt(index);
			arrayList.Add(new ArrayList
			{
				stock.stockName, 
				owning.ownedNum, 
				value
			});
		}
		this.mylog(string.Format("salestock:{0} bank:{1}", totalSold, this.bank));
		ViewPlay.delegates.updateCharNumberInfoImage();
		return arrayList;
	}
	
	/// <summary>
	/// Charges pay to this player and returns what was actually taken from money and bank. toCharid
	/// -2 pays nobody, -1 pays the lottery pool and any other id receives the amount. Paying
	/// oneself changes nothing and returns pay.
	/// </summary>
	public int pay(int pay, string way, int toCharid) {
		ViewPlay.delegates.payMoney = 0;
		if (toCharid == this._id) {
			return pay;
		}
		// The recipient's share is capped at this player's net worth with credit added back, that
		// is cash, bank, buildings and stocks. It is computed before the balances change.
		int received = Mathf.Clamp(Mathf.Min(this.getTotalProperty() + this.credit, pay), int.MinValue, int.MaxValue);
		int paid = 0;
		// A negative cash balance is first covered from a positive bank balance.
		if (this.money < 0 && this.bank > 0) {
			this.money = Game.plusInt(this.money, this.bank);
			this.bank = 0;
		}
		// With no way given, cash is used first, then bank, and any remainder drives money
		// negative. With money 300, bank 500 and pay 1000, money and bank reach 0 and the method
		// returns 800, after money drops to -200.
		if (way == null) {
			if (paid < pay) {
				paid = Mathf.Clamp(pay - paid, 0, Mathf.Max(0, this.money));
				this.money -= paid;
			}
			if (paid < pay) {
				int fromBank = Mathf.Clamp(pay - paid, 0, Mathf.Max(0, this.bank));
				this.bank -= fromBank;
				paid += fromBank;
			}
			if (paid < pay) {
				this.money -= pay - paid;
			}
		} else if (way == "cash") {
			paid = Mathf.Clamp(pay, 0, Mathf.Max(0, this.money));
			this.money -= paid;
		} else if (way == "bank") {
			paid = Mathf.Clamp(pay, 0, Mathf.Max(0, this.bank));
			this.bank -= paid;
		}
		if (toCharid == -2) {
		} else if (toCharid == -1) {
			// Keeps the pool between 0 and int.MaxValue.
			RootViewController.shareDelegate.gamedata.lottery = Mathf.Clamp(RootViewController.shareDelegate.gamedata.lottery + received, 0, int.MaxValue);
		} else {
			ViewPlay.delegates.getIdChar(toCharid).money = Game.plusInt(ViewPlay.delegates.getIdChar(toCharid).money, received);
		}
		// Refreshes the on-screen numbers after every payment.
		ViewPlay.delegates.updateCharNumberInfoImage();
		return paid;
	}
	
	public int pay(int needpay, int toCharid) {
		return this.pay(needpay, null, toCharid);
	}
	
	/// <summary>
	/// Removes the first copy of cardid; a card that is not held leaves the hand unchanged.
	/// </summary>
	public void throwCardId(int cardid) {
		this.mylog("throwCardId : " + cardid);
		int index = this.allCards.IndexOf(cardid);
		this.throwCard(index);
	}
	
	public void throwCard(int cardindex) {
		if (cardindex == -1) {
			this.mylog("cardindex NSNotFound!!");
		} else {
			this.allCards.RemoveAt(cardindex);
		}
	}
	
	/// <summary>
	/// Does no limit check; callers trim the hand with checkForThrowCard where needed.
	/// </summary>
	public void buyCard(int cardid) {
		this.allCards.Add(cardid);
	}
	
	/// <summary>
	/// Returns up to cards ids taken from random positions in the hand without removing them; a
	/// card held twice can be returned twice.
	/// </summary>
	public List<int> myRandCards(int cards) {
		List<int> list = new List<int>();
		List<int> list2 = new List<int>(this.allCards.ToArray());
		cards = Mathf.Min(cards, this.allCards.Count);
		while (cards > 0 && list2.Count > 0) {
			int index = UnityEngine.Random.Range(0, list2.Count);
			list.Add(list2[index]);
			list2.RemoveAt(index);
			cards--;
		}
		return list;
	}
	
	/// <summary>
	/// Draws cards distinct card ids from the first list returned by Game.getNoRepeatCards and adds
	/// them all to the hand.
	/// </summary>
	public ArrayList getRandCards(int cards) {
		ArrayList arrayList = (ArrayList)Game.getNoRepeatCards(cards, true)[0];
		this.mylog("getRandCards " + arrayList);
		foreach (int cardid in arrayList) {
			this.buyCard(cardid);
		}
		return arrayList;
	}
	
	/// <summary>
	/// Keeps the last id of the drawn list.
	/// </summary>
	public int getRandCard() {
		ArrayList newCards = (ArrayList)Game.getNoRepeatCards(1, true)[0];
		int cardId = (int)newCards[newCards.Count - 1];
		this.buyCard(cardId);
		return cardId;
	}
	
	/// <summary>
	/// Stops early when the hand runs out, so the result may be shorter than cards.
	/// </summary>
	public ArrayList throwRandCards(int cards) {
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < cards && this.allCards.Count > 0; i++) {
			int thrown = this.throwRandCard();
			arrayList.Add(thrown);
		}
		return arrayList;
	}
	
	/// <summary>
	/// Returns -1 for an empty hand.
	/// </summary>
	public int throwRandCard() {
		int cardId = -1;
		if (this.allCards.Count > 0) {
			int index = Constants.rand.Next(this.allCards.Count);
			cardId = this.allCards[index];
			this.throwCardId(cardId);
		}
		return cardId;
	}
	
	/// <summary>
	/// Announces card cardId. An AI records the card in usedCard, the view moves to this player and
	/// system board event 18 starts with the id. Every AI check calls this last, after setting
	/// selectPoint or bufferEvent for the effect.
	/// </summary>
	public void sayUseCardName(int cardId) {
		ArrayList arrayList = new ArrayList();
		arrayList.Add(cardId);
		if (this.isAI) {
			this.usedCard.Add(cardId);
		}
		ViewPlay.imgBG.moveScreenToPoint(this.currPos);
		RootViewController.shareDelegate.playSound("usecard");
		ViewPlay.delegates.startSystemBoardEvent(18, 0, this._id, cardId, arrayList);
		this.cardEventId = cardId;
		this.mylog("sayUseCardName " + this.cardEventId);
	}
	
	/// <summary>
	/// Prepares this player's turn: the counters tick down, the flags reopen, and the view and
	/// select point move to the player.
	/// </summary>
	public void initThisRound() {
		// Read before reduceStateCount, which drops a final day to 0; leaving hospital or jail
		// this round grants a direction choice.
		bool leavesHospital = this.inHospitalDays() == 1;
		bool leavesJail = this.inJailDays() == 1;
		this.usedCard.Clear();
		this.reduceStateCount();
		ViewPlay.imgBG.moveImageView(this.imgChar, this.currPos, 0f);
		ViewPlay.imgBG.selectPoint.x = this.currPos.x;
		ViewPlay.imgBG.selectPoint.y = this.currPos.y;
		this.go_state = DO_STATE_ID._DO_STAND;
		this.enableUseCard = true;
		this.enableBuyLotto = true;
		this.enableUseSkill = true;
		this.enableBuyStock = true;
		this.enableSelectDir = this.enableSelectDir || leavesHospital || leavesJail;
		this.cardEventId = -1;
		if (this.creditDeadline > 0) {
			// The loan countdown stops at zero.
			this.creditDeadline--;
		}
	}
	
	/// <summary>
	/// On the first day of the month, grants any missing monthly cards once per round and shows
	/// them; returns true only if a card was given.
	/// </summary>
	public bool checkIsGetCard() {
		if (this.thisRoundChecked >= 2) {
			return false;
		}
		if (RootViewController.shareDelegate.gamedata.isToday1stDayOfMonth()) {
			// Set to 2 before anything else, so another call this round, or a call to
			// checkIsGetNPC, returns at once.
			this.thisRoundChecked = 2;
			List<int> monthlyCards = new List<int>();
			// Sale modes 11 to 15 add extra monthly cards for certain characters.
			switch (MySettings.APP_SALE_MODE) {
				case (SALE_MODE)11:
				case (SALE_MODE)12:
				case (SALE_MODE)13:
				case (SALE_MODE)14:
				case (SALE_MODE)15:
					switch ((CHAR_ID)this._id) {
						case CHAR_ID._CHAR_LISHIAUYAU_:
						case CHAR_ID._CHAR_LINNER_:
						case CHAR_ID._CHAR_LINYUERU_:
							monthlyCards.Add(26);
							monthlyCards.Add(23);
							monthlyCards.Add(25);
							break;
						case CHAR_ID._CHAR_JEREMYLIN_:
							monthlyCards.Add(33);
							monthlyCards.Add(24);
							monthlyCards.Add(25);
							break;
						case CHAR_ID._CHAR_ANU_:
						case CHAR_ID._CHAR_PU_CHANG_JIN_:
						case CHAR_ID._CHAR_LIAN_LIAN_:
							monthlyCards.Add(24);
							monthlyCards.Add(25);
							break;
						case CHAR_ID._CHAR_JIANG_NAN_:
						case CHAR_ID._CHAR_FENG_TIAN_LING_:
						case CHAR_ID._CHAR_HU_YUE_:
						case CHAR_ID._CHAR_JI_TING_:
						case CHAR_ID._CHAR_JIA_LAN_TO_:
							monthlyCards.Add(26);
							monthlyCards.Add(23);
							monthlyCards.Add(24);
							monthlyCards.Add(25);
							break;
						case CHAR_ID._CHAR_RUNG_SHUANG_:
							monthlyCards.Add(25);
							break;
					}
					break;
			}
			int monthlyCard = Constants.CHAR_MONTHLY_CARD_[this._id][0];
			if (monthlyCard != -1) {
				monthlyCards.Add(monthlyCard);
			}
			int newYearCard = Constants.CHAR_NY_MONTHLY_CARD_[this._id][0];
			if (newYearCard != -1 && GameData.char_suit_id(this._id) == 2) {
				monthlyCards.Add(newYearCard);
			}
			ArrayList arrayList = new ArrayList();
			foreach (int cardId in monthlyCards) {
				// Cards already in the hand are skipped, so a second copy is never granted.
				if (!this.allCards.Contains(cardId)) {
					this.buyCard(cardId);
					arrayList.Add(cardId);
				}
			}
			if (arrayList.Count > 0) {
				ViewPlay.delegates.startSystemBoardEvent(10, 66, this._id, arrayList);
			}
			return arrayList.Count > 0;
		}
		return false;
	}
	
	/// <summary>
	/// On a day listed in the running event's GenerateDay list for this level, picks a random NPC
	/// from its Gods list and applies it; returns true when the day matched.
	/// </summary>
	public bool checkIsGetNPC() {
		if (this.thisRoundChecked >= 1) {
			return false;
		}
		if (Activity.stick_event_id() == null) {
			return false;
		}
		this.mylog("checkIsGetNPC == #1");
		// The settings come from Activity.gameActivityList under "EVENT-<id>", then "MAP-<level
		// number>".
		Hashtable mapSetting = (Hashtable)((Hashtable)Activity.gameActivityList["EVENT-" + Activity.stick_event_id()])["MAP-" + (int)RootViewController.shareDelegate.gamedata.level];
		List<int> generateDays = PlayerPrefsJ.ConvertIntArray((ArrayList)mapSetting["GenerateDay"]);
		if (generateDays.Count == 0) {
			return false;
		}
		List<int> list = PlayerPrefsJ.ConvertIntArray((ArrayList)mapSetting["Gods"]);
		if (list.Count == 0) {
			return false;
		}
		int day = RootViewController.shareDelegate.gamedata.getNowDate().Day;
		if (generateDays.Contains(day)) {
			// Marks the round so this check runs at most once per round.
			this.thisRoundChecked = 1;
			int npcId = list[Constants.rand.Next() % list.Count];
			NPC nPC = NPC.newNPC(npcId);
			// If this player already holds one of the listed gods, the new one needs a choice. The
			// AI decides with AI_decideGetNPC, and a human gets an OK/No dialog whose buttons call
			// work or refuseWork on the NPC. In any other case the NPC works at once.
			switch ((POSSESSION_ID)this.stickState()) {
				case POSSESSION_ID.pGOD_RICH_S:
				case POSSESSION_ID.pGOD_RICH_L:
				case POSSESSION_ID.pGOD_LUCK_S:
				case POSSESSION_ID.pGOD_LUCK_L:
				case POSSESSION_ID.pGOD_ANGLE_S:
				case POSSESSION_ID.pGOD_LAND_S:
					if (this.isAI) {
						if (this.AI_decideGetNPC(npcId)) {
							nPC.work();
						} else {
							nPC.refuseWork();
						}
					} else {
						List<Hashtable> buttons = new List<Hashtable>();
						buttons.Add(Game.hashWithObjects(new object[]{"event_btn_ok", "image", "activity_collection", "folder", "arc_tl", "anchor", "arc_l,arc_b", "point", "work", "sel", nPC, "target" }));
						buttons.Add(Game.hashWithObjects(new object[]{"event_btn_no", "image", "activity_collection", "folder", "arc_tr", "anchor", "arc_r,arc_b", "point", "refuseWork", "sel", nPC, "target" }));
						List<Hashtable> subviews = new List<Hashtable>();
						subviews.Add(Game.hashWithObjects(new object[]{"event_newyear_title_god", "image", "activity_collection", "folder" }));
						subviews.Add(Game.hashWithObjects(new object[]{"npc_" + npcId + "@2x", "image", ViewBase.loadAtlas("map_npc_Atlas"), "atlas", "arc_bc", "anchor", "arc_c,arc_b-60", "point" }));
						Hashtable board = Game.hashWithObjects(new object[]{"event_newyear_2", "board", "activity_collection", "folder", subviews, "subview" });
						SystemMsgView.create(null, new string[]{"event_btn_ok", "event_btn_no" }, null, buttons, board, false);
					}
					break;
				default:
					nPC.work();
					break;
			}
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Zeros all 27 counters and empties stateVec without running any expiry action.
	/// </summary>
	public void clearAllStateCount() {
		for (int i = 0; i < 27; i++) {
			this.stateCount[i] = 0;
		}
		if (this.stateVec != null) {
			this.stateVec.Clear();
		}
	}
	
	/// <summary>
	/// Sets counter type to counts and applies the counter's immediate effect on dice or steps.
	/// </summary>
	public void setStateCount(int type, int counts) {
		this.mylog(string.Concat(new object[]{"setStateCount:", type, " count:", counts, " oldcount:", this.stateCount[type] }));
		switch ((POSSESSION_ID)type) {
			case POSSESSION_ID.pCAR:
				this.diceNum = 3;
				break;
			case POSSESSION_ID.pMOTO:
				// The moto clamp keeps 3 dice when the count is already 3 and raises lower values
				// to 2.
				this.diceNum = Mathf.Clamp(this.diceNum, 2, 3);
				break;
			case POSSESSION_ID.pONESTEP:
				this.step = 1;
				break;
			case POSSESSION_ID.pSTOP:
				this.step = 0;
				break;
		}
		this.stateCount[type] = counts;
		// Only the first activation reloads the sprites; setting an active counter again just
		// overwrites its count. Types 14, 15, 16 and 26 are the slots read by isDreaming,
		// isDriveCar, isDriveMoto and isSleeping.
		if (!this.stateVec.Contains(type)) {
			this.stateVec.Add(type);
			if (type == 15 || type == 16 || type == 14 || type == 26) {
				this.loadDiceAnimation();
				this.loadWalkAnimation();
				this.updateStandImage();
			}
		}
	}
	
	/// <summary>
	/// For the four sprite-changing counters, removal reloads the dice and walk clips; the standing
	/// frame is left to the caller.
	/// </summary>
	public void zeroStateCount(int type) {
		if (type == 15 || type == 16 || type == 14 || type == 26) {
			if (this.stateVec.Contains(type)) {
				this.stateCount[type] = 0;
				this.stateVec.Remove(type);
				this.loadDiceAnimation();
				this.loadWalkAnimation();
			}
		}
		// Every type is cleared here, including types that are not in stateVec.
		this.stateCount[type] = 0;
		this.stateVec.Remove(type);
	}
	
	/// <summary>
	/// Lowers each running counter by one and handles those that reach zero, then recomputes
	/// diceNum and step from the counters still running.
	/// </summary>
	public void reduceStateCount() {
		bool imageChanged = false;
		for (int i = 0; i < this.stateVec.Count; i++) {
			int state = this.stateVec[i];
			this.stateCount[state]--;
			if (this.stateCount[state] > 0) {
				continue;
			}
			// A counter at or below zero is removed, and stepping back keeps the next entry from
			// being skipped.
			this.stateCount[state] = 0;
			if (this.stateVec.Contains(state)) {
				this.stateVec.Remove(state);
				i--;
			}
			// Expiry actions: god slots release the NPC badge, the hospital, jail and kidnap slots
			// bring the sprite back, step overrides reset to -1, and pose slots mark the sprite
			// for reload.
			switch ((POSSESSION_ID)state) {
				case POSSESSION_ID.pGOD_RICH_S:
				case POSSESSION_ID.pGOD_RICH_L:
				case POSSESSION_ID.pGOD_LUCK_S:
				case POSSESSION_ID.pGOD_LUCK_L:
				case POSSESSION_ID.pGOD_POOR_S:
				case POSSESSION_ID.pGOD_POOR_L:
				case POSSESSION_ID.pGOD_UNLUCK_S:
				case POSSESSION_ID.pGOD_UNLUCK_L:
				case POSSESSION_ID.pGOD_ANGLE_S:
				case POSSESSION_ID.pGOD_DEVIEL_S:
				case POSSESSION_ID.pGOD_LAND_S:
					this.releaseNPCAnimation();
					break;
				case POSSESSION_ID.pSICK:
					this.outHospital();
					break;
				case POSSESSION_ID.pJAIL:
					this.outJail();
					break;
				case POSSESSION_ID.pKIDNAP:
					this.outSpace();
					break;
				case POSSESSION_ID.pONESTEP:
					this.step = -1;
					break;
				case POSSESSION_ID.pSTOP:
					this.step = -1;
					break;
				case POSSESSION_ID.pDREAM:
				case POSSESSION_ID.pCAR:
				case POSSESSION_ID.pMOTO:
				case POSSESSION_ID.pSLEEP:
					imageChanged = true;
					break;
				// The partner link is mutual, so both sides are cleared; the partner's friend
				// counter is zeroed here rather than waiting for its own countdown.
				case POSSESSION_ID.pFRIEND:
					ViewPlay.delegates.getIdChar(this.friendWithId).zeroStateCount(state);
					ViewPlay.delegates.getIdChar(this.friendWithId).friendWithId = -1;
					this.friendWithId = -1;
					break;
			}
		}

		// Reloads once after the loop, even if several pose counters expired together.
		if (imageChanged) {
			this.loadDiceAnimation();
			this.loadWalkAnimation();
			this.updateStandImage();
		}
		if (!this.isAwake()) {
			this.diceNum = 1;
		} else if (this.isDriveCar()) {
			this.diceNum = 3;
		} else if (this.isDriveMoto()) {
			this.diceNum = 2;
		} else {
			this.diceNum = 1;
		}
		// Keeps step at 1 while the one-step counter still runs.
		if (this.isOneStep()) {
			this.step = 1;
		}
	}
	
	/// <summary>
	/// Direction from the first map cell holding buildid to point: one cell right gives 1, one left
	/// gives 3, one below gives 2, anything else 0. A building at (10,5) with point (11,5) gives 1.
	/// </summary>
	public static int getJHDirection(int buildid, CGPoint point) {
		List<int> list = ViewPlay.imgBG.searchMapForId(buildid)[0];
		Vector2 vector = new Vector2((float)list[1], (float)list[2]);
		Vector2 vector2 = point.toVector2();
		vector = vector2 - vector;
		if (vector.x == 1f) {
			return 1;
		}
		if (vector.x == -1f) {
			return 3;
		}
		if (vector.y == 1f) {
			return 2;
		}
		return 0;
	}
	
	/// <summary>
	/// Moves the hidden sprite onto the first cell with map id 68. The point passed to
	/// getJHDirection is that same cell, so the difference is zero and the facing becomes 0.
	/// </summary>
	public void goToJail() {
		this.imgChar.gameObject.active = false;
		List<int> list = ViewPlay.imgBG.searchMapForId(68)[0];
		CGPoint jailPos = CGPoint.CGPointMake(list[1], list[2]);
		this.direction = Char.getJHDirection(68, jailPos);
		this.currPos = jailPos;
		this.updateStandImage();
		ViewPlay.imgBG.moveImageView(this.imgChar, jailPos);
	}
	
	public void goToHospital(int counts) {
		// An active stay is not lengthened.
		if (this.inHospitalDays() == 0) {
			this.setStateCount(13, counts);
		}
		this.imgChar.gameObject.active = false;
		List<int> list = ViewPlay.imgBG.searchMapForId(70)[0];
		CGPoint hospitalPos = CGPoint.CGPointMake(list[1], list[2]);
		this.direction = Char.getJHDirection(70, hospitalPos);
		this.currPos = hospitalPos;
		this.updateStandImage();
		ViewPlay.imgBG.moveImageView(this.imgChar, hospitalPos);
	}
	
	/// <summary>
	/// Shows the sprite, ends the hospital counter and spends card 31 if it is held; the facing is
	/// recomputed relative to map id 283.
	/// </summary>
	public void outHospital() {
		this.imgChar.gameObject.active = true;
		this.zeroStateCount(13);
		if (this.isInsurance()) {
			this.throwCardId(31);
		}
		int oldDirection = this.direction;
		this.direction = Char.getJHDirection(283, this.currPos);
		if (oldDirection != this.direction) {
			this.updateStandImage();
		}
	}
	
	/// <summary>
	/// Works like outHospital for the jail counter, with the facing computed relative to map id
	/// 281.
	/// </summary>
	public void outJail() {
		this.imgChar.gameObject.active = true;
		this.zeroStateCount(11);
		int oldDirection = this.direction;
		this.direction = Char.getJHDirection(281, this.currPos);
		if (oldDirection != this.direction) {
			this.updateStandImage();
		}
	}
	
	public void outSpace() {
		this.imgChar.gameObject.active = true;
		this.updateStandImage();
	}
	
	/// <summary>
	/// Marks the player DIED and strips all cards, stocks, money and tickets; a partner link is
	/// broken on both sides first.
	/// </summary>
	public void doBankRuptcy() {
		this.mylog("doBankRuptcy");
		this.char_state = CHAR_STATE_ID.DIED;
		if (this.friendWithId != -1) {
			this.zeroStateCount(20);
			ViewPlay.delegates.getIdChar(this.friendWithId).zeroStateCount(20);
			ViewPlay.delegates.getIdChar(this.friendWithId).friendWithId = -1;
			this.friendWithId = -1;
		}
		this.clearAllImage();
		this.clearAllStateCount();
		this.allCards.Clear();
		this.usedCard.Clear();
		this.ownStocks.Clear();
		// The chained assignment sets money, bank, credit, creditDeadline and cardPoint to 0.
		this.money = (this.bank = (this.credit = (this.creditDeadline = (this.cardPoint = 0))));
		this.lotteries = string.Empty;
		bool anyLottery = false;
		// If no surviving player still holds tickets, the pending draw round is cleared.
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state != CHAR_STATE_ID.DIED && player.lotteries != null && player.lotteries.Length != 0) {
				anyLottery = true;
			}
		}
		if (!anyLottery) {
			RootViewController.shareDelegate.gamedata.lotteryRound = 0;
		}
	}
	
	/// <summary>
	/// Applies card cardId to this player. For timed cards, useOnSelf false adds one round; the
	/// stop card, for example, lasts 1 round on self and 2 otherwise.
	/// </summary>
	public void card(int cardId, bool useOnSelf) {
		switch ((CARD_ID)cardId) {
			case CARD_ID._CARD_SAME_MONEY_: {
				// Averages the cash of living players and gives each one the truncated average:
				// 1000, 3000 and 5000 become 3000 each.
				double totalMoney = 0.0;
				int aliveCount = 0;
				foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
					Char player = ViewPlay.delegates.getIdChar(cid);
					if (player.char_state != CHAR_STATE_ID.DIED) {
						aliveCount++;
						totalMoney += (double)player.money;
					}
				}
				totalMoney /= (double)aliveCount;
				foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
					Char player = ViewPlay.delegates.getIdChar(cid);
					if (player.char_state != CHAR_STATE_ID.DIED) {
						player.money = (int)totalMoney;
					}
				}
				break;
			}
			case CARD_ID._CARD_BUY_LAND_: {
				// Pays the land's total worth in cash to its owner, then takes ownership.
				BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
				this.pay(buildData.getTotalWorth(), "cash", buildData.buOwner);
				buildData.changeOwner(this._id);
				break;
			}
			case CARD_ID._CARD_ASSIGN_DICE_:
			case CARD_ID._CARD_LINYERU_: {
				// Discards the card and passes bufferEvent, the chosen dice value, to
				// endSelectDiceEvent.
				this.throwCardId(cardId);
				ViewPlay.delegates.endSelectDiceEvent(this.bufferEvent);
				break;
			}
			case CARD_ID._CARD_CAR_: {
				// The counter runs 10 rounds when GameData.ownedVehicle flags this character and 5
				// otherwise.
				this.setStateCount(15, (GameData.ownedVehicle[this._id] == 1) ? 10 : 5);
				this.updateStandImage();
				break;
			}
			case CARD_ID._CARD_MOTO_: {
				this.setStateCount(16, (GameData.ownedVehicle[this._id] == 1) ? 10 : 5);
				this.updateStandImage();
				break;
			}
			case CARD_ID._CARD_DESTROY_CAR_: {
				// Sets 18 steps of the destroyed-car pose; the clips are rebuilt because the pose
				// changed.
				this.destroyCarSteps = 18;
				this.updateStandImage();
				this.loadDiceAnimation();
				this.loadWalkAnimation();
				break;
			}
			case CARD_ID._CARD_HYPING_: {
				BuildData buildData2 = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint);
				// caculateSequenceLand puts a count at the end of its list; removing it leaves
				// only lands. Only owned lands are hyped.
				ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData2.buPos, false);
				arrayList.RemoveAt(arrayList.Count - 1);
				ViewPlay.delegates.shineShouldPayLand(arrayList);
				foreach (BuildData buildData3 in arrayList) {
					if (buildData3.buOwner != -1) {
						buildData3.hyping();
					}
				}
				break;
			}
			case CARD_ID._CARD_SEAL_ROAD_: {
				BuildData buildData4 = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint);
				ArrayList arrayList2 = ViewPlay.imgBG.caculateSequenceLand(buildData4.buPos, false);
				arrayList2.RemoveAt(arrayList2.Count - 1);
				ViewPlay.delegates.shineShouldPayLand(arrayList2);
				foreach (BuildData buildData5 in arrayList2) {
					buildData5.seal();
				}
				break;
			}
			case CARD_ID._CARD_FRIEND_: {
				this.setStateCount(20, 7 + (useOnSelf ? 0 : 1));
				break;
			}
			// These cards have no direct effect here.
			case CARD_ID._CARD_DOG_:
			case CARD_ID._CARD_STICK_:
			case CARD_ID._CARD_RELEASE_: {
				break;
			}
			case CARD_ID._CARD_FILLCARD_: {
				// Fills the hand up to gamedata.cardMax.
				this.getRandCards(RootViewController.shareDelegate.gamedata.cardMax - this.allCards.Count);
				break;
			}
			case CARD_ID._CARD_TURN_: {
				this.changeDir();
				break;
			}
			case CARD_ID._CARD_STOP_: {
				this.setStateCount(18, 1 + (useOnSelf ? 0 : 1));
				break;
			}
			case CARD_ID._CARD_ONE_STEP_: {
				this.setStateCount(19, 3 + (useOnSelf ? 0 : 1));
				break;
			}
			case CARD_ID._CARD_DREAM_: {
				this.setStateCount(14, 5 + (useOnSelf ? 0 : 1));
				break;
			}
			case CARD_ID._CARD_SETUP_: {
				this.setStateCount(11, 5);
				break;
			}
			case CARD_ID._CARD_INSURANCE_: {
				this.money = Game.plusInt(this.money, 1000);
				break;
			}
			case CARD_ID._CARD_SUPERMAN_:
			case CARD_ID._CARD_JEREMY_:
			case CARD_ID._CARD_LISHIAUYAU_: {
				// Moves to selectPoint. The facing is computed before currPos changes, so
				// checkDirectAt compares against the old cell.
				this.direction = this.checkDirectAt(ViewPlay.imgBG.selectPoint);
				this.currPos.x = ViewPlay.imgBG.selectPoint.x;
				this.currPos.y = ViewPlay.imgBG.selectPoint.y;
				this.updateStandImage();
				break;
			}
			case CARD_ID._CARD_PAYFEE_: {
				RootViewController.shareDelegate.playSound("pay");
				// Pays delegates.payMoney to the current player and shows the total paid.
				this.pay(ViewPlay.delegates.payMoney, ViewPlay.delegates.getCurrChar()._id);
				ArrayList myarr = Game.arrayWithObjects(new object[]{Game.numberCommaFormat(ViewPlay.delegates.totalPayMoney) });
				ViewPlay.delegates.startSystemBoardEvent(10, 50, this._id, myarr);
				break;
			}
			// On the victim (useOnSelf true), a random card is discarded and its id stored in the
			// current player's bufferEvent; on the other side, the card in this player's
			// bufferEvent is added.
			case CARD_ID._CARD_THIEF_: {
				if (useOnSelf) {
					int cardid = this.throwRandCard();
					ViewPlay.delegates.getCurrChar().bufferEvent = cardid;
				} else {
					this.buyCard(this.bufferEvent);
				}
				break;
			}
			// The victim discards the card named by the current player's bufferEvent; the other
			// side adds the card in its own bufferEvent.
			case CARD_ID._CARD_T_ROB_CARD_: {
				if (useOnSelf) {
					this.throwCardId(ViewPlay.delegates.getCurrChar().bufferEvent);
				} else {
					this.buyCard(this.bufferEvent);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Replaces direction with the result of onlyCheckDirectAt at the current cell.
	/// </summary>
	public void updateMyDirection() {
		int newDirection = this.onlyCheckDirectAt(this.currPos, this.direction, true);
		bool changed = newDirection != this.direction;
		if (changed) {
			this.direction = newDirection;
		}
	}
	
	public void updateDirectRelate() {
	}
	
	/// <summary>
	/// Turns around when the reverse road exists; otherwise it turns one step (+1) when two other
	/// exits remain, or takes the only other exit. Facing 1 with exits {0,1,3} becomes 3.
	/// </summary>
	public void changeDir() {
		List<int> roadDirections = ViewPlay.delegates.getRoadDirections(this.currPos.toVector2());
		roadDirections.Remove(this.direction);
		int oldDirection = this.direction;
		int backDirection = (this.direction + 2) % 4;
		if (roadDirections.Contains(backDirection)) {
			this.direction = backDirection;
		} else if (roadDirections.Count == 2) {
			this.direction = (this.direction + 1) % 4;
		} else if (roadDirections.Count == 1) {
			this.direction = roadDirections[roadDirections.Count - 1];
		}
		if (oldDirection != this.direction) {
			this.updateStandImage();
		}
		this.updateDirectRelate();
	}
	
	/// <summary>
	/// Decides the facing after arriving at point with facing nowdir; isPositive false means
	/// walking backward, which flips which neighbour counts as ahead.
	/// </summary>
	public int onlyCheckDirectAt(CGPoint point, int nowdir, bool isPositive) {
		int offset = 0;
		List<int> roadDirections = ViewPlay.delegates.getRoadDirections(point.toVector2());
		bool vertical = false;
		bool horizontal = false;
		switch ((DIR_ID)nowdir) {
			case DIR_ID.DIR_UP:
			case DIR_ID.DIR_DOWN:
				vertical = true;
				break;
			case DIR_ID.DIR_RIGHT:
			case DIR_ID.DIR_LEFT:
				horizontal = true;
				break;
		}
		// Works on a copy of the exits without the reverse direction.
		List<int> list = new List<int>(roadDirections);
		int backDirection = (nowdir + 2) % 4;
		if (list.Contains(backDirection)) {
			list.Remove(backDirection);
		}
		// For vertical facings, checks the layer-3 cell ahead: direction 0 going forward checks y
		// - 1, and the other vertical cases check y + 1. A zero ahead with exactly one other exit
		// takes that exit and with none reverses; other cases go to the picture-road check.
		if (vertical) {
			if (isPositive && nowdir == 0) {
				offset = -1;
			} else if (!isPositive && nowdir == 2) {
				offset = -1;
			} else {
				offset = 1;
			}
			if (ViewPlay.imgBG.map(3, (int)point.x, (int)point.y + offset) == 0) {
				if (list.Count >= 2) {
					vertical = false;
				} else if (list.Count == 1) {
					nowdir = list[list.Count - 1];
				} else {
					nowdir += 2;
				}
			} else {
				vertical = false;
			}
		}
		// The horizontal counterpart, using x offsets.
		if (horizontal) {
			if (isPositive && nowdir == 1) {
				offset = 1;
			} else if (!isPositive && nowdir == 3) {
				offset = 1;
			} else {
				offset = -1;
			}
			if (ViewPlay.imgBG.map(3, (int)point.x + offset, (int)point.y) == 0) {
				if (list.Count == 2) {
					horizontal = false;
				} else if (list.Count == 1) {
					nowdir = list[list.Count - 1];
				} else {
					nowdir += 2;
				}
			} else {
				horizontal = false;
			}
		}
		// If the picture-road exits include the current facing, it is kept. Otherwise, with the
		// reverse removed, two exits turn by dirclockwise, one exit is taken and none reverses.
		if (!vertical && !horizontal) {
			List<int> picDirections = ViewPlay.delegates.getPicRoadDirections(point.toVector2());
			if (!picDirections.Contains(nowdir)) {
				picDirections.Remove(backDirection);
				switch (picDirections.Count) {
					case 2:
						if (this.dirclockwise) {
							nowdir++;
						} else {
							nowdir += 3;
						}
						break;
					case 1:
						nowdir = picDirections[picDirections.Count - 1];
						break;
					default:
						nowdir += 2;
						break;
				}
			}
		}
		// The additions can exceed 3, so the result is wrapped: 3 + 3 = 6 becomes 2.
		return nowdir % 4;
	}
	
	/// <summary>
	/// Gives the facing at point from its layer-3 value minus 541, adding 2 when the player is not
	/// facing its own cell's layer-3 direction, then refines it with onlyCheckDirectAt. With a
	/// current cell of 542 (direction 1) and the player facing 3, a target value of 541 gives 0 + 2
	/// = 2.
	/// </summary>
	public int checkDirectAt(CGPoint point, bool isPositive) {
		int startDirection = ViewPlay.imgBG.map(3, (int)this.currPos.x, (int)this.currPos.y) - 541;
		bool sameAsStart = startDirection == this.direction;
		int mapDirection;
		if (sameAsStart) {
			mapDirection = ViewPlay.imgBG.map(3, (int)point.x, (int)point.y) - 541;
		} else {
			mapDirection = ViewPlay.imgBG.map(3, (int)point.x, (int)point.y) - 541 + 2;
		}
		int nowdir = mapDirection % 4;
		return this.onlyCheckDirectAt(point, nowdir, isPositive);
	}
	
	public int checkDirectAt(CGPoint point) {
		return this.checkDirectAt(point, true);
	}
	
	/// <summary>
	/// Simulates checkSteps moves and returns one [x, y, facing used to arrive, layer-0 map id]
	/// entry per cell. Going forward from (5,5) with facing 1, the first entry is [6, 5, 1, id];
	/// isPositive false moves the opposite way on each axis.
	/// </summary>
	public List<List<int>> checkForNextStep(int checkSteps, bool isPositive) {
		List<List<int>> list = new List<List<int>>();
		int x = (int)this.currPos.x;
		int y = (int)this.currPos.y;
		int dir;
		// A single forward step uses the current facing as it is; longer or backward runs start
		// from checkDirectAt.
		if (isPositive && checkSteps == 1) {
			dir = this.direction;
		} else {
			dir = this.checkDirectAt(CGPoint.CGPointMake(x, y), isPositive);
		}
		for (int i = 0; i < checkSteps; i++) {
			switch ((DIR_ID)dir) {
				case DIR_ID.DIR_UP:
					y += (isPositive ? -1 : 1);
					break;
				case DIR_ID.DIR_RIGHT:
					x += (isPositive ? 1 : -1);
					break;
				case DIR_ID.DIR_DOWN:
					y += (isPositive ? 1 : -1);
					break;
				case DIR_ID.DIR_LEFT:
					x += (isPositive ? -1 : 1);
					break;
			}
			List<int> item = new List<int>();
			item.Add(x);
			item.Add(y);
			item.Add(dir);
			item.Add(ViewPlay.imgBG.map(0, x, y));
			list.Add(item);
			dir = this.onlyCheckDirectAt(CGPoint.CGPointMake(x, y), dir, isPositive);
		}
		return list;
	}
	
	/// <summary>
	/// Places the NPC badge above the character at half the sprite height. When a bomb is shown,
	/// the bomb height is added and half the badge height subtracted: heights 40, 30 and 20 give 20
	/// + 30 - 10 = 40.
	/// </summary>
	public void updateStickPosition() {
		if (this.imgChar == null) {
			return;
		}
		float height = this.imgChar.height / 2f;
		if (this.imgBomb != null) {
			this.imgBomb.updateBombPoint();
			height += this.imgBomb.height;
			if (this.imgNPC != null) {
				height -= this.imgNPC.height * 0.5f;
			}
		}
		if (this.imgNPC != null) {
			this.imgNPC.transform.localPosition = v3(0f, height, -0.0002f);
		}
	}
	
	public void clearFlower() {
		if (this.imgFlower != null) {
			ViewPlay.imgBG.imgBG.removeChild(this.imgFlower);
		}
		this.imgFlower = null;
	}
	
	/// <summary>
	/// Also clears withBomb, so the bomb is gone from the state as well as from the screen.
	/// </summary>
	public void clearBombImage() {
		this.withBomb = false;
		if (this.imgBomb != null) {
			UnityEngine.Object.Destroy(this.imgBomb.gameObject);
		}
		this.imgBomb = null;
		this.updateStickPosition();
	}
	
	public void clearNPCImage() {
		if (this.imgNPC != null) {
			UnityEngine.Object.Destroy(this.imgNPC.gameObject);
		}
		this.imgNPC = null;
	}
	
	/// <summary>
	/// Uses badge frame "npc_&lt;810 + slot&gt;_s", so slot 3 gives "npc_813_s"; the badge is
	/// parented to imgChar so it follows the character.
	/// </summary>
	public void stickNPC() {
		this.imgNPC = ViewBase.createExSprite("npc_" + (810 + this.stickState()) + "_s", "npc", ViewBase.loadAtlas("map_npc_Atlas"), (exPlane.Anchor)4);
		this.imgNPC.transform.parent = this.imgChar.transform;
		this.updateStickPosition();
	}
	
	public void stickBomb() {
		this.withBomb = true;
		this.imgBomb = Bomb.create(this._id);
	}
	
	/// <summary>
	/// Floats the bomb 40 units up over 1.2 seconds; clearBombImage then runs by name through
	/// Invoke.
	/// </summary>
	public void releaseBombAnimation() {
		if (this.imgBomb == null) {
			return;
		}
		iTween.MoveTo(this.imgBomb.gameObject, iTween.Hash(new object[]{"y", this.imgBomb.transform.position.y + 40f, "time", 1.2f }));
		base.Invoke("clearBombImage", 1.2f);
	}
	
	/// <summary>
	/// Floats and fades the badge over 1.2 seconds, removes it afterward, and has the play view
	/// check for a new NPC.
	/// </summary>
	public void releaseNPCAnimation() {
		if (this.imgNPC == null) {
			return;
		}
		iTween.MoveTo(this.imgNPC.gameObject, iTween.Hash(new object[]{"y", this.imgNPC.transform.position.y + 40f, "time", 1.2f }));
		base.StartCoroutine(ViewPlay.delegates.fade(this.imgNPC, 1.2f, 0.1f, 1, UnityEngine.WrapMode.Once));
		base.Invoke("clearNPCImage", 1.2f);
		ViewPlay.delegates.checkForNewNPC();
	}
	
	/// <summary>
	/// Ends every held NPC counter in slots 0 to 10 at once, without expiry actions.
	/// </summary>
	public void releaseNPC() {
		for (int i = 0; i <= 10; i++) {
			if (this.stateCount[i] > 0) {
				this.stateVec.Remove(i);
				this.stateCount[i] = 0;
			}
		}

	}
	
	/// <summary>
	/// Returns the days left on the first active slot among 0 to 10, or -1 when none is active.
	/// </summary>
	public int stickDays() {
		for (int i = 0; i <= 10; i++) {
			if (this.stateCount[i] > 0) {
				return this.stateCount[i];
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the index of the first active slot among 0 to 10, or -1; callers compare it with
	/// POSSESSION_ID values.
	/// </summary>
	public int stickState() {
		for (int i = 0; i <= 10; i++) {
			if (this.stateCount[i] > 0) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// True when the player is alive and not held by the hospital, jail, hotel, disappear or travel
	/// counters.
	/// </summary>
	public bool OnStreet() {
		return this.char_state != CHAR_STATE_ID.DIED && this.inHospitalDays() == 0 && this.inJailDays() == 0 && this.inHotelDays() == 0 && this.inDisapperDays() == 0 && this.inTravel() == 0;
	}
	
	/// <summary>
	/// Same as OnStreet, and also requires that the player is not asleep.
	/// </summary>
	public bool OnStreetWalking() {
		return this.char_state != CHAR_STATE_ID.DIED && this.inHospitalDays() == 0 && this.inJailDays() == 0 && this.inHotelDays() == 0 && this.inDisapperDays() == 0 && this.inTravel() == 0 && this.inSleepingDays() == 0;
	}
	
	/// <summary>
	/// Slots read by these queries: travel 22, jail 11, hotel 21, hospital 13, disappear 12, dream
	/// 14, sleep 26, fee-free 23, one step 19, stop 18, car 15, moto 16, bank block 25, bank 24.
	/// </summary>
	public int inTravel() {
		return this.stateCount[22];
	}
	
	public int inJailDays() {
		return this.stateCount[11];
	}
	
	public int inHotelDays() {
		return this.stateCount[21];
	}
	
	public int inHospitalDays() {
		return this.stateCount[13];
	}
	
	public int inDisapperDays() {
		return this.stateCount[12];
	}
	
	public int inDreamingDays() {
		return this.stateCount[14];
	}
	
	public int inSleepingDays() {
		return this.stateCount[26];
	}
	
	public bool isDreaming() {
		return this.stateCount[14] > 0;
	}
	
	public bool isSleeping() {
		return this.stateCount[26] > 0;
	}
	
	public bool isAwake() {
		return !this.isSleeping() && !this.isDreaming();
	}
	
	public bool isFeeFree() {
		return this.stateCount[23] > 0;
	}
	
	public bool isOneStep() {
		return this.stateCount[19] > 0;
	}
	
	public bool isUnableMove() {
		return this.stateCount[18] > 0;
	}
	
	public bool isDriveCar() {
		return this.stateCount[15] > 0;
	}
	
	public bool isDriveMoto() {
		return this.stateCount[16] > 0;
	}
	
	public bool isBankBlock() {
		return this.stateCount[25] > 0;
	}
	
	/// <summary>
	/// Unlike the other queries, counter 24 means open only when it is zero.
	/// </summary>
	public bool isBankOpen() {
		return this.stateCount[24] == 0;
	}
	
	/// <summary>
	/// These queries check the hand for specific card ids: 31, 42, 40, 41 and 12, then 21 and 22.
	/// </summary>
	public bool isInsurance() {
		return this.allCards.IndexOf(31) != -1;
	}
	
	public bool hasGuiltFree() {
		return this.allCards.IndexOf(42) != -1;
	}
	
	public bool hasRevenge() {
		return this.allCards.IndexOf(40) != -1;
	}
	
	public bool hasImpute() {
		return this.allCards.IndexOf(41) != -1;
	}
	
	public bool hasFreeCard() {
		return this.allCards.IndexOf(12) != -1;
	}
	
	public bool hasCar() {
		return this.allCards.Contains(21);
	}
	
	public bool hasMoto() {
		return this.allCards.Contains(22);
	}
	
	/// <summary>
	/// At most three tickets per round.
	/// </summary>
	public bool isAbleToBuyLotto() {
		return this.buyLottoCount < 3;
	}
	
	public bool isAbleUseCard() {
		return this.enableUseCard;
	}
	
	public void closeBuyLotto() {
		this.enableBuyLotto = false;
	}
	
	public void closeBuyStock() {
		this.enableBuyStock = false;
	}
	
	/// <summary>
	/// Mirrors the flag to MainInfoView.
	/// </summary>
	public void closeUseCard() {
		this.enableUseCard = false;
		MainInfoView.delegates().enableCard = this.enableUseCard;
	}
	
	/// <summary>
	/// A car subtracts 0.05 and a moto 0.025 from walkSpeed, so 0.2 becomes 0.15 or 0.175.
	/// </summary>
	public float mySpeed() {
		if (this.isDriveCar()) {
			return RootViewController.shareDelegate.gamedata.walkSpeed - 0.05f;
		}
		if (this.isDriveMoto()) {
			return RootViewController.shareDelegate.gamedata.walkSpeed - 0.025f;
		}
		return RootViewController.shareDelegate.gamedata.walkSpeed;
	}
	
	/// <summary>
	/// Compares two records key by key in order, ascending where ascendings is true and descending
	/// otherwise, and returns the first nonzero result; a key whose value in x is null is skipped.
	/// Values are compared as floats when x's value is a float, otherwise as ints.
	/// </summary>
	private static int ComparebyKeys(Dictionary<string, object> x, Dictionary<string, object> y, string[] keys, bool[] ascendings) {
		int result = 0;
		for (int i = 0; i < keys.Length && i < ascendings.Length; i++) {
			bool ascending = ascendings[i];
			string key = keys[i];
			if (x[key] == null) {
				continue;
			}
			if (ascending) {
				if (x[key].GetType() == typeof(float)) {
					result = ((float)x[key]).CompareTo((float)y[key]);
				} else {
					result = ((int)x[key]).CompareTo((int)y[key]);
				}
			} else if (x[key].GetType() == typeof(float)) {
				result = ((float)y[key]).CompareTo((float)x[key]);
			} else {
				result = ((int)y[key]).CompareTo((int)x[key]);
			}
			if (result != 0) {
				return result;
			}
		}

		return result;
	}
	
	/// <summary>
	/// Sorts ascending by distance.
	/// </summary>
	private static int CompareStep(Dictionary<string, object> x, Dictionary<string, object> y) {
		return ((int)x[Char.STEP]).CompareTo((int)y[Char.STEP]);
	}
	
	/// <summary>
	/// Most fee first, then most lands.
	/// </summary>
	private static int CompareLandsFee(Dictionary<string, int> x, Dictionary<string, int> y) {
		if (y[Char.FEE].CompareTo(x[Char.FEE]) == 0) {
			return y[Char.LANDS].CompareTo(x[Char.LANDS]);
		}
		return y[Char.FEE].CompareTo(x[Char.FEE]);
	}
	
	/// <summary>
	/// Highest ownership rate first, then most buildable lands.
	/// </summary>
	private static int CompareStreetOwnRate(Dictionary<string, object> x, Dictionary<string, object> y) {
		if (((float)y[Char.RATE]).CompareTo((float)x[Char.RATE]) == 0) {
			return ((int)y[Char.ABLEADD]).CompareTo((int)x[Char.ABLEADD]);
		}
		return ((float)y[Char.RATE]).CompareTo((float)x[Char.RATE]);
	}
	
	/// <summary>
	/// Tallest first, then highest worth.
	/// </summary>
	private static int CompareTallest(Dictionary<string, object> x, Dictionary<string, object> y) {
		if (((int)y[Char.FLOOR]).CompareTo(x[Char.FLOOR]) == 0) {
			return ((int)y[Char.LANDPROPERTY]).CompareTo(x[Char.LANDPROPERTY]);
		}
		return ((int)y[Char.FLOOR]).CompareTo(x[Char.FLOOR]);
	}
	
	/// <summary>
	/// Most cards first.
	/// </summary>
	private static int CompareCards(Dictionary<string, int> x, Dictionary<string, int> y) {
		return y[Char.CARDS].CompareTo(x[Char.CARDS]);
	}
	
	/// <summary>
	/// Richest first, then most lands.
	/// </summary>
	private static int CompareLandProperty(Dictionary<string, int> x, Dictionary<string, int> y) {
		if (y[Char.PROPERTY].CompareTo(x[Char.PROPERTY]) == 0) {
			return y[Char.OWNLAND].CompareTo(x[Char.OWNLAND]);
		}
		return y[Char.PROPERTY].CompareTo(x[Char.PROPERTY]);
	}
	
	/// <summary>
	/// Most cash first.
	/// </summary>
	private static int CompareCash(Dictionary<string, int> x, Dictionary<string, int> y) {
		return y[Char.MONEY].CompareTo(x[Char.MONEY]);
	}
	
	/// <summary>
	/// Most lands first.
	/// </summary>
	private static int CompareOwnland(Dictionary<string, int> x, Dictionary<string, int> y) {
		return y[Char.OWNLAND].CompareTo(x[Char.OWNLAND]);
	}
	
	/// <summary>
	/// Highest fee first.
	/// </summary>
	private static int CompareFee(Dictionary<string, int> x, Dictionary<string, int> y) {
		return y[Char.FEE].CompareTo(x[Char.FEE]);
	}
	
	/// <summary>
	/// Highest fee first, for records holding a BuildData.
	/// </summary>
	private static int CompareBuildFee(Dictionary<string, object> x, Dictionary<string, object> y) {
		return ((int)y[Char.FEE]).CompareTo(x[Char.FEE]);
	}
	
	/// <summary>
	/// Highest net worth first.
	/// </summary>
	private static int ComparerProperty(Dictionary<string, int> x, Dictionary<string, int> y) {
		return y[Char.PROPERTY].CompareTo(x[Char.PROPERTY]);
	}
	
	/// <summary>
	/// Higher building type first, then the nearest step.
	/// </summary>
	private static int CompareBuildtypeStep(Dictionary<string, object> x, Dictionary<string, object> y) {
		if (((int)y[Char.BUILDTYPE]).CompareTo(x[Char.BUILDTYPE]) == 0) {
			return ((int)x[Char.STEP]).CompareTo(y[Char.STEP]);
		}
		return ((int)y[Char.BUILDTYPE]).CompareTo(x[Char.BUILDTYPE]);
	}
	
	/// <summary>
	/// Highest fee first, then the nearest step.
	/// </summary>
	private static int CompareFeeStep(Dictionary<string, object> x, Dictionary<string, object> y) {
		if (((int)y[Char.FEE]).CompareTo(x[Char.FEE]) == 0) {
			return ((int)x[Char.STEP]).CompareTo(y[Char.STEP]);
		}
		return ((int)y[Char.FEE]).CompareTo(x[Char.FEE]);
	}
	
	/// <summary>
	/// Highest price first, then tallest.
	/// </summary>
	private static int ComparePriceFloor(Dictionary<string, object> x, Dictionary<string, object> y) {
		if (((int)y[Char.LANDPRICE]).CompareTo(x[Char.LANDPRICE]) == 0) {
			return ((int)y[Char.FLOOR]).CompareTo(x[Char.FLOOR]);
		}
		return ((int)y[Char.LANDPRICE]).CompareTo(x[Char.LANDPRICE]);
	}
	
	/// <summary>
	/// Least damage to this player first, then most damage to the rival.
	/// </summary>
	private static int CompareBoomDamage(Dictionary<string, object> x, Dictionary<string, object> y) {
		if (((int)x[Char.LANDPROPERTY]).CompareTo(y[Char.LANDPROPERTY]) == 0) {
			return ((int)y[Char.ENEMYLANDPROPERTY]).CompareTo(x[Char.ENEMYLANDPROPERTY]);
		}
		return ((int)x[Char.LANDPROPERTY]).CompareTo(y[Char.LANDPROPERTY]);
	}
	
	/// <summary>
	/// Largest cost basis first.
	/// </summary>
	private static int CompareStockCost(Dictionary<string, object> x, Dictionary<string, object> y) {
		return ((float)y[Char.STOCKCOST]).CompareTo(x[Char.STOCKCOST]);
	}
	
	/// <summary>
	/// Sorts descending by PROPERTY.
	/// </summary>
	private static int CompareStockBuy(Dictionary<string, int> x, Dictionary<string, int> y) {
		return int.Parse(string.Empty + y[Char.PROPERTY]).CompareTo(x[Char.PROPERTY]);
	}
	
	/// <summary>
	/// new bool[3] is all false, so all three keys sort descending: most own lands, then fee, then
	/// floor.
	/// </summary>
	private static int CompareLandsFeeFloor(Dictionary<string, object> x, Dictionary<string, object> y) {
		return Char.ComparebyKeys(x, y, new string[]{Char.MYLANDS, Char.FEE, Char.FLOOR }, new bool[3]);
	}
	
	/// <summary>
	/// Plays the equal-cash card (id 0) when the average cash of living players is more than ten
	/// times this player's cash, or when its cash is below 3000 times the price index and under the
	/// average. An average of 20000 against own cash of 1500 meets the first rule.
	/// </summary>
	private bool checkForUse_CARD_SAME_MONEY_() {
		int cardId = 0;
		bool use = false;
		int totalMoney = 0;
		int aliveCount = 0;
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state != CHAR_STATE_ID.DIED) {
				aliveCount++;
				totalMoney += player.money;
			}
		}
		this.mylog(string.Concat(new object[]{"checkForUse_CARD_SAME_MONEY_ ", totalMoney / aliveCount, " ", this.money }));
		if (totalMoney / aliveCount > this.money * 10) {
			use = true;
		}
		if (this.money < 3000 * RootViewController.shareDelegate.gamedata.govPriceIndex && totalMoney / aliveCount > this.money) {
			use = true;
		}
		if (use) {
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 1 when standing on a land this player does not own that has two or more floors in
	/// a street with other matching lands, three or more floors, or any floor on type 1. The card
	/// is not played if cash is below the land's total worth.
	/// </summary>
	private bool checkForUse_CARD_BUY_LAND_() {
		int cardId = 1;
		bool use = false;
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData == null) {
			return false;
		}
		if (buildData.buOwner != this._id && buildData.buFloor >= 2 && ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, true).Count > 1) {
			use = true;
		}
		if (buildData.buOwner != this._id && buildData.buFloor >= 3) {
			use = true;
		}
		if (buildData.buOwner != this._id && buildData.buFloor > 0 && buildData.buType == 1) {
			use = true;
		}
		if (this.money < buildData.getTotalWorth()) {
			use = false;
		}
		if (use) {
			// Sets the select point to this land before announcing, for the effect to use.
			ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
			ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays the reversing card (id 2). First it looks 12 cells behind each visible on-street rival
	/// and targets the one whose path crosses the most of this player's fees, if that path includes
	/// four or more of its lands. Otherwise it reverses itself when fewer than five rival lands lie
	/// 12 cells behind it.
	/// </summary>
	private bool checkForUse_CARD_TURN_() {
		int cardId = 2;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		List<List<int>> steps;
		bool isPositive = false;
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			if (!player.imgChar.renderer.isVisible) {
				continue;
			}
			steps = player.checkForNextStep(12, isPositive);
			int ownLands = 0;
			int maxFee = 0;
			int totalFee = 0;
			foreach (List<int> stepInfo in steps) {
				int mapId = stepInfo[stepInfo.Count - 1];
				int x = stepInfo[0];
				int y = stepInfo[1];
				// Only the four road map ids count as lands.
				switch ((MAP_ID)mapId) {
					case MAP_ID.MAP_B_ROAD_VERTICAL:
					case MAP_ID.MAP_B_ROAD_HORIZONTAL:
					case MAP_ID.MAP_T_ROAD_VERTICAL:
					case MAP_ID.MAP_T_ROAD_HORIZONTAL:
						BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
						if (buildData.buOwner == this._id) {
							ownLands++;
							int landFee = ViewPlay.imgBG.caculateLandFees(buildData.buPos);
							totalFee += landFee;
							if (maxFee < landFee) {
								maxFee = landFee;
							}
						}
						break;
				}
			}
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary.Add(Char.FEE, totalFee);
			dictionary.Add(Char.LANDS, ownLands);
			dictionary.Add(Char.PLAYERID, cid);
			list.Add(dictionary);
		}

		// Puts the best candidate first: highest total fee, then most lands.
		list.Sort(new Comparison<Dictionary<string, int>>(Char.CompareLandsFee));
		if (list.Count > 0) {
			Dictionary<string, int> dictionary2 = list[0];
			if (dictionary2[Char.LANDS] >= 4) {
				this.bufferEvent = dictionary2[Char.PLAYERID];
				this.sayUseCardName(cardId);
				return true;
			}
		}
		steps = this.checkForNextStep(12, isPositive);
		int enemyLands = 0;
		foreach (List<int> stepInfo in steps) {
			int mapId = stepInfo[stepInfo.Count - 1];
			int x = stepInfo[0];
			int y = stepInfo[1];
			switch ((MAP_ID)mapId) {
				case MAP_ID.MAP_B_ROAD_VERTICAL:
				case MAP_ID.MAP_B_ROAD_HORIZONTAL:
				case MAP_ID.MAP_T_ROAD_VERTICAL:
				case MAP_ID.MAP_T_ROAD_HORIZONTAL:
					BuildData buildData2 = ViewPlay.imgBG.getBuildData(x, y);
					if (buildData2.buOwner != this._id && buildData2.buOwner != -1) {
						enemyLands++;
					}
					break;
			}
		}
		if (enemyLands < 5) {
			this.bufferEvent = this._id;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 3 on a type-1 land: on a rival's developed building whose id is not 1, or on this
	/// player's own building with id 1.
	/// </summary>
	private bool checkForUse_CARD_CHANGE_BUILD_() {
		int cardId = 3;
		bool use = false;
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData == null) {
			return false;
		}
		if (buildData.buOwner != this._id && buildData.buType == 1 && buildData.buFloor > 0 && buildData.buBuildingId != 1) {
			use = true;
		}
		if (buildData.buOwner == this._id && buildData.buType == 1 && buildData.buFloor > 0 && buildData.buBuildingId == 1) {
			use = true;
		}
		if (use) {
			ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
			ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 4 on a rival's type-0 land with three or more floors under this player.
	/// </summary>
	private bool checkForUse_CARD_SALE_() {
		int cardId = 4;
		bool use = false;
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData != null && buildData.buOwner != -1 && buildData.buOwner != this._id && buildData.buType == 0 && buildData.buFloor >= 3) {
			use = true;
		}
		if (use) {
			ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
			ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 5 to raise a street. Candidates are visible own lands under five floors whose
	/// caculateSequenceLand list (flag true) holds at least two lands and covers two thirds or more
	/// of the street; 4 of 6 gives 0.667 and qualifies.
	/// </summary>
	private bool checkForUse_CARD_ANGLE_() {
		int cardId = 5;
		List<Dictionary<string, object>> candidates = new List<Dictionary<string, object>>();
		List<BuildData> list = ViewPlay.imgBG.searchLandsForOwner(this._id);
		foreach (BuildData buildData in list) {
			if (buildData.imgLand.renderer.isVisible) {
				ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, true);
				int streetSize = (int)arrayList[arrayList.Count - 1];
				arrayList.RemoveAt(arrayList.Count - 1);
				if (arrayList.Count >= 2 && (float)arrayList.Count / (float)streetSize >= 0.6666667f && buildData.buFloor < 5) {
					int ableToAdd = 0;
					foreach (BuildData buildData2 in arrayList) {
						if (buildData2.buFloor < 5) {
							ableToAdd++;
						}
					}
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add(Char.RATE, (float)arrayList.Count / (float)streetSize);
					dictionary.Add(Char.ABLEADD, ableToAdd);
					dictionary.Add(Char.BUILDDATA, buildData);
					candidates.Add(dictionary);
				}
			}
		}

		if (candidates.Count > 0) {
			candidates.Sort(new Comparison<Dictionary<string, object>>(Char.CompareStreetOwnRate));
			// Picks at random among the best half after sorting, at least one: 5 candidates give a
			// range of 2.
			int pickRange = candidates.Count / 2 < 1 ? 1 : candidates.Count / 2;
			BuildData target = (BuildData)candidates[Constants.rand.Next(pickRange)][Char.BUILDDATA];
			ViewPlay.imgBG.selectPoint.x = target.buPos.x;
			ViewPlay.imgBG.selectPoint.y = target.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 6 on a random visible rival building with two or more floors in a street where
	/// this player owns nothing.
	/// </summary>
	private bool checkForUse_CARD_DEVIEL() {
		int cardId = 6;
		List<BuildData> list = new List<BuildData>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state != CHAR_STATE_ID.DIED && player._id != this._id) {
				list.AddRange(ViewPlay.imgBG.searchLandsForOwner(player._id));
			}
		}
		for (int i = 0; i < list.Count; i++) {
			BuildData land = list[i];
			bool skip = false;
			if (land.buFloor < 2) {
				skip = true;
			}
			if (!skip && land.imgBuild.renderer.isVisible) {
				ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(land.buPos, false);
				arrayList.RemoveAt(arrayList.Count - 1);
				foreach (BuildData buildData in arrayList) {
					if (buildData.buOwner == this._id) {
						skip = true;
					}
				}
			} else {
				skip = true;
			}
			if (skip) {
				// Removing with i-- keeps the loop on the element that moved into slot i.
				list.RemoveAt(i--);
			}
		}
		if (list.Count > 0) {
			BuildData target = list[Constants.rand.Next(list.Count)];
			ViewPlay.imgBG.selectPoint.x = target.buPos.x;
			ViewPlay.imgBG.selectPoint.y = target.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Cards 7 and 8 target the tallest visible rival buildings, from four floors on type 0 and
	/// three on type 1; card 8 lowers each threshold by one.
	/// </summary>
	private bool checkForUse_CARD_MONSTER_(int cardId) {
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<BuildData> list2 = new List<BuildData>();
		int[] minFloors = new int[]{4, 3 };
		if (cardId == 8) {
			minFloors[0]--;
			minFloors[1]--;
		}
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state != CHAR_STATE_ID.DIED && player._id != this._id) {
				list2.AddRange(ViewPlay.imgBG.searchLandsForOwner(player._id));
			}
		}

		foreach (BuildData buildData in list2) {
			if (buildData.imgLand.renderer.isVisible) {
				if ((buildData.buType == 0 && buildData.buFloor >= minFloors[0]) || (buildData.buType == 1 && buildData.buFloor >= minFloors[1])) {
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add(Char.FLOOR, buildData.buFloor);
					dictionary.Add(Char.LANDPROPERTY, buildData.getTotalWorth());
					dictionary.Add(Char.BUILDDATA, buildData);
					list.Add(dictionary);
				}
			}
		}

		list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareTallest));
		if (list.Count > 0) {
			// Counts the leading run of equal floors in the sorted list and picks at random inside
			// it: floors 5, 5, 4 give a choice between the first two.
			int tallestCount = 0;
			int lastFloor = 0;
			foreach (Dictionary<string, object> dictionary2 in list) {
				if (lastFloor > (int)dictionary2[Char.FLOOR]) {
					break;
				}
				lastFloor = (int)dictionary2[Char.FLOOR];
				tallestCount++;
			}

			BuildData target = (BuildData)list[Constants.rand.Next(tallestCount)][Char.BUILDDATA];
			ViewPlay.imgBG.selectPoint.x = target.buPos.x;
			ViewPlay.imgBG.selectPoint.y = target.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 9 on the visible on-street rival with the most cards when that rival holds more
	/// than this player; otherwise, if this player's hand has room, on the rival with the fewest.
	/// </summary>
	private bool checkForUse_CARD_THIEF_() {
		int cardId = 9;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id || player.allCards.Count == 0) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			if (player.imgChar.renderer.isVisible) {
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(Char.CARDS, player.allCards.Count);
				dictionary.Add(Char.PLAYERID, cid);
				list.Add(dictionary);
			}
		}
		list.Sort(new Comparison<Dictionary<string, int>>(Char.CompareCards));
		if (list.Count > 0) {
			Dictionary<string, int> dictionary2 = list[0];
			this.bufferEvent = -1;
			if (dictionary2[Char.CARDS] > this.allCards.Count) {
				this.bufferEvent = dictionary2[Char.PLAYERID];
			} else if (this.allCards.Count < RootViewController.shareDelegate.gamedata.cardMax) {
				this.bufferEvent = list[list.Count - 1][Char.PLAYERID];
			}
			if (this.bufferEvent != -1) {
				this.sayUseCardName(cardId);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 10 to stop a player. The target is this player when it stands on its own
	/// upgradable land it can afford to raise, or a visible on-street rival standing on its land
	/// with a fee of 5000 or more. The last player added wins, so a rival takes priority over this
	/// player.
	/// </summary>
	private bool checkForUse_CARD_STOP_() {
		int cardId = 10;
		List<int> list = new List<int>();
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData != null && buildData.buOwner == this._id && buildData.isUpGradable()) {
			int upgradePay = buildData.getUpgradePay();
			switch ((BUILD_ID)buildData.buBuildingId) {
				case BUILD_ID.BUILD_DEVELOP:
					if (this.money >= upgradePay && buildData.buDevelopId == -1) {
						list.Add(this._id);
					}
					break;
				case BUILD_ID.BUILD_HOME:
				case BUILD_ID.BUILD_MALL:
				case BUILD_ID.BUILD_HOTEL:
					if (this.money >= upgradePay) {
						list.Add(this._id);
					}
					break;
			}
		}
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			int stick = player.stickState();
			// Players whose stick slot is 0 to 3 are passed over.
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id || stick == 2 || stick == 3 || stick == 0 || stick == 1) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			if (player.imgChar.renderer.isVisible) {
				buildData = ViewPlay.imgBG.getBuildData(player.currPos);
				if (buildData != null && buildData.buOwner == this._id && ViewPlay.imgBG.caculateLandFees(buildData.buPos) >= 5000) {
					list.Add(player._id);
				}
			}
		}
		if (list.Count > 0) {
			this.bufferEvent = list[list.Count - 1];
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 11 on the richest visible on-street rival, with ties going to more lands; stick
	/// slots 2 and 3 are passed over.
	/// </summary>
	private bool checkForUse_CARD_SETUP_() {
		int cardId = 11;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			int stick = player.stickState();
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id || stick == 2 || stick == 3) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			if (player.imgChar.renderer.isVisible) {
				List<BuildData> lands = ViewPlay.imgBG.searchLandsForOwner(player._id);
				int totalProperty = player.getTotalProperty();
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(Char.OWNLAND, lands.Count);
				dictionary.Add(Char.PROPERTY, totalProperty);
				dictionary.Add(Char.PLAYERID, cid);
				list.Add(dictionary);
			}
		}
		if (list.Count > 0) {
			list.Sort(new Comparison<Dictionary<string, int>>(Char.CompareLandProperty));
			this.bufferEvent = list[0][Char.PLAYERID];
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 17 on the rival with the most cash, only if that cash is above 5000 and the rival
	/// is visible.
	/// </summary>
	private bool checkForUse_CARD_PAYFEE_() {
		int cardId = 17;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary.Add(Char.MONEY, player.money);
			dictionary.Add(Char.PLAYERID, cid);
			list.Add(dictionary);
		}
		list.Sort(new Comparison<Dictionary<string, int>>(Char.CompareCash));
		if (list.Count > 0) {
			Char richest = ViewPlay.delegates.getIdChar(list[0][Char.PLAYERID]);
			if (richest.money > 5000 && richest.imgChar.renderer.isVisible) {
				this.bufferEvent = richest._id;
				this.sayUseCardName(cardId);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 18 on the land underfoot: a home street where this player's floors reach four and
	/// rivals' are at most three, or its own gas station, mall or hotel of three or more floors.
	/// </summary>
	private bool checkForUse_CARD_HYPING_() {
		int cardId = 18;
		bool use = false;
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData == null) {
			return false;
		}
		ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, false);
		int streetSize = (int)arrayList[arrayList.Count - 1];
		int ownLands = 0;
		int ownFloors = 0;
		int otherFloors = 0;
		arrayList.RemoveAt(arrayList.Count - 1);
		switch ((BUILD_ID)buildData.buBuildingId) {
			case BUILD_ID.BUILD_HOME:
				foreach (BuildData buildData2 in arrayList) {
					if (buildData2.buOwner == this._id) {
						ownFloors += buildData2.buFloor;
						ownLands++;
					} else {
						otherFloors += buildData2.buFloor;
					}
				}

				if (ownLands / streetSize >= 0 && ownFloors >= 4 && otherFloors <= 3) {
					use = true;
				}
				break;
			case BUILD_ID.BUILD_GAS_STATION:
			case BUILD_ID.BUILD_MALL:
			case BUILD_ID.BUILD_HOTEL:
				if (buildData.buOwner == this._id && buildData.buFloor >= 3) {
					use = true;
				}
				break;
		}
		if (use) {
			ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
			ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 19 on one of the two rivals owning the most lands, whichever is visible first.
	/// </summary>
	private bool checkForUse_CARD_FRIEND_() {
		int cardId = 19;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			List<BuildData> lands = ViewPlay.imgBG.searchLandsForOwner(player._id);
			if (lands.Count == 0) {
				continue;
			}
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary.Add(Char.OWNLAND, lands.Count);
			dictionary.Add(Char.PLAYERID, cid);
			list.Add(dictionary);
		}
		list.Sort(new Comparison<Dictionary<string, int>>(Char.CompareOwnland));
		if (list.Count > 0) {
			foreach (Dictionary<string, int> current in list) {
				if (list.IndexOf(current) >= 2) {
					break;
				}
				Char target = ViewPlay.delegates.getIdChar(current[Char.PLAYERID]);
				if (target.imgChar.renderer.isVisible) {
					this.bufferEvent = target._id;
					this.sayUseCardName(cardId);
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 20 first on the visible rival whose next three cells hold at least two of this
	/// player's lands, with fees of 6000 times the price index or more. Any unowned cell, or a cell
	/// owned by that rival, among those three rules the rival out. Otherwise the card may target
	/// this player.
	/// </summary>
	private bool checkForUse_CARD_ONE_STEP_() {
		int cardId = 20;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			if (player.imgChar.renderer.isVisible) {
				List<List<int>> steps = player.checkForNextStep(3, true);
				int totalFee = 0;
				int ownLands = 0;
				foreach (List<int> stepInfo in steps) {
					int x = stepInfo[0];
					int y = stepInfo[1];
					BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
					if (buildData == null) {
						continue;
					}
					if (buildData.buOwner == -1 || buildData.buOwner == player._id) {
						ownLands = -1;
						break;
					}
					if (buildData.buOwner != this._id) {
						continue;
					}
					totalFee += ViewPlay.imgBG.caculateLandFees(buildData.buPos);
					ownLands++;
				}

				if (ownLands >= 2 && totalFee >= 6000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
					Dictionary<string, int> dictionary = new Dictionary<string, int>();
					dictionary.Add(Char.FEE, totalFee);
					dictionary.Add(Char.PLAYERID, cid);
					list.Add(dictionary);
				}
			}
		}

		list.Sort(new Comparison<Dictionary<string, int>>(Char.CompareFee));
		if (list.Count > 0) {
			this.bufferEvent = list[0][Char.PLAYERID];
			this.sayUseCardName(cardId);
			return true;
		}
		// For itself, the next three cells must have no blocking NPC and at least two buildable
		// lands, cash must exceed 1.5 times their upgrade cost, and rival fees must stay under
		// 2000 times the index. An upgrade cost of 4000 needs cash over 6000.
		List<List<int>> mySteps = this.checkForNextStep(3, true);
		int enemyFee = 0;
		int buildableLands = 0;
		int buildCost = 0;
		bool blocked = false;
		foreach (List<int> stepInfo in mySteps) {
			int x = stepInfo[0];
			int y = stepInfo[1];
			List<NPC> npcs = ViewPlay.imgBG.getNPCsAt(CGPoint.CGPointMake(x, y));
			foreach (NPC nPC in npcs) {
				switch (nPC.npcId) {
					case 814:
					case 815:
					case 816:
					case 817:
					case 819:
					case 802:
					case 805:
					case 806:
						blocked = true;
						break;
					case 803:
						break;
					case 804:
						break;
				}
				if (blocked) {
					break;
				}
			}
			if (blocked) {
				break;
			}
			BuildData buildData2 = ViewPlay.imgBG.getBuildData(x, y);
			if (buildData2 == null) {
			} else if (buildData2.buOwner == -1 || (buildData2.buOwner == this._id && buildData2.buFloor < 5)) {
				buildableLands++;
				buildCost += buildData2.getUpgradePay();
			} else if (buildData2.buOwner != this._id) {
				enemyFee += ViewPlay.imgBG.caculateLandFees(buildData2.buPos);
			}
		}
		if (!blocked && buildableLands >= 2 && this.money > buildCost * 1.5f && enemyFee < 2000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
			this.bufferEvent = this._id;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays cards 21 and 22 only after round 20 and only when not already driving or under the
	/// destroyed-car effect. The six cells ahead decide. NPC 805, or a rival fee of 3000 times the
	/// index, forces use and NPC 801 forces no use. Otherwise the card is used when bad cells
	/// outnumber good ones.
	/// </summary>
	private bool checkForUse_CARD_CAR_(int cardId) {
		bool use = false;
		if (!this.isDriveMoto() && !this.isDriveCar() && this.destroyCarSteps == 0 && RootViewController.shareDelegate.gamedata.roundCount > 20) {
			List<List<int>> steps = this.checkForNextStep(6, true);
			int goodCount = 0;
			int badCount = 0;
			bool decided = false;
			foreach (List<int> stepInfo in steps) {
				int x = stepInfo[0];
				int y = stepInfo[1];
				Vector2 vector = new Vector2((float)x, (float)y);
				List<NPC> npcs = ViewPlay.imgBG.getNPCsAt(CGPoint.CGPointMake(x, y));
				foreach (NPC nPC in npcs) {
					if (decided) {
						break;
					}
					switch (nPC.npcId) {
						case 802:
						case 806:
						case 814:
						case 815:
						case 816:
						case 817:
						case 819:
							badCount++;
							break;
						case 805:
							use = true;
							decided = true;
							break;
						case 801:
							use = false;
							decided = true;
							break;
						default:
							goodCount++;
							break;
					}
				}
				BuildData buildData = ViewPlay.imgBG.getBuildData(vector);
				if (buildData != null) {
					if (buildData.buOwner != this._id && buildData.buOwner != -1) {
						int landFee = ViewPlay.imgBG.caculateLandFees(buildData.buPos);
						if (landFee >= 3000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
							use = true;
							decided = true;
						}
						badCount++;
					} else {
						goodCount++;
					}
					if (decided) {
						break;
					}
				}
			}
			if (!decided && badCount > goodCount) {
				use = true;
			}
		}
		if (use) {
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 23 with a chance built from the NPCs on the next six cells. Each listed NPC
	/// raises the chance by 10, with a floor of 50, so two of them give 60. NPC 801 on a rival's
	/// costly land sets 100, and on own or unowned land ends the check.
	/// </summary>
	private bool checkForUse_CARD_CLEAN_() {
		int cardId = 23;
		List<List<int>> steps = this.checkForNextStep(6, true);
		int chance = 0;
		bool ownLandBlocked = false;
		foreach (List<int> stepInfo in steps) {
			int x = stepInfo[0];
			int y = stepInfo[1];
			List<NPC> npcs = ViewPlay.imgBG.getNPCsAt(CGPoint.CGPointMake(x, y));
			foreach (NPC nPC in npcs) {
				switch (nPC.npcId) {
					case 802:
					case 805:
					case 806:
					case 814:
					case 815:
					case 816:
					case 817:
					case 819:
						if (!(ownLandBlocked && chance == 0)) {
							chance = Mathf.Clamp(chance + 10, 50, 100);
						}
						break;
					case 801: {
						BuildData buildData = ViewPlay.imgBG.getBuildData(nPC.npcPos);
						if (buildData != null && buildData.buOwner != this._id && buildData.buOwner != -1) {
							int landFee = ViewPlay.imgBG.caculateLandFees(buildData.buPos);
							if (ownLandBlocked && chance == 0) {
							} else if (landFee >= 3000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
								chance = 100;
							}
						} else if (buildData != null && (buildData.buOwner == this._id || buildData.buOwner == -1)) {
							ownLandBlocked = true;
							return false;
						}
						break;
					}
					case 818:
						break;
				}
			}
		}
		// rand.Next(100) returns 0 to 99, so a chance of 100 always plays and 0 never does.
		int roll = Constants.rand.Next(100);
		if (roll < chance) {
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 24 to place a barrier. It scans the six cells ahead for empty own or unowned land
	/// this player can afford to build on; another player on the path stops the scan and skips the
	/// forward choice.
	/// </summary>
	private bool checkForUse_CARD_BARRIER_() {
		int cardId = 24;
		bool use = false;
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<List<int>> steps = this.checkForNextStep(6, true);
		bool pathClear = true;
		foreach (List<int> current in steps) {
			int stepIndex = steps.IndexOf(current);
			int x = current[0];
			int y = current[1];
			foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
				Char player = ViewPlay.delegates.getIdChar(cid);
				if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id) {
					continue;
				}
				if (CGPoint.CGPointEqualToPoint(player.currPos, CGPoint.CGPointMake(x, y))) {
					pathClear = false;
				}
			}
			if (!pathClear) {
				break;
			}
			BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
			if (buildData == null) {
				continue;
			}
			// checkSelectLandIsEmpty reads selectPoint, so the point is moved to each cell before
			// testing; it stays on the last tested cell when nothing is chosen.
			ViewPlay.imgBG.selectPoint.x = x;
			ViewPlay.imgBG.selectPoint.y = y;
			if (buildData.buOwner == -1 || buildData.buOwner == this._id) {
				if (ViewPlay.imgBG.checkSelectLandIsEmpty()) {
					int cost = 0;
					if (buildData.buFloor == 0) {
						cost = buildData.getBuyPay(buildData.buBuildingId, buildData.buFloor);
					} else if (buildData.buType == 1 && buildData.isUpGradable()) {
						if (buildData.buBuildingId == 3 && buildData.buDevelopId != -1) {
							continue;
						}
						cost = buildData.getBuyPay(buildData.buBuildingId, buildData.buFloor + 1);
					}
					if (cost == 0 || this.money < cost) {
						continue;
					}
					// The road sprite is found by GameObject name "imgRoad (x,y)", and cells that
					// are off screen are skipped.
					GameObject gameObject = GameObject.Find("imgRoad (" + x + "," + y + ")");
					if (gameObject == null) {
						continue;
					}
					exSprite component = gameObject.GetComponent<exSprite>();
					if (component != null && component.renderer.isVisible) {
						Dictionary<string, object> dictionary = new Dictionary<string, object>();
						dictionary.Add(Char.POINT, string.Empty + x + "," + y);
						dictionary.Add(Char.BUILDTYPE, buildData.buType);
						dictionary.Add(Char.STEP, stepIndex);
						dictionary.Add(Char.BUILDDATA, buildData);
						list.Add(dictionary);
					}
				}
			}
		}

		// Type-1 lands come first, then the nearest; a type-0 land also needs more than one free
		// or own land in its street.
		list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareBuildtypeStep));
		if (pathClear && list.Count > 0) {
			foreach (Dictionary<string, object> dictionary2 in list) {
				BuildData buildData2 = (BuildData)dictionary2[Char.BUILDDATA];
				if (buildData2.buType == 1) {
					use = true;
				} else {
					ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData2.buPos, false);
					arrayList.RemoveAt(arrayList.Count - 1);
					int freeOrOwn = 0;
					foreach (BuildData buildData3 in arrayList) {
						if (buildData3.buOwner == -1 || buildData3.buOwner == this._id) {
							freeOrOwn++;
						}
					}
					if (freeOrOwn > 1) {
						use = true;
					}
				}
				if (use) {
					ViewPlay.imgBG.selectPoint = new CGPoint((string)dictionary2[Char.POINT]);
					this.sayUseCardName(cardId);
					return true;
				}
			}
		}
		list.Clear();
		// Fallback: looks at the ten cells behind and chooses the first visible own empty land
		// charging more than 6000 times the index.
		List<List<int>> backSteps = this.checkForNextStep(10, false);
		foreach (List<int> current2 in backSteps) {
			int stepIndex = backSteps.IndexOf(current2);
			int x = current2[0];
			int y = current2[1];
			BuildData buildData4 = ViewPlay.imgBG.getBuildData(x, y);
			ViewPlay.imgBG.selectPoint.x = x;
			ViewPlay.imgBG.selectPoint.y = y;
			if (buildData4 != null && buildData4.buOwner == this._id && ViewPlay.imgBG.checkSelectLandIsEmpty()) {
				int landFee = ViewPlay.imgBG.caculateLandFees(buildData4.buPos);
				if (landFee > 6000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
					Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
					dictionary3.Add(Char.POINT, string.Empty + x + "," + y);
					dictionary3.Add(Char.FEE, landFee);
					dictionary3.Add(Char.STEP, stepIndex);
					dictionary3.Add(Char.BUILDDATA, buildData4);
					list.Add(dictionary3);
				}
			}
		}
		if (list.Count > 0) {
			foreach (Dictionary<string, object> dictionary4 in list) {
				BuildData buildData5 = (BuildData)dictionary4[Char.BUILDDATA];
				if (buildData5.imgLand.renderer.isVisible) {
					ViewPlay.imgBG.selectPoint = new CGPoint((string)dictionary4[Char.POINT]);
					this.sayUseCardName(cardId);
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Cards 25 and 43 are dropped on a random visible, empty road cell with map id 6 to 11 that is
	/// not among this player's next 15 cells.
	/// </summary>
	private bool checkForUse_CARD_BOMB_(int cardId) {
		List<List<int>> list = new List<List<int>>();
		list.AddRange(ViewPlay.imgBG.searchMapForId(6));
		list.AddRange(ViewPlay.imgBG.searchMapForId(7));
		list.AddRange(ViewPlay.imgBG.searchMapForId(8));
		list.AddRange(ViewPlay.imgBG.searchMapForId(9));
		list.AddRange(ViewPlay.imgBG.searchMapForId(10));
		list.AddRange(ViewPlay.imgBG.searchMapForId(11));
		List<List<int>> list2 = this.checkForNextStep(15, true);
		for (int i = 0; i < list.Count; i++) {
			CGPoint cGPoint = CGPoint.CGPointMake(list[i][1], list[i][2]);
			GameObject gameObject = GameObject.Find(string.Concat(new object[]{"imgRoad (", list[i][1], ",", list[i][2], ")" }));
			if (gameObject == null) {
				list.RemoveAt(i--);
			} else {
				exSprite component = gameObject.GetComponent<exSprite>();
				if (component != null && component.renderer.isVisible) {
					bool remove = false;
					foreach (List<int> list3 in list2) {
						if (CGPoint.CGPointEqualToPoint(cGPoint, CGPoint.CGPointMake(list3[0], list3[1]))) {
							remove = true;
							break;
						}
					}
					ViewPlay.imgBG.selectPoint.x = cGPoint.x;
					ViewPlay.imgBG.selectPoint.y = cGPoint.y;
					if (!ViewPlay.imgBG.checkSelectLandIsEmpty()) {
						remove = true;
					}
					if (remove) {
						list.RemoveAt(i--);
					}
				} else {
					list.RemoveAt(i--);
				}
			}
		}
		if (list.Count > 0) {
			List<int> target = list[Constants.rand.Next(list.Count)];
			ViewPlay.imgBG.selectPoint.x = target[1];
			ViewPlay.imgBG.selectPoint.y = target[2];
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 26 to set the dice, unless one of the listed gods is held. It takes the first of
	/// the next six cells that is unowned or its own, free of blocking NPCs, and affordable at 2.5
	/// times the upgrade cost. An unowned type-0 land also needs one of its lands in the street,
	/// and any NPC 801 on such a cell ends the check.
	/// </summary>
	private bool checkForUse_CARD_ASSIGN_DICE_() {
		int cardId = 26;
		bool use = false;
		this.mylog("checkForUse_CARD_ASSIGN_DICE_");
		this.bufferEvent = -1;
		List<List<int>> steps = this.checkForNextStep(6, true);
		int stick = this.stickState();
		switch ((POSSESSION_ID)stick) {
			case POSSESSION_ID.pGOD_UNLUCK_S:
			case POSSESSION_ID.pGOD_UNLUCK_L:
			case POSSESSION_ID.pGOD_DEVIEL_S:
				break;
			default:
				foreach (List<int> current in steps) {
					int stepIndex = steps.IndexOf(current);
					int x = current[0];
					int y = current[1];
					BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
					if (buildData == null) {
						continue;
					}
					bool blocked = false;
					if (buildData.buOwner == -1 || buildData.buOwner == this._id) {
						List<NPC> npcs = ViewPlay.imgBG.getNPCsAt(CGPoint.CGPointMake(x, y));
						foreach (NPC nPC in npcs) {
							switch (nPC.npcId) {
								case 802:
								case 805:
								case 806:
								case 814:
								case 815:
								case 816:
								case 817:
								case 819:
									blocked = true;
									break;
								case 801:
									return false;
								case 818:
									break;
							}
						}
						int upgradePay = buildData.getUpgradePay();
						if (blocked || upgradePay <= 0) {
							continue;
						}
						if (buildData.buOwner == -1) {
							if (buildData.buType == 0) {
								ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, false);
								arrayList.RemoveAt(arrayList.Count - 1);
								int ownLands = 0;
								foreach (BuildData buildData2 in arrayList) {
									if (buildData2.buOwner == this._id) {
										ownLands++;
									}
								}
								if (ownLands > 0 && this.money >= upgradePay * 2.5f) {
									use = true;
								}
							} else if (this.money >= upgradePay * 2.5f) {
								use = true;
							}
						} else if (this.money >= upgradePay * 2.5f) {
							use = true;
						}
						if (use) {
							this.mylog("USE _CARD_ASSIGN_DICE_ " + stepIndex);
							// The dice value is the cell's step index plus one, so the third cell
							// ahead gives 3.
							this.bufferEvent = stepIndex + 1;
							this.sayUseCardName(cardId);
							return true;
						}
					}
				}
				break;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 27 on the visible, upgradable own land that charges the highest fee.
	/// </summary>
	private bool checkForUse_CARD_BUILDUP_() {
		int cardId = 27;
		List<BuildData> list = ViewPlay.imgBG.searchLandsForOwner(this._id);
		List<Dictionary<string, object>> list2 = new List<Dictionary<string, object>>();
		foreach (BuildData buildData in list) {
			if (!buildData.isUpGradable()) {
			} else if (buildData.imgLand.renderer.isVisible) {
				int landFee = ViewPlay.imgBG.caculateLandFees(buildData.buPos);
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add(Char.FEE, landFee);
				dictionary.Add(Char.BUILDDATA, buildData);
				list2.Add(dictionary);
			}
		}
		list2.Sort(new Comparison<Dictionary<string, object>>(Char.CompareBuildFee));
		if (list2.Count > 0) {
			BuildData target = (BuildData)list2[0][Char.BUILDDATA];
			ViewPlay.imgBG.selectPoint.x = target.buPos.x;
			ViewPlay.imgBG.selectPoint.y = target.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Jump cards: candidates are cells with map id 8 to 11 holding unowned land, or own land of
	/// three or four floors, that this player can afford and that has no blocking NPC on layer 2.
	/// The choice is random among the highest floor-0 prices.
	/// </summary>
	private bool checkForUse_CARD_SUPERMAN_(int cardId) {
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<List<int>> list2 = new List<List<int>>();
		list2.AddRange(ViewPlay.imgBG.searchMapForId(8));
		list2.AddRange(ViewPlay.imgBG.searchMapForId(9));
		list2.AddRange(ViewPlay.imgBG.searchMapForId(10));
		list2.AddRange(ViewPlay.imgBG.searchMapForId(11));
		foreach (List<int> current in list2) {
			int x = current[1];
			int y = current[2];
			BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
			if (buildData == null) {
				continue;
			}
			if (buildData.buOwner != -1 && buildData.buOwner != this._id) {
				continue;
			}
			int upgradePay = buildData.getUpgradePay();
			if (this.money < upgradePay || upgradePay == 0) {
				continue;
			}
			if (buildData.buOwner == -1 || (buildData.buOwner == this._id && buildData.buFloor >= 3 && buildData.buFloor < 5)) {
				int npcId = ViewPlay.imgBG.map(2, x, y);
				switch (npcId) {
					case 814:
					case 815:
					case 816:
					case 817:
					case 819:
					case 802:
					case 805:
					case 806:
						// continue inside this switch moves on to the next map cell.
						continue;
					case 803:
						break;
					case 804:
						break;
				}
				int landPrice = buildData.getBuyPay(buildData.buBuildingId, 0);
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add(Char.LANDPRICE, landPrice);
				dictionary.Add(Char.FLOOR, buildData.buFloor);
				dictionary.Add(Char.POINT, string.Empty + x + "," + y);
				dictionary.Add(Char.BUILDDATA, buildData);
				list.Add(dictionary);
			}
		}
		list.Sort(new Comparison<Dictionary<string, object>>(Char.ComparePriceFloor));
		if (list.Count > 0) {
			// The sorted list starts at the top price, and the loop collects entries until a lower
			// price appears.
			int lastPrice = 0;
			List<string> points = new List<string>();
			foreach (Dictionary<string, object> dictionary2 in list) {
				int landPrice = (int)dictionary2[Char.LANDPRICE];
				if (landPrice < lastPrice) {
					break;
				}
				lastPrice = landPrice;
				points.Add((string)dictionary2[Char.POINT]);
			}
			string[] parts = points[Constants.rand.Next(points.Count)].Split(new char[]{',' });
			ViewPlay.imgBG.selectPoint = CGPoint.CGPointMake(int.Parse(parts[0]), int.Parse(parts[1]));
			this.bufferEvent = this._id;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 30 on the richest rival, and also on the poorest when that rival is under 10000.
	/// Each target land is scored over getBurnRange with radius 5 by the building value above the
	/// bare land price for this player and the rival. Any range containing this player's cell is
	/// rejected.
	/// </summary>
	private bool checkForUse_CARD_NUCLEAR_() {
		int cardId = 30;
		List<Dictionary<string, int>> players = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state != CHAR_STATE_ID.DIED && player._id != this._id) {
				int totalProperty = player.getTotalProperty();
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(Char.PROPERTY, totalProperty);
				dictionary.Add(Char.PLAYERID, cid);
				players.Add(dictionary);
			}
		}
		players.Sort(new Comparison<Dictionary<string, int>>(Char.ComparerProperty));
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		if (players.Count > 0) {
			List<Dictionary<string, int>> targets = new List<Dictionary<string, int>>();
			targets.Add(players[0]);
			if (players.Count > 1 && players[players.Count - 1][Char.PROPERTY] < 10000) {
				targets.Add(players[players.Count - 1]);
			}
			players.Clear();
			foreach (Dictionary<string, int> dictionary2 in targets) {
				Char target = ViewPlay.delegates.getIdChar(dictionary2[Char.PLAYERID]);
				List<BuildData> lands = ViewPlay.imgBG.searchLandsForOwner(target._id);
				foreach (BuildData buildData in lands) {
					List<string> burnRange = ViewPlay.delegates.getBurnRange(buildData.buPos, 5);
					int ownBuildings = 0;
					int ownDamage = 0;
					int enemyDamage = 0;
					bool hitsSelf = false;
					foreach (string current in burnRange) {
						string[] parts = current.Split(new char[]{',' });
						CGPoint cGPoint = CGPoint.CGPointMake(int.Parse(parts[0]), int.Parse(parts[1]));
						if (CGPoint.CGPointEqualToPoint(cGPoint, this.currPos)) {
							hitsSelf = true;
							break;
						}
						int mapId = ViewPlay.imgBG.map(0, (int)cGPoint.x, (int)cGPoint.y);
						if (mapId == 0) {
						} else if (mapId == 102 + this._id || mapId == 162 + this._id) {
							BuildData buildData2 = ViewPlay.imgBG.getBuildData(cGPoint);
							if (buildData2.buFloor > 0) {
								ownBuildings++;
								ownDamage += buildData2.getTotalWorth();
								ownDamage -= buildData2.getBuyPay(buildData2.buBuildingId, 0);
							}
						} else if (mapId == 102 + target._id || mapId == 162 + target._id) {
							BuildData buildData3 = ViewPlay.imgBG.getBuildData(cGPoint);
							if (buildData3.buFloor > 0) {
								enemyDamage += buildData3.getTotalWorth();
								enemyDamage -= buildData3.getBuyPay(buildData3.buBuildingId, 0);
							}
						}
					}
					if (!hitsSelf && enemyDamage > 0) {
						Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
						dictionary3.Add(Char.ENEMYLANDPROPERTY, enemyDamage);
						dictionary3.Add(Char.LANDPROPERTY, ownDamage);
						dictionary3.Add(Char.BUILDINGS, ownBuildings);
						dictionary3.Add(Char.BUILDDATA, buildData);
						list.Add(dictionary3);
					}
				}
			}

			list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareBoomDamage));
			if (list.Count > 0) {
				BuildData targetLand = (BuildData)list[0][Char.BUILDDATA];
				ViewPlay.imgBG.selectPoint.x = targetLand.buPos.x;
				ViewPlay.imgBG.selectPoint.y = targetLand.buPos.y;
				this.sayUseCardName(cardId);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 33 when standing on its own land charging 3000 times the index or more; the
	/// target is the richest on-street rival standing on unowned land or on this player's land.
	/// </summary>
	private bool checkForUse_CARD_JEREMY_() {
		int cardId = 33;
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData == null || buildData.buOwner != this._id) {
			return false;
		}
		if (ViewPlay.imgBG.caculateLandFees(this.currPos) < 3000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
			return false;
		}
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player.char_state == CHAR_STATE_ID.DIED || player._id == this._id) {
				continue;
			}
			if (!player.OnStreet()) {
				continue;
			}
			buildData = ViewPlay.imgBG.getBuildData(player.currPos);
			if (buildData == null) {
				continue;
			}
			if (buildData.buOwner != -1 && buildData.buOwner != this._id) {
				continue;
			}
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			dictionary.Add(Char.PLAYERID, cid);
			dictionary.Add(Char.PROPERTY, player.getTotalProperty());
			list.Add(dictionary);
		}
		list.Sort(new Comparison<Dictionary<string, int>>(Char.ComparerProperty));
		if (list.Count > 0) {
			this.bufferEvent = list[0][Char.PLAYERID];
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 35 when a listed NPC lies on the next six cells, or when the map holds three or
	/// more of them and one counted so far is visible.
	/// </summary>
	private bool checkForUse_CARD_LINNER_() {
		int cardId = 35;
		bool use = false;
		List<List<int>> steps = this.checkForNextStep(6, true);
		foreach (List<int> stepInfo in steps) {
			int x = stepInfo[0];
			int y = stepInfo[1];
			List<NPC> npcs = ViewPlay.imgBG.getNPCsAt(CGPoint.CGPointMake(x, y));
			foreach (NPC nPC in npcs) {
				switch (nPC.npcId) {
					case 814:
					case 815:
					case 816:
					case 817:
					case 819:
						use = true;
						break;
				}
				if (use) {
					break;
				}
			}
			if (use) {
				break;
			}
		}
		int badNpcCount = 0;
		bool anyVisible = false;
		foreach (NPC nPC2 in ViewPlay.imgBG.npcData) {
			switch (nPC2.npcId) {
				case 814:
				case 815:
				case 816:
				case 817:
				case 819:
					badNpcCount++;
					if (nPC2.imgNPC.renderer.isVisible) {
						anyVisible = true;
					}
					if (badNpcCount >= 3 && anyVisible) {
						use = true;
					}
					break;
			}
		}
		if (use) {
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Works like the dice card over twelve cells: stick slots 6, 7 and 9 skip it, blocked cells
	/// are skipped, and bufferEvent is the step index plus one.
	/// </summary>
	private bool checkForUse_CARD_LINYERU() {
		int cardId = 36;
		bool use = false;
		this.bufferEvent = -1;
		switch (this.stickState()) {
			case 6:
			case 7:
			case 9:
				break;
			default:
				List<List<int>> steps = this.checkForNextStep(12, true);
				foreach (List<int> current in steps) {
					int stepIndex = steps.IndexOf(current);
					int x = current[0];
					int y = current[1];
					BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
					if (buildData == null) {
						continue;
					}
					if (buildData.buOwner != -1 && buildData.buOwner != this._id) {
						continue;
					}
					bool blocked = false;
					List<NPC> npcs = ViewPlay.imgBG.getNPCsAt(CGPoint.CGPointMake(x, y));
					foreach (NPC nPC in npcs) {
						switch (nPC.npcId) {
							case 801:
							case 802:
							case 805:
							case 806:
							case 814:
							case 815:
							case 816:
							case 817:
							case 819:
								blocked = true;
								break;
							case 818:
								break;
						}
					}
					if (blocked) {
						continue;
					}
					int upgradePay = buildData.getUpgradePay();
					if (buildData.buOwner == -1) {
						if (buildData.buType == 0) {
							ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, false);
							arrayList.RemoveAt(arrayList.Count - 1);
							int ownLands = 0;
							foreach (BuildData buildData2 in arrayList) {
								if (buildData2.buOwner == this._id) {
									ownLands++;
								}
							}
							if (ownLands > 0 && this.money >= upgradePay * 2.5f) {
								use = true;
							}
						} else if (this.money >= upgradePay * 2.5f) {
							use = true;
						}
					} else if (this.money >= upgradePay * 2.5f) {
						use = true;
					}
					if (use) {
						this.mylog("USE _CARD_LINYERU_ " + stepIndex);
						this.bufferEvent = stepIndex + 1;
						this.sayUseCardName(cardId);
						return true;
					}
				}
				break;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 37 after round 20 when rivals are walking. If all are walking it always plays. If
	/// only some are, it plays in the last 35% of gameTime (20 rounds left of 100 qualifies) or
	/// past the end while the richest rival walks.
	/// </summary>
	private bool checkForUse_CARD_ANU_() {
		int cardId = 37;
		bool use = false;
		int walkingCount = 0;
		int deadCount = 0;
		int richestId = -1;
		long richestProperty = 0L;
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player == this) {
				continue;
			}
			if (player.char_state == CHAR_STATE_ID.DIED) {
				deadCount++;
				continue;
			}
			if (player.OnStreetWalking() && player.inDreamingDays() <= 1) {
				walkingCount++;
			}
			if (richestProperty < player.getTotalProperty()) {
				richestProperty = player.getTotalProperty();
				richestId = player._id;
			}
		}
		if (RootViewController.shareDelegate.gamedata.roundCount > 20) {
			int aliveOthers = RootViewController.shareDelegate.gamedata.playTurnIds.Count - deadCount - 1;
			// aliveOthers excludes dead players and this one; walkingCount counts rivals on the
			// street with at most one dreaming round left.
			float ratio = (float)walkingCount / (float)aliveOthers;
			if (ratio == 1f) {
				use = true;
			} else if (ratio > 0f) {
				int roundsLeft = RootViewController.shareDelegate.gamedata.gameTime - RootViewController.shareDelegate.gamedata.roundCount;
				if (roundsLeft > 0 && roundsLeft < RootViewController.shareDelegate.gamedata.gameTime * 0.35f) {
					use = true;
				}
				if (roundsLeft < 0 && ViewPlay.delegates.getIdChar(richestId).OnStreetWalking()) {
					use = true;
				}
			}
		}
		if (use) {
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 14 when the visible gods (id 810 and up) nearest by the larger of their x and y
	/// distances include at least as many of the listed good ids as other ids.
	/// </summary>
	private bool checkForUse_CARD_STICK_() {
		int cardId = 14;
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (NPC nPC in ViewPlay.imgBG.npcData) {
			if (nPC.npcId < 810) {
			} else if (nPC.imgNPC.renderer.isVisible) {
				int distance = (int)Mathf.Max(Mathf.Abs(nPC.npcPos.x - this.currPos.x), Mathf.Abs(nPC.npcPos.y - this.currPos.y));
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add(Char.STEP, distance);
				dictionary.Add(Char.NPCID, nPC);
				list.Add(dictionary);
			}
		}
		list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareStep));
		if (list.Count > 0) {
			int nearest = (int)list[0][Char.STEP];
			int badGods = 0;
			int goodGods = 0;
			foreach (Dictionary<string, object> dictionary2 in list) {
				if ((int)dictionary2[Char.STEP] > nearest) {
					break;
				}
				NPC nPC2 = (NPC)dictionary2[Char.NPCID];
				switch (nPC2.npcId) {
					case 810:
					case 811:
					case 812:
					case 813:
					case 818:
					case 820:
						goodGods++;
						break;
					default:
						badGods++;
						break;
				}
			}
			if (goodGods >= badGods) {
				this.sayUseCardName(cardId);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 13 to free the player from the listed gods, or from a bomb with fewer than 13
	/// rounds left.
	/// </summary>
	private bool checkForUse_CARD_RELEASE_() {
		int cardId = 13;
		switch ((POSSESSION_ID)this.stickState()) {
			case POSSESSION_ID.pGOD_POOR_S:
			case POSSESSION_ID.pGOD_POOR_L:
			case POSSESSION_ID.pGOD_UNLUCK_S:
			case POSSESSION_ID.pGOD_UNLUCK_L:
				this.sayUseCardName(cardId);
				return true;
			default:
				if (this.withBomb && this.imgBomb.lastRound < 13) {
					this.sayUseCardName(cardId);
					return true;
				}
				return false;
		}
	}
	
	/// <summary>
	/// Plays card 15 on this player's holding with the largest cost basis (shares times average
	/// cost); the stock is set red before announcing.
	/// </summary>
	private bool checkForUse_CARD_RED_() {
		int cardId = 15;
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (Owning current in this.ownStocks) {
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add(Char.STOCKID, current.stockId);
			dictionary.Add(Char.STOCKCOST, current.ownedNum * current.averageCost);
			list.Add(dictionary);
		}
		list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareStockCost));
		if (list.Count > 0) {
			this.bufferEvent = (int)list[0][Char.STOCKID];
			StockData stock = StockSystem.sharedSystem().getStock(this.bufferEvent);
			stock.setRed();
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 16 on a rival holding this player does not share, choosing the largest cost
	/// basis.
	/// </summary>
	private bool checkForUse_CARD_BLACK_() {
		int cardId = 16;
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		List<int> myStockIds = new List<int>();
		foreach (Owning current in this.ownStocks) {
			myStockIds.Add(current.stockId);
		}

		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player == this) {
				continue;
			}
			foreach (Owning current2 in player.ownStocks) {
				if (!myStockIds.Contains(current2.stockId)) {
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add(Char.STOCKID, current2.stockId);
					dictionary.Add(Char.STOCKCOST, current2.ownedNum * current2.averageCost);
					list.Add(dictionary);
				}
			}
		}
		list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareStockCost));
		if (list.Count > 0) {
			this.bufferEvent = (int)list[0][Char.STOCKID];
			StockData stock = StockSystem.sharedSystem().getStock(this.bufferEvent);
			stock.setBlack();
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays these cards on a rival's type-1 land underfoot that has two or more floors.
	/// </summary>
	private bool checkForUse_CARD_SALE_(int cardId) {
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData != null && buildData.buOwner != -1 && buildData.buOwner != this._id && buildData.buType == 1 && buildData.buFloor >= 2) {
			ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
			ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 38 when other players who are walking and not dreaming make up at least 30% of
	/// living players, this one included; two of four gives 0.5.
	/// </summary>
	private bool checkForUse_CARD_SLEEP_() {
		int cardId = 38;
		int deadCount = 0;
		int walkingCount = 0;
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player == this) {
			} else if (player.OnStreetWalking() && player.inDreamingDays() == 0) {
				walkingCount++;
			} else if (player.char_state == CHAR_STATE_ID.DIED) {
				deadCount++;
			}
		}
		int aliveCount = RootViewController.shareDelegate.gamedata.playTurnIds.Count - deadCount;
		if ((float)walkingCount / (float)aliveCount >= 0.3f) {
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 39 on the richest visible on-street rival with fewer than two rounds of dream and
	/// of sleep left.
	/// </summary>
	private bool checkForUse_CARD_DREAM_() {
		int cardId = 39;
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (player != this && player.OnStreet() && player.inDreamingDays() < 2 && player.inSleepingDays() < 2 && player.imgChar.renderer.isVisible) {
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(Char.PROPERTY, player.getTotalProperty());
				dictionary.Add(Char.PLAYERID, cid);
				list.Add(dictionary);
			}
		}
		list.Sort(new Comparison<Dictionary<string, int>>(Char.ComparerProperty));
		if (list.Count > 0) {
			this.bufferEvent = list[0][Char.PLAYERID];
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 44 to swap the land underfoot for a visible rival land of the same type that
	/// would earn more.
	/// </summary>
	private bool checkForUse_CARD_SWITCH_LAND_() {
		int cardId = 44;
		BuildData myLand = ViewPlay.imgBG.getBuildData(this.currPos);
		if (myLand == null || myLand.buOwner != this._id) {
			return false;
		}
		int myFee = ViewPlay.imgBG.caculateLandFees(this.currPos);
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (BuildData other in ViewPlay.imgBG.unBuildData) {
			if (other.buType != myLand.buType) {
				continue;
			}
			if (other.buOwner == -1 || other.buOwner == this._id) {
				continue;
			}
			int myLandsInStreet = 0;
			int gainedFee = 0;
			if (other.imgLand.renderer.isVisible) {
				// For type 0, the fee is summed over this player's other lands in the street plus
				// the rival land. The sum is cut to 80% when this player would own several lands
				// and doubled when it would own the whole street, so 5000 becomes 4000, or 8000
				// for a full street. The result must beat the current fee.
				if (other.buType == 0) {
					ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(other.buPos, false);
					int streetSize = (int)arrayList[arrayList.Count - 1];
					arrayList.RemoveAt(arrayList.Count - 1);
					foreach (BuildData streetLand in arrayList) {
						if (streetLand == myLand) {
							myLandsInStreet++;
						} else if (streetLand.buOwner == this._id) {
							myLandsInStreet++;
							gainedFee += streetLand.getLandFee();
						} else if (streetLand == other) {
							gainedFee += streetLand.getLandFee();
						}
					}
					if (myLandsInStreet > 1) {
						gainedFee = (int)(gainedFee * 0.8f);
					}
					if (myLandsInStreet > 1 && myLandsInStreet == streetSize) {
						gainedFee *= 2;
					}
					if (myFee >= gainedFee) {
						continue;
					}
				} else {
					// For type 1, a building with id 1 is never taken. Otherwise the target must
					// be taller: by at least two floors for the same building, or a five-floor
					// building other than id 3.
					if (other.buBuildingId == 1) {
						continue;
					}
					if (myLand.buBuildingId != 1) {
						if (myLand.buFloor >= other.buFloor) {
							continue;
						}
						if (myLand.buBuildingId == other.buBuildingId) {
							if (other.buFloor - myLand.buFloor < 2) {
								continue;
							}
						} else if (!(other.buBuildingId != 3 && other.buFloor == 5)) {
							continue;
						}
					}
					gainedFee = other.getLandFee();
				}
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add(Char.FEE, gainedFee);
				dictionary.Add(Char.MYLANDS, myLandsInStreet);
				dictionary.Add(Char.FLOOR, other.buFloor);
				dictionary.Add(Char.BUILDDATA, other);
				list.Add(dictionary);
			}
		}

		if (list.Count > 0) {
			list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareLandsFeeFloor));
			List<Dictionary<string, object>> best = new List<Dictionary<string, object>>();
			int maxLands = 0;
			int maxFee = 0;
			int maxFloor = 0;
			// The list is sorted descending on lands, fee and floor, so this keeps only the
			// entries tied with the first on all three and picks one of them at random.
			foreach (Dictionary<string, object> dictionary2 in list) {
				int lands = (int)dictionary2[Char.MYLANDS];
				int fee = (int)dictionary2[Char.FEE];
				int floor = (int)dictionary2[Char.FLOOR];
				if (maxLands <= lands) {
					maxLands = lands;
					if (maxFee <= fee) {
						maxFee = fee;
						if (maxFloor <= floor) {
							maxFloor = floor;
							best.Add(dictionary2);
							continue;
						}
					}
				}
				break;
			}
			if (best.Count > 0) {
				BuildData target = (BuildData)best[Constants.rand.Next(best.Count)][Char.BUILDDATA];
				ViewPlay.imgBG.selectPoint.x = target.buPos.x;
				ViewPlay.imgBG.selectPoint.y = target.buPos.y;
				this.sayUseCardName(cardId);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Makes the same choice as the land swap, but the lands key is 0 for every candidate, so the
	/// ranking is by fee, then floor.
	/// </summary>
	private bool checkForUse_CARD_SWITCH_BUILD_() {
		int cardId = 45;
		BuildData myLand = ViewPlay.imgBG.getBuildData(this.currPos);
		if (myLand == null || myLand.buOwner != this._id) {
			return false;
		}
		int myFee = ViewPlay.imgBG.caculateLandFees(this.currPos);
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (BuildData other in ViewPlay.imgBG.unBuildData) {
			if (other.buType != myLand.buType) {
				continue;
			}
			if (other.buOwner == -1 || other.buOwner == this._id) {
				continue;
			}
			int myLandsInStreet = 0;
			int gainedFee = 0;
			if (other.imgLand.renderer.isVisible) {
				if (other.buType == 0) {
					ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(other.buPos, false);
					int streetSize = (int)arrayList[arrayList.Count - 1];
					arrayList.RemoveAt(arrayList.Count - 1);
					foreach (BuildData streetLand in arrayList) {
						if (streetLand == myLand) {
							myLandsInStreet++;
						} else if (streetLand.buOwner == this._id) {
							myLandsInStreet++;
							gainedFee += streetLand.getLandFee();
						} else if (streetLand == other) {
							gainedFee += streetLand.getLandFee();
						}
					}
					if (myLandsInStreet > 1) {
						gainedFee = (int)(gainedFee * 0.8f);
					}
					if (myLandsInStreet > 1 && myLandsInStreet == streetSize) {
						gainedFee *= 2;
					}
					if (myFee >= gainedFee) {
						continue;
					}
				} else {
					if (other.buBuildingId == 1) {
						continue;
					}
					if (myLand.buBuildingId != 1) {
						if (myLand.buFloor >= other.buFloor) {
							continue;
						}
						if (myLand.buBuildingId == other.buBuildingId) {
							if (other.buFloor - myLand.buFloor < 2) {
								continue;
							}
						} else if (!(other.buBuildingId != 3 && other.buFloor == 5)) {
							continue;
						}
					}
					gainedFee = other.getLandFee();
				}
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add(Char.FEE, gainedFee);
				dictionary.Add(Char.MYLANDS, 0);
				dictionary.Add(Char.FLOOR, other.buFloor);
				dictionary.Add(Char.BUILDDATA, other);
				list.Add(dictionary);
			}
		}

		if (list.Count > 0) {
			list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareLandsFeeFloor));
			List<Dictionary<string, object>> best = new List<Dictionary<string, object>>();
			int maxLands = 0;
			int maxFee = 0;
			int maxFloor = 0;
			foreach (Dictionary<string, object> dictionary2 in list) {
				int lands = (int)dictionary2[Char.MYLANDS];
				int fee = (int)dictionary2[Char.FEE];
				int floor = (int)dictionary2[Char.FLOOR];
				if (maxLands <= lands) {
					maxLands = lands;
					if (maxFee <= fee) {
						maxFee = fee;
						if (maxFloor <= floor) {
							maxFloor = floor;
							best.Add(dictionary2);
							continue;
						}
					}
				}
				break;
			}
			if (best.Count > 0) {
				BuildData target = (BuildData)best[Constants.rand.Next(best.Count)][Char.BUILDDATA];
				ViewPlay.imgBG.selectPoint.x = target.buPos.x;
				ViewPlay.imgBG.selectPoint.y = target.buPos.y;
				this.sayUseCardName(cardId);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 46 to seal a rival street on the next twelve cells that has two lands of two or
	/// more floors, total fees of at least a third of cash, or fees above 10000 times the index.
	/// Each street is judged once.
	/// </summary>
	private bool checkForUse_CARD_SEAL_ROAD_() {
		int cardId = 46;
		bool use = false;
		List<BuildData> checkedLands = new List<BuildData>();
		List<List<int>> steps = this.checkForNextStep(12, true);
		foreach (List<int> current in steps) {
			int x = current[0];
			int y = current[1];
			BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
			if (buildData == null || buildData.buOwner == -1 || buildData.buOwner == this._id) {
				continue;
			}
			if (checkedLands.Contains(buildData)) {
				continue;
			}
			if (buildData.imgLand.renderer.isVisible) {
				ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, true);
				arrayList.RemoveAt(arrayList.Count - 1);
				int totalFee = 0;
				int tallLands = 0;
				foreach (BuildData buildData2 in arrayList) {
					totalFee += buildData2.getLandFee();
					if (buildData2.buFloor >= 2) {
						tallLands++;
					}
					checkedLands.Add(buildData2);
				}
				if (tallLands >= 2) {
					use = true;
				} else if ((double)totalFee >= this.getTotalCash() / 3.0) {
					use = true;
				} else if (totalFee > 10000 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
					use = true;
				}
				if (use) {
					ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
					ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
					this.sayUseCardName(cardId);
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Plays card 47 to steal a card when the hand has room. From each visible on-street rival it
	/// lists up to two wanted cards, starting at a random point in the wanted list, plus four to
	/// six more at random. Each entry is written as "id-card", for example "3-26".
	/// </summary>
	private bool checkForUse_CARD_T_ROB_CARD_() {
		int cardId = 47;
		if (this.allCards.Count >= RootViewController.shareDelegate.gamedata.cardMax) {
			return false;
		}
		List<string> list = new List<string>();
		List<int> wantedCards = new List<int>();
		wantedCards.Add(26);
		wantedCards.Add(24);
		wantedCards.Add(10);
		wantedCards.Add(12);
		wantedCards.Add(37);
		foreach (int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char player = ViewPlay.delegates.getIdChar(cid);
			if (!player.OnStreet() || player._id == this._id || player.allCards.Count == 0) {
				continue;
			}
			if (!player.imgChar.renderer.isVisible) {
				continue;
			}
			List<int> theirCards = new List<int>(player.allCards.ToArray());
			int wantedLeft = 2;
			int tried = 0;
			int wantedIndex = Constants.rand.Next() % wantedCards.Count;
			while (tried < wantedCards.Count && wantedLeft > 0) {
				int item = wantedCards[wantedIndex];
				if (theirCards.Contains(item)) {
					theirCards.Remove(item);
					list.Add(string.Format("{0}-{1}", player._id, item));
					wantedLeft--;
				}
				tried++;
				wantedIndex++;
				wantedIndex %= wantedCards.Count;
			}
			for (int i = 4 + wantedLeft; i > 0 && theirCards.Count > 0; i--) {
				int item2 = theirCards[Constants.rand.Next() % theirCards.Count];
				theirCards.Remove(item2);
				list.Add(string.Format("{0}-{1}", player._id, item2));
			}
		}
		if (list.Count > 0) {
			string[] parts = list[Constants.rand.Next() % list.Count].Split(new char[]{'-' });
			int targetId = int.Parse(parts[0]);
			int targetCard = int.Parse(parts[1]);
			this.bufferEvent = targetCard;
			// The event record names the victim for later hit-back handling.
			ViewPlay.delegates.tempBufferArr = new List<string>();
			ViewPlay.delegates.tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(new object[]{string.Empty + targetId, "toCharId", string.Empty + cardId, "event_id", "usecard", "event" })));
			this.sayUseCardName(cardId);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Gate for every AI card play: at most two cards per round, never the same card twice, and
	/// conflicting cards are blocked. With wantToUseCard -1, a random held card is tried.
	/// </summary>
	private bool checkForUseCard(int wantToUseCard) {
		if (this.allCards.Count == 0 || !this.isAbleUseCard()) {
			return false;
		}
		if (this.usedCard.Count >= 2) {
			return false;
		}
		if (wantToUseCard != -1 && !this.allCards.Contains(wantToUseCard)) {
			return false;
		}
		int cardId = (wantToUseCard == -1) ? this.allCards[Constants.rand.Next(this.allCards.Count)] : wantToUseCard;
		if (cardId == -1) {
			return false;
		}
		if (this.usedCard.Contains(cardId)) {
			return false;
		}
		// Conflicts: the cleaning card after a barrier, bomb or landmine; only one of one-step,
		// barrier, dice and turn; only one of car and moto.
		foreach (int used in this.usedCard) {
			switch ((CARD_ID)cardId) {
				case CARD_ID._CARD_CLEAN_:
					switch ((CARD_ID)used) {
						case CARD_ID._CARD_BARRIER_:
						case CARD_ID._CARD_BOMB_:
						case CARD_ID._CARD_LANDMINE_:
							return false;
					}
					break;
				case CARD_ID._CARD_ONE_STEP_:
				case CARD_ID._CARD_BARRIER_:
				case CARD_ID._CARD_ASSIGN_DICE_:
				case CARD_ID._CARD_TURN_:
					switch ((CARD_ID)used) {
						case CARD_ID._CARD_BARRIER_:
						case CARD_ID._CARD_ASSIGN_DICE_:
						case CARD_ID._CARD_TURN_:
						case CARD_ID._CARD_ONE_STEP_:
							return false;
					}
					break;
				case CARD_ID._CARD_CAR_:
				case CARD_ID._CARD_MOTO_:
					switch ((CARD_ID)used) {
						case CARD_ID._CARD_CAR_:
						case CARD_ID._CARD_MOTO_:
							return false;
					}
					break;
			}
		}
		// Each check returns true only after announcing the card.
		switch ((CARD_ID)cardId) {
			case CARD_ID._CARD_SAME_MONEY_:
				return this.checkForUse_CARD_SAME_MONEY_();
			case CARD_ID._CARD_BUY_LAND_:
				return this.checkForUse_CARD_BUY_LAND_();
			case CARD_ID._CARD_TURN_:
				return this.checkForUse_CARD_TURN_();
			case CARD_ID._CARD_CHANGE_BUILD_:
				return this.checkForUse_CARD_CHANGE_BUILD_();
			case CARD_ID._CARD_SALE_:
				return this.checkForUse_CARD_SALE_();
			case CARD_ID._CARD_ANGLE_:
				return this.checkForUse_CARD_ANGLE_();
			case CARD_ID._CARD_DEVIEL:
				return this.checkForUse_CARD_DEVIEL();
			case CARD_ID._CARD_MONSTER_:
			case CARD_ID._CARD_DESTROY_BUILD_:
				return this.checkForUse_CARD_MONSTER_(cardId);
			case CARD_ID._CARD_THIEF_:
				return this.checkForUse_CARD_THIEF_();
			case CARD_ID._CARD_STOP_:
				return this.checkForUse_CARD_STOP_();
			case CARD_ID._CARD_SETUP_:
				return this.checkForUse_CARD_SETUP_();
			case CARD_ID._CARD_RELEASE_:
				return this.checkForUse_CARD_RELEASE_();
			case CARD_ID._CARD_STICK_:
				return this.checkForUse_CARD_STICK_();
			case CARD_ID._CARD_RED_:
				return this.checkForUse_CARD_RED_();
			case CARD_ID._CARD_BLACK_:
				return this.checkForUse_CARD_BLACK_();
			case CARD_ID._CARD_PAYFEE_:
				return this.checkForUse_CARD_PAYFEE_();
			case CARD_ID._CARD_HYPING_:
				return this.checkForUse_CARD_HYPING_();
			case CARD_ID._CARD_FRIEND_:
				return this.checkForUse_CARD_FRIEND_();
			case CARD_ID._CARD_ONE_STEP_:
				return this.checkForUse_CARD_ONE_STEP_();
			case CARD_ID._CARD_CAR_:
			case CARD_ID._CARD_MOTO_:
				return this.checkForUse_CARD_CAR_(cardId);
			case CARD_ID._CARD_CLEAN_:
				return this.checkForUse_CARD_CLEAN_();
			case CARD_ID._CARD_BARRIER_:
				return this.checkForUse_CARD_BARRIER_();
			case CARD_ID._CARD_BOMB_:
				return this.checkForUse_CARD_BOMB_(cardId);
			case CARD_ID._CARD_ASSIGN_DICE_:
				return this.checkForUse_CARD_ASSIGN_DICE_();
			case CARD_ID._CARD_BUILDUP_:
				return this.checkForUse_CARD_BUILDUP_();
			case CARD_ID._CARD_SUPERMAN_:
				return this.checkForUse_CARD_SUPERMAN_(cardId);
			case CARD_ID._CARD_NUCLEAR_:
				return this.checkForUse_CARD_NUCLEAR_();
			case CARD_ID._CARD_DESTROY_CAR_:
			case CARD_ID._CARD_T_SALE_:
				return this.checkForUse_CARD_SALE_(cardId);
			case CARD_ID._CARD_JEREMY_:
				return this.checkForUse_CARD_JEREMY_();
			case CARD_ID._CARD_LISHIAUYAU_:
				return this.checkForUse_CARD_SUPERMAN_(cardId);
			case CARD_ID._CARD_LINNER_:
				return this.checkForUse_CARD_LINNER_();
			case CARD_ID._CARD_LINYERU_:
				return this.checkForUse_CARD_LINYERU();
			case CARD_ID._CARD_ANU_:
				return this.checkForUse_CARD_ANU_();
			case CARD_ID._CARD_SLEEP_:
				return this.checkForUse_CARD_SLEEP_();
			case CARD_ID._CARD_DREAM_:
				return this.checkForUse_CARD_DREAM_();
			case CARD_ID._CARD_LANDMINE_:
				return this.checkForUse_CARD_BOMB_(cardId);
			case CARD_ID._CARD_SWITCH_LAND_:
				return this.checkForUse_CARD_SWITCH_LAND_();
			case CARD_ID._CARD_SWITCH_BUILD_:
				return this.checkForUse_CARD_SWITCH_BUILD_();
			case CARD_ID._CARD_SEAL_ROAD_:
				return this.checkForUse_CARD_SEAL_ROAD_();
			case CARD_ID._CARD_T_ROB_CARD_:
				return this.checkForUse_CARD_T_ROB_CARD_();
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Weighted roll: the roll is compared with running sums of this character's rates. With rates
	/// 40, 30, 20, 10 and a roll of 65, there is one pass and the loop stops at 70. Zero passes
	/// skip the store; otherwise 12 store cards are offered.
	/// </summary>
	public void AI_checkForBuyCard() {
		int roll = Constants.rand.Next(100);
		int buyCount = 0;
		this.mylog("checkForBuyCard rate:" + roll);
		int rateIndex = 0;
		int threshold = Constants._AI_BUY_CARD_RATE_[this._id][rateIndex];
		while (rateIndex < 3) {
			if (roll < threshold) {
				break;
			}
			this.mylog("checkForBuyCard percent " + buyCount + " / " + threshold);
			rateIndex++;
			threshold += Constants._AI_BUY_CARD_RATE_[this._id][rateIndex];
			buyCount++;
		}

		this.mylog("checkForBuyCard " + buyCount);
		if (buyCount == 0) {
			ViewPlay.imgBG.goOnMove();
			return;
		}
		ArrayList storeCards = Game.getNoRepeatCards(12, false);
		ArrayList offered = (ArrayList)storeCards[0];
		ArrayList rest = (ArrayList)storeCards[1];
		ArrayList bought = new ArrayList();
		// Each offered card may be bought once, or up to three times for must-buy cards. The
		// purchase is subject to per-character hand-size limits by attribute, a random roll under
		// the attribute rate and enough cardPoint.
		foreach (int cardId in offered) {
			int attribute = Constants._CARD_ATTRIBUTE_[cardId];
			int buyRate = Constants._AI_BUY_CARD_ATTRIBUTE_RATE_[this._id][attribute];
			int maxOwned = 1;
			int ownedCount = 0;
			for (int i = 0; i < Constants._AI_MUST_BUY_CARD_[this._id].Length; i++) {
				if (cardId == Constants._AI_MUST_BUY_CARD_[this._id][i]) {
					maxOwned = 3;
					break;
				}
			}
			foreach (int current in this.allCards) {
				if (current == cardId) {
					ownedCount++;
				}
			}
			if (ownedCount >= maxOwned) {
				continue;
			}
			switch (attribute) {
				case 0:
					if (this._id == 1 && this.allCards.Count > 10) {
						continue;
					}
					if (this._id == 5 && this.allCards.Count > 12) {
						continue;
					}
					break;
				case 1:
					if (this._id == 9 && this.allCards.Count > 12) {
						continue;
					}
					break;
				case 2:
					if (this._id == 1 && this.allCards.Count > 16) {
						continue;
					}
					if (this._id == 4 && this.allCards.Count > 12) {
						continue;
					}
					if (this._id == 5 && this.allCards.Count > 12) {
						continue;
					}
					break;
			}
			if (Constants.rand.Next(100) >= buyRate || this.cardPoint < Constants._CARD_PRICE_[cardId]) {
				continue;
			}
			this.cardPoint -= Constants._CARD_PRICE_[cardId];
			this.buyCard(cardId);
			bought.Add(cardId);
			rest.RemoveAt(rest.IndexOf(cardId));
		}

		// Unbought cards are put back at the front of cardBufferArr in their original order.
		for (int j = 0; j < rest.Count; j++) {
			int restCard = (int)rest[j];
			RootViewController.shareDelegate.gamedata.cardBufferArr.Insert(j, restCard);
		}

		if (bought.Count > 0) {
			ViewPlay.delegates.startSystemBoardEvent(10, 61, this._id, bought);
		} else {
			ViewPlay.imgBG.goOnMove();
		}
	}
	
	/// <summary>
	/// Discards mustThrow cards chosen from the three attributes this character sells first; -1
	/// means no fixed count. Extra copies of cards not on the must-buy list are always thrown, and
	/// the rest go with a chance of 60, 30 or 10 by attribute rank.
	/// </summary>
	public void checkForThrowCard(int mustThrow) {
		ArrayList candidates = new ArrayList();
		ArrayList toThrow = new ArrayList();
		ArrayList duplicates = new ArrayList();
		for (int i = 0; i < 3; i++) {
			int attribute = Constants._AI_SALE_CARD_ATTRIBUTE_LIST_[this._id][i];
			foreach (int cardId in this.allCards) {
				if (Constants._CARD_ATTRIBUTE_[cardId] == attribute) {
					candidates.Add(cardId);
					int ownedCount = 0;
					bool mustKeep = false;
					for (int j = 0; j < Constants._AI_MUST_BUY_CARD_[this._id].Length; j++) {
						if (cardId == Constants._AI_MUST_BUY_CARD_[this._id][j]) {
							mustKeep = true;
						}
					}
					foreach (int current in this.allCards) {
						if (current == cardId) {
							ownedCount++;
						}
					}
					int duplicateCount = 0;
					foreach (int duplicate in duplicates) {
						if (duplicate == cardId) {
							duplicateCount++;
						}
					}
					if (ownedCount > 1 && !mustKeep && ownedCount > duplicateCount) {
						duplicates.Add(cardId);
					}
				}
			}
		}
		int[] throwRates = new int[]{60, 30, 10 };
		bool throwable = false;
		foreach (int cardId in candidates) {
			bool mustKeep = false;
			for (int k = 0; k < Constants._AI_MUST_BUY_CARD_[this._id].Length; k++) {
				if (cardId == Constants._AI_MUST_BUY_CARD_[this._id][k]) {
					mustKeep = true;
				}
			}
			if (!mustKeep || duplicates.Contains(cardId)) {
				throwable = true;
				int rateIndex = 0;
				for (int l = 0; l < 3; l++) {
					if (Constants._CARD_ATTRIBUTE_[cardId] == Constants._AI_SALE_CARD_ATTRIBUTE_LIST_[this._id][l]) {
						rateIndex = l;
						break;
					}
				}
				if (Constants.rand.Next(100) < throwRates[rateIndex] || duplicates.Contains(cardId)) {
					if (duplicates.Contains(cardId)) {
						duplicates.RemoveAt(duplicates.IndexOf(cardId));
					}
					toThrow.Add(cardId);
				}
				if (toThrow.Count == mustThrow) {
					break;
				}
			}
		}

		// In the card store nothing is thrown while the hand is under the limit, and each discard
		// there refunds half the card's price.
		if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_CARD_STORE_ && this.allCards.Count < RootViewController.shareDelegate.gamedata.cardMax) {
			toThrow.Clear();
		}
		foreach (int cardId in toThrow) {
			if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_CARD_STORE_) {
				this.cardPoint += Constants._CARD_PRICE_[cardId] / 2;
			}
			this.throwCardId(cardId);
		}

		int thrownCount = toThrow.Count;
		// Repeats for the remainder when fewer cards were thrown than needed and something was
		// eligible.
		if (thrownCount < mustThrow && (thrownCount > 0 || throwable)) {
			this.checkForThrowCard(mustThrow - thrownCount);
		} else {
			this.mylog("end sale card");
		}
	}
	
	/// <summary>
	/// Accepts NPCs 811 and 813, the one already held, or any NPC when the current hold has fewer
	/// than 3 days left (including -1 for none); otherwise a coin toss decides.
	/// </summary>
	public bool AI_decideGetNPC(int npcid) {
		switch (npcid) {
			case 811:
			case 813:
				return true;
		}
		if (this.stickState() == npcid) {
			return true;
		}
		if (this.stickDays() < 3) {
			return true;
		}
		return Constants.rand.Next(2) == 0;
	}
	
	/// <summary>
	/// Dice choice. With a bomb: 1 while under 15 rounds, 2 under 20 rounds with three dice,
	/// otherwise the maximum. Without a bomb, the five cells ahead decide: several rival lands and
	/// few good ones roll high, mostly good land rolls 1, and anything else is random.
	/// </summary>
	public int AI_decideDice(int maxdice) {
		if (this.withBomb) {
			if (this.imgBomb.lastRound < 15) {
				return 1;
			}
			if (this.imgBomb.lastRound < 20 && maxdice == 3) {
				return 2;
			}
			return maxdice;
		}
		int goodLands = 0;
		int badLands = 0;
		List<List<int>> steps = this.checkForNextStep(5, true);
		foreach (List<int> item in steps) {
			int x = item[0];
			int y = item[1];
			BuildData buildData = ViewPlay.imgBG.getBuildData(x, y);
			if (buildData != null) {
				if (buildData.buOwner == -1 || buildData.buOwner == this._id) {
					goodLands++;
				} else {
					badLands++;
				}
			}
		}
		if (badLands > 1 && goodLands < 3) {
			// Random.Range on ints excludes the top value, so a maximum of 3 gives 2 or 3.
			return UnityEngine.Random.Range(Mathf.Min(2, maxdice), maxdice + 1);
		}
		if (badLands <= 1 && goodLands > 1) {
			return 1;
		}
		return UnityEngine.Random.Range(1, maxdice + 1);
	}
	
	/// <summary>
	/// Picks the reply to an attack; nothing while asleep or dreaming. Otherwise revenge 40 comes
	/// first, unless the attacker holds guilt-free and a coin toss fails. Next is impute 41 on a
	/// random on-street player not already targeted, then guilt-free 42, then the free card 12.
	/// </summary>
	public void AI_askHitBack(List<int> selecetions) {
		this.mylog(string.Format("AI_askHitBack selecetions : '{0}'", Game.intToString(selecetions.ToArray())));
		if (!this.isAwake()) {
			ViewPlay.delegates.hitBack(-1);
			return;
		}
		// The attacker is read from the last JSON record in tempBufferArr.
		Hashtable lastEvent = (Hashtable)MiniJSON.jsonDecode(string.Empty + ViewPlay.delegates.tempBufferArr[ViewPlay.delegates.tempBufferArr.Count - 1]);
		int fromCharId = int.Parse(string.Empty + lastEvent["fromCharId"]);
		int answer = -1;
		if (answer == -1 && this.hasRevenge() && selecetions.Contains(40)) {
			if (fromCharId != -1 && !(ViewPlay.delegates.getIdChar(fromCharId).hasGuiltFree() && UnityEngine.Random.Range(0, 2) == 0)) {
				answer = 40;
			}
		}
		if (answer == -1 && this.hasImpute() && selecetions.Contains(41)) {
			List<int> setups = new List<int>(RootViewController.shareDelegate.gamedata.playTurnIds);
			foreach (string current in ViewPlay.delegates.tempBufferArr) {
				Hashtable eventData = (Hashtable)MiniJSON.jsonDecode(current);
				if (eventData.ContainsKey("toCharId")) {
					setups.Remove(int.Parse(string.Empty + eventData["toCharId"]));
				}
			}
			for (int i = 0; i < setups.Count; i++) {
				int cid = setups[i];
				Char player = ViewPlay.delegates.getIdChar(cid);
				if (player == this || !player.OnStreet()) {
					setups.RemoveAt(i--);
				}
			}

			this.mylog(string.Format("AI_askHitBack check#2 : setups:{0}", setups));
			if (setups.Count > 0) {
				this.bufferEvent = setups[UnityEngine.Random.Range(0, setups.Count)];
				answer = 41;
			}
		}
		if (answer == -1 && this.hasGuiltFree() && selecetions.Contains(42)) {
			answer = 42;
		}
		if (answer == -1 && this.hasFreeCard() && selecetions.Contains(12)) {
			answer = 12;
		}
		ViewPlay.delegates.hitBack(answer);
	}
	
	/// <summary>
	/// Picks a random exit other than the reverse and closes the direction choice.
	/// </summary>
	public void AI_decideDirection() {
		this.enableSelectDir = false;
		List<int> roadDirections = ViewPlay.delegates.getRoadDirections(this.currPos.toVector2());
		List<int> list = new List<int>();
		int backDirection = (this.direction + 2) % 4;
		foreach (int current in roadDirections) {
			if (current != backDirection) {
				list.Add(current);
			}
		}
		int newDirection = list[Constants.rand.Next() % list.Count];
		bool changed = this.direction != newDirection;
		this.direction = newDirection;
		if (changed) {
			this.updateStandImage();
		}
		this.updateDirectRelate();
	}
	
	/// <summary>
	/// Finishes a select-land card. Cards 8 and 7 discard themselves, start their own events and
	/// return, while barrier, bomb and landmine are placed at selectPoint. Then board event 36
	/// starts with code id times 100 plus card, so _id 2 with card 24 gives 224.
	/// </summary>
	public void AI_doSelectLandEvent() {
		switch (this.cardEventId) {
			case 27:
			case 28:
			case 30:
			case 32:
			case 34:
			case 4:
			case 5:
			case 6:
			case 44:
			case 45:
			case 46:
			case 18:
				break;
			case 8:
				this.throwCardId(8);
				ViewPlay.delegates.startDestroyCarEvent();
				return;
			case 7:
				this.throwCardId(7);
				ViewPlay.delegates.startMonsterEvent();
				return;
			case 24:
				ViewPlay.imgBG.useBarrier(ViewPlay.imgBG.selectPoint);
				this.closeUseCard();
				break;
			case 25:
				ViewPlay.imgBG.useBomb(ViewPlay.imgBG.selectPoint);
				break;
			case 43:
				ViewPlay.imgBG.useLandmine(ViewPlay.imgBG.selectPoint);
				break;
		}
		ViewPlay.delegates.startSystemBoardEvent(36, this._id * 100 + this.cardEventId, this._id, null);
	}
	
	/// <summary>
	/// Draws up to five distinct building types with weighted random picks from this character's
	/// table, retrying repeats, until the chosen weights total 100; unused slots are set to -1.
	/// Weights of 60 and 40 can finish after two picks.
	/// </summary>
	private int[] checkTallBuildPriorty() {
		int[] array = new int[5];
		int totalRate = 0;
		int i;
		for (i = 0; i < 5 && totalRate < 100; i++) {
			int roll = Constants.rand.Next(100);
			int buildType = 0;
			int threshold = Constants._AI_BUILDING_TYPE_[this._id][buildType];
			while (buildType < 5) {
				if (roll < threshold) {
					array[i] = buildType;
					break;
				}
				buildType++;
				threshold += Constants._AI_BUILDING_TYPE_[this._id][buildType];
			}
			bool repeated = false;
			for (int j = 0; j < i; j++) {
				if (array[i] == array[j]) {
					repeated = true;
				}
			}
			if (repeated) {
				i--;
			} else {
				totalRate += Constants._AI_BUILDING_TYPE_[this._id][array[i]];
			}
		}

		while (i < 5) {
			array[i] = -1;
			i++;
		}

		return array;
	}
	
	/// <summary>
	/// Chooses the building for a change or upgrade: this player's own land gets its top-priority
	/// type plus one, and a rival's land gets 1. The card then decides the follow-up event and its
	/// delay.
	/// </summary>
	public void AI_checkForChangeTallBuild() {
		int buildingId = -1;
		BuildData buildData = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint);
		if (buildData.buOwner == this._id) {
			buildingId = this.checkTallBuildPriorty()[0] + 1;
		} else {
			buildingId = 1;
		}
		switch ((CARD_ID)this.cardEventId) {
			case CARD_ID._CARD_CHANGE_BUILD_:
				buildData.changeBuildType(buildingId);
				break;
			default:
				buildData.buBuildingId = buildingId;
				buildData.upgradeLand();
				break;
		}
		switch ((CARD_ID)this.cardEventId) {
			case CARD_ID._CARD_BUILDUP_:
				this.throwCardId(this.cardEventId);
				ViewPlay.delegates.startBuildManEvent();
				break;
			case CARD_ID._CARD_CHANGE_BUILD_:
			case CARD_ID._CARD_ANGLE_:
				this.throwCardId(this.cardEventId);
				ViewPlay.delegates.Invoke("waitForUpdateLandImage", 0.175f);
				if (this.isAwake() && buildData.buBuildingId == 3) {
					ViewPlay.delegates.Invoke("startDevelopEvent", 0.35f);
				} else {
					ViewPlay.delegates.Invoke("startThisRound", 0.175f);
				}
				break;
			default:
				ViewPlay.delegates.Invoke("waitForUpdateLandImage", 0.175f);
				if (ViewPlay.delegates.npcWorking) {
					ViewPlay.delegates.npcWorking = false;
					if (this.isAwake() && buildData.buBuildingId == 3 && buildData.buDevelopId == -1) {
						ViewPlay.delegates.Invoke("startDevelopEvent", 0.35f);
					} else {
						ViewPlay.delegates.startSystemBoardEvent(35, this._id * 100 + ViewPlay.delegates.checkMoodEvent("godhelp"), this._id, null);
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// A develop center with no develop yet gets a random index below its floor count.
	/// </summary>
	public void AI_checkForDevelopCenter() {
		BuildData buildData = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint);
		if (buildData.buDevelopId == -1) {
			int developIndex = Constants.rand.Next(buildData.buFloor);
			buildData.develop(developIndex);
			ArrayList arrayList = Game.arrayWithObjects(new object[]{SYSTEM_MSG.msgType(23, Constants._DEVELOP_CARD_[developIndex], null), buildData.buDevelopRound });
			ViewPlay.delegates.startSystemBoardEvent(10, 29, buildData.buOwner, arrayList);
		} else {
			ViewPlay.delegates.conti_go_state_check();
		}
	}
	
	/// <summary>
	/// AI land purchase or upgrade, with god modifiers. Buying unowned land keeps a reserve of 5%
	/// of defaultMoney, capped at 7000, times the price index; a defaultMoney of 200000 gives
	/// 10000, capped to 7000.
	/// </summary>
	public void AI_checkForBuyLand() {
		BuildData buildData = ViewPlay.imgBG.getBuildData(this.currPos);
		if (buildData == null || buildData.buFloor >= 5) {
			ViewPlay.imgBG.Invoke("goOnMove", 0.35f);
			return;
		}
		int newFloor = -1;
		int cost = buildData.getUpgradePay();
		int stick = this.stickState();
		this.mylog("checkForBuyLand cost : " + cost);
		if (this.money >= cost && cost > 0) {
			bool willBuy = true;
			switch ((POSSESSION_ID)stick) {
				case POSSESSION_ID.pGOD_UNLUCK_S:
					if (buildData.buFloor > 0) {
						willBuy = Constants.rand.Next(100) < 30;
					}
					break;
				case POSSESSION_ID.pGOD_UNLUCK_L:
					willBuy = Constants.rand.Next(100) < 30;
					break;
				case POSSESSION_ID.pGOD_DEVIEL_S:
					if (buildData.buFloor == 0 && buildData.buOwner == this._id) {
						willBuy = false;
					}
					break;
			}
			if (willBuy) {
				if (buildData.buOwner == -1) {
					int reserve = (int)(RootViewController.shareDelegate.gamedata.defaultMoney * 0.05f);
					if (reserve > 7000) {
						reserve = 7000;
					}
					this.mylog(string.Format("checkForBuyLand money + bank - cost : {0} > n : {1} * {2}?", this.money + this.bank - cost, reserve, RootViewController.shareDelegate.gamedata.govPriceIndex));
					if (this.money + this.bank - cost > reserve * RootViewController.shareDelegate.gamedata.govPriceIndex) {
						newFloor = buildData.buFloor;
					}
				} else if (buildData.buFloor == 0 && buildData.buType == 1) {
					// An empty type-1 land takes the first priority building this player can
					// afford; slot -1 becomes 0 and is skipped.
					int[] priorities = this.checkTallBuildPriorty();
					foreach (int priority in priorities) {
						int buildingId = priority + 1;
						if (buildingId == 0) {
							continue;
						}
						cost = buildData.getBuyPay(buildingId, buildData.buFloor + 1);
						if (this.money > cost) {
							buildData.buBuildingId = buildingId;
							newFloor = buildData.buFloor + 1;
							break;
						}
					}
				} else {
					newFloor = buildData.buFloor + 1;
				}
			}
		}
		if (newFloor != -1) {
			ViewPlay.imgBG.selectPoint.x = buildData.buPos.x;
			ViewPlay.imgBG.selectPoint.y = buildData.buPos.y;
			// The purchase code is building id times 5 plus floor, so building 2 at floor 3 gives
			// 13.
			ViewPlay.imgBG.buyLand(buildData.buBuildingId * 5 + newFloor);
			RootViewController.shareDelegate.playSound("pay");
			ViewPlay.delegates.Invoke("waitForUpdateLandImage", 0.175f);
			bool godWorks = false;
			switch ((POSSESSION_ID)stick) {
				case POSSESSION_ID.pGOD_ANGLE_S:
				case POSSESSION_ID.pGOD_DEVIEL_S:
					if (ViewPlay.delegates.checkNPCWork()) {
						godWorks = true;
					}
					break;
				case POSSESSION_ID.pGOD_LUCK_S:
					if (buildData.buFloor > 0 && buildData.isUpGradable()) {
						godWorks = true;
					}
					break;
				case POSSESSION_ID.pGOD_LUCK_L:
					if (buildData.buFloor == 0 || buildData.isUpGradable()) {
						godWorks = true;
					}
					break;
				case POSSESSION_ID.pGOD_UNLUCK_S:
					if (buildData.buFloor > 0) {
						godWorks = true;
					}
					break;
				case POSSESSION_ID.pGOD_UNLUCK_L:
					godWorks = true;
					break;
			}
			// After buying, an active god shows its board and a develop center starts development.
			// Five floors, or three same-owner street lands, show the street boards; otherwise
			// play moves on.
			if (godWorks) {
				ViewPlay.delegates.waitForSystemBoard(0.35f, 14, stick, -1, -1, null);
			} else if (buildData.buBuildingId == 3) {
				this.AI_checkForDevelopCenter();
			} else {
				ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(buildData.buPos, true);
				arrayList.RemoveAt(arrayList.Count - 1);
				if (buildData.buFloor == 5) {
					RootViewController.shareDelegate.playSound("Effect 00075");
					ViewPlay.delegates.waitForSystemBoard(0.35f, 39, buildData.buOwner * 100, buildData.buOwner, -1, null);
				} else if (arrayList.Count >= 3 && buildData.buFloor > 0) {
					ViewPlay.delegates.waitForSystemBoard(0.35f, 40, buildData.buOwner * 100 + 1, buildData.buOwner, -1, null);
				} else if (arrayList.Count >= 3) {
					ViewPlay.delegates.waitForSystemBoard(0.35f, 40, buildData.buOwner * 100, buildData.buOwner, -1, null);
				} else {
					ViewPlay.imgBG.Invoke("goOnMove", 0.35f);
				}
			}
		} else {
			switch ((POSSESSION_ID)stick) {
				case POSSESSION_ID.pGOD_ANGLE_S:
				case POSSESSION_ID.pGOD_DEVIEL_S:
					if (ViewPlay.delegates.checkNPCWork()) {
						ViewPlay.delegates.waitForSystemBoard(0.35f, 14, stick, -1, -1, null);
						return;
					}
					break;
			}
			if (buildData.buBuildingId == 3) {
				this.AI_checkForDevelopCenter();
			} else {
				ViewPlay.imgBG.Invoke("goOnMove", 0f);
			}
		}
	}
	
	/// <summary>
	/// Bid decision for land builddata at nowPrice: returns -1 to quit, or a raise step from 0 to 3
	/// (raises of 0, 50, 100, 1000). Cash below half the land's worth quits, and a price above a
	/// third of cash returns 0.
	/// </summary>
	public int saleAI(int nowPrice, BuildData builddata) {
		if (builddata == null) {
			return 0;
		}
		ArrayList arrayList = ViewPlay.imgBG.caculateSequenceLand(builddata.buPos, false);
		int streetSize = (int)arrayList[arrayList.Count - 1];
		arrayList.RemoveAt(arrayList.Count - 1);
		bool isOwner = builddata.buOwner == this._id;
		int ownLands = 0;
		int tallLands = 0;
		int result = 0;
		foreach (BuildData buildData in arrayList) {
			if (buildData.buOwner == this._id) {
				ownLands++;
				if (builddata.buFloor >= 3) {
					tallLands++;
				}
			}
		}

		if (this.money < builddata.getTotalWorth() / 2) {
			return -1;
		}
		if (nowPrice > this.money / 3) {
			return 0;
		}
		float ownRate = (float)ownLands / (float)streetSize;
		int roll = Constants.rand.Next(100);
		if (ownRate >= 0.5f) {
			if (nowPrice < 200 && tallLands > 0 && ownLands >= streetSize - 1) {
				result = 3;
			} else if (roll < 90) {
				result = 2;
			} else if (roll < 95) {
				result = 1;
			} else {
				result = 0;
			}
			if (nowPrice > builddata.getTotalWorth() * 1.6f) {
				result--;
			}
		} else if (isOwner && roll < 75) {
			result = Constants.rand.Next(2) + 1;
		} else if (roll < 50) {
			result = ((Constants.rand.Next(10) < 3) ? 2 : 1);
		} else if (roll < 80) {
			result = 0;
		} else {
			result = -1;
		}

		// Lowers the step until cash covers the price plus the raise. At step 3 with price 150 and
		// cash 1100, the step needs 1150, so it drops to step 2, which needs 250.
		for (int[] raises = new int[]{0, 50, 100, 1000 }; result > 0 && this.money < nowPrice + raises[result]; result--) {
		}

		return result;
	}
	
	/// <summary>
	/// Makes at most one stock trade per turn, outside holidays and with one chance in three. It
	/// sells at most one holding and buys at most one stock, within a budget of this character's
	/// percentage of total cash.
	/// </summary>
	private bool AI_checkBuyStock() {
		if (!this.enableBuyStock) {
			return false;
		}
		if (RootViewController.shareDelegate.gamedata.isHoliday()) {
			return false;
		}
		this.closeBuyStock();
		if (Constants.rand.Next(3) < 2) {
			return false;
		}
		List<Dictionary<string, int>> saleList = new List<Dictionary<string, int>>();
		StockData saleStock = null;
		StockData buyStock = null;
		foreach (Owning current in this.ownStocks) {
			StockData stock = StockSystem.sharedSystem().getStock(current.stockId);
			// A stock at rate -7 cannot be sold, and one at rate 7 cannot be bought.
			if (stock.rate == -7f) {
				this.mylog(string.Format("{0} can't sale because rate = -limit.", stock.stockName));
			} else {
				bool sell = false;
				int price = stock.price / 100;
				int value = current.ownedNum * price;
				if (this.money + this.bank < RootViewController.shareDelegate.gamedata.defaultMoney / 8) {
					sell = true;
				} else if (this.money + this.bank < RootViewController.shareDelegate.gamedata.defaultMoney / 4 && Constants.rand.Next(100) < 30) {
					sell = true;
				} else if (stock.weekPrice > price && price > current.averageCost * 1.2f && stock.rate < 2f && Constants.rand.Next(100) < 30) {
					sell = true;
				} else if (stock.weekPrice > price && price > current.averageCost && stock.rate < 0f && Constants.rand.Next(100) < 30) {
					sell = true;
				} else if (price > current.averageCost * 1.25f) {
					sell = true;
				} else if (price > current.averageCost * 1.6f) {
					sell = true;
				} else {
					continue;
				}
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				dictionary.Add(Char.PROPERTY, value);
				dictionary.Add(Char.STOCKID, current.stockId);
				saleList.Add(dictionary);
			}
		}
		saleList.Sort(new Comparison<Dictionary<string, int>>(Char.CompareStockBuy));
		if (saleList.Count > 0) {
			saleStock = StockSystem.sharedSystem().getStock(saleList[0][Char.STOCKID]);
		}
		bool canBuy = true;
		float investedCost = 0f;
		// Budget: total cash of 100000 at rate 30 gives 30000; each buy is a fifth of the budget
		// in shares, capped by the shares available.
		double availableCost = Constants._AI_STOCK_RATE_[this._id] * (this.money + this.bank) / 100;
		foreach (Owning owned in this.ownStocks) {
			investedCost += owned.ownedNum * owned.averageCost;
		}
		if (this.credit > 0 && this.creditDeadline <= 16) {
			canBuy = false;
		} else if (investedCost >= availableCost) {
			canBuy = false;
		} else if (this.money + this.bank <= RootViewController.shareDelegate.gamedata.defaultMoney / 4 * RootViewController.shareDelegate.gamedata.govPriceIndex) {
			canBuy = false;
		}
		this.mylog("checkBuyStock avalidCost " + availableCost);
		List<Dictionary<string, int>> buyList = new List<Dictionary<string, int>>();
		int buyNum = 0;
		if (canBuy) {
			foreach (StockData stockData in StockSystem.sharedSystem().stocks) {
				int price = stockData.price / 100;
				if (stockData.rate == 7f) {
					this.mylog(string.Format("{0} can't buy because rate = limit.", stockData.stockName));
				} else {
					bool buy = false;
					if (investedCost < availableCost * 2.0 / 3.0 && Constants.rand.Next(9) == 0 && stockData.rate > 0.5f && StockData.marketIndex > 0f) {
						buy = true;
					} else if (investedCost < availableCost * 1.0 / 5.0 && Constants.rand.Next(12) == 0 && stockData.rate > 1.5f && StockData.marketIndex > 1f && stockData.price < stockData.initPrice / 5) {
						buy = true;
					} else if (investedCost < availableCost && stockData.price < stockData.initPrice * 0.6f) {
						buy = true;
					}
					if (buy) {
						int amount = (int)(availableCost / 5.0 / price);
						if (amount > stockData.amount) {
							amount = stockData.amount;
						}
						if (amount <= 0) {
							continue;
						}
						Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
						dictionary2.Add(Char.BUYNUM, amount);
						dictionary2.Add(Char.STOCKID, stockData.stockId);
						buyList.Add(dictionary2);
					}
				}
			}

			int range = (buyList.Count == 0) ? 1 : buyList.Count;
			int tried = 0;
			int index = Constants.rand.Next(range);
			// Starts at a random entry and wraps around, skipping the stock being sold and any
			// stock the bank cannot pay for.
			for (; tried < buyList.Count; tried++, index++) {
				index %= range;
				Dictionary<string, int> entry = buyList[index];
				StockData candidate = StockSystem.sharedSystem().getStock(entry[Char.STOCKID]);
				if (candidate == saleStock) {
					continue;
				}
				if (this.bank < entry[Char.BUYNUM] * candidate.price / 100) {
					continue;
				}
				buyStock = candidate;
				buyNum = entry[Char.BUYNUM];
				break;
			}
		}
		string text = string.Empty;
		if (saleStock != null) {
			Owning owning = null;
			foreach (Owning current in this.ownStocks) {
				if (current.stockId == saleStock.stockId) {
					owning = current;
				}
			}
			int ownedNum = owning.ownedNum;
			saleStock.amount += ownedNum;
			saleStock.total += ownedNum;
			this.bank = Game.plusInt(this.bank, ownedNum * saleStock.price / 100);
			// The whole holding is sold, so the entry is always removed.
			owning.ownedNum -= ownedNum;
			if (owning.ownedNum == 0) {
				owning.averageCost = 0f;
				this.ownStocks.Remove(owning);
			}
			ArrayList saleMsg = Game.arrayWithObjects(new object[]{saleStock.stockName, Game.numberCommaFormat(ownedNum) });
			string item = SYSTEM_MSG.msgType(10, 2, saleMsg);
			text += item;
		}
		if (buyStock != null) {
			Owning owning2 = null;
			foreach (Owning current in this.ownStocks) {
				if (current.stockId == buyStock.stockId) {
					owning2 = current;
				}
			}
			if (owning2 == null) {
				owning2 = new Owning(buyStock.stockId, 0, 0f);
				this.ownStocks.Add(owning2);
			}
			buyStock.amount -= buyNum;
			buyStock.total -= buyNum;
			this.bank -= buyNum * buyStock.price / 100;
			owning2.ownedNum += buyNum;
			// The new average cost weights old and new shares: 100 shares at 10 plus 50 at 16
			// gives 12.
			owning2.averageCost = (owning2.averageCost * (owning2.ownedNum - buyNum) + buyNum * buyStock.price / 100f) / owning2.ownedNum;
			this.ownStocks[this.ownStocks.IndexOf(owning2)] = owning2;
			ArrayList buyMsg = Game.arrayWithObjects(new object[]{buyStock.stockName, Game.numberCommaFormat(buyNum) });
			string buyText = SYSTEM_MSG.msgType(10, 1, buyMsg);
			if (!text.Equals(string.Empty)) {
				text += "\n";
			}
			text += buyText;
		}
		if (saleStock != null || buyStock != null) {
			ArrayList boardMsg = Game.arrayWithObjects(new object[]{text });
			ViewPlay.delegates.startSystemBoardEvent(10, 0, this._id, boardMsg);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Rebalances cash toward this character's target percentage when it is 25 points or more away.
	/// With 100000 in total, 20000 in cash and a target of 60, 40000 moves from bank to cash. A
	/// bank block stops withdrawals.
	/// </summary>
	private void AI_checkForBank() {
		double totalCash = this.getTotalCash();
		if (totalCash != 0.0) {
			int saveRate = (int)(this.money / totalCash * 100.0);
			int shouldSaveRate = Constants._AI_BANK_RATE_[this._id];
			this.mylog(string.Format("_EVENT_BANK_ saveRate : {0} shouldSaveRate:{1}", saveRate, shouldSaveRate));
			if (saveRate <= shouldSaveRate - 25 || saveRate >= shouldSaveRate + 25) {
				double transfer = Mathf.Floor((float)(totalCash * shouldSaveRate / 100.0 - this.money));
				if (transfer > 0.0 && this.isBankBlock()) {
					transfer = 0.0;
				}
				ArrayList transferMsg = Game.arrayWithObjects(new object[]{Game.numberCommaFormat(Math.Abs(transfer)) });
				if (transfer != 0.0) {
					if (transfer > 0.0) {
						this.money = Game.plusInt(this.money, (int)transfer);
						this.bank -= (int)transfer;
						ViewPlay.delegates.startSystemBoardEvent(10, 54, this._id, transferMsg);
						return;
					}
					this.money = Game.plusInt(this.money, (int)transfer);
					this.bank -= (int)transfer;
					ViewPlay.delegates.startSystemBoardEvent(10, 55, this._id, transferMsg);
					return;
				}
			}
		}
		// With no rebalance, on step 0 the AI either takes or repays a loan. Without credit it
		// borrows (one time in ten, or when under 30000 in total) a percentage of 1.8 times
		// defaultMoney for 30 rounds. With credit it repays in full once six or fewer rounds
		// remain and the bank can cover it.
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		if (RootViewController.shareDelegate.gamedata.step == 0) {
			if (this.credit == 0) {
				if (Constants.rand.Next(10) == 0 || this.getTotalCash() < 30000.0) {
					int creditLimit = (int)(RootViewController.shareDelegate.gamedata.defaultMoney * 1.8f);
					int loan = Constants._AI_BANK_CREDIT_RATE_[this._id] * creditLimit / 100;
					if (loan > 0 && !this.isBankBlock()) {
						this.credit = loan;
						this.creditDeadline = 30;
						this.bank = Game.plusInt(this.bank, loan);
						ArrayList loanMsg = Game.arrayWithObjects(new object[]{Game.numberCommaFormat(this.credit) });
						ViewPlay.delegates.startSystemBoardEvent(10, 56, this._id, loanMsg);
						return;
					}
				}
			} else if (this.creditDeadline <= 6 && this.bank >= this.credit) {
				int repay = this.credit;
				this.bank -= repay;
				this.credit -= repay;
				if (this.credit == 0) {
					this.creditDeadline = 0;
				}
				ArrayList repayMsg = Game.arrayWithObjects(new object[]{Game.numberCommaFormat(repay) });
				ViewPlay.delegates.startSystemBoardEvent(10, 57, this._id, repayMsg);
				return;
			}
		}
		ViewPlay.imgBG.goOnMove();
	}
	
	/// <summary>
	/// Buys up to the smallest of the valid numbers left, the tickets left this round and the
	/// tickets affordable at half price, then picks a random count from 0 to that limit. With cash
	/// 2500, a half price of 1000 and one ticket already held, the limit is 2.
	/// </summary>
	private bool AI_checkBuyAutoLotto() {
		if (!this.enableBuyLotto) {
			return false;
		}
		if (this.getTotalCash() < 10000.0 && RootViewController.shareDelegate.gamedata.lottery == 0) {
			return false;
		}
		if (Constants.rand.Next(3) == 0 && this.money >= GameData.aLottoAmount() / 2) {
			List<int> validNumbers = GameData.validLotto();
			int count = Mathf.Clamp(validNumbers.Count, 0, Mathf.Min(3 - this.buyLottoCount, this.money / (GameData.aLottoAmount() / 2)));
			if (count > 0) {
				count = Constants.rand.Next(count + 1);
			}
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					int index = Constants.rand.Next(validNumbers.Count);
					this.buyLotteryAuto(validNumbers[index]);
					validNumbers.RemoveAt(index);
					this.buyLottoCount++;
				}
				this.closeBuyLotto();
				ViewPlay.delegates.startSystemBoardEvent(10, 51, ViewPlay.delegates.getCurrChar()._id, null);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Buys one full-price ticket when affordable; otherwise continues the move.
	/// </summary>
	public bool AI_checkForBuyLottery() {
		bool willBuy = true;
		if (this.getTotalCash() < 10000.0 && RootViewController.shareDelegate.gamedata.lottery == 0) {
			willBuy = false;
		}
		if (willBuy && this.money >= GameData.aLottoAmount()) {
			List<int> validNumbers = GameData.validLotto();
			if (validNumbers.Count > 0) {
				this.buyLottery(validNumbers[Constants.rand.Next(validNumbers.Count)]);
				ViewPlay.delegates.startSystemBoardEvent(10, 51, this._id, null);
				return true;
			}
		}
		ViewPlay.imgBG.goOnMove();
		return false;
	}
	
	/// <summary>
	/// Chooses a magic item from the rank: alone in the rank picks card or turn, sharing the rank
	/// adds stay, and outside the rank picks one of five harmful items.
	/// </summary>
	public int AI_checkMagicItem(int select_condition) {
		int result = -1;
		bool inRank = false;
		int count = 0;
		List<int> rank = MagicView.checkMagicRank((MAGIC_SPEAK_INDEX)select_condition);
		count = rank.Count;
		inRank = rank.Contains(this._id);
		if (inRank && count == 1) {
			MAGIC_ITEM[] items = new MAGIC_ITEM[]{MAGIC_ITEM.MAGIC_GET_CARD, MAGIC_ITEM.MAGIC_TURN };
			result = (int)items[Constants.rand.Next(2)];
		} else if (inRank) {
			MAGIC_ITEM[] items = new MAGIC_ITEM[]{MAGIC_ITEM.MAGIC_GET_CARD, MAGIC_ITEM.MAGIC_STAY, MAGIC_ITEM.MAGIC_TURN };
			result = (int)items[Constants.rand.Next(3)];
		} else {
			MAGIC_ITEM[] items = new MAGIC_ITEM[]{MAGIC_ITEM.MAGIC_JAIL, MAGIC_ITEM.MAGIC_HOS, MAGIC_ITEM.MAGIC_DESTROY, MAGIC_ITEM.MAGIC_SALE_CARDS, MAGIC_ITEM.MAGIC_SAVE_MONEY };
			result = (int)items[Constants.rand.Next(5)];
		}
		return result;
	}
	
	/// <summary>
	/// Sticks the nearest visible god, chosen at random among ties, spending card 14; with no
	/// visible god, a board message is shown.
	/// </summary>
	public void checkDoStickGod() {
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		foreach (NPC nPC in ViewPlay.imgBG.npcData) {
			if (nPC.npcId < 810) {
			} else if (nPC.imgNPC.renderer.isVisible) {
				int distance = (int)Mathf.Max(Mathf.Abs(nPC.npcPos.x - this.currPos.x), Mathf.Abs(nPC.npcPos.y - this.currPos.y));
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add(Char.STEP, distance);
				dictionary.Add(Char.NPCID, nPC);
				list.Add(dictionary);
			}
		}
		if (list.Count > 0) {
			this.throwCardId(14);
			list.Sort(new Comparison<Dictionary<string, object>>(Char.CompareStep));
			int nearest = (int)list[0][Char.STEP];
			int nearestCount = 0;
			foreach (Dictionary<string, object> dictionary2 in list) {
				if ((int)dictionary2[Char.STEP] == nearest) {
					nearestCount++;
				} else {
					break;
				}
			}
			NPC target = (NPC)list[Constants.rand.Next(nearestCount)][Char.NPCID];
			target.work();
		} else {
			ViewPlay.delegates.startSystemBoardEvent(10, 45, -1, null);
		}
	}
	
	/// <summary>
	/// Applies a mini-game reward: roulette yields an NPC id, match-card yields cards (an AI then
	/// trims its hand to cardMax), and any other game adds card points.
	/// </summary>
	public void checkGameReward(GAME_ID gameid, object reward) {
		if (gameid == GAME_ID.GAME_ROULETTE) {
			NPC nPC = NPC.newNPC(int.Parse(string.Empty + reward));
			nPC.work();
		} else if (gameid == GAME_ID.GAME_MATCH_CARD) {
			foreach (int cardid in (List<int>)reward) {
				this.buyCard(cardid);
			}
			if (this.isAI && this.allCards.Count > RootViewController.shareDelegate.gamedata.cardMax) {
				this.checkForThrowCard(this.allCards.Count - RootViewController.shareDelegate.gamedata.cardMax);
			}
			ViewPlay.delegates.startSystemBoardEvent(10, 60, this._id, new ArrayList(((List<int>)reward).ToArray()));
		} else {
			this.cardPoint += int.Parse(string.Empty + reward);
			ViewPlay.delegates.updateCharNumberInfoImage();
			ViewPlay.delegates.startSystemBoardEvent(10, 58, this._id, Game.arrayWithObjects(new object[]{string.Empty + reward }));
		}
	}
	
	/// <summary>
	/// AI turn step. When standing, it tries a card, then stocks, then the lottery, and breaks out
	/// as soon as one of them starts something. If none does, it rolls the dice and returns.
	/// </summary>
	public void AI() {
		switch (this.go_state) {
			case DO_STATE_ID._DO_STAND:
				this.mylog("go_state _DO_STAND");
				// A break here ends only the first switch, so the happendEvent switch below still
				// runs.
				if (this.checkForUseCard(ViewPlay.delegates.testCardID)) {
					break;
				}
				this.closeUseCard();
				if (this.AI_checkBuyStock()) {
					break;
				}
				this.closeBuyStock();
				if (this.AI_checkBuyAutoLotto()) {
					break;
				}
				this.closeBuyLotto();
				this.mylog("go_state _DO_DICE");
				this.go_state = DO_STATE_ID._DO_DICE;
				ViewPlay.delegates.startPlayDice();
				return;
			// Re-entering in the dice state rolls again without the card, stock and lottery
			// checks.
			case DO_STATE_ID._DO_DICE:
				this.mylog("go_state _DO_DICE");
				this.go_state = DO_STATE_ID._DO_DICE;
				ViewPlay.delegates.startPlayDice();
				return;
		}
		switch (ViewPlay.delegates.happendEvent) {
			case EVENT_ID._EVENT_UPGRADE_LAND_:
				this.AI_checkForBuyLand();
				break;
			case EVENT_ID._EVENT_BANK_:
				this.AI_checkForBank();
				break;
			case EVENT_ID._EVENT_GAME_: {
				this.mylog("_EVENT_GAME_");
				// The game id is the layer-1 value minus 40, so 43 gives 3.
				int gameId = ViewPlay.imgBG.map(1, (int)this.currPos.x, (int)this.currPos.y) - 41 + 1;
				this.checkGameReward((GAME_ID)gameId, LittleGameBase.AI_PLAY((GAME_ID)gameId));
				break;
			}
			case EVENT_ID._EVENT_CARD_STORE_:
				this.mylog("_EVENT_CARD_STORE_");
				// Passing -1 lets checkForThrowCard discard freely before buying.
				this.checkForThrowCard(-1);
				this.AI_checkForBuyCard();
				break;
		}
	}
}
