// Stand-in for the Unity 4 engine (UnityEngine): Camera (orthographic maths on the 960 x 640 screen), Renderer,
// Material/Shader, Animation (no clips), and sound that plays silently but keeps its state.
namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;

		// The first enabled camera tagged MainCamera (`mainCamera` is Unity 3's name for it).
		public static Camera main {
			get {
				foreach (GameObject g in Engine.objects.ToArray()) {
					if (g.destroyed || g.tag != "MainCamera" || !g.activeInHierarchy) continue;
					foreach (Component c in g.components) if (c is Camera && ((Camera)c).enabled && !c.destroyed) return (Camera)c;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		// World units per screen pixel, for an orthographic camera looking down +z from its transform's position.
		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
		// Screen points are pixels with the origin at the bottom left; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Shader : Object {
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
		// Visible when it is on, its object is active and its position lies in the main camera's view.
		public bool isVisible {
			get {
				Camera cam = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || go.isAsset || cam == null) return false;
				Vector3 s = cam.WorldToScreenPoint(transform.position);
				return s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
			}
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	// No animation clips exist here: Play finds none, returns false and nothing plays.
	public sealed class Animation : Behaviour {
		public WrapMode wrapMode;
		public bool playAutomatically = true;
		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }
		public bool Play() { return false; }
		public bool Play(string animation) { return false; }
		public void Stop() { }
		public void Stop(string name) { }
	}

	public class AudioClip : Object {
		public float length { get { return 0f; } }
	}

	// Silent: Play/Stop/Pause only keep the state; isPlaying is true from Play until Stop or Pause.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, mute, playOnAwake = true;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; time = 0; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		public static bool pause;
	}
}
