/*
 * Shows the gift list popup. Opening it resets the cached content height and message, asks Globals
 * to refresh the gift list, and loads a character sprite shown next to any status message.
 * updateMessage is called from outside and picks a login, offline, empty or blank message.
 * drawView shows the count and a scrolling list of rows built from Activity.giftList. Each
 * unclaimed row asks Globals to claim that gift.
 */
using UnityEngine;
using System.Collections;

public class GiftListView : BasicView {
	private static GiftListView _GiftListView = null;
	public static GiftListView delegates() { return _GiftListView; }
	public static void create() {
		if (delegates() == null) ViewPlay.delegates.gameObject.AddComponent<GiftListView>();
		delegates().expireView();
	}

	string message;
	Texture2D imgatlas;
	Rect coords;
	Vector2 imagesize;
	Rect labelframe = new Rect(144, 20, 288, 74);
	Rect countframe = new Rect(36, 20, 46, 46);
	Rect scrollframe = new Rect(20, 130, 588, 300);
	/// <summary>
	/// The scroll content height is recomputed lazily. 0 means "recalculate from giftList".
	/// </summary>
	Vector2 contentsize = new Vector2(588, 720);

	private void expireView() {
		// Clearing the height here makes drawView recompute it from the refreshed list.
		contentsize.y = 0;
		message = "";
		Globals.delegates().updateList_Gift();

		exAtlas atlas = loadAtlasOrigin("Char_classic1_Atlas");
		if (atlas != null) {
			exAtlas.Element ele = atlas.elements[atlas.GetIndexByName("player10_sleep_still_a@2x")];
			imagesize = new Vector2(ele.trimRect.width,ele.trimRect.height);
			imgatlas = atlas.texture;
			coords = ele.coords;
		}

		enabled = true;
	}

	public static void updateMessage() {
		if (_GiftListView != null) {
			// Checks run in order: not logged in, then not yet downloaded, then an empty list.
			// Only the first matching case sets the message.
			if (!LoginData.SIDUpDownloadable) {
				_GiftListView.message = REQUEST_API.getString("please_loginfb");
			} else if (!Activity.giftDownloaded) {
				_GiftListView.message = SYSTEM_MSG.msgType(5, 1);
			} else if (Activity.giftList.Count == 0) {
				_GiftListView.message = REQUEST_API.getString("no_gift");
			} else {
				_GiftListView.message = "";
			}
		}
	}

	protected override void OnDestroy() {
		_GiftListView = null;
	}

	void Awake () {
		image_folder = "activity";
		_GiftListView = this;
	}

	private void drawItem(int row, int tag, string text) {
		string bgname = "m_bg2";
		// Each row is 120 tall, so row 3 starts at y 360 inside the scroll view.
		Rect frame = drawImage(0, 120 * row, bgname);
			
		string headname = "player10_1";
		drawImage(frame.x + 20 + 50, frame.y + 8 + 50, loadImage(headname, "charface"), 0, 0.5f, TextAnchor.MiddleCenter);

		Rect txtframe = labelframe;
		txtframe.x += frame.x;
		txtframe.y += frame.y;
		Label(txtframe, text, Color.black, 26, TextAnchor.MiddleCenter);

		Hashtable data = Activity.giftList[tag];
		// A gift whose "Get" is "YES" shows a check mark instead of the claim button.
		if (("" + data["Get"]) == "YES") {
			drawImage(frame.x + 450, frame.y + 28, loadImage("loginPrize_check", "daily"));
		} else {
			if (Button(frame.x + 450, frame.y + 28, "btnok_p")) {
				playSound("Effect 00003");
				if (Application.internetReachability == NetworkReachability.NotReachable) {
					showDialog(SYSTEM_MSG.msgType(5, 1));
				} else
					Globals.delegates().requestGetGift(data);		
			}
		}
	}

	public override void drawView() {
		Rect frame = drawImage(480, 320, "gift_bg", TextAnchor.MiddleCenter);
		if (Button(frame.xMax + 10, frame.y - 10, loadImage("achievements_x", "achievement"), TextAnchor.UpperRight)) {
			playSound("Effect 00003");
			exitView();
		}

		Rect hardFrame = frame;
		// Places the status message in the lower half of the popup.
		hardFrame.height /= 2;
		hardFrame.y += hardFrame.height;
		Label(hardFrame, message, Color.gray, 25, TextAnchor.MiddleCenter);
		if (message != "" && imgatlas != null) {
			drawRectImage(frame.center.x, frame.center.y, imgatlas, coords, imagesize, 0, 1, TextAnchor.MiddleCenter);
		}

		Rect num = countframe;
		num.x += frame.x;
		num.y += frame.y;
		// Until the list is downloaded, the count shows 0 and the height is reset, so it is
		// recalculated once data arrives.
		if (!Activity.giftDownloaded || Activity.giftList == null) {
			Label(num, "0", Color.white, TextAnchor.MiddleCenter);
			contentsize.y = 0f;
			return;
		}
		// For example, 4 gifts gives 480.
		if (contentsize.y == 0) contentsize.y = 120 * (Activity.giftList.Count);
		Label(num, "" + Activity.giftList.Count, Color.white, TextAnchor.MiddleCenter);

		Rect oldArea = scrollframe;
		oldArea.x += frame.x;
		oldArea.y += frame.y;
		BeginScrollView(oldArea, contentsize, Vector2.one);

		int index = 0;
		foreach (Hashtable data in Activity.giftList) {
			drawItem(index, index, "" + data["Name"] + "\n" + data["Msg"]);
			index ++;
		}

		EndScrollView();
	}
}
