using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of the game's components: the life-cycle hooks the views override, taps on the board sprites,
/// and the helpers that build the ex2D world (atlases, prefabs, sprites, sprite clips) from Resources.
/// </summary>
public class ViewBase : MonoBehaviour {
	public bool userInteractionEnabled = true;

	static List<exSprite> touchSprites = new List<exSprite>(); //made by createTouchExSprite
	static Dictionary<string, exAtlas> atlases = new Dictionary<string, exAtlas>();

	protected virtual void Start() {
	}

	//a press or a release on a touch sprite reaches touchDown / touchUp
	protected virtual void Update() {
		bool down = Input.GetMouseButtonDown(0);
		if (!down && !Input.GetMouseButtonUp(0)) return;
		GameObject obj = touchedSprite();
		if (obj == null) return;
		if (down) touchDown(obj);
		else touchUp(obj);
	}

	protected virtual void OnDisable() {
	}

	protected virtual void OnDestroy() {
	}

	protected virtual void touchUp(GameObject obj) {
	}

	protected virtual void touchDown(GameObject obj) {
	}

	//the touch sprite under the pointer (the nearest one when they overlap), or null
	static GameObject touchedSprite() {
		Camera cam = Camera.mainCamera;
		if (cam == null) return null;
		Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
		exSprite hit = null;
		touchSprites.RemoveAll(s => s == null);
		foreach (exSprite s in touchSprites) {
			Vector3 o = s.transform.position;
			if (!s.gameObject.active || (hit != null && o.z >= hit.transform.position.z)) continue;
			int a = (int)s.anchor; //TopLeft..BotRight: column a%3, row a/3
			float w = s.width * s.transform.localScale.x, h = s.height * s.transform.localScale.y;
			float left = o.x - w * (a % 3) / 2f, top = o.y + h * (a / 3) / 2f; //world y points up
			if (Mathf.Min(left, left + w) <= p.x && p.x <= Mathf.Max(left, left + w)
				&& Mathf.Min(top, top - h) <= p.y && p.y <= Mathf.Max(top, top - h)) hit = s;
		}
		return hit == null ? null : hit.gameObject;
	}

	//atlases live at the top of Resources, loaded once
	public static exAtlas loadAtlas(string atlasName) {
		exAtlas atlas;
		if (!atlases.TryGetValue(atlasName, out atlas) || atlas == null) {
			atlas = Resources.Load(atlasName, typeof(exAtlas)) as exAtlas;
			atlases[atlasName] = atlas;
		}
		return atlas;
	}

	public static exAtlas loadAtlasOrigin(string atlasName) {
		return loadAtlas(atlasName);
	}

	//the atlas when it holds imageName, else null
	public static exAtlas loadAtlasNormal(string atlasName, string imageName) {
		exAtlas atlas = loadAtlas(atlasName);
		return atlas != null && atlas.GetIndexByName(imageName) != -1 ? atlas : null;
	}

	//the suit's variant of an atlas (its name prefixed with the suit, e.g. "xms_"), else the atlas itself
	public static exAtlas loadAtlasByCondis(string atlasName, string condis, object extra = null) {
		exAtlas atlas = string.IsNullOrEmpty(condis) ? null : loadAtlas(condis + atlasName);
		return atlas != null ? atlas : loadAtlas(atlasName);
	}

	public static GameObject loadPrefab(string prefabName) {
		return Resources.Load(prefabName, typeof(GameObject)) as GameObject;
	}

	//a new sprite object showing an atlas element; the elements are the retina ("@2x") images
	public static exSprite createExSprite(string imageName, string objectName, exAtlas atlas, exPlane.Anchor anchor) {
		if (atlas == null) return null;
		if (!imageName.EndsWith("@2x")) imageName += "@2x";
		int index = atlas.GetIndexByName(imageName);
		if (index == -1) return null;
		GameObject obj = new GameObject();
		obj.name = objectName;
		exSprite sprite = obj.AddComponent<exSprite>();
		sprite.anchor = anchor;
		sprite.SetSprite(atlas, index);
		return sprite;
	}

	//a sprite that taps reach (touchDown / touchUp)
	public static exSprite createTouchExSprite(string imageName, string objectName, exAtlas atlas, exPlane.Anchor anchor) {
		exSprite sprite = createExSprite(imageName, objectName, atlas, anchor);
		if (sprite != null) touchSprites.Add(sprite);
		return sprite;
	}

	public exSprite getSprite(GameObject obj) {
		return obj.GetComponent<exSprite>();
	}

	public void setSpriteImage(GameObject obj, exAtlas atlas, string imageName) {
		getSprite(obj).SetSprite(atlas, atlas.GetIndexByName(imageName));
	}

	public static exSpriteAnimClip createSpriteAniClip(float frameTime, WrapMode wrapMode, exAtlas atlas, string[] frameNames) {
		exSpriteAnimClip clip = new exSpriteAnimClip();
		clip.wrapMode = wrapMode;
		foreach (string frameName in frameNames) {
			exSpriteAnimClip.FrameInfo frame = new exSpriteAnimClip.FrameInfo();
			frame.atlas = atlas;
			frame.index = atlas.GetIndexByName(frameName);
			frame.length = frameTime;
			clip.frameInfos.Add(frame);
		}
		return clip;
	}

	//makes the clip the sprite's default animation (it is not started)
	public void updateSpriteAnimation(GameObject obj, exSpriteAnimClip clip) {
		exSpriteAnimation anim = getSprite(obj).spanim;
		anim.defaultAnimation = clip;
		anim.AddAnimation(clip);
	}

	public Vector3 v3(float x, float y, float z) {
		return new Vector3(x, y, z);
	}

	public static Vector3 _v3(float x, float y, float z) {
		return new Vector3(x, y, z);
	}

	//map coordinates (y down) to the world (y up)
	public Vector3 vt3(float x, float y, float z) {
		return new Vector3(transX(x), transY(y), z);
	}

	public float transX(float x) {
		return x;
	}

	public float transY(float y) {
		return -y;
	}

	//where the asset bundles are downloaded from (only the asset-bundle sale modes use them): the game server
	public static string getAssetBundleURL() {
		return Globals.serverURL + "assetbundles/";
	}
}
