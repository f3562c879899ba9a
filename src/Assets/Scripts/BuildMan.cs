/*
 * Plays a building animation on one land plot and then upgrades it. create adds one component,
 * whose Awake fills the static slot. expireView then makes two hat sprites and a hammer sprite
 * next to the plot, all hidden. animation1 slides the hats in from each side, animation2 plays the
 * work clips with the small or large hammer clip, and animation3 hides everything and upgrades the
 * land. endBuildMan removes the sprites and picks the next game step.
 */
using Ex;
using UnityEngine;

public class BuildMan : ViewBase
{
	private exSprite[] imgHat = new exSprite[2];
	private exSprite imgHammer;
	
	BuildData builddata;
	
	static private BuildMan _BuildMan = null;
	static public BuildMan delegates()
	{
		return _BuildMan;
	}
	
	static public void create(BuildData builddata)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<BuildMan>();
		}
		delegates().expireView(builddata);
	}
	
	
	public void expireView(BuildData _builddata)
	{
		builddata = _builddata;
		ViewPlay.imgBG.moveScreenToPoint(builddata.buPos);

		string spriteName = "buildman";
		GameObject spriteObj = null;
		for (int i=0; i<2; ++i){
			spriteObj = Instantiate(loadPrefab(spriteName), new Vector3(0,0,0), Quaternion.identity) as GameObject;
			imgHat[i] = spriteObj.GetComponent<exSprite>();
			imgHat[i].name = spriteName;
			imgHat[i].anchor = exPlane.Anchor.MidCenter;
			imgHat[i].transform.localPosition = v3(0,0,1);
		
			imgHat[i].gameObject.active = false;
		}
		
		// Mirrors the first hat on x, so the two hats face each other.
		imgHat[0].transform.localScale = v3(-1,1,1);
	
		// The hats stand one hat width left and right of the plot's horizontal centre, at the
		// plot's lower edge (y minus half its height).
		imgHat[0].transform.localPosition = v3( builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2-imgHat[0].width, builddata.imgLand.transform.localPosition.y-builddata.imgLand.height/2,1);
		imgHat[1].transform.localPosition = v3( builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2+imgHat[1].width, builddata.imgLand.transform.localPosition.y-builddata.imgLand.height/2,1);

		spriteName = "buildsmoke";
		spriteObj = Instantiate(loadPrefab(spriteName), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		imgHammer = spriteObj.GetComponent<exSprite>();
		imgHammer.name = spriteName;
		imgHammer.anchor = exPlane.Anchor.MidCenter;
		// The hammer sits on the same centre point, with z 2 against the hats' 1.
		imgHammer.transform.localPosition = v3( builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2, builddata.imgLand.transform.localPosition.y-builddata.imgLand.height/2, 2);
		imgHammer.gameObject.active = false;
		
		RootViewController.shareDelegate.playSound("Effect 00082");
		
		Invoke ("animation1" ,0.5f);
		enabled = true;
	}
	
	void Awake() {
		_BuildMan = this;
	}
	
	void OnDestroy() {
		_BuildMan = null;
	}
	
	protected override void OnDisable()
	{
	}

	
	
	private void animation1()
	{
		imgHat[0].gameObject.active = true;
		imgHat[1].gameObject.active = true;

		imgHat[0].spanim.Play(imgHat[0].name+"_1");
		imgHat[1].spanim.Play(imgHat[1].name+"_1");
		
		// MoveFrom starts each hat half a screen width out from the plot centre on its own side
		// and brings it back to its set position over 0.7 seconds, which matches the Invoke delay
		// below.
		iTween.MoveFrom(imgHat[0].gameObject, iTween.Hash("time",0.7f,"x",builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2-Screen.width/2));
		iTween.MoveFrom(imgHat[1].gameObject, iTween.Hash("time",0.7f,"x",builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2+Screen.width/2));
		
		Invoke ("animation2" ,0.7f);
	}
	
	private void animation2()
	{
		imgHat[0].spanim.Play(imgHat[0].name+"_2");
		imgHat[1].spanim.Play(imgHat[1].name+"_2");
		
		// buType 0 selects the "_s" clip, and any other value selects "_l".
		if(builddata.buType == 0) {
			imgHammer.spanim.Play(imgHammer.name+"_s");
		} else {
			imgHammer.spanim.Play(imgHammer.name+"_l");
		}
		
		imgHammer.gameObject.active = true;

		// Waits five lengths of the hammer's default clip before ending the work.
		Invoke ("animation3" ,imgHammer.spanim.defaultAnimation.length*5);
	}
	
	private void animation3()
	{
		imgHammer.spanim.Stop();
		imgHat[0].spanim.Stop();
		imgHat[1].spanim.Stop();
		
		imgHammer.gameObject.active = false;
		imgHat[0].gameObject.active = false;
		imgHat[1].gameObject.active = false;
		
		// The land is upgraded for its owner before its image is refreshed.
		builddata.upgradeLand(builddata.buOwner);
		builddata.updateLandBuildImage(false);
		
		Invoke ("endBuildMan" ,0.5f);
	}
	
	private void endBuildMan()
	{
		exitView();
		// exitView only schedules destruction, so builddata stays readable below.
		int giveId = builddata.buOwner;
		
		// buBuildingId 3 takes precedence over the floor check. If the owner is the current
		// character and the floor is 5, event 39 gets owner id times 100 (200 for owner 2); every
		// other case starts the round.
		if (builddata.buBuildingId == 3)
		{
			ViewPlay.delegates.startDevelopEvent();
			return;
		}
		else if (builddata.buOwner == ViewPlay.delegates.getCurrChar()._id  && builddata.buFloor == 5)		// 第五層
		{	
			RootViewController.shareDelegate.playSound("Effect 00075");
			ViewPlay.delegates.startSystemBoardEvent(39, giveId * 100,giveId);
			return;
		}

		
		ViewPlay.delegates.startThisRound();
	}
	
	private void exitView()
	{
        imgHammer.spanim.Stop();
		imgHat[0].spanim.Stop();
		imgHat[1].spanim.Stop();
		Destroy(imgHammer.gameObject);
		Destroy(imgHat[0].gameObject);
		Destroy(imgHat[1].gameObject);

		Destroy(this);
	}
}
