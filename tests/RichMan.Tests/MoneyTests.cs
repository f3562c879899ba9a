using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Money on the board: bank, loans and interest, the stock market, the lottery, negative cash,
// the land auction and bankruptcy, each from a new game started as the host starts it.
public class MoneyTests {
	static GameData Data { get { return RootViewController.shareDelegate.gamedata; } }
	static Char Current { get { return ViewPlay.delegates.getCurrChar(); } }

	// Leaves the current player stopped on the first tile with this road id, as the walk's last step does (the dice's
	// random walk would take long to get there); the tile's own event is then started by the test.
	static Char StopOn(MAP_ID road) {
		// Each entry from searchMapForId holds the tile's x at index 1 and its y at index 2.
		List<int> tile = ViewPlay.imgBG.searchMapForId((int)road)[0];
		MainInfoView.delegates().closeUserMainBar();
		Current.currPos = new CGPoint(tile[1], tile[2]);
		Current.go_state = DO_STATE_ID._DO_WALK_END;
		// Sets the steps left to none, so the walk ends on this tile.
		Data.step = 0;
		return Current;
	}

	static void Tap(Drawn d) { Engine.Tap(d.Rect.center.x, d.Rect.center.y); }

	// A key of the ATM pad (LoanView, TradeView), found by its label.
	static void Key(string label, int times = 1) {
		// The pad's keys are the 126-wide labels. This keeps them apart from other labels with the
		// same text.
		Drawn key = Engine.LastFrame.Find(d => d.Kind == "label" && d.Name == label && d.Rect.width == 126);
		for (int i = 0; i < times; i++) Tap(key);
	}

	// Plays the human's turns until a day the bank and the stock market are open.
	static void OpenDay() {
		while (Data.isHoliday()) PlayTurn();
	}

	static bool HumansTurn() { return Scene.Find("button", "dice_board") != null; }

	// Plays the human's turn: the dice, then whatever the turn offers (exit, else its last button, else a dialog's "ok"), to
	// the human's next turn.
	static void PlayTurn() {
		Scene.Press("dice_board");
		// Waits at most 300 one-second rounds for the human's next turn.
		for (int i = 0; i < 300 && !HumansTurn(); i++) {
			Drawn b = Scene.Find("button", "exit") ?? Engine.LastFrame.FindLast(d => d.Kind == "button" && d.Rect.center != new Vector2(17, 611))
				?? Scene.Find("image", "ok"); // not the HUD's face button
			if (b != null) Tap(b);
			Engine.Run(1);
		}
		Assert.True(HumansTurn(), "the human's next turn never came");
	}

	// Stopping at the bank: the ATM slider splits cash and deposit; the counter lends what is typed, at most 1.8 x the
	// starting money. At the next stop the loan button is off at that limit, and a repayment is cut to the deposit.
	[Fact]
	public void TheBankMovesCashLendsUpToItsLimitAndTakesRepaymentsFromTheDeposit() {
		Scene.NewGame();
		OpenDay();
		Char me = StopOn(MAP_ID.MAP_ROAD_BANK);
		int total = me.money + me.bank;
		ViewPlay.delegates.startBankEvent();
		Engine.Run(1);
		Drawn bar = Scene.Find("image", "s_bar5");
		// A tap a quarter along the slider leaves a quarter of the total as cash. With a total of
		// 40001, cash is 10000 and the deposit 30001.
		Engine.Tap(bar.Rect.x + bar.Rect.width / 4, bar.Rect.center.y);
		Scene.Press("ok");
		Assert.Equal(total / 4, me.money);
		Assert.Equal(total - total / 4, me.bank);
		Assert.Null(Scene.Find("button", "bank_w2_btn2")); // nothing to repay
		Scene.Press("bank_w2_btn1");
		// Typing seven 9s asks far above the limit, so the loan is cut to it.
		Key("9", 7);
		Scene.Press("btn_ok_s");
		// The loan limit is 1.8 x the starting money, truncated. For example, 50000 gives 90000.
		int limit = (int)(Data.defaultMoney * 1.8f);
		Assert.Equal(limit, me.credit);
		Assert.Equal(total - total / 4 + limit, me.bank);
		Assert.Equal(30, me.creditDeadline);

		Assert.True(Scene.Until(HumansTurn, 120));
		OpenDay();
		StopOn(MAP_ID.MAP_ROAD_BANK);
		total = me.money + me.bank;
		ViewPlay.delegates.startBankEvent();
		Engine.Run(1);
		bar = Scene.Find("image", "s_bar5");
		// Sends 90 % of the total to the deposit. The assert below requires that to stay under the
		// loan.
		Engine.Tap(bar.Rect.x + bar.Rect.width * 0.9f, bar.Rect.center.y);
		Scene.Press("ok");
		int deposit = me.bank;
		Assert.True(deposit < limit);
		// With the loan at its limit, the loan button is not shown.
		Assert.Null(Scene.Find("button", "bank_w2_btn1"));
		Scene.Press("bank_w2_btn2");
		// MAX asks to repay the whole loan. Only the deposit is taken, so the loan falls by the
		// deposit and the deposit ends at 0.
		Key("MAX");
		Scene.Press("btn_ok_s");
		Assert.Equal(limit - deposit, me.credit);
		Assert.Equal(0, me.bank);
		Assert.Empty(Scene.Exceptions);
	}

