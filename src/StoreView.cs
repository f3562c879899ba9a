/*
 * Builds the list of store ids that the current sale mode sells and shows them one at a time.
 * create shows a message and stops when the list is empty; otherwise it reuses or adds the single
 * instance, and expireView picks the starting page. drawView draws the current item, its price and
 * the buttons; canBuy's result is passed to the buy button. buy routes the item by its prefix to
 * the product or carrier store, or to payWith for token and coin purchases. payWith checks the
 * balance, then hands the purchase to the server when logged in, or spends and grants it locally.
 */
using UnityEngine;
using System.Collections.Generic;

// The store: one item a page, the items the sale channel sells. Store ids as MyAppStore.payby reads them:
// "IAP-<product>" (Google/Quaralix products, billing), "CM-<item>" / "WO-<item>" (carrier stores), and, paid with what the
// player owns, "UC-<charId>" (tokens, or coins for the coin-sale characters), "M-<mapId>" (map ticket) and "SC-<suit>-<charId>".
// create(page): 0..11 = product index (pages in GPStore.STORE_LIST order, then the ingots), 10000 + charId,
// 20000 + mapId, 40000 = suits.
public class StoreView : BasicView
{
	private List<string> items;
	private int index;

	private static StoreView _StoreView = null;
	public static StoreView delegates()
	{
		return _StoreView;
	}

	protected override void OnDestroy()
	{
		_StoreView = null;
	}

	public static void create()
	{
		create(-1);
	}

