/*
 * Shows the detail card for one character. It displays an icon, intro and stats text, a sprite
 * preview, and buttons to play a voice line, switch suit or switch vehicle. expireView must run
 * before drawing: it reads the character's suits (at least one is expected), chooses the first
 * suit and the walking pose, and loads that suit's atlas. Each suit button reloads the atlas. The
 * vehicle buttons and the play toggle change the sprite name that drawView builds every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionInfoView : BasicView {
	private static CollectionInfoView _staticView = null;
	public static CollectionInfoView delegates() { return _staticView; }
	public static void create(int charid) {
		if (_staticView == null) ViewPlay.delegates.gameObject.AddComponent<CollectionInfoView>();
		_staticView.expireView(charid);
	}

	int selected_charid;
	int selected_suit;
	int selected_vehicle;
	/// <summary>
	/// Which of two vehicle variants is shown. It can only become 1 when ownedVehicle for the
	/// character is 1.
	/// </summary>
	int vehicle_index;

	List<int> suits = new List<int>();
	string msg_intro = "";
	string msg_data = "";
	bool animate_play;

	protected override void OnDestroy() {
		_staticView = null;
	}

	/// <summary>
	/// Disabling destroys the component, so each create starts from a new instance.
	/// </summary>
	protected override void OnDisable() {
		Destroy(this);
	}
	int ani = 0;
	void Awake () {
		image_folder = "collection";
		backgroundSrc = "";
		_staticView = this;
	}

	exAtlas atlas;
	void expireView(int charid) {
		suits = GameData.char_suits(charid);
		selected_charid = charid;
		selected_suit = suits[0];
		selected_vehicle = 0;
		vehicle_index = 0;
		msg_intro = SYSTEM_MSG.charintro(selected_charid);
		msg_data = SYSTEM_MSG.charinfo(selected_charid);
		atlas = loadAtlasByCondis(Char.getAtlasName(selected_charid), GameData.getSuit(selected_suit), null);
		
		RootViewController.shareDelegate.admobHide();
		enabled = true;
	}

	public override void drawView() {

		ani ++;
		// ani runs from 0 to 59. Car and moto frames use ani/30+1 (frames 1 and 2), and walking
		// uses ani/15+1 (frames 1 to 4).
		ani %= 60;

		Rect frame = drawImage(480, 320, "collect_bg1", TextAnchor.MiddleCenter);
		GUI.BeginGroup(frame);
		drawFrameImage(50, 50, loadImage("store_player", "store"), selected_charid, 3, Mathf.CeilToInt(40f / 3f));

		// draw char
		string exam = string.Format("player{0:00}_", (int)selected_charid + 1);
		if (animate_play) {
			switch ((VEHICLE_ID)selected_vehicle) {
				// For example, charid 4 with the car, vehicle_index 1 and ani 40 builds
				// "player05_car_02a_2@2x".
				case VEHICLE_ID._VEHICLE_CAR_: exam += ("car_0" + (vehicle_index + 1) + "a_" + (ani / 30 + 1) + "@2x"); break;
				case VEHICLE_ID._VEHICLE_MOTO_: exam += ("moto_0" + (vehicle_index + 1) + "a_" + (ani / 30 + 1) + "@2x"); break;
				case VEHICLE_ID._VEHICLE_WALK_: exam += ("w01a_" + (ani / 15 + 1) + "@2x"); break;
			}
		} else {
			switch ((VEHICLE_ID)selected_vehicle) {
				case VEHICLE_ID._VEHICLE_CAR_: exam += ("car_0" + (vehicle_index + 1) + "a_1@2x"); break;
				case VEHICLE_ID._VEHICLE_MOTO_: exam += ("moto_0" + (vehicle_index + 1) + "a_1@2x"); break;
				case VEHICLE_ID._VEHICLE_WALK_: exam += ("w01a_1@2x"); break;
			}
		}
		int index = atlas.GetIndexByName(exam);
		if (index != -1) {
			exAtlas.Element ele = atlas.elements[index];
			Vector2 imagesize = new Vector2((float)ele.trimRect.width * 1f, (float)ele.trimRect.height * 1f);
			// Adding the element's trim offset keeps frames of different trimmed sizes aligned at
			// the same origin.
			drawRectImage(105 + ele.trimRect.x, 210 + ele.trimRect.y, atlas.texture, ele.coords, imagesize, 0, 1, TextAnchor.UpperLeft, Color.white);
		}

		Label(new Rect(50, 100, frame.width - 100, 100), msg_intro, Color.black, 26, TextAnchor.UpperLeft);
		Label(new Rect(350, 210, 330, 220), msg_data, Color.white, 26, TextAnchor.UpperLeft);

		if (Button(250, 340, "collect_btn2_show")) {
			animate_play = !animate_play;
		}
		if (Button(250, 280, "collect_btn2_sound")) {
			string[] sounds = new string[] { "45", "48","48","44","50","54","","50","45","44","44","48","48","44","45","44","47","45","44","44","51","44","50","44","51","44","53","45","48","45","45","48","47","50","45","44","44","44","44","44","44" };
			string mainFileName = "";
			// Builds a letter name from charid: 2 gives "c", and 27 gives "a" then "b", so "ab".
			// The clip is "Y-1" + letters + the table entry + "a", taken from folder
			// "speaking/charNN/". charid must be below the table's 41 entries.
			if(selected_charid / 26 > 0)
				mainFileName = "" + (char)('a' + (selected_charid / 26 - 1));
			mainFileName += "" + (char)('a' + selected_charid % 26);
			string subFolderName = string.Format("speaking/char{0:00}/", selected_charid + 1);
			RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", mainFileName, sounds[selected_charid]), subFolderName);
		}

		// The fourth argument passes whether the character owns that suit.
		if (Button(50, 220, "collect_btn_treasure", suits.Contains(4))) {
			selected_suit = 4;
			atlas = loadAtlasByCondis(Char.getAtlasName(selected_charid), GameData.getSuit(selected_suit), null);
		}
		if (Button(50, 270, "collect_btn_water", suits.Contains(3))) {
			selected_suit = 3;
			atlas = loadAtlasByCondis(Char.getAtlasName(selected_charid), GameData.getSuit(selected_suit), null);
		}
		if (Button(50, 320, "collect_btn_ny", suits.Contains(2))) {
			selected_suit = 2;
			atlas = loadAtlasByCondis(Char.getAtlasName(selected_charid), GameData.getSuit(selected_suit), null);
		}
		if (Button(50, 370, "collect_btn_xmas", suits.Contains(1))) {
			selected_suit = 1;
			atlas = loadAtlasByCondis(Char.getAtlasName(selected_charid), GameData.getSuit(selected_suit), null);
		}
		if (Button(50, 420, "collect_btn_no", suits.Contains(0))) {
			selected_suit = 0;
			atlas = loadAtlasByCondis(Char.getAtlasName(selected_charid), GameData.getSuit(selected_suit), null);
		}

		if (Button(110, 410, "collect_btn1_walk")) {
			selected_vehicle = 0;
			vehicle_index = 0;
		}
		if (Button(180, 410, "collect_btn1_moto")) {
			// Pressing the current vehicle again when ownedVehicle is 1 toggles the variant
			// between 0 and 1. Otherwise the vehicle starts at variant 0.
			if (selected_vehicle == 1 && GameData.ownedVehicle[selected_charid] == 1) {
				vehicle_index ++;
				vehicle_index %= 2;
			} else {
				vehicle_index = 0;
			}
			selected_vehicle = 1;
		}
		if (Button(250, 410, "collect_btn1_car")) {

			if (selected_vehicle == 2 && GameData.ownedVehicle[selected_charid] == 1) {
				vehicle_index ++;
				vehicle_index %= 2;
			} else {
				vehicle_index = 0;
			}
			selected_vehicle = 2;
		}
		if (Button(frame.width, 0, loadImage("achievements_x", "achievement"), TextAnchor.UpperRight)) {
			playSound("Effect 00002");
			exitView();
		}
		GUI.EndGroup();
	}
}
