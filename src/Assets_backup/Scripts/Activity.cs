using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// What the server sent about gifts, notices and the game events ("EVENT-<id>" in gameActivityList); empty until it answers.
public class Activity
{
	public static List<Hashtable> giftList = new List<Hashtable>();
	public static List<Hashtable> noticeList = null;
	public static List<Hashtable> activityList = new List<Hashtable>();
	public static List<Hashtable> lotteryActivityList = null;
	public static Hashtable gameActivityList = new Hashtable();
	public static Hashtable dailyActivity = new Hashtable();
	public static int daily_day = 0;
	public static int collected = 0;
	public static int collect_valid = 0;
	public static bool giftDownloaded = false;
	public static bool actDownloaded = false;

	// the id of the running event of a type ("collect": NPC 807 and its rewards, "stick": the gods handed out on event days)
	private static string event_id(string type)
	{
		foreach (DictionaryEntry e in gameActivityList)
		{
			if ("" + ((Hashtable)e.Value)["Type"] == type)
			{
				return ("" + e.Key).Substring("EVENT-".Length);
			}
		}
		return null;
	}

	public static string collect_event_id()
	{
		return event_id("collect");
	}

	public static string stick_event_id()
	{
		return event_id("stick");
	}

	public static bool collect_event_time_valid()
	{
		return collect_event_id() != null;
	}

	public static bool isRead(string id)
	{
		return PlayerPrefs.GetInt("activityRead" + id, 0) == 1;
	}

	public static void doRead(string id)
	{
		PlayerPrefs.SetInt("activityRead" + id, 1);
	}
}
