using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the screens and dialogs: while enabled, OnGUI draws the background and drawView() on a 960 x 640 screen
/// (top-left origin). Images are names looked up in image_folder (Resources/game_interface/&lt;folder&gt;/&lt;name&gt;) or textures;
/// every draw returns the rect it drew. A view is shown by enabling it and closed by exitView(), which disables it.
/// </summary>
public class BasicView : ViewBase {
	//the enter/exit animations the views name; the transitions are instantaneous
	public enum Transition {
		/// <summary>
		/// NONE is an alias of None, not a separate value.
		/// </summary>
		None, NONE = None, Scales, SlideFront, FADEIN_EXITVIEW, FadeInOut, FADE_OUT, fadeIn, ZOOM_OUT, DIVIDED, zoomOut,
		TO, Slide2, SLIDE, PAGE, Mirror, vertical, scale, lateral, down, Zoomappear, ZoomInBackground, Zoom, ZOOM_IN,
		Slides, SlideLeft, SlideDown, Slide3, SCALE, PopUp, POP_IN_OUT, MoveToBottom, Left, FADE
	}

	//SettingView names the sections of the string table by SysMsgTag
	public class SYSTEM_MSG : global::SYSTEM_MSG {
		public static string msgType(SysMsgTag tag, int strid, Hashtable constArr) {
			// A null constArr passes as null, and otherwise its values go on as a list.
			return msgType((int)tag, strid, constArr == null ? null : new ArrayList(constArr.Values));
		}
	}

	public static bool isAnimating = false;
	public static Dictionary<string, AssetBundle> assetbundles = new Dictionary<string, AssetBundle>();
	public static int language;
	public static int musicId;
	public static float musicVol = 1;
	public static float soundVol = 1;
	public static bool isSound = true;

	public string image_folder;
	public string backgroundSrc; //full-screen image drawn under the view
	public Transition defaultTransition = Transition.None;
	public float defaultEnterTime = 0;
	public bool lockButton = false; //every Button of the view is off
	public bool isUIView = true; //false for the HUD-like views, which never cover the board
	public Color buttonHighLightColor = new Color(0.8f, 0.8f, 0.8f, 1); //tint of a held button
	public Color buttonDisabledColor = new Color(0.5f, 0.5f, 0.5f, 1); //tint of a disabled button
	public int screenWidth = 960;
	public int screenHeight = 640;
	public int fullscreenWidth = 960;
	public int fullscreenHeight = 640;
	public Vector2 frameAdjust = Vector2.zero; //offset of the 960x640 screen on the device (none here)
	public Vector2 scrollPosition = Vector2.zero; //content offset of BeginScrollView (<= 0)
	public Vector2 _scrollSmooth = Vector2.zero; //the drawn offset, easing towards scrollPosition
	public bool isDown; //the pointer is held
	public Vector2 tapPos; //the pointer, in screen coordinates

	static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();
	static List<BasicView> shown = new List<BasicView>(); //in the order they were last enabled
	static GUIStyle plain = new GUIStyle();
	/// <summary>
	/// This 1 x 1 white texture is tinted to fill rects.
	/// </summary>
	static Texture2D white = whiteTexture();

	static Texture2D whiteTexture() {
		Texture2D t = new Texture2D(1, 1);
		t.SetPixel(0, 0, Color.white);
		t.Apply();
		return t;
	}
	static AudioSource music, sound;
	static bool nextMusic; //the music is to be followed by the next one when it ends
	static Action<bool> popupCallback;

	float inputTime = -1;
	static int backKeyFrame = -1;	//the frame whose back key a view has answered
	Vector2 dragDelta;

	public virtual void drawView() {
	}

	public virtual void OnPressKeyBack() {
	}

	public virtual void OnPress(Vector2 pos) {
	}

	public virtual void OnMove(Vector2 pos) {
	}

	public virtual void OnRelease(Vector2 pos) {
	}

	protected virtual void OnEnable() {
		// Removing before adding keeps one entry per view, at the end, so a view enabled again is
		// on top.
		shown.Remove(this);
		shown.Add(this);
	}

	protected override void Update() {
		base.Update();
		readInput();
		// The end of the music is only noticed here, in Update, so the next music starts on the
		// first frame after the clip stops.
		if (nextMusic && music != null && !music.isPlaying) {
			nextMusic = false;
			RootViewController.shareDelegate.playBgSound();
		}
	}

