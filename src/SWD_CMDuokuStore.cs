/*
 * Grants the Duoku channel purchases. purchaseItem hands every id, with no card path, to
 * MyAppStore.grantItem with the key "SWDDKItem<id>" and the characters and maps the id unlocks;
 * isPurchased reads that key back. goInApp passes an id to RootViewController to start a payment.
 */
using UnityEngine;

// China Mobile / Baidu Duoku billing for the SWD channels. Item ids are those the screens sell: 1, 15, 16 the SWD,
// Star and Korea maps, 2 to 4 characters.
public class SWD_CMDuokuStore
{
	public static bool isPurchased(SWD_CMDK_ITEM_INDEX itemid)
	{
		return EncryptedPlayerPrefs.GetInt("SWDDKItem" + (int)itemid, 0) == 1;
	}

	public static void purchaseItem(SWD_CMDK_ITEM_INDEX itemid)
	{
		MyAppStore.grantItem("SWDDKItem" + (int)itemid, getCharSets(itemid), getMapSets(itemid));
	}

	public static int[] getMapSets(SWD_CMDK_ITEM_INDEX itemid)
	{
		switch (itemid)
		{
		case SWD_CMDK_ITEM_INDEX.ITEM_MAP_SWD:
			return new int[] {(int)LEVEL_ID._LEVEL_SWD_};
		case SWD_CMDK_ITEM_INDEX.ITEM_MAP_STAR:
			return new int[] {(int)LEVEL_ID._LEVEL_STAR_};
		case SWD_CMDK_ITEM_INDEX.ITEM_MAP_KR:
			return new int[] {(int)LEVEL_ID._LEVEL_KOREA_};
		default:
			return new int[0];
		}
	}

	public static int[] getCharSets(SWD_CMDK_ITEM_INDEX itemid)
	{
		// Ids 0 and 1 have no case here, so they unlock no character; the maps come from
		// getMapSets instead.
		switch ((int)itemid)
		{
		case 2:
			return new int[] {(int)CHAR_ID._CHAR_LIAN_LIAN_, (int)CHAR_ID._CHAR_PUPU_};
		case 3:
			return new int[] {(int)CHAR_ID._CHAR_FENG_TIAN_LING_, (int)CHAR_ID._CHAR_HU_YUE_, (int)CHAR_ID._CHAR_JI_TING_};
		case 4:
			return new int[] {(int)CHAR_ID._CHAR_JIANG_NAN_};
		default:
			return new int[0];
		}
	}

	public static SWD_CMDK_ITEM_INDEX[] getCheckList()
	{
		return new SWD_CMDK_ITEM_INDEX[] {SWD_CMDK_ITEM_INDEX.ITEM_MAP_SWD, SWD_CMDK_ITEM_INDEX.ITEM_MAP_STAR, SWD_CMDK_ITEM_INDEX.ITEM_MAP_KR};
	}

	public static void goInApp(int itemid)
	{
		RootViewController.shareDelegate.goInApp(itemid);
	}
}
