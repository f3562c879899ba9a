/*
 * Stores ArrayList and Hashtable values in PlayerPrefs as JSON strings through MiniJSON and reads
 * them back. Helpers convert between ArrayList and List<int>. Others read typed values one at a
 * time from an enumerator over decoded data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsJ : MonoBehaviour {

	public static void SetArrayList(string key, ArrayList arrayList)
	{
		string value = MiniJSON.jsonEncode(arrayList);
		PlayerPrefs.SetString(key, value);
	}
	
	public static ArrayList GetArrayList(string key)
	{
		string data = PlayerPrefs.GetString (key);
		// The cast assumes the stored JSON is an array; GetHashtable below assumes an object.
		ArrayList arrayList = (ArrayList)MiniJSON.jsonDecode (data);
		return arrayList;
	}
	
	public static void SetHashtable(string key, Hashtable hashtable)
	{
		PlayerPrefs.SetString (key,MiniJSON.jsonEncode (hashtable));
	}
	
	public static Hashtable GetHashtable(string key)
	{
                Hashtable hashtable = (Hashtable)MiniJSON.jsonDecode (PlayerPrefs.GetString (key));
		return hashtable;
	}
	
	public static List<int> ConvertIntArray(ArrayList objArray)
	{
		List<int> array = new List<int>(objArray.Count);
		for(int i=0; i<objArray.Count; i++){
			// Converts through each element's text, so any element whose text is an integer works,
			// whatever its stored type.
			array.Add(int.Parse(string.Empty+objArray[i]));
		}
		return array;
	}
	
	public static ArrayList ConvertArray(List<int> objArray)
	{
		ArrayList array = new ArrayList(objArray.Count);
		for(int i=0; i<objArray.Count; i++){
			array.Add(objArray[i]);
		}
		return array;
	}
	
	public static int NextInt(IEnumerator enumerator)
	{
		// Each Next call consumes one element, so reads must follow the order the values were
		// written. When the enumerator runs out, the helpers return 0, false, an empty string or
		// null instead of throwing.
		bool hasNext = enumerator.MoveNext();
		if(!hasNext)
			return 0;
		return int.Parse(string.Empty+ enumerator.Current);
	}
		
	public static bool NextBool(IEnumerator enumerator)
	{
		bool hasNext = enumerator.MoveNext();
		if(!hasNext)
			return false;
		return bool.Parse(string.Empty+ enumerator.Current);
	}
	
	public static string NextString(IEnumerator enumerator)
	{
		bool hasNext = enumerator.MoveNext();
		if(!hasNext)
			return string.Empty;
		return string.Empty+enumerator.Current;
	}
	
	public static ArrayList NextArray(IEnumerator enumerator)
	{
		bool hasNext = enumerator.MoveNext();
		if(!hasNext)
			return null;
		return (ArrayList)enumerator.Current;
	}
	
	public static List<int> NextIntArray(IEnumerator enumerator)
	{
		bool hasNext = enumerator.MoveNext();
		if(!hasNext)
			return null;
		return ConvertIntArray((ArrayList)enumerator.Current);
	}
}
