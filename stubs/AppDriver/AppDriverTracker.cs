// Stand-in for the AppDriver (CPI ad network) SDK: the network can't be reached from here; no offer wall is shown.
namespace AppDriver.Android {
	public static class AppDriverTracker {
		public static void setup(string siteId, string siteKey) {
		}

		public static void openOfferWall(string mediaId, string userId) {
		}
	}
}
