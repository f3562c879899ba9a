using UnityEngine;

// What this build of the game is for: its sale channel (APP_SALE_MODE), what the channel has (login, asset bundles, the
// Christmas party), its languages and its music.
public static class MySettings
{
	// Sale channels. 0..15 are the map-sale builds whose numbers the decompiled Char.cs uses: 2..8 the CM ones, 9/10 the
	// CMJP ones, 11..15 the SWD ones; the others follow in no known order.
	public enum SALE_MODE {
		_SALE_NORMAL_, _SALE_GP_MAP_,
		_SALE_W9_MAP_, _SALE_CM_MAP_, _SALE_HB_MAP_, _SALE_CT_MAP_, _SALE_HB_CT_MAP_, _SALE_MM_MAP_, _SALE_HB_MM_MAP_,
		_SALE_HB_JP_MAP_, _SALE_CM_JP_MAP_,
		_SALE_SWD_CM_, _SALE_HB_SWD_CM_, _SALE_HB_DUOKU_SWD_CM_, _SALE_HB_360_SWD_CM_, _SALE_W9_SWD_CM_,
		_AMAZON, _N91, _CH, _CHINA_MOBILE, _ELONGAME, _ANDIRD, _ANDIRD_MULTI, _CM_MM, _FETION, _IOS_LITE, _IOS_PRO, _ONESTORE, _TSTORE,
		_APPSTORE_, _GOOGLE_PLAY_, GOOGLE_PLAY, GOOGLE_PLAY_SWD, ANYWAY_PLAY, SALE_MODE_HOTSALE, SALE_MODE_QUARALIX,
		_SUTAO_CM_SHOP, _SUTAO_DUOKU_SHOP, _SUTAO_WANDOUJIA_SHOP, _SUTAO_360_SHOP, _SUTAO_MM_SHOP, _SUTAO_MM_SHOP_C4,
		_SWD_CM_SHOP, _SWD_CM_SHOP_COST, _SWD_MM_SHOP, _SWD_MM_SHOP_COST, _SWD_MM_SHOP_COST_C4, _SWD_DUOKU_SHOP_COST, _SWD_CM360_ACTIVITY,
		LANRIVIK_TRIAL, SELL_LANRIVIK, MYCARD, TW_GOOGLE, TW_SAMSUNG,
		NORMAL_MODE, NOAD, JMODE1, JMODE2, JMODE3, JMODE4, JMODE5, JMODE6, CHINESE, UMODE,
		ID_300, AMAZON, ID_PRICE, AMAZON_NO_ADS, CM_PRICE,
		VELDAVEL_CM, VELDAVEL_CMDUOKU, VELDAVEL_CM360, VELDAVEL_CMCC, VELDAVEL_CMCC_HK,
		MODE_NORMAL, MODE_WO, MODE_CN_MI, MODE_CN_91, MODE_CN_3366, MODE_CN_360, MODE_CN_360_2, MODE_CN_CT, MODE_CN_UNICOM,
		MODE_CN_XGAME, MODE_CN_YUME, MODE_CN_GAMEMASTER, MODE_CN_REDMOON, MODE_CN_WACH, MODE_CN_SJWL,
		STORE_WO, STORE_CM91_3G, STORE_CM91_2G, STORE_MIGAMECENTER, STORE_MMEDIA, STORE_CM, STORE_CT, STORE_SWD_DUOKU, STORE_SWD_CM360,
		STORE_SWD_CM91, STORE_SWD_MI, STORE_SWD_TW,
		IM_MODE, CMJP_MODE, CCMG_MODE, CM_MODE, CM360_MODE, LT_MODE, TM_MODE, CT_MODE, M9_MODE,
		SWD_MODE, SWD_CT_MODE, SWD_LT_MODE, SWD_TM_MODE, SWD_CM360_MODE,
		BASIC, MYT, TASTY_BEE, CN360H, CN360HPP, CN360HPP20, CN360HPP30, CN360J, CN360J20, CN360J30,
		SWD_CM, SWD_CM20, SWD_CM30, SWD_CM360, SWD_CM360_20
	}

	// The plain channel: no case opens its maps or gives purchases, no login, no asset bundles, no carrier billing, and its
	// number is outside 2..15, so players start with Constants._INIT_CARDS_. The start may set another channel.
	public static SALE_MODE APP_SALE_MODE = SALE_MODE._SALE_NORMAL_;

	// the channels whose start goes through Globals (LoadingView, web help)
	public static bool IS_LOGIN() {
		return APP_SALE_MODE == SALE_MODE.BASIC || APP_SALE_MODE == SALE_MODE.MYT || APP_SALE_MODE == SALE_MODE.TASTY_BEE;
	}
	// the channels LoadingView loads asset bundles for
	public static bool IS_ASSETBUNDLE_MODE() {
		return APP_SALE_MODE == SALE_MODE.BASIC || APP_SALE_MODE == SALE_MODE.CN360HPP20;
	}
	// the channels that sell the Christmas suit (SettingView)
	public static bool IS_PARTY() {
		switch (APP_SALE_MODE) {
		case SALE_MODE.ID_300: case SALE_MODE.AMAZON: case SALE_MODE.ID_PRICE: case SALE_MODE.AMAZON_NO_ADS: case SALE_MODE.CM_PRICE:
			return true;
		}
		return false;
	}

	// the text ships in English only (text/en.lproj/)
	public static LANGUAGE[] languages() {
		return new LANGUAGE[] { LANGUAGE.ENGLISH };
	}

	// music: 0 is "shuffle", 1..11 the tracks rich01..rich11 (RootViewController.playBgSound)
	static readonly int[] bgMusicList = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
	public static int[] getBgMusicList() {
		return bgMusicList;
	}
	public static int getNowBgMusicIndex(int musicId) {
		int index = System.Array.IndexOf(bgMusicList, musicId);
		return index < 0 ? 0 : index;
	}
	public static int randBgMusicId() {
		return Random.Range(1, bgMusicList.Length);
	}
	public static int nextBgMusicId(int musicId) {
		return musicId % (bgMusicList.Length - 1) + 1;
	}
}
