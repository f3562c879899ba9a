/*
 * Caches each character's message lines, loaded from a text file named after the character id and
 * split into groups. loadFromIDs resets the cache and loads a list of characters. arrayWithCharID
 * returns one group and stringWithCharID one line from it. Both return null for an unloaded
 * character or an out-of-range type or index. deleteSelf clears and drops the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CHARS_MSG {

	public CHARS_MSG ()
	{
	}
	
	
#region CHARS_MSG
	static Hashtable _CHARS_MSG = null;
	public static void deleteSelf(){
		if (_CHARS_MSG != null) {
			_CHARS_MSG.Clear();
		}
		_CHARS_MSG = null;
	}
	
	public static void loadFromID(int charid) {
		// Uses the cache without creating it, so loadFromIDs or arrayWithCharID must have set it
		// up first; ids already loaded are skipped.
		if (_CHARS_MSG.ContainsKey(string.Empty+charid)) return;
		string val = "Char" + (charid + 1) + "String";
	    List<string> arrays = RootViewController.shareDelegate.loadTextfile(val);
        List<List<string>> allCharString = new List<List<string>>();

        List<string> c = new List<string>();
        foreach (string name_a in arrays) {
            // A line starting with "//" closes the current group: ["//","a","b","//","c"] gives
            // [["a","b"],["c"]]. Empty groups are dropped, except the last, which is always added.
            if (name_a.StartsWith("//")) {
                if (c.Count > 0) {
                    allCharString.Add(c);
                }
                c = new List<string>();
                continue;
            }
            c.Add(name_a);
        }
        allCharString.Add(c);
		_CHARS_MSG.Add(string.Empty+charid, allCharString);
	}
	
	public static void loadFromIDs(List<int> charids){
		if(_CHARS_MSG == null)
		   _CHARS_MSG = new Hashtable();
		else
			_CHARS_MSG.Clear();
		
		foreach(int charid in charids){
			loadFromID(charid);
		}
	}
	
	public static List<string> arrayWithCharID(int charid, int type) {
		if(_CHARS_MSG == null)
			_CHARS_MSG = new Hashtable();
		
		string key = string.Empty+charid;
		List<List<string>> allCharString = (List<List<string>>)_CHARS_MSG[key];
		if(allCharString == null)
		{
			// Only type 15 loads an uncached character on demand; other types return null until
			// loadFromIDs has loaded it.
			if(type == 15)
			{
				loadFromID(charid);
				allCharString = (List<List<string>>)_CHARS_MSG[key];
				if(allCharString==null || type < 0 || type >= allCharString.Count) {
					Debug.Log("allCharString out of array's range #2");
					return null;
				}
                return allCharString[type];
			}
			else
			{
				Debug.Log("allCharString out of array's range #2");
				return null;
			}
		}
		
		if(type < 0 || type >= allCharString.Count) {
			Debug.Log("allCharString out of array's range");
			return null;
		}
        return allCharString[type];
	}

    public static string stringWithCharID(int charid, int type, int index) {
		List<string> sArrays = arrayWithCharID(charid, type);
		if(sArrays == null)
			return null;
		
        if (index < 0 || index >= sArrays.Count) {
            Debug.Log("allCharString out of array's range");
            return null;
        }
        return sArrays[index];
	}
#endregion
}
