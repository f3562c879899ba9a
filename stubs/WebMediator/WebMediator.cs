// Stand-in for the WebMediator native web-view plugin: there is no web view here. Install / LoadUrl / Show
// record the page and whether it was asked to show (WebMediator.Page, WebMediator.Shown); Show prints the page's
// address to standard error, as the device would open it; nothing is drawn. The device's back key closes the page
// shown, and the game doesn't get it (Engine.Key).
public static class WebMediator {
	public static bool Installed { get; private set; }
	public static string Page { get; private set; }
	public static bool Shown { get; private set; }

	public static void Install() {
		Installed = true;
	}

	public static void LoadUrl(string url) {
		Page = url;
	}

	public static void Show() {
		System.Console.Error.WriteLine("web view: " + Page);
		Shown = true;
	}

	// Closes the page; true when one was shown.
	internal static bool Close() {
		bool shown = Shown;
		Shown = false;
		return shown;
	}
}
