/*
 * Draws the in-game HUD for the current player with IMGUI: the date board, a money/bank/property
 * strip, the player's face, the side menu (cards, stocks, info, system), the roll and dice-tool
 * buttons, the store button and pop-ups for stock, system, leave-confirm and road selection. Awake
 * registers the one live instance so other code can reach it through delegates(). updateCharInfo
 * must run before anything is drawn, because it sets the character that drawView checks for null,
 * formats the money strings and picks the stock icons. updateRound refreshes the date text. The
 * open/close methods toggle userEnabled, which decides whether the side menu and roll buttons are
 * drawn at all.
 */
using UnityEngine;

public class MainInfoView : BasicView {
	private Char c = null;
	private bool _enableO = true;
	private bool _enableX = true;
	
	private bool _showOX = false;

	public bool showOX {
		get {
			return _showOX;
		}
		set {
			// Turning road selection off re-enables the OK button, so the next time selection is
			// shown it starts enabled even if enableO was cleared before.
			_showOX = value;

			if (! _showOX) {
				_enableO = true;
			}
		}
	}

	public bool enableO {
		get {
			return _enableO;
		}
		set {
			_enableO = value;
		}
	}

	public bool enableX {
		get {
			return _enableX;
		}
		set {
			_enableX = value;
		}
	}
	
	/// <summary>
	/// Only ever cleared in the shown code; while true, drawView draws the leave-confirm dialog.
	/// </summary>
	private bool showAskLeave = false;

	private int timer = 0;
	private float btnOscale = 1.05f;
	
	/// <summary>
	/// Both rects stay all-zero until the first drawBoardView call, which caches the screen-space
	/// centers of the system and stock buttons there; the pop-up boards are anchored to these
	/// points.
	/// </summary>
	private Rect btn_menu_pos = new Rect(0, 0, 0, 0);
	private Rect btn_stock_pos = new Rect(0, 0, 0, 0);

	private bool showStockMenu = false;
	private bool showSystemMenu = false;
	private bool show_system_menu_ad = false;

	/// <summary>
	/// Holds the instance set in Awake and cleared in OnDestroy, so delegates() returns null before
	/// the view wakes and after it is destroyed.
	/// </summary>
	private static MainInfoView _MainInfoView = null;

	public bool showCollection = false;
	public int collected = 0;
	public int npcSpeakIndex = -1;

	public int diceo = 0;
	public int dicee = 0;

	// for mini map
	private bool showMiniMap = true;
	private Vector2 dotSize = new Vector2(6, 6);
	private int dotspc = 2;
	/// <summary>
	/// minX doubles as the "bounds not computed yet" marker for the mini map: the tile scan runs
	/// only while it is still int.MaxValue.
	/// </summary>
	private int minX = int.MaxValue;
	private int minY = int.MaxValue;
	private int maxX = 0;
	private int maxY = 0;
	private float textY = 0.0f;
	private float startX = 0.0f;
	private float startY = 0.0f;

	private bool _showMask = false;

	private string lstockimage;
	private string stockimage = "info_shares";
	private string gameInfo = "2012/1/1";

	private bool isHoliday = false;
	private int ani_count = 0;

	private string money = "1,000";
	private string bank = "1,000";
	private string property = "1,000";

	private string message = string.Empty;

	private Vector2 _adboardPoint = Vector2.zero;

	//drawsys
	private Rect gameInfoRect = new Rect(0, 0, 330,55);
	private Rect dotRect = new Rect(0, 0, 4, 4);
	private Rect cdotRect = new Rect(0, 0, 6, 6);
	private Rect diceRect = new Rect(0, 0, 130, 40);
	
	//enable
	private bool userEnabled = true;
	private bool enablePressAI = true;
	
	public bool enableCard = true;
	public bool enableStock = true;

	private float deltaTime;
	private float deltaTimeSet = 0.1f;

	/// <summary>
	/// The dialog raised by the roll button is given this array; its single entry is the name of
	/// the gotoinapp method below.
	/// </summary>
	private string[] callback = new string[] {"gotoinapp"};

	public static MainInfoView delegates() {
		return _MainInfoView;
	}
	
