/*
 * Drives a two-page pre-game screen: state 0 picks a map and match options, state 1 assigns
 * characters to up to four seats, and state 2 waits on an outside check before AI seats are filled
 * and play starts. create() builds or reuses the single instance and expireView() resets it;
 * drawView() renders the current page on each GUI pass and routes the back and next buttons into
 * pressBack and pressNext. One scrollPosition is shared by the map pager and the character strip,
 * so each state change resets or restores it. Timed steps chain through Invoke by method name, and
 * lockButton keeps input off while they run.
 */
using ex2D;
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Drawing, buttons, scrolling, lockButton and asset loading come from the base classes; only one
/// instance is reachable at a time, through _SelectView.
/// </summary>
public class SelectView : BasicView
{
    /// <summary>
    /// These six hold the current option choices; all but SetMap_ID are indices into the matching
    /// Constants tables, so the label strings and setGameConditions look the values up from them.
    /// SetMap_ID is a map id taken from maps and is cast to LEVEL_ID.
    /// </summary>
    int SetCondition ;//条件
    int SetInitCash ;//初始金额
    int SetGameTime ; //时间限制
    int SetPlayNum_Total ; //玩家数目上限
    int SetPlayNum ;    //玩家数目
    int SetMap_ID;		//地图 ID
    #region CtrlMethod

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static callbacks below return early while it is
    /// null.
    /// </summary>
    private static SelectView _SelectView = null;
    /// <summary>
    /// Returns the live instance or null; create() uses it to decide whether a component must be
    /// added.
    /// </summary>
    public static SelectView delegates()
    {
        return _SelectView;
    }

    /// <summary>
    /// Adds the component to ViewPlay's object only when none exists; Unity runs Awake inside
    /// AddComponent for an active object, which fills _SelectView before delegates() is read again.
    /// expireView then resets all screen state, so a repeated create() reopens the screen from its
    /// defaults.
    /// </summary>
    public static void create()
    {
        if (SelectView.delegates() == null)
        {
            ViewPlay.delegates.gameObject.AddComponent<SelectView>();
        }
        SelectView.delegates().expireView();
    }

    #endregion // CtrlMethod

    /// <summary>
    /// Restored by pressBack in state 0, because switch_to_state_setting_char overwrites
    /// gamedata.level with the chosen map.
    /// </summary>
    private LEVEL_ID origin_level;
    /// <summary>
    /// Display strings for the five option rows, rebuilt whenever the matching index changes.
    /// </summary>
    private string wincondition = string.Empty;
    private string gametime = string.Empty;
    private string initmoney = string.Empty;
    private string totalnum = string.Empty;
    private string playernum = string.Empty;

    /// <summary>
    /// Per-seat arrays for seats 0 to 3: selectChar holds a character id, with -1 or _CHAR_NONE_
    /// for an empty seat, and selectPlayer a PLAYER_ID code. cha_chosen is indexed by character id,
    /// so every id in validchars must be below 41.
    /// </summary>
    private int[] selectChar = new int[4] { 0, 0, 0, 0 };
    private int[] selectPlayer = new int[4] { 0, 0, 0, 0 };
    private bool[] cha_chosen = new bool[41];

    /// <summary>
    /// Set in expireView from the first entry of MyAppStore.hasSaleSuit(); drawSelectChar picks the
    /// promotion button from it.
    /// </summary>
    private SUIT_ID sale_suit_type;     // 打折衣服
    /// <summary>
    /// Indexed by seat; only entries 0 to 3 are read or written. True when that seat's swap icon is
    /// shown and clickable.
    /// </summary>
    private bool[] suit_btn = new bool[41];

    /// <summary>
    /// validchars lists the characters on the strip, disableCharsArr those drawn locked and routed
    /// to a purchase flow, and maps the map ids, one pager page each.
    /// </summary>
    private List<int> validchars = new List<int>();
    private List<int> disableCharsArr = new List<int>();
    private List<int> maps = new List<int>();

    /// <summary>
    /// Index of the seat being edited; -1 while state 2 waits, which also hides the back and next
    /// buttons in drawView.
    /// </summary>
    int sel = 0;
    exAtlas atlas;
    /// <summary>
    /// Character atlases cached by suit id and loaded on first use; entry 0 is loaded in
    /// expireView.
    /// </summary>
    exAtlas[] atlas_char = new exAtlas[5];

    /// <summary>
    /// animate_color tints the new character's portrait and animate_mask_color the full-screen
    /// overlay during the reveal sequence; showing_sp counts its fade ticks.
    /// </summary>
    private Color animate_color;
    private Color animate_mask_color;
    private int showing_sp;
    /// <summary>
    /// Seconds between avi_cnt flips; Update sets it to 0.1 on the map page and 0.3 elsewhere.
    /// </summary>
    private float deltaTimeSet = 0.3f;
    /// <summary>
    /// Method names handed to showDialog; gotoinapp opens the store.
    /// </summary>
    private string[] callback = new string[1] { "gotoinapp" };

    //rect
    private float _fontSize = 30.0f;
    /// <summary>
    /// Vertical step between option label rows, starting from rect.
    /// </summary>
    private float _spc = 90;

    /// <summary>
    /// Viewport of the map pager; one page is one 420-wide map card. contentSize starts from
    /// Constants._VALID_LEVELS_ and updateValidMaps resizes it to 420 times the map count.
    /// </summary>
    private Rect scrollFrame = new Rect(491.0f, 243.0f, 420.0f, 302.0f);
    private Vector2 contentSize = new Vector2(420 * Constants._VALID_LEVELS_, 302.0f);

    /// <summary>
    /// Both are recomputed on every drawSelectChar pass from the portrait size; the reveal's scroll
    /// step reads the width from the last pass.
    /// </summary>
    private Rect scrollCharsFrame = new Rect(0, 0, 0, 0);
    private Vector2 contentSizeChars = new Vector2(0, 0);

    // Use this for initialization
    void expireView()
    {
        validchars = MyAppStore.getCharsForShowPlay();
        disableCharsArr = RootViewController.shareDelegate.gamedata.getDisableChars();
        origin_level = RootViewController.shareDelegate.gamedata.level;
        state = 0;
        sel = 0;

        // Default map id; updateValidMaps below scrolls the pager to it when it is listed.
        // Example: maps [0, 2, 5] puts id 2 at index 1, so scrollPosition.x becomes -420.
        SetMap_ID = 2;
        atlas = loadAtlas("ui_menu_Atlas");
        atlas_char[0] = loadAtlasByCondis("ui_char_menu_Atlas", GameData.getSuit(0));

        // -1 means no pending reveal; any other value makes pressNext in state 0 play the reveal.
        RootViewController.shareDelegate.gamedata.showNewChar = EncryptedPlayerPrefs.GetInt("showNewChar", -1);
        if (!validchars.Contains(RootViewController.shareDelegate.gamedata.showNewChar))
        {
            RootViewController.shareDelegate.gamedata.showNewChar = -1;
        }
        updateValidMaps();
        #region 初始化play 狀态
        // 条件
        SetCondition = 0;
        // 初始金额
        SetInitCash = Constants._INIT_MONEY_.Length / 2;
        // 时间限制
        SetGameTime = 1;
        // 玩家数目上限
        SetPlayNum_Total = 1;
        // 玩家数目
        SetPlayNum = 0;

        // Condition index 0 shows message text instead of an amount.
        if (SetCondition == 0)
        {
            wincondition = SYSTEM_MSG.msgType(1, 0);
        }
        else
        {
            wincondition = "$" + Game.numberCommaFormat(Constants._WIN_CONDITION_[SetCondition]);
        }

        // SetInitCash starts at the middle index by integer halving, so a five-entry table gives
        // 2, and the label formats that entry with thousands separators.
        initmoney = "$" + Game.numberCommaFormat(Constants._INIT_MONEY_[SetInitCash]);

        // Time labels are message ids offset by one, leaving id 0 of that group to the
        // win-condition text.
        gametime = SYSTEM_MSG.msgType(1, 1 + SetGameTime);

        totalnum = "" + Constants._TOTALPLAYER_NUM_[SetPlayNum_Total];

        playernum = "" + Constants._PLAYER_NUM_[SetPlayNum];

        // Only the first sale suit is promoted; with none, _SUIT_NONFOUND_ suppresses the button.
        SUIT_ID[] ids = MyAppStore.hasSaleSuit();
        if (ids.Length > 0)
        {
            sale_suit_type = ids[0];
        }
        else
        {
            sale_suit_type = SUIT_ID._SUIT_NONFOUND_;
        }

        // Seats are seeded before input is unlocked, since drawSelectChar reads selectChar and
        // suit_btn.
        firstInitData();
        lockButton = false;
        this.enabled = true;

        // Hides the ad banner while this screen is open, then may show the promotion popup.
        RootViewController.shareDelegate.admobHide();
        checkPopupPromoteMessage();
        #endregion
    }

