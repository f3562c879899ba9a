/*
 * Shows the in-game help, with behaviour chosen by the sale mode in MySettings. In the MYT,
 * TASTY_BEE and BASIC modes, create() opens a web page that matches the player's language, or
 * shows a system message when the device has no network. In those modes the component itself draws
 * only an exit button, and only in the macOS editor. In every other mode the view draws three tab
 * buttons over a scrollable help image. The selected tab indexes page, and the chosen texture's
 * size becomes the scroll content size. Awake sets the static _HelpView and OnDestroy clears it,
 * so create() adds a component only when none exists and then calls expireView to reset and enable
 * it.
 */
using UnityEngine;

public class HelpView : BasicView
{
    /// <summary>
    /// Index into page, not a page number: 0, 1 or 2 selects the texture suffix 2, 3 or 4.
    /// </summary>
    private int Help_Page;
    /// <summary>
    /// Number of tab buttons drawn. It must not exceed page.Length, because the tapped tab index is
    /// stored in Help_Page and then used to index page.
    /// </summary>
    private int btn_num = 3;
    /// <summary>
    /// Texture suffixes per tab, so tab 0 loads "help2" and tab 2 loads "help4". Suffix 4 is the
    /// only page whose texture varies by sale mode.
    /// </summary>
    private int[] page = { 2,3,4};

    /// <summary>
    /// Screen area of the scroll view that the help image is drawn in.
    /// </summary>
    private Rect helpRect = new Rect(
	    50, 160, 860, 440
    );

    /// <summary>
    /// Scroll content size. It is replaced by the current help texture's width and height whenever
    /// a page is loaded, so this initial value applies only before that.
    /// </summary>
    private Vector2 helpSize = new Vector2(700, 800);

    private static HelpView _HelpView = null;
	
    /// <summary>
    /// Returns the live instance, or null before the first create() and after the component is
    /// destroyed.
    /// </summary>
    public static HelpView delegates()
    {
        return _HelpView;
    }
    
    /// <summary>
    /// Opens help for the current sale mode. The web-help modes stop here when the device reports
    /// no network, showing a system message instead of a page. MYT and TASTY_BEE use page names
    /// that differ from BASIC's for Japanese and Chinese. Any language without its own case falls
    /// back to the generic page.
    /// </summary>
    public static void create()
    {
        switch (MySettings.APP_SALE_MODE)
        {
            case MySettings.SALE_MODE.MYT:
            case MySettings.SALE_MODE.TASTY_BEE:
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    showDialog(SYSTEM_MSG.msgType(5, 1, null));
                    return;
                }
                switch (RootViewController.shareDelegate.gamedata.language)
                {
                    case LANGUAGE.JP:
                        ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help_jp_cmjp.htm");
                        break;
                    case LANGUAGE.CN:
                        ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help_cn_ccmg.htm");
                        break;
                    case LANGUAGE.EN:
                        ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help_en.htm");
                        break;
                    default:
                        ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help.htm");
                        break;
                }
                break;
            case MySettings.SALE_MODE.BASIC:
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        showDialog(SYSTEM_MSG.msgType(5, 1, null));
                        return;
                    }
                    switch (RootViewController.shareDelegate.gamedata.language)
                    {
                        case LANGUAGE.JP:
                            ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help_jp.htm");
                            break;
                        case LANGUAGE.CN:
                            ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help_cn.htm");
                            break;
                        case LANGUAGE.EN:
                            ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help_en.htm");
                            break;
                        default:
                            ViewPlay.delegates.ActivateWebView("http://help.example/RichMan4FunAndroid/help.htm");
                            break;
                    }

