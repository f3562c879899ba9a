/*
 * Runs a short arrest scene for one character through a chain of Invoke calls, each 0.5 s or 1 s
 * apart. First the car sprite slides in from the left onto the character and the character is sent
 * to jail. The car then slides off to the right. The view moves to the first map entry returned
 * for 68, and the car slides in again on the character's image, which now sits at its new place.
 * The end step destroys the effect and starts board event 43 for that character. A static field
 * keeps one instance, which create reuses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoliceCar : ViewBase {
	
	int charId = 0;
	exSprite sprite;

	static PoliceCar _PoliceCar = null;
	
	public static PoliceCar delegates(){
		return _PoliceCar;
	}

	public static void create( int e ){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<PoliceCar>();
		}
		
		delegates().expireView( e );
	}
	
	public void expireView( int charid ) {
		charId = charid;
		
		Char _char = ViewPlay.delegates.getIdChar( charId );
		
		string name = "policecar";
		sprite = ((GameObject)GameObject.Instantiate( loadPrefab(name), new Vector3( 0, 0, 0 ), Quaternion.identity)).GetComponent<exSprite>();
		sprite.name = name;
		sprite.anchor = exSprite.Anchor.MidCenter;
		sprite.transform.localPosition = v3( _char.imgChar.transform.localPosition.x, _char.imgChar.transform.localPosition.y, 1);
		RootViewController.shareDelegate.playSound( "Effect 00079" );
		
		animation1();
		
		this.enabled = true;
	}

	void Awake() {
		_PoliceCar = this;
	}
	
	void OnDestroy() {
		_PoliceCar = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	void animation1() {
		
		ViewPlay.imgBG.moveScreenToPoint( ViewPlay.delegates.getIdChar( charId ).currPos );
		
		sprite.spanim.PlayDefault();
		
		// Any tween still running on the transform is stopped, so two tweens never fight over its
		// position.
		Ani.Mate.Stop( sprite.transform );
		
		Vector3 toPos = sprite.transform.localPosition;
		// toPos lies half a screen plus one sprite width to the left. With Screen.width 960 and a
		// sprite 100 wide, x 500 gives 500 − 480 − 100 = −80. Screen.width/2 is integer division.
		toPos.x = sprite.transform.localPosition.x-Screen.width/2-sprite.width;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", toPos);
		
		// From animates from toPos back to the current position, so the car arrives at the
		// character.
		Ani.Mate.From( sprite.transform, 1.0f, ht );
		Invoke("animation2",1.0f);
	}
	
	void animation2() {
		Char _char = ViewPlay.delegates.getIdChar( charId );
		ViewPlay.imgBG.moveImageView( _char.imgChar, _char.currPos );
		_char.goToJail();
		
		Invoke("animation3",0.5f);
	}
	
	void animation3() {
		
		Ani.Mate.Stop( sprite.transform );
		
		Vector3 toPos = sprite.transform.localPosition;
		// This mirrors animation1: To moves the car half a screen plus a sprite width to the
		// right, away from its current spot.
		toPos.x = sprite.transform.localPosition.x+Screen.width/2+sprite.width;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", toPos);
		
		Ani.Mate.To( sprite.transform, 1.0f, ht );
		Invoke("animation4",1.0f);
	}
	
	void animation4() {
		// The first match is used; elements 1 and 2 of that entry are taken as the x and y of the
		// view target.
		List<int> arrpos = ViewPlay.imgBG.searchMapForId(68)[0];
		ViewPlay.imgBG.moveScreenToPoint( CGPoint.CGPointMake( arrpos[1], arrpos[2] ) );
		
		Ani.Mate.Stop( sprite.transform );
		
		// Twice the background width parks the car beyond the map while the view moves.
		sprite.transform.localPosition = v3( ViewPlay.imgBG.imgBG.contentSize.width*2, sprite.transform.localPosition.y, 1);
		Invoke("animation5",0.5f);
	}
	
	void animation5() {
		
		Char _char = ViewPlay.delegates.getIdChar( charId );
		
		// The car is placed on the character's image, which goToJail has moved since animation2,
		// and then slid in from the left again.
		sprite.transform.localPosition = v3( _char.imgChar.transform.localPosition.x, _char.imgChar.transform.localPosition.y, 1);
		
		Ani.Mate.Stop( sprite.transform );
		
		Vector3 toPos = sprite.transform.localPosition;
		toPos.x = sprite.transform.localPosition.x-Screen.width/2-sprite.width;
		
		Hashtable ht = new Hashtable();
		ht.Add("position", toPos);
		
		Ani.Mate.From( sprite.transform, 1.0f, ht );
		Invoke("endGoToJail",1.0f);
	}
	
	void endGoToJail() {
		exitView();
		// The second argument is charId × 100, so charId 3 passes 300.
		ViewPlay.delegates.startSystemBoardEvent( 43, charId*100, charId, null );
	}
	
	void exitView() {
		sprite.spanim.Stop();
		Destroy( sprite.gameObject );
		Destroy(this);
	}
}