	// The bank at the month end and the loan deadline. On the 1st each debt-free deposit earns 10 % (a debtor's none); tapping the champion board
	// goes on with the turn, where a loan past its 30 days is taken from the debtor's deposit.
	[Fact]
	public void InterestIsPaidOnDebtFreeDepositsAndAnOverdueLoanIsCollected() {
		Scene.NewGame();
		Char me = Current;
		Char other = ViewPlay.delegates.getIdChar(Data.playTurnIds.Find(id => id != me._id));
		me.credit = 30000; // borrowed at the counter, its deadline run down to 0
		int mine = me.bank, others = other.bank;
		MainInfoView.delegates().closeUserMainBar();
		ViewPlay.delegates.startBankInterestEvent(); // as the first turn of a month does
		// A debtor earns no interest on the deposit.
		Assert.Equal(mine, me.bank);
		// Interest is a tenth, with integer division, so 25005 becomes 27505.
		Assert.Equal(others + others / 10, other.bank);
		Engine.Run(10); // the interest board, then the month's champion
		Engine.Tap(480, 320);
		Assert.True(Scene.Until(HumansTurn, 10));
		Assert.Equal(0, me.credit);
		Assert.Equal(mine - 30000, me.bank);
		Assert.Empty(Scene.Exceptions);
	}

	// Closed on the 1st (New Year's Day); on the next open day the prices have moved. From the HUD's stock button the
	// player buys with the deposit (a typed amount above what it pays for is cut to it), opens the chart, sells part back;
	// the deposit goes back to the bank on close. A stock at its +7 % limit can't be bought.
	[Fact]
	public void TheStockMarketTradesWithTheDepositOnOpenDays() {
		Scene.NewGame();
		Char me = Current;
		StockData stock = StockSystem.sharedSystem().getStock(0);
		// Each open day adds one price to the history.
		int days = stock.prices.Count;
		// On the 1st the market is closed, so there is no stock button.
		Assert.Null(Scene.Find("button", "info_shares"));
		OpenDay();
		Assert.True(stock.prices.Count > days);

		Scene.Press("info_shares");
		Drawn open = Scene.Find("button", "info_stock_1");
		Engine.Tap(open.Rect.x + 4, open.Rect.center.y); // its part clear of the blank board art under info_shares
		Engine.Run(0.5f);
		int bank = me.bank;
		// Prices are in hundredths. The shares the deposit pays for are capped at those on sale,
		// so a deposit of 20000 at price 1250 buys 1600.
		int shares = Mathf.Min(bank * 100 / stock.price, stock.amount);
		Scene.Press("stock_btn_2");
		// Typing 999999 asks above what the deposit pays for, so the buy is cut to shares.
		Key("9", 6);
		Scene.Press("btn_ok_s");
		Assert.Equal(shares, me.ownStocks[0].ownedNum);
		Engine.Tap(48, 300); // the selected line again: its chart
		Engine.Run(0.5f);
		Scene.Press("stock_back");
		Scene.Press("stock_btn_3");
		// Sells 100 shares.
		Key("1"); Key("0", 2);
		Scene.Press("btn_ok_s");
		Scene.Press("exit");
		Assert.Equal(shares - 100, me.ownStocks[0].ownedNum);
		// Cost and refund are each truncated separately, as here.
		Assert.Equal(bank - shares * stock.price / 100 + 100 * stock.price / 100, me.bank);

		stock.setRed();
		StockSystem.sharedSystem().iterate(); // the next day's move
		RootViewController.shareDelegate.intoStockView("buysale");
		Engine.Run(0.5f);
		Scene.Press("stock_btn_2");
		Assert.NotNull(Scene.Find("label", SYSTEM_MSG.msgType(10, 6)));
		Assert.False(TradeView.delegates().enabled);
		Assert.Empty(Scene.Exceptions);
	}

