/*
 * Manages one board NPC as a component on the play view's object: its grid cell, its sprite on the
 * background, and what happens when the current character reaches it. Layer 2 of the background
 * map records which NPC id occupies each cell. Every placement and move writes that layer, and
 * releaseSelf clears it and drops the npcData entry. work dispatches on npcId to quiz, gift,
 * hospital, dog and god events. God NPCs chain through coroutines (stick animation, delay,
 * npcBonusTime) that end in system boards, while loadData and saveData round-trip five fields as a
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPC : ViewBase
{
	private exSprite imgNPCAni;
	public	exSprite imgNPC;
	
	public int	npcId;
	public int	npcType;
	public int	npcResetRound;
	public int	npcState;
	public CGPoint	npcPos;
	
	/// <summary>
	/// Destroys the attached animation object, detaches the sprite from the background and destroys
	/// this component; it returns null so a caller can clear its reference in one assignment.
	/// </summary>
	public NPC removeNPC()
	{
		if( imgNPCAni != null ){
			Destroy( imgNPCAni.gameObject ); imgNPCAni = null; }
		if( imgNPC != null ){
			ViewPlay.imgBG.imgBG.removeChild(imgNPC); imgNPC=null; }
		Destroy( this ); return null;
	}
	public void releaseSelf()
	{
		// Clears the speech index, unregisters from npcData and clears the map cell from the
		// current npcPos, so npcPos must still be the occupied cell when this runs.
		MainInfoView.delegates().npcSpeakIndex = -1;
		ViewPlay.imgBG.npcData.Remove(this);
		ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,0);
		removeNPC();
	}
	// Use this for initialization
	void Awake () {

	}
	
	void OnDestroy () {

	}
	#region NPC 建立亂數位置
	
	public static NPC newNPC(int npcid)
	{
		// Creates an NPC with no map registration; the cell is written only when loadData,
		// putNPCAt, setAt or newGodNPC places it.
		NPC newNPC = ViewPlay.delegates.gameObject.AddComponent<NPC>();
		newNPC.npcResetRound = -1;
		newNPC.npcId = npcid;
		newNPC.npcPos = new CGPoint();
		return newNPC;
	}
	public static NPC newGodNPC(int npcid)
	{
		// Each entry is an "x,y" cell string; when there is no empty road the method returns null
		// without creating an NPC.
		List<string> roadlist = ViewPlay.imgBG.searchEmptyRoad();
		if( roadlist.Count == 0 ){ return null; }
		string[] posText = roadlist[ Constants.rand.Next(roadlist.Count) ].Split(new char[]{','});
		CGPoint mapPos = CGPoint.CGPointMake(int.Parse(posText[0]),int.Parse(posText[1]));
		NPC npc = newNPC(npcid);
		npc.npcPos = mapPos;
		ViewPlay.imgBG.writeMap(2,(int)npc.npcPos.x,(int)npc.npcPos.y,npc.npcId);
		return npc;
	}
	#endregion
	public void becomeGoodGod()
	{
		// Turns a bad god into its good counterpart (814→810, 815→811, 816→812, 817→813, 819→818),
		// swaps the sprite and rewrites the map id; other ids are left unchanged.
		bool is_god = false;
		switch( npcId )
		{
		case 814: is_god = true; npcId = 810; break;
		case 815: is_god = true; npcId = 811; break;
		case 816: is_god = true; npcId = 812; break;
		case 817: is_god = true; npcId = 813; break;
		case 819: is_god = true; npcId = 818; break;
		}
		if( is_god )
		{
			string npcName = "npc_"+npcId;
			setSpriteImage(imgNPC.gameObject,loadAtlas("map_npc_Atlas"),npcName+"@2x");
			ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,npcId);
		}
	}
	
	public bool checkIsSelf(CGPoint point)
	{
		return CGPoint.CGPointEqualToPoint(npcPos,point);
	}
	public void updateNPCImage(float duration)
	{
		// The sprite is created once, on first call; later calls only reposition it.
		if( imgNPC == null )
		{
			string npcName = "npc_"+npcId;
			exAtlas atlas = loadAtlas("map_npc_Atlas");
			switch(npcId)
			{
			case 801:
			case 802:
			case 803:
			case 804:
			case 805:
			case 806:
				// For 801–806, an odd (layer-3 tile − 541) picks the "_2" sprite when the atlas
				// has it: tile 542 gives 1 and uses it, 543 gives 2 and does not, and tiles below
				// 541 yield 0 or −1 because C# remainder keeps the sign.
				if( ((ViewPlay.imgBG.map(3,(int)npcPos.x,(int)npcPos.y)-541)%2) == 1 && atlas.GetIndexByName(npcName+"_2@2x") != -1 ) { npcName+="_2@2x"; }
				break;
			}
			// The "_2" branch has already appended "@2x", so the suffix is added only for the
			// plain name.
			if( !npcName.EndsWith("@2x") ) { npcName+="@2x"; }
			imgNPC = createExSprite(npcName,npcName+" ("+(int)npcPos.x+","+(int)npcPos.y+")",atlas,exPlane.Anchor.MID_CENTER);
			ViewPlay.imgBG.imgBG.addChild(imgNPC);
			SYSTEM_MSG.mylog("create npc image "+imgNPC.name);
		}
		// The screen position is the map position shifted by the map width, with depth taken from
		// layer 2; a duration of 0 places the sprite at once, otherwise it is animated over that
		// many seconds.
		Vector2 goal = ViewPlay.imgBG.getMapPosWithPoint(npcPos);
		float goalDepth = ViewPlay.imgBG.mapDepth(2,(int)npcPos.x,(int)npcPos.y,4);
		if( duration == 0 ){
			ViewPlay.imgBG.imgBG.setChildrenPosition(imgNPC,vt3(goal.x + ViewPlay.imgBG.mapsize.width,goal.y,goalDepth));
		}else{
			ViewPlay.imgBG.imgBG.moveChild(imgNPC,vt3(goal.x + ViewPlay.imgBG.mapsize.width,goal.y,goalDepth),duration);
		}
	}
	public void putNPCAt(CGPoint point)
	{
		npcPos = CGPoint.CGPointMake(point.x,point.y);
		ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,npcId);
		updateNPCImage(0);
	}
	/// <summary>
	/// Same as putNPCAt, but 801, 802 and 806 also drop in from one screen height above over 0.3
	/// seconds.
	/// </summary>
	public void setAt(CGPoint point)
	{
		npcPos = CGPoint.CGPointMake(point.x,point.y);
		ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,npcId);
		updateNPCImage(0);
		if( npcId == 802 || npcId == 801 || npcId == 806 )
		{
			iTween.MoveFrom(imgNPC.gameObject,iTween.Hash(
				"y",imgNPC.transform.position.y + Screen.height,
				"time",0.3f,"easytype",iTween.EaseType.easeInQuint
				));
		}
	}
	public void refuseWork()
	{
		releaseSelf();
		ViewPlay.delegates.conti_go_state_check();
	}
	
	public void work()
	{
		// The dog (805) keeps its sprite because dogFly parents the flying animation to it.
		if( npcId != 805)
		{
			if(imgNPC!=null){ ViewPlay.imgBG.imgBG.removeChild(imgNPC); } imgNPC=null;
		}
		switch(npcId)
		{
		case 807:
			RootViewController.shareDelegate.playSound("destiny");
			releaseSelf();
			Globals.updateCollection();
			break;
		case 806: // 404
			RootViewController.shareDelegate.playSound("Effect 00067");
			ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,0);
			ViewPlay.imgBG.npcData.Remove(this);
			Char myCharA = ViewPlay.delegates.getCurrChar();
			myCharA.char_state = CHAR_STATE_ID.HURT;
			myCharA.zeroStateCount(14);
			myCharA.zeroStateCount(26);
			myCharA.updateStandImage();
			ViewPlay.delegates.startSendToHospital(myCharA._id);
			break;
		case 801: // quiz
		case 802: // quiz
			ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,0);
			ViewPlay.imgBG.npcData.Remove(this);
			// npcId is read as a MAP_ID to choose the board, and boardId stays -1 if neither case
			// matches; the event id packs character and board as charId*100+boardId, so character
			// 3 with board 24 gives 324.
			int boardId = -1;
			switch((MAP_ID)npcId)
			{
			case MAP_ID.MAP_BARRIER:
				boardId = 24; break;
			case MAP_ID.MAP_BOMB:
				boardId = 25; break;
			}
			Char myChar = ViewPlay.delegates.getCurrChar();
			ViewPlay.delegates.startSystemBoardEvent(38,myChar._id * 100 + boardId,myChar._id, null);
			break;
		case 803: // 619
		case 804: // 619
			RootViewController.shareDelegate.playSound("destiny");
			ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,0);
			ViewPlay.imgBG.npcData.Remove(this);
			// 803 always uses string 20, while 804 picks 21, 22 or 23, since Random.Range with
			// ints excludes the upper bound.
			int sys_str_id = (npcId == 803) ? 20 : (UnityEngine.Random.Range(0,3) + 21);
			int param_cash = 0;
			switch( (_SYS_STR_GOD_STICK_GIFT_)sys_str_id )
			{
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_500point: param_cash = 500; break;
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_card1: param_cash = 26; break;
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_card2: param_cash = 23; break;
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_card3: param_cash = 42; break;
			}
			// For the points gift, numbers holds a formatted message; for card gifts it holds the
			// bought card id, which the system board then shows.
			ArrayList numbers  = new ArrayList();
			switch( (_SYS_STR_GOD_STICK_GIFT_)sys_str_id )
			{
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_500point:
				ViewPlay.delegates.getCurrChar().cardPoint += param_cash;
				numbers.Add(SYSTEM_MSG.msgType(13,sys_str_id,null)); break;
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_card1:
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_card2:
			case _SYS_STR_GOD_STICK_GIFT_._SYS_STR_GOD_STICK_GIFT_card3:
				ViewPlay.delegates.getCurrChar().buyCard(param_cash);
				numbers.Add( param_cash );
				break;
			}
			ViewPlay.delegates.waitForSystemBoard(0f,13,11,ViewPlay.delegates.getCurrChar()._id,sys_str_id,numbers);
			break;
		case 805:
			// On a car or motorcycle, dogFly knocks the dog away, then releases it and resumes
			// movement afterwards; on foot the dog is released now and the dog event starts.
			if( ViewPlay.delegates.getCurrChar().isDriveCar() || ViewPlay.delegates.getCurrChar().isDriveMoto() )
			{
				dogFly();
			}
			else
			{
				releaseSelf();
				ViewPlay.delegates.startDogEvent( ViewPlay.delegates.getCurrChar()._id );
			}
			break;
		case 810: // pGOD_RICH_S
		case 811: // pGOD_RICH_L
		case 812: // pGOD_LUCK_S
		case 813: // pGOD_LUCK_L
		case 814: // pGOD_POOR_S
		case 815: // pGOD_POOR_L
		case 816: // pGOD_UNLUCK_S
		case 817: // pGOD_UNLUCK_L
		case 818: // pGOD_ANGLE_S
		case 819: // pGOD_DEVIEL_S
		case 820:
			// If the character already carries an NPC, that NPC is released first, and after 1.2 s
			// doflyGod calls work again. Otherwise the cell is cleared, state slot npcId−810 is
			// set to 7, and the stick animation starts, which leads on to npcBonusTime.
			if( ViewPlay.delegates.getCurrChar().stickState() != -1 )
			{
				ViewPlay.delegates.getCurrChar().releaseNPCAnimation();
				ViewPlay.delegates.getCurrChar().releaseNPC();
				StartCoroutine("doflyGod");
			}
			else
			{
				ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,0);
				ViewPlay.delegates.getCurrChar().setStateCount(npcId-810,7);
				stickNPCAnimation();
			}
			break;
		}
	}
	public void npcBonusTime()
	{
		releaseSelf();
		ViewPlay.delegates.getCurrChar().stickNPC();
		// npcId − 810 is the POSSESSION_ID index, and the board string id is that index plus 12.
		int npcindex = npcId - 810;
		int sysStrId = -1;
		switch( (POSSESSION_ID)(npcindex) )
			{
			case POSSESSION_ID.pGOD_RICH_S:
			case POSSESSION_ID.pGOD_RICH_L:
				// Amount: maxnum = 10^(p−1), minnum = min(10^p, 3000) − maxnum − 1, amount =
				// Next(minnum) + maxnum + 1. If Next(n) yields 0..n−1, 810 (p=3, 100, 899) gives
				// 101–999 and 811 (p=4, 1000, 1999) gives 1001–2999.
				int powerindex = (npcId == 810) ? 3 : 4;
				int maxnum = (int)Mathf.Pow(10,powerindex-1);
				int minnum = (int)(Mathf.Pow(10,powerindex)>3000 ? 3000 : Mathf.Pow(10,powerindex))-maxnum-1;
				int rcashindex = Constants.rand.Next(minnum) + maxnum + 1;
				// Each living player other than the current one pays the current character the
				// same amount.
				foreach( int charId in RootViewController.shareDelegate.gamedata.playTurnIds )
				{
					Char npcChar = ViewPlay.delegates.getIdChar(charId);
					if( npcChar.char_state == CHAR_STATE_ID.DIED ) { continue; }
					if( npcChar == ViewPlay.delegates.getCurrChar() ) { continue; }
					npcChar.pay(rcashindex,ViewPlay.delegates.getCurrChar()._id);
				}
				ArrayList boadNumbers1  = Game.arrayWithObjects( powerindex,Game.numberCommaFormat(rcashindex) );
				ViewPlay.delegates.startSystemBoardEvent(13,npcindex + 12,ViewPlay.delegates.getCurrChar()._id,boadNumbers1);
				break;
			case POSSESSION_ID.pGOD_LUCK_S:
			case POSSESSION_ID.pGOD_LUCK_L:
				int getCardNumber = (npcId == 812) ? 1 : 2;
				ArrayList numbers1  = ViewPlay.delegates.getCurrChar().getRandCards(getCardNumber);
				ViewPlay.delegates.startSystemBoardEvent(13,npcindex + 12,ViewPlay.delegates.getCurrChar()._id,numbers1);
				break;
			case POSSESSION_ID.pGOD_POOR_S:
			case POSSESSION_ID.pGOD_POOR_L:
				int powerindex2 = (npcId == 814) ? 3 : 4;
				int maxnum2 = (int)Mathf.Pow(10,powerindex2-1);
				int minnum2 = (int)(Mathf.Pow(10,powerindex2)>3000 ? 3000 : Mathf.Pow(10,powerindex2))-maxnum2-1;
				int rcashindex2 = Constants.rand.Next(minnum2) + maxnum2 + 1;
				// Mirror of the rich case: the current character pays each living opponent.
				foreach( int charId in RootViewController.shareDelegate.gamedata.playTurnIds )
				{
					Char npcChar = ViewPlay.delegates.getIdChar(charId);
					if( npcChar.char_state == CHAR_STATE_ID.DIED ) { continue; }
					if( npcChar == ViewPlay.delegates.getCurrChar() ) { continue; }
					ViewPlay.delegates.getCurrChar().pay(rcashindex2,npcChar._id);
				}
				ArrayList boadNumbers2  = Game.arrayWithObjects(Game.numberCommaFormat(rcashindex2));
				ViewPlay.delegates.startSystemBoardEvent(13,npcindex + 12,ViewPlay.delegates.getCurrChar()._id,boadNumbers2);
				break;
			case POSSESSION_ID.pGOD_UNLUCK_S:
			case POSSESSION_ID.pGOD_UNLUCK_L:
				// 816 throws one card and 817 throws half the hand rounded down, raised to 1 when
				// the hand holds exactly one card; an empty hand gives a mood-event board instead.
				int getCardNumber2 = (npcId == 816) ? 1 : ViewPlay.delegates.getCurrChar().allCards.Count / 2;
				if( npcId == 817 && ViewPlay.delegates.getCurrChar().allCards.Count == 1 ) { getCardNumber2 = 1; }
				if( ViewPlay.delegates.getCurrChar().allCards.Count == 0 )
				{
					sysStrId = ViewPlay.delegates.checkMoodEvent("badgodstick");
					ViewPlay.delegates.startSystemBoardEvent(35,ViewPlay.delegates.getCurrChar()._id * 100 + sysStrId,ViewPlay.delegates.getCurrChar()._id,null);
				}
				else
				{
					ArrayList numbers2  = ViewPlay.delegates.getCurrChar().throwRandCards( getCardNumber2);
					ViewPlay.delegates.startSystemBoardEvent(13,npcindex + 12,ViewPlay.delegates.getCurrChar()._id,numbers2);
				}
				break;
			case POSSESSION_ID.pGOD_ANGLE_S:
				sysStrId = ViewPlay.delegates.checkMoodEvent("goodgodstick");
				ViewPlay.delegates.startSystemBoardEvent(35,ViewPlay.delegates.getCurrChar()._id * 100 + sysStrId,ViewPlay.delegates.getCurrChar()._id,null);
				break;
			case POSSESSION_ID.pGOD_DEVIEL_S:
				sysStrId = ViewPlay.delegates.checkMoodEvent("badgodstick");
				ViewPlay.delegates.startSystemBoardEvent(35,ViewPlay.delegates.getCurrChar()._id * 100 + sysStrId,ViewPlay.delegates.getCurrChar()._id,null);
				break;
			case POSSESSION_ID.pGOD_LAND_S:
				sysStrId = ViewPlay.delegates.checkMoodEvent("goodgodstick");
				ViewPlay.delegates.startSystemBoardEvent(35,ViewPlay.delegates.getCurrChar()._id * 100 + sysStrId,ViewPlay.delegates.getCurrChar()._id,null);
				break;
			}
			RootViewController.shareDelegate.playBgSound();
	}

	public void stickNPCAnimation()
	{
		// This name is the fallback when the index matches none of the listed POSSESSION_ID
		// values.
		string animationName = "NPC_Devil_S";
		switch( (POSSESSION_ID)(npcId-810) )
		{
		case POSSESSION_ID.pGOD_LUCK_S: animationName="NPC_Luck_S"; break;
		case POSSESSION_ID.pGOD_LUCK_L: animationName="NPC_Luck_L"; break;
		case POSSESSION_ID.pGOD_UNLUCK_S: animationName="NPC_UNLuck_S"; break;
		case POSSESSION_ID.pGOD_UNLUCK_L: animationName="NPC_UNLuck_L"; break;
		case POSSESSION_ID.pGOD_RICH_S: animationName="NPC_Rich_S"; break;
		case POSSESSION_ID.pGOD_RICH_L: animationName="NPC_Rich_L"; break;
		case POSSESSION_ID.pGOD_POOR_S: animationName="NPC_Poor_S"; break;
		case POSSESSION_ID.pGOD_POOR_L: animationName="NPC_Poor_L"; break;
		case POSSESSION_ID.pGOD_LAND_S: animationName="NPC_Land_S"; break;
		case POSSESSION_ID.pGOD_ANGLE_S: animationName="NPC_Angel_S"; break;
		case POSSESSION_ID.pGOD_DEVIEL_S: animationName="NPC_Devil_S"; break;
		}
		GameObject npcAnimation = Instantiate(loadPrefab(animationName)) as GameObject;
		imgNPCAni = npcAnimation.GetComponent<exSprite>();
		// Parenting to the camera at local x,y 0 centres the animation on screen while keeping its
		// prefab z.
		imgNPCAni.transform.parent = camera.transform;
		imgNPCAni.transform.localPosition = new Vector3(0,0, imgNPCAni.transform.localPosition.z);
		imgNPCAni.name = animationName;
		StartCoroutine("doNPCAnim");
	}
	public void goAwayAnimation( int dir )
	{
		// Targets the cell two steps toward dir and slides there over 0.5 s; doGoAway releases
		// after the same 0.5 s. An unlisted dir keeps the current cell as the target.
		int mapx = (int)npcPos.x;
		int mapy = (int)npcPos.y;
		switch( (DIR_ID)dir )
		{
		case DIR_ID.DIR_UP:		mapy -= 2; break;
		case DIR_ID.DIR_DOWN:	mapy += 2; break;
		case DIR_ID.DIR_LEFT:	mapx -= 2; break;
		case DIR_ID.DIR_RIGHT:	mapx += 2; break;
		}
		Vector2 goal = ViewPlay.imgBG.getMapPosWithPoint(CGPoint.CGPointMake(mapx,mapy));
		ViewPlay.imgBG.imgBG.moveChild(imgNPC,
			vt3(goal.x + ViewPlay.imgBG.mapsize.width,goal.y,imgNPC.transform.position.z),
			0.5f
			);
		StartCoroutine("doGoAway");
	}

	public void flyForStick(CGPoint point)
	{
		// Moves the map registration from the old cell to point and animates over 1.2 s; doflyGod
		// then runs work at the new cell after a matching 1.2 s.
		ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,0);
		npcPos = point;
		ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,npcId);
		updateNPCImage(1.2f);
		StartCoroutine("doflyGod");
	}
	public void dogFly()
	{
		int dir = ViewPlay.delegates.getCurrChar().direction;
		string animation_name = "dog";
		GameObject animation = Instantiate(loadPrefab(animation_name)) as GameObject;
		imgNPCAni = animation.GetComponent<exSprite>();
		imgNPCAni.name = "dog_fly";
		imgNPCAni.transform.parent = imgNPC.transform;
		imgNPCAni.transform.localPosition = v3(imgNPCAni.transform.localPosition.x,imgNPCAni.transform.localPosition.y,1);
		exAtlas hitAtlas = imgNPCAni.atlas;
		// Even direction values use frame 3 and odd ones frame 4.
		if( (dir%2) == 0 ) {
			imgNPCAni.SetSprite(hitAtlas, hitAtlas.GetIndexByName("hit_"+animation_name+"_3@2x"),false);
		} else {
			imgNPCAni.SetSprite(hitAtlas, hitAtlas.GetIndexByName("hit_"+animation_name+"_4@2x"),false);
		}
		StartCoroutine("doflyDog");
	}

	#region mono coroutine
	IEnumerator doNPCAnim()
	{
		SYSTEM_MSG.mylog("doNPCAnim");
		switch( (POSSESSION_ID)(npcId-810) )
		{
		case POSSESSION_ID.pGOD_LUCK_S: RootViewController.shareDelegate.playMusic("Effect 00089",false); break;
		case POSSESSION_ID.pGOD_LUCK_L: RootViewController.shareDelegate.playMusic("Effect 00090",false); break;
		case POSSESSION_ID.pGOD_UNLUCK_S: RootViewController.shareDelegate.playMusic("Effect 00093",false); break;
		case POSSESSION_ID.pGOD_UNLUCK_L: RootViewController.shareDelegate.playMusic("Effect 00094",false); break;
		case POSSESSION_ID.pGOD_RICH_S: RootViewController.shareDelegate.playMusic("Effect 00087",false); break;
		case POSSESSION_ID.pGOD_RICH_L: RootViewController.shareDelegate.playMusic("Effect 00088",false); break;
		case POSSESSION_ID.pGOD_POOR_S: RootViewController.shareDelegate.playMusic("Effect 00091",false); break;
		case POSSESSION_ID.pGOD_POOR_L: RootViewController.shareDelegate.playMusic("Effect 00092",false); break;
		case POSSESSION_ID.pGOD_LAND_S: RootViewController.shareDelegate.playMusic("Effect 00096",false); break;
		case POSSESSION_ID.pGOD_ANGLE_S: RootViewController.shareDelegate.playMusic("Effect 00095",false); break;
		case POSSESSION_ID.pGOD_DEVIEL_S: RootViewController.shareDelegate.playMusic("Effect 00097",false); break;
		}
		imgNPCAni.spanim.PlayDefault();
		
		// Waits while the clip named after the object, which stickNPCAnimation set to the
		// animation name, is still playing.
		while(imgNPCAni.spanim.IsPlaying(imgNPCAni.name))
		{
			yield return null;
		}
		// Sets the speech index so the info view shows this god's line, then pauses 1.8 s before
		// the bonus is applied.
		MainInfoView.delegates().npcSpeakIndex = npcId-810;
		yield return new WaitForSeconds(1.8000001f);
		npcBonusTime();
	}
	IEnumerator doGoAway()
	{
		yield return new WaitForSeconds(0.5f);
		releaseSelf();
	}
	IEnumerator doflyGod()
	{
		yield return new WaitForSeconds(1.2f);
		work ();
	}

	IEnumerator doflyDog()
	{
		int dir = ViewPlay.delegates.getCurrChar().direction;
		// Down and left play the "_l" clip; all other directions play "_r".
		switch( (DIR_ID)dir ) {
		case DIR_ID.DIR_DOWN :
		case DIR_ID.DIR_LEFT :
			imgNPCAni.animation.Play(imgNPCAni.name+"_l");
			break;
		default:
			imgNPCAni.animation.Play(imgNPCAni.name+"_r");
			break;
		}
		while(imgNPCAni.animation.isPlaying)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		releaseSelf();
		// After release, step 0 starts a new walk; otherwise the interrupted move continues.
		if( RootViewController.shareDelegate.gamedata.step == 0 ) {
			ViewPlay.imgBG.startWalking();
		} else {
			ViewPlay.imgBG.goOnMove();
		}
	}
	#endregion

	public void loadData( ArrayList mydata )
	{
		// Expects [id, type, resetRound, state, "x,y"]. Each element is concatenated to a string
		// before parsing, so boxed numbers and strings both parse, and the position is also
		// written to map layer 2.
		npcId = int.Parse(string.Empty + mydata[0]);
		npcType = int.Parse(string.Empty +mydata[1]);
		npcResetRound = int.Parse(string.Empty +mydata[2]);
		npcState = int.Parse(string.Empty+mydata[3]);
		npcPos = new CGPoint((string)mydata[4]);
		ViewPlay.imgBG.writeMap(2,(int)npcPos.x,(int)npcPos.y,npcId);
	}
	public ArrayList saveData()
	{
		// Produces the same layout that loadData reads, with the position as "x,y".
		return Game.arrayWithObjects(npcId,npcType,npcResetRound,npcState,string.Empty+npcPos.x+","+npcPos.y);
	}
	public string stringValue()
	{
		return "npcId:"+npcId + " pos:(" + npcPos.x + "," + npcPos.y +")";
	}
}
