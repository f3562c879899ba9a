using UnityEngine;

// LoadingView found its asset bundles missing or out of date: download them (the server's versions are known),
// or ask the server (again, when it did not answer); back leaves the game, which cannot run without them.
public class UpdateSourceView : BasicView
{
	private static UpdateSourceView _UpdateSourceView = null;
	public static UpdateSourceView delegates()
	{
		return _UpdateSourceView;
	}
	public static void create()
	{
		if (Globals.versions_table == null)
		{
			// the server was not asked yet (a channel with no login): ask it, and look again
			RootViewController.shareDelegate.pause("LoadingView.delegates", "prepareToLoadAssetBundles");
			Globals.create();
			return;
		}
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<UpdateSourceView>();
		}
		delegates().expireView();
	}

	private bool canDownload;
	private bool retry;
	private string message;

	private void expireView()
	{
		canDownload = Globals.versions_table != null && Globals.versions_table.Count > 0;
		message = REQUEST_API.getString("update_source");
		if (!canDownload) message += "\n" + SYSTEM_MSG.msgType(5, 1);
		retry = false;
		this.enabled = true;
	}
	void Awake()
	{
		image_folder = "menu";
		backgroundSrc = "00";
		_UpdateSourceView = this;
	}
	protected override void OnDestroy()
	{
		_UpdateSourceView = null;
	}
	protected override void OnDisable()
	{
		if (!retry) return;
		retry = false;
		if (canDownload)
		{
			LoadingView.delegates().StartCoroutine(LoadingView.delegates().readyToLoadAssetBundles());
		}
		else
		{
			RootViewController.shareDelegate.pause("LoadingView.delegates", "prepareToLoadAssetBundles");
			Globals.create();
		}
	}
	public override void drawView()
	{
		Rect frame = drawImage(480, 320, "board_c1", TextAnchor.MiddleCenter);
		Label(frame, message, Color.black, TextAnchor.MiddleCenter);
		if (Button(frame.x + 80, frame.y + 136, loadImage("board_btn_1", "")))
		{
			playSound("Effect 00002");
			retry = true;
			exitView();
		}
		if (Button(frame.x + 298, frame.y + 136, loadImage("board_btn_2", "")))
		{
			Application.Quit();
		}
	}
}