	protected void OnGUI() {
		readInput();
		// This maps the 960 x 640 layout onto the device. The x and y scales differ when the
		// aspect ratio is not 3:2.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 960f, Screen.height / 640f, 1));
		GUI.color = Color.white;
		if (!string.IsNullOrEmpty(backgroundSrc)) drawImage(new Rect(0, 0, screenWidth, screenHeight), backgroundSrc);
		drawView();
	}

	//the pointer state and the raw input hooks, once a frame (from Update or OnGUI, whichever runs first)
	void readInput() {
		// OnGUI runs several times a frame, once per GUI event, and Update calls this too. Without
		// the guard OnPress would fire more than once a frame, and dragDelta would read zero on
		// the later calls.
		if (inputTime == Time.time) return;
		inputTime = Time.time;
		// Input measures from the bottom left in device pixels. On a 1920 x 1280 screen the mouse
		// at (960, 1280) becomes (480, 0).
		Vector2 pos = new Vector2(Input.mousePosition.x * 960f / Screen.width, (Screen.height - Input.mousePosition.y) * 640f / Screen.height);
		// This uses isDown and tapPos from the previous read, so the frame of a press gives a zero
		// delta and a drag only moves from the next frame.
		dragDelta = isDown ? pos - tapPos : Vector2.zero;
		tapPos = pos;
		isDown = Input.GetMouseButton(0);
		if (!isFocused) return;
		if (Input.GetMouseButtonDown(0)) OnPress(pos);
		else if (Input.GetMouseButtonUp(0)) OnRelease(pos);
		else if (isDown) OnMove(pos);
		if (Input.GetKeyDown(KeyCode.Escape) && backKeyFrame != Time.frameCount) {
			// backKeyFrame is static and shared by all views, so every other view skips the press
			// in this frame.
			backKeyFrame = Time.frameCount;	//one view answers a press: the menu that a closing screen shows doesn't read it again
			OnPressKeyBack();
		}
	}

	//no UI view shown after this one is enabled; a view that is not a UI view (the HUD) is under every UI view
	public bool isFocused {
		get {
			// Destroyed views compare equal to null under Unity's rules, and they would otherwise
			// stay in the static list.
			shown.RemoveAll(v => v == null);
			// A HUD view counts as already passed, so any enabled UI view anywhere in the list
			// takes its focus away.
			bool above = !isUIView;
			foreach (BasicView v in shown) {
				if (v == this) above = true;
				else if (above && v.enabled && v.isUIView) return false;
			}
			return true;
		}
	}

	public void exitView() {
		exitViewWithAnimation(defaultTransition);
	}

	//ends with the view disabled (its OnDisable runs); harmless on a view already disabled or being destroyed
	public void exitViewWithAnimation(Transition transition) {
		// The guard keeps OnDisable from being triggered again.
		if (enabled) enabled = false;
	}

	//adds the view named viewName beside this one
	public BasicView openView(string viewName) {
		// viewName must be a type name that Type.GetType can resolve from here.
		return (BasicView)gameObject.AddComponent(Type.GetType(viewName));
	}

	public static void showDialog(string message) {
		SystemMsgView.create(message, new string[] { "ok" }, null);
	}

	//a button per callback: null closes the dialog, a name is a method of this view to call
	public void showDialog(string message, string[] callbacks) {
		if (callbacks == null) {
			showDialog(message);
			return;
		}
		string[] buttons = new string[callbacks.Length];
		List<Hashtable> info = new List<Hashtable>();
		for (int i = 0; i < callbacks.Length; i++) {
			// A null entry is "cancel" only beside other buttons. A single null gives one "ok"
			// button.
			buttons[i] = callbacks[i] == null && callbacks.Length > 1 ? "cancel" : "ok";
			info.Add(callbacks[i] == null ? null : new Hashtable { { "target", this }, { "sel", callbacks[i] } });
		}
		SystemMsgView.create(message, buttons, null, info, null, false);
	}

	//cancel / ok, answered to callback with false / true
	public void popupDialog(string message, Action<bool> callback) {
		popupCallback = callback;
		List<Hashtable> info = new List<Hashtable>();
		info.Add(new Hashtable { { "target", this }, { "sel", "popupNo" } });
		info.Add(new Hashtable { { "target", this }, { "sel", "popupYes" } });
		SystemMsgView.create(message, new string[] { "cancel", "ok" }, null, info, null, false);
	}

