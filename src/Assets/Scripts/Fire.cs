/*
 * Shows a fire animation at a building's land tile for 0.9 s and then calls destroyBuild on that
 * building's data. create always adds a new component and never reuses one, so several fires can
 * run at once, each with its own BuildData and sprite.
 */
using UnityEngine;

public class Fire : ViewBase {
		
	BuildData builddata;
	exSprite sprite;

	public static void create( BuildData _builddata ){
		Fire w = ViewPlay.delegates.gameObject.AddComponent<Fire>();
		w.expireView( _builddata );
	}

	public void expireView( BuildData _builddata ) {
		
		builddata = _builddata;
		
		string name = "fire";
		sprite = ((GameObject)GameObject.Instantiate( loadPrefab(name), new Vector3( 0, 0, 0 ), Quaternion.identity)).GetComponent<exSprite>();
		sprite.name = name;
		
		sprite.anchor = exSprite.Anchor.BotCenter;
		Vector3 fix = builddata.imgLand.transform.localPosition;
		// x is the land tile's horizontal middle and y lies 1.2 tile heights below its origin. z
		// is 0.001 less than the building image's z, so the two never share a depth.
		fix = v3( fix.x+builddata.imgLand.width/2, fix.y-builddata.imgLand.height*1.2f, builddata.imgBuild.transform.localPosition.z-0.001f );
		ViewPlay.imgBG.imgBG.addChild( sprite );
		ViewPlay.imgBG.imgBG.setChildrenPosition( sprite, fix );
		
		// A buType of 0 plays the "_s" clip; any other value plays "_l".
		if( builddata.buType == 0 ){
			sprite.spanim.Play( sprite.name+"_s" );
		}else{
			sprite.spanim.Play( sprite.name+"_l" );
		}
		
		Debug.Log( "Fire " + sprite.width );
		
		Invoke( "exitView", 0.90f );
		
		this.enabled = true;
	}

	void Awake() {
		//empty
	}
	
	void OnDestroy() {
		//empty
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	void exitView() {
		builddata.destroyBuild();
		
		sprite.spanim.Stop();
		ViewPlay.imgBG.imgBG.removeChild( sprite );
		Destroy(this);
	}
}
