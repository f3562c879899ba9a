using UnityEngine;

// China Mobile / 360 billing of the VELDAVEL channels.
public class VELDAVEL_CM360Store
{
	public static string getString(string key)
	{
		return REQUEST_API.getString(key);
	}

	public static void goInApp(int itemid)
	{
		RootViewController.shareDelegate.goInApp(itemid);
	}
}
