/*
 * Shows a grid of cards for sale during play and lets the current character buy one, paid from
 * owned cards, from tokens or, in some sale modes, with cash through an outside store. The view is
 * a single component on ViewPlay's game object: create adds it if needed and calls expireView to
 * reset the selection and prices. drawView then draws the grid, updates the selected card and its
 * price, and hands clicks to pressBilling_Token or pressBilling_Cash. When the player is logged
 * in, token purchases are not deducted locally but summed in cost, and bought cards are recorded
 * in the static _ccstore list so clearUnUploadTempBag can take them back off the character.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeCardStoreView : BasicView
{
	Vector2 _boardPoint = Vector2.zero;
	/// <summary>
	/// Index into MyAppStore.getCardsForSale(), not a card id; the card id is
	/// card_list[select_card].
	/// </summary>
	private int select_card = 0;
	private int select_card_money = 0;
	/// <summary>
	/// Price of the selected card in tokens; expireView sets it per sale mode and drawView sets it
	/// again on each card click.
	/// </summary>
	private int select_card_token = 0;
	
	/// <summary>
	/// Set when a card is consumed or bought while the view is open; closing the view uploads only
	/// if this is true and the player is logged in.
	/// </summary>
	private bool consumed = false;
	
	/// <summary>
	/// Tokens committed in this session by logged-in purchases but not yet taken off
	/// GameData.ownedToken; in MODE_NORMAL the shown and checked balance subtracts it.
	/// </summary>
	private int cost = 0;
	
	/// <summary>
	/// Card ids added through the logged-in path, kept static so they outlive this view; null until
	/// the first addition and again after clearUnUploadTempBag.
	/// </summary>
	private static List<int> _ccstore;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so delegates() returns null whenever no instance
	/// exists.
	/// </summary>
	private static ConsumeCardStoreView _staticView = null;
	public static ConsumeCardStoreView delegates()
	{
		return _staticView;
	}
	
	protected override void OnDestroy()
	{
		_staticView = null;
	}
	
	public static void create()
	{
		if (delegates() == null)
		{
			// Unity runs Awake inside AddComponent, which sets _staticView, so the delegates()
			// call below is not null.
			ViewPlay.delegates.gameObject.AddComponent<ConsumeCardStoreView>();
		}
		delegates().expireView();
	}
	
	public void expireView()
	{
		this.consumed = false;
		this.cost = 0;
		this.select_card = 0;
		switch (MySettings.APP_SALE_MODE)
		{
		case SALE_MODE.MODE_CN_UNICOM:
		case SALE_MODE.MODE_CN_XGAME:
		case SALE_MODE.MODE_CN_YUME:
		case SALE_MODE.MODE_CN_GAMEMASTER:
		case SALE_MODE.MODE_CN_REDMOON:
			this.select_card_money = 1;
			this.select_card_token = 150;
			break;
		case SALE_MODE.MODE_WO:
		case SALE_MODE.MODE_CN_3366:
		case SALE_MODE.MODE_CN_CT:
		case SALE_MODE.MODE_CN_360:
		case SALE_MODE.MODE_CN_MI:
		case SALE_MODE.MODE_CN_91:
		case SALE_MODE.MODE_CN_360_2:
		case SALE_MODE.MODE_CN_WACH:
		case SALE_MODE.MODE_CN_SJWL:
			this.select_card_money = 1;
			this.select_card_token = 100;
			break;
		case SALE_MODE.MODE_NORMAL:
		default:
			// Normal mode prices the first card, because select_card was just reset to 0, using
			// the integer parsed from MyAppStore.payby.
			this.select_card_token = int.Parse(MyAppStore.payby("T", true, "C-" + MyAppStore.getCardsForSale()[select_card]));
			GameData.loadOwnedCards();
			break;
		}
		
		GameData.loadOwnedToken();
		this.enabled = true;
		// Centre point of the board, because drawView draws scard_bg anchored MiddleCenter on this
		// point.
		_boardPoint = new Vector2(480f, 320f);
	}
	
	void Awake()
	{
		image_folder = "store";
		defaultTransition = BasicView.Transition.FadeInOut;
		_staticView = this;
	}
	
	public static void addToBag(int cardid)
	{
		// Gives the card to the current character and reloads the card list UI; the temp bag is
		// not touched here.
		ViewPlay.delegates.getCurrChar().buyCard(cardid);
		CardUseView.reloadCards();
	}
	
	public static void addToTempBag(int cardid)
	{
		if (_ccstore == null)
		{
			_ccstore = new List<int>();
		}
		
		// The id is recorded before the card is granted, so each copy granted through this method
		// has one entry.
		_ccstore.Add(cardid);
		
		addToBag(cardid);
	}
	
	public static void removeToTempBag(int cardid)
	{
		if (_ccstore == null)
			return;			
		
		// Removes the first matching entry from the record only; the character's cards stay as
		// they are, and enableCard is refreshed from whether the character still holds any card.
		int removeIndex = _ccstore.IndexOf(cardid);
		
		_ccstore.RemoveAt(removeIndex);
		MainInfoView.delegates().enableCard = ViewPlay.delegates.getCurrChar().allCards.Count > 0;		
	}
	
	public static bool clearUnUploadTempBag()
	{
		// Returns false when nothing was ever recorded, and true after undoing every recorded
		// entry.
		if (_ccstore == null)
			return false;
		
		while(_ccstore.Count > 0)
		{
			int cardid = _ccstore[0];
			int index = -1;
			// The search runs from the end, so the last matching copy is removed; with allCards
			// [5, 3, 5] and a recorded 5, index 2 is removed and [5, 3] remains.
			for (int i = ViewPlay.delegates.getCurrChar().allCards.Count - 1; i >= 0; i--)
			{
				if (ViewPlay.delegates.getCurrChar().allCards[i] == cardid)
				{
					index = i;
					break;
				}
			}
			
			if (index != -1)
			{
				ViewPlay.delegates.getCurrChar().allCards.RemoveAt(index);
			}
			// removeToTempBag drops _ccstore[0], so each pass shrinks the list by one and the loop
			// ends.
			removeToTempBag(cardid);
		}
		_ccstore = null;
		
		CardUseView.reloadCards();
		return true;
	}
	
	private void pressBilling_Token()
	{
		int[] card_list = MyAppStore.getCardsForSale();
		int card_num = card_list[select_card];
	
		// Outside play, or on an AI character's turn, the press only plays the error sound.
		if (RootViewController.shareDelegate.nowState != STATE_ID.PLAY || ViewPlay.delegates.getCurrChar().isAI)
		{
			playSound("Effect 00003");
			card_num = -1;
			return;
		}
		else if (ViewPlay.delegates.getCurrChar().allCards.Count >= RootViewController.shareDelegate.gamedata.cardMax)
		{
			playSound("Effect 00003");
			SystemMsgView.create(REQUEST_API.getString("cantbuy_card_max"), new string[]{"ok"}, null);
			return;
		}
		else
		{
			// Logged-in purchases need network access and LoginData.SIDUpDownloadable; without
			// either, a message is shown and nothing is bought.
			if (MySettings.IS_LOGIN())
			{
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					card_num = -1;
					SystemMsgView.create(SYSTEM_MSG.msgType(5, 1, null), new string[]{"ok"}, null);
				}
				else if (!LoginData.SIDUpDownloadable)
				{
					card_num = -1;
					SystemMsgView.create(REQUEST_API.getString("please_loginfb"), new string[]{"ok"}, null);
				}
				
				if (card_num == -1)
				{
					playSound("Effect 00003");
					return;
				}
				
				// Owned cards are spent first: the count drops in memory only and the use is
				// reported through useby, so no tokens are charged.
				if (GameData.ownedCards[card_num] > 0)
				{
					GameData.ownedCards[card_num]--;
                    Globals.delegates().useby("consume", "C-" + card_num);
					consumed = true;
					playSound("pay");
					addToTempBag(card_num);
				}
				else if (GameData.ownedToken - cost >= int.Parse(MyAppStore.payby("T", true, "C-" + card_num)))
				{
					// Tokens are checked against ownedToken minus cost; with 300 tokens and a
					// price of 100, three purchases raise cost to 300 and the fourth fails because
					// 0 is below 100.
					Debug.Log("cost + " + int.Parse(MyAppStore.payby("T", true, "C-" + card_num)));
					cost += int.Parse(MyAppStore.payby("T", true, "C-" + card_num));
					Globals.delegates().shopby("T", "C-" + card_num);
					consumed = true;
					playSound("pay");
					addToTempBag(card_num);
				}
				else
				{
					playSound("Effect 00003");
				}
				// The logged-in branch returns here, so loadOwnedToken below runs only on the
				// offline path.
				return;
			}
			else
			{
				// Offline purchases write straight to EncryptedPlayerPrefs and grant the card
				// without the temp bag, so clearUnUploadTempBag cannot undo them.
				if (GameData.ownedCards[card_num] > 0)
				{
					playSound ("pay");
					GameData.ownedCards[card_num]--;
					EncryptedPlayerPrefs.SetInt("ownedCard" + card_num, GameData.ownedCards[card_num]);
					ViewPlay.delegates.getCurrChar().buyCard(card_num);
					consumed = true;
				}
				else if (EncryptedPlayerPrefs.GetInt("ownedToken") >= select_card_token)
				{
					playSound ("pay");
					// Offline, the price is select_card_token as set for the sale mode, not a
					// fresh payby lookup.
					EncryptedPlayerPrefs.SetInt("ownedToken", EncryptedPlayerPrefs.GetInt("ownedToken") - select_card_token);
					ViewPlay.delegates.getCurrChar().buyCard(card_num);
					consumed = true;
				}
				else
				{
					playSound("Effect 00003");
				}
			}
		}
		// Reloads the token balance after an offline purchase so the next draw shows the new
		// amount.
		GameData.loadOwnedToken();
	}
	
	private void pressBilling_Cash()
	{
		playSound("Effect 00003");
		
		if (RootViewController.shareDelegate.nowState != STATE_ID.PLAY || ViewPlay.delegates.getCurrChar().isAI)
		{
			playSound("Effect 00003");
		}
		else if (ViewPlay.delegates.getCurrChar().allCards.Count >= RootViewController.shareDelegate.gamedata.cardMax)
		{
			playSound("Effect 00003");
			SystemMsgView.create(REQUEST_API.getString("cantbuy_card_max"), new string[]{"ok"}, null);
		}
		else
		{
			switch (MySettings.APP_SALE_MODE)
			{
			case SALE_MODE.MODE_CN_XGAME:
			case SALE_MODE.MODE_CN_REDMOON:
				// The outside store item is 5 plus the slot index, so slot 2 becomes item 7; sale
				// modes not listed here do nothing after the checks.
				SWD_CM360Store.goInApp(5 + select_card);
				break;
			case SALE_MODE.MODE_CN_UNICOM:
			case SALE_MODE.MODE_CN_YUME:
			case SALE_MODE.MODE_CN_GAMEMASTER:
				SWD_CMStore.goInApp(5 + select_card);
				break;
			}
		}
	}
	
	private void drawOneWayView(Rect boardRect, int[] money_card)
	{
		// Picks the selected card's text from a sheet with four columns and
		// ceil(_USEFUL_CARD_.Length / 4) rows; with 10 useful cards that is 3 rows.
		drawFrameImage(boardRect.x + 20, boardRect.y + 452, loadImage("card_txt", "cardstore"), money_card[select_card], 4, (int) Mathf.Ceil(Constants._USEFUL_CARD_.Length / 4f));		

		switch (MySettings.APP_SALE_MODE)
		{
		case SALE_MODE.MODE_WO:
			drawImage(boardRect.x + 31, boardRect.y + 16, "scard_token_bg");
			Label(boardRect.x + 100, boardRect.y + 20, Game.numberCommaFormat(GameData.ownedToken), Color.black);
			drawImage(boardRect.x + 280f, boardRect.y + 454f, "scard_unit_t");
			Label(boardRect.x + 230, boardRect.y + 452, Game.numberCommaFormat(select_card_token) , Color.black);
			if (Button(boardRect.x + 240, boardRect.y + 18, "scard_buy_2"))
			{
				playSound("Effect 00003");
				WoStore.goInApp(7);
			}
			break;
		case SALE_MODE.MODE_CN_UNICOM:
		case SALE_MODE.MODE_CN_YUME:
		case SALE_MODE.MODE_CN_REDMOON:
		case SALE_MODE.MODE_CN_GAMEMASTER:
		case SALE_MODE.MODE_CN_XGAME:
			drawImage(boardRect.x + 280f, boardRect.y + 454, "scard_unit_rmb");
			Label(boardRect.x + 230, boardRect.y + 452, Game.numberCommaFormat(select_card_money) , Color.black);
			break;
		// Normal mode shows the balance minus cost, so pending logged-in purchases already appear
		// spent.
		case SALE_MODE.MODE_NORMAL:
			drawImage(boardRect.x + 31, boardRect.y + 16, "scard_token_bg");
			Label(boardRect.x + 100, boardRect.y + 20, Game.numberCommaFormat(GameData.ownedToken - cost), Color.black);
			drawImage(boardRect.x + 280f, boardRect.y + 454f, "scard_unit_t");
			Label(boardRect.x + 230, boardRect.y + 452, Game.numberCommaFormat(select_card_token) , Color.black);
			if (Button(boardRect.x + 270, boardRect.y + 18, "scard_buy_3"))
			{
				playSound("Effect 00003");
				StoreView.create(10);
			}
			break;
		case SALE_MODE.MODE_CN_WACH:
		case SALE_MODE.MODE_CN_SJWL:
			drawImage(boardRect.x + 31, boardRect.y + 16, "scard_token_bg");
			Label(boardRect.x + 100, boardRect.y + 20, Game.numberCommaFormat(GameData.ownedToken), Color.black);
			drawImage(boardRect.x + 280f, boardRect.y + 454f, "scard_unit_t");
			Label(boardRect.x + 230, boardRect.y + 452, Game.numberCommaFormat(select_card_token) , Color.black);
			if (Button(boardRect.x + 240, boardRect.y + 18, "scard_buy_2"))
			{
				playSound("Effect 00003");
				CMJPStore.goInApp(8);
			}
			break;
		default:
			drawImage(boardRect.x + 31, boardRect.y + 16, "scard_token_bg");
			Label(boardRect.x + 100, boardRect.y + 20, Game.numberCommaFormat(GameData.ownedToken), Color.black);
			drawImage(boardRect.x + 280f, boardRect.y + 454f, "scard_unit_t");
			Label(boardRect.x + 230, boardRect.y + 452, Game.numberCommaFormat(select_card_token) , Color.black);
			if (Button(boardRect.x + 240, boardRect.y + 18, "scard_buy_2"))
			{
				playSound("Effect 00003");
				CMStore.goInApp(7);
			}
			break;
		}
		
		bool enable = true;
		string imgname = string.Empty;
		
		// An owned copy switches the button to scard_buy1 and leaves it enabled whatever the
		// balance, because pressBilling_Token spends owned cards first.
		if (GameData.ownedCards[money_card[select_card]] > 0)
		{
			imgname = "scard_buy1";
		}
		else
		{
			imgname = "scard_buy";
			
			switch (MySettings.APP_SALE_MODE)
			{
			case SALE_MODE.MODE_CN_UNICOM:
			case SALE_MODE.MODE_CN_YUME:
			case SALE_MODE.MODE_CN_REDMOON:
			case SALE_MODE.MODE_CN_GAMEMASTER:
			case SALE_MODE.MODE_CN_XGAME:
				// Cash modes keep the button enabled and check no balance here.
				break;
			case SALE_MODE.MODE_NORMAL:
				enable = (GameData.ownedToken - cost) >= select_card_token;
				break;
			default:
				enable = GameData.ownedToken >= select_card_token;
				break;
			}
		}
		
		// Cash modes go to the outside store; every other mode goes to pressBilling_Token.
		if (Button(boardRect.x + 382, boardRect.y + 446, imgname, enable))
		{
			switch (MySettings.APP_SALE_MODE)
			{
			case SALE_MODE.MODE_CN_UNICOM:
			case SALE_MODE.MODE_CN_YUME:
			case SALE_MODE.MODE_CN_REDMOON:
			case SALE_MODE.MODE_CN_GAMEMASTER:
			case SALE_MODE.MODE_CN_XGAME:
				pressBilling_Cash();
				break;
			default:
				pressBilling_Token();
				break;
			}
		}
	}
	
	private void drawTwoWayView(Rect boardRect, int[] money_card)
	{
		drawFrameImage(boardRect.x + 20, boardRect.y + 16, loadImage("card_txt", "cardstore"), money_card[select_card], 4, (int) Mathf.Ceil(Constants._USEFUL_CARD_.Length / 4f));
		
		drawImage(boardRect.x + 250, boardRect.y + 16, "scard_token_bg");
		Label(boardRect.x + 320, boardRect.y + 20, Game.numberCommaFormat(GameData.ownedToken), Color.black);

		// The token button checks the raw balance and does not subtract cost.
		if (Button(boardRect.x + 15, boardRect.y + 446, "scard_buy1_1", GameData.ownedToken >= select_card_token))
		{
			pressBilling_Token();
		}
		
		if (Button(boardRect.x + 285, boardRect.y + 446, "scard_buy1_2", true))
		{
			pressBilling_Cash();
		}
		
		Label(boardRect.x + 50, boardRect.y + 452, Game.numberCommaFormat(select_card_token), Color.white);
		Label(boardRect.x + 330, boardRect.y + 452, Game.numberCommaFormat(select_card_money), Color.white);
	}
	
	public override void drawView()
	{
		Rect boardRect = drawImage(_boardPoint.x, _boardPoint.y, "scard_bg", TextAnchor.MiddleCenter);
		
		int[] card_array = MyAppStore.getCardsForSale();
		
		for (int i = 0; i < card_array.Length; i++)
		{
			int card_num = card_array[i];
			
			Rect cardIconRect;
			if (i == select_card)
			{
				// Four slots per row, 122 units apart; slot 5 sits in column 1, row 1, at 156 and
				// 199 units past the board corner.
				cardIconRect = drawImage(boardRect.x + 34f + (i % 4) * 122, boardRect.y + 77f + (i / 4) * 122, "scard_btn1");
			}
			else
			{
				cardIconRect = drawImage(boardRect.x + 34f + (i % 4) * 122, boardRect.y + 77f + (i / 4) * 122, "scard_btn2");
			}
			
			// Card images are numbered from one, so card id 0 loads card_1.
			drawImage(cardIconRect.x + 57f, cardIconRect.y + 57f, loadImage("card_" + (card_num + 1), "card"), 0f, 0.57f);
		
			Rect numRect  = cardIconRect;
			
			// Shrinking the rect insets the count label in the lower-right corner by 10 units from
			// the slot's edge.
			numRect.width  -= 10;
			numRect.height -= 10;
			
			if (GameData.ownedCards[card_num] > 0)
			{
				Label(numRect, "x" + GameData.ownedCards[card_num], Color.black, TextAnchor.LowerRight);
			}

			if (Button(cardIconRect))
			{
				playSound("Effect 00003");
				
				// select_card stores the slot index; pricing below uses the card id in card_num.
				select_card = i;
				switch (MySettings.APP_SALE_MODE)
				{
				case SALE_MODE.MODE_NORMAL:
				default:
					select_card_token = int.Parse(MyAppStore.payby("T", true, "C-" + card_num));
					break;
				case SALE_MODE.MODE_CN_WACH:
				case SALE_MODE.MODE_CN_SJWL:
					// This table is indexed by slot, not by card id.
					select_card_token = Constants._CCARD_PRICE_CMJP_[select_card];
					break;
				case SALE_MODE.MODE_CN_UNICOM:
				case SALE_MODE.MODE_CN_YUME:
				case SALE_MODE.MODE_CN_REDMOON:
				case SALE_MODE.MODE_CN_GAMEMASTER:
				case SALE_MODE.MODE_CN_XGAME:
					select_card_money = 1;
					select_card_token = 150;
					break;
				case SALE_MODE.MODE_WO:
				case SALE_MODE.MODE_CN_3366:
				case SALE_MODE.MODE_CN_CT:
				case SALE_MODE.MODE_CN_360:
				case SALE_MODE.MODE_CN_MI:
				case SALE_MODE.MODE_CN_91:
				case SALE_MODE.MODE_CN_360_2:
					select_card_money = 1;
					// These modes charge 100 tokens for the first four slots and 200 for every
					// later slot.
					if (select_card < 4)
					{
						select_card_token = 100;
					}
					else
					{
						select_card_token = 200;
					}
					break;
				}
			}
		}
		
		switch (MySettings.APP_SALE_MODE)
		{
		case SALE_MODE.MODE_CN_UNICOM:
		case SALE_MODE.MODE_CN_YUME:
		case SALE_MODE.MODE_CN_GAMEMASTER:
			// Only these three modes show separate token and cash buttons.
			drawTwoWayView(boardRect, card_array);
			break;
		default:
			drawOneWayView(boardRect, card_array);
			break;
		}
		
		if (Button(boardRect.xMax, boardRect.y, loadImage("achievements_x", "achievement"), TextAnchor.UpperRight))
		{
			playSound("Effect 00003");
			// Logged-in purchases are uploaded on close only when something was consumed or
			// bought.
			if (MySettings.IS_LOGIN() && consumed)
			{
				Globals.uploadBeforShopping("consumercard");
			}
			exitView();
		}
	}
}
