/*
 * Runs a turn-based board game on one map. It sets up a new match or reloads a saved one, moves
 * the turn from player to player, and sends every step of a turn through a chain of modal message
 * boards. Each board is opened with startSystemBoardEvent, and when it closes endOfSystemBoard
 * dispatches on its event id to a handler that picks the next step, so a turn is a series of
 * callbacks rather than one call stack. Effects that land on other players are queued as JSON
 * strings in tempBufferArr: checkBeSetupCard adds them and offers counter-cards first, and
 * goOnBufferEvent carries them out one at a time. happendEvent allows only one interactive mode at
 * a time, shared numbers live on RootViewController.shareDelegate.gamedata, and players are stored
 * in chars by turn index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Start and Update call the base ViewBase versions first. Everything after that in this class is
/// driven by callbacks from the views it creates rather than by per-frame work.
/// </summary>
public class ViewPlay : ViewBase
{
    /// <summary>
    /// Static handle to the live instance, set in Awake. Methods in this class also reach
    /// themselves through it (delegates.getCurrChar(), delegates.removeTempBuffer1st()), and other
    /// views use it to call back in. Any such call made before Awake has run would find it unset.
    /// </summary>
    public static ViewPlay delegates;
    /// <summary>
    /// Static map view that nearly every query goes through: build data, NPC lists, the selection
    /// point, camera moves and walking. Start dereferences it unconditionally, so it must be
    /// assigned before Start runs.
    /// </summary>
    public static BackGroundView imgBG;
    public static List<int> gamePurchasedList = new List<int>();
    public static Dictionary<int, string> buys = new Dictionary<int, string>();

    /// <summary>
    /// Mode gate. startPlayDice, startLandInfo and startRoadItemInfo refuse to start unless it is
    /// _EVENT_NON_. Handlers reset it to NON when a mode ends.
    /// endOfSystemBoard_SYS_TEXT_EVENT_WORD_ reads the CHARGE and NPC_WORK values to decide what
    /// follows a message board.
    /// </summary>
    public EVENT_ID happendEvent = EVENT_ID._EVENT_NON_;

    /// <summary>
    /// Name of the method most recently scheduled through setTimer. It is kept so the next setTimer
    /// call can cancel that pending Invoke before scheduling another.
    /// </summary>
    string btnTimer;

    /// <summary>
    /// Half-transparent preview of a barrier, bomb or landmine used while the player picks a road
    /// tile. startSelectLandEvent creates it only when it is null, and endSelectLandEvent removes
    /// it from the map and nulls it, so at most one exists at a time.
    /// </summary>
    public exSprite imgPutNpc;

    /// <summary>
    /// Amount the current player owes in the charge under way. The NPC branches of
    /// endOfSystemBoard_SYS_TEXT_GOD_ halve it, multiply it by 1.5 or 2, or zero it, and
    /// goOnBufferEvent finally charges it to the target. checkBeSetupCard compares it with the 5000
    /// threshold.
    /// </summary>
    public int payMoney;
    /// <summary>
    /// Copy of the charge taken before any NPC scaling. It is used to build the mood strings
    /// (freemoney=, getdesmoney=-), so those messages reflect the original amount rather than the
    /// adjusted one.
    /// </summary>
    public int totalPayMoney;

    // inner usage
    bool showEventSystemStr = false;

    /// <summary>
    /// startThisRound returns immediately while this is false. initGame and initLoadGame clear it
    /// and switchToPlay sets it, so no turn logic can run while loading is still on screen.
    /// </summary>
    public bool isReadyToPlay = false;

	/// <summary>
	/// While true, readyToNextTurn steps through players without advancing round or roundCount, and
	/// startThisRound only checks the credit deadline and negative cash before passing to the next
	/// player. checkRounds counts those passes. Once it reaches totalPlayers the flag is cleared,
	/// and checkRounds is reset to 0 whenever a normal turn starts.
	/// </summary>
	public bool isCheckRound = false;
	int checkRounds = 0;

    /// <summary>
    /// Marks that an NPC effect or a destroy-car effect must play before the current player
    /// continues. readyToNextTurn sets it when a player leaves a hotel with such an effect pending,
    /// and the GOD_ handler sets it before offering a build chance. startThisRound uses it once and
    /// clears it.
    /// </summary>
    public bool npcWorking = false;
    /// <summary>
    /// Id of the hidden character whose dialogue is pending, or -1 for none. readyToNextTurn resets
    /// it on every normal turn and may set it to 40. startThisRound hands control to the
    /// hidden-character dialogue while it is not -1.
    /// </summary>
    public int hiding_talking = 0;

    /// <summary>
    /// Start sets testNewsId to a random value in 0..18 and testDestinyId to one in 0..22, because
    /// Random.Next(n) returns 0 to n-1. testCardID stays -1 in this class.
    /// </summary>
    public int testNewsId = -1;
    public int testDestinyId = -1;
    public int testCardID = -1;
    /// <summary>
    /// Players indexed by turn position, that is by index into gamedata.playTurnIds, so a match
    /// holds at most four. getChar reads a slot directly, and getIdChar first maps a character id
    /// to its slot.
    /// </summary>
    private Char[] chars = new Char[4];
    /// <summary>
    /// Queue of pending effects. Each entry is a JSON object with at least toCharId, event_id and
    /// event. Index 0 is the next entry goOnBufferEvent carries out. checkBeSetupCard appends a new
    /// entry and, when no counter-card applies, moves it to the front. Impute and revenge handling
    /// treat the last entry as the effect currently being contested.
    /// </summary>
    public List<string> tempBufferArr = new List<string>();

    public static string debugstr = string.Empty;

    /// <summary>
    /// Dictionary keys used by checkPropertyRank to build each player's record and by
    /// CompareProperty to sort those records.
    /// </summary>
    static string PLAYERID = "playerId";
    static string PROPERTY = "property";
    static string LANDPROPERTY = "landProperty";
    /// <summary>
    /// Unity runs Awake before Start, so delegates is set and the MainInfoView and BackGroundView
    /// components are attached to this GameObject before Start or any view callback needs them.
    /// </summary>
    void Awake()
    {
        delegates = this;
        gameObject.AddComponent<MainInfoView>();
        gameObject.AddComponent<BackGroundView>();
    }
    void Stop()
    {
    }

    /// <summary>
    /// Picks a startup path from MySettings.APP_SALE_MODE. Most modes register this GameObject's
    /// name as the ad callback handler and check the carrier. Some also request store items at
    /// launch. Others show their own logo or splash view and set normalStart false, meaning that
    /// view takes over the move to the menu. The remaining modes fall through to the common menu or
    /// loading start below.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        MyAppStore.create();
        RootViewController.shareDelegate.wakeupAd();
        // Stays true unless a branch hands startup to another view; decides whether the menu or
        // loading screen is opened at the end of Start.
        bool normalStart = true;
        switch (MySettings.APP_SALE_MODE)
        {
            case SALE_MODE._AMAZON:
            case SALE_MODE._N91:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                N91LogoView.create();
                normalStart = false;
                break;
            case SALE_MODE._CH:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                SWD_CMDuokuStore.purchaseItem(SWD_CMDK_ITEM_INDEX.ITEM_CHARS_PAL);
                SWD_CMDuokuStore.purchaseItem(SWD_CMDK_ITEM_INDEX.ITEM_CHARS_CLASSIC);
                break;
            case SALE_MODE._CHINA_MOBILE:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                SWD_CM360Store.purchaseItem(SWD_CM360_ITEM_INDEX.ITEM_CHARS_PAL);
                SWD_CM360Store.purchaseItem(SWD_CM360_ITEM_INDEX.ITEM_CHARS_CLASSIC);
                break;
            case SALE_MODE._ELONGAME:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                SplashView.create();
                normalStart = false;
                break;
            case SALE_MODE._ANDIRD:
            case SALE_MODE._ANDIRD_MULTI:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                break;
            case SALE_MODE._CM_MM:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_CHAR_JEREMY);
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_MAP_HK_TW);
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_MAP_CN_JP);
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_CHARS);
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_CHARS_PAL);
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_MAP_US_CHARS);
                CMStore.purchaseItem(CM_ITEM_INDEX.ITEM_MAP_PAL);
                break;
            case SALE_MODE._FETION:
            case SALE_MODE._IOS_LITE:
            case SALE_MODE._IOS_PRO:
                AdBinding.SetCallBackHandler(gameObject.name);
                AdBinding.checkCarrier();
                // In these modes, on Android the background-music check takes over startup, so the
                // menu transition below is skipped.
                if (Application.platform == RuntimePlatform.Android)
                {
                    AdBinding.checkGameBackgroundMusic();
                    normalStart = false;
                }
                break;
            case SALE_MODE._ONESTORE:
            case SALE_MODE._TSTORE:
                WebMediator.Install();
                break;
            // Unlisted modes: a logged-in user gets the web mediator and the loading view in place
            // of the direct menu start.
            default:
                if (MySettings.IS_LOGIN())
                {
                    WebMediator.Install();
                    normalStart = false;
                    LoadingView.create();
                }
                break;
        }
        // Asset-bundle mode must load content first, so it shows LoadingView. Otherwise the state
        // switches straight to MENU and background music starts.
        if (normalStart)
        {
            if (MySettings.IS_ASSETBUNDLE_MODE())
            {
                LoadingView.create();
            }
            else
            {
                RootViewController.shareDelegate.setState(STATE_ID.MENU);
                RootViewController.shareDelegate.playBgSound();
            }
        }
        // imgBG is dereferenced here without a null check, so it must already be assigned when
        // Start runs.
        imgBG.enabled = true;
        // Random.Next(19) yields 0..18 and Next(23) yields 0..22.
        testNewsId = Constants.rand.Next(19);
        testDestinyId = Constants.rand.Next(23);
    }

    protected override void Update()
    {
        base.Update();
    }
    public void ActivateWebView(string url)
    {
        // The URL is loaded before the web view is shown, so the view opens on the requested page.
        WebMediator.LoadUrl(url);
        WebMediator.Show();
    }

    //--------------------------- game logic methods begin --------------------------------

    public void selectChar(int charId)
    {
        // Handles the target charId picked for the card in getCurrChar().cardEventId. Cards aimed
        // at another player queue a "usecard" entry and open the use-card board; choosing oneself
        // opens the self-use board instead. The board's strId packs user*100 + card id. For
        // example, player 3 using card 12 gives 312, which endOfSystemBoard later reduces to 12
        // with %100.
        SYSTEM_MSG.mylog("selectChar " + charId);
        // Selection is over, so the mode gate is cleared before the next board opens.
        happendEvent = EVENT_ID._EVENT_NON_;
        switch ((CARD_ID)getCurrChar().cardEventId)
        {
            case CARD_ID._CARD_SUPERMAN_:
                {
                    // The chosen target is stored in bufferEvent, where startSuperManEvent reads
                    // it later. Then a road tile still has to be chosen.
                    getCurrChar().bufferEvent = charId;
                    preSelectLandEvent();
                }
                break;
            case CARD_ID._CARD_THIEF_://場所卡
                {
                    // A target with no cards makes the card pointless: it is discarded and a
                    // no-card message is shown. That message's handler then asks for the answer
                    // board, which ends in startThisRound.
                    if (getIdChar(charId).allCards.Count == 0)
                    {
                        getCurrChar().throwCardId((int)CARD_ID._CARD_THIEF_);
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_NO_CARD_, charId, null);
                    }
                    else
                    {
                        // The queued entry carries the target, the card id and event "usecard".
                        // The effect runs later, when the use-card board closes and
                        // goOnBufferEvent reaches this entry.
                        tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(charId, "toCharId", getCurrChar().cardEventId, "event_id", "usecard", "event")));
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, getCurrChar()._id * 100 + getCurrChar().cardEventId, getCurrChar()._id, charId, null);
                    }
                }
                break;
            case CARD_ID._CARD_STOP_://地雷卡
            case CARD_ID._CARD_FRIEND_://已婚卡
            case CARD_ID._CARD_DOG_://爪牙
            case CARD_ID._CARD_TURN_:
            case CARD_ID._CARD_JEREMY_://老媽子卡
                {
                    // Playing these cards on oneself skips the queue and shows the self-use board,
                    // whose handler applies the card directly.
                    if (charId == getCurrChar()._id)
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_SELF_CARD_WORD_, getCurrChar()._id * 100 + getCurrChar().cardEventId, getCurrChar()._id, null);
                    }
                    else
                    {
                        tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(charId, "toCharId", getCurrChar().cardEventId, "event_id", "usecard", "event")));
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, getCurrChar()._id * 100 + getCurrChar().cardEventId, getCurrChar()._id, charId, null);
                    }
                }
                break;
            case CARD_ID._CARD_SETUP_://送警察卡
            case CARD_ID._CARD_PAYFEE_://冤大頭卡
            case CARD_ID._CARD_ONE_STEP_:
            case CARD_ID._CARD_DREAM_:
                {
                    // These cards are not queued here. Their use-card handler sends them to
                    // checkBeSetupCard using spcId, which is the target passed as the fourth
                    // argument, so the target can counter first.
                    if (charId == getCurrChar()._id)
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_SELF_CARD_WORD_, getCurrChar()._id * 100 + getCurrChar().cardEventId, getCurrChar()._id, null);
                    }
                    else
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, getCurrChar()._id * 100 + getCurrChar().cardEventId, getCurrChar()._id, charId, null);
                    }
                }
                break;
            case CARD_ID._CARD_IMPUTE_://嫁禍
                {
                    // For impute, the last buffered entry names the player being hit. That player
                    // becomes the speaker of the board, and charId is the new target the effect is
                    // shifted to.
                    Hashtable fromCharJson = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, int.Parse("" + fromCharJson["toCharId"]) * 100 + getCurrChar().cardEventId, int.Parse("" + fromCharJson["toCharId"]), charId, null);
                }
                break;
            case CARD_ID._CARD_T_ROB_CARD_:
                {
                    // Rob-card follows the same empty-hand rule as the thief card. Otherwise it
                    // queues the entry and lets the user pick one of the target's cards from those
                    // returned by myRandCards(6).
                    if (getIdChar(charId).allCards.Count == 0)
                    {
                        getCurrChar().throwCardId((int)CARD_ID._CARD_T_ROB_CARD_);
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_NO_CARD_, charId, null);
                    }
                    else
                    {
                        tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(charId, "toCharId", (int)CARD_ID._CARD_T_ROB_CARD_, "event_id", "usecard", "event")));
                        AskSelectCardView.create(getIdChar(charId).myRandCards(6), charId, ASK_SELECT_CARD._ASK_ROB_CARD_);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns money unchanged. Every threshold in checkBeSetupCard passes through it, so 5000
    /// stays 5000.
    /// </summary>
    public int govmoney(int money)
    {
        return money;
    }

    public void clearAllChar()
    {
        // Each slot is replaced by whatever removeChar returns, so slots left over from a previous
        // match are dealt with before new characters are created.
        for (int i = 0; i < 4; ++i)
        {
            if (chars[i] != null)
            {
                chars[i] = chars[i].removeChar();
            }
        }
    }
    public void initCharOrigin()
    {
        // Resets turn and round counters for a fresh match. totalPlayers is taken from
        // playTurnIds, which must already be filled.
        RootViewController.shareDelegate.gamedata.whosTurn = 0;
        RootViewController.shareDelegate.gamedata.round = 0;
        RootViewController.shareDelegate.gamedata.roundCount = 0;
        RootViewController.shareDelegate.gamedata.totalPlayers = RootViewController.shareDelegate.gamedata.playTurnIds.Count;

        // wash the main characters
        int[] temp = RootViewController.shareDelegate.gamedata.playTurnIds.ToArray();
        RootViewController.shareDelegate.gamedata.playTurnIds.Clear();
        List<int> catchIds = Game.randWash(RootViewController.shareDelegate.gamedata.totalPlayers);
        foreach (int i in catchIds)
        {
            RootViewController.shareDelegate.gamedata.playTurnIds.Add(temp[i]);
        }
        // playSuits is rebuilt in the new turn order so it stays parallel to playTurnIds.
        RootViewController.shareDelegate.gamedata.playSuits.Clear();
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            RootViewController.shareDelegate.gamedata.playSuits.Add(GameData.wearSuit[i]);
        }

        // Start tiles are the map cells with id 66. They are shuffled and each turn slot takes a
        // different one, so the map needs at least as many start tiles as players.
        List<List<int>> beginPosList = imgBG.searchMapForId(66);
        catchIds = Game.randWash(beginPosList.Count);
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            // Characters must go into chars at their turn index, because getIdChar looks them up
            // by the same IndexOf.
            int turnId = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(i);
            chars[turnId] = Char.initWithId(i);
            getIdChar(i).initOriginPos(beginPosList[catchIds[turnId]]);
        }

        // Half the players, rounded down, have their direction reversed: one of three players, two
        // of four.
        catchIds = Game.randWash(RootViewController.shareDelegate.gamedata.totalPlayers);
        for (int i = 0; i < catchIds.Count / 2; ++i)
        {
            Char ch = getChar(catchIds[i]);
            ch.changeDir();
        }
    }

    public void initGameView()
    {
        // Called by both initGame and initLoadGame after characters exist, because it reads
        // getCurrChar() to enable the card button.
        RootViewController.shareDelegate.loadGameCharString();
        // init TOP UI VIEW
        imgBG.loadMapImage();
        imgBG.loadCharImage();
        // The card button is enabled only when the current player holds at least one card, and the
        // stock button only on non-holidays.
        MainInfoView.delegates().enableCard = getCurrChar().allCards.Count > 0;
        MainInfoView.delegates().enableStock = !RootViewController.shareDelegate.gamedata.isHoliday();
        // Leftover pending effects or check-round state from a previous match must not carry into
        // this one.
        tempBufferArr.Clear();
        isCheckRound = false;

        // Autosave is on for every mode and level except two levels in three modes, where, with
        // the lite item enabled, it depends on whether that item was bought.
        switch (MySettings.APP_SALE_MODE)
        {
            case SALE_MODE._IOS_LITE:
            case SALE_MODE._IOS_PRO:
            case SALE_MODE._N91:
                if (SWD_CMStore.ITEM_LITE_enable)  // don't remove
                {
                    switch (RootViewController.shareDelegate.gamedata.level)
                    {
                        case LEVEL_ID._LEVEL_STAR_:
                        case LEVEL_ID._LEVEL_KOREA_:
                            RootViewController.shareDelegate.gamedata.autoSave = SWD_CMStore.isPurchased(SWD_CM_ITEM_INDEX.ITEM_LITE);
                            break;
                        default:
                            RootViewController.shareDelegate.gamedata.autoSave = true;
                            break;
                    }
                }
                else
                {
                    RootViewController.shareDelegate.gamedata.autoSave = true;
                }
                break;
            default:
                RootViewController.shareDelegate.gamedata.autoSave = true;
                break;
        }
        // Pre-caches a video at the end of view setup.
        CHARTBOOST_Manager.cache_vedio();
    }

    public void initLoadGame(ArrayList data)
    {
        // Rebuilds a saved match from data. Every PlayerPrefsJ.Next call consumes exactly one
        // element of the enumerator, so the reads below must follow the writer's order exactly.
        // Adding or moving a field on one side only shifts every later value.
        isReadyToPlay = false;
        SYSTEM_MSG.mylog("initLoadGame");
        hiding_talking = -1;
        // Progress toward hidden characters is not carried over into a reloaded game.
        EncryptedPlayerPrefs.DeleteKey("hiding_char_egru_condition");
        EncryptedPlayerPrefs.DeleteKey("hiding_char_wednesday_condition");
        // Previous characters are removed before the slots are refilled from the save.
        clearAllChar();

        IEnumerator enumerator = data.GetEnumerator();
        // The first two stored strings are read and discarded, then the game date is restored.
        PlayerPrefsJ.NextString(enumerator);
        PlayerPrefsJ.NextString(enumerator);
        RootViewController.shareDelegate.gamedata.initGameDate(PlayerPrefsJ.NextString(enumerator));
        RootViewController.shareDelegate.gamedata.playTurnIds.Clear();
        RootViewController.shareDelegate.gamedata.aiCharId.Clear();
        // govChargeFeeRate and govPriceIndex are reset rather than read; checkCPI recomputes the
        // price index below from the loaded wealth.
        RootViewController.shareDelegate.gamedata.govChargeFeeRate = 0;
        RootViewController.shareDelegate.gamedata.govPriceIndex = 1;

        RootViewController.shareDelegate.gamedata.openMapWay = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.playSuits = PlayerPrefsJ.NextIntArray(enumerator);
        RootViewController.shareDelegate.gamedata.playTurnIds = PlayerPrefsJ.NextIntArray(enumerator);
        RootViewController.shareDelegate.gamedata.aiCharId = PlayerPrefsJ.NextIntArray(enumerator);
        RootViewController.shareDelegate.gamedata.gmode = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.level = (LEVEL_ID)PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.round = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.bankCaculateRound = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.govChargeFeeRound = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.whosTurn = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.winCondition = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.defaultMoney = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.gameTime = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.walkType = PlayerPrefsJ.NextInt(enumerator);

        // totalPlayers is derived from the restored turn list rather than stored.
        RootViewController.shareDelegate.gamedata.totalPlayers = RootViewController.shareDelegate.gamedata.playTurnIds.Count;
        // The card buffer is shuffled, price data is reloaded and stocks are restored for this
        // game's contiGameId before any player data is read.
        Game.washCardBuffer();
        RootViewController.shareDelegate.loadPriceData();
        StockSystem.loadSystem(RootViewController.shareDelegate.gamedata.contiGameId);

        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            int turnId = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(i);
            // One array per player, in playTurnIds order, follows the header fields.
            ArrayList pdata = PlayerPrefsJ.NextArray(enumerator);
            SYSTEM_MSG.mylog("playerid = " + i + " chars[" + turnId + "]  pdata=" + MiniJSON.jsonEncode(pdata));
            chars[turnId] = Char.initWithId(i);
            Char ch = getChar(turnId);
            ch.loadData(pdata);
            // A saved AI that was not using AI mode is listed in aiCharId unless isRealAI holds. A
            // saved isAI+useAI pair is cleared, so after loading that player is controlled by the
            // human again.
            if (ch.isAI && !ch.useAI)
            {
                if (!ch.isRealAI())
                {
                    RootViewController.shareDelegate.gamedata.aiCharId.Add(i);
                }
            }
            else if (ch.isAI && ch.useAI)
            {// reload contidata to cancle AI
                ch.isAI = false;
                ch.useAI = false;
            }
            int charId = i;
            GameData.wearSuit[charId] = RootViewController.shareDelegate.gamedata.playSuits[turnId];  //trick
            GameData.wearSuit[charId] = GameData.char_suit_id(i);
            // The resulting suit is persisted per character id under the key "wearSuit" plus the
            // id.
            EncryptedPlayerPrefs.SetInt("wearSuit" + charId, GameData.wearSuit[charId]);
        }

        SYSTEM_MSG.mylog("aiCharId :" + Game.intToString(RootViewController.shareDelegate.gamedata.aiCharId.ToArray()));

        happendEvent = EVENT_ID._EVENT_NON_;
        showEventSystemStr = true;
        // Inverse of the update in readyToNextTurn. For example, round 5 with 4 players gives
        // (5-1)/4+1 = 2.
        RootViewController.shareDelegate.gamedata.roundCount = (RootViewController.shareDelegate.gamedata.round - 1) / RootViewController.shareDelegate.gamedata.totalPlayers + 1;
        // The map's base data is read before the saved map state is applied on top of it.
        imgBG.readMapData();
        imgBG.loadData(PlayerPrefsJ.NextArray(enumerator));
        RootViewController.shareDelegate.gamedata.loadCompleteLevel(PlayerPrefsJ.NextString(enumerator));

        // Lottery fields and the unique game id are the last values in the saved sequence.
        RootViewController.shareDelegate.gamedata.lottery = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.lotteryRound = PlayerPrefsJ.NextInt(enumerator);
        RootViewController.shareDelegate.gamedata.uniqueGameId = PlayerPrefsJ.NextInt(enumerator);

        // Lottery holdings are checked only after the lottery number and round are restored.
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = getIdChar(i);
            ch.checkLottoValid();
        }

        // checkCPI needs all characters loaded, and initGameView needs the current character, so
        // both come after the restore loops.
        checkCPI();
        initGameView();
        MainInfoView.delegates().updateCharInfo();
        MainInfoView.delegates().updateRound();
        MainInfoView.delegates().closeUserMainBar();

        Globals.updateCollectionMonthAvailable(false);
        // The camera and the current character's sprite are moved to that player's saved position.
        imgBG.moveScreenToPoint(getCurrChar().currPos);
        imgBG.moveImageView(getCurrChar().imgChar, getCurrChar().currPos);
    }

    public void initGame()
    {
        // Starts a fresh match on gamedata.level. It resets counters, shuffles cards, builds
        // stocks for the map, reads the map, places characters and NPCs, sets up the view and
        // prepares the first turn.
        SYSTEM_MSG.mylog("initGame");
        hiding_talking = -1;
        EncryptedPlayerPrefs.DeleteKey("hiding_char_egru_condition");

        // Prepares the hidden-character chain when character 40 is not owned. The stored step is
        // reset to 0 unless it currently equals the level's numeric value. Once character 40 is
        // owned, the key is removed.
        if (GameData.ownedChars[40] == 0)
        {
            if ((int)RootViewController.shareDelegate.gamedata.level != EncryptedPlayerPrefs.GetInt("hiding_char_wednesday_condition", -1))
            {
                EncryptedPlayerPrefs.SetInt("hiding_char_wednesday_condition", 0);
            }
        }
        else
        {
            EncryptedPlayerPrefs.DeleteKey("hiding_char_wednesday_condition");
        }

        // isReadyToPlay is cleared here, so the startThisRound reached through readyToNextTurn
        // below returns early and the first turn waits until switchToPlay sets the flag.
        isReadyToPlay = false;
        clearAllChar();

        RootViewController.shareDelegate.gamedata.govPriceIndex = 1;
        RootViewController.shareDelegate.gamedata.roundCount = 1;
        // Bank interest is first due one month's worth of rounds after the start, plus one.
        RootViewController.shareDelegate.gamedata.bankCaculateRound = RootViewController.shareDelegate.gamedata.getAddMonthsDateRound(1) + 1;
        RootViewController.shareDelegate.gamedata.lottery = 0;
        RootViewController.shareDelegate.gamedata.lotteryRound = 0;
        RootViewController.shareDelegate.gamedata.uniqueGameId = RootViewController.shareDelegate.gamedata.newUniqueGameID();
        Game.washCardBuffer();
        RootViewController.shareDelegate.loadPriceData();
        StockSystem.generateWithMapId((int)RootViewController.shareDelegate.gamedata.level);

        // === game field setting ====
        SYSTEM_MSG.mylog("readMapData");
        // The map must be read before initCharOrigin looks for start tiles and before NPCs are
        // loaded.
        imgBG.readMapData();
        initCharOrigin();
        imgBG.loadNPCData();
        initGameView();

        readyToNextTurn();
        // Playing a level that was not bought consumes one of the owned map counts, and the
        // new-game notice is told so.
        if (!MyAppStore.delegates().isPurchased((int)RootViewController.shareDelegate.gamedata.level))
        {
            GameData.loadOwnedMaps();
            GameData.ownedMaps[(int)RootViewController.shareDelegate.gamedata.level] -= 1;
            GameData.saveOwnedMaps();
            Globals.start_new_game(true);
        }
        else
        {
            Globals.start_new_game(false);
        }

        imgBG.moveScreenToPoint(getCurrChar().currPos);
    }

    public void reloadSuit()
    {
        // Copies the saved per-turn suits back into GameData.wearSuit keyed by character id. It
        // does nothing when there is no turn list yet.
        if (RootViewController.shareDelegate.gamedata.playTurnIds == null)
            return;

        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            int turnId = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(i);
            int charId = i;
            GameData.wearSuit[charId] = RootViewController.shareDelegate.gamedata.playSuits[turnId];
        }
    }

    public void switchToPlay()
    {
        isReadyToPlay = true;
        LoadingView.FadeOut();
    }

    //--------------------------- game logic methods end --------------------------------
    //--------------------------- game engine logic methods begin --------------------------------
    // --- chars ---

    public Char getCurrChar()
    {
        // whosTurn is a turn index, not a character id.
        return getChar(RootViewController.shareDelegate.gamedata.whosTurn);
    }

    public Char getIdChar(int charId)
    {
        // charId must be in playTurnIds. Otherwise IndexOf returns -1 and the chars lookup fails.
        return getChar(RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(charId));
    }

    public Char getChar(int turnIndex)
    {
        return chars[turnIndex];
    }

    // --- battle rule ---

    public void checkCPI()
    {
        // Raises the government price index from average net worth. For each living player it
        // takes cash and stock, minus credit, plus building value divided by the current index.
        // The average is divided by defaultMoney. For example, two living players worth 120000 in
        // total with defaultMoney 20000 give 3.
        float cpi = 0f;
        int range = 0;
        double allMoney = 0;
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = getIdChar(i);
            if (ch.char_state == CHAR_STATE_ID.DIED)
                continue;
            range++;
            allMoney += ch.getTotalCashAndStock();
            allMoney -= ch.credit;
            allMoney += ch.getTotalBuildProperty() / RootViewController.shareDelegate.gamedata.govPriceIndex;
        }
        cpi = (float)allMoney / range / RootViewController.shareDelegate.gamedata.defaultMoney;
        cpi = Constants.found(cpi);
        // The index only moves up here, never down, and it is capped at 6.
        if (cpi > RootViewController.shareDelegate.gamedata.govPriceIndex)
        {
            RootViewController.shareDelegate.gamedata.govPriceIndex = (int)cpi;
        }
        if (RootViewController.shareDelegate.gamedata.govPriceIndex > 6)
        {
            RootViewController.shareDelegate.gamedata.govPriceIndex = 6;
        }
    }

    public List<List<int>> checkPropertyRank()
    {
        // from big to small
        List<Dictionary<string, int>> totalPropertys = new List<Dictionary<string, int>>();
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = getIdChar(i);
            if (ch.char_state == CHAR_STATE_ID.DIED)
                continue;
            int propertyTotal = ch.getTotalProperty();
            int property = ch.getTotalBuildProperty();

            Dictionary<string, int> total = new Dictionary<string, int>();
            total.Add(PROPERTY, propertyTotal);
            total.Add(PLAYERID, i);
            total.Add(LANDPROPERTY, property);

            totalPropertys.Add(total);
        }

        // CompareProperty sorts by total property only; building property is carried along but not
        // used to break ties.
        totalPropertys.Sort(CompareProperty);
        List<List<int>> array = new List<List<int>>();
        List<int> p = new List<int>();
        List<int> totals = new List<int>();
        List<int> land = new List<int>();

        foreach (Dictionary<string, int> dic in totalPropertys)
        {
            p.Add(dic[PLAYERID]);
            totals.Add(dic[PROPERTY]);
            land.Add(dic[LANDPROPERTY]);
        }
        array.Add(p);
        array.Add(totals);
        array.Add(land);
        SYSTEM_MSG.mylog("checkPropertyRank id:" + Game.intToString(array[0].ToArray()) + " property:" + Game.intToString(array[1].ToArray()));
        return array;
    }



    public void checkGOVLevyOrBankRuptcy()
    {
        // Covers negative cash in a fixed order of fallbacks: stocks are sold first, then a random
        // owned land is seized, and bankruptcy follows only when the player owns neither. The
        // stock sale is asked for the absolute value of money.
        if (getCurrChar().ownStocks.Count > 0)
        {
            startGOVSaleStock(Mathf.Abs(getCurrChar().money));
            imgBG.moveScreenToPoint(getCurrChar().currPos);
        }
        else if (imgBG.checkOwnedLand(getCurrChar()._id) > 0)
        {
            startGOVLevyEvent();
        }
        else
        {
            startBankRuptcyEvent();
            imgBG.moveScreenToPoint(getCurrChar().currPos);
        }
    }



    static int CompareProperty(Dictionary<string, int> x, Dictionary<string, int> y)
    {
        // Arguments are compared in reverse order, so the sort is descending. For example, x=300
        // and y=500 gives a positive result, placing x after y.
        return y[PROPERTY].CompareTo(x[PROPERTY]);
    }

    public bool checkGameTime()
    {
        // A gameTime of 0 or less means no round limit, so time never ends the game.
        if (RootViewController.shareDelegate.gamedata.gameTime <= 0)
        {
            return false;
        }
        // Once roundCount reaches gameTime, whosTurn is pointed at the richest living player and
        // true is returned. The caller then opens the game-over view.
        if (RootViewController.shareDelegate.gamedata.roundCount < RootViewController.shareDelegate.gamedata.gameTime)
        {
            return false;
        }

        List<List<int>> array = checkPropertyRank();
        if (array.Count > 0)
        {
            int catchId = array[0][0];
            int currIndex = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(catchId);
            RootViewController.shareDelegate.gamedata.whosTurn = currIndex;
            return true;
        }
        return false;
    }

    public bool checkAnyCharVictory()
    {
        // With a win threshold set, the first player whose total property reaches it ends the
        // game. whosTurn is then set to the top-ranked player, who may not be the one who crossed
        // the threshold.
        if (RootViewController.shareDelegate.gamedata.winCondition > 0)
        {
            foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
            {
                Char ch = getIdChar(i);
                if (ch.getTotalProperty() >= RootViewController.shareDelegate.gamedata.winCondition)
                {
                    List<List<int>> array = checkPropertyRank();
                    int catchId = array[0][0];
                    int currIndex = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(catchId);
                    RootViewController.shareDelegate.gamedata.whosTurn = currIndex;
                    return true;
                }
            }
        }
        else
        {
            foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
            {
                Char ch = getIdChar(i);
                if (ch.getTotalProperty() >= int.MaxValue)
                {
                    List<List<int>> array = checkPropertyRank();
                    int catchId = array[0][0];
                    int currIndex = RootViewController.shareDelegate.gamedata.playTurnIds.IndexOf(i);
                    RootViewController.shareDelegate.gamedata.whosTurn = currIndex;
                    return true;
                }
            }
        }

        // Also ends the game when no living player is human-controlled (isRealAI false), or when
        // exactly one player is alive. Zero living players also counts, since haveRealPlayer then
        // stays false.
        int livingPlayer = 0;
        bool haveRealPlayer = false;
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = getIdChar(i);
            if (ch.char_state == CHAR_STATE_ID.DIED)
                continue;
            if (!ch.isRealAI())
            {
                haveRealPlayer = true;
            }
            livingPlayer++;
        }
        if (!haveRealPlayer || livingPlayer == 1)
        {
            SYSTEM_MSG.mylog("only one live");
            return true;
        }
        return false;
    }

    public bool checkNPCWork()
    {
        // Tells whether the NPC stuck to the current player has something to do on the tile it is
        // standing on. The land-taker acts on land not already the player's, the angel on owned
        // upgradable land, and the devil on a tile with at least one floor. A tile with no build
        // data never qualifies.
        int npcId = getCurrChar().stickState();
        BuildData builddata = imgBG.getBuildData(getCurrChar().currPos);
        if (builddata == null)
            return false;
        switch ((POSSESSION_ID)npcId)
        {
            case POSSESSION_ID.pGOD_LAND_S:
                if (builddata.buOwner != getCurrChar()._id)
                {
                    return true;
                }
                break;
            case POSSESSION_ID.pGOD_ANGLE_S:
                if (builddata.buOwner != -1 && builddata.isUpGradable())
                {
                    return true;
                }
                break;
            case POSSESSION_ID.pGOD_DEVIEL_S:
                if (builddata.buFloor > 0)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    public void checkGameActivityNPC()
    {
        SYSTEM_MSG.mylog("checkGameActivityNPC");
        // First trims collect NPCs until their count is no more than Activity.collect_valid,
        // releasing the first one each pass.
        while (Activity.collect_valid < imgBG.getNPCs((int)Constants.NPCID.NPC_ID_COLLECT).Count)
        {
            NPC npc = imgBG.getNPCs((int)Constants.NPCID.NPC_ID_COLLECT)[0];
            npc.releaseSelf();
            SYSTEM_MSG.mylog("Activity.collect_valid < [[imgBG getNPCs:MAP_ACTIVITY] count]");
        }
        // Outside the event window nothing is spawned. Inside it, a new collect NPC appears only
        // on the listed days of the month for this map, and only while below the allowed count, so
        // each call adds at most one.
        if (!Activity.collect_event_time_valid())
            return;

        // The activity table is keyed "EVENT-" plus the event id, and each event holds one entry
        // per map keyed "MAP-" plus the level number.
        Hashtable infos = (Hashtable)Activity.gameActivityList["EVENT-" + Activity.collect_event_id()];
        Hashtable mapinfo = (Hashtable)infos["MAP-" + (int)RootViewController.shareDelegate.gamedata.level];
        SYSTEM_MSG.mylog("checkGameActivityNPC mapinfo: " + MiniJSON.jsonEncode(mapinfo));
        List<int> NPCGenerateDays = PlayerPrefsJ.ConvertIntArray((ArrayList)mapinfo["GenerateDay"]);
        int day = RootViewController.shareDelegate.gamedata.getNowDate().Day;
        SYSTEM_MSG.mylog("checkGameActivityNPC day " + day);
        if (NPCGenerateDays.Contains(day) == false)
            return;
        if (Activity.collect_valid <= imgBG.getNPCs((int)Constants.NPCID.NPC_ID_COLLECT).Count)
            return;

        NPC godNPC = NPC.newGodNPC((int)Constants.NPCID.NPC_ID_COLLECT);
        if (godNPC != null)
        {
            godNPC.putNPCAt(godNPC.npcPos);
            imgBG.npcData.Add(godNPC);
        }
    }

    public void checkForNewNPC()
    {
        SYSTEM_MSG.mylog("checkForNewNPC---");
        // Candidates are offsets 0..10 from NPC_ID_CHU in shuffled order. Each offset already on
        // the map, or already stuck to a player, is removed and counted toward the limit.
        List<int> washcaty = Game.randWash(11);
        int count = 0;
        foreach (NPC npc in imgBG.npcData)
        {
            if (washcaty.Contains(npc.npcId - (int)Constants.NPCID.NPC_ID_CHU))
            {
                washcaty.Remove(npc.npcId - (int)Constants.NPCID.NPC_ID_CHU);
                count++;
            }
        }
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = getIdChar(i);
            int stickstate = ch.stickState();
            if (washcaty.Contains(stickstate))
            {
                washcaty.Remove(stickstate);
                count++;
            }
        }

        // For the first 31 rounds five of the candidate types are withheld, so they can only
        // appear later.
        if (RootViewController.shareDelegate.gamedata.roundCount <= 31)
        {
            washcaty.Remove(Constants._NPC_STATE_LOST_);
            washcaty.Remove(Constants._NPC_STATE_CRASH_);
            washcaty.Remove(Constants._NPC_STATE_STAIR_);
            washcaty.Remove(Constants._NPC_STATE_FIRE_);
            washcaty.Remove(Constants._NPC_STATE_BOMB_);
        }

        // The per-map limit comes from _MAP_NPC_NUMS_ when the level index is inside
        // _VALID_MAP_NPC_NUMS_; otherwise the first entry is used. Spawning stops as soon as count
        // reaches the limit.
        int maxSupportNPC = Constants._MAP_NPC_NUMS_[0];
        if ((int)RootViewController.shareDelegate.gamedata.level < Constants._VALID_MAP_NPC_NUMS_)
        {
            maxSupportNPC = Constants._MAP_NPC_NUMS_[(int)RootViewController.shareDelegate.gamedata.level];
        }
        foreach (int i in washcaty)
        {
            if (count >= maxSupportNPC)
            {
                break;
            }
            NPC npc = NPC.newGodNPC((int)Constants.NPCID.NPC_ID_CHU + i);
            if (npc != null)
            {
                npc.putNPCAt(npc.npcPos);
                imgBG.npcData.Add(npc);
                count++;
            }
        }

        // Guarantees one balance NPC and one for-sale NPC on the map at all times, and one crush
        // NPC after round 31. Each is created only when none of its id exists.
        Boolean balance = false;
        Boolean forsale = false;
        Boolean crush = false;
        foreach (NPC npc in imgBG.npcData)
        {
            if (npc.npcId == (int)Constants.NPCID.NPC_ID_BALANCE)
            {
                balance = true;
            }
            if (npc.npcId == (int)Constants.NPCID.NPC_ID_FORSALE)
            {
                forsale = true;
            }
            if (npc.npcId == (int)Constants.NPCID.NPC_ID_CRUSH)
            {
                crush = true;
            }
        }
        if (balance == false)
        {
            NPC npc = NPC.newGodNPC((int)Constants.NPCID.NPC_ID_BALANCE);
            if (npc != null)
            {
                npc.putNPCAt(npc.npcPos);
                imgBG.npcData.Add(npc);
            }
        }
        if (forsale == false)
        {
            NPC npc = NPC.newGodNPC((int)Constants.NPCID.NPC_ID_FORSALE);
            if (npc != null)
            {
                npc.putNPCAt(npc.npcPos);
                imgBG.npcData.Add(npc);
            }
        }
        if (crush == false && RootViewController.shareDelegate.gamedata.roundCount > 31)
        {
            NPC npc = NPC.newGodNPC((int)Constants.NPCID.NPC_ID_CRUSH);
            if (npc != null)
            {
                npc.putNPCAt(npc.npcPos);
                imgBG.npcData.Add(npc);
            }
        }
    }

    public void startMonth1day()
    {
        // On the first day of a month during a collection event, control goes to the collection
        // view instead of starting the turn here.
        if (Activity.collect_event_time_valid())
        {
            Globals.updateCollectionMonthAvailable(false);
        }
        else
        {
            startThisRound();
        }
    }

    // ready to next round
    public void readyToNextTurn()
    {
        // Moves to the next living player, advancing round counters unless a check round is in
        // progress. It then runs once-a-month tasks when roundCount has moved on, and finally
        // calls startThisRound. The victory, lottery, bank and time-limit checks return early
        // because their views continue the flow themselves.
        happendEvent = EVENT_ID._EVENT_NON_;
        showEventSystemStr = true;
        npcWorking = false;

        payMoney = 0;
        // At most totalPlayers passes are made, so the loop ends even when every remaining player
        // is dead.
        int loop = RootViewController.shareDelegate.gamedata.totalPlayers;
        int roundCount = RootViewController.shareDelegate.gamedata.roundCount;
        bool newMonth1day = false;
        do
        {
			if(isCheckRound && checkRounds >= RootViewController.shareDelegate.gamedata.totalPlayers){
				isCheckRound = false;
			}
			if(!isCheckRound){
                // roundCount is computed from round before the increment. For example, with 4
                // players, round 3 gives 3/4+1 = 1 and becomes 4, and round 4 gives 2 and becomes
                // 5. newMonth1day is set the first time roundCount exceeds its value at entry.
                RootViewController.shareDelegate.gamedata.roundCount = RootViewController.shareDelegate.gamedata.round / RootViewController.shareDelegate.gamedata.totalPlayers + 1;
				RootViewController.shareDelegate.gamedata.round ++;
				if(roundCount < RootViewController.shareDelegate.gamedata.roundCount)
                    newMonth1day = true;
			}
            // On the very first turn (round 1) play starts at slot 0. After that, whosTurn steps
            // forward and wraps with the modulo below.
            if (RootViewController.shareDelegate.gamedata.round == 1)
            {
                RootViewController.shareDelegate.gamedata.whosTurn = 0;
            }
            else
            {
                RootViewController.shareDelegate.gamedata.whosTurn++;
            }
            checkRounds ++;
            RootViewController.shareDelegate.gamedata.whosTurn %= RootViewController.shareDelegate.gamedata.playTurnIds.Count;
            loop--;
        } while (getCurrChar().char_state == CHAR_STATE_ID.DIED && loop > 0);
        MainInfoView.delegates().closeUserMainBar();
		// Turn-start work is skipped during a check round, because those passes only re-check
		// debts.
		if(!isCheckRound){
			// Read before initThisRound runs, so it reflects the hotel count the player had at the
			// start of this turn.
			bool outHotel = getCurrChar().inHotelDays() == 1;
	        getCurrChar().initThisRound();
            MainInfoView.delegates().enableStock = !RootViewController.shareDelegate.gamedata.isHoliday();
			MainInfoView.delegates().updateRound();
            SYSTEM_MSG.mylog("outHotel : " + outHotel + " enableselectdir : " + getCurrChar().enableSelectDir);
	        if (outHotel)
	        {//hotel
				if(checkNPCWork() || getCurrChar().destroyCarSteps > 0){
					npcWorking = true;
				}
	        }
            hiding_talking = -1;
            // The hidden character 40 may speak to a human player in single-player mode when it is
            // not owned and today is the month's second Wednesday. It needs a particular character
            // on each of three levels together with the matching stored step: 0, then 3, then 15.
            if (!getCurrChar().isRealAI() && RootViewController.shareDelegate.gamedata.isSinglePlayerMode() && GameData.ownedChars[40] == 0 && RootViewController.shareDelegate.gamedata.isToday2ndWednesdayOfMonth())
            {
                int catchState = EncryptedPlayerPrefs.GetInt("hiding_char_wednesday_condition", -1);
                switch (RootViewController.shareDelegate.gamedata.level)
                {
                    case LEVEL_ID._LEVEL_TAIWAN_:
                        if (getCurrChar()._id == 4 && catchState == 0)
                        {
                            hiding_talking = 40;
                        }
                        break;
                    case LEVEL_ID._LEVEL_USA_:
                        if (getCurrChar()._id == 8 && catchState == 3)
                        {
                            hiding_talking = 40;
                        }
                        break;
                    case LEVEL_ID._LEVEL_AMUSEPK_:
                        if (getCurrChar()._id == 11 && catchState == 15)
                        {
                            hiding_talking = 40;
                        }
                        break;
                }
            }
		}
        

        // Sprites of living players who are off the street are hidden; all others are shown.
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = getIdChar(i);
            if (ch.char_state == CHAR_STATE_ID.DIED)
                continue;
            if (!ch.OnStreet())
            {
                ch.imgChar.gameObject.active = false;
            }
            else
            {
                ch.imgChar.gameObject.active = true;
            }
        }

        // Victory is checked before the monthly tasks, so a finished game opens the game-over view
        // without running them.
        if (checkAnyCharVictory())
        {
            startVictoryEvent();
            return;
        }
        SYSTEM_MSG.mylog("readyToNextTurn " + getCurrChar().stringValue());
        if (newMonth1day)
        {

            // Once-a-month tasks: recompute the price index, move stocks on non-holidays, and
            // refresh NPCs.
            checkCPI();
            if (!RootViewController.shareDelegate.gamedata.isHoliday())
            {
                StockSystem.sharedSystem().iterate();
            }
            checkGameActivityNPC();
            checkForNewNPC();
            // Developing buildings are re-armed for this month's check.
            foreach (string bid in imgBG.DevelopingBuilding.Keys)
            {
                BuildData build = imgBG.getBuildData(new CGPoint(bid));
                build.thisRoundChecked = false;
            }
            // Keys are copied first, so entries can be removed while the copy is walked without
            // invalidating the dictionary's enumerator.
            List<string> deleted = new List<string>();
            foreach (string bid in imgBG.HypingBuilding.Keys)
            {
                deleted.Add(bid);
            }
            foreach (string bid in deleted)
            {
                // Each value is the roundCount at which the effect ends. Entries not yet due are
                // left in place.
                int deltaDate = int.Parse("" + imgBG.HypingBuilding[bid]);
                if (deltaDate > RootViewController.shareDelegate.gamedata.roundCount)
                {
                    continue;
                }
                CGPoint point = new CGPoint(bid);
                BuildData build = imgBG.getBuildData(point);
                build.endHyping();
            }
            List<string> deleted2 = new List<string>();
            foreach (string bid in imgBG.SealedBuilding.Keys)
            {
                deleted2.Add(bid);
            }
            foreach (string bid in deleted2)
            {
                int deltaDate = int.Parse("" + imgBG.SealedBuilding[bid]);
                if (deltaDate > RootViewController.shareDelegate.gamedata.roundCount)
                {
                    continue;
                }
                CGPoint point = new CGPoint(bid);
                BuildData build = imgBG.getBuildData(point);
                build.endSeal();
            }
            // The lottery draw takes over this turn and returns early. The next draw is scheduled
            // one month of rounds later.
            if (RootViewController.shareDelegate.gamedata.lottery > 0 && RootViewController.shareDelegate.gamedata.roundCount == RootViewController.shareDelegate.gamedata.lotteryRound)
            {//doLottory
                RootViewController.shareDelegate.gamedata.lotteryRound += RootViewController.shareDelegate.gamedata.getAddMonthsDateRound(1);
                startRunLotteryEvent();
                MainInfoView.delegates().updateCharInfo();
                updateCharNumberInfoImage();
                return;
            }
            // Interest day: each player's checked flag is cleared, the next due round is set and
            // the bank view takes over.
            if (RootViewController.shareDelegate.gamedata.roundCount == RootViewController.shareDelegate.gamedata.bankCaculateRound)
            {//doSaving
                foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
                {
                    Char ch = getIdChar(i);
                    ch.thisRoundChecked = 0;
                }
                RootViewController.shareDelegate.gamedata.bankCaculateRound += RootViewController.shareDelegate.gamedata.getAddMonthsDateRound(1);
                startBankInterestEvent();
                return;
            }
            if (checkGameTime())
            {
                startVictoryEvent();
                return;
            }
            // Autosave runs only on a new month, after every monthly event above has had its
            // chance to return early.
            if (RootViewController.shareDelegate.gamedata.autoSave)
            {
                RootViewController.shareDelegate.gamedata.saveGame(0);
            }
        }
        MainInfoView.delegates().updateCharInfo();
        if (getCurrChar().isRealAI())
        {
            MainInfoView.delegates().disableAIBar();
        }
        else
        {
            MainInfoView.delegates().enableAIBar();
        }
        LoginData.askedInGameADVedio = false;
        startThisRound();
    }

    public void startThisRound()
    {

        // While another global task is running, the turn is paused instead of started.
        if (Globals.isDoing == true)
        {
            RootViewController.shareDelegate.pause("ViewPlay.delegates", "startThisRound");
            return;
        }
        if (isReadyToPlay == false)
            return;
        updateCharNumberInfoImage();

        Char ch = getCurrChar();
        // Clears any card choice left over from the previous action, so handlers that read
        // cardEventId start from -1.
        ch.cardEventId = -1;
        if(!isCheckRound){
			MainInfoView.delegates().enableCard = ch.allCards.Count > 0;
            
            imgBG.moveScreenToPoint(getCurrChar().currPos);
            // A normal turn ends any check round in progress by restarting its pass count.
            checkRounds = 0;

            // These checks may open their own flow, which returns here later, so the turn stops
            // for now.
            if (ch.checkIsGetNPC())
                return;
            if (ch.checkIsGetCard())
                return;



            // Each building this player is developing is checked in turn, and the first one that
            // fails or finishes is reported. The rest wait until a later call.
            foreach (string bid in imgBG.DevelopingBuilding.Keys)
            {
                BuildData builddata = imgBG.getBuildData(new CGPoint(bid));
                if (builddata.buOwner != ch._id)
                    continue;
                // If the building's floor is below buDevelopId+1, development fails and is ended.
                if (builddata.buFloor < builddata.buDevelopId + 1)
                {
                    ArrayList args = Game.arrayWithObjects(
                        SYSTEM_MSG.msgType(23, Constants._DEVELOP_CARD_[builddata.buDevelopId], null));
                    builddata.endDevelop();
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_BUILD_DEVELOP_FAIL_, builddata.buOwner, args);
                    return;
                }
                else if (builddata.checkDevelopIsFinished())
                {
                    ArrayList args = Game.arrayWithObjects(
                        SYSTEM_MSG.msgType(23, Constants._DEVELOP_CARD_[builddata.buDevelopId], null));
                    builddata.finishDevelop();
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_BUILD_DEVELOP_SUCESS_, builddata.buOwner, args);
                    return;
                }
            }
            // A friendship whose partner has died is dissolved before anything else.
            if (ch.friendWithId != -1 && getIdChar(ch.friendWithId).char_state == CHAR_STATE_ID.DIED)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FRIEND_RELEASE_, ch._id, null);
                return;
            }
        }
        // The NPC layer id under the player decides below whether an NPC on the tile acts.
        int mapId = imgBG.map((int)MAP_PIC_INDEX._MAP_PIC_NPC_, (int)ch.currPos.x, (int)ch.currPos.y);
        // Priority order: the credit deadline first, then negative cash, then the check-round
        // hand-off, and only then normal turn content. Reordering these branches changes which
        // message a player sees first.
        if (ch.credit > 0 && ch.creditDeadline == 0)
        {
            SYSTEM_MSG.mylog("credit Deadline");
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_GOV_CREDIT_DEADLINE_, ch._id, null);
        }
        else if (ch.getTotalCash() < 0)
        {
            checkGOVLevyOrBankRuptcy();
        }
        else if (isCheckRound)
        {
            readyToNextTurn();
        }
        else if (hiding_talking != -1)
        {
            SYSTEM_MSG.mylog("hiding_talking != -1 " + hiding_talking);
            int target = 0;
            switch ((CHAR_ID)ch._id)
            {
                case CHAR_ID._CHAR_TU_:
                    target = 1;
                    break;
                case CHAR_ID._CHAR_WUMI_:
                    target = 2;
                    break;
                case CHAR_ID._CHAR_BABY_:
                    target = 3;
                    break;
            }
            // hashWithObjects takes value-then-key pairs, so the collection view gets
            // sel=hiding_char_speak, target=this view, hiding_step=the mapped target,
            // hiding_char=hiding_talking and speak_charid=-1.
            Globals.updateCollectionHidingChar(
                Game.hashWithObjects(
                    "hiding_char_speak",
                    "sel", delegates, "target", target, "hiding_step", "" + hiding_talking, "hiding_char", "-1", "speak_charid"));
        }
        else if (npcWorking)
        {
            npcWorking = false;
            // The pending destroy-car effect takes precedence over the stuck NPC's own action.
            if (ch.destroyCarSteps > 0)
            {
                startDestroyCharEvent();
            }
            else
            {
                int npcId = ch.stickState();
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, npcId, -1, null);
            }
        }
        else if (ch.inTravel() > 0)
        {
            ch.go_state = DO_STATE_ID._DO_WALK_END;
            ArrayList args = Game.arrayWithObjects(ch.inTravel());
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INTRAVEL_COUNTDAYS_, ch._id, args);
        }
        else if (ch.inHotelDays() > 0)
        {
            ch.go_state = DO_STATE_ID._DO_WALK_END;
            ArrayList args = Game.arrayWithObjects(ch.inHotelDays());
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INHOTEL_COUNTDAYS_, ch._id, args);
        }
        else if (ch.inDisapperDays() > 0)
        {
            ch.go_state = DO_STATE_ID._DO_WALK_END;
            ArrayList args = Game.arrayWithObjects(ch.inDisapperDays());
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INDISAPPEAR_COUNTDAYS_, ch._id, args);
        }
        else if (ch.inJailDays() > 0)
        {//jail
            ch.go_state = DO_STATE_ID._DO_WALK_END;
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_JAIL_WORD_,
                ch._id * 100,
                ch._id, null);
        }
        else if (ch.inHospitalDays() > 0)
        {//hospital
            ch.go_state = DO_STATE_ID._DO_WALK_END;
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_INHOSPITAL_WORD_,
                ch._id * 100,
                ch._id, null);

        }
        else if (!ch.isAI && ch.allCards.Count > RootViewController.shareDelegate.gamedata.cardMax)
        {
            Invoke("startCardInfo", 0.35f);
        }
        else if (ch.isUnableMove())
        {
            // A player who cannot move still runs the walking flow with zero steps.
            RootViewController.shareDelegate.gamedata.steps = 0;
            RootViewController.shareDelegate.gamedata.step = 0;
            imgBG.Invoke("startWalking", 0.35f);
        }
        else if (mapId == 801 || mapId == 802 || mapId == 806 || mapId == (int)Constants.NPCID.NPC_ID_FORSALE ||
                mapId == (int)Constants.NPCID.NPC_ID_BALANCE || mapId == (int)Constants.NPCID.NPC_ID_CRUSH || mapId >= (int)Constants.NPCID.NPC_ID_CHU || mapId == (int)Constants.NPCID.NPC_ID_COLLECT)
        {
            NPC npc = imgBG.getNPC(mapId, ch.currPos);
            npc.work();
        }
        else if (ch.isSleeping())
        {
            ch.go_state = DO_STATE_ID._DO_WALK_END;
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_DREAM_WORD_, ch._id * 100, ch._id, null);
        }
        else if (ch.isDreaming())
        {
            // A dreaming player rolls directly, without the action bar.
            startPlayDice();
        }
        else if (ch.isAI)
        {
            SYSTEM_MSG.mylog("AI");
            // AI turns are delayed slightly so earlier animations can settle.
            ch.Invoke("AI", 0.35f);
        }
        else
        {
            // A human player gets the action bar, and the ad banner is hidden.
            SYSTEM_MSG.mylog("Player tempBuffer : " + string.Join(",", tempBufferArr.ToArray()));
            RootViewController.shareDelegate.admobHide();
            MainInfoView.delegates().openUserMainBar();
        }
    }

    public void conti_go_state_check()
    {
        // Resumes the current player's move after an interruption, based on go_state: a standing
        // player restarts the turn, a player mid-walk or at walk end continues the move, and any
        // other state restarts walking.
        switch (getCurrChar().go_state)
        {
            case DO_STATE_ID._DO_STAND:
                startThisRound();
                break;
            case DO_STATE_ID._DO_WALK:
                imgBG.goOnMove();
                break;
            case DO_STATE_ID._DO_WALK_END:
                imgBG.goOnMove();
                break;
            case DO_STATE_ID._DO_WALK_END_1://apply to off
            default:
                imgBG.startWalking();
                break;
        }
    }

    private void hiding_char_speak()
    {
        // Called back through the collection view with hiding_talking set. Other ids fall through
        // to the next buffered effect.
        switch ((CHAR_ID)hiding_talking)
        {
            case CHAR_ID._CHAR_EGRU_:
                // The stored condition has the form year-month-01-step. A stored month equal to
                // this month continues at its step, and any other month restarts at step 0. After
                // step 3 the key is removed; otherwise it is set to the first of next month with
                // step+1, so this dialogue advances at most once a month.
                string thisMonth1day = RootViewController.shareDelegate.gamedata.getNowDate().ToString("yyyy-MM-01");
                string[] catchDate = EncryptedPlayerPrefs.GetString("hiding_char_egru_condition", thisMonth1day + "-0").Split('-');
                DateTime thisDay = DateTime.Parse(thisMonth1day);
                DateTime noobDay = new DateTime(int.Parse(catchDate[0]), int.Parse(catchDate[1]), 1);
                int step = -1;
                switch (noobDay.CompareTo(thisDay))
                {
                    case 0:
                        step = int.Parse(catchDate[catchDate.Length - 1]);
                        break;
                    case -1:
                        step = 0;
                        break;
                    default:
                        step = 0;
                        break;
                }
                if (step == 3)
                {
                    EncryptedPlayerPrefs.DeleteKey("hiding_char_egru_condition");
                }
                else
                {
                    DateTime nextMonth = thisDay.AddMonths(1);
                    string condition = string.Format("{0:0000}-{1:00}-01-{2}", nextMonth.Year, nextMonth.Month, step + 1);
                    EncryptedPlayerPrefs.SetString("hiding_char_egru_condition", condition);
                }
                // The board id packs hiding_talking*100 + step, so each step picks its own line.
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_, hiding_talking * 100 + step, hiding_talking, null);
                break;
            case CHAR_ID._CHAR_WEDNESDAY_:
                // Advances the Wednesday chain per level: 3 after the first level, 15 after the
                // second, and removal after the third. These match the values readyToNextTurn
                // checks.
                switch (RootViewController.shareDelegate.gamedata.level)
                {
                    case LEVEL_ID._LEVEL_TAIWAN_:
                        EncryptedPlayerPrefs.SetInt("hiding_char_wednesday_condition", 3);
                        break;
                    case LEVEL_ID._LEVEL_USA_:
                        EncryptedPlayerPrefs.SetInt("hiding_char_wednesday_condition", 15);
                        break;
                    case LEVEL_ID._LEVEL_AMUSEPK_:
                        EncryptedPlayerPrefs.DeleteKey("hiding_char_wednesday_condition");
                        break;
                }
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_, hiding_talking * 100, hiding_talking, null);
                break;
            default:
                goOnBufferEvent();
                break;
        }
    }

    private void endOfSystemBoard_SYS_TEXT_STR_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Handles plain message boards by strId. Most cases either resume movement or call
        // startThisRound, and the rest continue a payment or card flow that is still under way.
        switch ((SYS_STR_ID)strId)
        {
            case SYS_STR_ID._SYS_STR_GOV_CREDIT_DEADLINE_://政府代還負債
                {
                    // The government pays off the credit. Whatever pay could not cover becomes
                    // payMoney and is raised by selling stock.
                    int needpay = getCurrChar().credit;
                    int value = getCurrChar().pay(needpay, "bank", -2);
                    getCurrChar().credit = 0;
                    if (value < needpay)
                    {
                        payMoney = needpay - value;
                        startGOVSaleStock(payMoney);
                        return;
                    }
                    startThisRound();
                }
                break;
            case SYS_STR_ID._SYS_STR_GOV_SALE_STOCK_MSG_://政府代售股票
                {
                    // Charges the amount left over after the stock sale. Any remaining shortfall
                    // falls back to levy or bankruptcy; otherwise the turn resumes according to
                    // go_state.
                    int needpay = payMoney;
                    getCurrChar().pay(needpay, -2);
                    if (getCurrChar().getTotalCash() < 0)
                    {
                        checkGOVLevyOrBankRuptcy();
                    }
                    else if (getCurrChar().go_state == DO_STATE_ID._DO_STAND)
                    {
                        startThisRound();
                    }
                    else if (checkNPCWork() && getCurrChar().OnStreet())
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, getCurrChar().stickState(), -1, null);
                    }
                    else
                    {
                        imgBG.goOnMove();
                    }
                }
                break;
            case SYS_STR_ID._SYS_STR_BUILD_DEVELOP_ING_:// 開發中，繼續移動
                conti_go_state_check();
                break;
            case SYS_STR_ID._SYS_STR_BUILD_DEVELOP_FAIL_:
            case SYS_STR_ID._SYS_STR_BUILD_DEVELOP_SUCESS_:
            case SYS_STR_ID._SYS_STR_GET_CHAR_CARD_:
                startThisRound();
                break;
            case SYS_STR_ID._SYS_STR_FREE_FRIEND_MSG_:
            case SYS_STR_ID._SYS_STR_FREE_INHOS_:
            case SYS_STR_ID._SYS_STR_FREE_INJAIL_:
            case SYS_STR_ID._SYS_STR_FREE_INDISAPPEAR_:
            case SYS_STR_ID._SYS_STR_FREE_INHOTEL_:
            case SYS_STR_ID._SYS_STR_FREE_INSLEEP_:
            case SYS_STR_ID._SYS_STR_FREE_INDREAM_:
            case SYS_STR_ID._SYS_STR_FREE_INSEALED_:
                {
                    // Marks a charge as waived. The charge event follows, then the EVENT_WORD
                    // handler moves on, and freemoney uses the original total for the message.
                    happendEvent = EVENT_ID._EVENT_CHARGE_;
                    payMoney = 0;
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("freemoney=" + totalPayMoney),
                        getCurrChar()._id, null);
                }
                break;
            case SYS_STR_ID._SYS_STR_RELEASE_HOSPITAL_:
                // Queues a release entry for every player in hospital. goOnBufferEvent then
                // releases them one by one.
                foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
                {
                    Char ch = getIdChar(i);
                    if (ch.inHospitalDays() > 0)
                    {
                        tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects("" + ch._id, "toCharId", "luck_mid", "event_id", "outHospital", "event")));
                    }
                }
                goOnBufferEvent();
                break;
            case SYS_STR_ID._SYS_STR_RELEASE_JAIL_:
                foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
                {
                    Char ch = getIdChar(i);
                    if (ch.inJailDays() > 0)
                    {
                        tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects("" + ch._id, "toCharId", "luck_mid", "event_id", "outJail", "event")));
                    }
                }
                goOnBufferEvent();
                break;
            case SYS_STR_ID._SYS_STR_MONEY_NOT_ENOUGH_MSG_://老闆不賣
            case SYS_STR_ID._SYS_STR_SEALED_MSG_://道路封鎖，禁止通行 現金不足夠
                // The selection point is set to the player's tile because startDevelopEvent reads
                // the build data there.
                imgBG.selectPoint.x = getCurrChar().currPos.x;
                imgBG.selectPoint.y = getCurrChar().currPos.y;
                BuildData bd = imgBG.getBuildData(imgBG.selectPoint);
                if (checkNPCWork())
                {
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, getCurrChar().stickState(), -1, null);
                }
                else if (bd.buBuildingId == 3)
                {
                    startDevelopEvent();
                }
                else
                {
                    imgBG.goOnMove();
                }
                break;
            case SYS_STR_ID._SYS_STR_HINT_SELECT_BUILDING_INSCREEN_:
            case SYS_STR_ID._SYS_STR_HINT_SELECT_ROAD_INSCREEN_:
            case SYS_STR_ID._SYS_STR_HINT_SELECT_BUILDING_:
            case SYS_STR_ID._SYS_STR_HINT_SELECT_ROAD_:
                startSelectLandEvent();
                break;
            case SYS_STR_ID._SYS_STR_INHOSPITAL_COUNTDAYS_:
            case SYS_STR_ID._SYS_STR_INJAIL_COUNTDAYS_:
            case SYS_STR_ID._SYS_STR_INHOTEL_COUNTDAYS_:
            case SYS_STR_ID._SYS_STR_INTRAVEL_COUNTDAYS_:
            case SYS_STR_ID._SYS_STR_INDISAPPEAR_COUNTDAYS_:
                // A countdown for the current player continues the move. One shown for someone
                // else resumes from the current player's go_state.
                if (getIdChar(charId) == getCurrChar())
                {
                    imgBG.goOnMove();
                }
                else
                {
                    conti_go_state_check();
                }
                break;
            case SYS_STR_ID._SYS_STR_INLOTTERY_:
            case SYS_STR_ID._SYS_STR_BANK_OFF_:
            case SYS_STR_ID._SYS_STR_BANK_STOCK_:
            case SYS_STR_ID._SYS_STR_CREDIT_:
            case SYS_STR_ID._SYS_STR_PAY_CREDIT_:
                updateCharNumberInfoImage();
                conti_go_state_check();
                break;
            case SYS_STR_ID._SYS_STR_STOCK_MSG_:
                startThisRound();
                break;
            case SYS_STR_ID._SYS_STR_STOCK_USERED_:
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, charId * 100 + 15, charId, null);
                break;
            case SYS_STR_ID._SYS_STR_STOCK_USEBLACK_:
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, charId * 100 + 16, charId, null);
                break;
            case SYS_STR_ID._SYS_STR_GOV_SALE_:
                {
                    // The seized land flashes, and after the delay endGOVLevyEvent removes it.
                    BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
                    imgBG.moveScreenToPoint(builddata.buPos);
                    StartCoroutine(shineLandAndGOVSale(0.6f, 0.6f, Game.arrayWithObjects(builddata)));
                }
                break;
            case SYS_STR_ID._SYS_STR_INSURANCE_://giveInsurance
                updateCharNumberInfoImage();
                // The insurance card is announced for spcId, the player who was covered.
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, spcId * 100 + 31, spcId, null);
                break;
            case SYS_STR_ID._SYS_STR_LANDFEE_MSG_:
                // An active rich or poor NPC first scales the fee through the GOD_ board.
                // Otherwise the owner of the current tile charges the fee through
                // checkBeSetupCard.
                switch (getCurrChar().stickState())
                {
                    case (int)POSSESSION_ID.pGOD_RICH_S:
                    case (int)POSSESSION_ID.pGOD_RICH_L:
                    case (int)POSSESSION_ID.pGOD_POOR_S:
                    case (int)POSSESSION_ID.pGOD_POOR_L:
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_,
                            getCurrChar().stickState(), -1, null);
                        break;
                    default:
                        checkBeSetupCard(getCurrChar()._id,
                            imgBG.getBuildData(getCurrChar().currPos).buOwner, "landfee",
                            "" + imgBG.getBuildData(getCurrChar().currPos).buOwner);
                        break;
                }
                break;
            case SYS_STR_ID._SYS_STR_WALK_COST_:// 本次地方的過路費
            case SYS_STR_ID._SYS_STR_MOTO_COST_:
            case SYS_STR_ID._SYS_STR_CAR_COST_:
            case SYS_STR_ID._SYS_STR_MALL_COST_:
            case SYS_STR_ID._SYS_STR_HOTEL_COST_:
                {
                    // The last board argument is the fee formatted with thousands separators. The
                    // commas are removed before parsing, so "12,500" becomes 12500.
                    string value = (string)_constArr[_constArr.Count - 1];
                    value = value.Replace(",", "");
                    totalPayMoney = payMoney = int.Parse(value);
                    int npcId = getCurrChar().stickState();
                    switch ((POSSESSION_ID)npcId)
                    {
                        case POSSESSION_ID.pGOD_RICH_S://流浪狗
                        case POSSESSION_ID.pGOD_RICH_L://白富美
                        case POSSESSION_ID.pGOD_POOR_S://恐怖黑
                        case POSSESSION_ID.pGOD_POOR_L://窮鬼
                            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, npcId, -1, null);
                            break;
                        default:
                            checkBeSetupCard(getCurrChar()._id,
                                imgBG.getBuildData(getCurrChar().currPos).buOwner, "landfee",
                                "" + imgBG.getBuildData(getCurrChar().currPos).buOwner);
                            break;
                    }
                }
                break;
            case SYS_STR_ID._SYS_STR_NO_SELECT_BUILD_INSCREEN_://畫面裡找不到可供選擇的
            case SYS_STR_ID._SYS_STR_NO_SELECT_CHAR_INSCREEN_://畫面裡找不到可供選擇的
            case SYS_STR_ID._SYS_STR_NO_NPC_INSCREEN_://畫面裡找不到可供選擇的
                {
                    if (getCurrChar().go_state == DO_STATE_ID._DO_WALK_END)
                    {
                        goOnBufferEvent();
                    }
                    else
                    {
                        startThisRound();
                    }
                }
                break;
            case SYS_STR_ID._SYS_STR_GET_CARDPOINT_:
                {
                    // Card points are added before the board opens; the mood index is derived from
                    // the same amount.
                    int cardpoint = (int)_constArr[_constArr.Count - 1];
                    int index = checkMoodEvent("getcardpoint=" + cardpoint);
                    getCurrChar().cardPoint += cardpoint;
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + index, getCurrChar()._id, null);
                }
                break;
            case SYS_STR_ID._SYS_STR_BUY_CARD_://buy card
                happendEvent = EVENT_ID._EVENT_NON_;
                updateCharNumberInfoImage();
                imgBG.goOnMove();
                break;
            case SYS_STR_ID._SYS_STR_GET_CARDS_:
                {
                    // Queued magic effects are handled before the card-gain message.
                    if (tempBufferArr.Count > 0)
                    {
                        MagicView.claimWhoWorksWaitFor(0.6f);
                    }
                    else if (getCurrChar().go_state == DO_STATE_ID._DO_WALK_END && getCurrChar()._id == charId && imgBG.map(1, (int)getCurrChar().currPos.x, (int)getCurrChar().currPos.y) != 44)
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, charId * 100 + checkMoodEvent("getcard=" + _constArr.Count), charId, null);
                    }
                    else
                    {
                        conti_go_state_check();
                    }
                }
                break;
            case SYS_STR_ID._SYS_STR_LOSE_CARD_:
            case SYS_STR_ID._SYS_STR_LOST_CARDS_:
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, charId * 100 + checkMoodEvent("getcard=" + (-_constArr.Count)), charId, null);
                break;
            case SYS_STR_ID._SYS_STR_FRIEND_EFFECT_://with friendly Charid
                imgBG.goOnMove();
                break;
            case SYS_STR_ID._SYS_STR_FRIEND_RELEASE_:
                // The friendship is cleared on both sides so neither player keeps a link to the
                // other.
                getIdChar(getCurrChar().friendWithId).friendWithId = -1;
                getCurrChar().friendWithId = -1;
                startThisRound();
                break;
            case SYS_STR_ID._SYS_STR_NO_CARD_://target nohavecard
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_NO_CARD_ANS_, charId, null);
                break;
            case SYS_STR_ID._SYS_STR_NO_CARD_ANS_://no card answer
                startThisRound();
                break;
            case SYS_STR_ID._SYS_STR_ROB_://rob card answer
                startThisRound();
                break;
            case SYS_STR_ID._SYS_STR_CARRY_:
            case SYS_STR_ID._SYS_STR_SAVE_:
                // An AI that still has zero steps gets another AI decision. Otherwise movement
                // continues.
                if (getCurrChar().isAI && RootViewController.shareDelegate.gamedata.step == 0)
                {
                    updateCharNumberInfoImage();
                    getCurrChar().AI();
                }
                else
                {
                    happendEvent = EVENT_ID._EVENT_NON_;
                    updateCharNumberInfoImage();
                    imgBG.goOnMove();
                }
                break;
            case SYS_STR_ID._SYS_STR_GAME_EARN_://通過遊玩
                happendEvent = EVENT_ID._EVENT_NON_;
                updateCharNumberInfoImage();
                // A human over the card limit must discard before moving on.
                if (!getCurrChar().isAI && getCurrChar().allCards.Count > RootViewController.shareDelegate.gamedata.cardMax)
                {
                    startCardInfo();
                    return;
                }
                imgBG.goOnMove();
                break;
            case SYS_STR_ID._SYS_STR_MAGIC_:
                // charId -1 means the magic board was only an announcement. Otherwise the first
                // buffered entry holds the magic target and effect.
                if (charId == -1)
                {
                    if (tempBufferArr != null && tempBufferArr.Count > 0)
                    {
                        MagicView.claimWhoWorksWaitFor(0f);
                    }
                    else
                    {
                        imgBG.goOnMove();
                    }
                }
                else
                {
                    Hashtable jsonObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[0]);
                    int toCharId = int.Parse("" + jsonObj["toCharId"]);
                    int eventId_2 = int.Parse("" + jsonObj["event_id"]);
                    Char uchar = getIdChar(toCharId);
                    switch ((MAGIC_ITEM)eventId_2)
                    {
                        case MAGIC_ITEM.MAGIC_JAIL:
                            // The entry is removed before checkBeSetupCard appends the jail
                            // effect, so the target can still counter it.
                            removeTempBuffer1st();
                            checkBeSetupCard(toCharId, -1, "magic", "jail=3");
                            return;
                        case MAGIC_ITEM.MAGIC_HOS:
                            startSendToHospital(toCharId);
                            return;
                        case MAGIC_ITEM.MAGIC_BUILDUP:
                        case MAGIC_ITEM.MAGIC_DESTROY:
                            imgBG.selectPoint.x = uchar.currPos.x;
                            imgBG.selectPoint.y = uchar.currPos.y;
                            BuildData build = imgBG.getBuildData(uchar.currPos);
                            if (eventId_2 == (int)MAGIC_ITEM.MAGIC_BUILDUP)
                            {
                                build.upgradeLand();
                            }
                            else
                            {
                                build.degradeBuild();
                            }
                            Invoke("waitForUpdateLandImage", 0.3f);
                            break;
                        case MAGIC_ITEM.MAGIC_STAY://stop
                            uchar.setStateCount((int)STATE.STAIR, 2);
                            break;
                        case MAGIC_ITEM.MAGIC_TURN:
                            uchar.Invoke("changeDir", 0.3f);
                            break;
                        case MAGIC_ITEM.MAGIC_SALE_CARDS:
                            // idx is stepped back after each read, so every pass reads slot 0 and
                            // the loop keeps going while any card remains. Each card is sold for
                            // half its _CARD_PRICE_ in card points.
                            for (int idx = 0; idx < uchar.allCards.Count; idx++)
                            {
                                int cardId = uchar.allCards[idx--];
                                uchar.cardPoint += Constants._CARD_PRICE_[cardId] / 2;
                                uchar.throwCardId(cardId);
                            }
                            break;
                        case MAGIC_ITEM.MAGIC_GET_CARD:
                            removeTempBuffer1st();
                            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_GET_CARDS_, toCharId, uchar.getRandCards(1));
                            return;
                        case MAGIC_ITEM.MAGIC_DESTINY:
                            imgBG.selectPoint.x = uchar.currPos.x;
                            imgBG.selectPoint.y = uchar.currPos.y;
                            removeTempBuffer1st();
                            Invoke("startGOVSaleEvent", 0.3f);
                            return;
                        case MAGIC_ITEM.MAGIC_SAVE_MONEY:
                            uchar.bank = Game.plusInt(uchar.bank, uchar.money);
                            uchar.money = 0;
                            Invoke("updateCharNumberInfoImage", 0.3f);
                            break;
                    }
                    // The handled entry is dropped. Further magic entries are claimed next;
                    // otherwise movement resumes after 0.6 seconds.
                    removeTempBuffer1st();
                    if (tempBufferArr != null && tempBufferArr.Count > 0)
                    {
                        MagicView.claimWhoWorksWaitFor(0.6f);
                    }
                    else
                    {
                        imgBG.Invoke("goOnMove", 0.6f);
                    }
                }
                break;
        }
    }

    public void endOfSystemBoard_SYS_TEXT_GOD_STICK_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Reactions to an NPC that has just stuck to the player. The stair NPC grants 500 card
        // points when spcId is 20 and one card otherwise. Good and bad NPCs get the matching mood
        // line.
        updateCharNumberInfoImage();
        switch (strId)
        {
            case (int)POSSESSION_ID.pGOD_STAIR_S://階梯神
                {
                    switch (spcId)
                    {
                        case 20:
                            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("getcardpoint=" + 500),
                                getCurrChar()._id, null);
                            break;
                        default:
                            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("getcard=" + 1),
                                getCurrChar()._id, null);
                            break;
                    }
                }
                break;
            case (int)POSSESSION_ID.pGOD_SUNG_S:
            case (int)POSSESSION_ID.pGOD_CAI_S:
            case (int)POSSESSION_ID.pGOD_CAI_L:
            case (int)POSSESSION_ID.pGOD_SAVE_S:
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("goodgodstick"), getCurrChar()._id, null);
                break;
            case (int)POSSESSION_ID.pGOD_CATCHGOD_S:
            case (int)POSSESSION_ID.pGOD_HOSPITAL:
            case (int)POSSESSION_ID.pGOD_JAIL:
            case (int)POSSESSION_ID.pGOD_PLANE:
                //send hospital, police, plane
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("badgodstick"), getCurrChar()._id, null);
                break;
            default:
                imgBG.Invoke("startWalking", 0.35f);
                break;
        }
    }

    // invokes the NPC's function
    public void endOfSystemBoard_SYS_TEXT_GOD_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Carries out the NPC action announced on the GOD_ board. Fee-changing NPCs adjust
        // payMoney and hand the charge to checkBeSetupCard. Land NPCs change the current tile,
        // then either offer development or show a mood line.
        happendEvent = EVENT_ID._EVENT_NON_;
        switch ((POSSESSION_ID)strId)
        {
            case POSSESSION_ID.pGOD_RICH_S://流浪狗
                // For example, a 3000 fee becomes 1500 here, 4500 under POOR_S and 6000 under
                // POOR_L.
                payMoney = (int)(payMoney * 0.5f);
                checkBeSetupCard(getCurrChar()._id, imgBG.getBuildData(getCurrChar().currPos).buOwner, "landfee", "" + imgBG.getBuildData(getCurrChar().currPos).buOwner);
                break;
            case POSSESSION_ID.pGOD_RICH_L://白富美
                payMoney = 0;
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("godhelp"), getCurrChar()._id, null);
                break;
            case POSSESSION_ID.pGOD_POOR_S://恐怖黑
                payMoney = (int)(payMoney * 1.5f);
                checkBeSetupCard(getCurrChar()._id, imgBG.getBuildData(getCurrChar().currPos).buOwner, "landfee", "" + imgBG.getBuildData(getCurrChar().currPos).buOwner);
                break;
            case POSSESSION_ID.pGOD_POOR_L://窮鬼
                payMoney *= 2;
                checkBeSetupCard(getCurrChar()._id, imgBG.getBuildData(getCurrChar().currPos).buOwner, "landfee", "" + imgBG.getBuildData(getCurrChar().currPos).buOwner);
                break;
            case POSSESSION_ID.pGOD_LUCK_S://天使
            case POSSESSION_ID.pGOD_LUCK_L://愛
            case POSSESSION_ID.pGOD_UNLUCK_S://魔鬼（惡魔）
            case POSSESSION_ID.pGOD_UNLUCK_L://撒旦
            case POSSESSION_ID.pGOD_ANGLE_S:// keepAndComplete:
            case POSSESSION_ID.pGOD_DEVIEL_S:// destroyAndDegrade:
            case POSSESSION_ID.pGOD_LAND_S:// catchLand:
                {
                    BuildData builddata = imgBG.getBuildData(getCurrChar().currPos);
                    int builder = builddata.buOwner;
                    switch ((POSSESSION_ID)strId)
                    {
                        case POSSESSION_ID.pGOD_LUCK_S://天使
                            builddata.upgradeLand();
                            builddata.updateLandBuildImage(true);
                            break;
                        case POSSESSION_ID.pGOD_LUCK_L://愛
                            // An empty tile also pays the player its base buy price.
                            if (builddata.buFloor == 0)
                            {
                                int feemony = builddata.getBuyPay(builddata.buBuildingId, 0);
                                getCurrChar().money = Game.plusInt(getCurrChar().money, feemony);
                            }
                            // The player's own empty big plot (buType 1, floor 0) is offered as a
                            // build choice instead of an upgrade. npcWorking is set so that path
                            // knows an NPC triggered it.
                            if (builddata.buFloor == 0 && builddata.buType == 1 && builddata.buOwner == getCurrChar()._id)
                            {// 蓋房子機會
                                npcWorking = true;
                                startChangeBuildEvent();
                                return;
                            }
                            else if (builddata.isUpGradable())
                            {
                                builddata.upgradeLand();
                                builddata.updateLandBuildImage(true);
                            }
                            break;
                        case POSSESSION_ID.pGOD_ANGLE_S://天使
                            if (builddata.buFloor == 0 && builddata.buType == 1 && builddata.buOwner == getCurrChar()._id)
                            {// 蓋房子機會
                                npcWorking = true;
                                startChangeBuildEvent();
                                return;
                            }
                            else
                            {
                                builddata.upgradeLand();
                                builddata.updateLandBuildImage(true);
                            }
                            break;
                        case POSSESSION_ID.pGOD_UNLUCK_S://魔鬼（惡魔）
                        case POSSESSION_ID.pGOD_UNLUCK_L://撒旦
                            builddata.degradeLand();
                            builddata.updateLandBuildImage(true);
                            break;
                        case POSSESSION_ID.pGOD_DEVIEL_S://魔鬼（惡魔）
                            builddata.degradeLand();
                            builddata.updateLandBuildImage(true);
                            RootViewController.shareDelegate.playSound("Effect 00100");
                            break;
                        case POSSESSION_ID.pGOD_LAND_S://搶地
                            builddata.changeOwner(getCurrChar()._id);
                            // After a seizure the new owner is the one who speaks the reaction
                            // line.
                            builder = getCurrChar()._id;
                            break;
                    }

                    // Landing the player on their own building id 3 offers development instead of
                    // the mood line.
                    if (builddata.buOwner == getCurrChar()._id && builddata.buBuildingId == 3)
                    {// 蓋房子機會
                        startDevelopEvent();
                    }
                    else
                    {
                        string _event;
                        switch ((POSSESSION_ID)strId)
                        {
                            case POSSESSION_ID.pGOD_UNLUCK_S://魔鬼（惡魔）
                            case POSSESSION_ID.pGOD_UNLUCK_L://撒旦
                            case POSSESSION_ID.pGOD_DEVIEL_S://魔鬼（惡魔）
                                _event = "godsetup";
                                break;
                            default:
                                _event = "godhelp";
                                break;
                        }
                        // The NPC_WORK mode makes the EVENT_WORD handler check full-build and row
                        // bonuses next.
                        happendEvent = EVENT_ID._EVENT_NPC_WORK_;
                        updateCharNumberInfoImage();
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, builder * 100 + checkMoodEvent(_event),
                            builder, null);
                    }
                }
                break;
            default:
                // Plain numeric strIds cover other NPC ids. 11 and 12 cancel the fee, 13 cancels
                // or turns back a pending buffered effect depending on bufferEvent, and 14 charges
                // the current player through a "destiny"/"pay" entry.
                int bufferEvent = getCurrChar().bufferEvent;
                switch (strId)
                {
                    case 11://白富美:
                    case 12://愛神:
                        payMoney = 0;
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, getCurrChar()._id * 100 + checkMoodEvent("godhelp"), getCurrChar()._id, null);
                        break;
                    case 13://悪魔
                        switch (bufferEvent)
                        {
                            case (int)CARD_ID._CARD_PAYFEE_:
                            case (int)CARD_ID._CARD_RELEASE_:
                            case (int)CARD_ID._CARD_STICK_:
                            case 4: case 22:// the destinies DestinyView buffers: 17 and 19 meet PAYFEE and FRIEND, these met none
                                payMoney = 0;
                                goOnBufferEvent();
                                return;
                            case (int)CARD_ID._CARD_FRIEND_:
                            case (int)CARD_ID._CARD_SETUP_:
                                payMoney = 0;
                                // 810 is passed as the source, and goOnBufferEvent checks for it
                                // to pick the "godsetup" line.
                                Hashtable jsonObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
                                checkBeSetupCard(int.Parse("" + jsonObj["toCharId"]), 810, "destiny", "" + jsonObj["event_id"]);
                                return;
                        }
                        break;
                    case 14://撒旦
                        checkBeSetupCard(delegates.getCurrChar()._id, -1, "destiny", "pay");
                        break;
                    default:
                        imgBG.goOnMove();
                        return;
                }
                break;
        }
    }

    public void endOfSystemBoard_SYS_TEXT_EVENT_WORD_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        SYSTEM_MSG.mylog("endOfSystemBoard_SYS_TEXT_EVENT_WORD_  eventId=" + eventId + ", strId=" + strId + ", charId=" + charId + ", spcId=" + spcId + ", _constArr=" + _constArr);
        // Queued entries go first. Hospital and jail releases are carried out by goOnBufferEvent;
        // any other entry is shown as its own mood line for its target and then removed.
        if (tempBufferArr != null && tempBufferArr.Count > 0)
        {
            Hashtable jsonObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[0]);
            int toCharId = int.Parse("" + jsonObj["toCharId"]);
            int tempStrId = checkMoodEvent("" + jsonObj["event_id"]);
            string _event = "" + (jsonObj["event"] == null ? string.Empty : jsonObj["event"]);
            if (_event == "outHospital" || _event == "outJail")
            {
                goOnBufferEvent();
            }
            else
            {
                removeTempBuffer1st();
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_,
                    toCharId * 100 + tempStrId, toCharId, null);
            }
        }
        else if (happendEvent == EVENT_ID._EVENT_CHARGE_)
        {
            SYSTEM_MSG.mylog("happendEvent : EVENT_ID._EVENT_CHARGE_");
            happendEvent = EVENT_ID._EVENT_NON_;
            imgBG.selectPoint.x = getCurrChar().currPos.x;
            imgBG.selectPoint.y = getCurrChar().currPos.y;
            BuildData build = imgBG.getBuildData(getCurrChar().currPos);
            if (getCurrChar().destroyCarSteps > 0 && build.buFloor > 0)
            {
                startDestroyCharEvent();
            }
            else if (checkNPCWork() && getCurrChar().OnStreet())
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, getCurrChar().stickState(), -1, null);
            }
            else
            {
                imgBG.Invoke("goOnMove", 0.35f);
            }
        }
        else if (happendEvent == EVENT_ID._EVENT_NPC_WORK_)
        {
            SYSTEM_MSG.mylog("happendEvent : EVENT_ID._EVENT_NPC_WORK_");
            happendEvent = EVENT_ID._EVENT_NON_;
            BuildData build = imgBG.getBuildData(getCurrChar().currPos);
            // After an NPC helped on the player's own land: a five-floor building shows the
            // full-build line. Otherwise, a run of at least three lands next to it shows the row
            // line, with strId +1 when this tile already has floors.
            if (build != null && build.buOwner == getCurrChar()._id)
            {
                if (build.buFloor == 5)
                {
                    RootViewController.shareDelegate.playSound("Effect 00075");
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_FULL_BUILD_WORD_, getCurrChar()._id * 100, getCurrChar()._id, null);
                    return;
                }
                ArrayList builddataArr = imgBG.caculateSequenceLand(build.buPos, true);
                // The last element returned by caculateSequenceLand is dropped before the run is
                // counted.
                builddataArr.RemoveAt(builddataArr.Count - 1);
                if (builddataArr.Count >= 3 && build.buFloor > 0)
                {
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_LINE_BUILD_WORD_, getCurrChar()._id * 100 + 1, getCurrChar()._id, null);
                    return;
                }
                if (builddataArr.Count >= 3)
                {
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_LINE_BUILD_WORD_, getCurrChar()._id * 100, getCurrChar()._id, null);
                    return;
                }
            }
            // A player who has gone into a hotel is hidden before the move resumes.
            if (getCurrChar().inHotelDays() > 0)//hotel
            {
                getCurrChar().imgChar.gameObject.active = false;
            }
            Invoke("conti_go_state_check", 0.35f);
        }
        else
        {
            happendEvent = EVENT_ID._EVENT_NON_;
            Char ch = getCurrChar();
            // Any unpaid amount or negative cash goes to levy or bankruptcy first. Then a human
            // over the card limit discards. Otherwise the move resumes.
            if (payMoney > 0 || ch.getTotalCash() < 0)
            {
                checkGOVLevyOrBankRuptcy();
            }
            else if (!ch.isAI && ch.allCards.Count > RootViewController.shareDelegate.gamedata.cardMax)
            {
                Invoke("startCardInfo", 0.35f);
            }
            else
            {
                Invoke("conti_go_state_check", 0.35f);
            }
        }
    }

    public void endOfSystemBoard_SYS_TEXT_CARD_INTRO_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Runs only for strId 0 and routes each card to its next step by spcId. Some cards are
        // announced right away, others need a target character or land picked first, and the stock
        // cards ask an AI's stored choice or open the stock view.
        if (strId == 0)
        {
            imgBG.moveScreenToPoint(getCurrChar().currPos);
            switch ((CARD_ID)spcId)
            {
                case CARD_ID._CARD_SAME_MONEY_:
                case CARD_ID._CARD_BUY_LAND_:
                case CARD_ID._CARD_SALE_:
                case CARD_ID._CARD_FREE_:
                case CARD_ID._CARD_RELEASE_:
                case CARD_ID._CARD_STICK_:
                case CARD_ID._CARD_CAR_:
                case CARD_ID._CARD_MOTO_:
                case CARD_ID._CARD_CLEAN_:
                case CARD_ID._CARD_ASSIGN_DICE_:
                case CARD_ID._CARD_DESTROY_CAR_:
                case CARD_ID._CARD_T_SALE_:
                case CARD_ID._CARD_LINNER_:
                case CARD_ID._CARD_LINYERU_:
                case CARD_ID._CARD_ANU_:
                case CARD_ID._CARD_SLEEP_:
                case CARD_ID._CARD_REVENGE_:
                case CARD_ID._CARD_GUILTY_FREE_:
                case CARD_ID._CARD_WIND_:
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, charId * 100 + spcId, charId, null);
                    break;
                case CARD_ID._CARD_CHANGE_BUILD_:
                    // Change-build on one's own land is announced as self-use; on another owner's
                    // land the owner is passed as the target.
                    BuildData build = imgBG.getBuildData(getCurrChar().currPos);
                    if (build.buOwner == getCurrChar()._id)
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_SELF_CARD_WORD_,
                            getCurrChar()._id * 100 + (int)CARD_ID._CARD_CHANGE_BUILD_, getCurrChar()._id, null);
                    }
                    else
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_,
                            getCurrChar()._id * 100 + (int)CARD_ID._CARD_CHANGE_BUILD_, getCurrChar()._id, build.buOwner, null);
                    }
                    break;
                case CARD_ID._CARD_T_ROB_CARD_:
                    if (delegates.getCurrChar().isAI)
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_,
                            charId * 100 + (int)CARD_ID._CARD_T_ROB_CARD_, charId, null);
                    }
                    else
                    {
                        startSelectCharEvent(charId);
                    }
                    break;
                case CARD_ID._CARD_THIEF_:// 場所卡
                case CARD_ID._CARD_SETUP_://送警察卡
                case CARD_ID._CARD_PAYFEE_://冤大頭卡
                case CARD_ID._CARD_FRIEND_:
                case CARD_ID._CARD_JEREMY_:
                case CARD_ID._CARD_DREAM_:
                    startSelectCharEvent(charId);
                    break;
                case CARD_ID._CARD_IMPUTE_://嫁禍
                    // An AI chooses its stored bufferEvent. A human may choose any player except
                    // the one named in the last buffered entry and anyone off the street.
                    if (delegates.getIdChar(charId).isAI)
                    {
                        selectChar(delegates.getIdChar(charId).bufferEvent);
                    }
                    else
                    {
                        List<int> withOutChars = new List<int>();
                        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
                        {
                            Char ch = delegates.getIdChar(i);
                            if (ch.OnStreet())
                            {
                                Hashtable jsonObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
                                if (int.Parse("" + jsonObj["toCharId"]) != ch._id)
                                {
                                    continue;
                                }
                            }
                            withOutChars.Add(i);
                        }
                        startSelectCharEventExcept(withOutChars);
                    }
                    break;
                case CARD_ID._CARD_TURN_://調向卡
                case CARD_ID._CARD_STOP_://地雷卡
                case CARD_ID._CARD_ONE_STEP_:
                case CARD_ID._CARD_SUPERMAN_:
                    startSelectCharEvent(-1);
                    break;
                case CARD_ID._CARD_HYPING_:
                    // The selection point is set to the tile's building origin, and the hyping
                    // flow runs at once without a pick.
                    imgBG.selectPoint = new CGPoint(imgBG.getBuildData(getCurrChar().currPos).buPos.x, imgBG.getBuildData(getCurrChar().currPos).buPos.y);
                    doSelectLandEvent();
                    break;
                case CARD_ID._CARD_ANGLE_:
                case CARD_ID._CARD_DEVIEL:
                case CARD_ID._CARD_MONSTER_:
                case CARD_ID._CARD_DESTROY_BUILD_:
                case CARD_ID._CARD_BARRIER_:
                case CARD_ID._CARD_BOMB_:
                case CARD_ID._CARD_BUILDUP_:
                case CARD_ID._CARD_NUCLEAR_:
                case CARD_ID._CARD_LISHIAUYAU_://車夫
                case CARD_ID._CARD_LANDMINE_:
                case CARD_ID._CARD_SWITCH_LAND_:
                case CARD_ID._CARD_SWITCH_BUILD_:
                case CARD_ID._CARD_SEAL_ROAD_:
                    preSelectLandEvent();
                    break;
                case CARD_ID._CARD_RED_:
                    if (getIdChar(charId).isAI)
                    {
                        // For an AI, bufferEvent holds the chosen stock id, and its name goes into
                        // the message.
                        string tempStr = StockSystem.sharedSystem().getStock(getIdChar(charId).bufferEvent).stockName;
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_,
                            (int)SYS_STR_ID._SYS_STR_STOCK_USERED_, charId, -1,
                            Game.arrayWithObjects(tempStr));
                    }
                    else
                    {
                        RootViewController.shareDelegate.intoStockView("choseRed");
                    }
                    break;
                case CARD_ID._CARD_BLACK_:
                    if (getIdChar(charId).isAI)
                    {
                        string tempStr = StockSystem.sharedSystem().getStock(getIdChar(charId).bufferEvent).stockName;
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_,
                            (int)SYS_STR_ID._SYS_STR_STOCK_USEBLACK_, charId, -1,
                            Game.arrayWithObjects(tempStr));
                    }
                    else
                    {
                        RootViewController.shareDelegate.intoStockView("choseBlack");
                    }
                    break;
            }
        }
    }

    public void endOfSystemBoard_SYS_TEXT_USE_CARD_WORD_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Applies a card after its use-card board closes. Most branches first discard the card
        // with throwCardId, then either apply it directly, start the matching scene, or send it to
        // checkBeSetupCard or the buffer so the target can respond.
        int toCharId = -1;
        switch ((CARD_ID)strId)
        {
            case CARD_ID._CARD_SAME_MONEY_://一樣多1
                getCurrChar().throwCardId(strId);
                getCurrChar().card(strId, true);
                updateCharNumberInfoImage();
                startThisRound();
                break;
            case CARD_ID._CARD_BUY_LAND_://陷阱卡
                {
                    getCurrChar().throwCardId(strId);
                    // The owner of the selected land is the one shown as hit, one step delayed.
                    toCharId = imgBG.getBuildData(imgBG.selectPoint).buOwner;
                    getCurrChar().card(strId, true);
                    updateCharNumberInfoImage();
                    waitForSystemBoard(0.3f, (int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + strId, toCharId, -1, null);
                }
                break;
            case CARD_ID._CARD_CHANGE_BUILD_:
                {
                    toCharId = imgBG.getBuildData(imgBG.selectPoint).buOwner;
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + strId, toCharId, null);
                }
                break;
            case CARD_ID._CARD_SALE_:
            case CARD_ID._CARD_T_SALE_:
            case CARD_ID._CARD_SWITCH_LAND_:
            case CARD_ID._CARD_SWITCH_BUILD_:
                getCurrChar().throwCardId(strId);
                toCharId = imgBG.getBuildData(imgBG.selectPoint).buOwner;
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + strId, toCharId, null);
                break;
            case CARD_ID._CARD_FREE_://遊民卡
                // The free card belongs to charId, who may not be the current player. It cancels
                // the charge.
                getIdChar(charId).throwCardId(strId);
                payMoney = 0;
                if (!getIdChar(charId).OnStreet())
                {
                    getIdChar(charId).imgChar.gameObject.active = false;
                }
                BuildData build = imgBG.getBuildData(getCurrChar().currPos);
                // When someone else uses it during a standing turn, the current player gets the
                // message. Otherwise the owner of the current tile does, and a tile without build
                // data simply continues the move.
                if(getIdChar(charId) != getCurrChar() && getCurrChar().go_state == DO_STATE_ID._DO_STAND)
                {
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, getCurrChar()._id * 100 + strId, getCurrChar()._id, null);
                }
                else if(imgBG.getBuildData(getCurrChar().currPos) != null){
                    toCharId = imgBG.getBuildData(getCurrChar().currPos).buOwner;
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + strId, toCharId, null);
                }else{
                    imgBG.goOnMove();
                }
                break;
            case CARD_ID._CARD_STICK_://召喚卡
                getCurrChar().checkDoStickGod();
                break;
            case CARD_ID._CARD_RELEASE_://解除卡
                // charId is reused to hold the stuck NPC state read before the release, so the
                // branches below can tell what was removed.
                charId = getCurrChar().stickState();
                bool bomb = getCurrChar().withBomb;
                getCurrChar().releaseNPCAnimation();
                getCurrChar().releaseNPC();
                if (bomb)
                {
                    getCurrChar().releaseBombAnimation();
                }
                switch (charId)
                {
                    case Constants._NPC_STATE_FIRE_:
                    case Constants._NPC_STATE_CRASH_:
                    case Constants._NPC_STATE_BOMB_:
                    case Constants._NPC_STATE_STAIR_:
                    case Constants._NPC_STATE_LOST_:
                        getCurrChar().throwCardId(strId);
                        waitForSystemBoard(1.2f, (int)SYS_TEXT_ID._SYS_TEXT_GOD_RELEASE_WORD_, getCurrChar()._id * 100, getCurrChar()._id, -1, null);
                        break;
                    default:
                        if (bomb)
                        {
                            getCurrChar().throwCardId(strId);
                            waitForSystemBoard(1.2f, (int)SYS_TEXT_ID._SYS_TEXT_GOD_RELEASE_WORD_, getCurrChar()._id * 100, getCurrChar()._id, -1, null);
                        }
                        else
                        {
                            // A negative state means nothing was stuck, so the card is kept.
                            if (charId >= 0)
                            {
                                getCurrChar().throwCardId(strId);
                            }
                            Invoke("startThisRound", 1.2f);
                        }
                        break;
                }
                break;
            case CARD_ID._CARD_CAR_://汽車卡
            case CARD_ID._CARD_MOTO_://摩托卡
            case CARD_ID._CARD_DESTROY_CAR_:
                getCurrChar().throwCardId(strId);
                getCurrChar().card(strId, true);
                startThisRound();
                break;
            case CARD_ID._CARD_ASSIGN_DICE_:// 指定骰子
            case CARD_ID._CARD_LINYERU_:
                startSelectDiceEvent(strId);
                break;
            case CARD_ID._CARD_LINNER_:
                getCurrChar().throwCardId(strId);
                startPureGodEvent();
                break;
            case CARD_ID._CARD_ANU_:
                getCurrChar().throwCardId(strId);
                startBombVoodooEvent();
                break;
            case CARD_ID._CARD_SLEEP_:
                getCurrChar().throwCardId(strId);
                startSleepEvent();
                break;
            case CARD_ID._CARD_CLEAN_:
                getCurrChar().throwCardId(strId);
                startCleanerEvent();
                break;
            case CARD_ID._CARD_WIND_:
                getCurrChar().throwCardId(strId);
                startWindEvent();
                break;
            case CARD_ID._CARD_NUCLEAR_:
                getCurrChar().throwCardId(strId);
                startNuclearEvent();
                break;
            case CARD_ID._CARD_HYPING_:
            case CARD_ID._CARD_SEAL_ROAD_:
                getCurrChar().throwCardId(strId);
                getCurrChar().card(strId, true);
                Invoke("startThisRound", 0.6f);
                break;
            case CARD_ID._CARD_SUPERMAN_:
                getCurrChar().throwCardId(strId);
                startSuperManEvent();
                break;
            case CARD_ID._CARD_LISHIAUYAU_://車伕
                getCurrChar().throwCardId(strId);
                startSwordEvent();
                break;
            case CARD_ID._CARD_BUILDUP_:// 造人卡
                BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
                // The player's own empty big plot gets the normal build choice, and the card is
                // kept for it.
                if (builddata.buFloor == 0 && builddata.buType == 1 && builddata.buOwner == getCurrChar()._id)
                {//人卡 正常蓋房子
                    startChangeBuildEvent();
                }
                else
                {
                    getCurrChar().throwCardId(strId);
                    startBuildManEvent();
                }
                break;
            case CARD_ID._CARD_ANGLE_:
                {
                    BuildData builddata2 = imgBG.getBuildData(imgBG.selectPoint);
                    if (builddata2.buFloor == 0 && builddata2.buType == 1 && builddata2.buOwner == getCurrChar()._id)
                    {//人卡 正常蓋房子
                        startChangeBuildEvent();
                    }
                    else
                    {
                        getCurrChar().throwCardId(strId);
                        StartCoroutine(startUpgradeEvent(builddata2, EVENT_ID._EVENT_CARD_USE_, strId, 1, true));
                    }
                }
                break;
            case CARD_ID._CARD_DEVIEL:// 鬼卡
                getCurrChar().throwCardId(strId);
                StartCoroutine(startDestroyEvent(imgBG.getBuildData(imgBG.selectPoint), EVENT_ID._EVENT_CARD_USE_, strId, 5, true));
                break;
            case CARD_ID._CARD_DESTROY_BUILD_:// 暗殺卡
                getCurrChar().throwCardId(strId);
                startDestroyCarEvent();
                break;
            case CARD_ID._CARD_MONSTER_:
                getCurrChar().throwCardId(strId);
                startMonsterEvent();
                break;
            case CARD_ID._CARD_INSURANCE_:
                if (tempBufferArr != null && tempBufferArr.Count > 0)
                {
                    Hashtable jsonobj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[0]);
                    if ("" + jsonobj["event"] == "magic")
                    {
                        MagicView.claimWhoWorksWaitFor(0f);
                    }
                    else
                    {
                        goOnBufferEvent();
                    }
                }
                else if (getIdChar(charId) == getCurrChar())
                {
                    ArrayList args = Game.arrayWithObjects(getCurrChar().inHospitalDays());
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INHOSPITAL_COUNTDAYS_, getCurrChar()._id, args);

                }
                else
                {
                    conti_go_state_check();
                }
                break;
            case CARD_ID._CARD_PAYFEE_:// 冤大頭 
                getCurrChar().throwCardId(strId);
                // The fee is 20% of the target's cash, truncated. For example, 12000 cash gives
                // 2400. spcId is the target and charId the user.
                totalPayMoney = payMoney = (int)(getIdChar(spcId).money * 0.2f);
                checkBeSetupCard(spcId, charId, "usecard", "" + strId);
                break;
            case CARD_ID._CARD_SETUP_://送警察卡
            case CARD_ID._CARD_ONE_STEP_://不倒翁
            case CARD_ID._CARD_DREAM_:
                getCurrChar().throwCardId(strId);
                checkBeSetupCard(spcId, charId, "usecard", "" + strId);
                break;
            case CARD_ID._CARD_REVENGE_:
                getIdChar(charId).throwCardId(strId);
                // The revenge holder (charId) sends the contested effect from the last entry back
                // at the player named in it.
                Hashtable toCharJson = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
                checkBeSetupCard(int.Parse("" + toCharJson["toCharId"]), charId, "" + toCharJson["event"], "" + toCharJson["event_id"]);
                break;
            case CARD_ID._CARD_IMPUTE_:
                getIdChar(charId).throwCardId(strId);
                // The last entry is rewritten with the new target spcId and tagged as hit back by
                // impute. checkBeSetupCard then sees the tag and does not offer impute or revenge
                // again.
                Hashtable imputeJson = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
                imputeJson["toCharId"] = "" + spcId;
                imputeJson["beHitbackCard"] = "" + (int)CARD_ID._CARD_IMPUTE_;
                tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
                tempBufferArr.Add(MiniJsonExtensions.toJson(imputeJson));
                checkBeSetupCard(int.Parse("" + imputeJson["toCharId"]), charId, "" + imputeJson["event"], "" + imputeJson["event_id"]);
                break;
            case CARD_ID._CARD_GUILTY_FREE_:
                getIdChar(charId).throwCardId(strId);
                // Every queued effect aimed at charId is removed. i is stepped back after each
                // removal so the entry that slides into that slot is checked too.
                for (int i = 0; i < tempBufferArr.Count; i++)
                {
                    Hashtable jsonObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[i]);
                    if (jsonObj["toCharId"] != null && int.Parse("" + jsonObj["toCharId"]) == charId)
                    {
                        tempBufferArr.RemoveAt(i--);
                    }
                }
                goOnBufferEvent();
                break;
            case CARD_ID._CARD_RED_:
            case CARD_ID._CARD_BLACK_:
            case CARD_ID._CARD_BARRIER_:
            case CARD_ID._CARD_BOMB_:
            case CARD_ID._CARD_LANDMINE_:
                getCurrChar().throwCardId(strId);
                startThisRound();
                break;
            case CARD_ID._CARD_TURN_://調向卡
            case CARD_ID._CARD_THIEF_:// 場所卡
            case CARD_ID._CARD_STOP_://地雷卡
            case CARD_ID._CARD_FRIEND_:
            case CARD_ID._CARD_JEREMY_:
            case CARD_ID._CARD_T_ROB_CARD_:
            case CARD_ID._CARD_DOG_:
                getCurrChar().throwCardId(strId);
                goOnBufferEvent();
                break;
        }
    }

    public void endOfSystemBoard_SYS_TEXT_BEUSE_SELF_CARD_WORD_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Applies a card the current player used on themselves. The stop card sets zero steps and
        // walks at once; turn and one-step apply and restart the turn.
        switch ((CARD_ID)strId)
        {
            case CARD_ID._CARD_STOP_://地雷卡
                getCurrChar().throwCardId(strId);
                getCurrChar().card(strId, true);
                RootViewController.shareDelegate.admobWithSmall("tr");
                RootViewController.shareDelegate.gamedata.steps = 0;
                RootViewController.shareDelegate.gamedata.step = 0;

                MainInfoView.delegates().closeUserMainBar();
                imgBG.Invoke("startWalking", 0.35f);
                break;
            case CARD_ID._CARD_TURN_://調向卡
            case CARD_ID._CARD_ONE_STEP_:
                getCurrChar().throwCardId(strId);
                getCurrChar().card(strId, true);
                startThisRound();
                break;
            case CARD_ID._CARD_CHANGE_BUILD_:
                startChangeBuildEvent();
                break;
        }
    }

    public void endOfSystemBoard_SYS_TEXT_BEUSE_CARD_WORD_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        // Applies a card to the player it hit, once the target's board closes. Depending on the
        // card this may start a scene, pass to the buffer, or restart the turn.
        switch ((CARD_ID)strId)
        {
            case CARD_ID._CARD_CHANGE_BUILD_:
                startChangeBuildEvent();
                break;
            case CARD_ID._CARD_JEREMY_:// 老媽子
                getCurrChar().bufferEvent = charId;
                startJeremyEvent();
                break;
            case CARD_ID._CARD_ONE_STEP_:
            case CARD_ID._CARD_DREAM_:
                goOnBufferEvent();
                break;
            case CARD_ID._CARD_IMPUTE_:
                // A second impute pushes the effect onto charId, and the previous target becomes
                // the source.
                Hashtable toCharJson = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
                int tempCharId = int.Parse("" + toCharJson["toCharId"]);
                toCharJson["toCharId"] = "" + charId;
                tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
                tempBufferArr.Add(MiniJsonExtensions.toJson(toCharJson));
                checkBeSetupCard(charId, tempCharId, "" + toCharJson["event"], "" + toCharJson["event_id"]);
                break;
            case CARD_ID._CARD_SETUP_:
                startSendToJail(charId);
                break;
            case CARD_ID._CARD_BUY_LAND_:
            case CARD_ID._CARD_TURN_:
            case CARD_ID._CARD_DESTROY_BUILD_:
            case CARD_ID._CARD_STOP_:
            case CARD_ID._CARD_FRIEND_:
            case CARD_ID._CARD_DOG_:
                startThisRound();
                break;
            case CARD_ID._CARD_MONSTER_:
                // A monster card used by character 37 in single-player mode may trigger the
                // character-38 hidden dialogue. That happens when the stored egru month is this
                // month or earlier, and a later month shows nothing.
                if (!delegates.getCurrChar().isRealAI() && RootViewController.shareDelegate.gamedata.isSinglePlayerMode() && GameData.ownedChars[38] == 0 && delegates.getCurrChar()._id == 37)
                {
                    string thisMonth1day = RootViewController.shareDelegate.gamedata.getNowDate().ToString("yyyy-MM-01");
                    string[] catchDate = EncryptedPlayerPrefs.GetString("hiding_char_egru_condition", thisMonth1day + "-0").Split('-');
                    DateTime thisDay = DateTime.Parse(thisMonth1day);
                    DateTime noobDay = new DateTime(int.Parse(catchDate[0]), int.Parse(catchDate[1]), 1);

                    int step = -1;
                    switch (noobDay.CompareTo(thisDay))
                    {
                        case 0:
                            step = int.Parse(catchDate[catchDate.Length - 1]);
                            break;
                        case -1://下一個月了
                            step = 0;
                            break;
                        default:
                            step = -1;
                            break;
                    }
                    if (step != -1)
                    {
                        delegates.hiding_talking = (int)CHAR_ID._CHAR_EGRU_;
                        // Pairs give sel=hiding_char_speak, target=this view, hiding_step=step+1,
                        // hiding_char=hiding_talking and speak_charid=-1.
                        Globals.updateCollectionHidingChar(
                            Game.hashWithObjects(
                                "hiding_char_speak",
                            "sel", delegates, "target", step + 1, "hiding_step", delegates.hiding_talking, "hiding_char", -1, "speak_charid"));
                        return;
                    }
                }
                startThisRound();
                break;
            case CARD_ID._CARD_FREE_:// 遊民卡
                if (getCurrChar().go_state == DO_STATE_ID._DO_STAND)
                {
                    startThisRound();
                }
                else if (checkNPCWork() && getCurrChar().OnStreet())
                {
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, getCurrChar().stickState(), -1, null);
                }
                else
                {
                    imgBG.goOnMove();
                }
                break;
            case CARD_ID._CARD_SALE_:// 跳樓卡
            case CARD_ID._CARD_T_SALE_:
                happendEvent = EVENT_ID._EVENT_CARD_USE_;
                startGOVSaleEvent();
                break;
            case CARD_ID._CARD_PAYFEE_:
                getIdChar(charId).card(strId, true);
                break;
            case CARD_ID._CARD_BARRIER_:
                RootViewController.shareDelegate.gamedata.step = 0;
                imgBG.startWalking();
                break;
            case CARD_ID._CARD_NUCLEAR_:
                goOnBufferEvent();
                break;
            case CARD_ID._CARD_BOMB_:
                // A player already carrying a bomb has its timer reset; otherwise a bomb is
                // attached.
                if (getCurrChar().withBomb)
                {
                    getCurrChar().imgBomb.initRound();
                }
                else
                {
                    getCurrChar().stickBomb();
                }
                conti_go_state_check();
                break;
            case CARD_ID._CARD_SLEEP_:
                startSleepEvent();
                break;
            case CARD_ID._CARD_SWITCH_LAND_:
                {
                    BuildData build1 = imgBG.getBuildData(getCurrChar().currPos);
                    BuildData build2 = imgBG.getBuildData(imgBG.selectPoint);
                    // Both lands flash before they are swapped, and the turn restarts after 1.2
                    // seconds.
                    ArrayList temp = Game.arrayWithObjects(build2, build1);
                    shineShouldPayLand(temp);
                    build1.switchLand(build2);
                    Invoke("startThisRound", 1.2f);
                }
                break;
            case CARD_ID._CARD_SWITCH_BUILD_:
                {
                    BuildData build1 = imgBG.getBuildData(getCurrChar().currPos);
                    BuildData build2 = imgBG.getBuildData(imgBG.selectPoint);
                    ArrayList temp = Game.arrayWithObjects(build2, build1);
                    shineShouldPayLand(temp);
                    build1.switchBuilding(build2);
                    Invoke("startThisRound", 1.2f);
                }
                break;
            case CARD_ID._CARD_THIEF_:// 場所卡
            case CARD_ID._CARD_T_ROB_CARD_:
                // bufferEvent holds the card that was taken, which is shown as gained.
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_GET_CARDS_, getCurrChar()._id,
                    Game.arrayWithObjects(getCurrChar().bufferEvent));
                break;
        }
    }

    private void endOfSystemBoard_SYS_TEXT_HIDING_WORD_(int eventId, int strId, int charId, int spcId, ArrayList _constArr)
    {
        switch ((CHAR_ID)charId)
        {
            case CHAR_ID._CHAR_WUMI_:
            case CHAR_ID._CHAR_BABY_:
            case CHAR_ID._CHAR_TU_:
                switch (strId)
                {
                    case 0:
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_, hiding_talking * 100 + 1, hiding_talking, null);
                        break;
                    case 1:
                        hiding_talking = -1;
                        goOnBufferEvent();
                        break;
                }
                break;
            case CHAR_ID._CHAR_EGRU_:
                switch (strId)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        hiding_talking = -1;
                        goOnBufferEvent();
                        break;
                }
                break;
            case CHAR_ID._CHAR_WEDNESDAY_:
                switch (strId)
                {
                    case 0:
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_, getCurrChar()._id * 100, getCurrChar()._id, null);
                        break;
                    case 1:
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_, getCurrChar()._id * 100 + 1, getCurrChar()._id, null);
                        break;
                }
                break;
        }
    }

    public void endOfSystemBoard()
    {
        // The board's values are read before exitView closes it, because the handler may open a
        // new board at once.
        int eventId = SystemStringView.delegates().eventId;
        int strId = SystemStringView.delegates().strId;
        int charId = SystemStringView.delegates().charId;
        int spcId = SystemStringView.delegates().spcId;
        ArrayList constArrs = SystemStringView.delegates().constArrs;
        SystemStringView.delegates().exitView();
        // From the EVENT_WORD id upward, strId packs speaker*100 + index. For example, 312 becomes
        // 12 before dispatch.
        if (eventId >= (int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_)
        {
            strId = strId % 100;
        }
        switch ((SYS_TEXT_ID)eventId)
        {
            case SYS_TEXT_ID._SYS_TEXT_STR_:
                endOfSystemBoard_SYS_TEXT_STR_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_GOD_STICK_:
                endOfSystemBoard_SYS_TEXT_GOD_STICK_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_GOD_:
                endOfSystemBoard_SYS_TEXT_GOD_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_:
                endOfSystemBoard_SYS_TEXT_EVENT_WORD_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_CARD_INTRO_:
                endOfSystemBoard_SYS_TEXT_CARD_INTRO_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_:
                endOfSystemBoard_SYS_TEXT_USE_CARD_WORD_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_BEUSE_SELF_CARD_WORD_:
                endOfSystemBoard_SYS_TEXT_BEUSE_SELF_CARD_WORD_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_:
                endOfSystemBoard_SYS_TEXT_BEUSE_CARD_WORD_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_:
                endOfSystemBoard_SYS_TEXT_HIDING_WORD_(eventId, strId, charId, spcId, constArrs);
                break;
            case SYS_TEXT_ID._SYS_TEXT_JAIL_WORD_:
                // A jail board with queued effects claims magic or continues the buffer. Without
                // any, it shows the target's remaining jail days.
                if (tempBufferArr != null && tempBufferArr.Count > 0)
                {
                    Hashtable tempObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[0]);
                    if ("" + tempObj["event"] == "magic")
                    {
                        MagicView.claimWhoWorksWaitFor(0f);
                    }
                    else
                    {
                        goOnBufferEvent();
                    }
                }
                else
                {
                    Char ch = getIdChar(charId);
                    ArrayList args = Game.arrayWithObjects(ch.inJailDays());
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INJAIL_COUNTDAYS_, charId, args);
                }
                break;
            case SYS_TEXT_ID._SYS_TEXT_INHOSPITAL_WORD_:
                // An insured hospital patient uses the insurance card first. Otherwise queued
                // effects or the remaining hospital days follow.
                if (getIdChar(charId).isInsurance())
                {
                    getIdChar(charId).card((int)CARD_ID._CARD_INSURANCE_, true);
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INSURANCE_, -1, charId, null);
                }
                else if (tempBufferArr != null && tempBufferArr.Count > 0)
                {
                    Hashtable tempObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[0]);
                    if ("" + tempObj["event"] == "magic")
                    {
                        MagicView.claimWhoWorksWaitFor(0f);
                    }
                    else
                    {
                        goOnBufferEvent();
                    }
                }
                else
                {
                    Char ch = getIdChar(charId);
                    ArrayList args = Game.arrayWithObjects(ch.inHospitalDays());
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_INHOSPITAL_COUNTDAYS_, charId, args);
                }
                break;
            case SYS_TEXT_ID._SYS_TEXT_DREAM_WORD_:
                imgBG.goOnMove();
                break;
            case SYS_TEXT_ID._SYS_TEXT_GOD_RELEASE_WORD_:
                startThisRound();
                break;
            case SYS_TEXT_ID._SYS_TEXT_FULL_BUILD_WORD_:
            case SYS_TEXT_ID._SYS_TEXT_LINE_BUILD_WORD_:
                conti_go_state_check();
                break;
        }
    }
    public void startSystemBoardEvent(int eventId, int strId, int charId, ArrayList constArr = null)
    {
        // Convenience overload that passes spcId as -1.
        startSystemBoardEvent(eventId, strId, charId, -1, constArr);
    }
    public void startSystemBoardEvent(int eventId, int strId, int charId, int spcId, ArrayList constArr)
    {
        // Opens the board and plays a voice clip for the speaker. The folder is numbered from
        // charId+1; for example, charId 4 uses "speaking/char05/".
        SystemStringView.create(eventId, strId, charId, spcId, constArr);
        string audioUrl = string.Format("speaking/char{0:00}/", charId + 1);
        string charChar = string.Empty;
        // Turns charId into one or two letters: 0 to 25 give 'a' to 'z', and 26 gives "aa", 30
        // gives "ae". For -1 the division is 0 and the remainder -1, giving the character just
        // before 'a'.
        if (charId / 26 > 0)
        {
            charChar += (char)('a' + (charId / 26 - 1));
        }
        charChar += (char)('a' + (charId % 26));
        // Clips are chosen from per-case tables indexed by strId%100 or by charId. A speaker who
        // is not awake gets the fixed clip 65 instead.
        switch ((SYS_TEXT_ID)eventId)
        {
            case SYS_TEXT_ID._SYS_TEXT_HIDING_WORD_:
                switch ((CHAR_ID)charId)
                {
                    case CHAR_ID._CHAR_TU_:
                        string[] audioNames12 = { "40", "14" };
                        RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, audioNames12[strId % 100]), audioUrl);
                        break;
                    case CHAR_ID._CHAR_WUMI_:
                        string[] audioNames13 = { "31", "32" };
                        RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, audioNames13[strId % 100]), audioUrl);
                        break;
                    case CHAR_ID._CHAR_BABY_:
                        string[] audioNames14 = { "17", "19" };
                        RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, audioNames14[strId % 100]), audioUrl);
                        break;
                    case CHAR_ID._CHAR_EGRU_:
                        string[] hiding_egru = { "46", "72", "68", "73", "44", "07", "43" };
                        RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, hiding_egru[strId % 100]), audioUrl);
                        break;
                    case CHAR_ID._CHAR_WEDNESDAY_:
                        string[] audioNames = { "44", "" };
                        RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, audioNames[strId % 100]), audioUrl);
                        break;
                    default:
                        break;
                }
                break;
            case SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                // Fifteen entries, matching the 0 to 14 indexes checkMoodEvent returns.
                string[] audioNames0 = { "44", "45", "45",
                    "47", "48", "48",
                    "50", "51", "51",
                    "53", "54", "54",
                    "56", "57", "57"};
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, audioNames0[strId % 100]), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_:
            case SYS_TEXT_ID._SYS_TEXT_BEUSE_SELF_CARD_WORD_:
            case SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                string[] audioNames1 = { "01", "03", "06",
                    "07", "08", "09",
                    "10", "11", "12",
                    "13", "14", "17",
                    "20", "22", "23",
                    "24", "25","26",
                    "27", "29", "30",
                    "32","31","33",
                    "34","36","38",
                    "43","40", 
                    "41", "42", "45",
                    "08","14", "00",
                    "00", "00", "00",
                    "15", "16", "18",
                    "19", "21", "35",
                    "04", "05","28",
                    "13"};
                // The clip's last letter is the event id's offset from USE_CARD_WORD. On the
                // be-used board, barrier and bomb are forced to 'b'.
                char extChar = (char)('a' + eventId - (int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_);
                if(eventId == (int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_)
                {
                    if(strId % 100 == (int)CARD_ID._CARD_BARRIER_ || strId % 100 == (int)CARD_ID._CARD_BOMB_)
                    {
                        extChar = 'b';
                    }
                }

                switch ((CARD_ID)(strId % 100))
                {
                    case CARD_ID._CARD_INSURANCE_:
                        // Insurance and the named cards below pick by charId, so each table must
                        // have an entry for every speaker that can reach it.
                        string[] audioNames3 = { "23", "45", "45",
                            "45", "57", "40",
                            "00", "45", "67",
                            "56", "60", "45",
                            "57", "57", "71",
                            "44", "38", "60",
                            "36", "45", "20",
                            "45", "23", "48",
                            "44", "45", "45",
                            "56", "45", "57",
                            "54", "45", "45",
                            "51", "44", "71",
                            "16", "71", "46",
                            "44", "44"};
                        RootViewController.shareDelegate.playSound(
                            string.Format("Y-1{0}{1}{2}",
                            charChar,
                            audioNames3[charId],
                            extChar), audioUrl);
                        break;
                    case CARD_ID._CARD_JEREMY_:
                        if (!(delegates.getIdChar(charId).isAwake()))
                        {
                            RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                            break;
                        }
                        if(eventId == (int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_){
                            string[] audioNames4 = { "40", "44", "45",
                                "40", "39", "40",
                                "", "06", "32",
                                "51","01","50",
                                "51","45","03",
                                "31","40","40",
                                "40","40","40",
                                "50","30","17",
                                "27","34","13",
                                "40","14","40",
                                "34","40","40",
                                "40","23","40",
                                "08",
                                "40","07",
                                "29","29"};
                            RootViewController.shareDelegate.playSound(
                                string.Format("Y-1{0}{1}{2}",
                                charChar,
                                audioNames4[charId],
                                extChar), audioUrl);
                        }else{
                            string[] audioNames4 = { "14", "14", "14",
                                "14", "14", "14",
                                "14", "14", "14",
                                "14","14","14",
                                "14","03","03",
                                "03","03","03",
                                "34","06","29",
                                "50","30","07",
                                "20","30","13",
                                "29","29","13",
                                "03","40","29",
                                "08","17","12",
                                "70","03","71",
                                "14","14"};
                            RootViewController.shareDelegate.playSound(
                                string.Format("Y-1{0}{1}{2}",
                                charChar,
                                audioNames4[charId],
                                extChar), audioUrl);
                        }
                        break;
                    case CARD_ID._CARD_LISHIAUYAU_:
                        if (!(delegates.getIdChar(charId).isAwake()))
                        {
                            RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                            break;
                        }
                        string[] audioNames5 = { "32", "33", "38",
                            "40", "32", "40",
                            "00", "45", "38",
                            "32","31","45",
                            "31","45","32",
                            "32","32","40",
                            "32","40","32",
                            "45","31","31",
                            "31","32","31",
                            "38","38","38",
                            "38","38","38",
                            "38","40","32",
                            "40","40","40",
                            "40","40"};
                        RootViewController.shareDelegate.playSound(
                            string.Format("Y-1{0}{1}{2}",
                            charChar,
                            audioNames5[charId],
                            extChar), audioUrl);
                        break;
                    case CARD_ID._CARD_LINNER_:
                        if (!(delegates.getIdChar(charId).isAwake()))
                        {
                            RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                            break;
                        }
                        string[] audioNames6 = { "09", "45", "23",
                            "09", "23", "45",
                            "", "45", "45",
                            "23","09","45",
                            "09","44","09",
                            "44","44","44",
                            "09","09","09",
                            "45","23","23",
                            "23","23","09",
                            "23","09","09",
                            "09","08","09",
                            "09","23","09",
                            "09","09","52",
                            "45","45"};
                        RootViewController.shareDelegate.playSound(
                            string.Format("Y-1{0}{1}{2}",
                            charChar,
                            audioNames6[charId],
                            extChar), audioUrl);
                        break;
                    case CARD_ID._CARD_LINYERU_:
                        if (!(delegates.getIdChar(charId).isAwake()))
                        {
                            RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                            break;
                        }
                        string[] audioNames7 = { "40", "33", "40",
                            "45", "14", "38",
                            "", "45", "32",
                            "38","38","45",
                            "32","32","31",
                            "38","38","40",
                            "38","38","38",
                            "45","32","38",
                            "38","38","38",
                            "38","38","38",
                            "38","38","38",
                            "38","38","38",
                            "38","38","38",
                            "38","38"};
                        RootViewController.shareDelegate.playSound(
                            string.Format("Y-1{0}{1}{2}",
                            charChar,
                            audioNames7[charId],
                            extChar), audioUrl);
                        break;
                    case CARD_ID._CARD_ANU_:// 安怒巨
                        if (!(delegates.getIdChar(charId).isAwake()))
                        {
                            RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                            break;
                        }
                        string[] audioNames11 = { "36", "42", "42",
                            "36", "42", "42",
                            "", "07", "36",
                            "42","42","08",
                            "42","17","36",
                            "41","42","36",
                            "42","42","42",
                            "45","42","42",
                            "42","42","42",
                            "42","42","42",
                            "42","42","42",
                            "42","42","10",
                            "42","42","08",
                            "42","42"};
                        RootViewController.shareDelegate.playSound(
                            string.Format("Y-1{0}{1}{2}",
                            charChar,
                            audioNames11[charId],
                            extChar), audioUrl);
                        break;
                    default:
                        if (!(delegates.getIdChar(charId).isAwake()))
                        {
                            RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                            break;
                        }
                        RootViewController.shareDelegate.playSound(
                            string.Format("Y-1{0}{1}{2}",
                            charChar,
                            audioNames1[strId % 100],
                            extChar), audioUrl);
                        break;
                }
                break;
            case SYS_TEXT_ID._SYS_TEXT_FULL_BUILD_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 59), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_LINE_BUILD_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 60), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_INHOSPITAL_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 64), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_JAIL_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 63), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_DREAM_WORD_:
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_GOD_STICK_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 66), audioUrl);
                break;
            case SYS_TEXT_ID._SYS_TEXT_GOD_RELEASE_WORD_:
                if (!(delegates.getIdChar(charId).isAwake()))
                {
                    RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 65), audioUrl);
                    break;
                }
                RootViewController.shareDelegate.playSound(string.Format("Y-1{0}{1}a", charChar, 67), audioUrl);
                break;
        }
    }

    public IEnumerator waitingForSystemBoard(float timer, int eventId, int strId, int charId, int spcId, ArrayList constArr)
    {
        // Waits timer seconds, then opens the board with the same arguments.
        yield return new WaitForSeconds(timer);
        startSystemBoardEvent(eventId, strId, charId, spcId, constArr);
    }
    public void waitForSystemBoard(float timer, int eventId, int strId, int charId, int spcId, ArrayList constArr)
    {
        StartCoroutine(waitingForSystemBoard(timer, eventId, strId, charId, spcId, constArr));
    }
    public void goOnBufferEvent()
    {
        // An empty queue resumes the current player: the move continues after the walk ends or off
        // the walking street, and otherwise the turn restarts.
        if (tempBufferArr.Count == 0)
        {
            if (delegates.getCurrChar().go_state == DO_STATE_ID._DO_WALK_END || delegates.getCurrChar().go_state == DO_STATE_ID._DO_WALK_END_1 || !delegates.getCurrChar().OnStreetWalking())
            {
                imgBG.goOnMove();
            }
            else
            {
                startThisRound();
            }
        }
        else
        {
            SYSTEM_MSG.mylog("goOnBufferEvent : " + tempBufferArr[0]);
            // Carries out the first queued entry by its event type. Most branches remove the entry
            // before opening the next board, whose handler calls back here, so the queue drains
            // one board at a time.
            Hashtable jsonObj = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[0]);
            int toCharId = int.Parse("" + jsonObj["toCharId"]);
            if ("" + jsonObj["event"] == "usecard")
            {
                int eventId = int.Parse("" + jsonObj["event_id"]);
                switch ((CARD_ID)eventId)
                {
                    case CARD_ID._CARD_NUCLEAR_:
                    case CARD_ID._CARD_ANU_:
                    case CARD_ID._CARD_BOMB_:
                        startSendToHospital(toCharId);
                        break;
                    // The setup card keeps its entry here. The police-car step started from the
                    // be-used handler removes it.
                    case CARD_ID._CARD_SETUP_:
                        delegates.getIdChar(toCharId).card(eventId, false);
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + eventId, toCharId, null);
                        break;
                    case CARD_ID._CARD_FRIEND_:// 已婚卡
                        delegates.removeTempBuffer1st();
                        // Friendship is written on both players before the board is shown.
                        delegates.getIdChar(toCharId).friendWithId = getCurrChar()._id;
                        delegates.getIdChar(toCharId).card(eventId, false);
                        delegates.getCurrChar().friendWithId = toCharId;
                        delegates.getCurrChar().card(eventId, false);
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + eventId, toCharId, null);
                        break;
                    case CARD_ID._CARD_DOG_:// 爪牙
                        delegates.removeTempBuffer1st();
                        startDogEvent(toCharId);
                        break;
                    case CARD_ID._CARD_TURN_:// 調向卡
                    case CARD_ID._CARD_STOP_://地雷卡
                    case CARD_ID._CARD_ONE_STEP_:
                    case CARD_ID._CARD_DREAM_:
                        delegates.removeTempBuffer1st();
                        delegates.getIdChar(toCharId).card(eventId, false);
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + eventId, toCharId, null);
                        break;
                    case CARD_ID._CARD_PAYFEE_:
                    case CARD_ID._CARD_JEREMY_:
                        delegates.removeTempBuffer1st();
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + eventId, toCharId, null);
                        break;
                    case CARD_ID._CARD_THIEF_:// 場所卡
                    case CARD_ID._CARD_T_ROB_CARD_:
                        delegates.removeTempBuffer1st();
                        delegates.getIdChar(toCharId).card(eventId, true);
                        delegates.getCurrChar().card(eventId, false);
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + eventId, toCharId, null);
                        break;
                    case CARD_ID._CARD_MONSTER_:// 怪獸卡
                        delegates.removeTempBuffer1st();
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, toCharId * 100 + eventId, toCharId, null);
                        break;
                }
            }
            else if ("" + jsonObj["event"] == "destiny")
            {
                if (("" + jsonObj["event_id"]).StartsWith("jail="))
                {
                    // A human may be offered an ad video to avoid the destiny. The entry stays
                    // queued, so it can be carried out after the video flow returns.
                    if (!getIdChar(toCharId).isAI && Globals.check_InGameADVedio())
                    {
                        Globals.check_ADVedio(Game.hashWithObjects(
                            "ask", "next", 
                            "destiny", "adSlot", REQUEST_API.getString("vedio_free_destiny"),
                            "msg"));
                        return;
                    }
                    // The count after '=' is applied. For example, "jail=3" sets 3 jail days.
                    string[] arr = ("" + jsonObj["event_id"]).Split('=');
                    delegates.getIdChar(toCharId).setStateCount((int)STATE.JAIL, int.Parse(arr[arr.Length - 1]));
                    startSendToJail(toCharId);
                }
                else if (("" + jsonObj["event_id"]).StartsWith("hospital="))
                {
                    if (!getIdChar(toCharId).isAI && Globals.check_InGameADVedio())
                    {
                        Globals.check_ADVedio(Game.hashWithObjects(
                            "ask", "next",
                            "destiny", "adSlot", REQUEST_API.getString("vedio_free_destiny"),
                            "msg"));
                        return;
                    }
                    string[] arr = ("" + jsonObj["event_id"]).Split('=');
                    delegates.getIdChar(toCharId).setStateCount((int)STATE.HOSPITAL, int.Parse(arr[arr.Length - 1]));
                    startSendToHospital(toCharId);
                }
                else if (("" + jsonObj["event_id"]).StartsWith("alien="))
                {
                    if (!getIdChar(toCharId).isAI && Globals.check_InGameADVedio())
                    {
                        Globals.check_ADVedio(Game.hashWithObjects(
                            "ask", "next",
                            "destiny", "adSlot", REQUEST_API.getString("vedio_free_destiny"),
                            "msg"));
                        return;
                    }
                    string[] arr = ("" + jsonObj["event_id"]).Split('=');
                    delegates.getIdChar(toCharId).setStateCount((int)STATE.DISAPPEAR, int.Parse(arr[arr.Length - 1]));
                    delegates.removeTempBuffer1st();
                    UFO.create(toCharId);
                }
                else if (("" + jsonObj["event_id"]).StartsWith("tour="))
                {
                    if (!getIdChar(toCharId).isAI && Globals.check_InGameADVedio())
                    {
                        Globals.check_ADVedio(Game.hashWithObjects(
                            "ask", "next",
                            "destiny", "adSlot", REQUEST_API.getString("vedio_free_destiny"),
                            "msg"));
                        return;
                    }
                    string[] arr = ("" + jsonObj["event_id"]).Split('=');
                    delegates.getIdChar(toCharId).setStateCount((int)STATE.TRAVEL, int.Parse(arr[arr.Length - 1]));
                    delegates.removeTempBuffer1st();
                    Airplane.create(toCharId);
                }
                else if (("" + jsonObj["event_id"]) == "pay")
                {
                    // fromCharId 810 marks an NPC charge and picks the "godsetup" line. Otherwise
                    // the lost amount is shown from totalPayMoney.
                    int fromCharId = int.Parse("" + jsonObj["fromCharId"]);
                    int getprise = payMoney;
                    delegates.getIdChar(toCharId).pay(getprise,-1);
                    delegates.removeTempBuffer1st();
                    if(fromCharId == 810)
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_,
                            toCharId * 100 + checkMoodEvent("godsetup"), toCharId, null);
                    }
                    else
                    {
                        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_,
                            toCharId * 100 + checkMoodEvent("getdesmoney=-" + totalPayMoney), toCharId, null);
                    }
                }
                else
                {
                    int eventId = checkMoodEvent("" + jsonObj["event_id"]);
                    delegates.removeTempBuffer1st();
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, toCharId * 100 + eventId, toCharId, null);
                }
            }
            else if ("" + jsonObj["event"] == "magic")
            {
                if (("" + jsonObj["event_id"]).StartsWith("jail="))
                {
                    string[] arr = ("" + jsonObj["event_id"]).Split('=');
                    delegates.getIdChar(toCharId).setStateCount((int)STATE.JAIL, int.Parse(arr[arr.Length - 1]));
                    startSendToJail(toCharId);
                }
                else if (("" + jsonObj["event_id"]).StartsWith("hospital="))
                {
                    string[] arr = ("" + jsonObj["event_id"]).Split('=');
                    delegates.getIdChar(toCharId).setStateCount((int)STATE.HOSPITAL, int.Parse(arr[arr.Length - 1]));
                    startSendToHospital(toCharId);
                }
                else
                {
                    MagicView.claimWhoWorksWaitFor(0f);
                }
            }
            else if ("" + jsonObj["event"] == "landfee")
            {
                int eventId = int.Parse("" + jsonObj["event_id"]);
                // A human who would lose all property to the fee may first be offered an ad video;
                // the entry stays queued.
                int getprise = payMoney;
                if (!getIdChar(toCharId).isAI && getprise >= getIdChar(toCharId).getTotalProperty() && Globals.check_InGameADVedio())
                {
                    Globals.check_ADVedio(Game.hashWithObjects(
                                "ask", "next",
                                "broken", "adSlot", REQUEST_API.getString("vedio_free_pay"),
                                "msg"));
                    return;
                }
                delegates.getIdChar(toCharId).pay(getprise, eventId);
                delegates.removeTempBuffer1st();
                // Only the current player going negative goes to levy or bankruptcy here.
                // Otherwise the charge event continues the flow.
                if (getIdChar(toCharId) == getCurrChar() && getCurrChar().getTotalCash() < 0)
                {
                    checkGOVLevyOrBankRuptcy();
                }
                else
                {
                    happendEvent = EVENT_ID._EVENT_CHARGE_;
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, toCharId * 100 + checkMoodEvent("getmoney=-" + getprise), toCharId, null);
                }
            }
            else if ("" + jsonObj["event"] == "outHospital")
            {
                delegates.removeTempBuffer1st();
                getIdChar(toCharId).outHospital();
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, toCharId * 100 + checkMoodEvent("" + jsonObj["event_id"]), toCharId, null);
            }
            else if ("" + jsonObj["event"] == "outJail")
            {
                delegates.removeTempBuffer1st();
                getIdChar(toCharId).outJail();
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_EVENT_WORD_, toCharId * 100 + checkMoodEvent("" + jsonObj["event_id"]), toCharId, null);
            }
            else if ("" + jsonObj["event"] == "vedioAward")
            {
                delegates.removeTempBuffer1st();
                // The reward is a random card from the sale list, given for free to the current
                // player.
                int[] cards = MyAppStore.getCardsForSale();
                int cardId = cards[Constants.rand.Next() % cards.Length];
                int toCharId2 = getCurrChar()._id;
                payMoney = 0;
                getCurrChar().buyCard(cardId);
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_GET_CARDS_, toCharId2, Game.arrayWithObjects(cardId));
            }
        }
    }

    public void checkBeSetupCard(int toCharid, int fromCharid, string _event, string event_id)
    {
        // Queues the effect aimed at toCharid and offers counter-cards. Only an awake target gets
        // options. Impute and free apply to large charges: over govmoney(5000), or at least the
        // target's cash. Revenge and guilty-free apply to card effects other than payfee, and
        // guilty-free also to jail destinies and magic.
        List<int> hitbackCards = new List<int>();
        Char toChar = delegates.getIdChar(toCharid);
        if (toChar.isAwake())
        {
            if (toChar.hasImpute())
            {
                bool canImpute = false;
                if (_event == "usecard")
                {
                    if (int.Parse(event_id) == (int)CARD_ID._CARD_PAYFEE_)
                    {
                        // For example, a 6000 charge qualifies. So does a 3000 charge against 2500
                        // cash.
                        canImpute = payMoney > govmoney(5000) || payMoney >= toChar.getTotalCash();
                    }
                    else
                    {
                        canImpute = true;
                    }
                }
                else if (_event == "destiny")
                {
                    if (event_id == "pay")
                    {
                        canImpute = payMoney > govmoney(5000) || payMoney >= toChar.getTotalCash();
                    }
                }
                else if (_event == "landfee")
                {
                    canImpute = payMoney > govmoney(5000) || payMoney >= toChar.getTotalCash();
                }
                if (canImpute)
                {
                    hitbackCards.Add((int)CARD_ID._CARD_IMPUTE_);
                }
            }
            if (toChar.hasRevenge() && _event == "usecard" && int.Parse(event_id) != (int)CARD_ID._CARD_PAYFEE_)
            {
                hitbackCards.Add((int)CARD_ID._CARD_REVENGE_);
            }
            if (toChar.hasGuiltFree())
            {
                if (_event == "usecard")
                {
                    if (int.Parse(event_id) != (int)CARD_ID._CARD_PAYFEE_)
                    {
                        hitbackCards.Add((int)CARD_ID._CARD_GUILTY_FREE_);
                    }
                }
                else if (_event == "destiny" || _event == "magic")
                {
                    if (event_id.StartsWith("jail="))
                    {
                        hitbackCards.Add((int)CARD_ID._CARD_GUILTY_FREE_);
                    }
                }
            }
            if (toChar.hasFreeCard())
            {
                bool canFree = false;
                if (_event == "usecard" && int.Parse(event_id) == (int)CARD_ID._CARD_PAYFEE_ && fromCharid != toCharid)
                {
                    canFree = payMoney > govmoney(5000) || payMoney >= toChar.getTotalCash();
                }
                else if (_event == "destiny")
                {
                    if (event_id == "pay")
                    {
                        canFree = payMoney > govmoney(5000) || payMoney >= toChar.getTotalCash();
                    }
                }
                else if (_event == "landfee" && fromCharid != toCharid)
                {
                    canFree = payMoney > govmoney(5000) || payMoney >= toChar.getTotalCash();
                }
                if (canFree)
                {
                    hitbackCards.Add((int)CARD_ID._CARD_FREE_);
                }
            }
        }
        SYSTEM_MSG.mylog(string.Format("#######checkBeSetupCard toChar:{0} fromChar:{1} event:{2} event_id:{3} tempBuffer:{4}", toCharid, fromCharid, _event, event_id, string.Join(",", tempBufferArr.ToArray())));
        int beHitbackCard = -1;
        if (tempBufferArr == null || tempBufferArr.Count == 0)
        {
            tempBufferArr = new List<string>();
        }
        else
        {
            // A previous hit-back tagged on the last entry stops impute and revenge from being
            // offered again, so effects cannot bounce back and forth forever. An entry already
            // aimed at this target is replaced.
            Hashtable lastJson = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
            beHitbackCard = int.Parse("" + (lastJson["beHitbackCard"] == null ? "-1" : lastJson["beHitbackCard"]));
            switch ((CARD_ID)beHitbackCard)
            {
                case CARD_ID._CARD_IMPUTE_:
                    if (int.Parse("" + lastJson["toCharId"]) == fromCharid)
                    {
                        tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
                    }
                    hitbackCards.Remove((int)CARD_ID._CARD_REVENGE_);
                    hitbackCards.Remove((int)CARD_ID._CARD_IMPUTE_);
                    break;
                case CARD_ID._CARD_REVENGE_:
                    hitbackCards.Remove((int)CARD_ID._CARD_REVENGE_);
                    hitbackCards.Remove((int)CARD_ID._CARD_IMPUTE_);
                    break;
            }
            if (int.Parse("" + lastJson["toCharId"]) == toCharid)
            {
                tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
            }
        }
        // The new entry stores event, event_id, toCharId, fromCharId, the hit-back tag and its
        // card name.
        tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(_event, "event", event_id, "event_id", "" + toCharid, "toCharId", "" + fromCharid, "fromCharId", "" + beHitbackCard, "beHitbackCard", SYSTEM_MSG.msgType(23, beHitbackCard, null), "beHitbackCardName")));
        SYSTEM_MSG.mylog(string.Format("[{0}] hitback card's selections : '{1}' tempBuffer:{2}", toCharid, Game.intToString(hitbackCards.ToArray()), string.Join(",", tempBufferArr.ToArray())));
        if (hitbackCards.Count == 0)
        {
            // With no counter-card the new entry moves to the front. For example, [A,B] plus C
            // becomes [A,B,C], then [C,A,B,C], then [C,A,B].
            if (tempBufferArr.Count > 1)
            {
                tempBufferArr.Insert(0, tempBufferArr[tempBufferArr.Count - 1]);
                tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
            }
            SYSTEM_MSG.mylog(string.Format("[{0}] hitback card's selections : '' tempBuffer[0]:{1}", toCharid, tempBufferArr[0]));
            goOnBufferEvent();
        }
        else if (toChar.isAI)
        {
            // An AI target decides on its own. A human picks in the ask-select view, which answers
            // through hitBack.
            toChar.AI_askHitBack(hitbackCards);
        }
        else
        {
            AskSelectCardView.create(hitbackCards, toCharid, ASK_SELECT_CARD._ASK_HITBACK_CARD_);
        }
    }

    public void hitBack(int hitbackCard)
    {
        // Applies the target's counter-card choice to the last queued entry. Declining moves the
        // entry to the front and carries it out at once.
        Hashtable lastJson = (Hashtable)MiniJSON.jsonDecode("" + tempBufferArr[tempBufferArr.Count - 1]);
        int toCharId = int.Parse("" + lastJson["toCharId"]);
        int fromCharId = int.Parse("" + lastJson["fromCharId"]);
        switch ((CARD_ID)hitbackCard)
        {
            case CARD_ID._CARD_NON_:
                if (tempBufferArr.Count > 1)
                {
                    tempBufferArr.Insert(0, tempBufferArr[tempBufferArr.Count - 1]);
                    tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
                }
                goOnBufferEvent();
                return;
            case CARD_ID._CARD_IMPUTE_:
                // Impute stores the card id so selectChar treats the next pick as the new target.
                getCurrChar().cardEventId = hitbackCard;
                break;
            case CARD_ID._CARD_GUILTY_FREE_:
            case CARD_ID._CARD_FREE_:
                // Guilty-free and free cancel the effect by dropping it.
                tempBufferArr.RemoveAt(tempBufferArr.Count - 1);
                break;
            case CARD_ID._CARD_REVENGE_:
                // Revenge adds a reversed copy aimed at the original source and tagged as a
                // hit-back.
                tempBufferArr.Add(MiniJsonExtensions.toJson(Game.hashWithObjects(lastJson["event"], "event", lastJson["event_id"], "event_id", "" + fromCharId, "toCharId", "" + hitbackCard, "beHitbackCard")));
                break;
        }
        // The target announces the chosen counter-card, and the following board continues the
        // flow.
        delegates.getIdChar(toCharId).sayUseCardName(hitbackCard);
    }

    public void setTimer(float interval, string sel)
    {
        // Only one timer is kept: the previous pending Invoke is cancelled, and a null sel simply
        // cancels it.
        if (btnTimer != null)
        {
            CancelInvoke(btnTimer);
        }
        if (sel != null)
        {
            Invoke(sel, interval);
        }
        btnTimer = sel;
    }

    public IEnumerator fade(exSprite sprite, float time, float alpha, int repeatTimes, WrapMode wrapmode)
    {
        // Steps the sprite's alpha toward alpha and, for PingPong, back again, repeatTimes times.
        // For example, time 0.4 with 2 repeats gives a step of 0.025 seconds and a delta of -0.225
        // from alpha 1 to 0.1, which makes three steps (0.775, 0.55, 0.325) before snapping to
        // 0.1.
        float frame = 0.25f;
        if (time / repeatTimes * frame > 0.2f)
        {
            frame = 0.1f;
        }
        float t = time / repeatTimes * frame;
        if (wrapmode == WrapMode.PingPong)
        {
            t *= 0.5f;
        }
        float delta = (alpha - sprite.color.a) * frame;
        float originalpha = sprite.color.a;
        while (repeatTimes > 0)
        {
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, originalpha);
            // Stepping stops once the remaining gap is no bigger than one delta, and the exact
            // target is then set, so rounding cannot overshoot.
            while (Mathf.Abs(alpha - sprite.color.a) > Mathf.Abs(delta))
            {
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a + delta);
                yield return new WaitForSeconds(t);
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            if (wrapmode == WrapMode.PingPong)
            {
                while (Mathf.Abs(originalpha - sprite.color.a) > Mathf.Abs(delta))
                {
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - delta);
                    yield return new WaitForSeconds(t);
                }
                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, originalpha);
            }
            repeatTimes--;
        }
    }

    public IEnumerator shineLandAndGOVSale(float waittime, float saletime, ArrayList landArr)
    {
        // Waits, flashes the lands, waits again, then removes the first land.
        yield return new WaitForSeconds(waittime);
        shineShouldPayLand(landArr);
        yield return new WaitForSeconds(saletime);
        endGOVLevyEvent((BuildData)landArr[0]);
    }

    public void shineShouldPayLand(ArrayList landArr)
    {
        foreach (BuildData builddata in landArr)
        {
            // Each land flashes twice toward 0.1 alpha and back over 0.4 seconds, all at the same
            // time.
            StartCoroutine(fade(builddata.imgLand, 0.4f, 0.1f, 2, WrapMode.PingPong));
        }
    }

    public void shineBtn()
    {
    }

    public void endLandInfo()
    {
        // Closes the land-info view only when that mode is active, and resets the gate.
        if (happendEvent != EVENT_ID._EVENT_LAND_INFO_)
            return;
        happendEvent = EVENT_ID._EVENT_NON_;
        if (LandInfoView.delegates() != null)
        {
            LandInfoView.delegates().exitView();
        }
    }

    public void startLandInfo(BuildData builddata)
    {
        // Any open info view is closed first. A new one opens only when no other mode holds the
        // gate.
        endLandInfo();
        if (happendEvent != EVENT_ID._EVENT_NON_)
            return;
        happendEvent = EVENT_ID._EVENT_LAND_INFO_;
        LandInfoView.expireView(builddata);
    }

    public void startRoadItemInfo(string infoStr)
    {
        endLandInfo();
        if (happendEvent != EVENT_ID._EVENT_NON_)
            return;
        happendEvent = EVENT_ID._EVENT_LAND_INFO_;
        LandInfoView.expireViewInfo(infoStr);
    }

    public void startSelectCharEventExcept(List<int> withOutCharIds)
    {
        // When every player is excluded, a no-target message is shown instead of the picker.
        if (withOutCharIds.Count == RootViewController.shareDelegate.gamedata.playTurnIds.Count)
        {
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_NO_SELECT_CHAR_INSCREEN_, -1, null);
        }
        else
        {
            happendEvent = EVENT_ID._EVENT_SELECT_CHAR_;
            SelectCharView.create(withOutCharIds);
        }
    }

    public void startSelectCharEvent(int withOutCharId)
    {
        // An AI uses its stored bufferEvent. A human picker excludes withOutCharId, players off
        // the street, and players whose sprite is off screen. The off-screen rule does not apply
        // to the jeremy card.
        switch ((CARD_ID)getCurrChar().cardEventId)
        {
            case CARD_ID._CARD_THIEF_:
            case CARD_ID._CARD_STOP_:
            case CARD_ID._CARD_SETUP_:
            case CARD_ID._CARD_PAYFEE_:
            case CARD_ID._CARD_FRIEND_:
            case CARD_ID._CARD_ONE_STEP_:
            case CARD_ID._CARD_T_ROB_CARD_:
            case CARD_ID._CARD_DOG_:
            case CARD_ID._CARD_TURN_:
            case CARD_ID._CARD_SUPERMAN_:
            case CARD_ID._CARD_JEREMY_:
            case CARD_ID._CARD_DREAM_:
                if (getCurrChar().isAI)
                {
                    selectChar(getCurrChar().bufferEvent);
                }
                else
                {
                    List<int> withOutChars = new List<int>();
                    if (withOutCharId != -1)
                    {
                        withOutChars.Add(withOutCharId);
                    }
                    foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
                    {
                        Char ch = getIdChar(i);
                        if (withOutChars.Contains(i))
                            continue;
                        if (!ch.OnStreet())
                        {
                            withOutChars.Add(i);
                        }
                        else if (ch.imgChar != null)
                        {
                            if (ch.imgChar.renderer.isVisible || getCurrChar().cardEventId == (int)CARD_ID._CARD_JEREMY_)
                                continue;
                            withOutChars.Add(i);
                        }
                    }
                    startSelectCharEventExcept(withOutChars);
                }
                break;
        }
    }

    private void preSelectLandEvent()
    {
        // Before a human picks a tile, a hint explains what can be picked. For switch cards the
        // hint depends on whether another owner's land of the same type is visible.
        if (getCurrChar().isAI)
        {
            getCurrChar().AI_doSelectLandEvent();
            return;
        }
        int hintId = (int)SYS_STR_ID._SYS_STR_NO_SELECT_BUILD_INSCREEN_;
        switch ((CARD_ID)getCurrChar().cardEventId)
        {
            case CARD_ID._CARD_SWITCH_LAND_:
            case CARD_ID._CARD_SWITCH_BUILD_:
                BuildData build = imgBG.getBuildData(getCurrChar().currPos);
                hintId = (int)SYS_STR_ID._SYS_STR_NO_SELECT_BUILD_INSCREEN_;
                foreach (BuildData other in imgBG.unBuildData)
                {
                    if (other.buOwner == -1 || other.buOwner == getCurrChar()._id || other.buType != build.buType)
                        continue;
                    if (other.imgLand.renderer.isVisible)
                    {
                        hintId = (int)SYS_STR_ID._SYS_STR_HINT_SELECT_BUILDING_INSCREEN_;
                        break;
                    }
                }
                break;
            case CARD_ID._CARD_ANGLE_:
            case CARD_ID._CARD_DEVIEL:
            case CARD_ID._CARD_MONSTER_:
            case CARD_ID._CARD_DESTROY_BUILD_:
            case CARD_ID._CARD_BUILDUP_:
            case CARD_ID._CARD_SEAL_ROAD_:
                hintId = (int)SYS_STR_ID._SYS_STR_HINT_SELECT_BUILDING_INSCREEN_;
                break;
            case CARD_ID._CARD_NUCLEAR_:
                hintId = (int)SYS_STR_ID._SYS_STR_HINT_SELECT_BUILDING_;
                break;
            case CARD_ID._CARD_BARRIER_:
            case CARD_ID._CARD_BOMB_:
            case CARD_ID._CARD_LANDMINE_:
                hintId = (int)SYS_STR_ID._SYS_STR_HINT_SELECT_ROAD_INSCREEN_;
                break;
            case CARD_ID._CARD_SUPERMAN_:
            case CARD_ID._CARD_LISHIAUYAU_:
                hintId = (int)SYS_STR_ID._SYS_STR_HINT_SELECT_ROAD_;
                break;
        }
        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, hintId, -1, null);
    }

    public void startSelectLandEvent()
    {
        // Enters tile selection: the cursor starts on the player's tile and the confirm and cancel
        // buttons are set per card. Cards that act on the current tile lock scrolling and move the
        // cursor to the building origin.
        if (getCurrChar().isAI)
        {
            getCurrChar().AI_doSelectLandEvent();
            return;
        }
        Char ch = delegates.getCurrChar();
        if (happendEvent == EVENT_ID._EVENT_SPC_SKILL_)
        {
            // A special skill is not a card, so cardEventId is cleared.
            ch.cardEventId = -1;
        }
        imgBG.selectPoint.x = ch.currPos.x;
        imgBG.selectPoint.y = ch.currPos.y;
        imgBG.imgSelect.gameObject.active = true;
        Vector2 pos = imgBG.getMapPosWithPoint(imgBG.selectPoint);
        imgBG.imgSelect.transform.localScale = v3(0.5f, 0.5f, 1f);
        imgBG.imgBG.setChildrenPosition(imgBG.imgSelect, vt3(pos.x, pos.y, imgBG.imgSelect.transform.position.z));
        MainInfoView.delegates().enableO = false;
        MainInfoView.delegates().enableX = true;
        imgBG.scrollEnabled = true;
        switch ((CARD_ID)ch.cardEventId)
        {
            case CARD_ID._CARD_NUCLEAR_:
            case CARD_ID._CARD_T_SALE_:
            case CARD_ID._CARD_NON_:
            case CARD_ID._CARD_SALE_:
            case CARD_ID._CARD_HYPING_:
                break;
            case CARD_ID._CARD_SUPERMAN_:
            case CARD_ID._CARD_LISHIAUYAU_:
                MainInfoView.delegates().enableO = true;
                break;
            case CARD_ID._CARD_SWITCH_LAND_:
            case CARD_ID._CARD_SWITCH_BUILD_:
            case CARD_ID._CARD_SEAL_ROAD_:
                imgBG.scrollEnabled = false;
                break;
            case CARD_ID._CARD_DEVIEL:
            case CARD_ID._CARD_MONSTER_:
            case CARD_ID._CARD_DESTROY_BUILD_:
                imgBG.scrollEnabled = false;
                if (imgBG.getBuildData(ch.currPos) != null)
                {
                    BuildData builddata = imgBG.getBuildData(ch.currPos);
                    if (builddata.buFloor > 0)
                    {
                        MainInfoView.delegates().enableO = true;
                    }
                    imgBG.selectPoint.x = builddata.buPos.x;
                    imgBG.selectPoint.y = builddata.buPos.y;
                    // Big plots (buType 1) get a full-size cursor; single tiles keep half size.
                    if (builddata.buType == 1)
                    {
                        imgBG.imgSelect.transform.localScale = v3(1f, 1f, 1f);
                    }
                    pos = builddata.imgLand.transform.localPosition;
                    imgBG.imgBG.setChildrenPosition(imgBG.imgSelect, v3(pos.x, pos.y, imgBG.imgSelect.transform.position.z));
                }
                break;
            case CARD_ID._CARD_BUILDUP_:
            case CARD_ID._CARD_ANGLE_:
                imgBG.scrollEnabled = false;
                if (imgBG.getBuildData(ch.currPos) != null)
                {
                    BuildData builddata = imgBG.getBuildData(ch.currPos);
                    // Confirm is allowed only on the player's own upgradable building.
                    if (builddata.buOwner == ch._id && builddata.isUpGradable())
                    {
                        MainInfoView.delegates().enableO = true;
                    }
                    imgBG.selectPoint.x = builddata.buPos.x;
                    imgBG.selectPoint.y = builddata.buPos.y;
                    if (builddata.buType == 1)
                    {
                        imgBG.imgSelect.transform.localScale = v3(1f, 1f, 1f);
                    }
                    pos = builddata.imgLand.transform.localPosition;
                    imgBG.imgBG.setChildrenPosition(imgBG.imgSelect, v3(pos.x, pos.y, imgBG.imgSelect.transform.position.z));
                }
                break;
            case CARD_ID._CARD_BARRIER_:
            case CARD_ID._CARD_BOMB_:
            case CARD_ID._CARD_LANDMINE_:
                imgBG.scrollEnabled = false;
                if (imgPutNpc == null)
                {
                    switch ((CARD_ID)ch.cardEventId)
                    {
                        case CARD_ID._CARD_BARRIER_:
                            imgPutNpc = ViewBase.createExSprite("npc_801", "tempNPC", ViewBase.loadAtlas("map_npc_Atlas"), exPlane.Anchor.MidLeft);
                            break;
                        case CARD_ID._CARD_BOMB_:
                            imgPutNpc = ViewBase.createExSprite("npc_802", "tempNPC", ViewBase.loadAtlas("map_npc_Atlas"), exPlane.Anchor.MidLeft);
                            break;
                        case CARD_ID._CARD_LANDMINE_:
                            imgPutNpc = ViewBase.createExSprite("npc_806", "tempNPC", ViewBase.loadAtlas("map_npc_Atlas"), exPlane.Anchor.MidLeft);
                            break;
                    }
                    imgPutNpc.color = new Color(1f, 1f, 1f, 0.5f);
                    imgPutNpc.gameObject.active = false;
                    imgBG.imgBG.addChild(imgPutNpc);
                }
                break;
        }
        happendEvent = EVENT_ID._EVENT_SELECT_LAND_;
        imgBG.moveScreenToPoint(imgBG.selectPoint);
        MainInfoView.delegates().closeUserBar();
        MainInfoView.delegates().disableAIBar();
        MainInfoView.delegates().showOX = true;
    }

    public void doSelectLandEvent()
    {
        // Confirms the selection. With no card, the upgrade id is buBuildingId*5+buFloor, plus 1
        // if the land is owned. For example, building 2 at floor 0 unowned gives 10, and owned at
        // floor 1 gives 12.
        endSelectLandEvent();
        Char ch = getCurrChar();
        BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
        switch ((CARD_ID)ch.cardEventId)
        {
            case CARD_ID._CARD_NON_:
                if (builddata.buOwner == -1)
                {
                    startUpgradeLandEvent(builddata.buBuildingId * 5 + builddata.buFloor);
                }
                else
                {
                    startUpgradeLandEvent(builddata.buBuildingId * 5 + builddata.buFloor + 1);
                }
                break;
            case CARD_ID._CARD_BARRIER_:
                imgBG.useBarrier(imgBG.selectPoint);
                break;
            case CARD_ID._CARD_BOMB_:
                imgBG.useBomb(imgBG.selectPoint);
                break;
            case CARD_ID._CARD_LANDMINE_:
                imgBG.useLandmine(imgBG.selectPoint);
                break;
        }
        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_USE_CARD_WORD_, ch._id * 100 + ch.cardEventId, ch._id, null);
        MainInfoView.delegates().closeUserMainBar();
    }

    public void endSelectLandEvent()
    {
        happendEvent = EVENT_ID._EVENT_NON_;
        imgBG.imgSelect.gameObject.active = false;
        MainInfoView.delegates().showOX = false;
        // The preview sprite is removed and nulled so the next selection creates a fresh one.
        if (imgPutNpc != null)
        {
            imgBG.imgBG.removeChild(imgPutNpc);
            imgPutNpc = null;
        }
    }

    public void startSelectDirEvent()
    {
        // An AI or a player who is not awake has the direction chosen automatically.
        if (getCurrChar().isAI || !getCurrChar().isAwake())
        {
            getCurrChar().AI_decideDirection();
            imgBG.startWalking();
        }
        else
        {
            SelectDirView.create();
        }
    }

    public void endSelectDiceEvent(int step)
    {
        happendEvent = EVENT_ID._EVENT_NON_;
        if (SelectDiceView.delegates() != null)
        {
            SelectDiceView.delegates().exitView();
        }
        // A step of 0 closes the picker without rolling.
        if (step > 0)
        {
            PlayDiceView.create(getCurrChar()._id, step);
        }
    }

    public void startPlayDice()
    {
        // Ignored while another mode holds the gate, so a second tap cannot roll twice.
        if (happendEvent != EVENT_ID._EVENT_NON_)
            return;
        MainInfoView.delegates().closeUserMainBar();
        happendEvent = EVENT_ID._EVENT_DICE_;
        PlayDiceView.create(getCurrChar()._id, getCurrChar().step);
        MainInfoView.delegates().showMask();
    }

    public void endDiceEvent()
    {
        happendEvent = EVENT_ID._EVENT_NON_;
        MainInfoView.delegates().hiddenMask();
        if (PlayDiceView.delegates() != null)
        {
            Destroy(PlayDiceView.delegates());
        }
    }

    public void startTransferPoint()
    {
        // Collects every teleport cell (map id 74) except the player's own, using entries 1 and 2
        // as x and y. The player is moved to one at random, and movement resumes after short
        // delays.
        List<string> points = new List<string>();
        foreach (List<int> pos in imgBG.searchMapForId(74))
        {
            if (CGPoint.CGPointEqualToPoint(getCurrChar().currPos, new CGPoint((float)pos[1], (float)pos[2])))
                continue;
            points.Add("" + pos[1] + "," + pos[2]);
        }
        getCurrChar().currPos = new CGPoint(points[UnityEngine.Random.Range(0, points.Count)]);
        imgBG.moveImageView(getCurrChar().imgChar, getCurrChar().currPos, 0.1f);
        imgBG.moveScreenToPoint(getCurrChar().currPos);
        imgBG.Invoke("stopWalking", 0.2f);
        imgBG.Invoke("goOnMove", 0.4f);
    }

    public void startRunLotteryEvent()
    {
        RunLottoView.create();
    }

    public void startGOVSaleEvent()
    {
        BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
        AuctionView.create(builddata);
    }

    public void startGOVSaleStock(int needpay)
    {
        // If no stock can be sold, the amount is charged directly. A remaining shortfall goes to
        // levy or bankruptcy, and otherwise the move resumes.
        ArrayList saleStocks = getCurrChar().checkGOVSaleStock(needpay);
        if (saleStocks.Count == 0)
        {
            getCurrChar().pay(needpay, -2);
            if (getCurrChar().getTotalCash() < 0)
            {
                checkGOVLevyOrBankRuptcy();
            }
            else
            {
                conti_go_state_check();
            }
        }
        else
        {
            MainInfoView.delegates().updateCharInfo();
            string message = string.Empty;
            // Each sold stock adds one line to the message, and the lines are joined with
            // newlines.
            foreach (ArrayList stock in saleStocks)
            {
                string line = SYSTEM_MSG.msgType(10, 11, stock);
                if (message == string.Empty)
                {
                    message = line;
                }
                else
                {
                    message = message + "\n" + line;
                }
            }
            ArrayList args = Game.arrayWithObjects(message);
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_GOV_SALE_STOCK_MSG_, getCurrChar()._id, args);
        }
    }

    public void startGOVLevyEvent()
    {
        // A random owned land is seized. Its full worth is credited now, and the land is removed
        // after the GOV_SALE board flashes it.
        Char ch = getCurrChar();
        List<BuildData> lands = imgBG.searchLandsForOwner(ch._id);
        BuildData builddata = lands[Constants.rand.Next(lands.Count)];
        imgBG.selectPoint.x = builddata.buPos.x;
        imgBG.selectPoint.y = builddata.buPos.y;
        ch.money = Game.plusInt(ch.money, builddata.getTotalWorth());
        ArrayList args = Game.arrayWithObjects(Game.numberCommaFormat(builddata.getTotalWorth()));
        startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_GOV_SALE_, ch._id, args);
    }

    public void startBankInterestEvent()
    {
        SYSTEM_MSG.mylog("startBankInterestEvent");
        happendEvent = EVENT_ID._EVENT_BANK_CACULATE_;
        BankCaculateView.create();
    }

    public void startBankRuptcyEvent()
    {
        SYSTEM_MSG.mylog("startBankRuptcyEvent");
        BankruptView.create();
    }

    public void startVictoryEvent()
    {
        SYSTEM_MSG.mylog("startVictoryEvent");
        GameOverView.create();
    }

    public void endGOVLevyEvent(BuildData builddata)
    {
        // After the land is lost, a remaining shortfall repeats the levy cycle. Otherwise the flow
        // resumes according to go_state.
        builddata.landLost();
        MainInfoView.delegates().updateRound();
        updateCharNumberInfoImage();
        if (getCurrChar().getTotalCash() < 0)
        {
            checkGOVLevyOrBankRuptcy();
        }
        else if (getCurrChar().go_state == DO_STATE_ID._DO_STAND)
        {
            startThisRound();
        }
        else if (checkNPCWork() && getCurrChar().OnStreet())
        {
            startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_GOD_, getCurrChar().stickState(), -1, null);
        }
        else
        {
            imgBG.goOnMove();
        }
    }

    public void startWindEvent()
    {
        Wind.create();
    }

    public void startCleanerEvent()
    {
        Cleaner.create();
    }

    public void startPureGodEvent()
    {
        PureGod.create();
    }

    public void startBombVoodooEvent()
    {
        BombVoodoo.create(getCurrChar()._id);
    }

    public void startSleepEvent()
    {
        // Puts one other living player to sleep per call. Players already at 5 sleep days are
        // skipped. The board it opens calls back here, so repeated calls reach each player once.
        // When none are left, the move resumes.
        foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
        {
            Char ch = delegates.getIdChar(i);
            if (ch.char_state == CHAR_STATE_ID.DIED || ch == getCurrChar())
                continue;
            if (ch.inSleepingDays() == 5)
                continue;
            imgBG.moveScreenToPoint(ch.currPos);
            ch.setStateCount((int)STATE.SLEEP, 5);
            ch.updateStandImage();
            delegates.startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_BEUSE_CARD_WORD_, ch._id * 100 + (int)CARD_ID._CARD_SLEEP_, ch._id, null);
            return;
        }
        conti_go_state_check();
    }

    public void startSwordEvent()
    {
        FlySword.create(getCurrChar()._id, (int)CARD_ID._CARD_LISHIAUYAU_);
    }

    public void startSuperManEvent()
    {
        FlySword.create(getCurrChar().bufferEvent, (int)CARD_ID._CARD_SUPERMAN_);
    }

    public void startMonsterEvent()
    {
        Monster.create(imgBG.getBuildData(imgBG.selectPoint));
    }

    public void startBuildManEvent()
    {
        BuildMan.create(imgBG.getBuildData(imgBG.selectPoint));
    }

    public void startDestroyCarEvent()
    {
        DestroyCar.create(imgBG.getBuildData(imgBG.selectPoint));
    }

    public void startDestroyCharEvent()
    {
        DestroyChar.create();
    }

    public void startNuclearEvent()
    {
        Nuclear.create(imgBG.getBuildData(imgBG.selectPoint));
    }

    public void startJeremyEvent()
    {
        Jeremy.create();
    }

    public void startDogEvent(int charId)
    {
        Dog.create(charId);
    }

    public void startSelectDiceEvent(int cardId)
    {
        // A human picks the dice value; the linyeru card passes 12 to the picker.
        happendEvent = EVENT_ID._EVENT_SELECT_DICE_;
        if (getCurrChar().isAI)
        {
            getCurrChar().card(cardId, true);
        }
        else
        {
            switch ((CARD_ID)cardId)
            {
                case CARD_ID._CARD_LINYERU_:
                    SelectDiceView.create(12);
                    break;
                case CARD_ID._CARD_ASSIGN_DICE_:
                default:
                    SelectDiceView.create();
                    break;
            }
        }
    }

    public void startFireHouseEvent(ArrayList landArr)
    {
        foreach (BuildData builddata in landArr)
        {
            Fire.create(builddata);
        }
    }

    public void startSendToJail(int charid)
    {
        removeTempBuffer1st();
        PoliceCar.create(charid);
    }

    public void startSendToHospital(int charid)
    {
        SYSTEM_MSG.mylog("startSendToHospital : " + charid);
        removeTempBuffer1st();
        Ambulance.create(charid);
    }

    public IEnumerator startDestroyEvent(BuildData builddata, EVENT_ID _event, int eventId, int floor, bool wholeStreet = false)
    {
        // Targets the selected building, or the whole street when wholeStreet is true. The lands
        // flash, then doDestroy runs with the same event and floor code.
        imgBG.moveScreenToPoint(builddata.buPos);
        yield return new WaitForSeconds(0.35f);
        ArrayList sqcLand = new ArrayList();
        if (wholeStreet)
        {
            sqcLand = imgBG.caculateSequenceLand(builddata.buPos, false);
            sqcLand.RemoveAt(sqcLand.Count - 1);
        }
        else
        {
            sqcLand.Add(builddata);
        }
        shineShouldPayLand(sqcLand);
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(doDestroy(0.25f, _event, eventId, floor, sqcLand));
    }

    public IEnumerator startUpgradeEvent(BuildData builddata, EVENT_ID _event, int eventId, int floor, bool wholeStreet)
    {
        // Same flow as startDestroyEvent but with a shorter first wait, ending in doUpgrade.
        imgBG.moveScreenToPoint(builddata.buPos);
        yield return new WaitForSeconds(0.175f);
        ArrayList sqcLand = new ArrayList();
        if (wholeStreet)
        {
            sqcLand = imgBG.caculateSequenceLand(builddata.buPos, false);
            sqcLand.RemoveAt(sqcLand.Count - 1);
        }
        else
        {
            sqcLand.Add(builddata);
        }
        shineShouldPayLand(sqcLand);
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(doUpgrade(0.25f, _event, eventId, floor, sqcLand));
    }

    public IEnumerator doUpgrade(float waittime, EVENT_ID eventtype, int eventId, int floor, ArrayList sqcLand)
    {
        if (waittime > 0f)
        {
            yield return new WaitForSeconds(waittime);
        }
        // Destiny and news events start a fresh buffer, which collects one mood entry per affected
        // owner.
        if (eventtype == EVENT_ID._EVENT_DESTINY_ || eventtype == EVENT_ID._EVENT_NEWS_)
        {
            tempBufferArr = new List<string>();
        }
        bool existFloor5 = false;
        foreach (BuildData builddata in sqcLand)
        {
            if (builddata.buOwner == -1 || !builddata.isUpGradable())
                continue;
            // The top floor is found by counting down from 6 while the land cost is 0. For
            // example, if floors 4 and 5 cost 0 and floor 3 does not, max is 4, and the loop
            // builds up to floor 3.
            int max = 6;
            for (int i = 5; i > 0; i--)
            {
                if (MAPS_INFO.TLandCost(builddata.buBuildingId, i) != 0)
                    break;
                max--;
            }
            // floor 1 means a single upgrade; any other value builds to the top floor.
            if (floor == 1)
            {
                builddata.upgradeLand(-1);
            }
            else
            {
                for (int i = builddata.buFloor; i < max; i++)
                {
                    builddata.upgradeLand(-1);
                }
            }
            builddata.updateLandBuildImage(false);
            if (eventtype == EVENT_ID._EVENT_DESTINY_ || eventtype == EVENT_ID._EVENT_NEWS_)
            {
                string jsonstr = MiniJsonExtensions.toJson(Game.hashWithObjects("" + builddata.buOwner, "toCharId", "luck_max", "event_id", "destiny", "event"));
                if (!tempBufferArr.Contains(jsonstr))
                {
                    tempBufferArr.Add(jsonstr);
                }
            }
            if (builddata.buFloor == 5)
            {
                existFloor5 = true;
            }
        }
        if (existFloor5)
        {
            RootViewController.shareDelegate.playSound("Effect 00075");
        }
        yield return new WaitForSeconds(0.4f);
        endAreaEvent(eventtype, eventId, floor, sqcLand);
    }

    public IEnumerator doDestroy(float waittime, EVENT_ID eventtype, int eventId, int floor, ArrayList sqcLand)
    {
        if (waittime > 0f)
        {
            yield return new WaitForSeconds(waittime);
        }
        if (eventtype == EVENT_ID._EVENT_DESTINY_ || eventtype == EVENT_ID._EVENT_NEWS_)
        {
            tempBufferArr = new List<string>();
        }
        foreach (BuildData builddata in sqcLand)
        {
            if (builddata.buOwner == -1)
                continue;
            int buOwner = builddata.buOwner;
            int buFloor = builddata.buFloor;
            // Floor codes: 5 destroys the building, -1 loses the land, 0 degrades the land and 1
            // removes a floor.
            switch (floor)
            {
                case 5:
                    builddata.destroyBuild();
                    break;
                case -1:
                    builddata.landLost();
                    break;
                case 0:
                    builddata.degradeLand();
                    break;
                case 1:
                    builddata.degradeBuild();
                    break;
            }
            if (eventtype == EVENT_ID._EVENT_DESTINY_ || eventtype == EVENT_ID._EVENT_NEWS_)
            {
                // Only owners whose land actually changed get a bad-luck entry.
                if (buOwner != builddata.buOwner || buFloor != builddata.buFloor)
                {
                    string jsonstr = MiniJsonExtensions.toJson(Game.hashWithObjects("" + buOwner, "toCharId", "badluck_max", "event_id", "destiny", "event"));
                    if (!tempBufferArr.Contains(jsonstr))
                    {
                        tempBufferArr.Add(jsonstr);
                    }
                }
            }
        }
        RootViewController.shareDelegate.playSound("Effect 00100");
        yield return new WaitForSeconds(0.4f);
        endAreaEvent(eventtype, eventId, floor, sqcLand);
    }

    public void endAreaEvent(EVENT_ID eventtype, int cardId, int floor, ArrayList sqcLand)
    {
        updateCharNumberInfoImage();
        // An angel card that reaches the player's own building id 3 offers development. A
        // five-floor building shows the full-build line. Either way, pending entries are cleared
        // first.
        if (eventtype == EVENT_ID._EVENT_CARD_USE_ && (CARD_ID)cardId == CARD_ID._CARD_ANGLE_)
        {
            foreach (BuildData builddata in sqcLand)
            {
                if (builddata.buOwner != getCurrChar()._id)
                    continue;
                if (builddata.buBuildingId == 3)
                {
                    tempBufferArr.Clear();
                    startDevelopEvent();
                    return;
                }
                if (builddata.buFloor == 5)
                {
                    tempBufferArr.Clear();
                    startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_FULL_BUILD_WORD_, getCurrChar()._id * 100, getCurrChar()._id, null);
                    return;
                }
            }
        }
        goOnBufferEvent();
    }

    public void startCardInfo()
    {
        SYSTEM_MSG.mylog("startCardInfo");
        MainInfoView.delegates().closeUserBar();
        CardUseView.create();
    }

    public void startChangeBuildEvent()
    {
        if (getCurrChar().isAI)
        {
            // An AI decides for itself. A human gets the upgrade view with id 6 for the building's
            // owner.
            getCurrChar().AI_checkForChangeTallBuild();
        }
        else
        {
            happendEvent = EVENT_ID._EVENT_UPGRADE_LAND_;
            BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
            UpgradeLandView.create(6, builddata.buOwner);
        }
    }

    public void startDevelopEvent()
    {
        if (getCurrChar().isAI)
        {
            getCurrChar().AI_checkForDevelopCenter();
        }
        else
        {
            happendEvent = EVENT_ID._EVENT_DEVELOP_;
            BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
            DevelopCenterView.create(builddata.buDevelopId);
        }
    }

    public void startRouletteEvent()
    {
        BuildData builddata = imgBG.getBuildData(getCurrChar().currPos);
        RouletteView.create(builddata);
    }

    public void startUpgradeLandEvent(int eventId)
    {
        happendEvent = EVENT_ID._EVENT_UPGRADE_LAND_;
        if (getCurrChar().isAI)
        {
            getCurrChar().AI();
        }
        else
        {
            BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
            SYSTEM_MSG.mylog(string.Format("builddata.buBuildingId:{0} floor:{1} pos:({2},{3})\n", builddata.buBuildingId, builddata.buFloor, (int)builddata.buPos.x, (int)builddata.buPos.y));
            if (builddata.buOwner == -1)
            {
                UpgradeLandView.create(eventId, getCurrChar()._id);
            }
            else
            {
                UpgradeLandView.create(eventId, builddata.buOwner);
            }
        }
    }

    public void startBankEvent()
    {
        happendEvent = EVENT_ID._EVENT_BANK_;
        if (getCurrChar().isAI)
        {
            getCurrChar().AI();
        }
        else
        {
            ATMView.create();
        }
    }

    public void startCardStoreEvent()
    {
        happendEvent = EVENT_ID._EVENT_CARD_STORE_;
        if (getCurrChar().isAI)
        {
            getCurrChar().AI();
        }
        else
        {
            CardStoreView.create();
        }
    }

    public void startNewsEvent()
    {
        NewsView.create();
    }

    public void startDestinyEvent()
    {
        DestinyView.create();
    }

    public void startMagicEvent()
    {
        if (getCurrChar().isAI)
        {
            MagicView.runWithAI();
        }
        else
        {
            MagicView.create();
        }
    }

    public void startLotteryEvent()
    {
        if (getCurrChar().isAI)
        {
            getCurrChar().AI_checkForBuyLottery();
        }
        else
        {
            LotteryView.create(RootViewController.shareDelegate.gamedata.lottery, null, false);
        }
    }

    public IEnumerator startGameEvent(int gameid)
    {
        // The gate is set before the short wait, so no other mode can start meanwhile.
        happendEvent = EVENT_ID._EVENT_GAME_;
        yield return new WaitForSeconds(0.1f);
        if (getCurrChar().isAI)
        {
            getCurrChar().AI();
        }
        else
        {
            RootViewController.shareDelegate.playGame((GAME_ID)gameid);
        }
    }

    public List<string> getBurnRange(CGPoint boomPos, int range)
    {
        // Lists the cells of a range×range square around boomPos. Big buildings (map id 161 to
        // 202) get one extra cell and shift right. For example, (5,5) with range 3 gives x and y
        // from 4 to 6. Negative cells are skipped.
        List<string> burnArr = new List<string>();
        int mapId = imgBG.map(0, (int)boomPos.x, (int)boomPos.y);
        bool bigBuilding = false;
        if (mapId >= 161 && mapId <= 202)
        {
            range++;
            bigBuilding = true;
        }
        int startX = (int)boomPos.x - range / 2 + (bigBuilding ? 1 : 0);
        int startY = (int)boomPos.y - range / 2;
        for (int i = 0; i < range * range; i++)
        {
            int x = startX + i % range;
            int y = startY + i / range;
            if (x < 0 || y < 0)
                continue;
            burnArr.Add(string.Format("{0},{1}", x, y));
        }
        SYSTEM_MSG.mylog("burnArr : " + string.Join("},{", burnArr.ToArray()));
        return burnArr;
    }

    public List<int> checkAnyOneHurt(CGPoint boomPos, int range)
    {
        List<int> hurtIds = new List<int>();
        List<string> burnArr = getBurnRange(boomPos, range);
        foreach (string burn in burnArr)
        {
            string[] xy = burn.Split(',');
            CGPoint point = CGPoint.CGPointMake(int.Parse(xy[0]), int.Parse(xy[1]));
            foreach (int i in RootViewController.shareDelegate.gamedata.playTurnIds)
            {
                Char ch = getIdChar(i);
                if (ch.char_state == CHAR_STATE_ID.DIED)
                    continue;
                // Players in a hotel count even off the street. Each player is reported once.
                if (ch.inHotelDays() <= 0 && !ch.OnStreet())
                    continue;
                if (hurtIds.Contains(i))
                    continue;
                if (CGPoint.CGPointEqualToPoint(ch.currPos, point))
                {
                    hurtIds.Add(i);
                }
            }
        }
        return hurtIds;
    }

    public ArrayList checkAnyHouseBurn(CGPoint boomPos, int range)
    {
        ArrayList houses = new ArrayList();
        List<string> burnArr = getBurnRange(boomPos, range);
        foreach (string burn in burnArr)
        {
            string[] xy = burn.Split(',');
            CGPoint point = CGPoint.CGPointMake(int.Parse(xy[0]), int.Parse(xy[1]));
            BuildData builddata = imgBG.getBuildData(point);
            if (builddata == null || houses.Contains(builddata))
                continue;
            CGPoint origin = builddata.buPos;
            CGSize size;
            // Single tiles cover 1×1. Big plots cover 2×2, with the origin shifted up, and also
            // left when buDir is 0. Only buildings whose footprint contains the burned cell are
            // added.
            if (builddata.buType == 0)
            {
                size = new CGSize(1f, 1f);
            }
            else
            {
                size = new CGSize(2f, 2f);
                if (builddata.buDir == 0)
                {
                    origin = CGPoint.CGPointMake(origin.x - 1f, origin.y - 1f);
                }
                else
                {
                    origin = CGPoint.CGPointMake(origin.x, origin.y - 1f);
                }
            }
            if (CGRect.CGRectContainsPoint(CGRect.CGRectMake(origin.x, origin.y, size.width, size.height), point))
            {
                houses.Add(builddata);
            }
        }
        return houses;
    }

    public void waitForUpdateLandImage()
    {
        BuildData builddata = imgBG.getBuildData(imgBG.selectPoint);
        builddata.updateLandBuildImage(true);
    }

    public void updateStepImage()
    {
    }

    public void readyToWalk()
    {
        endDiceEvent();
        updateStepImage();
        getCurrChar().go_state = DO_STATE_ID._DO_WALK;
        CGPoint pos = getCurrChar().currPos;
        int roadId = imgBG.map(1, (int)pos.x, (int)pos.y);
        List<int> directions = getRoadDirections(pos.toVector2());
        SYSTEM_MSG.mylog("directions : " + Game.intToString(directions.ToArray()));
        bool crossRoad = roadId == 70 || roadId == 68;
        // && binds tighter than ||. A direction choice is offered at a crossroad (road id 70 or
        // 68) with two or more ways and selection enabled, or anywhere with more than two ways.
        if (crossRoad && directions.Count > 1 && getCurrChar().enableSelectDir || directions.Count > 2)
        {
            startSelectDirEvent();
        }
        else
        {
            imgBG.startWalking();
        }
    }

    public List<int> getPicRoadDirections(Vector2 point)
    {
        // Direction indexes match the neighbour offsets: 0 is y-1, 1 is x+1, 2 is y+1 and 3 is
        // x-1. A direction counts only when this tile opens that way and the neighbour opens the
        // opposite way, (dir+2)%4.
        List<int> directions = new List<int>();
        int mapId = imgBG.map(0, (int)point.x, (int)point.y);
        if (!Constants.isRoadMapID(mapId))
            return directions;
        int[] aroundIds = {
            imgBG.map(0, (int)point.x, (int)point.y - 1),
            imgBG.map(0, (int)point.x + 1, (int)point.y),
            imgBG.map(0, (int)point.x, (int)point.y + 1),
            imgBG.map(0, (int)point.x - 1, (int)point.y) };
        for (int dir = 0; dir < 4; dir++)
        {
            int nextId = aroundIds[dir];
            if (!Constants.isRoadMapID(nextId))
                continue;
            bool connected = false;
            for (int i = 0; i < 4; i++)
            {
                // map_pic_dirs is indexed from map id 2, so only road ids are valid here.
                int myDir = Constants.map_pic_dirs[mapId - 2][i];
                if (myDir == -1)
                    continue;
                if (myDir == dir)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        int nextDir = Constants.map_pic_dirs[nextId - 2][j];
                        if (nextDir == -1)
                            continue;
                        if (nextDir == (dir + 2) % 4)
                        {
                            connected = true;
                            break;
                        }
                    }
                }
            }
            if (connected)
            {
                directions.Add(dir);
            }
        }
        return directions;
    }

    public List<int> getRoadDirections(Vector2 point)
    {
        return getPicRoadDirections(point);
    }

    public int checkRoadDirections(CGPoint point)
    {
        return getRoadDirections(point.toVector2()).Count;
    }

    public bool startChargeLandEvent()
    {
        // Starts the charge for landing on owned land and returns whether a board or NPC action
        // follows. The owner's absence, friendship, sleep, dream or a sealed tile waive the fee.
        // Otherwise it is charged, and a building id 2 fee is multiplied by the steps walked.
        BuildData builddata = imgBG.getBuildData(getCurrChar().currPos);
        if (builddata == null)
            return false;
        bool npcWork = false;
        int stickState = getCurrChar().stickState();
        ArrayList sequenceLand = imgBG.caculateSequenceLand(builddata.buPos, true);
        sequenceLand.RemoveAt(sequenceLand.Count - 1);
        totalPayMoney = payMoney = imgBG.caculateLandFees(builddata.buPos);
        if (payMoney > 0)
        {
            string ownerName = SYSTEM_MSG.msgType(29, builddata.buOwner, null);
            if (getIdChar(builddata.buOwner).inHospitalDays() > 0)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INHOS_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (getIdChar(builddata.buOwner).inJailDays() > 0)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INJAIL_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (getIdChar(builddata.buOwner).inTravel() > 0)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INDISAPPEAR_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (getIdChar(builddata.buOwner).inDisapperDays() > 0)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INDISAPPEAR_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (getIdChar(builddata.buOwner).inHotelDays() > 0)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INHOTEL_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (getCurrChar().friendWithId == builddata.buOwner)
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_FRIEND_MSG_, -1, null);
            }
            else if (getIdChar(builddata.buOwner).isSleeping())
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INSLEEP_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (getIdChar(builddata.buOwner).isDreaming())
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INDREAM_, -1, Game.arrayWithObjects(ownerName));
            }
            else if (builddata.isSealed())
            {
                startSystemBoardEvent((int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_FREE_INSEALED_, -1, Game.arrayWithObjects(ownerName));
            }
            else
            {
                ArrayList args = null;
                if (builddata.buBuildingId == 2)
                {
                    if (RootViewController.shareDelegate.gamedata.steps > 0)
                    {
                        // For example, an 800 fee after 3 steps becomes 2400.
                        payMoney *= RootViewController.shareDelegate.gamedata.steps;
                    }
                    totalPayMoney = payMoney;
                    shineShouldPayLand(sequenceLand);
                    args = Game.arrayWithObjects(Game.numberCommaFormat(payMoney));
                    if (getCurrChar().isDriveMoto())
                    {
                        waitForSystemBoard(0.8f, (int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_MOTO_COST_, -1, -1, args);
                    }
                    else if (getCurrChar().isDriveCar())
                    {
                        waitForSystemBoard(0.8f, (int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_CAR_COST_, -1, -1, args);
                    }
                    else
                    {
                        waitForSystemBoard(0.8f, (int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_WALK_COST_, -1, -1, args);
                    }
                }
                else if (builddata.buBuildingId == 4 || builddata.buBuildingId == 5)
                {
                    shineShouldPayLand(sequenceLand);
                    Invoke("startRouletteEvent", 0.8f);
                }
                else
                {
                    args = Game.arrayWithObjects(ownerName, Game.numberCommaFormat(payMoney));
                    shineShouldPayLand(sequenceLand);
                    waitForSystemBoard(0.8f, (int)SYS_TEXT_ID._SYS_TEXT_STR_, (int)SYS_STR_ID._SYS_STR_LANDFEE_MSG_, -1, -1, args);
                }
            }
        }
        else if (stickState == (int)POSSESSION_ID.pGOD_LAND_S || stickState == (int)POSSESSION_ID.pGOD_ANGLE_S || stickState == (int)POSSESSION_ID.pGOD_DEVIEL_S)
        {
            npcWork = checkNPCWork();
            if (npcWork)
            {
                waitForSystemBoard(0f, (int)SYS_TEXT_ID._SYS_TEXT_GOD_, stickState, -1, -1, null);
            }
        }
        // With no fee, a land, angel or devil NPC may still act on the tile.
        return payMoney > 0 || npcWork;
    }

    public void updateCharNumberInfoImage()
    {
        MainInfoView.delegates().updateCharInfo();
    }
    public void removeTempBuffer1st()
    {
        if (tempBufferArr != null && tempBufferArr.Count > 0)
        {
            tempBufferArr.RemoveAt(0);
        }
    }
    public void clearTempBuffer()
    {
        if (tempBufferArr != null)
        {
            tempBufferArr.Clear();
        }
        // Sets the buffer to null after clearing it. checkBeSetupCard recreates it, but
        // goOnBufferEvent and others read Count without a null check.
        tempBufferArr = null;
    }

    public int checkMoodEvent(string str)
    {
        // Maps an event string to a mood index from 0 to 14. Named events come first, then amount
        // ranges. For example, "getmoney=-3000" gives 4 and "freemoney=500" gives 14. Any string
        // with no known prefix reaches the last branch with freemoney 0, so -1 is never returned.
        SYSTEM_MSG.mylog("checkMoodEvent " + str);
        int index = -1;
        int getmoney = str.StartsWith("getmoney=") ? int.Parse(str.Replace("getmoney=", string.Empty)) : 0;
        int getcard = str.StartsWith("getcard=") ? int.Parse(str.Replace("getcard=", string.Empty)) : 0;
        int getcardpoint = str.StartsWith("getcardpoint=") ? int.Parse(str.Replace("getcardpoint=", string.Empty)) : 0;
        int destinymoney = str.StartsWith("getdesmoney=") ? int.Parse(str.Replace("getdesmoney=", string.Empty)) : 0;
        // Each value is parsed only when its prefix is present. "getcard=" and "getcardpoint=" do
        // not overlap, because the eighth character differs.
        int destinycardpoint = str.StartsWith("getcdesardpoint=") ? int.Parse(str.Replace("getcdesardpoint=", string.Empty)) : 0;
        int freemoney = str.StartsWith("freemoney=") ? int.Parse(str.Replace("freemoney=", string.Empty)) : 0;

        if (str.StartsWith("godhelp") || str.StartsWith("goodgodstick"))
        {
            index = 0;
        }
        else if (str.StartsWith("godsetup") || str.StartsWith("badgodstick"))
        {
            index = 3;
        }
        else if (str.StartsWith("buildup") || str.StartsWith("jailout"))
        {
            index = 1;
        }
        else if (str.StartsWith("luck_max"))
        {
            index = 0;
        }
        else if (str.StartsWith("luck_mid"))
        {
            index = 1;
        }
        else if (str.StartsWith("luck_min"))
        {
            index = 2;
        }
        else if (str.StartsWith("badluck_max"))
        {
            index = 3;
        }
        else if (str.StartsWith("badluck_mid"))
        {
            index = 4;
        }
        else if (str.StartsWith("badluck_min"))
        {
            index = 5;
        }
        // - 金錢收益 ## 大於等於5000 兩張卡片 大於等於50積分
        else if (getmoney >= 5000 || getcard >= 2 || getcardpoint >= 50)
        {
            index = 0;
        }
        // - 金錢收益 ## 大於等於1000 一張卡片 大於等於1積分
        else if (getmoney >= 1000 || getcard >= 1 || getcardpoint >= 1)
        {
            index = 1;
        }
        // - 金錢收益 ## 大於0 小於1000
        else if (getmoney > 0 && getmoney < 1000)
        {
            index = 2;
        }
        // - 金錢支出 ## 小於等於-5000 兩張卡片 小於等於-50積分
        else if (getmoney <= -5000 || getcard <= -2 || getcardpoint <= -50)
        {
            index = 3;
        }
        // - 金錢支出 ## 小於等於-1000 一張卡片 小於等於-1積分
        else if (getmoney <= -1000 || getcard <= -1 || getcardpoint <= -1)
        {
            index = 4;
        }
        // - 金錢支出 ## 大於-1000 小於0
        else if (getmoney > -1000 && getmoney < 0)
        {
            index = 5;
        }
        // 命運卡事件
        else if (destinymoney >= 5000 || destinycardpoint >= 50)
        {
            index = 6;
        }
        else if (destinymoney >= 1000 || destinycardpoint >= 10)
        {
            index = 7;
        }
        else if (destinymoney > 0 && destinymoney < 1000)
        {
            index = 8;
        }
        else if (destinymoney <= -4000 || destinycardpoint <= -40)
        {
            index = 9;
        }
        else if (destinymoney <= -1000 || destinycardpoint <= -10)
        {
            index = 10;
        }
        else if (destinymoney > -1000 && destinymoney < 0)
        {
            index = 11;
        }
        else if (freemoney >= 5000)
        {
            index = 12;
        }
        else if (freemoney >= 1000)
        {
            index = 13;
        }
        else if (freemoney < 1000)
        {
            index = 14;
        }
        SYSTEM_MSG.mylog("checkMoodEvent " + index);
        return index;
    }
}
