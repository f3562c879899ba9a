/*
 * Groups twelve fixed identifier strings as public constants so other code can refer to them by
 * member name instead of repeating the literals. Because they are const, each value is compiled
 * into the code that uses it, so editing one means those callers must be rebuilt.
 */
using UnityEngine;


public class GP_PRODUCT_ID
{
	public const string ITEM_MAPS = "5map.tw.cn.us.jp.hk.noad";
	public const string ITEM_MAP_PAL = "1map.pal.noad";
	public const string ITEM_MAP_KOREA = "1map.korea.noad";
	public const string ITEM_MAP_SWD = "1map.swd.noad";
	public const string ITEM_MAP_PAL5 = "2map.rainbow.sus.noad";
	public const string ITEM_MAP_DSAP = "2map.amu.din.noad";
	public const string ITEM_MAP_OHAN = "2map.oahu.south.noad";
	public const string ITEM_MAP_PAUK = "2map.paris.london.noad";
	public const string ITEM_MAP_WATER = "1map.water.noad";
	public const string ITEM_MAP_TREASURE = "1map.treasure.noad";
	public const string ITEM_TOKEN_199 = "ingots.1.99";
	public const string ITEM_TOKEN_499 = "ingots.4.99";
}
