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

	// Blank slots, named on first ask: the array is never replaced, so `elements[GetIndexByName(n)]` holds the new name.
	public Element[] elements = blank(1024);
	int named;

	static Element[] blank(int n) {
		Element[] e = new Element[n];
		for (int i = 0; i < n; i++) e[i] = new Element { coords = new Rect(0, 0, 1, 1), trimRect = new Rect(0, 0, 64, 64), originalWidth = 64 };
		return e;
	}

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
		for (int i = 0; i < named; i++) {
			if (elements[i].name == name) return i;
		}
		elements[named].name = name;
		return named++;
	}
}

namespace ex2D {
	// the game imports `using ex2D;` (the v2 namespace) but uses only the v1 global types
	internal static class Namespace { }
}
