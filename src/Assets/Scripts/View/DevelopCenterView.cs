/*
 * A spinning-free card picker for a build, added once as a component on ViewPlay's game object and
 * reused through the static instance. create adds the component if needed, then calls expireView.
 * expireView stores the develop id, treats the selected build's floor count as the number of
 * unlocked cards, and resets the selection. drawView shows either a five-card selection grid (id
 * -1) or a read-only panel for the card already being developed. Both the OK/exit buttons and the
 * timed close go through endDevelopEvent, which closes the view and then either resumes the state
 * check or develops the build and starts a system board event.
 */
using System.Collections;
using UnityEngine;

public class DevelopCenterView : BasicView
{
	/// <summary>
	/// Index 0–4 of the highlighted card slot in the selection grid.
	/// </summary>
	private int _select_;
	/// <summary>
	/// -1 means the player is choosing; any other value is the card index shown in the developing
	/// panel.
	/// </summary>
	private int _develop_;
	/// <summary>
	/// Card indices below this floor count are selectable; for example, floor 2 unlocks cards 0 and
	/// 1.
	/// </summary>
	private int openDevelop;
	private bool enableO;
	
	private int play_upgrade_select_title_ypos=30;
	private Vector2 play_upgrade_select_board_pos = new Vector2(30, 204);
	private int play_upgrade_select_board_xspc = 170;
	private Vector2 play_upgrade_select_o_pos = new Vector2(0, 370);
	
	private int play_develop_name_ypos=120;
	
	private int play_developing_title_ypos=60;
	private int play_developing_board_ypos=190;

	public DevelopCenterView()
	{
	}
	
	private static DevelopCenterView _DevelopCenterView = null;
	public static DevelopCenterView delegates()
	{
		return _DevelopCenterView;
	}
	
	public static void create(int developId)
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<DevelopCenterView>();
		}
		delegates().expireView(developId);
	}
	public void expireView(int developId)
	{
		_develop_ = developId;
		openDevelop = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint).buFloor;
		_select_ = 0;
		// Card 0 is enabled only when the build has at least one floor.
		enableO = (_select_ < openDevelop);
		
		// The developing panel has no buttons, so the view closes itself after 1.2 s through the
		// exit path without developing anything.
		if(developId!=-1)
			Invoke("pressX",1.2f);

		enabled = true;
	}
	void Awake()
	{
		image_folder ="landevent";
		// Registering here lets create call delegates() right after AddComponent.
		_DevelopCenterView = this;
	}
	protected override void OnDestroy()
	{
		// Clearing the static makes the next create add a fresh component.
		_DevelopCenterView = null;
	}
	
	public override void drawView()
	{
		if(_develop_==-1)
		{	
			drawSelectView();
		}
		else
		{
			drawDevelopingView();
		}
	}
	
	void drawSelectView()
	{
		Rect board = drawImage(screenWidth/2, screenHeight/2,"card_invent_board",TextAnchor.MiddleCenter);
		
		drawImage(board.center.x, board.y+play_upgrade_select_title_ypos, "card_invent_word",TextAnchor.UpperCenter);
		
		int tmpX = play_upgrade_select_board_xspc;

		// Five slots are placed side by side at xspc spacing, and the pink frame is drawn over the
		// blue grid of the selected slot.
		for(int i=0;i<5;i++)
		{
			Rect tmpFr = drawImage(board.x+play_upgrade_select_board_pos.x+(i*tmpX),board.y+play_upgrade_select_board_pos.y, "chiose_grid_blue");
			
			if(i==_select_){
				drawImage(board.x+play_upgrade_select_board_pos.x+(_select_*tmpX),tmpFr.y,"chiose_grid_pink");
			}
			// Card images are numbered from 1, so the value in Constants._DEVELOP_CARD_ is offset
			// by one.
			if(Button(tmpFr.center.x, tmpFr.center.y,loadImage("card_"+(Constants._DEVELOP_CARD_[i]+1),"card"),TextAnchor.MiddleCenter))
			{
				//select 
				_select_ = i;
				enableO= (_select_ < openDevelop);
			}
		}

		drawFrameImage(board.center.x,board.y+play_develop_name_ypos,"card_name",_select_,1,5,TextAnchor.UpperCenter);
		
		Vector2 tmpPos = play_upgrade_select_o_pos;
		tmpPos.x=board.center.x;
		tmpPos.y+=board.y;

		// The OK button is disabled while the selected card is still locked.
		if(Button(tmpPos,  "ok", TextAnchor.UpperCenter, enableO))
		{
			pressO();
			//set develop
		}
		
		if(Button(board.xMax-15, board.y+10, "exit", TextAnchor.UpperRight))
		{
			pressX();
		}
	}
	
	void drawDevelopingView()
	{
		Rect board = drawImage(screenWidth/2, screenHeight/2,"card_invent_board2",TextAnchor.MiddleCenter);

		drawFrameImage(board.center.x, board.y+play_developing_title_ypos ,"card_invent_word2",_develop_,1,5,TextAnchor.MiddleCenter);
		
		Rect tmpFr = drawImage(board.center.x, board.y+play_developing_board_ypos,"chiose_grid_blue",TextAnchor.UpperCenter);
		
		drawImage(tmpFr.center.x, tmpFr.center.y,loadImage("card_"+(Constants._DEVELOP_CARD_[_develop_]+1),"card"),TextAnchor.MiddleCenter);
	}

	void pressO()
	{
		endDevelopEvent(_select_);
	}
	
	void pressX()
	{
		endDevelopEvent(-1);
	}

	void endDevelopEvent(int developId)
	{
		playSound("Effect 00003");
		BuildData build = ViewPlay.imgBG.getBuildData(ViewPlay.imgBG.selectPoint);
		// A locked index returns before exitView, so the view stays open, but the sound has
		// already played.
		if(developId>=openDevelop)
		{
			return;
		}
		// The pending event is cleared before the view exits.
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		exitView();

		switch(developId)
		{
		case -2://Chance
		case -1://exit
			ViewPlay.delegates.conti_go_state_check();
			break;
		// The build is developed first, so buDevelopRound in the message reflects the new card,
		// and the board event goes to the build's owner.
		default: //card 0 - 4 
			build.develop(developId);
			ArrayList paramsArr = Game.arrayWithObjects(SYSTEM_MSG.msgType(23, Constants._DEVELOP_CARD_[developId],null),build.buDevelopRound);
			ViewPlay.delegates.startSystemBoardEvent(10, 29, build.buOwner, paramsArr);
			break;
		}
		
	}
}
