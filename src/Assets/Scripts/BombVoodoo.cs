/*
 * Hurts, one at a time, each character in NORMAL state other than the caster, visiting them in
 * turn order after the caster. animation1 finds the next target, and animation2 marks it HURT and
 * buffers a usecard event with event_id 37. Each step reschedules the other after half a second
 * until no target is left. endBombVoodoo then closes the view and resumes ViewPlay's buffered
 * events.
 */
using System;
using System.Collections.Generic;
using Ex;
using UnityEngine;

public class BombVoodoo : BasicView
{
	private int whosTurn;
	private int who;
	
	static private BombVoodoo _BombVoodoo = null;
	static public BombVoodoo delegates()
	{
		return _BombVoodoo;
	}
	
	static public void create(int charid)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<BombVoodoo>();
		}
		delegates().expireView(charid);
	}
	
	public void expireView(int charid)
	{
		who = charid;
		// Starts from the caster's position in playTurnIds, so the search begins with the next
		// player.
		whosTurn = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(charid);
		
		animation1();
		
		// The buffer is reset after animation1 runs, but entries are added only in animation2,
		// which runs half a second later.
		ViewPlay.delegates.tempBufferArr = new List<string>();
		
		defaultTransition = BasicView.Transition.Zoomappear;
		
		enabled = true;
	}

	void Awake() {
		_BombVoodoo = this;
	}
		
	protected override void OnDestroy() {
		_BombVoodoo = null;
	}
			
	protected override void OnDisable()
	{
	}
		
	
	override public void drawView()
	{
	}
	
	
	private void animation1()
	{
		bool finded = false;
		int c = 0;
		do {
			c++;
			whosTurn++;
			// The index wraps around: with 4 players, index 3 steps to 0.
			whosTurn %= RootViewController.shareDelegate.gamedata.playTurnIds.Count;
			
			Char pchar  = ViewPlay.delegates.getChar(whosTurn);
			// continue jumps to the while test, so c still limits the search to one full cycle.
			if (pchar.char_state != CHAR_STATE_ID.NORMAL) continue;
			
			if(pchar._id != who) {
				finded = true;
			}
		} while (!finded && c < RootViewController.shareDelegate.gamedata.playTurnIds.Count);
		
		
		if(finded) {
			Char pchar  = ViewPlay.delegates.getChar(whosTurn);
			ViewPlay.imgBG.moveImageView(pchar.imgChar, pchar.currPos);
        	ViewPlay.imgBG.moveScreenToPoint(pchar.currPos);
			pchar.imgChar.gameObject.active = true;
			
			Invoke ("animation2",0.5f);
		} else {
			Invoke("endBombVoodoo",0.5f);
		}
	}
	
	private void animation2()
	{
		RootViewController.shareDelegate.playSound("Effect 00067");
		
		Char hurtChar  = ViewPlay.delegates.getChar(whosTurn);
		
		// A character set to HURT fails the NORMAL test from then on, so the search runs out of
		// targets and the chain ends.
		hurtChar.char_state = CHAR_STATE_ID.HURT;
		hurtChar.zeroStateCount(14);
		hurtChar.zeroStateCount(26);
		hurtChar.updateStandImage();
		
		ViewPlay.delegates.tempBufferArr.Add(Game.hashWithObjects(hurtChar._id+"","toCharId",37+"","event_id","usecard","event").toJson());
		
		Invoke ("animation1" ,0.5f);
	}
	
	private void endBombVoodoo()
	{
		exitView();
		
		ViewPlay.delegates.goOnBufferEvent();
	}
	
}
