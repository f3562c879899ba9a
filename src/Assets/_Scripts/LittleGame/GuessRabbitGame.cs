/*
 * Runs a shell game: the player picks a point level, a rabbit hops into a random box, the boxes
 * swap ten times, and the player must tap the right box before the 15 s clock ends. drawGame acts
 * as a state machine over base.state (hint, level choice, rabbit jump, swaps, play, time-up),
 * timing phases with fc and tp. Update only counts down. boxesPos[i] follows box i as it moves,
 * while boxesBeginPos holds the fixed slots.
 */
using System;
using UnityEngine;

public class GuessRabbitGame : LittleGameBase
{
	private const int TIME_LIMIT = 15;
	private const int SWAP_TIMES = 9;
	private const float INBOX_DUATION = 2f;
	private const int ground_y = 506;
	private const int box_space_x = 144;
	private static int GAME_MODE;
	/// <summary>
	/// decideMode rewrites these statics, so their values carry over between instances.
	/// </summary>
	private static int BOX_NUM = 5;
	private static int LEVEL_MIN = 1;
	private static int LEVEL_MAX = 5;
	private int[] LEVEL_SCORE = new int[]
	{
		10, 
		30, 
		50, 
		80, 
		100
	};
	private float[] LEVEL_SPEED = new float[]
	{
		0.05f, 
		0.1f, 
		0.15f, 
		0.2f, 
		0.25f
	};
	private Color[] lightAlpha = new Color[]{
		Color.white,
		Color.white,
		Color.white,
		Color.white,
		Color.white,
	};
	private float[] lightTargetAlpha = new float[5];
	private Vector2 levelPos;
	private Vector2[] levelsPos = new Vector2[]
	{
		new Vector2(466f, 86f), 
		new Vector2(670f, 86f), 
		new Vector2(466f, 200f), 
		new Vector2(670f, 200f), 
		new Vector2(667f, 306f)
	};
	private Vector2 scorePos = new Vector2(940f, 10f);
	private Vector2 timePos = new Vector2(90f, 32f);
	private Vector2 playAgainPos = new Vector2(32f, 94f);
	private Vector2 exitPos = new Vector2(232f, 94f);
	private Vector2 totalPos = new Vector2(480f, 240f);
	private float rabbitInbox;
	private bool isBoxesMoving;
	private bool isBingo;
	private Vector2[] boxesPos = new Vector2[5];
	private Vector2[] boxesBeginPos = new Vector2[5];
	private Vector2 rabbitBeginPos = new Vector2(920f, 526f);
	private float moving_speed;
	private int target_score;
	private int swap_count;
	private int target_box;
	private int target_box_pos;
	private int box1_target;
	private int box2_target;
	private int level_id;
	private Vector2 rabbitPos;
	private Vector2 box1Pos;
	private Vector2 box2Pos;
	private void Awake()
	{
		LittleGameBase.staticView = this;
		base.gameId = 3;
		base.timeLimit = 15;
		base.backgroundSrc = "black";
		base.image_folder = "littlegame";
		base.buttonHighLightColor = new Color(1f, 0.8f, 0.8f, 1f);
		base.buttonDisabledColor = Color.white;
		this.initGame();
	}
	public static string AI_PLAY()
	{
		int[] array = new int[]
		{
			10, 
			30, 
			50, 
			80, 
			100
		};
		return string.Empty + array[Constants.rand.Next() % 5];
	}
	protected override void initGame()
	{
		decideMode();
		base.isPlaying = true;
		this.target_score = 0;
		this.timeStamp = base.timeLimit;
		this.rabbitInbox = 0f;
		for (int i = 0; i < BOX_NUM; i++)
		{
			// Slots are 144 apart starting at x = 206. Three boxes skip the first slot, so both
			// layouts centre on 494: 350/494/638, or 206 to 782 for five.
			this.boxesPos[i].x = (float)(206 + GuessRabbitGame.box_space_x * (i + ((GuessRabbitGame.BOX_NUM == 5) ? 0 : 1)));
			this.boxesPos[i].y = 506f;
			this.boxesBeginPos[i].x = this.boxesPos[i].x;
			this.boxesBeginPos[i].y = 506f;
			lightAlpha[i].a = 0f;
			lightTargetAlpha[i] = 0;
		}
	}
	private void decideMode()
	{
		// Alternates on every initGame call. The first call, with GAME_MODE at 0, gives 3 boxes
		// and levels 1–2; the next gives 5 boxes and levels 3–5. Each replay therefore switches
		// mode.
		if (GuessRabbitGame.GAME_MODE == 1)
		{
			GuessRabbitGame.GAME_MODE = 2;
			GuessRabbitGame.BOX_NUM = 5;
			GuessRabbitGame.LEVEL_MIN = 3;
			GuessRabbitGame.LEVEL_MAX = 5;
		}
		else
		{
			GuessRabbitGame.GAME_MODE = 1;
			GuessRabbitGame.BOX_NUM = 3;
			GuessRabbitGame.LEVEL_MIN = 1;
			GuessRabbitGame.LEVEL_MAX = 2;
		}
	}
	private void gameOver()
	{
		base.state = GAME_STATE.STATE_TIMEUP;
		base.fc = 0;
		base.tp = Time.time;
		this.isBingo = false;
	}
	private void Update()
	{
		if (base.state == GAME_STATE.STATE_PLAY)
		{
			int num = (int)(15f - (base.time(0) - base.beginTime));
			if (this.timeStamp != num)
			{
				this.timeStamp = num;
				if (num <= 0)
				{
					this.gameOver();
				}
			}
		}
	}
	public override void drawGame()
	{
		// fc counts drawGame calls, and the time-up sequence below is timed in these calls.
		base.fc++;
		base.drawImage(0f, 0f, "lg3_back");
		base.drawImage(20f, 10f, "lg_second_board");
		this.drawNumber(this.timePos, string.Empty + this.timeStamp, this.loadImage((this.timeStamp > 5) ? "second_boad_number" : "second_boad_number2"), -15);
		float num = Mathf.Cos(Time.timeSinceLevelLoad * 10f) * 20f;
		for (int i = 0; i < BOX_NUM; i++)
		{
			// Moves each light 0.02 per call, up while below its target and down otherwise.
			lightAlpha[i].a += (lightTargetAlpha[i] - lightAlpha[i].a > 0) ? 0.02f : -0.02f;
			GUI.color = lightAlpha[i];
			base.drawImage(this.boxesBeginPos[i].x, 0f, "lg3_light_" + (i + 1), TextAnchor.UpperCenter);
			GUI.color = Color.white;
		}
		for (int j = 0; j < BOX_NUM; j++)
		{
			// Boxes can be tapped only while playing. The tap is judged by box identity j, so
			// target_box names the rabbit's box however far the swaps moved it.
			if (base.Button(this.boxesPos[j], "lg3_box", TextAnchor.MiddleCenter, base.state == GAME_STATE.STATE_PLAY))
			{
				base.playSound("Effect 00028");
				base.state = GAME_STATE.STATE_TIMEUP;
				base.fc = 0;
				base.tp = Time.time;
				if (j == this.target_box)
				{
					this.isBingo = true;
					base.score = this.target_score;
				}
				else
				{
					this.isBingo = false;
				}
			}
			if (base.state == GAME_STATE.STATE_PLAY)
			{
				base.drawImage(this.boxesPos[j].x, this.boxesPos[j].y, "lg3_box_which_1", num, 1f, TextAnchor.MiddleCenter);
			}
		}
		switch (base.state)
		{
		case GAME_STATE.STATE_HINT:
		{
			Rect rect = base.drawImage(480f, 320f, "lg3_how", TextAnchor.MiddleCenter);
			if (GUI.Button(rect, string.Empty))
			{
				base.playSound("Effect 00001");
				base.state = GAME_STATE.CHOOSE_LEVEL;
			}
			break;
		}
		case GAME_STATE.CHOOSE_LEVEL:
			// Offers only the current mode's levels: indices 0–1 (10 and 30 points) in mode 1, and
			// 2–4 in mode 2.
			for (int k = LEVEL_MIN - 1; k < LEVEL_MAX; k++)
			{
				if (base.Button(this.levelsPos[k], "lg3_point_" + LEVEL_SCORE[k], TextAnchor.UpperRight))
				{
					this.level_id = k;
					this.levelPos = this.levelsPos[this.level_id];
					this.target_score = LEVEL_SCORE[this.level_id];
					base.state = GAME_STATE.RABBIT_JUMP;
					base.tp = Time.time;
					this.target_box = UnityEngine.Random.Range(0, BOX_NUM);
					this.rabbitPos = this.rabbitBeginPos;
					// For example, level index 2 gives 0.15 × 30 = 4.5, so each swap lasts about
					// 1/4.5 ≈ 0.22 s.
					this.moving_speed = this.LEVEL_SPEED[this.level_id] * 30f;
					base.playSound("Effect 00001");
				}
			}
			break;
		case GAME_STATE.RABBIT_JUMP:
		{
			// The rabbit moves left 120 units per second from x = 920, hopping |sin(πt)| × 120
			// high once per second.
			float num2 = (Time.time - base.tp) * 3.14159274f;
			if (this.rabbitPos.x > this.boxesPos[this.target_box].x)
			{
				this.rabbitPos.x = this.rabbitBeginPos.x - (Time.time - base.tp) * 120f;
				this.rabbitPos.y = this.rabbitBeginPos.y - Mathf.Abs(Mathf.Sin(num2) * 120f);
				base.drawImage(this.rabbitPos, "lg3_rabbit_jump_" + (1 + (int)((Time.time - base.tp) * 2f) % 2), TextAnchor.MiddleCenter);
				if (Time.time > base.nextTime)
				{
					base.nextTime = Time.time + 1f;
					base.playSound("Effect 00006");
				}
			}
			else if (this.rabbitInbox < 1f)
			{
				// Once past its box, the rabbit sinks in over 100 draw calls. The screen rect and
				// the texture coordinates shrink by rabbitInbox together.
				GUI.DrawTextureWithTexCoords(new Rect(this.rabbitPos.x - 50f, 392f + 73f * this.rabbitInbox, 115f, 73f * (1f - this.rabbitInbox)), (Texture)loadImage("lg3_rabbit_inbox"), new Rect(0f, this.rabbitInbox, 1f, 1f - this.rabbitInbox));
				this.rabbitInbox += 0.01f;
			}
			else
			{
				this.swapBoxes();
			}
			break;
		}
		case GAME_STATE.SWAP_BOXES:
			if (!this.isBoxesMoving)
			{
				base.playSound("Effect 00007");
				// Picks two different boxes; the retry loop needs BOX_NUM of at least 2.
				this.box1_target = BasicView.rand() % BOX_NUM;
				do
				{
					this.box2_target = BasicView.rand() % BOX_NUM;
				}
				while (this.box1_target == this.box2_target);
				this.box1Pos.x = this.boxesPos[this.box1_target].x;
				this.box1Pos.y = this.boxesPos[this.box1_target].y;
				this.box2Pos.x = this.boxesPos[this.box2_target].x;
				this.box2Pos.y = this.boxesPos[this.box2_target].y;
				this.isBoxesMoving = true;
				base.tp = Time.time;
			}
			else
			{
				// num3 is the signed gap between the recorded starts, and each box covers num3 ×
				// moving_speed per second toward the other's start. num4 runs from π to 0 from
				// box1's last x, so the boxes arc opposite ways by up to num3 / 3, which is 48 for
				// neighbours.
				float num3 = this.box1Pos.x - this.box2Pos.x;
				float num4 = (this.boxesPos[this.box1_target].x - this.box2Pos.x) * 3.14159274f / num3;
				this.boxesPos[this.box1_target].x = this.box1Pos.x - num3 * this.moving_speed * (Time.time - base.tp);
				this.boxesPos[this.box1_target].y = this.box1Pos.y + num3 / 3f * Mathf.Sin(num4);
				this.boxesPos[this.box2_target].x = this.box2Pos.x + num3 * this.moving_speed * (Time.time - base.tp);
				this.boxesPos[this.box2_target].y = this.box2Pos.y - num3 / 3f * Mathf.Sin(num4);
				// After the boxes cross, their gap grows back past the start gap and the swap
				// ends. Snapping to the recorded slots keeps every position exactly equal to a
				// boxesBeginPos entry, which the reveal compares with ==.
				if (Mathf.Abs(this.boxesPos[this.box1_target].x - this.boxesPos[this.box2_target].x) > Mathf.Abs(num3))
				{
					this.boxesPos[this.box1_target].x = this.box2Pos.x;
					this.boxesPos[this.box1_target].y = this.box2Pos.y;
					this.boxesPos[this.box2_target].x = this.box1Pos.x;
					this.boxesPos[this.box2_target].y = this.box1Pos.y;
					this.isBoxesMoving = false;
					this.swap_count--;
					// swap_count starts at 9 and play begins once it drops below zero, after the
					// tenth swap.
					if (this.swap_count < 0)
					{
						base.playSound("Effect 00012");
						base.initReady();
					}
				}
			}
			break;
		case GAME_STATE.STATE_PLAY:
			break;
		case GAME_STATE.STATE_TIMEUP:
			if (base.fc > 120)
			{
				if (this.isBingo)
				{
					base.drawImage(this.boxesPos[this.target_box].x, 464f, (base.fc / 30 % 2 == 0) ? "lg3_rabbit_right" : "lg3_rabbit_right2", TextAnchor.LowerCenter);
				}
				else
				{
					base.drawImage(this.boxesPos[this.target_box].x, 464f, (base.fc / 30 % 2 == 0) ? "lg3_rabbit_wrong1" : "lg3_rabbit_wrong2", TextAnchor.LowerCenter);
				}
			}
			// For the first 120 calls, one light cycles across the slots. At call 120 the rabbit's
			// slot is found and lit, and after that the rabbit is drawn over its box.
			if (base.fc < 120)
			{
				for (int l = 0; l < BOX_NUM; l++)
				{
					lightAlpha[l].a = 0;
				}
                lightAlpha[(int)(Time.time * 10f) % BOX_NUM].a = 0.5f;
			}
			else if (base.fc == 120)
			{
				for (int m = 0; m < BOX_NUM; m++)
				{
					if (boxesPos[target_box] == boxesBeginPos[m])
					{
						this.target_box_pos = m;
						break;
					}
				}
				this.lightTargetAlpha[this.target_box_pos] = 1f;
				if (this.isBingo)
				{
					base.playSound("Effect 00042");
				}
				else
				{
					base.playSound("Effect 00013");
				}
			}
			else if (base.fc < 360)
			{
				if (this.timeStamp <= 0)
				{
					base.drawImage(this.centerPos, "lg3_gameover", TextAnchor.MiddleCenter);
				}
				else if (this.isBingo)
				{
					this.drawNumber(this.totalPos, string.Empty + this.target_score, this.loadImage("total"), -15);
				}
				else
				{
					base.drawImage(this.centerPos, "lg3_urwrong", TextAnchor.MiddleCenter);
				}
			}
			else if (base.isPractice)
			{
				Rect rect2 = base.drawImage(480f, 320f, "lg3_ask_board", TextAnchor.MiddleCenter);
				GUI.BeginGroup(rect2);
				if (base.Button(this.exitPos, "lg3_ask_exit"))
				{
					base.playSound("Effect 00001");
					base.isPlaying = false;
					base.exitView();
				}
				if (base.Button(this.playAgainPos, "lg3_ask_playagain"))
				{
					base.playSound("Effect 00001");
					// initGame switches mode again before the level menu reopens.
					this.initGame();
					base.state = GAME_STATE.CHOOSE_LEVEL;
				}
				GUI.EndGroup();
			}
			else if (base.isPlaying)
			{
				base.isPlaying = false;
				base.exitView();
			}
			break;
		}
		if (this.target_score > 0)
		{
			// The chosen level badge eases 5% of the remaining distance toward the score corner on
			// each call.
			this.levelPos += (this.scorePos - this.levelPos) * 0.05f;
			base.drawImage(this.levelPos, "lg3_point_" + this.target_score, TextAnchor.UpperRight);
		}
	}
	private void swapBoxes()
	{
		base.state = GAME_STATE.SWAP_BOXES;
		this.swap_count = 9;
	}
}
