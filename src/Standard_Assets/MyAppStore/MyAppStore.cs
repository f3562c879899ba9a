/*
 * Tracks which maps and characters are unlocked, and answers, for the active
 * MySettings.APP_SALE_MODE, which maps, characters, cards, suits and vehicles are open, for sale
 * or shown, and what an item costs. Most lookups pick a Constants array with a switch on the sale
 * mode, and helpers such as getCharsForShowPlay and getCharsForTokenSale filter those lists
 * against each other. create adds the component to RootViewController's game object, and Awake
 * stores the instance and refreshes the map flags and GameData's owned-item state. In the
 * ANYWAY_PLAY and CMJP_MODE modes the component also subscribes to GoogleIAB billing events.
 * queryInventory starts an inventory query guarded by askQuery and a 30-second queryTimeOut;
 * purchased products then either go straight to GPStore.purchaseItem or are uploaded through
 * Globals before the login check continues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyAppStore : MonoBehaviour {
    /// <summary>
    /// Set true by create in the macOS editor and by a successful inventory query; cleared by
    /// billingNotSupportedEvent and by OnDisable in the two billing modes.
    /// </summary>
    public static bool isBillingSupported = false;
    /// <summary>
    /// Gates queryInventory: while false it skips the store query and resumes the login check after
    /// one second.
    /// </summary>
    public static bool isBillingReady     = false;

	/// <summary>
	/// Indexed directly by map id, so map ids must lie in 0..21 or reads and writes throw
	/// IndexOutOfRangeException.
	/// </summary>
	private static bool[] enableMap  = new bool[22];
	/// <summary>
	/// Indexed by character id (0..40); within this class only openChar sets these flags.
	/// </summary>
	private static bool[] enableChar = new bool[41];

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so delegates() returns null until the component has
	/// woken and after it is destroyed.
	/// </summary>
	private static MyAppStore _MyAppStore = null;
	
	/// <summary>
	/// True only while an Android inventory query is outstanding; queryInventorySucceededEvent
	/// drops results when it is false, and queryTimeOut uses it to decide whether to resume the
	/// login check.
	/// </summary>
	private static bool askQuery = false;

	public static MyAppStore delegates () {
		return _MyAppStore;
	}
	
	public static void create () {
        // In the macOS editor billing counts as ready and supported at once; elsewhere readiness
        // waits for billingSupportedEvent, and isBillingSupported keeps its current value.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            isBillingReady     = true;
            isBillingSupported = true;
        }
        else
        {
            isBillingReady = false;
        }
		// Adding the component runs Awake while the game object is active, and Awake stores the
		// instance, so a second create call adds nothing.
		if (delegates() == null) {
			RootViewController.shareDelegate.gameObject.AddComponent<MyAppStore>();
		}
	}

	void Awake() {
		Debug.Log("MyAppStore");
		_MyAppStore = this;
		checkMapCharCardState();
	}

	void OnDestroy() {
		_MyAppStore = null;
	}

	/// <summary>
	/// Each map in the play list is enabled unless it is also in the sale list. For example, a map
	/// id present in both lists gets false. Maps outside the play list keep their previous flag.
	/// </summary>
	public static void checkMapState () {
		foreach(int mapid in getMapsForPlay()) {
			if (mapForSale(mapid)) {
				enableMap[mapid] = false;
			} else {
				enableMap[mapid] = true;
			}
		}
		GameData.loadOwnedMaps();
		GameData.checkPurchaseState();
	}
	
	/// <summary>
	/// Resets the map flags as checkMapState does, then reloads every owned-item category from
	/// GameData before checkPurchaseState runs last.
	/// </summary>
	public static void checkMapCharCardState () {
		foreach(int mapid in getMapsForPlay()) {
			if (mapForSale(mapid)) {
				enableMap[mapid] = false;
			} else {
				enableMap[mapid] = true;
			}
		}
		GameData.loadOwnedToken();
		GameData.loadOwnedCoin();
		GameData.loadOwnedMaps();
		GameData.loadOwnedChars();
		GameData.loadOwnedCards();
        GameData.loadOwnedTools();
        GameData.loadOwnedVehicles();
        GameData.loadOwnedSuits();
        GameData.loadWearSuits();
		GameData.checkPurchaseState();
	}
	
	public static int[] getCardsForSale () {
        // IM_MODE has its own card list, the SWD modes share the money-card list, and unlisted
        // modes fall back to the default sale list.
        switch (MySettings.APP_SALE_MODE)
        {
        case SALE_MODE.IM_MODE:
            return Constants._CCARD_FOR_SALE_WO_;
        case SALE_MODE.CMJP_MODE:
        case SALE_MODE.CCMG_MODE:
            return Constants._CCARD_FOR_SALE_CMJP_;
        case SALE_MODE.CM_MODE:
        case SALE_MODE.CM360_MODE:
        case SALE_MODE.LT_MODE:
        case SALE_MODE.TM_MODE:
        case SALE_MODE.CT_MODE:
        case SALE_MODE.M9_MODE:
            return Constants._CCARD_FOR_SALE_CM_;

        case SALE_MODE.SWD_MODE:
        case SALE_MODE.SWD_CT_MODE:
        case SALE_MODE.SWD_LT_MODE:
        case SALE_MODE.SWD_TM_MODE:
        case SALE_MODE.SWD_CM360_MODE:
            return Constants._MONEY_CARD_SWD_CM_;
        default:
            return Constants._CCARD_FOR_SALE_;
        }
	}
	
	public static int[] getCharsForSale () {
        switch (MySettings.APP_SALE_MODE)
        {
        case SALE_MODE.IM_MODE:
        case SALE_MODE.CM_MODE:
        case SALE_MODE.CM360_MODE:
        case SALE_MODE.LT_MODE:
        case SALE_MODE.TM_MODE:
        case SALE_MODE.CT_MODE:
        case SALE_MODE.CCMG_MODE:
        case SALE_MODE.M9_MODE:
            return Constants._CHAR_FOR_SALE_CM_;
        case SALE_MODE.SWD_MODE:
        case SALE_MODE.SWD_CT_MODE:
        case SALE_MODE.SWD_LT_MODE:
        case SALE_MODE.SWD_TM_MODE:
        case SALE_MODE.SWD_CM360_MODE:
            return Constants._CHAR_FOR_SALE_SWD_CM_;
		default:
            return Constants._CHAR_FOR_SALE_;
		}
	}
	
	/// <summary>
	/// Entries of -1 may appear in these lists; getCharsForPlay skips them.
	/// </summary>
	public static int[] getCharsForOpen () {
        switch (MySettings.APP_SALE_MODE) {
        case SALE_MODE.IM_MODE:
            return Constants._OPEN_CHAR_WO_;
        case SALE_MODE.CM_MODE:
        case SALE_MODE.CM360_MODE:
        case SALE_MODE.LT_MODE:
        case SALE_MODE.TM_MODE:
        case SALE_MODE.M9_MODE:
            return Constants._OPEN_CHAR_CM_;
        case SALE_MODE.CMJP_MODE:
            return Constants._OPEN_CHAR_CMJP_;
        case SALE_MODE.CCMG_MODE:
            return Constants._OPEN_CHAR_CCMG_;
        case SALE_MODE.CT_MODE:
            return Constants._OPEN_CHAR_CT_;
        case SALE_MODE.SWD_MODE:
        case SALE_MODE.SWD_CM360_MODE:
            return Constants._OPEN_CHAR_CM360_;
        case SALE_MODE.SWD_CT_MODE:
        case SALE_MODE.SWD_LT_MODE:
        case SALE_MODE.SWD_TM_MODE:
            return Constants._OPEN_CHAR_SWD_CM_;
		default:
			return Constants._OPEN_CHAR_;
        }
	}
	
	public static List<int> getCardsForDefault1 () {
		List<int> lst = new List<int>();
		// Only ANYWAY_PLAY gets default cards; every other mode returns an empty list.
		switch (MySettings.APP_SALE_MODE) {
		case SALE_MODE.ANYWAY_PLAY:
			lst.AddRange(Constants._CCARD_FOR_DEFAULT1_);
			break;
		}
		return lst;
	}

	/// <summary>
	/// Keeps the order of _CHAR_FOR_TOKEN_SALE_ but only ids that are both for sale and shown. For
	/// example, sale {1,2,3}, shown {2,3} and token list {3,5,2} give {3,2}.
	/// </summary>
	public static List<int> getCharsForTokenSale () {
		List<int> lst1 = new List<int>();
		List<int> showchars = getCharsForShowPlay();
		foreach(int ch in getCharsForSale()) {
			if (!showchars.Contains(ch)) {
				continue;
			}
			lst1.Add(ch);
		}
		List<int> lst2 = new List<int>();
		foreach(int ch in Constants._CHAR_FOR_TOKEN_SALE_) {
			if (!lst1.Contains(ch)) {
				continue;
			}
			lst2.Add(ch);
		}
		return lst2;
	}
	
	public static List<int> getCharsForCoinSale () {
		List<int> lst = new List<int>();
		List<int> showchars = getCharsForShowPlay();
		// Keeps the coin-sale order and drops any character that getCharsForShowPlay does not
		// show.
		foreach(int ch in Constants._CHAR_FOR_COIN_SALE_) {
			if (!showchars.Contains(ch)) {
				continue;
			}
			lst.Add(ch);
		}
		return lst;
	}

	public static List<int> getCharsForInitOpen () {
		return new List<int> { 9, 22 };
	}

	public static List<string> getCharsForSuitSale () {
		if (Globals.suitlist == null) {
			return new List<string>();
		}
		return Globals.suitlist;
	}

	/// <summary>
	/// Splits on '-' and picks parts by prefix: "T" or "R" return the prefix, "UC", "C" and "M"
	/// return the second part, "SC" returns the second and third joined again ("SC-A-5" gives
	/// "A-5"), and "TL" returns the tool code only for DO or DE ("TL-DO-1" gives "DO"). Null, an
	/// unknown prefix or an unlisted tool gives an empty string. Those prefixes need the parts
	/// after them to be present.
	/// </summary>
	public static string getItemID (string store_item_id) {
		if (store_item_id != null) {
			string[] ids = store_item_id.Split('-');
			if (ids[0] == "T" || ids[0] == "R") {
				return ids[0];
			} else if (ids[0] == "UC" || ids[0] == "C" || ids[0] == "M") {
				return ids[1];
			} else if (ids[0] == "SC") {
				return ids[1] + "-" + ids[2];
			} else if (ids[0] == "TL") {
				if (getStoreTools().Contains(ids[1])) {
					return ids[1];
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Same TL rule as getItemID, with every other prefix mapped to an empty string.
	/// </summary>
	public static string getToolID(string store_item_id) {
		if (store_item_id != null) {
			string[] ids = store_item_id.Split('-');
			if (ids[0] == "TL") {
				if (getStoreTools().Contains(ids[1])) {
					return ids[1];
				}
			}
		}
		return string.Empty;
	}

	public static List<string> getStoreTools() {
		return new List<string> { "DO", "DE" };
	}

	/// <summary>
	/// Maps four GP_ITEM_INDEX values to their TL store ids; any other index gives an empty string.
	/// </summary>
	public static string getStoreDiceID(int dice_id_int) {
		switch ((GP_ITEM_INDEX)dice_id_int) {
		case GP_ITEM_INDEX.ITEM_MAPS:
			return "TL-DO-1";
		case GP_ITEM_INDEX.ITEM_MAP_PAL:
			return "TL-DE-1";
		case GP_ITEM_INDEX.ITEM_MAP_KOREA:
			return "TL-DO-10";
		case GP_ITEM_INDEX.ITEM_MAP_SWD:
			return "TL-DE-10";
		}
		return string.Empty;
	}

	/// <summary>
	/// Reverse of getStoreDiceID by trying each of the four indexes in turn; an id that matches
	/// none gives -1.
	/// </summary>
	public static int getDiceID(string store_dice_id) {
		GP_ITEM_INDEX[] diceid_map = new GP_ITEM_INDEX[] { GP_ITEM_INDEX.ITEM_MAPS, GP_ITEM_INDEX.ITEM_MAP_PAL, GP_ITEM_INDEX.ITEM_MAP_KOREA, GP_ITEM_INDEX.ITEM_MAP_SWD };
		for (int i = 0; i < 4; ++i) {
			if (store_dice_id == getStoreDiceID((int)diceid_map[i])) {
				return (int)diceid_map[i];
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Collects distinct suit ids from the server shop keys that start with "SC-", reading the
	/// single character after the prefix; "SC-B-7" looks up GameData.getSuitID("B"). With no shop
	/// list the result is empty.
	/// </summary>
	public static SUIT_ID[] hasSaleSuit () {
		if (Globals.shoplist != null) {
			List<SUIT_ID> result = new List<SUIT_ID>();
			foreach (string id in Globals.shoplist.Keys) {
				if (id.StartsWith("SC-")) {
					SUIT_ID sid = (SUIT_ID)GameData.getSuitID(id.Substring(3, 1));
					if (!result.Contains(sid)) {
						result.Add(sid);
					}
				}
			}
			return result.ToArray();
		} else {
			return new SUIT_ID[0];
		}
	}

	public static int[] getSuitForPlay () {
		switch (MySettings.APP_SALE_MODE) {
		case SALE_MODE.BASIC: case SALE_MODE.MYT: case SALE_MODE.TASTY_BEE:	// the login channels: the server sells suits (hasSaleSuit)
		case SALE_MODE.ANYWAY_PLAY:
			return new int[] { 0, 1, 2, 3, 4 };
		default:
			// new int[1] holds a single 0, so every other mode offers only suit 0.
			return new int[1];
		}
	}

	/// <summary>
	/// A vehicle id stays only when the same id is among the shown characters, in the order of the
	/// constant.
	/// </summary>
	public static List<int> getVehicleForShowPlay () {
		List<int> lst = new List<int>();
		List<int> charshows = getCharsForShowPlay();
		foreach(int vid in Constants._CHARVEHICLE_FOR_TOKEN_SALE_) {
			if (charshows.Contains(vid)) {
				lst.Add(vid);
			}
		}
		return lst;
	}

	public static List<int> getCharsForPlayHide () {
		List<int> lst = new List<int>();
		foreach(int cid in Constants._CHAR_FOR_OPEN_HIDE_) {
			lst.Add(cid);
		}
		return lst;
	}
	
	/// <summary>
	/// Makes two passes over the open list: the first adds characters that are not for sale, and
	/// the second appends the rest. It drops -1 and duplicates. For example, open {4,-1,2,4,7} with
	/// 2 for sale gives {4,7} and then {4,7,2}.
	/// </summary>
	public static List<int> getCharsForPlay () {
		List<int> lst = new List<int>();
		foreach(int charid in getCharsForOpen()) {
			if (charid == -1) {
				continue;
			}
			if (lst.Contains(charid)) {
				continue;
			}
			if (!charForSale(charid)) {
				lst.Add(charid);
			}
		}
		foreach(int charid in getCharsForOpen()) {
			if (charid == -1) {
				continue;
			}
			if (lst.Contains(charid)) {
				continue;
			}
			lst.Add(charid);
		}
		return lst;
	}
	
	/// <summary>
	/// Hidden characters are removed only when GameData lists no suits for them; the list has no
	/// duplicates, so Remove takes out the one entry.
	/// </summary>
	public static List<int> getCharsForShowPlay () {
		List<int> htmp = getCharsForPlay();
		foreach (int hid in getCharsForPlayHide()) {
			if (GameData.char_suits(hid).Count == 0) {
				htmp.Remove(hid);
			}
		}
		return htmp;
	}
	
	public static int[] getMapsForPlay () {
        switch (MySettings.APP_SALE_MODE) {
        case SALE_MODE.IM_MODE:
			return Constants._MAP_OPEN_WO_STORE_;
        case SALE_MODE.CM_MODE:
        case SALE_MODE.CM360_MODE:
        case SALE_MODE.LT_MODE:
        case SALE_MODE.TM_MODE:
        case SALE_MODE.M9_MODE:
			return Constants._MAP_OPEN_CM_STORE_;
        case SALE_MODE.CMJP_MODE:
			return Constants._MAP_OPEN_CMJP_STORE_;
        case SALE_MODE.CCMG_MODE:
			return Constants._MAP_OPEN_CCMG_STORE_;
        case SALE_MODE.CT_MODE:
			return Constants._MAP_OPEN_CT_STORE_;
        case SALE_MODE.SWD_MODE:
        case SALE_MODE.SWD_CM360_MODE:
			return Constants._MAP_OPEN_SWD_CM360_STORE_;
        case SALE_MODE.SWD_CT_MODE:
        case SALE_MODE.SWD_LT_MODE:
        case SALE_MODE.SWD_TM_MODE:
			return Constants._MAP_OPEN_SWD_CM_STORE_;
		default:
			return Constants._MAP_OPEN_;
		}
	}
	
	public static int[] getMapsForSale () {
        switch (MySettings.APP_SALE_MODE) {
        case SALE_MODE.IM_MODE:
        case SALE_MODE.CM_MODE:
        case SALE_MODE.LT_MODE:
        case SALE_MODE.TM_MODE:
        case SALE_MODE.CM360_MODE:
        case SALE_MODE.CMJP_MODE:
        case SALE_MODE.CCMG_MODE:
        case SALE_MODE.M9_MODE:
			return Constants._MAP_FOR_SALE_CM_STORE_;
        case SALE_MODE.CT_MODE:
			return Constants._MAP_FOR_SALE_CT_STORE_;
        case SALE_MODE.SWD_MODE:
        case SALE_MODE.SWD_CM360_MODE:
			return Constants._MAP_FOR_SALE_SWD_CM360_STORE_;
        case SALE_MODE.SWD_CT_MODE:
        case SALE_MODE.SWD_LT_MODE:
        case SALE_MODE.SWD_TM_MODE:
			return Constants._MAP_FOR_SALE_SWD_CM_STORE_;
		// ANYWAY_PLAY gets the same list as the default branch.
		case SALE_MODE.ANYWAY_PLAY:
			return Constants._MAP_FOR_SALE_;
		default:
			return Constants._MAP_FOR_SALE_;
		} 
	}

	/// <summary>
	/// Linear search over the mode's sale list, recomputed on each call.
	/// </summary>
	public static bool mapForSale (int mapid) {
		int[] forsales = getMapsForSale();
		foreach (int smap in forsales) {
			if (smap == mapid) return true;
		}
		return false;
	}

	public static bool charForSale (int charid) {
		int[] forsales = getCharsForSale();
		foreach (int sch in forsales) {
			if (sch == charid) return true;
		}
		return false;
	}

	public static bool cardForSale (int cardid) {
		int[] forsales = getCardsForSale();
		foreach (int scd in forsales) {
			if (scd == cardid) return true;
		}
		return false;
	}

	/// <summary>
	/// Returns map ids as strings. A map with no store item (-1) is always included, and any other
	/// map only when GPStore reports its item purchased.
	/// </summary>
	public static List<string> getMapsForIAPPurchased () {
		List<string> iapMapIDs = new List<string>();
		foreach (int mapid in getMapsForPlay()) {
			int iapMapID = GPStore.getMapItemID(mapid);
			if (iapMapID == -1) {
				iapMapIDs.Add(string.Empty + mapid);
				continue;
			}
			if (GPStore.isPurchased((GP_ITEM_INDEX)iapMapID)) {
				iapMapIDs.Add(string.Empty + mapid);
			}
		}
		return iapMapIDs;
	}

	/// <summary>
	/// Adds every entry of _MAP_FOR_GIFT_ except the last, then one more entry joining those with
	/// "/". For example, {3,5,8} gives "3", "5", "3/5".
	/// </summary>
	public static List<string> getLoginGift () {
		List<string> gifts = new List<string>();
		for (int i = 0; i < Constants._MAP_FOR_GIFT_.Length - 1; ++i) {
			gifts.Add(string.Empty + Constants._MAP_FOR_GIFT_[i]);
		}
        gifts.Add(string.Join("/", gifts.ToArray()));
		return gifts;
	}

	/// <summary>
	/// Prices come from the server shop entry for the item when downloads are allowed and the entry
	/// exists; otherwise from local tables keyed by the item's prefix. Results are strings.
	/// </summary>
	public static string payby (string payby, bool onsale, string item) {
		Hashtable data = null;
		if (LoginData.SIDUpDownloadable && Globals.shoplist != null) {
			data = (Hashtable)Globals.shoplist[item];
		}
		if (data == null) {
			// Local fallback. IAP products have fixed prices and any unlisted product gives
			// "0.99". Other ids take their last dash-separated part as an integer index or amount.
			string[] items = item.Split('-');
			string itemname = items[0];
			if (itemname == "IAP") {
				switch (items[1]) {
				case "ingots.1.99":
					return "1.99";
				case "ingots.4.99":
					return "4.99";
				case "5map.tw.cn.us.jp.hk.noad":
					return "3.99";
				default:
					return "0.99";
				}
			} else if (itemname == "TL") {
				// getDiceID receives the whole id, for example "TL-DE-10", and its GP_ITEM_INDEX
				// value indexes the price table.
				return "" + GPStore._DICE_PRICE_[getDiceID(item)];
			} else if (itemname == "VH") {
				// A vehicle paid by anything but "T" costs "0"; paid by "T" it falls through to
				// the fixed "100000" below.
				if (payby != "T") {
					return "0";
				}
			}
			int itemid = int.Parse(items[items.Length - 1]);	// "SC-<suit>-<charId>": the character
			if (itemname == "SC") {
				return "" + Constants._CHAR_PRICE_[itemid];
			} else if (itemname == "UC") {
				return "" + Constants._CHAR_PRICE_[itemid];
			} else if (itemname == "M") {
				return "" + Constants._TICKET_PRICE_[itemid];
			} else if (itemname == "C") {
				return "" + Constants._CCARD_PRICE_[itemid];
			} else if (itemname == "R") {
				// For "R" the parsed number is itself the result: "R-500" gives "500".
				return "" + itemid;
			} else if (itemname == "VH") {
				return "100000";
			} else {
				return "500000";
			}
		}
		string attname = string.Empty;
		// The payment code picks the shop attribute (T is Token, R is Coin, M is Money), and an
		// unknown code costs "0". A sale price reads the same name with "D" appended, so R on sale
		// reads "CoinD".
		switch (payby) {
		case "T":
			attname = "Token";
			break;
		case "R":
			attname = "Coin";
			break;
		case "M":
			attname = "Money";
			break;
		default:
			return "0";
		}
		if (onsale) {
			attname += "D";
		}
		// A missing attribute in the shop entry also counts as "0".
		if (data[attname] == null) {
			return "0";
		}
		return "" + data[attname];
	}

	/// <summary>
	/// Instance accessors over the static flags, so every instance sees the same values.
	/// </summary>
	public bool isPurchased (int mapid) {
		return enableMap[mapid];
	}

	public bool isPurchasedChar (int charid) {
		return enableChar[charid];
	}

	/// <summary>
	/// No range check: ids outside 0..40 throw.
	/// </summary>
	public static void openChar (int charid) {
		enableChar[charid] = true;
	}

	public static void openMap (int mapid) {
		enableMap[mapid] = true;
	}

	// a carrier purchase (the SWD and Quaralix store adapters): the item's key, its characters, its maps
	public static void grantItem (string key, int[] charids, int[] mapids) {
		// Stores the item key and each character as owned, then reloads characters and refreshes
		// SelectView before opening the maps. Those maps change only the in-memory enableMap
		// flags.
		EncryptedPlayerPrefs.SetInt(key, 1);
		foreach (int c in charids) {
			EncryptedPlayerPrefs.SetInt("ownedChar" + c, 1);
		}
		GameData.loadOwnedChars();
		SelectView.updateDisableChars();
		foreach (int m in mapids) {
			openMap(m);
		}
	}

	public static void lockMap (int mapid) {
		enableMap[mapid] = false;
	}
	
	/// <summary>
	/// Locks only the maps on the current mode's sale list and leaves free maps enabled.
	/// </summary>
	public static void lockAllMaps () {
		int[] mapids = getMapsForSale();
		for (int i = 0; i < mapids.Length; ++i) {
			enableMap[mapids[i]] = false;
		}
	}

	/// <summary>
	/// Runs 30 seconds after an Android query. If no result has cleared askQuery, it resumes the
	/// login check when logged in, and it always clears the flag.
	/// </summary>
	void queryTimeOut () {
		if (askQuery) {
			if (MySettings.IS_LOGIN()) {
				Globals.delegates().finishLoginCheckPartII();
			}
		}
		askQuery = false;
	}
	/// <summary>
	/// Requires the component to exist whenever billing is ready, because it calls delegates() to
	/// cancel and schedule the timeout.
	/// </summary>
	public static void queryInventory () {
		askQuery = false;
		if (isBillingReady) {
			if (MySettings.IS_LOGIN()) {
			    SystemMsgView.create(REQUEST_API.getString("checking_iap_item"), true);
			}
			// Cancels any earlier timeout so that only the newest query has one pending.
			delegates().CancelInvoke("queryTimeOut");
			// Only Android with a network connection queries the store. Without a network it shows
			// a message, and on other platforms a logged-in user resumes the login check after 0.2
			// seconds.
			if (Application.platform == RuntimePlatform.Android && Application.internetReachability != NetworkReachability.NotReachable) {
				askQuery = true;
				delegates().Invoke("queryTimeOut", 30);
				GoogleIAB.queryInventory(GPStore.PRODUCT_ID);
			} else if(Application.internetReachability == NetworkReachability.NotReachable) {
                SystemMsgView.create(SYSTEM_MSG.msgType(5, 1, null), false);
			} else if (MySettings.IS_LOGIN()) {
				Globals.delegates().Invoke("finishLoginCheckPartII", 0.2f);
			}
		} else {
			// When billing is not ready, the login check resumes after one second whether or not
			// the user is logged in.
			Globals.delegates().Invoke("finishLoginCheckPartII", 1);
		}
	}

    void OnEnable() {
        // Billing hooks exist only in ANYWAY_PLAY and CMJP_MODE; in other modes enabling does
        // nothing.
        switch (MySettings.APP_SALE_MODE) {
        case SALE_MODE.ANYWAY_PLAY:
        case SALE_MODE.CMJP_MODE:
            break;
        default:
            return;
        }
        Globals.mylog("GoogleIABManager.billingSupportedEvent += billingSupportedEvent;");
        // Signature checking is enabled before init, and CMJP_MODE initializes with its own key.
        GoogleIAB.setAutoVerifySignatures(true);
		switch (MySettings.APP_SALE_MODE) {
		case SALE_MODE.CMJP_MODE:
    		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY_CMJP");
			break;
		default:
    		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
			break;
		}
        GoogleIABManager.billingSupportedEvent   += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent    += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent   += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent      += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent    += consumePurchaseFailedEvent;
    }
    /// <summary>
    /// Mirrors OnEnable, so disabling and re-enabling subscribes each handler only once, and clears
    /// both billing flags.
    /// </summary>
    void OnDisable() {
        switch (MySettings.APP_SALE_MODE) {
        case SALE_MODE.ANYWAY_PLAY:
        case SALE_MODE.CMJP_MODE:
            break;
        default:
            return;
        }
        isBillingReady     = false;
        isBillingSupported = false;
        Globals.mylog("GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;");
        GoogleIABManager.billingSupportedEvent   -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent    -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent   -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent      -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent    -= consumePurchaseFailedEvent;
    }
    void billingSupportedEvent() {
        Globals.mylog("billingSupportedEvent");
        isBillingReady = true;
        // Starts the inventory query here only when IS_LOGIN is false.
        if (!MySettings.IS_LOGIN()) {
            queryInventory();
        }
    }
    void billingNotSupportedEvent(string error) {
        isBillingReady     = false;
        isBillingSupported = false;
        Globals.mylog("billingNotSupportedEvent: " + error);
    }
    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
        // Results arriving after queryTimeOut has cleared askQuery, or without a pending query,
        // are ignored.
        if (!askQuery) {
            return;
        }
        isBillingSupported = true;
        askQuery = false;
        // Clears the stored purchase flag for each known map product that the store lists.
        foreach(GoogleSkuInfo sku in skus) {
            switch (sku.productId) {
            case "5map.tw.cn.us.jp.hk.noad":
                EncryptedPlayerPrefs.DeleteKey("_isPurchasedMaps");
                break;
            case "1map.pal.noad":
                EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapPAL");
                break;
            case "1map.swd.noad":
                EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapSWD");
                break;
            case "1map.korea.noad":
                EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapKOREA");
                break;
            case "2map.rainbow.sus.noad":
                EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapPAL5");
                break;
            }
        }
        List<string> purchaseItems = new List<string>();
        List<string> purchaseJsons = new List<string>();
        List<string> signedDatamz  = new List<string>();
        List<string> orderIdsmz    = new List<string>();
        foreach(GooglePurchase purchase in purchases) {
            Globals.mylog("queryInventorySucceededEvent purchase: " + purchase);
            Globals.mylog("queryInventorySucceededEvent purchase.productId: " + purchase.productId + " = " + purchase.purchaseState);
            Globals.mylog("queryInventorySucceededEvent purchase.orderId: " + purchase.orderId + " = " + purchase.originalJson);
            // Outside ANYWAY_PLAY each purchased product is granted directly. In ANYWAY_PLAY only
            // map and ingots products are gathered into four parallel lists, one entry each per
            // purchase, for upload; others are skipped.
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {//已購買
				if (MySettings.APP_SALE_MODE != SALE_MODE.ANYWAY_PLAY) {
					GPStore.purchaseItem(purchase.productId);
				} else {
					if (purchase.productId.Contains("map")){
						purchaseItems.Add(purchase.productId);
						purchaseJsons.Add(ToJson(purchase));
						signedDatamz.Add(purchase.originalJson);
						orderIdsmz.Add(purchase.orderId);
					} else if (purchase.productId.Contains("ingots")){
						purchaseItems.Add(purchase.productId);
						purchaseJsons.Add(ToJson(purchase));
						signedDatamz.Add(purchase.originalJson);
						orderIdsmz.Add(purchase.orderId);
					}
				}
            }
        }
        Globals.mylog("queryInventorySucceededEvent #2");
        // After an upload the timeout stays scheduled, but askQuery is already false, so it only
        // resets the flag. A false return from uploadIAP resumes the login check at once.
        if (purchaseItems.Count > 0) {
			if (Globals.delegates() != null) {
            	bool up = Globals.delegates().uploadIAP(purchaseItems, purchaseJsons, signedDatamz, orderIdsmz);
            	if (!up) {
					Globals.delegates().finishLoginCheckPartII();
            	}
			} else {
				SystemMsgView.delegates().conticlose();
			}
        } else {
			// With nothing to upload, other modes just cancel the timeout, while ANYWAY_PLAY
			// resumes the login check or closes the message view.
			if (MySettings.APP_SALE_MODE != SALE_MODE.ANYWAY_PLAY) {
				delegates().CancelInvoke("queryTimeOut");
			} else {
				if (Globals.delegates() != null) {
					Globals.delegates().finishLoginCheckPartII();
				} else if (SystemMsgView.delegates() != null) {
					SystemMsgView.delegates().conticlose();
				}
			}
        }
    }
    /// <summary>
    /// Only logs: askQuery stays true, so queryTimeOut resumes the login check 30 seconds later.
    /// </summary>
    void queryInventoryFailedEvent(string error) {
        Globals.mylog("queryInventoryFailedEvent: " + error);
    }
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
        Globals.mylog("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
        // Kept so that purchaseSucceededEvent can upload the signed data with the order.
        EncryptedPlayerPrefs.SetString("signedData", purchaseData);
    }
    void purchaseSucceededEvent(GooglePurchase purchase) {
        Globals.mylog("purchaseSucceededEvent: " + purchase);
        Globals.mylog("purchaseSucceededEvent orderId: " + purchase.orderId);
        // An order id equal to the last one handled is skipped, so a repeated event neither grants
        // nor uploads again. CMJP_MODE grants directly, ANYWAY_PLAY uploads, and other modes only
        // record the id.
        if (purchase.orderId != EncryptedPlayerPrefs.GetString("lastOrderId", string.Empty)) {
			switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.CMJP_MODE:
            	GPStore.purchaseItem(purchase.productId);
				break;
			case SALE_MODE.ANYWAY_PLAY:
				if (Globals.delegates() != null) {
                    bool up = Globals.delegates().uploadIAP(purchase.productId, ToJson(purchase), EncryptedPlayerPrefs.GetString("signedData", string.Empty), purchase.orderId);
				}
				break;
			}
            // Records the order as handled and clears the stored signed data for the next
            // purchase.
            EncryptedPlayerPrefs.SetString("lastOrderId", purchase.orderId);
            EncryptedPlayerPrefs.SetString("signedData", string.Empty);
        }
    }
	/// <summary>
	/// Builds comma-separated quoted key/value pairs without enclosing braces; purchaseState is
	/// formatted as its enum name.
	/// </summary>
	public string ToJson(GooglePurchase purchase) {
		return string.Format(" \"packageName\": \"{0}\", \"orderId\": \"{1}\", \"productId\": \"{2}\", \"developerPayload\": \"{3}\", \"purchaseToken\": \"{4}\", \"purchaseState\": \"{5}\", \"signature\": \"{6}\" ",
			purchase.packageName, purchase.orderId, purchase.productId, purchase.developerPayload, purchase.purchaseToken, purchase.purchaseState, purchase.signature);
	}
    /// <summary>
    /// Purchase and consume failures and consume successes are only logged; no state changes.
    /// </summary>
    void purchaseFailedEvent(string error) {
        Globals.mylog("purchaseFailedEvent: " + error);
    }
    void consumePurchaseSucceededEvent(GooglePurchase purchase) {
        Globals.mylog("consumePurchaseSucceededEvent: " + purchase);
    }
    void consumePurchaseFailedEvent(string error) {
        Globals.mylog("consumePurchaseFailedEvent: " + error);
    }
}