    /// <summary>
    /// Plays the exit transition and releases the singleton, so the static callbacks become no-ops
    /// and create() adds a new component next time.
    /// </summary>
    override protected void OnDestroy()
    {
        exitViewWithAnimation(Transition.Mirror);
        _SelectView = null;
    }

    #region UnityFunc
    /// <summary>
    /// Sets the base view's image folder, background and transition and registers the singleton;
    /// this runs before expireView in create().
    /// </summary>
    void Awake()
    {
        image_folder = "menu";
        backgroundSrc = "menu_bg";
        defaultTransition = BasicView.Transition.Mirror;
        _SelectView = this;
    }

    /// <summary>
    /// avi_cnt flips between 0 and 1 and drives arrow bobbing, portrait frames and button pulsing.
    /// state is 0 for the map page, 1 for character select and 2 while waiting to start.
    /// </summary>
    float deltaTime = 0;
    int avi_cnt = 0;
    private int state = 0;
    void Update()
    {
        base.Update();
        // avi_cnt flips once the accumulated time passes deltaTimeSet; the interval chosen below
        // for the current state takes effect from the next frame.
        deltaTime += Time.deltaTime;
        if (deltaTime > deltaTimeSet)
        {
            deltaTime = 0;
            avi_cnt++;
            avi_cnt %= 2;
        }
        if (state == 0) deltaTimeSet = 0.1f;
        else deltaTimeSet = 0.3f;
    }
    #endregion
    /// <summary>
    /// Its name is the only entry in callback, which drawSelectChar passes to showDialog.
    /// </summary>
    public void gotoinapp()
    {
        StoreView.create();
    }
    /// <summary>
    /// Only the activity mode acts; the other listed modes and default do nothing. It shows the
    /// popup when some visible character counts as purchased, neither the current level nor
    /// defaultMode is in gamePurchasedList, and the store helper's HOLIDAY_DAYS is positive.
    /// </summary>
    void checkPopupPromoteMessage()
    {
        SALE_MODE mode = MySettings.APP_SALE_MODE;
        switch (mode)
        {
            case SALE_MODE._SUTAO_CM_SHOP:
                {
                    break;
                }
            case SALE_MODE._SUTAO_DUOKU_SHOP:
                {
                    break;
                }
            case SALE_MODE._SUTAO_WANDOUJIA_SHOP:
                {
                    break;
                }
            case SALE_MODE._SUTAO_360_SHOP:
                {
                    break;
                }
            case SALE_MODE._SWD_CM_SHOP_COST:
                {
                    break;
                }
            case SALE_MODE._SWD_CM360_ACTIVITY:
                {
                    bool is_found_shuangyan = false;
                    foreach (int id in validchars)
                    {
                        if (MyAppStore.delegates().isPurchased(id))
                        {
                            is_found_shuangyan = true;
                            break;
                        }
                    }
                    bool is_done = false;
                    foreach (int id in ViewPlay.gamePurchasedList)
                    {
                        if (id == (int)RootViewController.shareDelegate.gamedata.level || id == RootViewController.shareDelegate.gamedata.defaultMode)
                        {
                            is_done = true;
                        }
                    }
                    if (is_found_shuangyan && !is_done && SWD_CM360Store.HOLIDAY_DAYS > 0)
                    {
                        string msg = string.Format(SWD_CM360Store.getString("day_message"), SWD_CM360Store.HOLIDAY_DAYS);
                        // The handler records defaultMode as purchased and saves the list, resets
                        // the pager geometry and reloads the map list so the pages reflect the
                        // addition.
                        popupDialog(msg, delegate (bool accept) {
                            ViewPlay.gamePurchasedList.Add(RootViewController.shareDelegate.gamedata.defaultMode);
                            SWD_CM360Store.saveGamePurchasedIds(ViewPlay.gamePurchasedList);
                            ViewPlay.buys.Add(RootViewController.shareDelegate.gamedata.defaultMode, "door");
                            scrollFrame = new Rect(491.0f, 243.0f, 420.0f, 302.0f);
                            contentSize = new Vector2(420 * Constants._VALID_LEVELS_, 302.0f);
                            updateValidMaps();
                        });
                    }
                    break;
                }
            default:
                break;
        }
    }

    #region 最新状态回传

    /// <summary>
    /// Static entry points for the record check started in state 1; each does nothing without a
    /// live instance. Newest and pass both continue with pressNext(false), which in state 2 fills
    /// AI seats and starts play; pass also clears LoginData.SIDUpDownloadable first.
    /// </summary>
    public static void checkServerRecordIsNewest()
    {
        if (_SelectView == null) { return; }
        _SelectView.pressNext(false);
    }

    public static void checkServerRecordIsPass()
    {
        // 通关检测成功
        if (_SelectView == null) { return; }
        LoginData.SIDUpDownloadable = false;
        _SelectView.pressNext(false);
    }

    /// <summary>
    /// pressBack(false) from state 2 drops straight to the map page with input unlocked.
    /// </summary>
    public static void checkServerRecordIsModify()
    {
        // 服务器数据被修改了
        if (_SelectView == null) { return; }
        _SelectView.pressBack(false);
    }

    /// <summary>
    /// Reloads the map list; on the map page it also scrolls to SetMap_ID's page, and it always
    /// resizes contentSize to one 420-wide page per map. If SetMap_ID is not listed, the scroll is
    /// left alone and drawSelectSetting clamps the page it derives.
    /// </summary>
    public static void updateValidMaps()
    {
        if (_SelectView == null) { return; }
        _SelectView.maps = GameData.getValidMaps();
        if (_SelectView.state == 0)
        {
            for (int i = 0; i < _SelectView.maps.Count; i++)
            {
                int m = _SelectView.maps[i];
                if (m == _SelectView.SetMap_ID)
                {
                    _SelectView.scrollPosition.x = -i * _SelectView.scrollFrame.width;
                }
            }
        }

        _SelectView.contentSize.x = 420 * _SelectView.maps.Count;
    }
    /// <summary>
    /// Refreshes the locked list; nextChar and the strip read the new list on their next use.
    /// </summary>
    public static void updateDisableChars()
    {
        if (_SelectView == null) { return; }
        _SelectView.disableCharsArr = RootViewController.shareDelegate.gamedata.getDisableChars();
    }
    #endregion

    /// <summary>
    /// Enters character select with raw seat codes: seats within the human count that hold a
    /// nonzero code are set to 0 and given the next free character, and seats beyond it get code 2
    /// and character -1, which updateSelectChar treats as unused.
    /// </summary>
    private void intoSelectPlayer()
    {

        state = 1;
        scrollPosition.x = 0.0f;
        _scrollSmooth.x = scrollPosition.x;
        int num = Constants._PLAYER_NUM_[SetPlayNum];
        sel = 0;
        for (int i = 0; i < 4; i++)
        {
            if (i < num)
            {
                if (selectPlayer[i] == 0)
                {

                }
                else
                {
                    selectPlayer[i] = 0;
                    nextChar(i);
                }
            }
            else
            {
                selectPlayer[i] = 2;
                selectChar[i] = -1;
            }
        }
        updateSelectChar();
    }

    /// <summary>
    /// Derives the UI flags from the seats: a character counts as chosen when some seat with a code
    /// other than 2 holds it. A seat's swap icon shows only while buttons are unlocked, its code is
    /// not 2 and its character's next suit differs from its current one.
    /// </summary>
    private void updateSelectChar()
    {
        foreach (int c in validchars)
        {
            cha_chosen[c] = false;
            for (int i = 0; i < 4; i++)
            {
                if (selectChar[i] == c && selectPlayer[i] != 2)
                {
                    cha_chosen[c] = true;
                }
            }
        }
        for (int c = 0; c < 4; c++)
        {
            if (lockButton)
            {
                suit_btn[c] = false;
            }
            else if (
                selectPlayer[c] == 2
                || GameData.char_suit_id(selectChar[c]) == GameData.char_nextsuit(selectChar[c]))
            {
                suit_btn[c] = false;
            }
            else
            {
                suit_btn[c] = true;
            }
        }
    }
    //第一次初始化
    private void firstInitData()
    {

        // Default line-up: seat 0 human and the rest empty, before any option is changed.
        selectPlayer[0] = (int)PLAYER_ID._PLAYER;
        selectPlayer[1] = (int)PLAYER_ID._NONE;
        selectPlayer[2] = (int)PLAYER_ID._NONE;
        selectPlayer[3] = (int)PLAYER_ID._NONE;

        for (int c = 0; c < 4; c++)
        {
            if (selectPlayer[c] == (int)PLAYER_ID._NONE)
            {
                selectChar[c] = (int)CHAR_ID._CHAR_NONE_;
                suit_btn[c] = false;
                continue;
            }
            // Human seats start on the first entry of getCharsForPlay(), a separate list from
            // validchars; the swap icon follows whether that character has another suit.
            selectChar[c] = MyAppStore.getCharsForPlay()[0];
            suit_btn[c] = GameData.char_suit_id(selectChar[c]) != GameData.char_nextsuit(selectChar[c]);

        }
    }
    /// <summary>
    /// Moves to character select once the map is confirmed. First each human seat within the human
    /// count has wearSuit reset to char_suit_id, then gamedata.level becomes the chosen map. Seats
    /// within the count are made human, with newly human ones given a free character; seats beyond
    /// it are emptied.
    /// </summary>
    private void switch_to_state_setting_char()
    {
        state = 1;
        sel = 0;
        int num = Constants._PLAYER_NUM_[SetPlayNum];
        for (int i = 0; i < num; i++)
        {
            if (selectPlayer[i] != (int)PLAYER_ID._PLAYER)
                continue;
            int charid = selectChar[i];
            GameData.wearSuit[charid] = GameData.char_suit_id(charid);
        }
        RootViewController.shareDelegate.gamedata.level = (LEVEL_ID)SetMap_ID;
        for (int i = 0; i < 4; i++)
        {
            int charid = selectChar[i];
            if (i < num)
            {
                if (selectPlayer[i] != (int)PLAYER_ID._PLAYER)
                {
                    // The seat is made human before nextChar, so the search starts after the
                    // character the seat already holds, if any.
                    selectPlayer[i] = (int)PLAYER_ID._PLAYER;
                    nextChar(i);
                }
                else
                {
                    if (GameData.wearSuit[charid] != GameData.char_suit_id(charid))
                        GameData.wearSuit[charid] = GameData.char_suit_id(charid);
                }
            }
            else
            {
                selectPlayer[i] = (int)PLAYER_ID._NONE;
                selectChar[i] = (int)CHAR_ID._CHAR_NONE_;
            }
        }
        updateSelectChar();
    }

