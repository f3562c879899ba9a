/*
 * Shows a collection event's progress and rewards: a bar filled by Activity.collected (full at
 * 500), three reward slots stamped when their gift is redeemed, and a claim button that needs the
 * smallest unredeemed requirement to be met. create() adds the component to ViewPlay's game object
 * if none exists, Awake registers it as the shared instance, and expireView reads the event's
 * GIFT-9, GIFT-8 and GIFT-7 records before enabling drawing. A coroutine plays a shrinking stamp
 * for each redeemed slot in turn. Disabling the component destroys it, and OnDestroy clears the
 * shared reference so the next create builds a fresh one.
 */
using UnityEngine;
using System.Collections;
using Facebook.MiniJSON;

public class CollectionActListView : BasicView {
	static CollectionActListView _staticView = null;
	public static CollectionActListView delegates(){
		return CollectionActListView._staticView;
	}
	
	/// <summary>
	/// Relies on Unity running Awake inside AddComponent, which sets _staticView before expireView
	/// is called on it; a reused instance just reruns expireView.
	/// </summary>
	public static void create(){
		if( CollectionActListView._staticView == null ){
			ViewPlay.delegates.gameObject.AddComponent<CollectionActListView>();
		}
		CollectionActListView._staticView.expireView();
	}

	protected override void OnDestroy(){
		CollectionActListView._staticView = null;
	}

	/// <summary>
	/// Turning the view off requests an ad and removes the component, so its gift state and
	/// animations never survive into the next opening.
	/// </summary>
	protected override void OnDisable(){
		RootViewController.shareDelegate.admobWithSmart("tc");
		Destroy(this);
	}
	
	/// <summary>
	/// Smallest ItemNum among unredeemed gifts; 0 means no claimable gift was found (or login
	/// blocks it), which hides the claim button.
	/// </summary>
	int minimum_require;

	/// <summary>
	/// Per-slot stamp scale, starting at 3 and eased down to 1 by scaleIn; showedGot makes each
	/// stamp animate once per component, imgGot marks a redeemed gift.
	/// </summary>
	float[] showGotAnimate = new float[3];
	bool[] showedGot = new bool[3];
	bool[] imgGot = new bool[3];
	void Awake(){
		image_folder = "activity_collection";
		for (int i = 0; i < showGotAnimate.Length; i++) {
			imgGot[i] = false;
			showedGot[i] = false;
			showGotAnimate[i] = 3;
		}
		_staticView = this;
	}
	
	/// <summary>
	/// Slots 0, 1 and 2 map to GIFT-9, GIFT-8 and GIFT-7. The first unredeemed gift sets
	/// minimum_require (Max against 0), later ones take Min: ItemNum 300, 100, 200 gives 300, then
	/// 100, then 100. Because the field persists on a reused instance, a value can only fall on
	/// later calls.
	/// </summary>
	void expireView(){
		if( Activity.collect_event_id() != null ){
			string actName = "EVENT-"+Activity.collect_event_id();
			Hashtable actData = (Hashtable)Activity.gameActivityList[actName];
			// ""+ turns the stored value into a string for int.Parse, which throws if it is not an
			// integer.
			if( int.Parse(""+((Hashtable)actData["GIFT-9"])["isRedeem"]) == 1 ){
				imgGot[0] = true;
			}
			else if( minimum_require == 0 ){
				minimum_require = Mathf.Max(minimum_require,int.Parse(""+((Hashtable)actData["GIFT-9"])["ItemNum"]));
			}
			else{
				minimum_require = Mathf.Min(minimum_require,int.Parse(""+((Hashtable)actData["GIFT-9"])["ItemNum"]));
			}

			if( int.Parse(""+((Hashtable)actData["GIFT-8"])["isRedeem"]) == 1 ){
				imgGot[1] = true;
			}
			else if( minimum_require == 0 ){
				minimum_require = Mathf.Max(minimum_require,int.Parse(""+((Hashtable)actData["GIFT-8"])["ItemNum"]));
			}
			else{
				minimum_require = Mathf.Min(minimum_require,int.Parse(""+((Hashtable)actData["GIFT-8"])["ItemNum"]));
			}

			if( int.Parse(""+((Hashtable)actData["GIFT-7"])["isRedeem"]) == 1 ){
				imgGot[2] = true;
			}
			else if( minimum_require == 0 ){
				minimum_require = Mathf.Max(minimum_require,int.Parse(""+((Hashtable)actData["GIFT-7"])["ItemNum"]));
			}
			else{
				minimum_require = Mathf.Min(minimum_require,int.Parse(""+((Hashtable)actData["GIFT-7"])["ItemNum"]));
			}
		}
		
		//- no sid should be disable
		if( !LoginData.SIDUpDownloadable ){
			// Without SID sync the requirement is zeroed, so the claim button is hidden and a
			// login prompt is shown.
			minimum_require = 0;
			SystemMsgView.create(REQUEST_API.getString("please_loginfb"),new string[]{"ok"},null);
		}
		
		// The stamp animation starts only when at least one slot is redeemed.
		if( imgGot[0] || imgGot[1] || imgGot[2] ){
			StartCoroutine(scaleIn());
		}
		
		RootViewController.shareDelegate.admobHide();
		enabled = true;
	}

