/*
 * Shows a splash background for a fixed time, then hands control to the menu: expireView schedules
 * animationFadoutEnd 3.6 s plus the 0.5 s enter time, 4.1 s in all.
 */
using UnityEngine;

public class SplashView : BasicView
{
	public SplashView()
	{
	}
	private static SplashView _SplashView = null;
	public static SplashView delegates()
	{
		return _SplashView;
	}
	public static void create()
	{
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SplashView>();
		}
		delegates().expireView();
	}
	private void expireView()
	{
		Invoke("animationFadoutEnd", 3.6f + defaultEnterTime);
		RootViewController.shareDelegate.showSplash = true;
		this.enabled = true;
	}
	void Awake()
	{
        this.image_folder = "menu";
        this.backgroundSrc = "telsalia";
        this.defaultEnterTime = 0.5f;
		_SplashView = this;
	}
	protected override void OnDestroy()
	{
        exitViewWithAnimation(BasicView.Transition.Scales);
		gc();
		_SplashView = null;
	}
	public override void drawView()
	{
	}
	void animationEnd()
	{
		Invoke("animationFadoutEnd", 2f);
	}
	/// <summary>
	/// Switches to the menu and starts background music only if asset bundles are not used or are
	/// already loaded. Either way, the background is re-enabled and the view exits 0.1 s later.
	/// </summary>
	void animationFadoutEnd()
	{
        if (!MySettings.IS_ASSETBUNDLE_MODE() || LoadingView.loadedAssets)
        {
            RootViewController.shareDelegate.setState(STATE_ID.MENU);
            RootViewController.shareDelegate.playBgSound();
        }
		ViewPlay.imgBG.enabled = true;
		Invoke("exitView", 0.1f);
	}
}
