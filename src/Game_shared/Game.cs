/*
 * Static helpers for a card game, which do three jobs. The first is text formatting: template
 * substitution, number formatting, and anchor names mapped to Unity text anchors and pixel
 * offsets. The second is picking AI characters for open seats and setting their outfits. The third
 * is a shared card buffer held on RootViewController.shareDelegate.gamedata. washCardBuffer
 * refills and shuffles that buffer, and then takes out every card already held by a player.
 * getCard and getCards read from the front of the buffer without removing anything, while
 * getNoRepeatCards takes each card it draws out of the buffer.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Game {

	public static List<string> intToStringList(int[] intarray){
		List<string> list = new List<string> ();
		foreach (int value in intarray) {
			list.Add(string.Empty + value);
		}
		return list;
	}

	/// <summary>
	/// Same conversion as intToStringList, joined with commas: {1,2,3} gives "1,2,3", and an empty
	/// array gives an empty string.
	/// </summary>
	public static string intToString(int[] intarray){
		List<string> list = new List<string> ();
		foreach (int value in intarray) {
			list.Add(string.Empty + value);
		}
		return string.Join(",", list.ToArray());
	}

	public static ArrayList arrayWithObjects(params object [] args){
		ArrayList list = new ArrayList ();
		for (int i=0; i<args.Length; i++) {
			list.Add(args[i]);
		}
		return list;
	}

	/// <summary>
	/// Arguments come in value-then-key pairs, so ("a", 1) stores key 1 with value "a"; an odd
	/// count throws an index error on the last pair.
	/// </summary>
	public static Hashtable hashWithObjects(params object[] args){
		Hashtable list = new Hashtable();
		for (int i=0; i<args.Length; i+=2) {
			list[args[i+1]] = args[i];
		}
		return list;
	}

    /// <summary>
    /// Any name not listed, including "arc_tl", falls back to UpperLeft.
    /// </summary>
    public static TextAnchor toTextAnchor_from(string info_anchor)
    {
        switch (info_anchor)
        {
            case "arc_tc":
                return TextAnchor.UpperCenter;
            case "arc_tr":
                return TextAnchor.UpperRight;
            case "arc_cl":
                return TextAnchor.MiddleLeft;
            case "arc_cc":
                return TextAnchor.MiddleCenter;
            case "arc_cr":
                return TextAnchor.MiddleRight;
            case "arc_bl":
                return TextAnchor.LowerLeft;
            case "arc_bc":
                return TextAnchor.LowerCenter;
            case "arc_br":
                return TextAnchor.LowerRight;
        }
        return TextAnchor.UpperLeft;
    }

    /// <summary>
    /// Offset of the anchor point from the top-left corner, with y growing downward; only the last
    /// two characters are checked, and an unknown suffix gives zero. For example, "arc_cr" with
    /// size (100,40) gives (100,20).
    /// </summary>
    public static Vector2 arc_origin(string anchor, Vector2 size)
    {
        Vector2 origin = Vector2.zero;

        if (anchor.EndsWith("tc"))
        {
            origin.x += size.x / 2;
        }
        else if (anchor.EndsWith("tr"))
        {
            origin.x += size.x;
        }
        else if (anchor.EndsWith("cl"))
        {
            origin.y += size.y / 2;
        }
        else if (anchor.EndsWith("cc"))
        {
            origin.x += size.x / 2;
            origin.y += size.y / 2;
        }
        else if (anchor.EndsWith("cr"))
        {
            origin.x += size.x;
            origin.y += size.y / 2;
        }
        else if (anchor.EndsWith("bl"))
        {
            origin.y += size.y;
        }
        else if (anchor.EndsWith("bc"))
        {
            origin.x += size.x / 2;
            origin.y += size.y;
        }
        else if (anchor.EndsWith("br"))
        {
            origin.x += size.x;
            origin.y += size.y;
        }
        return origin;
    }

    public static int plusInt(int a, int b)
    {
        // Clamps only when a is positive and the sum would pass int.MaxValue: 2147483640 + 10
        // returns int.MaxValue.
        if (a > 0 && int.MaxValue - a < b)
            return int.MaxValue;
        return a + b;
    }

    /// <summary>
    /// Template text comes before the first "//" and constants after the last, separated by "/".
    /// Each bracketed placeholder is dropped and its "]" is replaced by the next constant in order.
    /// "Hi [x], you have [y]//Tom/3" gives "Hi Tom, you have 3"; more placeholders than constants
    /// throws an index error.
    /// </summary>
    public static string parseSysString(string string_){
		// Replaced before splitting, so a "/n" sequence never reaches the splitting or
		// substitution.
		string_ = string_.Replace ("/n", Environment.NewLine);

		string [] wordsArr = string_.Split(new string[]{"//"},StringSplitOptions.None);
		if (wordsArr.Length == 1)
			return string_;
		string [] constsArr = wordsArr[wordsArr.Length - 1].Split(new string[]{"/"},StringSplitOptions.None);
		
		string tmpString = wordsArr[0];
		string retString = string.Empty;
		bool av_bFind = false;
		
		int eraseCount = 0;
		for (int i=0; i<tmpString.Length; i++) {
			string tmp = tmpString.Substring (i, 1);
			if (tmp.Equals( "[")) {
				av_bFind = true;
			} else if (tmp.Equals( "]")) {
				av_bFind = false;
				retString += constsArr[eraseCount++];
			} else if (av_bFind == false) {
				retString += tmp;
			}
		}
		
		return retString;
	}
	/// <summary>
	/// Builds the "template//c1/c2" form that parseSysString expects; a null list leaves a trailing
	/// "//" with no constants.
	/// </summary>
	public static string combine(string parseString, ArrayList consts){

		parseString += "//";
		if(consts != null)
		{
			foreach(object obj in consts)
			{
				parseString += obj;
				if(consts.IndexOf(obj) < consts.Count - 1)
				{
					parseString += "/";
				}
			}
		}
		return parseSysString(parseString);
	}

	public static string stringToFloat(string number)
	{
		string result = string.Empty;
		string[] split = number.Split ("."[0]);
		if(split.Length > 2)
		{
			result = split[0] + "." + split[1] + split[2];
		}else{
			result = number;
		}
		return result;
	}

	public static string numberCommaFormat (double number)
	{
		// Group separators with up to two decimals, in the current culture: 1234567.891 gives
		// "1,234,567.89".
		return string.Format ("{0:#,0.##}", number);
	}
	
	/// <summary>
	/// Returns a random permutation of 0..size-1 by redrawing until every index appears; a size of
	/// zero or less returns an empty list.
	/// </summary>
	public static List<int> randWash(int size)
	{
		List<int> randIndexes = new List<int> ();
		while (size > 0 && randIndexes.Count < size) {
			int index = UnityEngine.Random.Range(0,size);
			if(!randIndexes.Contains(index))
			{
				randIndexes.Add(index);
			}
		}
		return randIndexes;
	}

    public static void changeRandAI()
    {
        // Candidates start as the enabled AI characters, minus any already seated in playTurnIds.
        List<int> wantRandWordIndex = RootViewController.shareDelegate.gamedata.getEnableAIChars ();

        for (int i=0; i<wantRandWordIndex.Count; i++) {
			int tmp = wantRandWordIndex[i];
            if (!RootViewController.shareDelegate.gamedata.playTurnIds.Contains(tmp)) {
                continue;
            }
			wantRandWordIndex.RemoveAt(i--);
		}
        
        // Removes earlier copies of duplicates, so hash.Count is the number of distinct
        // candidates.
        List<int> hash = new List<int>(wantRandWordIndex);
		for (int i=0; i<hash.Count; i++) {
            int check = hash[i];
            for(int j = i + 1;j<hash.Count;j++)
            {
                if (check == hash[j])
                {
                    hash.RemoveAt(i--);
                    break;
                }
            }
        }
        int maxCount = RootViewController.shareDelegate.gamedata.aiCharId.Count;

        // If there are too few distinct candidates, it pads from the current aiCharId list. It
        // starts at a random offset and wraps around, adding only ids not already present.
        if (hash.Count < maxCount)
        {
            int repeatCount = maxCount - hash.Count;
            int time = 0;
            int index = Constants.rand.Next(maxCount);
            while (time < repeatCount ) {
				int tmp = RootViewController.shareDelegate.gamedata.aiCharId[index];
				if(!wantRandWordIndex.Contains(tmp))
				{
					wantRandWordIndex.Add(tmp);
				}

				time++;
                index++;
                index %= maxCount;
			}
		}
        RootViewController.shareDelegate.gamedata.aiCharId.Clear();
		// randIndexes has maxCount entries. Every seat filled and every retry uses one, so
		// together they must stay within maxCount, and the candidate list must hold at least
		// maxCount entries.
		List<int> randIndexes = randWash (maxCount);
		
		int count = 0;
        int index_count = 0;
        for (; count < RootViewController.shareDelegate.gamedata.playTurnIds.Count; count++)
        {
            Char playchar = ViewPlay.delegates.getChar(count);
            // Only AI seats with useAI false get a new character.
            if (playchar.isAI == false || playchar.useAI == true)
            {
                continue;
            }

            int conditionIndex = wantRandWordIndex[randIndexes[index_count++]];
            
            for (int subindex=0; subindex<count; subindex++)
            {
                if (conditionIndex == RootViewController.shareDelegate.gamedata.playTurnIds[subindex])
                {
                    // The candidate is already seated earlier, so count is stepped back and the
                    // same seat is retried with the next random index.
                    count--;
                    conditionIndex = -1;
                    break;
                }
            }
            if (conditionIndex == -1)
            {
                continue;
            }
            RootViewController.shareDelegate.gamedata.playTurnIds[count] = conditionIndex;
            RootViewController.shareDelegate.gamedata.aiCharId.Add(conditionIndex);
            
            // Runs unless both the suit id and the next suit are 0.
            if (GameData.char_suit_id(conditionIndex) != 0 || GameData.char_suit_id(conditionIndex) != GameData.char_nextsuit(conditionIndex))
            {
                int av_char_id = conditionIndex;
                List<int>wearSuitList = GameData.char_suits(conditionIndex);

                if (wearSuitList.Count == 0)
                {
                    GameData.wearSuit[av_char_id] = GameData.char_suit_id(conditionIndex);
                }
                else if (wearSuitList.Count > 1)
                {
                    // Adds the entries after the first a second time, so they are weighted double:
                    // {a,b,c} becomes {a,b,c,b,c}, giving a 1/5 chance and b and c 2/5 each. A
                    // list with exactly one entry leaves wearSuit unchanged.
                    List<int> removeBaseIdList = new List<int>(wearSuitList);
                    for (int removeindex = 1; removeindex < wearSuitList.Count; removeindex++)
                    {
                        removeBaseIdList.Add(wearSuitList[removeindex]);
                    }
                    wearSuitList = removeBaseIdList;
                    GameData.wearSuit[av_char_id] = wearSuitList[Constants.rand.Next() % wearSuitList.Count];
                }
                // Saves the chosen suit under the key "wearSuit" plus the character id.
                EncryptedPlayerPrefs.SetInt("wearSuit" + av_char_id, GameData.wearSuit[av_char_id]);
            }
        }
    }

    public static void removeBufferCard(int cardid)
    {
        // Removes only the first copy; an absent id does nothing.
        int time = RootViewController.shareDelegate.gamedata.cardBufferArr.IndexOf(cardid);
        if (time != -1)
        {
            RootViewController.shareDelegate.gamedata.cardBufferArr.RemoveAt(time);
        }
    }

	/// <summary>
	/// Reads the front card without removing it, reshuffling first if the buffer is empty.
	/// </summary>
	public static int getCard(){
        if (RootViewController.shareDelegate.gamedata.cardBufferArr.Count == 0)
        {
            washCardBuffer();
        }
        return RootViewController.shareDelegate.gamedata.cardBufferArr[0];
	}

	/// <summary>
	/// Reshuffles only when fewer than size cards remain; size larger than a freshly washed buffer
	/// throws.
	/// </summary>
	public static ArrayList getCards(int size){
		ArrayList arr = new ArrayList ();
        if (RootViewController.shareDelegate.gamedata.cardBufferArr.Count < size)
        {
            washCardBuffer();
        }
        for (int i=0; i<size; i++) {
            arr.Add(RootViewController.shareDelegate.gamedata.cardBufferArr[i]);
		}
		return arr;
	}

    public static ArrayList getNoRepeatCards(int size, bool addback) {
		ArrayList returnArr = new ArrayList(); 
		ArrayList arr = new ArrayList();
        // Allows one copy of each card for up to five cards, and two copies above that.
        int maxmaxCount = size > 5 ? 2 : 1;

        while (returnArr.Count < size)
        {
            int av_cardId = getCard();
            int find = 0;
            foreach (int compareCard in returnArr)
            {
                if (compareCard == av_cardId)
                {
                    find++;
                }
            }
            if (find < maxmaxCount)
            {
                returnArr.Add(av_cardId);
            }
            
            // With addback, arr collects only the draws that were rejected; without it, arr
            // collects every drawn card.
            if ((addback == true) && (find >= maxmaxCount) || (addback == false))
            {
                arr.Add(av_cardId);
            }
            // Every draw leaves the buffer, accepted or not, so getCard sees the next card on the
            // following pass.
            removeBufferCard(av_cardId);
		}
        if (addback)
        {
            // Rejected cards go back to the front of the buffer in draw order. For example,
            // drawing 5,5,7,9 for size 3 returns {5,7,9} and reinserts 5. The second result is
            // then null.
            for (int i = 0; i < arr.Count; i++)
            {
                int av_temp = (int)arr[i];
                RootViewController.shareDelegate.gamedata.cardBufferArr.Insert(i, av_temp);
            }
            arr.Clear();
            arr = null;
        }
		return new ArrayList ( new object[]{ returnArr, arr } );
	}
    
	/// <summary>
	/// Builds one entry per valid copy of each usable card and shuffles the deck with randWash. It
	/// skips _CARD_JEREMY_ when ownedChars[12] is 0.
	/// </summary>
	public static void washCardBuffer(){
        RootViewController.shareDelegate.gamedata.cardBufferArr.Clear();
		
		List<int> cardNumArr = new List<int> ();
		foreach (int cardnum in Constants._USEFUL_CARD_) {
            CARD_ID cardid = (CARD_ID)cardnum;
            if (cardid == CARD_ID._CARD_JEREMY_)
            {
                if (GameData.ownedChars[12] == 0)
                {
                    continue;
                }
            }
            for (int cardCount = 0; cardCount < Constants._CARD_VALID_NUMBER_[cardnum]; cardCount++)
            {
				cardNumArr.Add(cardnum);
			}
		}
        List<int> randIndexes = randWash (cardNumArr.Count);
		foreach (int index in randIndexes) {
            RootViewController.shareDelegate.gamedata.cardBufferArr.Add(cardNumArr[index]);
		}

        // Takes one copy of each card in a seated player's hand out of the buffer, so held cards
        // are not dealt again; seats with no character are skipped.
        foreach(object temp in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char av_playchar = ViewPlay.delegates.getIdChar(int.Parse("" + temp));
            if (av_playchar == null)
            {
                continue;
            }
            foreach (object avcard in av_playchar.allCards)
            {
                removeBufferCard(int.Parse("" + avcard));
            }
        }
	}
	
	public Game ()
	{
	}

    private static Dictionary<string, int> xt;
	
}
