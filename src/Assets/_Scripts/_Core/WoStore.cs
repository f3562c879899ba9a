/// <summary>
/// Handles store purchases. purchaseItem records ownership under encrypted preference keys, then
/// unlocks character sets or opens maps depending on the item. goInApp pays for ids above 7 with
/// owned tokens and sends lower ids to the platform's in-app flow.
/// </summary>
public class WoStore {
	
	public static int[] WO_STORE_LIST = { 8, 9, 10, 11, 0, 1, 2, 3, 4, 5, 6, 7 };
	public static int[] STORE_TOKEN_COST_LIST = { 0, 0, 0, 0, 0, 0, 0, 100, 80, 100, 200, 1500 };
	
	public static bool isPurchased( WO_ITEM_INDEX itemid ){
		// True only when the item's flag was stored as 1, which token purchases never do.
		return ( EncryptedPlayerPrefs.GetInt("WoItem" + (int)itemid, 0) == 1  );
	}
	
	public static void purchaseItem( WO_ITEM_INDEX itemid )
	{
		switch( itemid )
		{
		case WO_ITEM_INDEX.ITEM_TOKEN:
			// Tokens stack: each purchase adds 100 instead of setting a flag, so tokens can be
			// bought repeatedly.
			EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0 ) + 100);
			GameData.loadOwnedToken();
			break;
			
		default:
			EncryptedPlayerPrefs.SetInt("WoItem" + (int)itemid, 1 );
			break;
		}
		// The three switches run in order, so one item can both grant characters and open maps, as
		// ITEM_MAP_US_CHARS does.
		switch( itemid )
		{
		case WO_ITEM_INDEX.ITEM_CHAR_JEREMY:
		case WO_ITEM_INDEX.ITEM_CHARS:
		case WO_ITEM_INDEX.ITEM_MAP_US_CHARS:

		case WO_ITEM_INDEX.ITEM_CHARS_PAL:
		case WO_ITEM_INDEX.ITEM_CHAR_SALONBUS:
		case WO_ITEM_INDEX.ITEM_CHAR_ANU:
			// ITEM_CHARS has no case in getCharSets and receives the default set 3, 4 and 11.
			int[] char_ids = getCharSets( itemid );
			foreach( int char_id in char_ids )
			{
				EncryptedPlayerPrefs.SetInt("ownedChar" + char_id, 1 );
			}
			GameData.loadOwnedChars();
			SelectView.updateDisableChars();
			break;
		}
		switch( itemid )
		{
		case WO_ITEM_INDEX.ITEM_MAP_HK_TW:
		case WO_ITEM_INDEX.ITEM_MAP_CN_JP:
		case WO_ITEM_INDEX.ITEM_MAP_US_CHARS:
		case WO_ITEM_INDEX.ITEM_MAP_PAL:
		case WO_ITEM_INDEX.ITEM_MAP_SYD:
		case WO_ITEM_INDEX.ITEM_MAP_HL:
			int[] map_ids = getMapSets( itemid );
			foreach( int map_id in map_ids )
			{
				MyAppStore.openMap( map_id );
				
			}
			break;
		}
	}
	
	public static int[] getMapSets( WO_ITEM_INDEX itemid )
	{
		switch( itemid )
		{
		case WO_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[]{ 3 };
		case WO_ITEM_INDEX.ITEM_MAP_CN_JP:
			return new int[]{ 1 ,6 };
		case WO_ITEM_INDEX.ITEM_MAP_HK_TW:
			return new int[]{ 0, 5 };
		case WO_ITEM_INDEX.ITEM_MAP_HL:
			return new int[]{ 7 };
		case WO_ITEM_INDEX.ITEM_MAP_SYD:
			return new int[]{ 8 };
		case WO_ITEM_INDEX.ITEM_MAP_PAL:
			return new int[]{ 9 };
		default:
			return new int[]{ 2 };
		}
	}
	
	public static int[] getCharSets( WO_ITEM_INDEX itemid )
	{
		switch( itemid )
		{
		case WO_ITEM_INDEX.ITEM_MAP_US_CHARS:
			return new int[]{ 0 };
		case WO_ITEM_INDEX.ITEM_CHAR_SALONBUS:
			return new int[]{ 1 };
		case WO_ITEM_INDEX.ITEM_CHAR_JEREMY:
			return new int[]{ 12 };
		case WO_ITEM_INDEX.ITEM_CHAR_ANU:
			return new int[]{ 17 };
		case WO_ITEM_INDEX.ITEM_CHARS_PAL:
			return new int[]{ 14,15,16 };
		default:
			return new int[]{ 3,4,11 };
		}
	}
	
	public static WO_ITEM_INDEX[] getCheckList()
	{
		return new WO_ITEM_INDEX[]
		{
			WO_ITEM_INDEX.ITEM_MAP_CN_JP,
			WO_ITEM_INDEX.ITEM_MAP_HK_TW,
			WO_ITEM_INDEX.ITEM_MAP_SYD,
			WO_ITEM_INDEX.ITEM_MAP_HL,
			WO_ITEM_INDEX.ITEM_MAP_PAL,
			WO_ITEM_INDEX.ITEM_MAP_US_CHARS
		};
	}
	
	public static void goInApp( int itemid )
	{
		if( itemid > 7 )
		{
			// Ids 8–11 cost 80, 100, 200 and 1500 tokens. With too few tokens nothing happens, and
			// the id must stay below 12, the cost list's length.
			if( (EncryptedPlayerPrefs.GetInt("ownedToken", 0 ))>= STORE_TOKEN_COST_LIST[itemid] )
			{
				EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken", 0) - STORE_TOKEN_COST_LIST[itemid]);
				purchaseItem( (WO_ITEM_INDEX)itemid );
				GameData.loadOwnedToken();				
			}
		}else
		{
			// Ids up to 7 go to the in-app flow of RootViewController.shareDelegate.
			RootViewController.shareDelegate.goInApp( itemid );
		}
	}
}
