// The game's enums. Values follow what the callers show: literal ids in the decompiled files (Char.cs, UpgradeLandView.cs,
// NPC.cs ...), tables indexed by them and the String sections/lines they select. Where the code shows nothing the members
// are numbered in order from 0.

// SALE_MODE is MySettings.SALE_MODE, LEVEL_ID is Constants.LEVEL_ID (so GameData.LEVEL_ID.X and LEVEL_ID.X name one type).
global using SALE_MODE = MySettings.SALE_MODE;
global using LEVEL_ID = Constants.LEVEL_ID;

namespace RichMan {}
namespace Ex {}

/// <summary>
/// Numbered 0..9 in order, so inserting a member shifts every later value.
/// </summary>
public enum STATE_ID { LOGO, MENU, SELECTLOAD, SELECT, LOADGAME, SAVEGAME, PLAY, SETTING, HELP, LITTLEGAME }
public enum SL_MODE { LOAD_MODE, SAVE_MODE }
// _EVENT_NORMAL_ is no event too: a tap on the board shows land info when it is NORMAL (BackGroundView.pressLand/pressRoad)
// and ViewPlay.startLandInfo only when it is NON
public enum EVENT_ID {
	/// <summary>
	/// _EVENT_NORMAL_ and _EVENT_NON_ are both 0, so a switch can hold only one of them as a case
	/// label. _EVENT_DICE_ is 1.
	/// </summary>
	_EVENT_NON_, _EVENT_NORMAL_ = _EVENT_NON_, _EVENT_DICE_, _EVENT_SELECT_DICE_, _EVENT_SELECT_CHAR_, _EVENT_SELECT_LAND_, _EVENT_LAND_INFO_,
	_EVENT_CARD_USE_, _EVENT_CARD_STORE_, _EVENT_UPGRADE_LAND_, _EVENT_DEVELOP_, _EVENT_CHARGE_, _EVENT_NPC_WORK_, _EVENT_NEWS_,
	_EVENT_DESTINY_, _EVENT_BANK_, _EVENT_BANK_CACULATE_, _EVENT_GAME_, _EVENT_SPC_SKILL_
}
// _DO_ARRIVE_ is the turn not yet rolled (_DO_STAND): LotteryView opened there from the HUD goes back to the HUD, else walks on
public enum DO_STATE_ID { _DO_STAND, _DO_DICE, _DO_WALK, _DO_WALK_END, _DO_WALK_END_1, _DO_ARRIVE_ = _DO_STAND }
// 0 up, 1 right, 2 down, 3 left: the order of ViewPlay.getPicRoadDirections' neighbours; (dir + 2) % 4 turns back
public enum DIR_ID { DIR_UP, DIR_RIGHT, DIR_DOWN, DIR_LEFT }
public enum DICE_MODE { _DICE_NORMAL_, _DICE_ODD_, _DICE_EVEN_ }
// TRADITIONAL..JAPANESE index SettingView.FbNoticeStrings; CN/EN/JP are HelpView's names for the same languages
public enum LANGUAGE { TRADITIONAL = 1, ENGLISH = 2, SIMPLIFIED = 3, JAPANESE = 4, CN = SIMPLIFIED, EN = ENGLISH, JP = JAPANESE }
// String sections read through BasicView.SYSTEM_MSG.msgType(SysMsgTag, ...): (Msg, 1) is the same "no network" line as msgType(5, 1)
public enum SysMsgTag { BgSoundName = 3, LanguageName = 4, Msg = 5 }
public enum MSG_CALENDAR { _SOLAR_FIXED_, _LUNAR_FIXED_, _SOLAR_FLOATING_, _SOLAR_FLOATING_WITHOUT_HOLIDAY_ADJUST }
public enum WEIBO_ID { WEIBO_SINA, WEIBO_QQ }
public enum CHOSERECORD_STATE { SELECTION_RECORD, SELECTION_NEW_OR_LOGOUT, SELECTION_LOGIN_WAY, SELECTION_QUICK_LINK }
/// <summary>
/// IAP_TYPE_UNKNOW is 0, so default(IAP_TYPE) is unknown.
/// </summary>
public enum IAP_TYPE { IAP_TYPE_UNKNOW, IAP_TYPE_CONSUME, IAP_TYPE_NONCONSUME }
public enum StockState { EQUAL, UP, DOWN, BULL, BEAR, Plus, Minus }
public enum ACHIEVE_ID { PASS_MAP, PLAYED, WON, UNLOCK_CHAR }
public enum ASK_SELECT_CARD { _ASK_ROB_CARD_, _ASK_HITBACK_CARD_ }
/// <summary>
/// AUCTION_NON is 0, the default value of a new field.
/// </summary>
public enum AUCTION_STATE { AUCTION_NON, AUCTION_SALER, AUCTION_PASS, AUCTION_GIVEUP, AUCTION_NOMONEY }
// selectPlayer in SelectView: 0 a player, 2 an empty seat (SelectView.cs:300-312)
public enum PLAYER_ID { _PLAYER, _AI, _NONE }
/// <summary>
/// The order must stay MAN 0, WOMAN 1, since Constants.sexes maps W to WOMAN.
/// </summary>
public enum SEXUAL_ID { MAN, WOMAN }
// the walkType order: 1 gives a moto card, 2 a car card (Char.cs:149-153)
public enum VEHICLE_ID { _VEHICLE_WALK_, _VEHICLE_MOTO_, _VEHICLE_CAR_ }
// suits A..E of GameData.getSuitID; 2 is the new-year suit (Char.cs:193)
public enum SUIT_ID { _SUIT_NONFOUND_ = -1, _SUIT_NORMAL_, _SUIT_XMS_, _SUIT_NY_, _SUIT_PIRATE_, _SUIT_SWIM_ }
// state >= STATE_READY: ready, play and time up
public enum GAME_STATE { STATE_HINT, STATE_READY, STATE_PLAY, STATE_TIMEUP, CHOOSE_LEVEL, RABBIT_JUMP, SWAP_BOXES }
// 1..5: the game tiles MAP_ROAD_STARMAN..MAP_ROAD_WHEEL (startGameEvent(id - MAP_ROAD_STARMAN + 1)); tile 44 is the card match
public enum GAME_ID { GAME_ANGELCOIN = 1, GAME_SHOOTGOD, GAME_GUESSRABBIT, GAME_MATCH_CARD, GAME_ROULETTE }

