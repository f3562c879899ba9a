/*
 * Turns a purchased item into what it grants. purchaseItem passes MyAppStore.grantItem a key built
 * from the item's enum number, plus the character list and the map list from the two switches. An
 * item missing from a switch gets an empty array there, so one item can grant only characters,
 * only maps, or both.
 */
using UnityEngine;

// Google Play items of the Quaralix channel (SALE_MODE_QUARALIX): PRODUCT_ID in QUARALIX_ITEM_INDEX order,
// granted through GPStore.purchaseItem once Google Play answers a purchase.
public class QUARALIXStore
{
	public static string[] PRODUCT_ID = new string[] {"map.pal", "map.twhk", "map.cn", "map.jp.1", "map.usa.1", "role.1", "role.3", "role.pal"};

	public static void purchaseItem(QUARALIX_ITEM_INDEX itemid)
	{
		// For example, the item whose number is 2 is granted under the key "QUARALIXItem2".
		MyAppStore.grantItem("QUARALIXItem" + (int)itemid, getCharSets(itemid), getMapSets(itemid));
	}

	public static int[] getMapSets(QUARALIX_ITEM_INDEX itemid)
	{
		switch (itemid)
		{
		case QUARALIX_ITEM_INDEX.ITEM_MAP_PAL:
			return new int[] {(int)LEVEL_ID._LEVEL_PAL_};
		case QUARALIX_ITEM_INDEX.ITEM_MAP_HK_TW:
			// This single item opens two maps.
			return new int[] {(int)LEVEL_ID._LEVEL_TAIWAN_, (int)LEVEL_ID._LEVEL_HK_};
		case QUARALIX_ITEM_INDEX.ITEM_MAP_CN:
			return new int[] {(int)LEVEL_ID._LEVEL_CHINA_};
		case QUARALIX_ITEM_INDEX.ITEM_MAP_JP_CHARS:
			return new int[] {(int)LEVEL_ID._LEVEL_JP_};
		case QUARALIX_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[] {(int)LEVEL_ID._LEVEL_USA_};
		// Items that open no map, such as the character packs, get an empty list.
		default:
			return new int[0];
		}
	}

	public static int[] getCharSets(QUARALIX_ITEM_INDEX itemid)
	{
		switch (itemid)
		{
		case QUARALIX_ITEM_INDEX.ITEM_CHAR_JEREMY:
			return new int[] {12};
		case QUARALIX_ITEM_INDEX.ITEM_CHARS:
			return new int[] {3, 4, 11};
		case QUARALIX_ITEM_INDEX.ITEM_CHARS_PAL:
			return new int[] {14, 15, 16};
		case QUARALIX_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[] {0};
		// Map-only items get no characters.
		default:
			return new int[0];
		}
	}
}
