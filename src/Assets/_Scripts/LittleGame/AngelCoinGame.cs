/*
 * Runs a timed catching game: an angel (a devil in the rarer mode) sweeps across the top between
 * randomly shifting bounds, dropping coins and bombs, and the player steers a catcher by touch or
 * tilt. Awake places the sprites and calls initGame, which resets counters and writes the mode's
 * odds and coin values into static fields. Update moves everything, spawns drops on a random
 * timer, resolves catches and calls gameOver on timeout or a bomb hit. drawGame renders that state
 * and runs the hint, time-up and replay screens.
 */
using System;
using System.Collections;
using UnityEngine;

public class AngelCoinGame : LittleGameBase
{
	private const int TIME_LIMIT = 30;
	private const int EXCHANGE_RATE = 1;
	private const float MODE_PROB = 0.1f;
	/// <summary>
	/// These static settings are written by decideMode and read by the spawners, drawGame and
	/// Update, so every instance shares them.
	/// </summary>
	private static int GAME_MODE;
	private static float BOMB_PROB;
	private static float BIG_COIN_CHANCE;
	private static int BIG_COIN_VALUE;
	private static int SMALL_COIN_VALUE;
    string[] preload_images = new string[]
    {
        "lg1_money", "lg1_money-s", "lg1_bomb_big", "lg1_bomb_1", "lg1_bomb_2", "lg1_bomb_3"
    };
    /// <summary>
    /// Loads the coin and bomb images by name; Awake schedules this through Invoke with a 1.5 s
    /// delay.
    /// </summary>
    void preloadImage()
    {
            foreach (string s in preload_images)
            {
                loadImage(s);
            }
    }
	private int coins;
	private int leftBound;
	private int rightBound;
	private float angelSpeed;
	private Vector2 timePos = new Vector2(90f, 32f);
	private Vector2 playAgainPos = new Vector2(32f, 94f);
	private Vector2 exitPos = new Vector2(232f, 94f);
	private ArrayList fallingItems = new ArrayList();
	private MovingView angelSprite = new MovingView();
	private MovingView playerSprite = new MovingView();
	/// <summary>
	/// Update collects caught, fallen and finished items here, so fallingItems is not changed while
	/// its indexed loop runs with a cached count.
	/// </summary>
	private ArrayList waitToRemove = new ArrayList();
	private float yscale = 60f;
	private void Awake()
	{
		LittleGameBase.staticView = this;
		base.gameId = 1;
		base.timeLimit = 30;
		this.leftBound = 100;
		this.rightBound = 860;
		this.coins = 0;
		base.backgroundSrc = "black";
		base.image_folder = "littlegame";
		this.angelSprite.center = new Vector2(60f, 128f);
		this.angelSpeed = 200f;
		this.angelSprite.vx = this.angelSpeed;
		this.playerSprite.center.x = 480f;
		this.playerSprite.center.y = 512f;
		this.playerSprite.target_center.x = this.playerSprite.center.x;
		this.playerSprite.target_center.y = this.playerSprite.center.y;
		initGame();
        Invoke("preloadImage", 1.5f);
	}
	public static string AI_PLAY()
	{
		// Simulated result of 5 × (1..12) + (0..9), so 5 to 69; for example, draws of 3 and 7 give
		// 5 × 4 + 7 = 27.
		return string.Empty + (5 * (Constants.rand.Next() % 12 + 1) + 1 * (Constants.rand.Next() % 10));
	}
	protected override void initGame()
	{
		base.isPlaying = true;
		base.score = 0;
		this.coins = 0;
		this.timeStamp = base.timeLimit;
		this.playerSprite.isBomb = false;
		this.fallingItems.Clear();
		// The mode is rolled again on every start, including a replay from the practice menu.
		this.decideMode();
	}
	private void decideMode()
	{
		// One round in ten becomes mode 2: 90% of drops are bombs, but coins are worth 50 or 25
		// instead of 5 or 1.
		if (UnityEngine.Random.value < 0.1f)
		{
			AngelCoinGame.GAME_MODE = 2;
			AngelCoinGame.BOMB_PROB = 0.9f;
			AngelCoinGame.BIG_COIN_CHANCE = 0.25f;
			AngelCoinGame.BIG_COIN_VALUE = 50;
			AngelCoinGame.SMALL_COIN_VALUE = 25;
		}
		else
		{
			AngelCoinGame.GAME_MODE = 1;
			AngelCoinGame.BOMB_PROB = 0.1f;
			AngelCoinGame.BIG_COIN_CHANCE = 0.25f;
			AngelCoinGame.BIG_COIN_VALUE = 5;
			AngelCoinGame.SMALL_COIN_VALUE = 1;
		}
	}
	private void addCoin()
	{
		MovingView movingView = new MovingView();
		if (UnityEngine.Random.value < AngelCoinGame.BIG_COIN_CHANCE)
		{
			movingView.image = "lg1_money";
			// The w field carries the coin's value, which Update adds to coins on a catch; bombs
			// set it to 0.
			movingView.w = (float)AngelCoinGame.BIG_COIN_VALUE;
			// Range(5, 9) excludes 9, so with yscale 60 big coins get vy 300–480, small coins
			// 120–300 and bombs 180–360.
			movingView.vy = (float)UnityEngine.Random.Range(5, 9) * this.yscale;
		}
		else
		{
			movingView.image = "lg1_money-s";
			movingView.w = (float)AngelCoinGame.SMALL_COIN_VALUE;
			movingView.vy = (float)UnityEngine.Random.Range(2, 6) * this.yscale;
		}
		movingView.center.x = this.angelSprite.center.x;
		movingView.center.y = this.angelSprite.center.y;
		this.fallingItems.Add(movingView);
	}
	private void addBomb()
	{
		playSound("Effect 00027");
		MovingView movingView = new MovingView();
		movingView.image = "lg1_bomb_big";
		movingView.isBomb = true;
		movingView.w = 0f;
		movingView.vy = (float)UnityEngine.Random.Range(3, 7) * this.yscale;
		movingView.center.x = this.angelSprite.center.x;
		movingView.center.y = this.angelSprite.center.y;
		this.fallingItems.Add(movingView);
	}
	public override void drawGame()
	{
		base.drawImage(0f, 0f, "lg1_back");
		if (AngelCoinGame.GAME_MODE == 1)
		{
			base.drawImage(this.angelSprite.center, "lg1_angel_" + this.angelSprite.frame, TextAnchor.MiddleCenter);
		}
		else
		{
			base.drawImage(this.angelSprite.center, "lg1_devil_" + this.angelSprite.frame, TextAnchor.MiddleCenter);
		}
		if (this.playerSprite.isBomb)
		{
			// A negative scale means the player faces the other way, so the sprite is drawn
			// mirrored from a corner 85 left of and 102 above its centre.
			if (this.playerSprite.scale < 0f)
			{
				this.drawMirrorImage(this.playerSprite.center.x - 85f, this.playerSprite.center.y - 102f, this.loadImage("lg1_player_" + (this.playerId + 1) + "_3", BasicView.folder(GameData.suit_name(this.playerId)) + base.image_folder));
			}
			else
			{
				base.drawImage(this.playerSprite.center, this.loadImage("lg1_player_" + (this.playerId + 1) + "_3", BasicView.folder(GameData.suit_name(this.playerId)) + base.image_folder), TextAnchor.MiddleCenter);
			}
		}
		else if (this.playerSprite.scale < 0f)
		{
			this.drawMirrorImage(this.playerSprite.center.x - 85f, this.playerSprite.center.y - 102f, this.loadImage("lg1_player_" + (this.playerId + 1) + "_" + this.playerSprite.frame, BasicView.folder(GameData.suit_name(this.playerId)) + base.image_folder));
		}
		else
		{
			base.drawImage(this.playerSprite.center, this.loadImage("lg1_player_" + (this.playerId + 1) + "_" + this.playerSprite.frame, BasicView.folder(GameData.suit_name(this.playerId)) + base.image_folder), TextAnchor.MiddleCenter);
		}
		int count = this.fallingItems.Count;
		for (int i = 0; i < count; i++)
		{
			MovingView movingView = (MovingView)this.fallingItems[i];
			if (movingView.isBomb)
			{
				// Unhit bombs pulse between 0.9 and 1.1 times their size with tp. After a hit,
				// Update advances frame through the explosion images.
				movingView.scale = 1f + Mathf.Sin(movingView.tp * 0.1f) * 0.1f;
				if (movingView.isHit)
				{
					base.drawImage(movingView.center.x, movingView.center.y, "lg1_bomb_" + movingView.frame, TextAnchor.MiddleCenter);
				}
				else
				{
					base.drawImage(movingView.center.x, movingView.center.y, movingView.image, 0f, movingView.scale, TextAnchor.MiddleCenter);
				}
			}
			else
			{
				base.drawImage(movingView.center, movingView.image, TextAnchor.MiddleCenter);
			}
		}
		base.drawImage(0f, 0f, "lg1_up_board");
		base.drawImage(20f, 10f, "lg_second_board");
		// The digits switch to the second number image once 10 seconds or fewer remain.
		this.drawNumber(this.timePos, string.Empty + this.timeStamp, this.loadImage((this.timeStamp > 10) ? "second_boad_number" : "second_boad_number2"), -15);
		base.drawImage(750f, 10f, "lg_score_board");
		if (base.redLightTime > 0f)
		{
			base.redLightTint.a = base.redLightTime;
			base.drawTintImage(760f, 18f, "lg_score_redlight", base.redLightTint);
			base.redLightTime -= 0.05f;
		}
		// Pads coins to at least three digits, so 7 shows as 007.
		this.drawNumber(780f, 34f, string.Format("{0:000}", this.coins), "lg_score_number");
		switch (base.state)
		{
		case GAME_STATE.STATE_HINT:
		{
			Rect rect = base.drawImage(480f, 320f, "lg1_how", TextAnchor.MiddleCenter);
			if (GUI.Button(rect, string.Empty))
			{
				base.playSound("Effect 00001");
				base.initReady();
			}
			break;
		}
		case GAME_STATE.STATE_TIMEUP:
			// For 3 s after gameOver sets tp, this shows the game-over banner if a bomb ended the
			// round, otherwise the times-up banner.
			if (Time.time - base.tp < 3f)
			{
				base.drawImage(480f, 320f, this.playerSprite.isBomb ? "lg_gameover" : "lg_times_up", TextAnchor.MiddleCenter);
			}
			else
			{
				if (base.isPractice)
				{
					Rect rect2 = base.drawImage(480f, 320f, "lg1_ask_board", TextAnchor.MiddleCenter);
					GUI.BeginGroup(rect2);
					if (base.Button(this.exitPos, "lg1_ask_exit"))
					{
						base.playSound("Effect 00001");
						base.exitView();
					}
					if (base.Button(this.playAgainPos, "lg1_ask_playagain"))
					{
						base.playSound("Effect 00001");
						this.initGame();
						base.initReady();
					}
					GUI.EndGroup();
					break;
				}
				// Outside practice the view exits by itself. Clearing isPlaying first stops the
				// exit from running again on later draw calls.
				if (base.isPlaying && Time.time - base.tp < 6f)
				{
					base.isPlaying = false;
					base.exitView();
				}
			}
			break;
		}
	}
	private void Update()
	{
		base.Update();
		base.fc++;
		if (base.state == GAME_STATE.STATE_PLAY)
		{
			// Whole seconds left of a fixed 30, truncated; 12.4 s elapsed gives 17.
			int num = (int)(30f - (base.time(0) - base.beginTime));
			if (this.timeStamp != num)
			{
				this.timeStamp = num;
				// Returning skips movement, spawning and collisions for the frame in which the
				// clock reaches zero.
				if (num <= 0)
				{
					this.gameOver();
					return;
				}
			}
		}
		this.angelSprite.applyVelocity();
		// At the right bound the angel turns and draws a new left bound of 100 + rand() % 120. At
		// the left bound the new right bound is 740 + rand() % 120, so the sweeps differ in width.
		if (this.angelSprite.center.x >= (float)this.rightBound)
		{
			this.angelSprite.vx = -this.angelSpeed;
			this.leftBound = BasicView.rand() % 120 + 100;
		}
		if (this.angelSprite.center.x <= (float)this.leftBound)
		{
			this.angelSprite.vx = this.angelSpeed;
			this.rightBound = BasicView.rand() % 120 - 120 + 960 - 100;
		}
		if (!this.playerSprite.isBomb)
		{
			if (base.state >= GAME_STATE.STATE_READY)
			{
				if (base.isDown)
				{
					// With touch, the gap to the finger becomes the velocity, so the catcher slows
					// as it closes in. With tilt, acceleration.x × 1000 is used instead. Both are
					// capped at ±600, and before the ready state the last vx is kept.
					this.playerSprite.vx = base.tapPos.x - this.playerSprite.center.x;
				}
				else
				{
					this.playerSprite.vx = Input.acceleration.x * 1000f;
				}
				this.playerSprite.vx = Mathf.Clamp(this.playerSprite.vx, -600f, 600f);
			}
			this.playerSprite.applyVelocity();
			this.playerSprite.center.x = Mathf.Clamp(this.playerSprite.center.x, 100f, (float)(base.screenWidth - 100));
		}
		if (Time.time >= base.nextTime)
		{
			if (base.state == GAME_STATE.STATE_PLAY)
			{
				if (UnityEngine.Random.value < AngelCoinGame.BOMB_PROB)
				{
					this.addBomb();
				}
				else
				{
					this.addCoin();
				}
				// The next drop comes 0.3–0.8 s later; nothing spawns outside play.
				base.nextTime = Time.time + 0.3f + UnityEngine.Random.Range(0f, 0.5f);
			}
		}
		int count = this.fallingItems.Count;
		for (int i = 0; i < count; i++)
		{
			MovingView movingView = (MovingView)this.fallingItems[i];
			// Catches are tested only while playing, using squared distances. A bomb within about
			// 74.8 units (5600) ends the round, and a coin within about 80.6 (6500) is collected.
			if (base.state == GAME_STATE.STATE_PLAY && movingView.isBomb && (movingView.center - this.playerSprite.center).sqrMagnitude < 5600f)
			{
				this.playerSprite.isBomb = true;
				// gameOver leaves the play state, so later items in this same pass can no longer
				// be caught.
				this.gameOver();
				this.playSound("Effect 00067");
				// A hit bomb stays in the list and stops falling; on later frames it takes the
				// isHit branch below.
				movingView.isHit = true;
				movingView.tp = 0f;
				movingView.frame = 1;
			}
			else if (base.state == GAME_STATE.STATE_PLAY && !movingView.isBomb && (this.playerSprite.center - movingView.center).sqrMagnitude < 6500f)
			{
				this.coins += (int)movingView.w;
				base.playSound("ding");
				base.scoreRedLightBlinkRepeat(1f);
				this.waitToRemove.Add(movingView);
			}
			else if (movingView.center.y > (float)(base.screenHeight + 100))
			{
				this.waitToRemove.Add(movingView);
			}
			else if (movingView.isHit)
			{
				// Each explosion frame lasts four updates, so the bomb is removed about 12 updates
				// after the hit.
				movingView.tp += 1f;
				if (movingView.tp > 3f)
				{
					movingView.tp = 0f;
					movingView.frame++;
					if (movingView.frame > 3)
					{
						this.waitToRemove.Add(movingView);
					}
				}
			}
			else
			{
				movingView.applyVelocity();
			}
		}
		count = this.waitToRemove.Count;
		if (count > 0)
		{
			for (int j = 0; j < count; j++)
			{
				object value = this.waitToRemove[j];
				this.fallingItems.Remove(value);
			}
			this.waitToRemove.Clear();
		}
	}
	private void gameOver()
	{
		base.fc = 0;
		base.tp = Time.time;
		base.state = GAME_STATE.STATE_TIMEUP;
		if (this.playerSprite.isBomb)
		{
			// Both endings convert coins to score at a rate of 1. Only a timeout plays the end
			// sound here, because a bomb hit already played its sound in Update.
			base.score = this.coins * 1;
		}
		else
		{
			base.score = this.coins * 1;
			base.playSound("Effect 00042");
		}
	}
}
