/*
 * Shows the loading screen, with a character image, an animated indicator and a tip or progress
 * message. On first launch it also drives loading of the game's asset bundles before moving to the
 * menu. expireView picks the path: in asset-bundle mode it may first create Globals and pause,
 * naming prepareToLoadAssetBundles; otherwise it may do the same, naming gotoMenu.
 * prepareToLoadAssetBundles checks the stored per-bundle CRC records. It then either starts
 * readyToLoadAssetBundles, which leads to loadAssetBundles, or hands off to UpdateSourceView. The
 * static loadedAssets flag records that loading finished and changes what later openings show.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadingView : BasicView
{
    private string imagename;
    private string suitname;

    private static LoadingView _LoadingView;

    /// <summary>
    /// Counter advanced in Update once assets are loaded. It wraps from 11 back to 0, so it stays
    /// within 0..10.
    /// </summary>
    private int time;
    private float deltaTime;
    /// <summary>
    /// Indicator frame 0..2, drawn as loading_1 to loading_3.
    /// </summary>
    private int imagef;
    /// <summary>
    /// Set by prepareToLoadAssetBundles when every bundle's stored record passes its check. It
    /// chooses the caching wording over the downloading wording, and is cleared again if the final
    /// check in loadAssetBundles fails.
    /// </summary>
    private bool incache;

    private string message = string.Empty;
    private Rect tipRect = new Rect(400, 460, 550, 80);
    private float deltaTimeSet = 0.4f;
    /// <summary>
    /// Figure inserted into the need_more_space message.
    /// </summary>
    private int cachesize = 400;

    /// <summary>
    /// Shared across instances. It stays false until gotoMenu runs or the non-asset path sets it.
    /// While it is false, the character index is fixed and Update advances the indicator but not
    /// the time counter.
    /// </summary>
    public static bool loadedAssets = false;

    public static LoadingView delegates()
    {
        return _LoadingView;
    }
    
    public static void create()
    {
        if (delegates() == null)
        {
            ViewPlay.delegates.gameObject.AddComponent<LoadingView>();
        }
        delegates().expireView();
    }

    public void expireView()
    {
        List<int> chars = MyAppStore.getCharsForShowPlay();
        // Until assets are loaded, the character index is fixed at 9 instead of random, which
        // gives the image bank_player10.
        int charId = chars[Constants.rand.Next(chars.Count)];
        if (!loadedAssets) charId = 9;

        imagename = "bank_player" + (charId+1);
        suitname = folder(GameData.suit_name(charId)) + "bank";
        
        // Random.Range with int arguments excludes the upper bound, so this picks loading_bg1 or
        // loading_bg2.
        backgroundSrc = "loading_bg" + UnityEngine.Random.Range(1, 3);
        time = 0;

        // First asset-bundle load. CN360HPP20 shows a plain black screen with no character. In
        // BASIC mode without Globals, on Android the expansion file path (if any) is passed to
        // DeleteOldOBBPath. The view then pauses naming prepareToLoadAssetBundles and creates
        // Globals, returning before the bundle check and the ad call.
        if (MySettings.IS_ASSETBUNDLE_MODE() && !loadedAssets)
        {
            switch (MySettings.APP_SALE_MODE)
            {
                case MySettings.SALE_MODE.CN360HPP20:
                    imagename = null;
                    backgroundSrc = "black";
                    break;
                case MySettings.SALE_MODE.BASIC:
                    if (Globals.delegates() == null)
                    {
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            string path = GooglePlayDownloader.GetExpansionFilePath();
                            if (path != null)
                            {
                                GooglePlayDownloader.DeleteOldOBBPath(path);
                            }
                        }
                        RootViewController.shareDelegate.pause("LoadingView.delegates", "prepareToLoadAssetBundles");
                        Globals.create();
                        this.enabled = true;
                        return;
                    }
                    break;
            }
            prepareToLoadAssetBundles();
        }
        else
        {
            // Without asset bundles, a logged-in first launch also waits for Globals, pausing with
            // gotoMenu named. Every other case counts as loaded and shows a random tip from
            // SYSTEM_MSG.msgsType(70000).
            if(MySettings.IS_LOGIN()
                    && Globals.delegates() == null && !loadedAssets)
            {
                RootViewController.shareDelegate.pause("LoadingView.delegates", "gotoMenu");
                Globals.create();
                this.enabled = true;
            }
            else
            {
                loadedAssets = true;
                List<string> tips = SYSTEM_MSG.msgsType(70000);
                message = tips[Constants.rand.Next(tips.Count)];
            }
        }

        this.enabled = true;
        // Centres the banner above the tip box: x = 400 + 550 / 2 = 675, y = 460 - 50 = 410.
        RootViewController.shareDelegate.admobWithMid((int)(tipRect.x + tipRect.width / 2), (int)tipRect.y - 50);
    }
    
    void Awake()
    {
        image_folder = "loading";
        defaultTransition = Transition.DIVIDED;
        _LoadingView = this;
    }
	
    protected override void OnDestroy()
    {
        _LoadingView = null;
    }

    /// <summary>
    /// Whenever this view is disabled, it ends the loading state on the root controller and runs
    /// gc.
    /// </summary>
    protected override void OnDisable()
    {
        RootViewController.shareDelegate.endLoading();
        gc();
    }

    /// <summary>
    /// Ends loading directly when no loading view is enabled. Otherwise it starts a fade exit,
    /// which is skipped while another animation is running.
    /// </summary>
    public static void FadeOut()
    {
        if (_LoadingView == null || !_LoadingView.enabled)
        {
            RootViewController.shareDelegate.endLoading();
            return;
        }

        if (!isAnimating)
        {
            _LoadingView.exitViewWithAnimation(Transition.FADE);
        }
    }
    
    void Update()
    {
        // Accumulates frame time and steps every 0.4 s. The indicator always advances; the time
        // counter advances only after loading.
        deltaTime += Time.deltaTime;
        if (deltaTime > deltaTimeSet)
        {
            deltaTime = 0;

            imagef++;
            imagef %= 3;

            if (!loadedAssets) return;
            time++;
            if (time > 10)
            {
                time = 0;
            }
        }
    }

    public override void drawView()
    {
        if (imagename != null)
        {
            drawImage(screenWidth * 0.05f, screenHeight * 0.95f, loadImage(imagename, suitname), TextAnchor.LowerLeft);
        }
        drawImage(screenWidth * 0.95f, screenHeight * 0.95f, "loading_" + (imagef+1), TextAnchor.LowerRight);
        BlackBorderLabel(tipRect, message, TextAnchor.MiddleCenter);
    }

    /// <summary>
    /// Marks assets loaded, moves to the menu state, starts the background music and leaves this
    /// view. It is named as the pause callback in expireView and is called after a fully verified
    /// bundle load.
    /// </summary>
    private void gotoMenu()
    {
        loadedAssets = true;
        RootViewController.shareDelegate.setState(STATE_ID.MENU);
        RootViewController.shareDelegate.playBgSound();
        exitView();
    }

    /// <summary>
    /// Builds the bundle list: five fixed bundles, plus for each playable suit either suit_normal
    /// (suit 0) or a suit_ and ui_ pair (any other suit). Suits {0, 2} give 5 + 1 + 2 = 8 names.
    /// </summary>
    public static string[] downloadFilenames()
    {
        List<string> files = new List<string>();

        files.Add("basicmap");
        files.Add("ui");
        files.Add("uimenu");

        files.Add("map_basic");
        files.Add("map_normal");

        foreach (int suiteid in MyAppStore.getSuitForPlay())
        {
            if (suiteid == 0)
            {
                files.Add("suit_normal");
            }
            else
            {
                files.Add("suit_" + GameData.getSuit(suiteid));
                files.Add("ui_" + GameData.getSuit(suiteid));
            }
        }
        return files.ToArray();
    }

    /// <summary>
    /// Each stored CRC_&lt;key&gt; value has the form &lt;version&gt;&amp;&lt;crc&gt;, and a
    /// missing value or one without '&amp;' fails the check. A bundle passes without a CRC
    /// comparison when the versions table is present, has no apk key, and the stored version equals
    /// the current source version. Otherwise its stored CRC must equal the server's. Example: a
    /// stored "1.2&amp;ab12" passes under version 1.2 when there is no apk entry. The first failure
    /// stops the loop and opens UpdateSourceView.
    /// </summary>
    public void prepareToLoadAssetBundles()
    {
        string[] keys = downloadFilenames();

        SYSTEM_MSG.mylog("prepareToLoadAssetBundles : " + string.Join(", ", keys));

        incache = true;

        for (int i=0; i<keys.Length; i++){
            string cacheCRCstr = EncryptedPlayerPrefs.GetString("CRC_" + keys[i], null);
            // Empty when versions_table is null.
            string serverCRCstr = string.Empty + Globals.versions_table?[keys[i]];
            string cacheVersion = string.Empty;
            if (cacheCRCstr == null || !cacheCRCstr.Contains("&"))
            {
                incache = false;
                break;
            }
            cacheVersion = cacheCRCstr.Substring(0, cacheCRCstr.IndexOf("&"));
            cacheCRCstr = cacheCRCstr.Substring(cacheCRCstr.IndexOf("&") + 1);

            if (Globals.versions_table != null && !Globals.versions_table.ContainsKey("apk")
                && cacheVersion == GameData.sourceVersionName())
            {
                continue;
            }
            if (cacheCRCstr != serverCRCstr)
            {
                incache = false;
                break;
            }
        }

        if (incache)
            StartCoroutine(readyToLoadAssetBundles());
        else
            UpdateSourceView.create();
    }

    public IEnumerator readyToLoadAssetBundles()
    {
        // Shows the full-screen ad at most once per calendar day, tracked by storing today's date
        // string, and never when MyLanrivik.IS_LANRIVIK_USER() is true. Otherwise the mid banner
        // is shown at the same position as in expireView.
        if (PlayerPrefs.GetString("interstitial_lasttime") != DateTime.Today.ToString() && !MyLanrivik.IS_LANRIVIK_USER())
        {
            PlayerPrefs.SetString("interstitial_lasttime", DateTime.Today.ToString());
            RootViewController.shareDelegate.admobWithFull();
        }
        else
        {
            RootViewController.shareDelegate.admobWithMid((int)(tipRect.x + tipRect.width / 2), (int)tipRect.y - 50);
        }

        if (incache)
            message = REQUEST_API.getString("caching_assets");
        else
            message = REQUEST_API.getString("downloading_assets");

        yield return new WaitForSeconds(1.0f);
        // The filename list is rebuilt here rather than reused, so it reflects the playable suits
        // at this moment.
        StartCoroutine(loadAssetBundles(downloadFilenames()));
    }

    private IEnumerator loadAssetBundles(string[] keys)
    {
        yield return new WaitForSeconds(0.1f);

        bool nospace = false;
        bool needConnect = false;
        int rate = 0;
        // Progress is split evenly across bundles. With 8 keys, step is ceil(100 / 8) = 13, and
        // bundle 3 shows 39 plus a random 0..5, capped at 52.
        int step = Mathf.CeilToInt(100f / keys.Length);
        string progressText;
        if (incache)
            progressText = REQUEST_API.getString("caching_assets");
        else
            progressText = REQUEST_API.getString("downloading_assets");

        for (int i = 0; i < keys.Length; i++)
        {
            rate = Mathf.Clamp(step * i + UnityEngine.Random.Range(0, step / 2), 0, step * (i + 1));
            message = progressText + "\n..." + rate + "%";

            // Bundles already held in assetbundles are not loaded again.
            if (assetbundles.ContainsKey(keys[i]))
            {
                yield return new WaitForSeconds(0.1f);
                continue;
            }

            string CRCSTR = string.Empty;
            string clientVersion = string.Empty;
            string clientCRC = EncryptedPlayerPrefs.GetString("CRC_" + keys[i], string.Empty);
            string serverCRC = string.Empty + Globals.versions_table[keys[i]];
            bool loadFromCache = false;

            if (clientCRC.Contains("&"))
            {
                int separator = clientCRC.IndexOf("&");
                clientVersion = clientCRC.Substring(0, separator);
                clientCRC = clientCRC.Substring(separator + 1);
            }

            // Picks the CRC passed to Unity. With no apk key and a stored record for the current
            // version, the stored CRC is used and the cache is trusted. Otherwise the server CRC
            // is used, and the cache is preferred only if the stored CRC matches it.
            if (Globals.versions_table == null)
            {
                CRCSTR = string.Empty;
            }
            else if (!Globals.versions_table.ContainsKey("apk") && clientVersion == GameData.sourceVersionName())
            {
                CRCSTR = clientCRC;
                loadFromCache = true;
            }
            else
            {
                CRCSTR = serverCRC;
                if (clientCRC == serverCRC)
                {
                    loadFromCache = true;
                }
            }

            // With no CRC to verify against, loading stops here with needConnect set. This check
            // must come before the uint.Parse below, which would throw on an empty string.
            if (CRCSTR == string.Empty)
            {
                message = SYSTEM_MSG.msgType(5, 1, null);
                needConnect = true;
                yield return new WaitForSeconds(0.1f);
                break;
            }

            yield return new WaitForSeconds(0.2f);
            rate = Mathf.Clamp(rate + 1, 0, step * (i + 1));
            message = progressText + "\n..." + rate + "%";

            // Only bundles that may be downloaded need the network and disk checks. Without a
            // network the bundle is skipped. Free disk space under 10,000,000 bytes only sets
            // nospace, and the download is still attempted.
            if (!loadFromCache)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    message = SYSTEM_MSG.msgType(5, 1, null);
                    needConnect = true;
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }
                if (Caching.maximumAvailableDiskSpace < 10000000L)
                {
                    message = Game.combine(REQUEST_API.getString("need_more_space"), Game.arrayWithObjects(new object[] { cachesize }));
                    nospace = true;
                    yield return new WaitForSeconds(0.2f);
                }
            }

            string path = string.Format("{0}{1}.unity3d"
                                        , ViewBase.getAssetBundleURL()
                                        , keys[i]);
            // The CRC string is parsed as plain hexadecimal digits, then LoadFromCacheOrDownload
            // receives version 0 and this CRC.
            uint CRC = uint.Parse(CRCSTR, System.Globalization.NumberStyles.AllowHexSpecifier);
            WWW bundle = WWW.LoadFromCacheOrDownload(path, 0, CRC);
            yield return bundle;

            if (!string.IsNullOrEmpty(bundle.error))
            {
                needConnect = true;
                SYSTEM_MSG.mylog(bundle.error);
            }

            if (bundle.assetBundle == null)
            {
                needConnect = true;
            }
            else
            {
                // Records the current version and CRC, so the next launch's
                // prepareToLoadAssetBundles can accept this bundle from cache.
                EncryptedPlayerPrefs.SetString("CRC_" + keys[i], GameData.sourceVersionName() + "&" + CRCSTR);
                assetbundles[keys[i]] = bundle.assetBundle;
            }
        }

        // Message priority: disk space first, then connection, otherwise 100% followed by a
        // one-second pause.
        if (nospace)
        {
            message = Game.combine(REQUEST_API.getString("need_more_space"), Game.arrayWithObjects(new object[] { cachesize }));
        }
        else if (needConnect)
        {
            message = SYSTEM_MSG.msgType(5, 1, null);
        }
        else
        {
            message = progressText + "\n...100%";
            yield return new WaitForSeconds(1f);
        }

        bool loadtocache = true;
        string unloaded = string.Empty;
        // Final check over every key. A bundle fails if its record is missing, comes from another
        // version, or differs from the server's record when the table has an apk key. Any failure
        // keeps the screen here with the last message and logs the failed names instead of going
        // to the menu.
        for (int i = 0; i < keys.Length; i++)
        {
            string savedCRC = EncryptedPlayerPrefs.GetString("CRC_" + keys[i], null);
            string expectedCRC = GameData.sourceVersionName() + "&" + Globals.versions_table[keys[i]];
            if (savedCRC == null
                || !savedCRC.StartsWith(GameData.sourceVersionName() + "&")
                || Globals.versions_table != null && Globals.versions_table.ContainsKey("apk") && savedCRC != expectedCRC)
            {
                incache = false;
                loadtocache = false;
                unloaded = unloaded + keys[i] + ", ";
            }
        }

        if (loadtocache)
        {
            message = string.Empty;
            gotoMenu();
        }
        else
        {
            SYSTEM_MSG.mylog("loadtocache false " + message + unloaded);
        }
    }
}
