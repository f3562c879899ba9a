using UnityEngine;

// China Mobile / Baidu Duoku billing of the VELDAVEL channels: the lite edition's trial (MainInfoView) ends with ITEM_LITE.
public class VELDAVEL_CMDuokuStore
{
	public static bool isPurchased(VELDAVEL_CMDK_ITEM_INDEX itemid)
	{
		return EncryptedPlayerPrefs.GetInt("VELDAVELDKItem" + (int)itemid, 0) == 1;
	}

	public static void goInApp(int itemid)
	{
		RootViewController.shareDelegate.goInApp(itemid);
	}
}
