/*
 * Holds the state of one board tile (owner, land type, building id, floor, direction, fee,
 * development counters) and keeps its land and building sprites in step with it. Mutators such as
 * upgradeLand, degradeBuild, changeBuildType and switchBuilding change fields, then call
 * initFloorFee to recompute buFee and usually updateLandBuildImage to redraw. Seal, hype and
 * development status are not fields but entries in dictionaries on ViewPlay.imgBG keyed by
 * buPos.ToString(), so isSealed and isHyping query that shared state. saveData and loadData
 * exchange eight values in one fixed order.
 */
using System.Collections;
using System;
using UnityEngine;

public class BuildData
{
	/// <summary>
	/// buOwner -1 means unowned, which zeroes the fee and lets upgradeLand claim the tile. buType 0
	/// prices by buLandId through LandFee/LandCost, and 1 prices by buBuildingId through
	/// TLandFee/TLandCost. buBuildingId falls back to buType whenever the building is removed; ids
	/// 3 and 5 trigger develop and hotel cleanup.
	/// </summary>
	public int buOwner,/*table LandBasicDef's turn_position*/
		buType,			/*table LandBasicDef's level*/
		buBuildingId,		/*table LandBasicDef's td make_type*/
		buFloor,		/*table LandBasicDef's vb build_level_1  td place_type? */
		buDir,			/*table LandBasicDef's ud land_build_dir*/
		buLandId,		/*table LandBasicDef's load_land_id*/
		buFee,			/*table LandBasicDef's dynamic turn_fee*/
		buBsTopFloor,		/*for Bussiness NPC*/
		buDevelopId,
		buDevelopRound;
	public CGPoint buPos;
	public CGSize buSize;
	/// <summary>
	/// imgLand is created by the first updateLandBuildImage(true); the building branch reads
	/// imgLand's position, so it must exist before any call with false.
	/// </summary>
	public exSprite imgLand,imgBuild;

	/// <summary>
	/// Blocks a second countdown in checkDevelopIsFinished until the flag is cleared; develop sets
	/// it so the starting round does not count.
	/// </summary>
	public bool thisRoundChecked;

	/// <summary>
	/// Starts unowned at type 0 and floor 0, so initFloorFee yields fee 0. It still calls isHyping,
	/// so ViewPlay.imgBG must exist at construction.
	/// </summary>
	public BuildData(CGPoint _position, int landId)
	{
		buOwner = -1;
		buType = 0;
		buBuildingId = buType;
		buFloor = 0;
		buPos = _position;
		buDir = 0;

		buLandId = landId;

		buBsTopFloor = 0;
		
		buDevelopId   = -1;
		buDevelopRound = 0;
		
		initFloorFee();
	}

	/// <summary>
	/// Hype doubles the table fee, e.g. an owned base fee of 100 becomes 200. Seal does not change
	/// the amount here.
	/// </summary>
	public void initFloorFee()
	{
		if(buOwner == -1)
			buFee = 0;
		else if(buType == 0)
			buFee =MAPS_INFO.LandFee(buLandId, buFloor);
		else
			buFee = MAPS_INFO.TLandFee(buBuildingId, buFloor);

		if(isHyping()){
			buFee *= 2;
		}
	}

	public void setBuildLandHorizontalProperty()
	{
		buDir = 1;
	}

	public void setTallBuildLandHorizontalProperty()
	{
		buDir = 1;
		buType = 1;
		buBuildingId = buType;
	}

	public void setTallBuildLandVerticalProperty()
	{
		buType = 1;
		buBuildingId = buType;
	}