// Ids of the 41 characters (0..40; 6 has no character). Chars 0..10 are the classic cast that wears swim suits (idd < 11),
// 12 Jeremy Lin (Game.cs:364), 14 Li Xiaoyao (FlySword.cs:95), 38 Egru and 40 Wednesday the hidden ones (ViewPlay.cs:431, 2402).
public enum CHAR_ID {
	/// <summary>
	/// -1 means no character. Id 6 has no name, but (CHAR_ID)6 is still valid and has a slot in
	/// every 41-entry table.
	/// </summary>
	_CHAR_NONE_ = -1,
	_CHAR_JOHNJOE_ = 0, _CHAR_SALONBUS_ = 1, _CHAR_MADAMECHYAN_ = 2, _CHAR_TU_ = 3, _CHAR_WUMI_ = 4, _CHAR_MAI_ = 5,
	_CHAR_DANY_ = 7, _CHAR_BABY_ = 8, _CHAR_BIG_ = 9, _CHAR_LAINA_ = 10, _CHAR_TARO_ = 11, _CHAR_JEREMYLIN_ = 12, _CHAR_CANDY_ = 13,
	_CHAR_LISHIAUYAU_ = 14, _CHAR_LINNER_ = 15, _CHAR_LINYUERU_ = 16, _CHAR_ANU_ = 17, _CHAR_SARA_ = 18,
	_CHAR_FENG_TIAN_LING_ = 19, _CHAR_HU_YUE_ = 20, _CHAR_JI_TING_ = 21, _CHAR_JIANG_NAN_ = 22, _CHAR_LIAN_LIAN_ = 23, _CHAR_PUPU_ = 24,
	_CHAR_PU_CHANG_JIN_ = 25, _CHAR_JIA_LAN_TO_ = 26, _CHAR_RUNG_SHUANG_ = 27,
	_CHAR_SMAN_ = 28, _CHAR_PENGUIN_ = 29, _CHAR_XIAOMAIN_ = 30, _CHAR_JWF_ = 31, _CHAR_TWR_ = 32, _CHAR_LY_ = 33, _CHAR_XHJS_ = 34,
	/// <summary>
	/// 40 is the last id; tables built by Constants.perChar and perCharInt have 41 slots.
	/// </summary>
	_CHAR_S_ = 35, _CHAR_JC_ = 36, _CHAR_MCL_ = 37, _CHAR_EGRU_ = 38, _CHAR_WUMAYLA_ = 39, _CHAR_WEDNESDAY_ = 40
}
// Char.char_state takes NORMAL, HURT, DIED; WEAK, BUYSALE, STYLE are used as stateCount indexes (unable to move, fee free, in hotel)
public enum CHAR_STATE_ID { NORMAL, HURT, DIED, WEAK = 18, STYLE = 21, BUYSALE = 23 }
// stateCount indexes (Char.cs:1854-1919): 11 jail, 12 disappeared, 13 hospital, 18 unable to move, 22 travel, 26 sleep
public enum STATE { JAIL = 11, DISAPPEAR = 12, HOSPITAL = 13, STAIR = 18, TRAVEL = 22, SLEEP = 26 }
// 0..10: the gods stuck on a character (NPC 810 + n, Char.stickState); 11..19: the lines of the god-stick section (13) that
// NPC.cs writes as 11 (stair god gift) and npcIndex + 12; 11..26: stateCount indexes of Char.cs
public enum POSSESSION_ID {
	/// <summary>
	/// Values 11..19 are shared with the p* names below, for example pGOD_STAIR_S and pJAIL are
	/// both 11. A switch can list only one name per value.
	/// </summary>
	pGOD_RICH_S = 0, pGOD_RICH_L = 1, pGOD_LUCK_S = 2, pGOD_LUCK_L = 3, pGOD_POOR_S = 4, pGOD_POOR_L = 5, pGOD_UNLUCK_S = 6,
	pGOD_UNLUCK_L = 7, pGOD_ANGLE_S = 8, pGOD_DEVIEL_S = 9, pGOD_LAND_S = 10,
	/// <summary>
	/// 810 + pGOD_LAND_S gives 820, the last god NPC id, so only 0..10 map to NPCs.
	/// </summary>
	pGOD_STAIR_S = 11, pGOD_SUNG_S = 12, pGOD_CAI_S = 13, pGOD_CAI_L = 14, pGOD_SAVE_S = 15, pGOD_CATCHGOD_S = 16, pGOD_HOSPITAL = 17,
	pGOD_JAIL = 18, pGOD_PLANE = 19,
	/// <summary>
	/// These must equal the STATE values: pJAIL 11, pKIDNAP 12, pSICK 13, pSTOP 18 and pSLEEP 26
	/// match JAIL, DISAPPEAR, HOSPITAL, STAIR and SLEEP.
	/// </summary>
	pJAIL = 11, pKIDNAP = 12, pSICK = 13, pDREAM = 14, pCAR = 15, pMOTO = 16, pSTOP = 18, pONESTEP = 19, pFRIEND = 20, pSLEEP = 26
}
// DestinyView.cs: a good god (state < 4) frees, a bad one doubles; 11 + work is the line in the god section (14) whose end
// ViewPlay.endOfSystemBoard_SYS_TEXT_GOD_ handles: 11/12 pay nothing, 13 the devil, 14 satan (pay)
public enum NPC_WORK { NPC_FREE_PAY, NPC_FREE_EVENT, NPC_DOUBLE_EVENT, NPC_DOUBLE_PAY, NPC_NOWORK }
// NPC ids on map layer 2: 801 barrier, 802 bomb, 803/804 gift gods, 805 the dog run over by cars, 806 landmine, 807 collection,
// 810..820 the gods (810 + POSSESSION_ID); STONE..MONSTER2 are the bad gods kept off the board for the first 31 rounds
public enum NPC_ID {
	/// <summary>
	/// 803, 804, 805 and 807 are the same numbers as Constants.NPCID.
	/// </summary>
	_NPC_FREE_BARRIER_ = 801, _NPC_FREE_BOMB_ = 802, _NPC_GOD2_ = 803, _NPC_GOD3_ = 804, _NPC_SANTA_CLAUS_ = 805,
	_NPC_FREE_LANDMINE_ = 806, _NPC_STONE4_ = 807,
	/// <summary>
	/// _NPC_FREE_, _NPC_GOD0_ and Constants.NPCID.NPC_ID_CHU are all 810.
	/// </summary>
	_NPC_FREE_ = 810, _NPC_GOD0_ = 810, _NPC_GOD1_ = 811, _NPC_FREE_MINE_ = 812, _NPC_FREE_MONSTER_ = 813, _NPC_STONE_ = 814,
	_NPC_STONE2_ = 815, _NPC_STONE3_ = 816, _NPC_MONSTER_ = 817, _NPC_BEETLE_ = 818, _NPC_MONSTER2_ = 819, _NPC_GOLEM_ = 820,
	/// <summary>
	/// This is a count, not an id: 810..820 are 11 gods, and 810 + 11 = 821 is the first id past
	/// them.
	/// </summary>
	_NPC_MAX_GOD_ = 11
}
// the map layer that holds NPC ids
public enum MAP_PIC_INDEX { _MAP_PIC_NPC_ = 2 }

