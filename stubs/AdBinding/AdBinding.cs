// Stand-in for the carrier-billing bridge (AdBinding): no carrier and no carrier billing here. Answers reach the game
// on the next frame by GameObject.Find(handler).SendMessage(...), as the native bridge's would:
// checkCarrier -> getCarrierResult("") (no carrier); connectBilling -> getBuyResult("0,<item>") (not paid);
// checkGameBackgroundMusic -> IsMusicEnabled("1") (no carrier setting turns the music off).
public static class AdBinding {
	static string handler;

	public static void SetCallBackHandler(string gameObjectName) {
		handler = gameObjectName;
	}

	public static void checkCarrier() {
		NativeBridge.SendMessage(handler, "getCarrierResult", "");
	}

	public static void checkGameBackgroundMusic() {
		NativeBridge.SendMessage(handler, "IsMusicEnabled", "1");
	}

	// args: item id, game, billing channel
	public static void connectBilling(string[] args) {
		NativeBridge.SendMessage(handler, "getBuyResult", "0," + args[0]);
	}
}