    /// <summary>
    /// First step of the reveal chain started by pressNext when showNewChar is set. It locks input,
    /// enters state 1 with seat 0 selected and the strip at its start, blacks out the portrait tint
    /// and clears the mask, then after 0.5 s steps through the following methods by name. The chain
    /// ends in animation_showing_up_new_char_5_finish, which unlocks and enters normal character
    /// select.
    /// </summary>
    void animation_showing_up_new_char()
    {
        lockButton = true;
        state = 1;
        sel = 0;
        _scrollSmooth.x = scrollPosition.x = 0f;
        showing_sp = -1;
        selectChar[sel] = validchars[0];
        updateSelectChar();
        animate_color = Color.black;
        animate_mask_color = Color.clear;
        Invoke("animation_showing_up_new_char_1_mask_fadein", 0.5f);
    }
    void animation_showing_up_new_char_1_mask_fadein()
    {
        // Raises the overlay alpha by 0.1 every 0.1 s and moves on once it reaches about 0.7,
        // after roughly seven ticks.
        animate_mask_color.a += 0.1f;
        if (animate_mask_color.a < 0.7f)
        {
            Invoke("animation_showing_up_new_char_1_mask_fadein", 0.1f);
        }
        else
        {
            Invoke("animation_showing_up_new_char_2_find_char", 0.5f);
        }
    }
    void animation_showing_up_new_char_2_find_char()
    {
       
        // Walks seat 0 one character forward every 0.05 s until it holds showNewChar, scrolling so
        // the current cell is centred; locked characters are visited too. expireView keeps the id
        // in validchars, so the walk ends within one lap. Example: next 4 with an 834-wide strip
        // gives -(4.5 × 139) + 417 = -208.5; the Min keeps the strip from scrolling past its
        // start.
        int wanttocheck = validchars.IndexOf(RootViewController.shareDelegate.gamedata.showNewChar);
        int nowchecking = selectChar[sel];
        int index = validchars.IndexOf(nowchecking);
        if (wanttocheck != index)
        {
            int next = (index + 1) % validchars.Count;
            int nextchar = validchars[next];
            scrollPosition.x =
                    Mathf.Min(-(next + 0.5f) * 139f + scrollCharsFrame.width / 2, 0);
            selectChar[sel] = nextchar;
            updateSelectChar();
            Invoke("animation_showing_up_new_char_2_find_char", 0.05f);
        }
        else
        {
            Invoke("animation_showing_up_new_char_3_char_fadein", 0.5f);
        }
    }
    void animation_showing_up_new_char_3_char_fadein()
    {
        // Ticks 0 to 9 brighten the portrait from black along sin(9° × tick), up to about 0.99;
        // ticks 10 to 29 keep it white and flicker its alpha as 1 − t², with t = sin(18° × step)
        // capped at 0.85. Example: tick 15 gives 90°, t 0.85 and alpha about 0.28. The mod 180
        // folds step 10 back to 0°, so the alpha dips twice over about 1.5 s.
        showing_sp++;
        int showing_phase1_sp_max = 10;
        int showing_phase2_sp_max = showing_phase1_sp_max + 20;
        if (showing_sp < showing_phase1_sp_max)
        {
            float angle = (9 * showing_sp) % 180;
            float c = Mathf.Max(0, Mathf.Sin(Constants.radians(angle)));
            float rgb = Mathf.Clamp(c, 0, 1);
            animate_color.r = animate_color.g = animate_color.b = rgb;
            animate_color.a = 1;
            Invoke("animation_showing_up_new_char_3_char_fadein", 0.05f);
        }
        else if (showing_sp < showing_phase2_sp_max)
        {
            float angle = (18 * (showing_sp - showing_phase1_sp_max)) % 180;
            float t = Mathf.Min(0.85f, Mathf.Sin(Constants.radians(angle)));
            animate_color.r = animate_color.g = animate_color.b = 1;
            animate_color.a = 1 - (t * t);
            Invoke("animation_showing_up_new_char_3_char_fadein", 0.05f);
        }
        else
        {
            animate_color = Color.white;
            Invoke("animation_showing_up_new_char_4_mask_fadeout", 0.5f);
        }
    }
    void animation_showing_up_new_char_4_mask_fadeout()
    {
        // Drops the overlay by 0.2 every 0.05 s; from about 0.7 that takes four ticks: 0.5, 0.3,
        // 0.1, then below zero.
        animate_mask_color.a -= 0.2f;
        if (animate_mask_color.a > 0)
        {
            Invoke("animation_showing_up_new_char_4_mask_fadeout", 0.05f);
        }
        else
        {
            Invoke("animation_showing_up_new_char_5_finish", 0.05f);
        }
    }

    void animation_showing_up_new_char_5_finish()
    {
        // Clears the pending reveal both in memory and in EncryptedPlayerPrefs so it is not
        // replayed on the next visit, then runs the normal entry into character select.
        lockButton = false;
        RootViewController.shareDelegate.gamedata.showNewChar = -1;
        EncryptedPlayerPrefs.SetInt("showNewChar", -1);
        switch_to_state_setting_char();
    }

