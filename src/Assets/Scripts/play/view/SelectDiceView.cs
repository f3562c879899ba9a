/*
 * Lets the player pick a die face directly instead of rolling. create shows maxdice faces (six by
 * default), and createPaidDice shows six with the paid flag set. drawView draws the faces
 * semi-transparent until one is tapped. A tap records pressedDice and hides the buttons; after 0.4
 * s doDice uses a card and reports the face value to the board through endSelectDiceEvent. Closing
 * reports -1.
 */
using UnityEngine;

public class SelectDiceView : BasicView {

	public SelectDiceView(){}
	
	//----------------------------

	Color btnAlphaColor = new Color(1,1,1,0.5f);	
		
	int maxdice;
	bool paidDice = false;
	
	/// <summary>
	/// Index of the tapped face, or -1 while nothing is chosen; the reported value is this plus
	/// one.
	/// </summary>
	int pressedDice = -1;
		
	//----------------------share delgates------------------------
	private static SelectDiceView _SelectDiceView = null;

	public static SelectDiceView delegates()
	{
		return _SelectDiceView;
	}
	
	public static void create(int maxdice)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SelectDiceView>();
		}
		delegates().expireView(maxdice,false); 
	}
	
	public static void create()
	{
		create(6);
	}
	
	public static void createPaidDice()
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SelectDiceView>();
		}
		delegates().expireView(6,true); 
	}
	//---------------events-------------------
	public void expireView(int _maxdice, bool needpay)
	{
		paidDice = needpay;
		maxdice = _maxdice;
		
		lockButton = false;
		pressedDice = -1;
		enabled = true;
	}
	
	//------------------------------- view -------------------------
	void Awake()
	{
		defaultTransition = Transition.SlideFront;
		_SelectDiceView = this;
	}
	
	protected override void OnDestroy()
	 {
		exitViewWithAnimation(Transition.SlideFront);
		_SelectDiceView = null;
	}
	
	public override void drawView()
	{
		Texture2D dieImg = loadImage("die");
		// Faces sit in rows of six, each a third of the sheet width apart, so a row is twice the
		// sheet width and is centred on screen.
		float startx = (screenWidth - dieImg.width*2)/2;
		// Rows are a quarter of the sheet height each; maxdice 12 gives two rows to centre
		// vertically.
		float starty = (screenHeight - (dieImg.height/4)*(maxdice/6))/2;
		for(int i=0;i<maxdice;i++)
		{
			Rect r;
			if(pressedDice == i)//當這顆以按 => 則正常顯示
				r = drawFrameImage(startx+i%6*dieImg.width/3, starty+i/6*dieImg.height/4, "die",i,3,4);
			else // 透明
				r = drawTintFrameImage(startx+i%6*dieImg.width/3, starty+i/6*dieImg.height/4, "die",i,3,4, btnAlphaColor);
			
			if(pressedDice == -1 && Button(r))
			{
				pressDice(i);
			}
		}
		if(pressedDice == -1 && Button(960,640,"exit",TextAnchor.LowerRight))
			pressX();
	}
	//-------------------------------------------------------
	private void doDice()
	{
		// The card thrown depends on whether more than six faces were offered.
		if(maxdice > 6)
		{
			ViewPlay.delegates.getCurrChar().throwCardId(36);
		}
		else
		{
			ViewPlay.delegates.getCurrChar().throwCardId(26);
		}
		
		RootViewController.shareDelegate.admobWithSmall("tr");
		ViewPlay.delegates.endSelectDiceEvent(pressedDice+1);
	}
	
	private void pressDice(int _step)
	{
		pressedDice = _step;
		lockButton = true;
		// Called by name after a short delay so the tapped face is shown opaque first.
		Invoke("doDice", 0.4f);
	}
	
	public void pressX()
	{
		ViewPlay.delegates.endSelectDiceEvent(-1);
		MainInfoView.delegates().openUserMainBar();
	}
	
	public void paidDoDice()
	{
		// Reports the current choice without using a card; before any tap this sends 0.
		ViewPlay.delegates.endSelectDiceEvent(pressedDice+1);
	}	
}
