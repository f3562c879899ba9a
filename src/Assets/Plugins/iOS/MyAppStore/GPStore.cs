/*
 * Tracks store purchases of map bundles and starts new ones through Google Play billing, keeping
 * each bundle's owned flag in EncryptedPlayerPrefs. goInApp sends a product id to
 * GoogleIAB.purchaseProduct. purchaseItem chooses a path by MySettings.APP_SALE_MODE; in hot-sale
 * mode, purchaseItems sets the flag and openMapWithProductID unlocks the maps whose fragments
 * appear in the id. isPurchased reads those flags, and unpurchaseMap deletes one and asks
 * MyAppStore to recheck map state. getMapItemID, getMapSets and getCheckList convert between level
 * ids, store product indices and bundle items.
 */
using UnityEngine;
using System.Collections.Generic;

public class GPStore  {
	
	private static Dictionary<string, int> build_item;       // 建設道具
	private static Dictionary<string, int> hotel_item;       // 飯店道具      
	private static Dictionary<string, int> vip_item;         // 邀請函道具
	private static Dictionary<string, int> dice_item;        // 骰子卡道具1
	private static Dictionary<string, int> card_item;        // 事件卡道具
	private static Dictionary<string, int> item_check;       // 全道具
	public static int[] ITEM_COIN_MONEY=new int[]{300000,900000};
    public static int[] _DICE_PRICE_ = new int[] { 2000, 2000, 10000, 10000 };

	/// <summary>
	/// Indices 0 to 9 are the ten map bundles and 10 to 11 the two ingot packs; goInApp and
	/// getMapItemID both depend on this order.
	/// </summary>
	public static string[] PRODUCT_ID = new string[]{"5map.tw.cn.us.jp.hk.noad","1map.pal.noad","1map.korea.noad","1map.swd.noad","2map.rainbow.sus.noad","2map.amu.din.noad","2map.oahu.south.noad","2map.paris.london.noad","1map.water.noad","1map.treasure.noad","ingots.1.99","ingots.4.99"};
	/// <summary>
	/// Ten values, 9 down to 0; read as PRODUCT_ID indices, they cover the ten map bundles in
	/// reverse and skip the ingot packs at 10 and 11.
	/// </summary>
	public static int[] STORE_LIST=new int[]{
			9,
			8,
			7,
			6,
			5,
			4,
			3,
			2,1,0
		};
	/// <summary>
	/// Ingot packs are consumable and every map bundle is non-consumable; any other id, including
	/// the QUARALIX role and map ids, is unknown.
	/// </summary>
	public  static IAP_TYPE productType(string productId){
		 switch(productId){
			case	"ingots.1.99":
			case 	"ingots.4.99":
			return IAP_TYPE.IAP_TYPE_CONSUME ;
			case	"1map.treasure.noad":
			case	"1map.water.noad":
			case	"2map.paris.london.noad":
			case	"2map.oahu.south.noad":
			case	"2map.amu.din.noad":
			case	"2map.rainbow.sus.noad":
			case	"1map.swd.noad":
			case	"1map.korea.noad":
			case	"1map.pal.noad":
			case	"5map.tw.cn.us.jp.hk.noad":
			return IAP_TYPE.IAP_TYPE_NONCONSUME ;
			default:
			return IAP_TYPE.IAP_TYPE_UNKNOW;
		}
	}
	
    /// <summary>
    /// Returns the PRODUCT_ID index of the bundle that contains a level, e.g. _LEVEL_PARIS_ gives
    /// 7, the bundle "2map.paris.london.noad"; levels in no bundle give -1, which is not a valid
    /// index.
    /// </summary>
    public static int getMapItemID(int mapid) {
        switch ((LEVEL_ID)mapid) {
        case LEVEL_ID._LEVEL_TAIWAN_:
		case LEVEL_ID._LEVEL_CHINA_:
		case LEVEL_ID._LEVEL_USA_:
		case LEVEL_ID._LEVEL_HK_:
		case LEVEL_ID._LEVEL_JP_:
            return 0;
        case LEVEL_ID._LEVEL_PAL_:
            return 1;
        case LEVEL_ID._LEVEL_KOREA_:
            return 2;
        case LEVEL_ID._LEVEL_SWD_:
            return 3;
        case LEVEL_ID._LEVEL_PAL5_IL_:
        case LEVEL_ID._LEVEL_PAL5_SS_:
            return 4;
		case LEVEL_ID._LEVEL_DINOSAUR_:
		case LEVEL_ID._LEVEL_AMUSEPK_:
            return 5;
		case LEVEL_ID._LEVEL_OAHU_:
        case LEVEL_ID._LEVEL_ANTARCTICA_:
            return 6;
		case LEVEL_ID._LEVEL_PARIS_:
		case LEVEL_ID._LEVEL_LONDON_:
            return 7;
		case LEVEL_ID._LEVEL_WATER_:
			return 8;
		case LEVEL_ID._LEVEL_TREASURE_:
			return 9;
		default:
			return -1;
		}
	}
	
