/*
 * Records and grants the map-pack purchases by item id. purchaseItem stores a flag under
 * "CMJPItem<id>", which isPurchased reads back, and opens the levels that getMapSets maps the id
 * to. Item 8 adds tokens and stores no flag, so isPurchased stays false for it. goInApp hands an
 * id to RootViewController to start a payment.
 */
using UnityEngine;

// China Mobile billing for the map packs of the Japanese edition (TW_GOOGLE, TW_SAMSUNG, _SALE_*_JP_MAP_);
// item 8 is the ingot pack (ConsumeCardStoreView).
public class CMJPStore
{
	public static bool isPurchased(CMJP_ITEM_INDEX itemid)
	{
		return EncryptedPlayerPrefs.GetInt("CMJPItem" + (int)itemid, 0) == 1;
	}

	public static void purchaseItem(CMJP_ITEM_INDEX itemid)
	{
		// The early return keeps the token pack out of the flag store and the map list, so each
		// call adds another 100 and the pack can be bought any number of times.
		if ((int)itemid == 8)
		{
			EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0) + 100);
			// GameData caches the count, so it is reloaded after the write; without the reload,
			// readers of GameData would keep the old figure.
			GameData.loadOwnedToken();
			return;
		}
		EncryptedPlayerPrefs.SetInt("CMJPItem" + (int)itemid, 1);
		// The US pack also unlocks character 0: its owned flag is set, the GameData cache is
		// reloaded, and SelectView refreshes which characters are disabled.
		if (itemid == CMJP_ITEM_INDEX.ITEM_MAP_US_CHARS)
		{
			EncryptedPlayerPrefs.SetInt("ownedChar0", 1);
			GameData.loadOwnedChars();
			SelectView.updateDisableChars();
		}
		// An id with no case in getMapSets yields an empty array, so no map opens; ITEM_MAP_HK_TW
		// opens two levels.
		foreach (int m in getMapSets(itemid))
		{
			MyAppStore.openMap(m);
		}
	}

	public static int[] getMapSets(CMJP_ITEM_INDEX itemid)
	{
		switch (itemid)
		{
		case CMJP_ITEM_INDEX.ITEM_MAP_CN:
			return new int[] {(int)LEVEL_ID._LEVEL_CHINA_};
		case CMJP_ITEM_INDEX.ITEM_MAP_JP_CHARS:
			return new int[] {(int)LEVEL_ID._LEVEL_JP_};
		case CMJP_ITEM_INDEX.ITEM_MAP_HK_TW:
			return new int[] {(int)LEVEL_ID._LEVEL_TAIWAN_, (int)LEVEL_ID._LEVEL_HK_};
		case CMJP_ITEM_INDEX.ITEM_MAP_PAL:
			return new int[] {(int)LEVEL_ID._LEVEL_PAL_};
		case CMJP_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[] {(int)LEVEL_ID._LEVEL_USA_};
		case CMJP_ITEM_INDEX.ITEM_MAP_SYD:
			return new int[] {(int)LEVEL_ID._LEVEL_SYDNEY_};
		case CMJP_ITEM_INDEX.ITEM_MAP_HL:
			return new int[] {(int)LEVEL_ID._LEVEL_HL_};
		case CMJP_ITEM_INDEX.ITEM_MAP_KR_CHARS:
			return new int[] {(int)LEVEL_ID._LEVEL_KOREA_};
		default:
			return new int[0];
		}
	}

	public static CMJP_ITEM_INDEX[] getCheckList()
	{
		return new CMJP_ITEM_INDEX[] {CMJP_ITEM_INDEX.ITEM_MAP_CN, CMJP_ITEM_INDEX.ITEM_MAP_JP_CHARS, CMJP_ITEM_INDEX.ITEM_MAP_HK_TW, CMJP_ITEM_INDEX.ITEM_MAP_PAL,
			CMJP_ITEM_INDEX.ITEM_MAP_US_CHARS, CMJP_ITEM_INDEX.ITEM_MAP_SYD, CMJP_ITEM_INDEX.ITEM_MAP_HL, CMJP_ITEM_INDEX.ITEM_MAP_KR_CHARS};
	}

	public static void goInApp(int itemid)
	{
		RootViewController.shareDelegate.goInApp(itemid);
	}
}
