// Stand-in for the Google Play APK expansion (OBB) downloader plugin: there is no expansion storage here.
public static class GooglePlayDownloader {
	// null: no expansion file path
	public static string GetExpansionFilePath() {
		return null;
	}

	public static void DeleteOldOBBPath(string path) {
	}
}
