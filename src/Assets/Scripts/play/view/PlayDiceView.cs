/*
 * Rolls and shows up to three dice for a character's move, then hands control to the board so the
 * character can start walking. A caller goes through create, which reuses or adds the single
 * component and calls expireView. expireView picks the dice count and the values. It shows the
 * dice at once unless the roller is an awake human with several dice and no card-set step; in that
 * case drawView waits for a tap. startWalkRollDice then writes the total into the shared game data
 * and starts the roll animation. Once endOfDice has been called for every shown die, it schedules
 * readyToWalk on the board.
 */
using UnityEngine;

public class PlayDiceView : BasicView {
	private bool doGoWalk = false;
	private bool isRolling = false;
	private int endNum = 0;
	/// <summary>
	/// -1 marks a free roll; expireView tests that exact value to decide whether the dice are
	/// random or forced to add up to step.
	/// </summary>
	private int step = 0; //if step>0 mean that user get step from card
	
	private Char c;
	/// <summary>
	/// Dice components are created when first needed; a non-null slot is what counts as a shown die
	/// in desiceDice, drawView and endOfDice.
	/// </summary>
	private Dice[] imgDice = new Dice[3];
	private int[] dice = new int[3];
	
	public PlayDiceView(){
		
	}
	
	//--------------------drawing-----------------
	private int play_dice_xspc = 268;
	//----------------------------------------------
		
	
	//----------------------share delgates------------------------
	private static PlayDiceView _PlayDiceView = null;

	public static PlayDiceView delegates()
	{
		return _PlayDiceView;
	}
	
	public static void create(int charId, int _step)
	{
		// AddComponent runs Awake at once, which stores the instance, so delegates() is already
		// set when expireView is called.
		if(delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<PlayDiceView>();
		}
		delegates().expireView(charId, _step);
	}
	//-----------------------------------------------------
	

	void Awake()
	{
		_PlayDiceView = this;
		image_folder = "playmain";
		defaultTransition = Transition.SlideFront;
	}
	
	protected override void OnDestroy()
	 {
		exitViewWithAnimation(Transition.SlideFront);
		_PlayDiceView = null;
		
		for(int i=0;i<3;i++)
		{
			if(imgDice[i] != null)
				Destroy(imgDice[i]);
		}
	}
	
	public override void drawView()
	{
		if(c == null)
			return;
		
		int diceNum = 1;
		if(c.isDriveCar() == true)
			diceNum = 3;
		else if(c.isDriveMoto() == true)
			diceNum = 2;
		
		if(  c.isAI == false            // 不能是AI
		   &&step == -1                 // 並且不能是卡上指定步駒
		   &&diceNum != 1               // 有2顆或3顆骰子時，給點按開始
		   &&c.isAwake()                // 不是昏迷的
		   &&!isRolling)
		{
			int configxpos = play_dice_xspc;
			// Centres the row of buttons: with 3 dice and 268 spacing the row is 804 wide, so it
			// starts at (screenWidth-804)/2.
			int xpos = (screenWidth-diceNum*configxpos)/2;
			for(int i=0; i<diceNum; i++)
			{
				float x= xpos+i*configxpos;
				if(Button(x,screenHeight/2, "die_bt"+(i+1), TextAnchor.MiddleLeft))
				{
					// Tapping button i creates dice 0 through i, so the i-th button rolls i+1
					// dice.
					for(int j = 0; j <= i; j++)
					{
						if(imgDice[j] == null)
							imgDice[j] = ViewPlay.delegates.gameObject.AddComponent<Dice>();
						imgDice[j].expireView(j, dice[j]);
					}
						
					startWalkRollDice();
				}
			}
		}
		
		for(int i=0;i<3;i++)
		{
			if(imgDice[i] != null)
			{
				// Faces 1..6 map to frames 0..5 of a 3x2 sheet.
				drawFrameImage((int)imgDice[i].center.x, (int)imgDice[i].center.y,
								loadImage("dice"),
								imgDice[i].dice-1,3,2,
								imgDice[i].diceAngle, imgDice[i].diceScale);
			}
		}
	}
	
