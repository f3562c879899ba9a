// Stand-in for the Unity 4 engine (UnityEngine): the driver the host and the tests run frames with (Engine, Drawn),
// and the engine's own bookkeeping behind it: the scene's objects, messages by name, Invoke, coroutines, Destroy,
// Instantiate and the OnGUI pass. No rendering: an OnGUI pass records what it draws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	// One thing drawn by the last OnGUI pass: Kind is "button", "image" or "label"; Name the image's name or the text;
	// Rect its place on the 960 x 640 screen (top-left origin) after group offsets and GUI.matrix.
	public class Drawn {
		public string Kind;
		public string Name;
		public Rect Rect;
	}

	public static class Engine {
		public const float FrameTime = 1f / 30f;
		static List<Drawn> lastFrame = new List<Drawn>();
		public static List<Drawn> LastFrame { get { return lastFrame; } }
		public static bool QuitRequested { get; internal set; }
		public static event Action<string> Log;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		class Pending { public MonoBehaviour owner; public string name; public double due; public float rate; public bool repeat; }
		class Doomed { public Object target; public double due; }
		static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Doomed> doomed = new List<Doomed>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		// Destroy every object (OnDisable/OnDestroy run) and start again from time 0 with the saved PlayerPrefs.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			foreach (GameObject g in objects.ToArray()) DestroyNow(g);
			objects.Clear();
			invokes.Clear();
			routines.Clear();
			doomed.Clear();
			Time.Reset();
			Input.Reset();
			lastFrame = new List<Drawn>();
			QuitRequested = false;
			PlayerPrefs.Load();
			Random.Reseed();
			Resources.Clear();
			Application.lastOpenedURL = null;
			WebMediator.Close();
		}

		// One frame: pending Starts, Update, due Invokes, coroutine steps, LateUpdate, then the OnGUI pass.
		public static void Frame() {
			Time.Step();
			Input.Step();
			for (int pass = 0; pass < 10; pass++) {
				bool any = false;
				foreach (MonoBehaviour b in Scripts())
					if (!b.started && Running(b)) { b.started = true; any = true; StartScript(b); }
				Flush();
				if (!any) break;
			}
			foreach (MonoBehaviour b in Scripts()) if (b.started && Running(b)) Send(b, "Update");
			Flush();
			RunInvokes();
			Flush();
			RunCoroutines();
			Flush();
			foreach (MonoBehaviour b in Scripts()) if (b.started && Running(b)) Send(b, "LateUpdate");
			Flush();
			GuiPass();
			Flush();
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++) Frame();
		}

		// Press on one frame, release on the next; x, y on the 960 x 640 screen with the origin at the top left.
		// With a button's name, only a Button of that name takes the tap, even under another one.
		public static void Tap(float x, float y, string button = null) {
			GUI.only = button;
			Input.Press(new Vector3(x, Screen.height - y, 0));
			Frame();
			Input.Release();
			Frame();
			GUI.only = null;
		}

		// Press at x1, y1, move to x2, y2 over ten frames, release there.
		public static void Drag(float x1, float y1, float x2, float y2) {
			Input.Press(new Vector3(x1, Screen.height - y1, 0));
			Frame();
			for (int i = 1; i <= 10; i++) {
				Input.Move(new Vector3(x1 + (x2 - x1) * i / 10, Screen.height - (y1 + (y2 - y1) * i / 10), 0));
				Frame();
			}
			Input.Release();
			Frame();
		}

		// A key down for one frame (Input.GetKeyDown); the back key closes the web view's page instead where one is shown.
		public static void Key(KeyCode key) {
			if (key != KeyCode.Escape || !WebMediator.Close()) Input.Key(key);
			Frame();
		}

		internal static void WriteLog(string line) {
			Console.Error.WriteLine(line);
			if (Log != null) Log(line);
		}

		// ---- scripts and messages ----
		static List<MonoBehaviour> Scripts() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}
		internal static IEnumerable<Object> SceneObjects(Type type) {
			foreach (GameObject g in objects.ToArray()) {
				if (g.destroyed) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}
		internal static bool Running(Component c) {
			Behaviour b = c as Behaviour;
			return b != null && b.ready && !b.destroyed && !b.go.isAsset && b.isActiveAndEnabled;
		}
		// Brings OnEnable/OnDisable in line with the script's enabled state and its GameObject's activity.
		internal static void Sync(MonoBehaviour b) {
			bool on = Running(b);
			if (on == b.enableSent) return;
			b.enableSent = on;
			Send(b, on ? "OnEnable" : "OnDisable");
			if (!on && !b.destroyed && !b.go.activeInHierarchy) StopRoutines(b, null, null);
		}
		internal static void Awaken(Component c) {
			c.awoken = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) Send(b, "Awake");
			c.ready = true;
			if (b != null && !b.destroyed) Sync(b);
		}
		static void StartScript(MonoBehaviour b) {
			MethodInfo m = Find(b.GetType(), "Start", false);
			if (m == null) return;
			IEnumerator e = Call(b, m, null) as IEnumerator;
			if (e != null) StartRoutine(b, e, null);
		}

		// The script's own method of that name (private and inherited ones too); with oneArg, one taking a value is preferred.
		internal static MethodInfo Find(Type type, string name, bool oneArg) {
			var key = (type, name, oneArg);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo fallback = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (oneArg ? 1 : 0)) { found = m; break; }
					if (oneArg && n == 0 && fallback == null) fallback = m;
				}
				if (found != null) break;
			}
			found = found ?? fallback;
			methods[key] = found;
			return found;
		}
		// Calls into the game: an exception is written to the log and the frame goes on, as in Unity.
		internal static object Call(object target, MethodInfo m, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}
		internal static void Send(MonoBehaviour b, string name) {
			MethodInfo m = Find(b.GetType(), name, false);
			if (m != null) Call(b, m, null);
		}
		internal static bool Message(GameObject g, string name, object value) {
			bool any = false;
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				MethodInfo m = Find(b.GetType(), name, true);
				if (m == null) continue;
				any = true;
				Call(b, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			return any;
		}
		internal static Type TypeNamed(string name) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour b, string name, float delay, float rate, bool repeat) {
			invokes.Add(new Pending { owner = b, name = name, due = Time.now + delay, rate = rate, repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour b, string name) {
			invokes.RemoveAll(p => ReferenceEquals(p.owner, b) && (name == null || p.name == name));
		}
		internal static bool Invoking(MonoBehaviour b, string name) {
			return invokes.Exists(p => ReferenceEquals(p.owner, b) && (name == null || p.name == name));
		}
		static void RunInvokes() {
			foreach (Pending p in invokes.Where(p => p.due <= Time.now + 1e-6).OrderBy(p => p.due).ToList()) {
				if (!invokes.Contains(p)) continue;
				if (p.repeat) p.due += p.rate > 0 ? p.rate : FrameTime;
				else invokes.Remove(p);
				if (p.owner.destroyed) continue;
				MethodInfo m = Find(p.owner.GetType(), p.name, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.name + " couldn't be called.");
				else Call(p.owner, m, null);
			}
		}

		// ---- coroutines: WaitForSeconds, null (next frame), nested IEnumerators, Coroutine objects, WWW ----
		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string method) {
			if (e == null) return null;
			Coroutine co = new Coroutine { owner = b, routine = e, method = method };
			routines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co) {
			co.stepped = Time.frameCount;
			object y;
			try {
				if (!co.routine.MoveNext()) { Finish(co); return; }
				y = co.routine.Current;
			} catch (Exception e) {
				Debug.LogException(e);
				Finish(co);
				return;
			}
			co.wait = y;
			if (y is WaitForSeconds) co.resumeAt = Time.now + ((WaitForSeconds)y).seconds;
			if (y is IEnumerator) co.wait = StartRoutine(co.owner, (IEnumerator)y, null);
		}
		static void Finish(Coroutine co) {
			co.done = true;
			routines.Remove(co);
		}
		static bool Ready(Coroutine co) {
			if (co.wait is WaitForSeconds) return co.resumeAt <= Time.now + 1e-6;
			if (co.wait is Coroutine) return ((Coroutine)co.wait).done;
			if (co.wait is WWW) return ((WWW)co.wait).isDone;
			return true;
		}
		static void RunCoroutines() {
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && co.stepped != Time.frameCount && !co.owner.destroyed && Ready(co)) Step(co);
		}
		internal static void StopRoutines(MonoBehaviour b, string method, IEnumerator routine) {
			foreach (Coroutine co in routines.ToArray())
				if (ReferenceEquals(co.owner, b) && (method == null || co.method == method) && (routine == null || co.routine == routine))
					Finish(co);
		}

		// ---- Destroy ----
		internal static void Doom(Object o, float t) {
			if (ReferenceEquals(o, null)) return;
			doomed.Add(new Doomed { target = o, due = Time.now + t });
		}
		static void Flush() {
			for (int guard = 0; guard < 100; guard++) {
				List<Doomed> now = doomed.FindAll(d => d.due <= Time.now + 1e-6);
				if (now.Count == 0) return;
				doomed.RemoveAll(d => now.Contains(d));
				foreach (Doomed d in now) DestroyNow(d.target);
			}
		}
		internal static void DestroyNow(Object o) {
			if (!Object.Alive(o)) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null) {
				List<Component> tree = new List<Component>();
				g.Collect(tree);
				foreach (Component k in tree) if (k is MonoBehaviour && ((MonoBehaviour)k).enableSent) { ((MonoBehaviour)k).enableSent = false; Send((MonoBehaviour)k, "OnDisable"); }
				foreach (Component k in tree) if (k is MonoBehaviour && k.awoken && !g.isAsset) Send((MonoBehaviour)k, "OnDestroy");
				foreach (Component k in tree) {
					Kill(k);
					k.go.destroyed = true;
					objects.Remove(k.go);
				}
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
			} else if (c is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
			} else if (c != null) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
				if (b != null && b.awoken && !b.go.isAsset) Send(b, "OnDestroy");
				Kill(c);
				c.go.components.Remove(c);
			} else {
				o.destroyed = true;
			}
		}
		static void Kill(Component k) {
			k.destroyed = true;
			MonoBehaviour b = k as MonoBehaviour;
			if (b == null) return;
			CancelInvokes(b, null);
			StopRoutines(b, null, null);
		}

		// ---- Instantiate: a copy of a GameObject with its components and children, or of another object ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Component comp = original as Component;
			GameObject src = comp != null ? comp.go : original as GameObject;
			if (src == null) {
				Object copy = New(original.GetType()) as Object;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<Component> made = new List<Component>();
			GameObject root = CloneTree(src, null, map, made);
			foreach (Component k in made) CopyFields(map.First(kv => ReferenceEquals(kv.Value, k)).Key, k, map);
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (Component k in made) if (!k.destroyed && !k.awoken) Awaken(k);
			return comp != null ? map[comp] : root;
		}
		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> made) {
			GameObject d = new GameObject(s.name);
			d.tag = s.tag;
			d.layer = s.layer;
			d.activeSelfValue = s.activeSelfValue;
			d.blank = s.blank;
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.lpos = s.transform.lpos;
			d.transform.lrot = s.transform.lrot;
			d.transform.lscale = s.transform.lscale;
			if (parent != null) { d.transform.parentT = parent; parent.children.Add(d.transform); }
			foreach (Component k in s.components) {
				if (k is Transform || k.destroyed) continue;
				Component n = (Component)New(k.GetType());
				n.go = d;
				d.components.Add(n);
				map[k] = n;
				made.Add(n);
			}
			foreach (Transform t in s.transform.children.ToArray()) CloneTree(t.gameObject, d.transform, map, made);
			return d;
		}
		static object New(Type t) {
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}
		// The engine's own fields are all copied; the game's fields as Unity would keep them (public or
		// [SerializeField], not [NonSerialized]): values, strings, objects (those inside the copy point to the copy),
		// arrays and lists of those. Other fields keep the values the new instance starts with.
		static readonly object Skip = new object();
		static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					object v = CopyValue(f.GetValue(from), map, engine);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, bool engine) {
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array a = v as Array;
			if (a != null && a.Rank == 1) {
				Array b = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, true), i);
				return b;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) l.Add(CopyValue(x, map, true));
				return l;
			}
			return engine ? v : Skip;
		}

		// ---- the OnGUI pass ----
		// Scripts are drawn in order of GUI.depth (higher first, so lower depth is on top), then as added. A tap's
		// release is offered first to the topmost script; the first Button holding the point takes it.
		static void GuiPass() {
			List<MonoBehaviour> list = Scripts().Where(b => b.started && Running(b) && Find(b.GetType(), "OnGUI", false) != null)
				.OrderByDescending(b => b.guiDepth).ToList();
			List<Drawn>[] parts = new List<Drawn>[list.Count];
			GUI.tap = Input.Released();
			for (int i = list.Count - 1; i >= 0; i--) {
				parts[i] = new List<Drawn>();
				if (!Running(list[i])) continue;
				GUI.Begin(list[i], parts[i]);
				Send(list[i], "OnGUI");
				GUI.End();
			}
			GUI.tap = null;
			lastFrame = parts.SelectMany(p => p).ToList();
		}
	}
}
