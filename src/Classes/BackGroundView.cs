using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BackGroundView : ViewBase {
		/// <summary>
		/// Bytes per value in the map asset: readMapData adds this many header bytes together for
		/// each dimension, and reads each cell as this many bytes little-endian.
		/// </summary>
		public const int _MAP_BYTE_NUMS_ = 2;
		/// <summary>
		/// In loadMapImage, non-zero ids below this bound (and below 801) are drawn from the road
		/// atlases; ids from this bound up to 320 are drawn as building sprites.
		/// </summary>
		public const int _MAX_MAP_0 = 220;
		public const int _MAX_FLOOR_ = 5;
		public const int _MAX_T_FLOOR_ = 5;
		public const int _MAX_BUILDING_TYPE_ = 6;
		public const int _MAX_STATE_COUNT_ = 27;
		public const float npc_pos = 0f;
		/// <summary>
		/// Depth step: mapDepth multiplies it by 100000 to separate layers by 100 and by the
		/// priority for fine ordering, and moveImageView adds multiples of it to stack sprites that
		/// share a tile.
		/// </summary>
		public const float depth_delta = 0.001f;
	
		/// <summary>
		/// Pixel offsets added to a sprite's tile position in loadMapImage, by what is drawn:
		/// landmarks (ids 441 and up), views (321 to 440), lots whose building has no floors,
		/// plain-land lots and bank or card-store buildings, lots with floors, and the remaining
		/// building sprites.
		/// </summary>
		public static Vector2 land_mark_pos = new Vector2(-120, -430);
		public static Vector2 land_view_pos = new Vector2(0, -144);
		public static Vector2 land_onsale_pos = new Vector2(120, -80);
		public static Vector2 land_build_pos = new Vector2(24, -130);
		public static Vector2 land_tall_build_pos = new Vector2(50, -130);
		public static Vector2 land_maphouse_pos = new Vector2(-30, -190);
		/// <summary>
		/// Selection marker created hidden by loadMapImage; pressLand and pressRoad move it onto
		/// the tapped tile and show it.
		/// </summary>
		public exSprite imgSelect=null;
		/// <summary>
		/// Scroll view holding every map sprite; Update does nothing while it is null, and
		/// loadMapImage creates it on first use.
		/// </summary>
		public myUIScrollView imgBG=null;
		/// <summary>
		/// Lets Update drag the map with mouse button 0; off by default.
		/// </summary>
		public bool scrollEnabled = false;
		/// <summary>
		/// Per-lot tables keyed by position strings. saveData writes each one as a JSON string,
		/// loadData reads either that JSON or an older list-of-rows form, and initGameState empties
		/// them.
		/// </summary>
		public Hashtable SealedBuilding = new Hashtable();
		public Hashtable FeedbackRound = new Hashtable();
		public Hashtable DevelopingBuilding = new Hashtable();
		public Hashtable HypingBuilding = new Hashtable();
		/// <summary>
		/// One ArrayList of ints per layer, NumL in all, each Num0*Num1 long in row-major order;
		/// read through map() and changed through writeMap.
		/// </summary>
		public ArrayList mapData = new ArrayList();
		/// <summary>
		/// BuildData for each lot in the row-major order loadBuildData found them; saveData and
		/// loadData pair saved entries with lots by this order.
		/// </summary>
		public ArrayList unBuildData = new ArrayList();
		public ArrayList npcData = new ArrayList();
		public bool enableLoad = false;
		public bool enableSectionMap = true;
		/// <summary>
		/// Map width, height and layer count, set by readMapData.
		/// </summary>
		public int Num0,Num1,NumL;
		/// <summary>
		/// Next row and column of the tiled background to place, with 30 columns per row.
		/// </summary>
		public int mapSectionX = 0,mapSectionY = 0;
		/// <summary>
		/// Tile the current walk step targets; checkWalkDirection and moveScreenToPoint set it, and
		/// checkForMapEvent reads it to decide events.
		/// </summary>
		public CGPoint currentPos = new CGPoint();
		/// <summary>
		/// Tile picked by a tap or by landing (a lot's anchor when the tile belongs to a lot); read
		/// by buyLand and checkSelectLandIsEmpty.
		/// </summary>
		public CGPoint selectPoint = new CGPoint();
		/// <summary>
		/// Projection step: one tile along x moves a sprite (92, 46) on screen and one tile along y
		/// moves it (-92, 46), before the bounds shift.
		/// </summary>
		public CGSize mapsize = new CGSize(92,46);
		/// <summary>
		/// Pixel bounds of the non-empty layer-0 tiles plus margins, computed by loadMapImage;
		/// sprite positions subtract mapMinLand so the content starts near zero.
		/// </summary>
		public Vector2 mapMaxLand = Vector2.zero;
		public Vector2 mapMinLand = Vector2.zero;
		/// <summary>
		/// Character sprite height used by moveImageView, which lifts character sprites by a tenth
		/// of it (21 pixels).
		/// </summary>
		private int originCharHeight = 210;//this is char's height
	
		/// <summary>
		/// Registers this view on ViewPlay and disables the component, so Unity does not call
		/// Update until something enables it again.
		/// </summary>
		void Awake(){
			ViewPlay.imgBG = this;
			this.enabled = false;
		}
		
		protected override void Start ()
		{
			base.Start();
			
		}
		/// <summary>
		/// Returns early unless the game is in PLAY, ViewPlay is ready to play and imgBG exists;
		/// then it handles dragging and camera follow.
		/// </summary>
		protected override void Update ()
		{
			if(RootViewController.shareDelegate.nowState != STATE_ID.PLAY) return;
			if(!ViewPlay.delegates.isReadyToPlay) return;
		
			if(imgBG==null){
				return;
			}
			
			base.Update();
			
			//scroll map
			if(MainInfoView.delegates().isFocused && userInteractionEnabled)
				if(scrollEnabled){
					if (Input.GetMouseButtonDown(0)){
					}else if (Input.GetMouseButtonUp(0)){
						// On release, the offset is clamped back into the content: 0 up to the
						// content width minus three orthographic sizes across, and the height
						// minus 1.5 sizes down.
						imgBG.contentOffset.x = Mathf.Clamp(imgBG.contentOffset.x, 0 ,                                  imgBG.contentSize.width - camera.orthographicSize*3.0f);
						imgBG.contentOffset.y = Mathf.Clamp(imgBG.contentOffset.y, 0 ,                                  imgBG.contentSize.height - camera.orthographicSize*1.5f);
					}else if (Input.GetMouseButton(0)){
						// While held, the mouse delta is scaled by
						// 40*orthographicSize/Screen.height; moves of 1 unit or less on both axes
						// are ignored, and this looser clamp allows overscroll that the release
						// clamp above pulls back.
						float dx = Input.GetAxis("Mouse X") * 40 * camera.orthographicSize / Screen.height;
						float dy = Input.GetAxis("Mouse Y") * 40 * camera.orthographicSize / Screen.height;
						if(Mathf.Abs(dx) > 1 || Mathf.Abs(dy) > 1){
							imgBG.contentOffset.x = Mathf.Clamp(imgBG.contentOffset.x - dx, -camera.orthographicSize, imgBG.contentSize.width - camera.orthographicSize*2.0f);
							imgBG.contentOffset.y = Mathf.Clamp(imgBG.contentOffset.y + dy, -camera.orthographicSize/2.0f, imgBG.contentSize.height - camera.orthographicSize*1.0f);
						}
					}
				}
			//move screen to step char
			if(ViewPlay.delegates.getCurrChar()==null)
				return;
			
			// While the current character walks or rolls, the camera target snaps to its sprite,
			// with y negated because the scroll offset counts y downward, and shifted by a tenth
			// of the sprite height.
			if(ViewPlay.delegates.getCurrChar().go_state==DO_STATE_ID._DO_WALK || 
				ViewPlay.delegates.getCurrChar().go_state==DO_STATE_ID._DO_DICE)
			{
				
				imgBG.targetOffset.x = ViewPlay.delegates.getCurrChar().imgChar.transform.position.x;
				imgBG.targetOffset.y = -ViewPlay.delegates.getCurrChar().imgChar.transform.position.y;
				imgBG.targetOffset.y += ViewPlay.delegates.getCurrChar().imgChar.height*0.1f;
				imgBG.contentOffset = imgBG.targetOffset;
			}else if(Cleaner.delegates()!=null){
				imgBG.targetOffset.x = Cleaner.delegates().sprite.transform.position.x;
				imgBG.targetOffset.y = -Cleaner.delegates().sprite.transform.position.y;
				imgBG.contentOffset = imgBG.targetOffset;
			}else{
				// With nothing to follow, the target eases 18% of the remaining gap toward
				// contentOffset each frame: from 0 toward 100 it goes to 18, then 32.76.
				imgBG.targetOffset += (imgBG.contentOffset-imgBG.targetOffset)*0.18f;
			}
			
			// The camera is placed at the target, with y flipped back to world space.
			Vector3 v = camera.transform.position;
			v.x = imgBG.targetOffset.x;
			v.y = -imgBG.targetOffset.y;
			camera.transform.position = v;
		}
	
	
	/// <summary>
	/// Dispatches a tap by the GameObject name prefix; road sprites are named "imgRoad (x,y)" in
	/// loadMapImage and the handlers parse the coordinates back out of the name. Taps are ignored
	/// unless MainInfoView is focused and interaction is enabled.
	/// </summary>
	protected override  void touchUp (GameObject obj)
	{
		if(MainInfoView.delegates().isFocused && userInteractionEnabled){
			
			if(obj.name.StartsWith("imgRoad")){
				pressRoad(obj);
			}else if(obj.name.StartsWith("imgLand")){
				pressLand(obj);
			}else if(obj.name.StartsWith("imgChar")){
				pressChar(obj);
			}
		}
	}
		
		protected override void touchDown (GameObject obj)
		{

		}

        /// <summary>
        /// Returns false if a living character on the street stands at selectPoint or layer 2 holds
        /// a non-zero id there; characters off the street at that tile do not block it.
        /// </summary>
        public bool checkSelectLandIsEmpty()
        {
                foreach (int t in RootViewController.shareDelegate.gamedata.playTurnIds)
                {
                    Char c = ViewPlay.delegates.getIdChar(t);
                    if (c.char_state == CHAR_STATE_ID.DIED)
                        continue;
                    if (CGPoint.CGPointEqualToPoint(c.currPos, selectPoint))
                    {
                        //illegal..in hosipital, prison
                        if (!c.OnStreet())
                            continue;
                        else
                            return false;
                    }
                }
                if (map(2, (int)selectPoint.x, (int)selectPoint.y) > 0)
                    return false;
            return true;
        }
		/// <summary>
		/// Starts the dice animation on every character whose sprite is the tapped one.
		/// </summary>
		private void pressChar(GameObject sender){
			SYSTEM_MSG.mylog("pressChar");
			exSprite imgBtn = getSprite(sender);
			
			foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
				Char c = ViewPlay.delegates.getIdChar(t);
				if(c.imgChar == imgBtn){
					c.startDiceAnimation();
				}
			}
		}
		/// <summary>
		/// Handles a tap on a lot sprite. The text between the first '(' and ')' of the name is
		/// split on commas, so a name ending in "(3,5)" gives tile (3,5). During a land-selection
		/// event the current card decides enableO; otherwise the lot's info panel opens.
		/// </summary>
		private void pressLand(GameObject sender){
			ViewPlay.delegates.endLandInfo();
			exSprite img = getSprite(sender);
			
			string pos = sender.name.Substring(sender.name.IndexOf("(")+1, sender.name.IndexOf(")")-sender.name.IndexOf("(")-1);
			String[] position = pos.Split(new string[]{","},StringSplitOptions.None);
			// Card-driven selection: each card sets MainInfoView.enableO from the lot's owner,
			// type, floor and upgradability, with owner -1 meaning unowned; an unlisted card
			// returns before the marker moves.
			if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_SELECT_LAND_){
				BuildData b = getBuildData(int.Parse(position[0]),int.Parse(position[1]));
				if(b == null){
					return;
				}
				switch((CARD_ID)ViewPlay.delegates.getCurrChar().cardEventId){
					case CARD_ID._CARD_NON_:
					    // With no card, an unowned lot is enabled when upgradable, and an owned
					    // one only for its owner and only when upgradable.
					    if(b.buOwner == -1)
                            MainInfoView.delegates ().enableO = b.isUpGradable();
                        else
                            MainInfoView.delegates().enableO = (b.buOwner == ViewPlay.delegates.getCurrChar()._id) && b.isUpGradable();
						break;
					case CARD_ID._CARD_SALE_:
						MainInfoView.delegates().enableO = (b.buOwner != -1 && b.buType==0);
						break;
					case CARD_ID._CARD_T_SALE_:
						MainInfoView.delegates().enableO = (!(b.buOwner == -1));
						break;
					case CARD_ID._CARD_NUCLEAR_:
						MainInfoView.delegates().enableO = true;
						break;
					case CARD_ID._CARD_DEVIEL:
					case CARD_ID._CARD_MONSTER_:
					case CARD_ID._CARD_DESTROY_BUILD_:
						MainInfoView.delegates().enableO = (b.buFloor > 0);
						break;
					case CARD_ID._CARD_HYPING_:
						MainInfoView.delegates().enableO = (!(b.buOwner == -1));
						break;
					case CARD_ID._CARD_ANGLE_:
						MainInfoView.delegates().enableO = (b.buOwner != -1 && b.isUpGradable());
					break;
					case CARD_ID._CARD_BUILDUP_:
						MainInfoView.delegates().enableO = (b.buOwner == ViewPlay.delegates.getCurrChar()._id && b.isUpGradable());
					break;
					// Switch cards need another player's lot whose buType matches the lot at the
					// current character's position.
					case CARD_ID._CARD_SWITCH_LAND_:
					case CARD_ID._CARD_SWITCH_BUILD_:
						//same building type
						MainInfoView.delegates().enableO = (b.buOwner != -1 && !(b.buOwner == ViewPlay.delegates.getCurrChar()._id));
						if(MainInfoView.delegates().enableO)
							MainInfoView.delegates().enableO = (b.buType == getBuildData(ViewPlay.delegates.getCurrChar().currPos).buType);
						break;
					case CARD_ID._CARD_SEAL_ROAD_:
						//select other player's land
						MainInfoView.delegates().enableO = (b.buOwner != -1 && !(b.buOwner == ViewPlay.delegates.getCurrChar()._id));
						break;
					default:
						return;
				}
				{
						// The marker is drawn at full scale on sprites wider than 184 pixels (two
						// mapsize widths) and at half scale otherwise; selectPoint takes the lot's
						// anchor, not the tapped tile.
						imgSelect.transform.localScale = new Vector3((img.width > mapsize.width*2) ? 1.0f : 0.5f , (img.width > mapsize.width*2) ? 1.0f : 0.5f , 1);
						imgBG.setChildrenPosition(imgSelect, new Vector3(sender.transform.localPosition.x, sender.transform.localPosition.y, mapDepth(1, 0, 0, 0)));
						imgSelect.gameObject.active= true;
						selectPoint.x = b.buPos.x;
						selectPoint.y = b.buPos.y;
				}
			}else if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_NORMAL_){
				BuildData b = getBuildData(int.Parse(position[0]),int.Parse(position[1]));
				if(b == null){
					return;
				}
				// Outside a card event the same marker placement runs and the lot's info panel
				// opens.
				imgSelect.transform.localScale = new Vector3((img.width > mapsize.width*2) ? 1.0f : 0.5f , (img.width > mapsize.width*2) ? 1.0f : 0.5f , 1);
				imgBG.setChildrenPosition(imgSelect, new Vector3(sender.transform.localPosition.x, sender.transform.localPosition.y, mapDepth(1, 0, 0, 0)));
				imgSelect.gameObject.active= true;
				selectPoint.x = b.buPos.x;
				selectPoint.y = b.buPos.y;
				ViewPlay.delegates.startLandInfo(b);
			}
		}
		/// <summary>
		/// Handles a tap on a road tile, parsing its coordinates from the name as pressLand does.
		/// </summary>
		private void pressRoad(GameObject sender){
			ViewPlay.delegates.endLandInfo();
			string pos = sender.name.Substring(sender.name.IndexOf("(")+1, sender.name.IndexOf(")")-sender.name.IndexOf("(")-1);
			String[] position = pos.Split(new string[]{","},StringSplitOptions.None);
			if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_SELECT_LAND_){
				int x = int.Parse(position[0]);
				int y = int.Parse(position[1]);
				switch((CARD_ID)ViewPlay.delegates.getCurrChar().cardEventId){
					case CARD_ID._CARD_BARRIER_:
					case CARD_ID._CARD_BOMB_:
					case CARD_ID._CARD_SUPERMAN_:
					case CARD_ID._CARD_LISHIAUYAU_:
					case CARD_ID._CARD_LANDMINE_:
						// The listed road cards only accept layer-0 ids below 101, the range
						// searchEmptyRoad also treats as road; the marker is always half scale
						// here.
						if(map(0,x,y)<101){
		
							imgSelect.transform.localScale = new Vector3(0.5f , 0.5f , 1);
							imgBG.setChildrenPosition(imgSelect, new Vector3(sender.transform.localPosition.x, sender.transform.localPosition.y, mapDepth(1, 0, 0, 0)));
							imgSelect.gameObject.active= true;
							selectPoint = CGPoint.CGPointMake(x,y);
                            
							// For card ids 24, 25 and 43, enableO also needs the tile to be empty,
							// and the placement preview imgPutNpc, when present, is moved onto the
							// tile and shown only if it is.
							if(ViewPlay.delegates.getCurrChar().cardEventId == 24 ||
								ViewPlay.delegates.getCurrChar().cardEventId == 25 ||
                                ViewPlay.delegates.getCurrChar().cardEventId == 43)
							{
                                MainInfoView.delegates().enableO = checkSelectLandIsEmpty();
								if(ViewPlay.delegates.imgPutNpc!=null){
									exSprite img = getSprite(sender);
									ViewPlay.delegates.imgPutNpc.gameObject.active = MainInfoView.delegates().enableO;
									Vector3 pos2 = v3(img.transform.localPosition.x, img.transform.localPosition.y, 0);
									imgBG.setChildrenPosition(ViewPlay.delegates.imgPutNpc, pos2);
								}
							}
						}
					break;
				}
			}else if(ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_NORMAL_){
				int x = int.Parse(position[0]);
				int y = int.Parse(position[1]);
                // Outside card events a tap shows info: a layer-2 id of 801 or more takes
                // precedence, otherwise a layer-1 id of 41 or more; the info call receives
                // "x,y,id".
                int road = map(1, x, y);
                int npc = map(2, x, y);
                if (npc >= 801)
                {
                    ViewPlay.delegates.startRoadItemInfo(""+x+","+y+","+npc);
                }
                else if (road >= 41)
                    ViewPlay.delegates.startRoadItemInfo("" + x + "," + y + "," + road);
			}
		}
		/// <summary>
		/// Restores a saved game into an already-built map. Slot 0 holds one entry per lot in
		/// unBuildData order, slot 1 the NPCs, slots 2 and 3 FeedbackRound and HypingBuilding, and
		/// optional slots 4 and 5 DevelopingBuilding and SealedBuilding. readMapData must have run
		/// first so that unBuildData holds the lots.
		/// </summary>
		public void loadData(ArrayList mydata){
			System.Collections.IEnumerator enumerator = ((ArrayList)mydata[0]).GetEnumerator();
			// MoveNext before the loop puts the enumerator on the first entry; each lot consumes
			// Current and then advances, pairing entries with lots by position.
			enumerator.MoveNext();
			foreach(BuildData b in unBuildData){
				b.loadData((ArrayList)enumerator.Current);
				enumerator.MoveNext();
			}
			
			npcData.Clear();
			// NPCs are rebuilt from scratch with an id of -1 and filled in by their own loadData.
			foreach(ArrayList a in (ArrayList)mydata[1]){
				NPC np = NPC.newNPC(-1);
				np.loadData(a);
				npcData.Add(np);
			}
			
            Debug.Log("loadData ===== mydata[2].GetType:"+mydata[2].GetType());
			// An ArrayList here is the older row form; the JSON string that saveData writes
			// replaces the table outright. Hashtable.Add throws on a repeated key, so the tables
			// must start empty, as initGameState leaves them.
			if(mydata[2].GetType() == typeof(ArrayList)){
				foreach(ArrayList a in (ArrayList)mydata[2]){
					string pos = "" + a[0];
					string r = "" + a[1];
					FeedbackRound.Add(pos, r);
				}
			}else{
				FeedbackRound = (Hashtable)MiniJSON.jsonDecode((string)mydata[2]);
			}
			
            Debug.Log("loadData ===== mydata[3].GetType:" + mydata[3].GetType());
			if(mydata[3].GetType() == typeof(ArrayList)){
				foreach(ArrayList a in (ArrayList)mydata[3]){
					// Older HypingBuilding rows are [value, x, y] and become key "x,y" with the
					// value stored as a string.
					string p = ""+a[1]+","+a[2];
					string r = "" + a[0];
					HypingBuilding.Add(p, r);
				}
			}else{
				HypingBuilding = (Hashtable)MiniJSON.jsonDecode((string)mydata[3]);
			}
			if(mydata.Count>4){
                Debug.Log("loadData ===== mydata[4].GetType:" + mydata[4].GetType());
				// The older form lists lot positions; each one records its current buDevelopRound
				// and, unless it is a company, has its development ended at once.
				if(mydata[4].GetType() == typeof(ArrayList)){
					foreach(string p in (ArrayList)mydata[4]){
						BuildData b = getBuildData(new CGPoint(p));
						int bf = b.buDevelopRound;
						DevelopingBuilding.Add(p, ""+bf);
						if(b.buBuildingId != (int)BUILDING_ID._BUILDING_COMPANY_)//over round
							b.endDevelop();
					}
				}else{
					DevelopingBuilding = (Hashtable)MiniJSON.jsonDecode((string)mydata[4]);
				}
			}
			if(mydata.Count>5)
			{
				Debug.Log("loadData ===== mydata[5]:"+ mydata[5]);
				SealedBuilding = (Hashtable)MiniJSON.jsonDecode((string)mydata[5]);
			}
		}
		
		/// <summary>
		/// Builds the list loadData reads: lot entries, NPC entries, then the four tables as JSON
		/// strings. It always has six slots, so a reload takes the JSON branches.
		/// </summary>
		public ArrayList saveData(){
			ArrayList sdata = new ArrayList();
			ArrayList unBuildData1 = new ArrayList();
			foreach(BuildData b in unBuildData)
				unBuildData1.Add(b.saveData());
			ArrayList npcData2 = new ArrayList();
			foreach(NPC np in npcData)
				npcData2.Add(np.saveData());
			sdata.Add(unBuildData1);
			sdata.Add(npcData2);
			sdata.Add(MiniJsonExtensions.toJson(FeedbackRound));
			sdata.Add(MiniJsonExtensions.toJson(HypingBuilding));
			sdata.Add(MiniJsonExtensions.toJson(DevelopingBuilding));
			sdata.Add(MiniJsonExtensions.toJson(SealedBuilding));
			return sdata;
		}
		
			
		/// <summary>
		/// Tears down a board before another load: character images, NPC sprites and scroll-view
		/// children go first, while npcData still lists the NPCs, and then every table and list is
		/// emptied.
		/// </summary>
		public void initGameState(){
			foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
                if(ViewPlay.delegates.getIdChar(t)!=null )
				    ViewPlay.delegates.getIdChar(t).clearAllImage();
			}
			foreach(NPC np in npcData){
					np.removeNPC();
			}
			if(imgBG!=null)
				imgBG.cleanChild();
			DevelopingBuilding.Clear();
			FeedbackRound.Clear();
			HypingBuilding.Clear();
			SealedBuilding.Clear();
			unBuildData.Clear();
			npcData.Clear();
			mapData.Clear();
		}
		/// <summary>
		/// Places each living character's standing sprite on its tile with no animation, and hides
		/// it if the character is off the street.
		/// </summary>
		public void loadCharImage(){
			foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
				Char c = ViewPlay.delegates.getIdChar(t);
				if(c.char_state == CHAR_STATE_ID.DIED)
					continue;
				c.loadStandImage();
			
				moveImageView(c.imgChar, c.currPos, 0);
				c.updateStandImage();
				if(c.OnStreet()==false)c.imgChar.gameObject.active = false;
			}
		} 
		/// <summary>
		/// Returns {sprite name, atlas} for a road id. Dot roads use map_12 from the base road
		/// atlas; otherwise the level picks an atlas and a name suffix, and missing names fall back
		/// step by step.
		/// </summary>
		private object[] getRoadImageName(int mapid){
			string mapName = null;
			string postfix = "@2x";
			exAtlas atlas = null;
			
			if(Constants.isRoadDotMapID(mapid)){
				return new object[]{ string.Format("map_{0}",12), loadAtlasOrigin("map_road_Atlas")}; 
			}
			
			switch(RootViewController.shareDelegate.gamedata.level){
				case LEVEL_ID._LEVEL_STAR_:
					postfix = "_star@2x";
					atlas = loadAtlasOrigin("map_road_star_Atlas");
					break;
				case LEVEL_ID._LEVEL_PAL_:
					postfix = "_pal@2x";
					atlas = loadAtlasOrigin("map_road_2_Atlas");
					break;
				case LEVEL_ID._LEVEL_SWD_:
				case LEVEL_ID._LEVEL_PAL5_IL_:
					postfix = "_swd@2x";
					atlas = loadAtlasOrigin("map_road_2_Atlas");
					break;
				case LEVEL_ID._LEVEL_DINOSAUR_:
					postfix = "_ds@2x";
					atlas = loadAtlasOrigin("map_road_2_Atlas");
					break;
				case LEVEL_ID._LEVEL_WATER_:
					postfix = "_water@2x";
					atlas = loadAtlasOrigin("map_road_3_Atlas");
					break;
				case LEVEL_ID._LEVEL_TREASURE_:
					postfix = "_treasure@2x";
					atlas = loadAtlasOrigin("map_road_2_Atlas");
					break;
					
				default:
					postfix = "@2x";
					atlas = loadAtlasOrigin("map_road_Atlas");
					break;
			}
			mapName = string.Format("map_{0}", mapid);
			int ri = mapid;
			// When a name is missing, 9 and 11 try 7, 8 and 10 try 6, anything else tries 2, and 2
			// retries as 12 with the plain suffix or, if already plain, gives up. For a PAL level,
			// id 9 tries map_9_pal, map_7_pal, map_2_pal, map_12@2x and map_2@2x, then stops. The
			// atlas is not switched, so the final return supplies map_12 from the base road atlas.
			while(true){
				if(atlas.GetIndexByName(mapName+postfix)==-1){
					//map road not exist
					switch(ri){
						case 9:
						case 11:
							ri = 7;
							break;
						case 8:
						case 10:
							ri = 6;
							break;
						case 2:
							if(postfix=="@2x"){
								ri = -1;
							}else{
								postfix = "@2x";
								ri = 12;
							}
							break;
						default:
							ri = 2;
							break;
					}
					mapName = string.Format("map_{0}", ri);
				}else{
					return new object[]{mapName+postfix, atlas};
				}
				if(ri == -1)break;
			}
			return new object[]{ string.Format("map_{0}",12), loadAtlasOrigin("map_road_Atlas")}; 
		}
		/// <summary>
		/// Builds the board scene from mapData and unBuildData: sets the level's clear colour,
		/// measures the board, creates or clears imgBG, places sprites for layers 0 to 2, creates
		/// the selection marker and then adds the level background.
		/// </summary>
		public void loadMapImage(){
			// Offsetting x by Num0-1 tile widths makes (Num0-1+lx-ly)*92 non-negative for every
			// row ly below Num0.
			float x = (Num0-1)*mapsize.width;
			float y = 0;
				
			// Each level sets the camera clear colour from 0–255 channel values divided by 255.
			switch((LEVEL_ID)RootViewController.shareDelegate.gamedata.level){
				case LEVEL_ID._LEVEL_SYDNEY_:
					camera.backgroundColor = new UnityEngine.Color(68f/255f, 153/255f, 204/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_HL_:
					camera.backgroundColor = new UnityEngine.Color(204/255f, 221/255f, 51/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_HK_:
					camera.backgroundColor = new UnityEngine.Color(68/255f, 170/255f, 221/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_JP_:
					camera.backgroundColor = new UnityEngine.Color(28/255f, 170/255f, 227/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_CHINA_:
					camera.backgroundColor = new UnityEngine.Color(119/255f, 170/255f, 238/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_STAR_:
					camera.backgroundColor = new UnityEngine.Color(1/255f, 1/255f, 6/255f, 0/255f);
				break;
				case LEVEL_ID._LEVEL_MINI_:
					camera.backgroundColor = new UnityEngine.Color(119/255f, 170/255f, 238/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_PAL_:
					camera.backgroundColor = new UnityEngine.Color(85/255f, 170/255f, 153/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_SWD_:
					camera.backgroundColor = new UnityEngine.Color(136/255f, 170/255f, 68/255f, 5/255f);
					break;
				case LEVEL_ID._LEVEL_KOREA_:
					camera.backgroundColor = new UnityEngine.Color(17/255f, 170/255f, 221/255f, 5/255f);
				break;
                case LEVEL_ID._LEVEL_PAL5_SS_:
					camera.backgroundColor = new UnityEngine.Color(134/255f, 186/255f, 223/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_PAL5_IL_:
					camera.backgroundColor = new UnityEngine.Color(100/255f, 134/255f, 206/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_DINOSAUR_:
					camera.backgroundColor = new UnityEngine.Color(43/255f, 152/255f, 224/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_AMUSEPK_:
					camera.backgroundColor = new UnityEngine.Color(63/255f, 152/255f, 206/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_OAHU_:
					camera.backgroundColor = new UnityEngine.Color(64/255f, 135/255f, 172/255f, 5/255f);
				break;
				case LEVEL_ID._LEVEL_ANTARCTICA_:
					camera.backgroundColor = new UnityEngine.Color(0/255f, 67/255f, 121/255f);
				break;
				case LEVEL_ID._LEVEL_PARIS_:
					camera.backgroundColor = new UnityEngine.Color(67/255f, 103/255f, 48/255f, 5/255f);
					break;
				case LEVEL_ID._LEVEL_LONDON_:
					camera.backgroundColor = new UnityEngine.Color(67/255f, 103/255f, 48/255f, 5/255f);
					break;
				case LEVEL_ID._LEVEL_WATER_:
					camera.backgroundColor = new UnityEngine.Color(63/255f, 152/255f, 206/255f, 5/255f);
					break;
				case LEVEL_ID._LEVEL_TREASURE_:
					camera.backgroundColor = new UnityEngine.Color(74/255f, 149/255f, 194/255f, 5/255f);
					break;
				default:
					camera.backgroundColor = new UnityEngine.Color(119/255f, 170/255f, 238/255f, 5/255f);
				break;
			}
		
		
            object[] mapInfo;
            // First pass: find the pixel bounds of every non-empty layer-0 tile, with min starting
            // at the far corner and max at 0, then widen them by 1 tile width left, 5 tile heights
            // up, 3 widths right and 3 heights down.
            enableLoad = false;
            mapMaxLand.x = 0;
            mapMaxLand.y = 0;
            mapMinLand.x = (Num0-1)*mapsize.width;
            mapMinLand.y = (Num1-1)*mapsize.height;
            for (int ly = 0; ly < Num1; ly++)
                for (int lx = 0; lx < Num0; lx++)
                {
                    int id = map(0, lx, ly);
                    if (id == 0)
                        continue;

                    float x2 = x + (lx - ly) * mapsize.width; 
                    float y2 = y + (lx + ly) * mapsize.height ;

                    mapMinLand.x = Mathf.Min(mapMinLand.x, x2);
                    mapMinLand.y = Mathf.Min(mapMinLand.y, y2);
                    mapMaxLand.x = Mathf.Max(mapMaxLand.x, x2);
                    mapMaxLand.y = Mathf.Max(mapMaxLand.y, y2);
                }
            mapMinLand.x -= mapsize.width*1;
            mapMinLand.y -= mapsize.height*5;
            mapMaxLand.x += mapsize.width*3;
            mapMaxLand.y += mapsize.height*3;

            // imgBG is created once and reused; its children are cleared on every load, and its
            // content size is the widened bounds.
            if (imgBG == null)
            {
                GameObject gobj4 = new GameObject();
                gobj4.name = "scrollview";
                imgBG = gobj4.AddComponent<myUIScrollView>();
                imgBG.width = Screen.width;
                imgBG.height = Screen.height;
            }
            imgBG.cleanChild();
            imgBG.contentSize = new CGSize(mapMaxLand.x - mapMinLand.x , mapMaxLand.y - mapMinLand.y);
            SYSTEM_MSG.mylog("mapMinLand : " + imgBG.contentSize.width + " " + imgBG.contentSize.height + " "+RootViewController.shareDelegate.gamedata.level);
			// Second pass draws layers 0, 1 and 2 row by row, shifted by mapMinLand. Empty ids are
			// skipped except on layer 2, where a lot's building is drawn from the layer-0 id even
			// when layer 2 is empty.
			for(int l=0; l<3; l++)
				for(int ly=0; ly<Num1; ly++)
					for(int lx=0; lx<Num0; lx++){
						int id = map(l,lx,ly);
                        float x2 = x + (lx - ly) * mapsize.width - mapMinLand.x;
                        float y2 = y + (lx + ly) * mapsize.height - mapMinLand.y;
	
						if(id==0 && l!=2)
							continue;
						
						exSprite imgS = null;
						Vector2 offpos = Vector2.zero;
						///buildings
						if(l==2){
							int mid = map(0,lx,ly);
							// Layer-0 ids 101–142 and 161–202 are lots with BuildData. Plain land
							// uses land_build_pos; other lots move up one mapsize.height, plus one
							// more width and height, which is one tile back along x, if they face
							// left, and use land_onsale_pos at floor 0 or land_tall_build_pos
							// otherwise.
							if( mid>=101 && mid<=142 ||
								mid>=161 && mid<=202)
                            {
	                            BuildData bu = getBuildData(lx,ly);
	                            if(bu!=null){
	                                if(bu.buType==(int)LAND_ID._LAND_)
		                                offpos = land_build_pos;
	                            	else{
		                                if(bu.buDir==(int)DIR_ID.DIR_LEFT){
			                                x2 -= mapsize.width;
			                                y2 -= mapsize.height;
		                                }
		                                y2 -= mapsize.height;
										
	                                	if(bu.buFloor==0){
		                                	offpos = land_onsale_pos;
										}else{
		                                	offpos = land_tall_build_pos;
                                		}
		                            }
		                            imgS = bu.imgBuild;
		                            // A mirrored sprite flips around its anchor, so its x shifts
		                            // right by the sprite's original width to stay over the lot.
		                            if(imgS.transform.localScale.x == -1)
		                            	offpos.x +=imgS.atlas.elements[imgS.index].originalWidth;
		                            imgS.transform.localPosition = vt3(x2 + offpos.x,y2 + offpos.y,mapDepth(l,lx,ly,0));
	                                imgBG.addChild(imgS);
	                            }
	                        }else if(id==0){
								continue;
							}
							
						}
						
						// On layer 0 a lot draws its land sprite, refreshed by
						// updateLandBuildImage, and building-type lots get the same upward shift
						// as their buildings.
						if(id>=101 && id<=142 ||
							id>=161 && id<=202)
                        {
	                        BuildData bu = getBuildData(lx,ly);
	                        if(bu!=null){
	                            if(bu.buType==(int)LAND_ID._LAND_BUILDING_){
		                            if(bu.buDir==(int)DIR_ID.DIR_LEFT){
			                            x2 -= mapsize.width;
			                            y2 -= mapsize.height;
		                            }
		                            y2 -= mapsize.height;
		                            
		                            
		                        }
		                        bu.updateLandBuildImage(true);
		                        imgS = bu.imgLand;
		                        imgS.transform.localPosition = vt3(x2 + offpos.x,y2 + offpos.y,mapDepth(l,lx,ly,0));
	                            imgBG.addChild(imgS);
	                        }
	                    }else if(imgS==null){
	                        //dicided road image name.
	                        string mapName = null;
	                        Vector3 offscale = Vector3.one;
	                        exAtlas atlas = null;
	                        // Ids of 801 and up are NPCs, drawn centred on the tile at depth
	                        // priority 1 and linked to the NPC at that tile. The _2 variant is
	                        // used when the layer-3 value minus 541 is odd and the atlas has it;
	                        // C#'s % keeps the sign, so values below 541 never pick it.
	                        if(id>=801){
		                        NPC n = getNPC(id, CGPoint.CGPointMake(lx,ly));
		                        string temp = string.Format("npc_{0}",id);
		                        atlas = loadAtlas("map_npc_Atlas");
				                if(((map(3, lx, ly)-541)%2==1) &&atlas.GetIndexByName(temp+"_2@2x") != -1  ){
				                	temp += "_2@2x";
				                }
		                        imgS = createExSprite(temp,
			                        "NPC", atlas, 
			                        exPlane.Anchor.MidCenter);
		                        imgS.transform.localPosition = vt3(x2 + mapsize.width, y2,mapDepth(l,lx,ly, 1));
	                            imgBG.addChild(imgS);
	                            n.imgNPC = imgS;
		                    }else if (id < _MAX_MAP_0) {
			                    if (Constants.isRoadMapID(id)) {
				                    mapInfo = getRoadImageName(id);
				                    mapName = (string)mapInfo[0];
				                    atlas = (exAtlas)mapInfo[1];
			                    } else {
				                    mapName = string.Format("map_{0}",id);
				                    atlas = loadAtlasOrigin("map_road_Atlas");
			                    }
			                }
		                    else if(id<321) {//has 11 building map
		                        mapName = string.Format("building_{0}",id);
		                        atlas = loadAtlas("map_building_Atlas");
		                        
		                        switch((LEVEL_ID)RootViewController.shareDelegate.gamedata.level){
			                        case LEVEL_ID._LEVEL_STAR_:
										mapName += "_star";
				                        break;
				                    default:
			                        break;
		                        }
		                        switch(id){
			                        case (int)MAP_ID.MAP_BUILD_BANK:
			                        case (int)MAP_ID.MAP_BUILD_CARDSTORE:
			                        	// A bank or card store is mirrored when the layer-1 tile
			                        	// to its right is a bank or card-store road.
			                        	switch((MAP_ID)map(1,lx+1,ly)){
			                        		case MAP_ID.MAP_ROAD_BANK:
			                        		case MAP_ID.MAP_ROAD_CARDSTORE:
												offscale = new Vector3(-1,1,1);
			                        		break;
			                        	}
										offpos = land_build_pos;
			                        break;
			                        case (int)MAP_ID.MAP_BUILD_HOSPITAL:
										// The hospital uses its _2 sprite when a hospital road
										// lies to its right or below it on a tile whose layer-0 id
										// is under 12.
										if((map(1,lx+1,ly)==(int)MAP_ID.MAP_ROAD_HOSPITAL && map(0,lx+1,ly)<12) ||
											(map(1,lx,ly+1)==(int)MAP_ID.MAP_ROAD_HOSPITAL && map(0,lx,ly+1)<12)){
											mapName += "_2";
										}
										offpos = land_maphouse_pos;
			                        break;
			                        default:
										offpos = land_maphouse_pos;
			                        break;
		                        }
		                    }else{//view
		                        mapName = string.Format("view_{0}",id);
		                        string postfix = string.Empty;
		                        switch(RootViewController.shareDelegate.gamedata.level){
			                        case LEVEL_ID._LEVEL_MINI_:
			                        	postfix = "_mini";
			                        	break;
		                            case LEVEL_ID._LEVEL_STAR_:
		                                postfix = "_star";
		                                break;
		                            case LEVEL_ID._LEVEL_CHINA_:
		                                postfix = "_cn";
		                                break;
			                        case LEVEL_ID._LEVEL_TAIWAN_:
				                        postfix = "_tw";
				                        break;
			                        case LEVEL_ID._LEVEL_USA_:
				                        postfix = "_usa";
				                        break;
			                        case LEVEL_ID._LEVEL_JP_:
				                        postfix = "_jp";
				                        break;
			                        case LEVEL_ID._LEVEL_HK_:
				                        postfix = "_hk";
				                        break;
			                        case LEVEL_ID._LEVEL_HL_:
				                        postfix = "_hl";
				                        break;
			                        case LEVEL_ID._LEVEL_PAL_:
				                        postfix = "_pal";
				                        break;
			                   		case LEVEL_ID._LEVEL_SYDNEY_:
				                        postfix = "_syd";
				                        break;
				                    case LEVEL_ID._LEVEL_SWD_:
				                        postfix = "_swd";
				                        break;
			                        case LEVEL_ID._LEVEL_KOREA_:
				                        postfix = "_kr";
				                        break;
				                    case LEVEL_ID._LEVEL_PAL5_IL_:
				                        postfix = "_pal5il";
				                        break;
				                    case LEVEL_ID._LEVEL_PAL5_SS_:
				                        postfix = "_pal5ss";
				                        break;
				                    case LEVEL_ID._LEVEL_DINOSAUR_:
				                        postfix = "_ds";
				                        break;
				                    case LEVEL_ID._LEVEL_AMUSEPK_:
				                        postfix = "_ap";
				                        break;
				                    case LEVEL_ID._LEVEL_OAHU_:
				                        postfix = "_oahu";
				                        break;
				                     case LEVEL_ID._LEVEL_ANTARCTICA_:
				                        postfix = "_southpole";
				                        break;
				                    case LEVEL_ID._LEVEL_PARIS_:
				                       postfix = "_paris";
									   break;
									case LEVEL_ID._LEVEL_LONDON_:
				                       postfix = "_london";
									   break;
									case LEVEL_ID._LEVEL_WATER_:
				                       postfix = "_water";
									   break;
									case LEVEL_ID._LEVEL_TREASURE_:
				                       postfix = "_treasure";
									   break;
									   
		                        }
		                        // Landmarks (441 and up) look for the suffixed name in landmark
		                        // atlases 1 to 3, then in the level's own landmark atlas, and last
		                        // in the twcnstar atlas with the suffix removed.
		                        if(id >= 441){
				                    mapName += postfix;
			                        
			                        for(int i=1; i<4;i++){
					                    atlas = loadAtlas("map_landmark_"+i+"_Atlas");
				                        if(atlas && atlas.GetIndexByName(mapName+"@2x")!=-1){
					                        break;
				                        }
			                        }
			                        if(atlas==null || atlas.GetIndexByName(mapName+"@2x")==-1){
				                        switch((LEVEL_ID)RootViewController.shareDelegate.gamedata.level){
					                        case LEVEL_ID._LEVEL_STAR_:
		            							atlas = loadAtlas("map_landmark_twcnstar_Atlas");
					                        break;
				                        	case LEVEL_ID._LEVEL_CHINA_:
		            							atlas = loadAtlas("map_landmark_twcnstar_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_TAIWAN_:
		            							atlas = loadAtlas("map_landmark_twcnstar_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_USA_:
		            							atlas = loadAtlas("map_landmark_usa_syd_pal_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_JP_:
		            							atlas = loadAtlas("map_landmark_jphkhl_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_HK_:
		            							atlas = loadAtlas("map_landmark_jphkhl_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_HL_:
		            							atlas = loadAtlas("map_landmark_jphkhl_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_SYDNEY_:
		            							atlas = loadAtlas("map_landmark_usa_syd_pal_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_PAL_:
		            							atlas = loadAtlas("map_landmark_usa_syd_pal_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_KOREA_:
		            							atlas = loadAtlas("map_landmark_kr_swd_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_SWD_:
		            							atlas = loadAtlas("map_landmark_kr_swd_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_PAL5_IL_:
		            							atlas = loadAtlas("map_landmark_pal5il_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_PAL5_SS_:
		            							atlas = loadAtlas("map_landmark_pal5ss_Atlas");
					                        	if(atlas.GetIndexByName(mapName+"@2x")==-1 )
		            								atlas = loadAtlas("map_landmark_pal5il_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_DINOSAUR_:
		            							atlas = loadAtlas("map_landmark_dsap_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_AMUSEPK_:
		            							atlas = loadAtlas("map_landmark_dsap_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_ANTARCTICA_:
		            							atlas = loadAtlas("map_landmark_dsap_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_OAHU_:
		            							atlas = loadAtlas("map_landmark_kr_swd_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_PARIS_:
					                        	atlas = loadAtlas("map_landmark_pauk_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_LONDON_:
					                        	atlas = loadAtlas("map_landmark_pauk_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_WATER_:
					                        	atlas = loadAtlas("map_landmark_pauk_Atlas");
					                        break;
					                        case LEVEL_ID._LEVEL_TREASURE_:
					                        	atlas = loadAtlas("map_landmark_tr_Atlas");
					                        break;
				                        }
			                        }
			                        if(atlas.GetIndexByName(mapName+"@2x")==-1){
			                        	atlas = loadAtlas("map_landmark_twcnstar_Atlas");
			                        	if(postfix.Length>0)
			                        		mapName = mapName.Replace(postfix, string.Empty);
			                        }
                                    
			                        offpos = land_mark_pos;
		                        }else{//view
				                   
			                   		// For views below 441, the KOREA ids 351–354 and SWD ids
			                   		// 355–356 have the suffix cleared, and ids 321–340 always use
			                   		// the plain name. If loadAtlasNormal finds no atlas, the base
			                   		// view atlas is used with the plain name; otherwise the suffix
			                   		// is appended to the sprite name.
			                   		if(postfix.Equals("_mini")){
				                        if(id==351 ||
					                       id==352){
						                    atlas = loadAtlasNormal("map_view_Atlas",mapName+postfix+"@2x");
					                    }
				                    }
				                    if(postfix.Equals("_pal") && (id>=351 && id<=354) ){
						                    atlas = loadAtlasNormal("map_view_Atlas",mapName+postfix+"@2x");
				                    }else if (postfix.Equals("_star") ){
					                    if(id == 351 || id == 352 || id == 354){
	               							atlas = loadAtlasNormal("map_view_Atlas",mapName+postfix+"@2x");
						                }
				                    }
				                    if(postfix.Equals("_kr") && (id>=351 && id<=354) ){
        		                        atlas = loadAtlasNormal("map_view_Atlas",mapName+"@2x");
						                    	postfix = string.Empty;
				                    }else if (postfix.Equals("_swd")){
					                    if(id == 355 || id == 356){
	               							atlas = loadAtlasNormal("map_view_Atlas",mapName+"@2x");
		                   					postfix = string.Empty;
					                    }
				                    }
				                    
				                    if(id>=321 && id<=340){
        		                        atlas = loadAtlasNormal("map_view_Atlas",mapName+"@2x");
						                    	postfix = string.Empty;
				                    }else{
        		                        atlas = loadAtlasNormal("map_view_Atlas",mapName+postfix+"@2x");
				                    }
			                        if(atlas==null){
				                        atlas = loadAtlasOrigin("map_view_Atlas");
				                    }else{
				                        mapName += postfix;
			                   		}
			                        
			                        offpos = land_view_pos;
		                        }
		                    }
		                    // Layer-0 sprites are touchable and named "imgRoad (x,y)" for touchUp;
		                    // other layers are named after the sprite. A missing sprite is logged
		                    // and skipped, and mirrored ones shift right by their width as above.
		                    if(imgS==null){
			                    if(l==0){
				                    imgS = createTouchExSprite(mapName, 
					                    string.Format("imgRoad ({0},{1})",lx,ly), atlas, 
					                    exPlane.Anchor.TopLeft);
			                    }else{
				                    imgS = createExSprite(mapName, 
					                    mapName, atlas,
					                    exPlane.Anchor.TopLeft);
			                    }
			                    if(imgS==null){
				                    SYSTEM_MSG.mylog("mapName ("+l+","+lx+","+ly+") "+mapName+" is null.");
			                    }else{
									if(offscale.x==-1){                   
										offpos.x += imgS.atlas.elements[imgS.index].originalWidth;
									}
									imgS.transform.localScale = offscale;
					                imgS.transform.localPosition = vt3(x2 + offpos.x,y2 + offpos.y,mapDepth(l,lx,ly,0));
					                imgBG.addChild(imgS);
				                }
		                    }
	                    }
					}
			// The selection marker is created once per load at layer-1 depth and stays hidden
			// until a tap.
			switch((LEVEL_ID)RootViewController.shareDelegate.gamedata.level){
				case LEVEL_ID._LEVEL_STAR_:
					imgSelect = createExSprite("select_star", "imgSelect", loadAtlasOrigin("map_road_star_Atlas"), exPlane.Anchor.TopLeft);
					break;
				default:
					imgSelect = createExSprite("select", "imgSelect", loadAtlasOrigin("map_road_Atlas"), exPlane.Anchor.TopLeft);
					break;
			}
			imgSelect.transform.localPosition = v3(0, 0, mapDepth(1, 0, 0, 0));
			imgBG.addChild(imgSelect);
			imgSelect.gameObject.active = false;
			//bigmap load section
			SYSTEM_MSG.mylog("load big map");
			// Background: each listed level names its sprite, the atlas holding it (the sprite
			// name when none is given) and a pixel offset; other levels return here without a
			// background.
			string bigmapAtlasName = null;
			string bigmapAtlasName2 = null;
			exAtlas bigmapAtlas = null;
			Vector2 bigmapoffset = Vector2.zero;//KR 100 -20
			switch((LEVEL_ID)RootViewController.shareDelegate.gamedata.level){
				case LEVEL_ID._LEVEL_TAIWAN_:
					bigmapAtlasName = "0_map_tw";
				break;
				case LEVEL_ID._LEVEL_CHINA_:
					bigmapAtlasName = "0_map_cn";
				break;
				case LEVEL_ID._LEVEL_MINI_:
					bigmapAtlasName = "0_map_mini";
					bigmapAtlasName2 = "0_map_usa";
			break;
				case LEVEL_ID._LEVEL_USA_:
					bigmapAtlasName = "0_map_usa";
				break;
				case LEVEL_ID._LEVEL_STAR_:
					bigmapAtlasName = "0_map_star";
				break;
				case LEVEL_ID._LEVEL_JP_:
					bigmapAtlasName = "0_map_jp";
				break;
				case LEVEL_ID._LEVEL_HK_:
					bigmapAtlasName = "0_map_hk";
					bigmapAtlasName2 = "0_map_jp";
				break;
				case LEVEL_ID._LEVEL_HL_:
					bigmapAtlasName = "0_map_hl";
					bigmapAtlasName2 = "0_map_hl";
			break;
				case LEVEL_ID._LEVEL_SYDNEY_:
					bigmapAtlasName = "0_map_syd";
			bigmapAtlasName2 = "0_map_tw";
				break;
				case LEVEL_ID._LEVEL_PAL_:
					bigmapAtlasName = "0_map_pal";
					bigmapoffset = new Vector2(778,-242);
				break;
				case LEVEL_ID._LEVEL_KOREA_:
					bigmapAtlasName = "0_map_kr";
			bigmapAtlasName2 = "0_map_swd";
					bigmapoffset = new Vector2(100,-20);
				break;
				case LEVEL_ID._LEVEL_SWD_:
					bigmapAtlasName = "0_map_swd";
					bigmapoffset = new Vector2(560,-120);
				break;
                case LEVEL_ID._LEVEL_PAL5_IL_:
					bigmapAtlasName = "0_map_pal5il";
			bigmapAtlasName2 = "0_map_pal";
					bigmapoffset = new Vector2(1420,300);
				break;
                case LEVEL_ID._LEVEL_PAL5_SS_:
					bigmapAtlasName = "0_map_pal5ss";
					bigmapoffset = new Vector2(1180,-300);
				break;
				case LEVEL_ID._LEVEL_DINOSAUR_:
					bigmapAtlasName = "0_map_Dinosaur";
			bigmapAtlasName2 = "0_map_dsap";
					bigmapoffset = new Vector2(1060,20);
				break;
				case LEVEL_ID._LEVEL_AMUSEPK_:
					bigmapAtlasName = "0_map_ap";
			bigmapAtlasName2 = "0_map_dsap";
					bigmapoffset = new Vector2(756,-30);
				break;
				case LEVEL_ID._LEVEL_OAHU_:
					bigmapAtlasName = "0_map_oahu";
			bigmapAtlasName2 = "0_map_ohan";
					bigmapoffset = new Vector2(1386,70);
				break;
				case LEVEL_ID._LEVEL_ANTARCTICA_:
					bigmapAtlasName = "0_map_southpole";
			bigmapAtlasName2 = "0_map_parisuk";
					bigmapoffset = new Vector2(1160,490);
				break;
				case LEVEL_ID._LEVEL_PARIS_:
					bigmapAtlasName = "0_map_paris";
			bigmapAtlasName2 = "0_map_parisuk";
					bigmapoffset = new Vector2(740,140);
				break;
				case LEVEL_ID._LEVEL_LONDON_:
					bigmapAtlasName = "0_map_london";
			bigmapAtlasName2 = "0_map_ohan";
					bigmapoffset = new Vector2(2840,240);
				break;
				case LEVEL_ID._LEVEL_WATER_:
					bigmapAtlasName = "0_map_water";
					bigmapoffset = new Vector2(1180,260);
				break;
				case LEVEL_ID._LEVEL_TREASURE_:
					bigmapAtlasName = "0_map_treasure";
					bigmapoffset = new Vector2(1358,384);
				break;
				default:
				return;
			}
			
			bigmapAtlasName2 = bigmapAtlasName2 == null ? bigmapAtlasName: bigmapAtlasName2;
			Debug.Log("bigmapAtlasName "+bigmapAtlasName2+" "+bigmapAtlasName);
			bigmapAtlas = loadAtlas(bigmapAtlasName2+"_Atlas");
            // With no single sprite named after the level, the background is tiled from sprites
            // named name_row_column@2x, 1-based, with 30 columns per row.
            enableSectionMap = bigmapAtlas.GetIndexByName(bigmapAtlasName + "@2x") == -1;
            if (enableSectionMap)
            {
                mapSectionX = 0; mapSectionY = 0;
                bool change2BigmapAtlasName1 = false;
                bool XYValid = true;
                int offX = 0;
                float offYA = -mapMinLand.x;
                float offYB = -mapMinLand.y;
                int columns = 30;
                exSprite bigmapSpriteX = null;
                do
                {
                    // Scan forward up to 90 slots (three rows) from the current row and column for
                    // the next tile that exists. If none turns up before any tile has been found,
                    // the atlas is reloaded with loadAtlasOrigin and the scan retried; after that,
                    // a miss advances the row and ends the loop.
                    for (offX = 0; offX < columns * 3  &&
                            bigmapAtlas.GetIndexByName(string.Format("{0}_{1}_{2}@2x", bigmapAtlasName, mapSectionY + ((mapSectionX + offX) / columns) + 1, (mapSectionX + offX) % columns + 1)) == -1; 
						offX++) ;

                    if (bigmapAtlas.GetIndexByName(string.Format("{0}_{1}_{2}@2x", bigmapAtlasName, mapSectionY + ((mapSectionX + offX) / columns) + 1, (mapSectionX + offX) % columns + 1)) == -1)
                    {
                        if (!change2BigmapAtlasName1)
                        {
                            change2BigmapAtlasName1 = true;
							bigmapAtlas = loadAtlasOrigin(bigmapAtlasName2+"_Atlas");
                        }
                        else
                        {

                            XYValid = false;
                            mapSectionY ++;
                        }
                    }
                    else
                    {
                        change2BigmapAtlasName1 = true;
						// A found slot becomes the new row and column; column 28 with offX 5 gives
						// the next row, column 3.
						mapSectionY += (mapSectionX + offX) / columns;
                        mapSectionX = (mapSectionX + offX) % columns;
                        if(bigmapSpriteX !=null)
                        {
                            // Tiles are drawn at double scale and spaced at twice the previous
                            // tile's size minus one per column or row, so neighbours overlap by
                            // one unit; column 3 of 256-wide tiles sits 3*512-3 = 1533 right of
                            // the offset.
                            offYA = bigmapoffset.x - mapMinLand.x + mapSectionX*bigmapSpriteX.width*2-mapSectionX;
                            offYB = bigmapoffset.y - mapMinLand.y + mapSectionY * bigmapSpriteX.height * 2 - mapSectionY;
                        }
                    }
                    if (XYValid)
                    {
                        // The first tile has no previous one, so its own size sets its position
                        // once it is created.
                        bool arg0 = bigmapSpriteX == null;
                        string vstr;
                        vstr = string.Format("{0}_{1}_{2}@2x", bigmapAtlasName, mapSectionY + 1, mapSectionX + 1);

                        bigmapSpriteX = createExSprite(vstr, vstr, bigmapAtlas, exPlane.Anchor.TopLeft);
                        if (arg0)
                        {
                            offYA = bigmapoffset.x - mapMinLand.x + mapSectionX * bigmapSpriteX.width * 2 - mapSectionX;
                            offYB = bigmapoffset.y - mapMinLand.y + mapSectionY * bigmapSpriteX.height * 2 - mapSectionY;
                        }

                        bigmapSpriteX.transform.localScale = v3(2, 2, 1);
                        bigmapSpriteX.transform.localPosition = vt3(offYA, offYB, mapDepth(0, 0, 0, 0));
                        imgBG.addChild(bigmapSpriteX);
                        // Move one column on; the next scan starts there.
                        mapSectionX++;
                    }
                } while (XYValid);

            }
            else
            {
                // A single background sprite is drawn at scale 2; on some levels a sprite narrower
                // than the level's threshold has the scale multiplied by threshold/width, so a
                // 1400-wide CHINA sprite gets scale 4.
                float scalen = 2.0f;
                exSprite bigmapSprite = createExSprite(bigmapAtlasName, "bg", bigmapAtlas, exPlane.Anchor.TopLeft);
                switch (RootViewController.shareDelegate.gamedata.level)
                {
                    case LEVEL_ID._LEVEL_CHINA_:
                        if (bigmapSprite.width < 2800)
                        {
                            scalen *= 2800 / bigmapSprite.width;
                        }
                        break;
                    case LEVEL_ID._LEVEL_HK_:
                        if (bigmapSprite.width < 2225)
                        {
                            scalen *= 2225 / bigmapSprite.width;
                        }
                        break;
                    case LEVEL_ID._LEVEL_HL_:
                        if (bigmapSprite.width < 2410)
                        {
                            scalen *= 2410 / bigmapSprite.width;
                        }
                        break;
                    case LEVEL_ID._LEVEL_JP_:
                        if (bigmapSprite.width < 2393)
                        {
                            scalen *= 2393 / bigmapSprite.width;
                        }
                        break;
                    case LEVEL_ID._LEVEL_SYDNEY_:
                        if (bigmapSprite.width < 2600)
                        {
                            scalen *= 2600 / bigmapSprite.width;
                        }
                        break;
                    case LEVEL_ID._LEVEL_USA_:
                        if (bigmapSprite.width < 2300)
                        {
                            scalen *= 2300 / bigmapSprite.width;
                        }
                        break;
                }

                bigmapSprite.transform.localScale = v3(scalen, scalen, 1);
                bigmapSprite.transform.localPosition = vt3(-mapMinLand.x, -mapMinLand.y, mapDepth(0, 0, 0, 0));
                imgBG.addChild(bigmapSprite);

            }
        }
    /// <summary>
    /// Scans layer 0 in row-major order and creates a BuildData at each lot anchor tile. The lot's
    /// direction is its layer-4 value minus MAP_SIGN_ROAD_HORIZONTAL_LEFT; the tile below the
    /// anchor picks the horizontal layout for ordinary lots and the horizontal or vertical layout
    /// for tall buildings.
    /// </summary>
    private void loadBuildData(){
		unBuildData.Clear();
		SYSTEM_MSG.mylog("loadBuildData");
		for(int ly=0; ly<Num1; ly++)
			for(int lx=0; lx<Num0; lx++){
				if(map(0,lx, ly)==(int)MAP_ID.MAP_ROAD_BUILD_1){
					BuildData b = new BuildData(CGPoint.CGPointMake(lx, ly), map(4,lx,ly)-(int)MAP_ID.MAP_SIGN_ROAD_HORIZONTAL_LEFT);
					if(  map(0, (int)b.buPos.x, (int)b.buPos.y+1) == (int)MAP_ID.MAP_LAND_BUILD_4 ){
						b.setBuildLandHorizontalProperty();
					}
                    unBuildData.Add(b);
				}else if(map(0,lx,ly)==(int)MAP_ID.MAP_ROAD_BUILD_3){//tall building
					BuildData b = new BuildData(new CGPoint(lx, ly), map(4,lx,ly)-(int)MAP_ID.MAP_SIGN_ROAD_HORIZONTAL_LEFT);
					if(map(0, (int)b.buPos.x, (int)b.buPos.y+1) == (int)MAP_ID.MAP_LAND_BUILD_6 ){
						b.setTallBuildLandHorizontalProperty();
					}else{
						b.setTallBuildLandVerticalProperty();
					}
					unBuildData.Add(b);
				}
		}
	}
	
	/// <summary>
	/// Adds god NPCs in the order of Game.randWash's list of offsets from _NPC_FREE_; through round
	/// 31 the stone and monster entries are dropped. Adding stops once npcData, counting NPCs
	/// already there, reaches the level's limit; GOD2, GOD3 and, after round 31, Santa Claus are
	/// added after that check, so the total can exceed the limit by up to three.
	/// </summary>
	public void loadNPCData(){
		List<int> list = Game.randWash((int)NPC_ID._NPC_MAX_GOD_);
		if(RootViewController.shareDelegate.gamedata.roundCount <=31){
			list.Remove((int)NPC_ID._NPC_STONE3_ - (int)NPC_ID._NPC_FREE_);
			list.Remove((int)NPC_ID._NPC_MONSTER2_ - (int)NPC_ID._NPC_FREE_);
			list.Remove((int)NPC_ID._NPC_STONE2_ - (int)NPC_ID._NPC_FREE_);
			list.Remove((int)NPC_ID._NPC_MONSTER_ - (int)NPC_ID._NPC_FREE_);
			list.Remove((int)NPC_ID._NPC_STONE_ - (int)NPC_ID._NPC_FREE_);
		}
		
		// Levels at or past _VALID_MAP_NPC_NUMS_ use the first entry as their limit.
		int limit = Constants._MAP_NPC_NUMS_[0];
		if((int)RootViewController.shareDelegate.gamedata.level < Constants._VALID_MAP_NPC_NUMS_){
			limit = Constants._MAP_NPC_NUMS_[(int)RootViewController.shareDelegate.gamedata.level];
		}
				
		foreach(int id in list){
			NPC np = NPC.newGodNPC(id+(int)NPC_ID._NPC_FREE_);
			if(np!=null)
				npcData.Add(np);
			if(npcData.Count>=limit)
				break;
		}
		NPC np3 = NPC.newGodNPC((int)NPC_ID._NPC_GOD2_);
		if(np3!=null)
			npcData.Add(np3);
		NPC np4 = NPC.newGodNPC((int)NPC_ID._NPC_GOD3_);
		if(np4!=null)
			npcData.Add(np4);
		if(RootViewController.shareDelegate.gamedata.roundCount >31){
			NPC np5 = NPC.newGodNPC((int)NPC_ID._NPC_SANTA_CLAUS_);
			if(np5!=null)
				npcData.Add(np5);
		}
	}
	private void loadLandMarkData(){
	}
	
	/// <summary>
	/// Loads the level's map from Resources/textmap. Two header byte pairs are each summed into
	/// Num0 and Num1, then NumL layers follow, each of Num0*Num1 cells of two little-endian bytes.
	/// A 20x20 map with 5 layers is 4 + 4000 bytes, and ((4004-2)/2)/400 = 5 layers. Ends by
	/// building the lot records.
	/// </summary>
	public void readMapData(){
		mapData.Clear();int i1=0;
		string content=string.Empty;
		switch(RootViewController.shareDelegate.gamedata.level){
			case LEVEL_ID._LEVEL_TAIWAN_:
				content = "map_taiwan";
				break;
			case LEVEL_ID._LEVEL_CHINA_:
				content = "map_china";
				break;
			case LEVEL_ID._LEVEL_MINI_:
				content = "map_mini";
				break;
			case LEVEL_ID._LEVEL_USA_:
				content = "map_america";
				break;
			case LEVEL_ID._LEVEL_STAR_:
				content = "map_star";
				break;
			case LEVEL_ID._LEVEL_JP_:
				content = "map_japan";
				break;
			case LEVEL_ID._LEVEL_HK_:
				content = "map_hk";
				break;
			case LEVEL_ID._LEVEL_HL_:
				content = "map_hl";
				break;
			case LEVEL_ID._LEVEL_SYDNEY_:
				content = "map_sydney";
				break;
			case LEVEL_ID._LEVEL_PAL_:
				content = "map_pal";
				break;
			case LEVEL_ID._LEVEL_KOREA_:
				content = "map_korea";
				break;
			case LEVEL_ID._LEVEL_SWD_:
				content = "map_swd";
				break;
         	case LEVEL_ID._LEVEL_PAL5_IL_:
				content = "map_pal5il";
				break;
			case LEVEL_ID._LEVEL_PAL5_SS_:
				content = "map_pal5ss";
				break;
			case LEVEL_ID._LEVEL_DINOSAUR_:
				content = "map_dinosaur";
				break;
			case LEVEL_ID._LEVEL_AMUSEPK_:
				content = "map_AmusementPark";
				break;
			case LEVEL_ID._LEVEL_OAHU_:
				content = "map_OAHU";
				break;	
			case LEVEL_ID._LEVEL_ANTARCTICA_:
				content = "map_southpole";
				break;	
			case LEVEL_ID._LEVEL_PARIS_:
				content = "map_paris";
				break;	
			case LEVEL_ID._LEVEL_LONDON_:
				content = "map_london";
				break;
			case LEVEL_ID._LEVEL_WATER_:
				content = "map_water";
				break;
			case LEVEL_ID._LEVEL_TREASURE_:
				content = "map_treasure";
				break;

		}
        TextAsset textasset = (Resources.Load("textmap/" + content) as TextAsset) ;

        // Set print_idx to a layer index to log that layer; -1 logs nothing.
        int print_idx = -1;
        int idx = 0;
        Num0 = 0; Num1 = 0;
        for (i1 = 0; i1 < _MAP_BYTE_NUMS_; i1++)
        {
            Num0 += textasset.bytes[idx++];
        }
        for (i1 = 0; i1 < _MAP_BYTE_NUMS_; i1++)
        {
            Num1 += textasset.bytes[idx++];
        }
        NumL = ((textasset.bytes.Length - _MAP_BYTE_NUMS_) / _MAP_BYTE_NUMS_) / (Num0 * Num1);
		SYSTEM_MSG.mylog("readMapData Num0(w):"+Num0+"Num1(h):"+Num1+" l:"+NumL+" "+RootViewController.shareDelegate.gamedata.level);
		
		string line = string.Empty;
		for(int lz = 0; lz<NumL; lz++){
			if(lz==print_idx){
				line = "[L"+lz+"]-------------------------------------------------------\n[xx]";
				for(int lx = 0; lx< Num0; lx++){
					line += lx;
				}
				SYSTEM_MSG.mylog(line);
				line = string.Empty;
			}
			ArrayList vmd = new ArrayList();
			for(int ly = 0; ly< Num1; ly++){
				if(lz==print_idx){
					line += "["+ly+"]";
				}
				for(int lx = 0; lx< Num0; lx++){
					int id = 0;
					for(i1=0;i1<_MAP_BYTE_NUMS_;i1++){
						// Little-endian: bytes 16 and 1 give 16 + 256 = 272.
						id +=  textasset.bytes[idx++] * (int)Mathf.Pow(256, i1);
					}
					vmd.Add(id);
					if(lz==print_idx){
						line += " "+id;
					}
				}
				if(lz==print_idx){
					// The dump logs two map rows per message.
					if(ly%2==0){
						SYSTEM_MSG.mylog(line);
						line=string.Empty;
					}else{
						line+="\n";
					}
				}
			}
			if(lz==print_idx){
				SYSTEM_MSG.mylog(line);
			}
			mapData.Add(vmd);
		}
		loadBuildData();
		loadLandMarkData();
	}
	
	/// <summary>
	/// Chooses the move duration: a walking character uses its own speed, a running Cleaner uses
	/// the game's walk speed, and anything else 0.5 seconds.
	/// </summary>
	public void moveImageView(exSprite img, CGPoint _point){
		Char ch= null;
		foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
			if(img == ViewPlay.delegates.getIdChar(t).imgChar){
				ch= ViewPlay.delegates.getIdChar(t);
			}
		}
		float animtime = 0; 
		if(ch!=null && ch.go_state==DO_STATE_ID._DO_WALK){
			animtime =ch.mySpeed();
		}else if(Cleaner.delegates()!=null){
			animtime = RootViewController.shareDelegate.gamedata.walkSpeed;
		}else{
			animtime = 0.5f;
		}
		moveImageView(img, _point, animtime);
	}
	
	/// <summary>
	/// Moves a sprite to a tile's centre: x is the tile's left edge plus one mapsize.width,
	/// character sprites are lifted 21 pixels, and depth comes from layer 2 at that tile. Other
	/// characters and NPCs already on the tile are re-stacked at that depth plus one depth_delta
	/// step each, characters in turn order first and then NPCs.
	/// </summary>
	public void moveImageView(exSprite img, CGPoint _point, float animtime){
		CGPoint tempPoint = new CGPoint(_point.x,_point.y);
		
		Vector2 temp0 = getMapPosWithPoint(tempPoint);

		int x = (int)temp0.x + (int)(1.0f*mapsize.width);
		int y = (int)temp0.y;
		Char ch = ViewPlay.delegates.getCurrChar();
		// The current character walking left takes the depth and the sharing checks of the tile
		// below (y+1) instead.
		if(ch.imgChar==img && ch.direction==(int)DIR_ID.DIR_LEFT && 
			ch.go_state==DO_STATE_ID._DO_WALK){
			tempPoint.y += 1;
		}
		
		if(img.name.StartsWith("imgChar")){
			y -= (int)(originCharHeight*0.1f);
		}
		float offdepth = mapDepth(2,(int)tempPoint.x, (int)tempPoint.y, 0);
		int pri = 1;
		foreach(int j in RootViewController.shareDelegate.gamedata.playTurnIds){
			Char e = ViewPlay.delegates.getIdChar(j);
			if(e==null || e.imgChar == null ||
				e.imgChar==img)//me, already adjust...
				continue;
			if(CGPoint.CGPointEqualToPoint(e.currPos, tempPoint)){
				Vector3 v3 = e.imgChar.transform.position;
				v3.z = offdepth + depth_delta*pri;
				pri++;
				imgBG.setChildrenPosition(e.imgChar, v3);
			}
		}
		foreach(NPC np in npcData){
			if(CGPoint.CGPointEqualToPoint(np.npcPos, tempPoint)){
				Vector3 v3 = np.imgNPC.transform.position;
				v3.z = offdepth + depth_delta*pri;
				pri++;
				imgBG.setChildrenPosition(np.imgNPC, v3);
			}
		}

		// The current character's flower sprite goes below the sprite by a tenth of its height
		// plus one tile height, at layer-0 depth, and is shown only when the old or the new tile
		// is a road dot.
		if(img.name.StartsWith("imgChar") && ch.imgFlower!=null){
			if( ViewPlay.delegates.isReadyToPlay && animtime >0){
				imgBG.moveChild(ch.imgFlower, vt3(x, y + (int)(img.height*0.1f +(int)mapsize.height), mapDepth(0, (int)tempPoint.x, (int)tempPoint.y, 0)),animtime);
			}else{
				imgBG.setChildrenPosition(ch.imgFlower, vt3(x, y + (int)(img.height*0.1f +(int)mapsize.height), mapDepth(0, (int)tempPoint.x, (int)tempPoint.y, 0)));
			}
			int mapid = map(0, (int)tempPoint.x, (int)tempPoint.y);
			int mapidOld = map(0, (int)ch.currPos.x, (int)ch.currPos.y);
			if(Constants.isRoadDotMapID(mapidOld)){
				ch.imgFlower.active = true;
			}else if(Constants.isRoadDotMapID(mapid)){
				ch.imgFlower.active = true;
			}else
				ch.imgFlower.active = false;
			
		}
		
		// Animates only once play is ready and a duration is given; otherwise the sprite jumps.
		if(ViewPlay.delegates.isReadyToPlay && animtime >0){
			imgBG.moveChild(img, vt3(x, y, offdepth),animtime);
		}else{
			imgBG.setChildrenPosition(img, vt3(x, y, offdepth));
		}
	}

		
	/// <summary>
	/// Waits timer seconds, then centres the screen on the point.
	/// </summary>
	private IEnumerator moveScreenToPoint(float timer, CGPoint point){
		yield return new WaitForSeconds(timer);
		moveScreenToPoint(point);
	}
	public void moveScreenToPointForWait(float timer, CGPoint point){
		StartCoroutine(moveScreenToPoint(timer, point));
	}
	
	/// <summary>
	/// Records the point as currentPos and scrolls to its centre, passed through transX/transY,
	/// keeping each coordinate at or above -mapMinLand.
	/// </summary>
	public void moveScreenToPoint(CGPoint point){
	    currentPos.x = point.x;
	    currentPos.y = point.y;
	    //place screen at this position 
        Vector2 temp = getMapPosWithPoint(point);

        float x = transX(temp.x + 1.0f * mapsize.width);
        float y = -transY(temp.y);
        if (x < -mapMinLand.x)
        {
            x = -mapMinLand.x;
        }
        if(y<-mapMinLand.y)
        {
            y = -mapMinLand.y;
        }
        // The coordinates go as an "x,y" string and are parsed back as integers in waitForMove.
        waitForMove(string.Format("{0},{1}",x,y));
    }
	
	/// <summary>
	/// While a character walks or a Cleaner runs, only contentOffset is set and Update's follow
	/// code drives the target; otherwise the target is set too, so the camera jumps without easing.
	/// </summary>
	public void waitForMove(String to){
		String[] pos = to.Split(new char[]{','});
		int x = int.Parse(pos[0]);
		int y = int.Parse(pos[1]);
		Char ch = ViewPlay.delegates.getCurrChar();
		if(ch.go_state==DO_STATE_ID._DO_WALK ||
			Cleaner.delegates()!=null){
				imgBG.contentOffset = new Vector2(x,y);
		}else{
			imgBG.contentOffset = new Vector2(x,y);
			imgBG.targetOffset.x = imgBG.contentOffset.x;
			imgBG.targetOffset.y = imgBG.contentOffset.y;
		}
	}
	
	/// <summary>
	/// Finishes a walk: stops the timers, passes a carried bomb to the first other on-street
	/// character without one on the same tile, searching from whosTurn and wrapping (4 players,
	/// turn 2: 2, 3, 0, 1), snaps the sprite to its tile and has ViewPlay start the next turn 0.1 s
	/// later.
	/// </summary>
	public void endOfWalking(){
		stopWalking();

                //move to next step bomb
                if (ViewPlay.delegates.getCurrChar().withBomb)
                {
                int index = RootViewController.shareDelegate.gamedata.whosTurn;
                    for (int i = 0; i < RootViewController.shareDelegate.gamedata.totalPlayers; index++, i++)
                    {

                        index = index % RootViewController.shareDelegate.gamedata.totalPlayers;
                        Char c = ViewPlay.delegates.getChar(index);
                        if ((!c.OnStreet()) || (c == ViewPlay.delegates.getCurrChar()))
                            continue;
                        if (!c.withBomb)
                        {
                            if (CGPoint.CGPointEqualToPoint(c.currPos, ViewPlay.delegates.getCurrChar().currPos))
                            {
                                ViewPlay.delegates.getCurrChar().imgBomb.changeStick(c._id);
                                break;
                            }

                        }
                    }
                }
		if(ViewPlay.delegates.getCurrChar().imgChar!=null){
			moveImageView(ViewPlay.delegates.getCurrChar().imgChar, ViewPlay.delegates.getCurrChar().currPos, 0);
		}
        ViewPlay.delegates.Invoke("readyToNextTurn", 0.1f);
        SYSTEM_MSG.mylog("endOfWalking");
	}
	/// <summary>
	/// Cancels both walk timers, which breaks the chain in startWalking, and ends the walking
	/// animation.
	/// </summary>
	public void pauseWalking(){
		CancelInvoke("startWalking");
		CancelInvoke("checkWalkDirection");
		ViewPlay.delegates.getCurrChar().endWalkingAnimation();
	}
	
	/// <summary>
	/// Updates the facing only where the road has two directions or fewer, then pauses.
	/// </summary>
	public void stopWalking(){
		if(ViewPlay.delegates.checkRoadDirections(ViewPlay.delegates.getCurrChar().currPos)>2){
		}else
			ViewPlay.delegates.getCurrChar().updateMyDirection();
		pauseWalking();
	}
	
	/// <summary>
	/// Starts a walk after a roll. A character over cardMax cards discards first: an AI at once, a
	/// human through the card panel, which returns without walking. Nothing is scheduled if
	/// startWalking or endOfWalking is already pending. With steps left, checkWalkDirection runs
	/// now and startWalking one speed interval later; with none, endOfWalking runs.
	/// </summary>
	public void goOnMove(){
		SYSTEM_MSG.mylog("goOnMove");
		int throwCount = ViewPlay.delegates.getCurrChar().allCards.Count - RootViewController.shareDelegate.gamedata.cardMax;
		if(throwCount >0){
			if(ViewPlay.delegates.getCurrChar().isAI){
				ViewPlay.delegates.getCurrChar().checkForThrowCard(throwCount);
			}else{
				ViewPlay.delegates.startCardInfo();
				return;
			}
		}
		if(IsInvoking("startWalking") || 
			IsInvoking("endOfWalking"))
			return;
		float timer = ViewPlay.delegates.getCurrChar().mySpeed();
		if(RootViewController.shareDelegate.gamedata.step>0){
			Invoke("startWalking", (0f)+1.0f*timer);
			Invoke("checkWalkDirection", (0f)+0.0f*timer);
		}else{
			Invoke("endOfWalking", (0f)+0.0f*timer);
		}
	}

	/// <summary>
	/// One step's bookkeeping: updates the step display, then decrements gamedata.step and the
	/// destroyed-car countdown, whose end reloads the dice and walk animations.
	/// </summary>
	public void walk(){
        ViewPlay.delegates.updateStepImage();
		RootViewController.shareDelegate.gamedata.step--;
		if(ViewPlay.delegates.getCurrChar().destroyCarSteps>0){
			ViewPlay.delegates.getCurrChar().destroyCarSteps--;
			SYSTEM_MSG.mylog("destroyCarSteps : "+ViewPlay.delegates.getCurrChar().destroyCarSteps);
			if(ViewPlay.delegates.getCurrChar().destroyCarSteps==0){
				ViewPlay.delegates.getCurrChar().loadDiceAnimation();
				ViewPlay.delegates.getCurrChar().loadWalkAnimation();
			}
		}


        // A carried bomb counts down each step; if it goes off, step is set to 0 to end the walk.
        // Otherwise, while lastRound is above 0, it passes to the first other living, on-street
        // character without one on the same tile.
        if (ViewPlay.delegates.getCurrChar().withBomb)
        {
            bool bangBomb = ViewPlay.delegates.getCurrChar().imgBomb.countDownBomb();
            if (bangBomb)
            {
                RootViewController.shareDelegate.gamedata.step = 0;
            }
            else
            {
                foreach (int t in RootViewController.shareDelegate.gamedata.playTurnIds)
                {
                    Char c = ViewPlay.delegates.getIdChar(t);
                    if (c.char_state == CHAR_STATE_ID.DIED || (c == ViewPlay.delegates.getCurrChar()))
                        continue;
                    if (!c.OnStreet())
                        continue;
                    if ((ViewPlay.delegates.getCurrChar().imgBomb.lastRound > 0) && (!c.withBomb))
                    {
                        if (CGPoint.CGPointEqualToPoint(c.currPos, ViewPlay.delegates.getCurrChar().currPos))
                        {
                            ViewPlay.delegates.getCurrChar().imgBomb.changeStick(c._id);
                            break;
                        }

                    }
                }

            }
        }
	}
	
	/// <summary>
	/// Walking loop: reschedules itself every speed interval and queues checkWalkDirection at once,
	/// so each tick moves one tile, and checkForMapEvent runs before that queued move, on the tile
	/// already entered. At zero steps the walk stops, and when no event took over, endOfWalking
	/// follows one interval later.
	/// </summary>
	public void startWalking(){
        float timer = ViewPlay.delegates.getCurrChar().mySpeed();
		Invoke("startWalking", timer);
		Invoke("checkWalkDirection", 0f);
		bool somethingCharge = checkForMapEvent();
		if(RootViewController.shareDelegate.gamedata.step<=0){
			ViewPlay.delegates.updateStepImage();
			if(somethingCharge){
				if(IsInvoking("startWalking") || IsInvoking("endOfWalking"))
					stopWalking();
				return;
			}
			stopWalking();

			Invoke("endOfWalking", timer);
		}
	}
	
	/// <summary>
	/// Depth for a sprite: 100 per layer from (3-l), then minus y, minus a hundredth of x, plus
	/// priority*0.001. Layer 0 at (2,3) gives 300 + 97.00001 + 0.98, about 397.98, and layer 2
	/// there about 197.98, so layer dominates, then row, then column.
	/// </summary>
	public float mapDepth(int l, int x, int y, int priorty){
		return (3-l)*depth_delta*100000f+(100.00001f-1*y)+(1-0.010000001f*x)+depth_delta*priorty;
	}
	/// <summary>
	/// Writes one cell at row-major index y*Num0+x; a write outside the checked range is logged and
	/// dropped.
	/// </summary>
	public void writeMap(int l, int x, int y, int newid){
		ArrayList v= (ArrayList)mapData[l];
		if(l<mapData.Count && y*Num0+x<v.Count && y>=0 && x>=0)
			v[y*Num0+x] = newid;
		else{
			Debug.Log("writeMap --- out of map's size");
		}
	}
	/// <summary>
	/// Reads one cell; a read outside the checked range is logged and returns 0, which callers
	/// treat as an empty tile.
	/// </summary>
	public int map(int l,int x,int y){
		ArrayList v= (ArrayList)mapData[l];
		if(l<mapData.Count && y*Num0+x<v.Count && y>=0 && x>=0)
			return (int)v[y*Num0+x];
		Debug.Log(string.Format("map --- out of map's size {0} {1} {2}",l,x,y));
		return 0;
	}
	
	/// <summary>
	/// Same projection loadMapImage uses for a tile's top-left: with Num0=20, point (2,3) gives x =
	/// 18*92 - mapMinLand.x and y = 5*46 - mapMinLand.y.
	/// </summary>
	public Vector2 getMapPosWithPoint(CGPoint point){
		float x = (point.x - point.y + Num0 - 1) * mapsize.width - mapMinLand.x;
		float y = (point.x + point.y) * mapsize.height - mapMinLand.y;
		return new Vector2(x,y);
	}
	public exSprite getMapImage(CGPoint point)
	{
		int index=0;
		for(int y=0;y<(int)point.y+1;y++){
			for(int x=0;x< Num0;x++){
				if(map(0,x,y) > 0){
					index ++;
				}
				if(x == (int)point.x && y == (int)point.y)
					break;
			}
		}
		return null;
	}
	
	/// <summary>
	/// These three helpers each create an NPC with a fixed id, place it at the point and add it to
	/// npcData.
	/// </summary>
	public void useLandmine(CGPoint point){
		NPC np = NPC.newNPC((int)NPC_ID._NPC_FREE_LANDMINE_);
		np.setAt(point);
		npcData.Add(np);
	}
	public void useBomb(CGPoint point){
			NPC np = NPC.newNPC((int)NPC_ID._NPC_FREE_BOMB_);
			np.setAt(point);
		npcData.Add(np);
	}
	public void useBarrier(CGPoint point){
		NPC np = NPC.newNPC((int)NPC_ID._NPC_FREE_BARRIER_);
		np.setAt(point);
		npcData.Add(np);
	}
	
	/// <summary>
	/// All NPCs with the id, in npcData order.
	/// </summary>
	public List<NPC> getNPCs(int npcid){
		List<NPC> l = new List<NPC>();
		foreach(NPC np in npcData){
			if(np.npcId == npcid)
				l.Add(np);
		}
		return l;
	}
	/// <summary>
	/// NPCs whose checkIsSelf accepts the point.
	/// </summary>
	public List<NPC> getNPCsAt(CGPoint point){
		List<NPC> l = new List<NPC>();
		foreach(NPC np in npcData){
			if(np.checkIsSelf(point))
				l.Add(np);
		}
		return l;
	}
	/// <summary>
	/// First NPC with the id that checkIsSelf places at the point, or null.
	/// </summary>
	public NPC getNPC(int npcid, CGPoint point){
		foreach(NPC np in npcData){
			if(np.checkIsSelf(point)&& np.npcId == npcid)
				return np;
		}
		return null;
	}
	/// <summary>
	/// First NPC with the id anywhere on the board, or null.
	/// </summary>
	public NPC getNPC(int npcid){
		foreach(NPC np in npcData){
			if(np.npcId == npcid)
				return np;
		}
		return null;
	}
	/// <summary>
	/// Lots with the given building id, in unBuildData order.
	/// </summary>
	List<BuildData> getBuilds(int buBuildingId){
		List<BuildData> l = new List<BuildData>();
		foreach(BuildData b in unBuildData){
			if(b.buBuildingId == buBuildingId)
				l.Add(b);
		}
		return l;
	}
	/// <summary>
	/// Finds the lot owning a tile. Tiles with B/T road ids first step one tile left (vertical) or
	/// up (horizontal). An exact anchor match wins; otherwise each non-plain-land lot claims a 2x2
	/// block starting one row above its anchor, and one column left when it faces left, so a
	/// right-facing building anchored at (5,7) covers the block from (5,6). Returns null when no
	/// lot matches.
	/// </summary>
	public BuildData getBuildData(int x, int y){
		MAP_ID n = (MAP_ID)map(0,x,y);
		CGPoint pos = CGPoint.CGPointMake(x,y);
		switch(n){
		case MAP_ID.MAP_B_ROAD_VERTICAL:
		case MAP_ID.MAP_T_ROAD_VERTICAL:
			pos.x--;
		break;
		case MAP_ID.MAP_B_ROAD_HORIZONTAL:
		case MAP_ID.MAP_T_ROAD_HORIZONTAL:
			pos.y--;
		break;
		}
		foreach(BuildData b in unBuildData){
			if(CGPoint.CGPointEqualToPoint(b.buPos, pos)){
				return b;
			}
		}
		CGSize onepeice = new CGSize(2,2);
		foreach(BuildData b in unBuildData){
			if(b.buType == (int)LAND_ID._LAND_){//land is done.
				continue;
			}
			CGPoint p = b.buPos;
			switch((DIR_ID)b.buDir){
			case DIR_ID.DIR_LEFT:
				p = CGPoint.CGPointMake(p.x-1, p.y-1);
				break;
			default:
				p = CGPoint.CGPointMake(p.x, p.y-1);
				break;
			}
			if(CGRect.CGRectContainsPoint(CGRect.CGRectMake(p.x, p.y, onepeice.width, onepeice.height), pos)){
				return b;
			}
		}
		return null;
	}
	/// <summary>
	/// The Vector2 and CGPoint overloads truncate to ints and use the tile lookup.
	/// </summary>
	public BuildData getBuildData(Vector2 pos){
        return getBuildData((int)pos.x, (int)pos.y);
	}
	public BuildData getBuildData(CGPoint pos){
		return getBuildData((int)pos.x, (int)pos.y);
	}
	
		/// <summary>
		/// Buys or upgrades the lot at selectPoint. eventId packs building id * _LAND_MAX_ + state.
		/// An exact multiple is rolled back to the previous id with state _LAND_MAX_, for plain
		/// land when the id is the hospital's and for building lots past it: (id+1)*_LAND_MAX_ + 0,
		/// which checkLandsOwner produces when floor+1 equals _LAND_MAX_, returns to id with state
		/// _LAND_MAX_.
		/// </summary>
		public void buyLand(int eventId){
			Char ch = ViewPlay.delegates.getCurrChar();
			BuildData bu = getBuildData(selectPoint);
			int convrt0 = eventId/(int)LAND_STATE._LAND_MAX_;
			int convrt1 = eventId%(int)LAND_STATE._LAND_MAX_;
			if(bu.buType == (int)LAND_ID._LAND_&& convrt0==(int)BUILDING_ID._BUILDING_HOSPITAL_
				&& convrt1==(int)LAND_STATE._LAND_NONE_){
				convrt0 --;
				convrt1 += (int)LAND_STATE._LAND_MAX_; 
			}else if(bu.buType == (int)LAND_ID._LAND_BUILDING_&& convrt0 > (int)BUILDING_ID._BUILDING_HOSPITAL_
				&& convrt1==(int)LAND_STATE._LAND_NONE_){
				convrt0 --;
				convrt1 += (int)LAND_STATE._LAND_MAX_; 
			}
			bu.buBuildingId = convrt0;
			bu.upgradeLand(ch._id);
			// Pays the buy price for the new building id and state from the character's cash.
			ch.pay(bu.getBuyPay(bu.buBuildingId, convrt1), "cash", -2);
			ViewPlay.delegates.updateCharNumberInfoImage();
		}
		public int searchNextMapId(int maplayer, int x, int y){
			return -1;
		}
		/// <summary>
		/// Returns every [layer, x, y] whose value equals mapid, in layer, row, column order.
		/// </summary>
		public List<List<int>> searchMapForId(int mapid){
			List<List<int>> re = new List<List<int>>();
			for(int i = 0; i < NumL; i++)
			    for (int j = 0; j < Num1; j++)
                    for (int k = 0; k < Num0; k++)
                    {
                        if (map(i, k, j) == mapid)
                        {
                            List<int> tt = new List<int>();
                            tt.Add(i);
                            tt.Add(k);
                            tt.Add(j);
                            re.Add(tt);
                        }
                    }
			return re;
		}
    /// <summary>
    /// Lots owned by who, in unBuildData order.
    /// </summary>
    public List<BuildData> searchLandsForOwner(int who)
	{
		List<BuildData> re = new List<BuildData>();
		foreach(BuildData bu in unBuildData){
			if(bu.buOwner == who)
			{
				re.Add(bu);
			}
		}
		return re;
	}
	
	/// <summary>
	/// Returns "x,y" for every road tile (layer-0 id 1–100) with no on-street character on it and
	/// nothing on layer 2.
	/// </summary>
	public List<string> searchEmptyRoad(){
		List<string> re = new List<string>();
		for(int i = 0; i < Num0*Num1; i++){
			int x = i % Num0;
			int y = i / Num0;
			int id = map(0,x,y);
			//road
			if(id>0 && id <101){
				bool empty = true;
				foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
					Char c = ViewPlay.delegates.getIdChar(t);
					if(c.OnStreet() && CGPoint.CGPointEqualToPoint(c.currPos, CGPoint.CGPointMake(x,y))){
						empty = false;
					}
				}
				if(map(2, x, y)>0){
					empty = false;
				}
				if(empty){
					re.Add(""+x+","+y);
				}
			}
		}
		return re;
	}

	/// <summary>
	/// Collects the run of lots sharing one strip of sign tiles with the lot at landPos; a
	/// building-type lot is a run by itself. Otherwise the sign row below it (right-facing) or the
	/// sign column to its right is scanned both ways while the sign continues, and lots in that
	/// span whose layer-0 id is MAP_PUT_BUILD+owner are added, or every lot when owner is -2. The
	/// last element is always the run length as an int.
	/// </summary>
	public ArrayList caculateSequenceLand(CGPoint landPos, int owner){
		ArrayList seque = new ArrayList();
		BuildData b = getBuildData(landPos);
		if(b==null){
			return seque;
		}
		int countStart = 0;
		int countEnd = 0;
		switch((LAND_ID)b.buType){
		case LAND_ID._LAND_BUILDING_:
			seque.Add(b);
			break;
		default:
			switch((DIR_ID)b.buDir){
			case DIR_ID.DIR_RIGHT://._|.
				// Signs at columns 4–7 with the lot at column 5 give countStart 4 and countEnd 7,
				// a run length of 4; the backward scan stops before index 0.
				for(int i=(int)b.buPos.x; i > 0; i--){
					if(map(0, i, (int)b.buPos.y+1)==(int)MAP_ID.MAP_SIGN_ROAD_HORIZONTAL_TURN_LEFT){
						countStart = i;
					}else{
						break;
					}
				}
				for(int i=(int)b.buPos.x; i < Num0; i ++){
					if(map(0, i, (int)b.buPos.y+1)==(int)MAP_ID.MAP_SIGN_ROAD_HORIZONTAL_TURN_LEFT){
						countEnd = i;
					}else{
						break;
					}
				}
				for(int i=countStart; i <= countEnd; i++){
					if( (owner!=-2 && map(0, i, (int)b.buPos.y) == (int)MAP_ID.MAP_PUT_BUILD*1+owner ) ||
						owner == -2){
						BuildData b1 = getBuildData(i, (int)b.buPos.y);
						seque.Add(b1);
					}
				}
				break;	
			default://|--'
				for(int i=(int)b.buPos.y; i > 0; i--){
					if(map(0, (int)b.buPos.x+1, i)==(int)MAP_ID.MAP_SIGN_ROAD_VERTICAL_TURN_RIGHT){
						countStart = i;
					}else{
						break;
					}
				}
				for(int i=(int)b.buPos.y; i < Num1; i ++){
					if(map(0, (int)b.buPos.x+1, i)==(int)MAP_ID.MAP_SIGN_ROAD_VERTICAL_TURN_RIGHT){
						countEnd = i;
					}else{
						break;
					}
				}
				for(int i=countStart; i <= countEnd; i++){
					if( (owner!=-2 && map(0, (int)b.buPos.x, i) == (int)MAP_ID.MAP_PUT_BUILD*1+owner)||
						owner == -2){
						BuildData b1 = getBuildData((int)b.buPos.x, i);
						seque.Add(b1);
					}
				}
				break;
			}
			break;
		}
		seque.Add(countEnd-countStart+1);
		return seque;
	}
		
	/// <summary>
	/// doCmp limits the run to lots with the same owner as the lot at landPos, while false takes
	/// every lot (-2); a tile with no lot gives an empty list.
	/// </summary>
	public ArrayList caculateSequenceLand(CGPoint landPos, bool doCmp){
		if (getBuildData(landPos) != null)
        {
            if (doCmp)
                return caculateSequenceLand(landPos, getBuildData(landPos).buOwner);
            else
                return caculateSequenceLand(landPos, -2);
		}
		else
			return new ArrayList();
	}
	/// <summary>
	/// Rent for a lot: the sum of getLandFee over same-owner lots in its run, times 0.8 when there
	/// is more than one, and doubled when the owner holds the whole run. Three of four lots at 100
	/// each give 240, all four give 640, and a single lot pays its own fee.
	/// </summary>
	public int caculateLandFees(CGPoint landPos){
 
		ArrayList seque = caculateSequenceLand(landPos, true);
		int max = (int)seque[seque.Count-1];
		float fees = 0;
		seque.RemoveAt(seque.Count-1);
		foreach(BuildData b in seque){
			fees += b.getLandFee();
		}
		if(seque.Count > 1)
		{
			fees *= 0.8f;
		}
		if(seque.Count > 1 && seque.Count==max)
		{
			fees *= 2;
		}
		return (int)fees;
	}
	/// <summary>
	/// Counts the lots owned by owner.
	/// </summary>
	public int checkOwnedLand(int owner){
		int c = 0;
		foreach(BuildData b in unBuildData){
			if(b.buOwner == owner)
				c ++;
		}
		return c;
	}
	/// <summary>
	/// Advances the current character one tile: at a junction with more than two directions it
	/// picks clockwise or not at random, updates its facing, moves currPos and currentPos one step
	/// (up is y-1, left is x-1), scrolls, moves the sprite with a timed move and then calls walk to
	/// count the step.
	/// </summary>
	public void checkWalkDirection(){
		Char ch = ViewPlay.delegates.getCurrChar();
		ch.enableSelectDir = false;
		if(ViewPlay.delegates.checkRoadDirections(currentPos)>2)
			ch.dirclockwise = Constants.rand.Next(2)==0;
		ch.updateMyDirection();
		ch.startWalkingAnimation();
		currentPos.x = ch.currPos.x;
		currentPos.y = ch.currPos.y;
		
		switch((DIR_ID)ch.direction){
		case DIR_ID.DIR_UP:
			currentPos.y -=1;
			break;
		case DIR_ID.DIR_DOWN:
			currentPos.y +=1;
			break;
		case DIR_ID.DIR_LEFT:
			currentPos.x -=1;
			break;
		case DIR_ID.DIR_RIGHT:
			currentPos.x +=1;
			break;
		}
		ch.currPos.x = currentPos.x;
		ch.currPos.y = currentPos.y;
		moveScreenToPoint(ch.currPos);
		moveImageView(ViewPlay.delegates.getCurrChar().imgChar, ch.currPos);
		
		walk();
	}
	/// <summary>
	/// Decides what landing on a lot starts, returning true when an event was started. Unowned: an
	/// awake character gets a sealed notice, a no-money notice or the buy event with code
	/// buType*_LAND_MAX_. Own lot: if upgradable, companies with a develop id go to development,
	/// else the sealed or money notice or the upgrade event for the next floor; if not, companies
	/// start development and NPC work shows a board. Another owner's lot starts the charge event
	/// and returns its result.
	/// </summary>
	public bool checkLandsOwner(CGPoint landPos){
		BuildData bu = getBuildData(landPos);
		if(bu == null){
			return false;
		}
		int upgradePay = bu.getUpgradePay();
		if(bu.buOwner == -1){
			if(ViewPlay.delegates.getCurrChar().isAwake() == false){
				return false;
			}
			if(bu.isSealed())
			{
                ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_LAND_SEALED_, (int)BOARD_ID._BOARD_SYSTEM_, null);
			}
			else if(ViewPlay.delegates.getCurrChar().money < upgradePay){
				ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_NO_MONEY_, (int)BOARD_ID._BOARD_SYSTEM_, null);
			}else{
			ViewPlay.delegates.startUpgradeLandEvent(bu.buType*(int)LAND_STATE._LAND_MAX_);
			}
			//buy
		}else if(bu.buOwner == ViewPlay.delegates.getCurrChar()._id){
			if(ViewPlay.delegates.getCurrChar().isAwake() && bu.isUpGradable()){
				if(bu.buBuildingId == (int)BUILDING_ID._BUILDING_COMPANY_ && bu.buDevelopId != -1){
                    if (ViewPlay.delegates.checkNPCWork())
                    {
                        ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_LAND_, ViewPlay.delegates.getCurrChar().stickState(), -1, -1, null);
                    }
                    else
                    {
                        ViewPlay.delegates.Invoke("startDevelopEvent", 0f);
                    }
				}else//check for sealed
				if(bu.isSealed())
				{
                    ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_LAND_SEALED_, (int)BOARD_ID._BOARD_SYSTEM_, null);
				}else if(ViewPlay.delegates.getCurrChar().money < upgradePay){
					ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_NO_MONEY_, (int)BOARD_ID._BOARD_SYSTEM_, null);
				}else{
					ViewPlay.delegates.startUpgradeLandEvent(bu.buBuildingId*(int)LAND_STATE._LAND_MAX_ + bu.buFloor+1);
					//upgrade
				}
			}else{
				if(ViewPlay.delegates.getCurrChar().isAwake() && bu.buBuildingId == (int)BUILDING_ID._BUILDING_COMPANY_ && bu.buDevelopId == -1)
				{
					ViewPlay.delegates.Invoke("startDevelopEvent", 0f);
					return true;
				}
                if (ViewPlay.delegates.checkNPCWork())
                {
                    ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_LAND_,ViewPlay.delegates.getCurrChar().stickState() , -1, -1, null);
                    return true;
                }
				if(bu.buBuildingId == (int)BUILDING_ID._BUILDING_COMPANY_)
				{
					ViewPlay.delegates.Invoke("startDevelopEvent", 0f);
					return true;
				}
				return false;
			}
		}else{
			return ViewPlay.delegates.startChargeLandEvent();
		}
		return true;
	}
	
	/// <summary>
	/// Runs for the tile in currentPos on each walking tick and returns true when something takes
	/// over the turn. With steps left only barriers, Santa Claus for cars and motorbikes, banks and
	/// transfer points act; on the last step, NPCs on layer 2, then layer-1 road events, then
	/// layer-0 lots are checked, in that order.
	/// </summary>
	public bool checkForMapEvent(){
		int x = (int)currentPos.x;
		int y = (int)currentPos.y;
		Char ch = ViewPlay.delegates.getCurrChar();
		selectPoint.x = ch.currPos.x;
		selectPoint.y = ch.currPos.y;
		int id = map(2,x,y);
		
		// Steps remain: mark the character as walking. A destroyed car whose countdown has reached
		// zero clears its flag and restarts startWalking in 0.5 s.
		if(RootViewController.shareDelegate.gamedata.step>0){
            ch.go_state = DO_STATE_ID._DO_WALK;
			if(ch.withDestroyCar && ch.destroyCarSteps==0){
				ch.withDestroyCar = false;
				Invoke("startWalking", 0.5f);
				return true;
			}
			//npc event
			//step > 0, stop when on the map: roadblock,
			switch(id){
			case (int)NPC_ID._NPC_SANTA_CLAUS_:
				if (ch.isDriveCar() || ch.isDriveMoto ())
                {
                    pauseWalking(); 
                    NPC np = getNPC(id, CGPoint.CGPointMake(x,y));
                    if(np!=null){
                        np.Invoke("work",0f);
                    }
                    return true;
				}
				break;
			case (int)NPC_ID._NPC_FREE_BARRIER_:
				pauseWalking();
				NPC np2 = getNPC(id, CGPoint.CGPointMake(x,y));
				if(np2!=null){
					np2.Invoke("work",0f);
				}
				return true;
			}
			//road and building
			id = map(1,x,y);
			switch(id){
			case (int)MAP_ID.MAP_ROAD_BANK://bank
                // Passing a bank is skipped while step still equals gamedata.steps. On holidays
                // humans get a notice and AI keep walking; an open bank starts the bank event, and
                // a closed one shows a notice to humans and lets AI pass. Every handled case
                // pauses the walk.
                if (RootViewController.shareDelegate.gamedata.steps != RootViewController.shareDelegate.gamedata.step)
                {
                    if (ViewPlay.delegates.getCurrChar().isAwake() == false)
                    {
                        return false;
                    }
                    if (RootViewController.shareDelegate.gamedata.isHoliday() && ch.isAI==false)
                    {
                        ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY , (int)LOCAL_DALIY_ID._DALIY_BANK_HOLIDAY_, (int)BOARD_ID._BOARD_SYSTEM_, null);
                    }
                    else
                    {
                        if (RootViewController.shareDelegate.gamedata.isHoliday())
                        {
                            return false;//AI
                        }
                        if (ViewPlay.delegates.getCurrChar().isBankOpen())
                        {
                            ViewPlay.delegates.Invoke("startBankEvent", 0f);
                        }
                        else if (ViewPlay.delegates.getCurrChar().isAI == false)
                        {
                            ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_BANK_CLOSED_, (int)BOARD_ID._BOARD_SYSTEM_, null);
                        }
                        else
                        {
                            return false;
                        }
                    }
					pauseWalking();
					return true;
                }
				break;
			case (int)MAP_ID.MAP_ROAD_TRANSPORT_POINT://transfer...
				// A transfer point stops the walk only when the last value of checkForNextStep's
				// last entry is 0.
				List<List<int>> t = ViewPlay.delegates.getCurrChar().checkForNextStep(1, true);
				int next = t[t.Count-1][t[t.Count-1].Count-1];
				if(next==0){
					pauseWalking();
					ViewPlay.delegates.Invoke("startTransferPoint", 0f);
					return true;
				}
			break;
			}
			return false;
		}
        // Last step: a bomb whose lastRound is 0 goes off here and ends the turn.
        ch.go_state = DO_STATE_ID._DO_WALK_END_1;
		if(ch.withBomb && ch.imgBomb.lastRound==0){
            ch.go_state = DO_STATE_ID._DO_WALK_END;
			ch.imgBomb.fireBomb();
			return true;
		}
		// Any listed NPC on the landing tile takes the turn, even when getNPC finds none to run.
		switch(id){
		//npc
		case (int)NPC_ID._NPC_FREE_BARRIER_:
		case (int)NPC_ID._NPC_FREE_BOMB_:
		case (int)NPC_ID._NPC_GOD0_:
		case (int)NPC_ID._NPC_GOD1_:
		case (int)NPC_ID._NPC_GOD2_:
		case (int)NPC_ID._NPC_GOD3_:
		case (int)NPC_ID._NPC_FREE_LANDMINE_:
		case (int)NPC_ID._NPC_FREE_MINE_:
		case (int)NPC_ID._NPC_FREE_MONSTER_:
		case (int)NPC_ID._NPC_BEETLE_:
		case (int)NPC_ID._NPC_GOLEM_:
		case (int)NPC_ID._NPC_STONE_:
		case (int)NPC_ID._NPC_STONE2_:
		case (int)NPC_ID._NPC_STONE3_:
		case (int)NPC_ID._NPC_STONE4_:
		case (int)NPC_ID._NPC_MONSTER_:
		case (int)NPC_ID._NPC_MONSTER2_:
		case (int)NPC_ID._NPC_SANTA_CLAUS_:
			NPC np = getNPC(id, CGPoint.CGPointMake(x,y));
			if(np!=null){
				np.Invoke("work",0f);
			}
			return true;
			//dest road
		default:
            ch.go_state = DO_STATE_ID._DO_WALK_END;
			id = map(1,x,y);
			switch(id){
			case (int)MAP_ID.MAP_ROAD_MINE_1:
			case (int)MAP_ID.MAP_ROAD_MINE_2:
			case (int)MAP_ID.MAP_ROAD_MINE_3:
				RootViewController.shareDelegate.playSound("destiny");
				int diceid = 0;
				int[] diceidList = {(int)LOCAL_MINE_ID._MINE_5_,(int)LOCAL_MINE_ID._MINE_10_,(int)LOCAL_MINE_ID._MINE_15_};
				// Mine tiles index the reward table by id - MAP_ROAD_MINE_1, so the three mine ids
				// must stay consecutive.
				diceid = diceidList[id - (int)MAP_ID.MAP_ROAD_MINE_1];
				ArrayList alist = Game.arrayWithObjects(diceid);
				ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_MINE_, ch._id, -1,alist);
				return true;
			case (int)MAP_ID.MAP_ROAD_MAGICA://magica...
				RootViewController.shareDelegate.playSound("destiny");
				int cardid = ViewPlay.delegates.getCurrChar().getRandCard();
				ArrayList alist1 = Game.arrayWithObjects(cardid);
				ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_DALIY, (int)LOCAL_DALIY_ID._DALIY_MAGICA_, ch._id, -1,alist1);
				return true;
			case (int)MAP_ID.MAP_ROAD_TRANSPORT_POINT://transfer...
				pauseWalking();
				ViewPlay.delegates.Invoke("startTransferPoint", 0f);
				return true;
			case (int)MAP_ID.MAP_ROAD_OPPORTUNITY://opportunity
				if(ViewPlay.delegates.getCurrChar().isAwake()){
					ViewPlay.delegates.Invoke("startMagicEvent", 0f);
					return true;
				}
				break;
			case (int)MAP_ID.MAP_ROAD_LOTTERY://lottery
				if(ViewPlay.delegates.getCurrChar().isAwake()){
					ViewPlay.delegates.Invoke("startLotteryEvent", 0f);
					return true;
				}
				break;
			case (int)MAP_ID.MAP_ROAD_NEWSPAPER://newspaper
				ViewPlay.delegates.Invoke("startNewsEvent",0f);
				return true;
			case (int)MAP_ID.MAP_ROAD_UNFORTUNATE://destiny
				ViewPlay.delegates.Invoke("startDestinyEvent", 0f);
				return true;
			case (int)MAP_ID.MAP_ROAD_HOSPITAL://hospital
				// Hospital and prison show a board only when some player has days left there.
				foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
					Char c = ViewPlay.delegates.getIdChar(t);
					if(c.inHospitalDays() > 0)
					{
		               ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_DALIY , (int)LOCAL_DALIY_ID._DALIY_HOSPITAL_, -1, -1, null);
					   return true;
					}
				}
				break;
			case (int)MAP_ID.MAP_ROAD_PRISON://prison
				foreach(int t in RootViewController.shareDelegate.gamedata.playTurnIds){
					Char c = ViewPlay.delegates.getIdChar(t);
					if(c.inJailDays() > 0)
					{
		               ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_DALIY , (int)LOCAL_DALIY_ID._DALIY_PRISON_, -1, -1, null);
					   return true;
					}
				}
				break;
			case (int)MAP_ID.MAP_ROAD_STARMAN://star card game event
			case (int)MAP_ID.MAP_ROAD_PREDICT1:
			case (int)MAP_ID.MAP_ROAD_ROULETTE:
			case (int)MAP_ID.MAP_ROAD_BINGO:
			case (int)MAP_ID.MAP_ROAD_WHEEL:
                if (ViewPlay.delegates.getCurrChar().isAwake())
                {
                    // The game event number is the id's offset from MAP_ROAD_STARMAN plus one, so
                    // STARMAN itself gives 1.
                    ViewPlay.delegates.StartCoroutine(ViewPlay.delegates.startGameEvent(id - (int)MAP_ID.MAP_ROAD_STARMAN + 1));
                    return true;
                }
				break;
			case (int)MAP_ID.MAP_ROAD_CARDSTORE://card store
				if(ViewPlay.delegates.getCurrChar().isAwake()){
					ViewPlay.delegates.Invoke("startCardStoreEvent", 0.1f);
					return true;
				}
				break;
			// Landing on a bank, unlike passing it, always takes the turn for an awake character,
			// holiday or not.
			case (int)MAP_ID.MAP_ROAD_BANK://bank, emergency loan
                if (ViewPlay.delegates.getCurrChar().isAwake() == false)
                {
                    return false;
                }
                if (RootViewController.shareDelegate.gamedata.isHoliday())
                {
                    ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY , (int)LOCAL_DALIY_ID._DALIY_BANK_HOLIDAY_, (int)BOARD_ID._BOARD_SYSTEM_, null);
                }
                else if (ViewPlay.delegates.getCurrChar().isBankOpen())
                {
                    ViewPlay.delegates.Invoke("startBankEvent", 0.1f);
                }
                else
                {
                    ViewPlay.delegates.startSystemBoardEvent((int)LOCAL_ID._LOCAL_DALIY , (int)LOCAL_DALIY_ID._DALIY_BANK_CLOSED_, (int)BOARD_ID._BOARD_SYSTEM_, null);
                }
				return true;
			}
			//dest land
			id = map(0,x,y);
			// Land tiles resolve to their lot's anchor in selectPoint; an unowned lot with stick
			// state _LOCAL_CHAR_END_3_ gets its own board, and otherwise checkLandsOwner decides.
			switch(id){
			case (int)MAP_ID.MAP_LAND_: case (int)MAP_ID.MAP_LAND_BUILD_1:
			case (int)MAP_ID.MAP_LAND_BUILD_4: case (int)MAP_ID.MAP_LAND_BUILD_6:
				BuildData bu = getBuildData(x,y);
				selectPoint.x = bu.buPos.x;
				selectPoint.y = bu.buPos.y;
                if (bu.buOwner == -1 && ViewPlay.delegates.getCurrChar().stickState() == (int)LOCAL_CHAR_ID._LOCAL_CHAR_END_3_)
                {
                    ViewPlay.delegates.waitForSystemBoard(0f, (int)LOCAL_ID._LOCAL_LAND_, (int)LOCAL_CHAR_ID._LOCAL_CHAR_END_3_, -1, -1, null);
                    return true;
                }
				return checkLandsOwner(bu.buPos);
			}
			return false;
		}
		
	}
}
