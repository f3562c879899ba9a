/*
 * Lists every achievement row from AchieveView.getAchievementItems in a scroll view and lets the
 * player collect rewards for claimable rows. Collecting adds the reward to GameData.ownedToken,
 * saves it, marks the tier collected, appends the next tier, and launches an ingot that flies in a
 * straight line toward the token counter. When the flight ends, the rows are rebuilt, and
 * AchieveView's popup opens if chechAchievementFinished finds unannounced completions.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Achievement view.
/// </summary>
public class AchievementView : BasicView
{
	private static AchievementView _staticView = null;
	/// <summary>
	/// Cached in expireView and refreshed only when an ingot flight ends, not every frame.
	/// </summary>
	private List<List<string>> achieveItems;
	/// <summary>
	/// These frames are offsets from the background origin (the first two) or from a row's origin
	/// (the rest).
	/// </summary>
	private Rect itemsRateFrame = new Rect(150, 86, 120, 40);
	private Rect tokenFrame = new Rect(650, 86, 200, 40);
	private Rect rewardFrame = new Rect(665, 115, 90, 40);
	private Rect titleFrame = new Rect(172, 26, 280, 48);
	private Rect messageFrame = new Rect(172, 86, 444, 70);
	/// <summary>
	/// End point of the ingot flight.
	/// </summary>
	private Vector2 tokenPos = new Vector2(600, 86);
	private float tokenScale = 0.2f;
	
	private Vector2 token_ani_Pos = new Vector2(600, 86);
	private Vector2 token_ani_start_Pos = new Vector2(600, 86);
	private Rect scrollFrame = new Rect(35, 140, 820, 405);
	private Vector2 contentSize = new Vector2(820, 190);
	/// <summary>
	/// Vertical speed in pixels per second, chosen so the ingot reaches tokenPos on the same
	/// straight line as the 250 px/s horizontal move.
	/// </summary>
	private int ymoves;
	
	/// <summary>
	/// The scroll frame shifted by the background origin on each draw; drawItem uses it to find the
	/// ingot's start point on screen.
	/// </summary>
	private Rect _scrollFrame = new Rect(35, 140, 820, 405);
	
	private Rect barFrame = new Rect(190, 130, 418, 36);
	
	/// <summary>
	/// True while an ingot is flying; tp is the time the flight started.
	/// </summary>
	bool ani_token = false;
	float tp;
	
	string token_str;
	
	public static AchievementView delegates()
	{
		return _staticView;
	}

	protected override void OnDestroy()
	{
		_staticView = null;
	}

	public static void create()
	{
		if(delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<AchievementView>();
		}
		
		delegates().expireView();
	}
	
	public void expireView()
	{
		achieveItems = AchieveView.getAchievementItems();
        token_str = Game.numberCommaFormat(GameData.ownedToken);
		
		enabled = true;
	}
	
	void Awake()
	{
		image_folder = "achievement";
		defaultTransition = BasicView.Transition.fadeIn;
		_staticView = this;
	}

	public override void drawView()
	{
		Rect bg = drawImage(480, 320, "achievements_bg1", TextAnchor.MiddleCenter);
		
		Rect items_rate_frame = itemsRateFrame;
		items_rate_frame.x += bg.x;
		items_rate_frame.y += bg.y;
		
		Rect token_frame = tokenFrame;
		token_frame.x += bg.x;
		token_frame.y += bg.y;
				
		Label(items_rate_frame, "0/" + achieveItems.Count, Color.black, TextAnchor.MiddleCenter);
		Label(token_frame, "" + Game.numberCommaFormat(GameData.ownedToken), Color.black, TextAnchor.MiddleRight);
		
		_scrollFrame = scrollFrame;
		_scrollFrame.x += bg.x;		
		_scrollFrame.y += bg.y;
		
		// Each row is 190 pixels tall, so the content height grows with the number of rows.
		contentSize.y = 190 * achieveItems.Count;
		BeginScrollView(_scrollFrame, contentSize);
		for (int i = 0; i < achieveItems.Count; i++) {
			List<string> item = achieveItems[i];
			drawItem(i, 0 , 0, item);		
		}
		EndScrollView();
		
		// The ingot moves left at 250 px/s from its start and stops once x is at or past
		// tokenPos.x; a start at x 1000 reaches 600 after about 1.6 s.
		if(ani_token) {
			float v = (Time.time - tp) * Mathf.PI;
            if (token_ani_Pos.x > tokenPos.x)
            {
                token_ani_Pos.x = token_ani_start_Pos.x - (Time.time - tp) * 250;
                token_ani_Pos.y = token_ani_start_Pos.y - (Time.time - tp) * ymoves;
            }
            else
            {
				// When the flight ends, the token text and rows are refreshed, and any newly
				// finished, unannounced achievement is queued and shown.
				ani_token = false;
                token_str = Game.numberCommaFormat(GameData.ownedToken);
                achieveItems = AchieveView.getAchievementItems();
                if (AchieveView.chechAchievementFinished().Count > 0) {
                    AchieveView.create();
                }
            }			

			drawImage(token_ani_Pos.x, token_ani_Pos.y, "achievements_ingot_1");
		}

		if (Button(960, 0, "achievements_x", TextAnchor.UpperRight)) {
			exitView();
		}	
	}
	
	void drawItem(int i, int x, int y, List<string> item)
	{
		// Field 9 is the claimable flag computed in getAchievementItems.
		bool finished = bool.Parse(item[9]);
		Rect parent = drawImage(x, y + 190 * i , "achievements_board");
		drawImage(parent.x + 28, parent.y + 22, "achievements_cup1");

		Rect reward_btn_frame = drawImage(parent.x + 620, parent.y + 20, "achievements_btn1");
		if (finished) {
			drawImage(parent.x + 660, parent.y + 54, "achievements_ingot_1");
			// Blocked while an ingot is flying, so only one reward is collected at a time.
			if (!ani_token && Button(reward_btn_frame)) {
				playSound("pay");
				tp = Time.time;
				ani_token = true;
                GameData.ownedToken += int.Parse(item[5]);
                EncryptedPlayerPrefs.SetInt("ownedToken", GameData.ownedToken);
				// Order matters: the reward is marked taken on the current tier before
				// nextAchievement appends a new tier, which then becomes the last one.
				AchieveView.doneGetRewardAchievement((ACHIEVE_ID)(int.Parse(item[0])));
				AchieveView.nextAchievement((ACHIEVE_ID)(int.Parse(item[0])));
				// The start point comes from the row position, the scroll frame origin and the
				// scroll offset.
				token_ani_start_Pos.x = parent.x + 660 + _scrollFrame.x;
				token_ani_start_Pos.y = parent.y + 54 + scrollPosition.y + _scrollFrame.y;
				token_ani_Pos = token_ani_start_Pos;
				// Example: start (1000, 300) and target (600, 86) give 250 / 400 × 214 = 133 px/s
				// after truncation.
				ymoves = (int)(250f / (token_ani_start_Pos.x - tokenPos.x) * (token_ani_start_Pos.y - tokenPos.y));
			}

		}
		else {
			drawImage(parent.x + 660, parent.y + 54, "achievements_ingot_2");
		}

		Rect bar_frame = barFrame;
		bar_frame.x += parent.x;
		bar_frame.y += parent.y;
		// Rows of type 0 have no progress bar.
		if (int.Parse(item[1]) != 0) {
			drawImage(parent.x + 190, parent.y + 130, "achievements_bar1");		
			// Field 6 is the count and field 7 the target, so the bar fills as count approaches
			// target.
			Slider(bar_frame, int.Parse(item[6]), 0, int.Parse(item[7]), loadImage("achievements_bar1"), loadImage("achievements_bar2"), null);			
			Label(bar_frame, "" + int.Parse(item[6]) + "/" + int.Parse(item[7]), Color.black, TextAnchor.MiddleCenter);	

		}
		
		Rect title_frame = titleFrame;
		title_frame.x += parent.x;
		title_frame.y += parent.y;

		Label(title_frame, item[2], Color.black, TextAnchor.MiddleLeft);
		
		Rect message_frame = messageFrame;
		message_frame.x += parent.x;
		message_frame.y += parent.y;
		// Type 2 messages are aligned to the top of their frame; the others are centred
		// vertically.
		if (int.Parse(item[1]) == 2) {
			Label(message_frame, item[3], Color.black, TextAnchor.UpperLeft);
		}
		else {
			Label(message_frame, item[3], Color.black, TextAnchor.MiddleLeft);			
		}
		
		Rect reward_frame = rewardFrame;
		reward_frame.x += parent.x;
		reward_frame.y += parent.y;	
		
		// Field 5 is the token reward of the live tier.
		Label(reward_frame, item[5], Color.white, TextAnchor.MiddleCenter);			

	}
}