	void Awake() {
		image_folder = "playmain";

		// setting common view controll attribute
		this.enabled = true;
		this.isUIView = false;
		this.defaultTransition = Transition.SLIDE + 3;

		ani_count = 0;
		
		_MainInfoView = this;
	}
	
	protected override void OnDestroy() {
		// call super destroy view behavior
		exitViewWithAnimation(Transition.SLIDE + 3);
		
		_MainInfoView = null;
	}
	
	// Update is called once per frame
	void Update () {
		// The collection counter below runs at most once per deltaTimeSet (0.1 s); the accumulator
		// resets only when the step actually runs.
		base.Update();
		deltaTime += Time.deltaTime;
		
		if(deltaTime < deltaTimeSet) return;
		deltaTime = 0;
		
		if(showCollection) {
			if(collected < Activity.collected) {
				// Counts toward Activity.collected by 10 while the gap is over 10, then by 1.
				// Example: from 0 to 25 it shows 10, 20, 21, 22, 23, 24, 25. If the target drops
				// below the shown value, the else branch snaps down at once.
				collected += (Activity.collected - collected) > 10 ? 10 : 1;
			} else {
				collected = Activity.collected;
			}
		}
	}
	
	public override void drawView() {
		// c is null until updateCharInfo has run, so this guard also means the stock image names
		// are set before drawStockView can use them.
		if(RootViewController.shareDelegate.nowState != STATE_ID.PLAY) return;
		if(c == null) return;

		Rect boardRect;
		
		// info
		
		boardRect = drawImage(0, -170, "map_board");
		if (isHoliday) {
			Label(gameInfoRect, gameInfo, Color.red,24, TextAnchor.MiddleCenter);
		} else {
			Label(gameInfoRect, gameInfo, Color.black,24, TextAnchor.MiddleCenter);
		}

		//collection
		if(showCollection) {
			Rect w = drawImage(boardRect.x, boardRect.yMax, loadImage("event_newyear_icon", "activity_collection"));
			var tmpR = w;
			tmpR.x += 30; 
			tmpR.width -= 30;
			tmpR.y = w.yMax - 40;
			tmpR.height = 40;
			Label(tmpR, string.Empty + collected, Color.white, TextAnchor.MiddleCenter);
		}
		
		// for bottom info busy amount
		drawInfoView();

		// Pop-ups are drawn after the side menu so they land on top of it; showMask and
		// closeUserBar hide the side menu and roll buttons by clearing userEnabled.
		if(userEnabled && this.isFocused) {
			drawBoardView();
		}
		
		if(showSystemMenu) {
			drawSystemView();
		}
		
		if(showStockMenu) {
			drawStockView();
		}
		
		if(showOX) {
			drawSelectRoadView();
		}
		
		if(showAskLeave) {
			drawComfirmBackToMenu();
		}
		
		if(c.go_state == DO_STATE_ID._DO_WALK) {
			Rect w = drawImage(screenWidth/2, screenHeight/2 + 120, loadImage("work", ""), TextAnchor.LowerCenter);
			
			// While the direction selector exists the remaining step count is shown as is;
			// otherwise one is added to it.
			if(SelectDirView.delegates() != null) {
				Label(w, string.Empty + RootViewController.shareDelegate.gamedata.step, Color.black, 26);
			} else {
				Label(w, string.Empty + (RootViewController.shareDelegate.gamedata.step + 1), Color.black, 26);
			}
		}

		// -1 means no NPC is speaking; index 0 loads the image "npc_tx1".
		if(npcSpeakIndex != -1) {
			drawImage(screenWidth / 2, screenHeight - 20, loadImage("npc_tx" + (npcSpeakIndex + 1), "npcspeak"), TextAnchor.LowerCenter);
		}
	}