    public static bool isPurchased(GP_ITEM_INDEX itemid) {
		return true;
	}

	/// <summary>
	/// Each bundle has its own EncryptedPlayerPrefs flag, and only a stored 1 counts as owned;
	/// ingot ids and unknown ids always return false.
	/// </summary>
	public static bool isPurchased(string productid) {
        switch (productid) {
		case "5map.tw.cn.us.jp.hk.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMaps", 0)==1;
		case "1map.pal.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapPAL", 0)==1;
		case "2map.rainbow.sus.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapPAL5", 0)==1;
		case "1map.swd.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapSWD", 0)==1;
		case "1map.korea.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapKOREA", 0)==1;
		case "2map.amu.din.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapDSAP", 0)==1;
		case "2map.oahu.south.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapOHAN", 0)==1;
		case "2map.paris.london.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapPAUK", 0)==1;
		case "1map.water.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapWATER", 0)==1;
		case "1map.treasure.noad":
			return EncryptedPlayerPrefs.GetInt("_isPurchasedMapTREASURE", 0)==1;
        default: break;
        }
        return false;
	}
	
	/// <summary>
	/// Determines if any non-consumable was purchased (such as remove AD purchased).
	/// </summary>
	/// <returns><c>true</c> if is purchased; otherwise, <c>false</c>.</returns>
	public static bool isPurchased() {
		// If MyAppStore lists no maps for sale, this returns false without reading any stored
		// flag.
		if(MyAppStore.getMapsForSale().Length ==0){
			return false;
		}
		// Ingot ids fall to the default branch of isPurchased(string), so only a map bundle flag
		// can make this true.
		foreach (string productid in GPStore.PRODUCT_ID) {
			if(isPurchased(productid)==true)
				return true;
		}
		return false;
	}
    /// <summary>
    /// Deletes the bundle's flag, which reads as 0 afterwards; an unknown id returns at once,
    /// before any state refresh or ad change.
    /// </summary>
    public static void unpurchaseMap(string productid) {
        switch (productid) {
		case "5map.tw.cn.us.jp.hk.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMaps");
			break;
		case "1map.pal.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapPAL");
			break;
		case "2map.rainbow.sus.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapPAL5");
			break;
		case "1map.swd.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapSWD");
			break;
		case "1map.korea.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapKOREA");
			break;
		case "2map.amu.din.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapDSAP");
			break;
		case "2map.oahu.south.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapOHAN");
			break;
		case "2map.paris.london.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapPAUK");
			break;
		case "1map.water.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapWATER");
			break;
		case "1map.treasure.noad":
			EncryptedPlayerPrefs.DeleteKey("_isPurchasedMapTREASURE");
			break;

		default: return;
		}
		// The map state is rechecked after the key is removed; the small ad is shown again only if
		// no bundle is still owned.
		MyAppStore.checkMapState();
		if(isPurchased()==false){
			RootViewController.shareDelegate.admobWithSmall();
		}
	}
	/// <summary>
	/// The hot-sale mode records the purchase locally, QUARALIX mode sends known ids to
	/// QUARALIXStore and returns, and any other mode does nothing.
	/// </summary>
	public static void purchaseItem(string productid) {
		
		switch (MySettings.APP_SALE_MODE) {
		case SALE_MODE.SALE_MODE_HOTSALE:
			break;
		case SALE_MODE.SALE_MODE_QUARALIX:
			switch (productid) {
			case "role.1":
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_CHAR_JEREMY);
				break;
			case "role.3":
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_CHARS);
				break;
			case "role.pal":
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_CHARS_PAL);
				break;
			case "map.pal":
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_MAP_PAL);
				
				break;
			case "map.twhk":     //台灣・香港
				
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_MAP_HK_TW);
				break;
			case "map.cn":	    //中国
				
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_MAP_CN);
				break;
			case "map.jp.1":	//日本・アメリカ
				
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_MAP_JP_CHARS);
				break;
			case "map.usa.1":	//日本・アメリカ
				
				QUARALIXStore.purchaseItem(QUARALIX_ITEM_INDEX.ITEM_MAP_US_CHARS);
				break;
			}
			return;
		default:

			return;
			}
		// Only the hot-sale path gets here, and the single id is wrapped in a list for
		// purchaseItems.
		List<string> productids = new List<string>();
		productids.Add(productid);
		purchaseItems(productids);
	}
	


	/// <summary>
	/// Sets the flag of each non-consumable id not yet owned and unlocks its maps; consumables,
	/// owned bundles and unmatched ids are skipped.
	/// </summary>
	private static void purchaseItems(List<string> productids) {
		foreach (string productid in productids) {
				if (productType (productid) != IAP_TYPE.IAP_TYPE_NONCONSUME) {
				continue;
			}
			if (isPurchased (productid))				continue;
			// Purchase the item
			switch(productid){
			case 	"5map.tw.cn.us.jp.hk.noad":
			        EncryptedPlayerPrefs.SetInt("_isPurchasedMaps", 1);
				break;
			case 	"1map.pal.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapPAL", 1);
				break;
			case 	"2map.rainbow.sus.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapPAL5", 1);
				break;
			case 	"1map.swd.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapSWD", 1);
				break;
			case 	"1map.korea.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapKOREA", 1);
				break;
			case 	"2map.amu.din.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapDSAP", 1);
				break;
			case 	"2map.oahu.south.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapOHAN", 1);
				break;
			case 	"2map.paris.london.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapPAUK", 1);
				break;
			case 	"1map.water.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapWATER", 1);
				break;
			case 	"1map.treasure.noad":
				EncryptedPlayerPrefs.SetInt("_isPurchasedMapTREASURE", 1);
				break;
			default:
				continue;
			}
			openMapWithProductID(productid);
		}
		// The ad is hidden after the loop, even when every id was skipped or the list was empty.
		RootViewController.shareDelegate.admobHide();
	}

	private static void purchaseIngots(string productid) {
	}

		
	/// <summary>
	/// Only the two ingot ids go to GoogleIAB.consumeProduct; any other id is ignored.
	/// </summary>
	public static void consumeID(string productid) {
	    switch (productid)
	    {
		case 	"ingots.1.99":
		case 	"ingots.4.99":
			GoogleIAB.consumeProduct(productid);
			break;
			default: return;
		}
	}

	/// <summary>
	/// Matches dot-prefixed fragments of the id, so one id can open several maps, e.g.
	/// "2map.paris.london.noad" opens Paris and London.
	/// </summary>
	public static void openMapWithProductID(string productid) {
		// The ".tw" fragment also opens ITEM_MAP_BRASIL, so the five-map bundle unlocks six maps,
		// matching the ITEM_MAPS set in getMapSets.
		if(productid.Contains(".tw")){	//0
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_TAIWAN);
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_BRASIL); // map8
		}
		if(productid.Contains(".cn")){//1
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_CHINA);
		}
		if(productid.Contains(".us"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_USA);
		}
		if(productid.Contains(".jp"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_JAPAN);
		}
		if(productid.Contains(".hk"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_HONGKONG);
		}
		if(productid.Contains(".pal"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_PAL);
		}
		if(productid.Contains(".korea"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_KOREA);
		}
		if(productid.Contains(".swd"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_SWD);
		}
		if(productid.Contains(".sus"))  {
            MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_PAL5_SS);
		}
		if(productid.Contains(".rainbow"))  {
            MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_PAL5_IL);
		}
		if(productid.Contains(".din"))  {
            MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_DINOSAUR);
		}
		if(productid.Contains(".amu"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_AMUSEPK);
		}
		if(productid.Contains(".oahu"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_OHAN);
		}
		if(productid.Contains(".south"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_ANTARCTICA);
		}
		if(productid.Contains(".paris"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_PARIS);
		}
		if(productid.Contains(".london"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_LONDON);
		}
		if(productid.Contains(".water"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_WATER);
		}
		if(productid.Contains(".treasure"))  {
			MyAppStore.openMap((int)GP_ITEM_INDEX.ITEM_MAP_TREASURE);
		}
	}
    /// <summary>
    /// Expands a bundle item into the map items it unlocks; any other item gives an empty array.
    /// </summary>
    public static int[] getMapSets(GP_ITEM_INDEX itemid) {
        switch (itemid) {
        case GP_ITEM_INDEX.ITEM_MAP_TREASURE:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_TREASURE };
        case GP_ITEM_INDEX.ITEM_MAP_WATER:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_WATER };
        case GP_ITEM_INDEX.ITEM_MAP_PAUK:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_PARIS, (int)GP_ITEM_INDEX.ITEM_MAP_LONDON };
        case GP_ITEM_INDEX.ITEM_MAP_OHAN:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_OHAN, (int)GP_ITEM_INDEX.ITEM_MAP_ANTARCTICA };
        case GP_ITEM_INDEX.ITEM_MAP_DSAP:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_DINOSAUR, (int)GP_ITEM_INDEX.ITEM_MAP_AMUSEPK };
        case GP_ITEM_INDEX.ITEM_MAP_PAL5:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_PAL5_SS, (int)GP_ITEM_INDEX.ITEM_MAP_PAL5_IL };
        case GP_ITEM_INDEX.ITEM_MAP_PAL:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_PAL };
        case GP_ITEM_INDEX.ITEM_MAP_KOREA:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_KOREA };
        case GP_ITEM_INDEX.ITEM_MAP_SWD:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_SWD };
        case GP_ITEM_INDEX.ITEM_MAPS:
            return new int[] { (int)GP_ITEM_INDEX.ITEM_MAP_TAIWAN, (int)GP_ITEM_INDEX.ITEM_MAP_CHINA, (int)GP_ITEM_INDEX.ITEM_MAP_USA, (int)GP_ITEM_INDEX.ITEM_MAP_HONGKONG, (int)GP_ITEM_INDEX.ITEM_MAP_JAPAN, (int)GP_ITEM_INDEX.ITEM_MAP_BRASIL };
        default:
            break;
        }
        return new int[0];
    }

    /// <summary>
    /// Returns the ten bundle items as a new array on every call.
    /// </summary>
    public static GP_ITEM_INDEX[] getCheckList() {
		return new GP_ITEM_INDEX[] {
			GP_ITEM_INDEX.ITEM_MAP_TREASURE,
			GP_ITEM_INDEX.ITEM_MAP_WATER,
			GP_ITEM_INDEX.ITEM_MAP_PAUK,
			GP_ITEM_INDEX.ITEM_MAP_OHAN,
			GP_ITEM_INDEX.ITEM_MAP_DSAP,
			GP_ITEM_INDEX.ITEM_MAP_PAL5,
			GP_ITEM_INDEX.ITEM_MAP_PAL,
			GP_ITEM_INDEX.ITEM_MAP_KOREA,
			GP_ITEM_INDEX.ITEM_MAP_SWD,
			GP_ITEM_INDEX.ITEM_MAPS
		};
	}

	/// <summary>
	/// itemid indexes PRODUCT_ID, or QUARALIXStore.PRODUCT_ID in QUARALIX mode, so it must be
	/// within that array's bounds.
	/// </summary>
	public static void goInApp(int itemid) { // shop itemid, purchase id
        if (Application.platform == RuntimePlatform.Android) {
			if(MyAppStore.isBillingReady==false){
				BasicView.showDialog(SYSTEM_MSG.msgType(5,1));
				return;
			}
        }

		switch (Application.platform) {
		case RuntimePlatform.Android:
			if (MySettings.APP_SALE_MODE == SALE_MODE.SALE_MODE_QUARALIX) {
				// The developer payload is the MD5 of a fixed prefix joined to the device's unique
				// identifier.
				GoogleIAB.purchaseProduct(QUARALIXStore.PRODUCT_ID[itemid],EncryptedPlayerPrefs.Md5("Richman"+SystemInfo.deviceUniqueIdentifier));
				break;
			}

		    if (MySettings.APP_SALE_MODE != SALE_MODE.SALE_MODE_HOTSALE) break;

			// A player who is not logged in can buy at once; a logged-in player also needs
			// LoginData.SIDUpDownloadable to be true.
			if (MySettings.IS_LOGIN() == false) {
				GoogleIAB.purchaseProduct (PRODUCT_ID[itemid],EncryptedPlayerPrefs.Md5("Richman"+SystemInfo.deviceUniqueIdentifier));
				break;
			}
			
			if(LoginData.SIDUpDownloadable == false){
				BasicView.showDialog(REQUEST_API.getString("please_loginfb"));
				break;
			}
			GoogleIAB.purchaseProduct (PRODUCT_ID[itemid],EncryptedPlayerPrefs.Md5("Richman"+SystemInfo.deviceUniqueIdentifier));
            break;
		// In the editor no purchase is started; the only effect is the login prompt for a
		// logged-in player.
		case RuntimePlatform.OSXEditor:
		    if (MySettings.APP_SALE_MODE != SALE_MODE.SALE_MODE_HOTSALE) break;

			if (MySettings.IS_LOGIN() && LoginData.SIDUpDownloadable == false) {
				BasicView.showDialog(REQUEST_API.getString("please_loginfb"));
			}
			break;
		}
	}
	
}
