/*
 * Lists three save slots and either saves the current game into the chosen slot or loads a saved
 * game from it, depending on the mode passed to create(). expireView records that mode and the
 * state the view was opened from, refreshes each slot's summary through loadSavedDataImage and
 * clears the selection. drawView then draws one row per slot from the per-slot arrays and routes
 * taps to pressSave or to the loadGame coroutine. Slot indices are zero-based in the UI, but the
 * game IDs passed to gamedata are one higher, so slot 0 is game 1. When the player is logged in,
 * upload and download buttons below the slots share a cooldown that starts at the last upload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class LoadView : BasicView
{
    /// <summary>
    /// True only in SAVE_MODE. It selects the title image and makes a slot tap save instead of
    /// load.
    /// </summary>
    private bool Write_Enable;
    /// <summary>
    /// State that was active when the view opened. Back returns to PLAY if that was PLAY, and to
    /// SELECTLOAD otherwise.
    /// </summary>
    private STATE_ID lastState;
    private bool isLoading;

    private static LoadView _LoadView;

    private int Data_Num = 3;
    /// <summary>
    /// Zero-based slot chosen by the last tap, or -1 when none is pending.
    /// </summary>
    private int _select = -1;
    
    private string[] gamedate = new string[3];
    private int[] mapId = new int[3];
    /// <summary>
    /// drawView reads these as playerId[i] and isAI[i][n]. Both therefore need one inner list per
    /// slot, with isAI entries aligned to playerId entries, before the view draws.
    /// </summary>
    private List<List<int>> playerId = new List<List<int>>();
    private List<List<bool>> isAI = new List<List<bool>>();
    
    private bool[] existData = new bool[3];
    private bool[] dataRewardable = new bool[3];

    private Vector2 loadgame_board_pos = new Vector2(74, 120);
    private int loadgame_board_yspc = 142;
    private Rect loadgame_date_rect = new Rect(160, 6, 156, 120);
    private Vector2 loadgame_char_pos = new Vector2(316, 18);
    private float loadgame_char_scale = 0.55f;
    private int loadgame_char_xspc = 118;
    private Rect uploadRect = new Rect(0, 0, 224, 30);

    public static SL_MODE nowMode = SL_MODE.LOAD_MODE;
    
    public static LoadView delegates()
    {
        return _LoadView;
    }
    
    public static void create(SL_MODE mode)
    {
        if (delegates() == null)
        {
            ViewPlay.delegates.gameObject.AddComponent<LoadView>();
        }
        delegates().expireView(mode);
    }

    private void expireView(SL_MODE mode)
    {
        nowMode = mode;
     
        Write_Enable = (mode == SL_MODE.SAVE_MODE);
        lastState = RootViewController.shareDelegate.nowState;

        for (int i = 0; i < 3; i++)
        {
            loadSavedDataImage(i);
        }

        isLoading = false;
        _select = -1;
        RootViewController.shareDelegate.admobHide();
        this.enabled = true;
    }

    protected override void OnDestroy()
    {
        _LoadView = null;
    }
    
    void Awake()
    {
        image_folder = "menu";
        backgroundSrc = "menu_bg";
        defaultTransition = Transition.TO;

        _LoadView = this;
    }

    /// <summary>
    /// Loads the selected slot. isLoading stays true until the next expireView, so repeated taps
    /// during the 0.75 s wait do not start a second load. The record is read before the state
    /// switches to PLAY. initLoadGame runs only after the wait, which begins once
    /// LoadingView.create has been called.
    /// </summary>
    private IEnumerator loadGame()
    {
        if (isLoading)
        {
            yield return null;
        }
        else
        {
            ArrayList record = RootViewController.shareDelegate.gamedata.loadGame(_select + 1);
            isLoading = true;
            RootViewController.shareDelegate.gamedata.contiGameId = _select + 1;
            ViewPlay.imgBG.initGameState();

            RootViewController.shareDelegate.setState(STATE_ID.PLAY);
            LoadingView.create();
            _select = -1;
            yield return new WaitForSeconds(0.75f);
            ViewPlay.delegates.initLoadGame(record);
        }
    }

    /// <summary>
    /// Writes the current game to game ID _select + 1, then refreshes only that slot's summary so
    /// its row updates.
    /// </summary>
    private void saveGame()
    {
        if (!Write_Enable)
        {
            Debug.Log("Connot write");
            return;
        }
        RootViewController.shareDelegate.gamedata.saveGame(_select + 1);
        loadSavedDataImage(_select);
    }

    public override void drawView()
    {
        drawImage(screenWidth / 2, 30, "load_w" + (Write_Enable ? 2 : 1), TextAnchor.UpperCenter);

        // Rect of the first row, centred on the load_1 texture. Its y advances by 142 per slot and
        // is then reused below the last slot for the upload and download buttons.
        Rect rect = getRect(screenWidth / 2, (int)loadgame_board_pos.y, loadImage("load_1"), TextAnchor.UpperCenter);
        
        for (int i = 0; i < Data_Num; i++)
        {
            if (Button(rect.x, rect.y, "load_1", "load_2", TextAnchor.UpperLeft, true))
            {
                RootViewController.shareDelegate.playSound("Effect 00002");
                _select = i;
                if (Write_Enable)
                {
                    pressSave();
                }
                else if(existData[i])
                {
                    StartCoroutine(loadGame());
                }
            }

            if (mapId[i] > -1)
            {
                // Draws the map thumbnail using frame mapId[i]; Mathf.CeilToInt(11 / 3.0f)
                // evaluates to 4. A mapId of -1 skips both the thumbnail and the reward overlay.
                drawFrameImage(rect.x, rect.y, "load_3", mapId[i], 6, Mathf.CeilToInt(11 / 3.0f));
                if (!dataRewardable[i])
                {
                    drawImage(rect.x, rect.y, "load_btn1");
                }
            }

            // The date text box is offset from its row: a row at (x, y) puts it at (x + 160, y +
            // 6).
            Rect dateRect = loadgame_date_rect;
            dateRect.x += rect.x;
            dateRect.y += rect.y;

            Label(dateRect, gamedate[i], Color.black, 30);
            
            foreach (int id in playerId[i])
            {
                int theIndex = playerId[i].IndexOf(id);
                // Faces start 316 px into the row and step 118 px per player, drawn at 0.55 scale.
                // Human players get an extra icon drawn on top.
                drawImage(rect.x + loadgame_char_pos.x + loadgame_char_xspc * theIndex, rect.y + loadgame_char_pos.y
                    , loadImage("player" + (id + 1) + "_1", "charface"), 0, loadgame_char_scale);

                if (!isAI[i][theIndex])
                {
                    drawImage(rect.x + loadgame_char_pos.x + loadgame_char_xspc * theIndex, rect.y + loadgame_char_pos.y
                      , "menu_player_icon");
                }
            }

            rect.y += loadgame_board_yspc;
        }

        if (Button(0, 0, "menu_back"))
        {
            OnPressKeyBack();
        }

        if (MySettings.IS_LOGIN())
        {
            int waitSeconds = 60;
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                waitSeconds = 5;
            }
            // Seconds left before the next upload or download. The time difference is divided by
            // 1000, so getTime values are treated as milliseconds. Example: 45000 ms after an
            // upload gives 60 - 45 = 15 and the label "0:15". Values below zero or above the wait
            // are treated as no cooldown.
            int remain = waitSeconds - (int)(GiftView.getTime(DateTime.Now) - GiftView.getTime(LoginData.lastUploadDateTime)) / 1000;
            if (remain < 0 || remain > waitSeconds)
            {
                remain = 0;
            }

            if (remain != 0)
            {
                string timeStr = string.Empty + remain / 60 + ":" + (remain > 0 ? remain % 60 : 0);
                Rect timeRect = uploadRect;
                timeRect.x = rect.x;
                timeRect.y = rect.y + 60;
                Label(timeRect, timeStr, Color.white, 26, TextAnchor.UpperCenter);
            }

            // Both buttons are enabled only when no cooldown remains.
            if (Button(rect.x, rect.y, "load_btn_1", TextAnchor.UpperLeft, remain == 0))
            {
                RootViewController.shareDelegate.playSound("Effect 00002");
                Globals.delegates().uploadGameData();
            }

            if (Button(rect.xMax, rect.y, "load_btn_2", TextAnchor.UpperRight, remain == 0))
            {
                RootViewController.shareDelegate.playSound("Effect 00002");
                Globals.delegates().downloadGameData();
            }
        }
    }

    public override void OnPressKeyBack()
    {
        RootViewController.shareDelegate.playSound("Effect 00002");
        if (lastState == STATE_ID.PLAY)
        {
            RootViewController.shareDelegate.setState(STATE_ID.PLAY);
        }
        else
        {
            RootViewController.shareDelegate.setState(STATE_ID.SELECTLOAD);
        }
    }

    /// <summary>
    /// In the SWD_CM modes, if ITEM_LITE is enabled but not purchased, saving on the STAR or KOREA
    /// level opens in-app purchase 0 instead and nothing is saved. Otherwise an occupied slot asks
    /// for confirmation through showDialog, whose option list names saveGame. An empty slot is
    /// written at once.
    /// </summary>
    private void pressSave()
    {
        switch (MySettings.APP_SALE_MODE)
        {
            case MySettings.SALE_MODE.SWD_CM:
            case MySettings.SALE_MODE.SWD_CM20:
            case MySettings.SALE_MODE.SWD_CM30:
                if (SWD_CMStore.ITEM_LITE_enable &&
                    !SWD_CMStore.isPurchased(SWD_CM_ITEM_INDEX.ITEM_LITE))
                {
                    switch (RootViewController.shareDelegate.gamedata.level)
                    {
                        case GameData.LEVEL_ID._LEVEL_STAR_:
                        case GameData.LEVEL_ID._LEVEL_KOREA_:
                            SWD_CMStore.goInApp(0);
                            return;
                    }
                }
                break;
        }
        if (existData[_select])
        {
            string msg = SYSTEM_MSG.msgType(1, 10, null);
            showDialog(msg, new string[] { null, "saveGame" });
        }
        else
        {
            saveGame();
        }
    }
}
