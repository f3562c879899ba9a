/*
 * Shows a system message board for an event, with an optional character face and one of three
 * bodies: a scrolling row of cards, a character speech image or a text line. create adds or reuses
 * the single component and calls expireViewWithEvent, which stores the event data and starts one
 * of two coroutines. animation1 scrolls the card row one card at a time and then runs animation2.
 * animation2 waits and calls the board's endOfSystemBoard to close the message. drawView picks the
 * layout each frame from eventId, strId and charId, so its card condition must match the one in
 * expireViewWithEvent.
 */
using UnityEngine;
using System.Collections;

public class SystemStringView : BasicView {
	
	public int eventId;
	public int strId;
	public int charId;
	public int spcId;
	/// <summary>
	/// Card ids for the card layout; in the strId 11 case the last element's type also decides
	/// whether cards are shown.
	/// </summary>
	public ArrayList constArrs;
	/// <summary>
	/// Raw string id as passed in, used for message lookup, while strId keeps only the last two
	/// digits: 1261 gives strId 61 and strid 1261.
	/// </summary>
	private int strid;
	
	//------------cards----------------
	const int card_space = 126;
	/// <summary>
	/// A window one card wide; cardContent.x is reset to the full row width for each message.
	/// </summary>
	private Rect cardsFrame = new Rect(0,0,card_space,154);
	private Vector2 cardContent = new Vector2(1512, 154);
	private Vector2 cardSize = new Vector2(card_space, 154);
	
	
		
	//-------------------------------------
	public SystemStringView()
	{
		
	}
	
	private static SystemStringView _SystemStringView = null;
	public static SystemStringView delegates()
	{
		return _SystemStringView;
	}
	
