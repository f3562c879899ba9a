/*
 * Shows a prompt offering to share a fixed text on Sina or QQ Weibo. create puts one WeiboView on
 * ViewPlay's GameObject, whose Awake stores it where delegates reads it, then sets the site and
 * message and enables it. drawView's left button opens that site's share page in the browser, and
 * its right button closes the view.
 */
using UnityEngine;
using System;

// The share page opened once the Sina / QQ Weibo login answered yes (RootViewController.getSinaWeiboResult, getQQWeiboResult).
public class WeiboView : BasicView
{
	public static int login_state = 0;

	private static WeiboView _WeiboView = null;
	public static WeiboView delegates()
	{
		return _WeiboView;
	}
	public static void create(WEIBO_ID id)
	{
		if (delegates() == null)
		{
			// AddComponent runs Awake at once, so delegates() is already set on the next line.
			ViewPlay.delegates.gameObject.AddComponent<WeiboView>();
		}
		delegates().expireView(id);
	}

	private WEIBO_ID weibo;
	private string message;

	private void expireView(WEIBO_ID id)
	{
		weibo = id;
		message = "" + REQUEST_API.getString("weibo_share");
		this.enabled = true;
	}
	void Awake()
	{
		image_folder = "menu";
		backgroundSrc = "00";
		_WeiboView = this;
	}
	protected override void OnDestroy()
	{
		_WeiboView = null;
	}
	public override void drawView()
	{
		Rect frame = drawImage(480, 320, "board_c1", TextAnchor.MiddleCenter);
		Label(frame, message, Color.black, TextAnchor.MiddleCenter);
		if (Button(frame.x + 80, frame.y + 136, loadImage("board_btn_1", "")))
		{
			playSound("Effect 00002");
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				message = SYSTEM_MSG.msgType(5, 1);
				return;
			}
			string url = weibo == WEIBO_ID.WEIBO_SINA ? "http://service.weibo.com/share/share.php?title=" : "http://share.v.t.qq.com/index.php?c=share&a=index&title=";
			Application.OpenURL(url + Uri.EscapeDataString("" + REQUEST_API.getString("weibo_share")));
			exitView();
		}
		if (Button(frame.x + 298, frame.y + 136, loadImage("board_btn_2", "")))
		{
			playSound("Effect 00002");
			exitView();
		}
	}
}
