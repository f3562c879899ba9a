/*
 * Holds two kinds of state: per-match settings (players, turn order, money, rounds, level) as
 * instance fields, and the player's owned maps, cards, vehicles, characters, suits and tools as
 * static arrays read from EncryptedPlayerPrefs. The constructor migrates save slots when the
 * stored data version differs from versionName(), seeds first-run ownership entries, sets defaults
 * and then loads the sound, music and language settings. The static load methods depend on each
 * other's results, so loadOwnedChars must run before loadOwnedSuits, and loadOwnedSuits before
 * loadWearSuits, char_suit_id and char_nextsuit. Save slots 0 to 3 are positional ArrayLists under
 * "saveGameId[n]". An in-game calendar starts at January 1 of gameDate's year and moves one day
 * per roundCount, which drives the weekday, holiday and month calculations.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GameData : Constants
{
	/// <summary>
	/// Set to true by loadGameSysSettings when the "firstLaunch" flag has not been stored yet.
	/// </summary>
	public bool firstTime;
	
	/// <summary>
	/// showWord, showHintMiniMap, volMusic, volSound, walkSpeed, musicId, language and _isSound are
	/// written by saveGameSysSettings and read back by loadGameSysSettings; autoSave is not stored
	/// by either.
	/// </summary>
	public bool showWord;	
	public bool autoSave, showHintMiniMap;
	public float volMusic, volSound, walkSpeed ;
	public int musicId ;
    public LANGUAGE language;
	public bool _isSound = true;		
	public int contiGameId = -1 ;

	/// <summary>
	/// Current map; setLevelComplete uses it as an index into completeLevel, and the suit and AI
	/// character rules check it for the water and treasure levels.
	/// </summary>
	public LEVEL_ID level = LEVEL_ID._LEVEL_MINI_;
	public int gmode ;
	public int totalPlayers ;
	public int whosTurn ;
	public int defaultMoney ;
	public int defaultMode ;
	public int winCondition ;
	/// <summary>
	/// Set by initGameTimeDeadlineRounds to the number of days until the deadline plus one, or to
	/// -1 when the game has no deadline.
	/// </summary>
	public int gameTime ;
	public int walkType;
	public int cardMax ;
	public int step ;
	public int steps ;
	public int round;
	/// <summary>
	/// One-based day counter; getNowDate adds roundCount - 1 days to gameDate, so it drives every
	/// calendar method below.
	/// </summary>
	public int roundCount ;
	public int bankCaculateRound  ;
	public int govChargeFeeRound ;
	public float govChargeFeeRate ;
	public int lottery , lotteryRound ;
	public int govPriceIndex = 1 ;
	/// <summary>
	/// One flag per level id. Only the first Constants._VALID_LEVELS_ entries are persisted, by
	/// setLevelComplete and in save slots.
	/// </summary>
	public bool[] completeLevel = new bool[22];
	/// <summary>
	/// A value from 0 to 9 picked by newUniqueGameID; it is stored last in each save slot and keys
	/// the "reward" records.
	/// </summary>
	public int uniqueGameId ;
	public DICE_MODE diceMode ;
	public int showNewChar ;
	public int openMapWay;

	/// <summary>
	/// playSuits is stored at index 4 of a save slot, playTurnIds at index 5 and aiCharId at index
	/// 6.
	/// </summary>
	public List<int> playSuits ;
	public List<int> playTurnIds ;
	public List<int> aiCharId ;
	public List<int> cardBufferArr ;


	public static string locale = string.Empty ;
	public static bool rootDevice = false;
	public static int ownedCoin = 0 ;
	public static int ownedToken = 0 ;
	/// <summary>
	/// Count per map id, clamped to the range 0 to 5 by both saveOwnedMaps and loadOwnedMaps.
	/// </summary>
	public static int[] ownedMaps = new int[22] ;
	public static int[] ownedCards = new int[48] ;
	public static int[] ownedVehicle = new int[41] ;
	public static int[] ownedChars = new int[41] ;
	public static int[] wearSuit = new int[41] ;
	/// <summary>
	/// Keyed by suit letter, "-" and character id, for example "B-3" for suit 1 on character 3;
	/// each value is the string "1" or "0".
	/// </summary>
	public static Hashtable ownedSuit = new Hashtable();
	/// <summary>
	/// Stays null until the first loadOwnedTools call builds it.
	/// </summary>
	public static Hashtable ownedTool = null ;

	public static string sourceVersionName(){
		return "3.4";
	}
	/// <summary>
	/// Written at index 0 of every save and under "data_ver"; the constructor runs its migration
	/// whenever the stored "data_ver" differs from this.
	/// </summary>
	public static string versionName(){
		return "3.4";
	}
	/// <summary>
	/// Builds a new table on each call that maps resource group names to fixed identifier strings.
	/// The "suit_" and "ui_" keys carry the same prefixes that getSuit returns.
	/// </summary>
	public static Hashtable sourceVersionDefault(){
		Hashtable ht;
		
		ht = new Hashtable();  
		ht["ui"] = "8019f97d";
		ht["uimenu"] = "5de7665b";
		ht["basicmap"] = "15171d37";
		ht["map_basic"] = "c58a579";
		ht["map_normal"] = "666130d";
		ht["suit_normal"] = "b09966ea";
		ht["suit_xms_"] = "b31f2759";
		ht["ui_xms_"] = "fd6d5fae";
		ht["suit_ny_"] = "acadebba";
		ht["ui_ny_"] = "fa25115e";
		ht["suit_swim_"] = "b3e5bb4a";
		ht["ui_swim_"] = "87d1a85d";
		ht["suit_pirate_"] = "fba74d95";
		ht["ui_pirate_"] = "68f2f5da";
		return ht;
	}

	public GameData ()
	{

		// The key list is assigned first so that every EncryptedPlayerPrefs read and write below
		// uses it.
		EncryptedPlayerPrefs.keys = new string[] {
				"KEY_PLACEHOLDER_1",
				"KEY_PLACEHOLDER_2",
				"KEY_PLACEHOLDER_3",
				"KEY_PLACEHOLDER_4",
				"KEY_PLACEHOLDER_5",
			};
		string oldver = PlayerPrefs.GetString("richman_version");
		// Runs when the "richman_version" marker is anything other than "v_gift". It stores the
		// marker and deletes all four save slots, so this wipe happens only once for a given
		// marker.
		if(oldver != "v_gift"){
			PlayerPrefs.SetString("richman_version","v_gift");
			for(int i = 0; i < 4; i++){
				PlayerPrefs.DeleteKey("saveGameId["+i+"]");
			}
		}
        musicId = 0 ;
		
        // BasicView.musicId receives 11 here. loadGameSysSettings later replaces the musicId field
        // from PlayerPrefs, and only changes BasicView.musicId when the stored id is 0 or not in
        // the background music list.
        musicId = 11;
		BasicView.musicId = musicId ;
        // On a fresh install the default "0" differs from versionName(), so the migration block
        // runs and finds no slots to convert.
        string dataver = EncryptedPlayerPrefs.GetString("data_ver", "0");


		if(dataver != versionName() ){
			// Slots written before version 1.9 have no version string, so one is inserted at index
			// 0. This shifts every other element up by one before the layout check below.
			if(float.Parse(Game.stringToFloat(dataver)) < 1.9f ){
				for(int i = 0 ; i < 4 ; i ++){
					ArrayList obj = loadGame(i);
					if(obj == null)
						continue ;
					obj.Insert(0 , versionName());
					PlayerPrefsJ.SetArrayList("saveGameId["+i+"]" , obj );
				}
			}	

			for(int i = 0 ; i < 4 ; i++){

				ArrayList obj = loadGame(i);
				if(obj == null)
					continue ;			

				bool saveed = false ;
				// An ArrayList at index 3 marks the older layout that had no openMapWay entry.
				// Inserting 0 at index 3 and a suit list at index 4 moves the old turn-id list to
				// index 5. For example, [ver, date, start, [2,5], ...] becomes [ver, date, start,
				// 0, [wearSuit[2], wearSuit[5]], [2,5], ...], using whatever the static wearSuit
				// array holds at this point.
				if(obj[3].GetType() == typeof(ArrayList)){
					List<int> suits = new List<int>();
					obj.Insert(3,(int)0);

					obj.Insert(4 , PlayerPrefsJ.ConvertArray(suits));
					List<int> snis = PlayerPrefsJ.ConvertIntArray((ArrayList)obj[5]);
					foreach(int sni in snis){
						suits.Add(wearSuit[sni]);
					}
					obj[4] =PlayerPrefsJ.ConvertArray(suits);
					saveed = true ;
				}
								
				// A slot is rewritten only if its layout was converted; slots already in the
				// current layout are left untouched.
				if(saveed)
					PlayerPrefsJ.SetArrayList("saveGameId["+i+"]" , obj );
			}

			// Storing the new version keeps this migration from running again on the next start.
			EncryptedPlayerPrefs.SetString("data_ver", versionName());

			EncryptedPlayerPrefs.DeleteKey("2wIdfAJ3g");
			EncryptedPlayerPrefs.DeleteKey("gDk2DoAkr");

			// The stored musicId is reset to the value chosen above (11), and loadGameSysSettings
			// then reads it back.
			PlayerPrefs.DeleteKey("musicId");
			PlayerPrefs.SetInt("musicId",musicId);
		}
		
		// An ownedToken value of -1 means the key was never written, which is treated as first
		// run: tokens are seeded to 0.
		if(EncryptedPlayerPrefs.GetInt("ownedToken", -1) == -1)  {
			EncryptedPlayerPrefs.SetInt("ownedToken", 0);
			zeroData("ownedChar");	// a fresh install owns none of the characters for sale (loadOwnedChars defaults an unset one to owned)
        }	

		// init value 
		if(MySettings.APP_SALE_MODE == SALE_MODE._SALE_GP_MAP_){
			if(MySettings.IS_LOGIN()){
				// init coin
				if(EncryptedPlayerPrefs.GetInt("ownedCoin", -1) == -1){
		            EncryptedPlayerPrefs.SetInt("ownedCoin", 0);
				}
				
				// init card ;
				foreach(int i in MyAppStore.getCardsForSale()){
		        	if(EncryptedPlayerPrefs.GetInt("ownedCard"+i, -1) == -1)  {
						if(MyAppStore.getCardsForDefault1().Contains(i)){
							EncryptedPlayerPrefs.SetInt("ownedCard"+i, 1);
						}
						else{
							EncryptedPlayerPrefs.SetInt("ownedCard"+i, 0);
						}
					}
				}
			}
		}

		// The lists start empty; saveGame and the loaded game state fill them.
		playSuits = new List<int>() ;
		playTurnIds = new List<int>() ;
		aiCharId = new List<int>() ;
		cardBufferArr = new List<int>();

		autoSave = true;

		volMusic = 0 ;
		volSound = 0 ;
		
		// These defaults reach storage only on first launch, when loadGameSysSettings saves them
		// before reading. After that, the stored values replace them.
		volMusic = 0.6f ;
		volSound = 1f ;

		walkSpeed = 0.375f ;

		cardMax = 20 ;
		diceMode = DICE_MODE._DICE_NORMAL_ ;
        showNewChar = -1 ;

		// The first configured language is the default until loadGameSysSettings checks the stored
		// one.
		language = MySettings.languages()[0] ;
		
		
		BasicView.language = (int)this.language ;	

		// Called last so that stored settings override the defaults assigned above.
		loadGameSysSettings();
	}

	// old
	public static void saveOwnedTokenTmp(){
	}

	public static void saveOwnedCharsTmp(){
		for(int i = 0 ; i < ownedChars.Length ; i ++){
		}
	}


	public static void loadOwnedCoin(){
		// A missing key reads as 0 coins.
		ownedCoin = EncryptedPlayerPrefs.GetInt("ownedCoin",0);
	}
	public static void loadOwnedToken(){
		ownedToken = EncryptedPlayerPrefs.GetInt("ownedToken",0);
	}
	/// <summary>
	/// On the first call the table is created. After that, each store tool maps to the stored count
	/// as a string, with 0 when unset. The dice counts are then parsed from the "DO" and "DE"
	/// entries; if either tool is missing from the store list, its value is null, "" + null is an
	/// empty string, and int.Parse throws FormatException.
	/// </summary>
	public static void loadOwnedTools(){
		List<string> storetools = MyAppStore.getStoreTools();
		if(ownedTool == null){
			// init
			ownedTool = new Hashtable();
			foreach(string tool in storetools){
				int haveit = EncryptedPlayerPrefs.GetInt("ownedTool-"+tool, -1);
				if(haveit == -1){
					EncryptedPlayerPrefs.GetInt("ownedTool-"+tool, 0);					
				}
			}
		}
		foreach(string tool in storetools){
			ownedTool[tool] = "" + EncryptedPlayerPrefs.GetInt("ownedTool-"+tool, 0);
		}

		MainInfoView.delegates().diceo = int.Parse("" + ownedTool["DO"]);
		MainInfoView.delegates().dicee = int.Parse("" + ownedTool["DE"]);
	}

	/// <summary>
	/// Covers all 48 card ids. A card that is not for sale is 0. A card for sale reads its stored
	/// value, which defaults to 1 for cards in the default set and to 0 for the rest.
	/// </summary>
	public static void loadOwnedCards(){
		List<int> cards1 = MyAppStore.getCardsForDefault1();
		for(int i = 0 ; i < ownedCards.Length ; i ++){
			if(MyAppStore.cardForSale(i)){
				if(cards1.Contains(i)){
					ownedCards[i] = EncryptedPlayerPrefs.GetInt("ownedCard"+i, 1);
				}
				else{
					ownedCards[i] = EncryptedPlayerPrefs.GetInt("ownedCard"+i, 0);
				}
			}
			else{
				ownedCards[i] = 0 ;
			}
		}
	}

	/// <summary>
	/// Only vehicles in the show-and-play list read stored ownership; every other vehicle slot is
	/// 0.
	/// </summary>
	public static void loadOwnedVehicles(){
		List<int> vestype = MyAppStore.getVehicleForShowPlay();

		for(int i = 0 ; i < ownedVehicle.Length ; i ++){
			if(vestype.Contains(i)){
				ownedVehicle[i] = EncryptedPlayerPrefs.GetInt("ownedVehicle" + i , 0);
			}
			else{
				ownedVehicle[i]  = 0 ;
			}
		}
	}

	/// <summary>
	/// A character for sale reads its stored flag, defaulting to 1 when unset. A character not for
	/// sale is owned only if it is in the play list.
	/// </summary>
	public static void loadOwnedChars(){
		List<int> charForShowPlay = MyAppStore.getCharsForPlay();
		for(int i = 0 ; i < ownedChars.Length ; i ++){
			if(MyAppStore.charForSale(i)){
				
				ownedChars[i] = EncryptedPlayerPrefs.GetInt("ownedChar"+i, 1);

			}
			else{
				if(charForShowPlay.Contains(i)){
					ownedChars[i] = 1 ;
				}
				else{
					ownedChars[i] = 0;
				}
			}

		}
		// In these SWD sale modes, when the lite item is not enabled, every character in the lite
		// set is forced to owned, whatever was stored.
		switch(MySettings.APP_SALE_MODE){
			case SALE_MODE._SALE_SWD_CM_:
			case SALE_MODE._SALE_HB_SWD_CM_:			
			case SALE_MODE._SALE_HB_DUOKU_SWD_CM_:			
			case SALE_MODE._SALE_HB_360_SWD_CM_:
			case SALE_MODE._SALE_W9_SWD_CM_:
				if(!SWD_CMStore.ITEM_LITE_enable){
					foreach(int i in SWD_CMStore.getCharSets(SWD_CM_ITEM_INDEX.ITEM_LITE)){
						ownedChars[i] = 1;
					}
				}
			break ;
		}
		

	}

	/// <summary>
	/// Counts characters with a positive ownership value, so it is only meaningful after
	/// loadOwnedChars.
	/// </summary>
	public static int numOfOwnedChars() {
		int tmp = 0 ;
		for(int i = 0 ; i < ownedChars.Length; i ++){
			if(ownedChars[i] > 0)
				tmp ++ ;
		}
		return tmp ;
	}

	/// <summary>
	/// Reads ownedChars, so it must run after loadOwnedChars. Suit 0 ("A") always mirrors character
	/// ownership, or is 1 for characters in the initial open list; every other suit comes from
	/// "ownedSuit" + key in encrypted prefs.
	/// </summary>
	public static void loadOwnedSuits() {
		int[] equips = MyAppStore.getSuitForPlay();
		List<int> charsinitopen = MyAppStore.getCharsForInitOpen();
		// The static field starts as an empty table, so this first-run branch runs only when
		// ownedSuit is null.
		if(ownedSuit == null){
			// init ;
			ownedSuit = new Hashtable();
			// With no play suits, only the base-suit "A-" entries are filled, and the method
			// returns early.
			if(equips.Length == 0){
				foreach(int cid in MyAppStore.getCharsForPlay()){
					string key = getStoreSuitID(0)+"-"+cid;
					var val = ownedChars[cid];
					if(charsinitopen.Contains(cid)){
						val = 1;
					}
					ownedSuit[key] = "" + val;

				}

				return;
			}

			// Unset stored suit flags are written as 0, so later reads find an explicit value.
			foreach(int cid in MyAppStore.getCharsForPlay()){
				foreach(int sid in equips){
					string key = getStoreSuitID(sid)+"-"+cid;

					// val
					int val = EncryptedPlayerPrefs.GetInt("ownedSuit" + key, -1);
					if(val == -1){
						EncryptedPlayerPrefs.SetInt("ownedSuit"+key,0);
					}
				}
			}
		}

		// For example, with play suits {0, 2} and character 3 owned, "A-3" becomes "1" and "C-3"
		// takes the stored flag, defaulting to 0.
		foreach(int cid in MyAppStore.getCharsForPlay()){	// compile all chars even if it's not in the love list ;
			foreach(int sid in equips){
				string key = getStoreSuitID(sid)+"-"+cid;
				int val = EncryptedPlayerPrefs.GetInt("ownedSuit" + key, 0);
				if(sid == 0){
					// check open char ;
					val = ownedChars[cid];
					if(charsinitopen.Contains(cid))
						val = 1 ;
				}

				ownedSuit[key] = ""+val;
			}
		}
	}

	/// <summary>
	/// Unset worn-suit keys are first stored as 0. Each character's worn suit is then checked
	/// against ownedSuit, so loadOwnedSuits must run first.
	/// </summary>
	public static void loadWearSuits(){
		int[] suits = MyAppStore.getSuitForPlay();

		foreach(int cid in MyAppStore.getCharsForPlay()){
			int val = EncryptedPlayerPrefs.GetInt("wearSuit"+cid,  -1);
			// unwore suit
			if(val == -1){
				EncryptedPlayerPrefs.SetInt("wearSuit"+cid, 0);
			}
		}
		
		foreach(int cid in MyAppStore.getCharsForPlay()){
			int val2 = EncryptedPlayerPrefs.GetInt("wearSuit"+cid, 0);
			string key = getStoreSuitID(val2)+"-"+cid;
			// Only an explicit "0" counts as not owned; a key missing from ownedSuit gives "",
			// which keeps the stored choice. The fallback is the first owned suit in play-list
			// order, or 0 if no suit is owned.
			if(("" + ownedSuit[key]) == "0"){
				// invalid suit ;
				val2 = 0 ;
				foreach(int sid in suits){
					key = getStoreSuitID(sid)+"-"+cid;
					if(("" + ownedSuit[key]) == "1"){
						val2 = sid;							
						break ;
					}
				}
			}
			wearSuit[cid] = val2 ;
			
		}
		
	}

	/// <summary>
	/// Maps a suit id to a letter: 0 gives "A", 1 gives "B", 2 gives "C".
	/// </summary>
	public static string getStoreSuitID(int suit_id_int){
		return "" + (char)(65 + suit_id_int);
	}

	/// <summary>
	/// Inverse of getStoreSuitID using the first character only: "C" gives 2. Letters outside "A"
	/// to "E" give 0, and an empty string throws IndexOutOfRangeException.
	/// </summary>
	public static int getSuitID(string storesuitid){
		char[] chars = storesuitid.ToCharArray();
		int tmp = chars[0] - 65 ;
		if(tmp < 0 || tmp >= 5)
			return 0 ;
		return chars[0] - 65 ;
	}

	/// <summary>
	/// The base suit and any unknown id map to an empty prefix.
	/// </summary>
	public static string getSuit(int suitid){
		switch((SUIT_ID)suitid){
		case SUIT_ID._SUIT_SWIM_:
			return "swim_";
		case SUIT_ID._SUIT_NY_:
			return "ny_";
		case SUIT_ID._SUIT_XMS_:
			return "xms_";
		case SUIT_ID._SUIT_PIRATE_:
			return "pirate_";
		default:
			return string.Empty ;			
		}
	}

	/// <summary>
	/// Applies the same level overrides and ownership check as char_suit_id.
	/// </summary>
	public static string suit_name(int charid){
		int id = char_suit_id(charid);
		return getSuit(id);
	}

	/// <summary>
	/// On the water level, ids below 11 get the swim suit. On the treasure level, the listed pirate
	/// characters get the pirate suit. These overrides come before any ownership check.
	/// </summary>
	public static int char_nextsuit(int idd){
		if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_WATER_
			&& idd < 11){	// hardcode for swim level ;
			return (int)SUIT_ID._SUIT_SWIM_;
		}
		if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_TREASURE_){
			CHAR_ID[] pirates = new CHAR_ID[]{
				CHAR_ID._CHAR_JOHNJOE_,
				CHAR_ID._CHAR_SALONBUS_,
				CHAR_ID._CHAR_MADAMECHYAN_,
				CHAR_ID._CHAR_TU_,
				CHAR_ID._CHAR_WUMI_,
				CHAR_ID._CHAR_MAI_,
				CHAR_ID._CHAR_DANY_,
				CHAR_ID._CHAR_BABY_,
				CHAR_ID._CHAR_BIG_,
				CHAR_ID._CHAR_LAINA_
			};
			foreach(CHAR_ID cid in pirates){
				if(idd == (int)cid){
					return (int)SUIT_ID._SUIT_PIRATE_ ;
				}
			}

		}
		int[] suits = MyAppStore.getSuitForPlay();
		int tmp_cur_suitid = wearSuit[idd] ;
		// If the worn suit is not in the play list, the position ends at suits.Length and the scan
		// starts at index 1, because (Length + 1) % Length is 1.
		int tmp_cur_orgi = 0 ;
		foreach(int sid in suits){
			if(tmp_cur_suitid == sid)
				break ;
			tmp_cur_orgi ++ ;
		}
		int lostTime = 0;
		int tmp_idx = (tmp_cur_orgi+1)%suits.Length ;
		// Visits at most suits.Length entries cyclically and takes the first owned suit that
		// differs from the current one. For example, with suits [0,1,3], suit 1 worn and "A" and
		// "D" owned, the scan starts at index 2 and returns 3. If nothing qualifies, the current
		// suit is returned.
		while(lostTime < suits.Length){
			int sid = suits[tmp_idx];
			string curkey = getStoreSuitID(sid) + "-"+idd;						
			if(("" + ownedSuit[curkey]) == "1" && tmp_cur_suitid != sid){
				tmp_cur_suitid = sid;
				break ;
			}
			lostTime ++ ;
			tmp_idx = (tmp_idx +1) % suits.Length ;
		}
		return tmp_cur_suitid;
	}

	/// <summary>
	/// Returns the worn suit unless a level override applies. The suit drops to 0 only when
	/// ownedSuit explicitly holds "0" for it.
	/// </summary>
	public static int char_suit_id(int idd){
		int tmp_cur_suitid = wearSuit[idd] ;
		string curkey = getStoreSuitID(tmp_cur_suitid) + "-"+idd;
		if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_WATER_
			&& idd < 11){	// hardcode for swim level ;
			 return (int)SUIT_ID._SUIT_SWIM_;
		}
		if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_TREASURE_){
			CHAR_ID[] pirates = new CHAR_ID[]{
				CHAR_ID._CHAR_JOHNJOE_,
				CHAR_ID._CHAR_SALONBUS_,
				CHAR_ID._CHAR_MADAMECHYAN_,
				CHAR_ID._CHAR_TU_,
				CHAR_ID._CHAR_WUMI_,
				CHAR_ID._CHAR_MAI_,
				CHAR_ID._CHAR_DANY_,
				CHAR_ID._CHAR_BABY_,
				CHAR_ID._CHAR_BIG_,
				CHAR_ID._CHAR_LAINA_
			};
			foreach(CHAR_ID cid in pirates){
				if(idd == (int)cid){
					return (int)SUIT_ID._SUIT_PIRATE_ ;
				}
			}

		}
		if("" + ownedSuit[curkey] == "0")
			tmp_cur_suitid = 0 ;
		
		return tmp_cur_suitid;
	}

	/// <summary>
	/// Lists the suits owned by the character, in play-list order; a missing key counts as not
	/// owned.
	/// </summary>
	public static List<int> char_suits(int idd){
		List<int> rets = new List<int>();
		foreach(int sid in MyAppStore.getSuitForPlay()){
			string key = getStoreSuitID(sid) + "-" +idd;
			if(("" + ownedSuit[key]) == "1"){
				rets.Add(sid);
			}
		}
		return rets ;
	}

	/// <summary>
	/// Clamps each count to the range 0 to 5. Only maps for sale are written; maps not for sale are
	/// zeroed in memory and nothing is stored for them.
	/// </summary>
	public static void saveOwnedMaps(){
		for(int i = 0 ; i < ownedMaps.Length ; i ++){
			if(ownedMaps[i] > 5)
				ownedMaps[i] = 5 ;
			if(ownedMaps[i] < 0){
				ownedMaps[i] = 0 ;
			}
			if(MyAppStore.mapForSale(i))
				EncryptedPlayerPrefs.SetInt("ownedMap"+i, ownedMaps[i])	;
			else
				ownedMaps[i] = 0;
		}
	}

	/// <summary>
	/// Mirrors saveOwnedMaps: maps not for sale read as 0 and stored counts are clamped to the
	/// range 0 to 5.
	/// </summary>
	public static void loadOwnedMaps(){
		Debug.Log ("loadOwnedMaps");
		for(int i = 0 ; i < ownedMaps.Length ; i ++){
			if(MyAppStore.mapForSale(i))
				ownedMaps[i] = EncryptedPlayerPrefs.GetInt("ownedMap"+i,0)	;
			else
				ownedMaps[i] = 0;
			
			if(ownedMaps[i] > 5)
				ownedMaps[i] = 5 ;
			
			if(ownedMaps[i] < 0){
				ownedMaps[i] = 0 ;
			}
			Debug.Log ("loadOwnedMaps - index = " + i + " - count = " + ownedMaps[i] ) ;
		}
	}

	/// <summary>
	/// Each sale mode asks its own store, and several maps can share one item; for example, Taiwan
	/// and Hong Kong both check ITEM_MAP_HK_TW. Maps not listed count as purchased in most modes.
	/// GP mode falls back to the ITEM_MAPS bundle, and sale modes not handled here, such as
	/// _SALE_NORMAL_, return false.
	/// </summary>
	public static bool isPurchasedMap(int mapid){

		switch(MySettings.APP_SALE_MODE){
		case SALE_MODE._SALE_W9_MAP_:
			switch((LEVEL_ID)mapid){
			case LEVEL_ID._LEVEL_CHINA_:
			case LEVEL_ID._LEVEL_JP_:
				return WoStore.isPurchased(WO_ITEM_INDEX.ITEM_MAP_CN_JP);
			case LEVEL_ID._LEVEL_TAIWAN_:
			case LEVEL_ID._LEVEL_HK_:
				return WoStore.isPurchased(WO_ITEM_INDEX.ITEM_MAP_HK_TW);
			case LEVEL_ID._LEVEL_PAL_:
				return WoStore.isPurchased(WO_ITEM_INDEX.ITEM_MAP_PAL);
			case LEVEL_ID._LEVEL_USA_:
				return WoStore.isPurchased(WO_ITEM_INDEX.ITEM_MAP_US_CHARS);
			case LEVEL_ID._LEVEL_SYDNEY_:
				return WoStore.isPurchased(WO_ITEM_INDEX.ITEM_MAP_SYD);
			case LEVEL_ID._LEVEL_HL_:
				return WoStore.isPurchased(WO_ITEM_INDEX.ITEM_MAP_HL);
			default:
				return true ;
			}
			
		case SALE_MODE._SALE_CM_MAP_:
		case SALE_MODE._SALE_HB_MAP_:
		case SALE_MODE._SALE_CT_MAP_:
		case SALE_MODE._SALE_HB_CT_MAP_:
		case SALE_MODE._SALE_MM_MAP_:
		case SALE_MODE._SALE_HB_MM_MAP_:
			switch((LEVEL_ID)mapid){
			case LEVEL_ID._LEVEL_CHINA_:
			case LEVEL_ID._LEVEL_JP_:
				return CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_CN_JP);
			case LEVEL_ID._LEVEL_TAIWAN_:
			case LEVEL_ID._LEVEL_HK_:
				return CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_HK_TW);
			case LEVEL_ID._LEVEL_PAL_:
				return CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_PAL);
			case LEVEL_ID._LEVEL_USA_:
				return CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_US_CHARS);
			case LEVEL_ID._LEVEL_SYDNEY_:
				return CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_SYD);
			case LEVEL_ID._LEVEL_HL_:
				return CMStore.isPurchased(CM_ITEM_INDEX.ITEM_MAP_HL);
			default:
				return true ;
			}
			
		case SALE_MODE._SALE_HB_JP_MAP_:
		case SALE_MODE._SALE_CM_JP_MAP_:
			switch((LEVEL_ID)mapid){
			case LEVEL_ID._LEVEL_CHINA_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_CN);
			case LEVEL_ID._LEVEL_JP_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_JP_CHARS);
			case LEVEL_ID._LEVEL_TAIWAN_:
			case LEVEL_ID._LEVEL_HK_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_HK_TW);
			case LEVEL_ID._LEVEL_PAL_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_PAL);
			case LEVEL_ID._LEVEL_USA_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_US_CHARS);
			case LEVEL_ID._LEVEL_SYDNEY_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_SYD);
			case LEVEL_ID._LEVEL_HL_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_HL);
			case LEVEL_ID._LEVEL_KOREA_:
				return CMJPStore.isPurchased(CMJP_ITEM_INDEX.ITEM_MAP_KR_CHARS);
			default:
				return true ;
			}
			
		case SALE_MODE._SALE_HB_SWD_CM_:
		case SALE_MODE._SALE_SWD_CM_:
		case SALE_MODE._SALE_W9_SWD_CM_:
			switch((LEVEL_ID)mapid){
			case LEVEL_ID._LEVEL_SWD_:
				return SWD_CMStore.isPurchased(SWD_CM_ITEM_INDEX.ITEM_MAP_SWD);
			default:
				return true ;
			}
			
		case SALE_MODE._SALE_HB_DUOKU_SWD_CM_:
			switch((LEVEL_ID)mapid){
			case LEVEL_ID._LEVEL_SWD_:
				return SWD_CMDuokuStore.isPurchased(SWD_CMDK_ITEM_INDEX.ITEM_MAP_SWD);
			case LEVEL_ID._LEVEL_STAR_:
				return SWD_CMDuokuStore.isPurchased(SWD_CMDK_ITEM_INDEX.ITEM_MAP_STAR);
			case LEVEL_ID._LEVEL_KOREA_:
				return SWD_CMDuokuStore.isPurchased(SWD_CMDK_ITEM_INDEX.ITEM_MAP_KR);
			default:
				return true ;
			}
			
		case SALE_MODE._SALE_HB_360_SWD_CM_:
			switch((LEVEL_ID)mapid){
			case LEVEL_ID._LEVEL_SWD_:
				return SWD_CM360Store.isPurchased(SWD_CM360_ITEM_INDEX.ITEM_MAP_SWD);
			case LEVEL_ID._LEVEL_STAR_:
				return SWD_CM360Store.isPurchased(SWD_CM360_ITEM_INDEX.ITEM_MAP_STAR);
			case LEVEL_ID._LEVEL_KOREA_:
				return SWD_CM360Store.isPurchased(SWD_CM360_ITEM_INDEX.ITEM_MAP_KR);
			default:
				return true ;
			}
			
		case SALE_MODE._SALE_GP_MAP_:
			switch((LEVEL_ID)mapid){
				
			case LEVEL_ID._LEVEL_TREASURE_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_TREASURE) ;
			
			case LEVEL_ID._LEVEL_WATER_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_WATER);
			
			case LEVEL_ID._LEVEL_PARIS_:
			case LEVEL_ID._LEVEL_LONDON_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_PAUK);
			
			case LEVEL_ID._LEVEL_OAHU_:
			case LEVEL_ID._LEVEL_ANTARCTICA_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_OHAN);
			
			case LEVEL_ID._LEVEL_DINOSAUR_:
			case LEVEL_ID._LEVEL_AMUSEPK_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_DSAP);
			
			case LEVEL_ID._LEVEL_SWD_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_SWD);
			
			case LEVEL_ID._LEVEL_KOREA_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_KOREA);
			case LEVEL_ID._LEVEL_PAL_:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_PAL);

            case LEVEL_ID._LEVEL_PAL5_IL_:
            case LEVEL_ID._LEVEL_PAL5_SS_:
                return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAP_PAL5);

			default:
				return GPStore.isPurchased(GP_ITEM_INDEX.ITEM_MAPS);
			}
		}
		return false ;
	}

	/// <summary>
	/// For the current sale mode, every purchased item in that store's check list opens each map in
	/// its map set through MyAppStore.openMap. The method returns true in every mode.
	/// </summary>
	public static bool checkPurchaseState(){
		switch(MySettings.APP_SALE_MODE){
		case SALE_MODE._SALE_W9_MAP_:
			WO_ITEM_INDEX[] wo_array = WoStore.getCheckList() ;
			foreach(WO_ITEM_INDEX id in wo_array){
				if(WoStore.isPurchased(id)){
					int[] tmp = WoStore.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
		break ;
			case SALE_MODE._SALE_HB_MAP_:
				CM_ITEM_INDEX[] ct_array = CTStore.getCheckList() ;
				foreach(CM_ITEM_INDEX id in ct_array){
					if(CMStore.isPurchased(id)){
						int[] tmp = CMStore.getMapSets(id);
						// open map
						foreach(int i in tmp){
							MyAppStore.openMap(i);
						}
					}
				}
			break ;
		case SALE_MODE._SALE_HB_JP_MAP_:
		case SALE_MODE._SALE_CM_JP_MAP_:
			CMJP_ITEM_INDEX[] cmjp_array = CMJPStore.getCheckList() ;
			foreach(CMJP_ITEM_INDEX id in cmjp_array){
				if(CMJPStore.isPurchased(id)){
					int[] tmp = CMJPStore.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
			break ;
		case SALE_MODE._SALE_CM_MAP_:			
		case SALE_MODE._SALE_CT_MAP_:
		case SALE_MODE._SALE_HB_CT_MAP_:
		case SALE_MODE._SALE_MM_MAP_:
		case SALE_MODE._SALE_HB_MM_MAP_:
			CM_ITEM_INDEX[] cm_array = CMStore.getCheckList() ;
			foreach(CM_ITEM_INDEX id in cm_array){
				if(CMStore.isPurchased(id)){
					int[] tmp = CMStore.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
		break ;

			case SALE_MODE._SALE_HB_DUOKU_SWD_CM_:
			SWD_CMDK_ITEM_INDEX[] swd_dk_array = SWD_CMDuokuStore.getCheckList() ;
			foreach(SWD_CMDK_ITEM_INDEX id in swd_dk_array){
				if(SWD_CMDuokuStore.isPurchased(id)){
					int[] tmp = SWD_CMDuokuStore.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
			break ;

		case SALE_MODE._SALE_HB_360_SWD_CM_:
			SWD_CM360_ITEM_INDEX[] swd_360_array = SWD_CM360Store.getCheckList() ;
			foreach(SWD_CM360_ITEM_INDEX id in swd_360_array){
				if(SWD_CM360Store.isPurchased(id)){
					int[] tmp = SWD_CM360Store.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
			break ;
		case SALE_MODE._SALE_SWD_CM_:
		case SALE_MODE._SALE_HB_SWD_CM_:
		case SALE_MODE._SALE_W9_SWD_CM_:
			SWD_CM_ITEM_INDEX[] swd_array = SWD_CMStore.getCheckList() ;
			foreach(SWD_CM_ITEM_INDEX id in swd_array){
				if(SWD_CMStore.isPurchased(id)){
					int[] tmp = SWD_CMStore.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
			break ;
		case SALE_MODE._SALE_GP_MAP_:

			GP_ITEM_INDEX[] ob_array = GPStore.getCheckList() ;
			foreach(GP_ITEM_INDEX id in ob_array){
				if(GPStore.isPurchased(id)){
					int[] tmp = GPStore.getMapSets(id);
					// open map
					foreach(int i in tmp){
						MyAppStore.openMap(i);
					}
				}
			}
			break ;
		}
		return true ;
	}

	/// <summary>
	/// Copies the play map ids into a new list.
	/// </summary>
	public static List<int> getValidMaps(){
		List<int> ret = new List<int>();
		int[] maps = MyAppStore.getMapsForPlay();

		foreach(int m in maps){
			ret.Add(m);
		}
		return ret ;
	}

	/// <summary>
	/// Writes 0 under the prefix plus each for-sale id, except "ownedToken", which is a single key.
	/// Any other id string does nothing.
	/// </summary>
	public static void zeroData(string dataid){
		switch(dataid){
		case "ownedToken":
			EncryptedPlayerPrefs.SetInt(dataid, 0);
			break;
		case "ownedCard":
			foreach(int i in MyAppStore.getCardsForSale()){
				EncryptedPlayerPrefs.SetInt(dataid+i, 0);
			}
			break;
		case "ownedChar":
			foreach(int i in MyAppStore.getCharsForSale()){
				EncryptedPlayerPrefs.SetInt(dataid+i, 0);
			}
			break;
		case "ownedMap":
			foreach(int i in MyAppStore.getMapsForSale()){
				EncryptedPlayerPrefs.SetInt(dataid+i, 0);
			}
			break;
		}
	}

	/// <summary>
	/// These settings go to plain PlayerPrefs, unlike the ownership data.
	/// </summary>
	public void saveGameSysSettings(){
		PlayerPrefsX.SetBool("isSound" , _isSound);
		PlayerPrefs.SetFloat("volMusic" , volMusic);
		PlayerPrefs.SetFloat("volSound" , volSound);
		PlayerPrefsX.SetBool("showHintMiniMap",showHintMiniMap);
		PlayerPrefsX.SetBool("showWord",showWord);
		PlayerPrefs.SetFloat("walkSpeed" , walkSpeed) ;
		PlayerPrefs.SetInt("musicId" , musicId) ;
		PlayerPrefs.SetInt("language" , (int)language);
	}

	/// <summary>
	/// On first launch the flag is stored and the current field values (the constructor defaults)
	/// are saved before reading. Without that step, the reads below would return zeros for volume
	/// and walk speed.
	/// </summary>
	public void loadGameSysSettings(){
		bool isfirst = PlayerPrefsX.GetBool("firstLaunch");
		firstTime = !isfirst ;
		if(!isfirst){
			PlayerPrefsX.SetBool("firstLaunch",true);
			saveGameSysSettings();			
		}
		_isSound = PlayerPrefsX.GetBool("isSound");
		volMusic = PlayerPrefs.GetFloat("volMusic");
		volSound = PlayerPrefs.GetFloat("volSound");
		showHintMiniMap = PlayerPrefsX.GetBool("showHintMiniMap");
		showWord = PlayerPrefsX.GetBool("showWord");
		walkSpeed = PlayerPrefs.GetFloat("walkSpeed") ;
		musicId = PlayerPrefs.GetInt("musicId") ;
		// A stored language of 0 is treated as unset and replaced by the first configured
		// language.
		if(PlayerPrefs.GetInt("language") == 0 ){
			language = MySettings.languages()[0] ;
			PlayerPrefs.SetInt("language" , (int)language);
		}


		// With more than one configured language, the stored value is kept only if it appears in
		// the configured list; otherwise, and whenever only one language is configured, the first
		// one is used.
		if(MySettings.languages().Length > 1 ){
			language = (LANGUAGE)PlayerPrefs.GetInt("language");
			
			bool isvalidlang = false ;
			foreach(LANGUAGE tmpl in MySettings.languages()){
				if(tmpl == language){
					isvalidlang = true ;
					break ;
				}
			}
			if(!isvalidlang){
				language = MySettings.languages()[0] ;
			}
		}
		else{
			language = MySettings.languages()[0] ;
		}
		
		// setting each settings
		BasicView.soundVol = volSound ;
		BasicView.musicVol = volMusic ;
		BasicView.isSound = _isSound ;
		
		BasicView.language = (int)this.language ;	
		// A musicId of 0 means random: BasicView gets a random id while the field stays 0. An id
		// that is not in the background music list is reset to 0 in the same way.
		if(musicId == 0){
			BasicView.musicId = MySettings.randBgMusicId();
		}else{
			bool isvalidbgmid = false ;
			
			foreach(int i in MySettings.getBgMusicList()){
				if(i == musicId){
					isvalidbgmid = true ;
					break ;
				}
			}
			
			if(!isvalidbgmid){
				musicId = 0 ;
				BasicView.musicId = MySettings.randBgMusicId();
			}
		}
	}
	
	/// <summary>
	/// Layout: 0 version, 1 current in-game year/month/day, 2 start date, 3 openMapWay, 4 to 15 as
	/// marked, 16 walkType, then one entry per player, the background, the completeLevel string,
	/// lottery, lotteryRound and finally uniqueGameId. With 4 players that is 26 entries, and
	/// loadGameInfo reads the game id from the last one.
	/// </summary>
	public void saveGame(int save){ // save legacy;
		// Ver,	// 0
		string game_info = string.Empty;  	// date
		ArrayList save_data = new ArrayList(); 
		string[] tmp_game_info = this.getGameDateInfo().Split('/');
		save_data.Add(versionName()) ;	// 0 
		// Keeps only the first three parts of getGameDateInfo and drops the week and weekday.
		save_data.Add(tmp_game_info[0]+"/"+tmp_game_info[1]+"/"+tmp_game_info[2]);	// 1 
		// game_start_info
		save_data.Add(this.getGameDateStartInfo()) ;	// 2 
		save_data.Add(openMapWay);	// 3 

		save_data.Add(PlayerPrefsJ.ConvertArray(playSuits));	// 4 
		save_data.Add(PlayerPrefsJ.ConvertArray(playTurnIds));	// 5 
		save_data.Add(PlayerPrefsJ.ConvertArray(aiCharId));	// 6
		save_data.Add(gmode);	// 7
		save_data.Add((int)level);	// 8
		save_data.Add(round);	// 9
		save_data.Add(bankCaculateRound);	// 10
		save_data.Add(govChargeFeeRound);	// 11
		save_data.Add(whosTurn) ;	// 12
		save_data.Add(winCondition) ;	// 13
		save_data.Add(defaultMoney) ;	// 14
		save_data.Add(gameTime) ;	// 15
		save_data.Add(walkType) ;
		for(int i =0 ; i < totalPlayers ; i ++){
			save_data.Add(ViewPlay.delegates.getChar(i).saveData());
		}
		// save bg
		save_data.Add(ViewPlay.imgBG.saveData());

		// Produces bool.ToString values joined by commas, such as "True,False,True", which
		// bool.Parse accepts when read back.
		string tmp_load_complete = string.Empty ;
        for (int i = 0; i < Constants._VALID_LEVELS_; i++)
		{
			if (tmp_load_complete.Length > 0)
				tmp_load_complete += ",";
			tmp_load_complete += "" + completeLevel[i];
            
		}
        save_data.Add(tmp_load_complete);
		
		save_data.Add(lottery) ;
		save_data.Add(lotteryRound) ;
		save_data.Add(uniqueGameId);
		
		PlayerPrefsJ.SetArrayList("saveGameId["+save+"]" , save_data );
		
		// Stock state is stored separately under the same slot number.
		StockSystem.saveSystem(save);
	}
	
	/// <summary>
	/// Returns the stored list or null for an empty slot; the constructor's migration relies on
	/// that null to skip empty slots.
	/// </summary>
	public ArrayList loadGame(int loadId){
		ArrayList load_data = PlayerPrefsJ.GetArrayList("saveGameId["+loadId+"]" );

		if(load_data == null){
			return null ;
		}
		return load_data ;
	}
	
	/// <summary>
	/// Returns version, uniqueGameId (the last stored entry), date, game mode, level, AI ids, turn
	/// ids, openMapWay and suits, in that order. clearRecordGameID and newUniqueGameID read index 1
	/// as the game id.
	/// </summary>
	public ArrayList loadGameInfo(int loadId){
		ArrayList load_data = PlayerPrefsJ.GetArrayList("saveGameId["+loadId+"]" );
		if(load_data == null){
			return null ;
		}
		
		return Game.arrayWithObjects(load_data[0],
		                             load_data[load_data.Count-1] ,
									 load_data[1] , 
									 load_data[7],	// game mode ;
									 load_data[8],	// level ;
		                             load_data[6],
		                             load_data[5],
		                             load_data[3],
		                             load_data[4]);
	}


	/// <summary>
	/// The lottery ticket price depends on starting money: 50000 gives 2000, 100000 or 200000 gives
	/// 3000, and anything else gives 1000.
	/// </summary>
	public static int aLottoAmount(){
		switch( RootViewController.shareDelegate.gamedata.defaultMoney ){
		case 50000:
			return 2000 ;
		case 100000:
		case 200000:
			return 3000 ;
		default:
			return 1000 ;
		}
	}

	/// <summary>
	/// Starts from every number from 1 to LOTTO_NUM_MAX and removes numbers held by living
	/// characters. For example, with a maximum of 10 and one living holder of "3,7", the result is
	/// 1, 2, 4, 5, 6, 8, 9 and 10. Numbers held by dead characters stay available.
	/// </summary>
	public static List<int> validLotto(){		// return valid lotto number for game;
		List<int> result = new List<int>();	
		for(int i = 0 ; i < LOTTO_NUM_MAX ; i ++){
			result.Add( i + 1) ;
		}
		foreach(int char_id in RootViewController.shareDelegate.gamedata.playTurnIds){
			Char ch = ViewPlay.delegates.getIdChar(char_id);
			if( ch.char_state == CHAR_STATE_ID.DIED ||
			   	ch.lotteries == null || ch.lotteries.Length == 0)
				continue ;
			string[] tmp = ch.lotteries.Split(",".ToCharArray());
			foreach(string s in tmp){
				if( result.Contains(int.Parse(s))){
					result.Remove(int.Parse(s)) ;	// remove from the list ;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Collects the game ids still used by occupied slots and deletes the reward record of every id
	/// from 0 to 9 that no slot uses.
	/// </summary>
	public void clearRecordGameID(){
		List<int> gameids = new List<int>();
		for(int i = 0 ; i < 4 ; i ++){
			ArrayList obj = loadGameInfo(i);
			if(obj == null)
				continue ;
			gameids.Add(int.Parse("" + obj[1]));
		}
		
		for(int i = 0 ; i < 10 ; i ++){
			if(gameids.Contains(i))
				continue ;
			EncryptedPlayerPrefs.DeleteKey("reward"+i);
		}
	}
	
	public void recordGameID(int gameid){
		EncryptedPlayerPrefs.SetString("reward"+gameid, "done");	
	}
	
	/// <summary>
	/// True until recordGameID has stored "done" for this id.
	/// </summary>
	public bool isRewardableGameID(int gameid){
		if(EncryptedPlayerPrefs.GetString("reward"+gameid,"never").Equals("never")){
			return true ;
		}else{
			return false ;
		}
	}
	
	/// <summary>
	/// Returns false for every sale mode.
	/// </summary>
	public bool isRewardableAllWin(){
		switch(MySettings.APP_SALE_MODE){
		case SALE_MODE._SALE_SWD_CM_:
		case SALE_MODE._SALE_HB_DUOKU_SWD_CM_:
		case SALE_MODE._SALE_HB_360_SWD_CM_:
		case SALE_MODE._SALE_W9_SWD_CM_:
		case SALE_MODE._SALE_HB_SWD_CM_:
		case SALE_MODE._SALE_NORMAL_:
		case SALE_MODE._SALE_GP_MAP_:
			return false ;
			
		default:
			return false ;
		} 
	}
	
	/// <summary>
	/// Marks "rewardAll" as done before anything else. Normal and GP modes return 0 at once with no
	/// credit. In map modes without login, the 2000 reward is added to the stored token count and
	/// ownedToken is reloaded; for example, 500 stored tokens become 2500.
	/// </summary>
	public int getRewardAllWin(){
		EncryptedPlayerPrefs.SetString("rewardAll","done");
		
		int rewardCount = 0 ;
		switch(MySettings.APP_SALE_MODE){
		case SALE_MODE._SALE_NORMAL_:
		case SALE_MODE._SALE_GP_MAP_:
			rewardCount = 100000 ;
			return 0;
		case SALE_MODE._SALE_W9_MAP_:
		case SALE_MODE._SALE_CM_MAP_:
		case SALE_MODE._SALE_HB_MAP_:
		case SALE_MODE._SALE_CT_MAP_:
		case SALE_MODE._SALE_HB_CT_MAP_:
		case SALE_MODE._SALE_MM_MAP_:
		case SALE_MODE._SALE_HB_MM_MAP_:
			rewardCount = 2000 ;
			break;

		default:
			rewardCount = 0 ;
			break ;
		}

		if(MySettings.IS_LOGIN()){
		}else{
			EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0) + rewardCount);
			loadOwnedToken();
		}
		
		return rewardCount ;
	}
	
	/// <summary>
	/// Stale reward records are cleared first. Random ids from 0 to 9 are then drawn until one is
	/// not used by any slot; with at most four slots, at least six ids are free, so the loop ends.
	/// </summary>
	public int newUniqueGameID(){
		clearRecordGameID();
		
		List<int> gameids = new List<int>();
		for(int i = 0 ; i < 4 ; i ++){
			ArrayList obj = loadGameInfo(i);
			if(obj == null)
				continue ;
			gameids.Add(int.Parse("" + obj[1]));
		}
		
		int ret = -1 ;
		do{
			ret = rand.Next(10) ;
			if(gameids.Contains(ret))
				ret = -1 ;
		}while(ret == -1 );
		return ret;
	}

	public List<int> getEnableAIChars(){
		List<int> result = new List<int>();
		// The treasure and water levels each return a fixed character list, and ownership is not
		// checked for either.
		if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_TREASURE_){
			CHAR_ID[] pirates = new CHAR_ID[]{
				CHAR_ID._CHAR_JOHNJOE_,
				CHAR_ID._CHAR_SALONBUS_,
				CHAR_ID._CHAR_MADAMECHYAN_,
				CHAR_ID._CHAR_TU_,
				CHAR_ID._CHAR_WUMI_,
				CHAR_ID._CHAR_MAI_,
				CHAR_ID._CHAR_DANY_,
				CHAR_ID._CHAR_BABY_,
				CHAR_ID._CHAR_BIG_,
				CHAR_ID._CHAR_LAINA_,
			};
			foreach(CHAR_ID c in pirates){
				if(!result.Contains((int)c))
					result.Add((int)c);
			}
			// add pirate chars ;
			return result ;
		}
		
		if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_WATER_){
			CHAR_ID[] swim = new CHAR_ID[]{
				CHAR_ID._CHAR_JOHNJOE_,
				CHAR_ID._CHAR_SALONBUS_,
				CHAR_ID._CHAR_TARO_,
				CHAR_ID._CHAR_MADAMECHYAN_,
				CHAR_ID._CHAR_TU_,
				CHAR_ID._CHAR_SARA_,
				CHAR_ID._CHAR_CANDY_,
				CHAR_ID._CHAR_WUMI_,
				CHAR_ID._CHAR_MAI_,
				CHAR_ID._CHAR_DANY_,
			};
			foreach(CHAR_ID c in swim){
				if(!result.Contains((int)c))
					result.Add((int)c);
			}
			// add swim chars ;
			return result ;
		}
		List<int> chars_for_play = MyAppStore.getCharsForPlay();
		List<int> locked = getDisableChars();
		// For the first map's open characters: a locked one is unlocked. One that is not in the
		// play list is added in the default sale mode. In the listed CM and JP modes it is added
		// only if it is in getCharsForOpen, and in the SWD modes only if it is in
		// _OPEN_CHAR_SWD_CM_.
		foreach(int c in Constants._MAP_OPEN_CHAR_[0]){
			if( locked.Contains(c)){
				locked.Remove(c);	// remove if correspoding character in lock list;
			}else if(!chars_for_play.Contains(c)){
				// check if it's in the profile list ;
				bool add_open = true ;
				switch(MySettings.APP_SALE_MODE){
				case SALE_MODE._SALE_HB_MAP_:
				case SALE_MODE._SALE_CM_MAP_:
				case SALE_MODE._SALE_CT_MAP_:
				case SALE_MODE._SALE_HB_CT_MAP_:
				case SALE_MODE._SALE_MM_MAP_:
				case SALE_MODE._SALE_HB_MM_MAP_:
				case SALE_MODE._SALE_HB_JP_MAP_:
				case SALE_MODE._SALE_CM_JP_MAP_:
					foreach(int _i in MyAppStore.getCharsForOpen()){
						if(_i == c){
							add_open = false ;
						}
					}
					break;
				case SALE_MODE._SALE_SWD_CM_:
				case SALE_MODE._SALE_HB_SWD_CM_:
				case SALE_MODE._SALE_W9_SWD_CM_:
				case SALE_MODE._SALE_HB_DUOKU_SWD_CM_:
				case SALE_MODE._SALE_HB_360_SWD_CM_:
					foreach(int _i in Constants._OPEN_CHAR_SWD_CM_){
						if(_i == c){
							add_open = false ;
						}
					}
					break;
				default:
					add_open = false ;
					break ;
				}
				if(add_open)
					continue ;
				chars_for_play.Add(c);
			}
		}
		
		foreach(int c in chars_for_play){
			if(locked.Contains(c)){
				
			}else{
				result.Add(c);	// main char ;
				// Three extra copies are added unless the current suit is 0 and char_nextsuit also
				// returns 0, so such a character appears four times in the result.
				if(char_suit_id(c) != 0 || char_suit_id(c) != char_nextsuit(c)){
					result.Add(c);	// first suit ;
					result.Add(c);	// second suit ;
					result.Add(c);	// third suit ;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Unlike getEnableAIChars, lists each unlocked play character exactly once, with no map or
	/// level additions.
	/// </summary>
	public List<int> getEnablePlayChars(){
		List<int> result = new List<int>();
		List<int> chars_for_play = MyAppStore.getCharsForPlay();
		List<int> locked = getDisableChars();
		foreach(int c in chars_for_play){
			if(locked.Contains(c)){
				
			}else{
				result.Add(c);	// main char ;
			}
		}

		
		return result;
	}

	/// <summary>
	/// A character is locked when its ownership is 0, unless it is for sale and owns any play suit.
	/// Prefixing "0" lets a missing suit key parse as 0, while "1" becomes "01", which parses as 1.
	/// </summary>
	public List<int> getDisableChars(){
		List<int> result = new List<int>();
		for(int i = 0 ; i < ownedChars.Length ; i ++){
			if(ownedChars[i] == 0)
				result.Add(i);
		}
		int[] suits = MyAppStore.getSuitForPlay();
		foreach(int i in MyAppStore.getCharsForSale()){
			if(result.Contains(i)){
				foreach(int si in suits){
					string curkey = getStoreSuitID(si) + "-"+i;
					if(int.Parse("0" + ownedSuit[curkey]) >= 1){
						result.Remove(i);
						break ;
					}
				}
			}
		}

		return result ;
	}

	public static List<int> getEnableChars(){
		return MyAppStore.getCharsForPlay();
	}
	/// <summary>
	/// January 1 of the game year, set by initGameDate; getNowDate offsets it by roundCount.
	/// </summary>
	public DateTime gameDate ;
	public string gameversion;
	
	/// <summary>
	/// Uses the current culture's calendar, with week 1 starting on January 1 and weeks starting on
	/// Sunday.
	/// </summary>
	public int getWeekOfYear(DateTime date){
		CultureInfo ci = CultureInfo.CurrentCulture;    
		Calendar cal = ci.Calendar;
		return cal.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
	}
	/// <summary>
	/// Converts the current in-game date with LunarCalendar and drops everything up to the first
	/// '/'. getHolidayInfo splits the rest as lunar month/day.
	/// </summary>
	public string getChineseCalendar(){        
        DateTime tmp_today = getNowDate();
		LunarCalendar.delegates().setGregorian(tmp_today.Year,tmp_today.Month,tmp_today.Day);
		string intdate = LunarCalendar.delegates().getChineseDateIntString(false);
        return intdate.Substring(intdate.IndexOf('/') + 1);
	}
	
	/// <summary>
	/// Returns year/month/day with no zero padding.
	/// </summary>
	public string getGameDateStartInfo(){
		return ""+gameDate.Year+"/"+gameDate.Month+"/"+gameDate.Day;
	}	
	
	/// <summary>
	/// Five parts: year/month/day/week of year/weekday, where weekday runs from 1 (Sunday) to 7
	/// (Saturday) because DayOfWeek counts from 0.
	/// </summary>
	public string getGameDateInfo(){
		DateTime tmp_today = getNowDate();
		return ""+(tmp_today.Year)+"/"+(tmp_today.Month)+"/"+(tmp_today.Day)+"/"+ (getWeekOfYear(tmp_today)) +"/"+ (((int)tmp_today.DayOfWeek) + 1); 
	}
	
	/// <summary>
	/// Each holiday entry is split on '/'; field 2 holds the rule type and the last field holds
	/// comma-separated rule values. The first matching entry returns its second field followed by
	/// its first.
	/// </summary>
	public ArrayList getHolidayInfo(){
        string[] tmp_info = getGameDateInfo().Split('/');
        int year = int.Parse(tmp_info[0]);
		int month = int.Parse(tmp_info[1]);
		int day = int.Parse(tmp_info[2]);
		int weekOfYear = int.Parse(tmp_info[3]);
		int weekday = int.Parse(tmp_info[4]);
		tmp_info = getChineseCalendar().Split('/');
		int chinese_month = int.Parse(tmp_info[0]);
		int chinese_day = int.Parse(tmp_info[1]);
		List<string> tmp_holiday_types = SYSTEM_MSG.msgsType(340000);
		if(tmp_holiday_types == null){
			return null ;
		}
		foreach(string tmp_holiday in tmp_holiday_types){
            string[] tmp_holiday_info = tmp_holiday.Split('/');
            string tmp_holiday_name = tmp_holiday_info[0] ;
			string tmp_holiday_name_en = tmp_holiday_info[1];
			int tmp_holiday_type = int.Parse(tmp_holiday_info[2]);
			
			string[] holiday_info = tmp_holiday_info[(tmp_holiday_info.Length - 1)].Split(',');
			
			bool check_ok = false ;
			
			// now check is holiday?
			switch(tmp_holiday_type){
            case (int)MSG_CALENDAR._SOLAR_FIXED_:
                int tmp_month = int.Parse(holiday_info[0]);
				int tmp_day = int.Parse(holiday_info[1]);
				if(month == tmp_month && day == tmp_day){
					check_ok = true ;
				}
				break;
            case (int)MSG_CALENDAR._LUNAR_FIXED_:
                int tmp_chinese_month = int.Parse(holiday_info[0]);
				int tmp_chinese_day = int.Parse(holiday_info[1]);
				if(chinese_month == tmp_chinese_month && chinese_day == tmp_chinese_day){
					check_ok = true ;
				}
				break ;
            // The week of the month is the date's week of year minus the week of the month's 1st,
            // plus one. For example, if the 1st falls in week 10 and the date in week 12, it is
            // week 3.
            case (int)MSG_CALENDAR._SOLAR_FLOATING_:
            case (int)MSG_CALENDAR._SOLAR_FLOATING_WITHOUT_HOLIDAY_ADJUST:
                int tmp_floating_month = int.Parse(holiday_info[0]);
				int tmp_floating_weekOfMonth = int.Parse(holiday_info[1]);
				int tmp_floating_weekday = int.Parse(holiday_info[2]);
				if(month == tmp_floating_month && 
					(tmp_floating_weekOfMonth == (weekOfYear - getWeekOfYear(new DateTime(year, month, 1)))+1) &&
				   	weekday == tmp_floating_weekday){
					check_ok = true ;
				}
				break ;
			}
			if(check_ok){
                return new ArrayList() { tmp_holiday_name_en, tmp_holiday_name };
			}
			
		}
		return null ;
	}
	
	/// <summary>
	/// Returns the last element of the match (the entry's first field), or an empty string when no
	/// holiday matches.
	/// </summary>
	public string getHolidayName(){
		ArrayList tmp_data =  getHolidayInfo();		
		if(tmp_data == null)
			return string.Empty ;
		return ((string)tmp_data[tmp_data.Count-1]);
	}
	
	/// <summary>
	/// Weekday 1 (Sunday) maps to message index 0.
	/// </summary>
	public string getWeekdayName(){
		string[] tmp_info = getGameDateInfo().Split('/');
		int weekday = int.Parse(tmp_info[tmp_info.Length-1]);	
		return SYSTEM_MSG.msgType(8, (weekday-1), null);
	}
	
	/// <summary>
	/// Weekend days (1 and 7) always count. Any other day counts only if a matched holiday's second
	/// field is exactly "y".
	/// </summary>
	public bool isHoliday(){
		string[] tmp_info = getGameDateInfo().Split('/');
		int weekday = int.Parse(tmp_info[tmp_info.Length-1]);	
		if(weekday == 1 || weekday == 7)
			return true ;
		
		ArrayList tmp_holidayinfo1 = getHolidayInfo();
		if(tmp_holidayinfo1 != null){
			return tmp_holidayinfo1[0].Equals("y");
		}
		return false ;
	}
	
	/// <summary>
	/// Takes the year from the first part of a "year/..." string, or from today when the argument
	/// is null. Month and day are always January 1.
	/// </summary>
	public void initGameDate(string dateInfo){
		int year = DateTime.Today.Year;
		if(dateInfo != null){
			string[] tmp_info = dateInfo.Split('/');
			year = int.Parse(tmp_info[0]);
		}
		gameDate = new DateTime(year,1, 1);
	}
	
	/// <summary>
	/// Returns the number of days between the in-game date and the same date shifted by the given
	/// months; one month from the 1st of a 31-day month gives 31.
	/// </summary>
	public int getAddMonthsDateRound(int months){
		DateTime tmp_date = this.getNowDate().AddMonths(months);
		
		TimeSpan duration = tmp_date.Subtract(this.getNowDate());		
		return duration.Days ;
		
	}
	
	/// <summary>
	/// Resets gameDate to January 1 of the current year. roundCount is reset to 1 only when a
	/// deadline is set, so one month gives a gameTime of 31 + 1 = 32.
	/// </summary>
	public void initGameTimeDeadlineRounds( int months ){
		initGameDate(null);
		if(months != -1){
			// init game time
			roundCount = 1;	// init value ;
			gameTime = getAddMonthsDateRound(months)+1;
		}else{
			gameTime = -1 ;	// for permanent game time ;
		}
	}
	
	/// <summary>
	/// When roundCount is 1, this returns gameDate itself.
	/// </summary>
	public DateTime getNowDate(){
		return gameDate.AddDays(roundCount-1);
	}

	public bool isToday1stDayOfMonth(){
		return getNowDate().Day == 1;
	}
	/// <summary>
	/// Works out which day is the second Wednesday from the weekday of the 1st, adding a week when
	/// the 1st falls after Wednesday. If the 1st is a Friday (5), the offset is 2 and the day is 7
	/// + 8 - 2 = 13; if the 1st is a Monday (1), it is 0 + 8 + 2 = 10.
	/// </summary>
	public bool isToday2ndWednesdayOfMonth(){
		DateTime tmp_date = getNowDate();

		if (tmp_date.DayOfWeek == DayOfWeek.Wednesday){
			
			DateTime step1 = DateTime.Parse(tmp_date.ToString("yyyy-MM-01"));
			int tmp1 = System.Convert.ToInt16(step1.DayOfWeek);
			int tmp2 = tmp1-System.Convert.ToInt16(DayOfWeek.Wednesday);
			int tmp3 = tmp2 > 0 ? 7 : 0 ;
			// 2 weeks ;
			int tmp4 = tmp3+7+1-tmp2 ;
			if(tmp_date.Day == tmp4){
				return true ;
			}
		}
		return false ;
	}
	
	/// <summary>
	/// Counts whole months played: i stops at the first month offset past the current date and is
	/// reduced by one. For example, 40 days after January 1, the loop stops at March 1 (i = 2) and
	/// the result is 1.
	/// </summary>
	public int getPlayedMonths(){
		DateTime tmp_date = getNowDate();
		int i = 0 ;
		while(gameDate.AddMonths(i).CompareTo(tmp_date) != 1){	// date 0 is bigger than date 1 ;
			i ++ ;
		}
		i -- ;
		return i;
	}
	
	/// <summary>
	/// Counts whole months between date and date + days, truncated toward zero. For example, 45
	/// days from January 1 reaches February 15: the loop stops at 2 months (March 1), then steps
	/// back to 1. Zero days gives 0.
	/// </summary>
	public static int monthsFromDateByDays(DateTime date, int days){
		int months = 0 ;
		
		DateTime tmp_date = date.AddDays(days);
		if(tmp_date.CompareTo(date) > 0){	// bigger
			do{
				months ++;
			}while(tmp_date.CompareTo(date.AddMonths(months)) > 0) ; // smaller
			if(tmp_date.CompareTo(date.AddMonths(months)) < 0){
				months -- ;
			}
		}else if(tmp_date.CompareTo(date) < 0){	// smaller
			do{
				months --;
			}while(tmp_date.CompareTo(date.AddMonths(months)) < 0) ; // bigger
			if(tmp_date.CompareTo(date.AddMonths(months)) > 0){
				months ++ ;
			}
		}
		return months ;
	}
	
	// level complete system;
	public List<int> notCompleteLevels(){
		List<int> result = new List<int>();
		int[] maps_can_play = MyAppStore.getMapsForPlay();
		foreach(int mapid in maps_can_play){
			switch((LEVEL_ID)mapid){
			
				case LEVEL_ID._LEVEL_SYDNEY_:
				// hidden map
				continue ;
			case LEVEL_ID._LEVEL_TAIWAN_:
			case LEVEL_ID._LEVEL_USA_:
			case LEVEL_ID._LEVEL_HK_:
			case LEVEL_ID._LEVEL_PAL_:
					switch(MySettings.APP_SALE_MODE){
					case SALE_MODE._SALE_W9_MAP_:
						continue ;
					}
				break ;
			}
			if(!completeLevel[mapid]){
				result.Add(mapid);
				Debug.Log("---- notCompleteLevel "+mapid);
			}
		}
		return result;
	}
	
	public void loadCompleteLevel(string _strcompleteLevel){
		// An empty stored value clears all 22 flags. Otherwise element i of the comma list sets
		// flag i, and flags past the end of the list keep their current values.
		string completeLevel =EncryptedPlayerPrefs.GetString("completeLevel",string.Empty);
        if (completeLevel.Equals(string.Empty))
		{
			for(int i=0 ; i < 22 ; i ++){
				this.completeLevel[i] = false ;				
			}
		}else{
			Debug.Log("-----------------------------------------------loadCompleteLevel "+completeLevel);
			string[] tmp = completeLevel.Split(',');
			for(int i = 0 ; i < tmp.Length ; i ++){
				this.completeLevel[i]= bool.Parse(tmp[i]);
			}
		}
	}
	
	/// <summary>
	/// Marks the current level and stores the first _VALID_LEVELS_ flags in the same comma format
	/// that loadCompleteLevel parses.
	/// </summary>
	public void setLevelComplete(){
		this.completeLevel[(int)level] = true ;
		string completeLevel = string.Empty ;
        for (int i = 0; i < Constants._VALID_LEVELS_; i++)
		{
			if (completeLevel.Length > 0)
				completeLevel += ",";
			completeLevel += "" + this.completeLevel[i];
		}
        
		EncryptedPlayerPrefs.SetString("completeLevel",  completeLevel);
	}
	
	public void clearCompleteLevels(){}
	
	/// <summary>
	/// True when no counted map remains incomplete, so maps skipped by notCompleteLevels never
	/// block completion.
	/// </summary>
	public bool checkAllComplete(){
		return (notCompleteLevels().Count == 0) ;
	}
	
	/// <summary>
	/// Human players are turn ids minus AI ids; for example, 4 turn ids with 3 AI gives true.
	/// </summary>
	public bool isSinglePlayerMode(){
		return playTurnIds.Count-aiCharId.Count == 1 ;
	}
	
	
}
