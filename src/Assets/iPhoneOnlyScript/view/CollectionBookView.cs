/*
 * Shows a paged, horizontally scrolling grid of playable characters, six per page (three columns
 * by two rows). expireView builds the character list and an owned flag for each entry, then hides
 * the banner ad. drawView lays out the cards, a page indicator and arrow buttons. Tapping an owned
 * character opens CollectionInfoView. Disabling the view restores the ad and destroys the
 * component.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionBookView : BasicView {
	private static CollectionBookView _staticView = null;
	public static CollectionBookView delegates() { return _staticView; }
	public static void create() {
		if (_staticView == null) ViewPlay.delegates.gameObject.AddComponent<CollectionBookView>();
		_staticView.expireView();
	}

	Rect scrollRect = new Rect(58, 120, 870, 500);
	int ani = 0;

	protected override void OnDestroy() {
		_staticView = null;
	}

	/// <summary>
	/// Disabling is the teardown step: it restores the banner hidden in expireView and removes the
	/// component.
	/// </summary>
	protected override void OnDisable() {
		RootViewController.shareDelegate.admobWithSmart("tc");
		Destroy(this);
	}

	void Awake () {
		image_folder = "menu";
		backgroundSrc = "menu_bg";
		_staticView = this;
	}

	List<int> chars;
	bool[] owned;
	Vector2 contentsize = new Vector2(870, 500);
	exAtlas atlas;
	void expireView() {
		chars = MyAppStore.getCharsForPlay();
		// Each page is 870 wide. For example, 13 characters gives ceil(13/6) = 3 pages, which is
		// 2610.
		contentsize.x = 870 * Mathf.Ceil((float)chars.Count / 6f);
		owned = new bool[chars.Count];
		for (int i=0;i<chars.Count;i++) {
			// A character counts as owned when it has at least one suit. CollectionInfoView
			// depends on this, because it reads suits[0].
			owned[i] = (GameData.char_suits(chars[i]).Count > 0);
		}
		atlas = loadAtlas("map_charicon_Atlas");

		RootViewController.shareDelegate.admobHide();
		enabled = true;
	}

	public override void drawView() {
		if (chars == null) return;
		// Cycles from 0 to 49, so ani / 25 makes the arrows shift by 0 or 1 pixel.
		ani++;
		ani %= 50;

		drawImage(480, 32, loadImage("collect_title", "collection"), TextAnchor.UpperCenter);

		int scd = 290;
		int spd = 250;
		BeginScrollView(scrollRect, contentsize);

		for (int i=0;i<chars.Count;i++) {
			int charid = chars[i];
			// x = 290 * (column + 3 * page) and y = 250 * row. For example, i = 7 gives column 1,
			// page 1 and row (7/3)%2 = 0, so it is drawn at (1160, 0). Three columns of 290 make
			// up exactly one 870 page.
			Rect frame = drawImage(scd * (i % 3 + 3 * (i / 6)), spd * ((i / 3) % 2), loadImage("collect_bg2", "collection"));

			int index = atlas.GetIndexByName("player" + (charid + 1) + "_1@2x");
			// A character with no icon in the atlas gets only its background card.
			if (index == -1) continue;
			exAtlas.Element ele = atlas.elements[index];
			Vector2 imagesize = new Vector2((float)ele.trimRect.width * 1f, (float)ele.trimRect.height * 1f);

			if (owned[i]) {
				Rect btn = drawRectImage((int)frame.center.x, (int)frame.y + 100, atlas.texture, ele.coords, imagesize, 0, 0.9f, TextAnchor.MiddleCenter, Color.white);
				drawFrameImage((int)frame.center.x, (int)frame.y + 190, loadImage("store_player", "store"), charid, 3, Mathf.CeilToInt(40f / 3f), TextAnchor.MiddleCenter);

				if (Button(btn)) {
					playSound("Effect 00002");
					CollectionInfoView.create(charid);
				}
			} else {
				drawRectImage((int)frame.center.x, (int)frame.y + 100, atlas.texture, ele.coords, imagesize, 0, 0.9f, TextAnchor.MiddleCenter, Color.black);
			}
		}

		EndScrollView();

		Texture2D dot = loadImage("options_dot1");
		int jumpd = 32;
		int blocks = Mathf.CeilToInt((float)chars.Count / 6f);
		// The right arrow lowers scrollPosition.x by one page width, so later pages have negative
		// offsets. For example, -870 gives |(-870 - 435) / 870| = 1.5, which truncates to page 1.
		// The clamp keeps the value between 0 and blocks - 1.
		int block = (int)(Mathf.Clamp(Mathf.Abs((scrollPosition.x - scrollRect.width / 2f) / scrollRect.width), 0, blocks - 1));
		for (int i=0;i<blocks;i++) {
			if (block == i) {
				// Centres the row of dots, placed 32 apart, under the scroll area.
				drawImage(scrollRect.x + (scrollRect.width - jumpd * blocks + jumpd - dot.width) / 2 + i * jumpd, scrollRect.yMax - 10, "options_dot1");
			} else {
				drawImage(scrollRect.x + (scrollRect.width - jumpd * blocks + jumpd - dot.width) / 2 + i * jumpd, scrollRect.yMax - 10, "options_dot2");
			}
		}

		if (block > 0) {
			Rect arrow = drawMirrorImage(scrollRect.x - 13 - ani / 25, scrollRect.center.y, "options_w3_arr", 0.8f, TextAnchor.MiddleRight);
			if (Button(arrow)) {
				scrollPosition.x += scrollRect.width;
				playSound("Effect 00001"); 
			}
		}
		if (block < blocks - 1) {
			Rect arrow = drawImage(scrollRect.xMax + ani / 25, scrollRect.center.y, "options_w3_arr", 0, 0.8f, TextAnchor.MiddleLeft);
			if (Button(arrow)) {
				scrollPosition.x -= scrollRect.width;
				playSound("Effect 00001"); 
			}
		}

		if (Button(0, 0, "menu_back")) {
			playSound("Effect 00002");
			exitView();
		}
	}
}
