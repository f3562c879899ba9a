/*
 * Draws two sliders each frame to try out BasicView's Slider: one bound to a float with no range
 * given, the other to an int over 0–700.
 */
using UnityEngine;

class TestView : BasicView
{
	private float _option_vol0 = 0.5f;
	
	public TestView ()
	{
	}
	
	private int trade = 100;
	private Rect rect0 = new Rect (361, 241, 239, 48);
	private Rect sliderFrame = new Rect (68f, 350f, 356f, 64f);

	public override void drawView ()
	{		
		_option_vol0 = Slider (rect0, _option_vol0, loadImage ("options_w1_bar1", "menu"), loadImage ("options_w1_bar1", "menu"), loadImage ("options_w1_bar2", "menu"));
		trade = (int)Slider (sliderFrame, trade, 0, 700, loadImage ("s_bar1", "bank"), loadImage ("s_bar2", "bank"), loadImage ("s_bar3", "bank"));
	}

	
}
