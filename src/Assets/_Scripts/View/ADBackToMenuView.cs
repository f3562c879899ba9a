/*
 * Shows an ad-backed overlay with load, save and back-to-menu buttons. create makes the single
 * instance or reuses it, and expireView shows a mid-screen ad and enables drawing. Any of the
 * three buttons hands off to MainInfoView and closes the view.
 */
using UnityEngine;

public class ADBackToMenuView : BasicView
{
	
    Rect wholeScreen = new Rect(0, 0, 960, 640);
	//============================================================
	//
	//============================================================
	static ADBackToMenuView _ADBackToMenuView = null;
	public static ADBackToMenuView delegates()
	{
		return _ADBackToMenuView;
	}
	
	public static void create() 
	{
		// Only one instance is kept; later calls reuse the registered one and just show it again.
		if(!delegates()){
			ViewPlay.delegates.gameObject.AddComponent<ADBackToMenuView>();
		}
		
		delegates().expireView();
	}
	
	public void expireView()
	{
		RootViewController.shareDelegate.admobWithMid(480, 445);
		enabled = true;
	}
	
	void Awake()
	{
		_ADBackToMenuView = this;
		backgroundSrc = "00";
		image_folder = "playmain";
		defaultTransition = Transition.FADEIN_EXITVIEW;
		enabled = true;
	}

	protected override void OnDestroy()
	{
		exitViewWithAnimation(Transition.FADEIN_EXITVIEW); //stop all time chunk

		_ADBackToMenuView = null;
	}
	
	
    public override void drawView()
    {
		
		int btnWid = 190;
		// Centres three 190-wide slots on the 960-wide screen and insets each 186-wide button:
		// (960-570)/2 + 2 = 197, so the buttons sit at x 197, 387 and 577.
		int startX = (960 - btnWid * 3) / 2 + (btnWid - 186)/ 2;
		int btnY = 465;
		
		if(Button(startX + 0 * btnWid, btnY, "board_ad_load")) {
			MainInfoView.delegates().pressLoad();
			exitView();
			return;
		}
       else if(Button(startX + 1 * btnWid, btnY, "board_ad_save")) {
			MainInfoView.delegates().pressSave();
			exitView();
			return;
		}
		else if(Button(startX + 2 * btnWid, btnY, "board_ad_backmenu")) {
		
			MainInfoView.delegates().pressBackToMenu();
		
			exitView();
			return;
		}
		else if(Button(wholeScreen)) {
			RootViewController.shareDelegate.admobHide();
			exitView();
			return;
		}
    }
	
}
