/*
 * Runs an auction for one property among the players still in the game. expireView picks the land
 * and building art, builds one state dictionary per bidder and opens at half the property's total
 * worth. A chain of timed announcements from setSpeakIdx then starts nextTurn, which rotates
 * through the active bidders. It schedules aiThink for computer players or a timeout for humans,
 * and decides when bidding is over. Bids from the buttons and from aiThink both go through
 * pressPrice, and the closing announcements lead to endPrice, which settles payment and ownership
 * and hands control back to the play view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AuctionView : BasicView
{
	static private AuctionView _staticView = null;
	static public AuctionView delegates()
	{
		return _staticView;
	}
	static public void create(BuildData _builddata)
	{
		if (delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<AuctionView>();
		}
		delegates().expireView(_builddata);
	}
	
	private BuildData builddata;
	/// <summary>
	/// One entry per bidder in turn order, keyed by the strings below: PRICED and PRICEDSTR hold
	/// that player's last bid and STATE holds an AUCTION_STATE.
	/// </summary>
	private List<Dictionary<string, object>> playerInfo = new List<Dictionary<string, object>>();
	private int playernums;
	private int enablePriceNums;
	/// <summary>
	/// Player id of the highest bidder so far, -1 while nobody has bid.
	/// </summary>
	private int nowPriceOwner = -1;
	private int nowPrice;
	/// <summary>
	/// Index into playerInfo, not a player id.
	/// </summary>
	public int whosTurn = 1;
	/// <summary>
	/// True only while a human holds the turn, which enables the price buttons.
	/// </summary>
	public bool myTurn = true;
	
	#region key define
	private string PLAYERID = "playerId";
	private string PRICEDSTR = "pricedStr";
	private string PRICED = "priced";
	private string CASH = "cash";
	private string STATE = "state";
	#endregion

	#region frame define
	private Rect floorFrame = new Rect(740, 100, 176, 34);
	private Rect currentFrame = new Rect(740, 196, 176, 34);
	private Rect cashFrame = new Rect(740, 564, 134, 40);
	private Rect priceFrame = new Rect(740, 380, 180, 40);
	private Rect dialogFrame = new Rect(514, 60, 182, 164);
	#endregion
	#region for drawing
	private string basePrice = string.Empty;
	private string worthPrice = string.Empty;
	private string imagenameLand = string.Empty;
	private string imagenameBuild = string.Empty;
	private string imagenameFile = string.Empty;
	private exAtlas imagenameAtlas;
	private exAtlas imagenameBuildAtlas;
	private float imageScale = 0.5f;
	private string message = string.Empty;
	private Vector2 position_land = new Vector2(440, 148);
	private Vector2 position_build = Vector2.zero;
	public Vector2 itemPos;
	private int imageLandId;
	private int imageBuildId;
	#endregion
	#region for auto speak
	/// <summary>
	/// Current step of the announcements; nextSpeak moves to the next SPEAK_INDEX value, so the
	/// enum order is the sequence.
	/// </summary>
	private int speakIndex = 0;
	enum SPEAK_INDEX
	{
		WELCOME_TO_AUCTION = 0,
		GAME_START,
		NON_ONCE,
		NON_TWICE,
		NON_FLOW,
		WHO_PAY,
		PAY_ONCE,
		PAY_TWICE,
		CONGRADULATION,
	}
	#endregion
	
	public void expireView(BuildData _builddata)
	{
		this.builddata = _builddata;
		// buType 0 uses the plain land art at 0.8 scale. Other types use the alternate land art at
		// 0.4 and, once built up, an image picked by building id and floor: buBuildingId 2 on
		// floor 3 gives building_488.
		if (builddata.buType == 0) {
			imagenameLand = string.Format("map_{0}", 101 + builddata.buOwner + 1);
			imageScale = 0.8f;
			if (builddata.buFloor == 0) {
				imagenameBuildAtlas = loadAtlas("map_charicon_Atlas");
				imagenameBuild = string.Format("building_{0}", 221 + (builddata.buOwner) + 1);
				position_build = BackGroundView.land_build_pos;
			} else {
				imagenameBuildAtlas = loadAtlas("map_home_Atlas");
				imagenameBuild = string.Format("building_{0}", 521 + (builddata.buFloor - 1));
				position_build = BackGroundView.land_build_pos;
			}
		} else {
			imagenameLand = string.Format("map_{0}", 161 + builddata.buOwner + 1);
			imageScale = 0.4f;
			if (builddata.buFloor == 0) {
				imagenameBuildAtlas = loadAtlas("map_charicon_Atlas");
				imagenameBuild = string.Format("building_{0}", 221 + (builddata.buOwner) + 1);
				position_build = BackGroundView.land_onsale_pos;
			} else {
				imagenameBuildAtlas = loadAtlas("map_home_Atlas");
				imagenameBuild = string.Format("building_{0}", 481 + (builddata.buBuildingId - 1) * 5 + builddata.buFloor - 1);
				position_build = BackGroundView.land_tall_build_pos;
			}
		}
		
		// Each level adds its own land suffix and atlas. The default case needs the full image
		// name, so it appends @2x itself, ahead of the general append below.
		switch (RootViewController.shareDelegate.gamedata.level) {
		case LEVEL_ID._LEVEL_STAR_:
			imagenameLand += "_star";
			imagenameAtlas = loadAtlasOrigin("map_road_star_Atlas");
			break;
		case LEVEL_ID._LEVEL_PAL_:
		case LEVEL_ID._LEVEL_SWD_:
		case LEVEL_ID._LEVEL_PAL5_IL_:
			imagenameLand += "_pal";
			imagenameAtlas = loadAtlasOrigin("map_road_2_Atlas");
			break;
		case LEVEL_ID._LEVEL_WATER_:
			imagenameLand += "_water";
			imagenameAtlas = loadAtlasOrigin("map_road_3_Atlas");
			break;
		case LEVEL_ID._LEVEL_OAHU_:
		case LEVEL_ID._LEVEL_PARIS_:
		case LEVEL_ID._LEVEL_LONDON_:
		case LEVEL_ID._LEVEL_TREASURE_:
			imagenameAtlas = loadAtlasOrigin("map_road_Atlas");
			break;
		default:
			imagenameAtlas = loadAtlasNormal("map_road_Atlas", imagenameLand + "@2x");
			break;
		}
		// drawView looks the images up by these full names.
		imagenameLand += "@2x";
		imagenameBuild += "@2x";
		// When a card started the auction, the current character is the seller. It is listed even
		// if not in normal state, marked AUCTION_SALER and left out of enablePriceNums.
		int dested_op_id = (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_CARD_USE_) ? ViewPlay.delegates.getCurrChar()._id : -1;
		playerInfo.Clear();
		playernums = 0;
		enablePriceNums = 0;
		foreach ( int playerid in RootViewController.shareDelegate.gamedata.playTurnIds ) {
			Char c = ViewPlay.delegates.getIdChar(playerid);
			Debug.Log("c.id " +c._id);
			if (c.char_state == CHAR_STATE_ID.NORMAL || c._id == dested_op_id) {
				Dictionary<string, object> player = new Dictionary<string, object> ();
				player.Add(PLAYERID, c._id);
				player.Add(CASH, Game.numberCommaFormat(c.money));
				player.Add(PRICEDSTR, Game.numberCommaFormat(0.0));
				player.Add(PRICED, 0);
				if (c._id == dested_op_id) {
					player.Add(STATE, AUCTION_STATE.AUCTION_SALER);
				} else {
					enablePriceNums ++;
					player.Add(STATE, AUCTION_STATE.AUCTION_NON);
				}
				
				playerInfo.Add(player);
				if (!c.isAI) {
					playernums ++;
				}
			}
		}
		// Starting at -1 makes the first nextTurn land on index 0.
		whosTurn = -1;
		runCount = 0;
		nowPriceOwner = -1;
		// Integer division, so a total worth of 1001 opens at 500.
		nowPrice = builddata.getTotalWorth() / 2;
		
		basePrice = Game.numberCommaFormat(builddata.getTotalWorth() / 2);
		
		worthPrice = Game.numberCommaFormat(builddata.getTotalWorth());
		
		myTurn = false;
		
		message = string.Empty;
		// The welcome step keeps the buttons locked; its timed nextSpeak reaches GAME_START, which
		// unlocks them and calls nextTurn.
		setSpeakIdx(0);
		lockButton = true;
		enabled = true;
	}
	protected override void OnDestroy()
	{
		_staticView = null;
	}
	void Awake()
	{
		image_folder = "auction";
		defaultTransition = Transition.fadeIn;
		_staticView = this;
	}
	public override void drawView()
	{
		drawImage(0, 0, (object)"auction_bg");
		// Atlas images are trimmed, so the trim offset is added when drawing and then subtracted
		// from the returned rect to recover the untrimmed origin that the building is placed
		// against.
		exAtlas.Element element = imagenameAtlas.elements[imagenameAtlas.GetIndexByName(imagenameLand)];
		Vector2 size = new Vector2(element.trimRect.width, element.trimRect.height);
		Rect rect = drawRectImage(position_land.x + element.trimRect.x, position_land.y + element.trimRect.y, imagenameAtlas.texture, element.coords, size, 0, imageScale, TextAnchor.MiddleCenter);
		rect.x -= element.trimRect.x;
		rect.y -= element.trimRect.y;
		
		element = imagenameBuildAtlas.elements[imagenameBuildAtlas.GetIndexByName(imagenameBuild)];
		size = new Vector2(element.trimRect.width, element.trimRect.height);
		// The building offset is in unscaled land coordinates, so it is scaled along with the land
		// image.
		drawRectImage(rect.x + (position_build.x + element.trimRect.width * 0.5f) * imageScale + element.trimRect.x * imageScale, 
		              rect.y + (position_build.y + element.trimRect.height * 0.5f) * imageScale + element.trimRect.y * imageScale, 
		              imagenameBuildAtlas.texture, element.coords, size, 0, imageScale, TextAnchor.MiddleCenter);
		
		Label(dialogFrame, message, Color.black, TextAnchor.UpperCenter);
		PriceLabel(floorFrame, "$" + basePrice);
		PriceLabel(currentFrame, "$" + worthPrice);
		

		if (myTurn) {
			drawImage(20, 262, (object)"auction_t1");
		} else {
			// Dims the price buttons when no human holds the turn; the color goes back to white
			// before the player panels are drawn.
			GUI.color = buttonDisabledColor;
		}
		for (int i = 0; i < 5; i++) {
			float x = 160 + i * 155;
			// The button index goes straight to pressPrice: 0 passes, 1 to 3 raise, 4 gives up.
			Rect btnrect = drawFrameImage(x, 276, (object)"auction_btn1", i, 5);
			if (myTurn && Button(btnrect)) {
				pressPrice(i);
			}
		}
		GUI.color = Color.white;
		foreach (Dictionary<string, object> player in playerInfo) {
			int i = playerInfo.IndexOf(player);

			float gap = 228 * i;
			if (whosTurn == i) {
				drawImage(32 + gap, 370, (object)"auction_m3");
			}
			drawImage(32 + gap, 370, (object)"auction_m1");
			//標價
			if ((int)player[STATE] == (int)AUCTION_STATE.AUCTION_NON) {
				// Players still bidding show their last bid, and the others show a frame of
				// auction_btn2 picked by their state value.
				priceFrame.x = 40 + gap;
				PriceLabel(priceFrame, "$" + player[PRICEDSTR]);
			} else {
				drawFrameImage(42 + gap, 370, (object)"auction_btn2", (int)player[STATE], 4);
			}
			drawImage(54 + gap, 438, loadImage("player" + ((int)player[PLAYERID] + 1) + "_1", "charface"), 0, 0.7f);
			
			drawImage(32 + gap, 562, (object)"auction_m2"); 	
			
			cashFrame.x = 80 + gap;
			Label(cashFrame, "" + player[CASH], Color.black, TextAnchor.MiddleRight);
		}
		

	}

	private void PriceLabel(float x, float y, string text)
	{
		BlackBorderLabel(x, y, text);
	}
	
	private void PriceLabel(Rect rect, string text)
	{
		BlackBorderLabel(rect, text, TextAnchor.MiddleCenter);
	}
	
	private void setPriceImage(int playerIndex, AUCTION_STATE state)
	{
		playerInfo[playerIndex][STATE] = state;
	}

	private void pressPrice(int i)
	{
		playSound("Effect 00003");
		// Cancelling nextSpeak lets a bid stop a once/twice countdown that is already running.
		CancelInvoke("nextSpeak");
		CancelInvoke("nextTurn");
		myTurn = false;
		// Acts for whoever holds the turn, so aiThink can reuse this path.
		Char c = ViewPlay.delegates.getIdChar((int)playerInfo[whosTurn][PLAYERID]);
		switch (i) {
		case 0:
			// Passing still requires the player to afford the current price; otherwise they are
			// marked out of money.
			if (c.money < this.nowPrice) {
				setPriceImage(whosTurn, AUCTION_STATE.AUCTION_NOMONEY);
			} else {
				setPriceImage(whosTurn, AUCTION_STATE.AUCTION_PASS);
			}
			break;
		case 1:
		case 2:
		case 3:
			// A raise needs the current price plus this button's step. On success the player
			// becomes the high bidder, runCount resets so a new full round follows, and WHO_PAY is
			// announced, which also cancels nextSpeak.
			if (c.money < this.nowPrice + Constants._GOV_SALE_BASE_ADD_PRICE_[i - 1]) {
				setPriceImage(whosTurn, AUCTION_STATE.AUCTION_NOMONEY);
			} else {
				setPriceImage(whosTurn, AUCTION_STATE.AUCTION_NON);
				nowPrice += Constants._GOV_SALE_BASE_ADD_PRICE_[i - 1];
				nowPriceOwner = (int)playerInfo[whosTurn][PLAYERID];
				playerInfo[whosTurn][PRICED] = nowPrice;
				playerInfo[whosTurn][PRICEDSTR] = Game.numberCommaFormat(nowPrice);
				runCount = 0;
				setSpeakIdx(5);
			}
			break;
		case 4:
			setPriceImage(whosTurn, AUCTION_STATE.AUCTION_GIVEUP);
			break;
		}
		// Every choice hands over to nextTurn after half a second.
		this.Invoke("nextTurn", 0.5f);
	}
	
	private void aiThink()
	{
		// States above zero mean this player is already out, so the turn moves on.
		if ((int)playerInfo[whosTurn][STATE] > 0) {
			nextTurn();
			return;
		} 
		
		Char c = ViewPlay.delegates.getIdChar((int)playerInfo[whosTurn][PLAYERID]);
		// saleAI returns -1 to give up, 0 to hold at the current price, or a class from 1 up
		// mapped to button 4 - class, so class 1 picks button 3 and class 3 picks button 1.
		int wannaPriceClass = c.saleAI(nowPrice, builddata);
		Debug.Log(string.Format("[{0}] c._id:[{1}] wannaPriceClass:{2}", this.whosTurn, c._id, wannaPriceClass));
		Debug.Log("playerInfo.Count = " + playerInfo.Count);
		switch (wannaPriceClass) {
		case -1:
			pressPrice(4);
			break;
		case 0:
			
			if (c.money < nowPrice) {
				setPriceImage(whosTurn, AUCTION_STATE.AUCTION_NOMONEY);
				nextTurn();
			} else {
				pressPrice(0);
			}
			break;
		default:
			pressPrice(4 - wannaPriceClass);				
			break;
		}
	}

	/// <summary>
	/// Turns since the last bid; once it exceeds the bidder count, the round is over.
	/// </summary>
	private int runCount = 0;
	private void nextTurn()
	{
		CancelInvoke("nextTurn");
		
		// 遊戲繼續的狀況
		int lastcount = 0;
		// Steps cyclically to the next player who is still in (state 0 or below) and is not the
		// high bidder, trying at most playerInfo.Count entries. With three players, whosTurn 0 and
		// the high bidder at index 1, it stops at 2.
		do {
			whosTurn ++;
			whosTurn %= playerInfo.Count;
			runCount ++;
			lastcount ++;
			if ((int)playerInfo[whosTurn][STATE] <= 0 && nowPriceOwner != (int)playerInfo[whosTurn][PLAYERID]) {
				break;
			}
		} while (lastcount < playerInfo.Count );

		// Buttons work only when the player now on turn is human.
		lockButton = ViewPlay.delegates.getIdChar((int)playerInfo[whosTurn][PLAYERID]).isAI;
		myTurn = !lockButton;
		
		int giveups = 0;
		int human_nomoneys = 0;
		int passes = 0;
		// Sellers count as out, like players who gave up or lack money; passers are still in.
		foreach (Dictionary<string, object> player in playerInfo) {
			switch ((AUCTION_STATE)player[STATE]) {
			case AUCTION_STATE.AUCTION_PASS:
				passes ++;
				break;	
			case AUCTION_STATE.AUCTION_GIVEUP:
			case AUCTION_STATE.AUCTION_SALER:
			case AUCTION_STATE.AUCTION_NOMONEY:
				giveups ++;
				if (!ViewPlay.delegates.getIdChar((int)player[PLAYERID]).isAI) {
					human_nomoneys ++;
				}
				break;
			default:
				break;
			}
		}
		
		// 全部都流標 地主沒錢繼續
		if (giveups == playerInfo.Count) {
			// With every entry out nobody takes the property, so the high bidder is cleared and
			// NON_FLOW schedules endPrice.
			Debug.Log("giveups == enablePricePlayerNum");
			this.nowPriceOwner = -1;
			setSpeakIdx((int)SPEAK_INDEX.NON_FLOW);		
			return;
		}

		//只剩下一人競標 其他也流標
		if (nowPriceOwner != -1 && giveups == (playerInfo.Count - 1)) {
			// A high bidder with everyone else out wins at once.
			Debug.Log("giveups == enablePricePlayerNum - 1");
			setSpeakIdx((int)SPEAK_INDEX.CONGRADULATION);		
			return;
		}
		
		Debug.Log(string.Format("nextTurn whosTurn : {0} runCount : {1}", whosTurn, runCount));
		// A human who presses nothing within 3.6 seconds is skipped without a change of state.
		if (runCount <= playerInfo.Count) { // 在競標回合
			if (ViewPlay.delegates.getIdChar((int)playerInfo[whosTurn][PLAYERID]).isAI) {
				Invoke("aiThink", 1.2f);
			} else {
				Invoke("nextTurn", 3.6f);
			}
		} else {// 結束回合數
			// A full round without a new bid starts the closing countdown: NON_ONCE, NON_TWICE,
			// NON_FLOW with no bidder, or PAY_ONCE, PAY_TWICE, CONGRADULATION with one. A bid
			// pressed during it returns to bidding.
			runCount = 0;
			if (nowPriceOwner == -1) {// 沒有人領標 流標
				setSpeakIdx((int)SPEAK_INDEX.NON_ONCE);
			} else {
				setSpeakIdx((int)SPEAK_INDEX.PAY_ONCE);
			}
		}
	}

	private void endPrice()
	{
		// Drops every pending Invoke so no timed step runs after settlement.
		CancelInvoke();
		if (nowPriceOwner == -1) {//流標 歸政府
			// Unsold property from a card use stays as it is; otherwise its total worth goes into
			// the lottery and the land is released.
			if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_CARD_USE_) {
			} else {
				RootViewController.shareDelegate.gamedata.lottery += builddata.getTotalWorth();//流標 錢進彩金
				builddata.landLost();
			}
		} else {
			// When a card started the auction, payment goes to the seller; otherwise it is paid to
			// -1.
			if (ViewPlay.delegates.happendEvent == EVENT_ID._EVENT_CARD_USE_) {
				ViewPlay.delegates.getIdChar(nowPriceOwner).pay(nowPrice, "cash", ViewPlay.delegates.getCurrChar()._id);
			} else {
				ViewPlay.delegates.getIdChar(nowPriceOwner).pay(nowPrice, "cash", -1);	
			}
			builddata.changeOwner(nowPriceOwner);
		}
		endGOVSaleEvent();
	}
	
	private void endGOVSaleEvent()
	{
		exitView();
		// Resumes through a delayed MagicView check when buffered events are waiting, otherwise
		// continues the play state directly.
		ViewPlay.delegates.happendEvent = EVENT_ID._EVENT_NON_;
		
		//被刪掉了的話直接delay 再刪 delay 再檢查buffer
		if (ViewPlay.delegates.tempBufferArr != null && ViewPlay.delegates.tempBufferArr.Count > 0) {
			MagicView.claimWhoWorksWaitFor(0.5f);
		} else {
			ViewPlay.delegates.conti_go_state_check();
		}
	}
	
	private void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	
	private void setSpeakIdx(int idx)
	{
		// Each step sets the dialog text from message type 22 with optional arguments and then
		// schedules what follows. Most steps call nextSpeak after 2.4 seconds, while GAME_START
		// and WHO_PAY stop the chain and leave control to nextTurn.
		speakIndex = idx;
		ArrayList msgArr = null;
		switch ((SPEAK_INDEX)speakIndex) {
		case SPEAK_INDEX.WELCOME_TO_AUCTION:
			playSound("Y-4101", "speaking/system/");
			break;
		case SPEAK_INDEX.GAME_START:
			lockButton = false;
			nextTurn();
			break;
		case SPEAK_INDEX.NON_FLOW:
			playSound("Y-4106", "speaking/system/");
			break;
		case SPEAK_INDEX.WHO_PAY:
			msgArr = Game.arrayWithObjects(SYSTEM_MSG.msgType(29, nowPriceOwner), Game.numberCommaFormat(nowPrice));
			break;
		case SPEAK_INDEX.PAY_ONCE:
			msgArr = Game.arrayWithObjects(Game.numberCommaFormat(nowPrice));
			break;
		case SPEAK_INDEX.PAY_TWICE:
			msgArr = Game.arrayWithObjects(Game.numberCommaFormat(nowPrice));
			break;
		case SPEAK_INDEX.CONGRADULATION:
			CancelInvoke("aiThink");
			// The clip is picked by the winner's id in two digits, so owner 2 plays Y-4109.
			playSound(string.Format("Y-41{0:00}", 7 + nowPriceOwner), "speaking/system/");
			msgArr = Game.arrayWithObjects(SYSTEM_MSG.msgType(29, nowPriceOwner));
			break;
		}
		message = SYSTEM_MSG.msgType(22, speakIndex, msgArr);
		switch ((SPEAK_INDEX)speakIndex) {
		case SPEAK_INDEX.NON_FLOW:
		case SPEAK_INDEX.CONGRADULATION:
			lockButton = true;
			myTurn = false;
			CancelInvoke("aiThink");
			CancelInvoke("nextTurn");
			// Both end states lock input, drop pending turns and settle after 1.2 seconds.
			Invoke("endPrice", 1.2f);
			break;
		case SPEAK_INDEX.NON_ONCE:
		case SPEAK_INDEX.NON_TWICE:
			if (nowPriceOwner > -1) {
				// With a bidder present, the index jumps to NON_FLOW so the next step is WHO_PAY
				// instead of the ending.
				speakIndex = (int)SPEAK_INDEX.NON_FLOW;
				Invoke("nextSpeak", 2.4f);
			} else {
				Invoke("nextSpeak", 2.4f);
			}
			break;	
		case SPEAK_INDEX.GAME_START:
		case SPEAK_INDEX.WHO_PAY:
			CancelInvoke("nextSpeak");
			break;
		default:
			Invoke("nextSpeak", 2.4f);
			break;
		}
	}
}
