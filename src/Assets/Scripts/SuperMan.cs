/*
 * Moves the character named by the current character's bufferEvent to imgBG.selectPoint through a
 * timed Invoke chain. It shows and centres that character, fades it out, moves its image and the
 * view to selectPoint and applies card(28, true), then fades it back in. Each step reads
 * bufferEvent again rather than keeping the id.
 */
using UnityEngine;

public class SuperMan : BasicView{
		
	static SuperMan _SuperMan = null;
	
	public static SuperMan delegates(){
		return _SuperMan;
	}
	
	public static void create(){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<SuperMan>();
		}
		
		delegates().expireView( );
	}
	
	public void expireView() {
		animationNew1();
		
		defaultTransition = Transition.FadeInOut;
		this.enabled = true;
	}

	void Awake() {
		_SuperMan = this;
	}
	
	protected override void OnDestroy() {
		_SuperMan = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	public override void drawView() {
		//empty
	}
	
	void animationNew1() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		// The image is made active before the chain starts, so the fade and the move act on a
		// visible object.
		_char.imgChar.active = true;
		
		ViewPlay.imgBG.moveImageView( _char.imgChar, _char.currPos );
		ViewPlay.imgBG.moveScreenToPoint( _char.currPos );
		Invoke("animationNew2", 0.35f);
	}
	
	void animationNew2() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		// The fade takes 0.35 s, but the next step waits 0.7 s, so the image stays hidden for a
		// while before it moves.
		ViewPlay.delegates.StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.35f, 0.0f, 1, WrapMode.Once ) );
		
		Invoke("animationNew3", 0.7f);
	}
	
	void animationNew3() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		
		ViewPlay.imgBG.moveImageView( _char.imgChar, ViewPlay.imgBG.selectPoint );
		ViewPlay.imgBG.moveScreenToPoint( ViewPlay.imgBG.selectPoint );
		_char.card( 28, true );
		
		Invoke("animationNew4", 0.7f);
	}
	
	void animationNew4() {
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		Char _char = ViewPlay.delegates.getIdChar( nowId );
		ViewPlay.delegates.StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.35f, 1.0f, 1, WrapMode.Once ) );
		
		Invoke("endSuperMan", 0.35f);
	}
	
	void endSuperMan() {
		exitView();
		int nowId = ViewPlay.delegates.getCurrChar().bufferEvent;
		// When bufferEvent names the current character itself, the step counters are zeroed and
		// walking restarts. Otherwise the round is started again.
		if( nowId == ViewPlay.delegates.getCurrChar()._id ){
			RootViewController.shareDelegate.gamedata.steps = 0;
			RootViewController.shareDelegate.gamedata.step = 0;
			ViewPlay.imgBG.startWalking();
		}else{
			ViewPlay.delegates.startThisRound();	
		}
	}
}
