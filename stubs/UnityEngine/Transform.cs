// Stand-in for the Unity 4 engine (UnityEngine): Transform, position/rotation/scale in a parent-child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] internal Vector3 lpos;
		[NonSerialized] internal Quaternion lrot = Quaternion.identity;
		[NonSerialized] internal Vector3 lscale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentT == null ? lpos : parentT.TransformPoint(lpos); }
			set { lpos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentT == null ? lrot : parentT.rotation * lrot; }
			set { lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies parent and local scale per axis and ignores rotation, so under a rotated
		/// parent with non-uniform scale this can differ from Unity, whose lossyScale comes from
		/// the full world matrix; TransformPoint and SetParent inherit the difference.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
		static Vector3 Divide(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulerAngles) { lrot = lrot * Quaternion.Euler(eulerAngles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		internal void SetParent(Transform p, bool keepWorld) {
			if (ReferenceEquals(p, parentT)) return;
			for (Transform t = p; t != null; t = t.parentT)
				if (ReferenceEquals(t, this)) { Debug.LogError("Can't make " + name + " a child of itself."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (keepWorld) {
				position = wp;
				rotation = wr;
				lscale = p == null ? ws : Divide(ws, p.lossyScale);
			}
			List<Component> tree = new List<Component>();
			go.Collect(tree);
			foreach (Component c in tree) if (c is MonoBehaviour) Engine.Sync((MonoBehaviour)c);
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) {
			for (Transform t = this; t != null; t = t.parentT) if (ReferenceEquals(t, p)) return true;
			return false;
		}
		public void DetachChildren() { foreach (Transform t in children.ToArray()) t.parent = null; }
		// A child by name, or by a path of names separated by '/'.
		public Transform Find(string name) {
			Transform at = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform t in at.children) if (t.name == part) { next = t; break; }
				if (next == null) return null;
				at = next;
			}
			return at;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
