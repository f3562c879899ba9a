// Stand-in for the Unity 4 engine (UnityEngine): GameObject, a named holder of components in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Holds an object's components in a list that starts with its Transform, registers every
	/// object not loaded as an asset in Engine.objects, and hands activation, new components and
	/// messages to Engine. An object marked blank stands in for a missing prefab: a GetComponent or
	/// GetComponentInChildren that finds nothing creates the component there, and Blank builds such
	/// an asset from a list of script names.
	/// </summary>
	public sealed class GameObject : Object {
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal bool isAsset;   // loaded from Resources: not in the scene, no callbacks
		[NonSerialized] internal bool blank;     // a prefab the repository lacks: GetComponent<T>() adds a blank T
		Transform _transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset) {
			this.name = name;
			isAsset = asset;
			_transform = new Transform();
			_transform.go = this;
			_transform.awoken = _transform.ready = true;
			this.components.Add(_transform);
			if (!asset) Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// Activation: `active` is the Unity 3 name that Unity 4 still accepts.
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy {
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			List<Component> tree = new List<Component>();
			Collect(tree);
			foreach (Component c in tree) if (c is MonoBehaviour) Engine.Sync((MonoBehaviour)c);
		}
		public void SetActiveRecursively(bool state) {
			foreach (Transform t in transform.children.ToArray()) t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}
		internal void Collect(List<Component> into) {
			into.AddRange(components);
			foreach (Transform t in transform.children) t.gameObject.Collect(into);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		// Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) {
			Type t = Engine.TypeNamed(className);
			if (t == null) { Debug.LogError("AddComponent: no script class named '" + className + "'."); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type) {
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent: cannot add '" + type.Name + "' to " + name);
				return null;
			}
			if (type == typeof(Transform)) return transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && FindComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (!isAsset) Engine.Awaken(c);
			return c;
		}

		Component FindComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		Component BlankOrNull(Type type) {
			if (!blank || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
			Component c = AddComponent(type);
			// the prefab's parts that the component links to (public fields of a component type) are blank parts too:
			// a child object each, holding a blank one of that type
			foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)) {
				if (f.IsInitOnly || f.FieldType.IsAbstract || !typeof(Component).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null) continue;
				f.SetValue(c, BlankPart(f.Name, f.FieldType));
			}
			return c;
		}
		Component BlankPart(string name, Type type) {
			GameObject part = new GameObject(name, isAsset);
			part.blank = true;
			part.transform.parent = transform;
			return part.AddComponent(type);
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return FindComponent(type) ?? BlankOrNull(type); }
		public Component GetComponent(string type) {
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component {
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)c);
			return list.ToArray();
		}
		public Component[] GetComponents(Type type) {
			List<Component> list = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) {
			List<Component> found = InChildren(type, false, true);
			return found.Count > 0 ? found[0] : BlankOrNull(type);
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			List<Component> found = InChildren(typeof(T), includeInactive, false);
			// asked for all its parts of a type, a blank prefab gets three blank child parts: the most the one caller (LandInfoView)
			// reads; their names are unknown (named after the type), so the roles it finds by name fall back to the first part
			if (found.Count == 0 && blank && !typeof(T).IsAbstract)
				for (int i = 1; i <= 3; i++) found.Add(BlankPart(typeof(T).Name + " " + i, typeof(T)));
			return found.ConvertAll(c => (T)c).ToArray();
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			return InChildren(type, includeInactive, false).ToArray();
		}
		List<Component> InChildren(Type type, bool includeInactive, bool first) {
			List<Component> found = new List<Component>();
			if (!includeInactive && !activeInHierarchy && !isAsset) return found;
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) { found.Add(c); if (first) return found; }
			foreach (Transform t in transform.children) {
				found.AddRange(t.gameObject.InChildren(type, includeInactive, first));
				if (first && found.Count > 0) return found;
			}
			return found;
		}

		// Messages, by method name (private and inherited methods too).
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
			if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object value) {
			bool any = Engine.Message(this, methodName, value);
			foreach (Transform t in transform.children.ToArray())
				if (t.gameObject.activeInHierarchy) any |= t.gameObject.Broadcast(methodName, value);
			return any;
		}

		// Finding objects in the scene (active ones only, as in Unity).
		public static GameObject Find(string name) {
			// This compares the whole name only, whereas Unity treats a name containing '/' as a
			// path down the hierarchy.
			foreach (GameObject g in Engine.objects.ToArray()) if (g.name == name && !g.destroyed && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// A tag that was never defined gives an empty array here, whereas Unity throws a
			// UnityException.
			return Engine.objects.FindAll(g => g.tag == tag && !g.destroyed && g.activeInHierarchy).ToArray();
		}

		// scripts: a text resource naming the scripts that the prefab carries, one class name a line
		internal static GameObject Blank(string name, TextAsset scripts = null) {
			GameObject g = new GameObject(name, true);
			g.blank = true;
			if (scripts != null) foreach (string s in scripts.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) g.AddComponent(s);
			return g;
		}
	}
}