// Map tile ids.
// Layer 0: roads 2..17 (Constants.map_pic_dirs[id - 2] gives the sides each connects; 12 the dotted road); the straight roads
// beside a land: 8 (house land on the left), 9 (tall land on the left), 10 (house land above), 11 (tall land above), which the
// getBuildData / dest-land / street scans of BackGroundView read under several names; 101 a free house land and 102 + owner
// an owned one (BuildData writes them), 161 / 162 + owner the same for tall lands; 281 the jail and 283 the hospital building
// (Char.outJail / outHospital face away from them), 301 / 302 the bank and card store buildings.
// Layer 1: 41..45 the game tiles, 61.. the event tiles (LandInfoView names them from 41 and 61); 66 marks the start tiles
// (ViewPlay.initCharOrigin), 68 the jail and 70 the hospital road where the inmates stay (Char.goToJail / goToHospital) and
// where they choose a way on leaving (ViewPlay.readyToWalk). Layer 2: NPC ids. Layer 3: 541 + the road's DIR_ID on every
// road tile (0 elsewhere). Layer 4: 1 + the land's id (BuildData's landId = map(4) - MAP_SIGN_ROAD_HORIZONTAL_LEFT).
public enum MAP_ID {
	/// <summary>
	/// The layer-4 value minus this 1 gives the land id, so a value of 5 is land 4.
	/// </summary>
	MAP_SIGN_ROAD_HORIZONTAL_LEFT = 1,
	/// <summary>
	/// 8 and 10 each carry three names, and 9 and 11 two, so a switch can list only one name per
	/// value.
	/// </summary>
	MAP_B_ROAD_VERTICAL = 8, MAP_LAND_BUILD_1 = 8, MAP_SIGN_ROAD_VERTICAL_TURN_RIGHT = 8,
	MAP_T_ROAD_VERTICAL = 9, MAP_LAND_ = 9,
	MAP_B_ROAD_HORIZONTAL = 10, MAP_LAND_BUILD_4 = 10, MAP_SIGN_ROAD_HORIZONTAL_TURN_LEFT = 10,
	MAP_T_ROAD_HORIZONTAL = 11, MAP_LAND_BUILD_6 = 11,
	/// <summary>
	/// An owner n writes 102 + n on a house land and 162 + n on a tall one. With owners 0..3 that
	/// is 102..105 and 162..165.
	/// </summary>
	MAP_ROAD_BUILD_1 = 101, MAP_PUT_BUILD = 102, MAP_ROAD_BUILD_3 = 161,
	MAP_BUILD_BANK = 301, MAP_BUILD_CARDSTORE = 302, MAP_BUILD_HOSPITAL = 283,
	/// <summary>
	/// The game id is the tile minus 41 plus 1, so tile 43 starts game 3.
	/// </summary>
	MAP_ROAD_STARMAN = 41, MAP_ROAD_PREDICT1 = 42, MAP_ROAD_ROULETTE = 43, MAP_ROAD_BINGO = 44, MAP_ROAD_WHEEL = 45,
	MAP_ROAD_BANK = 61, MAP_ROAD_CARDSTORE = 62, MAP_ROAD_MINE_1 = 63, MAP_ROAD_MINE_2 = 64, MAP_ROAD_MINE_3 = 65,
	MAP_ROAD_PRISON = 68, MAP_ROAD_MAGICA = 69, MAP_ROAD_HOSPITAL = 70, MAP_ROAD_OPPORTUNITY = 71, MAP_ROAD_LOTTERY = 72,
	MAP_ROAD_NEWSPAPER = 73, MAP_ROAD_TRANSPORT_POINT = 74, MAP_ROAD_UNFORTUNATE = 75,
	/// <summary>
	/// These are layer-2 values, equal to NPC_ID 801 and 802.
	/// </summary>
	MAP_BARRIER = 801, MAP_BOMB = 802
}
// land types (BuildData.buType) and the floor arithmetic of BackGroundView.buyLand (event = building * 5 + floor)
public enum LAND_ID { _LAND_, _LAND_BUILDING_ }
/// <summary>
/// Floors run 0..5. With event = building × 5 + floor, building 2 at floor 3 gives event 13.
/// </summary>
public enum LAND_STATE { _LAND_NONE_ = 0, _LAND_MAX_ = 5 }
// BuildData.buBuildingId: 0 houses, 1 an empty tall land (park), 2 gas station (fee x steps), 3 development centre,
// 4 the roulette that charges a multiple of the fee, 5 the hotel (stay, checkReleaseHotel)
public enum BUILD_ID { BUILD_HOME, BUILD_PARK, BUILD_GAS_STATION, BUILD_DEVELOP, BUILD_MALL, BUILD_HOTEL }
// RouletteView charges on HOTEL and keeps the player (hotel_board) on the other: so here HOTEL is building 4, MALL 5
public enum BUILDING_ID { _BUILDING_HOSPITAL_ = 1, _BUILDING_COMPANY_ = 3, HOTEL = 4, MALL = 5 }