	public void updateLandBuildImage(bool updateLand)
	{
		if(updateLand){
			// For owner 2 on type 0 the offset is 1+2+101 = 104, giving "map_104". That matches
			// the 102+owner value upgradeLand writes to map layer 0.
			int buImageOffset = 1 + buOwner;

			if(buType == 0)
				buImageOffset += 101;
			else 
				buImageOffset += 161;
	
			string createImgLandName = "map_" + buImageOffset;
			if (RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_STAR_) {
				createImgLandName += "_star";
			}
			else if( RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_PAL_ || 
				RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_SWD_ || 
				RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_PAL5_IL_ ) {
				createImgLandName += "_pal";
			}
			else if( RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_WATER_ ) {
				createImgLandName += "_water";
			}
			
			exAtlas createImgLandNameAtlas  = null;
			if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_STAR_) //星际地图
			{
				createImgLandNameAtlas = ViewBase.loadAtlasOrigin("map_road_star_Atlas");
			}
			else if( RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_PAL_ || 
				RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_SWD_ || 
				RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_PAL5_IL_ ) 
			{
				createImgLandNameAtlas = ViewBase.loadAtlasOrigin("map_road_2_Atlas");
			}
			else if( RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_WATER_ ) 
			{
				createImgLandNameAtlas = ViewBase.loadAtlasOrigin("map_road_3_Atlas");
			}
			else if(RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_OAHU_ || RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_PARIS_ || 
				RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_LONDON_ || RootViewController.shareDelegate.gamedata.level == LEVEL_ID._LEVEL_TREASURE_) 
			{
				createImgLandNameAtlas = ViewBase.loadAtlasOrigin("map_road_Atlas");
			}
			else
			{
			   createImgLandNameAtlas = ViewBase.loadAtlasNormal("map_road_Atlas" , createImgLandName+"@2x");
			}
			
			// Atlas lookups use the "@2x" names, so the suffix is appended once if it is missing.
			if(!createImgLandName.EndsWith("@2x"))
				createImgLandName += "@2x";
			
			// An existing sprite is re-skinned instead of recreated, which keeps its scene
			// position.
			if(imgLand == null)
				imgLand = ViewBase.createTouchExSprite(createImgLandName, "imgLand ("+buPos.ToString()+")", createImgLandNameAtlas, exPlane.Anchor.TopLeft);
			else{
				imgLand.SetSprite(createImgLandNameAtlas,createImgLandNameAtlas.GetIndexByName(createImgLandName),true);
			}
			
			ViewPlay.imgBG.writeMap(0, (int)buPos.x, (int)buPos.y, buImageOffset);
		}
		
