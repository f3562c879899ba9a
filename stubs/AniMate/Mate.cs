// Stand-in for AniMate (the community tweening script, `Ani.Mate`): To / From move the named Vector3 members of an object
// (e.g. a Transform's "position") over `duration` seconds of simulated time; Stop ends the object's moves where they are.
// Each move is a Mate component on the object's GameObject, stepping in Update.
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Ani {
	public class Mate : MonoBehaviour {
		object target;
		string member;
		Vector3 from, to;
		float duration, elapsed;

		public static void To(object obj, float duration, Hashtable properties) {
			foreach (DictionaryEntry entry in properties) {
				string member = (string)entry.Key;
				add(obj, member, duration, get(obj, member), (Vector3)entry.Value);
			}
		}

		public static void From(object obj, float duration, Hashtable properties) {
			foreach (DictionaryEntry entry in properties) {
				string member = (string)entry.Key;
				Vector3 end = get(obj, member);
				set(obj, member, (Vector3)entry.Value);
				add(obj, member, duration, (Vector3)entry.Value, end);
			}
		}

		public static void Stop(object obj) {
			foreach (Mate mate in owner(obj).GetComponents<Mate>()) {
				if (mate.target == obj) {
					mate.target = null;
					Destroy(mate);
				}
			}
		}

		static GameObject owner(object obj) {
			return obj is GameObject ? (GameObject)obj : ((Component)obj).gameObject;
		}

		static void add(object obj, string member, float duration, Vector3 from, Vector3 to) {
			Mate mate = owner(obj).AddComponent<Mate>();
			mate.target = obj;
			mate.member = member;
			mate.from = from;
			mate.to = to;
			mate.duration = duration;
		}

		static Vector3 get(object obj, string member) {
			PropertyInfo property = obj.GetType().GetProperty(member);
			if (property != null) return (Vector3)property.GetValue(obj, null);
			return (Vector3)obj.GetType().GetField(member).GetValue(obj);
		}

		static void set(object obj, string member, Vector3 value) {
			PropertyInfo property = obj.GetType().GetProperty(member);
			if (property != null) property.SetValue(obj, value, null);
			else obj.GetType().GetField(member).SetValue(obj, value);
		}

		void Update() {
			if (target == null) return;
			elapsed += Time.deltaTime;
			set(target, member, Vector3.Lerp(from, to, duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f));
			if (elapsed >= duration) {
				target = null;
				Destroy(this);
			}
		}
	}
}