                    // In BASIC mode the in-app view is created only in the macOS editor; on
                    // devices the web view alone serves as help. MYT and TASTY_BEE fall through
                    // and create the component on every platform.
                    if (Application.platform != RuntimePlatform.OSXEditor) return;
                    break;
                }
        }

        // Reusing an existing component keeps repeated opens from stacking HelpView instances on
        // the ViewPlay object. AddComponent runs Awake, which sets _HelpView before delegates() is
        // read again below.
        if (delegates() == null)
        {
            ViewPlay.delegates.gameObject.AddComponent<HelpView>();
        }

        delegates().expireView();
    }

    /// <summary>
    /// Prepares the view each time it is opened. It hides the ad banner. For image help it also
    /// resets to the first tab, sizes the scroll content from that tab's texture and scrolls back
    /// to the top before enabling the view.
    /// </summary>
    private void expireView()
    {
        RootViewController.shareDelegate.admobHide();
        switch (MySettings.APP_SALE_MODE)
        {
            case MySettings.SALE_MODE.MYT:
            case MySettings.SALE_MODE.TASTY_BEE:
            case MySettings.SALE_MODE.BASIC:
                this.enabled = true;
                break;
            default:
                Help_Page = 0;
                Texture2D help_tex = loadImage("help" + page[Help_Page], "help");
                helpSize.x = help_tex.width;
                helpSize.y = help_tex.height;
                scrollPosition.y = 0;
                this.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Clearing the static reference makes the next create() add a new component instead of calling
    /// into a destroyed one.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _HelpView = null;
    }

    /// <summary>
    /// Sets the background, the entry transition and the static reference. Only the image-help
    /// modes set image_folder to "menu".
    /// </summary>
    void Awake()
    {
        switch (MySettings.APP_SALE_MODE)
        {
            case MySettings.SALE_MODE.MYT:
            case MySettings.SALE_MODE.TASTY_BEE:
            case MySettings.SALE_MODE.BASIC:
                backgroundSrc = "00";
                defaultTransition = Transition.DIVIDED;
                _HelpView = this;
                break;
            default:
                image_folder = "menu";
                backgroundSrc = "menu_bg";
                defaultTransition = Transition.TO;
                _HelpView = this;
                break;
        }
    }

    public override void drawView()
    {
        switch (MySettings.APP_SALE_MODE)
        {
            case MySettings.SALE_MODE.MYT:
            case MySettings.SALE_MODE.TASTY_BEE:
            case MySettings.SALE_MODE.BASIC:
                // The web-help modes draw nothing of their own except, in the macOS editor, an
                // exit button. That button destroys this component rather than changing the app
                // state.
                if (Application.platform == RuntimePlatform.OSXEditor && 
                    Button(screenWidth, 0, "exit", TextAnchor.UpperRight))
                {
                    GameObject.Destroy(delegates());
                }
                break;
            default:
                drawImage(0, 0, "help");
                Texture2D helpbt = loadImage("help_bt");
                // The tab step is half the button texture's width, so tab i sits at x = 35 + i *
                // width / 2.
                int helpbtW = helpbt.width / 2;

                for (int i = 0; i < btn_num; i++)
                {
                    // The frame index is (i + 1) * 2, plus 1 for the selected tab. Tab 0 uses
                    // frame 2 or 3, tab 1 uses frame 4 or 5, and tab 2 uses frame 6 or 7.
                    Rect rect = drawFrameImage(35 + helpbtW * i, 105, "help_bt", (i + 1) * 2 + (Help_Page == i ? 1 : 0), 2, 4);
                    if (Button(rect))
                    {
                        playSound("Effect 00002");
                        Help_Page = i;

                        // This sizing switch must pick the same texture as the drawing switch
                        // below, or the scroll area will not match the image drawn inside it. The
                        // SWD_CM and SWD_CM360 variants both come from the store_swd_cm folder
                        // under different names; the CN360 variants come from store_cn360.
                        if (page[Help_Page] == 4)
                        {
                            Texture2D help_tex;
                            switch (MySettings.APP_SALE_MODE)
                            {
                                case MySettings.SALE_MODE.SWD_CM:
                                case MySettings.SALE_MODE.SWD_CM20:
                                case MySettings.SALE_MODE.SWD_CM30:
                                    help_tex = loadImage("help" + page[Help_Page] + "_swd_cm", "store_swd_cm");
                                    break;
                                case MySettings.SALE_MODE.SWD_CM360:
                                case MySettings.SALE_MODE.SWD_CM360_20:
                                    help_tex = loadImage("help" + page[Help_Page] + "_swd_cm360", "store_swd_cm");
                                    break;
                                case MySettings.SALE_MODE.CN360H:
                                case MySettings.SALE_MODE.CN360HPP:
                                case MySettings.SALE_MODE.CN360HPP20:
                                case MySettings.SALE_MODE.CN360HPP30:
                                case MySettings.SALE_MODE.CN360J:
                                case MySettings.SALE_MODE.CN360J20:
                                case MySettings.SALE_MODE.CN360J30:
                                    help_tex = loadImage("help" + page[Help_Page] + "_cn360", "store_cn360");
                                    break;
                                default:
                                    help_tex = loadImage("help" + page[Help_Page], "help");
                                    break;
                            }
                            helpSize.x = help_tex.width;
                            helpSize.y = help_tex.height;
                        }
                        else
                        {
                            Texture2D help_tex = loadImage("help" + page[Help_Page], "help");
                            helpSize.x = help_tex.width;
                            helpSize.y = help_tex.height;
                        }

                        // A new page starts at the top rather than keeping the previous page's
                        // scroll offset.
                        scrollPosition.y = 0;
                    }
                }

                // Everything drawn before EndScrollView is placed inside helpRect and scrolls over
                // an area of helpSize.
                BeginScrollView(helpRect, helpSize, Vector2.one);
                if (page[Help_Page] == 4)
                {
                    switch (MySettings.APP_SALE_MODE)
                    {
                        case MySettings.SALE_MODE.SWD_CM:
                        case MySettings.SALE_MODE.SWD_CM20:
                        case MySettings.SALE_MODE.SWD_CM30:
                            drawImage(0, 0, loadImage("help" + page[Help_Page] + "_swd_cm", "store_swd_cm"));
                            break;
                        case MySettings.SALE_MODE.SWD_CM360:
                        case MySettings.SALE_MODE.SWD_CM360_20:
                            drawImage(0, 0, loadImage("help" + page[Help_Page] + "_swd_cm360", "store_swd_cm"));
                            break;
                        case MySettings.SALE_MODE.CN360H:
                        case MySettings.SALE_MODE.CN360HPP:
                        case MySettings.SALE_MODE.CN360HPP20:
                        case MySettings.SALE_MODE.CN360HPP30:
                        case MySettings.SALE_MODE.CN360J:
                        case MySettings.SALE_MODE.CN360J20:
                        case MySettings.SALE_MODE.CN360J30:
                            drawImage(0, 0, loadImage("help" + page[Help_Page] + "_cn360", "store_cn360"));
                            break;
                        default:
                            drawImage(0, 0, loadImage("help" + page[Help_Page], "help"));
                            break;
                    }
                }
                else
                {
                    drawImage(0, 0, loadImage("help" + page[Help_Page], "help"));
                }
                EndScrollView();

                // Outside the web-help modes, exit goes through OnPressKeyBack, so the button and
                // the device back key behave the same way.
                if(Button(screenWidth, 0, "exit", TextAnchor.UpperRight))
                {
                    OnPressKeyBack();
                }
                break;
        }
    }

    /// <summary>
    /// Plays the click sound and returns to the menu state; the view itself is not destroyed here.
    /// </summary>
    public override void OnPressKeyBack()
    {
        playSound("Effect 00002");
        RootViewController.shareDelegate.setState(STATE_ID.MENU);
    }
}
