/*
 * Shows the dialog for buying or upgrading the land square at the background's selected point, or
 * for choosing which building type to put on it. init decodes the event id into a building stage
 * and a floor, works out the cost and caption, and resolves the sprite names for the land and
 * building preview. drawView draws either the five-choice selection board or the upgrade preview
 * with its price, and routes the OK and exit buttons to pressO and pressX. Both end in
 * endUpgradeEvent, which closes the view. After a purchase it also schedules the next board step
 * on ViewPlay, based on the card in play, NPC work, possessions and the owner's land.
 */
using System;
using System.Collections;
using UnityEngine;

public class UpgradeLandView : BasicView
{
	/// <summary>
	/// Land record at the selected map point. init loads it and pressO changes it in place.
	/// </summary>
	public BuildData builddata				;
	/// <summary>
	/// Event id passed to buyLand. drawSelectBuild rewrites it as 5 * (choice + 1) + 1.
	/// </summary>
	public int _event_						;
	/// <summary>
	/// Building stage. 0 means bare land priced by LandCost; above 0 it is the building type passed
	/// to TLandCost.
	/// </summary>
	public int buildevent					;
	public int floorevent					;
	/// <summary>
	/// Index 0 to 4 of the highlighted cell on the selection board.
	/// </summary>
	public int _select_						;
	private int cost						;
	/// <summary>
	/// Copied from whos in init and used only to offset image numbers.
	/// </summary>
	private int w							;
	private exAtlas imagenameAtlas			;
	private exAtlas imagenameBuildAtlas		;
	/// <summary>
	/// 1.0 for bare-land previews and 0.7 for building-stage previews.
	/// </summary>
	private float imageScale				;
	private string info = string.Empty		;
	private string price = string.Empty		;
	private int play_upgrade_select_title_ypos = 30;
	private Rect play_upgrade_select_word_rect = new Rect(60.0f,90.0f,780.0f,90.0f);
	private Vector2 play_upgrade_select_board_pos = new Vector2(30.0f,204.0f);
	private int play_upgrade_select_board_xspc = 170;
	private Vector2 play_upgrade_select_x_pos = new Vector2(812.0f,10.0f);
	private Vector2 play_upgrade_select_o_pos = new Vector2(0.0f,370.0f);
	private Vector2 play_upgrade_title_pos = new Vector2(106.0f,50.0f);
	private Rect play_upgrade_word_rect = new Rect(310.0f,242.0f,330.0f,100.0f);
	private Rect play_upgrade_pay_rect = new Rect(400.0f,140.0f,240.0f,80.0f);
	private Vector2[] play_upgrade_building_pos = { new Vector2(78.0f,102.0f) , new Vector2(26.0f,14.0f)  , new Vector2(30.0f,30.0f) , new Vector2(30.0f,34.0f)};
	private Vector2[] play_upgrade_land_pos = { new Vector2(54.0f,232.0f) , new Vector2(-14.0f,152.0f)  };
	private string imagenameLand = string.Empty				;
	private string imagenameBuild = string.Empty			;
	/// <summary>
	/// Land sprite offset from the board's top-left corner.
	/// </summary>
	private Vector2 position_land = new Vector2(146.0f,278.0f);
	private Vector2 position_build = Vector2.zero			;
	private Vector2 play_upgrade_o_pos = new Vector2(410.0f,350.0f);
	public UpgradeLandView() : base(){}
		