	public void popupNo() {
		popupAnswer(false);
	}

	public void popupYes() {
		popupAnswer(true);
	}

	void popupAnswer(bool accept) {
		// The callback is cleared before the call, so a callback that opens another popup keeps
		// the new one.
		Action<bool> callback = popupCallback;
		popupCallback = null;
		if (callback != null) callback(accept);
	}

	//textures are kept until gc()
	public static void gc() {
		// This only drops the cache entries. Textures already handed out stay valid.
		images.Clear();
	}

	public static int rand() {
		return Constants.rand.Next();
	}

	public static void NSLog(string message) {
		Debug.Log(message);
	}

	//the folder of a suit's images: the plain folder name prefixed with the suit (e.g. "xms_" + "bank")
	public static string folder(string suitName) {
		return suitName;
	}

	//------------------------------------------------------------------ images

	public Texture2D loadImage(object image) {
		// An image is either a Texture2D or a name in image_folder. Anything else falls to the
		// name lookup with a null name and gives null.
		return image as Texture2D ?? loadImage(image as string, image_folder);
	}

	//Resources/game_interface/<folder>/<name>; a null or empty folder is game_interface itself
	public Texture2D loadImage(string imageName, string folder) {
		if (imageName == null) return null;
		string path = "game_interface/" + (string.IsNullOrEmpty(folder) ? "" : folder + "/") + imageName;
		Texture2D image;
		// A cached null, from a missing resource or a destroyed texture, is loaded again. A name
		// that is missing from Resources is therefore looked up on every draw.
		if (!images.TryGetValue(path, out image) || image == null) {
			image = Resources.Load(path, typeof(Texture2D)) as Texture2D;
			images[path] = image;
		}
		return image;
	}

	Texture texture(object image) {
		// Any Texture is drawn as it is. Only names and Texture2Ds go through loadImage.
		return image as Texture ?? loadImage(image);
	}

	//the rect of a w x h image whose anchor point is at (x, y)
	static Rect anchored(float x, float y, float w, float h, TextAnchor anchor) {
		int a = (int)anchor; //column a%3, row a/3
		// TextAnchor runs UpperLeft, UpperCenter, UpperRight, MiddleLeft and so on, so a%3 gives
		// the column and a/3 the row. MiddleCenter (4) with a 100 x 40 image at (200, 100) gives
		// the rect (150, 80, 100, 40).
		return new Rect(x - w * (a % 3) / 2f, y - h * (a / 3) / 2f, w, h);
	}

	static Vector2 size(Texture image) {
		return image == null ? Vector2.zero : new Vector2(image.width, image.height);
	}

	//draws the texCoords part of image stretched into rect, turned by angle degrees about pivot and tinted
	Rect draw(Rect rect, object image, float angle, Vector2 pivot, Color tint, Rect texCoords) {
		Texture tex = texture(image);
		// With no texture nothing is drawn, but callers still get the rect.
		if (tex == null) return rect;
		Color color = GUI.color;
		Matrix4x4 matrix = GUI.matrix;
		// GUI.color and GUI.matrix are restored after the draw, so the tint and rotation don't
		// reach later draws.
		GUI.color = color * tint;
		if (angle != 0) GUIUtility.RotateAroundPivot(angle, pivot);
		GUI.DrawTextureWithTexCoords(rect, tex, texCoords);
		GUI.color = color;
		GUI.matrix = matrix;
		return rect;
	}

	Rect draw(Rect rect, object image, float angle, Color tint) {
		return draw(rect, image, angle, rect.center, tint, new Rect(0, 0, 1, 1));
	}

