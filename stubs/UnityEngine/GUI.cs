// Stand-in for the Unity 4 engine (UnityEngine): the immediate-mode GUI (OnGUI). Nothing is painted: each call
// records what it draws (Engine.LastFrame) at its place on the 960 x 640 screen, after group offsets and GUI.matrix;
// a Button whose place holds the point of a tap's release returns true once (for a tap at a named button, only that one).
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Each GUI call is recorded as a kind, a name and a screen rectangle instead of being drawn.
	/// Button, Label, Box and DrawTexture all go through Place, which adds the group offsets, cuts
	/// the rect to any scroll-view clip and takes the bounding box of its corners after GUI.matrix.
	/// Begin and End bracket one script's OnGUI: they reset color, enabled, matrix and the group
	/// stack, and point the records at that frame's list. Text sizes come from a per-character
	/// estimate in GUIStyle rather than from a font.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextClipping { Overflow, Clip }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUI {
		internal static Vector2? tap;
		internal static string only;
		static List<Drawn> drawn;
		static MonoBehaviour owner;
		struct Group { public Vector2 offset; public Rect? clip; }
		static readonly List<Group> groups = new List<Group>();
		static Vector2 offset;
		static Rect? clip;
		static GUISkin _skin;

		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static Color backgroundColor = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin { get { return _skin ?? (_skin = new GUISkin()); } set { _skin = value; } }
		// The drawing order of the script whose OnGUI is running: higher is drawn first, lower is on top.
		public static int depth {
			get { return owner != null ? owner.guiDepth : 0; }
			set { if (owner != null) owner.guiDepth = value; }
		}

		internal static void Begin(MonoBehaviour b, List<Drawn> into) {
			owner = b;
			drawn = into;
			color = contentColor = backgroundColor = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			groups.Clear();
			offset = Vector2.zero;
			clip = null;
		}
		internal static void End() { owner = null; drawn = null; }

		// A group offsets what it holds and does not clip it: the boards that groups are cut from are blank placeholders
		// here, whose size says nothing of the art's. A scroll view clips to its frame, which the code sizes itself.
		public static void BeginGroup(Rect position) {
			groups.Add(new Group { offset = offset, clip = clip });
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			groups.Add(new Group { offset = offset, clip = clip });
			Rect g = new Rect(offset.x + position.x, offset.y + position.y, position.width, position.height);
			clip = clip.HasValue ? Intersect(clip.Value, g) : g;
			offset = new Vector2(g.x - scrollPosition.x, g.y - scrollPosition.y);
			// This returns scrollPosition unchanged and draws no scrollbars, whereas Unity returns
			// the position as the user's scrolling has moved it.
			return scrollPosition;
		}
		public static void EndScrollView() { EndGroup(); }
		public static void EndGroup() {
			if (groups.Count == 0) { Debug.LogError("GUI.EndGroup without a matching BeginGroup"); return; }
			Group last = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			offset = last.offset;
			clip = last.clip;
		}
		internal static Vector2 Offset { get { return offset; } }

		static Rect Intersect(Rect a, Rect b) {
			return Rect.MinMaxRect(Mathf.Max(a.xMin, b.xMin), Mathf.Max(a.yMin, b.yMin), Mathf.Min(a.xMax, b.xMax), Mathf.Min(a.yMax, b.yMax));
		}
		// Where a rect of the current group lands on the screen; null when the groups clip all of it away.
		static Rect? Place(Rect r) {
			r.x += offset.x;
			r.y += offset.y;
			if (clip.HasValue) {
				r = Intersect(r, clip.Value);
				if (r.width <= 0 || r.height <= 0) return null;
			}
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector2 c in new Vector2[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) }) {
				Vector3 p = matrix.MultiplyPoint3x4(c);
				x0 = Mathf.Min(x0, p.x); y0 = Mathf.Min(y0, p.y); x1 = Mathf.Max(x1, p.x); y1 = Mathf.Max(y1, p.y);
			}
			return Rect.MinMaxRect(x0, y0, x1, y1);
		}
		static Rect? Record(string kind, string name, Rect r) {
			Rect? s = Place(r);
			if (s.HasValue && drawn != null) drawn.Add(new Drawn { Kind = kind, Name = name ?? "", Rect = s.Value });
			return s;
		}
		static string Name(GUIContent c) {
			if (c == null) return "";
			if (!string.IsNullOrEmpty(c.text)) return c.text;
			return c.image != null ? c.image.name : "";
		}

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) {
			Rect? s = Record("button", Name(content), position);
			if (!s.HasValue || !tap.HasValue || !enabled || !s.Value.Contains(tap.Value) || (only != null && only != Name(content))) return false;
			tap = null;
			return true;
		}

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, Texture image) { Label(position, new GUIContent(image), skin.label); }
		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Label(position, new GUIContent(image), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) {
			if (content == null) return;
			if (!string.IsNullOrEmpty(content.text)) Record("label", content.text, position);
			else if (content.image != null) Record("image", content.image.name, position);
		}

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, Texture image) { Box(position, new GUIContent(image), skin.box); }
		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) {
			Record(content != null && !string.IsNullOrEmpty(content.text) ? "label" : "image", Name(content), position);
		}

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0f); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
			if (image == null) { Debug.LogError("DrawTexture: texture is null"); return; }
			// scaleMode, alphaBlend and imageAspect are ignored, so the whole position is
			// recorded, whereas Unity with ScaleToFit draws the image smaller than the rect to
			// keep its aspect.
			Record("image", image.name, position);
		}
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { DrawTextureWithTexCoords(position, image, texCoords, true); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend) {
			if (image == null) { Debug.LogError("DrawTextureWithTexCoords: texture is null"); return; }
			// texCoords is ignored and the whole rect is recorded under the image's name, whereas
			// Unity draws only that part of the texture.
			Record("image", image.name, position);
		}
	}

	public class GUIUtility {
		// Pivot points are in the current group's coordinates.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { AroundPivot(Quaternion.Euler(0, 0, angle), Vector3.one, pivotPoint); }
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { AroundPivot(Quaternion.identity, new Vector3(scale.x, scale.y, 1), pivotPoint); }
		// A point on the screen (top-left origin) in the current group's coordinates, undoing GUI.matrix.
		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) {
			return (Vector2)GUI.matrix.inverse.MultiplyPoint3x4(screenPoint) - GUI.Offset;
		}
		static void AroundPivot(Quaternion q, Vector3 s, Vector2 pivotPoint) {
			Vector3 p = GUI.Offset + pivotPoint;
			GUI.matrix = GUI.matrix * Matrix4x4.TRS(p, q, s) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one);
		}
	}

	public class GUIContent {
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public class GUIStyleState {
		public Color textColor = Color.black;
		public Texture2D background;
		public GUIStyleState() { }
		internal GUIStyleState(GUIStyleState o) { textColor = o.textColor; background = o.background; }
	}

	public class GUIStyle {
		public string name = "";
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public bool wordWrap;
		public TextClipping clipping;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) {
			name = other.name;
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			wordWrap = other.wordWrap;
			clipping = other.clipping;
			normal = new GUIStyleState(other.normal);
			hover = new GUIStyleState(other.hover);
			active = new GUIStyleState(other.active);
		}
		public static GUIStyle none { get { return new GUIStyle(); } }

		// Text is measured with a plain estimate, there being no font: a CJK character is one font size wide,
		// a space 0.3 of it, any other character 0.55; a line is 1.2 font sizes high (16 when fontSize is 0).
		float Size { get { return fontSize > 0 ? fontSize : 16; } }
		float LineHeight { get { return Mathf.Round(Size * 1.2f); } }
		float Width(char c) { return c >= 0x2E80 ? Size : c == ' ' ? Size * 0.3f : Size * 0.55f; }
		public Vector2 CalcSize(GUIContent content) {
			if (content == null) return Vector2.zero;
			if (string.IsNullOrEmpty(content.text))
				return content.image != null ? new Vector2(content.image.width, content.image.height) : new Vector2(0, LineHeight);
			string[] lines = content.text.Split('\n');
			float w = 0;
			foreach (string line in lines) {
				float lw = 0;
				foreach (char c in line) lw += Width(c);
				w = Mathf.Max(w, lw);
			}
			return new Vector2(Mathf.Ceil(w), lines.Length * LineHeight);
		}
		public float CalcHeight(GUIContent content, float width) {
			if (content == null || string.IsNullOrEmpty(content.text)) return CalcSize(content).y;
			int count = 0;
			foreach (string line in content.text.Split('\n')) {
				count++;
				float lw = 0;
				foreach (char c in line) {
					lw += Width(c);
					// This breaks at whichever character overflows rather than at a space, as
					// Unity does. For example, at fontSize 0 a letter is 8.8 wide, so in a width
					// of 20 the third letter (26.4) starts a new line.
					if (wordWrap && lw > width && lw > Width(c)) { count++; lw = Width(c); }
				}
			}
			return count * LineHeight;
		}
	}

	public class GUISkin : ScriptableObject {
		public GUIStyle label = new GUIStyle { name = "label", alignment = TextAnchor.UpperLeft, wordWrap = true };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };
	}
}
