/*
 * Plays an ambulance sequence for one character. A sprite slides in to the character, the
 * character is sent to hospital, the camera jumps to a map cell, the sprite slides in again, and
 * then a system board event starts. create adds one component to ViewPlay's object, whose Awake
 * fills the static slot, and then calls expireView to start the chain. Each animation step
 * schedules the next with Invoke, about four seconds in all. exitView cancels pending calls and
 * destroys the sprite and the component, and OnDestroy then clears the slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ex;
using UnityEngine;

public class Ambulance : ViewBase
{
	private int charId;
	private exSprite sprite;
	
	static private Ambulance _Ambulance = null;
	static public Ambulance delegates()
	{
		return _Ambulance;
	}
	
	static public void create(int charid)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<Ambulance>();
		}
		// Awake runs inside AddComponent, so delegates() is already set here on first use.
		delegates().expireView(charid);
	}
	
	public void expireView(int charid)
	{
		charId = charid;
		
		Char pchar = ViewPlay.delegates.getIdChar(charId);
			
		string spriteName = "ambulance";
		GameObject spriteObj = Instantiate(loadPrefab(spriteName), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		sprite = spriteObj.GetComponent<exSprite>();
		sprite.name = spriteName;
		sprite.anchor = exPlane.Anchor.MidCenter;
		
		sprite.transform.localPosition = v3(pchar.imgChar.transform.localPosition.x, pchar.imgChar.transform.localPosition.y, 1);
		
		RootViewController.shareDelegate.playSound("Effect 00077");
		
		pchar.char_state = CHAR_STATE_ID.NORMAL;
		animation1();
		
		enabled = true;
	}

	void Awake() {
		_Ambulance = this;
	}

	void OnDestroy() {
		_Ambulance = null;
	}
	
	/// <summary>
	/// The override has no body, so disabling this component runs none of the base OnDisable.
	/// </summary>
	protected override void OnDisable()
	{
	}
	
	private void animation1()
	{
		ViewPlay.imgBG.moveScreenToPoint(ViewPlay.delegates.getIdChar(charId).currPos);
		
		sprite.spanim.PlayDefault();
		Ani.Mate.Stop(sprite.transform);
		Vector3 pos = sprite.transform.localPosition;
		// Screen.width is an int, so the half uses integer division. With localPosition.x 100,
		// Screen.width 1024 and sprite.width 80, pos.x is 100 - 512 - 80 = -492.
		pos.x = sprite.transform.localPosition.x-Screen.width/2-sprite.width;
		Hashtable args = new Hashtable();
		args.Add("position", pos);
		// From is given the offset point, so the sprite moves from there back to where it now
		// stands over the character.
		Ani.Mate.From(sprite.transform, 1f, args);
		
		Invoke("animation2",1);
	}
	
	private void animation2()
	{
		Char pchar  = ViewPlay.delegates.getIdChar(charId);
		ViewPlay.imgBG.moveImageView(pchar.imgChar, pchar.currPos);
			
		pchar.goToHospital(3);
		Invoke("animation3",0.5f);
	}
	
	private void animation3()
	{
		Ani.Mate.Stop(sprite.transform);
		Vector3 pos = sprite.transform.localPosition;
		// This is the mirror of the offset in animation1, and To moves the sprite out to that
		// point over one second.
		pos.x = sprite.transform.localPosition.x+Screen.width/2+sprite.width;
		Hashtable args = new Hashtable();
		args.Add("position", pos);
		Ani.Mate.To(sprite.transform, 1f, args);
			
		Invoke("animation4",1);
	}
	
	private void animation4()
	{
		List<List<int>> loclist = ViewPlay.imgBG.searchMapForId(70);
		// Entries 1 and 2 of the first match are read as the x and y of the point to centre on.
		List<int> locArray = loclist[0];
		
        ViewPlay.imgBG.moveScreenToPoint(CGPoint.CGPointMake(locArray[1],locArray[2]));
        
        Ani.Mate.Stop(sprite.transform);
		// Parks the sprite twice the background width along x, out of view, while the camera
		// moves.
		sprite.transform.localPosition = v3(ViewPlay.imgBG.imgBG.contentSize.width*2,sprite.transform.localPosition.y,1);
		
		Invoke("animation5",0.5f);
	}
	
	private void animation5()
	{
		Char pchar  = ViewPlay.delegates.getIdChar(charId);
		// The sprite is set back on the character's image, which goToHospital handled half a
		// second earlier, and slides in from the left again.
		sprite.transform.localPosition = v3(pchar.imgChar.transform.localPosition.x,pchar.imgChar.transform.localPosition.y,1);
		
		Ani.Mate.Stop(sprite.transform);
		Vector3 pos = sprite.transform.localPosition;
		pos.x = sprite.transform.localPosition.x-Screen.width/2-sprite.width;
		Hashtable args = new Hashtable();
		args.Add("position", pos);
		Ani.Mate.From(sprite.transform, 1f, args);
		
		Invoke("endGoToHos",1);
	}
	
	private void endGoToHos()
	{
		// Destroy is deferred to the end of the frame, so charId is still readable here; for
		// charId 3 the second argument is 300.
		exitView();
		ViewPlay.delegates.startSystemBoardEvent(44, charId*100,charId);
	}
	
	private void exitView()
	{
		sprite.spanim.Stop();
		// Clears any Invoke still pending, so no later step runs on the destroyed sprite.
		CancelInvoke();
		Ani.Mate.Stop(sprite.gameObject.transform);
		Destroy(sprite.gameObject);
		Destroy(this);
	}
}