	/// <summary>
	/// The lottery's number buttons are the 60-wide ones.
	/// </summary>
	static List<Drawn> NumberButtons() { return Engine.LastFrame.FindAll(d => d.Kind == "button" && d.Rect.width == 60); }

	// On the lottery tile the player picks a free number for the ticket price, which goes to the jackpot; the HUD's lotto
	// button buys one at half price; at the next visit the numbers taken are no buttons. On the draw day the holder of the
	// drawn ball gets the jackpot, else it rolls over.
	[Fact]
	public void ALotteryTicketIsBoughtOnTheTileAndTheDrawPaysOrRollsOver() {
		Scene.NewGame();
		Char me = StopOn(MAP_ID.MAP_ROAD_LOTTERY);
		int money = me.money;
		ViewPlay.delegates.startLotteryEvent();
		// On the first visit no number is taken, so all LOTTO_NUM_MAX numbers show. Index 4 is
		// number 5.
		Assert.True(Scene.Until(() => NumberButtons().Count == Constants.LOTTO_NUM_MAX, 5));
		Drawn five = NumberButtons()[4];
		Tap(five);
		// A player's tickets are held as a comma-separated list of numbers.
		Assert.Equal("5", me.lotteries);
		Assert.Equal(money - GameData.aLottoAmount(), me.money);
		Assert.Equal(GameData.aLottoAmount(), Data.lottery);

		Assert.True(Scene.Until(HumansTurn, 120));
		OpenDay();
		money = me.money;
		Scene.Press("info_shares");
		Scene.Press("info_lotto");
		Scene.Press("lotto_btn_1"); // one ticket at half price, its number picked for the player
		Assert.True(Scene.Until(() => !LotteryView.delegates().enabled, 10));
		Engine.Run(1);
		Assert.Same(me, Current); // back to the HUD, the dice not yet thrown
		Assert.True(HumansTurn());
		Assert.Equal(2, me.lotteries.Split(',').Length);
		Assert.Equal(money - GameData.aLottoAmount() / 2, me.money);

		StopOn(MAP_ID.MAP_ROAD_LOTTERY);
		ViewPlay.delegates.startLotteryEvent();
		Assert.True(Scene.Until(() => NumberButtons().Count > 0, 5));
		// A taken number is no longer a button at its place.
		Assert.DoesNotContain(NumberButtons(), d => d.Rect == five.Rect);
		Scene.Press("exit");

		Assert.True(Scene.Until(HumansTurn, 120));
		int jackpot = Data.lottery;
		List<Char> players = Data.playTurnIds.ConvertAll(id => ViewPlay.delegates.getIdChar(id));
		List<int> cash = players.ConvertAll(c => c.money);
		// A player without tickets is counted as having an empty list.
		List<string> tickets = players.ConvertAll(c => c.lotteries ?? "");
		MainInfoView.delegates().closeUserMainBar();
		ViewPlay.delegates.startRunLotteryEvent(); // as the first turn of the draw day does
		Drawn ball = null;
		Assert.True(Scene.Until(() => (ball = Engine.LastFrame.Find(d => d.Name.StartsWith("ball_"))) != null, 10));
		// Parsing drops any leading zeros, so a ball named ball_07 would match ticket 7.
		string drawn = int.Parse(ball.Name.Substring(5)).ToString();
		// The result is -1 when no player holds the drawn number.
		int winner = tickets.FindIndex(t => System.Array.IndexOf(t.Split(','), drawn) >= 0);
		Assert.True(Scene.Until(HumansTurn, 10));
		Assert.Equal(winner < 0 ? jackpot : 0, Data.lottery);
		for (int i = 0; i < players.Count; i++) {
			Assert.Equal(cash[i] + (i == winner ? jackpot : 0), players[i].money);
			// A draw that pays clears everyone's tickets; a rollover keeps them.
			Assert.Equal(winner < 0 ? tickets[i] : "", players[i].lotteries ?? "");
		}
		Assert.Empty(Scene.Exceptions);
	}

