// Stand-in for the Unity 4 engine (UnityEngine): Object, the root of engine objects, and the small types beside it
// (yield instructions, ScriptableObject, attributes). Written from the game's calls; see Engine.cs for the frame loop.
using System;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int lastId;
		[NonSerialized] internal int id = ++lastId;
		[NonSerialized] internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object compares equal to null and tests false, as in Unity.
		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return id; }

		// Destroy happens at the end of the current frame phase (OnDisable, then OnDestroy); with t, after t seconds.
		public static void Destroy(Object obj) { Engine.Doom(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Doom(obj, t); }
		public static void DestroyObject(Object obj) { Engine.Doom(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Engine.Doom(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { }

		// A copy of the object (a GameObject with its components and children); Awake runs on the copies.
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) { return Engine.SceneObjects(type).ToArray(); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine, as returned by StartCoroutine; yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator routine;
		internal string method;
		internal object wait;
		internal double resumeAt;
		internal bool done;
		internal int stepped = -1;
		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
