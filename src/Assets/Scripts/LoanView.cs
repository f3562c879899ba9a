/*
 * Lets the player choose an amount to borrow or repay, by slider or on-screen number pad, and
 * applies it to credit and bank on confirm. `create` adds the component once and calls
 * `expireView`. `expireView` sets the mode, the range `maxTrade` and the tighter cap `limit`.
 * `drawView` runs on each GUI pass: `drawATM` draws twelve pad keys whose presses go through
 * `inputPad`, and then the slider and clamp settle `trade`. `done` updates credit, bank and the
 * repayment deadline and exits, and `OnDisable` resumes board play.
 */
using UnityEngine;


public class LoanView : BasicView {
	private const int btnWidth = 126;
	private const int btnHeight = 88;
	private const int atm_board_x = 486;
	private const int atm_board_y = 168;
	
	/// <summary>
	/// Chosen amount; after each draw pass it lies between 0 and limit.
	/// </summary>
	public int trade;
	public int cash = 50000;
	public int deposit = 50000;
	/// <summary>
	/// Slider range and the cap for pad input and the MAX key.
	/// </summary>
	public int maxTrade = 200000;
	/// <summary>
	/// Cap applied by the clamp in drawView; in repay mode it never exceeds the bank balance.
	/// </summary>
	private int limit = 0;
	
	public bool isRepay = false;
	
	private Rect dialogFrame = new Rect(232, 146, 202, 122);
	private Rect tradeFrame = new Rect(218, 320, 180, 40);
	private Rect cashFrame = new Rect(144, 466, 224, 40);
	private Rect depositFrame = new Rect(144, 532, 224, 40);
	private Rect sliderFrame = new Rect(64, 376, 356, 64);
	private Vector2 w4_1Pos = new Vector2(60, 310);
	private string message = "Please enter loan or repay...";
	public Color atmNumberColor = new Color(0f, 0.3f, 0.5f);
	private Rect atmFrame = new Rect(486-28, 138, 448, 458);
	
	private enum SPEAK_INDEX : int {
		WELCOME_ATM = 0,
		ATM_DEPOSIT,		//standard deposit message
		ATM_BYE,			//the message after withdraw
		WELCOME_BANK,		//welcome message (in bank)
		CHOSE_SERVICE,		//loan or repay
		ENTER_LOAN_AMOUNT,	//ask the amount
		LOAN_COMPLETE,		//comment after loan completion
		LOAN_REMIND,		//remind limitation 
		REPAY_COMPLETE,		//comment after repay completion
		BANK_BYE,			//thanks
	};

	private int speakIndex;
	
	/// <summary>
	/// Indexed by key: 0-9 are digits, 10 is clear, 11 is MAX; 7-9 form the top row, 1-3 the third,
	/// and 10, 0, 11 the bottom row left to right.
	/// </summary>
	private Rect[] numberPadFrames = {
		new Rect(486+136, 168+318, btnWidth, btnHeight),
		new Rect(486, 168+212, btnWidth, btnHeight),
		new Rect(622, 168+212, btnWidth, btnHeight),
		new Rect(758, 168+212, btnWidth, btnHeight),
		new Rect(486, 168+106, btnWidth, btnHeight),
		new Rect(622, 168+106, btnWidth, btnHeight),
		new Rect(758, 168+106, btnWidth, btnHeight),
		new Rect(486, 168+ 0 , btnWidth, btnHeight),
		new Rect(622, 168+ 0 , btnWidth, btnHeight),
		new Rect(758, 168+ 0 , btnWidth, btnHeight),
		new Rect(486, 168+318, btnWidth, btnHeight),
		new Rect(758, 168+318, btnWidth, btnHeight)
	};

	//========shared=========
	private static  LoanView _LoanView=null;
	public static LoanView delegates()
	{
		return _LoanView; 
	}
	
	public static void create(bool loan) {
		
		if (delegates()==null)
		{
			ViewPlay.delegates.gameObject.AddComponent<LoanView>(); 
		}
		delegates().expireView(loan);
	}
	
	public void expireView(bool loan)
	{
		isRepay = !loan;
		cash = ViewPlay.delegates.getCurrChar().money;
		deposit = ViewPlay.delegates.getCurrChar().bank;
		
		if (isRepay) {
			// Repay starts at the full debt; limit is the smaller of bank and credit, e.g. credit
			// 30000 and bank 12000 give limit 12000, so trade is clamped to 12000 on the first
			// draw.
			maxTrade = ViewPlay.delegates.getCurrChar().credit;
			trade = ViewPlay.delegates.getCurrChar().credit;

			if(ViewPlay.delegates.getCurrChar().bank < maxTrade){
				limit = ViewPlay.delegates.getCurrChar().bank;
			}else{
				limit = maxTrade;
			}
		}else{
			// Loan room left under 1.8 times defaultMoney; e.g. defaultMoney 10000 and credit 5000
			// give maxTrade 13000.
			int debt_limit = (int)(RootViewController.shareDelegate.gamedata.defaultMoney*1.8f);
			maxTrade = debt_limit - ViewPlay.delegates.getCurrChar().credit;
			trade = 0;
			limit = maxTrade;
		}

		// ENTER_LOAN_AMOUNT has no timed advance, so this prompt stays.
		setSpeakIdx((int)SPEAK_INDEX.ENTER_LOAN_AMOUNT);
		base.enabled = true;
	}

