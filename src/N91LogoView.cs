/*
 * Shows the logo for a short time and then starts the game. create adds the single instance to the
 * ViewPlay object when there is none and arms a timer. logoEnd then starts asset loading or goes
 * to the menu with music, and closes the view.
 */
using UnityEngine;

// The 91 store's logo at start (_AMAZON, _N91), then what a normal start does.
public class N91LogoView : BasicView
{
	private static N91LogoView _N91LogoView = null;
	public static N91LogoView delegates()
	{
		return _N91LogoView;
	}
	public static void create()
	{
		if (delegates() == null)
		{
			// AddComponent runs Awake at once, which sets the static instance, so delegates()
			// below is not null.
			ViewPlay.delegates.gameObject.AddComponent<N91LogoView>();
		}
		delegates().expireView();
	}
	private void expireView()
	{
		// The wait counts the 0.5 s enter transition set in Awake, so the logo stays fully shown
		// for 2 s.
		Invoke("logoEnd", 2f + defaultEnterTime);
		this.enabled = true;
	}
	void Awake()
	{
		this.image_folder = "menu";
		this.backgroundSrc = "n91_logo";
		this.defaultEnterTime = 0.5f;
		_N91LogoView = this;
	}
	protected override void OnDestroy()
	{
		_N91LogoView = null;
	}
	public override void drawView()
	{
	}
	void logoEnd()
	{
		if (MySettings.IS_ASSETBUNDLE_MODE())
		{
			LoadingView.create();
		}
		else
		{
			RootViewController.shareDelegate.setState(STATE_ID.MENU);
			RootViewController.shareDelegate.playBgSound();
		}
		exitView();
	}
}
