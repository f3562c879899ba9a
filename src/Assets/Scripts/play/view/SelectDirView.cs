/*
 * Shows arrows for the roads leading on from the current character's tile and resumes walking in
 * the chosen direction. expireView reads the road directions at the tile and drops the one
 * pointing back the way the character came. It stores each remaining direction with an arrow
 * position, and drawView draws one button per entry. For an AI or a character that isn't awake,
 * expireView also asks the character to choose a direction itself. A tap sets the direction,
 * refreshes the character, closes the view and restarts walking on the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectDirView : BasicView {

	List<Vector2> poss;
	List<int> dirs;
	
	public SelectDirView(){}
		
	private static SelectDirView _SelectDirView = null;

	public static SelectDirView delegates()
	{
		return _SelectDirView;
	}
	
	public static void create()
	{
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SelectDirView>();
		}
		delegates().expireView();
	}
	
	public void expireView()
	{
		Vector2 point = ViewPlay.delegates.getCurrChar().currPos.toVector2();
		
		// 所有的方向
		List<int> dirArr = ViewPlay.delegates.getRoadDirections(point);
		
		// 前一步的
		int prvDir = (ViewPlay.delegates.getCurrChar().direction+2)%4;
		
		// 如果是AI or 非清醒狀態
		if(ViewPlay.delegates.getCurrChar().isAI  // 是AI or
		   || ViewPlay.delegates.getCurrChar().isAwake() == false)     // 不是清省的
		{
			ViewPlay.delegates.getCurrChar().AI_decideDirection();
		}
		
		dirs = new List<int>();
		poss = new List<Vector2>();
		
		foreach(int i in dirArr)
		{
			if(i == prvDir)//只要有一步是來時的方向就continue
				continue;
			Vector2 position;
			
			switch((DIR_ID)i)
			{
			case DIR_ID.DIR_UP:
				position = ViewPlay.imgBG.getMapPosWithPoint(CGPoint.CGPointMake(point.x,point.y-1));
				break;
			case DIR_ID.DIR_DOWN:
				position = ViewPlay.imgBG.getMapPosWithPoint(CGPoint.CGPointMake(point.x,point.y+1));
				break;
			case DIR_ID.DIR_LEFT:
				position = ViewPlay.imgBG.getMapPosWithPoint(CGPoint.CGPointMake(point.x-1,point.y));
				break;
			case DIR_ID.DIR_RIGHT:
				position = ViewPlay.imgBG.getMapPosWithPoint(CGPoint.CGPointMake(point.x+1,point.y));
				break;
			// Values outside the four directions get no arrow.
			default:
				continue;
			}
			Vector2 currPos = ViewPlay.imgBG.getMapPosWithPoint(CGPoint.CGPointMake(point.x,point.y));
			// The arrow position is the neighbour's map position relative to the current tile's,
			// placed around screen centre with x shifted left by half the map width.
			position -= currPos;
			position.x += -ViewPlay.imgBG.mapsize.width/2 + screenWidth/2;
			position.y += screenHeight/2;
			dirs.Add(i);
			poss.Add(position);
		}
		
		enabled = true;
	}
	
	// ---------------------- view ---------------------
	void Awake()
	{
		defaultTransition = Transition.SlideFront;
		_SelectDirView = this;
	}
	
	protected override void OnDestroy()
	 {
		exitViewWithAnimation(Transition.SlideFront);
		_SelectDirView = null;
	}

    protected override void OnDisable()
    {
		// Disabling the view destroys it, so the next create adds a fresh component.
		Destroy(this);
    }

	
	public override void drawView()
	{
		for(int i=0;i<dirs.Count;i++)
		{
			int direction = dirs[i];
			Vector2 position = poss[i];
			// The frame index is the direction itself, in a 4x1 arrow sheet.
			Rect imgrect = drawFrameImage(position.x, position.y,"select_arr",direction,4,1);
			if(Button(imgrect))
			{
				pressDir(direction);
			}
		}
	}
	// ---------------------- event ---------------------
	private void pressDir(int dir)
	{
		// The standing image is redrawn only when the direction actually changes;
		// updateDirectRelate runs either way.
		bool needChange = (ViewPlay.delegates.getCurrChar().direction == dir) ? false : true;
		ViewPlay.delegates.getCurrChar().direction = dir;
		if(needChange)
		{
			ViewPlay.delegates.getCurrChar().updateStandImage();
		}
		ViewPlay.delegates.getCurrChar().updateDirectRelate();
		endSelectDirEvent();
	}
	
	private void endSelectDirEvent()
	{
		ViewPlay.delegates.getCurrChar().enableSelectDir = false;
		exitView();
		ViewPlay.imgBG.startWalking();
	}
}
