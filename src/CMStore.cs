/*
 * Records and applies item purchases in encrypted player preferences, keyed per sale mode through
 * storeName. goInApp is the entry point: items priced in STORE_TOKEN_COST_LIST are paid from the
 * saved token balance and granted at once, and all other items are passed to
 * RootViewController.shareDelegate. purchaseItem grants an item by setting its purchase flag, then
 * unlocks the characters from getCharSets and opens the maps from getMapSets for items that carry
 * them. isPurchased reads the same flag back.
 */
using UnityEngine;

public class CMStore
{
	public static string telUser = null;

	/// <summary>
	/// Seventeen values that hold each number from 0 to 16 exactly once, in an order other than
	/// ascending.
	/// </summary>
	public static int[] STORE_LIST = {	16, 7, 8, 9, 10, 13, 12, 11, 0, 1, 2, 3, 4, 5, 6, 14, 15 };
	
	/// <summary>
	/// Token price per item, indexed by the item's enum value in goInApp; only indexes 7 to 13 are
	/// nonzero, so for example value 10 costs 200 and value 11 costs 1500.
	/// </summary>
	public static int[] STORE_TOKEN_COST_LIST = {	0, 0, 0, 0, 0, 0, 0,
													100,
													80,
													100,
													200,
													1500,
													1000,
													400,
													0, 0, 0, 0, 0, 0
										};
	
	/// <summary>
	/// The returned prefix keeps purchase flags apart per sale mode; MODE_CN_3366, MODE_CN_360 and
	/// MODE_CN_360_2 all return "Cn360", so they share one set of purchases.
	/// </summary>
	private static string storeName()
	{
		switch (MySettings.APP_SALE_MODE)
		{
		case SALE_MODE.MODE_WO:
			return "Wo";
		case SALE_MODE.MODE_CN_MI:
			return "CnMI";
		case SALE_MODE.MODE_CN_91:
			return "Cn91";
		case SALE_MODE.MODE_CN_3366:
		case SALE_MODE.MODE_CN_360:
		case SALE_MODE.MODE_CN_360_2:
			return "Cn360";
		case SALE_MODE.MODE_CN_CT:
			return "CnCT";
		default:
			break;
		}
		return string.Empty;
	}
	
	public static bool isPurchased(CM_ITEM_INDEX itemid)
	{
		// Reads the flag written by purchaseItem; any value other than exactly 1, including a
		// missing key, counts as not purchased.
		return EncryptedPlayerPrefs.GetInt(storeName() + "Item" + (int)itemid, 0) == 1;
	}
	
