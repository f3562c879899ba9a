/*
 * Splits the current character's money between cash in hand and bank deposit with a slider, then
 * writes both amounts back when the player confirms. `create` adds the component to the `ViewPlay`
 * object once and then calls `expireView`. `expireView` reads the character's money, bank and
 * credit, sets the slider cap and decides whether closing this view leads on into `BankView`.
 * `drawView` runs on each GUI pass and keeps cash plus deposit equal to the starting total. `done`
 * stores the split and exits, and `OnDisable` then either opens `BankView` or clears the pending
 * event and resumes board movement.
 */
using UnityEngine;

public class ATMView : BasicView {
	/// <summary>
	/// Sum of cash and deposit, fixed in expireView; the slider only moves money between the two.
	/// </summary>
	private int total;
	private int cash;
	private int deposit;
	/// <summary>
	/// Highest cash the slider may reach; equals cash when the character is bank-blocked, so money
	/// can go into the bank but not come out.
	/// </summary>
	private int limit;
	
	private string message = "Please choose your lucky number";
	private Rect talkFrame = new Rect(72, 68, 300, 42);
	private Rect cashFrame = new Rect(286, 214, 234, 40);
	private Rect depositFrame = new Rect(286, 390, 234, 40);
	private Rect sliderFrame = new Rect(120, 276+12, 528, 72);
	private int speakIndex;
	/// <summary>
	/// When true, disabling this view opens BankView instead of resuming play.
	/// </summary>
	private bool enterBank = true;
	private bool closeWithdraw = false;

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
		BANK_WITHDRAW_DISABLE
	};
	
	
	//========shared=========
	private static  ATMView _ATMView=null;
	public static ATMView delegates()
	{
		return _ATMView; 
	}

	public static void create() 
	{
		if (delegates()==null)
		{
			ViewPlay.delegates.gameObject.AddComponent<ATMView>(); 
		}
		delegates().expireView();
	}
	
	public void expireView()
	{
		bool unBankBlock = !ViewPlay.delegates.getCurrChar().isBankBlock();
		bool borrowing = ViewPlay.delegates.getCurrChar().credit > 0;
		// Reduces to "not blocked or already borrowing", so a blocked character with no credit is
		// the only case that yields false.
		bool facility = ((unBankBlock && !borrowing) || borrowing);
		// BankView follows only at step 0 of the game data and when facility holds.
		enterBank = (RootViewController.shareDelegate.gamedata.step == 0) && facility;
		cash = ViewPlay.delegates.getCurrChar().money;
		deposit = ViewPlay.delegates.getCurrChar().bank;

		total = cash + deposit;

		// Example: blocked, cash 30000, deposit 20000 gives total 50000 and limit 30000, so cash
		// can only go down.
		limit = (ViewPlay.delegates.getCurrChar().isBankBlock()) ? cash : total;
		closeWithdraw = ViewPlay.delegates.getCurrChar().isBankBlock();

		// The BANK_WITHDRAW_DISABLE text is loaded here; drawView shows it over the slider only
		// when closeWithdraw is set.
		setSpeakIdx((int)SPEAK_INDEX.BANK_WITHDRAW_DISABLE);
		base.enabled = true;
	}
	
	
	void Awake()
	{
		defaultTransition = Transition.FADE_OUT;
		// These values are overwritten by expireView, which create calls right after the component
		// is added.
		total = 100000;
		cash = 50000;
		limit = 100000;
		deposit = 50000;
		image_folder = "bank";
		backgroundSrc = "00";
		_ATMView = this;

	}
	
	protected override void OnDestroy() {
		_ATMView=null;
	}
	
	protected override void OnDisable()
	{
		if (enterBank){
			RootViewController.shareDelegate.admobHide ();
			BankView.create();
		}else{

			ViewPlay.delegates.happendEvent =  EVENT_ID._EVENT_NON_;
			ViewPlay.imgBG.goOnMove ();

		}

	}

	public override void drawView()
	{

		Rect bgFrame = drawImage(480f, 320f, "bank_w1", TextAnchor.MiddleCenter);
		
		GUI.BeginGroup(bgFrame);
		
		if (Button(304, 472, loadImage("ok"))) {
			done();
		}
		
		
		// The slider spans the full total, but the clamp below caps cash at limit and deposit is
		// recomputed, so the two always add up to total; e.g. total 100000, limit 30000, slider at
		// 70000 gives cash 30000, deposit 70000.
		cash = (int)Slider(sliderFrame , cash, 0, total, loadImage("s_bar5"), loadImage("s_bar6"), loadImage("s_bar7"));
		cash = Mathf.Clamp(cash, 0, limit);
		deposit = total - cash;
		
		Label(cashFrame, Game.numberCommaFormat(cash), Color.black, TextAnchor.UpperRight);
		Label(depositFrame, Game.numberCommaFormat(deposit), Color.black, TextAnchor.UpperRight);

		if(closeWithdraw){
			Label(sliderFrame, message, Color.black, 26f, TextAnchor.MiddleCenter );
		}
		
		GUI.EndGroup();
	}
	
	void done()
	{
		playSound("Effect 00003");
		ViewPlay.delegates.getCurrChar().money = cash;
		ViewPlay.delegates.getCurrChar().bank = deposit;
		
		ViewPlay.delegates.updateCharNumberInfoImage();



		// Leaving toward BankView uses a zoom; otherwise the plain exit, after which OnDisable
		// resumes play.
		if (enterBank){
			exitViewWithAnimation(Transition.ZOOM_OUT);
		}else{
			exitView();
		}
		


	}
	
	//========speak==========
	void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	
	void setSpeakIdx(int idx)
	{
		speakIndex = idx;
		// Text comes from message group 20 at the enum index; CancelInvoke drops any pending
		// nextSpeak so only one timed chain runs, and WELCOME_BANK and LOAN_COMPLETE advance to
		// the next entry after 2.4 s.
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
