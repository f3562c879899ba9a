/*
 * Shows the bank counter with loan, repay and exit buttons. `expireView` decides which buttons are
 * enabled. Loan needs the character not bank-blocked and credit below 1.8 times the game's default
 * money, and repay needs credit above zero. Choosing loan or repay sets `enterBank`, zooms out and
 * opens `LoanView` in that mode, while exit clears the flag. `OnDisable` shows the small ad,
 * clears the event and resumes board movement only when `enterBank` is false, leaving that to
 * `LoanView` otherwise.
 */
using UnityEngine;

public class BankView : BasicView {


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
	
	private string message = "May I help you?";
	private Rect dialogFrame = new Rect(408, 206, 202, 108);
	private bool canLoan;
	private bool canRepay;
	private int speakIndex;
	/// <summary>
	/// True while leaving toward LoanView, so OnDisable skips resuming the board.
	/// </summary>
	private bool enterBank = false;

	//========shared=========
	private static  BankView _BankView=null;
	public static BankView delegates()
	{
		return _BankView; 
	}
	
	public static void create()
	{
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<BankView>(); 
		}
		delegates().expireView();
	}

	public void expireView()
	{
		// Cast truncates; e.g. defaultMoney 10000 gives debt_limit 18000, and credit of 18000 or
		// more disables the loan button.
		int debt_limit = (int)(RootViewController.shareDelegate.gamedata.defaultMoney*1.8f);
		bool unBankBlock = !ViewPlay.delegates.getCurrChar().isBankBlock();
		canLoan = unBankBlock && (ViewPlay.delegates.getCurrChar().credit < debt_limit);
		canRepay = ViewPlay.delegates.getCurrChar().credit > 0;

		// WELCOME_BANK advances on its own after 2.4 s to the CHOSE_SERVICE text.
		setSpeakIdx((int)SPEAK_INDEX.WELCOME_BANK);
		base.enabled = true;
	}
	
	
	
	void Awake()
	{
		image_folder = "bank";
		defaultTransition = Transition.ZOOM_IN;
		backgroundSrc = "00";
		canLoan = true;
		canRepay = false;
		_BankView = this;
		
	}
	
	protected override void OnDestroy() {
		_BankView=null;
	}
	
	
	protected override void OnDisable() {
		
		if(enterBank){
			
		}else{
			RootViewController.shareDelegate.admobWithSmall("tr");
			ViewPlay.delegates.happendEvent =  EVENT_ID._EVENT_NON_;
			ViewPlay.imgBG.goOnMove ();
		}
	}
	
	//==========open==========
	public void init(bool loan, bool repay)
	{
		// Sets button availability directly, without the credit checks of expireView and without
		// enabling the view.
		canLoan = loan;
		canRepay = repay;
		
		setSpeakIdx((int)SPEAK_INDEX.WELCOME_BANK);
	}
	
	public override void drawView()
	{
		Rect bgFrame = drawImage(92, 20, "bank_w2");
		
		GUI.BeginGroup(bgFrame);
		
		Label(dialogFrame, message, Color.black, 30f);
		
		if (Button((int)bgFrame.width, 0, loadImage("exit"), TextAnchor.UpperRight)) {
			// With the flag cleared, OnDisable shows the small ad, clears the event and resumes
			// movement.
			enterBank = false;
			playSound("Effect 00003");
			exitViewWithAnimation(Transition.FADE_OUT);
		}


		if (Button(126, 472, "bank_w2_btn1", canLoan)) {
			// Set before exiting so the disable path leaves resuming play to LoanView.
			enterBank = true;
			playSound("Effect 00003");

			this.exitViewWithAnimation(Transition.ZOOM_OUT);
			// true opens LoanView in loan mode; the repay button below passes false.
			LoanView.create(true);
		}
		
		if (Button(428, 472, "bank_w2_btn2", canRepay)) {
			enterBank = true;
			playSound("Effect 00003");

			this.exitViewWithAnimation(Transition.ZOOM_OUT);
			LoanView.create(false);
		}
		
		GUI.EndGroup();
	}

	//========speak==========
	void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	
	void setSpeakIdx(int idx)
	{
		speakIndex = idx;
		// Same message group 20 lookup and 2.4 s auto-advance for WELCOME_BANK and LOAN_COMPLETE;
		// CancelInvoke keeps a single pending chain.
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
