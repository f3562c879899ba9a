// Stand-in for the Tapjoy plugin (TapjoyPlugin) and the game's Tapjoy callback observer (TapjoyObserver):
// the offer wall can't be reached from here, so no offers are shown and no points are earned.
public static class TapjoyPlugin {
	public static void RequestTapjoyConnect(string appID, string secretKey) {
	}

	public static void SetUserID(string userID) {
	}

	public static void ShowOffers() {
	}
}

public static class TapjoyObserver {
	public static void refreshPoints() {
	}
}