	public static void create(int eventId, int strId, int charId, int spcId,ArrayList constArr)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SystemStringView>();
		}
		delegates().expireViewWithEvent(eventId, strId, charId, spcId, constArr);
	}
	
	void Awake()
	{
		enabled = true;
		isUIView = false;
		defaultTransition = Transition.SlideFront;
		_SystemStringView = this;
	}
	
	protected override void OnDestroy()
	 {
		exitViewWithAnimation(Transition.SlideFront);
		_SystemStringView = null;
	}
		
	public override void drawView()
	{		
		Rect backRg = drawImage(screenWidth/2, screenHeight/2, "board_c1", TextAnchor.MiddleCenter);
		float x = backRg.x;
		// charId -1 means no face; the text then starts at the board's left edge.
		if(charId != -1)
		{
			int position = 0;
			// Chooses the face expression frame from the event and mood; unmatched cases keep
			// frame 0.
			switch((SYS_TEXT_ID)eventId)
			{
			case SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_:
				switch((MOOD_EVENT)strId)
				{
				case MOOD_EVENT.MOOD_MAX_LUCKY:
					position = 1;
					break;
				case MOOD_EVENT.MOOD_MID_LUCKY:
					position = 1;
					break;
				case MOOD_EVENT.MOOD_MIN_LUCKY:
					position = 0;
					break;
				case MOOD_EVENT.MOOD_MAX_UNLUCKY:
					position = 4;
					break;
				case MOOD_EVENT.MOOD_MID_UNLUCKY:
					position = 3;
					break;
				case MOOD_EVENT.MOOD_MIN_UNLUCKY:
					position = 5;
					break;
				case MOOD_EVENT.MOOD_MAX_EARN:
					position = 1;
					break;
				case MOOD_EVENT.MOOD_MID_EARN:
					position = 1;
					break;
				case MOOD_EVENT.MOOD_MIN_EARN:
					position = 0;
					break;
				case MOOD_EVENT.MOOD_MAX_LOST:
					position = 3;
					break;
				case MOOD_EVENT.MOOD_MID_LOST:
					position = 5;
					break;
				case MOOD_EVENT.MOOD_MIN_LOST:
					position = 5;
					break;
				case MOOD_EVENT.MOOD_MAX_FREE:
					position = 1;
					break;
				case MOOD_EVENT.MOOD_MID_FREE:
					position = 1;
					break;
				case MOOD_EVENT.MOOD_MIN_FREE:
					position = 0;
					break;
				}
				break;
			case SYS_TEXT_ID._SYS_TEXT_JAIL_WORD_:
			case SYS_TEXT_ID._SYS_TEXT_INHOSPITAL_WORD_:
				position = 3;
				break;
			case SYS_TEXT_ID._SYS_TEXT_GOD_STICK_WORD_:
			case SYS_TEXT_ID._SYS_TEXT_GOD_RELEASE_WORD_:
				position = 4;
				break;
			case SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_:
				position = 2;
				break;
			}
			
			// Event 50 keeps the chosen face; other events from 35 up switch a character who isn't
			// awake to frame 5.
			if(eventId == 50)
			{
				
			}
			else if(eventId >= 35 
					 &&  ViewPlay.delegates.getIdChar(charId).isAwake() == false)
			{
				position = 5;
			}
			
	
			// Face file names use one-based numbers; charId 0 with position 3 loads player1_4.
			string imgName = string.Format("player{0}_{1}", charId+1, position+1);
			Rect charIconrg =  drawImage((int)backRg.x, (int)backRg.center.y, loadImage(imgName, "charface"), TextAnchor.MiddleLeft);
			x = charIconrg.xMax;
		}        
		
		// Same test as in expireViewWithEvent, which started animation1 for exactly these
		// messages.
		if( (eventId == 10 && (strId == 61 || strId == 60 || strId == 66 || strId == 63 || strId == 62))
			|| (eventId == 18 && (strId == 0))
			|| (eventId == 13 
				&& (  strId == 14 
					||strId == 15
					||strId == 18
					||strId == 19
					||(strId == 11 && constArrs[constArrs.Count-1].GetType()==typeof(int))//change owner
					))
			)
		{
			int offset = 0;
			switch(eventId)
			{
			case 18:
				offset = 2;//card 
				break;
			case 10:
				switch(strId)
				{
				case 61:
					offset = 1;
					break;
				case 60:
				case 66:
					offset = 0;
					break;
				case 62:
				case 63:
					offset = 3;
					break;
				}
				break;	
			case 13:
				switch(strId)
				{
				case 18:
				case 19:
					offset = 3;
					break;
				}
				break;
			}
			// offset picks one of four frames of a 1x4 board sheet; cases not listed keep frame 0.
			Rect  squarerg = drawFrameImage(backRg.center.x, backRg.center.y, "board_c2_w",offset,1,4,TextAnchor.MiddleCenter);
			
			cardsFrame.x = squarerg.xMax;
			cardsFrame.y =   backRg.y + (backRg.height-cardsFrame.height)*0.5f;
			// Three cards make the content 378 wide behind a 126-wide window.
			cardContent.x =  constArrs.Count * cardsFrame.width;
			
			BeginScrollView(cardsFrame, cardContent, cardSize);
			// Inside the scroll view coordinates restart at 0, so the cards are laid end to end
			// from its left edge.
			x = 0;
			foreach(int con in constArrs)
			{
				Rect imgrg =  drawImage(x, 0, loadImage("card_"+(con+1),"card"));
	            x = imgrg.xMax;
			}
			 
			EndScrollView();
		}
		else if(eventId == 10 && strId == 64)
		{	// 免費修rect(帝王) 不用特別的卡面
		}
		else if(
				(charId == 11
				|| charId == 21
				|| charId == 39)
				&& eventId >= 35 && eventId != 50//item rect
			)
		{
			// msgType returns an image name such as "4.png"; its number selects the talk image for
			// these three characters.
			string msgType = SYSTEM_MSG.msgType(eventId,strid,constArrs);
			int position = int.Parse(msgType.Replace(".png", string.Empty)); // ex: "4.png" => 4
			string imagename = string.Format("player{0}_talk_{1}",charId+1, position);
			drawImage((int)backRg.center.x, (int)backRg.center.y, 
					  loadImage(imagename, "charspeak/char"+(charId+1)), TextAnchor.MiddleCenter);
		}
		else
		{//non spc rect
			
			int offsetx = 26;
			string msgTypeStr = SYSTEM_MSG.msgType(eventId,strid,constArrs);
			
			// For events from 35 up other than 50, a character who isn't awake shows message 45
			// with string id charId*100 instead.
			if(eventId >= 35 && eventId != 50 && ViewPlay.delegates.getIdChar(charId).isAwake() == false)
			{
				msgTypeStr = SYSTEM_MSG.msgType(45,charId*100,constArrs);
			}
			else{
				msgTypeStr = SYSTEM_MSG.msgType(eventId,strid,constArrs);
			}
			
			// Without a face the text is padded on both sides and centred; with one it starts
			// right after the face and is left-aligned.
			if(charId == -1)
			{	
				Label(new Rect(x+offsetx,backRg.y,backRg.width-(x-backRg.x)-offsetx*2,backRg.height), 
							  msgTypeStr,Color.black, TextAnchor.MiddleCenter);
			}
			else
			{
				Label(new Rect(x,backRg.y,backRg.width-(x-backRg.x)-offsetx,backRg.height), 
							  msgTypeStr,Color.black, TextAnchor.MiddleLeft);
			}
		}
	}
	
	public void expireViewWithEvent(int _eventId, int _strId, int _charId, int _spcId, ArrayList _constArr)
	{
		eventId = _eventId;
		strid = _strId;
		strId = _strId%100;//modulo => remove the wrong msg(wrong char)
		charId = _charId;
		spcId = _spcId;
		constArrs = _constArr;
		
		if( (eventId == 10 && (strId == 61 || strId == 60 || strId == 66 || strId == 63 || strId == 62))
			|| (eventId == 18 && (strId == 0))
			|| (eventId == 13 
				&& (  strId == 14 
					||strId == 15
					||strId == 18
					||strId == 19
					||(strId == 11 && constArrs[constArrs.Count-1].GetType()==typeof(int))//change owner
					))
		   )
		{
			StartCoroutine("animation1");
		}
		else
		{
			StartCoroutine("animation2");
		}
		enabled = true;
	}
	//------------------animation------------------
	IEnumerator animation1()
	{
		yield return new WaitForSeconds(0.6f);
		// Steps left one card every 0.6 s until the last card is in the window; with three cards
		// it stops at -252.
		while(scrollPosition.x > -(constArrs.Count-1)*cardsFrame.width)
		{
			scrollPosition.x -= cardsFrame.width;
			yield return new WaitForSeconds(0.6f);
		}
		
		StartCoroutine("animation2");
	}
	
	IEnumerator animation2()
	{
		if(eventId == 50)
		{
			yield return new WaitForSeconds(2.4f);
		}
		// Every message stays about 1.56 s, event 50 a further 2.4 s, before the board is told it
		// has ended.
		yield return new WaitForSeconds(1.5600001f);
		ViewPlay.delegates.endOfSystemBoard();
	}
}
