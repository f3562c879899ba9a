/*
 * Shows a customer service board whose one button opens an external page in the system browser,
 * plus a close button.
 */
using UnityEngine;

/// <summary>
/// C service view.
/// </summary>
public class CServiceView : BasicView
{
	private static CServiceView _staticView = null;
	private string imagename;
	
	public static CServiceView delegates()
	{
		return _staticView;
	}
	
	protected override void OnDestroy()
	{
		_staticView = null;
	}
	
	public static void create()
	{
		if(delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<CServiceView>();
		}
	
		delegates().expireView();
	}
	
	public void expireView()
	{
		enabled = true;
	}
	
	void Awake()
	{
		image_folder = "menu";
		_staticView = this;
	}
			
	public override void drawView() {
		Rect bg = drawImage(480, 320, "cs_board", TextAnchor.MiddleCenter);
		
		// The link opens outside the app through Application.OpenURL.
		if (Button(bg.x + 523, bg.y + 168, "menu_btn_6_fb")) {
			Application.OpenURL("http://www.facebook.com/pages/ExampleStudio/000000000000000");
		}

		// The close button is centred on the board's top-right corner.
		if (Button(bg.xMax, bg.y, "cs_x", TextAnchor.MiddleCenter)) {
			exitView();		
		}
	}
}
