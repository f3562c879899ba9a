/*
 * Shows a scrollable mail list built from Activity's notice, lottery and activity collections,
 * with a status message and a sleeping character sprite when there is something to explain. Rows
 * are drawn 120 pixels apart: notices first, then lottery entries, then activities, which appear
 * only once Activity.actDownloaded is set. A row's OK button opens its Site link in the web view;
 * for activities it first marks the item read, and an activity with no link runs the daily gift
 * check instead. updateMessage picks the status text and clears the content height so the next
 * draw recomputes it.
 */
using UnityEngine;
using System.Collections;

public class ActivityListView : BasicView {
	static ActivityListView _ActivityListView = null;
	string message;
	/// <summary>
	/// Label and count frames are offsets from the panel origin.
	/// </summary>
	Rect labelframe = new Rect(144, 20, 288, 74);
	Rect countframe = new Rect(36, 20, 46, 46);
	/// <summary>
	/// Atlas texture, UV coords and trimmed size of the sprite drawn behind the status message.
	/// </summary>
	Texture2D imgatlas;
	Rect coords;
	Vector2 imagesize;
	Rect scrollframe = new Rect(20, 90, 588, 340);
	/// <summary>
	/// A height of 0 marks the content as stale; drawView recomputes it from the row count.
	/// </summary>
	Vector2 contentsize = new Vector2(588, 720);
	
	public static ActivityListView delegates() {
		return _ActivityListView;
	}
	
	public static void create() {
		if(delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<ActivityListView>();
		}
		delegates().expireView();
	}
	
	/// <summary>
	/// Clears the height and message and asks Globals to refresh the activity list before the view
	/// is enabled.
	/// </summary>
	void expireView() {
		contentsize.y = 0;
		message = "";
		Globals.delegates().updateList_Act();

		exAtlas atlas = ViewBase.loadAtlasOrigin("Char_classic1_Atlas");
		if(atlas != null)
		{
			// Looks up the sleep sprite by name; imagesize comes from the trimmed rect so the
			// sprite draws at its visible size.
			exAtlas.Element ele = atlas.elements[atlas.GetIndexByName("player10_sleep_still_a@2x")];
			imagesize = new Vector2(ele.trimRect.width, ele.trimRect.height);
			imgatlas = atlas.texture;
			coords = ele.coords;			
		}
		
		enabled = true;
	}
	
	/// <summary>
	/// Status priority: notices present gives no text, then not logged in, then activities not
	/// downloaded, then an empty list; otherwise no text.
	/// </summary>
	public static void updateMessage() {
		if(_ActivityListView != null) {
			if (Activity.noticeList != null) {
				_ActivityListView.message = string.Empty;
			}
			else if(!LoginData.SIDUpDownloadable) {
				_ActivityListView.message = REQUEST_API.getString("please_loginfb");
			}
			else if (!Activity.actDownloaded) {
				_ActivityListView.message = SYSTEM_MSG.msgType(5, 1);
			}
			else if(Activity.activityList.Count == 0) {
				_ActivityListView.message = REQUEST_API.getString("no_mail");
			}
			else {
				_ActivityListView.message = string.Empty;
			}
			_ActivityListView.contentsize.y = 0;
		}
	}
	
	protected override void OnDestroy()
	{
		_ActivityListView = null;
	}

	void Awake() {
		image_folder = "activity";		
		_ActivityListView = this;
	}