// Card ids: 0..47 from the checkForUse_* functions of Char.cs (cardId = n) and its other literals; 28/32 are the two select-land
// cards left (AI_doSelectLandEvent), 29 the last one the AI uses. HYPING_1_/HYPING_2_ are CardUseView's names for the car and
// moto cards, TAIHO ("arrest") the police card. DOG, WIND and FILLCARD have no slot in 0..47 (ViewPlay's voice table stops
// at 47): they are not dealt (Constants._USEFUL_CARD_).
public enum CARD_ID {
	_CARD_NON_ = -1,
	/// <summary>
	/// 0..47 is the range the 48-slot card tables cover.
	/// </summary>
	_CARD_SAME_MONEY_ = 0, _CARD_BUY_LAND_ = 1, _CARD_TURN_ = 2, _CARD_CHANGE_BUILD_ = 3, _CARD_SALE_ = 4, _CARD_ANGLE_ = 5,
	_CARD_DEVIEL = 6, _CARD_MONSTER_ = 7, _CARD_DESTROY_BUILD_ = 8, _CARD_THIEF_ = 9, _CARD_STOP_ = 10, _CARD_SETUP_ = 11,
	_CARD_FREE_ = 12, _CARD_RELEASE_ = 13, _CARD_STICK_ = 14, _CARD_RED_ = 15, _CARD_BLACK_ = 16, _CARD_PAYFEE_ = 17,
	_CARD_HYPING_ = 18, _CARD_FRIEND_ = 19, _CARD_ONE_STEP_ = 20, _CARD_CAR_ = 21, _CARD_MOTO_ = 22, _CARD_CLEAN_ = 23,
	_CARD_BARRIER_ = 24, _CARD_BOMB_ = 25, _CARD_ASSIGN_DICE_ = 26, _CARD_BUILDUP_ = 27, _CARD_SUPERMAN_ = 28,
	_CARD_DESTROY_CAR_ = 29, _CARD_NUCLEAR_ = 30, _CARD_INSURANCE_ = 31, _CARD_T_SALE_ = 32, _CARD_JEREMY_ = 33,
	_CARD_LISHIAUYAU_ = 34, _CARD_LINNER_ = 35, _CARD_LINYERU_ = 36, _CARD_ANU_ = 37, _CARD_SLEEP_ = 38, _CARD_DREAM_ = 39,
	_CARD_REVENGE_ = 40, _CARD_IMPUTE_ = 41, _CARD_GUILTY_FREE_ = 42, _CARD_LANDMINE_ = 43, _CARD_SWITCH_LAND_ = 44,
	_CARD_SWITCH_BUILD_ = 45, _CARD_SEAL_ROAD_ = 46, _CARD_T_ROB_CARD_ = 47,
	/// <summary>
	/// These three ids lie past the 48-slot card tables, so indexing those tables with them is out
	/// of range.
	/// </summary>
	_CARD_DOG_ = 48, _CARD_WIND_ = 49, _CARD_FILLCARD_ = 50,
	/// <summary>
	/// These are aliases with no values of their own: 21, 22 and 11.
	/// </summary>
	_CARD_HYPING_1_ = _CARD_CAR_, _CARD_HYPING_2_ = _CARD_MOTO_, _CARD_TAIHO_ = _CARD_SETUP_
}

