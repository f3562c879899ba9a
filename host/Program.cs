// The program's start: builds the first scene's one object, then runs frames and reads commands from standard input,
// one a line, answering each with "ok" or an error line:
//   wait S        run S seconds of simulated time (30 frames a second)
//   tap X Y       press and release at X, Y on the 960 x 640 screen (top-left origin), over two frames
//   press NAME    tap the centre of the button drawn in the last frame whose image name (or text) is NAME; that button
//                 answers even under another one
//   key NAME      a key (a KeyCode name, e.g. Escape: the Android back key) down for one frame
//   drag X1 Y1 X2 Y2  press at X1, Y1, move to X2, Y2 over ten frames, release there
//   screen        print the ex2D sprite fonts shown (text TEXT x y w h), then what the last frame drew, one line each:
//                 button|image|label NAME-or-TEXT x y w h
//   quit          (or the end of input) save PlayerPrefs and end
//   server on|off start or stop the game server's stand-in (with --server)
// Options: --sale-mode NAME sets MySettings.APP_SALE_MODE before the scene is built; --server starts the game server's
// stand-in in this process at $RICHMAN_SERVER (set to a free loopback port when unset). Debug.Log lines go to standard error.
using System;
using System.Globalization;
using UnityEngine;

public static class Host {
	static GameServer server;

	// The first scene: the main camera carrying Camera (orthographic, 320 world units from the centre to the top,
	// one unit a pixel), RootViewController and ViewPlay, in that order.
	public static GameObject BuildScene() {
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 320;
		go.AddComponent<RootViewController>();
		go.AddComponent<ViewPlay>();
		return go;
	}

	static int Main(string[] args) {
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--sale-mode" && i + 1 < args.Length) {
				try {
					MySettings.APP_SALE_MODE = (MySettings.SALE_MODE)Enum.Parse(typeof(MySettings.SALE_MODE), args[++i]);
				} catch (ArgumentException) {
					Console.Error.WriteLine("unknown sale mode: " + args[i]);
					return 2;
				}
			} else if (args[i] == "--server") {
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RICHMAN_SERVER")))
					Environment.SetEnvironmentVariable("RICHMAN_SERVER", GameServer.FreeUrl());
				server = new GameServer(Environment.GetEnvironmentVariable("RICHMAN_SERVER"));
			} else {
				Console.Error.WriteLine("usage: RichManHost [--sale-mode NAME] [--server]");
				return 2;
			}
		}
		BuildScene();
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0) continue;
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			if (cmd == "quit") break;
			Console.Out.WriteLine(Command(cmd, rest));
		}
		PlayerPrefs.Save();
		return 0;
	}

	static string Command(string cmd, string rest) {
		string[] a = rest.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		switch (cmd) {
		case "wait":
			if (a.Length != 1 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || x < 0)
				return "error: usage: wait SECONDS";
			Engine.Run(x);
			return "ok";
		case "tap":
			if (a.Length != 2 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				return "error: usage: tap X Y";
			Engine.Tap(x, y);
			return "ok";
		case "press":
			Drawn hit = Engine.LastFrame.FindLast(d => d.Kind == "button" && d.Name == rest);
			if (hit == null) return "error: no button named '" + rest + "' in the last frame";
			Engine.Tap(hit.Rect.center.x, hit.Rect.center.y, rest);
			return "ok";
		case "key":
			KeyCode key;
			if (a.Length != 1 || !Enum.TryParse(a[0], out key)) return "error: usage: key NAME (a KeyCode name)";
			Engine.Key(key);
			return "ok";
		case "drag":
			float[] p = new float[4];
			for (int i = 0; i < 4; i++)
				if (a.Length != 4 || !float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i])) return "error: usage: drag X1 Y1 X2 Y2";
			Engine.Drag(p[0], p[1], p[2], p[3]);
			return "ok";
		case "screen":
			foreach (exSpriteFont f in UnityEngine.Object.FindObjectsOfType(typeof(exSpriteFont)))
				if (f.enabled && f.renderer.isVisible) Print("text", f.text, Place(f));
			foreach (Drawn d in Engine.LastFrame) Print(d.Kind, d.Name, d.Rect);
			return "ok";
		case "server":
			if (server == null || (rest != "on" && rest != "off")) return "error: usage: server on|off (with --server)";
			if (rest == "on") server.Start();
			else server.Stop();
			return "ok";
		default:
			return "error: unknown command '" + cmd + "'";
		}
	}

	static void Print(string kind, string name, Rect r) {
		Console.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:0.##} {3:0.##} {4:0.##} {5:0.##}",
			kind, name.Replace("\r", "").Replace("\n", "\\n"), r.x, r.y, r.width, r.height));
	}

	// A sprite font's text on the screen (top-left origin): its size as a GUI label of the font's size would measure it,
	// scaled as the sprite is and placed by its anchor (column anchor % 3, row anchor / 3) at its position.
	static Rect Place(exSpriteFont f) {
		Vector2 size = new GUIStyle { fontSize = f.fontInfo.size }.CalcSize(new GUIContent(f.text));
		float w = size.x * f.transform.lossyScale.x, h = size.y * f.transform.lossyScale.y;
		Vector3 o = f.transform.position;
		int a = (int)f.anchor;
		Vector3 topLeft = new Vector3(o.x - w * (a % 3) / 2f, o.y + h * (a / 3) / 2f, o.z);
		Vector3 p = Camera.main.WorldToScreenPoint(topLeft), q = Camera.main.WorldToScreenPoint(topLeft + new Vector3(w, -h, 0));
		return Rect.MinMaxRect(p.x, Screen.height - p.y, q.x, Screen.height - q.y);
	}
}
