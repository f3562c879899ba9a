/*
 * Runs a card animation for one character as a chain of Invoke calls: animation1, animation2,
 * animation3, optionally animation3_2, then animation4 and endFlySword. The character is centred
 * and faded out, then moved to imgBG.selectPoint, where card(cardId, true) is applied, and faded
 * back in. Only the pairing of cardId 34 with charId 14 raises char_color's alpha. In that case
 * drawView paints atlas frames through the GUI, and Update swaps between the two frames every
 * 0.175 s while animating is set. The end step either restarts walking, with the step counters
 * zeroed, or calls startThisRound.
 */
using UnityEngine;

public class FlySword : BasicView{
	
	int cardId;
	int charId;
	int ani;
	bool animating;
	float deltaTime;
	float deltaTimeSet = 0.175f;
	
	ColorAni char_color;
	
	exAtlas atlas;
	
	static FlySword _FlySword = null;
	
	public static FlySword delegates(){
		return _FlySword;
	}
	
	public static void create( int charid, int cardid ){
		if( delegates() == null ){
			ViewPlay.delegates.gameObject.AddComponent<FlySword>();
		}
		
		delegates().expireView( charid, cardid );
	}

	public void expireView( int charid, int cardid ) {
		cardId = cardid;
        charId = charid;
		// Alpha starts at 0, so drawView draws nothing unless animation2 fades it up.
		char_color = new ColorAni( new Color( 1, 1, 1, 0) );
		animating = false;
		deltaTime = 0;
		
		atlas = loadAtlas("card_ani_Atlas");
		
		animation1();
		
		defaultTransition = Transition.FadeInOut;
		this.enabled = true;
	}

	void Awake() {
		_FlySword = this;
		image_folder = "card_ani";
	}
	
	protected override void OnDestroy() {
		_FlySword = null;
	}
	
	protected override void OnDisable() {
		//empty
	}
	
	void Update() {
		base.Update();
		
		deltaTime += Time.deltaTime;
		// deltaTime resets to 0 instead of subtracting the threshold, so leftover time is dropped.
		// At about 0.0167 s per frame, the swap comes on the 11th frame, about 0.183 s.
		if( deltaTime > deltaTimeSet ){
			deltaTime = 0;
			if( animating ){
				ani ++;
				// ani alternates 0 and 1, which selects "card_sword_1@2x" and then
				// "card_sword_2@2x".
				ani %= 2;
			}
		}
	}
	
	public override void drawView() {
		if( char_color.color.a > 0.0f ){
			exAtlas.Element element = atlas.elements[atlas.GetIndexByName("card_sword_"+(ani+1)+"@2x")];
			Vector2 pixelSize = new Vector2(element.trimRect.width, element.trimRect.height);
			// GUI.color is saved and restored, so the tint applies only to this image.
			Color base_color = GUI.color;
			GUI.color = char_color.color;
			
			drawRectImage( 480.0f, 320.0f, atlas.texture, element.coords, pixelSize, 0.0f, 1.0f, TextAnchor.MiddleCenter);
			GUI.color = base_color;
		}
	}
	
	void animation1() {
		Char _char = ViewPlay.delegates.getIdChar(charId);
		_char.imgChar.gameObject.active = true;
		ViewPlay.imgBG.moveImageView( _char.imgChar, _char.currPos );
		ViewPlay.imgBG.moveScreenToPoint( _char.currPos );
		
		Invoke( "animation2", 0.50f );
	}
	
	void animation2() {
		Char _char = ViewPlay.delegates.getIdChar(charId);
		
		if( cardId == 34 && charId == 14 ){
			StartCoroutine( char_color.fade( 0.50f, 1.0f, 1, WrapMode.Once ) );
		}
		
		StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.50f, 0.0f, 1, WrapMode.Once ) );
		Invoke( "animation3", 0.50f );
	}
	
	void animation3() {
		Char _char = ViewPlay.delegates.getIdChar(charId);
		
		ViewPlay.imgBG.moveScreenToPoint( ViewPlay.imgBG.selectPoint );
		ViewPlay.imgBG.moveImageView( _char.imgChar, ViewPlay.imgBG.selectPoint );
		
		_char.card( cardId, true );
		
		// A nonzero alpha here means animation2 started the fade. Alpha is forced to 1, so the
		// frames show fully for the 1.75 s before animation3_2 fades them out.
		if( char_color.color.a > 0.0f ){
			char_color.color.a = 1.0f;
			animating = true;
			Invoke( "animation3_2", 1.75f );
		}else{
			Invoke( "animation4", 0.42f );
		}
	}
	
	void animation3_2() {
		animating = false;
		StartCoroutine( char_color.fade( 0.50f, 0.0f, 1, WrapMode.Once  ) );
		Invoke( "animation4", 0.30f );
	}
	
	void animation4() {
		Char _char = ViewPlay.delegates.getIdChar(charId);
		StartCoroutine( ViewPlay.delegates.fade( _char.imgChar, 0.50f, 1.0f, 1, WrapMode.Once ) );
		Invoke( "endFlySword", 0.50f );
	}
	
	void endFlySword() {
		exitView();
		// When the card belongs to the current character, the turn goes on with a fresh walk
		// started through imgBG. Otherwise the round is started again.
		if( charId == ViewPlay.delegates.getCurrChar()._id )
		{
			RootViewController.shareDelegate.admobWithSmall( "tr" );
			RootViewController.shareDelegate.gamedata.steps = 0;
			RootViewController.shareDelegate.gamedata.step = 0;
			ViewPlay.imgBG.Invoke("startWalking", 0.0f);
		}else{
			ViewPlay.delegates.startThisRound();
		}
	}
}