// String sections (SYSTEM_MSG: 32..34 are the map's land/stock/holiday names; from 35 on the character files, type = id - 35)
public enum SYS_TEXT_ID {
	/// <summary>
	/// From 35 on, type = id - 35, so _SYS_TEXT_GOD_RELEASE_WORD_ 47 is type 12.
	/// </summary>
	_SYS_TEXT_STR_ = 10, _SYS_TEXT_GOD_STICK_ = 13, _SYS_TEXT_GOD_ = 14, _SYS_TEXT_CARD_INTRO_ = 18,
	_SYS_TEXT_EVENT_WORD_ = 35, _SYS_TEXT_USE_CARD_WORD_ = 36, _SYS_TEXT_BEUSE_SELF_CARD_WORD_ = 37, _SYS_TEXT_BEUSE_CARD_WORD_ = 38,
	_SYS_TEXT_FULL_BUILD_WORD_ = 39, _SYS_TEXT_LINE_BUILD_WORD_ = 40, _SYS_TEXT_HIDING_WORD_ = 41, _SYS_TEXT_JAIL_WORD_ = 43,
	_SYS_TEXT_INHOSPITAL_WORD_ = 44, _SYS_TEXT_DREAM_WORD_ = 45, _SYS_TEXT_GOD_STICK_WORD_ = 46, _SYS_TEXT_GOD_RELEASE_WORD_ = 47
}
// Lines of String section 10. The ids the decompiled files write as numbers are matched by what follows the message in
// ViewPlay.endOfSystemBoard_SYS_TEXT_STR_ (0 AI stock deals, 29 develop, 32/33 roulette, 45 no god in sight, 50 paid by the
// sucker card, 51 lottery, 54..57 bank, 58 game points, 60/63 cards won/lost, 61 cards bought, 66 monthly cards);
// 1, 2, 5, 6, 7, 11 and 64 are other lines the files read; the rest fill the free lines.
public enum SYS_STR_ID {
	/// <summary>
	/// The numbering is gapped on purpose: each value is a fixed line number in section 10, not a
	/// position.
	/// </summary>
	_SYS_STR_STOCK_MSG_ = 0, _SYS_STR_STOCK_USERED_ = 3, _SYS_STR_STOCK_USEBLACK_ = 4, _SYS_STR_GOV_SALE_STOCK_MSG_ = 8,
	_SYS_STR_GOV_CREDIT_DEADLINE_ = 9, _SYS_STR_GOV_SALE_ = 10, _SYS_STR_INHOSPITAL_COUNTDAYS_ = 12, _SYS_STR_INJAIL_COUNTDAYS_ = 13,
	_SYS_STR_INHOTEL_COUNTDAYS_ = 14, _SYS_STR_INTRAVEL_COUNTDAYS_ = 15, _SYS_STR_INDISAPPEAR_COUNTDAYS_ = 16,
	_SYS_STR_RELEASE_HOSPITAL_ = 17, _SYS_STR_RELEASE_JAIL_ = 18, _SYS_STR_FREE_FRIEND_MSG_ = 19, _SYS_STR_FREE_INHOS_ = 20,
	_SYS_STR_FREE_INJAIL_ = 21, _SYS_STR_FREE_INDISAPPEAR_ = 22, _SYS_STR_FREE_INHOTEL_ = 23, _SYS_STR_FREE_INSLEEP_ = 24,
	_SYS_STR_FREE_INDREAM_ = 25, _SYS_STR_FREE_INSEALED_ = 26, _SYS_STR_BUILD_DEVELOP_FAIL_ = 27, _SYS_STR_BUILD_DEVELOP_SUCESS_ = 28,
	_SYS_STR_BUILD_DEVELOP_ING_ = 29, _SYS_STR_MONEY_NOT_ENOUGH_MSG_ = 30, _SYS_STR_SEALED_MSG_ = 31, _SYS_STR_MALL_COST_ = 32,
	_SYS_STR_HOTEL_COST_ = 33, _SYS_STR_LANDFEE_MSG_ = 34, _SYS_STR_WALK_COST_ = 35, _SYS_STR_MOTO_COST_ = 36, _SYS_STR_CAR_COST_ = 37,
	_SYS_STR_HINT_SELECT_BUILDING_INSCREEN_ = 38, _SYS_STR_HINT_SELECT_ROAD_INSCREEN_ = 39, _SYS_STR_HINT_SELECT_BUILDING_ = 40,
	_SYS_STR_HINT_SELECT_ROAD_ = 41, _SYS_STR_NO_SELECT_BUILD_INSCREEN_ = 42, _SYS_STR_NO_SELECT_CHAR_INSCREEN_ = 43,
	_SYS_STR_INSURANCE_ = 44, _SYS_STR_NO_NPC_INSCREEN_ = 45, _SYS_STR_NO_CARD_ = 46, _SYS_STR_NO_CARD_ANS_ = 47,
	_SYS_STR_FRIEND_EFFECT_ = 48, _SYS_STR_FRIEND_RELEASE_ = 49, _SYS_STR_ROB_ = 50, _SYS_STR_INLOTTERY_ = 51, _SYS_STR_BANK_OFF_ = 52,
	_SYS_STR_BANK_STOCK_ = 53, _SYS_STR_CARRY_ = 54, _SYS_STR_SAVE_ = 55, _SYS_STR_CREDIT_ = 56, _SYS_STR_PAY_CREDIT_ = 57,
	_SYS_STR_GAME_EARN_ = 58, _SYS_STR_GET_CARDPOINT_ = 59, _SYS_STR_GET_CARDS_ = 60, _SYS_STR_BUY_CARD_ = 61,
	_SYS_STR_LOSE_CARD_ = 62, _SYS_STR_LOST_CARDS_ = 63, _SYS_STR_MAGIC_ = 65, _SYS_STR_GET_CHAR_CARD_ = 66
}
// NPC.cs: lines 20..23 of section 13 (803 gives 20, 804 one of 21..23)
public enum _SYS_STR_GOD_STICK_GIFT_ {
	/// <summary>
	/// Only the first value is set; the card gifts follow as 21, 22 and 23.
	/// </summary>
	_SYS_STR_GOD_STICK_GIFT_500point = 20, _SYS_STR_GOD_STICK_GIFT_card1, _SYS_STR_GOD_STICK_GIFT_card2, _SYS_STR_GOD_STICK_GIFT_card3
}
// BackGroundView's names for the same sections and lines: the daily board is section 10 and its lines are SYS_STR_IDs
// (what follows each message is chosen there), the land board is the god section 14
public enum LOCAL_ID { _LOCAL_DALIY = (int)SYS_TEXT_ID._SYS_TEXT_STR_, _LOCAL_LAND_ = (int)SYS_TEXT_ID._SYS_TEXT_GOD_ }
/// <summary>
/// Each value is a section-10 line number, so _DALIY_MINE_ is 59 and _DALIY_PRISON_ is 18.
/// </summary>
public enum LOCAL_DALIY_ID {
	_DALIY_LAND_SEALED_ = (int)SYS_STR_ID._SYS_STR_SEALED_MSG_, _DALIY_NO_MONEY_ = (int)SYS_STR_ID._SYS_STR_MONEY_NOT_ENOUGH_MSG_,
	_DALIY_BANK_HOLIDAY_ = (int)SYS_STR_ID._SYS_STR_BANK_OFF_, _DALIY_BANK_CLOSED_ = (int)SYS_STR_ID._SYS_STR_BANK_STOCK_,
	_DALIY_MINE_ = (int)SYS_STR_ID._SYS_STR_GET_CARDPOINT_, _DALIY_MAGICA_ = (int)SYS_STR_ID._SYS_STR_GET_CARDS_,
	_DALIY_HOSPITAL_ = (int)SYS_STR_ID._SYS_STR_RELEASE_HOSPITAL_, _DALIY_PRISON_ = (int)SYS_STR_ID._SYS_STR_RELEASE_JAIL_
}
// the land god (stuck state 10) takes a free land
public enum LOCAL_CHAR_ID { _LOCAL_CHAR_END_3_ = (int)POSSESSION_ID.pGOD_LAND_S }
// card points given by the mine tiles (the GET_CARDPOINT line adds the value passed)
public enum LOCAL_MINE_ID { _MINE_5_ = 5, _MINE_10_ = 10, _MINE_15_ = 15 }
// charId of a board with no speaker
public enum BOARD_ID { _BOARD_SYSTEM_ = -1 }
// DestinyView: cards won/lost are lines 60/63 of section 10; a god's answer is a line of the god section 14
public enum BOARD_TYPE { cardEvent = (int)SYS_TEXT_ID._SYS_TEXT_STR_, promptEvent = (int)SYS_TEXT_ID._SYS_TEXT_GOD_ }
// CardStoreView / CardUseView: card texts (line = card + 1) and the shop keeper's lines
public enum MSG_TYPE { MSG_CARD_INFO = 17, MSG_DIALOG = 19 }
// MagicView: the star magic board is line _SYS_STR_MAGIC_ of section 10
public enum eEVENT { EVENT_MAGIC = (int)SYS_TEXT_ID._SYS_TEXT_STR_ }
public enum SYSTEM_EVENT_ID { STAR_MAGIC = (int)SYS_STR_ID._SYS_STR_MAGIC_ }
// indexes of the Magic text: 0..4 the witch's lines in the order setSpeakIdx walks them, 5..16 the conditions (Random.Range(5, 17))
public enum MAGIC_SPEAK_INDEX {
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so (5, 17) gives C_WALKER 5 through
	/// C_BUILDINGS 16. A new condition needs a larger bound.
	/// </summary>
	WELCOME, I_CHOSE, SHOW_CONDITION, U_CHOSE, SHOW_MAGIC,
	C_WALKER, C_MOTOR, C_CAR, C_STICK, C_MAN, C_WOMAN, C_PROPERTY, C_MONEY, C_BANK, C_CARDS, C_LANDS, C_BUILDINGS
}
// the 10 magic items (mg_item1..10)
public enum MAGIC_ITEM {
	/// <summary>
	/// Item n of mg_item1..10 is index n - 1.
	/// </summary>
	MAGIC_JAIL, MAGIC_HOS, MAGIC_BUILDUP, MAGIC_DESTROY, MAGIC_STAY, MAGIC_TURN, MAGIC_SALE_CARDS, MAGIC_GET_CARD, MAGIC_DESTINY,
	MAGIC_SAVE_MONEY
}
// ViewPlay.checkMoodEvent's indexes
public enum MOOD_EVENT {
	/// <summary>
	/// Fifteen values, in five groups of max, mid and min.
	/// </summary>
	MOOD_MAX_LUCKY, MOOD_MID_LUCKY, MOOD_MIN_LUCKY, MOOD_MAX_UNLUCKY, MOOD_MID_UNLUCKY, MOOD_MIN_UNLUCKY,
	MOOD_MAX_EARN, MOOD_MID_EARN, MOOD_MIN_EARN, MOOD_MAX_LOST, MOOD_MID_LOST, MOOD_MIN_LOST,
	MOOD_MAX_FREE, MOOD_MID_FREE, MOOD_MIN_FREE
}

