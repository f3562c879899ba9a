// Stand-in for the SystemObserver device bridge: answers with this machine's values, on the next frame, by
// GameObject.Find(callbackObject).SendMessage(...) as the native side would: getLocale (the culture, as "en_US"),
// getNetworkTime (the local time, milliseconds since 1970), getRootResult ("0": not rooted).
// addShortcut: there is no home screen here; nothing is added and nothing is answered.
using System;
using System.Globalization;

public static class SystemObserver {
	public static void getLocale(string callbackObject) {
		NativeBridge.SendMessage(callbackObject, "getLocale", CultureInfo.CurrentCulture.Name.Replace('-', '_'));
	}

	public static void getNetworkTime(string callbackObject) {
		NativeBridge.SendMessage(callbackObject, "getNetworkTime", "" + DateTimeOffset.Now.ToUnixTimeMilliseconds());
	}

	public static void isRootedDevice(string callbackObject) {
		NativeBridge.SendMessage(callbackObject, "getRootResult", "0");
	}

	public static void addShortcut(string callbackObject) {
	}
}
