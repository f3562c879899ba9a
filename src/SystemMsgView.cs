/*
 * Shows a modal message board used as a loading spinner, a text notice or a prompt with buttons.
 * Every create overload ends in the six-argument form, which adds the single component if needed
 * and calls expireView. expireView resets all display fields and applies overrides from the
 * boardinfo table. drawView then redraws each frame: the board image, optional subview images
 * placed relative to the board, and either a spinner with text or text with buttons. A pressed
 * button runs its target and selector, or a "Target.Method" callback, through Invoke and closes
 * the view with a scale transition.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SystemMsgView : BasicView
{
    string message;
    Hashtable boardinfo;
    /// <summary>
    /// Per-button settings matched to btnimage by index. Each entry may hold point, anchor, folder,
    /// target and sel keys, and any of them may be missing.
    /// </summary>
    List<Hashtable> btnInfo;
    string[] point;
    /// <summary>
    /// Callback strings of the form Target.Method, matched to buttons by index. A missing or null
    /// entry just closes the view.
    /// </summary>
    string[] callback;
    string[] btnimage;
    bool indicator;
    Color textColor = Color.white;
    TextAnchor boardanchor = TextAnchor.MiddleCenter;
    TextAnchor textanchor = TextAnchor.MiddleCenter;
    Vector2 boardpoint = Vector2.zero;
    Vector2 boardsize = Vector2.zero;
    float boardalpha;
    /// <summary>
    /// (1, 1, 1, 1) is a sentinel meaning no custom text rect; drawView replaces it with default
    /// insets.
    /// </summary>
    Rect textRect = new Rect(1, 1, 1, 1);
    float font = 30f;
    string boardname;
    string boardfolder;
    List<Hashtable> subviewInfo;

	public SystemMsgView()
	{
	}
	private static SystemMsgView _SystemMsgView = null;
	public static SystemMsgView delegates()
	{
		return _SystemMsgView;
	}
	/// <summary>
	/// Closes the current instance if one exists; Unity's object test is false for a destroyed
	/// component.
	/// </summary>
	public static void deleteSelf()
	{
		if (_SystemMsgView)
        {
            _SystemMsgView.exitViewWithAnimation(BasicView.Transition.Scales);
		}
	}
	/// <summary>
	/// No message with the indicator on gives a spinner-only loading board.
	/// </summary>
	public static void create()
	{
		create(null, null, null, true);
	}
	public static void create(string msg, bool _indicator)
	{
		create(msg, null, null, _indicator);
	}
	public static void create(
		string msg
		, string[] _btnimage
		, string[] _callback
		)
	{
		create(msg, _btnimage, _callback, false);
	}
    public static void create(
        string msg
        , string[] _btnimage
        , string[] _callback
        , bool _indicator
        )
    {
        create(msg, _btnimage, _callback, null, null, _indicator);
    }
	public static void create(
		string msg
		, string[] _btnimage
		, string[] _callback
        , List<Hashtable> _btninfo
		, Hashtable _boardinfo
        , bool _indicator)
	{
		if (delegates() == null)
		{
			ViewPlay.delegates.gameObject.AddComponent<SystemMsgView>();
		}
		delegates().expireView(msg, _btnimage, _callback, _btninfo, _boardinfo, _indicator);
	}
	/// <summary>
	/// Resets the display fields to defaults first, because the component is reused across create
	/// calls. The boardinfo keys then override them. point and size are boxed Vector2 values, and
	/// alpha and font are parsed from their text. fontRect is a Rect, textAnchor a boxed int,
	/// textColor a Color, and subview a list of tables.
	/// </summary>
	private void expireView(
		string msg
		, string[] _btnimage
		, string[] _callback
        , List<Hashtable> _btninfo
		, Hashtable _boardinfo
        , bool _indicator)
	{
		message = msg;
		callback = _callback;
		btnimage = _btnimage;
		indicator = _indicator;
		boardinfo = _boardinfo;
        btnInfo = _btninfo;
        boardname = "00_loading1";
        boardfolder = string.Empty;
        font = 26f;
        textColor = Color.white;
        textRect = new Rect(1, 1, 1, 1);
        textanchor = TextAnchor.MiddleCenter;
        subviewInfo = null;
        boardanchor = TextAnchor.MiddleCenter;
        boardpoint = new Vector2(480, 320);
        boardsize = Vector2.zero;
        boardalpha = 1;
        if (boardinfo != null)
        {
            if (boardinfo.ContainsKey("board"))
            {
                boardname = "" + boardinfo["board"];
                this.backgroundSrc = "00";
            }
            if (boardinfo.ContainsKey("anchor"))
            {
                boardanchor = Game.toTextAnchor_from("" + boardinfo["anchor"]);
            }
            if (boardinfo.ContainsKey("point"))
            {
                boardpoint = (Vector2)boardinfo["point"];
            }
            if (boardinfo.ContainsKey("size"))
            {
                boardsize = (Vector2)boardinfo["size"];
            }
            if (boardinfo.ContainsKey("alpha"))
            {
                boardalpha = float.Parse("" + boardinfo["alpha"]);
            }
            if (boardinfo.ContainsKey("folder"))
            {
                boardfolder = "" + boardinfo["folder"];
            }
            if (boardinfo.ContainsKey("font"))
            {
                font = float.Parse("" + boardinfo["font"]);
            }
            if (boardinfo.ContainsKey("fontRect"))
            {
                textRect = (Rect)boardinfo["fontRect"];
            }
            if (boardinfo.ContainsKey("textAnchor"))
            {
                textanchor = (TextAnchor)(int)boardinfo["textAnchor"];
            }
            if (boardinfo.ContainsKey("textColor"))
            {
                textColor = (Color)boardinfo["textColor"];
            }
            // A sound plays once when the board opens. sound_folder is read before the key test
            // but is used only when present.
            if (boardinfo.ContainsKey("sound"))
            {
                string sound = "" + boardinfo["sound"];
                string folder = "" + boardinfo["sound_folder"];
                if (boardinfo.ContainsKey("sound_folder"))
                {
                    RootViewController.shareDelegate.playSound(sound, folder);
                }
                else
                {
                    RootViewController.shareDelegate.playSound(sound);
                }
            }
            if (boardinfo.ContainsKey("subview"))
            {
                subviewInfo = (List<Hashtable>)boardinfo["subview"];
            }
        }
		this.enabled = true;
	}
	protected override void OnDestroy()
	{
		_SystemMsgView = null;
	}
	void Awake()
	{
		_SystemMsgView = this;
        defaultTransition = BasicView.Transition.Scales;
	}

    /// <summary>
    /// Pauses through contiPause and then closes. It can be reached by name, for example with the
    /// callback string "this.conticlose".
    /// </summary>
    public void conticlose()
    {
        RootViewController.shareDelegate.contiPause();
        this.exitViewWithAnimation(BasicView.Transition.Scales);
    }
    public void close()
    {
        this.exitViewWithAnimation(BasicView.Transition.Scales);
    }

    /// <summary>
    /// Parses "x,y" offsets relative to a corner or edge of a box of size bgsize, and the string
    /// must contain a comma. Each part may start with arc_ plus one letter choosing the side
    /// (default l and t). The letters form arc_ + y + x for Game.arc_origin, and the numbers that
    /// remain are added; an empty number means 0 and a leading + is dropped. For example,
    /// "arc_r-10, arc_b+5" gives the arc_br origin plus (-10, 5).
    /// </summary>
    static Vector2 parsePoint(string info_point, Vector2 bgsize)
    {
        Vector2 rtPoint = Vector2.zero;
        
        info_point = info_point.Replace(" ", string.Empty);
        string[] xy = info_point.Split(',');
        string x = xy[0];
        string y = xy[1];
        string arc_x = "l";
        string arc_y = "t";
        string arc = "arc_";
        if (x.StartsWith("arc_"))
        {
            arc_x = x.Substring("arc_".Length, 1);
            x = x.Substring("arc_".Length + 1);
        }
        if (y.StartsWith("arc_"))
        {
            arc_y = y.Substring("arc_".Length, 1);
            y = y.Substring("arc_".Length + 1);
        }
        arc += arc_y + arc_x;
        rtPoint = Game.arc_origin(arc, bgsize);

        if (x.Length == 0)
        {
            x = "0";
        }
        else if (x.StartsWith("+"))
        {
            x = x.Substring(1);
        }
        if (y.Length == 0)
        {
            y = "0";
        }
        else if (y.StartsWith("+"))
        {
            y = y.Substring(1);
        }
        rtPoint.x += float.Parse(x);
        rtPoint.y += float.Parse(y);
        return rtPoint;
    }
    public override void drawView()
    {
        // The board rect returned here is the reference frame for the subviews, text and buttons
        // drawn below.
        Rect size = drawImage(boardpoint, loadImage(boardname, boardfolder), boardanchor);
        if (subviewInfo != null)
        {
            foreach (var subinfo in subviewInfo)
            {
                // Subview tables supply atlas, image, point, anchor and folder. point is parsed
                // against the board size and then shifted by the board's position; without a
                // point, the image sits at the board's position.
                exAtlas atlas = (exAtlas)subinfo["atlas"];
                string image = (string)subinfo["image"];
                string point = (string)subinfo["point"];
                string anchor = (string)subinfo["anchor"];
                string folder = (string)subinfo["folder"];
                Vector2 subPoint = Vector2.zero;
                if (point != null)
                {
                    subPoint = SystemMsgView.parsePoint(point, size.size);
                }
                subPoint += size.position;
                TextAnchor subAnchor = Game.toTextAnchor_from(anchor);
                // An atlas sprite is drawn from its element coordinates at its trimmed size;
                // otherwise the image is loaded from folder.
                if (atlas != null)
                {
                    exAtlas.Element e = atlas.elements[atlas.GetIndexByName(image)];
                    Vector2 spriteSize = new Vector2(e.trimRect.width, e.trimRect.height);
                    drawRectImage(subPoint.x, subPoint.y,
                        atlas.texture, e.coords, spriteSize, 0f, 1f, subAnchor);
                }
                else
                {
                    drawImage(subPoint, loadImage(image, folder), subAnchor);
                }
            }
        }
        // A spinner with no message is drawn alone at screen point 480, 320 and the method
        // returns, so no buttons appear. Time.time * 400 % 360 turns it one full circle every 0.9
        // s.
        if (indicator)
        {
            if (message == null || message == string.Empty)
            {
                drawImage(480, 320,
                    "00_loading2", Time.time * 400 % 360, 1.0f,
                    TextAnchor.MiddleCenter);
                return;
            }
        }
        if (indicator)
        {
            // With a message, the spinner hangs 10 px below the board top and the text fills the
            // space under it down to the board bottom. The text is inset 5 px per side unless
            // textRect was set.
            Rect intituler = drawImage(480, size.y + 10, "00_loading2", Time.time * 400 % 360, 1.0f, TextAnchor.UpperCenter);

            // Checks for the (1, 1, 1, 1) sentinel.
            if (textRect.x == 1 && textRect.x == textRect.y
                && textRect.x == textRect.width && textRect.x == textRect.height)
            {
                intituler.x = size.x + 5;
                intituler.y = intituler.yMax;
                intituler.width = size.width - 10;
                intituler.height = size.yMax - intituler.y;
            }
            else
            {
                intituler.x = size.x + textRect.x;
                intituler.y = intituler.yMax + textRect.y;
                intituler.width = textRect.width;
                intituler.height = size.yMax - intituler.y;
            }
            Label(intituler,
                message, Color.white, font, textanchor);
        }
        else
        {
            // The default text area is the board inset 20 px on each side, so a board at (100,
            // 100, 400, 200) gives (120, 120, 360, 160). A custom textRect offsets from the
            // board's top-left, keeps its own width and runs to the board bottom.
            Rect intituler = size;
            if (textRect.x == 1 && textRect.x == textRect.y
                && textRect.x == textRect.width && textRect.x == textRect.height)
            {
                intituler.x += 20;
                intituler.y += 20;
                intituler.width -= 40;
                intituler.height -= 40;
            }
            else
            {
                intituler.x += textRect.x;
                intituler.y += textRect.y;
                intituler.width = textRect.width;
                intituler.height = size.yMax - intituler.y;
            }
            Label(intituler,
                message, textColor, font, textanchor);
            if (btnimage == null)
                return;
            // By default n buttons are spaced evenly with gap = width / (n + 1) and startIndex 1,
            // so one button on a 400-wide board sits at 200. Two buttons override this. If
            // narrower than half the board, they sit w / 2 from each edge (w 120, width 400: 60
            // and 340). If wider than half the board, they sit at the two edges. If wider than the
            // board, they sit side by side, centred. Widths come from the first image in
            // btnInfo[0]'s folder.
            int startIndex = 1;
            int offset = 0;
            string btnFolder = this.image_folder;
            if (btnInfo != null)
            {
                Hashtable bi = btnInfo[0];
                btnFolder = bi == null ? null : (string)bi["folder"];
            }
            float gap = Mathf.Clamp(size.width / (btnimage.Length + 1), 0, size.width);
            if (btnimage.Length > 1 && (loadImage(btnimage[0], btnFolder).width * (btnimage.Length - 1)) > size.width)
            {
                offset = -Mathf.CeilToInt((loadImage(btnimage[0], btnFolder).width * (btnimage.Length - 1) - size.width) / 2);
                gap = Mathf.Max(gap, loadImage(btnimage[0], btnFolder).width);
                startIndex = 0;
            }
            else if (btnimage.Length == 2 && (loadImage(btnimage[0], btnFolder).width * btnimage.Length) > size.width)
            {
                gap = size.width;
                startIndex = 0;
            }
            else if (btnimage.Length == 2)
            {
                offset = loadImage(btnimage[0], btnFolder).width / 2;
                gap = Mathf.Abs(loadImage(btnimage[0], btnFolder).width * (btnimage.Length - 1) - size.width);
                startIndex = 0;
            }
            for (int i = 0; i < btnimage.Length; i++)
            {
                Hashtable bi = (btnInfo != null && i < btnInfo.Count) ? btnInfo[i] : null;
                string image = btnimage[i];
                string point = bi == null ? null : (string)bi["point"];
                string anchor = bi == null ? null : (string)bi["anchor"];
                string folder = bi == null ? null : (string)bi["folder"];
                object target = bi == null ? null : bi["target"];
                string sel = bi == null ? null : (string)bi["sel"];
                Vector2 subPoint = Vector2.zero;
                if (point != null)
                {
                    subPoint = SystemMsgView.parsePoint(point, size.size);
                    subPoint += size.position;
                }
                else
                {
                    if (btnimage.Length > 2)
                    {
                        // Three or more buttons are placed end to end with the row centred on the
                        // board. Each centre is at board left + (width - total) / 2 + widths to
                        // its left + half its own width, so three 100-wide buttons on a 400-wide
                        // board centre at 100, 200 and 300.
                        float leftWidths = 0.0f, rightWidths = 0.0f;
                        for (int ii = 0; ii < btnimage.Length; ii++)
                        {
                            if (ii < i)
                            {
                                leftWidths += loadImage(btnimage[ii], folder).width;
                            }
                            else
                            {
                                rightWidths += loadImage(btnimage[ii], folder).width;
                            }
                        }
                        subPoint.x = size.x + (size.width - leftWidths - rightWidths) / 2
                                + leftWidths + loadImage(image, folder).width / 2;
                    }
                    else
                    {
                        subPoint.x = size.x + offset + (i + startIndex)
                                * gap;
                    }
                    // Without a point, buttons sit on the board's bottom edge, and the default
                    // anchor string is arc_tc.
                    subPoint.y = size.yMax;
                }
                TextAnchor subAnchor = Game.toTextAnchor_from(anchor == null ? "arc_tc" : anchor);
                Rect btnSize = drawImage(subPoint, loadImage(image, folder), subAnchor);
                if (Button(btnSize))
                {
                    // A non-string target is cast to MonoBehaviour and sel is invoked on it.
                    // Otherwise the callback text before the first dot picks the receiver and the
                    // text after the last dot names the method. Globals runs 0.5 s later, and an
                    // unknown receiver invokes nothing. Every path closes the view.
                    if (target != null && target.GetType() != typeof(string))
                    {
                        ((MonoBehaviour)target).Invoke(sel, 0.0f);
                        exitViewWithAnimation(BasicView.Transition.Scales);
                    }
                    else if (callback == null || callback.Length <= i || callback[i] == null)
                    {
                        exitViewWithAnimation(BasicView.Transition.Scales);
                    }
                    else
                    {
                        string cback = callback[i];
                        string[] targetMethod = cback.Split("."[0]);
                        string targetName = targetMethod[0];
                        string methodName = targetMethod.Length > 1 ? targetMethod[targetMethod.Length - 1] : string.Empty;
                        switch (targetName)
                        {
                            case "imgBG":
                                ViewPlay.imgBG.Invoke(methodName, 0.0f);
                                break;
                            case "ViewPlay":
                                ViewPlay.delegates.Invoke(methodName, 0.0f);
                                break;
                            case "MenuView":
                                MenuView.delegates().Invoke(methodName, 0.0f);
                                break;
                            case "Globals":
                                Globals.delegates().Invoke(methodName, 0.5f);
                                break;
                            case "this":
                                Invoke(methodName, 0.0f);
                                break;
                            case "RootViewController":
                                RootViewController.shareDelegate.Invoke(methodName, 0.0f);
                                break;
                        }
                        exitViewWithAnimation(BasicView.Transition.Scales);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Uses the same receivers as the button callbacks and also accepts ViewPlay.imgBG and
    /// ViewPlay.delegates. "this" targets the current instance, and an unmatched name does nothing.
    /// </summary>
    public static void doTargetSel(string targetname, string sel)
    {
        switch (targetname)
        {
            case "ViewPlay.imgBG":
            case "imgBG":
                ViewPlay.imgBG.Invoke(sel, 0.0f);
                break;
            case "ViewPlay.delegates":
            case "ViewPlay":
                ViewPlay.delegates.Invoke(sel, 0.0f);
                break;
            case "MenuView":
                MenuView.delegates().Invoke(sel, 0.0f);
                break;
            case "Globals":
                Globals.delegates().Invoke(sel, 0.5f);
                break;
            case "this":
                _SystemMsgView.Invoke(sel, 0.0f);
                break;
            case "RootViewController":
                RootViewController.shareDelegate.Invoke(sel, 0f);
                break;
        }
    }
}