// Store item ids (saved as "<store>Item<id>"). CMStore / WoStore.STORE_TOKEN_COST_LIST give the items bought with ingots
// (8..13 / 8..11, as their goInApp) their cost; 7 is the ingot pack (ConsumeCardStoreView's goInApp(7)). GP_ITEM_INDEX's
// maps are map ids (MyAppStore.openMap), its packs follow.
public enum CM_ITEM_INDEX {
	/// <summary>
	/// Ids are saved in item keys, so reordering renames saved purchases. ITEM_TOKEN is 7, and
	/// 8..13 run from ITEM_CHAR_SALONBUS to ITEM_MAP_KR.
	/// </summary>
	ITEM_MAP_CN_JP, ITEM_MAP_HK_TW, ITEM_MAP_PAL, ITEM_MAP_US_CHARS, ITEM_CHAR_JEREMY, ITEM_CHARS, ITEM_CHARS_PAL, ITEM_TOKEN,
	ITEM_CHAR_SALONBUS, ITEM_MAP_SYD, ITEM_MAP_HL, ITEM_CHAR_ANU, ITEM_MAP_KR, ITEM_CHAR_SARA, ITEM_CHAR_PCJ, ITEM_CHAR_JN,
	ITEM_CHARS_SWD, ITEM_MAP_SWD, ITEM_XMAS_CHAR, ITEM_XMAS_MAP
}
/// <summary>
/// The first twelve values match CM_ITEM_INDEX, so 8..11 name the same items in both.
/// </summary>
public enum WO_ITEM_INDEX {
	ITEM_MAP_CN_JP, ITEM_MAP_HK_TW, ITEM_MAP_PAL, ITEM_MAP_US_CHARS, ITEM_CHAR_JEREMY, ITEM_CHARS, ITEM_CHARS_PAL, ITEM_TOKEN,
	ITEM_CHAR_SALONBUS, ITEM_MAP_SYD, ITEM_MAP_HL, ITEM_CHAR_ANU
}
public enum CMJP_ITEM_INDEX {
	ITEM_MAP_CN, ITEM_MAP_JP_CHARS, ITEM_MAP_HK_TW, ITEM_MAP_PAL, ITEM_MAP_US_CHARS, ITEM_MAP_SYD, ITEM_MAP_HL, ITEM_MAP_KR_CHARS
}
public enum QUARALIX_ITEM_INDEX {
	ITEM_MAP_PAL, ITEM_MAP_HK_TW, ITEM_MAP_CN, ITEM_MAP_JP_CHARS, ITEM_MAP_US_CHARS, ITEM_CHAR_JEREMY, ITEM_CHARS, ITEM_CHARS_PAL
}
public enum SWD_CM_ITEM_INDEX { ITEM_LITE, ITEM_MAP_SWD }
// the ids SelectView's goInApp calls use for the maps
public enum SWD_CMDK_ITEM_INDEX { ITEM_MAP_SWD = 1, ITEM_CHARS_PAL = 3, ITEM_CHARS_CLASSIC = 4, ITEM_MAP_STAR = 15, ITEM_MAP_KR = 16 }
/// <summary>
/// This differs from the CMDK ids only in STAR 20 and KR 21.
/// </summary>
public enum SWD_CM360_ITEM_INDEX { ITEM_MAP_SWD = 1, ITEM_CHARS_PAL = 3, ITEM_CHARS_CLASSIC = 4, ITEM_MAP_STAR = 20, ITEM_MAP_KR = 21 }
public enum VELDAVEL_CM_ITEM_INDEX { ITEM_LITE }
public enum VELDAVEL_CMDK_ITEM_INDEX { ITEM_LITE }
/// <summary>
/// Map items carry the map's LEVEL_ID value, for example TAIWAN 0, PAL 9 and TREASURE 21; packs
/// start at 22.
/// </summary>
public enum GP_ITEM_INDEX {
	ITEM_MAP_TAIWAN = 0, ITEM_MAP_CHINA = 1, ITEM_MAP_USA = 3, ITEM_MAP_HONGKONG = 5, ITEM_MAP_JAPAN = 6, ITEM_MAP_BRASIL = 8,
	ITEM_MAP_PAL = 9, ITEM_MAP_KOREA = 10, ITEM_MAP_SWD = 11, ITEM_MAP_PAL5_IL = 12, ITEM_MAP_PAL5_SS = 13, ITEM_MAP_DINOSAUR = 14,
	ITEM_MAP_AMUSEPK = 15, ITEM_MAP_OHAN = 16, ITEM_MAP_ANTARCTICA = 17, ITEM_MAP_PARIS = 18, ITEM_MAP_LONDON = 19, ITEM_MAP_WATER = 20,
	ITEM_MAP_TREASURE = 21, ITEM_MAPS = 22, ITEM_MAP_PAUK = 23, ITEM_MAP_DSAP = 24, ITEM_MAP_PAL5 = 25
}

// int constants passed where the callers take an int (a constant 0 would also convert to an enum, so none is 0)
public static class DIALOG_MESSAGE {
	public const int MSG_DESTINY = 16;				// destiny texts
	public const int MSG_SYSTEM_TO_SEND_CARD = 24;	// god names (LandInfoView reads them as msgType(24, npc - 810))
	public const int MSG_MOOD_EVENT = (int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_;
}
public static class eORDER {
	public const int MSG_SR_ITEM = 30;		// magic item names
	public const int MSG_WINWINNER = 29;	// character names (the lottery winner is a character id)
}
// ColorAni.fade's repeat count: one fade, or two in-out cycles (MagicView's next step follows after 2 x the fade time)
public static class Fade {
	public const int CycleOnce_FadeIn = 1;
	/// <summary>
	/// Two in-out cycles, so the step after it waits twice the fade time.
	/// </summary>
	public const int FadeInOut = 2;
}
// the stateCount slot no Char.cs reader names: the destiny "luck" ticket only marks the character
public static class STATE_COUNT_ID {
	public const int addLucky = 17;
}
