// Stand-in for the Facebook Unity SDK (FB, FBResult and the Facebook delegates): Facebook can't be reached from here.
// Init completes (its delegate is called on the next frame); nobody is logged in; Login answers with an error.
using Facebook;

namespace Facebook {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

namespace Facebook.MiniJSON {
	// imported by the game (`using Facebook.MiniJSON;`), nothing in it is used
	internal static class Namespace { }
}

public class FBResult {
	public string Error { get; private set; }
	public string Text { get; private set; }

	public FBResult(string text, string error) {
		Text = text;
		Error = error;
	}
}

public static class FB {
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null) {
		if (onInitComplete != null) NativeBridge.Later(() => onInitComplete());
	}

	public static void Login(string scope = "", FacebookDelegate callback = null) {
		if (callback != null) NativeBridge.Later(() => callback(new FBResult("", "Facebook can't be reached")));
	}

	public static void Logout() {
	}
}
