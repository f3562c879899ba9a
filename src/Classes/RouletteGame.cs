/*
 * Roulette of twelve slots: after the hint, pressing Go starts the arrow with a random speed that
 * decays each frame, and when it stops the slot under the arrow sets npc_id, which PLAYER_PLAY
 * returns. Before Go, device tilt sets a target angle. Practice rounds replay from the Go screen.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

//轉輪
public class RouletteGame : LittleGameBase {
	private float rotate_angle = 0;
	private float rotate_speed = 0;
	private float target_angle = 0;
	public int npc_id;
	private Vector2 playAgainPos = new Vector2 (32, 94);
	private Vector2 exitPos = new Vector2(232, 94);
	private Color color_alpha = Color.white;
	
	/// <summary>
	/// One id per 30° slot in drawing order; 802 draws as a bomb, the others as atlas icons.
	/// </summary>
	private static int[] obj_ids = new int[] {810, 814, 811, 815, 812, 816, 813, 817,
		818, 819, 820, 802};
	private Vector2 img_center = new Vector2();
	
	void Awake() {
		LittleGameBase.staticView = this;
		gameId = 5;
		backgroundSrc = "black";
		image_folder = "littlegame";
		initGame();
	}
	
	public static string AI_PLAY(){
		return "" + obj_ids[Constants.rand.Next() % 12];
	}
	public static string PLAYER_PLAY(){		
		return "" + ((RouletteGame)LittleGameBase.staticView).npc_id;
	}	
	
	protected override void initGame() {
		gameId = 5;
		timeLimit = 15; //勇士紀錄時間為15秒
		timeStamp = 10;
	}

	//畫面繪圖
	public override void drawGame () {
		drawImage(0, 0, loadImage("menu_bg", "menu"));
		drawImage(10, 400, loadImage ("lg2_player_" + (playerId + 1), folder(GameData.suit_name (playerId)) + image_folder));
		drawImage (0, 560, "lg4_name_bar");
		drawFrameImage(12, 582, "lg2_player_name", playerId, 3, Mathf.CeilToInt(13.666667f));
		Rect rect = drawImage (504, 328, "lg5_turn", TextAnchor.MiddleCenter);
		int radius = 198;
		int center_x = 245;
		int center_y = 248;
		for (int i = 0; i < 12; i++) {
			// When (int)(rotate_angle/30)%12 equals i that slot is opaque and the others are at
			// half alpha; after the spin it blinks between 1 and 0.7 every 10 fc ticks and sets
			// npc_id.
			if((int)(rotate_angle / 30) % 12 == i) {
				if(state == GAME_STATE.STATE_TIMEUP){
					target_angle = i * 360 / 12 + 15;
					if((fc % 20) < 10)
						color_alpha.a = 1f;
					else
						color_alpha.a = 0.7f;
					npc_id = obj_ids[i];
				}else{
					color_alpha.a = 1;
				}
			}else{
				color_alpha.a = 0.5f;
			}

	        // Centers sit 15° into each slot; minus 90 measures from straight up, and with y
	        // growing downward the slots run clockwise; slot 0 is offset (51.2, -191.3).
	        img_center.x = rect.x + center_x + radius * Mathf.Cos ((i * 360 / 12 + 15 - 90)  / 57.29578f);
	        img_center.y = rect.y + center_y + radius * Mathf.Sin ((i * 360 / 12 + 15 - 90)  / 57.29578f);
			if(obj_ids[i] == 802){
	        	drawTintImage(img_center.x, img_center.y, "lg5_bomb", TextAnchor.MiddleCenter, color_alpha);
			}else{
				exAtlas ea = loadAtlas("map_npc_Atlas");
				exAtlas.Element font = ea.elements[ea.GetIndexByName("npc_" + obj_ids[i] + "_s@2x")];
				Vector2 mc = new Vector2 ((float)font.trimRect.width, (float)font.trimRect.height);
				drawRectImage (img_center.x, img_center.y, ea.texture, font.coords, mc, 
		          		0f, 1f, TextAnchor.MiddleCenter, color_alpha);
			}
		}
		img_center.x = 472;
		img_center.y = 156;
		drawImage (img_center, loadImage ("lg5_arrow"), rotate_angle, Vector2.one, new Vector2 (32, 170));
		//----------------------
		if (state == GAME_STATE.CHOOSE_LEVEL) {
			// Go grows to 1.1 while fc%30 is 3 or less.
			if (Button (504, 328, "lg5_go", TextAnchor.MiddleCenter, 
				(fc % 30 > 3)?(1):(1.1f), 0, GUI.color, true)) {
				initStart ();
				startAlpha.a = 0f;
				// Degrees per frame: rand%500 of 250 gives 75.
				rotate_speed = ((BasicView.rand () % 500) + 500) / 10f;
			}
		} else {
			drawImage (504, 328, "lg5_go", TextAnchor.MiddleCenter);
		}
		//----------------------
		switch (state) {
		case GAME_STATE.STATE_HINT:
			Rect clickRect2 = drawImage (480, 320, "lg5_how", TextAnchor.MiddleCenter);
			if (GUI.Button (clickRect2, "")) {
				this.playSound ("Effect 00001");
				state = GAME_STATE.CHOOSE_LEVEL;
			}
			break;
		case GAME_STATE.STATE_TIMEUP:
			if (Time.time - tp < LEAVING_DELAY) {
				
			} else if (isPractice) {
				Rect rect2 = drawImage (480, 320, "lg1_ask_board", TextAnchor.MiddleCenter);
				GUI.BeginGroup (rect2);
				
				if (Button (exitPos, "lg1_ask_exit")) {
					this.playSound ("Effect 00001");
					isPlaying = false;
					exitView ();
				}
				
				if (Button (playAgainPos, "lg1_ask_playagain")) {
					this.playSound ("Effect 00001");
					restartGame ();
				}
				GUI.EndGroup ();
			} else if (isPlaying) {
				isPlaying = false;
				exitView ();
			}
			break;
		default:
			break;
		}
	}

	//每個frame更新
	void Update () {
		base.Update ();
		fc++;
		if(fc > 60)
			fc = 0;
			
		if (state == GAME_STATE.STATE_PLAY) {
			rotate_angle += rotate_speed;
			if(rotate_angle > 360){
				rotate_angle -= 360;
			}else if(rotate_angle < -360){
				rotate_angle += 360;
			}
			// Decaying 2% a frame, a spin at 75 falls under 0.1 after 328 frames, and gameOver
			// ends the round.
			if(rotate_speed < 0.1f){
				rotate_speed = 0;
				gameOver();
			}else{
				rotate_speed = rotate_speed * 0.98f;
			}
		} else if (state == GAME_STATE.STATE_TIMEUP) {

		}
		accelerometerUpdate ();
	}	
	
	private void gameOver () {
		// fc at 0 restarts the blink at full alpha.
		fc = 0;
		state = GAME_STATE.STATE_TIMEUP;
		timeStamp = 5;
		tp = Time.time;
	}
	
	private void restartGame () {
		// Keeps the stopped angle, so the next spin starts there.
		state = GAME_STATE.CHOOSE_LEVEL;
	}
	
	private void accelerometerUpdate () {
		if (state == GAME_STATE.CHOOSE_LEVEL) {
			Vector3 acc = Input.acceleration;
			int add_lag = (acc.x > 0)?(180):(0);
			// An x of 0 is handled apart to avoid dividing by zero; otherwise atan(y/x) in
			// degrees, plus 180 when x is positive, minus 90.
			if(acc.x == 0){
				target_angle = -180 + add_lag- 90;
			}else{
				target_angle = -57.29578f * Mathf.Atan(acc.y / acc.x) + add_lag - 90;
			}
			aimToTarget();
		}
	}
	
	private void aimToTarget(){
		// Wraps the difference into [-180, 180] for the shorter turn and takes a tenth: target 350
		// from 10 gives 340, then -20, speed -2.
		rotate_speed = target_angle - rotate_angle;
		if(rotate_speed > 180){
				rotate_speed -= 360;
		}else if(rotate_speed < -180){
				rotate_speed += 360;
		}
		rotate_speed *= 0.1f;
	}
}