    /// <summary>
    /// Puts the seat's character into its next suit by writing wearSuit; nothing changes when
    /// char_nextsuit equals the current suit id.
    /// </summary>
    private void nextSuit(int charindex)
    {
        int cid, oid, nid;
        int charid = selectChar[charindex];
        cid = charid;
        oid = GameData.char_suit_id(charid);
        nid = GameData.char_nextsuit(charid);
        if (oid == nid)
            return;
        GameData.wearSuit[cid] = nid;
    }
    /// <summary>
    /// Gives the seat the next character after its current one that is neither locked nor held by
    /// another occupied seat, wrapping around validchars; an empty seat, or one whose character is
    /// not listed, starts from index 0. On a clash i becomes -1, so the scan restarts at seat 0.
    /// Example: validchars [3, 5, 7, 9], seat holds 5, 7 locked, 9 held elsewhere: 7 is skipped, 9
    /// clashes, the search wraps to 3 and the rescan finds it free. At least one character must be
    /// free and unlocked for the loops to end.
    /// </summary>
    private void nextChar(int index)
    {
        int ch = -1;
        if (selectPlayer[index] != (int)PLAYER_ID._NONE && selectChar[index] != -1)
        {
            ch = validchars.IndexOf(selectChar[index]);
        }
        do
        {
            ch++;
            ch %= validchars.Count;
        }
        while (disableCharsArr.Contains(validchars[ch]));
        for (int i = 0; i < 4; i++)
        {
            // 跳过self判定；
            if (i == index) continue;

            if (selectPlayer[i] != (int)PLAYER_ID._NONE &&
                selectChar[i] != -1 &&
                selectChar[i] == validchars[ch])
            {
                // 如果谁和自己选中的角色有冲突；从新递归检查新的ch是否
                // 满足选择的要求；
                i = -1;
                do
                {
                    ch++;
                    ch %= validchars.Count;
                }
                while (disableCharsArr.Contains(validchars[ch]));
            }
            //在循环完结时，才是我们想要的结果；
        }
        selectChar[index] = validchars[ch];
        updateSelectChar();
    }
    /// <summary>
    /// Fills one AI seat per call and reschedules itself every 0.5 s until totalnum seats are
    /// filled, then starts play after 1 s. The first empty seat is taken to be the count of
    /// occupied seats, which holds because seats fill from 0 upward. A random character from
    /// getEnableAIChars() is drawn until it differs from every lower seat.
    /// </summary>
    private void choseAI()
    {
        playSound("Effect 00002");
        int totalnum = Constants._TOTALPLAYER_NUM_[SetPlayNum_Total];
        int i = 0;
        for (int c = 0; c < 4; c++)
        {
            if (selectPlayer[c] != (int)PLAYER_ID._NONE && selectChar[c] != -1)
            {
                i++;
            }
        }
        List<int> array_ai_ids = RootViewController.shareDelegate.gamedata.getEnableAIChars();
        do
        {
            if (selectChar[i] == -1)
            {
                int index = Constants.rand.Next(array_ai_ids.Count);
                selectPlayer[i] = (int)PLAYER_ID._AI;
                selectChar[i] = array_ai_ids[index];
                for (int j = 0; j < i; j++)
                {
                    if (selectChar[j] == selectChar[i])
                    {
                        selectChar[i] = -1;
                        break;
                    }
                }
            }
        } while (selectChar[i] == -1);
        int charid = selectChar[i];
        // The AI may get a random suit from GameData.char_suits: no entries resets wearSuit to the
        // current suit id, one entry leaves it alone, and more than one draws from a list where
        // every entry after the first appears twice. Example: [0, 1, 2] becomes [0, 1, 2, 1, 2],
        // so 1 and 2 are each twice as likely as 0.
        if (GameData.char_suit_id(charid) != 0 || GameData.char_suit_id(charid) != GameData.char_nextsuit(charid))
        {
            int cid = charid;
            List<int> ups = GameData.char_suits(charid);
            if (ups.Count == 0)
            {
                GameData.wearSuit[cid] = GameData.char_suit_id(cid);
            }
            else if (ups.Count > 1)
            {
                List<int> array = new List<int>(ups);
                for (int v = 1; v < ups.Count; v++)
                {
                    array.Add(ups[v]);
                }
                ups = array;
                GameData.wearSuit[cid] = ups[Constants.rand.Next() % ups.Count];
            }
        }
        updateSelectChar();
        // i now counts filled seats, so the next call starts at the following seat.
        i++;
        if (i < totalnum)
        {
            Invoke("choseAI", 0.5f);
        }
        else
        {
            Invoke("goPlay", 1);
        }
    }
    /// <summary>
    /// Order matters: the board state is reset first, the options are copied into gamedata, the app
    /// switches to PLAY behind a loading view, and initGame runs 0.75 s later.
    /// </summary>
    private void doGoPlay()
    {
        ViewPlay.imgBG.initGameState();
        setGameConditions();
        RootViewController.shareDelegate.setState(STATE_ID.PLAY);
        LoadingView.create();
        ViewPlay.delegates.Invoke("initGame", 0.75f);
    }
    /// <summary>
    /// Reached by name through Invoke from choseAI and pressNext.
    /// </summary>
    private void goPlay()
    {
        doGoPlay();
    }
    /// <summary>
    /// Copies the options into gamedata. Only indices 1 to 4 read their own table entry; 0 or
    /// anything larger uses entry 0, so SetGameTime 5 would start with _GAME_TIME_[0].
    /// </summary>
    private void setGameConditions()
    {

        int condition, initcash, gametime;
        condition = SetCondition;
        initcash = SetInitCash;
        gametime = SetGameTime;

        RootViewController.shareDelegate.gamedata.level = (LEVEL_ID)SetMap_ID;

        switch (condition)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                RootViewController.shareDelegate.gamedata.winCondition = Constants._WIN_CONDITION_[condition]; break;
            default:
                RootViewController.shareDelegate.gamedata.winCondition = Constants._WIN_CONDITION_[0]; break;
        }

