/*
 * Main play menu with new game, resume, load and store buttons. expireView reads saved game 0 to
 * decide whether resume is enabled and whether to draw the non-rewardable overlay. Resume then
 * loads game 0 the same way LoadView loads slots 1 to 3.
 */
using UnityEngine;
using System.Collections;

public class MenuSelectView : BasicView
{
    private bool isLoading;
    private bool existData;
    private bool dataRewardable;
    private int contiMapid = -1;

    private static MenuSelectView _MenuSelectView = null;

    public static MenuSelectView delegates()
    {
        return _MenuSelectView;
    }

    public static void create()
    {
        if (delegates() == null)
        {
            ViewPlay.delegates.gameObject.AddComponent<MenuSelectView>();
        }
        delegates().expireView();
    }

    private void expireView()
    {
        // A non-null info means game 0 exists. info[1] holds its game ID and info[4] its map ID,
        // both parsed from their string form.
        ArrayList info = RootViewController.shareDelegate.gamedata.loadGameInfo(0);
        existData = info != null;
        dataRewardable = true;
        if (info != null)
        {
            int gameId = int.Parse(string.Empty + info[1]);
            contiMapid = int.Parse(string.Empty + info[4]);
            dataRewardable = RootViewController.shareDelegate.gamedata.isRewardableGameID(gameId);
        }
        isLoading = false;
        this.enabled = true;
    }
	
    protected override void OnDestroy()
    {
        _MenuSelectView = null;
    }

    void Awake()
    {
        image_folder = "menu";
        backgroundSrc = "menu_bg";
        _MenuSelectView = this;
        defaultTransition = Transition.DIVIDED;
    }

    public override void drawView()
    {
        if (Button(170, 162, "menu_play"))
        {
            playSound("Effect 00002");
            RootViewController.shareDelegate.setState(STATE_ID.SELECT);
        }

        // Resume is enabled only when game 0 exists. The overlay below marks a game that
        // isRewardableGameID rejected.
        if (Button(520, 162, "menu_resume", existData))
        {
            playSound("Effect 00002");
            StartCoroutine(loadGame());
        }

        if (!dataRewardable)
        {
            drawImage(520, 162, "load_btn1");
        }

        if (Button(170, 380, "menu_load"))
        {
            playSound("Effect 00002");
            RootViewController.shareDelegate.setState(STATE_ID.LOADGAME);
        }

        if (Button(520, 380, "menu_store"))
        {
            playSound("Effect 00002");
            StoreView.create();
        }

        if (Button(0, 0, "menu_back"))
        {
            OnPressKeyBack();
        }
    }

    public override void OnPressKeyBack()
    {
        playSound("Effect 00002");
        RootViewController.shareDelegate.setState(STATE_ID.MENU);
    }

    /// <summary>
    /// isLoading blocks a second load during the 0.75 s wait and is cleared only by the next
    /// expireView. The record is read first; then the state changes to PLAY and the loading screen
    /// appears before initLoadGame receives the record.
    /// </summary>
    private IEnumerator loadGame()
    {
        if (isLoading)
        {
            yield return null;
        }
        else
        {
            ArrayList record = RootViewController.shareDelegate.gamedata.loadGame(0);
            isLoading = true;
            RootViewController.shareDelegate.gamedata.contiGameId = 0;
            ViewPlay.imgBG.initGameState();
            RootViewController.shareDelegate.setState(STATE_ID.PLAY);
            LoadingView.create();
            yield return new WaitForSeconds(0.75f);
            ViewPlay.delegates.initLoadGame(record);
        }
    }
}
