// Stand-in for iTween (the community tweening script): MoveTo / MoveFrom of a GameObject's position over "time" seconds
// of simulated time (an iTween component on the target moves it in Update), then its "oncomplete" message is sent
// to "oncompletetarget" (or the target) with "oncompleteparams".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeInQuart, easeInQuint }

	Vector3 from, to;
	float time, elapsed;
	EaseType ease = EaseType.linear;
	Hashtable args;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Vector3 start = target.transform.position;
		add(target, args, start, goal(start, args));
	}

	public static void MoveFrom(GameObject target, Hashtable args) {
		Vector3 end = target.transform.position;
		Vector3 start = goal(end, args);
		target.transform.position = start;
		add(target, args, start, end);
	}

	/// <summary>
	/// Reads only "x", "y" and "z"; real iTween also takes a "position" argument, which this stub
	/// ignores.
	/// </summary>
	static Vector3 goal(Vector3 position, Hashtable args) {
		if (args.Contains("x")) position.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) position.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) position.z = Convert.ToSingle(args["z"]);
		return position;
	}

	static void add(GameObject target, Hashtable args, Vector3 from, Vector3 to) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		// Only an EaseType value is read and the default stays linear; real iTween also accepts
		// the ease name as a string and defaults to easeOutExpo.
		if (args["easetype"] is EaseType) tween.ease = (EaseType)args["easetype"];
	}

	void Update() {
		if (args == null) return;
		elapsed += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
		switch (ease) {
			case EaseType.easeInQuart: t = t * t * t * t; break;
			case EaseType.easeInQuint: t = t * t * t * t * t; break;
		}
		transform.position = Vector3.Lerp(from, to, t);
		if (elapsed < time) return;
		Hashtable done = args;
		args = null;
		Destroy(this);
		if (done.Contains("oncomplete")) {
			GameObject receiver = done["oncompletetarget"] as GameObject ?? gameObject;
			if (done.Contains("oncompleteparams")) receiver.SendMessage((string)done["oncomplete"], done["oncompleteparams"]);
			else receiver.SendMessage((string)done["oncomplete"]);
		}
	}
}
