/*
 * Shows the account-record dialogs used around login: picking one of two saved records, creating a
 * new record or logging out, choosing how to log in, and asking about a home-screen shortcut. The
 * static create method adds the component on first use and hands it a CHOSERECORD_STATE.
 * expireView stores that state and enables the view, and drawView then sends each frame to the
 * matching draw method. Each button hands the real work to Globals, SystemObserver or PlayerPrefs
 * and then closes this view.
 */
using UnityEngine;

public class ChoseRecordView : BasicView {
	/// <summary>
	/// Singleton slot that Awake fills and OnDestroy clears, so create can tell whether a component
	/// already exists.
	/// </summary>
	private static ChoseRecordView _ChoseRecordView = null;
	public static ChoseRecordView delegates() { return _ChoseRecordView; }
	public static void create(CHOSERECORD_STATE _state) {
		// AddComponent runs Awake on an active object before it returns, so delegates() is already
		// set when the next line runs.
		if (delegates() == null) ViewPlay.delegates.gameObject.AddComponent<ChoseRecordView>();
		delegates().expireView(_state);
	}

	public Texture image_board;
	public Texture image_exit;

	CHOSERECORD_STATE state;
	/// <summary>
	/// Two-tap state for the login-way dialog: 0 means the notice has not yet been shown for this
	/// tap sequence, and 1 means the next tap proceeds with the FB login.
	/// </summary>
	private int fbNoticeStep = 0;
	/// <summary>
	/// Login notices indexed by the inherited language value in drawLoginHint.
	/// </summary>
	private string[] FbNoticeStrings = {
			"",
			"提醒您\n若FB APP版本過舊\n可能導致無法順利登入大富翁，若有登入異常情形，建議您更新FB APP後再登入。\n",
			"Notice\nIf the version of the FB APP is too old,\n you may not be able to log in to RichMan4Fun. If you can't log in RichMan4Fun,\n please update the FB APP and log in again.\n",
			"",
			"お知らせ\nFB APPのバージョンが古すぎる場合、正常に\nログインすることができない場合があり。異常にログインする場合は、FB APPを更新して再びログインしてください。\n \n",
			""
	};
	private string message = "";

	/// <summary>
	/// Stores the state that drawView dispatches on and does per-state setup: it clears the login
	/// check for the new-or-logout dialog and loads the prompt text for the shortcut dialog.
	/// </summary>
	private void expireView(CHOSERECORD_STATE _state) {
		state = _state;
		switch (state) {
		   case CHOSERECORD_STATE.SELECTION_NEW_OR_LOGOUT: LoginData.loginChecking = false; break;
		   case CHOSERECORD_STATE.SELECTION_QUICK_LINK: message = REQUEST_API.getString("add_short_cut"); break;
		}
		enabled = true;
	}
	
	protected override void OnDestroy() {
		_ChoseRecordView = null;
	}

	void Awake () {
		image_folder = "menu";
		_ChoseRecordView = this;
	}

	/// <summary>
	/// Draws two saved records inside a group, so every coordinate is relative to the background
	/// frame. Row 0 is at about y 240 to 310 and row 1 at about y 420 to 490, and both read the
	/// same keys from Globals.records[0] and [1].
	/// </summary>
	private void drawSelectRecords() {

		Rect frame = drawImage(480, 320, "record_bg", TextAnchor.MiddleCenter);
		GUI.BeginGroup(frame);
		float txtsize = 28f;
		Label(70, 240, "" + Globals.delegates().records[0]["title"], txtsize, Color.black);
		Label(70, 420, "" + Globals.delegates().records[1]["title"], txtsize, Color.black);
		Label(430, 240, "" + Globals.delegates().records[0]["time"], txtsize, Color.black);
		Label(430, 420, "" + Globals.delegates().records[1]["time"], txtsize, Color.black);

		drawImage(56, 296, "record_icon1");
		drawImage(56, 474, "record_icon1");
		Label(126, 310, "" + Globals.delegates().records[0]["tickets"], txtsize, Color.black);
		Label(126, 490, "" + Globals.delegates().records[1]["tickets"], txtsize, Color.black);

		drawImage(170, 296, "record_icon2");
		drawImage(170, 474, "record_icon2");
		Label(230, 310, "" + Globals.delegates().records[0]["ccards"], txtsize, Color.black);
		Label(230, 490, "" + Globals.delegates().records[1]["ccards"], txtsize, Color.black);

		drawImage(380, 296, "record_icon4");
		drawImage(380, 474, "record_icon4");
		Label(445, 310, "" + Globals.delegates().records[0]["token"], txtsize, Color.black);
		Label(445, 490, "" + Globals.delegates().records[1]["token"], txtsize, Color.black);
		
		drawImage(566, 296, "record_icon5");
		drawImage(566, 474, "record_icon5");
		Label(626, 310, "" + Globals.delegates().records[0]["coin"], txtsize, Color.black);
		Label(626, 490, "" + Globals.delegates().records[1]["coin"], txtsize, Color.black);
		
		drawImage(285, 296, "record_icon3");
		drawImage(285, 474, "record_icon3");
		Label(340, 310, "" + Globals.delegates().records[0]["players"], txtsize, Color.black);
		Label(340, 490, "" + Globals.delegates().records[1]["players"], txtsize, Color.black);

		if (Button(744, 250, "record_btn1")) {
			// The coroutine is started on Globals rather than on this view, so it is not tied to
			// this view's lifetime after exitView.
			Globals.delegates().StartCoroutine(Globals.delegates().choseServer());
			exitView();
		}
		if (Button(744, 428, "record_btn1")) {
			Globals.delegates().StartCoroutine(Globals.delegates().choseClient());
			exitView();
		}
		
		GUI.EndGroup();
	}

