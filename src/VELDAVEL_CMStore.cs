using UnityEngine;

// China Mobile billing of the VELDAVEL channels: the lite edition's trial (MainInfoView) ends with ITEM_LITE.
public class VELDAVEL_CMStore
{
	public static bool ITEM_LITE_enable = true;

	public static bool isPurchased(VELDAVEL_CM_ITEM_INDEX itemid)
	{
		return EncryptedPlayerPrefs.GetInt("VELDAVELItem" + (int)itemid, 0) == 1;
	}

	public static void goInApp(int itemid)
	{
		RootViewController.shareDelegate.goInApp(itemid);
	}
}