		// Covers an empty lot. An unowned tile gets building_221 and owner 0 gets building_222; an
		// unowned tile with buDir 1 uses the "_2" variant.
		if(buOwner == -1 || buFloor == 0) {

			Vector2 buildPos = new Vector2(imgLand.transform.localPosition.x, imgLand.transform.localPosition.y);
			string createLandBuildName = "building_" + (221 + buOwner + 1);
				
			if(buType == 0) {
				buildPos.x += BackGroundView.land_build_pos.x;
				buildPos.y -= BackGroundView.land_build_pos.y;
			} else {
				buildPos.x += BackGroundView.land_onsale_pos.x;
				buildPos.y -= BackGroundView.land_onsale_pos.y;
			}
				
			exAtlas createLandBuildNameAtlas = ViewBase.loadAtlas("map_charicon_Atlas");
			if(buDir == 1 && buOwner == -1)
			{
				createLandBuildName += "_2";						
			}		
				
			if(!createLandBuildName.EndsWith("@2x"))
				createLandBuildName += "@2x";		

			if(imgBuild == null){
				imgBuild = ViewBase.createExSprite(createLandBuildName, "imgBuild ("+buPos.ToString()+")", createLandBuildNameAtlas, exPlane.Anchor.TopLeft);
			}else{
				imgBuild.transform.localScale = Vector3.one;
				imgBuild.SetSprite(createLandBuildNameAtlas,createLandBuildNameAtlas.GetIndexByName(createLandBuildName),true);
				// Only a reused sprite is moved here; a newly created one is not repositioned in
				// this method.
				ViewPlay.imgBG.imgBG.setChildrenPosition(imgBuild, new Vector3(buildPos.x , buildPos.y , imgBuild.transform.localPosition.z) );
			}
		}
		else {

			Vector2 buildPos = new Vector2(imgLand.transform.localPosition.x, imgLand.transform.localPosition.y);

			string  createLandBuildName = "building_";
			if(buType == 0) {
				buildPos.x += BackGroundView.land_build_pos.x;
				buildPos.y -= BackGroundView.land_build_pos.y;
				// Floor 3 on type 0 gives building_523. On type 1 with building id 2 and floor 3
				// it gives 481+5+2 = building_488.
				createLandBuildName += 521 + (buFloor - 1);
			} else {
				buildPos.x += BackGroundView.land_tall_build_pos.x;
				buildPos.y -= BackGroundView.land_tall_build_pos.y;
				createLandBuildName += 481 + (buBuildingId - 1) * 5 + (buFloor - 1); 
			}
			
			exAtlas landBuildAtlas =  ViewBase.loadAtlas("map_home_Atlas");
			Vector3 imgBuildScale = Vector3.one;
			// With buDir 1 the atlas "_2" variant is used if it exists; otherwise the sprite is
			// mirrored with scale.x = -1.
			if(buDir == 1) {
				if(landBuildAtlas.GetIndexByName(createLandBuildName + "_2@2x") != -1)
					createLandBuildName += "_2@2x";
				else
					imgBuildScale.x = -1;
			}	
			
			if(!createLandBuildName.EndsWith("@2x"))
					createLandBuildName += "@2x";	

			if(imgBuild == null){
				imgBuild = ViewBase.createExSprite(createLandBuildName, "imgBuild ("+buPos.ToString()+")", landBuildAtlas, exPlane.Anchor.TopLeft);
				imgBuild.transform.localScale = imgBuildScale;
			}else{
				imgBuild.transform.localScale = imgBuildScale;
				imgBuild.SetSprite(landBuildAtlas,landBuildAtlas.GetIndexByName(createLandBuildName),true);
				if(imgBuild.transform.localScale.x == -1){
					// With a top-left anchor, mirroring flips the image left of its anchor.
					// Shifting right by the original width puts it back over the tile.
					buildPos.x +=imgBuild.atlas.elements[imgBuild.index].originalWidth;
				}
				ViewPlay.imgBG.imgBG.setChildrenPosition(imgBuild, ViewBase._v3(buildPos.x ,buildPos.y , imgBuild.transform.localPosition.z));
			}
		}
	}

	public void finishDevelop()
	{
		// Awards the card for buDevelopId to the owner, then clears the development state.
		ViewPlay.delegates.getIdChar(buOwner).buyCard(Constants._DEVELOP_CARD_[buDevelopId]);
		endDevelop();
	}

	/// <summary>
	/// Returns true at most once per flag reset. Only building id 3 counts down, e.g. a count of 1
	/// reaches 0 and reports finished.
	/// </summary>
	public bool checkDevelopIsFinished()
	{
		if(thisRoundChecked)
			return false;
		thisRoundChecked = true;
		
		if(buBuildingId == 3)
		{
			buDevelopRound --;
			if(buDevelopRound <= 0)
				return true;
		}
		return false;
	}

	public void develop(int developid)
	{
		thisRoundChecked = true;
		buDevelopId = developid;
		buDevelopRound = Constants._CARD_DEVELOP_DAYS_[developid];
		// The dictionary value holds the starting count as a string, not a live counter.
		ViewPlay.imgBG.DevelopingBuilding.Add(buPos.ToString(), string.Empty +buDevelopRound);
	}

	public void seal()
	{
		// The old entry is removed first so the new expiry replaces it. At round 10 the seal ends
		// at round 15.
		endSeal();
	
		ViewPlay.imgBG.SealedBuilding.Add(buPos.ToString(),RootViewController.shareDelegate.gamedata.roundCount+5);
		
		initFloorFee();
	}
	public void hyping()
	{
		endHyping();
		
		// An unowned tile keeps only the removal and the fee refresh above.
		if(buOwner == -1)//因为本方法原来是作为兴建时调用
		return;
		
		ViewPlay.imgBG.HypingBuilding.Add(buPos.ToString(),string.Empty+ (RootViewController.shareDelegate.gamedata.roundCount+5));
		
		initFloorFee();
	}


	public void endSeal()
	{
		ViewPlay.imgBG.SealedBuilding.Remove(buPos.ToString());
		initFloorFee();
	}
	public void endHyping()
	{
		ViewPlay.imgBG.HypingBuilding.Remove(buPos.ToString());
		initFloorFee();
	}

	public void endDevelop()
	{
		buDevelopId = -1;
		buDevelopRound = -1;
		ViewPlay.imgBG.DevelopingBuilding.Remove(buPos.ToString());
	}

	/// <summary>
	/// Releases every player in the turn list who is in a hotel and whose current position resolves
	/// to this tile. Each one is made visible again.
	/// </summary>
	public void checkReleaseHotel()
	{
		foreach(int cid in RootViewController.shareDelegate.gamedata.playTurnIds) {
			Char c = ViewPlay.delegates.getIdChar(cid);
			if(c.inHotelDays() > 0) {
				BuildData tmp = ViewPlay.imgBG.getBuildData(c.currPos);
				if(tmp == this) {
					c.zeroStateCount(21);
					c.imgChar.gameObject.active = true;
				}
			}
		}
	}

	public void checkReleaseFeedback()
	{
	}

	public void landLost()
	{
		buOwner = -1;
		destroyBuild();
	}

	/// <summary>
	/// Releases occupants and development while buBuildingId still holds the old id, then resets
	/// floor and id. The land image is redrawn only when the tile became unowned, for example
	/// through landLost.
	/// </summary>
	public void destroyBuild()
	{
		checkReleaseFeedback();

		if(buBuildingId == 5)
		{
			checkReleaseHotel();
		}
		if(buBuildingId == 3)
			endDevelop();
		
		buFloor = 0;
		buBuildingId = buType;
		initFloorFee();
		updateLandBuildImage(buOwner == -1);
	}

	/// <summary>
	/// The building-specific cleanup runs only when the last floor is removed; id resets to buType
	/// at that point.
	/// </summary>
	public void degradeBuild()
	{
		if(buFloor == 0)
			return;
		
		buFloor--;
		if(buFloor == 0) {
			checkReleaseFeedback();
			if(buBuildingId == 5)
				checkReleaseHotel();
			if(buBuildingId == 3)
				endDevelop();
			buBuildingId = buType;
		}
		initFloorFee();
		updateLandBuildImage(false);
	}

	/// <summary>
	/// Removes one floor if any exist; otherwise the tile's ownership is lost.
	/// </summary>
	public void degradeLand()
	{
		if(buFloor > 0) {
			degradeBuild();
		} else {
			landLost();
		}
	}

	public void upgradeLand()
	{
		upgradeLand(buOwner);
	}

	/// <summary>
	/// On an unowned tile, `who` becomes the owner and the map cell is rewritten without raising a
	/// floor. On an owned tile, `who` is ignored and one floor is added when the next floor has a
	/// positive TLandCost.
	/// </summary>
	public void upgradeLand(int who)
	{
		if(buOwner == -1) {
			if(who == -1)
				return;
			
			buOwner = who;
			
			//写入新的地块信息		
			if(buType == 0)
				ViewPlay.imgBG.writeMap(0, (int)buPos.x, (int)buPos.y, 102 + buOwner);
			else
				ViewPlay.imgBG.writeMap(0, (int)buPos.x, (int)buPos.y, 162 + buOwner);
		}
		else
		{
			if(isUpGradable())
				buFloor ++;
			else	
				Debug.Log("floor explode!! over 5 floors");
		}
		
		initFloorFee();		
	}

	public void changeOwner(int who)
	{
		if(who == -1)
			return;
		if(buOwner != who)
		{
			buOwner = who;
			initFloorFee();
			updateLandBuildImage(true);		
		}
	}

	/// <summary>
	/// buBsTopFloor keeps the highest floor reached. Then the floor drops to the highest level the
	/// new id prices above 0, e.g. floor 4 falls to 2 if only floors 1-2 cost anything. If no level
	/// qualifies, the floor is left unchanged.
	/// </summary>
	public void changeBuildType(int newBuildType)
	{
		if(buBuildingId == 3)
			endDevelop();
		buBuildingId = newBuildType;
		buBsTopFloor = Mathf.Max(buBsTopFloor, buFloor);
		
		for(int i = buFloor; i > 0; i--)
		{
			if(MAPS_INFO.TLandCost(buBuildingId, i) > 0)
			{
				buFloor = i;
				break;
			}
		}
		initFloorFee();
	}

	/// <summary>
	/// Swaps building id and floor between two tiles of the same type; owners stay put.
	/// </summary>
	public void switchBuilding(BuildData builddata)
	{
		if(buType != builddata.buType)
			return;

		RootViewController.shareDelegate.playSound("destiny");
		int tmp = buBuildingId;
		int tmpi = buFloor;
		buBuildingId = builddata.buBuildingId;
		buFloor = builddata.buFloor;
		builddata.buBuildingId = tmp;
		builddata.buFloor = tmpi;

		initFloorFee();
		builddata.initFloorFee();
		updateLandBuildImage(false);
		builddata.updateLandBuildImage(false);
	}

	/// <summary>
	/// Swaps only owners and redraws both land images.
	/// </summary>
	public void switchLand(BuildData builddata)
	{
		if(buType != builddata.buType)
			return;
		RootViewController.shareDelegate.playSound("destiny");
		int tmp = buOwner;
		buOwner = builddata.buOwner;
		builddata.buOwner = tmp;

		updateLandBuildImage(true);
		builddata.updateLandBuildImage(true);
	}

	//这里计算当前土地上建筑物的总价值，用于RandomEvents的空难事件计算
	public int getTotalWorth()
	{
		int worth = 0;
		// Sums floors 0 through buFloor, so floor 2 adds three costs, including the land itself.
		for(int i = 0; i < buFloor + 1; i ++)
		{
			worth += getBuyPay(buBuildingId, i);
		}
		return worth;
	}

	public int getLandFee()
	{
		// Scales the stored fee by the global price index, e.g. 200 × 3 = 600.
		return buFee * RootViewController.shareDelegate.gamedata.govPriceIndex;
	}
	//这里计算建筑物的使用费
	public int getBuyPay(int buildingid, int floor)
	{
		switch(buType) {
			case 0:
				return MAPS_INFO.LandCost(buLandId, floor);
			case 1:
				return MAPS_INFO.TLandCost(buildingid, floor);
			default:
				// Any other buType is given a price too large to pay.
				return 10000000;
		}
	}
	//这里计算建造、升级建筑物所需要支付的PAY 数值
	public int getUpgradePay()
	{
		// Unowned means buying at the current level; owned means paying for the next floor.
		if(buOwner == -1)
			return getBuyPay(buBuildingId, buFloor);
		else
			return getBuyPay(buBuildingId, buFloor + 1);
	}

	public bool isSealed()
	{
		if( ViewPlay.imgBG.SealedBuilding.ContainsKey( buPos.ToString() ))
			return true;

		return false;
	}
	public bool isHyping() {
		if( ViewPlay.imgBG.HypingBuilding.ContainsKey( buPos.ToString() ))
			return true;

		return false;
	}
		
	public bool isUpGradable()
	{
		switch(buType) {
			case 0:
			case 1:
				if(MAPS_INFO.TLandCost(buBuildingId, buFloor + 1) > 0)
					return true;
				return false;
			default:
				return false;
		}
	}

	/// <summary>
	/// Reads values in saveData's order. Position, buType, buDir and buLandId are not stored and
	/// must already be set. Parsing via string accepts both boxed numbers and strings.
	/// </summary>
	public void loadData(ArrayList mydata)
	{
		IEnumerator mye = mydata.GetEnumerator();
		mye.MoveNext();
		buOwner = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		buBuildingId = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		buFloor = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		buFee = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		buBsTopFloor = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		buDevelopId = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		buDevelopRound = int.Parse(string.Empty + mye.Current);
		mye.MoveNext();
		thisRoundChecked = bool.Parse(string.Empty+ mye.Current);

		mye.MoveNext();
		
		SYSTEM_MSG.mylog("loadData :" + this.stringValue());
	}

	public ArrayList saveData()
	{
		ArrayList mydata = new ArrayList();
		mydata.Add(buOwner);
		mydata.Add(buBuildingId);
		mydata.Add(buFloor);
		mydata.Add(buFee);
		mydata.Add(buBsTopFloor);
		mydata.Add(buDevelopId);
		mydata.Add(buDevelopRound);
		mydata.Add(thisRoundChecked);
		return mydata;
	}

	public string stringValue()
	{
		return string.Format("builddata: ({0}) type:{1} buildid:{2} floor:{3} fee:{4} owner:{5}", buPos.ToString(), buType, buBuildingId, buFloor, buFee, buOwner);
	}
}
