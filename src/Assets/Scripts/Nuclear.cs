/*
 * Drops an image in from the top of the camera, shows smoke on a building, and then applies area
 * damage around it. expireView builds both sprites hidden: one is parented to the camera and
 * flipped in y, the other to the building image. It then centres the view and waits 0.5 s.
 * animation1 tweens the drop in from y 320. animation2 shows the smoke and plays a sound.
 * animation3 hides the drop. endNuclearEvent removes everything, burns houses within range 5 of
 * buPos, and marks characters within that range as hurt. It then queues one "usecard" entry per
 * hurt character, with the current character's entry last, and asks ViewPlay to play the queue 1 s
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Nuclear : ViewBase {
	
	BuildData builddata;
	exSprite imgNuclear;
	exSprite imgSmoke;
	
	static Nuclear _Nuclear = null;
	
	public static Nuclear delegates(){
		return _Nuclear;
	}

	public static void create( BuildData _builddata ){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<Nuclear>();
		}
		
		delegates().expireView( _builddata );
	}
	
	public void expireView( BuildData _builddata ) {
		
		builddata = _builddata;
		
		exAtlas atlas = loadAtlas("card_ani_Atlas");
		
		imgNuclear = createExSprite( "card_b1@2x", "nuclear", atlas, exSprite.Anchor.TopLeft );
		imgNuclear.transform.parent = this.camera.transform;
		imgNuclear.transform.localPosition = v3( 0, 0, 1 );
		imgNuclear.transform.localScale = v3( 1, -1, 1 );
		// Both sprites stay hidden until animation1 and animation2, so nothing shows while the
		// camera moves to the building.
		imgNuclear.gameObject.active = false;
		
		imgSmoke = createExSprite( "card_b2@2x", "smoke", atlas, exSprite.Anchor.MidCenter );
		imgSmoke.transform.parent = builddata.imgBuild.transform;
		imgSmoke.transform.localPosition = v3( 0, 0, -0.10f );
		imgSmoke.gameObject.active = false;
		
		ViewPlay.imgBG.moveScreenToPoint(builddata.buPos);
		Invoke("animation1",0.5f);
		
		this.enabled = true;
	}

	void Awake() {
		_Nuclear = this;
	}
	
	void OnDestroy() {
		_Nuclear = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	void animation1() {
		// MoveFrom starts the image at y 320 and eases it back to where it was placed. The 0.5 s
		// tween ends as animation2 shows the smoke.
		iTween.MoveFrom( imgNuclear.gameObject, iTween.Hash(
			"time",     0.5f,
			"y",		320,
			"easetype", iTween.EaseType.easeInQuart
		));
		imgNuclear.gameObject.active = true;
		imgSmoke.gameObject.active = false;
		Invoke( "animation2", 0.50f );
	}
	
	void animation2() {
		imgSmoke.gameObject.active = true;
        RootViewController.shareDelegate.playSound("Effect 00067");
		Invoke( "animation3", 0.2f );
	}
	
	void animation3() {
		imgNuclear.gameObject.active = false;
		Invoke( "endNuclearEvent", 0.2f );
	}
	
	void endNuclearEvent() {
		
		exitView();
		
		ArrayList arr2 = ViewPlay.delegates.checkAnyHouseBurn(builddata.buPos, 5);
		ViewPlay.delegates.startFireHouseEvent(arr2);
		
		// A new list replaces the old one rather than clearing it, so the queue holds only the
		// entries added below.
		ViewPlay.delegates.tempBufferArr = new List<string>();
		
		List<int> arr1 = ViewPlay.delegates.checkAnyOneHurt(builddata.buPos, 5);
		foreach (int idd in arr1) {
			Char _char = ViewPlay.delegates.getIdChar(idd);
			
			// Each hurt character gets the HURT state, and the counters 14 and 26 are zeroed. The
			// standing image is redrawn so the change shows at once.
			_char.char_state = CHAR_STATE_ID.HURT;
			
			_char.zeroStateCount(14);
			_char.zeroStateCount(26);
			_char.updateStandImage();
			ViewPlay.delegates.tempBufferArr.Add( MiniJsonExtensions.toJson(Game.hashWithObjects( ""+idd, "toCharId", ""+30, "event_id", "usecard", "event" )) );
		}//card id 30
		
		string value = MiniJsonExtensions.toJson(Game.hashWithObjects( ""+ViewPlay.delegates.getCurrChar()._id, "toCharId", ""+30, "event_id", "usecard", "event" ));
		// The current character's entry, if queued, is moved to the end so it is processed last.
		// For example, [A, current, B] becomes [A, B, current].
		if( ViewPlay.delegates.tempBufferArr.Contains( value ) ){
			ViewPlay.delegates.tempBufferArr.Remove( value );
			ViewPlay.delegates.tempBufferArr.Add( value );
		}
		
		// Invoke is called on ViewPlay because exitView has already destroyed this component, and
		// an Invoke on this component would not fire.
		ViewPlay.delegates.Invoke( "goOnBufferEvent", 1 );
	}
	
	void exitView() {
		Destroy( imgNuclear.gameObject );
		Destroy( imgSmoke.gameObject );
		Destroy(this);
	}
}