	/// <summary>
	/// Walks slots in order, skipping unredeemed or already shown ones; each stamp waits 0.3 s,
	/// then advances backgroundAlpha by (1/30)/0.15 ≈ 0.222 every 1/30 s, so about five steps.
	/// Scale is 3 − sin(alpha·π/2)·2: alpha 0.222 gives about 2.32. The last step overshoots (1.11
	/// gives about 1.03), so the scale is set to exactly 1 afterwards.
	/// </summary>
	IEnumerator scaleIn(){
		float backgroundAlpha=0;
		float TIME_DELTA = (1f/30f);
		float transitionTime = 0.15f;
		yield return null;
		for(int i = 0;i < 3;i++){
			if( !imgGot[i] ){
				continue;
			}
			if( showedGot[i] ){
				continue;
			}
			yield return new WaitForSeconds(0.3f);
			backgroundAlpha=0;
			// Marked before the easing loop so drawView starts drawing the stamp at its initial
			// scale of 3 straight away.
			showedGot[i] = true;
			
			while(backgroundAlpha < 1f){
				yield return new WaitForSeconds(TIME_DELTA);
				backgroundAlpha += ((TIME_DELTA)/transitionTime);
				showGotAnimate[i] = 3 - Mathf.Sin(backgroundAlpha*Mathf.PI*0.5f)*2;
			}
			showGotAnimate[i] = 1f;
		}
		
	}
	
	public override void drawView(){
		Rect back = drawImage(480,320,"event_newyear_1");
		// Fill fraction is collected/500 clamped to 0..1: 250 gives 0.5, anything at or above 500
		// gives 1.
		float personalBarStart = Mathf.Clamp( Mathf.Min(500f, Activity.collected)/(500f), 0f,1f);
		if( personalBarStart > 0){
			Texture2D img = loadImage ("event_newyear_1b");
			// Only a strip of the bar image with that fraction of its height is drawn, anchored
			// lower-left at the bar's bottom, so the bar rises as the count grows.
			Vector2 ss = new Vector2(img.width, personalBarStart*img.height);
			drawRectImage (back.x+68, back.y+268+img.height, img, new Rect(0,0,ss.x,ss.y),ss, 0, 1f, TextAnchor.LowerLeft);
		}
		drawImage(back.x+24,back.y+194,"event_newyear_1a");
		Label(new Rect(back.x+130, back.y+370, 90, 40), ""+Activity.collected, Color.white, TextAnchor.MiddleCenter);
		
		if( imgGot[0] ) drawImage(back.x+318,back.y+260,"event_newyear_1c");
		if( showedGot[0] ) drawImage(back.x+434,back.y+270,"event_newyear_got",0,showGotAnimate[0]);
		if( showedGot[1] ) drawImage(back.x+730,back.y+264,"event_newyear_got",0,showGotAnimate[1]);
		if( showedGot[2] ) drawImage(back.x+730,back.y+416,"event_newyear_got",0,showGotAnimate[2]);

		if( minimum_require == 0){
		}
		else if( Button(back.x+64,back.y+524,"event_btn_get",Activity.collected >= minimum_require)){
			RootViewController.shareDelegate.playSound("Effect 00002");
			Globals.updateCollectionReward();
		}
		//btn
		if(Button(back.xMax+20, back.y-10, "event_newyear_x", TextAnchor.UpperRight)){
			RootViewController.shareDelegate.playSound("Effect 00002");
			exitView();
		}
	}
}
