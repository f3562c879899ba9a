/*
 * One MenuView component lives on ViewPlay's object. create adds it the first time and, on every
 * call, turns it back on, while Awake and OnDestroy set and clear the static that delegates()
 * returns. Each frame, drawView draws four large buttons and a row at the lower right; in login
 * channels only, it also draws a row at the upper right. Each pressed button plays the click
 * effect and then either changes the root state or opens a view over the menu. Back quits the
 * application.
 */
using UnityEngine;

// The main menu (STATE_ID.MENU): the states and the screens that only the menu opens.
public class MenuView : BasicView {

	private static MenuView _MenuView = null;

	public static MenuView delegates() {
		return _MenuView;
	}

	/// <summary>
	/// AddComponent runs Awake at once, which fills _MenuView, so delegates() on the next line is
	/// already the new component.
	/// </summary>
	public static void create() {
		if (delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<MenuView>();
		}
		delegates().expireView();
	}

	/// <summary>
	/// A later create on the existing component only enables it again, so it keeps its fields.
	/// </summary>
	private void expireView() {
		enabled = true;
	}

	protected override void OnDestroy() {
		_MenuView = null;
	}

	void Awake() {
		image_folder = "menu";
		backgroundSrc = "menu_bg";
		defaultTransition = Transition.DIVIDED;
		_MenuView = this;
	}

	public override void drawView() {
		if (Button(170, 162, "menu_btn_play")) {
			playSound("Effect 00002");
			RootViewController.shareDelegate.setState(STATE_ID.SELECTLOAD);
		}
		if (Button(520, 162, "menu_btn_game")) {
			playSound("Effect 00002");
			RootViewController.shareDelegate.setState(STATE_ID.LITTLEGAME);
		}
		if (Button(170, 380, "menu_btn_option")) {
			playSound("Effect 00002");
			RootViewController.shareDelegate.setState(STATE_ID.SETTING);
		}
		if (Button(520, 380, "menu_btn_help")) {
			playSound("Effect 00002");
			if (MySettings.IS_LOGIN()) HelpView.create(); //web help: the page (or the no-network message) over the menu
			else RootViewController.shareDelegate.setState(STATE_ID.HELP);
		}

		// The lower-right row is anchored 10 pixels in from the right edge, each button 110
		// further left; on a 960-wide screen that gives 950, 840 and 730.
		float x = screenWidth - 10;
		if (Button(x, screenHeight - 10, "menu_btn_collect", TextAnchor.LowerRight)) {
			playSound("Effect 00002");
			CollectionBookView.create();
		}
		if (Button(x - 110, screenHeight - 10, "menu_btn_achieve", TextAnchor.LowerRight)) {
			playSound("Effect 00002");
			AchievementView.create();
		}
		if (Button(x - 220, screenHeight - 10, "menu_btn_cs", TextAnchor.LowerRight)) {
			playSound("Effect 00002");
			CServiceView.create();
		}

		// Channels without login stop here, so the upper-right row is never drawn and cannot be
		// pressed.
		if (!MySettings.IS_LOGIN()) {
			return;
		}
		if (Button(x, 10, "menu_btn_record", TextAnchor.UpperRight)) {
			playSound("Effect 00002");
			// If the sid can sync, the record screen opens on the choice between a new record and
			// logout; otherwise it asks how to log in.
			ChoseRecordView.create(LoginData.SIDUpDownloadable ? CHOSERECORD_STATE.SELECTION_NEW_OR_LOGOUT : CHOSERECORD_STATE.SELECTION_LOGIN_WAY);
		}
		// The extra argument is whether a daily gift is available. A press asks the server through
		// check_Daily_Gift, which shows the no-network message when there is no answer.
		if (Button(x - 110, 10, "menu_btn_daily", TextAnchor.UpperRight, GiftView.isGiftAvailable())) {
			playSound("Effect 00002");
			Globals.delegates().check_Daily_Gift("press");
		}
		if (Button(x - 220, 10, "menu_btn_gift", TextAnchor.UpperRight)) {
			playSound("Effect 00002");
			GiftListView.create();
		}
		if (Button(x - 330, 10, "menu_btn_notice", TextAnchor.UpperRight)) {
			playSound("Effect 00002");
			ActivityListView.create();
		}
		if (Button(x - 440, 10, "menu_btn_event", TextAnchor.UpperRight)) {
			playSound("Effect 00002");
			CollectionActListView.create();
		}
	}

	public override void OnPressKeyBack() {
		Application.Quit();
	}
}
