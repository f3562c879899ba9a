using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// The Chinese (lunar) date of a Gregorian day, for the lunar holidays (GameData.getChineseCalendar).
/// </summary>
public class LunarCalendar : MonoBehaviour {
	static LunarCalendar _LunarCalendar = null;
	static ChineseLunisolarCalendar calendar = new ChineseLunisolarCalendar();
	DateTime date = DateTime.Today;

	public static LunarCalendar delegates() {
		return _LunarCalendar;
	}

	void Awake() {
		_LunarCalendar = this;
	}

	public void setGregorian(int year, int month, int day) {
		date = new DateTime(year, month, day);
	}

	//"year/month/day" in numbers, the year left empty without withYear ("/8/15"); a leap month has the number
	//of the month it repeats
	public string getChineseDateIntString(bool withYear) {
		int year = calendar.GetYear(date);
		int month = calendar.GetMonth(date);
		int leap = calendar.GetLeapMonth(year);
		if (leap > 0 && month >= leap) month--;
		return (withYear ? "" + year : "") + "/" + month + "/" + calendar.GetDayOfMonth(date);
	}
}