        switch (initcash)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                RootViewController.shareDelegate.gamedata.defaultMoney = Constants._INIT_MONEY_[initcash]; break;
            default:
                RootViewController.shareDelegate.gamedata.defaultMoney = Constants._INIT_MONEY_[0]; break;
        }

        switch (gametime)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                RootViewController.shareDelegate.gamedata.initGameTimeDeadlineRounds(Constants._GAME_TIME_[gametime]); break;
            default:
                RootViewController.shareDelegate.gamedata.initGameTimeDeadlineRounds(Constants._GAME_TIME_[0]); break;
        }


        RootViewController.shareDelegate.gamedata.contiGameId = 0;


        // Turn order follows seat order 0 to 3 and empty seats are skipped; AI seats are also
        // listed in aiCharId, and each seated character's wearSuit is persisted under "wearSuit"
        // plus its id.
        RootViewController.shareDelegate.gamedata.playTurnIds.Clear();
        RootViewController.shareDelegate.gamedata.aiCharId.Clear();

        for (int i = 0; i < 4; i++)
        {
            int charid = selectChar[i];
            switch ((PLAYER_ID)selectPlayer[i])
            {
                case PLAYER_ID._AI:
                    EncryptedPlayerPrefs.SetInt("wearSuit" + charid, GameData.wearSuit[charid]);
                    RootViewController.shareDelegate.gamedata.aiCharId.Add(charid);
                    RootViewController.shareDelegate.gamedata.playTurnIds.Add(charid);
                    break;
                case PLAYER_ID._PLAYER:
                    EncryptedPlayerPrefs.SetInt("wearSuit" + charid, GameData.wearSuit[charid]);
                    RootViewController.shareDelegate.gamedata.playTurnIds.Add(charid);
                    break;
                case PLAYER_ID._NONE:
                default:
                    break;
            }
        }

    }
    /// <summary>
    /// Draws the map page: the card pager, per-mode badges, the five option rows with their cycle
    /// buttons, page dots and arrows. It also derives SetMap_ID from the scroll position on each
    /// pass, so the selected map is whatever page is showing.
    /// </summary>
    private void drawSelectSetting()
    {
        drawImage((int)(screenWidth / 2), 30, "options_w3", TextAnchor.UpperCenter);

        BeginScrollView(scrollFrame, contentSize);

        // Each map's card sits at 420 × index inside the scroll content; a map without an atlas
        // entry leaves an empty page. Purchased maps are drawn plain, others get a ticket count or
        // a lock button.
        for (int index = 0; index < maps.Count; index++)
        {
            int mapid = maps[index];
            int atlasIndex = atlas.GetIndexByName("options_w3_btn" + (mapid + 1) + "@2x");
            if (atlasIndex == -1)
                continue;

            exAtlas.Element e = atlas.elements[atlasIndex];
            Vector2 dim = new Vector2(e.trimRect.width, e.trimRect.height);
            Rect r = drawRectImage(0 + scrollFrame.width * index, 0, atlas.texture, e.coords, dim, 0.0f, 1.0f, TextAnchor.UpperLeft, Color.white);
            if (MyAppStore.delegates().isPurchased(mapid))
                continue;

            // In _APPSTORE_ and _GOOGLE_PLAY_ modes a positive ownedMaps count replaces the lock
            // with a ticket and the count.
            if (MySettings.APP_SALE_MODE == SALE_MODE._APPSTORE_ || MySettings.APP_SALE_MODE == SALE_MODE._GOOGLE_PLAY_)
            {
                if (GameData.ownedMaps[mapid] > 0)
                {
                    r.x += 110;
                    r.y += 140;
                    drawImage(r.x + 22, r.y + 52, loadImage("store_ticket", "store"));
                    Texture2D numfont = loadImage("loginPrize_num", "daily");
                    drawText(new Vector2(r.x + 180, r.y + 75), new Vector2(11, 1), -4, ":" + GameData.ownedMaps[mapid], numfont, 48, TextAlignment.Left);
                    continue;
                }
            }

            // The lock icon and the store target below depend on SetMap_ID, the page currently
            // showing, not on the mapid of the card being drawn.
            string lock_img = "options_lock";
            switch (MySettings.APP_SALE_MODE)
            {
                case SALE_MODE._SWD_CM_SHOP:
                case SALE_MODE._SWD_MM_SHOP:
                    {
                        switch ((LEVEL_ID)SetMap_ID)
                        {
                            case LEVEL_ID._LEVEL_HL_:
                            case LEVEL_ID._LEVEL_SYDNEY_:
                                lock_img = "options_ingot";
                                break;
                        }
                        break;
                    }
                case SALE_MODE._SUTAO_CM_SHOP:
                case SALE_MODE._SUTAO_DUOKU_SHOP:
                case SALE_MODE._SUTAO_WANDOUJIA_SHOP:
                case SALE_MODE._SUTAO_360_SHOP:
                case SALE_MODE._SUTAO_MM_SHOP:
                case SALE_MODE._SUTAO_MM_SHOP_C4:
                    {
                        switch ((LEVEL_ID)SetMap_ID)
                        {
                            case LEVEL_ID._LEVEL_HL_:
                            case LEVEL_ID._LEVEL_SYDNEY_:
                            case LEVEL_ID._LEVEL_KOREA_:
                                lock_img = "options_ingot";
                                break;
                        }
                        break;
                    }
            }

            if (Button(r.x + r.width / 2, r.y + r.height / 2, lock_img, TextAnchor.MiddleCenter))
            {
                switch (MySettings.APP_SALE_MODE)
                {
                    case SALE_MODE._SWD_DUOKU_SHOP_COST:
                        {
                            switch ((LEVEL_ID)SetMap_ID)
                            {
                                case LEVEL_ID._LEVEL_SWD_:
                                    SWD_CMDuokuStore.goInApp(1);
                                    break;
                                case LEVEL_ID._LEVEL_STAR_:
                                    SWD_CMDuokuStore.goInApp(15);
                                    break;
                                case LEVEL_ID._LEVEL_KOREA_:
                                    SWD_CMDuokuStore.goInApp(16);
                                    break;
                            }
                            break;
                        }
                    case SALE_MODE._SWD_CM360_ACTIVITY:
                        {
                            switch ((LEVEL_ID)SetMap_ID)
                            {
                                case LEVEL_ID._LEVEL_SWD_:
                                    SWD_CM360Store.goInApp(1);
                                    break;
                                case LEVEL_ID._LEVEL_STAR_:
                                    SWD_CM360Store.goInApp(20);
                                    break;
                                case LEVEL_ID._LEVEL_KOREA_:
                                    SWD_CM360Store.goInApp(21);
                                    break;
                            }
                            break;
                        }
                    case SALE_MODE._SWD_CM_SHOP_COST:
                    case SALE_MODE._SWD_MM_SHOP_COST:
                    case SALE_MODE._SWD_MM_SHOP_COST_C4:
                        {
                            switch ((LEVEL_ID)SetMap_ID)
                            {
                                case LEVEL_ID._LEVEL_SWD_:
                                    SWD_CMStore.goInApp(1);
                                    break;
                            }
                            break;
                        }
                    // Maps are grouped onto StoreView pages; unlisted maps open page 20000 plus
                    // the map id.
                    case SALE_MODE._APPSTORE_:
                        {
                            switch ((LEVEL_ID)SetMap_ID)
                            {
                                case LEVEL_ID._LEVEL_TREASURE_:
                                    StoreView.create(9);
                                    break;
                                case LEVEL_ID._LEVEL_WATER_:
                                    StoreView.create(8);
                                    break;
                                case LEVEL_ID._LEVEL_PARIS_:
                                case LEVEL_ID._LEVEL_LONDON_:
                                    StoreView.create(7);
                                    break;
                                case LEVEL_ID._LEVEL_OAHU_:
                                case LEVEL_ID._LEVEL_ANTARCTICA_:
                                    StoreView.create(6);
                                    break;
                                case LEVEL_ID._LEVEL_DINOSAUR_:
                                case LEVEL_ID._LEVEL_AMUSEPK_:
                                    StoreView.create(5);
                                    break;
                                case LEVEL_ID._LEVEL_PAL5_IL_:
                                case LEVEL_ID._LEVEL_PAL5_SS_:
                                    StoreView.create(4);
                                    break;
                                case LEVEL_ID._LEVEL_PAL_:
                                    StoreView.create(1);
                                    break;
                                case LEVEL_ID._LEVEL_SWD_:
                                    StoreView.create(3);
                                    break;
                                case LEVEL_ID._LEVEL_KOREA_:
                                    StoreView.create(2);
                                    break;
                                case LEVEL_ID._LEVEL_TAIWAN_:
                                case LEVEL_ID._LEVEL_CHINA_:
                                case LEVEL_ID._LEVEL_USA_:
                                case LEVEL_ID._LEVEL_HK_:
                                case LEVEL_ID._LEVEL_JP_:
                                    StoreView.create(0);
                                    break;
                                default:
                                    StoreView.create(20000 + mapid);
                                    break;
                            }
                            break;
                        }
                    default:
                        StoreView.create();
                        break;
                }
            }

            // Only the activity mode adds a badge, and only for two levels.
            if (MySettings.APP_SALE_MODE != SALE_MODE._SWD_CM360_ACTIVITY)
                continue;

            switch ((LEVEL_ID)SetMap_ID)
            {
                case LEVEL_ID._LEVEL_STAR_:
                case LEVEL_ID._LEVEL_KOREA_:
                    drawImage(r.center.x, r.center.y + 30, loadImage("cn_360", "store_cn360"), TextAnchor.MiddleCenter);
                    break;
            }
        }
        EndScrollView();

        drawImage(0, 0, "options_w3_1");

        switch (MySettings.APP_SALE_MODE)
        {
            case SALE_MODE._SWD_CM_SHOP:
            case SALE_MODE._SWD_MM_SHOP:
                {
                    // Badge tables are indexed by SetMap_ID, so map ids must be below their 12
                    // entries; every entry is positive, so a badge is always drawn in these modes.
                    int[] wins = new int[] { 200, 200, 150, 200, 150, 200, 200, 150, 150, 500, 200, 700 };
                    if (wins[SetMap_ID] > 0)
                    {
                        drawImage(scrollFrame.xMax, scrollFrame.yMax, loadImage("options_w3_win" + wins[SetMap_ID], "store_swd_cm"), TextAnchor.LowerRight);
                    }
                    break;
                }
            case SALE_MODE._SUTAO_CM_SHOP:
            case SALE_MODE._SUTAO_DUOKU_SHOP:
            case SALE_MODE._SUTAO_WANDOUJIA_SHOP:
            case SALE_MODE._SUTAO_360_SHOP:
            case SALE_MODE._SUTAO_MM_SHOP:
            case SALE_MODE._SUTAO_MM_SHOP_C4:
            case SALE_MODE._SWD_CM_SHOP_COST:
            case SALE_MODE._SWD_MM_SHOP_COST:
            case SALE_MODE._SWD_MM_SHOP_COST_C4:
                {
                    int[] wins = new int[] { 150, 350, 150, 350, 300, 150, 50, 200, 200, 500, 400, 700 };
                    if (wins[SetMap_ID] > 0)
                    {
                        drawImage(scrollFrame.xMax, scrollFrame.yMax, loadImage("options_w3_win" + wins[SetMap_ID], "store_swd_cm"), TextAnchor.LowerRight);
                    }
                    break;
                }
            case SALE_MODE._APPSTORE_:
                {
                    // During a valid collection event, the event's entry for this map may name an
                    // icon number; lookups need entries for both the event and the map.
                    if (Activity.collect_event_time_valid())
                    {
                        Hashtable eventinfo = (Hashtable)Activity.gameActivityList["EVENT-" + Activity.collect_event_id()];
                        Hashtable mapinfo = (Hashtable)eventinfo["MAP-" + SetMap_ID];
                        if (mapinfo["Icon"] != null)
                        {
                            int icon = int.Parse("" + mapinfo["Icon"]);
                            drawImage(scrollFrame.xMax, scrollFrame.y + 5, loadImage("menu_event_i" + icon, "activity_collection"), TextAnchor.UpperRight);
                        }
                    }
                    break;
                }
        }

        // Five option rows, each with an arrow button and a clickable label area at rect stepped
        // down by _spc; the arrows use their own 92-pixel step and bob with avi_cnt. Row 4 is
        // hidden until at least two characters are owned.
        Rect option = rect;
        for (int row = 0; row < 5; row++)
        {
            if (row == 4 && GameData.numOfOwnedChars() < 2)
                continue;

            if (Button(408 + avi_cnt * 2, 134 + row * 92, "options_w3_arr", TextAnchor.UpperLeft) || Button(option))
            {
                playSound("Effect 00002");
                switch (row)
                {
                    case 0:
                        // Cycles the win condition, skipping any nonzero target not above the
                        // starting cash; zero means no target. Example: starting cash 100,000 and
                        // targets [0, 50,000, 100,000, 200,000]: pressing from index 0 lands on
                        // 200,000.
                        do
                        {
                            SetCondition++;
                            SetCondition %= Constants._WIN_CONDITION_.Length;
                        }
                        while (Constants._INIT_MONEY_[SetInitCash] >= Constants._WIN_CONDITION_[SetCondition] && Constants._WIN_CONDITION_[SetCondition] > 0);
                        if (Constants._WIN_CONDITION_[SetCondition] == 0)
                        {
                            wincondition = SYSTEM_MSG.msgType(1, 0);
                        }
                        else
                        {
                            wincondition = "$" + Game.numberCommaFormat(Constants._WIN_CONDITION_[SetCondition]);
                        }
                        break;
                    case 1:
                        // Cycles the starting cash by the same rule from the other side: values at
                        // or above a nonzero target are skipped, so at least one value must lie
                        // below it.
                        do
                        {
                            SetInitCash++;
                            SetInitCash %= Constants._INIT_MONEY_.Length;
                        }
                        while (Constants._INIT_MONEY_[SetInitCash] >= Constants._WIN_CONDITION_[SetCondition] && Constants._WIN_CONDITION_[SetCondition] > 0);
                        initmoney = "$" + Game.numberCommaFormat(Constants._INIT_MONEY_[SetInitCash]);
                        break;
                    case 2:
                        SetGameTime++;
                        SetGameTime %= Constants._GAME_TIME_.Length;
                        gametime = SYSTEM_MSG.msgType(1, 1 + SetGameTime);
                        break;
                    // After the total changes, the human count index is lowered until it fits, so
                    // humans never exceed total players.
                    case 3:
                        SetPlayNum_Total++;
                        SetPlayNum_Total %= Constants._TOTALPLAYER_NUM_.Length;
                        while (Constants._PLAYER_NUM_[SetPlayNum] > Constants._TOTALPLAYER_NUM_[SetPlayNum_Total])
                        {
                            SetPlayNum--;
                        }
                        totalnum = "" + Constants._TOTALPLAYER_NUM_[SetPlayNum_Total];
                        playernum = "" + Constants._PLAYER_NUM_[SetPlayNum];
                        break;
                    case 4:
                        // Cycles the human count, skipping counts above the total; a count above
                        // the owned characters falls back to index 0.
                        do
                        {
                            SetPlayNum++;
                            SetPlayNum %= Constants._PLAYER_NUM_.Length;
                        }
                        while (Constants._PLAYER_NUM_[SetPlayNum] > Constants._TOTALPLAYER_NUM_[SetPlayNum_Total]);
                        if (Constants._PLAYER_NUM_[SetPlayNum] > GameData.numOfOwnedChars())
                        {
                            SetPlayNum = 0;
                        }
                        playernum = "" + Constants._PLAYER_NUM_[SetPlayNum];
                        break;
                }
            }
            option.y += _spc;
        }

        // Labels are drawn in a second pass over the same rects, so they land on top of the
        // buttons.
        option = rect;
        for (int row = 0; row < 5; row++)
        {
            string text = string.Empty;
            switch (row)
            {
                case 0:
                    text = wincondition;
                    break;
                case 1:
                    text = initmoney;
                    break;
                case 2:
                    text = gametime;
                    break;
                case 3:
                    text = totalnum;
                    break;
                case 4:
                    text = playernum;
                    break;
            }
            Label(option, text, Color.black, _fontSize);
            option.y += _spc;
        }

        // Page dots: 420 / 32 gives 13 per line, and at the start of each line the offset centres
        // that line. Example: 5 maps give one line of 5 dots with offset (420 − 160 + dot.width) /
        // 2. The current map's dot uses options_dot1.
        Texture2D dot = loadImage("options_dot1");
        int dot_spc = 32;
        int dot_offset = 0;
        int dots_per_line = Mathf.FloorToInt(scrollFrame.width / dot_spc);
        for (int index = 0; index < maps.Count; index++)
        {
            int mapid = maps[index];
            int col = index % dots_per_line;
            int line = index / dots_per_line;
            if (col == 0)
            {
                dot_offset = (int)((scrollFrame.width - (Mathf.Min(maps.Count, (line + 1) * dots_per_line) - index) * dot_spc + dot.width) / 2);
            }
            if (mapid == SetMap_ID)
            {
                drawImage(scrollFrame.x + dot_offset + col * dot_spc, scrollFrame.yMax + 20 + line * (dot.height + 10), "options_dot1", TextAnchor.MiddleLeft);
            }
            else
            {
                drawImage(scrollFrame.x + dot_offset + col * dot_spc, scrollFrame.yMax + 20 + line * (dot.height + 10), "options_dot2", TextAnchor.MiddleLeft);
            }
        }

        // Truncation picks the page: scroll x -630 gives 1.5, so page 1 until the content moves a
        // full page; the result is clamped and SetMap_ID follows it, and the title frame index is
        // SetMap_ID.
        int page = (int)(-scrollPosition.x / scrollFrame.width);
        if (page < 0)
        {
            page = 0;
        }
        else if (page >= maps.Count)
        {
            page = maps.Count - 1;
        }
        SetMap_ID = maps[page];

        Rect title = drawFrameImage(scrollFrame.center.x, 162, "options_w3_t1", SetMap_ID, 1, 22, TextAnchor.UpperCenter);
        // Each arrow moves one page; visibility uses the page derived on this pass.
        if (page > 0)
        {
            Rect r = drawMirrorImage(scrollFrame.x - avi_cnt * 2, title.y + title.height / 2, "options_w3_arr", 0.8f, TextAnchor.MiddleLeft);
            if (Button(r))
            {
                scrollPosition.x += scrollFrame.width;
                playSound("Effect 00001");
            }
        }
        if (page < maps.Count - 1)
        {
            Rect r = drawImage(scrollFrame.xMax + avi_cnt * 2, title.y + title.height / 2, "options_w3_arr", 0f, 0.8f, TextAnchor.MiddleRight);
            if (Button(r))
            {
                scrollPosition.x -= scrollFrame.width;
                playSound("Effect 00001");
            }
        }
    }


    /// <summary>
    /// First option row; static, and the start point for both row loops in drawSelectSetting.
    /// </summary>
    static private Rect rect = new Rect(216.0f, 160, 170, 54);
    /// <summary>
    /// Draws the character page: the scrolling strip of portraits, the seat panels with swap icons,
    /// and the sale-suit button. Cell size comes from the portrait image of seat 0's character.
    /// </summary>
    private void drawSelectChar()
    {
        if (RootViewController.shareDelegate.gamedata.showNewChar != -1)
        {
            // Full-screen overlay for the reveal, extended past the frame by frameAdjust.
            fillRect(new Rect(-frameAdjust.x, -frameAdjust.y, fullscreenWidth, fullscreenHeight), animate_mask_color);
        }
        drawImage((int)(screenWidth / 2), 30, "options_w2", TextAnchor.UpperCenter);
        Texture2D font_title = loadImage("options1_player" + (1 + selectChar[0]));
        int sw = font_title.width;
        int sh = font_title.height;
        // Cells are sw plus a gap of a fifth, and six cells make a page. Example: sw 100 gives a
        // 720-wide frame, and 14 characters need three pages, content 2160 wide.
        int offset = sw / 5;
        int font_start_x = (screenWidth - sw * 7) / 2;
        int font_start_y = screenHeight - sh * 2;


        int totalCharsScrollCnt = Mathf.CeilToInt((float)validchars.Count / 6.0f);
        scrollCharsFrame.x = font_start_x;
        scrollCharsFrame.y = font_start_y + sh / 2;
        scrollCharsFrame.width = (sw + offset) * 6;
        scrollCharsFrame.height = sh;
        contentSizeChars.x = scrollCharsFrame.width * totalCharsScrollCnt;
        contentSizeChars.y = scrollCharsFrame.height;
        BeginScrollView(scrollCharsFrame, contentSizeChars);

        for (int index = 0; index < validchars.Count; index++)
        {
            int id = validchars[index];
            // Characters held by a seat use the plain image and others the _1 variant; locked
            // characters are those in disableCharsArr.
            string chose = (cha_chosen[id] ? "" : "_1");
            bool has_bought = disableCharsArr.Contains(id);
            int x = 0 + index * (sw + offset);
            int y = 0;
            // During the reveal the target character is drawn black and is not a button.
            if (RootViewController.shareDelegate.gamedata.showNewChar == id)
            {
                drawImage(x, y, loadImage("options1_player" + (1 + id) + chose, image_folder), 0f, 1f, Color.black);
            }
            else if (Button(x, y, loadImage("options1_player" + (1 + id) + chose, image_folder)) && !cha_chosen[id])
            {
                playSound("Effect 00002");
                // A locked character opens a purchase flow chosen by sale mode, with StoreView
                // page 10000 plus the id for unlisted modes; an unlocked one goes to the selected
                // seat.
                if (has_bought)
                {
                    switch (MySettings.APP_SALE_MODE)
                    {
                        case SALE_MODE._SWD_DUOKU_SHOP_COST:
                            {
                                switch (id)
                                {
                                    case (int)CHAR_ID._CHAR_FENG_TIAN_LING_:
                                    case (int)CHAR_ID._CHAR_HU_YUE_:
                                    case (int)CHAR_ID._CHAR_JI_TING_:
                                        {
                                            SWD_CMDuokuStore.goInApp(3);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_JIANG_NAN_:
                                        {
                                            SWD_CMDuokuStore.goInApp(4);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_LIAN_LIAN_:
                                        {
                                            SWD_CMDuokuStore.goInApp(2);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_PUPU_:
                                        {
                                            SWD_CMDuokuStore.goInApp(2);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_PU_CHANG_JIN_:
                                        {
                                            string msg = SWD_CM360Store.getString("buyinfo_pcj");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_JIA_LAN_TO_:
                                        {
                                            string msg = SWD_CM360Store.getString("buyinfo_jlt");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_RUNG_SHUANG_:
                                        {
                                            string msg = SWD_CM360Store.getString("buyinfo_lite");
                                            showDialog(msg, callback);
                                            break;
                                        }
                                    default:
                                        StoreView.create();
                                        break;
                                }
                                break;
                            }
                        case SALE_MODE._SWD_CM360_ACTIVITY:
                            {
                                switch (id)
                                {
                                    case (int)CHAR_ID._CHAR_FENG_TIAN_LING_:
                                    case (int)CHAR_ID._CHAR_HU_YUE_:
                                    case (int)CHAR_ID._CHAR_JI_TING_:
                                        {
                                            SWD_CM360Store.goInApp(3);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_JIANG_NAN_:
                                        {
                                            SWD_CM360Store.goInApp(4);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_LIAN_LIAN_:
                                        {
                                            SWD_CM360Store.goInApp(2);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_PUPU_:
                                        {
                                            SWD_CM360Store.goInApp(2);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_PU_CHANG_JIN_:
                                        {
                                            string msg = SWD_CM360Store.getString("buyinfo_pcj");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_JIA_LAN_TO_:
                                        {
                                            string msg = SWD_CM360Store.getString("buyinfo_jlt");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_RUNG_SHUANG_:
                                        {
                                            SWD_CM360Store.goInApp(0);
                                            break;
                                        }
                                    default:
                                        StoreView.create();
                                        break;
                                }
                                break;
                            }
                        case SALE_MODE._SWD_CM_SHOP_COST:
                        case SALE_MODE._SWD_MM_SHOP_COST:
                        case SALE_MODE._SWD_MM_SHOP_COST_C4:
                            {
                                switch (id)
                                {
                                    case (int)CHAR_ID._CHAR_FENG_TIAN_LING_:
                                    case (int)CHAR_ID._CHAR_HU_YUE_:
                                    case (int)CHAR_ID._CHAR_JI_TING_:
                                        {
                                            SWD_CMStore.goInApp(3);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_JIANG_NAN_:
                                        {
                                            SWD_CMStore.goInApp(4);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_LIAN_LIAN_:
                                        {
                                            // In these cost modes, two characters show a dialog
                                            // when the token balance is below their listed cost
                                            // and open the store otherwise.
                                            if (EncryptedPlayerPrefs.GetInt("ownedToken", 0) < SWD_CMStore.STORE_TOKEN_COST_LIST[16])
                                            {
                                                string msg = SWD_CMStore.getString("buyinfo_pulian");
                                                showDialog(msg, callback);
                                            }
                                            else
                                            {
                                                StoreView.create();
                                            }
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_PUPU_:
                                        {
                                            if (EncryptedPlayerPrefs.GetInt("ownedToken", 0) < SWD_CMStore.STORE_TOKEN_COST_LIST[17])
                                            {
                                                string msg = SWD_CMStore.getString("buyinfo_pulian");
                                                showDialog(msg, callback);
                                            }
                                            else
                                            {
                                                StoreView.create();
                                            }
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_PU_CHANG_JIN_:
                                        {
                                            string msg = SWD_CMStore.getString("buyinfo_pcj");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_JIA_LAN_TO_:
                                        {
                                            string msg = SWD_CMStore.getString("buyinfo_jlt");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    case (int)CHAR_ID._CHAR_RUNG_SHUANG_:
                                        {
                                            string msg = SWD_CMStore.getString("buyinfo_lite");
                                            showDialog(msg, null);
                                            break;
                                        }
                                    default:
                                        StoreView.create();
                                        break;
                                }
                                break;
                            }
                        default:
                            StoreView.create(10000 + id);
                            break;
                    }
                }
                else
                {
                    selectChar[sel] = id;
                    updateSelectChar();
                }
            }

            // Characters with an opening card show the first card id as a small badge.
            if (Constants._CHAR_OPEN_CARD_[id].Length > 0)
            {
                drawImage(x + 90, y + 50, loadImage("card_" + (Constants._CHAR_OPEN_CARD_[id][0] + 1), "card"), 0, 0.3f);
            }
            // Lock overlay for locked characters; whether one shows an ingot, a lock or nothing
            // depends on the mode.
            if (has_bought)
            {
                switch (MySettings.APP_SALE_MODE)
                {
                    case SALE_MODE._SWD_CM_SHOP:
                    case SALE_MODE._SWD_MM_SHOP:
                        {
                            switch ((CHAR_ID)id)
                            {
                                case CHAR_ID._CHAR_SALONBUS_:
                                case CHAR_ID._CHAR_SARA_:
                                    {
                                        drawImage(x, y, "options1_ingot1");
                                        break;
                                    }
                                default:
                                    {
                                        drawImage(x, y, "options1_lock1");
                                        break;
                                    }
                            }
                            break;
                        }
                    case SALE_MODE._SUTAO_CM_SHOP:
                    case SALE_MODE._SUTAO_DUOKU_SHOP:
                    case SALE_MODE._SUTAO_WANDOUJIA_SHOP:
                    case SALE_MODE._SUTAO_360_SHOP:
                    case SALE_MODE._SUTAO_MM_SHOP:
                    case SALE_MODE._SUTAO_MM_SHOP_C4:
                        {
                            switch ((CHAR_ID)id)
                            {
                                case CHAR_ID._CHAR_SALONBUS_:
                                case CHAR_ID._CHAR_SARA_:
                                case CHAR_ID._CHAR_ANU_:
                                    {
                                        drawImage(x, y, "options1_ingot1");
                                        break;
                                    }
                                default:
                                    {
                                        drawImage(x, y, "options1_lock1");
                                        break;
                                    }
                            }
                            break;
                        }
                    case SALE_MODE._SWD_MM_SHOP_COST:
                    case SALE_MODE._SWD_MM_SHOP_COST_C4:
                    case SALE_MODE._SWD_CM_SHOP_COST:
                        {
                            switch ((CHAR_ID)id)
                            {
                                case CHAR_ID._CHAR_PU_CHANG_JIN_:
                                case CHAR_ID._CHAR_JIA_LAN_TO_:
                                case CHAR_ID._CHAR_RUNG_SHUANG_:
                                    {
                                        break;
                                    }
                                case CHAR_ID._CHAR_ANU_:
                                case CHAR_ID._CHAR_LIAN_LIAN_:
                                case CHAR_ID._CHAR_PUPU_:
                                case CHAR_ID._CHAR_SALONBUS_:
                                    {
                                        drawImage(x, y, "options1_ingot1");
                                        break;
                                    }
                                default:
                                    {
                                        drawImage(x, y, "options1_lock1");
                                        break;
                                    }
                            }
                            break;
                        }
                    default:
                        {
                            drawImage(x, y, "options1_lock1");
                            break;
                        }
                }
            }
        }
        EndScrollView();

        // Page arrows for the strip, hidden during the reveal. The page index rounds to the
        // nearest page: width 720 and x -720 give (360 + 720) / 720 = 1.5, truncated to 1.
        if (RootViewController.shareDelegate.gamedata.showNewChar == -1)
        {
            int scrollIndex = Mathf.Clamp(
                Mathf.Abs((int)((scrollCharsFrame.width / 2 - scrollPosition.x) / scrollCharsFrame.width)), 0, totalCharsScrollCnt - 1);
            if (scrollIndex > 0)
            {
                Rect r = drawMirrorImage(scrollCharsFrame.x - avi_cnt * 2, scrollCharsFrame.center.y, "options_w3_arr", 0.8f, TextAnchor.MiddleRight);
                if (Button(r))
                {
                    playSound("Effect 00001");
                    scrollPosition.x += scrollCharsFrame.width;
                    // Clamped so the strip never scrolls past its start; the right arrow is hidden
                    // on the last page.
                    scrollPosition.x = Mathf.Min(scrollPosition.x, 0);
                }
            }
            if (scrollIndex < totalCharsScrollCnt - 1)
            {
                Rect r = drawImage(scrollCharsFrame.xMax + avi_cnt * 2, scrollCharsFrame.center.y, "options_w3_arr", 0f, 0.8f, TextAnchor.MiddleLeft);
                if (Button(r))
                {
                    playSound("Effect 00001");
                    scrollPosition.x -= scrollCharsFrame.width;
                }
            }
        }


        #region draw suit_btn
        // Seat panels for the total player count, spaced a quarter of the strip apart; empty seats
        // are skipped and human seats get a player badge framed by seat index.
        int totalnum = Constants._TOTALPLAYER_NUM_[SetPlayNum_Total];
        Texture2D btn = loadImage("options_w2_btn2_1");
        int btn_w = btn.width;
        int btn_h = btn.height;
        int stationdis = (int)(scrollCharsFrame.width / 4.0f);
        int charoffset = btn_w / 2;
        int charoffset_y = btn_h / 2;
        Texture2D player_btn = loadImage("options_w2_btn1");
        Texture2D xuanzhuan = loadImage("options_replace");
        for (int i = 0; i < totalnum; i++)
        {
            if (selectChar[i] == -1 || selectPlayer[i] == (int)PLAYER_ID._NONE)
            {
                continue;
            }
            if (selectPlayer[i] == (int)PLAYER_ID._PLAYER)
                drawFrameImage(scrollCharsFrame.x + stationdis * i, font_start_y - btn_h - player_btn.height, player_btn, i, 4, 1);
            string suit_id = "options_w2_btn2_1";
            if (sel == i)
                suit_id = "options_w2_btn2_2";

            // Panel art switches to the _xmas variant for any character in a suit other than 0.
            if (GameData.char_suit_id(selectChar[i]) != 0)
                suit_id += "_xmas";

            Rect swap = new Rect(
                scrollCharsFrame.x + stationdis * i, font_start_y - btn_h, xuanzhuan.width, xuanzhuan.height);
            // The swap icon is tested first, and else-if keeps one click from both changing suit
            // and cycling the character.
            if (suit_btn[i] && Button(swap, null, true))
            {
                if (selectPlayer[i] != (int)PLAYER_ID._NONE)
                {
                    playSound("Effect 00002");
                    sel = i;
                    nextSuit(sel);
                }
            }
            else if (Button(scrollCharsFrame.x + stationdis * i, font_start_y - btn_h, suit_id))
            {
                playSound("Effect 00002");
                sel = i;
                nextChar(sel);
            }
            if (RootViewController.shareDelegate.gamedata.showNewChar != -1)
            {
                if (sel == i)
                {
                    int showNewChar = RootViewController.shareDelegate.gamedata.showNewChar;

                    // Atlases are cached by suit id and loaded on first need; a missing frame
                    // skips the rest of this seat, including its swap icon.
                    exAtlas a = atlas_char[GameData.char_suit_id(showNewChar)];
                    if (a == null)
                    {
                        atlas_char[GameData.char_suit_id(showNewChar)] = loadAtlasByCondis("ui_char_menu_Atlas", GameData.getSuit(GameData.char_suit_id(showNewChar)));
                        a = atlas_char[GameData.char_suit_id(showNewChar)];
                    }
                    int index = a.GetIndexByName("options_player" + (showNewChar + 1) + "_1@2x");
                    if (index == -1)
                        continue;

                    exAtlas.Element e = a.elements[index];
                    Vector2 dim = new Vector2(e.trimRect.width, e.trimRect.height);
                    drawRectImage(scrollCharsFrame.x + stationdis * i + charoffset, font_start_y - btn_h + charoffset_y, a.texture, e.coords, dim, 0.0f, 1.0f, TextAnchor.MiddleCenter, animate_color);
                }
            }
            else if (selectChar[i] != -1)
            {
                int selectChar_i = selectChar[i];
                exAtlas a = atlas_char[GameData.char_suit_id(selectChar_i)];
                if (a == null)
                {
                    atlas_char[GameData.char_suit_id(selectChar_i)] = loadAtlasByCondis("ui_char_menu_Atlas", GameData.getSuit(GameData.char_suit_id(selectChar_i)));
                    a = atlas_char[GameData.char_suit_id(selectChar_i)];
                }

                int index = -1;
                // The selected seat alternates frames 1 and 2 with avi_cnt; others hold frame 1.
                if (sel == i)
                {
                    index = a.GetIndexByName("options_player" + (selectChar_i + 1) + "_" + (1 + avi_cnt) + "@2x");
                }
                else
                {
                    index = a.GetIndexByName("options_player" + (selectChar_i + 1) + "_" + (1) + "@2x");
                }
                if (index == -1)
                    continue;
                exAtlas.Element e = a.elements[index];
                Vector2 dim = new Vector2(e.trimRect.width, e.trimRect.height);
                drawRectImage(scrollCharsFrame.x + stationdis * i + charoffset, font_start_y - btn_h + charoffset_y, a.texture, e.coords, dim, 0.0f, 1.0f, TextAnchor.MiddleCenter, Color.white);

                drawFrameImage(scrollCharsFrame.x + stationdis * i + charoffset, font_start_y + 30, "player_name2", selectChar_i, 3, Mathf.CeilToInt(82.0f / 6.0f), TextAnchor.MiddleCenter);
            }
            if (suit_btn[i])
            {
                drawImage(swap.x, swap.y, xuanzhuan);
            }
        }
        #endregion

        // Promotion button for the sale suit, pulsing with avi_cnt; every variant opens StoreView
        // page 40000.
        switch (sale_suit_type)
        {
            case SUIT_ID._SUIT_NORMAL_:
            case SUIT_ID._SUIT_NONFOUND_:
                break;
            case SUIT_ID._SUIT_XMS_:
                {
                    if (Button(158, 50, "options1_buyxmax", TextAnchor.MiddleCenter, (avi_cnt == 0 ? 1 : 1.02f), 0f, Color.white, true))
                    {
                        playSound("Effect 00002");
                        StoreView.create(40000);
                    }
                    break;
                }
            case SUIT_ID._SUIT_NY_:
                {
                    if (Button(158, 50, "options1_buyny", TextAnchor.MiddleCenter, (avi_cnt == 0 ? 1 : 1.02f), 0f, Color.white, true))
                    {
                        playSound("Effect 00002");
                        StoreView.create(40000);
                    }
                    break;
                }
            case SUIT_ID._SUIT_PIRATE_:
                {
                    if (Button(158, 50, "options1_buytreasure", TextAnchor.MiddleCenter, (avi_cnt == 0 ? 1 : 1.02f), 0f, Color.white, true))
                    {
                        playSound("Effect 00002");
                        StoreView.create(40000);
                    }
                    break;
                }
            default:
                {
                    if (Button(158, 50, "options1_buywater", TextAnchor.MiddleCenter, (avi_cnt == 0 ? 1 : 1.02f), 0f, Color.white, true))
                    {
                        playSound("Effect 00002");
                        StoreView.create(40000);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Advances the state machine. In state 0 a map for sale that is neither purchased nor backed
    /// by ownedMap tickets blocks the move; otherwise it enters character select, or plays the
    /// reveal when one is pending. State 1 moves to 2, hides navigation and starts
    /// Globals.check_before_start_new_game; state 2 fills AI seats or starts play after a delay.
    /// </summary>
    private void pressNext(bool button)
    {
        if (button)
        {
            playSound("Effect 00002");
        }
        if (state == 0)
        {
            if (RootViewController.shareDelegate.gamedata.showNewChar == -1)
            {
                if (MyAppStore.mapForSale(SetMap_ID))
                {
                    if (!GameData.isPurchasedMap(SetMap_ID) && EncryptedPlayerPrefs.GetInt("ownedMap" + SetMap_ID, 0) <= 0)
                    {
                        return;
                    }
                }
                // The strip shares scrollPosition with the map pager, so it is reset to the first
                // page.
                scrollPosition.x = 0f;
                _scrollSmooth.x = scrollPosition.x;
                switch_to_state_setting_char();
            }
            else
            {
                animation_showing_up_new_char();
            }
        }
        else if (state == 1)
        {
            state += 1;
            sel = -1;
            lockButton = true;
            Globals.check_before_start_new_game();
        }
        else
        {
            // Counts filled seats; fewer than the total means AI seats are filled first.
            sel = -1;
            int totalnum = Constants._TOTALPLAYER_NUM_[SetPlayNum_Total];
            int num = 0;
            for (int i = 0; i < 4; i++)
            {
                if (selectPlayer[i] != (int)PLAYER_ID._NONE && selectChar[i] != -1)
                {
                    num++;
                    continue;
                }
            }
            RootViewController.shareDelegate.gamedata.clearCompleteLevels();
            lockButton = true;
            if (num < totalnum)
            {
                Invoke("choseAI", 0.5f);
            }
            else
            {
                Invoke("goPlay", 1);
            }

        }
    }
    /// <summary>
    /// State 0 leaves the screen with the level restored; state 1 returns to the map page,
    /// rescrolling to the chosen map because the strip moved the shared scroll; state 2 drops to
    /// the map page and unlocks input.
    /// </summary>
    private void pressBack(bool button)
    {
        if (button)
        {
            playSound("Effect 00002");
        }
        if (state == 0)
        {
            RootViewController.shareDelegate.gamedata.level = origin_level;
            RootViewController.shareDelegate.setState(STATE_ID.SELECTLOAD);

        }
        else if (state == 1)
        {
            for (int i = 0; i < maps.Count; i++)
            {
                int m = maps[i];
                if (m == SetMap_ID)
                {
                    scrollPosition.x = -i * scrollFrame.width;
                    _scrollSmooth.x = scrollPosition.x;
                }
            }
            state -= 1;
        }
        else
        {
            sel = 0;
            state = 0;
            lockButton = false;
        }
    }




    /// <summary>
    /// Draws the page for the current state; back and next are hidden while state 2 waits with sel
    /// -1 and during the reveal on the character page. Next is enabled only when the current map is
    /// purchased or has tickets.
    /// </summary>
    public override void drawView()
    {
        switch (state)
        {
            case 0:
                {
                    drawSelectSetting();
                    break;
                }
            default:
                {
                    drawSelectChar(); break;
                }
        }
        if (sel == -1 || (RootViewController.shareDelegate.gamedata.showNewChar != -1 && state != 0))
            return;

        if (Button(0, 0, "menu_back"))
        {
            pressBack(true);
        }
        if (Button(screenWidth, 0, "menu_next", TextAnchor.UpperRight, MyAppStore.delegates().isPurchased(SetMap_ID) || GameData.ownedMaps[SetMap_ID] > 0))
        {
            pressNext(true);
        }

    }
}
