/*
 * Shows the current character wrecking the building on the plot it stands on, then lowers that
 * building and carries on the turn. expireView builds a smoke sprite and a two-frame character
 * clip from the character's own atlas. animation1 hides the real character image while these play.
 * endDestroyChar shows the image again, calls degradeBuild, and then either starts board event 14
 * or asks ViewPlay to run conti_go_state_check.
 */
using Ex;
using UnityEngine;

public class DestroyChar : ViewBase
{
	BuildData builddata;

	private exSprite imgChar;
	private exSprite imgSmoke;
	
	static private DestroyChar _DestroyChar = null;
	static public DestroyChar delegates()
	{
		return _DestroyChar;
	}
	
	static public void create() 
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<DestroyChar>();
		}
		delegates().expireView();
	}
	
	public void expireView()
	{
		// The plot is looked up at the current character's position.
		builddata = ViewPlay.imgBG.getBuildData(ViewPlay.delegates.getCurrChar().currPos);
		
		
		
		// destory small smoke
		string spriteName = "destroysmoke";
		GameObject spriteObj = Instantiate(loadPrefab(spriteName), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		imgSmoke = spriteObj.GetComponent<exSprite>();
		imgSmoke.name = spriteName;
		imgSmoke.anchor = exPlane.Anchor.MidCenter;
		// The smoke is centred on the plot horizontally, half a plot height up.
		imgSmoke.transform.localPosition = v3(builddata.imgLand.transform.localPosition.x+builddata.imgLand.width/2 , builddata.imgLand.transform.localPosition.y+builddata.imgLand.height/2,1);
		
		// destory char image in move
		
		string imgname = ViewPlay.delegates.getCurrChar().getImageName();
		// Frame names add w_01 and a direction letter: up and left use d, right and down use a. If
		// getImageName returned "k" while facing up, the frames are "kw_01d_1@2x" and
		// "kw_01d_2@2x".
		imgname += "w_01";
		switch((DIR_ID)ViewPlay.delegates.getCurrChar().direction) {
		case DIR_ID.DIR_UP	:
		case DIR_ID.DIR_LEFT:
			imgname += "d";
			break;
		case DIR_ID.DIR_RIGHT	:
		case DIR_ID.DIR_DOWN	:
			imgname += "a";	
			break;
		}
		
		spriteName = "Char";
		spriteObj = Instantiate(loadPrefab("Char"), new Vector3(0,0,0), Quaternion.identity) as GameObject;
		imgChar = spriteObj.GetComponent<exSprite>();
		imgChar.name = spriteName;
		imgChar.anchor = exPlane.Anchor.MidCenter;
		
		string[] arr  = new string[]{imgname+"_1",imgname+"_2"};
		for(int i=0;i<arr.Length;i++) {
			if(!arr[i].EndsWith("@2x")) {
				arr[i] += "@2x";
			}
		}
		// The frames come from the same atlas as the character's own image.
		exAtlas atlas = ViewPlay.delegates.getCurrChar().imgChar.atlas;
		exSpriteAnimClip anim = createSpriteAniClip(0.50f,WrapMode.Loop,atlas,arr);
		updateSpriteAnimation(imgChar.gameObject,anim);
		
		imgChar.transform.localPosition = v3(builddata.imgLand.transform.localPosition.x+builddata.imgLand.width , builddata.imgLand.transform.localPosition.y+builddata.imgLand.height/2,1);
		// Down and left mirror the sprite on x, so the two frame sets cover all four directions.
		switch((DIR_ID)ViewPlay.delegates.getCurrChar().direction)
		{
			case DIR_ID.DIR_UP:
            case DIR_ID.DIR_RIGHT:
                imgChar.transform.localScale = new Vector3(1,1,1);
				break;
			case DIR_ID.DIR_DOWN:
			case DIR_ID.DIR_LEFT:
                imgChar.transform.localScale = new Vector3(-1,1,1);
				break;
		}
	
		RootViewController.shareDelegate.playSound("Effect 00080");

		animation1();
		enabled = true;
	}
	
	void Awake() {
		_DestroyChar = this;
	}
		
	void OnDestroy() {
		_DestroyChar = null;
	}
		
	protected override void OnDisable()
	{
	}

	private void animation1()
	{
		imgChar.spanim.PlayDefault();
		ViewPlay.delegates.getCurrChar().imgChar.gameObject.active = false;
		
		if(builddata.buType == 0) {
			imgSmoke.spanim.Play(imgSmoke.name+"_s");
		} else {
			imgSmoke.spanim.Play(imgSmoke.name+"_l");
		}
		
		// Ends after three lengths of the character clip's default animation.
		Invoke ("endDestroyChar" ,imgChar.spanim.defaultAnimation.length*3);
	}
	
	private void endDestroyChar()
	{
		exitView();
		ViewPlay.delegates.getCurrChar().imgChar.gameObject.active = true;
		
		builddata.degradeBuild();
		
		// If checkNPCWork is true, event 14 gets the current character's stickState as its second
		// argument and -1 as its third.
		if(ViewPlay.delegates.checkNPCWork()) {
			ViewPlay.delegates.startSystemBoardEvent(14, ViewPlay.delegates.getCurrChar().stickState(),-1);
		} else {
			ViewPlay.delegates.Invoke("conti_go_state_check",0.1f);
		}
	}
	
	public void exitView()
	{
        imgSmoke.spanim.Stop();
        imgChar.spanim.Stop();
		Destroy(imgSmoke.gameObject);
		Destroy(imgChar.gameObject);
		Destroy(this);
	}
}
