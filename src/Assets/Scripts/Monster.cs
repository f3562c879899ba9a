/*
 * Plays a monster clip at a building's land tile, destroys the building, and queues a follow-up
 * event. The chain is as follows. animation1 plays the default clip. After one clip length,
 * animationEnd1 stops it. 0.1 s later, destroyBuild runs. 0.5 s after that, endMonster removes the
 * effect and hands ViewPlay a queue holding one "usecard" JSON entry built from the building's
 * owner and 7. A static field holds one instance at a time and is reused by create.
 */
using UnityEngine;

public class Monster : ViewBase {
	
	BuildData builddata;
	exSprite sprite;
	
	static Monster _Monster = null;
	
	public static Monster delegates(){
		return _Monster;
	}

	public static void create( BuildData builddata ){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<Monster>();
		}
		
		delegates().expireView( builddata );
	}
	
	public void expireView( BuildData _builddata ) {
		
		builddata = _builddata;
		
		string name = "monster";
		sprite = ((GameObject)GameObject.Instantiate( loadPrefab(name), new Vector3( 0, 0, 0 ), Quaternion.identity)).GetComponent<exSprite>();
		sprite.name = name;
		
		sprite.anchor = exSprite.Anchor.BotCenter;
		// x is the middle of the land tile, y is one tile height below its origin, and z is 1.
		sprite.transform.localPosition = v3(builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2, builddata.imgLand.transform.localPosition.y-builddata.imgLand.height, 1);
		
		ViewPlay.imgBG.moveScreenToPoint( builddata.buPos );
		RootViewController.shareDelegate.playSound ("monster");
		animation1();
		
		this.enabled = true;
	}

	void Awake() {
		_Monster = this;
	}
	
	void OnDestroy() {
		_Monster = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	void animation1() {
		sprite.spanim.PlayDefault();
		Invoke( "animationEnd1", sprite.spanim.defaultAnimation.length );
	}
	
	void animationEnd1() {
		sprite.spanim.Stop();
		Invoke( "animationEnd2", 0.1f );
	}
	
	void animationEnd2() {
		builddata.destroyBuild();
		Invoke( "endMonster", 0.5f );
	}
	
	void endMonster() {
		exitView();
		
		// builddata is a field, so it stays readable after exitView, while the destroyed component
		// finishes this call.
		int playerId = builddata.buOwner;
		// Clearing first leaves exactly one entry in the queue when goOnBufferEvent runs.
		ViewPlay.delegates.tempBufferArr.Clear();
		ViewPlay.delegates.tempBufferArr.Add( MiniJsonExtensions.toJson(Game.hashWithObjects( ""+playerId, "toCharId", ""+7, "event_id", "usecard", "event" )) );
		ViewPlay.delegates.goOnBufferEvent();
	}
	
	public void exitView() {
		sprite.spanim.Stop();
		Destroy( sprite.gameObject );
		Destroy(this);
	}
}
