/*
 * Plays a UFO animation and then hides one character and resumes board movement. `expireView`
 * spawns the `ufo` prefab under the camera, plays a sound and the default animation, and schedules
 * `animation1` after two animation lengths. The chain then runs on timers: `animation1` stops the
 * sprite, `animation2` hides the character 0.7 s later, and `animationEnd` destroys the sprite and
 * component 0.35 s after that.
 */
using UnityEngine;

public class UFO : ViewBase {
	private exSprite sprite;
	private int charId;

	private static  UFO _UFO=null;
	public static UFO delegates()
	{
		return _UFO; 
	}
	public static void create(int charId) {
		Debug.Log ("UFO create");
		if (delegates()==null)
		{
			ViewPlay.delegates.gameObject.AddComponent<UFO>(); 
		}
		delegates().expireView(charId);
	}

	public void expireView(int _charId){


		charId = _charId;

		var clone = Instantiate(loadPrefab("ufo"), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		sprite = clone.GetComponent<exSprite>();
		sprite.name = "ufo";
		sprite.anchor = exSprite.Anchor.MidCenter;

		sprite.transform.parent= this.camera.transform;
		sprite.transform.localPosition=_v3(0,20,10);

		RootViewController.shareDelegate.playSound ("Effect 00058");
		sprite.spanim.PlayDefault ();
		Debug.Log ("sprite.spanim speed "+ sprite.spanim.defaultAnimation.length);

		base.enabled =true;
		this.Invoke("animation1",sprite.spanim.defaultAnimation.length*2);
	}

	void Awake () {
		_UFO=this;
	}

	void OnDestroy() {
		_UFO=null;
	}

	protected override void OnDisable()
	{
	}

	void animation1()
	{
		sprite.spanim.Stop ();
		Invoke("animation2",0.7f);
	}

	void animation2()
	{
		// The character is hidden by deactivating its image, not removed.
		ViewPlay.delegates.getIdChar (charId).imgChar.active = false;

		Invoke("animationEnd",0.35f);
	}

	void animationEnd()
	{

		exitView();
		// Board movement resumes only after the UFO objects are destroyed.
		ViewPlay.imgBG.goOnMove ();
	}

	void exitView()
	{
		Destroy(sprite.gameObject);
		Destroy(this);
	}
}
