using System;

// The game's tables (GameData's base class). Values that the code shows are kept (literal ids, sizes, the amounts GameData and
// ViewPlay compare with); the rest are the plainest values that make the rules work, marked "chosen".
public class Constants
{
	// map ids, in the order of the map names of RootViewController.loadLandNameData (VELDAVEL has no map there)
	public enum LEVEL_ID {
		_LEVEL_TAIWAN_, _LEVEL_CHINA_, _LEVEL_MINI_, _LEVEL_USA_, _LEVEL_STAR_, _LEVEL_HK_, _LEVEL_JP_, _LEVEL_HL_, _LEVEL_SYDNEY_,
		_LEVEL_PAL_, _LEVEL_KOREA_, _LEVEL_SWD_, _LEVEL_PAL5_IL_, _LEVEL_PAL5_SS_, _LEVEL_DINOSAUR_, _LEVEL_AMUSEPK_, _LEVEL_OAHU_,
		_LEVEL_ANTARCTICA_, _LEVEL_PARIS_, _LEVEL_LONDON_, _LEVEL_WATER_, _LEVEL_TREASURE_, _LEVEL_VELDAVEL_
	}
	// NPC ids (see NPC_ID): CHU is the first god, the three others are the gift givers and the dog that every board keeps
	public enum NPCID { NPC_ID_BALANCE = 803, NPC_ID_FORSALE = 804, NPC_ID_CRUSH = 805, NPC_ID_COLLECT = 807, NPC_ID_CHU = 810 }

	// seeded from RICHMAN_SEED when it is set, so that a run can be repeated
	public static Random rand = Environment.GetEnvironmentVariable("RICHMAN_SEED") is string seed && int.TryParse(seed, out int s) ? new Random(s) : new Random();

	/// <summary>
	/// Degrees to radians in float, so 180 gives about 3.14159 and 90 gives about 1.5708.
	/// </summary>
	public static float radians(float degrees) { return degrees * (float)Math.PI / 180f; }
	// the price index is the whole part of the ratio (ViewPlay casts it to int)
	public static float found(float v) { return (float)Math.Floor(v); }
	// road tiles of map layer 0 are 2..17 (see MAP_ID), 12 is the dotted one
	public static bool isRoadMapID(int mapId) { return mapId >= 2 && mapId <= 17; }
	public static bool isRoadDotMapID(int mapId) { return mapId == 12; }
	// the sides each road tile joins (DIR_ID: 0 up, 1 right, 2 down, 3 left), indexed by tile - 2
	public static int[][] map_pic_dirs = {
		new int[] {0, 1, -1, -1}, new int[] {1, 2, -1, -1}, new int[] {2, 3, -1, -1}, new int[] {0, 3, -1, -1},	// 2..5 corners
		new int[] {1, 3, -1, -1}, new int[] {0, 2, -1, -1},						// 6, 7 straight
		new int[] {0, 2, -1, -1}, new int[] {0, 2, -1, -1}, new int[] {1, 3, -1, -1}, new int[] {1, 3, -1, -1},	// 8..11 beside lands
		new int[] {0, 1, 2, 3},													// 12 dotted
		new int[] {0, 1, 2, -1}, new int[] {1, 2, 3, -1}, new int[] {0, 2, 3, -1}, new int[] {0, 1, 3, -1},		// 13..16 T
		new int[] {0, 1, 2, 3}													// 17 crossing
	};

	// no ad, offer-wall or Tapjoy account here
	public static string ADMOB_ID = string.Empty, ADMOB_INTERSTITIAL_ID = string.Empty, ADMOB_MID_ID = string.Empty,
		ADMOB_MID_ID_LANRIVIK = string.Empty, ADMOB_SMART_ID = string.Empty, ADMOB_TEST_DEVICE = string.Empty,
		JSADWAY_ID = string.Empty, JSADWAY_MEDIAID = string.Empty, JSADWAY_SITEKEY = string.Empty,
		TapJoy_APPID = string.Empty, TapJoy_SECRETKEY = string.Empty;

