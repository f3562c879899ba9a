// Stand-in for the ex2D (v1) sprite components: exPlane (size and anchor), exSpriteBase, exSprite (an atlas element),
// exSpriteBorder (a 9-slice box), exSpriteFont (bitmap-font text) and the exBitmapFont asset.
// Nothing is rendered: the components keep the state the game reads back.
using UnityEngine;

[RequireComponent(typeof(Renderer))]	// a plane is drawn by its object's renderer (the game reads renderer.isVisible)
public class exPlane : MonoBehaviour {
	public enum Anchor {
		TopLeft, TopCenter, TopRight,
		MidLeft, MidCenter, MidRight,
		BotLeft, BotCenter, BotRight,
		MID = MidCenter, MID_CENTER = MidCenter,   // names this game's code also uses for the centre
	}

	public Anchor anchor = Anchor.MidCenter;
	public float width;
	public float height;
}

public class exSpriteBase : exPlane {
}

public class exSprite : exSpriteBase {
	public int index = -1;
	public Color color = Color.white;

	exAtlas _atlas;
	// a sprite of a missing prefab has a blank atlas, named after its object
	public exAtlas atlas {
		get {
			if (_atlas == null) {
				_atlas = new exAtlas();
				_atlas.name = gameObject.name;
			}
			return _atlas;
		}
		set { _atlas = value; }
	}

	// the exSpriteAnimation on the same object (a blank one when the prefab had none)
	public exSpriteAnimation spanim {
		get {
			exSpriteAnimation anim = GetComponent<exSpriteAnimation>();
			return anim != null ? anim : gameObject.AddComponent<exSpriteAnimation>();
		}
	}

	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset = false) {
		this.atlas = atlas;
		this.index = index;
		if (atlas != null && index >= 0 && index < atlas.elements.Length) {
			width = atlas.elements[index].trimRect.width;
			height = atlas.elements[index].trimRect.height;
		}
	}
}

public class exSpriteBorder : exSpriteBase {
}

public class exBitmapFont : ScriptableObject {
	public int size;
}

public class exSpriteFont : exSpriteBase {
	public string text = "";

	exBitmapFont _fontInfo;
	// a font of a missing prefab is a blank one
	public exBitmapFont fontInfo {
		get {
			if (_fontInfo == null) {
				_fontInfo = new exBitmapFont();
				_fontInfo.name = gameObject.name;
			}
			return _fontInfo;
		}
		set { _fontInfo = value; }
	}
}
