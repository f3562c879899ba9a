/*
 * Runs a cleaner sprite ten steps along the current character's upcoming path and sends any NPC on
 * each step away in that step's direction. expireView places the sprite on the background and
 * fetches the path. startClear then moves one step per call and reschedules itself every walkSpeed
 * seconds. After the last step, endCleaner destroys the component, whose OnDestroy removes the
 * sprite and recentres the camera on the current character, and then the round starts.
 */
using System.Collections.Generic;
using Ex;
using UnityEngine;

public class Cleaner : ViewBase
{
	public exSprite sprite;

	private List<List<int>> next20Arr;

	private int cleanStep;
	private int direct;
	
	private CGPoint nowPos;



	static private Cleaner _Cleaner = null;
	static public Cleaner delegates()
	{
		return _Cleaner;
	}

	static public void create()
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<Cleaner>();
		}
		delegates().expireView();
	}

	public void expireView()
	{
		string spriteName = "cleaner";
		GameObject spriteObj = Instantiate(loadPrefab(spriteName), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		sprite = spriteObj.GetComponent<exSprite>();
		sprite.name = spriteName;
		sprite.anchor = exPlane.Anchor.MidCenter;
		
		ViewPlay.imgBG.imgBG.addChild(sprite);
		
		cleanStep = 10;
		
		nowPos = CGPoint.CGPointMake(ViewPlay.delegates.getCurrChar().currPos.x, ViewPlay.delegates.getCurrChar().currPos.y);
		// Each entry is read as x, y and a direction id.
		next20Arr = ViewPlay.delegates.getCurrChar().checkForNextStep(cleanStep, true);
		
		Vector2 npcPos = ViewPlay.imgBG.getMapPosWithPoint(nowPos);
		
		// The start point is moved one map width along x from the character's map position.
		int x = (int)npcPos.x + (int)(1.0f*ViewPlay.imgBG.mapsize.width);
		int y = (int)npcPos.y;

		float depth = ViewPlay.imgBG.mapDepth(2,(int)nowPos.x,(int)nowPos.y,0);
		ViewPlay.imgBG.imgBG.setChildrenPosition(sprite, vt3(x,y, depth));
		
		RootViewController.shareDelegate.playSound("cleaner");

		startClear();
		
		enabled = true;
	}
	
	void Awake() {
		_Cleaner = this;
	}
		
	void OnDestroy() {
		_Cleaner = null;
		if(sprite != null)
		{
			ViewPlay.imgBG.imgBG.removeChild(sprite);
		}
		sprite = null;
		
		// This runs on destroy, so the camera returns to the current character whenever the
		// cleaner ends.
		ViewPlay.imgBG.moveScreenToPoint(ViewPlay.delegates.getCurrChar().currPos);
	}
		
	protected override void OnDisable()
	{
	}

	private void startClear()
	{
		// cleanStep counts down from 10, so successive calls read entries 0 through 9 in order.
		List<int> pos = next20Arr[10-cleanStep];
		nowPos = CGPoint.CGPointMake(pos[0],pos[1]);
		
		int dir = pos[2];
		
		switch((DIR_ID)dir)
		{
		case DIR_ID.DIR_UP:
			sprite.spanim.Play(sprite.name+"_a");
			break;
		case DIR_ID.DIR_RIGHT:
			sprite.spanim.Play(sprite.name+"_b");
			break;
		case DIR_ID.DIR_DOWN:
			sprite.spanim.Play(sprite.name+"_c");
			break;
		case DIR_ID.DIR_LEFT:
			sprite.spanim.Play(sprite.name+"_d");
			break;
		}
		
		ViewPlay.imgBG.moveImageView(sprite,nowPos);
		
		List<NPC> npclist = ViewPlay.imgBG.getNPCsAt(nowPos);
		
		foreach(NPC npc in npclist) {
			npc.goAwayAnimation(dir);
		}
		
		// Clears any pending call, so only the one scheduled below stays queued.
		CancelInvoke();
		
		cleanStep --;
		if(cleanStep > 0) {
			Invoke("startClear",RootViewController.shareDelegate.gamedata.walkSpeed);
		} else {
			Invoke("endCleaner", RootViewController.shareDelegate.gamedata.walkSpeed);
		}
	}

	private void endCleaner ()
	{
		exitView();
		ViewPlay.delegates.startThisRound();
	}	

	public void exitView()
	{
		CancelInvoke();
		Destroy(this);
	}
	
	
}
