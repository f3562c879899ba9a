/*
 * Plays an ending scene for the current character: a full-screen end image fades in, then lines of
 * text fade in and out one after another. nextSpeak and messageFadeOut call each other through
 * Invoke timers: a line shows for 3.6 s, then comes a 0.36 s gap before the next. drawGameoverView
 * moves the alpha values a small step on every draw call, and a tap anywhere closes the view.
 */
using UnityEngine;

/// <summary>
/// Character info view.
/// </summary>
public class CharInfoView : BasicView
{
	private static CharInfoView _staticView = null;
	private int charId;// = 0 char_1
	private int speakIndex;
	private Rect wholeScreen = new Rect(0, 0, 960, 640);
	private Rect allClearFrame = new Rect(0, 590, 960, 40);
	
	private Color allClearColor = Color.white;
	private Color messageColor = Color.white;
	/// <summary>
	/// 1 shows the ending; 0 draws a single button at 480,120.
	/// </summary>
	private int state;
	
	private string message = "The End";
	private bool fadeIn = true;
	
	public static CharInfoView delegates()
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
			ViewPlay.delegates.gameObject.AddComponent<CharInfoView>();
		}

		delegates().expireView();
	}
	
	public void expireView()
	{
		enabled = true;
		charId = ViewPlay.delegates.getCurrChar()._id;	// the winner, whose turn the victory check set
		speakIndex = 0;
		// lockButton stays set until nextSpeak reaches the last line.
		state = 1;
		lockButton = true;
		nextSpeak();
	}
	
	void Awake()
	{
		image_folder = "achievement";
		defaultTransition = BasicView.Transition.fadeIn;
		_staticView = this;
	}
	
	void nextSpeak()
	{
		int char_id = charId;
		// Example: charId 2 with speakIndex 0 reads key 200, and speakIndex then becomes 1.
		message = SYSTEM_MSG.msgType(49, char_id * 100 + speakIndex++);
		messageColor.a = 0;
		fadeIn = true;
		
		// The line count comes from the message group at 490000 + charId*100; once speakIndex
		// reaches it, no timer is scheduled and buttons unlock.
		if(speakIndex < SYSTEM_MSG.msgsType(490000 + char_id * 100).Count)
			Invoke("messageFadeOut", 3.60f);
		else
			lockButton = false;
	}
	
	void messageFadeOut()
	{
		Invoke("nextSpeak", 0.36f );
		messageColor.a = 1f;
		fadeIn = false;
	}
	
	void drawGameoverView()
	{
		// The image number is charId + 1, so character 0 uses end_player1.
		drawTintImage(0, 0, "end_player" + (charId + 1), allClearColor);
		
		// Adds 0.01 per draw, about 100 draws to full opacity; text only starts once the image is
		// opaque.
		if (allClearColor.a < 1f) {
			allClearColor.a += 0.01f;
		}
		else
		{
			if(fadeIn && messageColor.a < 1f)
				messageColor.a += 0.01f;
			else if(!fadeIn && messageColor.a > 0f)
				messageColor.a -= 0.02f;

			Label(allClearFrame, message, messageColor, TextAnchor.MiddleCenter);
		}
		 
	}
	
	public override void drawView()
	{
		if(state == 0)
		{
			if(Button(480 , 120, "", TextAnchor.MiddleCenter)) {
				lockButton = true;
				state = 1;
			}
		}
		else{
			drawGameoverView();
			if(Button(wholeScreen))
			{
				state = 0;
				exitView();
			}
		}
	}
}
