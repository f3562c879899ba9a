/*
 * Shows a board of character faces so the player can pick one of the turn-order characters the
 * caller didn't exclude. create adds or reuses the single component and calls expireView, which
 * fills enableId. drawView lays the faces out in a centred row; a tap closes the view and passes
 * that character id to the board's selectChar. The close button instead clears the pending event
 * and either reopens the main bar or resumes buffered events.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectCharView : BasicView {
	
	int[] enableId;
	
	//----------------------drawing-----------------------------
	//title
	int play_selectchar_title_ypos = 40;
	
	//body
	int play_selectchar_charb_xspc = 188;
	Vector2 play_selectchar_charb_pos = new Vector2(38,124);
	
	//color
	Color boardColor = Color.black;
	//----------------------------------------------------------
	
	public SelectCharView(){}
	
	//----------------------share delgates------------------------
	private static SelectCharView _SelectCharView = null;

	public static SelectCharView delegates()
	{
		return _SelectCharView;
	}
	
	public static void create(List<int> invalidArr)
	{
		if(delegates()==null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SelectCharView>();
		}
		delegates().expireView(invalidArr);
	}
	//-----------------------------------------------------
	public void expireView(List<int> invalidIdArr)
	{
		Debug.Log("invalidIdArr "+invalidIdArr.Count);
		// Size is the turn count minus the excluded count; four characters with one excluded gives
		// three slots, filled in turn order.
		enableId = new int[RootViewController.shareDelegate.gamedata.playTurnIds.Count-invalidIdArr.Count];
		int idx = 0;
		foreach(int charId in RootViewController.shareDelegate.gamedata.playTurnIds)
		{
			if(invalidIdArr.Contains(charId))
				continue;
			Debug.Log("playerid "+charId);
			enableId[idx++] = charId;
		}
		
		// Re-enables the component so drawView runs again when the view is reused.
		enabled = true;
	}
	
	//------------------------------- view -------------------------
	void Awake()
	{
		defaultTransition = Transition.SlideFront;
		_SelectCharView = this;
		boardColor = new Color(1,1,1,0.5f);
	}
	
	protected override void OnDestroy()
	 {
		_SelectCharView = null;
	}
	
	public override void drawView()
	{
		GUI.color = boardColor;
		Rect rectBoard = drawImage(screenWidth/2, screenHeight/2, "board_c1",TextAnchor.MiddleCenter);
		GUI.color = Color.white;
		drawImage(rectBoard.x+rectBoard.width/2, rectBoard.y+play_selectchar_title_ypos, "board_c_select", TextAnchor.UpperCenter);
		
		// Centres the faces inside the board: each face slot takes 188 pixels, so three faces span
		// 564.
		float startx = rectBoard.x+(rectBoard.width-enableId.Length*play_selectchar_charb_xspc)/2;
		for(int i=0;i<enableId.Length;i++)
		{
			Rect rectChar_Board = drawImage(startx+i*play_selectchar_charb_xspc, rectBoard.y+play_selectchar_charb_pos.y, "board_c_select1");
			// Face images are named from the id plus one, using frame 1.
			drawImage(rectChar_Board.center.x,rectChar_Board.center.y,loadImage("player"+(enableId[i]+1)+"_1","charface"), TextAnchor.MiddleCenter);
			if(Button(rectChar_Board))
			{
				pressChar(i);
			}
				
		}
		if(Button(rectBoard.xMax,rectBoard.y,"exit",TextAnchor.UpperRight))
			pressX();
	}
	//-------------------------------------------------------
	
	//-------------------- event --------------------------		
	private void pressX()
	{
		// Clears the pending event before closing; with no buffered events left the main bar is
		// reopened, otherwise the next buffered event runs.
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		exitView();
		//顯示有按你可以丟骰子#
		if(ViewPlay.delegates.tempBufferArr.Count == 0)
			MainInfoView.delegates().openUserMainBar();
		else
			ViewPlay.delegates.goOnBufferEvent();
	}
	
	private void pressChar(int i)
	{	
		// Same clearing as pressX, but the chosen id goes on to selectChar.
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		exitView();
		
		ViewPlay.delegates.selectChar(enableId[i]);
	}
}