	public static void purchaseItem( CM_ITEM_INDEX itemid )
	{
		switch (itemid)
		{
		// Tokens add 100 to a running balance instead of setting a flag, so isPurchased never
		// becomes true for this item.
		case CM_ITEM_INDEX.ITEM_TOKEN:
			EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0) + 100 );
			GameData.loadOwnedToken();
			break;
		case CM_ITEM_INDEX.ITEM_XMAS_CHAR:
			EncryptedPlayerPrefs.SetInt(storeName() + "Item" + (int)itemid, 1);
			PlayerPrefs.SetInt("suit_char", 1);
			break;
		case CM_ITEM_INDEX.ITEM_XMAS_MAP:
			EncryptedPlayerPrefs.SetInt(storeName() + "Item" + (int)itemid, 1);
			PlayerPrefs.SetInt("suit_map", 1);
			break;
		default:
			EncryptedPlayerPrefs.SetInt(storeName() + "Item" + (int)itemid, 1);
			break;			
		}
		
		// These switches run after the flag is set; ITEM_MAP_US_CHARS appears in both, so it
		// grants character 0 and also opens map 3.
		switch (itemid)
		{
		case CM_ITEM_INDEX.ITEM_CHAR_JEREMY:
		case CM_ITEM_INDEX.ITEM_CHARS:
		case CM_ITEM_INDEX.ITEM_MAP_US_CHARS:
		case CM_ITEM_INDEX.ITEM_CHARS_PAL:
		case CM_ITEM_INDEX.ITEM_CHAR_SALONBUS:
		case CM_ITEM_INDEX.ITEM_CHAR_ANU:
		case CM_ITEM_INDEX.ITEM_CHAR_SARA:
		case CM_ITEM_INDEX.ITEM_CHAR_PCJ:
		case CM_ITEM_INDEX.ITEM_CHAR_JN:
		case CM_ITEM_INDEX.ITEM_CHARS_SWD:
			// GameData and the selection screen are reloaded after the flags are written so they
			// see the new ownership.
			int[] chars = getCharSets(itemid);
			foreach (int c in chars)
			{
				EncryptedPlayerPrefs.SetInt("ownedChar" + c, 1);
			}
			GameData.loadOwnedChars();
			SelectView.updateDisableChars();
			break;
		}
		switch (itemid)
		{
		case CM_ITEM_INDEX.ITEM_MAP_HK_TW:
		case CM_ITEM_INDEX.ITEM_MAP_CN_JP:
		case CM_ITEM_INDEX.ITEM_MAP_US_CHARS:
		case CM_ITEM_INDEX.ITEM_MAP_PAL:
		case CM_ITEM_INDEX.ITEM_MAP_SYD:
		case CM_ITEM_INDEX.ITEM_MAP_HL:
		case CM_ITEM_INDEX.ITEM_MAP_KR:
		case CM_ITEM_INDEX.ITEM_MAP_SWD:
			int[] maps = getMapSets(itemid);
			foreach (int m in maps)
			{
				MyAppStore.openMap(m);
			}
			break;
		}		
	}

	public static int[] getMapSets(CM_ITEM_INDEX itemid)
	{
		switch (itemid)
		{
		case CM_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[] {3};
		case CM_ITEM_INDEX.ITEM_MAP_CN_JP:
			return new int[] {1,6};
		case CM_ITEM_INDEX.ITEM_MAP_HK_TW:
			return new int[] {0,5};
		case CM_ITEM_INDEX.ITEM_MAP_KR:
			return new int[] {10};
		case CM_ITEM_INDEX.ITEM_MAP_HL:
			return new int[] {7};
		case CM_ITEM_INDEX.ITEM_MAP_SYD:
			return new int[] {8};
		case CM_ITEM_INDEX.ITEM_MAP_PAL:
			return new int[] {9};
		case CM_ITEM_INDEX.ITEM_MAP_SWD:
			return new int[] {11};	
		// Any item not listed, including items that are not maps, yields map 2.
		default:
			return new int[] {2};
		}
	}
	
	/// <summary>
	/// Gets the char sets.
	/// </summary>
	/// <returns>
	/// The char sets.
	/// </returns>
	/// <param name='itemid'>
	/// Itemid.
	/// </param>
	public static int[] getCharSets(CM_ITEM_INDEX itemid)
	{
		// ITEM_CHARS has no case of its own and falls to the default set of 3, 4 and 11.
		switch (itemid)
		{
		case CM_ITEM_INDEX.ITEM_CHAR_PCJ:
			return new int[] {18};
		case CM_ITEM_INDEX.ITEM_CHAR_JN:
			return new int[] {19};
		case CM_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[] {0};
		case CM_ITEM_INDEX.ITEM_CHAR_SALONBUS:
			return new int[] {1};
		case CM_ITEM_INDEX.ITEM_CHAR_JEREMY:
			return new int[] {12};
		case CM_ITEM_INDEX.ITEM_CHAR_SARA:
			return new int[] {5};
		case CM_ITEM_INDEX.ITEM_CHAR_ANU:
			return new int[] {17};
		case CM_ITEM_INDEX.ITEM_CHARS_PAL:
			return new int[] {14,15,16};
		case CM_ITEM_INDEX.ITEM_CHARS_SWD:
			return new int[] {23,24,25,26};
		default:
			return new int[] {3, 4, 11};
		}
	}

	public static CM_ITEM_INDEX[] getCheckList()
	{
		return new CM_ITEM_INDEX[] {CM_ITEM_INDEX.ITEM_MAP_SWD, CM_ITEM_INDEX.ITEM_MAP_CN_JP, CM_ITEM_INDEX.ITEM_MAP_HK_TW, CM_ITEM_INDEX.ITEM_MAP_SYD, CM_ITEM_INDEX.ITEM_MAP_HL, CM_ITEM_INDEX.ITEM_MAP_KR, CM_ITEM_INDEX.ITEM_MAP_PAL, CM_ITEM_INDEX.ITEM_MAP_US_CHARS};
	}

	public static void goInApp(int itemid)
	{
		switch ((CM_ITEM_INDEX) itemid)
		{
		case CM_ITEM_INDEX.ITEM_CHAR_SALONBUS:
		case CM_ITEM_INDEX.ITEM_MAP_SYD:
		case CM_ITEM_INDEX.ITEM_MAP_HL:
		case CM_ITEM_INDEX.ITEM_CHAR_ANU:
		case CM_ITEM_INDEX.ITEM_CHAR_SARA:
		case CM_ITEM_INDEX.ITEM_MAP_KR:
			// The enum value indexes STORE_TOKEN_COST_LIST; with 250 tokens and an item of value
			// 10 the price is 200, leaving 50. A balance that is too low does nothing and gives no
			// feedback.
			if (EncryptedPlayerPrefs.GetInt("ownedToken", 0) >= STORE_TOKEN_COST_LIST[itemid])
			{
				EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0) - STORE_TOKEN_COST_LIST[itemid]);
				purchaseItem((CM_ITEM_INDEX)itemid);
				GameData.loadOwnedToken();
			}
			break;
		default:
			RootViewController.shareDelegate.goInApp(itemid);
			break;
		}
	}
}
