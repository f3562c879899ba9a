/*
 * Adds a singleton view on the ViewPlay object with achievement images and a short zoom-out entry;
 * create enables it, but drawView draws nothing.
 */
using UnityEngine;
using ex2D;

public class GloryView : BasicView {
	private static GloryView _staticView = null;
	public static GloryView delegates() { return _staticView; }
	protected override void OnDestroy() {
		_staticView = null;
	}

	public static void create() {
		if (delegates() == null) ViewPlay.delegates.gameObject.AddComponent<GloryView>();
		delegates().expireView();
	}

	public void expireView() {
		enabled = true;
	}
	
	void Awake () {
		image_folder = "achievement";
		defaultTransition = Transition.ZOOM_OUT;
		defaultEnterTime = 0.1f;
		_staticView = this;
	}

	public override void drawView() {
	}
}
