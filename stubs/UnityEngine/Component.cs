// Stand-in for the Unity 4 engine (UnityEngine): Component, Behaviour and MonoBehaviour (Invoke and coroutines by
// name; the frame loop that calls Awake/Start/Update/OnGUI... is in Engine.cs).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken, ready, started, enableSent;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name {
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}
		public string tag { get { return go.tag; } set { go.tag = value; } }
		/// <summary>
		/// CompareTag here only compares the strings; Unity also reports a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }

		// Unity 4 shortcuts, and the Unity 3 `active` of the component's GameObject.
		public Camera camera { get { return go.camera; } }
		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public bool active { get { return go.active; } set { go.active = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		bool _enabled = true;
		// Turning a script on or off runs its OnEnable / OnDisable (when its GameObject is active).
		public bool enabled {
			get { return _enabled; }
			set {
				_enabled = value;
				if (this is MonoBehaviour) Engine.Sync((MonoBehaviour)this);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal int guiDepth;
		public bool useGUILayout = true;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, 0f, false); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate, true); }
		public void CancelInvoke() { Engine.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return Engine.Invoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.Invoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Engine.Find(GetType(), methodName, true);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator e = Engine.Call(this, m, m.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
			return Engine.StartRoutine(this, e, methodName);
		}
		// As in Unity 4, stopping by name stops only the coroutines started by name.
		public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopRoutines(this, null, routine); }
		public void StopAllCoroutines() { Engine.StopRoutines(this, null, null); }

		public static void print(object message) { Debug.Log(message); }
	}
}
