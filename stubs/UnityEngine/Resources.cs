// Stand-in for the Unity 4 engine (UnityEngine): Resources (files under the build output's Resources/ folder; art
// the repository lacks is served blank), TextAsset, Texture/Texture2D, AssetBundle/Caching, and WWW/WWWForm (real HTTP
// to this machine's loopback only, e.g. the game-server stand-in; any other address answers "no network").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] TextFiles = { ".txt", ".bytes", ".xml", ".json", ".csv", ".htm", ".html", ".yaml" };
		static readonly string[] ImageFiles = { ".png", ".jpg", ".jpeg" };
		static readonly string[] SoundFiles = { ".ogg", ".wav", ".mp3" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		// A file of the path (any extension; names matched without regard to case): .txt/.bytes... as a TextAsset,
		// .png/.jpg as a Texture2D of the image's size, .ogg/.wav/.mp3 as an AudioClip. Missing: null for Object and
		// TextAsset; a blank 64x64 texture for Texture; a blank prefab for GameObject (carrying the scripts that a text file
		// of its name lists, one class name a line: LandInfo.txt); a blank new one of other types.
		public static Object Load(string path, Type systemTypeInstance) {
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (cache.TryGetValue(key, out o) && Object.Alive(o)) return o;
			o = FromFile(path, systemTypeInstance) ?? Blank(path, systemTypeInstance);
			if (o != null) cache[key] = o;
			return o;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object {
			return Engine.SceneObjects(typeof(T)).Concat(cache.Values.Where(o => o is T && Object.Alive(o))).Distinct().Cast<T>().ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { Clear(); return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) {
			foreach (string k in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(k);
		}
		internal static void Clear() { cache.Clear(); }

		static string Find(string path) {
			string at = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++) {
				if (!Directory.Exists(at)) return null;
				string dir = Directory.GetDirectories(at).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
				at = dir;
			}
			if (!Directory.Exists(at)) return null;
			string stem = parts[parts.Length - 1];
			return Directory.GetFiles(at).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta"));
		}
		static Object FromFile(string path, Type type) {
			string file = Find(path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object o = null;
			if (TextFiles.Contains(ext)) o = new TextAsset(File.ReadAllBytes(file));
			else if (ImageFiles.Contains(ext)) o = Texture2D.FromImage(File.ReadAllBytes(file));
			else if (SoundFiles.Contains(ext)) o = new AudioClip();
			if (o == null || !type.IsInstanceOfType(o)) return null;
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
		static Object Blank(string path, Type type) {
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object o = null;
			if (type == typeof(Object) || type == typeof(TextAsset) || type.IsAbstract) return null;
			if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(64, 64);
			else if (type == typeof(GameObject)) o = GameObject.Blank(name, Load<TextAsset>(path));
			else if (typeof(Component).IsAssignableFrom(type)) return GameObject.Blank(name).GetComponent(type);
			else if (type.GetConstructor(Type.EmptyTypes) != null || typeof(ScriptableObject).IsAssignableFrom(type)) o = (Object)Activator.CreateInstance(type, true);
			if (o != null) o.name = name;
			return o;
		}
	}

	public class TextAsset : Object {
		byte[] data;
		public TextAsset() { data = new byte[0]; }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		// UTF-8 without its byte order mark.
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	// Pixels are kept (blank, all clear, until set); nothing is drawn with them.
	public class Texture2D : Texture {
		Color[] pixels;
		public TextureFormat format = TextureFormat.RGBA32;
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }

		Color[] Pixels { get { return pixels ?? (pixels = new Color[Math.Max(0, width * height)]); } }
		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
		}
		public Color GetPixel(int x, int y) {
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return width > 0 && height > 0 ? Pixels[y * width + x] : Color.clear;
		}
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		public Color32[] GetPixels32() { return Pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < Math.Min(colors.Length, Pixels.Length); i++) Pixels[i] = colors[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		// A texture the size of a PNG or JPEG image (its pixels are not decoded); 64x64 when the size can't be read.
		internal static Texture2D FromImage(byte[] b) {
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return new Texture2D(BigEndian(b, 16, 4), BigEndian(b, 20, 4));
			for (int i = 2; i + 9 < b.Length; ) {
				if (b[i] != 0xFF) break;
				int marker = b[i + 1], len = BigEndian(b, i + 2, 2);
				if (marker >= 0xC0 && marker <= 0xC3) return new Texture2D(BigEndian(b, i + 7, 2), BigEndian(b, i + 5, 2));
				i += 2 + len;
			}
			return new Texture2D(64, 64);
		}
		static int BigEndian(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }
	}

	// An AssetBundle here holds nothing: a downloaded bundle is a blank placeholder.
	public class AssetBundle : Object {
		public Object mainAsset { get { return null; } }
		public bool Contains(string name) { return false; }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching {
		static long maxSpace = 4L << 30;
		public static long maximumAvailableDiskSpace { get { return maxSpace; } set { maxSpace = value; } }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool CleanCache() { return true; }
		// Bundles kept on disk (persistentDataPath/Cache), one file per bundle file name and CRC.
		internal static string PathOf(string url, uint crc) {
			string dir = Path.Combine(Application.persistentDataPath, "Cache");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, Path.GetFileName(new Uri(url).AbsolutePath) + "-" + crc.ToString("x8"));
		}
	}

	// The network reaches this machine only: a request to a loopback address (127.0.0.1, localhost) is real HTTP, sent at
	// once and taken in on the next frame (the engine waits for the answer then, up to 10 s); any other address ends at
	// once with the error "no network". A bundle is taken from the cache, or downloaded, checked against its CRC (CRC-32)
	// and cached.
	public class WWW : IDisposable {
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient(
			new System.Net.Http.HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		readonly string _url;
		System.Threading.Tasks.Task<System.Net.Http.HttpResponseMessage> pending;
		int sent;
		string _error;
		byte[] _bytes = new byte[0];
		string cacheFile;
		uint crc;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Hashtable headers) {
			_url = url;
			sent = Time.frameCount;
			Uri u;
			if (!Uri.TryCreate(url, UriKind.Absolute, out u) || !u.IsLoopback) { _error = "no network"; return; }
			var m = new System.Net.Http.HttpRequestMessage(postData == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, u);
			if (postData != null) {
				m.Content = new System.Net.Http.ByteArrayContent(postData);
				string type = headers != null && headers["Content-Type"] != null ? "" + headers["Content-Type"] : "application/x-www-form-urlencoded";
				m.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(type);
			}
			pending = client.SendAsync(m);
		}
		WWW(string url, AssetBundle cached) { _url = url; bundle = cached; }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) {
			string file = Uri.IsWellFormedUriString(url, UriKind.Absolute) ? Caching.PathOf(url, crc) : null;
			if (file != null && crc != 0 && File.Exists(file)) return new WWW(url, new AssetBundle { name = Path.GetFileName(file) });
			WWW w = new WWW(url);
			w.cacheFile = file;
			w.crc = crc;
			return w;
		}

		// Takes the answer in once the frame after the request has come.
		void Finish() {
			if (pending == null || Time.frameCount <= sent) return;
			try {
				System.Net.Http.HttpResponseMessage r = pending.Result;
				_bytes = r.Content.ReadAsByteArrayAsync().Result;
				if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (AggregateException e) {
				_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			pending = null;
			if (cacheFile == null || _error != null) return;
			if (crc != 0 && Crc32.Of(_bytes) != crc) { _error = "CRC mismatch"; return; }
			File.WriteAllBytes(cacheFile, _bytes);
			bundle = new AssetBundle { name = Path.GetFileName(cacheFile) };
		}
		public string url { get { return _url; } }
		public bool isDone { get { Finish(); return pending == null; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { Finish(); return _error; } }
		public string text { get { Finish(); return Encoding.UTF8.GetString(_bytes); } }
		public byte[] bytes { get { Finish(); return _bytes; } }
		public Texture2D texture { get { return new Texture2D(8, 8); } }
		public AssetBundle assetBundle { get { Finish(); return bundle; } }
		public void Dispose() { }
	}

	// CRC-32 (IEEE), as the bundles' versions give it.
	internal static class Crc32 {
		public static uint Of(byte[] data) {
			uint c = 0xFFFFFFFF;
			foreach (byte b in data) {
				c ^= b;
				for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (uint)-(int)(c & 1));
			}
			return ~c;
		}
	}

	public sealed class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public WWWForm() { }
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		// The fields as a url-encoded body.
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
		public Hashtable headers { get { Hashtable h = new Hashtable(); h["Content-Type"] = "application/x-www-form-urlencoded"; return h; } }
	}
}
