/*
 * Grants the SWD channel purchases. Ids that fall on a sale card put that card in the bag. Every
 * other id goes to MyAppStore.grantItem with the key "SWD360Item<id>" and the characters and maps
 * that id unlocks; isPurchased reads the same key back. getCheckList lists the three map items,
 * and goInApp passes an id to RootViewController to start a payment.
 */
using UnityEngine;
using System.Collections.Generic;

// China Mobile / 360 billing for the SWD channels. Item ids are those the screens sell: 0 to 4 characters,
// 1, 20, 21 the SWD, Star and Korea maps, 5.. the consumer cards on sale.
public class SWD_CM360Store
{
	public static int HOLIDAY_DAYS = 0;
	public static bool LoginStore = false;

	public static string getString(string key)
	{
		return REQUEST_API.getString(key);
	}

	public static bool isPurchased(SWD_CM360_ITEM_INDEX itemid)
	{
		return EncryptedPlayerPrefs.GetInt("SWD360Item" + (int)itemid, 0) == 1;
	}

	public static void purchaseItem(SWD_CM360_ITEM_INDEX itemid)
	{
		int[] cards = MyAppStore.getCardsForSale();
		// Ids from 5 map onto the sale cards, so id 7 is cards[2]. Ids of 20 and up are never
		// cards, however long the sale list is. Id 1 gives card −4 and falls through to grantItem.
		int card = (int)itemid - 5;
		if (card >= 0 && card < cards.Length && (int)itemid < 20)
		{
			// This path returns before grantItem, so nothing is stored under the "SWD360Item" key
			// for a card.
			ConsumeCardStoreView.addToBag(cards[card]);
			return;
		}
		// An id with no case in either switch passes two empty arrays.
		MyAppStore.grantItem("SWD360Item" + (int)itemid, getCharSets(itemid), getMapSets(itemid));
	}

	public static int[] getMapSets(SWD_CM360_ITEM_INDEX itemid)
	{
		switch (itemid)
		{
		case SWD_CM360_ITEM_INDEX.ITEM_MAP_SWD:
			return new int[] {(int)LEVEL_ID._LEVEL_SWD_};
		case SWD_CM360_ITEM_INDEX.ITEM_MAP_STAR:
			return new int[] {(int)LEVEL_ID._LEVEL_STAR_};
		case SWD_CM360_ITEM_INDEX.ITEM_MAP_KR:
			return new int[] {(int)LEVEL_ID._LEVEL_KOREA_};
		default:
			return new int[0];
		}
	}

	public static int[] getCharSets(SWD_CM360_ITEM_INDEX itemid)
	{
		// Id 1 is a map and has no case here, so it unlocks no character; id 3 unlocks three
		// characters.
		switch ((int)itemid)
		{
		case 0:
			return new int[] {(int)CHAR_ID._CHAR_RUNG_SHUANG_};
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

	public static SWD_CM360_ITEM_INDEX[] getCheckList()
	{
		return new SWD_CM360_ITEM_INDEX[] {SWD_CM360_ITEM_INDEX.ITEM_MAP_SWD, SWD_CM360_ITEM_INDEX.ITEM_MAP_STAR, SWD_CM360_ITEM_INDEX.ITEM_MAP_KR};
	}

	// the holiday maps already given (SelectView's _SWD_CM360_ACTIVITY offer)
	public static void saveGamePurchasedIds(List<int> ids)
	{
		// The ids are saved as one comma-joined string, so ids 3 and 7 become "3,7".
		EncryptedPlayerPrefs.SetString("SWD360GamePurchased", string.Join(",", ids.ConvertAll(i => "" + i).ToArray()));
	}

	public static void goInApp(int itemid)
	{
		RootViewController.shareDelegate.goInApp(itemid);
	}
}