	private void drawCreateOrLogout() {
		// Offers two choices: one sets the social type to "DD", and the other marks a login check
		// as in progress before starting new-record creation.
		Rect frame = drawImage(480, 320, "options_board2", TextAnchor.MiddleCenter);
		if (Button(frame.x + 80, frame.y + 238, loadImage("options_w1_btn1", "menu"))) {
			Globals.delegates().socialType("DD");
			exitView();
		}
		if (Button(frame.x + 298, frame.y + 238, loadImage("options_w1_btn6", "menu"))) {
			LoginData.loginChecking = true;
			Globals.delegates().StartCoroutine(Globals.delegates().choseNewRecord());
			exitView();
		}
	}

	private void drawLoginHint() {
		Rect frame = drawImage(480, 320, "options_board1", TextAnchor.MiddleCenter);

		if (Button(frame.x + 80, frame.y + 136, loadImage("options_w1_btn2", "menu"))) {

			// With no network, the FB choice is skipped and the "DD" path is used directly.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				Globals.delegates().socialType("DD");
				exitView();
				return;
			}

			// The first tap only shows the notice and arms fbNoticeStep. A second tap resets it
			// and performs the FB login.
			if (fbNoticeStep == 0) {
				fbNoticeStep = 1;
				showDialog(FbNoticeStrings[language]);
				return;

			} else {
				fbNoticeStep = 0;
				Globals.delegates().socialType("FB");
				exitView();
			}
		}
		if (Button(frame.x + 298, frame.y + 136, loadImage("options_w1_btn5", "menu"))) {
			Globals.delegates().socialType("DD");
			exitView();
		}
	}

	void drawAskQuickLink() {
		Rect frame = drawImage(480, 320, "board_c1", TextAnchor.MiddleCenter);
		Label(frame, message, Color.black, TextAnchor.MiddleCenter);
		// Both answers store askShortCut = 1. Only this first button also asks SystemObserver to
		// add a shortcut, passing the root controller's GameObject name.
		if (Button(frame.x + 80, frame.y + 136, loadImage("board_btn_1", ""))) {
			PlayerPrefs.SetInt("askShortCut", 1);
			// When Globals exists, control goes to awakeGlobal. Otherwise the view only fades out.
			if (Globals.delegates() != null) {
				Globals.delegates().awakeGlobal();
			} else {
				exitViewWithAnimation(Transition.FADE_OUT);
			}

			SystemObserver.addShortcut(RootViewController.shareDelegate.gameObject.name);
		}
		if (Button(frame.x + 298, frame.y + 136, loadImage("board_btn_2", ""))) {
			PlayerPrefs.SetInt("askShortCut", 1);
			if (Globals.delegates() != null) {
				Globals.delegates().awakeGlobal();
			} else {
				exitViewWithAnimation(Transition.FADE_OUT);
			}
		}
	}

	public override void drawView() {
		// A state not listed here draws nothing.
		switch (state) {
			case CHOSERECORD_STATE.SELECTION_RECORD: drawSelectRecords(); break;
			case CHOSERECORD_STATE.SELECTION_NEW_OR_LOGOUT: drawCreateOrLogout(); break;
			case CHOSERECORD_STATE.SELECTION_LOGIN_WAY: drawLoginHint(); break;
			case CHOSERECORD_STATE.SELECTION_QUICK_LINK: drawAskQuickLink(); break;
		}
	}
}