	// --- a new game (SelectView) ---
	public const int _VALID_LEVELS_ = 22;						// GameData keeps 22 completed-map flags
	// [0] = bankrupt everyone else (String 1,0); the others are chosen money targets above every starting amount
	public static int[] _WIN_CONDITION_ = { 0, 300000, 500000, 1000000, 2000000 };
	// 50000 / 100000 / 200000 are the amounts GameData.aLottoAmount prices; 20000 chosen; the default is the middle one
	public static int[] _INIT_MONEY_ = { 20000, 50000, 100000, 200000 };
	// months (-1 = no limit, String 1,1); chosen
	public static int[] _GAME_TIME_ = { -1, 3, 6, 12, 24 };
	/// <summary>
	/// Three choices, from two to four players, which matches the four seats.
	/// </summary>
	public static int[] _TOTALPLAYER_NUM_ = { 2, 3, 4 };		// four seats
	public static int[] _PLAYER_NUM_ = { 1, 2, 3, 4 };

	// --- board ---
	public const int _VALID_MAP_NPC_NUMS_ = 22;
	/// <summary>
	/// One entry for each map id 0..21, the same count as _VALID_MAP_NPC_NUMS_.
	/// </summary>
	public static int[] _MAP_NPC_NUMS_ = { 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 };	// gods on a map, chosen
	// the bad gods (POSSESSION_ID 4..7 and 9): kept off the board for the first 31 rounds, sent away by the release card
	public const int _NPC_STATE_FIRE_ = 4, _NPC_STATE_CRASH_ = 5, _NPC_STATE_BOMB_ = 6, _NPC_STATE_STAIR_ = 7, _NPC_STATE_LOST_ = 9;
	// tall buildings (BUILD_ID 1..5) by floor 0..5, before GameData.govPriceIndex; [b][0] is the land; a floor with cost 0 can't be
	// built. Row 0 (houses) only says that houses have floors 1..5: their prices come from the map's price file. Chosen amounts.
	public static int[][] _LAND_COST_ = {
		new int[] { 0, 1, 1, 1, 1, 1 },
		new int[] { 2000, 3000, 4000, 5000, 6000, 8000 },
		new int[] { 2000, 3000, 4000, 5000, 6000, 8000 },
		new int[] { 2000, 4000, 5000, 6000, 7000, 9000 },
		new int[] { 2000, 5000, 6000, 8000, 10000, 12000 },
		new int[] { 2000, 5000, 6000, 8000, 10000, 12000 }
	};
	/// <summary>
	/// Indexed [BUILD_ID][floor] like _LAND_COST_. Rows 2, 4 and 5 are per unit: a gas station at
	/// floor 3 walked 4 steps charges 800 × 4 = 3200 before the price index.
	/// </summary>
	public static int[][] _LAND_FEE_ = {
		new int[] { 0, 0, 0, 0, 0, 0 },
		new int[] { 200, 400, 600, 800, 1000, 1500 },
		new int[] { 100, 100, 150, 200, 250, 300 },			// gas station: times the steps walked
		new int[] { 200, 400, 600, 800, 1000, 1500 },
		new int[] { 200, 300, 500, 700, 900, 1200 },		// roulette buildings: times the wheel's value
		new int[] { 200, 300, 500, 700, 900, 1200 }
	};
	/// <summary>
	/// A roulette building at floor 2 on a sector worth 3 charges 500 × 3 = 1500.
	/// </summary>
	public static int[] _ROULETTE_VALUE = { 1, 2, 3, 1, 2, 3 };	// six sectors; chosen
	/// <summary>
	/// The order follows buttons 1..3, so the first button always raises by 1000.
	/// </summary>
	public static int[] _GOV_SALE_BASE_ADD_PRICE_ = { 1000, 100, 50 };	// auction raises of buttons 1-3: Char.saleAI checks it can pay 1000/100/50 for them
	// the cards a development centre makes, one more per floor, and the rounds each takes; chosen
	public static int[] _DEVELOP_CARD_ = { (int)CARD_ID._CARD_ASSIGN_DICE_, (int)CARD_ID._CARD_BARRIER_, (int)CARD_ID._CARD_BUILDUP_,
		(int)CARD_ID._CARD_ANGLE_, (int)CARD_ID._CARD_NUCLEAR_ };
	/// <summary>
	/// This is parallel to _DEVELOP_CARD_, and both must keep five entries. The card at place n
	/// takes the rounds at place n.
	/// </summary>
	public static int[] _CARD_DEVELOP_DAYS_ = { 3, 4, 5, 6, 8 };
	/// <summary>
	/// 21 = 3 rows × 7.
	/// </summary>
	public const int LOTTO_NUM_MAX = 21;						// three rows of seven on LotteryView
	// news 0..19 (NewsView): 2..4 money won, 5/6 tax %, 9/10 days unable to move, 11 cleaning cost, 13 fee-free days, 14 bank %; chosen
	public static int[] _NEWS_VALUE_ = { 0, 0, 2000, 3000, 5000, 10, 5, 0, 0, 1, 2, 2000, 0, 3, 10, 0, 0, 0, 0, 0 };
	// destiny 0..22 (DestinyView): 0 loan, 1 lucky days, 2 % of the others' bank, 4 tour days, 5/6/8/9/21 payments, 7/10/20 from
	// the tables below, 12/13 cards won/lost, 14 money won, 15 money lost, 17 days away, 18/19 days in jail, 22 days in hospital; chosen
	public static int[] _DESTINY_VALUE_ = { 10000, 3, 10, 0, 3, -1000, -2000, 0, -3000, -1500, 0, 0, 2, -2, 5000, -2000, 0, 3, 2, 3, 0, -1000, 3 };
	public static int[] _DESTINY_8_VALUE_ = { -2000, -1000, 1000, 2000, 3000 };
	public static int[] _DESTINY_11_VALUE_ = { -3000, -2000, -1000 };
	public static int[] _DESTINY_21_VALUE_ = { -500, -1000, -1500 };

