/*
 * Holds the game's text tables in static lists and turns event codes into display strings.
 * loadFromFile must run before any lookup: it splits the String text file into numbered message
 * groups, then loads the CharInfo table. deleteSelf drops both, so lookups fail until the next
 * load. Codes 32 to 34 go to map data, codes at or past the group count go to per-character
 * messages, and the rest index the groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RichMan;

public class SYSTEM_MSG {
	private static List<List<string>> _SYSTEM_MSG = null;
	private static List<string> _CHAR_INFO;
	
	
	public static void deleteSelf() {
		if (_SYSTEM_MSG != null) _SYSTEM_MSG.Clear();
		_SYSTEM_MSG = null;
		if (_CHAR_INFO != null) _CHAR_INFO.Clear();
		_CHAR_INFO = null;
	}
	
	
	public static void loadFromCharFile() {
		_CHAR_INFO = RootViewController.shareDelegate.loadTextfile("CharInfo");
	}
	
	public static void loadFromFile() {
		if (_SYSTEM_MSG == null) {
			_SYSTEM_MSG = new List<List<string>>();
		} else {
			_SYSTEM_MSG.Clear();
		}
		
		List<string> dataStrAry = RootViewController.shareDelegate.loadTextfile("String");
		List<string> dataStrAryInside = new List<string>();
		// A line starting with "//" closes the current group, which is added only if non-empty, so
		// consecutive separators create no index; the final group is always added, even when
		// empty.
		foreach(string data in dataStrAry) {
			if (data.StartsWith("//")) {
				if (dataStrAryInside.Count > 0) _SYSTEM_MSG.Add(dataStrAryInside);
				dataStrAryInside = new List<string>();
				continue;
			}  
			dataStrAryInside.Add(data);
		}
		_SYSTEM_MSG.Add(dataStrAryInside);
		
		loadFromCharFile();
	}
	
	public static string charsound(int charid) {
		// _CHAR_INFO is a flat table of 13 columns per row with row 0 as the header, so charid 0
		// reads index 25 here and index 15 in charintro.
		string result = _CHAR_INFO[(charid+1)*13+12];
		return result;
	}
	public static string charintro(int charid) {
		string result = _CHAR_INFO[(charid+1)*13+2];
		return result;
	}
	
	public static string charinfo(int charid) {
		string charInfoStr = string.Empty;
		// Columns 3 to 11 print as header label plus value. Odd columns up to 8 end with tabs so
		// two fields share a line, and the others end the line; a "？" value is skipped and only
		// ensures a line break.
		for(int idx=3;idx<12;idx++)
		{
			string column = _CHAR_INFO[idx];
			string colBody = _CHAR_INFO[(charid+1)*13 + idx];
			if(colBody.Equals("？")) {
				if(idx%2==0 || idx>8) {
					if(!charInfoStr.EndsWith("\n")) charInfoStr += "\n";
				}
			} else {
				charInfoStr += column;
				charInfoStr += colBody;
				if(idx%2==0 || idx>8) {
					charInfoStr += "\n";
				} else {
					charInfoStr += "\t\t";
				}
			}
		}
		return charInfoStr;
	}
	
    public static List<string> msgsType(int events) {
        int eventType = events / 10000;
        if (eventType == 32) return MAPS_INFO.LAND_NAME();
        if (eventType == 33) return MAPS_INFO.STOCK_NAME();
        if (eventType == 34) return MAPS_INFO.HOLIDAY_NAME();
        if (eventType >= _SYSTEM_MSG.Count) {
            // For events 360512, eventType is 36 and charid is 5, giving logtype 1 when 36 is at
            // or past the group count.
            int charid = (events % 10000) / 100;
            int logtype = eventType - 35;
            return CHARS_MSG.arrayWithCharID(charid, logtype);
        } else {
            return _SYSTEM_MSG[eventType];        
        }
    }
    
	public static string msgType(int _event, int strid = 0, System.Collections.ArrayList constArr = null) {
		string result = string.Empty;
		if (_event == 32) {
			result = MAPS_INFO.LAND_NAME(strid);
		} else if (_event == 33) {
			result = MAPS_INFO.STOCK_NAME(strid);
		} else if (_event == 34) {
			result = MAPS_INFO.HOLIDAY_NAME(strid);
		} else {
			if (_event >= _SYSTEM_MSG.Count) {
				// strid packs character and index, so 512 gives charid 5 and index 12.
				int charid = strid / 100;
				int logtype = _event - 35;
				strid = strid % 100;
				result = CHARS_MSG.stringWithCharID(charid, logtype, strid);
			} else {
				// An out-of-range index leaves result as the empty string rather than null, so the
				// null check below does not fire for it.
				if (strid >= 0 && strid < _SYSTEM_MSG[_event].Count) {
					result = _SYSTEM_MSG[_event][strid];
				}
			}			
		}
        if (result == null)  {
			Debug.Log ("msgType out of range");
            return string.Empty;
		}        
		return Game.combine(result, constArr);
	}
	
	public static void mylog(string message) {
	}
	
}
