/*
 * Roulette shown for a hotel or mall build. create adds the component once and calls expireView,
 * which resets the spin flags, builds the prompt from the owner and building type, and schedules
 * click for an AI player after 0.1–0.5 s. Each drawView advances the wheel by av. After a click,
 * av decays until it is exactly zero, and then rotateEnd reads the sector, schedules the exit and
 * queues the result board.
 */
using System.Collections;
using System;
using UnityEngine;

public class RouletteView : BasicView
{
	private string message;
	private BuildData builddata;
	
	/// <summary>
	/// The wheel angle in degrees keeps growing and is never wrapped; rotateEnd applies mod 6 after
	/// dividing by 60.
	/// </summary>
	public float angle;
	private bool isClick;
	private bool rotateend;
	
	private int result;
	
	/// <summary>
	/// Degrees added to the angle per drawView; expireView resets it to 5.
	/// </summary>
	private float av=5;
	private float adjustAngle = -5f;
	
	private Rect dialogFrame = new Rect(270,150,240,100);
	
	private Vector2 arrowPos = new Vector2(60, 140);
	
	public RouletteView()
	{
	}
	
	private static RouletteView _RouletteView = null;
	public static RouletteView delegates()
	{
		return _RouletteView;
	}
	
	public static void create(BuildData _builddata)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<RouletteView>();
		}
		delegates().expireView(_builddata);
	}
	public void expireView(BuildData _builddata)
	{
		builddata = _builddata;
		
		isClick = false;
		rotateend = false;
		
		ArrayList paramsArr = Game.arrayWithObjects(SYSTEM_MSG.msgType(29,builddata.buOwner,null));

		if(builddata.buBuildingId == (int)BUILDING_ID.HOTEL)
		{
			message = SYSTEM_MSG.msgType (11, 10,paramsArr);
		}
		else
		{
			message = SYSTEM_MSG.msgType (11, 11,paramsArr);
		}
		
		if(ViewPlay.delegates.getCurrChar().isAI)
		{
			// Human input is locked while the AI click is pending.
			lockButton=true;
			Invoke("click",UnityEngine.Random.Range(0.1f,0.5f));
		}
		else
		{
			lockButton=false;
		}

		av=5;
		enabled = true;
	}
	
	void Awake()
	{
		image_folder ="landevent";
		_RouletteView = this;
	}
	
	protected override void OnDestroy()
	{
		_RouletteView = null;
	}
	
	protected override void OnDisable()
	{
	}
	
	public override void drawView()
	{
		angle += av;
		
		Rect board;
		if(builddata.buBuildingId == (int)BUILDING_ID.MALL)
		{
			board = drawImage(480, 320,"hotel_board",TextAnchor.MiddleCenter);
		}
		else
		{
			board = drawImage(480, 320,"mall_board",TextAnchor.MiddleCenter);
		}
		
		drawImage(board.x+80,board.y+170,"wheel",angle,1);
		drawImage(board.x+arrowPos.x,board.y+arrowPos.y,"wheel_arrow",0,1);
		
		Label(dialogFrame, message, UnityEngine.Color.black, 30);
		
		if(isClick)
		{
			// Reducing av by 0.02 lands near zero rather than exactly on it, so the else branch
			// clamps the first negative value to 0. That takes about 250 draws from 5.
			if(av==0)
			{
				// rotateend makes sure the result is computed once.
				if(!rotateend)
					rotateEnd();
			}
			else if(av>0)
			{
				av-=0.02f;
			}
			else
			{
				av=0;
			}
		}
		else
		{
			if(Button(board)){
				//Click
				click();
			}
		}
	}
	
	void click()
	{
		isClick = true;
		lockButton = true;
		playSound("Effect 00003");
	}
	
	void rotateEnd()
	{
		rotateend = true;
		// The wheel has six 60° sectors. For example, angle 725 gives (725 − 5) / 60 = 12, and 12
		// mod 6 selects sector 0.
		result = UnityEngine.Mathf.RoundToInt((angle+adjustAngle)/60)%6;
		UnityEngine.Debug.Log("rotateEnd * "+Constants._ROULETTE_VALUE[result]);
		int stringid=0;
		ArrayList paramsArr = null;
		
		if(builddata.buBuildingId == (int)BUILDING_ID.HOTEL)
		{
			stringid = 32;
			// At a hotel, the message shows the roulette value × land fee.
			paramsArr = Game.arrayWithObjects(Game.numberCommaFormat(Constants._ROULETTE_VALUE[result]*builddata.getLandFee()));
		}
		else
		{
			stringid = 33;
			
			paramsArr = Game.arrayWithObjects(Constants._ROULETTE_VALUE[result],
				Game.numberCommaFormat(Constants._ROULETTE_VALUE[result]*builddata.getLandFee()));
			// At a mall, the current character also gets a STYLE count of the roulette value + 1.
			ViewPlay.delegates.getCurrChar().setStateCount((int)CHAR_STATE_ID.STYLE,Constants._ROULETTE_VALUE[result]+1);
			
		}
		Invoke("exitView",0.3f);
		
		// The board is queued for 0.6 s, after the 0.3 s exit.
		ViewPlay.delegates.waitForSystemBoard(0.6f,10,stringid,-1,-1,paramsArr);
	}
}
