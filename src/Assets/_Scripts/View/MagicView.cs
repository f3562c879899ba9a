/*
 * Runs the wizard's magic event. A random condition picks the target players, one of ten items is
 * chosen, and the item's effect is queued as JSON entries in ViewPlay's tempBufferArr. For a human
 * turn, create and expireView reset state, then setSpeakIdx drives a timed dialogue through
 * Invoke; the player's item click jumps to SHOW_MAGIC, which starts a chain of animation callbacks
 * that ends in endMagic. runWithAI skips the dialogue and calls initCondition, pickItem and
 * updateUseToMagic in that order, since each needs the selection made by the one before.
 * claimWhoWorksWaitFor then reads the first queued entry to start the system board for its target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicView : BasicView
{
	Vector2 play_magic_wizard_pos = new Vector2(140, 178);
	
	//0~9
	Vector2[] play_magic_item_pos = new Vector2[] {
		new Vector2(114, 62),
		new Vector2(234, 72),
		new Vector2(380, 92),
		new Vector2(440, 192),
		new Vector2(438, 318),
		new Vector2(366, 390),
		new Vector2(244, 468),
		new Vector2(90, 404),
		new Vector2(12, 314),
		new Vector2(56, 178),
	};
	
	Vector2 play_magic_word_pos = new Vector2(90, 374);
	

	/// <summary>
	/// Face layer of the targeted players; hidden until the player may pick, then faded in and
	/// pulsed during the magic animation.
	/// </summary>
	ColorAni char_color = new ColorAni(new Color(1, 1, 1, 0.0f));
	ColorAni bg_color = new ColorAni(new Color(1, 1, 1, 0.0f));
	ColorAni witch_color = new ColorAni(new Color(1, 1, 1, 1));
	
	/// <summary>
	/// Half alpha marks items as dimmed; raised to full when picking opens and reset to half once
	/// an item is chosen.
	/// </summary>
	ColorAni item_color = new ColorAni(new Color(1, 1, 1, 0.5f));

	/// <summary>
	/// Bubble text; replaced by setSpeakIdx with a line from the Magic text file.
	/// </summary>
	string message = "Please choose your lucky number";
	
	/// <summary>
	/// Face image names of the current targets, filled by initCondition from checkMagicRank.
	/// </summary>
	string[] imgChar;
	/// <summary>
	/// A MAGIC_SPEAK_INDEX value that also serves as the line index into the Magic text; -1 while
	/// no condition has been found.
	/// </summary>
	int select_condition;
	/// <summary>
	/// Item index 0..9 once chosen, -1 while the player may still pick.
	/// </summary>
	int select_item;
	
	int speakIndex;
	
	bool selectable;
	/// <summary>
	/// False forces setSpeakIdx to reload the Magic text on its next call; expireView and
	/// initCondition clear it.
	/// </summary>
	bool updateStrings;
	
	List<string> magicStrings;
	
	//============================================================
	//
	//============================================================
	static MagicView _MagicView = null;
	public static MagicView delegates()
	{
		return _MagicView;
	}
	
	public static void create() 
	{
		if(!delegates()){
			ViewPlay.delegates.gameObject.AddComponent<MagicView>();
		}
		
		delegates().expireView();
	}
	
	protected override void OnDestroy()
	{		
		StopAllCoroutines();
		CancelInvoke();
		
		exitViewWithAnimation(Transition.FADEIN_EXITVIEW); //stop all time chunk
		
		_MagicView = null;
	}
	
	/// <summary>
	/// Resets the layers to their starting look: background overlay and faces hidden, wizard fully
	/// shown, items at half alpha. lockButton stays true until the U_CHOSE line opens picking.
	/// </summary>
	void expireView()
	{	
		updateStrings = false;
		
		bg_color.color = new Color(1, 1, 1, 0.0f);
		char_color.color = new Color(1, 1, 1, 0.0f);
		
		witch_color.color = new Color(1, 1, 1, 1);
		item_color.color = new Color(1, 1, 1, 0.5f);
		
		initCondition();
		
		setSpeakIdx((int)MAGIC_SPEAK_INDEX.WELCOME);
		
		lockButton = true;
		enabled = true;
	}
	
	void Awake() {			
		image_folder = "magic";
		backgroundSrc = "00";
		defaultTransition = Transition.PAGE;
		_MagicView = this;
	}
	
	public override void drawView()
	{
		
		Rect bgRect = drawImage(480, 320, "mg_bg1", TextAnchor.MiddleCenter);
		
		if(char_color.color.a > 0f)
		{
			Color oldColor = GUI.color;
			GUI.color = char_color.color;
			
			for(int i = 0; i < imgChar.Length; i++)
			{
				// Faces shrink as more players match, e.g. 3 faces give 0.8 - 0.15 = 0.65.
				float ratio = 0.8f - 0.05f * imgChar.Length;
				Texture tc = loadImage(imgChar[i], "charface");
				float realW = tc.width * ratio * 0.8f;

				// Number of faces in this face's row, laid out two per row. With 3 faces, faces 0
				// and 1 get 2 and face 2 gets ((3-1)%2)+1 = 1, so the last row holds one face
				// centred on its own; with 4 faces every row holds 2.
				int modelLength = imgChar.Length > 2 ? (i > 1 ? ((imgChar.Length - 1) % 2) + 1 : 2) : imgChar.Length;
				
				// Centres each row horizontally; with more than two faces the first row is lifted
				// by 0.2 of a face height so both rows sit around y 320.
				drawImage(bgRect.x + (bgRect.width - modelLength * realW) / 2f + (i % 2) * realW, 320 + (i / 2 - (imgChar.Length > 2 ? 0.2f : 0f)) * tc.height * ratio, 
					tc, 0, ratio, TextAnchor.MiddleLeft);
			}
			
			GUI.color = oldColor;
		}
		
		// Drawn after the faces, so while this overlay pulses it covers them.
		if(bg_color.color.a > 0f)
		{
			Color oldColor = GUI.color;
			GUI.color = bg_color.color;
			drawImage(480, 320, "mg_bg2", TextAnchor.MiddleCenter);
			GUI.color = oldColor;
		}
		
		if(witch_color.color.a > 0f)
		{
			Color oldColor = GUI.color;
			GUI.color = witch_color.color;
			drawImage(bgRect.x + play_magic_wizard_pos.x, bgRect.y + play_magic_wizard_pos.y, "mg_center1");
			GUI.color = oldColor;
		}
		

		
		for (int i = 0; i < 10; i++)
		{
			string item = "mg_item" + (i + 1);
			Vector2 pos = play_magic_item_pos[i];
			
			pos.x += bgRect.x;
			pos.y += bgRect.y;
			
			// The chosen item is drawn plainly; before a choice the items are buttons, disabled
			// while lockButton is set; after a choice the others are drawn tinted.
			if(select_item == i)
			{
				drawImage(pos.x, pos.y, item);
			}
			else if(select_item == -1) 
			{
				if(Button(pos.x, pos.y, item, TextAnchor.UpperLeft, 1, 0, item_color.color, !lockButton)) {
					select_item = i;
					setSpeakIdx((int)MAGIC_SPEAK_INDEX.SHOW_MAGIC);
				}
			}
			else 
			{
				drawTintImage(pos.x, pos.y, item, item_color.color);
			}
		}
		
		if(speakIndex < 3)
		{
			Rect msgRect = drawImage(bgRect.x + play_magic_word_pos.x, bgRect.y + play_magic_word_pos.y, "mg_tx1");
			Label(msgRect, message, Color.black, TextAnchor.MiddleCenter);
		}
	}
	
	
	
	/// <summary>
	/// AI path with no dialogue. Adding the component runs Awake, which registers the instance that
	/// delegates() returns. The condition and item text is sent to the system board, and then the
	/// view closes at once.
	/// </summary>
	public static void runWithAI()
	{
		ViewPlay.delegates.gameObject.AddComponent<MagicView>();
		delegates().initCondition();
		delegates().pickItem();
		delegates().updateUseToMagic();
		
		ViewPlay.delegates.startSystemBoardEvent((int)eEVENT.EVENT_MAGIC, 
			(int)SYSTEM_EVENT_ID.STAR_MAGIC, -1, Game.arrayWithObjects(delegates().getCondiItemString()));
		
		delegates().exitViewWithAnimation(Transition.FADEIN_EXITVIEW);
	}
	
	/// <summary>
	/// Decodes the first tempBufferArr entry, which updateUseToMagic writes, to get the target id
	/// and item index. With waitTime &lt;= 0 the board opens and the screen jumps to the target
	/// now; otherwise both are scheduled after waitTime.
	/// </summary>
	public static void claimWhoWorksWaitFor(float waitTime)
	{
		Debug.Log("claimWhoWorksWaitFor " + ViewPlay.delegates.tempBufferArr[0]);
				
		Hashtable dict = MiniJSON.jsonDecode(string.Empty + ViewPlay.delegates.tempBufferArr[0]) as Hashtable;
		
		int toCharId = int.Parse(string.Empty + dict["toCharId"]);
		int ev_id = int.Parse(string.Empty + dict["event_id"]);
		
		ArrayList list = Game.arrayWithObjects(SYSTEM_MSG.msgType(eORDER.MSG_SR_ITEM, ev_id, null));
		if(waitTime <= 0f)
		{
			ViewPlay.delegates.startSystemBoardEvent((int)eEVENT.EVENT_MAGIC, (int)SYSTEM_EVENT_ID.STAR_MAGIC, toCharId, list); 
			ViewPlay.imgBG.moveScreenToPoint(ViewPlay.delegates.getIdChar(toCharId).currPos);
		}
		else
		{
			ViewPlay.delegates.waitForSystemBoard(waitTime, (int)eEVENT.EVENT_MAGIC, (int)SYSTEM_EVENT_ID.STAR_MAGIC, toCharId, -1, list); 
			ViewPlay.imgBG.moveScreenToPointForWait(waitTime, ViewPlay.delegates.getIdChar(toCharId).currPos);
		}
	}
	
	/// <summary>
	/// Retries random conditions until one matches at least one living player. Condition-specific
	/// checks reject, for example, C_CARDS when no living player holds a card, which makes the loop
	/// pick again.
	/// </summary>
	void initCondition()
	{
		KEY = null;
		updateStrings = false;
		select_item = -1;
		select_condition = -1;
		do 
		{
			// Integer Range excludes the upper bound, so pickIdx is 5..16; any value with no case
			// here leaves select_condition at -1 and is re-rolled.
			int pickIdx = Random.Range(5, 17);
			foreach(int i in RootViewController.shareDelegate.gamedata.playTurnIds)
			{
				Char charData = ViewPlay.delegates.getIdChar(i);
				if(charData.char_state == CHAR_STATE_ID.DIED) {				
					continue;
				}
				switch ((MAGIC_SPEAK_INDEX)pickIdx)
				{

				case MAGIC_SPEAK_INDEX.C_WALKER:
					if(!charData.isDriveCar() && !charData.isDriveMoto() ) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_MOTOR:
					if(charData.isDriveMoto()) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_CAR:
					if(charData.isDriveCar()) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_STICK:
					if(charData.stickState() != -1) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_MAN:
					if((int)Constants.CHAR_SEXUAL[charData._id] == (int)SEXUAL_ID.MAN) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_WOMAN:
					if(Constants.CHAR_SEXUAL[charData._id] == SEXUAL_ID.WOMAN) {
						select_condition = pickIdx;
					}
					break;
				// Ranked conditions always have a leader, so the first living player is enough to
				// accept them.
				case MAGIC_SPEAK_INDEX.C_PROPERTY:
					select_condition = pickIdx;
					break;
					
				case MAGIC_SPEAK_INDEX.C_MONEY:
					select_condition = pickIdx;
					break;
				case MAGIC_SPEAK_INDEX.C_BANK:
					select_condition = pickIdx;
					break;
				case MAGIC_SPEAK_INDEX.C_CARDS:
					if(charData.allCards.Count > 0) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_LANDS:
					if(ViewPlay.imgBG.checkOwnedLand(charData._id) > 0) {
						select_condition = pickIdx;
					}
					break;
				case MAGIC_SPEAK_INDEX.C_BUILDINGS:
					foreach (BuildData pb in ViewPlay.imgBG.searchLandsForOwner(charData._id))
					{
						if(pb.buFloor > 0) {
							
							select_condition = pickIdx;
							break;
						}
					}
					break;
				}
				
				// Stop scanning players as soon as one satisfies the condition.
				if(select_condition != -1) break;
			}
		} while (select_condition == -1);
		
		
		// The targets for display are computed again here with the same rule that updateUseToMagic
		// applies later.
		List<int> choseList = checkMagicRank((MAGIC_SPEAK_INDEX)select_condition);
		
		imgChar = new string[choseList.Count];
		foreach (int ipChar in choseList)
		{
			int idxImg = choseList.IndexOf(ipChar);
            imgChar[idxImg] = string.Format("player{0}_1", ipChar + 1);
            Debug.Log("imgChar[i] " + imgChar[idxImg]);
		}
	}
	
	void pickItem()
	{
		// Needs select_condition set by initCondition first.
		select_item = ViewPlay.delegates.getCurrChar().AI_checkMagicItem(select_condition); //random select
	}
	
	/// <summary>
	/// The condition line is followed by the item name, e.g. the text for select_condition and then
	/// the item named by select_item.
	/// </summary>
	string getCondiItemString()
	{
		return string.Format("{0}{1}", getMagicString(select_condition), SYSTEM_MSG.msgType(eORDER.MSG_SR_ITEM, select_item, null));
	}
	
	string getMagicString(int index)
	{
		if(magicStrings == null)
		{
			magicStrings = RootViewController.shareDelegate.loadTextfile("Magic");
		}
		return magicStrings[index];
	}
	
	/// <summary>
	/// Static so that the static comparer CompareKey can read the ranking key, since Sort passes it
	/// only the two dictionaries.
	/// </summary>
	private static string KEY;
	
	/// <summary>
	/// Arguments are compared as y against x, so the sort is descending and the largest value comes
	/// first.
	/// </summary>
	private static int CompareKey(Dictionary<string,int> x, Dictionary<string,int> y)
	{
		return y[KEY].CompareTo(x[KEY]);
	}
	
	/// <summary>
	/// Yes/no conditions return every living player that matches, in playTurnIds order. Ranked
	/// conditions return every player tied at the maximum: money 500, 800, 800 sorts to 800, 800,
	/// 500 and yields the two players with 800.
	/// </summary>
	public static List<int> checkMagicRank(MAGIC_SPEAK_INDEX select_condition)
	{
		
		List<int> result = new List<int>();
		List<Dictionary<string, int>> ranks = new List<Dictionary<string, int>>();
		KEY = null;
		
		string PLAYERID = "playerid";
		string PROPERTY = "property";
		string LANDS = "lands";
		string BUILDINGS = "buildings";
		string MONEY = "money";
		string BANK = "bank";
		string CARDS = "cards";
		
		foreach(int i in RootViewController.shareDelegate.gamedata.playTurnIds)
		{
			Char charData = ViewPlay.delegates.getIdChar(i);
			
			if(charData.char_state == CHAR_STATE_ID.DIED) continue;
			
			Dictionary<string, int> dict = new Dictionary<string, int>();
			
			switch(select_condition)
			{

			case MAGIC_SPEAK_INDEX.C_WALKER:
				if(!charData.isDriveCar() && !charData.isDriveMoto() ) {
					result.Add(i);
				}
				// continue skips the ranking dictionary, so KEY stays null and the list built here
				// is returned as is.
				continue;
			case MAGIC_SPEAK_INDEX.C_MOTOR:
				if(charData.isDriveMoto()) {
					result.Add(i);
				}
				continue;
			case MAGIC_SPEAK_INDEX.C_CAR:
				if(charData.isDriveCar()) {
					result.Add(i);
				}
				continue;
			case MAGIC_SPEAK_INDEX.C_STICK:
				if(charData.stickState() != -1) {
					result.Add(i);
				}
				continue;
			case MAGIC_SPEAK_INDEX.C_MAN:
				if((int)Constants.CHAR_SEXUAL[charData._id] == (int)SEXUAL_ID.MAN) {
					result.Add(i);
				}
				continue;
			case MAGIC_SPEAK_INDEX.C_WOMAN:
				if(Constants.CHAR_SEXUAL[charData._id] == SEXUAL_ID.WOMAN) {
					result.Add(i);
				}
				continue;
			case MAGIC_SPEAK_INDEX.C_PROPERTY:
				KEY = PROPERTY;
				dict.Add(KEY, charData.getTotalProperty());
				break;
				
			case MAGIC_SPEAK_INDEX.C_LANDS:
				KEY = LANDS;
				dict.Add(KEY, ViewPlay.imgBG.checkOwnedLand(charData._id));
				break;
			case MAGIC_SPEAK_INDEX.C_BUILDINGS:
				KEY = BUILDINGS;
				int sum = 0;
				foreach (BuildData pb in ViewPlay.imgBG.searchLandsForOwner(charData._id))
				{
					if(pb.buFloor > 0) {
						sum++;
					}
				}
				dict.Add(KEY, sum);
				break;
			case MAGIC_SPEAK_INDEX.C_MONEY:
				KEY = MONEY;
				dict.Add(KEY, charData.money);
				break;
			case MAGIC_SPEAK_INDEX.C_BANK:
				KEY = BANK;
				dict.Add(KEY, charData.bank);
				break;
			case MAGIC_SPEAK_INDEX.C_CARDS:
				KEY = CARDS;
				dict.Add(KEY, charData.allCards.Count);
				break;
			}
			
			// Each ranked entry carries its player id so the winners can be read back after
			// sorting.
			dict.Add(PLAYERID, i);
			ranks.Add(dict);
		}
		
		if(KEY != null)
		{
			ranks.Sort(CompareKey);
			// After the descending sort the first entry holds the top value; ties are all kept by
			// the equality test below.
			int maximum = ranks[0][KEY];
			foreach (Dictionary<string, int> ipDict in ranks)
			{
				if(maximum == ipDict[KEY])
					result.Add(ipDict[PLAYERID]);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Recomputes the targets, applies the item's effect, and writes one JSON entry per remaining
	/// target into tempBufferArr for claimWhoWorksWaitFor and endMagic.
	/// </summary>
	void updateUseToMagic()
	{
		List<int> choseList = checkMagicRank((MAGIC_SPEAK_INDEX)select_condition);
		
		switch((MAGIC_ITEM)select_item)
		{
		case MAGIC_ITEM.MAGIC_JAIL:
		case MAGIC_ITEM.MAGIC_HOS:
			for (int i = 0; i < choseList.Count; i++)
			{
				int charId = choseList[i];
				Char charData = ViewPlay.delegates.getIdChar(charId);
				
				// Jail and hospital items return each target to NORMAL and clear these state
				// counters directly here.
				charData.char_state = CHAR_STATE_ID.NORMAL;
				charData.zeroStateCount(11);
				charData.zeroStateCount(13);
				charData.zeroStateCount(12);
				charData.zeroStateCount(21);
				charData.zeroStateCount(22);
			}
			break;
		case MAGIC_ITEM.MAGIC_BUILDUP:
			for (int i = 0; i < choseList.Count; i++)
			{
				int charId = choseList[i];
				Char charData = ViewPlay.delegates.getIdChar(charId);
				BuildData buildData = ViewPlay.imgBG.getBuildData(charData.currPos);
				
				if(buildData == null || !buildData.isUpGradable())
				{
					// Removing at i and stepping i back keeps the next player from being skipped.
					// This case keeps only players standing on an upgradable building.
					choseList.RemoveAt(i--);
				}
			}
			break;
		case MAGIC_ITEM.MAGIC_DESTROY:
			for (int i = 0; i < choseList.Count; i++)
			{
				int charId = choseList[i];
				Char charData = ViewPlay.delegates.getIdChar(charId);
				BuildData buildData = ViewPlay.imgBG.getBuildData(charData.currPos);
				
				// Destroy needs a building with at least one floor under the target.
				if(buildData == null || buildData.buFloor == 0)
				{
					choseList.RemoveAt(i--);
				}
			}
			break;
		case MAGIC_ITEM.MAGIC_TURN:
			for (int i = 0; i < choseList.Count; i++)
			{
				int charId = choseList[i];
				Char charData = ViewPlay.delegates.getIdChar(charId);
				// The turn item applies only to players on the street.
				if(!charData.OnStreet())
				{
					choseList.RemoveAt(i--);
				}
			}
			break;
		case MAGIC_ITEM.MAGIC_DESTINY:
			for (int i = 0; i < choseList.Count; i++)
			{
				int charId = choseList[i];
				Char charData = ViewPlay.delegates.getIdChar(charId);
				BuildData buildData = ViewPlay.imgBG.getBuildData(charData.currPos);
				if(buildData == null) 
				{
					choseList.RemoveAt(i--);
				}
			}
			break;
		}
		
		// Replaced, not appended, so entries from an earlier event never carry over.
		ViewPlay.delegates.tempBufferArr = new List<string>();
		for (int i = 0; i < choseList.Count; i++)
		{
			int charId = choseList[i];
			ViewPlay.delegates.tempBufferArr.Add(
				Game.hashWithObjects(string.Empty + charId, "toCharId", string.Empty + select_item, "event_id", "magic", "event").toJson());
		}
		
		string useMagicItemString = Game.hashWithObjects(
			string.Empty + ViewPlay.delegates.getCurrChar()._id, "toCharId", string.Empty + select_item, "event_id", "magic", "event").toJson();
		// If the current player is a target, their entry is moved to the end so the others come
		// first. The match relies on this string being built from the same fields as the loop
		// above.
		if(ViewPlay.delegates.tempBufferArr.Contains(useMagicItemString))
		{
			ViewPlay.delegates.tempBufferArr.Remove(useMagicItemString);
			ViewPlay.delegates.tempBufferArr.Add(useMagicItemString);
		}
	}
	
	/// <summary>
	/// With no remaining target the move just continues; otherwise the first target's board opens
	/// at once.
	/// </summary>
	void endMagic()
	{
		updateUseToMagic();	
		if(ViewPlay.delegates.tempBufferArr.Count == 0)
		{
			ViewPlay.imgBG.goOnMove();
		}
		else
		{
			claimWhoWorksWaitFor(0f);
		}
		
		exitViewWithAnimation(Transition.FADEIN_EXITVIEW);
	}
	
	void nextSpeak()
	{
		setSpeakIdx(speakIndex + 1);
	}
	
	/// <summary>
	/// Sets the dialogue line, then schedules what follows it. Only U_CHOSE schedules nothing, so
	/// the dialogue waits there for the player's item click, which calls this with SHOW_MAGIC.
	/// </summary>
	void setSpeakIdx(int idx)
	{
		speakIndex = idx;
		if(magicStrings == null || !updateStrings)
		{
			updateStrings = true;
			magicStrings = RootViewController.shareDelegate.loadTextfile("Magic");
		}
		message = magicStrings[speakIndex];
		
		// Drops any pending nextSpeak so a direct jump, such as the item click, cannot be followed
		// by a stale step.
		CancelInvoke();
		
		switch((MAGIC_SPEAK_INDEX)speakIndex)
		{
		case MAGIC_SPEAK_INDEX.WELCOME: 
			playSound("Y-4068", "speaking/system/"); 
			Invoke("nextSpeak", 3f);
			break;
		case MAGIC_SPEAK_INDEX.I_CHOSE: 
			Invoke("nextSpeak", 2f);
			break;
		case MAGIC_SPEAK_INDEX.SHOW_CONDITION: 
			// Fills the line's placeholder with the condition text, which uses the same index into
			// the Magic lines.
			message = Game.combine(message, Game.arrayWithObjects(magicStrings[select_condition]));
			Invoke("nextSpeak", 2f);
			break;
		case MAGIC_SPEAK_INDEX.U_CHOSE: 
			playSound("Y-4083", "speaking/system/"); 
			message = Game.combine(message, Game.arrayWithObjects(string.Empty));
			lockButton = false;
			// Opens picking: items and faces fade toward alpha 1 and the wizard toward 0 over 0.4
			// seconds.
			StartCoroutine(item_color.fade(0.4f, 1, Fade.CycleOnce_FadeIn, WrapMode.Once));
			StartCoroutine(char_color.fade(0.4f, 1, Fade.CycleOnce_FadeIn, WrapMode.Once));
			StartCoroutine(witch_color.fade(0.4f, 0, Fade.CycleOnce_FadeIn, WrapMode.Once));
			break;
		case MAGIC_SPEAK_INDEX.SHOW_MAGIC: 
			playSound("Y-4096", "speaking/system/");
			item_color.color = new Color(1, 1, 1, 0.5f);
			StartCoroutine(char_color.fade(0.4f, 0, Fade.CycleOnce_FadeIn, WrapMode.Once));
			StartCoroutine(witch_color.fade(0.4f, 1, Fade.CycleOnce_FadeIn, WrapMode.Once));
			// Starts the ending chain: animation1 at 1.2 s, animation2 3 s later, animation3 0.8 s
			// after that, and endMagic after 1.2 more, about 6.2 s in all.
			Invoke("animation1", 1.2f);
			break;
			
		default:
			break;
		}
	}
	
	void animation1()
	{
		// Pulses the background overlay over the faces while the magic plays.
		StartCoroutine(bg_color.fade(1.2f, 1, Fade.FadeInOut, WrapMode.PingPong));
		Invoke("animation2", 3);
	}
	
	void animation2()
	{
		// The wizard is hidden outright here rather than faded.
		witch_color.color.a = 0;
		StartCoroutine(char_color.fade(0.4f, 1, Fade.FadeInOut, WrapMode.PingPong));
		Invoke("animation3", 0.8f);
		
	}
	
	void animation3()
	{
		StartCoroutine(char_color.fade(0.4f, 1, Fade.CycleOnce_FadeIn, WrapMode.Once));
		Invoke("endMagic", 1.2f);
		
	}

}