	private void drawMiniMapView() {
		Rect boardRect = drawImage(0, 0, "map_board", TextAnchor.UpperLeft);

		// floor map;
		if(showMiniMap) {
			if(minX == int.MaxValue) {
				// The strip left below the map_close image's height is used as the map area; the
				// text line is placed at its top.
				var boardY = (int)boardRect.height - loadImage((System.Object)"map_close").height;
				
				textY = boardY;
				
				for (int y = 0; y < ViewPlay.imgBG.Num1; y++) {
					for (int x = 0; x < ViewPlay.imgBG.Num0; x++) {
						int tile = ViewPlay.imgBG.map(0, x, y);
						// Only tile values 1 to 100 count as floor; the bounds found here fit just
						// those tiles.
						if( tile <= 0 || tile >= 101 ) {
							continue;
						}
						
						if (x > maxX) {
							maxX = x;
						}
						if (y > maxY) {
							maxY = y;
						}
						
						if (x < minX) {
							minX = x;
						}
						if (y < minY) {
							minY = y;
						}
					}
				}

				// Centers the floor span: the midpoint of the first and last dot origins lands at
				// the board's middle. Example: width 200, minX 2, maxX 20, dot pitch 6 gives
				// startX (200 - 22*6)/2 = 34, so the dots start at 46 and end at 154, whose
				// midpoint is 100.
				startX = (boardRect.width - (maxX + minX) * dotSize.x) / 2;
				startY = (boardY - (maxY + minY) * dotSize.y) / 2;
			}
				
			// floor
			for (int y = minY; y <= maxY; y++) {
				for (int x = minX; x <= maxX; x++) {
					int tile = ViewPlay.imgBG.map(0, x, y);
					if( tile <= 0 || tile >= 101 ) {
						continue;
					}
					
					// dotRect is 4 wide on a 6-pixel pitch, which leaves a 2-pixel gap between
					// floor dots.
					dotRect.x = x * dotSize.x + startX;
					dotRect.y = y * dotSize.y + startY;

					fillRect(dotRect, Color.black);
				}
			}
			
			// char
			foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				// This local c is each playing character in turn order, not the field c.
				Char c = ViewPlay.delegates.getIdChar(i);

				if(c.char_state == CHAR_STATE_ID.DIED) {
					continue;
				}

				//dot
				cdotRect.x = c.currPos.x * dotSize.x + startX;
				cdotRect.y = c.currPos.y * dotSize.y + startY;
				// The 6x6 red dot gets a black border dotspc pixels wide, drawn first as a 10x10
				// square behind it.
				var tmpRect = cdotRect;
				tmpRect.x -= dotspc;
				tmpRect.y -= dotspc;
				tmpRect.width += dotspc * 2;
				tmpRect.height += dotspc * 2;
				
				fillRect(tmpRect, Color.black);
				fillRect(cdotRect, Color.red);
			}
			
			if (isHoliday) {
				Label(0, 0, gameInfo, Color.red);
			} else {
				Label(0, 0, gameInfo, Color.black);
			}
		}
	}
	
	private void drawInfoView() {
		// The bar is anchored to the bottom-right and then stretched to the full screen width, so
		// the icon and label offsets below are relative to the screen's left edge inside the
		// group.
		Rect w = drawImage(screenWidth, screenHeight + 1, "down_money", TextAnchor.LowerRight);
		w.x = 0;
		w.width = screenWidth;
		GUI.BeginGroup(w);
		
		drawImage(186, 6, "icon_money");
		drawImage(374, 6, "icon_pig");
		drawImage(564, 6, "icon_all");

		Label(236, 6, money, Color.white);
		Label(424, 6, bank, Color.white);
		Label(614, 6, property, Color.white);
		GUI.EndGroup();

		//好友列表bar
		if(c.friendWithId != -1) {
			drawImage(160, w.y, "con_bar", TextAnchor.LowerLeft);
			drawImage(195, w.y - 2, loadImage("player" + (c.friendWithId + 1) + "_1", "charface"), 0f, 0.35f, TextAnchor.LowerLeft);
		}

		string faceboardStr = c.useAI ? "face_board1" : "face_board";
		Rect w2 = drawImage(0, screenHeight, faceboardStr, TextAnchor.LowerLeft);

		GUI.BeginGroup(w2);
		var x = (int)(w2.width / 2) - 15;
		var y = (int)(w2.height / 2) + 3;
		
		var fpid = 1;
		// Face frame 6 is used whenever the character is not awake; frame 1 otherwise.
		if(!c.isAwake()) {
			fpid = 6;
		}

		var tex = loadImage(string.Format("player{0}_{1}", c._id + 1, fpid), "charface");
		var rect = drawImage(x, y, tex, 0, 1f, TextAnchor.MiddleCenter);
		// Tapping the face closes both pop-ups and scrolls the map to the current character.
		if(Button(rect)) {
			showSystemMenu = false;
			showStockMenu = false;
			
			ViewPlay.imgBG.moveScreenToPoint(ViewPlay.delegates.getCurrChar().currPos);
		}
		
		// Draws frame c._id of the player_name strip; the 40/3.0 argument rounds up to 14.
		drawFrameImage(0, w2.height, "player_name", c._id, 3, Mathf.CeilToInt(40/3.0f),TextAnchor.LowerLeft);
		GUI.EndGroup();
	}

	private void drawBoardView() {
		// draw upper right menu btn
		var spc = 0;
		// start counts menu slots as each Button call in the else-if chain is evaluated; with spc
		// at 0 the board sits at the top edge and the first slot is 0.
		var start = spc;
		int boardWidth = 85;
		
		// card, stock btn
		Rect boardRect = drawImage(screenWidth, -start * boardWidth, loadImage("info_back", "info"), TextAnchor.UpperRight);
		GUI.BeginGroup(boardRect);
		int mlx = (int) boardRect.width / 2 + 5;
		int mly = 10;
		if (Button(mlx, mly + boardWidth * start++, loadImage("info_card", "info"), TextAnchor.UpperCenter, enableCard)) {
			showSystemMenu = showStockMenu = false;
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
		
			ViewPlay.delegates.endLandInfo();
			ViewPlay.delegates.startCardInfo();
		} else if (Button(mlx, mly + boardWidth * start++, loadImage(stockimage, "info"), TextAnchor.UpperCenter, enableStock)) {
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			ViewPlay.delegates.endLandInfo();
			
			// Characters able to buy lotto get a stock-or-lottery pop-up toggled here; others go
			// straight to the buy/sell stock screen.
			if(ViewPlay.delegates.getCurrChar().isAbleToBuyLotto()) {
				showSystemMenu = false;
				showStockMenu = showStockMenu ? false : true;
			} else {
				showSystemMenu = showStockMenu = false;
				RootViewController.shareDelegate.intoStockView("buysale");
			}
		} else if (Button(mlx, mly + boardWidth * start++, loadImage("info_info", "info"), TextAnchor.UpperCenter)) {
			showSystemMenu = showStockMenu = false;
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			ViewPlay.delegates.endLandInfo();
			DetailInfoView.create();
		} else if (Button(mlx, mly + boardWidth * start++, loadImage("info_system", "info"), TextAnchor.UpperCenter)) {
			if(userEnabled && this.isFocused) {
				showStockMenu = false;
				
				// In this sale mode the system menu opens only for buyers or flagged users;
				// everyone else gets ADBackToMenuView instead.
				if(MySettings.APP_SALE_MODE == SALE_MODE.MYCARD) {
					if(GPStore.isPurchased() || MyLanrivik.IS_LANRIVIK_USER()) {
						showSystemMenu = showSystemMenu ? false : true;
					} else {
						ADBackToMenuView.create();
					}
				} else {
					showSystemMenu = showSystemMenu ? false : true;
				}
				
				playSound(string.Format("{0}{1:D5}", "Effect ", 3));
				ViewPlay.delegates.endLandInfo();
			} else {
				showSystemMenu = showStockMenu = false;
			}
		}
		
		if(btn_menu_pos.x == 0 && btn_menu_pos.y == 0) {
			// When none of the earlier buttons fired, start has reached 4, so start - 1 is slot 3,
			// the system button. The group origin and half the button size are added so the cached
			// point is the button's center in screen coordinates, since the pop-ups are drawn
			// outside this group.
			Rect rect = getRect(mlx, mly + boardWidth * (start - 1), loadImage("info_system", "info"), TextAnchor.UpperCenter);
			btn_menu_pos = rect;
			btn_menu_pos.x = boardRect.x + rect.x + (rect.width / 2);
			btn_menu_pos.y = boardRect.y + rect.y + (rect.height / 2);
			
			// The stock pop-up is anchored to slot 1, the stock button, using the system icon's
			// size.
			rect = getRect(mlx, mly + boardWidth * 1, loadImage("info_system", "info"), TextAnchor.UpperCenter);
			btn_stock_pos = rect;
			btn_stock_pos.x = boardRect.x + btn_stock_pos.x + (rect.width / 2);
			btn_stock_pos.y = boardRect.y + btn_stock_pos.y + (rect.height / 2);
		}
		
		if(ViewPlay.delegates.getCurrChar().isAbleToBuyLotto()) {
			drawImage(mlx, mly + boardWidth * 1, loadImage("info_shares_3", "info"), TextAnchor.UpperCenter);
		}
		
		var tmpR = btn_menu_pos;
		tmpR.x = mlx - tmpR.width / 2;
		tmpR.y = (mly + boardWidth * spc);
		// The card count is centered over slot 0, the card button, using the cached button size.
		Label(tmpR, string.Empty + c.allCards.Count, Color.black, TextAnchor.MiddleCenter);
		
		GUI.EndGroup();
		
		var btn_name = "dice_board";
		if(c.isOneStep()) {
			btn_name = "dice_board_1";
		}
		
		if( Button(screenWidth, screenHeight, btn_name, TextAnchor.LowerRight ) ) {
			showSystemMenu = showStockMenu = false;
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			
			// The sale-mode checks below can clear this flag, which stops the roll and shows a
			// purchase prompt instead.
			bool goInapp = true;
			switch (MySettings.APP_SALE_MODE) {
			case SALE_MODE.VELDAVEL_CMDUOKU: {
				// In this mode the prompt appears after round 30 if the lite item is not bought
				// and the level is not one of the four listed.
				if (VELDAVEL_CMStore.ITEM_LITE_enable && RootViewController.shareDelegate.gamedata.roundCount > 30 &&
				    ! VELDAVEL_CMDuokuStore.isPurchased(VELDAVEL_CMDK_ITEM_INDEX.ITEM_LITE)) {
					switch (RootViewController.shareDelegate.gamedata.level) {
				    case LEVEL_ID._LEVEL_MINI_:
				    case LEVEL_ID._LEVEL_STAR_:
				    case LEVEL_ID._LEVEL_KOREA_:
					case LEVEL_ID._LEVEL_VELDAVEL_:
						break;
					default:
						goInapp = false;
						showDialog(VELDAVEL_CM360Store.getString("buyinfo_lite"), callback);
						break;
					}
				}
				break;
			}
			case SALE_MODE.VELDAVEL_CM:
			case SALE_MODE.VELDAVEL_CMCC:
			case SALE_MODE.VELDAVEL_CMCC_HK:
				// In these three modes the purchase screen opens after round 20, only on the two
				// listed levels.
				if (VELDAVEL_CMStore.ITEM_LITE_enable && RootViewController.shareDelegate.gamedata.roundCount > 20 &&
					! VELDAVEL_CMStore.isPurchased(VELDAVEL_CM_ITEM_INDEX.ITEM_LITE)) {
					switch (RootViewController.shareDelegate.gamedata.level) {
					case LEVEL_ID._LEVEL_STAR_:
					case LEVEL_ID._LEVEL_KOREA_:
						goInapp = false;
						VELDAVEL_CMStore.goInApp(0); // VELDAVEL_CM_ITEM_INDEX.ITEM_LITE
						break;
					}
				}
				break;
			}
			
			if (goInapp) {
				RootViewController.shareDelegate.admobWithSmall("tr");
				ViewPlay.delegates.endLandInfo();
				ViewPlay.delegates.startPlayDice();
			}
		}

		if (Globals.delegates() == null) Globals.create();	// the dice tools below ask Globals in every channel
		// The two dice-tool buttons sit 130 pixels apart, matching diceRect's width, so each count
		// label fills its own slot; the buttons are drawn 20 pixels above the label rect.
		diceRect.x = screenWidth - 196 - 260;
		diceRect.y = screenHeight - 99 + 20;
		if(diceo > 0) {
			// Both tool buttons are disabled while the character is limited to one step; with none
			// left a greyed image is drawn instead.
			if(Button(diceRect.x, diceRect.y - 20, "dice_odd_1", TextAnchor.MiddleLeft, !c.isOneStep())) {
				playSound(string.Format("{0}{1:D5}", "Effect ", 3));
				RootViewController.shareDelegate.admobWithSmall("tr");

				Globals.delegates().requestUseby("consume", "TL-DO");
			}
			
			Label(diceRect, "x" + diceo, Color.black, 30);
		} else {
			drawImage(diceRect.x, diceRect.y - 20, "dice_odd_2", TextAnchor.MiddleLeft);
		}
		
		diceRect.x = screenWidth - 196 - 130;
		if(dicee > 0) {
			if(Button(diceRect.x, diceRect.y - 20, "dice_double_1", TextAnchor.MiddleLeft, !c.isOneStep())) {
				playSound(string.Format("{0}{1:D5}", "Effect ", 3));
				RootViewController.shareDelegate.admobWithSmall("tr");

				Globals.delegates().requestUseby("consume", "TL-DE");
			}

			Label(diceRect, "x" + dicee, Color.black, 30);
		} else {
			drawImage(diceRect.x, diceRect.y - 20, "dice_double_2", TextAnchor.MiddleLeft);
		}
		
		// ani_count cycles through 0 to 300 per call; the store button grows to 1.1 during 250–260
		// and 290–300, giving two short pulses per cycle.
		ani_count ++;
		if(ani_count > 300) {
			ani_count = 0;
		}
		var scale = 1f;
		if(ani_count >= 250 && ani_count <= 260 || ani_count >= 290 && ani_count <= 300) {
			scale = 1.1f;
		}

		//consume card store
		switch (MySettings.APP_SALE_MODE)
		{
		// Both cases draw the same store button; this mode also shows the owned token count in a
		// box by the roll button.
		case SALE_MODE.GOOGLE_PLAY:
			if (Button(screenWidth - 150, 60, loadImage("scard_btn3", "store"), TextAnchor.MiddleCenter, scale)) {
				showSystemMenu = showStockMenu = false;
				playSound(string.Format("{0}{1:D5}", "Effect ", 3));
				ConsumeCardStoreView.create();
			}
			Rect tokenBox = drawImage(screenWidth - 195, screenHeight - 50, "play_ingot", TextAnchor.LowerRight);
			Label(tokenBox.x + 90, tokenBox.y + 10, string.Empty + GameData.ownedToken, Color.black);
			break;
		default:
			if (Button(screenWidth - 150, 60, loadImage("scard_btn3", "store"), TextAnchor.MiddleCenter, scale)) {
				showSystemMenu = showStockMenu = false;
				playSound(string.Format("{0}{1:D5}", "Effect ", 3));
				ConsumeCardStoreView.create();
			}
			break;
		}
	}

	/// <summary>
	/// The back key toggles the system menu like the system button does, but without the purchase
	/// check, and closes both pop-ups when the bar is disabled.
	/// </summary>
	public override void OnPressKeyBack() {
		if(userEnabled && this.isFocused) {
			showStockMenu = false;
			showSystemMenu = showSystemMenu ? false : true;
			
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			ViewPlay.delegates.endLandInfo();
		} else {
			showSystemMenu = showStockMenu = false;
		}
	}

	private void drawStockView() {
		// Anchored MiddleRight at the stock button's center, so the board opens to the left of
		// that button.
		Rect boardRect = drawImage((int) btn_stock_pos.x, (int) btn_stock_pos.y, loadImage("stock_board"), TextAnchor.MiddleRight);
		GUI.BeginGroup(boardRect);

		var w = 130;
		var mlx = 14;
		var mly = 0;

		// lstockimage mirrors the profit state chosen in updateCharInfo.
		if (Button(mlx + 0 * w, mly, loadImage(lstockimage, "info"), TextAnchor.UpperLeft, enableStock)) {
			showSystemMenu = showStockMenu =  false;
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			ViewPlay.delegates.endLandInfo();
			
			RootViewController.shareDelegate.intoStockView("buysale");
		}
		
		if (Button(mlx + 1 * w, mly, loadImage("info_lotto", "info"),TextAnchor.UpperLeft)) {
			showSystemMenu = showStockMenu =  false;
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			ViewPlay.delegates.endLandInfo();
			
			LotteryView.create(RootViewController.shareDelegate.gamedata.lottery, null, true);
		}
		
		GUI.EndGroup();
	}

	private void drawSystemView() {
		Rect boardRect = drawImage((int) btn_menu_pos.x, (int) btn_menu_pos.y, loadImage("system_board"), TextAnchor.MiddleRight);
		GUI.BeginGroup(boardRect);
		
		var w = 130;
		var mlx = 14;
		var mly = -6;
	
		// The else-if chain lets at most one action run per GUI event.
		if (Button(mlx + 0 * w, mly, "system_load")) {
			showSystemMenu = showStockMenu =  false;
			pressLoad();
		} else if (Button(mlx + 1 * w, mly, "system_save")) {
			showSystemMenu = showStockMenu =  false;
			pressSave();
		} else if (Button(mlx + 2 * w, mly, "system_backmenu")) {
			showSystemMenu = showStockMenu =  false;
			pressBackToMenu();
		}
				
		GUI.EndGroup();
	}
	
	public void pressSave() {
		playSound(string.Format("{0}{1:D5}", "Effect ", 3));
		ViewPlay.delegates.endLandInfo();
		RootViewController.shareDelegate.setState(STATE_ID.SAVEGAME);
	}
	
	public void pressLoad() {
		playSound(string.Format("{0}{1:D5}", "Effect ", 3));
		ViewPlay.delegates.endLandInfo();
		RootViewController.shareDelegate.setState(STATE_ID.LOADGAME);
	}
	
	/// <summary>
	/// Does the same as the confirm dialog's first button: return to the menu, close every pop-up
	/// and re-open the user bar.
	/// </summary>
	public void pressBackToMenu() {
		RootViewController.shareDelegate.admobHide();
		playSound(string.Format("{0}{1:D5}", "Effect ", 3));
		RootViewController.shareDelegate.setState(STATE_ID.MENU);

		showAskLeave = false;
		showSystemMenu = showStockMenu = false;
		
		openUserBar();
	}

	private void drawComfirmBackToMenu () {
		Rect boardRect = drawImage(_adboardPoint.x, _adboardPoint.y, loadImage("board_c1", ""), TextAnchor.MiddleCenter);
		
		Rect tmpR = boardRect;
		tmpR.x += 10; tmpR.y += 10;
		tmpR.width -= 20; tmpR.height -= 20;
		Label(tmpR, message, Color.black, TextAnchor.MiddleCenter);
		
		// The two buttons sit at one third and two thirds of the board's width on its bottom edge;
		// the first leaves to the menu, the second only closes the dialog.
		if(Button(boardRect.x + boardRect.width / 3 * 1, boardRect.y + boardRect.height, "board_btn_1", TextAnchor.MiddleCenter)) {
			RootViewController.shareDelegate.admobHide();
			
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			RootViewController.shareDelegate.setState(STATE_ID.MENU);

			showAskLeave = false;
			showSystemMenu = showStockMenu = false;
			
			openUserBar();
		}
		
		if(Button(boardRect.x + boardRect.width / 3 * 2, boardRect.y + boardRect.height, "board_btn_2", TextAnchor.MiddleCenter)) {
			RootViewController.shareDelegate.admobHide();
			playSound(string.Format("{0}{1:D5}", "Effect ", 3));
			showAskLeave = false;
			
			openUserBar();
		}
	}

	private void drawSelectRoadView() {
		if(enableO) {
			// timer runs 0 to 29 and the scale flips at 0 and 15, so the OK button pulses between
			// 1 and 1.05 every 15 calls.
			timer ++;
			timer %= 30;
			
			if(timer == 0 || timer == 15) {
				if(btnOscale == 1f) {
					btnOscale = 1.05f;
				} else {
					btnOscale = 1f;
				}
			}
			var rO = drawImage(screenWidth - 46, screenHeight - 46, "btn_ok_s", 0, btnOscale, TextAnchor.MiddleCenter);
			if(Button(rO)) {
				ViewPlay.delegates.doSelectLandEvent();
			}
		} else {
			// When OK is disabled it is drawn unscaled at the corner, passing enableO so it cannot
			// be pressed.
			if(Button(screenWidth, screenHeight, "btn_ok_s", TextAnchor.LowerRight, enableO)) {
				ViewPlay.delegates.doSelectLandEvent();
			}
		}
		
		//cancel btn
		if(Button(screenWidth - 160, screenHeight, "exit", TextAnchor.LowerRight)) {
			// Cancelling ends the selection and restores the bar, the map's scrolling and touch
			// input.
			ViewPlay.delegates.endSelectLandEvent();
			
			openUserMainBar();
		}
	}
	
	public void gotoinapp() {
		// Sale modes other than these two do nothing here.
		switch (MySettings.APP_SALE_MODE)
		{
		case SALE_MODE.VELDAVEL_CMDUOKU:
			VELDAVEL_CMDuokuStore.goInApp(0); // VELDAVEL_CMDuokuStore.ITEM_LITE_INDEX
			break;
		case SALE_MODE.VELDAVEL_CM360:
			VELDAVEL_CM360Store.goInApp(0); // VELDAVEL_CM360Store.ITEM_LITE_INDEX
			break;
		}
	}

	public void updateCharInfo() {
		// Reloads the current character each call, so the HUD follows whoever's turn it is.
		c = ViewPlay.delegates.getCurrChar();

		money = Game.numberCommaFormat(c.money);
		bank = Game.numberCommaFormat(c.bank);
		property = Game.numberCommaFormat(c.getTotalProperty());

		if(c.ownStocks.Count == 0) {
			stockimage = "info_shares";
			lstockimage = "info_stock_1";
		} else {
			// Sums unrealized profit: stock price over 100 minus average cost, times shares owned.
			// Example: price 1250 gives 12.5; with cost 10 and 4 shares the sum is +10, which
			// picks the gain icons; a zero sum keeps the neutral ones.
			var stock = 0f;
			foreach(Owning o in c.ownStocks) {
				var current = StockSystem.sharedSystem().getStock(o.stockId).price / 100.0f;
				var every = current - o.averageCost;
				stock += every * o.ownedNum;
			}
			if(stock > 0) {
				stockimage = "info_shares_1";
				lstockimage = "info_stock_2";
			} else if(stock < 0) {
				stockimage = "info_shares_2";
				lstockimage = "info_stock_3";
			} else {
				stockimage = "info_shares";
				lstockimage = "info_stock_1";
			}
		}
	}

	public void enableAIBar() {
		enablePressAI = true;
	}

	public void disableAIBar() {
		enablePressAI = false;
	}

	public void closeUserBar() {
		userEnabled = false;
	}

	public void openUserBar() {
		// Re-opening the bar also re-enables the AI bar.
		userEnabled = true;
		enableAIBar();
	}
		
	public void closeUserMainBar() {
		closeUserBar();
		ViewPlay.imgBG.scrollEnabled = false;
		ViewPlay.imgBG.userInteractionEnabled = false;
	}

	public void openUserMainBar() {
		hiddenMask();
		enableAIBar();
		openUserBar();
		// Also clears the current character's pending card event before map input is turned back
		// on.
		ViewPlay.delegates.getCurrChar().cardEventId = -1;
		ViewPlay.imgBG.userInteractionEnabled = true;
		ViewPlay.imgBG.scrollEnabled = true;
	}

	public void showMask() {
		_showMask = true;
		closeUserBar();
	}

	public void hiddenMask() {
		_showMask = false;
	}

	public void updateRound() {
		// The date string must have at least three '/'-separated parts, since all three indexes
		// are read.
		string[] date = RootViewController.shareDelegate.gamedata.getGameDateInfo().Split(new string[] {"/"}, System.StringSplitOptions.None);
		isHoliday = RootViewController.shareDelegate.gamedata.isHoliday();
		gameInfo = string.Format("{0}/{1}/{2} {3}", date[0], date[1], date[2], RootViewController.shareDelegate.gamedata.getWeekdayName());
		
		// showMiniMap starts true, so the date normally gets a second line with message 9 and the
		// government price index.
		if (showMiniMap) {
			gameInfo = gameInfo + string.Format("\n{0}{1}", SYSTEM_MSG.msgType(9), RootViewController.shareDelegate.gamedata.govPriceIndex);
		}
	}
}
