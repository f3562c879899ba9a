/*
 * Plays a one-shot sprite animation on a character's current spot and then passes that character
 * to ViewPlay.startSendToHospital. One instance at a time is reachable through the static _Dog,
 * which Awake sets and OnDestroy clears. create adds the component only when none exists, then
 * expireView spawns the prefab, plays a sound and starts the animation.
 */
using UnityEngine;

public class Dog : ViewBase {
	int charId = 0;
	exSprite sprite;

	static Dog _Dog = null;
	
	public static Dog delegates(){
		return _Dog;
	}

	public static void create( int _charId ){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<Dog>();
		}
		
		delegates().expireView( _charId );
	}
	
	public void expireView( int _charId ) {
		charId = _charId;
		
		Char _char = ViewPlay.delegates.getIdChar( charId );
		
		string name = "dog";
		sprite = ((GameObject)GameObject.Instantiate( loadPrefab(name), new Vector3( 0, 0, 0 ), Quaternion.identity)).GetComponent<exSprite>();
		sprite.name = name;
		sprite.anchor = exSprite.Anchor.MidCenter;
		sprite.transform.localPosition = v3(_char.imgChar.transform.localPosition.x, _char.imgChar.transform.localPosition.y, 1);
		RootViewController.shareDelegate.playSound("Effect 00078");
		
		animation1();
		
		this.enabled = true;
	}

	void Awake() {
		_Dog = this;
	}
	
	void OnDestroy() {
		_Dog = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	void animation1() {
		sprite.spanim.PlayDefault();
		// The delay is four clip lengths, so a 0.5 s default clip ends the effect after 2 s.
		Invoke("endDog", sprite.spanim.defaultAnimation.length * 4);
		ViewPlay.imgBG.moveImageView( ViewPlay.delegates.getIdChar( charId ).imgChar, ViewPlay.delegates.getIdChar( charId ).currPos );
	}
	
	/// <summary>
	/// exitView runs first, so the sprite and this component are gone before ViewPlay takes over
	/// the character.
	/// </summary>
	void endDog() {
		exitView();
		ViewPlay.delegates.startSendToHospital( charId );
	}
	
	void exitView() {
		sprite.spanim.Stop();
		Destroy( sprite.gameObject );
		Destroy(this);
	}
}