	void Awake()
	{
		image_folder = "bank";
		backgroundSrc = "00";
		defaultTransition = Transition.NONE;
		buttonHighLightColor = new Color(0.95f, 0.7f, 1f);
		_LoanView = this;
		
	}
	
	protected override void OnDestroy() {
		_LoanView=null;
	}

	protected override void OnDisable()
	{
		RootViewController.shareDelegate.admobWithSmall("tr");
		ViewPlay.delegates.happendEvent =  EVENT_ID._EVENT_NON_;
		ViewPlay.imgBG.goOnMove ();
	}
	
	public override void drawView()
	{
		drawImage(0, 0, "bank_w3");
		
		if (isRepay) {
			// Extra panel drawn only in repay mode.
			drawImage(60f, 310f, "bank_w4_1");
		}

		if (Button(960f, 0, loadImage("btn_ok_s"), TextAnchor.UpperRight)) {
			done();
		}


		Label(dialogFrame, message, Color.black, TextAnchor.UpperLeft);

		// Pad presses change trade here, before the slider and clamp below, so a typed value above
		// limit is pulled down in the same pass.
		drawATM();
		
		Label(tradeFrame, Game.numberCommaFormat(trade), atmNumberColor, TextAnchor.MiddleRight);
		trade = (int)Slider(sliderFrame, trade, 0, maxTrade, loadImage("s_bar1"),loadImage("s_bar2"),loadImage("s_bar3"));
		trade = Mathf.Clamp(trade, 0, limit);
		// Body is empty; the call has no effect.
		updateTrade();
		

		Label(cashFrame, Game.numberCommaFormat(cash), Color.black, TextAnchor.MiddleRight);
		Label(depositFrame, Game.numberCommaFormat(deposit), Color.black, TextAnchor.MiddleRight);


	}

	void done()
	{
		if (trade >0 ){
			playSound("pay");
		}else{
			playSound("Effect 00003");
		}


		if (isRepay) {
			// Repay takes the amount from both credit and bank; the deadline is cleared only once
			// the debt reaches exactly zero.
			ViewPlay.delegates.getCurrChar().credit -= trade;
			ViewPlay.delegates.getCurrChar().bank -= trade;
			if (ViewPlay.delegates.getCurrChar().credit == 0) {
				ViewPlay.delegates.getCurrChar().creditDeadline = 0;

			}
		}else{
			// Loan adds to credit and to bank through Game.plusInt; a deadline of 30 starts only
			// when none is running and something was borrowed, so an existing deadline is kept.
			ViewPlay.delegates.getCurrChar().credit += trade;
			ViewPlay.delegates.getCurrChar().bank = Game.plusInt(ViewPlay.delegates.getCurrChar().bank,trade);
			if (ViewPlay.delegates.getCurrChar().creditDeadline == 0 &&  trade > 0  ) {
				ViewPlay.delegates.getCurrChar().creditDeadline = 30;
			}
		}
		
		exitView();
	}
	
	void updateTrade()
	{
	}

	//========atm=========
	
	void drawATM()
	{
		drawImage(atmFrame, loadImage("atm_board","bank"));
		drawButton(1);
		drawButton(2);
		drawButton(3);
		drawButton(4);
		drawButton(5);
		drawButton(6);
		drawButton(7);
		drawButton(8);
		drawButton(9);
		// Key 0 is drawn after 1-9, followed by clear (10) and MAX (11).
		drawButton(0);
		drawButton(10);
		drawButton(11);
	}
	
	void drawButton(int number)
	{
		Rect frame = numberPadFrames[number];
		
		if (Button(frame, loadImage("atm_btn1","bank"), true)) {
			inputPad(number);
		}
		
		if (number == 10) {
			Label(frame, "C", atmNumberColor, 60f);
		}
		else if (number == 11) {
			Label(frame, "MAX", atmNumberColor, 50f);
		}
		else {
			Label(frame, string.Empty + number, atmNumberColor, 60f);
		}
	}
	
	void inputPad(int number)
	{
		playSound("usecard");

		if (number == 10) {
			trade = 0;
		}else if (number == 11) {
			trade = maxTrade;
		}else {
			// A digit appends to the amount, e.g. 12 then 5 gives 125; at 0 the digit replaces it,
			// so pressing 0 leaves 0.
			if (trade ==0){
				trade = number;
			}else{
				trade = trade*10 + number;
			}

			// Capped at maxTrade here; the stricter limit is applied later in drawView.
			if (trade > maxTrade){
				trade = maxTrade;
			}
		}
		
		updateTrade();
	}
	//========speak==========
	void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	
	void setSpeakIdx(int idx)
	{
		speakIndex = idx;
		message = SYSTEM_MSG.msgType(20,speakIndex);
		
		CancelInvoke();
		
		switch ((SPEAK_INDEX)idx) {
		case SPEAK_INDEX.WELCOME_BANK:
			Invoke("nextSpeak",2.4f);
			break;
			
		case SPEAK_INDEX.LOAN_COMPLETE:
			Invoke("nextSpeak", 2.4f);
			break;
		}
	}
}
