/*
 * Plays a one-off airplane fly-by across the play view for one character. create reuses the single
 * Airplane component on the play view's object, or adds one, and then restarts it through
 * expireView. Each drawView call moves the sprite 10 units from right to left. At mid-screen it
 * hides the character's image and pauses, then flies on. Once the plane is off screen it closes
 * the view and resumes board movement.
 */
using UnityEngine;

public class Airplane : BasicView
{
	private int positionx;
	private int timer;
	private int pausetimer;
	private int charId;

	private exSprite sprite;

	exAtlas.Element element;
	Texture2D texture;

	private static Airplane _Airplane = null;
	public static Airplane delegates()
	{ return _Airplane; }

	public static void create(int charId)
	{
		if(delegates() == null)
		{ ViewPlay.delegates.gameObject.AddComponent<Airplane>(); }
		delegates().expireView(charId);
	}
	public void expireView(int _charId)
	{
		charId = _charId;
		// Starting at -100 puts the sprite 100 units past the right edge, because the drawn x is
		// screenWidth - positionx.
		positionx = -100;
		timer = 0;
		pausetimer = 0;
		RootViewController.shareDelegate.playSound("Effect 00081");

		exAtlas atlas = loadAtlas("card_ani_Atlas");
		texture = atlas.texture;
		element = atlas.elements[atlas.GetIndexByName("airplane@2x")];

		enabled = true;
	}
	public override void drawView()
	{
		// The pause starts only when positionx, which steps by 10 from -100, equals screenWidth/2
		// exactly; pausetimer 0 means not paused.
		if( positionx == screenWidth/2 && pausetimer == 0 )
		{
			// Records the draw count at the pause; movement resumes once timer - pausetimer
			// exceeds 50, that is 51 draws later, and pausetimer goes back to 0.
			pausetimer = timer;
			ViewPlay.delegates.getIdChar(charId).imgChar.gameObject.active = false;
		} else if( positionx > screenWidth + 100 && pausetimer == 0 )
		{
			// positionx above screenWidth + 100 means the drawn x is below -100; the fly-by ends
			// and the method returns before drawing.
			pausetimer = timer;
			animationEnd();
			return;
		}

		// the stop timer
		if(pausetimer==0)
		{ positionx += 10; }
		else if(timer-pausetimer>50)
		{ positionx += 10; pausetimer=0;}

		timer ++;
		Vector2 spriteSize = new Vector2(element.trimRect.width, element.trimRect.height);
		Rect rect = drawRectImage(screenWidth- positionx + element.trimRect.x , screenHeight/2 + element.trimRect.y , texture, element.coords, spriteSize,0,1,TextAnchor.MiddleCenter);
	
	}

	void Awake()
	{
		// Registers the instance that create finds; OnDestroy clears it so the next create adds a
		// fresh component.
		_Airplane = this;
		defaultTransition = Transition.SCALE;
		image_folder = "card_ani";
	}
	protected override void OnDestroy()
	{
		_Airplane = null;
	}
	protected override void OnDisable () {
	
	}
	void animation1()
	{
		ViewPlay.delegates.getIdChar(charId).imgChar.gameObject.active = false;
		Invoke("animationEnd",1.2f);
	}
	void animationEnd()
	{
		exitView();
		ViewPlay.imgBG.goOnMove();
	}
}
