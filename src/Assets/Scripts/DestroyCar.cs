/*
 * Plays a demolition vehicle on a land plot, lowers the plot with degradeLand, and then starts
 * system board event 38 for the plot's owner. The steps are chained with Invoke: three lengths of
 * the clip, then gaps of 0.1 and 0.5 seconds.
 */
using Ex;
using UnityEngine;

public class DestroyCar : ViewBase
{
	private exSprite sprite;

	BuildData builddata;

	static private DestroyCar _DestroyCar = null;
	static public DestroyCar delegates()
	{
		return _DestroyCar;
	}

	static public void create(BuildData _builddata) 
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<DestroyCar>();
		}
		delegates().expireView(_builddata);
	}

	public void expireView(BuildData _builddata)
	{
		builddata = _builddata;
		
		string spriteName = "destroycar";
		GameObject spriteObj = Instantiate(loadPrefab(spriteName), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		sprite = spriteObj.GetComponent<exSprite>();
		sprite.name = spriteName;
		// With a bottom-centre anchor, the position below puts the vehicle's base at the plot's
		// horizontal centre, one plot height down.
		sprite.anchor = exPlane.Anchor.BotCenter;
		
		sprite.transform.localPosition = v3(builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2 , builddata.imgLand.transform.localPosition.y-builddata.imgLand.height,1);

		ViewPlay.imgBG.moveScreenToPoint(builddata.buPos);
		RootViewController.shareDelegate.playSound("Effect 00082");

		animation1();
		enabled = true;
	}
	
	void Awake() {
		_DestroyCar = this;
	}
		
	void OnDestroy() {
		_DestroyCar = null;
	}
		
	protected override void OnDisable()
	{
	}

	private void animation1()
	{
		if(builddata.buType == 0) {
			sprite.spanim.Play(sprite.name+"_s");
		} else {
			sprite.spanim.Play(sprite.name+"_l");
		}
		
		// Stops after three lengths of the default clip, whichever of the small or large clip is
		// playing.
		Invoke("animationEnd1", sprite.spanim.defaultAnimation.length*3);
	}
	
	
	private void animationEnd1()
	{
		sprite.spanim.Stop();
		Invoke("animationEnd2", 0.1f);
	}
	
	private void animationEnd2()
	{
		// The land is lowered only after the clip has stopped and a 0.1 second gap has passed.
		builddata.degradeLand();
		Invoke ("endDestroyMan" ,0.5f);
	}
	
	private void endDestroyMan()
	{
		exitView();
		
		int giveId = builddata.buOwner;
		// The second argument is owner id times 100 plus 8, so owner 2 gives 208.
		ViewPlay.delegates.startSystemBoardEvent(38, giveId*100+8,giveId);
	}
	
	public void exitView()
	{
		sprite.spanim.Stop();
		Destroy(sprite.gameObject);
		Destroy(this);
	}
}
