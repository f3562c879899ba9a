// Stand-in for the ex2D (v1) atlas asset: named sprite elements on one texture.
// No atlas art ships here: an atlas is blank (Resources serves `new exAtlas()` named after the path),
// and a blank atlas answers every name asked with a blank 64x64 element covering its blank texture.
using System.Collections.Generic;
using UnityEngine;

public class exAtlas : ScriptableObject {
	public class Element {
		public string name;
		public Rect coords;          // UV rect on the texture
		public Rect trimRect;        // pixel rect of the sprite
		public int originalWidth;
	}

	public Element[] elements = new Element[0];

	Texture2D blankTexture;
	public Texture2D texture {
		get {
			if (blankTexture == null) {
				blankTexture = new Texture2D(64, 64);
				blankTexture.name = name;
			}
			return blankTexture;
		}
	}

	public int GetIndexByName(string name) {
		for (int i = 0; i < elements.Length; i++) {
			if (elements[i].name == name) return i;
		}
		List<Element> list = new List<Element>(elements);
		list.Add(new Element { name = name, coords = new Rect(0, 0, 1, 1), trimRect = new Rect(0, 0, 64, 64), originalWidth = 64 });
		elements = list.ToArray();
		return elements.Length - 1;
	}
}

namespace ex2D {
	// the game imports `using ex2D;` (the v2 namespace) but uses only the v1 global types
	internal static class Namespace { }
}