	public static void create(int page)
	{
		List<string> items = itemsForSale();
		if (items.Count == 0)
		{
			showDialog(SYSTEM_MSG.msgType(5, 2));
			return;
		}
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<StoreView>();
		}
		delegates().expireView(items, page);
	}

	private void expireView(List<string> _items, int page)
	{
		items = _items;
		// The page number becomes the id to look for: 20003 gives "M-3", 10005 gives "UC-5", 2
		// gives "IAP-" plus the third product, and 40000 or more matches any "SC-" item. A page
		// below 0 or past the products gives null.
		string want = page >= 40000 ? "SC-" : page >= 20000 ? "M-" + (page - 20000) : page >= 10000 ? "UC-" + (page - 10000)
			: (page >= 0 && page < products().Length) ? "IAP-" + products()[page] : null;
		// A missing id makes FindIndex return -1, and Max then opens the view on the first item.
		index = Mathf.Max(0, items.FindIndex(item => item == want || (want == "SC-" && item.StartsWith(want))));
		this.enabled = true;
	}

	void Awake()
	{
		image_folder = "store";
		backgroundSrc = "menu_bg";
		defaultTransition = BasicView.Transition.FadeInOut;
		_StoreView = this;
	}

	private static string[] products()
	{
		// Page numbers and itemIndex both resolve product names against this one array, so the
		// indexes follow the Quaralix list in that mode.
		return MySettings.APP_SALE_MODE == SALE_MODE.SALE_MODE_QUARALIX ? QUARALIXStore.PRODUCT_ID : GPStore.PRODUCT_ID;
	}

	private static List<string> itemsForSale()
	{
		List<string> items = new List<string>();
		switch (MySettings.APP_SALE_MODE)
		{
		case SALE_MODE.STORE_WO:
			foreach (int i in WoStore.WO_STORE_LIST) items.Add("WO-" + i);
			break;
		case SALE_MODE.STORE_CM91_3G:
		case SALE_MODE.STORE_CM91_2G:
		case SALE_MODE.STORE_MIGAMECENTER:
		case SALE_MODE.STORE_MMEDIA:
		case SALE_MODE.STORE_CM:
		case SALE_MODE.STORE_CT:
			foreach (int i in CMStore.STORE_LIST) items.Add("CM-" + i);
			break;
		case SALE_MODE.SALE_MODE_QUARALIX:
			foreach (string p in QUARALIXStore.PRODUCT_ID) items.Add("IAP-" + p);
			break;
		case SALE_MODE.GOOGLE_PLAY:
		case SALE_MODE.GOOGLE_PLAY_SWD:
		case SALE_MODE.ANYWAY_PLAY:
		case SALE_MODE.CMJP_MODE:
		case SALE_MODE._GOOGLE_PLAY_:
		case SALE_MODE._APPSTORE_:
		case SALE_MODE._SALE_GP_MAP_:
		case SALE_MODE.SALE_MODE_HOTSALE:
		case SALE_MODE.MODE_NORMAL:
			foreach (int p in GPStore.STORE_LIST) items.Add("IAP-" + GPStore.PRODUCT_ID[p]);
			// Products 10 and 11 follow the STORE_LIST pages, whatever STORE_LIST holds.
			items.Add("IAP-" + GPStore.PRODUCT_ID[10]);
			items.Add("IAP-" + GPStore.PRODUCT_ID[11]);
			foreach (int id in MyAppStore.getCharsForTokenSale()) items.Add("UC-" + id);
			// A character sold both ways is listed once, under its token entry, but currency still
			// prices it in coins.
			foreach (int id in MyAppStore.getCharsForCoinSale()) if (!items.Contains("UC-" + id)) items.Add("UC-" + id);
			foreach (int id in MyAppStore.getMapsForSale()) items.Add("M-" + id);
			items.AddRange(MyAppStore.getCharsForSuitSale());
			break;
		case SALE_MODE.BASIC:
		case SALE_MODE.MYT:
		case SALE_MODE.TASTY_BEE:
			items.AddRange(MyAppStore.getCharsForSuitSale());	// the login channels: the suits the server sells
			break;
		}
		return items;
	}

	// "T" tokens, "R" coins
	private static string currency(string item)
	{
		// Only characters on the coin-sale list are priced in coins; maps and suits always use
		// tokens.
		return item.StartsWith("UC-") && MyAppStore.getCharsForCoinSale().Contains(int.Parse(item.Substring(3))) ? "R" : "T";
	}

	private static int itemIndex(string[] ids)
	{
		// An IAP id names a product, so its index is the product's position in products(), or -1
		// when it is absent. Other prefixes carry the number itself, so "M-3" gives 3.
		return ids[0] == "IAP" ? System.Array.IndexOf(products(), ids[1]) : int.Parse(ids[1]);
	}

	private static bool canBuy(string[] ids, string item)
	{
		switch (ids[0])
		{
		case "IAP":
			// Consumable products can always be bought again; a non-consumable can be bought only
			// until it is owned.
			return GPStore.productType(ids[1]) != IAP_TYPE.IAP_TYPE_NONCONSUME || !GPStore.isPurchased(ids[1]);
		case "CM":
			// The carrier token item is always buyable; other carrier items can be bought once.
			return (CM_ITEM_INDEX)itemIndex(ids) == CM_ITEM_INDEX.ITEM_TOKEN || !CMStore.isPurchased((CM_ITEM_INDEX)itemIndex(ids));
		case "WO":
			return (WO_ITEM_INDEX)itemIndex(ids) == WO_ITEM_INDEX.ITEM_TOKEN || !WoStore.isPurchased((WO_ITEM_INDEX)itemIndex(ids));
		case "UC":
			return GameData.ownedChars[itemIndex(ids)] == 0;
		case "M":
			// A map stays buyable while MyAppStore does not report it purchased and fewer than 5
			// tickets are held.
			return !MyAppStore.delegates().isPurchased(itemIndex(ids)) && GameData.ownedMaps[itemIndex(ids)] < 5;
		default:
			// A suit is buyable unless its ownedSuit entry prints as "1".
			return ("" + GameData.ownedSuit[MyAppStore.getItemID(item)]) != "1";
		}
	}

	private void buy(string[] ids, string item)
	{
		switch (ids[0])
		{
		case "IAP":
			GPStore.goInApp(itemIndex(ids));
			break;
		case "CM":
			if (!tooDear(CMStore.STORE_TOKEN_COST_LIST, itemIndex(ids))) CMStore.goInApp(itemIndex(ids));
			break;
		case "WO":
			if (!tooDear(WoStore.STORE_TOKEN_COST_LIST, itemIndex(ids))) WoStore.goInApp(itemIndex(ids));
			break;
		default:
			payWith(currency(item), item);
			break;
		}
	}

	// the carrier items that their goInApp sells for ingots (ids above 7) are refused, with the message, when the ingots are short
	private bool tooDear(int[] costs, int item)
	{
		// For example, an item above 7 that costs 50 is refused when 30 tokens are held.
		if (item <= 7 || item >= costs.Length || costs[item] <= EncryptedPlayerPrefs.GetInt("ownedToken", 0)) return false;
		refuse();
		return true;
	}

	private void refuse()
	{
		playSound("Effect 00003");
		showDialog(SYSTEM_MSG.msgType(5, 3));
	}

	private void payWith(string payby, string item)
	{
		// The price comes back from MyAppStore.payby as text and is parsed. "R" compares it with
		// coins; any other currency compares it with tokens.
		int price = int.Parse(MyAppStore.payby(payby, false, item));
		int owned = payby == "R" ? GameData.ownedCoin : GameData.ownedToken;
		if (owned < price)
		{
			refuse();
			return;
		}
		playSound("pay");
		// Logged in, the purchase goes to Globals and returns before any local spending or
		// granting.
		if (MySettings.IS_LOGIN())
		{
			Globals.delegates().shopby(payby, item);
			Globals.uploadBeforShopping("suit");	// kept once the server has it
			return;
		}
		// The balance is written first and both cached counts are reloaded, so 500 tokens less a
		// price of 300 stores 200.
		EncryptedPlayerPrefs.SetInt(payby == "R" ? "ownedCoin" : "ownedToken", owned - price);
		GameData.loadOwnedToken();
		GameData.loadOwnedCoin();

		string[] ids = item.Split('-');
		switch (ids[0])
		{
		case "UC":
			// After the flag is set, the owned-character, suit and worn-suit caches are reloaded,
			// SelectView is refreshed and the unlock achievement is recorded.
			EncryptedPlayerPrefs.SetInt("ownedChar" + ids[1], 1);
			GameData.loadOwnedChars();
			GameData.loadOwnedSuits();
			GameData.loadWearSuits();
			SelectView.updateDisableChars();
			AchieveView.recordAchievement_UnlockChar();
			break;
		case "M":
			// Each map purchase adds one ticket, and canBuy stops offering the map at 5.
			GameData.ownedMaps[itemIndex(ids)]++;
			GameData.saveOwnedMaps();
			break;
		default:
			// Any other item is a suit, keyed by MyAppStore.getItemID of the whole item string.
			EncryptedPlayerPrefs.SetInt("ownedSuit" + MyAppStore.getItemID(item), 1);
			GameData.loadOwnedSuits();
			GameData.loadWearSuits();
			break;
		}
	}

	public override void drawView()
	{
		// index stays within items, because expireView clamps it to 0 or more and the arrows move
		// it only within 0 to Count−1.
		string item = items[index];
		string[] ids = item.Split('-');

		drawImage(20, 16, "scard_token_bg");
		Label(90, 20, Game.numberCommaFormat(GameData.ownedToken), Color.black);

		Rect priceRect = new Rect(280, 440, 400, 40);
		switch (ids[0])
		{
		case "UC":
			// The character id picks the frame. CeilToInt(40f / 3f) is 14, and CeilToInt(11 /
			// 3.0f) below is 4.
			drawFrameImage(480, 260, "store_player", itemIndex(ids), 3, Mathf.CeilToInt(40f / 3f), TextAnchor.MiddleCenter);
			break;
		case "M":
			drawFrameImage(480, 260, loadImage("load_3", "menu"), itemIndex(ids), 6, Mathf.CeilToInt(11 / 3.0f), TextAnchor.MiddleCenter);
			drawImage(480, 380, "store_ticket", TextAnchor.MiddleCenter);
			Label(new Rect(520, 360, 100, 40), "x" + GameData.ownedMaps[itemIndex(ids)], Color.black, 30);
			break;
		case "SC":
			// Suit faces load "player<charId+1>_1" from the suit's folder, so charId 2 gives
			// "player3_1".
			drawImage(480, 260, loadImage("player" + (int.Parse(ids[2]) + 1) + "_1", folder(GameData.getSuit(GameData.getSuitID(ids[1]))) + "charface"), TextAnchor.MiddleCenter);
			break;
		default:
			// IAP, CM and WO items use the sheets "store_iap", "store_cm" and "store_wo", with the
			// frame chosen by the item index.
			drawFrameImage(480, 260, "store_" + ids[0].ToLower(), itemIndex(ids), 4, 5, TextAnchor.MiddleCenter);
			break;
		}
		switch (ids[0])
		{
		case "IAP":
			// Products show the price that MyAppStore.payby returns for "M", after a dollar sign.
			Label(priceRect, "$" + MyAppStore.payby("M", false, item), Color.black, 30, TextAnchor.MiddleCenter);
			break;
		case "CM":
		case "WO":
			// Carrier items show no price.
			break;
		default:
			string payby = currency(item);
			drawImage(priceRect.x, priceRect.y, payby == "R" ? "icon_money" : "scard_unit_t");
			Label(priceRect, Game.numberCommaFormat(int.Parse(MyAppStore.payby(payby, false, item))), Color.black, 30, TextAnchor.MiddleCenter);
			// The coin balance is drawn only beside coin-priced items.
			if (payby == "R")
			{
				drawImage(220, 16, "icon_money");
				Label(290, 20, Game.numberCommaFormat(GameData.ownedCoin), Color.black);
			}
			break;
		}

		if (Button(480, 560, "store_buy", TextAnchor.MiddleCenter, canBuy(ids, item)))
		{
			playSound("Effect 00002");
			buy(ids, item);
		}
		if (index > 0 && Button(60, 320, "shop_arr2", TextAnchor.MiddleCenter))
		{
			playSound("Effect 00003");
			index--;
		}
		// The arrows are drawn only when there is an item on that side.
		if (index < items.Count - 1 && Button(900, 320, "shop_arr", TextAnchor.MiddleCenter))
		{
			playSound("Effect 00003");
			index++;
		}
		if (MySettings.IS_LOGIN() && Button(20, 560, "store_free", TextAnchor.MiddleLeft))
		{
			playSound("Effect 00002");
			RootViewController.shareDelegate.wakeupMetaps();	// the offer wall: its own checks ask a logged-out player to log in
		}
		if (Button(screenWidth, 0, "exit", TextAnchor.UpperRight))
		{
			OnPressKeyBack();
		}
	}

	public override void OnPressKeyBack()
	{
		playSound("Effect 00002");
		exitView();
	}
}
