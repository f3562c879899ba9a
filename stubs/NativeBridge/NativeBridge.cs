// Stand-in for the native (Java/Objective-C) side of the device plugins: their answers reach the game
// on a later frame, as UnitySendMessage(objectName, method, text) or a call of a C# callback would.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NativeBridge : MonoBehaviour {
	static NativeBridge runner;
	readonly List<Action> pending = new List<Action>();

	// run the callback on the next frame
	public static void Later(Action callback) {
		if (runner == null) {
			runner = new GameObject("NativeBridge").AddComponent<NativeBridge>();
		}
		runner.pending.Add(callback);
	}

	// UnitySendMessage: GameObject.Find(objectName).SendMessage(method, text) on the next frame
	public static void SendMessage(string objectName, string method, string text) {
		Later(() => {
			GameObject target = GameObject.Find(objectName);
			if (target != null) {
				target.SendMessage(method, text);
			}
		});
	}

	void Update() {
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action callback in now) {
			callback();
		}
	}
}
