/*
 * Runs the options screen. One component on the ViewPlay object shows sliders for music, sound
 * effects and walk speed, pickers for background music and language, and login or ID controls.
 * create adds the component when none exists (Awake records it as the shared instance), then
 * expireView copies the stored settings into the slider fields. drawView redraws every frame from
 * those fields. OnPress nudges the three sliders by one step and OnRelease cycles music and
 * language. OnPressKeyBack writes walk speed back, saves, and reloads language-dependent text if
 * the language changed while the screen was open.
 */
using System;
using UnityEngine;
using System.Collections;

public class SettingView : BasicView
{
    /// <summary>
    /// Starts at 0. The first login tap shows the FB notice and sets it to 1; the next tap starts
    /// the FB login and resets it to 0.
    /// </summary>
    int fbNoticeStep = 0;
    /// <summary>
    /// Slider values kept between frames: option_vol0 is music, option_vol1 is sound effects, and
    /// option_vol2 is walk speed mapped into slider units (see expireView).
    /// </summary>
    float option_vol0;
    float option_vol1;
    float option_vol2;
    /// <summary>
    /// Language in effect when the screen opened. OnPressKeyBack compares against it to decide
    /// whether text elsewhere must be reloaded.
    /// </summary>
    int originlanguage;
    /// <summary>
    /// Set by OnPress and cleared by OnRelease. A second press before release is ignored, and
    /// OnRelease acts only after a matching press.
    /// </summary>
    bool isPressed = false;
    /// <summary>
    /// Notice text indexed by the current language value; indices 0, 3 and 5 hold empty strings.
    /// </summary>
    string[] FbNoticeStrings = { string.Empty,
        "提醒您\n若FB APP版本過舊\n可能導致無法順利登入大富翁，若有登入異常情形，建議您更新FB APP後再登入。\n"
      , "Notice\nIf the version of the FB APP is too old,\n you may not be able to log in to RichMan4Fun. If you can't log in RichMan4Fun,\n please update the FB APP and log in again.\n"
      , string.Empty
      , "お知らせ\nFB APPのバージョンが古すぎる場合、正常に\nログインすることができない場合があり。異常にログインする場合は、FB APPを更新して再びログインしてください。\n \n"
      , string.Empty };
	public SettingView()
	{
	}
	private static SettingView _SettingView = null;
	/// <summary>
	/// Returns the instance recorded in Awake, or null when none exists or after OnDestroy has run.
	/// </summary>
	public static SettingView delegates()
	{
		return _SettingView;
	}
	/// <summary>
	/// AddComponent runs Awake on an active object, and Awake stores the instance, so delegates()
	/// is set before expireView is called. An existing instance is reused and only refreshed.
	/// </summary>
	public static void create()
	{
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SettingView>();
		}
		delegates().expireView();
	}
	/// <summary>
	/// Snapshots the current settings each time the screen is shown, so values changed elsewhere
	/// since the last visit are picked up.
	/// </summary>
	private void expireView()
	{
		option_vol0 = RootViewController.shareDelegate.gamedata.volMusic;
		option_vol1 = RootViewController.shareDelegate.gamedata.volSound;
		// Maps walk speed into slider units: speed 0.4 gives 0, and 0.35 gives (0.4 - 0.35) * 20 =
		// 1. OnPressKeyBack applies the inverse, 0.4 - v / 20.
		option_vol2 = (0.4f - RootViewController.shareDelegate.gamedata.walkSpeed) * 20f;
		int nowBgMusicId = RootViewController.shareDelegate.gamedata.musicId;
		songname = BasicView.SYSTEM_MSG.msgType(SysMsgTag.BgSoundName, nowBgMusicId, default(Hashtable));
		languagename = BasicView.SYSTEM_MSG.msgType(SysMsgTag.LanguageName, 0, default(Hashtable));
		// Stored in int form so OnPressKeyBack can detect a change made through OnRelease.
		originlanguage = (int)RootViewController.shareDelegate.gamedata.language;
		this.enabled = true;
		RootViewController.shareDelegate.admobHide();
	}
	protected override void OnDestroy()
	{
		_SettingView = null;
	}
	void Awake()
	{
        this.image_folder = "menu";
        this.backgroundSrc = "menu_bg";
		defaultTransition = Transition.Slides | Transition.Left;
		_SettingView = this;
	}
    /// <summary>
    /// Screen rects of the three sliders. The step arrows handled in OnPress are Btn_w wide and sit
    /// just left and right of each rect; for rect0 they span x 551 to 604 and x 778 to 831.
    /// </summary>
    Rect rect0 = new Rect(604, 216, 174, 48);
    Rect rect1 = new Rect(604, 358, 174, 48);
    Rect rect2 = new Rect(604, 500, 174, 48);
    /// <summary>
    /// Rects of the music name and language name labels. OnRelease treats the Btn_w strip left of
    /// each as the previous-item area, and the label plus a Btn_w strip to its right as the
    /// next-item area.
    /// </summary>
    Rect rect3 = new Rect(88, 214, 326, 60);
    Rect rect4 = new Rect(88, 362, 326, 60);
    Rect btnRect = new Rect(361, 241, 53, 52);
    int Btn_w = 53;
    int Btn_h = 52;
    /// <summary>
    /// Step size for arrow taps. Half of it (0.05) is also the threshold below which changeVolMusic
    /// and changeVolSound snap a volume to zero.
    /// </summary>
    float sep = 0.1f;
    /// <summary>
    /// Anchors the ID and version label, placed just right of it, and the countdown label, placed
    /// 70 px below. The login buttons are drawn at the same 78, 500 origin.
    /// </summary>
    Rect uploadRect = new Rect(78, 500, 166, 30);
    string songname = string.Empty;
    string languagename = string.Empty;
    public override void drawView()
    {
        drawImage(0, 0, "options_w1_1");
        // Each slider receives the value kept from the previous frame and returns the possibly
        // dragged value.
        float vol0 = this.Slider(rect0, option_vol0
            , loadImage("options_w1_bar1")
            , loadImage("options_w1_bar1")
            , loadImage("options_w1_bar2")
            );
        float vol1 = this.Slider(rect1, option_vol1
            , loadImage("options_w1_bar1")
            , loadImage("options_w1_bar1")
            , loadImage("options_w1_bar2")
            );
        float vol2 = this.Slider(rect2, option_vol2
            , loadImage("options_w1_bar1")
            , loadImage("options_w1_bar1")
            , loadImage("options_w1_bar2")
            );
        // The volume hooks fire only when a slider moved, so audio settings are not rewritten
        // every frame. Walk speed is only stored here and is applied in OnPressKeyBack.
        if (option_vol0 != vol0)
        {
            option_vol0 = vol0;
            changeVolMusic();
        }
        if (option_vol1 != vol1)
        {
            option_vol1 = vol1;
            changeVolSound();
        }
        option_vol0 = vol0;
        option_vol1 = vol1;
        option_vol2 = vol2;

        Label(rect3, songname, Color.black, 30f, TextAnchor.MiddleCenter);
        // The language label is drawn only when more than one language is configured. OnRelease
        // still tests its tap areas, but with one entry the step wraps back to the same language.
        if (MySettings.languages().Length > 1)
        {
            Label(rect4, languagename, Color.black, 30f, TextAnchor.MiddleCenter);
        }
        if (Button((float)screenWidth, 0f, "exit", TextAnchor.UpperRight))
        {
            OnPressKeyBack();
        }
        // Toggles the PlayerPrefs flag suit_char between 0 and 1. The button is drawn only for the
        // listed sale modes, with isSuitPurchased as its last argument. The alternate image is
        // used when the item is purchased and the flag is 1.
        if (MySettings.IS_PARTY())
        {
            string img_btn7_2 = "options_w1_xmax2_1";
            bool isSuitPurchased = false;
            switch (MySettings.APP_SALE_MODE)
            {
                case SALE_MODE.ID_300:
                case SALE_MODE.AMAZON:
                case SALE_MODE.ID_PRICE:
                case SALE_MODE.AMAZON_NO_ADS:
                case SALE_MODE.CM_PRICE:
                    if (CMStore.isPurchased(CM_ITEM_INDEX.ITEM_XMAS_CHAR))
                    {
                        isSuitPurchased = true;
                    }
                    if (isSuitPurchased && PlayerPrefs.GetInt("suit_char") == 1)
                    {
                        img_btn7_2 = "options_w1_xmax2";
                    }
                    if (Button(157, 318, "" + img_btn7_2, isSuitPurchased))
                    {
                        if (PlayerPrefs.GetInt("suit_char") == 1)
                        {
                            PlayerPrefs.SetInt("suit_char", 0);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("suit_char", 1);
                        }
                    }
                    break;
            }
        }
        if (MySettings.IS_LOGIN())
        {
            // Length of the cooldown after the last login, shortened to 5 when running in the
            // macOS editor.
            int SID_INTERVAL_TIME = 30;
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                SID_INTERVAL_TIME = 5;
            }
            // Remaining cooldown. The getTime difference since the last login is cast to int and
            // then divided by 1000; with an interval of 30 and a quotient of 12, rt is 18. Any
            // value outside 0 to the interval, such as a negative one once the time has passed,
            // becomes 0.
            var rt = SID_INTERVAL_TIME - (int)(GiftView.getTime(System.DateTime.Now) - GiftView.getTime(LoginData.lastLoginDateTime)) / 1000;
            if (rt < 0 || rt > SID_INTERVAL_TIME)
            {
                rt = 0;
            }
            // Without an uploadable ID the screen offers the login button. Otherwise it shows the
            // ID and version, a button that calls facebook_login(false) and socialType("DD"), and
            // the profile picture if loaded.
            if (!LoginData.SIDUpDownloadable)
            {
                // The last argument is true only once the cooldown has run out. With no network, a
                // system message is shown instead. Otherwise the first tap shows the notice for
                // the current language and the second tap starts the FB login.
                if (Button(78, 500, "options_w1_btn2", (rt == 0)))
                {
                    this.playSound("Effect 00002");
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        showDialog(SYSTEM_MSG.msgType(SysMsgTag.Msg, 1, default(Hashtable)));
                    }
                    else
                    {
                        if (fbNoticeStep == 0)
                        {
                            fbNoticeStep = 1;
                            showDialog(FbNoticeStrings[language]);
                        }
                        else
                        {
                            fbNoticeStep = 0;
                            Globals.delegates().socialType("FB");
                        }
                    }
                }
            }
            else
            {
                Rect uploadLblRt = uploadRect;
                uploadLblRt.x = uploadRect.xMax;
                Label(uploadLblRt, "ID:" + LoginData.mysid + "\n"
                    + "v" + GameData.versionName()
                    , Color.white, 26f, TextAnchor.UpperCenter);

                if (Button(78, 500, "options_w1_btn1", (rt == 0)))
                {
                    this.playSound("Effect 00002");
                    RootViewController.shareDelegate.facebook_login(false);
                    Globals.delegates().socialType("DD");
                }

                if (LoginData.fbPic != null)
                    drawImage(48f, 535f, LoginData.fbPic, TextAnchor.MiddleCenter);
            }

            // Formats the remaining time as minutes and seconds, so rt 75 gives "1:15". The label
            // is drawn only while rt is non-zero.
            string rttext = "" + rt / 60 + ":" + (rt > 0 ? rt % 60 : 0);
            if (rt != 0)
            {
                var lblRt = uploadRect;
                lblRt.y += 70;
                Label(lblRt, rttext, Color.white, 26f, TextAnchor.UpperCenter);
            }
        }
    }
    /// <summary>
    /// Returns to the menu and commits the deferred setting: option_vol2 becomes walk speed before
    /// saving (slider 0.5 gives 0.4 - 0.025 = 0.375). If the language differs from the one captured
    /// in expireView, the request view is removed. If a game is also in progress (playTurnIds
    /// non-empty), round info, character strings, land names and every stock name are reloaded in
    /// the new language.
    /// </summary>
    public override void OnPressKeyBack()
    {
        this.playSound("Effect 00002");
        RootViewController.shareDelegate.setState(STATE_ID.MENU);
        RootViewController.shareDelegate.gamedata.walkSpeed = 0.4f - option_vol2 / 20;
        RootViewController.shareDelegate.gamedata.saveGameSysSettings();
        if (originlanguage != (int)RootViewController.shareDelegate.gamedata.language)
        {
            REQUEST_API.deleteSelf();
            if (RootViewController.shareDelegate.gamedata.playTurnIds.Count > 0)
            {
                MainInfoView.delegates().updateRound();

                RootViewController.shareDelegate.loadGameCharString();
                RootViewController.shareDelegate.loadLandNameData();
                foreach (StockData sd in StockSystem.sharedSystem().stocks)
                {
                    sd.updateStockName();
                }
            }
        }
    }
	/// <summary>
	/// Handles the six volume arrows on press. Each arrow subtracts or adds sep and clamps the
	/// value to 0..1. Music and sound arrows apply at once through the change methods, while
	/// walk-speed arrows only change option_vol2. Because isPressed blocks further presses until
	/// OnRelease, each press moves a value by one step.
	/// </summary>
	public override void OnPress(Vector2 pos)
	{
        if (isPressed)
            return;

        isPressed = true;
        if (new Rect(rect0.x - Btn_w, rect0.y, Btn_w, Btn_h).Contains(pos))
        {
            option_vol0 -= sep;
            if (option_vol0 < 0)
                option_vol0 = 0;
            this.playSound("Effect 00002");
            Debug.Log("option_vol0 = " + option_vol0);
            changeVolMusic();
        }
        if (new Rect(rect0.x + rect0.width, rect0.y, Btn_w, Btn_h).Contains(pos))
        {
            option_vol0 += sep;
            if (option_vol0 > 1)
                option_vol0 = 1;
            Debug.Log("option_vol0 = " + option_vol0);
            this.playSound("Effect 00002");
            changeVolMusic();
        }
        if (new Rect(rect1.x - Btn_w, rect1.y, Btn_w, Btn_h).Contains(pos))
        {
            option_vol1 -= sep;
            if (option_vol1 < 0)
                option_vol1 = 0;
            this.playSound("Effect 00002");
            changeVolSound();
        }
        if (new Rect(rect1.x + rect1.width, rect1.y, Btn_w, Btn_h).Contains(pos))
        {
            option_vol1 += sep;
            if (option_vol1 > 1)
                option_vol1 = 1;
            this.playSound("Effect 00002");
            changeVolSound();
        }
        if (new Rect(rect2.x - Btn_w, rect2.y, Btn_w, Btn_h).Contains(pos))
        {
            option_vol2 -= sep;
            if (option_vol2 < 0)
                option_vol2 = 0;
            this.playSound("Effect 00002");
        }
        if (new Rect(rect2.x + rect2.width, rect2.y, Btn_w, Btn_h).Contains(pos))
        {
            option_vol2 += sep;
            if (option_vol2 > 1)
                option_vol2 = 1;
            this.playSound("Effect 00002");
        }
	}
    /// <summary>
    /// Applies both sliders, not only music. Values below sep / 2 snap to 0 (0.04 becomes 0), then
    /// both are written to BasicView and gamedata and soundSetting is called. A positive music
    /// volume also turns sound on and lets checkBgSound restart background music.
    /// </summary>
    void changeVolMusic()
    {
        if (option_vol0 < sep / 2)
        {
            option_vol0 = 0;
        }
        if (option_vol1 < sep / 2)
        {
            option_vol1 = 0;
        }

        BasicView.musicVol = RootViewController.shareDelegate.gamedata.volMusic = option_vol0;
        BasicView.soundVol = RootViewController.shareDelegate.gamedata.volSound = option_vol1;
        BasicView.soundSetting();
        if (RootViewController.shareDelegate.gamedata.volMusic > 0)
        {
            RootViewController.shareDelegate.gamedata._isSound = true;
            BasicView.isSound = true;
            RootViewController.shareDelegate.checkBgSound();
        }
    }
    /// <summary>
    /// Same as changeVolMusic, except that a positive effects volume turns sound on without
    /// checking background music.
    /// </summary>
    void changeVolSound()
    {
        if (option_vol0 < sep / 2)
        {
            option_vol0 = 0;
        }
        if (option_vol1 < sep / 2)
        {
            option_vol1 = 0;
        }
        BasicView.musicVol = RootViewController.shareDelegate.gamedata.volMusic = option_vol0;
        BasicView.soundVol = RootViewController.shareDelegate.gamedata.volSound = option_vol1;
        BasicView.soundSetting();
        if (RootViewController.shareDelegate.gamedata.volSound > 0)
        {
            RootViewController.shareDelegate.gamedata._isSound = true;
            BasicView.isSound = true;
        }
    }
    public override void OnMove(Vector2 pos)
    {
    }
	/// <summary>
	/// Acts only when a press is pending. The music and language selectors step through their lists
	/// with wrap-around. Moving back adds Length - 1 before the modulo, so with 3 entries index 0
	/// goes to 2; moving forward from 2 goes to 0.
	/// </summary>
	public override void OnRelease(Vector2 pos)
	{
        if (!isPressed)
            return;
        isPressed = false;
        if (new Rect(rect3.x - Btn_w, rect3.y, Btn_w, Btn_h).Contains(pos))
        {
            this.playSound("Effect 00002");
            // getNowBgMusicIndex turns the stored id into a list position. The stepped entry
            // becomes the new musicId, the track is played and the song label is fetched again.
            int nowIndex = MySettings.getNowBgMusicIndex(RootViewController.shareDelegate.gamedata.musicId);
            nowIndex += MySettings.getBgMusicList().Length - 1;
            nowIndex %= MySettings.getBgMusicList().Length;
            RootViewController.shareDelegate.gamedata.musicId = MySettings.getBgMusicList()[nowIndex];
            if (RootViewController.shareDelegate.gamedata.musicId == 0)
            {
                musicId = MySettings.randBgMusicId();
            }
            RootViewController.shareDelegate.playBgSound();
            int nowBgMusicId = RootViewController.shareDelegate.gamedata.musicId;
            songname = SYSTEM_MSG.msgType(SysMsgTag.BgSoundName, nowBgMusicId, default(Hashtable));
        }
        if (new Rect(rect3.x, rect3.y, Btn_w + rect3.width, Btn_h).Contains(pos))
        {
            this.playSound("Effect 00002");
            int nowIndex = MySettings.getNowBgMusicIndex(RootViewController.shareDelegate.gamedata.musicId);
            nowIndex++;
            nowIndex %= MySettings.getBgMusicList().Length;
            RootViewController.shareDelegate.gamedata.musicId = MySettings.getBgMusicList()[nowIndex];
            if (RootViewController.shareDelegate.gamedata.musicId == 0)
            {
                musicId = MySettings.randBgMusicId();
            }
            RootViewController.shareDelegate.playBgSound();
            int nowBgMusicId = RootViewController.shareDelegate.gamedata.musicId;
            songname = SYSTEM_MSG.msgType(SysMsgTag.BgSoundName, nowBgMusicId, default(Hashtable));
        }
        // Finds the current language's position. If it is not in the list, the loop ends at
        // Length, so going back lands on the last entry and going forward lands on index 1 when
        // there are at least two entries.
        if (new Rect(rect4.x - Btn_w, rect4.y, Btn_w, Btn_h).Contains(pos))
        {
            this.playSound("Effect 00002");
            int index = 0;
            index = 0;
            for (; index < MySettings.languages().Length; ++index)
            {
                if (RootViewController.shareDelegate.gamedata.language == MySettings.languages()[index])
                {
                    break;
                }
            }
            index += MySettings.languages().Length - 1;
            index %= MySettings.languages().Length;
            // Nothing is reloaded when the step wraps to the same language. Otherwise system
            // strings are reloaded and both labels fetched again in the new language; the wider
            // reload waits for OnPressKeyBack.
            if (RootViewController.shareDelegate.gamedata.language !=
                MySettings.languages()[index])
            {
                RootViewController.shareDelegate.gamedata.language =
                    MySettings.languages()[index];
                BasicView.language = (int)RootViewController.shareDelegate.gamedata.language;
                RootViewController.shareDelegate.loadSysString();
                int nowBgMusicId = RootViewController.shareDelegate.gamedata.musicId;
                songname = SYSTEM_MSG.msgType(SysMsgTag.BgSoundName, nowBgMusicId, default(Hashtable));
                languagename = SYSTEM_MSG.msgType(SysMsgTag.LanguageName, 0, default(Hashtable));
                gc();
            }
        }
        // Mirror of the block above, stepping forward.
        if (new Rect(rect4.x, rect4.y, Btn_w + rect4.width, Btn_h).Contains(pos))
        {
            this.playSound("Effect 00002");
            int index = 0;
            index = 0;
            for (; index < MySettings.languages().Length; ++index)
            {
                if (RootViewController.shareDelegate.gamedata.language == MySettings.languages()[index])
                {
                    break;
                }
            }
            index++;
            index %= MySettings.languages().Length;
            if (RootViewController.shareDelegate.gamedata.language !=
                MySettings.languages()[index])
            {
                RootViewController.shareDelegate.gamedata.language =
                    MySettings.languages()[index];
                BasicView.language = (int)RootViewController.shareDelegate.gamedata.language;
                RootViewController.shareDelegate.loadSysString();
                int nowBgMusicId = RootViewController.shareDelegate.gamedata.musicId;
                songname = SYSTEM_MSG.msgType(SysMsgTag.BgSoundName, nowBgMusicId, default(Hashtable));
                languagename = SYSTEM_MSG.msgType(SysMsgTag.LanguageName, 0, default(Hashtable));
                gc();
            }
        }
	}
}