	public void expireView(int charId, int _step)
	{
		c = ViewPlay.delegates.getIdChar(charId);
		c.go_state = DO_STATE_ID._DO_DICE;
		step = _step;
		
		int diceNum = 1;//default => foot
		// Card-set totals choose the dice count: above 12 needs three dice, 7..12 two, 1..6 one.
		if(step > 12)
			diceNum = 3;
		else if(step > 6)
			diceNum = 2;
		else if(step > 0)
			diceNum = 1;
		else
			diceNum = c.diceNum;
		
		if(step == -1){//cal the dice num
			
			if(c.isAI)//if it is ai
				diceNum = c.AI_decideDice(diceNum);
			
			for(int i=0; i<diceNum; i++)
			{
				dice[i] = Constants.rand.Next(6)+1; //骰子
				switch(RootViewController.shareDelegate.gamedata.diceMode)
				{
				case DICE_MODE._DICE_ODD_:
					// Rerolls the same die until it is odd, because i-- repeats this index; the
					// even case below mirrors this. The mode is reset after the loop, so it
					// affects only this throw.
					if(dice[i]%2==0)
						i--;
					break;
					
				case DICE_MODE._DICE_EVEN_:
					if(dice[i]%2==1)
						i--;
					break;
				}
			}
			RootViewController.shareDelegate.gamedata.diceMode = DICE_MODE._DICE_NORMAL_;
		}else{
			int maxDice = 0;
			for(int i=0; i<diceNum; i++)
			{
				dice[i] = rand()%6+1; //骰子
				// Rejects a die that leaves a remainder the later dice can't reach. Example: step
				// 9 with two dice keeps only a first die of 3..6, since 9-d must be at most 6; the
				// second die is then redrawn until it equals the rest exactly.
				if(step-maxDice-dice[i]>6*(diceNum-i-1) 
				  || step-maxDice-dice[i]<0)
				{
					i--;
					continue;
				}
				maxDice += dice[i];
			}
		}
		
		SYSTEM_MSG.mylog("c.isAI:"+c.isAI + " step:"+step+" diceNum:"+diceNum + " isAwake:"+c.isAwake());
		if(c.isAI == true            // AI就亂數骰
		   ||step != -1              // 卡片決定就直接出
		  ||diceNum == 1             // 只有1顆
		  ||c.isAwake() == false)    // 昏迷的
		{
			//-------------------not roll dice------------------
			for(int i=0;i<diceNum;i++)
			{
				if(imgDice[i] == null)
					imgDice[i] = ViewPlay.delegates.gameObject.AddComponent<Dice>();
				imgDice[i].expireView(i, dice[i]);
			}
			// Called by name, so renaming startWalkRollDice breaks this delayed call.
			Invoke("startWalkRollDice", 0.1f);
		}else{
			desiceDice();
		}
	}
	
	public void startRollDice()
	{
		playSound("rolldice");
		
		for(int i=0;i<3;i++)
		{
			if(imgDice[i]!=null)
			{	
				imgDice[i].readyRollDice();
			}
		}
		ViewPlay.delegates.getCurrChar().startDiceAnimation();
	}
	
	public void desiceDice()
	{
		// Totals only the dice that have a Dice component and writes the same sum into both step
		// and steps.
		RootViewController.shareDelegate.gamedata.step = 0;
		for(int i=0;i<3;i++)
		{
			if(imgDice[i] != null)
				RootViewController.shareDelegate.gamedata.step = RootViewController.shareDelegate.gamedata.step + dice[i];						
		}
		RootViewController.shareDelegate.gamedata.steps = RootViewController.shareDelegate.gamedata.step;
	}
	
	public void endOfDice()
	{
		endNum++;
		
		int needend = 0;
		for(int i=0;i<3;i++)
			if(imgDice[i] != null)
				needend++;
		
		// Waits until it has been called once per shown die; doGoWalk then keeps later calls from
		// scheduling readyToWalk again.
		if(endNum < needend)
			return;
		
		if(doGoWalk == true)
			return;
		gc ();
		doGoWalk = true;
		ViewPlay.delegates.Invoke("readyToWalk", 0.5f);
	}
	
	public void startWalkRollDice()
	{
		ViewPlay.delegates.getCurrChar().go_state = DO_STATE_ID._DO_DICE;
		// isRolling hides the tap buttons in drawView once the roll has started.
		isRolling = true;
		desiceDice();
		startRollDice();
	}
}
