// Stand-in for the Unity 4 engine (UnityEngine): Application (an Android device whose network reaches only the game
// server's stand-in on this machine), SystemInfo,
// Debug (to standard error and Engine.Log) and PlayerPrefs (kept in one file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Application, SystemInfo, Debug and PlayerPrefs answer from fixed values or from this
	/// machine; every Debug call ends in Engine.WriteLog. PlayerPrefs' static constructor fills a
	/// dictionary from the file, every Get and Set works only on that dictionary, and Save writes
	/// it back with its keys sorted.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Spanish, Unknown }

	public static class Application {
		/// <summary>
		/// Always Android here, whatever machine runs it, whereas Unity reports the platform the
		/// player really runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		// The device reaches only this machine: reachable while the game server's address ($RICHMAN_SERVER, a loopback
		// address) takes a connection.
		public static NetworkReachability internetReachability {
			get {
				Uri u;
				if (!Uri.TryCreate(Environment.GetEnvironmentVariable("RICHMAN_SERVER") ?? "", UriKind.Absolute, out u) || !u.IsLoopback)
					return NetworkReachability.NotReachable;
				try {
					using (System.Net.Sockets.TcpClient c = new System.Net.Sockets.TcpClient()) {
						if (c.ConnectAsync(u.Host, u.Port).Wait(1000)) return NetworkReachability.ReachableViaLocalAreaNetwork;
					}
				} catch (Exception) { }
				return NetworkReachability.NotReachable;
			}
		}
		/// <summary>
		/// Fixed false here, whereas Unity gives true when running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always English here, whereas Unity reports the device's own language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string persistentDataPath {
			get {
				string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".richman", "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		// Ends the program after the host's current command (Engine.QuitRequested).
		public static void Quit() { Engine.QuitRequested = true; }
		// The browser opens the url: its address is printed to standard error, and the last one kept here for the tests.
		public static void OpenURL(string url) {
			Console.Error.WriteLine("browser: " + url);
			lastOpenedURL = url;
		}
		public static string lastOpenedURL { get; internal set; }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceUniqueIdentifier {
			get {
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}

	public static class Debug {
		public static void Log(object message) { Engine.WriteLog(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// The context object is ignored here, whereas Unity uses it to point at that object in the
		/// editor's console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.WriteLog("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.WriteLog("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Engine.WriteLog("Exception: " + exception); }
		/// <summary>
		/// Always true here, whereas Unity gives true only in development builds and the editor.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
	}

	// Kept in one file: $RICHMAN_PREFS, or ~/.richman/playerprefs.txt; one key a line, "type<TAB>key<TAB>value"
	// with \\, \t, \n and \r escaped. Read at start (and on Engine.Reset), written on Save (the host saves at quit).
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static PlayerPrefs() { Load(); }

		static string FilePath {
			get {
				string p = Environment.GetEnvironmentVariable("RICHMAN_PREFS");
				if (!string.IsNullOrEmpty(p)) return p;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".richman", "playerprefs.txt");
			}
		}
		internal static void Load() {
			values.Clear();
			string file = FilePath;
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), v = Unescape(f[2]);
				int i;
				float x;
				if (f[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i;
				else if (f[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) values[key] = x;
				else if (f[0] == "s") values[key] = v;
			}
		}
		public static void Save() {
			string file = FilePath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(file));
			Directory.CreateDirectory(dir);
			List<string> keys = new List<string>(values.Keys);
			keys.Sort(StringComparer.Ordinal);
			StringBuilder sb = new StringBuilder();
			foreach (string k in keys) {
				object v = values[k];
				string type = v is int ? "i" : v is float ? "f" : "s";
				string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(k)).Append('\t').Append(Escape(text)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString(), new UTF8Encoding(false));
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else sb.Append(c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		// A key stored with another type reads as the default, as in Unity.
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}
}
