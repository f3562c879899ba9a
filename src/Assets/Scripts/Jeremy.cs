/*
 * Swaps the current character with the character whose id is held in the current character's
 * bufferEvent. Both images fade out 0.525 s apart. Then each character gets card(33, true) while
 * imgBG.selectPoint holds the other's position, and both fade back in 0.7 s apart. endJeremy
 * applies card(10, false) to the other character and restarts the current character's walk with
 * the step counters zeroed. Every step reads both characters afresh through ViewPlay.
 */
using UnityEngine;

public class Jeremy : BasicView{
		
	static Jeremy _Jeremy = null;
	
	public static Jeremy delegates(){
		return _Jeremy;
	}
	
	public static void create(){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<Jeremy>();
		}
		
		delegates().expireView( );
	}
	
	public void expireView() {
		this.enabled = true;
		animationNew1();
	}

	void Awake() {
		defaultTransition = Transition.FadeInOut;
		_Jeremy = this;
	}
	
	protected override void OnDestroy() {
		_Jeremy = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	public override void drawView() {
		//empty
	}
	
	void animationNew1() {
		Char _char = ViewPlay.delegates.getCurrChar();
		ViewPlay.imgBG.moveImageView( _char.imgChar, _char.currPos );
		ViewPlay.imgBG.moveScreenToPoint(_char.currPos);
		// The coroutine runs on ViewPlay.delegates rather than this component, so the fade is
		// unaffected when this component is destroyed.
		ViewPlay.delegates.StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.35f, 0.0f, 1, WrapMode.Once ) );
		// 0.35 × 1.5 = 0.525 s, half as long again as the fade itself.
		Invoke("animationNew2", 0.35f*1.5f);
	}
	
	void animationNew2() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		
		ViewPlay.imgBG.moveImageView( _char.imgChar, _char.currPos );
		ViewPlay.imgBG.moveScreenToPoint( _char.currPos );
		ViewPlay.delegates.StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.35f, 0.0f, 1, WrapMode.Once ) );
		Invoke("animationNew3", 0.35f*1.5f);
	}
	
	void animationNew3() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char yourChar = ViewPlay.delegates.getCurrChar();
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		
		// The target's position is copied before either card call. The current character is
		// therefore sent to where the target stood before the swap began.
		CGPoint p = new CGPoint();
		p.x = _char.currPos.x;
		p.y = _char.currPos.y;
		
		// selectPoint is set to the current character's position, and card(33, true) uses it as
		// the target's destination.
		ViewPlay.imgBG.selectPoint.x = yourChar.currPos.x;
		ViewPlay.imgBG.selectPoint.y = yourChar.currPos.y;
		_char.card( 33, true );
		
		ViewPlay.imgBG.selectPoint.x = p.x;
		ViewPlay.imgBG.selectPoint.y = p.y;
		yourChar.card( 33, true );
		
		// After both card calls, the images are moved to whatever currPos each character now
		// holds.
		ViewPlay.imgBG.moveImageView( _char.imgChar, _char.currPos );
		ViewPlay.imgBG.moveImageView( yourChar.imgChar, yourChar.currPos );
		
		Invoke("animationNew4", 0.35f);
	}
	
	void animationNew4() {
		Char _char = ViewPlay.delegates.getCurrChar();
		
		ViewPlay.imgBG.moveScreenToPoint(_char.currPos);
		ViewPlay.delegates.StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.35f, 1.0f, 1, WrapMode.Once ) );
		Invoke("animationNew5", 0.7f);
	}
	
	void animationNew5() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		
		ViewPlay.imgBG.moveScreenToPoint(_char.currPos);
		ViewPlay.delegates.StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.35f, 1.0f, 1, WrapMode.Once ) );
		Invoke("animationEnd", 0.7f);
	}
	
	void animationEnd() {
		Char _char = ViewPlay.delegates.getCurrChar();
		ViewPlay.imgBG.moveScreenToPoint(_char.currPos);
		endJeremy();
	}
	
	void endJeremy() {
		exitView();
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		_char.card( 10, false );
		RootViewController.shareDelegate.admobWithSmall( "tr" );
		RootViewController.shareDelegate.gamedata.steps = 0;
		RootViewController.shareDelegate.gamedata.step = 0;
		ViewPlay.imgBG.startWalking();
	}
}
