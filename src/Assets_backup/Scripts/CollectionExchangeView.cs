/*
 * Shows the reward image for one gift id with an OK button. It follows the same shared-instance
 * pattern as the collection list: create adds the component if needed, Awake registers it, and
 * expireView picks the image and enables drawing. OK closes this view and reopens the collection
 * list.
 */
using UnityEngine;

public class CollectionExchangeView : BasicView {
	static CollectionExchangeView _staticView = null;
	public static CollectionExchangeView delegates(){
		return CollectionExchangeView._staticView;
	}
	
	public static void create(string giftid){
		if( CollectionExchangeView._staticView == null ){
			ViewPlay.delegates.gameObject.AddComponent<CollectionExchangeView>();
		}
		CollectionExchangeView._staticView.expireView(giftid);
	}

	protected override void OnDestroy(){
		CollectionExchangeView._staticView = null;
	}
	
	void Awake(){
		image_folder = "activity_collection";
		backgroundSrc = "00";
		_staticView = this;
	}
	string reward_pic_name;
	/// <summary>
	/// The nine ids fall into three image groups: GIFT-3/6/9 use 2a, GIFT-2/5/8 use 2b, GIFT-1/4/7
	/// use 2c; any other id stores null and no reward image is drawn.
	/// </summary>
	void expireView(string giftid){
		switch( giftid ){
		case "GIFT-3":
			reward_pic_name = "event_newyear_2a";
			break;
		case "GIFT-2":
			reward_pic_name = "event_newyear_2b";
			break;
		case "GIFT-1":
			reward_pic_name = "event_newyear_2c";
			break;
		case "GIFT-6":
			reward_pic_name = "event_newyear_2a";
			break;
		case "GIFT-5":
			reward_pic_name = "event_newyear_2b";
			break;
		case "GIFT-4":
			reward_pic_name = "event_newyear_2c";
			break;
		case "GIFT-9":
			reward_pic_name = "event_newyear_2a";
			break;
		case "GIFT-8":
			reward_pic_name = "event_newyear_2b";
			break;
		case "GIFT-7":
			reward_pic_name = "event_newyear_2c";
			break;
		default:
			reward_pic_name = null;
			break;
		}

		enabled = true;
	}

	public override void drawView(){
		Rect back = drawImage(480,320,"event_newyear_2");

		if( reward_pic_name != null ){
			drawImage(480,back.y+80,reward_pic_name,TextAnchor.UpperCenter);
		}
		// After closing, the list view is created again, so it rereads gift redemption state
		// through its expireView.
		if(Button(480,back.yMax, "event_btn_ok", TextAnchor.UpperCenter)){
			RootViewController.shareDelegate.playSound("Effect 00002");
			exitView();
			
			CollectionActListView.create();
		}
	}
}
