// Stand-in for the AdMob bridge (AdMobObserver): the ad network can't be reached from here, so no ad is ever shown.
// A full-screen ad that fails to load is over at once: the game hears `closeFullAd` on its callback object.
public static class AdMobObserver {
	public static void showBanner(string adUnitId, string testDevice, string callbackObject, string bannerType, string anchor) {
	}

	public static void showFullAd(string adUnitId, string testDevice, string callbackObject) {
		NativeBridge.SendMessage(callbackObject, "closeFullAd", "no ad");
	}

	public static void hideAd() {
	}

	public static void setAdPos(int x, int y) {
	}
}
