// Stand-in for the Unity 4 engine (UnityEngine): Resources (files under the build output's Resources/ folder; art
// the repository lacks is served blank), TextAsset, Texture/Texture2D, AssetBundle/Caching, and WWW/WWWForm (no network:
// every request ends at once with an error).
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
		// TextAsset; a blank 64x64 texture for Texture; a blank prefab for GameObject; a blank new one of other types.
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
			else if (type == typeof(GameObject)) o = GameObject.Blank(name);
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

	// No bundle is ever downloaded here; an AssetBundle holds nothing.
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
	}

	// This machine has no network: a request is done at once, with the error "no network" and nothing received.
	public class WWW : IDisposable {
		readonly string _url;
		public WWW(string url) { _url = url; }
		public WWW(string url, WWWForm form) { _url = url; }
		public WWW(string url, byte[] postData) { _url = url; }
		public WWW(string url, byte[] postData, Hashtable headers) { _url = url; }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public string url { get { return _url; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return "no network"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public Texture2D texture { get { return new Texture2D(8, 8); } }
		public AssetBundle assetBundle { get { return null; } }
		public void Dispose() { }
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
