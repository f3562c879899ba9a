/*
 * Tracks tiered achievements in encrypted player prefs and shows a popup that announces each newly
 * completed one. Each achievement's key holds tiers separated by apostrophes, each in the form
 * earn/reward,count/target,announced, and only the last tier is live. getLastAchievement parses
 * that tier, recordAchievement rewrites it, and nextAchievement appends the next tier from the
 * parallel target and reward tables. getAchievementItems flattens every achievement into a row of
 * strings, and chechAchievementFinished fills the static clearItems queue that drawView and
 * nextAnnouncement read, so it is expected to run before create shows the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Achieve view.
/// </summary>
public class AchieveView : BasicView
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; create reads it right after AddComponent.
	/// </summary>
	private static AchieveView _staticView = null;
	/// <summary>
	/// Accumulates frame time; each time it passes deltaTimeSet (0.01 s), Update shrinks ok_scale
	/// by one step and resets it.
	/// </summary>
	private float deltaTime;
	private float deltaTimeSet = 0.01f;
	/// <summary>
	/// Loaded once, on first use, from the "Achieve" text file; achievement i uses line i*2 as its
	/// title and line i*2+1 as its message.
	/// </summary>
	private static List<string> achieveStrings = null;
	/// <summary>
	/// Pref keys, one per achievement; everywhere in this class, the ACHIEVE_ID cast to int indexes
	/// this and the three tables below.
	/// </summary>
	public static string[] achieveTitles = new string[]{"achieveCompleteMap","achievePlayed","achieveWinning","achieveUnlock"};
	/// <summary>
	/// A nonzero type gets a progress bar in AchievementView; in nextAchievement, type 2 carries
	/// the current count into the new tier.
	/// </summary>
	private static int[] achieveTypes = new int[]{0,2,2,2};
	/// <summary>
	/// Row i, column n is the count that tier n of achievement i needs; columns pair with
	/// achieveRewards by index.
	/// </summary>
	private static int[][] achieveTargets = new int[][]{new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
														new int[]{10, 50, 100, 500, 1000, 10000},
														new int[]{5, 20, 50, 100, 500, 1000},
														new int[]{1, 2, 3, 4, 5, 6, 7,8, 9, 10, 11, 12}};
	/// <summary>
	/// Tokens paid per tier; nextAchievement stops adding tiers once the stored tier count reaches
	/// this row's length.
	/// </summary>
	private static int[][] achieveRewards = new int[][]{new int[]{250, 250, 250, 250, 250, 250, 250,250, 250, 250},
														new int[]{200, 1000, 3000, 10000, 200000, 500000},
														new int[]{100, 350, 1000, 3000, 10000, 50000},
														new int[]{500, 1000, 1000, 1000, 1000, 1000, 1000,1000, 1000, 1000, 1000, 1000}};
	/// <summary>
	/// Scale of the OK stamp: reset to 5 and shrunk back by Update; the dismiss button only exists
	/// once it is at or below 1.
	/// </summary>
	private float ok_scale = 1f;
	/// <summary>
	/// Title and message frames are offsets from the panel's top-left, added in drawView.
	/// </summary>
	private Rect titleFrame = new Rect(172, 26, 280, 48);
	private Rect messageFrame = new Rect(172, 86, 444, 70);
	private Rect wholeScreen = new Rect(0, 0, 960, 640);
	/// <summary>
	/// Finished but unannounced rows from chechAchievementFinished; element 0 is the one on screen.
	/// </summary>
	private static List<List<string>> clearItems;

	public static AchieveView delegates()
	{
		return _staticView;
	}

	protected override void OnDestroy()
	{
		_staticView = null;
	}

	/// <summary>
	/// Unity runs Awake inside AddComponent, so _staticView is already set when the next line calls
	/// delegates(); an existing instance is just re-armed.
	/// </summary>
	public static void create()
	{
		if(delegates() == null) {
			ViewPlay.delegates.gameObject.AddComponent<AchieveView>();
		}

		delegates().expireView();
	}

	public void expireView()
	{
		ok_scale = 5f;
		enabled = true;
	}
	
	void Awake()
	{
		image_folder = "achievement";
		defaultTransition = BasicView.Transition.fadeIn;
		defaultEnterTime = 0.1f;
		_staticView = this;
	}
	
	/// <summary>
	/// The stamp starts at 5 and loses 0.2 per tick, so it needs about 20 ticks to reach 1; each
	/// tick needs more than 0.01 s of accumulated time.
	/// </summary>
	void Update()
	{
		deltaTime += Time.deltaTime;
		if (deltaTime > deltaTimeSet) {
			deltaTime = 0;
			if (ok_scale > 1) {
				ok_scale -= 0.2f;
			}
		}
	
	}

	public override void drawView()
	{
		// The panel is centred at 480,320, and its returned rect is the origin for every offset
		// below.
		Rect parent = drawImage(480, 320, "menu_achievements_b1", TextAnchor.MiddleCenter);
		drawImage(parent.x + 28, parent.y + 22, "achievements_cup1");

		Rect title_frame = titleFrame;
		title_frame.x += parent.x;
		title_frame.y += parent.y;
		Rect message_frame = messageFrame;
		message_frame.x += parent.x;
		message_frame.y += parent.y;
		
		if (clearItems != null && clearItems.Count > 0) {
			// Fields 2 and 3 of a row hold the title and message, already filled with values by
			// Game.combine.
			Label(title_frame, clearItems[0][2], Color.black, TextAnchor.MiddleLeft);
			Label(message_frame, clearItems[0][3], Color.black, TextAnchor.MiddleLeft);
			
			drawImage(parent.x + 462 + 60, parent.y + 18 + 67, "menu_achievements_ok", 0, ok_scale, TextAnchor.MiddleCenter);
		}
		// The full-screen tap only appears after the stamp settles, so a tap cannot cut the
		// animation short.
		if (ok_scale <= 1) {
			if(Button(wholeScreen)) {
				nextAnnouncement();
			}
		}
	}
	
	/// <summary>
	/// Rewrites the head row's tier with the same earn, reward, count and target but announced set
	/// to true, so chechAchievementFinished skips it later. Then it either drops the head and
	/// restarts the stamp for the next row, or closes the view when this was the last one.
	/// </summary>
	void nextAnnouncement()
	{
		List<string> item = clearItems[0];
		recordAchievement((ACHIEVE_ID)int.Parse(item[0]), int.Parse(item[4]), int.Parse(item[5]), int.Parse(item[6]), int.Parse(item[7]), true);

		if (clearItems.Count > 1) {
			clearItems.RemoveAt(0);
			ok_scale = 5f;
		}
		else {
			exitView();
		}
	}
	
	/// <summary>
	/// For PASS_MAP, the value is a message chosen by the current tier index; for the others it is
	/// the current tier's target (field 3 of getLastAchievement), so the text can show a number
	/// such as 50.
	/// </summary>
	public static ArrayList getAchievementConstArr(ACHIEVE_ID achieve_id)
	{				
		ArrayList arr = null;
		int achieve_index;																		
		switch (achieve_id) {
		case ACHIEVE_ID.PASS_MAP:
			achieve_index = getAchieveIndex(achieve_id);																					
			arr = Game.arrayWithObjects(SYSTEM_MSG.msgType(28, achieve_index));
			break;
		default:
			arr = Game.arrayWithObjects(getLastAchievement(achieve_id)[3]);
			break;
			
		}
		return arr;
	}

	/// <summary>
	/// Selects rows whose count (field 6) has reached the target (field 7) and whose announced flag
	/// (field 8) is false. It replaces clearItems with the result, even an empty one.
	/// </summary>
	public static List<List<string>> chechAchievementFinished()
	{
		List<List<string>> achieves = getAchievementItems();
		List<List<string>> result = new List<List<string>>();
		foreach(List<string> achieve in achieves)
		{
			if(int.Parse(achieve[6]) >= int.Parse(achieve[7]) && bool.Parse(achieve[8]) == false)
			{
				result.Add(achieve);
			}
		}
		
		clearItems = result;
		return result;
	}
	
	/// <summary>
	/// Row layout: 0 id, 1 type, 2 title, 3 message, 4–8 earn, reward, count, target and announced
	/// of the last tier, 9 claimable, 10 false.
	/// </summary>
	public static List<List<string>> getAchievementItems()
	{
		List<List<string>> list = new List<List<string>>();
		if(achieveStrings == null) {
			achieveStrings = RootViewController.shareDelegate.loadTextfile("Achieve");
		}
		for(int i = 0; i < achieveTitles.Length; i++)
		{
			List<string> items = new List<string>();
			items.Add("" + i);
			items.Add("" + achieveTypes[i]);
			items.Add(Game.combine(achieveStrings[i * 2], getAchievementConstArr((ACHIEVE_ID)(i))));
			items.Add(Game.combine(achieveStrings[i * 2 + 1], getAchievementConstArr((ACHIEVE_ID)(i))));
			List<string> lastArchieve = getLastAchievement((ACHIEVE_ID)(i));
			foreach (string item in lastArchieve) {
				items.Add("" + item);
			}
			
			// A row is claimable when the count has reached the target and earn still differs from
			// reward; doneGetRewardAchievement makes them equal once the reward is taken.
			items.Add("" + (int.Parse(lastArchieve[2]) >= int.Parse(lastArchieve[3]) && (lastArchieve[0] != lastArchieve[1])));
			items.Add("" + false);
			list.Add(items);
		}
		return list;
	}
	
	/// <summary>
	/// For index 1 this gives "0/200,0/10,False", because C# writes the bool false as "False",
	/// which bool.Parse accepts.
	/// </summary>
	public static string getDefaultAchievement(ACHIEVE_ID achieve_id)
	{
		int achieve_index = (int)achieve_id;
		return "0/" + achieveRewards[achieve_index][0] + ",0/" + achieveTargets[achieve_index][0] + "," + false;
	}
		
	/// <summary>
	/// Reads only the segment after the last apostrophe and returns earn, reward, count, target and
	/// announced. Fields missing from that segment fall back to tier 0 defaults. Example:
	/// "0/200,12/10,False'0/1000,12/50,False" yields 0, 1000, 12, 50, False.
	/// </summary>
	public static List<string> getLastAchievement(ACHIEVE_ID achieve_id)
	{
		string achieveTitle = achieveTitles[(int)(achieve_id)];
		string defaultAchievement = getDefaultAchievement(achieve_id);
		string[] infos = EncryptedPlayerPrefs.GetString(achieveTitle, defaultAchievement).Split("'"[0]);
		string[] achievement = infos[infos.Length - 1].Split(","[0]);
		string[] earn_reward = achievement[0].Split("/"[0]);
		string[] count_target = achievement[1].Split("/"[0]);
		
		List<string> result = new List<string>();
		if(earn_reward != null && earn_reward.Length > 0) {
			result.Add(earn_reward[0]);
		}
		else {
			result.Add("" + 0);
		}
		
		if(earn_reward != null && earn_reward.Length > 1) {
			result.Add(earn_reward[1]);
		}
		else {
			result.Add("" + achieveRewards[(int)achieve_id][0]);
		}
		
		if(count_target != null && count_target.Length > 0) {
			result.Add(count_target[0]);
		}
		else {
			result.Add("" + 0);
		}
		
		if(count_target != null && count_target.Length > 1) {
			result.Add(count_target[1]);
		}
		else {
			result.Add("" + achieveTargets[(int)achieve_id][0]);
		}
		
		if(achievement.Length > 2) {
			result.Add(achievement[2]);
		}
		else {
			result.Add("" + false);
		}
		
		return result;
	}
		
	/// <summary>
	/// infoLen is both the number of stored tiers and the index of the tier being appended.
	/// Example: one tier of a type 2 achievement with count 12 gains "'0/1000,12/50,False". When
	/// nothing is stored, only the tier 0 default is written.
	/// </summary>
	public static void nextAchievement(ACHIEVE_ID achieve_id)
	{		
		string achieveTitle = achieveTitles[(int)(achieve_id)];
		string lastInfo = EncryptedPlayerPrefs.GetString(achieveTitle, "");
		if (lastInfo == "") {
			EncryptedPlayerPrefs.SetString(achieveTitle, getDefaultAchievement(achieve_id));
		} else {
			string[] infos = lastInfo.Split("'"[0]);
			int infoLen = infos.Length;
			int achieve_index = (int)achieve_id;
			int earn = 0;
			if (infoLen < achieveRewards[achieve_index].Length) {
				if(achieveTypes[achieve_index] == 2) {
					earn = int.Parse(getLastAchievement(achieve_id)[2]);
				}
				if(achieveTypes[achieve_index] == 1) {
					earn = int.Parse(getLastAchievement(achieve_id)[2]) - int.Parse(getLastAchievement(achieve_id)[3]);
				}
				string info =  lastInfo + "'0/" + achieveRewards[achieve_index][infoLen] +"," + earn + "/" + achieveTargets[achieve_index][infoLen] + "," + false;
				Debug.Log("nextAchievement " + info);
				EncryptedPlayerPrefs.SetString(achieveTitle, info);
			}
		}
	}
	
	/// <summary>
	/// Adds one to the count of the live tier and keeps every other field.
	/// </summary>
	public static void increaseAchievement(ACHIEVE_ID achieve_id)
	{
		List<string> achievement = getLastAchievement(achieve_id);
		recordAchievement(achieve_id, int.Parse(achievement[0]), int.Parse(achievement[1]), int.Parse(achievement[2]) + 1, int.Parse(achievement[3]), bool.Parse(achievement[4]));
	}
	
	/// <summary>
	/// Sets the count to times only when times does not exceed the target; larger values are
	/// ignored.
	/// </summary>
	public static void doneAchievement(ACHIEVE_ID achieve_id, int times)
	{
		List<string> achievement = getLastAchievement(achieve_id);
		if (times <= int.Parse(achievement[3])) {
			recordAchievement(achieve_id, int.Parse(achievement[0]), int.Parse(achievement[1]), times, int.Parse(achievement[3]), bool.Parse(achievement[4]));
		}
	}
	
	/// <summary>
	/// Setting earn equal to reward makes field 9 false, so the reward cannot be collected twice;
	/// announced is forced true as well.
	/// </summary>
	public static void doneGetRewardAchievement(ACHIEVE_ID achieve_id)
	{
		List<string> achievement = getLastAchievement(achieve_id);
		recordAchievement(achieve_id, int.Parse(achievement[1]), int.Parse(achievement[1]), int.Parse(achievement[2]), int.Parse(achievement[3]), true);
	}
	
	/// <summary>
	/// Zero-based index of the live tier; with nothing stored, "" splits into one element, so the
	/// result is 0.
	/// </summary>
	public static int getAchieveIndex(ACHIEVE_ID achieve_id)
	{
		string achieveTitle = achieveTitles[(int)(achieve_id)];
		string lastInfo = EncryptedPlayerPrefs.GetString(achieveTitle, "");
		string[] infos = lastInfo.Split("'"[0]);
		return infos.Length - 1;
	}
	
	/// <summary>
	/// Earlier tiers are kept unchanged and only the last segment is replaced; when nothing is
	/// stored, the tier 0 default is used as the base. Returns the string it saved.
	/// </summary>
	public static string recordAchievement(ACHIEVE_ID achieve_id, int earn, int reward, int count, int target, bool announced)
	{
		string achieveTitle = achieveTitles[(int)(achieve_id)];
		string lastInfo = EncryptedPlayerPrefs.GetString(achieveTitle, getDefaultAchievement(achieve_id));
		string[] infos = lastInfo.Split("'"[0]);
		infos[(infos.Length - 1)] = "" + earn + "/" + reward + "," + count + "/" + target + "," + announced;
		string info = "";
		for (int i = 0; i < infos.Length; i++) {
			if (i > 0) {
				info += "'";
			}
			info += infos[i];
		}
		EncryptedPlayerPrefs.SetString(achieveTitle, info);
		return info;
	}
			
	public static void recordAchievement_PassLevel()
	{
		// Tier n of PASS_MAP only advances when the current level equals n+1; for example, tier
		// index 2 only counts on level 3.
		if (getAchieveIndex(ACHIEVE_ID.PASS_MAP) + 1 == (int)RootViewController.shareDelegate.gamedata.level) {
			doneAchievement(ACHIEVE_ID.PASS_MAP, 1);
		}
		increaseAchievement(ACHIEVE_ID.WON);
		increaseAchievement(ACHIEVE_ID.PLAYED);
	}
	
	/// <summary>
	/// Each call adds one to the count of the live UNLOCK_CHAR tier.
	/// </summary>
	public static void recordAchievement_UnlockChar()
	{
		increaseAchievement(ACHIEVE_ID.UNLOCK_CHAR);
	}
	// end //	
}
