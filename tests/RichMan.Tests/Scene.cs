using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds the first scene as the host does, on a fresh PlayerPrefs file and a fixed seed, and drives it.
static class Scene {
	/// <summary>
	/// Every "Exception" line the engine logs is kept here. Each test ends by asserting that the
	/// list is empty.
	/// </summary>
	public static readonly List<string> Exceptions = new List<string>();

	static Scene() {
		// A static constructor, so the handler is added once per process however many scenes are
		// started.
		Engine.Log += line => { if (line.StartsWith("Exception")) Exceptions.Add(line); };
	}

	public static void Start(MySettings.SALE_MODE mode = MySettings.SALE_MODE._SALE_NORMAL_, int seed = 1) {
		// One prefs file per process, deleted first, so each Start is a fresh install.
		string prefs = Path.Combine(Path.GetTempPath(), "richman-test-" + Environment.ProcessId + ".txt");
		File.Delete(prefs);
		Environment.SetEnvironmentVariable("RICHMAN_PREFS", prefs);
		Environment.SetEnvironmentVariable("RICHMAN_SEED", "" + seed);
		// The seed goes both to the environment and to Constants.rand, so a run repeats.
		Constants.rand = new System.Random(seed);
		MySettings.APP_SALE_MODE = mode;
		Engine.Reset();
		Exceptions.Clear();
		Host.BuildScene();
		Engine.Frame();
	}

	// Quits as the host does (PlayerPrefs saved to the file) and starts again on the same file.
	public static void Restart() {
		// Without Save the prefs written since Start would not reach the file the restarted scene
		// reads.
		PlayerPrefs.Save();
		// Always reseeded with 1, whatever seed Start was given.
		Constants.rand = new System.Random(1);
		Engine.Reset();
		Host.BuildScene();
		Engine.Frame();
	}

	public static Drawn Find(string kind, string name) {
		// FindLast gives the last match in the frame, which is the one drawn on top.
		return Engine.LastFrame.FindLast(d => d.Kind == kind && d.Name == name);
	}

	// Taps the centre of the last frame's button named NAME, as the host's `press` does, then lets a second pass.
	public static void Press(string name) {
		Drawn d = Find("button", name);
		Assert.True(d != null, "no button " + name + " in the last frame");
		Engine.Tap(d.Rect.center.x, d.Rect.center.y, name);
		Engine.Run(0.5f);
	}
	// Runs frames until the condition holds (true) or the simulated seconds pass (false).
	public static bool Until(Func<bool> condition, float seconds) {
		// 30 frames per simulated second, so 5 s allows 150 frames. The condition is checked once
		// more after the last frame.
		for (int i = 0; i < seconds * 30; i++) {
			if (condition()) return true;
			Engine.Frame();
		}
		return condition();
	}

	// Play, New game with the default rules (3 players, one human: character 0) on the map page `page`
	// (0 Taiwan, 1 China), until the human's dice board is up.
	public static void NewGame(int page = 0, int seed = 1) {
		Start(MySettings.SALE_MODE._SALE_NORMAL_, seed);
		Press("menu_btn_play");
		Press("menu_play");
		Engine.Run(1.5f);
		for (int i = 0; i < page; i++) {
			Engine.Tap(885, 163);
			Engine.Run(1);
		}
		Press("menu_next");
		Engine.Run(1.5f);
		Press("menu_next");
		Assert.True(Until(() => Find("button", "dice_board") != null, 90), "the human's turn never came");
	}
}