	private void drawItem(int row, string text, string aid, bool read, string url) {
		string bgimage = "m_bg2";
		// A read row uses the first background and the second button sprite; an unread row uses
		// the opposite pair.
		if(read) {
			bgimage = "m_bg1";
		}
		Rect rt = drawImage(0, 120 * row, bgimage);
		string btnimage = "mail_btn_1";
		if(read) {
			btnimage = "mail_btn_2";
		}
		drawImage(rt.x + 20, rt.y + 8, btnimage);
		Rect lblFrame = labelframe;
		lblFrame.x += rt.x;
		lblFrame.y += rt.y;
		Label(lblFrame, text, Color.black, TextAnchor.MiddleCenter);
		if(Button(rt.x + 450, rt.y + 28, "btnok_m")) {
			playSound("Effect 00003");
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				BasicView.showDialog(SYSTEM_MSG.msgType(5, 1));
			} else {
				Activity.doRead(aid);
				// "" + item["Site"] yields an empty string when the entry has no site, so such
				// activities land here.
				if(url == string.Empty) {
					Globals.delegates().check_Daily_Gift("press");
				} else {
					ViewPlay.delegates.ActivateWebView(url);
				}
			}
		}
	}

	/// <summary>
	/// Unlike drawItem, this does not mark anything read, and callers always pass false for read.
	/// </summary>
	private void drawNoticeItem(int row, string text, bool read, string url) {
		string bgimage = "m_bg2";
		if(read) {
			bgimage = "m_bg1";
		}
		Rect rt = drawImage(0, 120 * row, bgimage);
		string btnimage = "mail_btn_1";
		if(read) {
			btnimage = "mail_btn_2";
		}
		drawImage(rt.x + 20, rt.y + 8, btnimage);
		Rect lblFrame = labelframe;
		lblFrame.x += rt.x;
		lblFrame.y += rt.y;
		Label(lblFrame, text, Color.black, TextAnchor.MiddleCenter);
		if(Button(rt.x + 450, rt.y + 28, "btnok_m")) {				
			playSound("Effect 00003");				
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				BasicView.showDialog(SYSTEM_MSG.msgType(5, 1));
			} else {
				ViewPlay.delegates.ActivateWebView(url);
			}
		}
	}
	
	public override void drawView()
	{
		Rect rt = drawImage(480, 320, "mail_bg", TextAnchor.MiddleCenter);
		
		if(Button(rt.xMax + 10, rt.y - 10, loadImage("achievements_x", "achievement"), TextAnchor.UpperRight)) {
			playSound("Effect 00003");
			exitView();
		}
		Rect message_rt = rt;
		// The message uses the lower half of the panel.
		message_rt.height /= 2;
		message_rt.y += message_rt.height;
		Label(message_rt, message, Color.gray, 25, TextAnchor.MiddleCenter);
		if(message != string.Empty && imgatlas != null) {
			drawRectImage(rt.center.x, rt.center.y, imgatlas, coords, imagesize, 0F, 1F, TextAnchor.MiddleCenter);
		}

		Rect count_rect = countframe;
		count_rect.x += rt.x;
		count_rect.y += rt.y;
		int count = 0;
		if(Activity.noticeList != null) {
			count += Activity.noticeList.Count;
		}
		if(Activity.lotteryActivityList != null) {
			count += Activity.lotteryActivityList.Count;
		}
		if(Activity.actDownloaded && Activity.activityList != null) {
			count += Activity.activityList.Count;
		}
		// Example: 2 notices and 3 activities give 5 rows, so the height is 600.
		if (contentsize.y == 0) {
			contentsize.y = 120 * count;
		}
		Label(count_rect, "" + count, Color.white, TextAnchor.MiddleCenter);

		// Nothing to list, so no scroll view is drawn.
		if(count == 0) return;
		Rect r = scrollframe;
		r.x += rt.x;
		r.y += rt.y;

		BeginScrollView(r, contentsize, Vector2.one);
		int i = 0;
		if(Activity.noticeList != null) {
			foreach(Hashtable item in Activity.noticeList) {
				drawNoticeItem(i++, "" + item["Name"], false, "" + item["Site"]);
			}
		}
		if(Activity.lotteryActivityList != null) {
			foreach(Hashtable item in Activity.lotteryActivityList) {
				drawNoticeItem(i++, "" + item["Name"], false, "" + item["Site"]);
			}
		}

		if(Activity.actDownloaded && Activity.activityList != null) {
			foreach(Hashtable item in Activity.activityList) {
				drawItem(i++, "" + item["Name"], "" + item["ActivityID"], Activity.isRead("" + item["ActivityID"]), "" + item["Site"]);
			}
		}

		EndScrollView();
	}
}