	static BuildData FreeLand() {
		// A free land is type 0 with owner -1; the method returns null when there is none.
		foreach (BuildData b in ViewPlay.imgBG.unBuildData) if (b.buType == 0 && b.buOwner == -1) return b;
		return null;
	}

	// Cash below zero at the player's turn: the player's stocks are sold into the deposit until it covers the debt;
	// without stocks a land is sold to the government for its worth; with neither the player goes bankrupt and leaves.
	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]
	[InlineData(false, false)]
	public void NegativeCashSellsStocksElseALandElseBankrupts(bool stock, bool land) {
		Scene.NewGame();
		Char me = Current;
		BuildData lot = FreeLand();
		if (land) lot.upgradeLand(me._id); // as buying it does
		// Gives the player 1000 shares of stock 0. Their sale value is 1000 x price / 100.
		if (stock) me.ownStocks.Add(new Owning(0, 1000, 50f));
		int value = 1000 * StockSystem.sharedSystem().getStock(0).price / 100;
		// Sets cash so that cash plus deposit is -500.
		me.money = -(me.bank + 500);
		MainInfoView.delegates().closeUserMainBar();
		ViewPlay.delegates.checkGOVLevyOrBankRuptcy(); // as the turn's start does when cash and deposit are below zero
		Engine.Run(0.5f);
		if (land) {
			Assert.True(Scene.Until(HumansTurn, 10));
			// The sale's money covers the 500 debt, leaving the value of the stocks or land minus
			// 500.
			Assert.Equal((stock ? value : lot.getTotalWorth()) - 500, me.money + me.bank);
			Assert.Empty(me.ownStocks);
			// When the stocks cover the debt, the land stays with the player.
			Assert.Equal(stock ? me._id : -1, lot.buOwner);
		} else {
			Assert.True(Scene.Until(() => me.char_state == CHAR_STATE_ID.DIED, 10));
			Assert.Equal(0, me.money);
			Assert.Equal(0, me.bank);
		}
		Assert.Empty(Scene.Exceptions);
	}

	// AuctionView (a land put up for sale by the magic house or the sale card): a bid by a player without the asking price,
	// or with it but not the raise on top, is refused; the best bidder pays the price into the jackpot and gets the land.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnAuctionRefusesABidWithoutTheMoneyAndSellsToTheBestBidder(bool holdsTheAskingPrice) {
		Scene.NewGame();
		Char me = Current;
		BuildData lot = FreeLand();
		lot.upgradeLand(me._id);
		// The human holds half the land's worth, or nothing, so the bid is always refused.
		int mine = holdsTheAskingPrice ? lot.getTotalWorth() / 2 : 0;
		int theirs = holdsTheAskingPrice ? lot.getTotalWorth() : 1600; // the robots raise only while the price is within a third of their cash
		var money = new Dictionary<int, int>();
		// Sets every player's cash and keeps it to check the buyer's payment afterwards.
		foreach (int id in Data.playTurnIds) money[id] = ViewPlay.delegates.getIdChar(id).money = id == me._id ? mine : theirs;
		int jackpot = Data.lottery;
		MainInfoView.delegates().closeUserMainBar();
		ViewPlay.imgBG.selectPoint = lot.buPos;
		ViewPlay.delegates.startGOVSaleEvent(); // as the magic house's sale item does
		Assert.True(Scene.Until(() => Scene.Find("image", "auction_t1") != null, 30)); // the human's turn to bid
		// The second button on the y 276 row is the first raise.
		Tap(Engine.LastFrame.FindAll(d => d.Kind == "button" && d.Rect.y == 276)[1]); // the first raise
		Assert.True(Scene.Until(() => !AuctionView.delegates().enabled, 60));
		// A refused bid must leave the human's cash untouched.
		Assert.Equal(mine, me.money);
		Assert.NotEqual(me._id, lot.buOwner);
		int paid = Data.lottery - jackpot;
		if (lot.buOwner == -1) Assert.Equal(lot.getTotalWorth(), paid);
		else Assert.Equal(money[lot.buOwner] - paid, ViewPlay.delegates.getIdChar(lot.buOwner).money);
		Assert.Empty(Scene.Exceptions);
	}
}
