// Stand-in for the Chartboost video-ad wrapper (CHARTBOOST_Manager): the ad network can't be reached; nothing is cached.
public static class CHARTBOOST_Manager {
	public static void cache_vedio() {
	}
	// whether a video is cached and ready to show
	public static bool has_vedio() {
		return false;
	}
}
