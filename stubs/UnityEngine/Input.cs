// Stand-in for the Unity 4 engine (UnityEngine): Time (simulated, 30 frames a second), Screen (960 x 640) and
// Input (the mouse as the host's taps and drags move it, a key the host presses; no touches, no tilt).
using System;

namespace UnityEngine {
	public static class Time {
		internal static double now, real;
		static int frames;
		static float delta = Engine.FrameTime, scale = 1f;
		public static float time { get { return (float)now; } }
		public static float timeSinceLevelLoad { get { return (float)now; } }
		public static float deltaTime { get { return delta; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get { return frames; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
		internal static void Step() {
			delta = Engine.FrameTime * scale;
			now += delta;
			real += Engine.FrameTime;
			frames++;
		}
		internal static void Reset() {
			now = real = 0;
			frames = 0;
			delta = Engine.FrameTime;
			scale = 1f;
		}
	}

	public static class Screen {
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Home = 278, Menu = 319 }

	public static class Input {
		static Vector3 pos, last, pressAt;
		static Vector3? moveTo;
		static bool down, held, up, pressNext, releaseNext;
		static KeyCode keyDown, keyNext;

		// Pixels with the origin at the bottom left, as in Unity.
		public static Vector3 mousePosition { get { return pos; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		// "Mouse X" / "Mouse Y": the mouse's move since the last frame, a tenth of a pixel a unit.
		public static float GetAxis(string axisName) {
			if (axisName == "Mouse X") return (pos.x - last.x) * 0.1f;
			if (axisName == "Mouse Y") return (pos.y - last.y) * 0.1f;
			return 0f;
		}
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKey(KeyCode key) { return false; }

		internal static void Press(Vector3 p) { pressAt = p; pressNext = true; }
		internal static void Release() { releaseNext = true; }
		internal static void Move(Vector3 p) { moveTo = p; }
		internal static void Key(KeyCode key) { keyNext = key; }
		internal static void Step() {
			last = pos;
			down = up = false;
			keyDown = keyNext;
			keyNext = KeyCode.None;
			if (moveTo.HasValue) pos = moveTo.Value;
			moveTo = null;
			if (pressNext) {
				pressNext = false;
				pos = last = pressAt;
				down = held = true;
			} else if (releaseNext) {
				releaseNext = false;
				up = true;
				held = false;
			}
		}
		// The point (GUI coordinates, top-left origin) where the mouse button was let go this frame.
		internal static Vector2? Released() { return up ? new Vector2(pos.x, Screen.height - pos.y) : (Vector2?)null; }
		internal static void Reset() {
			pos = last = pressAt = Vector3.zero;
			moveTo = null;
			down = held = up = pressNext = releaseNext = false;
			keyDown = keyNext = KeyCode.None;
		}
	}
}
