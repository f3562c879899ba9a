/*
 * Holds static lookup tables for one map: land, stock and holiday name lists loaded through
 * RootViewController.shareDelegate, and land cost and fee rows parsed from a price text resource.
 * loadAllFromMapID clears every table, reloads the names and then parses the prices. loadFromMapID
 * swaps only the names and leaves the price rows as they were. Name getters taking an index log
 * and return null when the list is absent or the index falls outside it. Cost and fee lookups
 * return 0 past their tables.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MAPS_INFO{
	public MAPS_INFO(){

	}
	static List<string>	ID_LAND_COST;
	static List<string>   ID_LAND_FEE = null;

	static List<string>	_LAND_NAME;
	static List<string>	_STOCK_NAME;
	static List<string>	_HOLIDAY_NAME;

	public static void deleteLanguage(){
		
		if(_LAND_NAME != null){
			_LAND_NAME.Clear();
		}
		_LAND_NAME = null;
		
		if(_HOLIDAY_NAME != null){
			_HOLIDAY_NAME.Clear();
		}
		_HOLIDAY_NAME = null;
		
		if(_STOCK_NAME != null){
			_STOCK_NAME.Clear();
		}
		_STOCK_NAME = null;
		
	}
	
	
	
	public static void deleteSelf(){
		deleteLanguage();
		if(ID_LAND_FEE != null){ 
			ID_LAND_FEE.Clear();
		}
		ID_LAND_FEE = null;
		
		if(ID_LAND_COST != null){ 
			ID_LAND_COST.Clear();
		}
		ID_LAND_COST = null;
	}
	
	
	public static void loadAllFromMapID(string mapid){
		
		deleteSelf();
		loadFromMapID(mapid);
		
		ID_LAND_COST = new List<string>();
		ID_LAND_FEE = new List<string>();
		
		// With path empty, the resource loaded is "text/price_" followed by the map id.
		string name = "price_" + mapid;
		string path = "";
		
		TextAsset map = Resources.Load ("text/" + path + name) as TextAsset;
		string def = map.text;
		
		//去空格 去换行 去换行符
		def =  def.Replace (" ","");
		def =  def.Replace ("\t","");
		// This replacement runs before newlines are dropped, so a row broken after a comma keeps
		// its commas joined.
		def =  def.Replace (",\n",",");
		def =  def.Replace ("\n","");
		string [] text_lines = def.Split (new string[]{";"}, StringSplitOptions.None);
		
		foreach(string text_line in text_lines)
		{
			string	text_line2 = text_line;
			//去等号
			text_line2 =  text_line2.Replace ("=","");
			//去列分隔线
			text_line2 =  text_line2.Replace ("},","");
			text_line2 =  text_line2.Replace ("}","");
			// Example: the chunk "ID_LAND_COST={{1,2},{3,4}}" becomes "ID_LAND_COST{{1,2{3,4" and
			// splits into the key, "", "1,2" and "3,4".
			string [] key_value = text_line2.Split (new string[]{"{"}, StringSplitOptions.None);
			List<string> arrayValue = new List<string>(key_value);
			// RemoveAt drops the key, and Remove drops only the first empty entry. That leaves one
			// comma-separated row per land.
			arrayValue.RemoveAt(0);
			arrayValue.Remove(string.Empty);
			// Keys are matched by prefix. A chunk with neither key is ignored.
			if( key_value[0].StartsWith("ID_LAND_COST") )
				ID_LAND_COST = arrayValue;
			if( key_value[0].StartsWith("ID_LAND_FEE"))
				ID_LAND_FEE = arrayValue;
		}
	}
	
	public static void loadFromMapID(string mapid){
		deleteLanguage();
		_LAND_NAME = RootViewController.shareDelegate.loadTextfile("LandName_"+mapid);
		_HOLIDAY_NAME = RootViewController.shareDelegate.loadTextfile("Holiday_"+mapid);
		_STOCK_NAME = RootViewController.shareDelegate.loadTextfile("StockName_"+mapid, new string[]{"\t/"}, "\n");
	}
	
	
	

	
	public static List<string> LAND_NAME()
	{
		return _LAND_NAME;
	}
	public static List<string> STOCK_NAME(){
		return _STOCK_NAME;
	}
	public static List<string> HOLIDAY_NAME(){
		return _HOLIDAY_NAME;
	}
    public static string LAND_NAME(int index)
    {
        if (_LAND_NAME == null || index < 0 || index >= _LAND_NAME.Count)
        {
            Debug.Log("LAND_NAME out of range");
            return null;
        }
        return _LAND_NAME[index];
    }
    public static string STOCK_NAME(int index)
    {
        if (_STOCK_NAME == null || index < 0 || index >= _STOCK_NAME.Count)
        {
            Debug.Log("STOCK_NAME out of range");
            return null;
        }
        return _STOCK_NAME[index];
    }
    public static string HOLIDAY_NAME(int index)
    {
        if (_HOLIDAY_NAME == null || index < 0 || index >= _HOLIDAY_NAME.Count)
        {
            Debug.Log("HOLIDAY_NAME out of range");
            return null;
        }
        return _HOLIDAY_NAME[index];
    }
	
	public static int TLandFee( int buildId, int floor )
	{
		// Floors 6 and up yield 0 without touching the constant tables.
		if(floor < 6)
			return Constants._LAND_FEE_[buildId][floor];
		return 0;
	}
	
	public static int TLandCost( int buildId, int floor )
	{
		if(floor < 6)
			return Constants._LAND_COST_[buildId][floor] * RootViewController.shareDelegate.gamedata.govPriceIndex;
		return 0;
	}
	
	
	public static int LandCost(int landId, int floor)
	{
		
		if(ID_LAND_COST != null && landId < ID_LAND_COST.Count){
			// Example: for row "100,200" with govPriceIndex 2, floor 1 gives 400 and floor 2 gives
			// 0.
			string [] val = ID_LAND_COST[landId].Split(new char[]{','});
			if( floor < val.Length ){
				return int.Parse(val[floor])*RootViewController.shareDelegate.gamedata.govPriceIndex;
			}
		}
		return 0;
	}
	
	public static int LandFee(int landId, int floor)
	{	
		if(ID_LAND_FEE != null && landId < ID_LAND_FEE.Count){
			string [] val = ID_LAND_FEE[landId].Split(new char[]{','});
			if( floor < val.Length ){
				// Fees use a fixed factor of 3 instead of the price index.
				return int.Parse(val[floor])*3;
			}
		}
		return 0;
	}
}