	//the pointer in the coordinates of the current GUI group
	Vector2 guiPoint() {
		return GUIUtility.ScreenToGUIPoint(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
	}

	public Rect getRect(float x, float y, Texture image, TextAnchor anchor) {
		Vector2 s = size(image);
		return anchored(x, y, s.x, s.y, anchor);
	}

	public Rect drawImage(float x, float y, object image, TextAnchor anchor = TextAnchor.UpperLeft) {
		return drawImage(x, y, image, 0, 1, anchor);
	}

	public Rect drawImage(float x, float y, object image, float angle, float scale, TextAnchor anchor = TextAnchor.UpperLeft) {
		Vector2 s = size(texture(image)) * scale;
		return draw(anchored(x, y, s.x, s.y, anchor), image, angle, Color.white);
	}

	public Rect drawImage(float x, float y, object image, float angle, float scale, Color tint) {
		Vector2 s = size(texture(image)) * scale;
		return draw(new Rect(x, y, s.x, s.y), image, angle, tint);
	}

	public Rect drawImage(Vector2 pos, object image, TextAnchor anchor = TextAnchor.UpperLeft) {
		return drawImage(pos.x, pos.y, image, anchor);
	}

	//pivot: the point of the image (in its pixels) put at center and turned about
	public Rect drawImage(Vector2 center, object image, float angle, Vector2 scale, Vector2 pivot) {
		Vector2 s = size(texture(image));
		// The pivot is in image pixels, so it is scaled with the image. The rotation turns about
		// center.
		Rect rect = new Rect(center.x - pivot.x * scale.x, center.y - pivot.y * scale.y, s.x * scale.x, s.y * scale.y);
		return draw(rect, image, angle, center, Color.white, new Rect(0, 0, 1, 1));
	}

	public Rect drawImage(Rect rect, object image) {
		return draw(rect, image, 0, Color.white);
	}

	public Rect drawTintImage(float x, float y, object image, Color tint) {
		return drawTintImage(x, y, image, TextAnchor.UpperLeft, tint);
	}

	public Rect drawTintImage(float x, float y, object image, TextAnchor anchor, Color tint) {
		Vector2 s = size(texture(image));
		return draw(anchored(x, y, s.x, s.y, anchor), image, 0, tint);
	}

	//the image flipped left to right
	public Rect drawMirrorImage(float x, float y, object image, float scale = 1, TextAnchor anchor = TextAnchor.UpperLeft) {
		Vector2 s = size(texture(image)) * scale;
		Rect rect = anchored(x, y, s.x, s.y, anchor);
		// A texCoords width of -1 samples the image from right to left.
		return draw(rect, image, 0, rect.center, Color.white, new Rect(1, 0, -1, 1));
	}

	//frame of a sprite sheet of cols x rows cells, counted along the rows from the top left
	Rect drawFrame(float x, float y, object image, int frame, float cols, float rows, float angle, Vector2 scale, TextAnchor anchor, Color tint) {
		Vector2 s = size(texture(image));
		Rect rect = anchored(x, y, s.x / cols * scale.x, s.y / rows * scale.y, anchor);
		// GUI texture coordinates start at the bottom left, so the row is counted up from the
		// bottom. With 4 x 2 cells, frame 5 is column 1 of the lower row, (0.25, 0, 0.25, 0.5),
		// and frame 0 is at y 0.5.
		Rect cell = new Rect((frame % (int)cols) / cols, 1 - (frame / (int)cols + 1) / rows, 1 / cols, 1 / rows);
		return draw(rect, image, angle, rect.center, tint, cell);
	}

	public Rect drawFrameImage(float x, float y, object image, int frame, int cols, int rows = 1, TextAnchor anchor = TextAnchor.UpperLeft) {
		return drawFrame(x, y, image, frame, cols, rows, 0, Vector2.one, anchor, Color.white);
	}

	//(x, y) is the centre of the frame
	public Rect drawFrameImage(float x, float y, object image, int frame, int cols, int rows, float angle, float scale) {
		return drawFrame(x, y, image, frame, cols, rows, angle, Vector2.one * scale, TextAnchor.MiddleCenter, Color.white);
	}

	public Rect drawFrameImage(Vector2 pos, object image, int frame, Vector2 grid, float angle, Vector2 scale, TextAnchor anchor) {
		return drawFrame(pos.x, pos.y, image, frame, grid.x, grid.y, angle, scale, anchor, Color.white);
	}

	public Rect drawTintFrameImage(float x, float y, object image, int frame, int cols, int rows, Color tint) {
		return drawFrame(x, y, image, frame, cols, rows, 0, Vector2.one, TextAnchor.UpperLeft, tint);
	}

	//the texCoords part of image (an atlas element), drawn size x scale
	public Rect drawRectImage(float x, float y, object image, Rect texCoords, Vector2 size, float angle, float scale, TextAnchor anchor) {
		return drawRectImage(x, y, image, texCoords, size, angle, scale, anchor, Color.white);
	}

	public Rect drawRectImage(float x, float y, object image, Rect texCoords, Vector2 size, float angle, float scale, TextAnchor anchor, Color tint) {
		Rect rect = anchored(x, y, size.x * scale, size.y * scale, anchor);
		return draw(rect, image, angle, rect.center, tint, texCoords);
	}

	//bitmap text: font is a sheet of grid.x x grid.y glyphs starting at the character firstChar
	public void drawText(Vector2 pos, Vector2 grid, int spacing, string text, Texture2D font, int firstChar, TextAlignment alignment = TextAlignment.Left) {
		float w = size(font).x / grid.x;
		// TextAlignment is 0, 1 or 2, which shifts x by none, half or all of the width. Three
		// glyphs 20 wide with spacing 2 are 3*22-2 = 64 wide, so centring moves x by 32.
		float x = pos.x - (text.Length * (w + spacing) - spacing) * (int)alignment / 2f;
		foreach (char c in text) {
			// The glyph index is the character code minus firstChar, so characters below firstChar
			// give a negative frame.
			drawFrame(x, pos.y, font, c - firstChar, grid.x, grid.y, 0, Vector2.one, TextAnchor.UpperLeft, Color.white);
			x += w + spacing;
		}
	}

	//digits: a sheet of the glyphs 0 to 9 in a row
	public void drawNumber(Vector2 pos, string number, Texture2D digits, int spacing) {
		// The digit sheet is one row of ten cells, indexed from '0'.
		drawText(pos, new Vector2(10, 1), spacing, number, digits, '0');
	}

	public void drawNumber(float x, float y, string number, string digitsImage) {
		drawNumber(new Vector2(x, y), number, loadImage(digitsImage), 0);
	}

	public void fillRect(Rect rect, Color color) {
		draw(rect, white, 0, color);
	}

	//------------------------------------------------------------------ labels

	static GUIStyle labelStyle(Color color, float fontSize, TextAnchor anchor) {
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.normal.textColor = color;
		style.fontSize = (int)fontSize;
		style.alignment = anchor;
		style.wordWrap = true;
		return style;
	}

	public void Label(Rect rect, string text, Color color, TextAnchor anchor = TextAnchor.UpperLeft) {
		Label(rect, text, color, 0, anchor);
	}

	public void Label(Rect rect, string text, Color color, float fontSize, TextAnchor anchor = TextAnchor.UpperLeft) {
		GUI.Label(rect, text, labelStyle(color, fontSize, anchor));
	}

	public void Label(Vector2 pos, string text, Color color) {
		Label(pos.x, pos.y, text, 0, color);
	}

	public void Label(float x, float y, string text, Color color) {
		Label(x, y, text, 0, color);
	}

	public void Label(float x, float y, string text, float fontSize, Color color) {
		GUIStyle style = labelStyle(color, fontSize, TextAnchor.UpperLeft);
		Vector2 s = style.CalcSize(new GUIContent(text));
		GUI.Label(new Rect(x, y, s.x, s.y), text, style);
	}

	//the text over copies of it in borderColor, shifted by borderWidth around it
	public void BorderLabel(Rect rect, string text, TextAnchor anchor, Color textColor, Color borderColor, int borderWidth = 1) {
		GUIStyle style = labelStyle(borderColor, 0, anchor);
		// This draws eight copies, at the corners and edge midpoints of a square borderWidth out
		// from the text.
		for (int dx = -1; dx <= 1; dx++)
			for (int dy = -1; dy <= 1; dy++)
				if (dx != 0 || dy != 0) GUI.Label(new Rect(rect.x + dx * borderWidth, rect.y + dy * borderWidth, rect.width, rect.height), text, style);
		Label(rect, text, textColor, anchor);
	}

	public void BlackBorderLabel(Rect rect, string text, TextAnchor anchor) {
		BorderLabel(rect, text, anchor, Color.white, Color.black);
	}

	public void BlackBorderLabel(float x, float y, string text) {
		Vector2 s = labelStyle(Color.white, 0, TextAnchor.UpperLeft).CalcSize(new GUIContent(text));
		BlackBorderLabel(new Rect(x, y, s.x, s.y), text, TextAnchor.UpperLeft);
	}

	public void ShadowLabel(Rect rect, string text, TextAnchor anchor) {
		Label(new Rect(rect.x + 2, rect.y + 2, rect.width, rect.height), text, Color.black, anchor);
		Label(rect, text, Color.white, anchor);
	}

	//stock figures: rising red, falling green
	public void StockLabel(Rect rect, string text, StockState state = StockState.EQUAL) {
		Color color = Color.white;
		if (state == StockState.BULL || state == StockState.UP || state == StockState.Plus) color = Color.red;
		if (state == StockState.BEAR || state == StockState.DOWN || state == StockState.Minus) color = Color.green;
		Label(rect, text, color, TextAnchor.MiddleCenter);
	}

	//------------------------------------------------------------------ buttons

	//draws image in rect; true when a tap lands in it. A disabled or locked button, or one under another
	//UI view, is drawn as an image and answers false
	bool button(Rect rect, object image, float angle, Color tint, bool enabled) {
		// The tint is multiplied by the disabled colour only for a disabled button. A locked or
		// covered one keeps its normal look.
		if (!enabled || lockButton || (isUIView && !isFocused)) {
			draw(rect, image, angle, enabled ? tint : tint * buttonDisabledColor);
			return false;
		}
		// guiPoint is in the current group's coordinates. That keeps the hit test right inside a
		// scroll view, where rect is in content coordinates.
		if (isDown && rect.Contains(guiPoint())) tint *= buttonHighLightColor;
		Texture tex = texture(image);
		Color color = GUI.color;
		Matrix4x4 matrix = GUI.matrix;
		GUI.color = color * tint;
		if (angle != 0) GUIUtility.RotateAroundPivot(angle, rect.center);
		// The plain style draws no background, so only the image, or nothing for a null one, is
		// drawn. It still takes taps.
		bool hit = tex == null ? GUI.Button(rect, "", plain) : GUI.Button(rect, tex, plain);
		GUI.color = color;
		GUI.matrix = matrix;
		return hit;
	}

	public bool Button(Rect rect) {
		return button(rect, null, 0, Color.white, true);
	}

	public bool Button(Rect rect, object image, bool enabled) {
		return button(rect, image, 0, Color.white, enabled);
	}

	public bool Button(Vector2 pos, object image, TextAnchor anchor = TextAnchor.UpperLeft, bool enabled = true) {
		return Button(pos.x, pos.y, image, anchor, enabled);
	}

	public bool Button(float x, float y, object image, bool enabled) {
		return Button(x, y, image, TextAnchor.UpperLeft, enabled);
	}

	public bool Button(float x, float y, object image, TextAnchor anchor = TextAnchor.UpperLeft, bool enabled = true) {
		return Button(x, y, image, anchor, 1, 0, Color.white, enabled);
	}

	public bool Button(float x, float y, object image, TextAnchor anchor, float scale) {
		return Button(x, y, image, anchor, scale, 0, Color.white, true);
	}

	public bool Button(float x, float y, object image, TextAnchor anchor, float scale, float angle, Color tint, bool enabled) {
		Vector2 s = size(texture(image)) * scale;
		return button(anchored(x, y, s.x, s.y, anchor), image, angle, tint, enabled);
	}

	//shows pressedImage while the pointer holds the button
	public bool Button(float x, float y, object image, object pressedImage, TextAnchor anchor, bool enabled) {
		Rect rect = getRect(x, y, texture(image), anchor);
		return Button(rect, isDown && rect.Contains(guiPoint()) ? pressedImage : image, enabled);
	}

	//------------------------------------------------------------------ slider, scroll view

	public float Slider(Rect rect, float value, Texture bar, Texture fill, Texture thumb) {
		return Slider(rect, value, 0, 1, bar, fill, thumb);
	}

	//the pointer held on the bar sets the value; thumb null draws a progress bar
	public float Slider(Rect rect, float value, float min, float max, Texture bar, Texture fill, Texture thumb) {
		// The pointer has to be inside rect, so a value set here stays within min to max.
		if (isDown && !lockButton && isFocused && rect.Contains(guiPoint())) value = min + (guiPoint().x - rect.x) / rect.width * (max - min);
		// When max is not above min, t is 0, which avoids a division by zero.
		float t = max > min ? Mathf.Clamp01((value - min) / (max - min)) : 0;
		drawImage(rect, bar);
		// The texCoords width is t, so the fill is cropped to the value rather than squashed.
		draw(new Rect(rect.x, rect.y, rect.width * t, rect.height), fill, 0, rect.center, Color.white, new Rect(0, 0, t, 1));
		if (thumb != null) drawImage(rect.x + rect.width * t, rect.center.y, thumb, TextAnchor.MiddleCenter);
		return value;
	}

	public void BeginScrollView(Rect frame, Vector2 contentSize) {
		BeginScrollView(frame, contentSize, Vector2.one);
	}

	//draws the content (contentSize, drawn between Begin and End in its own coordinates) in frame, offset by
	//scrollPosition; dragging in the frame scrolls it and on release it settles on a multiple of page
	public void BeginScrollView(Rect frame, Vector2 contentSize, Vector2 page) {
		if (isDown) {
			if (isFocused && frame.Contains(guiPoint())) scrollPosition += dragDelta;
		} else {
			// Both axes of page must be non-zero. The default (1, 1) only rounds to whole units.
			scrollPosition.x = Mathf.Round(scrollPosition.x / page.x) * page.x;
			scrollPosition.y = Mathf.Round(scrollPosition.y / page.y) * page.y;
		}
		// The offset stays between -(content - frame) and 0. A frame 400 high with 1000 of content
		// allows -600 to 0. Content smaller than the frame pins the offset at 0.
		scrollPosition.x = Mathf.Clamp(scrollPosition.x, Mathf.Min(0, frame.width - contentSize.x), 0);
		scrollPosition.y = Mathf.Clamp(scrollPosition.y, Mathf.Min(0, frame.height - contentSize.y), 0);
		// This closes 30% of the gap on every call, and OnGUI makes several calls a frame.
		_scrollSmooth += (scrollPosition - _scrollSmooth) * 0.3f;
		// The GUI scroll position is positive, so the negated smooth offset is passed.
		GUI.BeginScrollView(frame, -_scrollSmooth, new Rect(0, 0, Mathf.Max(contentSize.x, frame.width), Mathf.Max(contentSize.y, frame.height)));
	}

	public void EndScrollView() {
		GUI.EndScrollView();
	}

	//------------------------------------------------------------------ sound (Resources/sound/)

	static AudioSource source(ref AudioSource s) {
		// This is created on first use. Music and sounds have their own sources, so a sound never
		// cuts off the music.
		if (s == null) {
			GameObject obj = new GameObject();
			obj.name = "sound";
			s = obj.AddComponent<AudioSource>();
		}
		return s;
	}

	public void playSound(string soundName) {
		playSound(soundName, "");
	}

	public void playSound(string soundName, string folder) {
		// Sounds are skipped while sound is off or the volume is zero. They are not queued.
		if (!isSound || soundVol <= 0) return;
		AudioSource s = source(ref sound);
		// The folder is joined to the name without a separator, so a non-empty folder must end
		// with "/".
		s.clip = Resources.Load("sound/" + folder + soundName, typeof(AudioClip)) as AudioClip;
		s.volume = soundVol;
		s.Play();
	}

	//callback: when the music ends the next background music starts (RootViewController.playBgSound)
	public void playMusic(string musicName, bool loop, bool callback) {
		if (!isSound) return;
		AudioSource s = source(ref music);
		s.clip = Resources.Load("sound/" + musicName, typeof(AudioClip)) as AudioClip;
		s.loop = loop;
		s.volume = musicVol;
		s.Play();
		// A looping clip never stops playing, so it never hands over to the next music.
		nextMusic = callback && !loop;
	}

	//starts the background music when sound is on and none plays
	public void checkBgSound() {
		// musicVol of zero counts as off, so no music is started.
		if (isSound && musicVol > 0 && (music == null || !music.isPlaying)) RootViewController.shareDelegate.playBgSound();
	}

	public static void soundSetting() {
		// This applies isSound and the volumes to the sources that already exist. Sources made
		// later take the volumes from playSound and playMusic.
		if (music != null) music.volume = isSound ? musicVol : 0;
		if (sound != null) sound.volume = isSound ? soundVol : 0;
	}

	public static void mute() {
		if (music != null) music.volume = 0;
		if (sound != null) sound.volume = 0;
	}

	public static void stopSound() {
		nextMusic = false;
		if (music != null) music.Stop();
		if (sound != null) sound.Stop();
	}
}