	private static UpgradeLandView _UpgradeLandView = null;
	public static UpgradeLandView delegates()
	{
		return _UpgradeLandView;
	}
	public static void create(int eventId, int whos)
	{
		if (delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<UpgradeLandView>();
		}
		delegates().init(eventId, whos);
	}
	public void init(int eventId, int whos)
	{
		_select_ = 0;
		_event_ = eventId;
		// Splits the id into stage and floor: event 12 gives stage 2, floor 2.
		buildevent = eventId / 5;
		floorevent = eventId % 5;
		w = whos;
		builddata = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint);
		// A remainder of 0 stands for floor 5 of the previous stage. For buType 0, event 5 becomes
		// stage 0, floor 5; for buType 1, event 10 becomes stage 1, floor 5. && binds tighter than
		// ||, so each side of the || is one whole case.
		if (((builddata.buType == 0) && (buildevent == 1)) && (floorevent == 0) || ((builddata.buType == 1) && (buildevent > 1)) && (floorevent == 0)) {
			buildevent--;
			floorevent += 5;
			}
		if (buildevent == 0) {
			cost = MAPS_INFO.LandCost(builddata.buLandId, floorevent);
		} else {
			cost = MAPS_INFO.TLandCost(buildevent, floorevent);
		}
		price = Game.numberCommaFormat(cost);
		// A stage above 0 with floor 1 is the selection mode drawn by drawSelectBuild. Its caption
		// starts on choice 0.
		if ((buildevent > 0) && (floorevent == 1)) {
			info = SYSTEM_MSG.msgType(11, _select_, null);
		} else if ((buildevent == 3) && (floorevent > 0)) {
			info = SYSTEM_MSG.msgType(11, 5 + floorevent - 1, null);
		} else {
			info = SYSTEM_MSG.msgType(32, builddata.buLandId, null);
		}
		if (buildevent == 0) {
			imagenameLand = string.Format("map_{0}",(101 + w) + 1);
			imageScale = 1.0f;
			if (floorevent == 0) {
				imagenameBuildAtlas = ViewBase.loadAtlas("map_charicon_Atlas");
				imagenameBuild = string.Format("building_{0}",(221 + w) + 1);
				position_build = BackGroundView.land_build_pos;
			} else {
				imagenameBuildAtlas = ViewBase.loadAtlas("map_home_Atlas");
				imagenameBuild = string.Format("building_{0}",(521 + floorevent) - 1);
				position_build = BackGroundView.land_build_pos;
			}
		} else {
			imagenameLand = string.Format("map_{0}",(161 + w) + 1);
			imageScale = 0.7f;
			if (floorevent == 0) {
				imagenameBuildAtlas = ViewBase.loadAtlas("map_charicon_Atlas");
				imagenameBuild = string.Format("building_{0}",(221 + w) + 1);
				position_build = BackGroundView.land_onsale_pos;
			} else {
				imagenameBuildAtlas = ViewBase.loadAtlas("map_home_Atlas");
				// The sprite number comes from the stored building id and the floor: buBuildingId
				// 2 on floor 3 gives building_488 (481 + 5 + 2).
				imagenameBuild = string.Format("building_{0}",(481 + ((builddata.buBuildingId - 1) * 5)) + floorevent - 1);
				position_build = BackGroundView.land_tall_build_pos;
			}
		}
		// Picks the road atlas for the level and, for some levels, a suffix for the land sprite
		// name. The default case passes the name with @2x itself, because the general suffix is
		// only added after this switch.
		switch (RootViewController.shareDelegate.gamedata.level) {
			case LEVEL_ID._LEVEL_STAR_:
				imagenameLand += "_star";
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_star_Atlas");
				break;
			case LEVEL_ID._LEVEL_PAL_:
				imagenameLand += "_pal";
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_2_Atlas");
				break;
			case LEVEL_ID._LEVEL_SWD_:
				imagenameLand += "_pal";
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_2_Atlas");
				break;
			case LEVEL_ID._LEVEL_WATER_:
				imagenameLand += "_water";
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_3_Atlas");
				break;
			case LEVEL_ID._LEVEL_OAHU_:
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_Atlas");
				break;
			case LEVEL_ID._LEVEL_PARIS_:
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_Atlas");
				break;
			case LEVEL_ID._LEVEL_LONDON_:
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_Atlas");
				break;
			case LEVEL_ID._LEVEL_PAL5_IL_:
				imagenameLand += "_pal";
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_2_Atlas");
				break;
			case LEVEL_ID._LEVEL_TREASURE_:
				imagenameAtlas = ViewBase.loadAtlasOrigin("map_road_Atlas");
				break;
			default:
				imagenameAtlas = ViewBase.loadAtlasNormal("map_road_Atlas", imagenameLand + "@2x");
				break;
		}
		// These final names must match element names in the atlases, because drawUpgradeBuild
		// looks them up with GetIndexByName.
		imagenameLand += "@2x";
		imagenameBuild += "@2x";
		base.enabled = true;
	}
	
	void Awake ()
	{
		image_folder = "landevent";
		_UpgradeLandView = this;
	}
	protected override void OnDestroy()
	{
		_UpgradeLandView = null;
	}
	protected override void OnDisable()
	{
	}
	public override void drawView ()
	{
		Rect boardrect;
		if ((buildevent > 0) && (floorevent == 1)) {
			boardrect = drawSelectBuild();
		} else {
			boardrect = drawUpgradeBuild();
		}
		Vector2 o_pos;
		// In selection mode OK is centred on the board 370 px below its top. Otherwise it sits at
		// a fixed offset from the board's corner.
		if ((buildevent > 0) && (floorevent == 1)) {
			o_pos = play_upgrade_select_o_pos;
			o_pos.x = boardrect.center.x;
			o_pos.y += boardrect.y;
		} else {
			o_pos = play_upgrade_o_pos;
			o_pos.x += boardrect.x + 80.0f;
			o_pos.y += boardrect.y;
		}
		if (Button(o_pos,"ok",TextAnchor.UpperCenter)) {
			pressO();
		}
		if (Button(boardrect.xMax - 15.0f,boardrect.y + 10.0f,"exit",TextAnchor.UpperRight)) {
			pressX();
		}
		return;
	}
	private Rect drawUpgradeBuild ()
	{
		Rect boardrect = drawImage(screenWidth / 2,screenHeight / 2,"upgrade_board",TextAnchor.MiddleCenter);
		exAtlas.Element elem = imagenameAtlas.elements[imagenameAtlas.GetIndexByName(imagenameLand)];
		Vector2 imageSize = new Vector2(elem.trimRect.width,elem.trimRect.height);
		// The atlas sprite is trimmed, so its trim offset is added when drawing and then taken
		// back out of areaLand. That leaves areaLand at the untrimmed origin that the building
		// offset is measured from.
		Rect areaLand = drawRectImage(((boardrect.x + position_land.x) + elem.trimRect.x),((boardrect.y + position_land.y) + elem.trimRect.y),imagenameAtlas.texture,elem.coords,imageSize,0.0f,imageScale,TextAnchor.MiddleCenter);
		areaLand.x -= elem.trimRect.x;
		areaLand.y -= elem.trimRect.y;
		elem = imagenameBuildAtlas.elements[imagenameBuildAtlas.GetIndexByName(imagenameBuild)];
		imageSize = new Vector2((float)elem.trimRect.width,(float)elem.trimRect.height);
		// With a centre anchor, adding half the trimmed size makes position_build a top-left
		// offset. Every offset is scaled by imageScale so the building lines up with the land.
		drawRectImage((((areaLand.x + ((position_build.x + (elem.trimRect.width * 0.5f)) * imageScale)) + (elem.trimRect.x * imageScale))),(((areaLand.y + ((position_build.y + (elem.trimRect.height * 0.5f)) * imageScale)) + (elem.trimRect.y * imageScale))),imagenameBuildAtlas.texture,elem.coords,imageSize,0.0f,imageScale,TextAnchor.MiddleCenter);
		// Title frame: 0 for unowned land, 6 for buType 1, otherwise one past the current floor.
		if (builddata.buOwner == -1) {
			drawFrameImage((boardrect.x + play_upgrade_title_pos.x),(boardrect.y + play_upgrade_title_pos.y),"upgrade_word",0,1,7);
		} else if (builddata.buType == 1) {
			drawFrameImage((boardrect.x + play_upgrade_title_pos.x),(boardrect.y + play_upgrade_title_pos.y),"upgrade_word",6,1,7);
		} else {
			drawFrameImage((boardrect.x + play_upgrade_title_pos.x),(boardrect.y + play_upgrade_title_pos.y),"upgrade_word",builddata.buFloor + 1,1,7);
		}
		Rect r = play_upgrade_pay_rect;
		r.x += boardrect.x;
		r.y += boardrect.y;
		Label(r,price,Color.black,TextAnchor.MiddleLeft);
		r = play_upgrade_word_rect;
		r.x += boardrect.x;
		r.y += boardrect.y;
		Label(r,info,Color.black,TextAnchor.MiddleCenter);
		return boardrect;
	}
	private Rect drawSelectBuild ()
	{
		Rect boardrect = drawImage(screenWidth / 2,screenHeight / 2,"chiose_build_board",TextAnchor.MiddleCenter);
		drawImage(boardrect.center.x,boardrect.y + play_upgrade_select_title_ypos,"chiose_build_word",TextAnchor.UpperCenter);
		int spx = play_upgrade_select_board_xspc;
		// Five building choices laid out 170 px apart, with the selected one drawn in pink under
		// its icon.
		for (int n = 0; n < 5; n++) {
			Rect gridrect = drawImage((boardrect.x + play_upgrade_select_board_pos.x) + (n * spx),boardrect.y + play_upgrade_select_board_pos.y,"chiose_grid_blue");
			if (n == _select_) {
				drawImage((boardrect.x + play_upgrade_select_board_pos.x) + (_select_ * spx),gridrect.y,"chiose_grid_pink");
			}
			drawFrameImage((boardrect.x + play_upgrade_select_board_pos.x) + (n * spx),gridrect.y,"chiose_build",n,5,1);
			if (Button(gridrect)) {
				_select_ = n;
				// Keeps _event_ consistent with init's decoding: choice 2 gives 16, which splits
				// back into stage 3, floor 1.
				_event_ = (5 * (_select_ + 1)) + 1;
				buildevent = _select_ + 1;
				// floorevent is still 1 here, so the cost is for the first floor of the chosen
				// type.
				cost = MAPS_INFO.TLandCost(buildevent, floorevent);
				price = Game.numberCommaFormat(cost);
				info = SYSTEM_MSG.msgType(11, _select_, null);
			}
		}
		Rect r = play_upgrade_select_word_rect;
		r.x += boardrect.x;
		r.y += boardrect.y;
		Label(r,info,Color.black,TextAnchor.MiddleCenter);
		return boardrect;
	}
	
	private void pressO()
	{
		int useid = ViewPlay.delegates.getCurrChar().stickState();
		// Branches are tried in order. Bare land always needs payment. Otherwise NPC work and then
		// the three card effects apply without payment, and only after them does the paid upgrade
		// come.
		if (buildevent == 0) {
			if (ViewPlay.delegates.getCurrChar().money >= cost) {
				playSound("pay");
				ViewPlay.imgBG.buyLand(_event_);
				endUpgradeEvent(true);
				return;
			} else {
				NSLog("you don't have enough money!");
			}
		} else if (ViewPlay.delegates.npcWorking && ((useid == 3) || (useid == 8)) && (builddata.buFloor == 0) && (builddata.buType == 1)) {
			builddata.buBuildingId = buildevent;
			builddata.upgradeLand();
			endUpgradeEvent(true);
		} else if (ViewPlay.delegates.getCurrChar().cardEventId == (int)CARD_ID._CARD_BUILDUP_) {
			builddata.buBuildingId = buildevent;
			endUpgradeEvent(true);
		} else if (ViewPlay.delegates.getCurrChar().cardEventId == (int)CARD_ID._CARD_ANGLE_) {
			builddata.buBuildingId = buildevent;
			builddata.upgradeLand();
			endUpgradeEvent(true);
		} else if (ViewPlay.delegates.getCurrChar().cardEventId == (int)CARD_ID._CARD_CHANGE_BUILD_) {
			builddata.changeBuildType(buildevent);
			endUpgradeEvent(true);
		} else if (ViewPlay.delegates.getCurrChar().money >= cost) {
			playSound("pay");
			ViewPlay.imgBG.buyLand(_event_);
			endUpgradeEvent(true);
			return;
		} else {
			NSLog("you don't have enough money!");
		}
		// Every branch that does not return reaches this line, so free card and NPC upgrades and
		// the too-poor case all play this sound. Paid purchases return after playing pay.
		playSound("Effect 00003");
	}
	private void pressX()
	{
		playSound("Effect 00003");
		endUpgradeEvent(false);
	}
	private void endUpgradeEvent(bool buy)
	{
		// Clears the pending event and starts the closing animation before any follow-up is
		// scheduled.
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		exitViewWithAnimation(Transition.SlideLeft);
		if (buy) {
			MainInfoView.delegates().updateRound();
			// The card in play decides what follows, and any of these cards is thrown away after
			// use.
			switch ((CARD_ID)ViewPlay.delegates.getCurrChar().cardEventId) {
				case CARD_ID._CARD_BUILDUP_:
					ViewPlay.delegates.getCurrChar().throwCardId(ViewPlay.delegates.getCurrChar().cardEventId);
					ViewPlay.delegates.startBuildManEvent();
					break;
				case CARD_ID._CARD_CHANGE_BUILD_:
				case CARD_ID._CARD_ANGLE_:
					ViewPlay.delegates.getCurrChar().throwCardId(ViewPlay.delegates.getCurrChar().cardEventId);
					// The land image refresh comes after 0.175 s, and the follow-up events are
					// timed at or after it.
					ViewPlay.delegates.Invoke("waitForUpdateLandImage",(0.175f));
					if (((builddata.buOwner == ViewPlay.delegates.getCurrChar()._id) && (builddata.buBuildingId == 3))) {
						ViewPlay.delegates.Invoke("startDevelopEvent",(0.35f));
					} else {
						ViewPlay.delegates.Invoke("startThisRound",(0.175f));
					}
					break;
				default:
					ViewPlay.delegates.Invoke("waitForUpdateLandImage",(0.175f));
					// npcWorking is cleared here, so later purchases take the normal path.
					if (ViewPlay.delegates.npcWorking) {
						ViewPlay.delegates.npcWorking = false;
						if (((builddata.buOwner == ViewPlay.delegates.getCurrChar()._id) && (builddata.buBuildingId == 3))) {
							ViewPlay.delegates.Invoke("startDevelopEvent",(0.35f));
						} else {
							Char r = ViewPlay.delegates.getCurrChar();
							int buildid = ViewPlay.delegates.checkMoodEvent("godhelp");
							// The value packs the character id and the mood result as id * 100 +
							// result, so id 2 with result 5 gives 205.
							ViewPlay.delegates.waitForSystemBoard(0.35f,35,((r._id * 100) + buildid),r._id,-1,null);
						}
					} else {
						int game_id = ViewPlay.delegates.getCurrChar().stickState();
						bool useId = false;
						// Decides whether the current possession triggers board 14. Small devil or
						// angel needs NPC work. Small luck needs floors and an upgradable
						// building, and large luck needs either no floor or an upgradable
						// building. Small unluck needs floors, and large unluck always triggers.
						switch (game_id) {
							case (int)POSSESSION_ID.pGOD_DEVIEL_S:
							case (int)POSSESSION_ID.pGOD_ANGLE_S:
								if (ViewPlay.delegates.checkNPCWork()) {
									useId = true;
								}
								break;
							case (int)POSSESSION_ID.pGOD_LUCK_S:
								if (builddata.buFloor > 0 && builddata.isUpGradable()) {
									useId = true;
								}
								break;
							case (int)POSSESSION_ID.pGOD_LUCK_L:
								if (builddata.buFloor == 0 || builddata.isUpGradable()) {
									useId = true;
								}
								break;
							case (int)POSSESSION_ID.pGOD_UNLUCK_S:
								if (builddata.buFloor > 0) {
									useId = true;
								}
								break;
							case (int)POSSESSION_ID.pGOD_UNLUCK_L:
								useId = true;
								break;
							default:
								break;
						}
						
						if (useId) {
							ViewPlay.delegates.waitForSystemBoard(0.35f,14,game_id,-1,-1,null);
						} else if ((builddata.buOwner == ViewPlay.delegates.getCurrChar()._id) && (builddata.buBuildingId == 3)) {
							ViewPlay.delegates.Invoke("startDevelopEvent",(0.35f));
						} else {
							// The sequence returned for this square loses its last entry before it
							// is counted. Floor 5 triggers board 39. Three or more entries trigger
							// board 40, with +1 when the land has floors. Anything else lets the
							// character keep moving.
							ArrayList arrived = ViewPlay.imgBG.caculateSequenceLand(builddata.buPos,true);
							arrived.RemoveAt(arrived.Count - 1);
							if (builddata.buFloor == 5) {
								playSound("Effect 00075");
								ViewPlay.delegates.startSystemBoardEvent(39,(builddata.buOwner * 100),builddata.buOwner,null);
							} else if ((arrived.Count >= 3) && (builddata.buFloor > 0)) {
								ViewPlay.delegates.startSystemBoardEvent(40,((builddata.buOwner * 100) + 1),builddata.buOwner,null);
							} else if (arrived.Count >= 3) {
								ViewPlay.delegates.startSystemBoardEvent(40,(builddata.buOwner * 100),builddata.buOwner,null);
							} else {
								ViewPlay.imgBG.Invoke("goOnMove",(0.35f));
							}
						}
					}
					break;
			}
		} else if (ViewPlay.delegates.getCurrChar().go_state == DO_STATE_ID._DO_WALK_END) {
			if (ViewPlay.delegates.checkNPCWork()) {
				ViewPlay.delegates.waitForSystemBoard(0.35f,14,ViewPlay.delegates.getCurrChar().stickState(),-1,-1,null);
			} else if ((builddata.buOwner == ViewPlay.delegates.getCurrChar()._id) && (builddata.buBuildingId == 3)) {
				ViewPlay.delegates.startDevelopEvent();
			} else {
				ViewPlay.imgBG.goOnMove();
			}
		} else {
			MainInfoView.delegates().openUserMainBar();
		}
	}
}