	// --- cards (ids 0..47, see CARD_ID) ---
	public static int[] _USEFUL_CARD_ = {
		0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23,
		24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44, 45, 46, 47 };
	// copies of each card in the deck; chosen
	public static int[] _CARD_VALID_NUMBER_ = {
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
	// card points; chosen (the mood lines count 50 points as much)
	public static int[] _CARD_PRICE_ = {
		50, 50, 20, 40, 40, 60, 60, 60, 40, 30, 20, 30, 30, 20, 20, 30, 30, 40, 40, 20, 20, 30, 20, 20,
		20, 30, 30, 40, 50, 40, 80, 20, 50, 50, 50, 50, 50, 50, 30, 30, 40, 40, 30, 30, 50, 50, 40, 30 };
	// 0 against others, 1 protection, 2 for oneself (the AI buys and throws by these); chosen
	public static int[] _CARD_ATTRIBUTE_ = {
		2, 2, 0, 2, 0, 2, 0, 0, 0, 0, 0, 0, 1, 1, 2, 2, 0, 0, 2, 0, 0, 2, 2, 2,
		0, 0, 2, 2, 2, 2, 0, 1, 0, 0, 2, 2, 2, 0, 0, 0, 1, 1, 1, 0, 0, 0, 0, 0 };
	// cards every player starts with in a channel that has no card list of its own; chosen
	public static int[] _INIT_CARDS_ = { (int)CARD_ID._CARD_ASSIGN_DICE_, (int)CARD_ID._CARD_TURN_, (int)CARD_ID._CARD_BARRIER_ };
	/// <summary>
	/// All three tables come from perChar, so each has 41 rows that are one _INIT_CARDS_ array.
	/// Writing to any row changes every character in all three channels.
	/// </summary>
	public static int[][] CHAR_PERSONAL_CARD_CM_ = perChar(_INIT_CARDS_);
	public static int[][] CHAR_PERSONAL_CARD_CMJP_ = perChar(_INIT_CARDS_);
	public static int[][] CHAR_PERSONAL_CARD_SWD_CM = perChar(_INIT_CARDS_);
	// a character's own card (Jeremy Lin, Li Xiaoyao, Linner, Lin Yueru, Anu), given at the start and on the 1st of each month
	public static int[][] CHAR_MONTHLY_CARD_ = charCards(new int[] { -1 });
	/// <summary>
	/// {-1} is the card id for none, and every character shares this one row.
	/// </summary>
	public static int[][] CHAR_NY_MONTHLY_CARD_ = perChar(new int[] { -1 });
	public static int[][] _CHAR_OPEN_CARD_ = charCards(new int[0]);
	/// <summary>
	/// The string has 41 letters, one for each char id 0..40, and id 6 still takes a slot. Any
	/// letter other than W reads as a man.
	/// </summary>
	public static SEXUAL_ID[] CHAR_SEXUAL = sexes("MMWMWWMMWMWMMWMWWWWMWMMWWMMWMMWMMWMMMMMWW");

	// --- AI, per character; chosen ---
	public static int[] _AI_BANK_RATE_ = perCharInt(50);			// % of the cash kept in the pocket
	/// <summary>
	/// Each of these per-character tables has 41 slots indexed by CHAR_ID. perChar rows are shared
	/// arrays.
	/// </summary>
	public static int[] _AI_BANK_CREDIT_RATE_ = perCharInt(30);		// % of the credit limit borrowed
	public static int[] _AI_STOCK_RATE_ = perCharInt(20);			// % of the wealth put in stocks
	/// <summary>
	/// The five building percentages add up to 100.
	/// </summary>
	public static int[][] _AI_BUILDING_TYPE_ = perChar(new int[] { 20, 20, 20, 20, 20 });	// % for buildings 1..5
	/// <summary>
	/// 40 + 30 + 20 + 10 = 100.
	/// </summary>
	public static int[][] _AI_BUY_CARD_RATE_ = perChar(new int[] { 40, 30, 20, 10 });		// % to buy 0..3 cards
	public static int[][] _AI_BUY_CARD_ATTRIBUTE_RATE_ = perChar(new int[] { 50, 50, 50 });	// % by card attribute
	public static int[][] _AI_MUST_BUY_CARD_ = perChar(new int[0]);
	public static int[][] _AI_SALE_CARD_ATTRIBUTE_LIST_ = perChar(new int[] { 2, 0, 1 });		// attributes thrown first

	// --- what the channel sells (MyAppStore): the default channel's lists, which the carrier lists copy ---
	// the maps whose data ships (textmap/map_taiwan, map_china and their text tables): both open, none sold; the channels whose
	// SelectView sells maps by ticket (_APPSTORE_, _GOOGLE_PLAY_) sell China and two characters; MyAppStore's `default` reads
	// these lists in every channel, the plain one too, so they follow the channel
	static bool sells() { return MySettings.APP_SALE_MODE == SALE_MODE._APPSTORE_ || MySettings.APP_SALE_MODE == SALE_MODE._GOOGLE_PLAY_; }
	/// <summary>
	/// China is both open and, in selling channels, for sale.
	/// </summary>
	public static int[] _MAP_OPEN_ = { (int)LEVEL_ID._LEVEL_TAIWAN_, (int)LEVEL_ID._LEVEL_CHINA_ };
	/// <summary>
	/// sells() is read on every access, so this follows APP_SALE_MODE at run time. Each read builds
	/// a new array, so two reads never compare equal by reference.
	/// </summary>
	public static int[] _MAP_FOR_SALE_ { get { return sells() ? new int[] { (int)LEVEL_ID._LEVEL_CHINA_ } : new int[0]; } }
	/// <summary>
	/// All of these names point to the one _MAP_OPEN_ array, so an edit through any of them changes
	/// them all.
	/// </summary>
	public static int[] _MAP_OPEN_WO_STORE_ = _MAP_OPEN_, _MAP_OPEN_CM_STORE_ = _MAP_OPEN_, _MAP_OPEN_CMJP_STORE_ = _MAP_OPEN_,
		_MAP_OPEN_CCMG_STORE_ = _MAP_OPEN_, _MAP_OPEN_CT_STORE_ = _MAP_OPEN_, _MAP_OPEN_SWD_CM360_STORE_ = _MAP_OPEN_,
		_MAP_OPEN_SWD_CM_STORE_ = _MAP_OPEN_;
	/// <summary>
	/// These four names share one empty array.
	/// </summary>
	public static int[] _MAP_FOR_SALE_CM_STORE_ = new int[0], _MAP_FOR_SALE_CT_STORE_ = _MAP_FOR_SALE_CM_STORE_,
		_MAP_FOR_SALE_SWD_CM360_STORE_ = _MAP_FOR_SALE_CM_STORE_, _MAP_FOR_SALE_SWD_CM_STORE_ = _MAP_FOR_SALE_CM_STORE_;
	/// <summary>
	/// This is the same array as _MAP_OPEN_, not a copy.
	/// </summary>
	public static int[] _MAP_FOR_GIFT_ = _MAP_OPEN_;
	public static int[][] _MAP_OPEN_CHAR_ = { new int[0] };
	public static string[] mapStr = { "taiwan", "china", "mini", "america", "star", "hongkong", "japan", "netherlands", "sydney",
		"pal", "korea", "swd", "pal5il", "pal5ss", "dinosaur", "amusementpark", "oahu", "southpole", "paris", "london", "water", "treasure" };
	// the characters one can play: all but the empty id 6 and the two hidden ones (38, 40), which stay locked
	public static int[] _OPEN_CHAR_ = { 0, 1, 2, 3, 4, 5, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25,
		26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 39 };
	/// <summary>
	/// Every channel list is the _OPEN_CHAR_ array itself.
	/// </summary>
	public static int[] _OPEN_CHAR_WO_ = _OPEN_CHAR_, _OPEN_CHAR_CM_ = _OPEN_CHAR_, _OPEN_CHAR_CMJP_ = _OPEN_CHAR_,
		_OPEN_CHAR_CCMG_ = _OPEN_CHAR_, _OPEN_CHAR_CT_ = _OPEN_CHAR_, _OPEN_CHAR_CM360_ = _OPEN_CHAR_, _OPEN_CHAR_SWD_CM_ = _OPEN_CHAR_;
	/// <summary>
	/// Ids 38 and 40 are left out of _OPEN_CHAR_.
	/// </summary>
	public static int[] _CHAR_FOR_OPEN_HIDE_ = { (int)CHAR_ID._CHAR_EGRU_, (int)CHAR_ID._CHAR_WEDNESDAY_ };
	// sold for ingots at _CHAR_PRICE_ (MyAppStore.getCharsForTokenSale keeps those of _CHAR_FOR_SALE_)
	public static int[] _CHAR_FOR_TOKEN_SALE_ = { (int)CHAR_ID._CHAR_JEREMYLIN_, (int)CHAR_ID._CHAR_ANU_ };
	/// <summary>
	/// When selling, this returns _CHAR_FOR_TOKEN_SALE_ itself, so a caller's write changes that
	/// list. Otherwise each read returns a new empty array.
	/// </summary>
	public static int[] _CHAR_FOR_SALE_ { get { return sells() ? _CHAR_FOR_TOKEN_SALE_ : new int[0]; } }
	public static int[] _CHAR_FOR_SALE_CM_ = new int[0], _CHAR_FOR_SALE_SWD_CM_ = new int[0];
	public static int[] _CHAR_FOR_COIN_SALE_ = new int[0], _CHARVEHICLE_FOR_TOKEN_SALE_ = new int[0];
	// cards sold for ingots
	public static int[] _CCARD_FOR_SALE_ = { (int)CARD_ID._CARD_FREE_, (int)CARD_ID._CARD_ASSIGN_DICE_, (int)CARD_ID._CARD_BUILDUP_,
		(int)CARD_ID._CARD_ANGLE_, (int)CARD_ID._CARD_REVENGE_, (int)CARD_ID._CARD_IMPUTE_, (int)CARD_ID._CARD_GUILTY_FREE_, (int)CARD_ID._CARD_NUCLEAR_ };
	/// <summary>
	/// _MONEY_CARD_SWD_CM_ is also this array.
	/// </summary>
	public static int[] _CCARD_FOR_SALE_WO_ = _CCARD_FOR_SALE_, _CCARD_FOR_SALE_CM_ = _CCARD_FOR_SALE_,
		_CCARD_FOR_SALE_CMJP_ = _CCARD_FOR_SALE_, _MONEY_CARD_SWD_CM_ = _CCARD_FOR_SALE_;
	public static int[] _CCARD_FOR_DEFAULT1_ = new int[0];
	/// <summary>
	/// Indexed by card id 0..47, unlike _CCARD_PRICE_CMJP_, which is indexed by place.
	/// </summary>
	public static int[] _CCARD_PRICE_ = perCardInt(10);						// ingots by card id
	/// <summary>
	/// There are eight prices, one for each of the eight cards in _CCARD_FOR_SALE_, in the same
	/// order.
	/// </summary>
	public static int[] _CCARD_PRICE_CMJP_ = { 10, 10, 10, 10, 10, 10, 10, 10 };	// by place in _CCARD_FOR_SALE_CMJP_
	/// <summary>
	/// One price for each map id 0..21.
	/// </summary>
	public static int[] _TICKET_PRICE_ = { 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50, 50 };
	public static int[] _CHAR_PRICE_ = perCharInt(100);

	/// <summary>
	/// 41 covers char ids 0..40, including the empty id 6.
	/// </summary>
	static int[] perCharInt(int v) { int[] a = new int[41]; for (int i = 0; i < a.Length; i++) a[i] = v; return a; }
	/// <summary>
	/// 48 covers card ids 0..47. Ids 48..50 fall outside every table built here.
	/// </summary>
	static int[] perCardInt(int v) { int[] a = new int[48]; for (int i = 0; i < a.Length; i++) a[i] = v; return a; }
	/// <summary>
	/// Every slot holds the same row reference, not a copy.
	/// </summary>
	static int[][] perChar(int[] row) { int[][] a = new int[41][]; for (int i = 0; i < a.Length; i++) a[i] = row; return a; }
	/// <summary>
	/// Starts from the shared row, then gives five characters arrays of their own, so only those
	/// five rows differ.
	/// </summary>
	static int[][] charCards(int[] none) {
		int[][] a = perChar(none);
		a[(int)CHAR_ID._CHAR_JEREMYLIN_] = new int[] { (int)CARD_ID._CARD_JEREMY_ };
		a[(int)CHAR_ID._CHAR_LISHIAUYAU_] = new int[] { (int)CARD_ID._CARD_LISHIAUYAU_ };
		a[(int)CHAR_ID._CHAR_LINNER_] = new int[] { (int)CARD_ID._CARD_LINNER_ };
		a[(int)CHAR_ID._CHAR_LINYUERU_] = new int[] { (int)CARD_ID._CARD_LINYERU_ };
		a[(int)CHAR_ID._CHAR_ANU_] = new int[] { (int)CARD_ID._CARD_ANU_ };
		return a;
	}
	static SEXUAL_ID[] sexes(string s) { SEXUAL_ID[] a = new SEXUAL_ID[s.Length]; for (int i = 0; i < s.Length; i++) a[i] = s[i] == 'W' ? SEXUAL_ID.WOMAN : SEXUAL_ID.MAN; return a; }
}
