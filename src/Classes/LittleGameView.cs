/*
 * Menu of five mini-game buttons, three in a row and two below; each plays a click sound and asks
 * the root controller to start its game, and the exit button and back key return to the main menu.
 */
using UnityEngine;

public class LittleGameView : BasicView {
	
	private static LittleGameView _LittleGameView = null;
	
	public static LittleGameView delegates(){
		return _LittleGameView;
	}
	
	public static void create(){
		// Adds the component only once; Awake stores the instance that delegates() returns, and
		// later calls just re-enable it.
		if(LittleGameView.delegates() == null){
			(ViewPlay.delegates.gameObject).AddComponent<LittleGameView>();
		}
		LittleGameView.delegates().expireView();
	}
	
	void expireView() {
		enabled = true;
	}
	
	
	protected override void OnDestroy() {
		_LittleGameView = null;
	}
	
	void Awake() {
		image_folder = "menu";
		backgroundSrc = "menu_bg2";
		_LittleGameView = this;
	}
	
	public override void drawView() {
		//可以點選 [AngelCoinGame AngelCoin, ShootGodGame ShootGod, GuessRabbitGame GuessRabbit]

		Texture2D background = this.loadImage ("menu_gamebtn1");
		// Spacing is 85% of the first button's width and 90% of its height: first-row side buttons
		// sit one width from center, anchored at their inner edges, and the second row is one
		// height lower on those same x positions.
		int bgWidth = (int)(background.width * 0.85f);
		int bgHeight = (int)(background.height * 0.9f);
		int loc_x = this.screenWidth / 2;
		int loc_y = this.screenHeight / 2 - 20;
		if(Button ((float)loc_x - bgWidth, (float)loc_y, "menu_gamebtn1", TextAnchor.MiddleRight, 0.9f, 0f, Color.white, true)) {
			this.playSound ("Effect 00002");
			RootViewController.shareDelegate.playGame (GAME_ID.GAME_ANGELCOIN);
		}
		if(Button ((float)loc_x, (float)loc_y, "menu_gamebtn2", TextAnchor.MiddleCenter, 0.9f, 0f, Color.white, true)) {
			this.playSound ("Effect 00002");
			RootViewController.shareDelegate.playGame (GAME_ID.GAME_SHOOTGOD);
		}
		if(Button ((float)loc_x + bgWidth, (float)loc_y, "menu_gamebtn3", TextAnchor.MiddleLeft, 0.9f, 0f, Color.white, true)) {
			this.playSound ("Effect 00002");
			RootViewController.shareDelegate.playGame (GAME_ID.GAME_GUESSRABBIT);
		}

		if(Button ((float)loc_x - bgWidth, (float)loc_y + bgHeight, "menu_gamebtn4", TextAnchor.MiddleCenter, 0.9f, 0f, Color.white, true)) {
			this.playSound ("Effect 00002");
			RootViewController.shareDelegate.playGame (GAME_ID.GAME_MATCH_CARD);
		}
		if(Button ((float)loc_x + bgWidth, (float)loc_y + bgHeight, "menu_gamebtn5", TextAnchor.MiddleCenter, 0.9f, 0f, Color.white, true)) {
			this.playSound ("Effect 00002");
			RootViewController.shareDelegate.playGame (GAME_ID.GAME_ROULETTE);
			// Only the roulette button also makes the ad call.
			RootViewController.shareDelegate.admobWithSmart("tc");
		}
		if(Button(screenWidth, 0, "exit", TextAnchor.UpperRight)) {
			this.OnPressKeyBack ();
		}
	}
	
	public override void OnPressKeyBack() {
		this.playSound ("Effect 00002");
		RootViewController.shareDelegate.setState (STATE_ID.MENU);
	}
}
