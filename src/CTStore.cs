/*
 * Gives CTStore its own value list and map check list; unlike CMStore's, STORE_LIST holds 18 and
 * 19 but not 16, and the check list leaves out ITEM_MAP_SWD.
 */
using UnityEngine;

public class CTStore
{
	public static int[] STORE_LIST = {	18, 19, 7, 8, 9, 10, 13, 12, 11, 0, 1, 2, 3, 4, 5, 6, 14, 15 };
	
	public static CM_ITEM_INDEX[] getCheckList()
	{
		return new CM_ITEM_INDEX[] {	CM_ITEM_INDEX.ITEM_MAP_CN_JP, 
			CM_ITEM_INDEX.ITEM_MAP_HK_TW, 
			CM_ITEM_INDEX.ITEM_MAP_SYD,
			CM_ITEM_INDEX.ITEM_MAP_HL,
			CM_ITEM_INDEX.ITEM_MAP_KR,
			CM_ITEM_INDEX.ITEM_MAP_PAL,
			CM_ITEM_INDEX.ITEM_MAP_US_CHARS,
		};
	}
}
